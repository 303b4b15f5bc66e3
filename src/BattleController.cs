/*
 * Central registry and flow controller for one battle, reachable through the static Instance set
 * in Awake. Ships register themselves by side, and the list accessors prune destroyed entries on
 * read, while Enemies is instead rebuilt from a scene search each time. Start saves, marks the
 * global state as Battle and continues map loading; ControlRoutine then polls until no enemies
 * remain and calls FinishBattle, which raises ExitBattle, clears the saved battle and writes ship
 * hp and crew back to the profile through GetPlayerShipActiveData.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BattleController : MonoBehaviour {

    public static BattleController Instance;
    public bool IsNebulas = false;
    public bool IsPossibleToPlayerJump = true;

    private List<PlayerController_Base> players = new List<PlayerController_Base>();
    private List<ShipObject> playersShips = new List<ShipObject>();
    private List<MapObstacle> obstacles = new List<MapObstacle>();
    private List<Asteroid> asteroids = new List<Asteroid>();
    private List<EnemyController> enemies = new List<EnemyController>();
    private List<ShipObject> enemiesShips = new List<ShipObject>();
    private float playersDamage = 0;
    private float enemiesDamage = 0;

    public List<PlayerController_Base> Players {
        get {
            players.Remove(null);
            return players;
        }
    }

    public List<ShipObject> PlayersShips {
        get {
            // Unity's overloaded != treats destroyed ships as null, so each read also drops ships
            // destroyed since the last one; the field is replaced by the filtered copy.
            playersShips = playersShips.Where(a => a != null).ToList();
            return playersShips;
        }
    }

    public GameObject GetPlayerGameObject(int id) {
        foreach (var player in Players) {
            if (player.ID == id) {
                return player.gameObject;
            }
        }
        return null;
    }
    public SpaceshipBridge_Base GetPlayerBridge(int id) {
        foreach (var player in Players) {
            if (player.ID == id) {
                return player.Bridge;
            }
        }
        return null;
    }

    public GameObject GetCurrentPlayerObject() {
        foreach (var player in Players) {
            // CurrentSelectedPlayer is -1 when nothing is selected, which matches no ID and yields
            // null.
            if (player.ID == CreateSingletonGameObject<GlobalGameController>.Instance.CurrentSelectedPlayer) {
                return player.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Reads hp and crew from the ShipObject of the live player with this ID. If none matches, both
    /// outputs are zero and the profile's upgrade levels at index id-1 are reset; for example, a
    /// missing id 3 clears slot 2 of each upgrade array.
    /// </summary>
    public void GetPlayerShipActiveData(int id, out int hp, out int crew) {
        for (int i = 0; i < Players.Count; i++) {
            if (Players[i]) {
                if (Players[i].ID == id) {
                    hp = Players[i].gameObject.GetComponent<ShipObject>().HP;
                    crew = Players[i].gameObject.GetComponent<ShipObject>().Crew;
                    return;
                }
            }
        }

        hp = 0;
        crew = 0;
        if (Profile.SaveGameData != null) {
            if (Profile.SaveGameData.Upgrades != null) {
                Profile.SaveGameData.Upgrades.ShipsHpLevel[id-1] = 0;
                Profile.SaveGameData.Upgrades.ShipsEngineLevel[id-1] = 0;
                Profile.SaveGameData.Upgrades.ShipsSensorLevel[id-1] = 0;
                Profile.SaveGameData.Upgrades.ShipsShieldLevel[id-1] = 0;
            }
        }
    }

    public List<MapObstacle> Obstacles {
        get {
            obstacles = obstacles.Where(a => a != null).ToList();
            return obstacles;
        }
        set {
            obstacles = value;
        }
    }

    public List<Asteroid> Asteroids {
        get {
            asteroids = asteroids.Where(a => a != null).ToList();
            return asteroids;
        }
        set {
            asteroids = value;
        }
    }

    public List<EnemyController> Enemies {
        get {
            enemies.Clear();
            // Rebuilt on every read from a scene search that includes inactive objects, so the
            // count covers every EnemyController present, registered or not.
            enemies.AddRange(FindObjectsOfType<EnemyController>(true));
            return enemies;
        }
    }

    public List<ShipObject> EnemiesShips {
        get {
            enemiesShips = enemiesShips.Where(a => a != null).ToList();
            return enemiesShips;
        }
    }

    public float PlayersDamage {
        get {
            return playersDamage;
        }
    }

    public float EnemiesDamage {
        get {
            return enemiesDamage;
        }
    }

    /// <summary>
    /// Sorts the caller by runtime type into the player or enemy lists and stores the ShipObject on
    /// the same GameObject beside it; other types are ignored.
    /// </summary>
    public void RegisterShip<T>(T ship) {
        if (ship is PlayerController_Base) {
            Players.Add(ship as PlayerController_Base);
            PlayersShips.Add((ship as PlayerController_Base).GetComponent<ShipObject>());
        }
        else if (ship is EnemyController) {
            Enemies.Add(ship as EnemyController);
            EnemiesShips.Add((ship as EnemyController).GetComponent<ShipObject>());
        }
    }

    void Awake() {
        // Set in Awake so other components can reach the controller from their own Start.
        Instance = this;
    }

    /// <summary>
    /// The save and the switch to Battle come before map loading and the StartBattle event. With no
    /// saved battle map name, SaveBattle runs 0.1 seconds later; Invoke finds it by its string
    /// name, so renaming the method breaks it.
    /// </summary>
    void Start() {
        Profile.SaveGame(false);
        CreateSingletonGameObject<GlobalGameController>.Instance.GameState = GameState.Battle;
        MapBuilder.ContinueMapLoading();
        GlobalEventsController.StartEvent(GlobalEventType.StartBattle);
        if (string.IsNullOrEmpty(Profile.SaveGameData.SavedBattleData?.MapData.MapName)) {
            Invoke("SaveBattle", 0.1f);
        }
        LocalizationController.Init();
        var buttons = FindObjectsOfType<Button_Base>();
        foreach (var button in buttons) {
            button.Initialize();
        }
    }

    void OnEnable() {
        StartCoroutine(ControlRoutine());
    }

    void OnDestroy() {
        // Leaving the battle empties the shared cell list and returns the global state to
        // NotBattle.
        GameField.Cells = new List<MapCell_Base>();
        CreateSingletonGameObject<GlobalGameController>.Instance.GameState = GameState.NotBattle;
    }

    void OnApplicationQuit() {
        
    }

    void SaveBattle() {
        Profile.SaveGame(true);
    }

    /// <summary>
    /// Adds damage to the total of the side that owns the given ship, checking the enemy side
    /// first; non-ShipObject values and ships with neither controller change nothing.
    /// </summary>
    public void RegisterDamage<T>(T ship, float damage) {
        var shipObject = ship as ShipObject;
        if (!shipObject) {
            return;
        }
        if (shipObject.gameObject.GetComponent<EnemyController>()) {
            enemiesDamage += damage;
            return;
        }
        else if (shipObject.gameObject.GetComponent<PlayerController_Base>()) {
            playersDamage += damage;
            return;
        }
    }

    IEnumerator ControlRoutine() {
        while (true) {
            yield return new WaitForSeconds(1);
            // After the last enemy is gone the game waits two seconds and freezes time; while the
            // cargo canvas is open the loop continues, otherwise time is restored and the battle
            // ends.
            if (Enemies.Count == 0) {
                yield return new WaitForSeconds(2);
                Time.timeScale = 0;
                if (CreateSingletonGameObject<CrowdedCargo>.Instance.CargoCanvasObject != null && CreateSingletonGameObject<CrowdedCargo>.Instance.CargoCanvasObject.activeInHierarchy) {
                    yield return new WaitForSeconds(1);
                    continue;
                }
                else {
                    Time.timeScale = 1;
                    FinishBattle();
                    yield break;
                }
            }
        }
    }

    void Update() {
        // Each frame the selected player's route is highlighted; with no selected player an empty
        // list clears the highlight.
        if (GetCurrentPlayerObject() != null) {
            SpaceshipBridge_Player bridge = GetCurrentPlayerObject().GetComponent<SpaceshipBridge_Player>();
            if (bridge != null) {
                GameField.HighlightCells(bridge.Route);
            }
        }
        else {
            GameField.HighlightCells(new List<CellId>());
        }
    }

    public void FinishBattle() {
        // In the tutorial only ExitBattle is raised; nothing is saved or cleared.
        if (TutorialShipData.Instance.IsThisTutorial) {
            GlobalEventsController.StartEvent(GlobalEventType.ExitBattle);
            return;
        }
        // Progress is saved only when player ships were registered; SaveProgress reads ships
        // through Instance, so it runs before this component is destroyed.
        if (playersShips.Count > 0) {
            Time.timeScale = 1;
            GlobalEventsController.StartEvent(GlobalEventType.ExitBattle);
            Profile.SaveGameData.SavedBattleData = null;
            if (TutorialController.Instance) {
                Destroy(this);
            }

            CreateSingletonGameObject<GlobalGameController>.Instance.SaveProgress();
            Destroy(this);
        }
    }
}
