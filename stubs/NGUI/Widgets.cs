// Stand-in for the NGUI plug-in's widgets (UIWidget, UISprite, UILabel, UIPanel, UIRoot, UISlider,
// UIGrid, UIImageButton): plain data, nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public float alpha = 1f;
    public int width = 100;
    public int height = 100;
}

public class UISprite : UIWidget
{
    public string spriteName;
    public float fillAmount = 1f;
    public bool invert;
}

public class UILabel : UIWidget
{
    public string text;
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
}

/// <summary>Tells functionName(value) to eventReceiver whenever the value changes.</summary>
public class UISlider : UIWidget
{
    public GameObject eventReceiver;
    public string functionName = "OnSliderChange";
    [SerializeField]
    float rawValue = 1f;

    public float sliderValue
    {
        get { return rawValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == rawValue)
                return;
            rawValue = v;
            if (eventReceiver != null)
                eventReceiver.SendMessage(functionName, v, SendMessageOptions.DontRequireReceiver);
        }
    }

    public float value
    {
        get { return sliderValue; }
        set { sliderValue = value; }
    }
}

/// <summary>Lays out its active children in a row (or a column) of cells when repositionNow is set.</summary>
public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool repositionNow;

    void Update()
    {
        if (!repositionNow)
            return;
        repositionNow = false;
        int i = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf)
                continue;
            child.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * i, 0f, child.localPosition.z)
                : new Vector3(0f, -cellHeight * i, child.localPosition.z);
            i++;
        }
    }
}

/// <summary>A disabled image button switches its collider off, so it takes no touches.</summary>
public class UIImageButton : MonoBehaviour
{
    public bool isEnabled
    {
        get
        {
            Collider c = collider;
            return c != null && c.enabled;
        }
        set
        {
            Collider c = collider;
            if (c != null)
                c.enabled = value;
        }
    }
}
