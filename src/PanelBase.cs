/*
 * Base panel that fades itself in or out through ScreenChanger and keeps InputContext.ISMenuShow
 * set while shown.
 */
using UnityEngine;

public class PanelBase : MonoBehaviour {
	
	public virtual void Show () 
	{
		InputContext.ISMenuShow = true;
		
		ScreenChanger.Instance.ShowPanel(gameObject);
	}

	public virtual void Hide () 
	{
		ScreenChanger.Instance.HidePanel(gameObject);
		InputContext.ISMenuShow = false;	
	}
}
