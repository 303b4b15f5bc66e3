/*
 * Turns map data into a populated battle scene and, when a battle is being resumed, puts its saved
 * state back onto that scene. A map is loaded by name or passed in, checked in BuildScene, parked
 * in the static MapDataToLoad, and the loader scene is requested. ContinueMapLoading later reads
 * that field to place the background, timer, enemies, obstacles, asteroid generators, nebulas,
 * mothership and player ships, then hands the data to GlobalGameController and clears the field.
 * BuildSavedData matches scene objects to saved entries by GameObject name and script type through
 * GetObjectSavedData, so the names given while building act as the save keys.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// All members are static; deriving from MonoBehaviour is what lets them call Instantiate, Destroy
/// and FindObjectsOfType unqualified.
/// </summary>
public class MapBuilder : MonoBehaviour
{
    /// <summary>
    /// Hands the map from BuildScene to ContinueMapLoading and, being static, survives the scene
    /// switch. When it is null, ContinueMapLoading falls back to the EmptyMap file; it is set to
    /// null again once a map has been built.
    /// </summary>
    public static MapFieldData MapDataToLoad;

    /// <summary>
    /// Load Map in dataLoader scene
    /// </summary>
    /// <param name="name"></param>
    public static void LoadMap(string name)
    {
        // A null or empty name returns without loading anything or changing scene.
        if (string.IsNullOrEmpty(name))
        {
            return;
        }

        // If the file can't be read, the result is falsy and the method returns before any scene
        // change.
        var loadedData = DataLoader.LoadDataFile(name, AssetBundleType.maps, string.Empty);

        if (!loadedData)
        {
            return;
        }

        MapFieldData data = null;
        // The object returned by LoadData, not the null passed in, is what reaches BuildScene.
        data = JsonBuilder.LoadData(data, loadedData);

        BuildScene(data);
    }

    /// <summary>
    /// Skips file loading; the null and start-point checks in BuildScene still apply.
    /// </summary>
    public static void LoadMap(MapFieldData data)
    {
        BuildScene(data);
    }

    /// <summary>
    /// Load Scene Loader, then continue map loading with MapFieldData
    /// </summary>
    /// <param name="data"></param>
    public static void BuildScene(MapFieldData data)
    {
        // Both guards reject data before MapDataToLoad is touched or the scene switches.
        // ContinueMapLoading indexes PlayerShipsStartPoints for every player ship it places.
        if (data == null)
        {
            return;
        }

        if (data.PlayerShipsStartPoints == null)
        {
            return;
        }
        // LoadScene completes in the next frame, so SpawnEnemiesController.DATA, assigned just
        // after the call, is already set when the new scene's objects start.
        MapDataToLoad = data;

        //loading the Map in "runtime" using Scenes
        SceneManager.LoadScene("LoaderScene");
        
        //Load Enemies Data in SpawnEnemieController
        SpawnEnemiesController.DATA = MapDataToLoad;        
    }
    
    /// <summary>
    /// Builds the parked map in a fixed order: background, optional timer, enemies, obstacles,
    /// asteroid generators, nebulas, then the mothership and player ships. BuildMotherShip reads
    /// MapDataToLoad, so the field is cleared only afterwards. BuildSavedData runs last, so every
    /// object it restores already exists under its final name.
    /// </summary>
    public static void ContinueMapLoading()
    {
        if (MapDataToLoad != null)
        {
            // Random.Range with integer arguments excludes the upper bound, so with three names
            // the index is 0, 1 or 2. The array is then cut down to the chosen name, and the copy
            // kept in CurrentMapData records which background was used.
            var backgroundName = MapDataToLoad.Backgrounds[Random.Range(0, MapDataToLoad.Backgrounds.Length)];
            MapDataToLoad.Backgrounds = new[] {backgroundName};

            var mapBackground = DataLoader.LoadBackgroundSprite(backgroundName);

            // The background object is looked up by name in the active scene, and its
            // SpriteRenderer receives the loaded sprite.
            var fieldBackground = GameObject.Find("FieldBackground");
            var backgroundRenderer = fieldBackground.GetComponent<SpriteRenderer>();
            backgroundRenderer.sprite = mapBackground;

            // A zero or negative MapTimer builds no timer canvas. A positive one instantiates the
            // canvas and hands it the duration.
            if(MapDataToLoad.MapTimer > 0)
            {
                var timerCanvas = Instantiate(Resources.Load("EndGameTimerCanvas")) as GameObject;
                var timerScript = timerCanvas.GetComponent<EnemyController_Timer>();
                timerScript.EndGameTimer = MapDataToLoad.MapTimer;
            }

            // The loop index becomes part of the ship name (Enemy_0_..., Enemy_1_...), and
            // BuildSavedData later finds each ship's saved state by that name.
            for (var i = 0; i < MapDataToLoad.EnemiesShipsStartPoints.Count; i++)
            {
                var ship = MapDataToLoad.EnemiesShipsStartPoints[i];
                GameObject obj;
                BuildEnemyShip(ship.ObjectName, ship.StartPoint, i, ship.BehaviourClass, out obj);
            }

            for (var i = 0; i < MapDataToLoad.ObstaclesStartPoints.Count; i++)
            {
                var obstacle = MapDataToLoad.ObstaclesStartPoints[i];
                // Each obstacle file is read from the obstacles bundle and parsed into a fresh
                // ObstacleData. BuildObstacle appends i to the clone name, giving keys such as
                // ObstaclesTemplate_Static(Clone)0 that are matched against saved obstacles.
                var obstacleFile = DataLoader.LoadDataFile(obstacle.ObjectName, AssetBundleType.obstacles, "Obstacles/BaseObstacle");
                var obstacleScriptObject = JsonBuilder.LoadData(new ObstacleData(), obstacleFile);
                BuildObstacle(obstacleScriptObject, obstacle.StartPoint, obstacle.RotationSpeed, false, i);
            }

            for (var i = 0; i < MapDataToLoad.AsteroidsGenerators.Count; i++)
            {
                var generator = MapDataToLoad.AsteroidsGenerators[i];
                // Appending the index gives names like AsteroidsGenerator(Clone)0, which
                // GetObjectSavedData uses as the key when restoring saved generators.
                var genGO = Instantiate(Resources.Load("Obstacles/AsteroidsGenerator")) as GameObject;
                genGO.name += i;
                var genScript = genGO.GetComponent<AsteroidGenerator>();                

                genScript.Init(generator.Direction, generator.Asteroids, generator.Cells, generator.MinMaxTimePeriod, generator.MinMaxSpeed);
            }

            // Each nebula entry spawns one copy of its effect object per listed cell. Each copy
            // carries a Nebula component with the entry's type and is placed at that cell's
            // position, so an entry with two cells gives two separate objects.
            for (var i = 0; i < MapDataToLoad.Nebulas.Length; i++)
            {
                GameObject nebulaGO = null;

                foreach (var cell in MapDataToLoad.Nebulas[i].Cells)
                {

                    nebulaGO = GameObject.Instantiate(DataLoader.LoadGameObject(MapDataToLoad.Nebulas[i].NebulaObject, AssetBundleType.effects));
                    var nebulaScript = nebulaGO.AddComponent<Nebula>();
                    nebulaScript.Type = MapDataToLoad.Nebulas[i].Type;

                    nebulaGO.transform.position = GameField.GetCell(cell).GetCellPosition();
                }
            }
        }
        else
        {
            // With no parked data, the EmptyMap file is parsed into MapDataToLoad so the code
            // below still has map data to read.
            var emptyMap = DataLoader.LoadDataFile("EmptyMap", AssetBundleType.maps, string.Empty);
            MapDataToLoad = JsonBuilder.LoadData(MapDataToLoad, emptyMap);
        }

        // A map whose name contains Tutorial builds the tutorial fleet instead of the profile's
        // ships. Ship i goes to start point i with id i + 1, so the map needs at least as many
        // start points as ShipsList returns.
        if (MapDataToLoad.MapName.Contains("Tutorial"))
        {
            TutorialShipData.Instance.IsThisTutorial = true;

            BuildMotherShip(TutorialShipData.Instance.Mothership);

            for (var i = 0; i < TutorialShipData.Instance.ShipsList().Count; i++)
            {
                var hp = TutorialShipData.Instance.ShipsList()[i].HP;
                var crew = TutorialShipData.Instance.ShipsList()[i].Crew;
                BuildPlayerShip(TutorialShipData.Instance.ShipsList()[i], MapDataToLoad.PlayerShipsStartPoints[i].StartPoint, i + 1, hp, crew);
            }
        }
        else
        {
            TutorialShipData.Instance.IsThisTutorial = false;

            BuildMotherShip(Profile.SaveGameData.PlayerShipsData.MotherShip);

            // Profile slot i supplies HP, crew and ShipData, and start point i supplies the cell.
            // For HP values {100, 0, 80}, Player_1 and Player_3 are built and slot 2 is skipped;
            // ids stay the slot index plus one.
            for (var i = 0; i < MapDataToLoad.PlayerShipsStartPoints.Length; i++)
            {
                var hp = Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[i];

                if (hp <= 0)
                {
                    continue;   // Ship wasn't activiated
                }

                var crew = Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsCrew[i];
                BuildPlayerShip(Profile.SaveGameData.PlayerShipsData.Ships[i], MapDataToLoad.PlayerShipsStartPoints[i].StartPoint, i + 1, hp, crew);
            }
        }

        // Remember this data until starting new battle (saving and loading old data)
        CreateSingletonGameObject<GlobalGameController>.Instance.CurrentMapData = MapDataToLoad;

        // Cleared only after the whole build, because BuildMotherShip reads the start cell from
        // it. BuildSavedData runs after this point, so it reads the map from CurrentMapData.
        MapDataToLoad = null;

        // Both the saved battle and its map name must be present; a blank saved map name skips
        // restoring.
        if (Profile.SaveGameData.SavedBattleData != null)
            // If this battle continued
            if (!string.IsNullOrEmpty(Profile.SaveGameData.SavedBattleData.MapData.MapName))
                BuildSavedData();
    }

    private void LoadGenerator()
    {
    }

    #region Actor Creating
    /// <summary>
    /// Load BaseTemplate Object, Load Data for this row and apply it to object
    /// </summary>
    /// <param name="name">Ship Json Data</param>
    /// <param name="startCell"></param>
    /// <returns></returns>
    public static bool BuildEnemyShip(string name, CellId startCell, int number, AI_BaseBehaviourClass AIclass, out GameObject ship, GameObject res = null)
    {
        // The enemy template is instantiated first and is only filled when the clone has a
        // SpaceshipBridge_Base. ship is set to the clone before the data file is read, so a false
        // return for a missing or unparsable file still hands back the unfilled clone through the
        // out parameter.
        var obj = Instantiate(Resources.Load("Ships/ShipTemplate") as GameObject);
        ship = null;
        if (obj && obj.GetComponent<SpaceshipBridge_Base>())
        {
            ship = obj;
            var loadedData = DataLoader.LoadDataFile(name, AssetBundleType.ships, string.Empty);

            if (!loadedData)
            {
                return false;
            }

            ShipData data = null;
            data = JsonBuilder.LoadData(data, loadedData);

            if (data == null)
            {
                return false;
            }

            // The AI class, start cell, name, modules and controller step data are all applied
            // after DataToShip. BuildShipModules and the quadSteps copy read the same parsed data.
            ShipDataSynchronization.DataToShip(obj, data);

            var ai = obj.GetComponent<AI_BaseMachine>();
            ai.Class = AIclass;

            var cell = GameField.GetCell(startCell);
            var point = (Vector3)cell.GetCellPosition();

            obj.transform.position = point;
            // With number 2, the clone is named Enemy_2_ShipTemplate(Clone). BuildSavedData looks
            // up saved enemies, and weapon targets that point at them, by this name.
            obj.name = "Enemy_" + number + "_" + obj.name;

            BuildShipModules(data, obj);

            var controller = obj.GetComponent<EnemyController>();
            controller.quadSteps = data.QuadSteps;
            BattleController.Instance.RegisterShip(controller);

            GameObject effect;

            // When a spawn effect prefab is given, it is created at the ship, parented to the hull
            // sprite and reset to that sprite's local origin so it moves with the ship. It gets a
            // SoundObject and is destroyed once its longest particle lifetime has passed.
            if (res != null)
            {
                effect = Instantiate(res, controller.transform.position, controller.transform.rotation);
                var gameOb = controller.transform.root.gameObject.GetComponent<GameObject_Base>();
                var spriteRenderer = gameOb.GetComponent<SpaceshipBridge_Base>().Graphics.GetComponent<SpriteRenderer>();

                if (gameOb != null && spriteRenderer != null)
                {
                    effect.transform.SetParent(spriteRenderer.transform);
                    effect.transform.localPosition = Vector3.zero;
                }

                effect.AddComponent<SoundObject>();

                var effects = new List<ParticleSystem>();

                effects.Add(effect.GetComponent<ParticleSystem>());
                effects.AddRange(effect.GetComponentsInChildren<ParticleSystem>());

                // GetComponentsInChildren also returns the root's own system, but a repeated entry
                // can't change the maximum. Lifetimes of 1.5 and 2 give a 2 second delay; with no
                // particle systems the delay stays 0.
                float maxDuration = 0;
                foreach (var item in effects)
                {
                    if (item != null)
                    {
                        if (maxDuration < item.main.startLifetime.constantMax)
                        {
                            maxDuration = item.main.startLifetime.constantMax;
                        }
                    }
                }
                Destroy(effect, maxDuration);
            }

            // Only a clone with a ShipObject gets the data and shield sprite, and ShipLevel is
            // copied only when the shield has a SpriteRenderer. A sprite missing from Shields/
            // leaves the template's sprite and sorting layer unchanged.
            ShipObject shipObj = obj.GetComponent<ShipObject>();
            if (shipObj != null)
            {
                shipObj.shipData = data;

                var shieldRenderer = shipObj.m_ShieldEffect.GetComponent<SpriteRenderer>();
                if (shieldRenderer != null)
                {
                    var shieldPicture = data.ShieldGraphics;
                    shipObj.ShipLevel = data.ShipLevel;
                    var shieldSprite = Resources.Load<Sprite>("Shields/" + shieldPicture);
                    if (shieldSprite != null)
                    {
                        shieldRenderer.sprite = shieldSprite;
                        shieldRenderer.sortingLayerName = "Upper";
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Instantiate player ship and fill all its fields, placing him in the start cell
    /// </summary>
    /// <param name="shipData"></param>
    /// <param name="startCell"></param>
    /// <param name="id">number in a row (1,2,3)</param>
    /// <param name="startHp"></param>
    /// <param name="startCrew"></param>
    /// <returns></returns>
    public static bool BuildPlayerShip(ShipData shipData, CellId startCell, int id, int startHp = 0, int startCrew = 0)
    {
        // A null ShipData returns false before anything is instantiated.
        if (shipData == null)
        {
            return false;
        }

        var obj = Instantiate(Resources.Load("Ships/ShipTemplatePlayer") as GameObject);

        if (obj && obj.GetComponent<SpaceshipBridge_Base>())
        {            
            // Start HP and crew come from the caller, either profile or tutorial values. The flag
            // is false here, where BuildMotherShip passes true.
            ShipDataSynchronization.DataToShip(obj, shipData, false, startHp, startCrew);

            var controller = obj.GetComponent<PlayerController_Base>();
            // The same id is passed to BuildShipModules, so the ship's active modules carry it as
            // their ShipID.
            controller.ID = id;
            var cell = GameField.GetCell(startCell);
            var point = (Vector3)cell.GetCellPosition();
            obj.transform.position = point;
            // With id 1, the clone is named Player_1_ShipTemplatePlayer(Clone).
            obj.name = "Player_" + id + "_" + obj.name;

            BuildShipModules(shipData, obj, id);
            BattleController.Instance.RegisterShip(obj.GetComponent<PlayerController_Base>());

            var shipObj = controller.GetComponent<ShipObject>();
            if (shipObj != null)
            {
                shipObj.shipData = shipData;

                var shieldRenderer = shipObj.m_ShieldEffect.GetComponent<SpriteRenderer>();
                if (shieldRenderer != null)
                {
                    var shieldPicture = shipData.ShieldGraphics;
                    var shieldSprite = Resources.Load<Sprite>("Shields/" + shieldPicture);
                    if (shieldSprite != null)
                    {
                        shieldRenderer.sprite = shieldSprite;
                        shieldRenderer.sortingLayerName = "Upper";
                    }
                }
            }
            int activeWeaponsLength = shipData.weapons.Select(x => !x.IsLocked).ToList().Count;
            int activeMothershipWeaponsLength = 0;
            foreach (var weapon in Profile.SaveGameData.PlayerShipsData.MotherShip.weapons)
            {
                if (weapon.WeaponName != "none")
                {
                    activeMothershipWeaponsLength++;
                }
            }

            return true;
        }

        return false;
    }

    // Build mother ship in it's starting cell
    public static void BuildMotherShip(ShipData data)
    {
        // Precondition: MapDataToLoad is non-null. The mothership is instantiated directly at the
        // start cell's position rather than moved afterwards.
        var cell = GameField.GetCell(MapDataToLoad.StartMothershipPoint);
        var point = (Vector3)cell.GetCellPosition();

        var obj = Instantiate(Resources.Load("Ships/ShipTemplate_PlayerMotherShip"), point, Quaternion.identity) as GameObject;
        // HP and crew come from the profile's active ship data whichever ShipData was passed, so a
        // tutorial mothership also uses the profile's values.
        int mothershipHP = Profile.SaveGameData.PlayerShipsData.ActiveShipsData.MotherShipHP;
        int mothershipCrew = Profile.SaveGameData.PlayerShipsData.ActiveShipsData.MotherShipCrew;
        
        ShipDataSynchronization.DataToShip(obj, data, true, mothershipHP, mothershipCrew);
        
        var motherShipBridge = obj.GetComponent<SpaceshipBridge_Base>();
        // Among the three battle ship builders here, only the mothership calls InitializeBridge
        // explicitly, and it does so after its data is applied.
        motherShipBridge.InitializeBridge();

        // Every mothership gets this fixed name, so saved weapon targets naming it resolve through
        // GameObject.Find.
        obj.name = "PlayerMotherShip";

        // Module ShipID 0 marks the mothership's modules.
        BuildShipModules(data, obj, 0);
        BattleController.Instance.RegisterShip(obj.GetComponent<PlayerController_Base>());

        ShipObject shipObj = obj.GetComponent<ShipObject>();
        if (shipObj != null)
        {
            shipObj.shipData = data;

            var shieldRenderer = shipObj.m_ShieldEffect.GetComponent<SpriteRenderer>();
            if (shieldRenderer != null)
            {
                var shieldPicture = data.ShieldGraphics;
                var shieldSprite = Resources.Load<Sprite>("Shields/" + shieldPicture);
                if (shieldSprite != null)
                {
                    shieldRenderer.sprite = shieldSprite;
                    shieldRenderer.sortingLayerName = "Upper";
                }
            }
        }

        int activeWeaponsLength = data.weapons.Select(x => !x.IsLocked).ToList().Count;
        int activeMothershipWeaponsLength = 0;
        foreach (var weapon in Profile.SaveGameData.PlayerShipsData.MotherShip.weapons)
        {
            if (weapon.WeaponName != "none")
            {
                activeMothershipWeaponsLength++;
            }
        }
    }

    /// <param name="shipData">data loaded from json</param>
    /// <param name="shipObject">game object that has ship script component and is not built from items yet</param>
    /// <param name="shipID">-1 for ships that shouldn't be synchronized, 0 for mothership, 1,2,3 for battleships</param>
    static void BuildShipModules(ShipData shipData, GameObject shipObject, int shipID = -1)
    {
        // Active modules are clones of prefabs under Ships/Modules, placed at and parented to the
        // ship. Each gets the ship id and its slot index and is listed in ShipModulesSlot.Modules.
        // Empty or unknown slots are skipped but still use up an index: for [A, null, B], A gets
        // ID 0 and B gets ID 2.
        var modulesSlotScirpt = shipObject.GetComponent<ShipModulesSlot>();

        if (shipData.ActiveModules != null && shipData.ActiveModules.Any())
        {
            for (int i = 0; i < shipData.ActiveModules.Length; i++)
            {
                var module = shipData.ActiveModules[i];

                if (module == null || string.IsNullOrEmpty(module.ModuleName))
                {
                    continue;
                }

                var moduleObj = Resources.Load("Ships/Modules/" + module.ModuleName) as GameObject;

                if (!moduleObj)
                {
                    continue;
                }

                var moduleObjOnScene = Instantiate(moduleObj, shipObject.transform.position, Quaternion.identity, shipObject.transform);

                var scriptComponent = moduleObjOnScene.GetComponent<ShipModule_Base>();
                scriptComponent.ShipID = shipID;
                scriptComponent.ID = i;
                modulesSlotScirpt.Modules.Add(scriptComponent);
            }
        }

        // Passive modules are only instantiated as children of the ship; they get no ids and
        // aren't added to the slot list.
        if (shipData.PassiveModules != null && shipData.PassiveModules.Any())
        {
            for (int i = 0; i < shipData.PassiveModules.Length; i++)
            {
                var module = shipData.PassiveModules[i];

                if (module == null || string.IsNullOrEmpty(module.ModuleName))
                {
                    continue;
                }

                var moduleObj = Resources.Load("Ships/Modules/" + module.ModuleName) as GameObject;

                if (!moduleObj)
                {
                    continue;
                }

                var moduleObjOnScene = Instantiate(moduleObj, shipObject.transform.position, Quaternion.identity, shipObject.transform);
            }
        }
    }

    /// <summary>
    /// Build ship for displaying in inventory
    /// </summary>
    /// <param name="data"></param>
    /// <param name="parent"></param>
    public static void BuildShipForInventory(ShipData data, Transform parent, bool isUpdateShip = true)
    {
        // Builds a display-only copy. The template gets its data, then every root component except
        // Transform is destroyed so nothing on the root runs battle logic. Position is set before
        // parenting, and assigning parent keeps the world position, so the copy ends at the
        // parent's local origin.
        var obj = Instantiate(Resources.Load("Ships/ShipTemplate") as GameObject);
        var bridge = obj.GetComponent<SpaceshipBridge_Base>();
        if (obj && bridge)
        {               
            ShipDataSynchronization.DataToShip(obj, data);
            obj.transform.position = parent.position;
            obj.transform.parent = parent;

            foreach (var item in obj.GetComponents<Component>())
            {
                // ShipSelection gets its own Destroy call before the generic Destroy. The generic
                // Destroy in Unity takes effect at the end of the frame.
                if (item as ShipSelection)
                {
                    (item as ShipSelection).Destroy();
                }

                if (!(item is Transform))
                {
                    Destroy(item);
                }
            }

            // The result includes the root's own renderer. Every sprite moves to the UI layer; the
            // hull sprite behind bridge.Graphics gets order 6 and all others 7, so the other
            // sprites draw over the hull.
            var children = obj.GetComponentsInChildren(typeof(SpriteRenderer));

            foreach (SpriteRenderer spr in children)
            {
                spr.sortingLayerName = "UI";
                if (spr == bridge.Graphics.GetComponent<SpriteRenderer>())
                {
                    spr.sortingOrder = 6;
                }
                else
                {
                    spr.sortingOrder = 7;
                }
            }
        }

        // With isUpdateShip false, the copy gets no InventoryShipObject.
        if (isUpdateShip)
        {
            obj.AddComponent<InventoryShipObject>();
        }

    }

    /// <param name="_data"></param>
    /// <param name="_cell"></param>
    /// <returns></returns>
    public static GameObject BuildObstacle(ObstacleData _data, CellId _cell, float rotation, bool isAsteroid = false, int number = 0)
    {
        // isAsteroid chooses the flying template. It also decides registration and collision:
        // asteroids go into BattleController.Asteroids with a trigger collider, static obstacles
        // into Obstacles with a non-trigger collider.
        var templateName = isAsteroid ? "ObstaclesTemplate_Flying" : "ObstaclesTemplate_Static";

        var obj = Instantiate(Resources.Load("Obstacles/" + templateName) as GameObject);

        if (obj)
        {
            obj.name += number;

            var mapObstacle = obj.GetComponent<MapObstacle>();

            // Without MapObstacle nothing is configured and null is returned.
            if (!mapObstacle)
            {
                return null;
            }

            // Random damage points are attached only when the data lists at least one.
            if (_data.DamagePoints != null && _data.DamagePoints.Length > 0)
            {
                var part = mapObstacle.gameObject.AddComponent<TargetRandomPoints>();
                part.Points = _data.DamagePoints;
            }

            if (!isAsteroid)
            {
                BattleController.Instance.Obstacles.Add(mapObstacle);
            }
            else
            {
                var asteroid = obj.GetComponent<Asteroid>();
                asteroid.DataName = _data.ObstacleName;

                if (BattleController.Instance)
                {
                    BattleController.Instance.Asteroids.Add(asteroid);
                }
            }

            // The sprite is chosen using the footprint width Cells.x.
            mapObstacle.Graphics.sprite = DataLoader.LoadAsteroidSprite(_data.Graphics, (int)_data.Cells.x, true);
            mapObstacle.SetData(_data.Health, _data.Shield, 0, 0, 0, 0f, 0, _data.DestroyEffect);

            if (_data.DestroyDamage > 0)
            {
                var destroyDamage = obj.AddComponent<ExplosionDamage>();
                destroyDamage.Damage = _data.DestroyDamage;
                destroyDamage.DamageRadius = _data.DestroyRadius;
                destroyDamage.IsRadiusEffect = true;
                destroyDamage.OnStart = false;
            }

            mapObstacle.Cells = _data.Cells;
            mapObstacle.CellsMask = _data.CellsMask;

            var pivotObject = obj.GetComponent<SetAnimatorSpeed>();
            // Animator speed is the data's rotation speed scaled by the caller's factor. Map
            // obstacles pass their map RotationSpeed, and restored asteroids pass 1. A data speed
            // of 0.5 with a factor of 2 runs the animator at 1.
            pivotObject.SpeedMultiplayer = _data.RotationSpeed * rotation;

            // The anchor cell holds the object, and SetObjectCells gets the anchor id with the
            // Cells footprint so the grid knows the occupied area.
            var cell = GameField.GetCell(_cell);
            cell.CurrentObject = obj;
            GameField.SetObjectCells(cell.Id, _data.Cells, obj, false);

            var point = (Vector3)cell.GetCellPosition();
            obj.transform.position = point;

            var collider = mapObstacle.Graphics.gameObject.AddComponent<PolygonCollider2D>();
            collider.isTrigger = isAsteroid;

            Vector2 offset;
            // The graphic shifts by half a cell for each cell beyond the first, negative on both
            // axes. A 3x2 obstacle moves one cell on x and half a cell on y; a 1x1 obstacle
            // doesn't move.
            offset.x = Mathf.Abs(_data.Cells.x - 1f) * GameConstants.CellSize * -0.5f;
            offset.y = Mathf.Abs(_data.Cells.y - 1f) * GameConstants.CellSize * -0.5f;
            mapObstacle.Graphics.transform.Translate(offset);
        }

        return obj;
    }

    /// <summary>
    /// Loading all saved data in current battle
    /// </summary>
    public static void BuildSavedData()
    {
        // Restores in stages: obstacles, asteroids, generators, player systems and ships, enemy
        // ships, then retreat state. Each map-built obstacle is matched by name and script type. A
        // match gets its fields and graphics rotation back; no match destroys it.
        foreach (var obstacle in BattleController.Instance.Obstacles)
        {
            GameObjectSavedData obstaclSaveData;
            ScriptSavedData savedData;

            GetObjectSavedData(obstacle, Profile.SaveGameData.SavedBattleData.Obstacles, out obstaclSaveData, out savedData);

            if (savedData.ScriptVariables != null)
            {
                SaveGameReflection.SetData(obstacle, savedData);
                obstacle.Graphics.transform.localEulerAngles = obstaclSaveData.Rotation;
            }
            else
            {
                Destroy(obstacle.gameObject);
            }
        }

        // Each saved asteroid is rebuilt from its obstacle file at the cell nearest its saved
        // position, with rotation factor 1 and its index as name suffix. Reflection restores the
        // Asteroid fields before StartAsteroid, so the direction passed is the restored one,
        // alongside the saved velocity.
        for (int i = 0; i < Profile.SaveGameData.SavedBattleData.Asteroids.Count; i++)
        {
            var asteroidSaveData = Profile.SaveGameData.SavedBattleData.Asteroids[i];

            var obstacleFile = DataLoader.LoadDataFile(asteroidSaveData.GameObjectName, AssetBundleType.obstacles, "Obstacles/BaseObstacle");
            var obstacleScriptObject = JsonBuilder.LoadData(new ObstacleData(), obstacleFile);

            var asteroidGo = BuildObstacle(obstacleScriptObject, GameField.GetNearestCell(asteroidSaveData.Position).Id, 1, true, i);
            var asteroidScript = asteroidGo.GetComponent<Asteroid>();

            List<MonoBehaviour> script = new List<MonoBehaviour>();
            script.Add(asteroidScript);
            SaveGameReflection.SetDataList(script, asteroidSaveData.ScriptsData);

            asteroidScript.StartAsteroid(asteroidSaveData.Velocity, asteroidScript.AsteroidDirection);
        }

        // Generators found in the scene are matched by the indexed names from ContinueMapLoading;
        // unmatched generators keep their built state.
        var generators = FindObjectsOfType<AsteroidGenerator>();

        foreach (var gen in generators)
        {
            GameObjectSavedData genSaveData;
            ScriptSavedData savedData;

            GetObjectSavedData(gen, Profile.SaveGameData.SavedBattleData.Generators, out genSaveData, out savedData);

            if (savedData.ScriptVariables != null)
            {
                SaveGameReflection.SetData(gen, savedData);
            }
        }

        PlayerGenerator playerGenerator = FindObjectOfType<PlayerGenerator>();
        PlayerSystemsSavedData playerSaveData = Profile.SaveGameData.SavedBattleData.PlayerSystems;
        Debug.Log("building");
        // A stored engine key in PlayerPrefs overrides the saved first generator value before it
        // is applied. The mothership's max shield further down reads Generator[0] through the
        // profile path.
        if (PlayerPrefs.HasKey("engine"))
        {
            playerSaveData.Generator[0] = PlayerPrefs.GetInt("engine");
            Debug.Log(PlayerPrefs.GetInt("engine"));
        }
        playerGenerator.SetGeneratorData(playerSaveData.Generator, playerSaveData.Overloads, playerSaveData.OverloadTimers);

        // Indices 0 to 2 address the player bridges, 0 being the mothership, whose weapons and
        // shield follow separate rules. A missing bridge or missing saved ship skips that index.
        for (int i = 0; i < 3; i++)
        {
            var playerBridge = BattleController.Instance.GetPlayerBridge(i);
            if (playerBridge == null)
                continue;

            if (Profile.SaveGameData.SavedBattleData.PlayerShips[i] == null)
                continue;

            PlayerWeaponSavedData playerWeaponData = Profile.SaveGameData.SavedBattleData.PlayerSystems.Weapon[i];

            if (i == 0)
            {
                // For the mothership, only weapons saved as active are touched, and inactive ones
                // keep their built state. With ActiveWeapons {true, false}, weapon 0 is activated
                // with its saved reload timer and weapon 1 is left as built.
                WeaponSlots_Mothership weaponSlotsScript = playerBridge.gameObject.GetComponent<WeaponSlots_Mothership>();
                weaponSlotsScript.ActiveWeapons = playerWeaponData.ActiveWeapons;
                for (int j = 0; j < weaponSlotsScript.GetAllWeapon().Count; j++)
                {
                    var weapon = weaponSlotsScript.GetAllWeapon()[j];
                    if (!weapon || !playerWeaponData.ActiveWeapons[j])
                        continue;

                    (weapon as Weapon_MotherShip).IsActivated = playerWeaponData.ActiveWeapons[j];
                    weapon.ReloadTimer = playerWeaponData.ReloadTimers[j];
                }
            }
            else 
            {
                // Player ships copy both the active flag and the reload timer for every present
                // weapon slot.
                WeaponSlots_Player weaponSlotsScript = playerBridge.gameObject.GetComponent<WeaponSlots_Player>();
                for (int j = 0; j < weaponSlotsScript.Weapon.Count; j++)
                {
                    var weapon = weaponSlotsScript.Weapon[j];
                    if (!weapon)
                        continue;

                    (weapon as Weapon_Player).IsActivated = playerWeaponData.ActiveWeapons[j];
                    weapon.ReloadTimer = playerWeaponData.ReloadTimers[j];
                }
            }

            playerBridge.Graphics.transform.localEulerAngles = Profile.SaveGameData.SavedBattleData.PlayerShips[i].Rotation;
            BattleController.Instance.GetPlayerGameObject(i).transform.position = Profile.SaveGameData.SavedBattleData.PlayerShips[i].Position;
            BattleController.Instance.GetPlayerGameObject(i).GetComponent<Rigidbody2D>().velocity = Profile.SaveGameData.SavedBattleData.PlayerShips[i].Velocity;
            var shipObj = BattleController.Instance.GetPlayerGameObject(i).GetComponent<ShipObject>();
            // Ships[i - 1] is the same profile ship that ContinueMapLoading built with id i. The
            // mothership's max shield is the upgrade step times Generator[0], so with Generator[0]
            // = 3 it is three steps. The current shield comes from the saved Param1.
            if (i > 0)
            {
                shipObj.MaxShield = Profile.SaveGameData.PlayerShipsData.Ships[i - 1].Shield;
            }
            else
            {
                shipObj.MaxShield = GameConstants.ShieldUpgradeHPStep * Profile.SaveGameData.SavedBattleData.PlayerSystems.Generator[0];
            }
            shipObj.Shield = Profile.SaveGameData.SavedBattleData.PlayerShips[i].Param1;

            // Each saved route entry is narrowed to byte before being converted to CellId.
            playerBridge.Route = Profile.SaveGameData.SavedBattleData.PlayerShips[i].Route.Select(x => (CellId)(byte)x).ToList();

            // Targets are resolved by GameObject name. An empty name, or a name no longer in the
            // scene, clears the target; slots beyond the saved list keep their current target.
            WeaponSlots_Base weaponSlots = playerBridge.gameObject.GetComponent<WeaponSlots_Base>();
            for (int j = 0; j < weaponSlots.Weapon.Count(); j++)
            {
                var weapon = weaponSlots.Weapon[j];

                if (!weapon)
                    continue;

                if (Profile.SaveGameData.SavedBattleData.PlayerShips[i].Targets.Count > j)
                {
                    string weaponTargetName = Profile.SaveGameData.SavedBattleData.PlayerShips[i].Targets[j];

                    GameObject gameObj = GameObject.Find(weaponTargetName);

                    weapon.CurrentTarget = string.IsNullOrEmpty(weaponTargetName) || !gameObj ? null : gameObj.GetComponent<GameObject_Base>();
                }
            }
        }
        // Advanced only for enemies with a matching save entry, so saved weapon lists pair with
        // those enemies in list order. If the second of three enemies has no entry, the first and
        // third read entries 0 and 1.
        int NumOfEnemyWeapon = 0;
        for (int i = 0; i < BattleController.Instance.EnemiesShips.Count; i++)
        {

            // The timer canvas is set up inside the enemy loop, so this only happens when there is
            // at least one enemy and repeats with the same values for each. The remaining time
            // comes from the saved map data, not the map file.
            MapFieldData currentMapData = CreateSingletonGameObject<GlobalGameController>.Instance.CurrentMapData;
            if (currentMapData != null && currentMapData.MapTimer > 0)
            {
                // ContinueMapLoading instantiated the canvas, so its name carries the clone suffix.
                var timerCanvas = GameObject.Find("EndGameTimerCanvas(Clone)");
                timerCanvas.GetComponent<Canvas>().worldCamera = Camera.main;
                timerCanvas.GetComponent<Canvas>().sortingOrder = 4;
                var timerScript = timerCanvas.GetComponent<EnemyController_Timer>();
                timerScript.EndGameTimer = Profile.SaveGameData.SavedBattleData.MapData.MapTimer;
            }

            var shipObject = BattleController.Instance.EnemiesShips[i];
            GameObjectSavedData shipData;
            ScriptSavedData savedData;

            // Matched on the Enemy_n_ name. Saved script data is applied by reflection to every
            // MonoBehaviour on the ship, then weapon timers and targets, rotation, position and
            // route are restored. Enemies without a match are destroyed.
            GetObjectSavedData(shipObject, Profile.SaveGameData.SavedBattleData.EnemiesShips, out shipData, out savedData);

            if (savedData.ScriptVariables != null)
            {
                var scripts = shipObject.gameObject.GetComponents<MonoBehaviour>();
                SaveGameReflection.SetDataList(scripts.ToList(), shipData.ScriptsData);
                var weapons = shipObject.gameObject.GetComponent<WeaponSlots_Base>();
                var currentWeaponsData = Profile.SaveGameData.SavedBattleData.EnemiesWeapon[NumOfEnemyWeapon];
                NumOfEnemyWeapon++;
                // The loop runs over the saved timers and uses the same j for Weapon and
                // CurrentTargets, so the saved lists must not be longer than the ship's weapon
                // slots.
                for (int j = 0; j < currentWeaponsData.ReloadTimers.Count; j++)
                {
                    weapons.Weapon[j].ReloadTimer = currentWeaponsData.ReloadTimers[j];
                    if (!string.IsNullOrEmpty(currentWeaponsData.CurrentTargets[j]))
                    {
                        GameObject target = GameObject.Find(currentWeaponsData.CurrentTargets[j]);
                        if (target)
                        {
                            weapons.Weapon[j].CurrentTarget = target.GetComponent<GameObject_Base>();
                        }
                    }
                }

                var bridge = shipObject.gameObject.GetComponent<SpaceshipBridge_Base>();
                bridge.Graphics.transform.localEulerAngles = shipData.Rotation;
                shipObject.transform.position = shipData.Position;

                bridge.Route = shipData.Route.Select(x => (CellId)(byte)x).ToList();

                // Only the first saved target is used, and it becomes the enemy controller's
                // target bridge when found.
                if (shipData.Targets.Count > 0)
                {
                    GameObject target = GameObject.Find(shipData.Targets[0]);

                    EnemyController enemyScript = shipObject.gameObject.GetComponent<EnemyController>();

                    if (target)
                        enemyScript.Target = target.GetComponent<SpaceshipBridge_Base>();
                }
            }
           
            else
            {
                Destroy(shipObject.gameObject);
            }
        }

        // An EscapeTimer below zero skips Retreat; zero or more passes the remaining time to it.
        CreateSingletonGameObject<AI_Commander>.Instance.IsFleetRetreatChecked = Profile.SaveGameData.SavedBattleData.EnemiesRetreat.IsFleetRetreatChecked;

        if (Profile.SaveGameData.SavedBattleData.EnemiesRetreat.EscapeTimer >= 0f)
        {
            AI_CommanderRetreat.Retreat(Profile.SaveGameData.SavedBattleData.EnemiesRetreat.EscapeTimer);
        }
    }

    static void GetObjectSavedData(MonoBehaviour script, List<GameObjectSavedData> data, out GameObjectSavedData savedData, out ScriptSavedData scriptData)
    {
        // Linear search for the first saved object whose name matches and that has a script entry
        // equal to the script's runtime type string. Type.ToString gives the full type name.
        foreach (var objectSave in data)
        {
            string name = script.gameObject.name;

            if (objectSave.GameObjectName != name)
                continue;

            foreach (var scriptSave in objectSave.ScriptsData)
            {
                if (scriptSave.ScriptType != script.GetType().ToString())
                    continue;

                savedData = objectSave;
                scriptData = scriptSave;
                return;
            }
        }

        // With no match, savedData is null and scriptData is a new entry built with a null second
        // argument. Callers tell the cases apart by ScriptVariables and use savedData only when a
        // match was found.
        savedData = null;
        scriptData = new ScriptSavedData(typeof(GameObject), null);
    }
    #endregion
}
