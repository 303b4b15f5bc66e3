/*
 * Drives the pause state machine. The pause handlers switch GlobalGameController's GameState and
 * set Time.timeScale to match, and input code calls them through public static Action fields that
 * can be reassigned. Action_GameAction keeps the selected object and player in step with clicks.
 */
using UnityEngine;
using System;
public static class GameInput
{
    /// <summary>
    /// Toggles only between Battle and BattlePause; any other state is left as it is.
    /// </summary>
    private static void SetBattlePause()
    {
        switch (CreateSingletonGameObject<GlobalGameController>.Instance.GameState)
        {
            case GameState.Battle:
                CreateSingletonGameObject<GlobalGameController>.Instance.GameState = GameState.BattlePause;
                Time.timeScale = 0;
                break;

            case GameState.BattlePause:
                CreateSingletonGameObject<GlobalGameController>.Instance.GameState = GameState.Battle;
                Time.timeScale = 1;
                break;
        }
    }

    /// <summary>
    /// Does nothing while the save canvas is enabled or a MainMenu or InventoryManager instance
    /// exists.
    /// </summary>
    private static void SetMenuPause()
    {
        if (SaveController.Instance.Canvas.enabled)
        {
            return;
        }
        if (MainMenu.Instance || InventoryManager.Instance)
        {
            return;
        }
        switch (CreateSingletonGameObject<GlobalGameController>.Instance.GameState)
        {
            case GameState.Battle:
                CreateSingletonGameObject<GlobalGameController>.Instance.GameState = GameState.GamePause;
                Time.timeScale = 0;
                break;

            case GameState.GamePause:
                // Leaving a menu pause needs PauseUI to report itself enabled; otherwise the state
                // and time scale stay as they are.
                if (!PauseUI.Instance.CheckEnabled())
                    return;

                CreateSingletonGameObject<GlobalGameController>.Instance.GameState = GameState.Battle;
                Time.timeScale = 1;
                break;

            case GameState.BattlePause:
                if (!PauseUI.Instance.CheckEnabled())
                    return;

                CreateSingletonGameObject<GlobalGameController>.Instance.GameState = GameState.BattleAndGamePaused;
                Time.timeScale = 0;
                break;

            case GameState.BattleAndGamePaused:
                if (!PauseUI.Instance.CheckEnabled())
                    return;

                // The battle is still paused underneath, so closing the menu returns to
                // BattlePause with time kept at 0.
                CreateSingletonGameObject<GlobalGameController>.Instance.GameState = GameState.BattlePause;
                Time.timeScale = 0;
                break;
        }
    }

    public static Action Action_BattlePause = SetBattlePause;
    public static Action Action_EscapePause = SetMenuPause;
    /// <summary>
    /// Defaults to a no-op until something assigns a handler.
    /// </summary>
    public static Action<int, int> Action_KeyboardNumber = (int ship, int nm) => { return; };
    /// <summary>
    /// Any non-null object becomes the selected object, whatever the action. The selected player
    /// changes only on Select of an object with a PlayerController_Base.
    /// </summary>
    public static Action<InputController.InputGameAction, MapCell_Base, GameObject, bool> Action_GameAction = (InputController.InputGameAction action, MapCell_Base cell, GameObject obj, bool isHorizontal) =>
    {
        if (obj && CreateSingletonGameObject<GlobalGameController>.Instance != null)
        {
            CreateSingletonGameObject<GlobalGameController>.Instance.CurrentSelectedGameObject = obj;
            var playerController = obj.GetComponent<PlayerController_Base>();
            if (playerController && action == InputController.InputGameAction.Select)
            {
                CreateSingletonGameObject<GlobalGameController>.Instance.CurrentSelectedPlayer = playerController.ID;
            }
        }
        // Selecting empty space clears the player selection to -1.
        if (action == InputController.InputGameAction.Select && !obj)
        {
            if (CreateSingletonGameObject<GlobalGameController>.Instance.CurrentSelectedPlayer >= 0)
                CreateSingletonGameObject<GlobalGameController>.Instance.CurrentSelectedPlayer = -1;
        }
        return;
    };
}
