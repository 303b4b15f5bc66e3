/*
 * Tutorial step that fires the battle-pause input action when it starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialSetBattlePause : TutorialBaseAction {

	public override void StartAction() {
		GameInput.Action_BattlePause.Invoke();
	}
}
