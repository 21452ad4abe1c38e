/*
 * Main menu. Awake hides the settings panel, hooks each button to its action and tells
 * AudioManager that the current level was loaded. Campaign and survival load their scenes through
 * ScreenChanger without a loading screen. Settings fades in SettingsPanel, exit quits the
 * application and rate-us opens the mobile rating dialog.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour 
{
	public GameObject CampaignButton;
	public GameObject SurvivalButton;
	public GameObject SettingsButton;
    public GameObject ExitButton;
	public GameObject RateUsButton;
    
	public SettingsPanel SettingsPanel;
	public SceneName CampaignScene;
	public SceneName SurvivalScene;
    
    void Awake()
    {
		// Alpha is zeroed as well as the panel deactivated, so the first fade-in starts from
		// transparent.
		SettingsPanel.GetComponent<UIPanel>().alpha = 0;
		SettingsPanel.gameObject.SetActive(false);
		
        UIEventListener.Get(CampaignButton).onClick += OnCampaignButtonClick;
        UIEventListener.Get(SurvivalButton).onClick += OnSurvivalButtonClick;
        UIEventListener.Get(SettingsButton).onClick += OnSettingsButtonClick;
        UIEventListener.Get(ExitButton).onClick += OnExitButtonClick;
        UIEventListener.Get(RateUsButton).onClick += OnRateUsButtonClick;
		AudioManager.Instance.OnLevelWasLoaded(Application.loadedLevel);
    }
    
    public void OnCampaignButtonClick(GameObject button)
    {
		StartCoroutine(ScreenChanger.Instance.ChangeScene(CampaignScene.ToString(), false));
    }
    
    public void OnSurvivalButtonClick(GameObject go)
    {
		StartCoroutine(ScreenChanger.Instance.ChangeScene(SurvivalScene.ToString(), false));
    }
	
	public void OnSettingsButtonClick (GameObject go) 
	{
		SettingsPanel.Show();
	}
	
	public void OnExitButtonClick (GameObject go) 
	{
		Application.Quit();
	}
	
	public void OnRateUsButtonClick (GameObject go) 
	{
		MobileController.ShowRateDialog();
	}
}
