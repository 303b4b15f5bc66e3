/// <summary>
/// Saved state of the player's generator and of each player ship's weapons. Generator arrays are
/// indexed by GeneratorType; Weapon is indexed by ship id (0 mothership, 1 and 2 escorts).
/// </summary>
[System.Serializable]
public class PlayerSystemsSavedData
{
    public int[] Generator = new int[] { 2, 2, 2, 2 };
    public bool[] Overloads = new bool[4];
    public float[] OverloadTimers = new float[4];
    public PlayerWeaponSavedData[] Weapon = new PlayerWeaponSavedData[]
    {
        new PlayerWeaponSavedData(), new PlayerWeaponSavedData(), new PlayerWeaponSavedData()
    };
}
