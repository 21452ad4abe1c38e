/*
 * Win screen: Show sets InputContext.ISMenuShow and fades the panel in, Hide fades it out and
 * clears the flag, and OK loads the campaign scene through ScreenChanger.
 */
using UnityEngine;

public class GameWinPanel : MonoBehaviour {

    public GameObject OKButton;
	public SceneName CampaignScene;
	
	private void Awake()
	{
		UIEventListener.Get(OKButton).onClick += OnOKButtonClick;
	}
	
	public void Show()
	{
        InputContext.ISMenuShow = true;
        
		ScreenChanger.Instance.ShowPanel(gameObject);
	}

	public void Hide()
	{
		ScreenChanger.Instance.HidePanel(gameObject);
        InputContext.ISMenuShow = false;	
	}
	
	public void OnOKButtonClick(GameObject button)
	{			
		StartCoroutine(ScreenChanger.Instance.ChangeScene(CampaignScene.ToString(), false));
	}
}
