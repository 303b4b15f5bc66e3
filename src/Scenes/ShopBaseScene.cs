using UnityEngine;
using UnityEngine.SceneManagement;
using static SceneBuilder;

/// <summary>
/// "ShopBase" (not in the build): a stand-in for GeneralMap until the campaign scene is merged,
/// holding only what the Shop reads from the scene under it: the main camera, EventSystem and
/// LocalizationManager, SaveController (whose SaveGame reads StarMapLoader, StarMapPlay and its
/// traveler, GalaxyMapController) and StarMapController.Action_OnEventEnded. Its buttons open the
/// shop as the campaign does: a market point (InventoryDataController.LoadMarketScene with the
/// market's name) and the cargo button (MainMapController.OpenCargo's additive load).
/// </summary>
public static class ShopBaseScene
{
    public static void Register()
    {
        SceneManager.Register("ShopBase", -1, Build);
    }

    static void Build()
    {
        MainMenuScene.BuildCommon();
        MainMenuScene.BuildSaveController(null, null);

        var map = Make("StarMap");
        map.SetActive(false);
        var loader = map.AddComponent<StarMapLoader>();
        Set(loader, "m_PointPrefab", Make("PointPrefab", map.transform));
        Set(loader, "m_LinePrefab", Make("LinePrefab", map.transform));
        var play = map.AddComponent<StarMapPlay>();
        var traveler = Make("Traveler", map.transform);
        traveler.SetActive(false);
        play._traveler = traveler.AddComponent<ShipTravelController>();
        play._maps = new System.Collections.Generic.List<string>();
        var galaxy = Make("GalaxyMap");
        galaxy.SetActive(false);
        galaxy.AddComponent<GalaxyMapController>().Init();
        map.SetActive(true);

        if (StarMapController.Action_OnEventEnded == null) StarMapController.Action_OnEventEnded = delegate { };

        var canvas = Canvas("MapCanvas");
        foreach (string market in new[] { "Market_Sector1_1", "Market_Sector1_2" })
        {
            string name = market;
            Button(name, canvas.transform, name, () => InventoryDataController.LoadMarketScene(name));
        }
        Button("OpenCargo", canvas.transform, "Cargo", () => SceneManager.LoadScene("Shop", LoadSceneMode.Additive));
    }
}
