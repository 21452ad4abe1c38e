/*
 * Settings dialog that pushes its music and sound sliders straight to AudioManager as they move,
 * so OK and Cancel both just hide it and nothing is reverted. Start sets the sliders from
 * AudioManager's current volumes.
 */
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
		MusicSlider.value = AudioManager.instance.MusicVolume;
		SoundSlider.value = AudioManager.instance.SoundVolume;
	}
	
	public void OnOKButtonClick (GameObject button) 
	{	Hide();	}
	
	public void OnCancelButtonClick (GameObject go) 
	{	Hide();	}
	
	public void OnMusicSliderChange (float value) 
	{
		AudioManager.instance.MusicVolume = value;
	}
	
	public void OnSoundSliderChange (float value) 
	{
		AudioManager.instance.SoundVolume = value;
	}
}
