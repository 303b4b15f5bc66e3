/*
 * Holds gameplay tuning values as public static fields with built-in defaults. LoadSettings reads
 * Settings.ini from Application.dataPath and overwrites every field named on a line. Values read
 * before it runs are therefore the defaults, and values read after it may differ.
 */
using System.IO;
using System.Reflection;

using UnityEngine;

public static class GameConstants
{
    public static bool isReady = false;

    /// <summary>
    /// Side of one grid cell in world units; ShipDataSynchronization scales the offsets of ship
    /// graphics by it.
    /// </summary>
    public static float CellSize = 0.92f;

    public static float RightMouseHold = 0.35f;
    public static float RightMouseClick = 0.25f;
    public static float InventoryDelayDragTime = 0.2f;

    public static int ShieldRegenerationInSecond    = 2;
    public static int CrewRegenerationInSecond      = 2;
    public static int HPRegenerationInSecond        = 2;

    public static int MaxPlayerCargo = 8;

    public static int PlayerMoneyAtStart    = 80;
    public static int PlayerStartFuel       = 7;

    public static int FuelCost         = 8;
    public static int HPCost           = 3;
    public static int HPAddInMarket    = 25;
    public static int CrewCost         = 3;
    public static int CrewAddInMarket  = 10;
    public static int GeneratorOverheadWaitTime = 15;
    public static int GeneratorOverheadTime = 10;
    public static int PlayerBaseGeneratorEnergy = 100;

    public static float MinScreenAspect = 1.25f;
    public static float MaxCameraSize = 7.8f;

    public static float MaxScreenAspect = 1.77f;
    public static float MinCameraSize = 5.4f;

    public static int     FleetRetreatBaseChance = 50;

    public static float SingleShipRetreatChance = .3f;
    public static float SinlgeShipRetreatMinHP = .25f;
    public static float SinlgeShipRetreatMinShield = .2f;
    public static float FleetEscapeTime = 25;



    public static float SingleChickenShipRechargShieldValue = .25f;
    public static float SingleCalmShipRechargShieldValue = 0f;

    //In Data 
    public static string GeneralMapShipGraphics     = "Ship_Unity_lvl10_Dreadnought";

    public static string StartMothershipData        = "Ship_Unity_lvl10_Dreadnought";
    public static string StartFirstShipData         = "Ship_Unity_lvl1_LightCorvette";
    public static string FirstShipItem         = "ItemShip_Unity_lvl1_LightCorvette";
    public static string StartSecondShipData        = "Ship_Unity_lvl5_HeavyFrigate";
    public static string SecondShipItem        = "ItemShip_Unity_lvl5_HeavyFrigate";

    public static int WeaponUpgradeReloadBoostLvlThree = 30;
    public static int WeaponUpgradeReloadBoostLvlFive   = 20;
    public static int WeaponUpgradeReloadBoostLvlSeven  = 10;

    public static int ShieldUpgradeHPStep = 125;
    public static int ShieldUpgradeRegenerationOddStep = 1;

    public static int EngineUpgradeJumperMaxCount = 240;
    public static int EngineUpgradeJumperRegenerationOddStep = 1;
    public static int EngineUpgradeEvasionStart = 20;
    public static int EngineUpgradeEvasionStep = 3;
    public static float EngineUpgradeSpeedStart = .2f;
    public static float EngineUpgradeSpeedStep = .1f;
    public static float EngineFleetUpgradeSpeedStart = .1f;
    public static float EngineFleetUpgradeSpeedStep = .1f;

    public static int SensorUpgradeAccuracyStep = 2;
    public static int SensorUpgradeRadiusStart = 10;
    public static int SensorUpgradeRadiusStep = 20;
    public static int SensorFleetUpgradeRadiusStart = 5;
    public static int SensorFleetUpgradeRadiusStep = 15;

    public static int GeneratorUpgradeOverheadStart = 98;
    public static int GeneratorUpgradeOverheadStep = 8;
    public static int generatorUpgradeAdditionalEnergyStep = 10;

    public static int HPUpgradeStep = 100;
    public static int HPFleetUpgradeStart = 10;
    public static int HPFleetUpgradeStep = 5;

    public static float NebulaUpdateTimer   = .5f;
    public static int   BaseNebulaAccuracyPenalty = 50;
    public static int   BaseNebulaEvasionBonus = 50;
    public static int   DangrousNebulaDamage = 10;

    /// <summary>
    /// Shared between calls and used only by LoadSettings; these private fields cannot be set from
    /// the file, because SetValue looks up public fields only.
    /// </summary>
    private static StreamReader reader;
    private static string[] parameters;

    /// <summary>
    /// Reads one setting per line until the end of the file or the first empty line, so a blank
    /// line ends the settings and any lines after it are ignored.
    /// </summary>
    public static void LoadSettings()
    {
        string path = Path.Combine(Application.dataPath, "Settings.ini");
        reader = new StreamReader(path);
        if (reader == null)
            return;
        string line = reader.ReadLine();
        while(!string.IsNullOrEmpty(line))
        {
            SetValue(line);
            line = reader.ReadLine();
        }
        reader.Close();
    }

    /// <summary>
    /// All spaces are removed before splitting, so "FuelCost = 10" becomes "FuelCost=10" and sets
    /// FuelCost from "10"; a text value loses its inner spaces as well. Lines without exactly one
    /// "=", and names that match no public static field (the match is case-sensitive), are skipped
    /// silently.
    /// </summary>
    private static void SetValue(string line)
    {
        line = line.Replace(" ", string.Empty);
        string[] parts = line.Split('=');
        if (parts.Length != 2)
            return;
        var type = typeof(GameConstants);
        FieldInfo field = type.GetField(parts[0], BindingFlags.Public | BindingFlags.Static);
        if (field == null)
            return;
        // FieldInfo.SetValue ignores the object argument for a static field; the parsed value must
        // suit the field's type, or SetValue throws.
        field.SetValue(type, SaveGameReflection.ParseFieldValue(field, parts[1]));
    }
}
