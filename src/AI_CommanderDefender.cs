/*
 * Keeps enemy ships guarding one shared object. If a player has hit that object within the last
 * five seconds, all enemies turn on that player; when there are no recent hits, they return to
 * guard duty.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class AI_CommanderDefender : MonoBehaviour {

	public static GameObject DefenceTarget;
	public static void UpdateDefenders()
    {
		if (!DefenceTarget)
        {
            return;
        }

		SpaceshipBridge_Base target = getTarget();

		if(!target)
		{
			foreach (EnemyController enemy in BattleController.Instance.Enemies) {
				if(enemy.gameObject != DefenceTarget)
				{
					enemy.DefenceTarget = DefenceTarget;
				}
			}
			return;
		}

		foreach (EnemyController enemy in BattleController.Instance.Enemies) {
			if(enemy.gameObject != DefenceTarget)
			{
				enemy.Target = target;
				enemy.DefenceTarget = null;
			}
		}
    }

	static SpaceshipBridge_Base getTarget()
	{
		List<int> data = new List<int>();
		data.Add(0);   // player0
		data.Add(0);   // player1
		data.Add(0);   // player2

		// Walks from the newest attack backwards and stops at the first one older than 5 s, which
		// relies on PlayerAttacks being in time order; PlayerID must be 0, 1 or 2.
		for (int i = AI_Commander.Instance.PlayerAttacks.Count - 1; i >= 0; i--)
		{
            if (Time.time - AI_Commander.Instance.PlayerAttacks[i].HitTime > 5)
			{
				break;
			}
			
			if(!AI_Commander.Instance.PlayerAttacks[i].Target)
			{
				continue;
			}
			
            if (AI_Commander.Instance.PlayerAttacks[i].Target.gameObject == DefenceTarget)
			{
                data[AI_Commander.Instance.PlayerAttacks[i].PlayerID]++;
			}
		}

		if (data.Sum() == 0)
		{
			return null;
		}
		
		// Player 0 wins with any count; otherwise the higher of players 2 and 1 is chosen, with
		// ties going to 1. For example, counts of 0, 3 and 3 choose player 1.
		if(data[0] > 0)
		{
			return BattleController.Instance.GetPlayerBridge(0);
		}

		int target = data[2] > data[1] ? 2 : 1;
		
		return BattleController.Instance.GetPlayerBridge(target);
	}
}
