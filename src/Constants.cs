using UnityEngine;

/// <summary>
/// Backed by byte, so the values must stay within 0 to 255.
/// </summary>
public enum AIState : byte
{
    Sleep,
    ChooseTarget,
    FollowTarget,
    StartCalculateRoute,
    WaitForRoute,
    StartSleep,
    LineMove,
}
public enum AI_BaseBehaviourClass
{
    standard,
    bossTramp,
    vertical,
    horizontal,
    bossTrampVertical,
    bossTrampHorizontal,
    quad
}
public enum AI_BaseBehaviourType
{
    calm,
    aggressor,
    defender,
    chicken
}

public enum AI_BattleSituation
{
    /// <summary>
    /// Signed so a situation can be compared or summed against normal (0).
    /// </summary>
    catastrophic = -2,
    bad = -1,
    normal = 0,
    good = 1,
    great = 2
}
public enum AssetBundleType
{
    background,
    generalmaps,
    obstacles,
    ships,
    inventory,
    maps,
    markets,
    quests,
    starmaps,
    effects,
    audio,
    prefabs,
}
/// <summary>
/// Rows A to J by columns 1 to 20 give values 0 to 199 in order; Unattainable is pinned to 255, the
/// byte maximum.
/// </summary>
public enum CellId : byte
{
    A1, A2, A3, A4, A5, A6, A7, A8, A9, A10, A11, A12, A13, A14, A15, A16, A17, A18, A19, A20,
    B1, B2, B3, B4, B5, B6, B7, B8, B9, B10, B11, B12, B13, B14, B15, B16, B17, B18, B19, B20,
    C1, C2, C3, C4, C5, C6, C7, C8, C9, C10, C11, C12, C13, C14, C15, C16, C17, C18, C19, C20,
    D1, D2, D3, D4, D5, D6, D7, D8, D9, D10, D11, D12, D13, D14, D15, D16, D17, D18, D19, D20,
    E1, E2, E3, E4, E5, E6, E7, E8, E9, E10, E11, E12, E13, E14, E15, E16, E17, E18, E19, E20,
    F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15, F16, F17, F18, F19, F20,
    G1, G2, G3, G4, G5, G6, G7, G8, G9, G10, G11, G12, G13, G14, G15, G16, G17, G18, G19, G20,
    H1, H2, H3, H4, H5, H6, H7, H8, H9, H10, H11, H12, H13, H14, H15, H16, H17, H18, H19, H20,
    I1, I2, I3, I4, I5, I6, I7, I8, I9, I10, I11, I12, I13, I14, I15, I16, I17, I18, I19, I20,
    J1, J2, J3, J4, J5, J6, J7, J8, J9, J10, J11, J12, J13, J14, J15, J16, J17, J18, J19, J20,
    Unattainable = 255
}
public enum CellType
{
    main, ship, market
}
public enum Direction
{
    Current, Right, Left, Up, Down
}
public enum FieldEditorObjectType
{
    player,
    enemy,
    obstacle,
    generator,
    nebula
}
/// <summary>
/// Stored as byte; adding members changes no existing values only when they go at the end.
/// </summary>
public enum GalaxyPointStatus : byte
{
    Undiscovered,
    Unavailable,
    GreenAvailable,
    YellowAvailable,
    Fleet
}
public enum GameState
{
    NotBattle, Battle, BattlePause, BattleAndGamePaused, GamePause
}
public enum GeneratorType
{ shield, sensor, weapon, engine }
public enum GlobalEventKey
{
    StartQuest,
    ContinueQuest,
    AddInventoryItem,
    LoadResource,
    LoadScene,
}
/// <summary>
/// Serializable so Unity can show and save it in the Inspector and in JSON.
/// </summary>
[System.Serializable]
public struct KeyValue
    {
        public string Key;
        public string Value;
}
[System.Serializable]
public struct Languages
    {
        public string Key;
        public KeyValue[] Values;
}
public enum GlobalEventType
{
    none,
    StartMainMenu,
    ExitMainMenu,
    ExitGame,
    StartBattle,
    ExitBattle,
    StartSectorMap,
    ExitSectorMap,
    StartMarket,
    ExitMarket
}
public enum ItemType
{
    none,
    weapon,
    activeModule,
    passiveModule,
    ship
}
public enum LineStatus : byte
{
    Undiscovered, Discovered, Available, None
}
    /// <summary>
    ///     Load types
    /// </summary>
public enum LoadMode : byte
{
    /// <summary>
    ///     Load from generalmaps asset bundle
    /// </summary>
    NewMap,

    /// <summary>
    ///     Load from used_map asset bundle
    /// </summary>
    UsedMap,

    /// <summary>
    ///     Load from edited_map asset bundle
    /// </summary>
    EditedMap
}
public enum MapObstacleType
{
    indestructible, destroyable, underway, gift
}
public enum PlayerUpgradeType
{
    generator,
    shield,
    engine,
    sensor,
    weapon,
    health,
}
    /// <summary>
    ///     Point statuses
    /// </summary>
public enum PointStatus : byte
{
    /// <summary> Point is location without events </summary>
    Complete,

    /// <summary> Point is location with neutral event </summary>
    NeutralEvent,

    /// <summary> Battle </summary>
    Battle,

    /// <summary> Point is location with good event </summary>
    GoodEvent,

    /// <summary> Point is a new location</summary>
    Uncharted,

    /// <summary> Point is a market</summary>
    Market
}
/// <summary>
/// Members take 0, 1, 2 in declaration order; reordering changes stored values.
/// </summary>
public enum PointType : byte
{
    Normal,
    Start,
    Finish
}
/// <summary>
/// none is 0, the default for an unset save type.
/// </summary>
public enum SaveType
{ none, w1, w2, w3 }
    [System.Serializable]
    /// <summary>Struct that represents weapon for ship.
    /// 'WeaponName' - value that represents weapon object in inventory.
    /// 'IsLocked' - value that visible when this weapon slot is locked foe player editing.
    /// 'Position' - value that set default weapon position</summary>
    public struct ShipWeapons
    {
        public string WeaponName;
        public bool IsLocked;
        public Vector3 Position;
        /// <summary>
        /// Kept out of the Inspector, so it is set from code rather than edited by hand.
        /// </summary>
        [HideInInspector]
        public int SlotId;
    }
public enum UIEvents
{
    SelectShip,
    SelectShield,
    SelectEngine,
    SelectSensor,
    SelectWeapon,
    SelectOverheat,
    SelectWeapons,
    SelectStartJumpDrive,
    SelectSOSInBatl,
    SelectSOS,
    SelectShop,
    SelectFleetUpgrades,
    SelectNextSector
}
public enum WeaponBehaviour
{
    Base,
    RadialStep,
    RadialAllSides,
    FanShaped
}
public enum WeaponType
{
    /// <summary>
    /// All stands for every weapon type rather than a real weapon.
    /// </summary>
    Gun, Laser, Rocket, All
}
