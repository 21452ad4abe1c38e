using System.Collections.Generic;
using UnityEngine;

public class ShopPanel : PanelBase 
{
	public AbilityPanel AbilitiesPanel;
	public UIPanel PacksPanel;
	public UIPanel MessagePanel;
	public UILabel Message;
	public GameObject OKButton;
	
	/// <summary>
	/// Shop items and ability counts are set up in the inspector.
	/// </summary>
	public List<ShopUIItem> ShopItems;
	public List<UILabel> AbilitiesAmount;
} 
