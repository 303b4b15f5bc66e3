/*
 * Manages enemy ships that have been pulled back to recover their shields. CheckRechargedShips
 * revisits each ship already in the shared list: it moves the ship again when it is hit or under
 * an asteroid, and releases it to normal targeting once its shield passes 75%. CheckShips then
 * adds moving ships whose shields have fallen under their type's threshold, through RetargetShip,
 * which also gives each one a fresh waypoint.
 */
using UnityEngine;
using System.Collections.Generic;

public class AI_CommanderRecharg : MonoBehaviour {
	
	public static void CheckRechargedShips(List<ShipObject> rechargedShips)
    {
        if (rechargedShips.Count == 0)
        {
            CheckShips(rechargedShips);
            return;
        }

		for (int i = 0; i < rechargedShips.Count; i++)
        {
			if(!rechargedShips[i])
			{
				rechargedShips.RemoveAt(i);
			}
			else
			{
                SpaceshipBridge_Base bridge = rechargedShips[i].gameObject.GetComponent<SpaceshipBridge_Base>();
                // Ships that are still travelling, or that have no bridge or motor, are left alone
                // until they stop.
                if (!bridge || !bridge.Motor || bridge.Motor.IsMove)
                    continue;
                // A hit in the last 5 s, or standing under an asteroid, sends the ship to a new
                // safe point.
                if (Time.time - bridge.GetComponent<GameObject_Base>().LastHitTime < 5f ||
                    (GameField.IsUnderAsteroid(rechargedShips[i].gameObject)))
                {
                    AI_Commander.Instance.RetargetShip(rechargedShips, rechargedShips[i]);
                }

                // Above 75% shield the waypoint is destroyed and Target cleared, so the ship picks
                // a player again.
                if ((float)rechargedShips[i].Shield / rechargedShips[i].MaxShield > 0.75f)
                {
                    EnemyController enemyController = rechargedShips[i].gameObject.GetComponent<EnemyController>();
                    if (enemyController.DefenceTarget)
                    {
                        UnityEngine.Object.Destroy(enemyController.DefenceTarget);
                    }
                    enemyController.Target = null;
                    rechargedShips.RemoveAt(i);
                }
			}
        }
        CheckShips(rechargedShips);
	}

    static void CheckShips(List<ShipObject> rechargedShips)
    {
        foreach (ShipObject ship in BattleController.Instance.EnemiesShips)
        {
            // if ship is retreating or waitig - continue
            Motor_Base motor = ship.GetComponent<Motor_Base>();
            if (motor.Speed < 0.0001f)
            {
                continue;
            }

            if (rechargedShips.Contains(ship))
                continue;

			switch (AI_Commander.Instance.AItype)
			{
				case AI_BaseBehaviourType.calm:
					// Calm ships recharge only while the situation is below normal; chickens
					// recharge on the shield ratio alone.
					if (AI_Commander.Instance.CurrentSituation < AI_BattleSituation.normal &&
						 (float)ship.Shield / ship.MaxShield <= GameConstants.SingleCalmShipRechargShieldValue)
                    {
						AI_Commander.Instance.RetargetShip(rechargedShips, ship);
                    }
					break;

				case AI_BaseBehaviourType.chicken:
					if ((float)ship.Shield / ship.MaxShield <= GameConstants.SingleChickenShipRechargShieldValue)
                    {
						AI_Commander.Instance.RetargetShip(rechargedShips, ship);
                    }
					break;

				default:
					break;
			}
        }
    }
}
