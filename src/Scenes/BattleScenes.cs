using UnityEngine;
using UnityEngine.SceneManagement;

public static class BattleScenes
{
    public static void Register()
    {
    }
}
