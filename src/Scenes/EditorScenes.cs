/*
 * Builds the two designer scenes in code, MapFieldEditor at index 7 and StarMapEditor at index 8,
 * and registers them after the editor prefabs. The map field builder lays out a grid of cells on
 * their own layer and links each cell to its neighbours. It also hands palette templates to
 * MapFieldEditorController and builds a canvas whose buttons reach that controller. Most of those
 * buttons work through EditorArgumentCall components, added by AddCall, that carry a target, a
 * method name and an argument. The star map builder feeds a MapLoader its data file, prefabs and
 * sprites, and wires load, save, save-as and editing buttons to it.
 */
using System.Collections.Generic;
using System.IO;
using DyingSpace.MapEditor.MapLoader;
using MapEditor.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The designers' scenes that no game code loads: the map field editor (MapFieldEditor) and the star
/// map editor (StarMapEditor). The start opens them by name.
/// </summary>
public static class EditorScenes
{
    /// <summary>The map the map field editor opens (maps bundle).</summary>
    public const string MapFieldEditorMap = "BattleMap_Editor_Sample";
    /// <summary>The star map the star map editor opens (Resources/Temp, outside the campaign's starmaps bundle), saved under the same name.</summary>
    public const string StarMapEditorMap = "StarMap_Editor_Sample";

    // The cells are on the Ignore Raycast layer: only the controller's Mask finds them, and a click
    // or a right click reaches the editor objects over them.
    const int CellsLayer = 2;
    /// <summary>
    /// Palette objects sit at y -2.5, below the cell field, whose bottom edge lies on y 0. The
    /// camera at y 3.5 with size 7 shows y -3.5 to 10.5, so the palette stays in view.
    /// </summary>
    const float PaletteY = -2.5f;

    public static void Register()
    {
        // The editor prefabs are registered before either scene is.
        EditorPrefabs.Register();
        SceneManager.Register("MapFieldEditor", 7, BuildMapFieldEditor);
        SceneManager.Register("StarMapEditor", 8, BuildStarMapEditor);
    }

    // ---- Map field editor ---------------------------------------------------------------------

    static void BuildMapFieldEditor()
    {
        // First of the scene, so on the scene's close it takes the level back before the editor's
        // objects go.
        new GameObject("MapFieldLoader").AddComponent<EditorMapFieldLoader>().MapName = MapFieldEditorMap;

        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 3.5f, -10f);
        camera.AddComponent<Camera>().orthographicSize = 7f;

        new GameObject("EventSystem").AddComponent<EventSystem>();

        BuildCells();

        var background = new GameObject("Background").AddComponent<SpriteRenderer>();

        var controllerGO = new GameObject("MapFieldEditorController");
        var controller = controllerGO.AddComponent<MapFieldEditorController>();
        // 1 << 2 is 4, the mask bit for layer 2 alone, so casts with this mask skip every other
        // layer.
        controller.Mask = 1 << CellsLayer;
        controller.Background = background;
        // All three start markers are placed at the same spot, x 0 of the palette row.
        controller.MotherShip = Marker("MotherShip");
        controller.PlayerOne = Marker("PlayerOne");
        controller.PlayerTwo = Marker("PlayerTwo");
        controller.Enemy = EnemyTemplate(controller);
        controller.Obstacle = ObstacleTemplate();
        controller.Generator = GeneratorTemplate();
        // The nebula template's collider covers a full cell, while DragObject gives the other
        // palette items 80% of one.
        controller.Nebula = Engine.BuildAsset("Nebula", go =>
        {
            go.AddComponent<BoxCollider2D>().size = Vector2.one * GameConstants.CellSize;
            go.AddComponent<DragFieldEditorObject>().Type = FieldEditorObjectType.nebula;
        });

        var canvas = UI("EditorCanvas", null);
        canvas.AddComponent<Canvas>();

