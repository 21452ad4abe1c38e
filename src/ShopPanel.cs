/*
 * Shop dialog for ability packs. Each item's buy button starts a store purchase for its SKU. A
 * paid purchase adds the pack and refreshes the amount labels here and in AbilitiesPanel, while an
 * unpaid one shows an error message.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopPanel : PanelBase 
{
	public AbilityPanel AbilitiesPanel;
	public UIPanel PacksPanel;
	public UIPanel MessagePanel;
	public UILabel Message;
	public GameObject OKButton;
	
	public List<ShopUIItem> ShopItems;
	public List<UILabel> AbilitiesAmount;

	private void Awake()
	{
		foreach (ShopUIItem item in ShopItems)
			UIEventListener.Get(item.BuyButton).onClick += OnBuyButtonClick;
		UIEventListener.Get(OKButton).onClick += OnOKButtonClick;
	}

	public override void Show()
	{
		// Any message from an earlier purchase is hidden each time the shop opens.
		NGUITools.SetActive(MessagePanel.gameObject, false);
		base.Show();
		UpdateAbilitiesAmount();
	}

	/// <summary>
	/// The purchase goes to the store; only a paid one adds the pack's charges.
	/// </summary>
	public void OnBuyButtonClick(GameObject button)
	{
		ShopItem item = ShopItems.Find(x => x.BuyButton == button).ShopItem;
		AndroidInAppPurchaseManager.instance.Purchase(item.SKU, paid => OnPurchased(item, paid));
	}

	private void OnPurchased(ShopItem item, bool paid)
	{
		if (!paid)
		{
			Message.text = "[ff0000]The purchase was not completed";
			NGUITools.SetActive(MessagePanel.gameObject, true);
			return;
		}
		// The item's Count goes into all four pack arguments; for example, Count 3 gives a pack
		// with 3 in each.
		AbilitiesManager.Add(new AbilitiesPack(item.Count, item.Count, item.Count, item.Count));
		AbilitiesPanel.UpdateAbilitiesAmount();
		UpdateAbilitiesAmount();
	}

	public void OnOKButtonClick(GameObject button)
	{
		Hide();
	}

	/// <summary>
	/// The labels follow AbilityName's order.
	/// </summary>
	private void UpdateAbilitiesAmount()
	{
		// Label i shows the amount for the AbilityName whose value is i.
		for (int i = 0; i < AbilitiesAmount.Count; i++)
			AbilitiesAmount[i].text = AbilitiesPanel.GetAbilityAmount((AbilityName)i).ToString();
	}
} 
