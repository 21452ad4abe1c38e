using UnityEngine;

public class SettingsPanel : PanelBase {

	public GameObject OKButton;
	public GameObject CancelButton;
		
	public UISlider MusicSlider;
	public UISlider SoundSlider;

	private void Awake () 
	{
		UIEventListener.Get(OKButton).onClick += OnOKButtonClick;
		UIEventListener.Get(CancelButton).onClick += OnCancelButtonClick;		
	}
	
	private void Start () {
		// Sliders are filled from the current volumes when the panel first starts.
		MusicSlider.value = MasterAudioController.instance.MusicVolume;
		SoundSlider.value = MasterAudioController.instance.SoundsVolume;
	}
	
	/// <summary>
	/// OK and Cancel both only hide; slider changes are applied at once as they move.
	/// </summary>
	public void OnOKButtonClick (GameObject button) 
	{	Hide();	}
	
	public void OnCancelButtonClick (GameObject go) 
	{	Hide();	}
	
	public void OnMusicSliderChange (float value) 
	{
		MasterAudioController.instance.MusicVolume = value;
	}
	
	public void OnSoundSliderChange (float value) 
	{
		MasterAudioController.instance.SoundsVolume = value;
	}
}
