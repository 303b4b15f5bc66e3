using UnityEngine;
using UnityEngine.SceneManagement;

public static class EditorScenes
{
    public static void Register()
    {
    }
}
