using UnityEngine;
using UnityEngine.SceneManagement;

public static class ShopScene
{
    public static void Register()
    {
    }
}
