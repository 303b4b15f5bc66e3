/*
 * Registers the battle scenes with SceneManager by name and index and builds their contents in
 * code. LoaderScene gets only a camera and a LoadingSceneController, while MapTemplate and
 * EmptyMap share BuildBattleField. That builder adds the camera and input, the grid of linked
 * cells, the systems panels, the controllers, the tutorial ship data, the fleet UI and the pause
 * panels, and wires each component's private fields through Set by field name. The small helpers
 * (Set, Ui, Child, Label, Btn, Bar, Canvas) forward to SceneBuilder, and BattleSystems and
 * TutorialPrefabs import them with using static.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The battle: LoaderScene (2), MapTemplate (3) and EmptyMap (6, the same field, built when no map
/// is pending), and the battle's prefabs (BattlePrefabs).
/// </summary>
public static class BattleScenes
{
    public static void Register()
    {
        SceneManager.Register("LoaderScene", 2, () =>
        {
            Camera("Main Camera");
            new GameObject("LoadingSceneController").AddComponent<LoadingSceneController>();
        });
        // MapTemplate and EmptyMap take the same builder, so a change to the battle field applies
        // to both scenes.
        SceneManager.Register("MapTemplate", 3, BuildBattleField);
        SceneManager.Register("EmptyMap", 6, BuildBattleField);
        // BattlePrefabs registers its prefab builders in this same call, so registering the battle
        // scenes also makes their prefabs available.
        BattlePrefabs.Register();
    }

    /// <summary>Sets a private serialized field (searched up the class chain) as the scene file would.</summary>
    public static void Set(object target, string field, object value)
    {
        SceneBuilder.Set(target, field, value);
    }

    public static GameObject Ui(string name, Transform parent)
    {
        // Ui passes true as SceneBuilder.Make's third argument and Child leaves it out; the cells
        // are made with Child, the panels and buttons with Ui.
        return SceneBuilder.Make(name, parent, true);
    }

    public static GameObject Child(string name, Transform parent)
    {
        return SceneBuilder.Make(name, parent);
    }

    public static Text Label(string name, Transform parent, string text = "")
    {
        return SceneBuilder.Label(name, parent, text);
    }

    public static Button Btn(string name, Transform parent, string caption = null)
    {
        return SceneBuilder.Button(name, parent, caption);
    }

    public static Slider Bar(string name, Transform parent)
    {
        // Gives a bare Slider with no fill or handle children; BuildEnergy adds a Fill image and
        // sets fillRect itself where the value has to be drawn.
        return Ui(name, parent).AddComponent<Slider>();
    }

    public static GameObject Canvas(string name, Transform parent = null)
    {
        // With no parent the canvas becomes a root object, as BattleCanvas and SystemsCanvas are.
        var go = Ui(name, parent);
        go.AddComponent<Canvas>();
        return go;
    }

    static Camera Camera(string name)
    {
        var go = new GameObject(name);
        // The MainCamera tag lets Camera.main find this camera. At z = -10 it sits in front of the
        // sprites placed at z = 0, and its orthographic size starts at
        // GameConstants.MaxCameraSize.
        go.tag = "MainCamera";
        go.transform.position = new Vector3(0f, 0f, -10f);
        var cam = go.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = GameConstants.MaxCameraSize;
        return cam;
    }

    /// <summary>The battle field: camera, cells, the systems panels (BattleSystems), controllers
    /// (BattleController first; PlayerGenerator comes with the mothership it builds), the fleet's
    /// panels, pause and speed controls.</summary>
    static void BuildBattleField()
    {
        Camera("Main Camera");
        // One EventSystem with a StandaloneInputModule lets the UI buttons built below receive
        // clicks.
        var es = new GameObject("EventSystem");
        es.AddComponent<EventSystem>();
        es.AddComponent<StandaloneInputModule>();

        var background = new GameObject("FieldBackground");
        background.AddComponent<SpriteRenderer>();

        BuildCells();

        BattleSystems.Build();
        var controllers = new GameObject("BattleController");
        controllers.AddComponent<BattleController>();
        controllers.AddComponent<SpawnEnemiesController>();
        controllers.AddComponent<InputController>();
        controllers.AddComponent<SceneEffectsPool>();

        SceneBuilder.Rewards(new GameObject("RewardsController").AddComponent<RewardsController>());

        var tutorial = new GameObject("TutorialShipData");
        // The tutorial's music clip is loaded by name and set on this object's AudioSource;
        // nothing in this code starts playback.
        tutorial.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Music_Tutorial");
        var tutorialData = tutorial.AddComponent<TutorialShipData>();
        // The three tutorial ships come from the same data files that SaveGameData uses for a new
        // campaign's fleet, flagged here as the mothership or as player escorts.
        Set(tutorialData, "_mothership", TutorialShip(GameConstants.StartMothershipData, false, true));
        Set(tutorialData, "_ship_1", TutorialShip(GameConstants.StartFirstShipData, true, false));
        Set(tutorialData, "_ship_2", TutorialShip(GameConstants.StartSecondShipData, true, false));

        BuildBattleUi();
        BuildPause();
        MainMenuScene.BuildSaveController();
    }

    static ShipData TutorialShip(string dataName, bool isPlayer, bool isMotherShip)
    {
        // A null from JsonBuilder.LoadData is replaced by an empty ShipData, so the flags can
        // always be set. The flags override whatever the file holds.
        var data = JsonBuilder.LoadData(new ShipData(), DataLoader.LoadDataFile(dataName, AssetBundleType.ships)) ?? new ShipData();
        data.isPlayer = isPlayer;
        data.isMotherShip = isMotherShip;
        return data;
    }

    /// <summary>200 cells A1..J20: row A at the bottom, column 1 on the left, CellSize apart and
    /// centred on the camera; on the Ignore Raycast layer, as shots and clicks look through them.</summary>
    static void BuildCells()
    {
        var field = new GameObject("Field");
        // Cells are kept in a [row, col] array so that the second pass can link neighbours by
        // index.
        var cells = new MapCell_Base[Coordinate.Rows, Coordinate.Columns];
        var highlighter = Resources.Load<Sprite>("Cells/CellHighlighter");
        for (int row = 0; row < Coordinate.Rows; row++)
            for (int col = 0; col < Coordinate.Columns; col++)
            {
                // GetCellId takes the column first and then the row, and each cell object is named
                // after its id.
                CellId id = Coordinate.GetCellId(col, row);
                var go = Child(id.ToString(), field.transform);
                go.layer = 2;
                // The fixed offsets 9.5 and 4.5 centre a 20-column, 10-row grid on the origin.
                // Column 0 sits at -9.5 CellSize and column 19 at +9.5; row 0 sits at -4.5 and row
                // 9 at +4.5. A different Coordinate size would leave the grid off centre unless
                // these numbers change too.
                go.transform.position = new Vector3((col - 9.5f) * GameConstants.CellSize, (row - 4.5f) * GameConstants.CellSize, 0f);
                go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Cells/Cell");
                // The collider is exactly one cell wide, so the colliders of neighbouring cells
                // meet without overlapping.
                go.AddComponent<BoxCollider2D>().size = new Vector2(GameConstants.CellSize, GameConstants.CellSize);
                var cell = go.AddComponent<MapCell_Base>();
                cell.Id = id;
                // The field name _hightlighter is passed exactly as written, because Set finds the
                // field by this name.
                Set(cell, "_hightlighter", highlighter);
                cells[row, col] = cell;
            }
        // Neighbours are linked in a second pass because a cell's right and upper neighbours do
        // not exist yet while the first loop runs.
        for (int row = 0; row < Coordinate.Rows; row++)
            for (int col = 0; col < Coordinate.Columns; col++)
            {
                var cell = cells[row, col];
                // Every cell is its own Direction.Current entry. Border cells get no link in the
                // direction that leaves the grid: column 0 has no Left cell, and the last row has
                // no Up cell.
                cell.SetCell(Direction.Current, cell);
                if (col + 1 < Coordinate.Columns) cell.SetCell(Direction.Right, cells[row, col + 1]);
                if (col > 0) cell.SetCell(Direction.Left, cells[row, col - 1]);
                if (row + 1 < Coordinate.Rows) cell.SetCell(Direction.Up, cells[row + 1, col]);
                if (row > 0) cell.SetCell(Direction.Down, cells[row - 1, col]);
            }
    }

    /// <summary>The fleet's portraits and life bars, the reward panel and the generator tooltips.</summary>
    static void BuildBattleUi()
    {
        var canvas = Canvas("BattleCanvas");
        // Ids 0 to 2 are the mothership and the two escorts. The same id goes to the name label,
        // the select button, the selection view and the life bar, so all four follow the same
        // ship.
        for (int id = 0; id < 3; id++)
        {
            var button = Btn("ShipButton_" + id, canvas.transform);
            var baseImage = Ui("BaseImage", button.transform);
            baseImage.AddComponent<Image>();
            var active = Ui("ActiveImage", button.transform);
            active.AddComponent<Image>();
            // ActiveImage starts hidden and is handed to PlayerShipUiSelection as m_ActiveObject.
            active.SetActive(false);
            var frame = Ui("SelectedFrame", button.transform);
            frame.AddComponent<Image>();
            var name = Label("ShipName_" + id, button.transform);
            Set(name.gameObject.AddComponent<PlayerShipNameUI>(), "m_ShipID", id);

            var buttonBase = button.gameObject.AddComponent<Button_Base>();
            Set(buttonBase, "m_Event", UIEvents.SelectShip);
            // m_ID here and lifeBar.ID below are assigned directly, unlike the fields that are
            // passed to Set by name.
            buttonBase.m_ID = id;
            Set(buttonBase, "m_SelectedFrame", frame);
            var selection = button.gameObject.AddComponent<PlayerShipUiSelection>();
            Set(selection, "m_ID", id);
            Set(selection, "m_BaseImage", baseImage);
            Set(selection, "m_ActiveObject", active);

            var bar = Ui("LifeBar_" + id, canvas.transform);
            var lifeBar = bar.AddComponent<LifeBar_BattleUI>();
            lifeBar.ID = id;
            Set(lifeBar, "m_ShieldeSlider", Bar("ShieldSlider", bar.transform));
            Set(lifeBar, "m_HealthSlider", Bar("HealthSlider", bar.transform));
            Set(lifeBar, "m_CrewSlider", Bar("CrewSlider", bar.transform));
            Set(lifeBar, "m_HealthText", Label("HP_" + id, bar.transform));
            Set(lifeBar, "m_ShieldText", Label("Shield_" + id, bar.transform));
            Set(lifeBar, "m_CrewText", Label("Crew_" + id, bar.transform));
        }

        // The inner RewardPanel is deactivated after it is handed to the component, so the battle
        // starts with it hidden.
        var rewards = Ui("UI_AfterBattleRewardPanel", canvas.transform);
        var rewardPanel = rewards.AddComponent<UI_AfterBattleRewardPanel>();
        var panel = Ui("RewardPanel", rewards.transform);
        rewardPanel.Money = Label("RewardMoney", panel.transform);
        Set(rewardPanel, "_panel", panel);
        panel.SetActive(false);

        // Adds one hidden tooltip per generator type, each given its type through m_Type.
        foreach (GeneratorType type in new[] { GeneratorType.shield, GeneratorType.engine, GeneratorType.sensor, GeneratorType.weapon })
        {
            var tooltip = Ui("Tooltip_" + type, canvas.transform);
            var script = tooltip.AddComponent<Tooltip_ShipSettingsBattle>();
            Set(script, "m_Type", type);
            Set(script, "m_Text", Label("TooltipText", tooltip.transform));
            tooltip.SetActive(false);
        }

        var time = Ui("TimeController", canvas.transform);
        var timeController = time.AddComponent<TimeController>();
        // These are the multipliers for triple and double speed. Speed2x and Speed3x are also the
        // button names the tutorial passes to its TutorialWaitWhile.
        Set(timeController, "_tripleTime", 3f);
        Set(timeController, "_doubleTime", 2f);
        Set(timeController, "_settings", Btn("Settings", time.transform));
        Set(timeController, "_time_regular", Btn("Speed1x", time.transform, "1x"));
        Set(timeController, "_time_double", Btn("Speed2x", time.transform, "2x"));
        Set(timeController, "_time_triple", Btn("Speed3x", time.transform, "3x"));
        Set(timeController, "_pause", Btn("PauseButton", time.transform, "||"));
    }

    /// <summary>The pause panels: Space shows the battle pause, Escape the pause menu.</summary>
    static void BuildPause()
    {
        // PauseUI hangs from a root with no parent. Its menu, its battle pause and its
        // confirmation panel are separate canvases under that root.
        var root = Ui("PauseUI", null);
        var pause = root.AddComponent<PauseUI>();

        var menu = Canvas("PauseMenuPanel", root.transform);
        Label("PauseMenuText", menu.transform, "PAUSE MENU");
        var continueButton = Btn("Continue", menu.transform, "CONTINUE");
        // Continue, Restart, Exit and Main Menu get listeners here. LoadLast and LoadGame get none
        // in this code and are handed to PauseUI through m_loadLast and _loadGame below.
        continueButton.onClick.AddListener(pause.Continue);
        var loadLast = Btn("LoadLast", menu.transform, "LOAD LAST");
        var loadGame = Btn("LoadGame", menu.transform, "LOAD");
        var restart = Btn("Restart", menu.transform, "RESTART");
        restart.onClick.AddListener(pause.SetRestartGame);
        var exit = Btn("Exit", menu.transform, "EXIT");
        exit.onClick.AddListener(pause.ExitGame);
        var mainMenu = Btn("MainMenu", menu.transform, "MAIN MENU");
        mainMenu.onClick.AddListener(pause.SaveBattleAndLoadMainMenu);

        var battle = Canvas("PauseBattlePanel", root.transform);
        var pauseText = Label("PauseText", battle.transform, "PAUSE");

        var sure = Canvas("AreYouSurePanel", root.transform);
        var surePanel = sure.AddComponent<AreYouSurePanel>();
        // AreYouSurePanel's _yes and _cancel are assigned directly rather than through Set.
        surePanel._yes = Btn("Yes", sure.transform, "YES");
        surePanel._cancel = Btn("Cancel", sure.transform, "CANCEL");

        // The PauseUI fields are set only after all three panels exist, because they point at
        // objects inside those panels.
        Set(pause, "m_loadLast", loadLast.gameObject);
        Set(pause, "m_PauseMenuPanel", menu);
        Set(pause, "m_PauseBattlePanel", battle);
        Set(pause, "_loadGame", loadGame);
        Set(pause, "m_PauseText", pauseText);
        Set(pause, "_restartBtn", restart);
        Set(pause, "_exit", exit);
        Set(pause, "_mainMenu", mainMenu);
        Set(pause, "_areYouSurePanel", sure);
    }
}
