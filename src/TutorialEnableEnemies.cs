/*
 * Tutorial step that reactivates every enemy object in the battle when started.
 */
using UnityEngine;
public class TutorialEnableEnemies : TutorialBaseAction {
	
    public override void StartAction() {
        foreach (EnemyController enemy in BattleController.Instance.Enemies) {
            enemy.gameObject.SetActive(true);
        }
    }
}
