/*
 * Central access point for the level's UI. Awake publishes the static instance that Get returns
 * and wires the temporary win and lose buttons. Start hides every popup panel and both temporary
 * buttons. Other code reaches panels through its fields, pauses through GameManagePanel, and shows
 * short messages that ScreenChanger displays for two seconds.
 */
using System.Collections;
using UnityEngine;

public class GUIManager : MonoBehaviour
{
    static GUIManager instance = null;
    public static GUIManager Get()
    {
        return instance;
    }

    [Header("GUIManager: Root")]
    public GameObject TempButtonWin;
    public GameObject TempButtonLose;
    public GunPanel GunPanel;
    public AbilityPanel AbilityPanel;
    public GameManagePanel GameManagePanel;

    public GameInfoPanel GameInfoPanel;
    public CrycravenPanel CrycravenPanel;
    public LevelWinPanel LevelWinPanel;
    public LevelLosePanel LevelLosePanel;
    public SettingsPanel SettingsPanel;
    public UpgradePanel UpgradePanel;
    public GunInfoPanel GunInfoPanel;
    public ShopPanel ShopPanel;

    public GameObject MessagePanel;

    /// <summary>
    /// AbilityPanel reads this to decide whether a cast may advance the tutorial.
    /// </summary>
    public bool isTutorial;
    void Awake()
    {
        instance = this;
        UIEventListener.Get(TempButtonWin).onClick += OnWinButtonClick;
        UIEventListener.Get(TempButtonLose).onClick += OnLoseButtonClick;
    }

    void Start()
    {
        HidePanels();
    }

    private void HidePanels()
    {
        // Each panel's alpha is set to zero as well as the object deactivated, so a panel
        // reactivated later stays transparent until something raises its alpha; ShopPanel is only
        // deactivated.
        CrycravenPanel.GetComponent<UIPanel>().alpha = 0;
        CrycravenPanel.gameObject.SetActive(false);

        LevelWinPanel.GetComponent<UIPanel>().alpha = 0;
        LevelWinPanel.gameObject.SetActive(false);

        LevelLosePanel.GetComponent<UIPanel>().alpha = 0;
        LevelLosePanel.gameObject.SetActive(false);

        SettingsPanel.GetComponent<UIPanel>().alpha = 0;
        SettingsPanel.gameObject.SetActive(false);

        UpgradePanel.GetComponent<UIPanel>().alpha = 0;
        UpgradePanel.gameObject.SetActive(false);

        GunInfoPanel.GetComponent<UIPanel>().alpha = 0;
        GunInfoPanel.gameObject.SetActive(false);

        MessagePanel.GetComponent<UIPanel>().alpha = 0;
        MessagePanel.gameObject.SetActive(false);
        
        ShopPanel.gameObject.SetActive(false);

        TempButtonLose.gameObject.SetActive(false);
        TempButtonWin.gameObject.SetActive(false);
    }

    public void Pause(bool isPause)
    {
        if (isPause)
        {
            // Forwards to GameManagePanel's pause or play click handler with no button object.
            GameManagePanel.OnButtonPauseClick(null);
        }
        else
        {
            GameManagePanel.OnButtonPlayClick(null);
        }
    }

    public void OnWinButtonClick(GameObject button)
    {
        StartCoroutine(MonoSingleton<LevelRuntimeBalance>.get.WinLevel());
    }

    public void OnLoseButtonClick(GameObject button)
    {
        StartCoroutine(MonoSingleton<LevelRuntimeBalance>.get.LoseLevel());
    }

    public void ShowMessage(string messageText)
    {
        // GetComponentInChildren skips inactive objects, so the panel is switched on just long
        // enough to find and set its label, then off again for ScreenChanger to show it.
        MessagePanel.SetActive(true);
        MessagePanel.GetComponentInChildren<UILabel>().text = messageText;
        MessagePanel.SetActive(false);
        // Started by name so that stopping by name cancels an earlier message's hide.
        StopCoroutine("showMessageRoutine");
        StartCoroutine("showMessageRoutine");
    }

    private IEnumerator showMessageRoutine()
    {
        MonoSingleton<ScreenChanger>.get.ShowPanel(MessagePanel);
        yield return new WaitForSeconds(2);
        MonoSingleton<ScreenChanger>.get.HidePanel(MessagePanel);
    }
}
