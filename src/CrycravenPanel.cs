/*
 * End-of-level panel whose OK reloads the current level and whose Cancel returns to CampaignScene;
 * both clear InputContext.ISMenuShow first.
 */
using UnityEngine;

public class CrycravenPanel : EndLevelBasePanel
{
    public GameObject OKButton;
    public GameObject CancelButton;
    public SceneName CampaignScene;
    private void Awake()
    {        
        UIEventListener.Get(OKButton).onClick += OnOKButtonClick;
        UIEventListener.Get(CancelButton).onClick += OnCancelButtonClick;
    }
    public void OnOKButtonClick(GameObject button)
    {
        InputContext.ISMenuShow = false;
        // Reloads the scene that is currently loaded.
        StartCoroutine(MonoSingleton<ScreenChanger>.get.ChangeScene(Application.loadedLevelName, true));
    }
    public void OnCancelButtonClick(GameObject go)
    {
        InputContext.ISMenuShow = false;
        StartCoroutine(MonoSingleton<ScreenChanger>.get.ChangeScene(CampaignScene.ToString(), false));
    }
}
