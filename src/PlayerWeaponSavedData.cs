using System.Collections.Generic;

/// <summary>
/// Saved weapon state of one player ship: which weapons are switched on and their reload timers,
/// both indexed by weapon slot.
/// </summary>
[System.Serializable]
public class PlayerWeaponSavedData
{
    public List<bool> ActiveWeapons = new List<bool>();
    public List<float> ReloadTimers = new List<float>();
}
