using UnityEngine;

/// <summary>
/// Pairs a ShopItem with its buy button object in the UI.
/// </summary>
public class ShopUIItem : MonoBehaviour
{
    public ShopItem ShopItem;
    public GameObject BuyButton;
}
