/*
 * Holds the data of one tradeable item and a field-by-field equality test; InventoryItemsData
 * wraps a list of these items for serialization.
 */
using UnityEngine;

[System.Serializable]
public class InventoryItem
{
    public string ItemName = "Item";
    public ItemType Type;
    public string Graphics;
    public string ItemData;
    public string Description;
    public int PurchaseCost;
    public int SaleCost;
    public bool isMatherShipOnly;

    public InventoryItem(string itemName, ItemType type, string graphics, string _data, string description, int purchase, int sale, bool isMotherShip)
    {
        ItemName = itemName;
        Type = type;
        Graphics = graphics;
        ItemData = _data;
        Description = description;
        PurchaseCost = purchase;
        SaleCost = sale;
        isMatherShipOnly = isMotherShip;
    }

    /// <summary>
    /// True only when all eight fields match, with strings compared by value. Both arguments must
    /// be non-null, or the field access throws.
    /// </summary>
    public static bool Compare(InventoryItem a, InventoryItem b)
    {
        if (a.ItemName == b.ItemName &&
            a.Type == b.Type &&
            a.Graphics == b.Graphics &&
            a.ItemData == b.ItemData &&
            a.PurchaseCost == b.PurchaseCost &&
            a.SaleCost == b.SaleCost &&
            a.Description == b.Description &&
            a.isMatherShipOnly == b.isMatherShipOnly)
        {
            return true;
        }

        return false;
    }
}

[System.Serializable]
public class InventoryItemsData
{
    public System.Collections.Generic.List<InventoryItem> Items;
}
