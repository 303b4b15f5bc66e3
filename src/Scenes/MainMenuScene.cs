using UnityEngine;
using UnityEngine.SceneManagement;

public static class MainMenuScene
{
    public static void Register()
    {
    }
}
