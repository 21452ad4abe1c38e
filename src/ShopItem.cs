/*
 * Shop entry with a store SKU and a count, inheriting the serialized GUID.
 */
using UnityEngine;

public class ShopItem : GUIDObject
{
    public string SKU;
    public int Count;
}
