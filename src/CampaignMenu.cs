/*
 * Builds the campaign level-select screen. Awake spaces the level containers evenly across the
 * screen width. Start fills each container with an enabled, disabled or completed button, chosen
 * from the level's status saved in PlayerPrefs under the scene name plus "_LevelStatus". It then
 * sets up the full-version banner, removes the all-enable and all-disable buttons, and wires
 * Cancel and the popup. A level click looks the button up in the levels map and hands its
 * LevelBase to LevelPopupMenu, whose Play button loads the scene unless the level is disabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CampaignMenu : MonoBehaviour
{
    //banner properties
    public bool BannerEnabled;
    public string BannerSceneName;
    public UIPanel Banner;
    public string FullVersionUri;
    public GameObject BannerBuyButton;
    public GameObject BannerCloseButton;

    //buttons
    public GameObject ButtonBuyFull;
    public GameObject AllEnableButton;
    public GameObject AllDisableButton;
    public GameObject CancelButton;

    public Transform LevelButtonsRoot;
    public GameObject LevelEnabledPrefab;
    public GameObject LevelDisabledPrefab;
    public GameObject LevelCompletedPrefab;

    public SceneName MainMenuScene;
    public LevelPopupMenu levelPopupMenu;

    //stores buttons and corresponding levels
    private Dictionary<GameObject, LevelBase> levels = new Dictionary<GameObject, LevelBase>();

    private void Awake()
    {
        // Puts game time back to normal speed on entering this menu.
        Time.timeScale = 1;
        MonoSingleton<AudioManager>.get.OnLevelWasLoaded(Application.loadedLevel);

        // Converts screen width into UIRoot units: with manualHeight 720 on a 1920×1080 screen,
        // the width is 1280.
        float height = GetComponent<UIRoot>().manualHeight;
        float width = Screen.width * (height / Screen.height);

        // Splits the width into childCount + 1 gaps, and the buttons sit at gaps 1 to n. Four
        // containers at width 1280 land at x 256, 512, 768 and 1024.
        float newWidthPos = width / (LevelButtonsRoot.childCount + 1);
        int i = 1;

        foreach (Transform button in LevelButtonsRoot)
        {
            button.localPosition = new Vector3(newWidthPos * i, button.localPosition.y, button.localPosition.z);
            i++;
        }
    }

    private void Start()
    {
        foreach (Transform buttonContainer in LevelButtonsRoot)
        {
            var sName = buttonContainer.GetComponent<ButtonContent>().SceneName;
            LevelBase levelBase = MonoSingleton<LevelCollector>.get.GetLevelBySceneName(sName);
            CreateLevelButton(buttonContainer, levelBase);
        }

        if (BannerEnabled)
        {
            // The buy-full button shows whenever the banner feature is on, and it opens
            // FullVersionUri just like the banner's own buy button.
            ButtonBuyFull.SetActive(true);
            UIEventListener.Get(ButtonBuyFull).onClick += OnBannerBuyButtonClick;
            // A missing status key reads as Disabled, and the banner shows only once its scene is
            // Enabled or Completed.
            LevelStatus status = (LevelStatus)PlayerPrefs.GetInt(BannerSceneName + "_LevelStatus", (int)LevelStatus.Disabled);
            Banner.gameObject.SetActive(status == LevelStatus.Enabled || status == LevelStatus.Completed);
            if (Banner.gameObject.activeSelf)
            {
                UIEventListener.Get(BannerBuyButton).onClick += OnBannerBuyButtonClick;
                UIEventListener.Get(BannerCloseButton).onClick += OnBannerCloseButtonClick;
            }
        }
        else
        {
            Banner.gameObject.SetActive(false);
            ButtonBuyFull.SetActive(false);
        }

        // Both buttons are removed at start, so this script never wires OnAllEnableButtonClick or
        // OnAllDisableButtonClick to them.
        Destroy(AllEnableButton);
        Destroy(AllDisableButton);

        UIEventListener.Get(CancelButton).onClick += OnCancelButtonClick;
        levelPopupMenu.Init(this);
    }

    private void OnBannerBuyButtonClick(GameObject button)
    {
        Application.OpenURL(FullVersionUri);
    }

    private void OnBannerCloseButtonClick(GameObject button)
    {
        Banner.gameObject.SetActive(false);
    }

    /// <summary>
    /// Level_A01 is treated as Enabled whenever its saved status is Disabled, without writing that
    /// back. A status outside the three known values returns without creating a button or a map
    /// entry.
    /// </summary>
    private void CreateLevelButton(Transform parent, LevelBase levelBase)
    {
        if (levelBase == null) Debug.Log("level base is null");
        // Status is reloaded from PlayerPrefs on every call, with Disabled as the default for
        // levels never saved.
        levelBase.LevelStatus = (LevelStatus)PlayerPrefs.GetInt(levelBase.SceneName.ToString() + "_LevelStatus", (int)LevelStatus.Disabled);
        if (levelBase.SceneName == SceneName.Level_A01
                && levelBase.LevelStatus == LevelStatus.Disabled)
        {
            levelBase.LevelStatus = LevelStatus.Enabled;
        }
        GameObject button = null;

        switch (levelBase.LevelStatus)
        {
            case LevelStatus.Enabled:
                button = Instantiate(LevelEnabledPrefab) as GameObject;
                break;

            case LevelStatus.Disabled:
                button = Instantiate(LevelDisabledPrefab) as GameObject;
                break;

            case LevelStatus.Completed:
                button = Instantiate(LevelCompletedPrefab) as GameObject;
                break;

            default: return;
        }

        // Parented under the container and reset, so it sits at the container's origin at unit
        // scale.
        button.transform.parent = parent;
        button.transform.localScale = Vector3.one;
        button.transform.localPosition = Vector3.zero;

        UIEventListener.Get(button).onClick += OnLevelButtonClick;

        // Each call instantiates a new button, so the key is always new; OnLevelButtonClick reads
        // this map.
        levels.Add(button, levelBase);
    }

    public void OnLevelButtonClick(GameObject button)
    {
        levelPopupMenu.Show(levels[button]);
    }

    /// <summary>
    /// Saves Enabled for every level and destroys each container's current button immediately, not
    /// at frame end, before creating its replacement.
    /// </summary>
    public void OnAllEnableButtonClick(GameObject button)
    {
        levels.Clear();

        foreach (Transform buttonContainer in LevelButtonsRoot)
        {
            var sName = buttonContainer.GetComponent<ButtonContent>().SceneName;
            LevelBase levelBase = MonoSingleton<LevelCollector>.get.GetLevelBySceneName(sName);

            PlayerPrefs.SetInt(sName.ToString() + "_LevelStatus", (int)LevelStatus.Enabled);
            if (buttonContainer.GetChild(0) != null)
                DestroyImmediate(buttonContainer.GetChild(0).gameObject);
            CreateLevelButton(buttonContainer, levelBase);
        }
    }

    /// <summary>
    /// Saves Disabled for every level except Level_A01, which is saved as Enabled, then rebuilds
    /// each container's button the same way.
    /// </summary>
    public void OnAllDisableButtonClick(GameObject button)
    {
        levels.Clear();
        
        foreach (Transform buttonContainer in LevelButtonsRoot)
        {
            var sName = buttonContainer.GetComponent<ButtonContent>().SceneName;
            LevelBase levelBase = MonoSingleton<LevelCollector>.get.GetLevelBySceneName(sName);
            PlayerPrefs.SetInt(sName.ToString() + "_LevelStatus", (int)LevelStatus.Disabled);
            if (buttonContainer.GetChild(0) != null)
                DestroyImmediate(buttonContainer.GetChild(0).gameObject);

            if (sName == SceneName.Level_A01)
            {
                PlayerPrefs.SetInt(sName.ToString() + "_LevelStatus", (int)LevelStatus.Enabled);
            }

            CreateLevelButton(buttonContainer, levelBase);
        }
    }

    public void OnCancelButtonClick(GameObject go)
    {
        StartCoroutine(MonoSingleton<ScreenChanger>.get.ChangeScene(MainMenuScene.ToString(), false));
    }

    private void OnDrawGizmos()
    {
        foreach (Transform root in LevelButtonsRoot.transform)
        {
            Gizmos.DrawSphere(root.position, 0.05f);
        }
    }

    /// <summary>
    /// Returns true at the first character whose code lies between 1575 and 1609 inclusive; an
    /// empty string gives false.
    /// </summary>
    public bool IsArabic(string strCompare)
    {
        foreach (char cht in strCompare)
        {
            if (cht >= 1575 && cht <= 1609)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Popup describing one level. It keeps the LevelBase last shown so Play knows which scene to
    /// load. Init must run before Play is clicked, because it stores the owning menu and wires the
    /// buttons.
    /// </summary>
    [Serializable]
    public class LevelPopupMenu
    {
        public GameObject Root;
        public GameObject PlayButton;
        public GameObject CloseButton;
        public UISprite LevelSprite;
        public UILabel LevelTitle;
        public UILabel PlayButtonLabel;

        private CampaignMenu campaignMenu;
        private LevelBase levelBase;

        public void Init(CampaignMenu aCampaignMenu)
        {
            campaignMenu = aCampaignMenu;
            UIEventListener.Get(PlayButton).onClick += OnPlayButtonClick;
            UIEventListener.Get(CloseButton).onClick += OnCloseButtonClick;

            NGUITools.SetActive(Root, false);
        }

        public void Show(LevelBase aLevelBase)
        {
            levelBase = aLevelBase;

            LevelTitle.text = levelBase.Title;

            // Enabled and Completed both show the sprite named after the level's scene and differ
            // only in the label. Disabled hides the sprite and offers OK, which only closes the
            // popup.
            switch (levelBase.LevelStatus)
            {
                case LevelStatus.Enabled:
                    LevelSprite.enabled = true;
                    LevelSprite.spriteName = levelBase.SceneName.ToString();
                    PlayButtonLabel.text = "Play";
                    break;

                case LevelStatus.Completed:
                    LevelSprite.enabled = true;
                    LevelSprite.spriteName = levelBase.SceneName.ToString();
                    PlayButtonLabel.text = "Replay";
                    break;

                case LevelStatus.Disabled:
                    LevelSprite.enabled = false;
                    PlayButtonLabel.text = "OK";
                    break;
            }

            NGUITools.SetActive(Root, true);
        }

        public void OnPlayButtonClick(GameObject button)
        {
            // Started on the owning CampaignMenu, because this nested class is not a MonoBehaviour
            // and cannot run coroutines itself.
            if (levelBase.LevelStatus != LevelStatus.Disabled)
                campaignMenu.StartCoroutine(MonoSingleton<ScreenChanger>.get.ChangeScene(levelBase.SceneName.ToString(), true));
            NGUITools.SetActive(Root, false);
        }

        public void OnCloseButtonClick(GameObject button)
        {
            NGUITools.SetActive(Root, false);
        }
    }
}
