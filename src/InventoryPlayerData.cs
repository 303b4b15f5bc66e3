/*
 * A serializable cargo list of named item counts.
 */
using System.Collections.Generic;

[System.Serializable]
public class InventoryPlayerData
{
    public List<PlayerInventoryItem> Cargo = new List<PlayerInventoryItem>();
    public InventoryPlayerData()
    {
        Cargo = new List<PlayerInventoryItem>();
    }

}

[System.Serializable]
public class PlayerInventoryItem
{
    public string Name;
    public int Count = 1;

    public PlayerInventoryItem(string _name, int _count)
    {
        // A null or empty name becomes "none" and a count of 0 becomes 1; negative counts are
        // kept.
        Name = string.IsNullOrEmpty(_name) ? "none" : _name;
        Count = _count == 0 ? 1 : _count;
    }
}