        // The level's backgrounds: fixed entries, each with its choose and remove buttons.
        var list = UI("BackgroundList", canvas.transform);
        controller.BackgroundListUIParent = list.transform;
        // There are four background slots, and each slot's Text is passed as the argument to both
        // its Choose and Remove calls.
        for (int i = 0; i < 4; i++)
        {
            var entry = UI("Bg" + i, list.transform);
            var entryText = entry.AddComponent<Text>();
            ArgButton("Choose", entry.transform, controller, "SetCurrentBackground", entryText);
            ArgButton("Remove", entry.transform, controller, "RemoveBackground", entryText);
        }

        // Every background of the bundle list, to add one to the level.
        var buttons = UI("BackgroundButtons", canvas.transform);
        controller.BackgroundUIButtonsParent = buttons.transform;
        var bgTemplate = LabelledButton("BackgroundButton", buttons.transform, out Text bgLabel);
        AddCall(bgTemplate, controller, "AddBackgrount", bgLabel);
        var closeBackgrounds = Button("CloseBackgrounds", canvas.transform);
        // The same SetActive target takes BoolArgument false here and true below, so one component
        // type both hides and shows the list.
        AddCall(closeBackgrounds, buttons, "SetActive", null, false);
        var openBackgrounds = Button("OpenBackgrounds", canvas.transform);
        AddCall(openBackgrounds, buttons, "SetActive", null, true);

        // The enemy ships panel.
        var enemiesPanel = UI("EnemiesPanel", canvas.transform);
        var enemies = UI("EnemiesList", enemiesPanel.transform);
        controller.EnemiesUIParent = enemies.transform;
        var enemyButton = LabelledButton("EnemyButton", enemies.transform, out Text enemyLabel);
        AddCall(enemyButton, controller, "SetShip", enemyLabel);
        // A second call on the same button closes the enemies panel after a choice. Two AddCalls
        // add two separate components, each with its own listener.
        AddCall(enemyButton, enemiesPanel, "SetActive", null, false);

        // The obstacles panel.
        var obstaclesPanel = UI("ObstaclesPanel", canvas.transform);
        var obstacles = UI("ObstaclesList", obstaclesPanel.transform);
        controller.ObstaclesUIParent = obstacles.transform;
        var obstacleButton = LabelledButton("ObstacleButton", obstacles.transform, out Text obstacleLabel);
        AddCall(obstacleButton, controller, "SetObstacles", obstacleLabel);
        AddCall(obstacleButton, obstaclesPanel, "SetActive", null, false);

        // The asteroid generator panel: child 0 the asteroids to add, child 1 the generator's
        // asteroids, child 2 its settings.
        var generatorPanel = UI("AsteroidsGeneratorPanel", canvas.transform);
        var asteroids = UI("AsteroidsList", generatorPanel.transform);
        controller.AsteroidsGeneratorUIParent = asteroids.transform;
        var addAsteroid = LabelledButton("AsteroidButton", asteroids.transform, out Text addLabel);
        AddCall(addAsteroid, controller, "AddAsteroidToGenerator", addLabel);
        var generatorAsteroids = UI("GeneratorAsteroids", generatorPanel.transform);
        var removeAsteroid = LabelledButton("GeneratorAsteroidButton", generatorAsteroids.transform, out Text removeLabel);
        AddCall(removeAsteroid, controller, "RemoveAstroidFromGenerator", removeLabel);
        var data = UI("GeneratorData", generatorPanel.transform);
        // One input field is made per generator setting, under GeneratorData, in this order.
        foreach (string field in new[] { "minTime", "maxTime", "minSpeed", "maxSpeed", "NameField" })
            Field(field, data.transform);
        Button("SaveGenerator", generatorPanel.transform).onClick.AddListener(controller.SaveAsteroidsGeneratorSettings);
        var closeGenerator = Button("CloseGenerator", generatorPanel.transform);
        // Closing runs the controller's handler and also hides the panel through a call added
        // afterwards.
        closeGenerator.onClick.AddListener(controller.CloseAsteroidsGeneratorPanel);
        AddCall(closeGenerator, generatorPanel, "SetActive", null, false);

