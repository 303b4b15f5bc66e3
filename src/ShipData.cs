using UnityEngine;

/// <summary>
/// Ship description as stored in the ship data files and in the save profile. Plain public fields
/// so JsonUtility can read them and ShipDataSynchronization can pass them as out arguments.
/// </summary>
[System.Serializable]
public class ShipData
{
    public string ShipName;
    public string ShipClass;
    public string ShipRace;
    public string Graphics;
    public string DestroyEffect;
    public string ShieldGraphics;

    /// <summary>Footprint in cells, x across and y down.</summary>
    public Vector2 Cells;
    public bool[] CellsMask = new bool[0];

    public bool isPlayer;
    public bool isMotherShip;

    public float Speed;
    public float Acceleration;
    public float Deceleration;
    public float MaxRotationAngle;
    public float RotationSpeed;

    public float Range;
    public int HP;
    public int Shield;
    public int Crew;
    public int Evasion;
    public int Accuracy;
    public int CrewPower;

    public int ShipLevel;
    public int QuadSteps;

    public Vector3[] DamagePoints = new Vector3[0];

    public ShipWeapons[] weapons = new ShipWeapons[0];

    public ShipModuleData[] ActiveModules = new ShipModuleData[0];
    public ShipModuleData[] PassiveModules = new ShipModuleData[0];
}
