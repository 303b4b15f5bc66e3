/*
 * Coordinates all enemy ships in a battle as one scene-wide commander. Start reads the map's AI
 * settings, gives any defended object to every enemy, and launches a looping coroutine. Each pass
 * of that loop re-rates the battle, rolls for a fleet retreat until one is recorded, and runs the
 * chicken, defender and recharge helpers in three timed steps. Enemy controllers call GetNewTarget
 * to pick a player bridge under the current behaviour type, and RetargetShip to send a ship to a
 * fresh waypoint object. Changing the type or the situation clears every enemy's target, so the
 * next request picks a new one.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class AI_Commander : CreateSingletonGameObject<AI_Commander>
{
	/// <summary>
	/// Decides the rule GetNewTarget uses and which helpers the update loop runs; it keeps its
	/// default value until Start reads the map.
	/// </summary>
	AI_BaseBehaviourType aiType;

#region Properties

	/// <summary>
	/// The setter clears every enemy's Target before switching, so no ship keeps a target picked
	/// under the old rule; Retreat switches to chicken this way.
	/// </summary>
	public AI_BaseBehaviourType AItype{
		get { return aiType; }
		set
		{
			ClearTargets();
			aiType = value;
		}
	}

	public AI_BattleSituation CurrentSituation {
		get { return currentSituation; }
		private set { currentSituation = value; }
	}
	
	/// <summary>
	/// Once true, the loop stops calling CheckFleetRetreat; Retreat always returns true, so the
	/// first check whose condition is met sets this.
	/// </summary>
	public 	bool IsFleetRetreatChecked{get; set;}

#endregion

    AI_BattleSituation currentSituation = AI_BattleSituation.great;

    /// <summary>
    /// Ships sent away to recharge; RetargetShip adds them and AI_CommanderRecharg removes them
    /// once their shields recover.
    /// </summary>
    List<ShipObject> rechargedShips = new List<ShipObject>();

    private EnemyController currentEnemy;

    private int retreatedShipsCount;

    /// <summary>
    /// RegisterPlayerAttack appends to this list, so the newest hit is always last; the defender
    /// logic reads it backwards from the end.
    /// </summary>
    private List<AI_PlayerAttackData> playerAttacks = new List<AI_PlayerAttackData>();
    public List<AI_PlayerAttackData> PlayerAttacks
    {
        get { return playerAttacks; }
    }

    void Start()
    {
		// The map's AI type is set before the loop's first step, which runs inside StartCoroutine.
		if(CreateSingletonGameObject<GlobalGameController>.Instance.CurrentMapData != null)
			aiType = CreateSingletonGameObject<GlobalGameController>.Instance.CurrentMapData.AI.BaseType;
        StartCoroutine(UpdateCommander());
		if(CreateSingletonGameObject<GlobalGameController>.Instance.CurrentMapData == null)
		{
			return;
		}

		// The object on the map's defence cell becomes each enemy's DefenceTarget and the static
		// target AI_CommanderDefender guards; if the cell holds no object, neither is set.
		if(CreateSingletonGameObject<GlobalGameController>.Instance.CurrentMapData.AI.DefenceTarget != CellId.Unattainable)
		{
			GameObject defenceTarget = GameField.GetCell(
				CreateSingletonGameObject<GlobalGameController>.Instance.CurrentMapData.AI.DefenceTarget
			).CurrentObject;
			
			if(!defenceTarget)
			{
				return;
			}
			foreach (EnemyController enemy in BattleController.Instance.Enemies) {
				enemy.DefenceTarget = defenceTarget;
			}
			AI_CommanderDefender.DefenceTarget = defenceTarget;
		}
    }

    private void ClearCurrentEnemy()
    {
        currentEnemy = null;
    }


    /// <summary>
    /// Lets one enemy act at a time. Each call schedules currentEnemy to be cleared after 0.01 s,
    /// and while a different enemy holds the slot the caller gets false. For example, A asks and
    /// gets true, B asks within 0.01 s and gets false, and B gets true after the reset; the enemy
    /// already holding the slot gets true again.
    /// </summary>
    public bool CheckAiMachine(EnemyController enemy)
    {
        Invoke("ClearCurrentEnemy", 0.01f);

        if (currentEnemy && currentEnemy != enemy)
            return false;

        currentEnemy = enemy;
        return true;
    }

    void ClearTargets()
    {
        foreach (EnemyController enemy in BattleController.Instance.Enemies)
        {
            enemy.Target = null;
        }
    }

    // get target for one shool
    public SpaceshipBridge_Base GetNewTarget(SpaceshipBridge_Base bridge, bool getNearestTarget = false)
    {
        CellId myID = bridge.CurrentCell.Id;

        List<PlayerController_Base> players = BattleController.Instance.Players;
        var playerBridges = players.Select(p => p.Bridge);

        // A request for the nearest target skips the behaviour type altogether.
        if (getNearestTarget)
            return FindNearestPlayer(myID, playerBridges.ToList());

        // Calm, aggressor and chicken all take a nearly dead ship first. Otherwise calm takes the
        // strongest ship at great or above and the weakest below that, aggressor takes the
        // strongest, chicken the weakest, and defender the nearest. Any other type gets null.
        switch (aiType)
        {
            case AI_BaseBehaviourType.calm:
                var whippingBoy = FindWhippingBoy();
                return whippingBoy ?? FindPlayerByStrong();

            case AI_BaseBehaviourType.aggressor:
                whippingBoy = FindWhippingBoy();
                return whippingBoy ?? FindPlayerByStrong(true);

            case AI_BaseBehaviourType.chicken:
                whippingBoy = FindWhippingBoy();
                return whippingBoy ?? FindPlayerByStrong(false);

            case AI_BaseBehaviourType.defender:
                return FindNearestPlayer(myID, playerBridges.ToList());

            default:
                break;
        }
        return null;
    }

    SpaceshipBridge_Base FindNearestPlayer(CellId selfID, List<SpaceshipBridge_Player> playerBridges)
    {
        List<CellId> cells = playerBridges.Where(b => b != null).Select(b => b.CurrentCell.Id).ToList();
        CellId targetCell = Ranger.GetNearestTarget(selfID, cells);
        // When Ranger gives back the caller's own cell, no player was found and the method returns
        // null.
        return targetCell == selfID
            ? null
            : playerBridges.First(b => b != null && b.CurrentCell.Id == targetCell);
    }

    SpaceshipBridge_Base FindPlayerByStrong(bool isStrongest)
    {
        return GetShipByStrong(BattleController.Instance.PlayersShips, isStrongest);
    }

    SpaceshipBridge_Base FindPlayerByStrong()
    {
        // The strongest ship is chosen only when the situation is great or ordered after it.
        return FindPlayerByStrong((currentSituation >= AI_BattleSituation.great));
    }

    /// <summary>
    /// Returns the first player ship with shield at most 20 and under 20% HP.
    /// </summary>
    SpaceshipBridge_Base FindWhippingBoy()
    {
        foreach (ShipObject ship in BattleController.Instance.PlayersShips)
        {
			// The cast avoids integer division. A ship with HP 15 of 100 gives 0.15, so with
			// shield 10 it is chosen; HP 20 gives 0.2 and is not.
			if(ship.Shield <= 20 &&  (float)ship.HP / ship.MaxHP < 0.2f)
			{
				return ship.gameObject.GetComponent<SpaceshipBridge_Base>();
			}
        }
        return null;
    }

    SpaceshipBridge_Base GetShipByStrong(List<ShipObject> ships, bool isStrong)
    {
        if (ships == null || ships.Count == 0)
            return null;

        // Strength is HP plus shield. Because strongest uses >=, the last of several equal ships
        // wins; because weakest uses <, the first one stays. With ships at 50+10, 40+30 and 70+0,
        // strongest is the 70+0 ship and weakest is the 50+10 ship.
        ShipObject target = ships[0];

        foreach (ShipObject ship in ships)
        {
            if (isStrong)
                target = (ship.HP + ship.Shield >= target.HP + target.Shield) ? ship : target;
            else
                target = (ship.HP + ship.Shield < target.HP + target.Shield) ? ship : target;
        }
        return target.gameObject.GetComponent<SpaceshipBridge_Base>();
    }

    public bool CheckShipSurrender()
    {
		// Every call adds to the count, so only the first call returns true and every later ship
		// is refused.
		retreatedShipsCount ++;
        return retreatedShipsCount < 2;
    }

	IEnumerator UpdateCommander()
	{
		// Each cycle is split into three equal waits. An UpdateTimer of 0.6 gives about 0.2 s
		// each; without map data the timer is 0.25.
		float timer = 0.25f;

		if(CreateSingletonGameObject<GlobalGameController>.Instance && 
			CreateSingletonGameObject<GlobalGameController>.Instance.CurrentMapData != null)
		{
			timer = CreateSingletonGameObject<GlobalGameController>.Instance.CurrentMapData.AI.UpdateTimer;
		}
		
        while (true)
        {
            AI_BattleSituation newSituation = AI_CommanderBattleSituation.GetBattleSituation();
            // A new rating clears all targets, so enemies pick again under the new situation.
            if (CurrentSituation != newSituation)
            {
                ClearTargets();
                CurrentSituation = newSituation;
            }


            if (!IsFleetRetreatChecked)
            {
                IsFleetRetreatChecked = AI_CommanderRetreat.CheckFleetRetreat(AItype, CurrentSituation);
            }

            if (AItype == AI_BaseBehaviourType.chicken)
                    AI_CommanderChickens.UpdateChickens();

            if (AItype == AI_BaseBehaviourType.defender)
            {
                AI_CommanderDefender.UpdateDefenders();
            }

            yield return new WaitForSeconds(timer * 0.333f);


            var whippingBoy = FindWhippingBoy();
            // Clearing the targets makes each enemy's next GetNewTarget return the nearly dead
            // ship first, except for defenders.
            if (whippingBoy)
            {
                ClearTargets();
            }
            yield return new WaitForSeconds(timer * 0.333f);

			// Recharge handling runs only for aggressor and chicken fleets.
			if(AItype == AI_BaseBehaviourType.aggressor || AItype == AI_BaseBehaviourType.chicken)
			{
				AI_CommanderRecharg.CheckRechargedShips(rechargedShips);
			}
            yield return new WaitForSeconds(timer * 0.333f);
        }
    }

    /// <summary>
    /// Returns a new empty object named after the ship and placed on the chosen cell; a safe nebula
    /// cell is tried only when the battle has nebulas. RetargetShip destroys the object when it
    /// replaces it, and the recharge check destroys it when the ship has recovered.
    /// </summary>
    public GameObject SetNewTargetPoint(string shipName, Vector2 coordinate)
    {
        MapCell_Base cell = null;

        if(BattleController.Instance && BattleController.Instance.IsNebulas)
        {
            cell = CreateSingletonGameObject<NebulasManager>.Instance.FindSafeCell(coordinate);
        }

        // if field doesn't have safe cell - find free zone cell
        if(!cell)
        {
            cell = GameField.GetFreeZoneCell();
        }

        // if field doesn't have free zone cell choice A20 cell
        if (!cell)
        {
            cell = GameField.GetCell(CellId.A20);
        }

        GameObject point = new GameObject()
        {
            name = shipName + " TargetPoint"
        };
        point.transform.position = cell.transform.position;

        return point;
    }

    public void RetargetShip(List<ShipObject> rechargedShips, ShipObject ship)
    {
        // A null list, which chickens pass, retargets the ship without tracking it for recharge; a
        // ship that is already listed is not added twice.
        if(rechargedShips != null && !rechargedShips.Contains(ship))
        {
            rechargedShips.Add(ship);
        }

        var enemy = ship.gameObject.GetComponent<EnemyController>();
        if(!enemy)
        {
            return;
        }

        // remove old DefenceTarget from scene, unless it is the guarded object every enemy shares
        if(enemy.DefenceTarget && enemy.DefenceTarget != AI_CommanderDefender.DefenceTarget)
        {
            Destroy(enemy.DefenceTarget);
        }
        // The new point replaces the guard target and Target is cleared, so the ship heads for the
        // point instead of attacking.
        enemy.DefenceTarget = SetNewTargetPoint(enemy.gameObject.name, ship.gameObject.GetComponent<SpaceshipBridge_Base>().CellsCoordinate);
        enemy.Target = null;
    }

    public void RegisterPlayerAttack(AI_PlayerAttackData data)
    {
        playerAttacks.Add(data);
    }
}
