// Stand-in for the NGUI plug-in's input side: UIEventListener (receives NGUI's OnClick, OnPress,
// OnDrag and OnPressedOut messages), UICamera's touch statics, NGUITools and TweenAlpha.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public object parameter;

    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public VectorDelegate onDrag;
    public VoidDelegate onPressedOut;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
    void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
    void OnPressedOut() { if (onPressedOut != null) onPressedOut(gameObject); }

    static public UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
        public GameObject current;
        public GameObject pressed;
    }

    public static MouseOrTouch currentTouch;
    public static Vector2 lastTouchPosition;
    public static GameObject hoveredObject;
    public static int touchCount;
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        if (go != null)
            go.SetActive(state);
    }
}

/// <summary>Moves the alpha of the UIPanel or UIWidget on its object to a target, in real time.</summary>
public class TweenAlpha : MonoBehaviour
{
    public float from;
    public float to;
    public float duration;
    float elapsed;

    public float value
    {
        get
        {
            UIPanel panel = GetComponent<UIPanel>();
            if (panel != null)
                return panel.alpha;
            UIWidget widget = GetComponent<UIWidget>();
            return widget != null ? widget.alpha : 1f;
        }
        set
        {
            UIPanel panel = GetComponent<UIPanel>();
            if (panel != null)
                panel.alpha = value;
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null)
                widget.alpha = value;
        }
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha tween = go.GetComponent<TweenAlpha>();
        if (tween == null)
            tween = go.AddComponent<TweenAlpha>();
        tween.from = tween.value;
        tween.to = alpha;
        tween.duration = duration;
        tween.elapsed = 0f;
        tween.enabled = true;
        if (duration <= 0f)
        {
            tween.value = alpha;
            tween.enabled = false;
        }
        return tween;
    }

    /// <summary>
    /// Plays once, in a straight line and on unscaled time. NGUI's tweeners also offer loop and
    /// ping-pong styles, an easing curve and scaled time.
    /// </summary>
    void Update()
    {
        elapsed += Time.unscaledDeltaTime;
        float t = Mathf.Clamp01(elapsed / duration);
        value = Mathf.Lerp(from, to, t);
        if (t >= 1f)
            enabled = false;
    }
}

/// <summary>Sends functionName to target when its object is clicked, as a scene wires a button.</summary>
public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick()
    {
        // With no target nothing is sent here; NGUI's UIButtonMessage falls back to sending to its
        // own object.
        if (target != null)
            target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
