using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Registers every scene and prefab with the engine stand-in: each builds in code what a scene or
/// prefab file would hold. The start program and the tests call RegisterAll.
/// </summary>
public static class SceneSetups
{
    public static void RegisterAll()
    {
        MainMenuScene.Register();
        CampaignScenes.Register();
        ShopScene.Register();
        BattleScenes.Register();
        EditorScenes.Register();
        QuestPrefabs.Register();
        ConsolePrefabs.Register();
    }
}
