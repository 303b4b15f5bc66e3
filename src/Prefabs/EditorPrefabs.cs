using System.Reflection;
using UnityEngine;

/// <summary>
/// The prefabs the editors load by path: the asteroid generator and its flying obstacle template
/// (with the life bar canvas it makes) for the editor's asteroid simulation, and the placeholder
/// DataLoader hands out for a missing object (the nebula effects). Each is registered only when no
/// other area has registered it, as the battle builds the same prefabs.
/// </summary>
public static class EditorPrefabs
{
    public static void Register()
    {
        RegisterOnce("Temp/MissingObject", go => { });

        RegisterOnce("Obstacles/AsteroidsGenerator", go => go.AddComponent<AsteroidGenerator>());

        RegisterOnce("Obstacles/ObstaclesTemplate_Flying", go =>
        {
            var graphics = new GameObject("Graphics");
            graphics.transform.SetParent(go.transform, false);
            var renderer = graphics.AddComponent<SpriteRenderer>();
            go.AddComponent<Animator>();
            go.AddComponent<SetAnimatorSpeed>();
            var body = go.AddComponent<Rigidbody2D>();
            body.gravityScale = 0f;
            var asteroid = go.AddComponent<Asteroid>();
            SetField(asteroid, "m_Graphics", renderer);
            SetField(asteroid, "m_GraphicsTransfrom", graphics.transform);
            SetField(asteroid, "m_Debris", new Debris[0]);
        });

        RegisterOnce("LifeBarBase/LifeBarBaseCanvas_1", go =>
        {
            go.AddComponent<Canvas>();
            go.AddComponent<LifeBar>();
        });
    }

    static void RegisterOnce(string path, System.Action<GameObject> build)
    {
        if (!Resources.IsRegistered(path)) Resources.RegisterPrefab(path, build);
    }

    /// <summary>Sets a private serialized field, as a scene or prefab file would.</summary>
    public static void SetField(object target, string name, object value)
    {
        SceneBuilder.Set(target, name, value);
    }
}
