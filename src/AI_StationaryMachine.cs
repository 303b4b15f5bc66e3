/*
 * Drives an enemy that never moves. One coroutine refreshes its Target from the commander every
 * timer interval. Another fires weapon 0 at that target each interval while the ship has crew.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AI_StationaryMachine : EnemyController
{
    public override void Init()
    {
        base.Init();

		// The interval is set before the coroutines start, so their first wait uses the map's
		// value.
		timer = 0.25f;
		if(CreateSingletonGameObject<GlobalGameController>.Instance.CurrentMapData != null)
		{
        	timer = CreateSingletonGameObject<GlobalGameController>.Instance.CurrentMapData.AI.UpdateTimer;
		}

        StartCoroutine(UpdateAI());
        StartCoroutine(ShootRoutine());
    }

    IEnumerator UpdateAI()
    {
        while (true)
        {
            Target = AI_Commander.Instance.GetNewTarget(bridge);

            yield return new WaitForSeconds(timer);
        }
    }

	protected IEnumerator ShootRoutine()
    {
        ShipObject ship = GetComponent<ShipObject>();

        while (ship.Crew > 0)
        {
            yield return new WaitForSeconds(timer);

            if (bridge == null || Target == null)
				continue;


            GameObject_Base targetShip = Target.GetComponent<GameObject_Base>();

			if(Target && bridge.IsTargetIsPossible(targetShip, 0))
			{
				bridge.Shoot(targetShip, 0, 0);
			}
			else
			{
                // When the chosen target cannot be hit, the first target the bridge reports is
                // shot instead.
                var targets = bridge.GetTargets(false);
				if(targets.Count > 0)
				{
					bridge.Shoot(targets[0].GetComponent<GameObject_Base>(), 0, 0);
				}
			}
        }
    }
}
