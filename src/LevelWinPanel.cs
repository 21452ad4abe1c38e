/*
 * Win screen whose OK button starts ScreenChanger's fade and load of the campaign scene, with no
 * loading screen.
 */
using UnityEngine;

public class LevelWinPanel : EndLevelBasePanel {
	
	public GameObject OKButton;
    public SceneName CampaignScene;

	private void Awake () 
	{	UIEventListener.Get(OKButton).onClick += OnOKButtonClick;	}

	public void OnOKButtonClick (GameObject button) {		
		StartCoroutine(ScreenChanger.Instance.ChangeScene(CampaignScene.ToString(), false));
	}
}
