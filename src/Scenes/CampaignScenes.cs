using UnityEngine;
using UnityEngine.SceneManagement;

public static class CampaignScenes
{
    public static void Register()
    {
    }
}
