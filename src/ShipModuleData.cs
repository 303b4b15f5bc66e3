/// <summary>
/// One active or passive module slot of a ship. A class, because callers test entries for null.
/// </summary>
[System.Serializable]
public class ShipModuleData
{
    public string ModuleName;
    public bool IsLocked;
    public int SlotId;
    /// <summary>0 for the mothership, 1 and 2 for the escort ships.</summary>
    public int shipIndex;
}
