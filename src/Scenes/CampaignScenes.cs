/*
 * Builds the GeneralMap campaign scene in code and registers that build, together with the
 * campaign prefabs, under build index 1. BuildGeneralMap sets up the camera, input and star-point
 * sprite set. It then calls the builders for the map UI, the shared save window, the pause menu,
 * music, video and rewards, in that order. Each builder creates GameObjects, adds components and
 * fills their fields through Set, where each string names a field of the receiving component. The
 * controllers reach one another through buttons wired to their methods, such as
 * StarMapController's SOS and market actions and MainMapController's cargo.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static CampaignBuild;

/// <summary>
/// The campaign scene GeneralMap (build index 1): the map controller with its three panels, the
/// star map interface, the HUD, saves, the pause menu, music, video and rewards. The galaxy and
/// sector maps themselves are prefabs (CampaignPrefabs) that MainMapController instantiates.
/// </summary>
public static class CampaignScenes
{
    public static void Register()
    {
        // The prefabs are registered before the scene itself, so the galaxy and sector map prefabs
        // are in place whenever the scene builds.
        CampaignPrefabs.Register();
        SceneManager.Register("GeneralMap", 1, BuildGeneralMap);
    }

    static void BuildGeneralMap()
    {
        var cameraGo = World("Main Camera", null, new Vector3(0f, 0f, -10f));
        cameraGo.tag = "MainCamera";
        var camera = cameraGo.AddComponent<Camera>();
        camera.orthographic = true;
        // An orthographic size of 5.4 gives a view 10.8 units tall, from y -5.4 to 5.4 around the
        // camera; the HUD row at y 4.6 sits just inside its top edge.
        camera.orthographicSize = 5.4f;
        cameraGo.AddComponent<Raycaster>();

        var eventSystem = new GameObject("EventSystem");
        eventSystem.AddComponent<EventSystem>();
        eventSystem.AddComponent<StandaloneInputModule>();
        new GameObject("InputController").AddComponent<InputController>();

        var spriteColor = new GameObject("SpriteColor").AddComponent<SpriteColor>();
        // There is one sprite per star-point state, and each string names the SpriteColor field
        // that receives it.
        Set(spriteColor, "completeSprite", Resources.Load<Sprite>("StarMap_Complete"));
        Set(spriteColor, "battleSprite", Resources.Load<Sprite>("StarMap_Battle"));
        Set(spriteColor, "goodSprite", Resources.Load<Sprite>("StarMap_Good"));
        Set(spriteColor, "neutralSprite", Resources.Load<Sprite>("StarMap_Neutral"));
        Set(spriteColor, "unchartedSprite", Resources.Load<Sprite>("StarMap_Uncharted"));
        Set(spriteColor, "marketSprite", Resources.Load<Sprite>("StarMap_Market"));

        // BuildMapUi runs first, so MainMapController and StarMapController are created ahead of
        // the save, pause, music and video objects.
        BuildMapUi();
        // This is the same save window as the main menu's, but called with no Continue or Load
        // button, so both of those fields receive null.
        MainMenuScene.BuildSaveController();
        BuildPauseUi();
        BuildMusic();
        BuildVideo();
        SceneBuilder.Rewards(new GameObject("RewardsController").AddComponent<RewardsController>());
    }

    /// <summary>
    /// MainMapController, its start menu, galaxy map and star map panels, the star map interface
    /// (StarMapController) and the HUD.
    /// </summary>
    static void BuildMapUi()
    {
        var main = new GameObject("MainMapController").AddComponent<MainMapController>();

        var canvasGo = Ui("MapCanvas", null);
        canvasGo.AddComponent<Canvas>();

        var startMenu = Ui("StartMenuPanel", canvasGo.transform);
        var galaxyPanel = Ui("GalaxyMapPanel", canvasGo.transform);
        var starPanel = Ui("StarMapPanel", canvasGo.transform);
        Set(main, "m_StartMenuPanel", startMenu);
        Set(main, "m_GalaxyMapPanel", galaxyPanel);
        Set(main, "m_StarMapPanel", starPanel);

        // StarMapController wires its own buttons in Start; it comes after MainMapController, so
        // the maps exist when it starts.
        var starMap = Ui("StarMapController", canvasGo.transform).AddComponent<StarMapController>();
        Set(starMap, "m_NewGame", Btn("StartNewGame", startMenu.transform, "NEW GAME").gameObject);
        Set(starMap, "m_LoadGame", Btn("StartLoadGame", startMenu.transform, "LOAD GAME").gameObject);

        Set(starMap, "m_JumpButton", Btn("Jump", galaxyPanel.transform, "JUMP").gameObject);
        var jumpOff = Btn("JumpOff", galaxyPanel.transform, "JUMP");
        // Two JUMP buttons are made, the live one and a disabled copy, and StarMapController holds
        // each in its own field.
        jumpOff.interactable = false;
        Set(starMap, "m_JumpOffButton", jumpOff.gameObject);
        Set(starMap, "m_StarMapButton", Btn("StarMap", galaxyPanel.transform, "STAR MAP").gameObject);
        var starMapOff = Btn("StarMapOff", galaxyPanel.transform, "STAR MAP", null);
        starMapOff.interactable = false;
        // The disabled STAR MAP copy also starts hidden, unlike the disabled JUMP copy, which
        // starts visible.
        starMapOff.gameObject.SetActive(false);
        Set(starMap, "m_StarMapOffButton", starMapOff.gameObject);

        // The HUD, with a world collider for each tooltip (placed above the map's points); the
        // tooltip is a prefab that the HUD clones.
        var tooltip = Engine.BuildAsset("Tooltip", go => Label("TooltipText", go.AddComponent<RectTransform>(), ""));
        // The four HUD entries sit 3 units apart at x -6, -3, 0 and 3. With 2-unit-wide colliders,
        // each spans its x ± 1, which leaves a 1-unit gap between neighbours. Only the fuel text
        // is kept, for StarMapController, and Sector gets no tooltip.
        var fuel = Hud<VisualizeFuel>("Fuel", starPanel.transform, -6f, tooltip);
        Set(starMap, "m_FuelText", fuel);
        Hud<VisualizeMoney>("Money", starPanel.transform, -3f, tooltip);
        Hud<VisualizeReputation>("Reputation", starPanel.transform, 0f, tooltip);
        Hud<VisualizeSector>("Sector", starPanel.transform, 3f, null);

        Set(starMap, "m_NextSectorButton", Btn("NextSector", starPanel.transform, "NEXT SECTOR").gameObject);
        var sos = Ui("SOSPanel", starPanel.transform);
        Label("SOSText", sos.transform, "OUT OF FUEL. Send an SOS signal?");
        // SOS and Market call StarMapController directly, and the panels around them are handed
        // over as fields.
        Btn("SOS", sos.transform, "SOS", starMap.StartSOSEvent);
        Set(starMap, "m_SOS_Panel", sos);
        var market = Ui("MarketPanel", starPanel.transform);
        Btn("Market", market.transform, "MARKET", starMap.StartMarket);
        Set(starMap, "m_MarketPanel", market);
        // CARGO calls MainMapController rather than StarMapController.
        Btn("Cargo", starPanel.transform, "CARGO", main.OpenCargo);
        // This one field takes the Button itself, whereas the other StarMapController button
        // fields take GameObjects.
        Set(starMap, "_menuBtn", Btn("Menu", starPanel.transform, "MENU"));

        var events = Ui("SectorMapEventsPanel", canvasGo.transform).AddComponent<SectorMapEventsPanel>();
        Set(events, "m_textField", Label("EventText", events.transform, ""));

        var rewardPanel = Ui("AfterBattleRewardPanel", canvasGo.transform).AddComponent<UI_AfterBattleRewardPanel>();
        var rewardContent = Ui("RewardContent", rewardPanel.transform, false);
        Label("RewardTitle", rewardContent.transform, "Surrendered ships paid");
        // Money is assigned directly on the panel, not through Set, and starts as "0".
        rewardPanel.Money = Label("RewardMoney", rewardContent.transform, "0");
        Set(rewardPanel, "_panel", rewardContent);
    }

    /// <summary>
    /// Builds one HUD entry at (x, 4.6): a 2 × 0.5 world collider, a text child, and the component
    /// T, whose m_Text gets that text. With a tooltip prefab, T also receives the prefab and its
    /// own GameObject as the tooltip position; with null, both fields stay unset. It returns the
    /// text so the caller can hand it on.
    /// </summary>
    static Text Hud<T>(string name, Transform parent, float x, GameObject tooltip) where T : MonoBehaviour
    {
        GameObject go = Ui(name, parent);
        go.transform.position = new Vector3(x, 4.6f, 0f);
        go.AddComponent<BoxCollider2D>().size = new Vector2(2f, 0.5f);
        var text = Label(name + "Text", go.transform, "");
        var hud = go.AddComponent<T>();
        Set(hud, "m_Text", text);
        if (tooltip != null)
        {
            Set(hud, "_toolTipPrefab", tooltip);
            Set(hud, "_toolTipPosition", go);
        }
        return text;
    }


    /// <summary>The pause menu (Escape or the Menu button) and the battle pause panel.</summary>
    static void BuildPauseUi()
    {
        var go = new GameObject("PauseUI");
        var pause = go.AddComponent<PauseUI>();

        var menu = Ui("PauseMenuPanel", go.transform);
        menu.AddComponent<Canvas>();
        Set(pause, "m_PauseMenuPanel", menu);
        Set(pause, "m_PauseText", Label("PauseText", menu.transform, "PAUSE"));
        // Each menu button calls a PauseUI method. MAIN MENU, EXIT, RESTART, LOAD GAME and LOAD
        // LAST are also stored in fields, and LOAD LAST is stored as its GameObject.
        Btn("Continue", menu.transform, "CONTINUE", pause.Continue);
        Btn("Settings", menu.transform, "SETTINGS", pause.LoadSettings);
        Btn("Help", menu.transform, "HELP", pause.LoadHelp);
        Set(pause, "_mainMenu", Btn("MainMenu", menu.transform, "MAIN MENU", pause.SaveBattleAndLoadMainMenu));
        Set(pause, "_exit", Btn("Exit", menu.transform, "EXIT", pause.ExitGame));
        // RESTART only opens the confirmation panel; nothing restarts until YES.
        Set(pause, "_restartBtn", Btn("Restart", menu.transform, "RESTART", () => pause.HideAndShowAreYouSurePanel(true)));
        Set(pause, "_loadGame", Btn("LoadGame", menu.transform, "LOAD GAME"));
        Set(pause, "m_loadLast", Btn("LoadLast", menu.transform, "LOAD LAST").gameObject);

        var sure = Ui("RestartSurePanel", menu.transform);
        Label("RestartSureText", sure.transform, "Restart the game? All saves are lost.");
        // YES marks the restart before reloading, while NO closes the panel through the same
        // method with false.
        Btn("RestartYes", sure.transform, "YES", () => { pause.SetRestartGame(); pause.ReloadGame(); });
        Btn("RestartNo", sure.transform, "NO", () => pause.HideAndShowAreYouSurePanel(false));
        Set(pause, "_areYouSurePanel", sure);

        var battle = Ui("PauseBattlePanel", go.transform);
        battle.AddComponent<Canvas>();
        Label("BattlePauseText", battle.transform, "BATTLE PAUSED");
        Set(pause, "m_PauseBattlePanel", battle);

        // Settings comes from the window prefab registered by MainMenuScene, whereas help is a
        // panel built in place and handed over in the m_HelpPrefab field.
        Set(pause, "m_SettingsPrefab", Resources.Load<GameObject>(MainMenuScene.SettingsWindow));
        var help = Ui("HelpPanel", go.transform, false);
        help.AddComponent<Canvas>();
        Label("HelpText", help.transform, "Click a star point next to the fleet to fly there; each jump costs one fuel. Escape opens the menu.");
        Set(pause, "m_HelpPrefab", help);
    }

    /// <summary>The mixer: exploration, battle and shop sources, one exploration and battle track per sector.</summary>
    static void BuildMusic()
    {
        var go = new GameObject("MusicObjectMixer");
        var exploration = World("Exploration", go.transform, Vector3.zero).AddComponent<AudioSource>();
        var battle = World("Battle", go.transform, Vector3.zero).AddComponent<AudioSource>();
        var shop = World("Shop", go.transform, Vector3.zero).AddComponent<AudioSource>();
        // Exploration and battle loop, and the shop source keeps its default looping setting.
        exploration.loop = battle.loop = true;
        var mixer = go.AddComponent<MusicObjectMixer>();
        Set(mixer, "m_ExplorationMusicSource", exploration);
        Set(mixer, "m_BattleMusicSource", battle);
        Set(mixer, "m_shopMusic", shop);
        var explorationTracks = new List<AudioClip>();
        var battleTracks = new List<AudioClip>();
        // There is one track of each kind per sector, in sector order, so list index 0 holds
        // sector 1's track, index 1 holds sector 2's, and so on up to GalaxyPointsCount.
        for (int sector = 1; sector <= CampaignPrefabs.GalaxyPointsCount; sector++)
        {
            explorationTracks.Add(Resources.Load<AudioClip>("Music_Exploration_Sector" + sector));
            battleTracks.Add(Resources.Load<AudioClip>("Music_Battle_Sector" + sector));
        }
        Set(mixer, "_exploration", explorationTracks);
        Set(mixer, "_battle", battleTracks);
        // A news item's track (named by its key, 5 s long) opens the shop's music; the noise of the shop follows.
        var shopTracks = MainMenuScene.LocalizationTable("Localization/LocalizationNews").LocalizationList[0].Values
            .Select(news => AudioClip.Create(news.Key, 5 * 44100, 2, 44100, false)).ToList();
        // Each created clip holds 5 × 44100 = 220500 samples per channel at 44100 Hz in stereo,
        // and the noise track is appended after all of them. The news table must hold at least one
        // language, since indexing entry 0 of an empty list throws.
        shopTracks.Add(Resources.Load<AudioClip>("Music_NoiseOfShop"));
        Set(mixer, "_shopTracks", shopTracks);
        Set(mixer, "_tutorial", Resources.Load<AudioClip>("Music_Tutorial"));
    }

    /// <summary>The same VideoController as the main menu's, with the clips the quests name (a map started on its own needs one).</summary>
    static void BuildVideo()
    {
        // Delegates to QuestPrefabs, the same builder the main menu calls.
        QuestPrefabs.VideoController();
    }
}
