/*
 * Tutorial step that deactivates every enemy object in the battle when started.
 */
using UnityEngine;
public class TutorialDisableEnemies : TutorialBaseAction {
	
    public override void StartAction() {
        foreach (EnemyController enemy in BattleController.Instance.Enemies) {
            enemy.gameObject.SetActive(false);
        }
    }
}
