using UnityEngine;
using static BattleScenes;

/// <summary>
/// The enemy AI's and the field hazards' prefabs: the fleet's escape countdown canvas that
/// AI_CommanderRetreat loads, the nebula objects a map names (DataLoader looks them up under
/// "Temp/"). The asteroid generator is EditorPrefabs' and its flying asteroid BattlePrefabs'.
/// </summary>
public static class AiPrefabs
{
    public static void Register()
    {
        Resources.RegisterPrefab("EscapeCanvas", EscapeCanvas);
        Resources.RegisterPrefab("Temp/BaseNebula", Nebula);
        Resources.RegisterPrefab("Temp/DangerousNebula", Nebula);
    }

    /// <summary>The enemy fleet's jump countdown.</summary>
    static void EscapeCanvas(GameObject go)
    {
        go.AddComponent<Canvas>();
        Label("EscapeText", go.transform, "ENEMY FLEET ESCAPES IN");
        Set(go.AddComponent<AI_FleetEscape>(), "m_TimerText", Label("EscapeTimer", go.transform));
    }

    /// <summary>A nebula's cloud: its particles and sprite; MapBuilder adds the Nebula script.</summary>
    static void Nebula(GameObject go)
    {
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<ParticleSystem>();
        go.AddComponent<ParticleSystemRenderer>();
    }
}