        var start = Button("StartSimulation", canvas.transform);
        start.onClick.AddListener(controller.SimulateAsteroidsGeneration);
        controller.StartAsteroidSimulationButton = start.gameObject;
        var stop = Button("StopSimulation", canvas.transform);
        stop.onClick.AddListener(controller.StopAsteroidsGenerationSimulation);
        controller.StopAsteroidSimulationButton = stop.gameObject;
        // Stop starts hidden while Start shows, and the controller holds both GameObjects.
        stop.gameObject.SetActive(false);
    }

    /// <summary>The 200 cells A1..J20: rows A (bottom) to J, columns 1 to 20 from the left, above the palette.</summary>
    static void BuildCells()
    {
        float size = GameConstants.CellSize;
        var field = new GameObject("GameField");
        var cells = new MapCell_Base[Coordinate.Rows, Coordinate.Columns];
        for (int row = 0; row < Coordinate.Rows; row++)
            for (int col = 0; col < Coordinate.Columns; col++)
            {
                // Ids run row by row as row × Columns + col, so with 20 columns, row 1, column 2
                // becomes id 22. The GameObject is named by that CellId's text.
                var id = (CellId)(row * Coordinate.Columns + col);
                var go = new GameObject(id.ToString());
                // This is the layer that the controller's Mask selects.
                go.layer = CellsLayer;
                go.transform.SetParent(field.transform);
                // Subtracting 9.5 centres 20 columns on x 0, with column 0 at -9.5 cells and
                // column 19 at +9.5. Adding 0.5 puts row 0's centre half a cell above y 0, so the
                // grid's bottom edge lies on y 0.
                go.transform.position = new Vector3((col - 9.5f) * size, (row + 0.5f) * size, 0f);
                go.AddComponent<SpriteRenderer>();
                go.AddComponent<BoxCollider2D>().size = Vector2.one * size;
                var cell = go.AddComponent<MapCell_Base>();
                cell.Id = id;
                EditorPrefabs.SetField(cell, "_hightlighter", Resources.Load<Sprite>("CellHighlighter"));
                cells[row, col] = cell;
            }
        // Neighbours are linked in a second pass, once every cell exists. Each cell points to
        // itself as Current, and edge cells get no link on the side beyond the grid; for example,
        // column 0 has no Left and row 0 has no Down.
        for (int row = 0; row < Coordinate.Rows; row++)
            for (int col = 0; col < Coordinate.Columns; col++)
            {
                MapCell_Base cell = cells[row, col];
                cell.SetCell(Direction.Current, cell);
                if (col < Coordinate.Columns - 1) cell.SetCell(Direction.Right, cells[row, col + 1]);
                if (col > 0) cell.SetCell(Direction.Left, cells[row, col - 1]);
                if (row < Coordinate.Rows - 1) cell.SetCell(Direction.Up, cells[row + 1, col]);
                if (row > 0) cell.SetCell(Direction.Down, cells[row - 1, col]);
            }
    }

    /// <summary>A start point marker (mothership, first and second player ship).</summary>
    static GameObject Marker(string name)
    {
        var go = DragObject(name, FieldEditorObjectType.player, new Vector3(0f, PaletteY, -1f));
        Graphics(go);
        return go;
    }

    /// <summary>The palette's enemy: its ship graphics and its AI class dropdown.</summary>
    static GameObject EnemyTemplate(MapFieldEditorController controller)
    {
        // The enemy sits at x -6 of the palette row; the obstacle and generator follow at -4 and
        // -2, and the markers are at 0.
        var go = DragObject("Enemy", FieldEditorObjectType.enemy, new Vector3(-6f, PaletteY, -1f));
        var drag = go.GetComponent<DragFieldEditorObject>();
        drag.Graphics = Graphics(go);

        var classGO = UI("AIClass", go.transform);
        var canvas = classGO.AddComponent<Canvas>();
        // A world-space canvas keeps the dropdown in the scene as a child of the enemy, so it
        // moves with it.
        canvas.renderMode = RenderMode.WorldSpace;
        var label = UI("Label", classGO.transform).AddComponent<Text>();
        var dropdown = classGO.AddComponent<Dropdown>();
        var options = new List<string>();
        // There is one option per AI_BaseBehaviourClass value, in the order Enum.GetValues
        // returns, which is ascending by value.
        foreach (AI_BaseBehaviourClass value in System.Enum.GetValues(typeof(AI_BaseBehaviourClass))) options.Add(value.ToString());
        dropdown.AddOptions(options);
        // The caption label is also the call's argument, so SetShipClass receives the Text that
        // shows the chosen option.
        dropdown.captionText = label;
        var selector = classGO.AddComponent<MapFieldDropdown>();
        selector.Type = FieldEditorObjectType.enemy;
        selector.DragObject = drag;
        selector.BaseCanvas = canvas;
        var call = classGO.AddComponent<EditorArgumentCall>();
        call.Target = drag;
        call.Method = "SetShipClass";
        call.Argument = label;
        // CallOnValue runs on every change of selection.
        dropdown.onValueChanged.AddListener(call.CallOnValue);
        return go;
    }

    /// <summary>The palette's obstacle: child 0 turns (its animator's speed), its child 0 is the sprite.</summary>
    static GameObject ObstacleTemplate()
    {
        var go = DragObject("Obstacle", FieldEditorObjectType.obstacle, new Vector3(-4f, PaletteY, -1f));
        var pivot = new GameObject("Pivot");
        // The Animator sits on a child, so the root's collider and drag component stay outside
        // what it animates.
        pivot.transform.SetParent(go.transform, false);
        pivot.AddComponent<Animator>();
        EditorPrefabs.SetField(pivot.AddComponent<SetAnimatorSpeed>(), "m_DestroyAtStart", false);
        Graphics(pivot);
        return go;
    }

    /// <summary>The palette's asteroid generator: child 0 its coloured sprite, child 1 its arrow.</summary>
    static GameObject GeneratorTemplate()
    {
        var go = DragObject("Generator", FieldEditorObjectType.generator, new Vector3(-2f, PaletteY, -1f));
        Graphics(go);
        var arrow = new GameObject("Arrow");
        arrow.transform.SetParent(go.transform, false);
        arrow.AddComponent<SpriteRenderer>();
        return go;
    }

    static GameObject DragObject(string name, FieldEditorObjectType type, Vector3 position)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        // Palette colliders are 80% of a cell, smaller than each cell's full-size collider.
        go.AddComponent<BoxCollider2D>().size = Vector2.one * GameConstants.CellSize * 0.8f;
        var drag = go.AddComponent<DragFieldEditorObject>();
        drag.Type = type;
        // Starts with an empty Objects array rather than null.
        drag.Objects = new string[0];
        return go;
    }

    /// <summary>
    /// Adds a child named Graphics with a SpriteRenderer and returns the renderer. Because
    /// SetParent is called with false, the child keeps its local origin and sits exactly on the
    /// parent.
    /// </summary>
    static SpriteRenderer Graphics(GameObject parent)
    {
        var go = new GameObject("Graphics");
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<SpriteRenderer>();
    }

    // ---- Star map editor ----------------------------------------------------------------------

    static void BuildStarMapEditor()
    {
        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -10f);
        // A size of 5 shows 10 units of height around the origin.
        camera.AddComponent<Camera>().orthographicSize = 5f;

        new GameObject("EventSystem").AddComponent<EventSystem>();

        var canvas = UI("EditorCanvas", null);
        canvas.AddComponent<Canvas>();

        var sector = Engine.BuildAsset("EditorStarSector", go =>
        {
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<EditorStarSector>();
        }).GetComponent<EditorStarSector>();
        var sectorName = Engine.BuildAsset("UISectorName", go =>
        {
            var text = go.AddComponent<Text>();
            EditorPrefabs.SetField(go.AddComponent<UISectorName>(), "_text", text);
        }).GetComponent<UISectorName>();

        // The folder MapLoader saves to, relative to the working folder (the project's, as in the
        // Unity editor).
        Directory.CreateDirectory(EditorStarMapSaveAs.MapFolder);

        var loaderGO = new GameObject("MapLoader");
        var loader = loaderGO.AddComponent<MapLoader>();
        // The data file is loaded under StarMapEditorMap with the starmaps bundle type, and the
        // same name is kept as the map's loading name.
        EditorPrefabs.SetField(loader, "_file", DataLoader.LoadDataFile(StarMapEditorMap, AssetBundleType.starmaps));
        EditorPrefabs.SetField(loader, "_loadingMapName", StarMapEditorMap);
        EditorPrefabs.SetField(loader, "_sectorPrefab", sector);
        EditorPrefabs.SetField(loader, "_sectorNameLabelPrefab", sectorName);
        // Each field name is appended to StarMap/Sector; for example, _complete loads
        // StarMap/Sector_complete into the loader field of that name.
        foreach (string sprite in new[] { "_complete", "_neutralEvent", "_battle", "_goodEvent", "_uncharted", "_default" })
            EditorPrefabs.SetField(loader, sprite, Resources.Load<Sprite>("StarMap/Sector" + sprite));

        Button("LoadMap", canvas.transform).onClick.AddListener(loader.LoadMap);
        Button("SaveMap", canvas.transform).onClick.AddListener(loader.SaveMap);
        // The save-as component lives on the canvas and holds both the loader and the input field
        // for the new name.
        var saveAs = canvas.AddComponent<EditorStarMapSaveAs>();
        saveAs.Loader = loader;
        saveAs.NameField = Field("SaveAsName", canvas.transform);
        Button("SaveMapAs", canvas.transform).onClick.AddListener(saveAs.SaveAs);
        Button("NewSector", canvas.transform).onClick.AddListener(loader.InstantiateNewSector);
        Button("ClearWholeMap", canvas.transform).onClick.AddListener(loader.ClearWholeMap);
    }

    // ---- UI helpers ---------------------------------------------------------------------------

    static GameObject UI(string name, Transform parent)
    {
        // Every editor UI object is made through SceneBuilder.Make with true.
        return SceneBuilder.Make(name, parent, true);
    }

    static Button Button(string name, Transform parent)
    {
        return SceneBuilder.Button(name, parent);
    }

    /// <summary>A button whose child 0 is its label, as the editor's lists clone them.</summary>
    static Button LabelledButton(string name, Transform parent, out Text label)
    {
        var button = Button(name, parent);
        // The label is returned through out, so the caller can make it the argument of the
        // button's call.
        label = UI("Label", button.transform).AddComponent<Text>();
        return button;
    }

    static InputField Field(string name, Transform parent)
    {
        var go = UI(name, parent);
        var field = go.AddComponent<InputField>();
        // An InputField shows no text without a textComponent, so each field gets a Text child for
        // it.
        field.textComponent = UI("Text", go.transform).AddComponent<Text>();
        return field;
    }

    static void ArgButton(string name, Transform parent, Object target, string method, Object argument)
    {
        AddCall(Button(name, parent), target, method, argument);
    }

    /// <summary>A persistent call with an argument on the button's click.</summary>
    static void AddCall(Button button, Object target, string method, Object argument, bool boolArgument = false)
    {
        // Each call adds a fresh EditorArgumentCall to the button, so several calls on one button
        // never overwrite each other; BoolArgument defaults to false.
        var call = button.gameObject.AddComponent<EditorArgumentCall>();
        call.Target = target;
        call.Method = method;
        call.Argument = argument;
        call.BoolArgument = boolArgument;
        button.onClick.AddListener(call.Call);
    }
}
