using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The campaign profile: money, fuel, reputation, cargo, the player's fleet and its upgrades,
/// markets already visited, queued global events, suspended quests and an optional saved battle.
/// Written to and read from JSON, so everything is a public field.
/// </summary>
[System.Serializable]
public class SaveGameData
{
    /// <summary>Number of escort ship slots next to the mothership.</summary>
    private const int EscortSlots = 2;

    public int Fuel;
    public int PlayerMoney;
    public int PlayerReputation;
    public int CurrentSector;

    public InventoryPlayerData PlayerInventory = new InventoryPlayerData();

    /// <summary>Markets as they were left, found again by MarketName.</summary>
    public List<MarketData> SavedMarkets = new List<MarketData>();

    public List<GlobalEvent> GlobalEventsData = new List<GlobalEvent>();

    public List<SuspendedQuest> SuspendedQuestsData = new List<SuspendedQuest>();

    public ShipsData PlayerShipsData = new ShipsData();

    public UpgradesData Upgrades = new UpgradesData();

    /// <summary>State of an interrupted battle; null (or an empty MapData.MapName) when there is none.</summary>
    public BattleData SavedBattleData;

    /// <summary>
    /// Empty profile, used when the profile is read back from JSON.
    /// </summary>
    public SaveGameData()
    {
    }

    /// <summary>
    /// Starts a new campaign from the GameConstants start settings: the start mothership, one
    /// escort ship in each of the two slots with its shop item, full HP and crew everywhere, the
    /// start money and fuel. Nothing is written to path; the caller saves the profile when it needs
    /// to.
    /// </summary>
    public SaveGameData(string path) : this()
    {
        Fuel = GameConstants.PlayerStartFuel;
        PlayerMoney = GameConstants.PlayerMoneyAtStart;
        PlayerReputation = 0;
        CurrentSector = 0;

        ShipData motherShip = LoadShipData(GameConstants.StartMothershipData);
        motherShip.isMotherShip = true;
        motherShip.isPlayer = false;

        ShipData firstShip = LoadShipData(GameConstants.StartFirstShipData);
        firstShip.isPlayer = true;
        firstShip.isMotherShip = false;

        ShipData secondShip = LoadShipData(GameConstants.StartSecondShipData);
        secondShip.isPlayer = true;
        secondShip.isMotherShip = false;

        PlayerShipsData = new ShipsData();
        PlayerShipsData.MotherShip = motherShip;
        PlayerShipsData.Ships = new List<ShipData> { firstShip, secondShip };
        PlayerShipsData.ShipItems = new List<InventoryItem>
        {
            InventoryDataController.GetInventoryItemByName(GameConstants.FirstShipItem),
            InventoryDataController.GetInventoryItemByName(GameConstants.SecondShipItem)
        };

        PlayerShipsData.ActiveShipsData = new ActiveShips();
        PlayerShipsData.ActiveShipsData.MotherShipHP = motherShip.HP;
        PlayerShipsData.ActiveShipsData.MotherShipCrew = motherShip.Crew;
        PlayerShipsData.ActiveShipsData.ShipsHP = new List<int> { firstShip.HP, secondShip.HP };
        PlayerShipsData.ActiveShipsData.ShipsCrew = new List<int> { firstShip.Crew, secondShip.Crew };

        Upgrades = new UpgradesData();
        SavedBattleData = null;
    }

    /// <summary>
    /// Member-wise copy of source: value fields are copied, while the lists and nested objects are
    /// shared with source. An instance method because callers reach it through the profile instance
    /// (Profile.SaveGameData.CreateShallowCopy(...)), which C# does not allow for a static member.
    /// </summary>
    public SaveGameData CreateShallowCopy(SaveGameData source)
    {
        return (SaveGameData)source.MemberwiseClone();
    }

