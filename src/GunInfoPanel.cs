/*
 * Shows a gun's name, with underscores turned into spaces, and its cost; the two-argument Show
 * puts a colour string before the cost, as GunPanel does with red.
 */
using UnityEngine;

public class GunInfoPanel : MonoBehaviour {

	public UILabel NameLabel;
	public UILabel CostLabel;
	
	public void Show (GunBase gunBase) 
	{
		string gunName = gunBase.GunName.ToString().Replace('_',' ');
		NameLabel.text = gunName;
		CostLabel.text = gunBase.cost.ToString();
		
		ScreenChanger.Instance.ShowPanel(gameObject);
	}
		
	public void Show (GunBase gunBase, string color) 
	{
		string gunName = gunBase.GunName.ToString().Replace('_',' ');
		NameLabel.text = gunName;
		CostLabel.text = color + gunBase.cost.ToString();
		
		ScreenChanger.Instance.ShowPanel(gameObject);
	}
	
	public void Hide () 
	{
		ScreenChanger.Instance.HidePanel(gameObject);
	}
}
