/*
 * Serializable per-map settings edited in the Unity inspector: backgrounds, start cells for the
 * mothership, player and enemy ships, obstacles, asteroid generators, nebulas, AI behaviour and
 * enemy reinforcement spawning. The Header and Space attributes only group the fields in the
 * inspector. SpawnEnemiesController reads the spawn fields through its static DATA and removes
 * entries from the two generic spawn lists as ships appear.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MapFieldData
{
    public string MapName;

    [Header("Main Settings")] [Space(10)] 
    public string[] Backgrounds;
    
    [Space(10)] [Header("Ships Settings")]
    [Space(5)] public CellId StartMothershipPoint;

    public MapPointData[] PlayerShipsStartPoints;

    [Space(5)] public float MapTimer;

    public List<MapPointData> EnemiesShipsStartPoints;

    [Space(10)] [Header("Obstacles Settings")]
    public List<MapObstaclesData> ObstaclesStartPoints;

    [Space(10)] [Header("Asteroids Settings")]
    public List<MapAsteroidsData> AsteroidsGenerators;

    [Space(10)] [Header("Nebulas Settings")]
    public MapNebulaData[] Nebulas;

    [Space(10)] [Header("AI Settings")] public MapAIData AI;

    public float SpawnTimeDelta;
    /// <summary>
    /// Compared against the live enemy count; spawning keeps going while the count is below it.
    /// </summary>
    public float MaxEnemyShipsOnBattlefield;
    public string SpawnEffect;
    
    /// <summary>
    /// Must stay the same length as GenericSpawnBehaviour, since both are indexed and trimmed
    /// together.
    /// </summary>
    public List<string> GenericSpawnShips = new List<string>();
    public List<AI_BaseBehaviourClass> GenericSpawnBehaviour = new List<AI_BaseBehaviourClass>();


}


[System.Serializable]
public class MapPointData
{
    public string ObjectName = "Name";
    public CellId StartPoint;
    public AI_BaseBehaviourClass BehaviourClass;
}

[System.Serializable]
public class MapObstaclesData
{
    public string ObjectName = "Name";
    public CellId StartPoint;
    public float RotationSpeed;
}

[System.Serializable]
public class MapAsteroidsData
{
    public string Name = "AsteroidGenerator";
    public Direction Direction;
    public Vector2 MinMaxTimePeriod;
    public Vector2 MinMaxSpeed;
    public List<CellId> Cells;
    public List<string> Asteroids;
}

[System.Serializable]
public class MapNebulaData
{
    public string NebulaObject;
    public NebulasManager.NebulaType Type;
    public List<CellId> Cells;
}

[System.Serializable]
public class MapAIData
{
    [Header("Base Settings")] public string Name;
    public AI_BaseBehaviourType BaseType;
    public CellId[] ClearCells;
    public bool IsEscape = false;
    [Range(0.1f, 2f)] public float UpdateTimer = 0.25f;
    /// <summary>
    /// Unattainable is the off-grid cell value, used here as the default.
    /// </summary>
    public CellId DefenceTarget = CellId.Unattainable;

    [Space(10)] [Header("Retreat Settings")] [Range(0f, 1f)]
    public float FleetRetreatChance = 0.5f;
}