    /// <summary>
    /// Ship data file of that name from the ships bundle, the same way MapBuilder loads ships. A
    /// missing file gives an empty ShipData (0 HP), which the game treats as an empty slot.
    /// </summary>
    private static ShipData LoadShipData(string shipDataName)
    {
        TextAsset shipText = DataLoader.LoadDataFile(shipDataName, AssetBundleType.ships);
        return JsonBuilder.LoadData(new ShipData(), shipText);
    }

    /// <summary>
    /// The player's fleet: the mothership, the escort ships (one entry per slot, null or 0 HP when
    /// the slot is empty), the shop item each escort was bought as, and the current HP and crew.
    /// </summary>
    [System.Serializable]
    public class ShipsData
    {
        public ShipData MotherShip = new ShipData();
        public List<ShipData> Ships = new List<ShipData>();
        /// <summary>Shop item of the escort in the same slot of Ships; null for an empty slot.</summary>
        public List<InventoryItem> ShipItems = new List<InventoryItem>();
        public ActiveShips ActiveShipsData = new ActiveShips();
    }

    /// <summary>
    /// Current HP and crew; the maxima are the HP and Crew of the ship data. Escort lists are
    /// indexed like ShipsData.Ships, and an HP of 0 or less means the slot has no ship.
    /// </summary>
    [System.Serializable]
    public class ActiveShips
    {
        public int MotherShipHP;
        public int MotherShipCrew;
        public List<int> ShipsHP = new List<int>(new int[EscortSlots]);
        public List<int> ShipsCrew = new List<int>(new int[EscortSlots]);
    }

    /// <summary>
    /// Bought upgrade levels: mothership systems as single values, escort ships as lists indexed
    /// by slot (ship ID - 1).
    /// </summary>
    [System.Serializable]
    public class UpgradesData
    {
        public int GeneratorLevel;
        public int EngineLevel = 2;
        public int HPLevel;
        public int SensorLevel = 2;
        public int ShieldLevel = 2;
        public int WeaponLevel = 2;

        public List<int> ShipsEngineLevel = new List<int>(new int[EscortSlots]);
        public List<int> ShipsHpLevel = new List<int>(new int[EscortSlots]);
        public List<int> ShipsSensorLevel = new List<int>(new int[EscortSlots]);
        public List<int> ShipsShieldLevel = new List<int>(new int[EscortSlots]);
    }

    /// <summary>
    /// An interrupted battle: the map it runs on and the saved state of every object in it.
    /// </summary>
    [System.Serializable]
    public class BattleData
    {
        public MapFieldData MapData = new MapFieldData();
        public List<GameObjectSavedData> Obstacles = new List<GameObjectSavedData>();
        public List<GameObjectSavedData> Asteroids = new List<GameObjectSavedData>();
        public List<GameObjectSavedData> Generators = new List<GameObjectSavedData>();
        public List<GameObjectSavedData> EnemiesShips = new List<GameObjectSavedData>();
        /// <summary>Indexed by ship id: 0 mothership, 1 and 2 escorts; null for a missing ship.</summary>
        public List<GameObjectSavedData> PlayerShips = new List<GameObjectSavedData>();
        public PlayerSystemsSavedData PlayerSystems = new PlayerSystemsSavedData();
        /// <summary>One entry per saved enemy ship, in the order of BattleController.EnemiesShips.</summary>
        public List<EnemyWeaponsData> EnemiesWeapon = new List<EnemyWeaponsData>();
        public RetreatData EnemiesRetreat = new RetreatData();
    }

    /// <summary>
    /// Weapon state of one enemy ship, indexed by weapon slot; an empty target name means none.
    /// </summary>
    [System.Serializable]
    public class EnemyWeaponsData
    {
        public List<float> ReloadTimers = new List<float>();
        public List<string> CurrentTargets = new List<string>();
    }

    /// <summary>
    /// Enemy fleet retreat state. A negative EscapeTimer means no retreat was under way.
    /// </summary>
    [System.Serializable]
    public class RetreatData
    {
        public bool IsFleetRetreatChecked;
        public float EscapeTimer = -1f;
    }
}
