/*
 * Runs a one-off missile-turret tutorial in scene Level_A11 when no "MissileTutorial" PlayerPrefs
 * key exists; anywhere else it ends at once. It covers every gun-grid slot except
 * "4_MissileTurret" with a black sprite. It then moves the turret and base arrows into view and
 * shows the message panel. EndTutorial undoes this and removes the component.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissileTutorial : MonoBehaviour
{
    public UIPanel MessagePanel;
    public GameObject ArrowTurret;
    public Transform GunGridContainer;
    public GameObject BlackSprite;

    private GameObject _arrowBase;
    private Vector3 _arrowBasePosition = new Vector3(13.70308f, 11.62443f, 5.059861f);
    private List<GameObject> _blackSprites = new List<GameObject>();

    // Use this for initialization
    void Start()
    {
        _arrowBase = GameObject.Find("ArrowHolder");
        // The scene or PlayerPrefs check makes EndTutorial run first, which hides the arrows and
        // removes this component.
        if (Application.loadedLevelName != "Level_A11" || PlayerPrefs.HasKey("MissileTutorial"))
        {
            EndTutorial();
            return;
        }
        foreach (Transform child in GunGridContainer)
        {
            if (child.name != "4_MissileTurret")
            {
                GameObject go = (GameObject)Instantiate(BlackSprite);
                go.transform.parent = child;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.name = "block";
                _blackSprites.Add(go);
            }
        }
        ArrowTurret.transform.localPosition = new Vector3(254, 123, 0.0f);

        _arrowBase.transform.localPosition = _arrowBasePosition;
        MessagePanel.alpha = 1;
    }

    public void EndTutorial()
    {
        MessagePanel.alpha = 0;
        foreach (GameObject go in _blackSprites)
        {
            Destroy(go);
        }
        // Arrows are hidden by parking them at (-500, -500) rather than deactivating them.
        ArrowTurret.transform.localPosition = new Vector3(-500, -500, 0.0f);
        if (_arrowBase!=null)
            _arrowBase.transform.Find("ArrowRoad").transform.localPosition = new Vector3(-500, -500, 0.0f);

        // Removes only this component; the GameObject and its panels stay.
        Destroy(this.GetComponent<MissileTutorial>());
    }
}
