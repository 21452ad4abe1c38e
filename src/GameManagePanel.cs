/*
 * Wires the in-game control buttons to play/pause, the speed toggle and the Crycraven, settings
 * and shop panels. Play and pause each show the other button and set Time.timeScale. The speed
 * buttons store the chosen speed in currentGameSpeed so that Play can restore it after a pause.
 * Start applies normal speed and then play, so a level begins at time scale 1 with the Pause
 * button showing.
 */
using UnityEngine;

public class GameManagePanel : MonoBehaviour {

    public GameObject ButtonPlay;
    public GameObject ButtonPause;
    public GameObject ButtonNormalSpeed;
	public GameObject ButtonFastSpeed;
	public GameObject ButtonCrycraven;
	public GameObject ButtonSettings;
	public GameObject ButtonShop;
	
	public SceneName CampaignSceneName;
	public UISlider MusicSlider;
	public UISlider SoundSlider;
	
	public float currentGameSpeed = 1.0f;
	
	// Use this for initialization
	void Start () {
		UIEventListener.Get(ButtonPlay).onClick += OnButtonPlayClick;
		UIEventListener.Get(ButtonPause).onClick += OnButtonPauseClick;
		UIEventListener.Get(ButtonNormalSpeed).onClick += OnButtonNormalSpeedClick;
		UIEventListener.Get(ButtonFastSpeed).onClick += OnButtonFastSpeedClick;
		UIEventListener.Get(ButtonCrycraven).onClick += OnButtonCrycravenClick;
		UIEventListener.Get(ButtonSettings).onClick += OnButtonSettingsClick;
		UIEventListener.Get(ButtonShop).onClick += OnButtonShopClick;
		// Order matters: currentGameSpeed is set to 1 before Play applies it as the time scale.
		OnButtonNormalSpeedClick(ButtonNormalSpeed);
	    OnButtonPlayClick(ButtonPlay);
	}
	
	/// <summary>
	/// Hides the button just used and shows its partner, so each pair acts as one toggle, then
	/// applies the time scale.
	/// </summary>
	private void doButtonAction(GameObject inactiveBtn, GameObject activeBtn, float timeScale){
	    NGUITools.SetActive(inactiveBtn, false);
        NGUITools.SetActive(activeBtn, true);
		Time.timeScale = timeScale;
	}
		
	public void OnButtonPlayClick(GameObject button)
	{
		doButtonAction(ButtonPlay, ButtonPause, currentGameSpeed);
		
		// The stored volume (0..1) is scaled to VolumeManager's 0..100 before it is truncated.
		VolumeManager.instance.gameVolume = (int) (PlayerPrefs.GetFloat("Sound_Volume", 50) * 100);
	}
	
	public void OnButtonPauseClick(GameObject button)
	{
		// currentGameSpeed is left unchanged here, so the next Play resumes at normal or fast
		// speed; the volume muted below is restored from PlayerPrefs in OnButtonPlayClick.
		doButtonAction(ButtonPause, ButtonPlay, 0.0001f);
		VolumeManager.instance.gameVolume = 0;
	}
	
	public void OnButtonNormalSpeedClick(GameObject button)
	{
		currentGameSpeed = 1.0f;
		doButtonAction(ButtonNormalSpeed, ButtonFastSpeed, currentGameSpeed);
	}
	
	public void OnButtonFastSpeedClick(GameObject button)
	{
		currentGameSpeed = 2.0f;
		doButtonAction(ButtonFastSpeed, ButtonNormalSpeed, currentGameSpeed);
	}
	
	public void OnButtonCrycravenClick(GameObject button)
	{
		// Hides the lose panel if it is up, opens the Crycraven panel and switches to the menu
		// music.
		GUIManager.Get().LevelLosePanel.Hide();
		GUIManager.Get().CrycravenPanel.Show();
		AudioManager.Instance.PlayMusic(AudioManager.Instance.MenuMusic);
	}
	
	public void OnButtonSettingsClick (GameObject button) 
	{
		GUIManager.Get().SettingsPanel.Show();
	}
	
	public void OnButtonShopClick (GameObject button) 
	{
		GUIManager.Get().ShopPanel.Show();
	}
}
