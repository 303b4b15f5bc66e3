/*
 * Builds the main menu (index 0) and the Credits scene (index 5) in code, and registers a builder
 * for the settings window prefab. BuildCommon sets up what both scenes share, filling the
 * localization tables from JSON text assets. BuildMainMenu then creates the menu panel, its
 * confirmation and achievements panels and the save window, and wires their buttons to MainMenu
 * and SaveController. BuildSaveController is public and is also called from the campaign map,
 * where it gets no Continue or Load button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using static SceneBuilder;

/// <summary>
/// The main menu (build index 0), the Credits scene and the settings window prefab.
/// </summary>
public static class MainMenuScene
{
    public const string SettingsWindow = "UI/SettingsWindow";

    public static void Register()
    {
        SceneManager.Register("MainMenu", 0, BuildMainMenu);
        SceneManager.Register("Credits", 5, BuildCredits);
        Resources.RegisterPrefab(SettingsWindow, BuildSettingsWindow);
    }

    /// <summary>The localization tables of LocalizationManager, read from Resources/Localization/LocalizationTable.</summary>
    public static LocalizationObject LocalizationTable(string path)
    {
        // Each call makes a fresh table with an empty list, so a missing asset yields an empty
        // table rather than null. FromJsonOverwrite then fills in whatever fields the JSON holds.
        var table = ScriptableObject.CreateInstance<LocalizationObject>();
        table.LocalizationList = new List<Languages>();
        var asset = Resources.Load<TextAsset>(path);
        if (asset != null) JsonUtility.FromJsonOverwrite(asset.text, table);
        return table;
    }

    /// <summary>GameInitialization, LocalizationManager, the EventSystem and a main camera: what every start scene holds.</summary>
    public static void BuildCommon()
    {
        Add<GameInitialization>("GameInitialization")._targetFrameRate = 60;

        var localization = Make("LocalizationManager");
        // The object stays inactive while components are added and their fields set. Unity defers
        // Awake and OnEnable on an inactive object, so LocalizationManager and SetLocalization
        // first run with both tables and languages already in place.
        localization.SetActive(false);
        var manager = localization.AddComponent<LocalizationManager>();
        Set(manager, "_localizationObject", LocalizationTable("Localization/LocalizationTable"));
        Set(manager, "_localizationObjectNews", LocalizationTable("Localization/LocalizationNews"));
        // EN and RU are the same codes that the settings window's language buttons pass to
        // SetLocalization.
        manager._mainLanguage = "EN";
        manager._secondLanguage = "RU";
        localization.AddComponent<SetLocalization>();
        localization.SetActive(true);

        var events = Add<EventSystem>("EventSystem");
        // The EventSystem here uses StandaloneInputModuleCustom, where the campaign scene uses the
        // stock StandaloneInputModule.
        events.gameObject.AddComponent<StandaloneInputModuleCustom>();

        var camera = Add<Camera>("Main Camera");
        camera.tag = "MainCamera";
        camera.orthographic = true;
    }

    static void BuildMainMenu()
    {
        BuildCommon();
        Rewards(Add<RewardsController>("RewardsController"));
        QuestPrefabs.VideoController();

        var canvas = Canvas("MainMenu");
        var menu = canvas.gameObject.AddComponent<MainMenu>();

        var video = Add<VideoPlayer>("IntroVideo", canvas.transform);
        video.playOnAwake = false;
        video.clip = Resources.Load<VideoClip>("Intro");

        var music = Add<AudioSource>("GameMusic");
        music.clip = Resources.Load<AudioClip>("MainMenuMusic");
        music.loop = true;
        music.playOnAwake = true;

        var background = Add<SpriteRenderer>("Background");

        var panel = Make("MenuPanel", canvas.transform, true);
        var newGame = LocalizedButton("NewGame", panel.transform, "menu_newgame", menu.StartGame);
        var continueButton = LocalizedButton("Continue", panel.transform, "menu_continue");
        var load = LocalizedButton("Load", panel.transform, "menu_load");
        var settings = LocalizedButton("Settings", panel.transform, "menu_settings");
        // The Settings button gets the SettingsController of the window that BuildSettingsWindow
        // builds under SettingsWindow.
        Set(settings.gameObject.AddComponent<SettingsButton>(), "_settingsControllerPrefab",
            Resources.Load<GameObject>(SettingsWindow).GetComponent<SettingsController>());
        var tutorial = LocalizedButton("Tutorial", panel.transform, "menu_tutorial", menu.LoadTutorial);
        var achievements = LocalizedButton("Achievements", panel.transform, "menu_achievements", menu.ShowAchievements);
        var credits = LocalizedButton("Credits", panel.transform, "menu_credits", () => menu.LoadLevel("Credits"));
        var exit = LocalizedButton("Exit", panel.transform, "menu_exit", menu.ExitGame);
        // ContinueOff starts hidden and forms an on/off pair with Continue. MainMenu receives this
        // pair twice, as the Continue pair and as the reload-sector pair.
        var continueOff = Button("ContinueOff", panel.transform);
        continueOff.gameObject.SetActive(false);

        var confirm = Make("NewGameConfirm", canvas.transform, true);
        Label("ConfirmText", confirm.transform, "All saved games will be lost. Start a new game?");
        Button("ConfirmNewGame", confirm.transform, "Yes", menu.StartGame);
        Button("CancelNewGame", confirm.transform, "No", () => confirm.SetActive(false));
        confirm.SetActive(false);

        var achievementPanel = Make("AchievementsPanel", canvas.transform, true);
        Label("AchievementsTitle", achievementPanel.transform, "Achievements");
        var back = Button("CloseAchievements", achievementPanel.transform, "Back", () => achievementPanel.SetActive(false));
        // Back has two listeners: one hides the achievements panel, and the other shows the menu
        // panel again.
        back.onClick.AddListener(() => panel.SetActive(true));
        achievementPanel.SetActive(false);

        Set(menu, "_videoPlayer", video);
        Set(menu, "_mainMenu", panel);
        Set(menu, "_gameMusic", music.gameObject);
        Set(menu, "m_ContinueButtonOn", continueButton);
        Set(menu, "m_ContinueButtonOff", continueOff);
        Set(menu, "m_reloadSectorOn", continueButton);
        Set(menu, "m_reloadSectorOff", continueOff);
        Set(menu, "m_Background", background);
        Set(menu, "AreYouSure", confirm);
        Set(menu, "_achievementPanel", achievementPanel);
        // _itemsToHide holds only the menu panel.
        Set(menu, "_itemsToHide", new List<GameObject> { panel });

        // The save window keeps the Continue and Load objects; Continue then loads the last save,
        // and Load opens the window.
        var saves = BuildSaveController(continueButton.gameObject, load.gameObject);
        continueButton.onClick.AddListener(saves.LoadLast);
        load.onClick.AddListener(() => saves.ControllerVisibility(true));
    }

    /// <summary>The load window: SaveController with its three slots (w1, w2, w3) and the AreYouSure panel; the menu's Continue and Load buttons where there are some.</summary>
    public static SaveController BuildSaveController(GameObject continueButton = null, GameObject loadButton = null)
    {
        var canvas = Canvas("SaveCanvas");
        var saves = canvas.gameObject.AddComponent<SaveController>();
        saves.collection = new AchievemntsCollection();
        Set(saves, "_continueBtn", continueButton);
        Set(saves, "_loadBtn", loadButton);
        // The three slots map W1 to the last save, W2 to the last shop visit and W3 to the start
        // of the sector.
        Set(saves, "_lastSave", SaveRow("SaveW1", canvas.transform));
        Set(saves, "_lastShopVisit", SaveRow("SaveW2", canvas.transform));
        Set(saves, "_beginingOfSector", SaveRow("SaveW3", canvas.transform));
        // GetComponentInChildren searches the canvas depth first, inactive objects included. The
        // canvas itself has no SaveItem, so the result is W1's row.
        Set(saves, "_saveItem", saves.GetComponentInChildren<SaveItem>(true));
        Button("CloseLoad", canvas.transform, "Close", () => saves.ControllerVisibility(false));

        var sure = Make("AreYouSure", canvas.transform, true);
        var panel = sure.AddComponent<AreYouSurePanel>();
        Label("AreYouSureText", sure.transform, "Load this game?");
        panel._yes = Button("Yes", sure.transform, "Yes");
        panel._cancel = Button("Cancel", sure.transform, "Cancel");
        return saves;
    }

    static SaveItem SaveRow(string name, Transform parent)
    {
        var row = Make(name, parent, true);
        var item = row.AddComponent<SaveItem>();
        Set(item, "_date", Label("Date", row.transform));
        Set(item, "_time", Label("Time", row.transform));
        Set(item, "_sectorNumber", Label("Sector", row.transform));
        // Substring(4) drops "Save", so SaveW1 gives LoadW1.
        Set(item, "_btn", Button("Load" + name.Substring(4), row.transform, "Load"));
        return item;
    }

    static void BuildSettingsWindow(GameObject root)
    {
        root.name = "SettingsWindow";
        var rect = root.AddComponent<RectTransform>();
        root.AddComponent<Canvas>();
        var settings = root.AddComponent<SettingsController>();
        var language = root.AddComponent<SetLocalization>();
        Label("SettingsTitle", rect, "SETTINGS");

        var music = Add<Scrollbar>("MusicScrollbar", rect, true);
        var sound = Add<Scrollbar>("SoundScrollbar", rect, true);
        Set(settings, "_musicScrollBar", music);
        Set(settings, "_soundScrollBar", sound);
        Set(settings, "_musicValue", Label("MusicValue", rect));
        Set(settings, "_soundalue", Label("SoundValue", rect));
        Set(settings, "_closeBtn", Button("Close", rect, "Close"));
        // Apply closes the window through CloseWindow, while Close gets no listener here.
        Set(settings, "_applyBtn", Button("Apply", rect, "Apply", settings.CloseWindow));

        // Each language button has two listeners: the controller's own setter and SetLocalization
        // with the matching code.
        settings.ENGBtn = Button("ENG", rect, "ENG", settings.SetLanguageENG);
        settings.ENGBtn.onClick.AddListener(() => language.SetLanguage("EN"));
        settings.RUSBtn = Button("RUS", rect, "RUS", settings.SetLanguageRU);
        settings.RUSBtn.onClick.AddListener(() => language.SetLanguage("RU"));
        settings.Disabled = Resources.Load<Sprite>("LanguageDisabled");
        settings.Highlighted = Resources.Load<Sprite>("LanguageHighlighted");
        settings.Pressed = Resources.Load<Sprite>("LanguagePressed");

        var screen = Add<UIScreenSizeChanger>("ScreenSize", rect, true);
        screen._toggle = Add<Toggle>("FullScreen", screen.transform, true);
        Set(screen, "_resolutions", Add<Dropdown>("Resolution", screen.transform, true));
    }

    static void BuildCredits()
    {
        BuildCommon();
        var canvas = Canvas("Credits");
        var credits = canvas.gameObject.AddComponent<CreditsController>();
        var content = Make("CreditsContent", canvas.transform, true);
        var text = Resources.Load<TextAsset>("Credits");
        // A missing Credits asset leaves the text empty.
        Label("CreditsText", content.transform, text != null ? text.text : "");
        var music = Add<AudioSource>("CreditsMusic", canvas.transform);
        music.clip = Resources.Load<AudioClip>("CreditsMusic");
        // The music does not start on its own; it is handed to the controller in _music.
        music.playOnAwake = false;
        Set(credits, "_content", (RectTransform)content.transform);
        Set(credits, "_music", music);
    }
}
