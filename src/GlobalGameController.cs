/*
 * Holds game-wide state: battle state, the selected object and the selected player. Setting a
 * negative player also clears target cursors through SceneEffectsPool. GameOver spawns the death
 * canvas and silences music, and SaveProgress copies hp and crew from the running battle into the
 * profile.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalGameController : CreateSingletonGameObject<GlobalGameController> {

    [HideInInspector]
    public MapFieldData CurrentMapData;

    private GameState gameState;
    private GameObject currentSelectedGameObject;
    private int currentSelectedPlayer = -1;

    public GameState GameState {
        get {
            return gameState;
        }
        set {
            gameState = value;
        }
    }

    public GameObject CurrentSelectedGameObject {
        get {
            return currentSelectedGameObject;
        }
        set {
            currentSelectedGameObject = value;
        }
    }

    public int CurrentSelectedPlayer {
        get {
            return currentSelectedPlayer;
        }
        set {
            currentSelectedPlayer = value;
            // -1 means no selection; SceneEffectsPool.Instance must exist whenever a negative
            // value is set.
            if (currentSelectedPlayer < 0) {
                SceneEffectsPool.Instance.SetTargetCursorEffects(new List<GameObject_Base>());
            }
        }
    }

    public void GameOver() {
        Instantiate(Resources.Load("DeathCanvas") as GameObject);
        if (MusicObjectMixer.Instance) {
            MusicObjectMixer.Instance.OffAllMusic();
        }
    }

    /// <summary>
    /// ID 0 is the mothership, and ships list index i maps to ID i+1; for example, three ships read
    /// IDs 1 to 3 into slots 0 to 2. A ship absent from the battle is stored with zero hp and crew.
    /// </summary>
    public void SaveProgress() {
        int hp = 0;
        int crew = 0;
        BattleController.Instance.GetPlayerShipActiveData(0, out hp, out crew);
        Profile.SaveGameData.PlayerShipsData.ActiveShipsData.MotherShipHP = hp;
        Profile.SaveGameData.PlayerShipsData.ActiveShipsData.MotherShipCrew = crew;
        for (int i = 0; i < Profile.SaveGameData.PlayerShipsData.Ships.Count; i++) {
            BattleController.Instance.GetPlayerShipActiveData(i + 1, out hp, out crew);
            Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[i] = hp;
            Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsCrew[i] = crew;
        }
    }

}
