/*
 * Defines a roaming enemy and the small behaviour components it uses. AI_TrampMachine adds a route
 * component and a target component, shoots at a target chosen each interval, and hands each state
 * update to the route component. The route component follows an eight-leg cycle of corners,
 * attacks and retreats: it asks the shared Router for one path at a time and moves once the path
 * is ready. AI_Behaviour supplies do-nothing overloads, so each component overrides only the form
 * it needs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AI_TrampMachine : EnemyController
{
    AI_Behaviour chooseTargetBehaviour;

    AI_Behaviour calculateRouteBehaviour;

    AI_Behaviour followBehaviour;

    /// <summary>
    /// Read only in Init, so LooseControle must be called before Init to keep the update routine
    /// from starting.
    /// </summary>
    bool needToLooseControle;

	public override void Init()
    {
		base.Init();
		
		chooseTargetBehaviour = gameObject.AddComponent<AI_ChooseTrampTarget>();
		calculateRouteBehaviour = gameObject.AddComponent<AI_CalculateTrampRoute>();
		
		// If adding the component gives null, any AI_Behaviour already on the object is used
		// instead.
		if(chooseTargetBehaviour == null)
        {
            chooseTargetBehaviour = gameObject.GetComponent<AI_Behaviour>();
        } 
        
		StartCoroutine(ShootRoutine());
		if(!needToLooseControle)
		{
			StartCoroutine(UpdateRoutine());
		}

		timer = 0.25f;
		if(CreateSingletonGameObject<GlobalGameController>.Instance.CurrentMapData != null)
		{
			timer = CreateSingletonGameObject<GlobalGameController>.Instance.CurrentMapData.AI.UpdateTimer;
		}

		BattleController.Instance.IsPossibleToPlayerJump = false;
	}

    public void LooseControle()
    {
        needToLooseControle = true;
    }

	protected IEnumerator ShootRoutine()
    {
        ShipObject ship = GetComponent<ShipObject>();

        while (ship.Crew > 0)
        {
            yield return new WaitForSeconds(timer);

            if (bridge == null)
				continue;

            SpaceshipBridge_Base targetBridge = chooseTargetBehaviour.Do(bridge);

			if(!targetBridge)
			{
				continue;
			}

			bridge.Shoot(targetBridge.Ship, 0, 0);
        }
    }

	protected override void UpdateState()
    {
        calculateRouteBehaviour.Do();
    }
}

/// <summary>
/// Base for pluggable behaviours. Every overload does nothing and the bridge form returns null, so
/// a component that does not override a form returns null for it.
/// </summary>
public class AI_Behaviour : MonoBehaviour
{
    public virtual void Do() { }
    public virtual void Do<T>(T param) { }
    public virtual void Do<T>(T param, T param2) { }
    public virtual SpaceshipBridge_Base Do(SpaceshipBridge_Base bridge){ return null; }
}

public class AI_CalculateRoute : AI_Behaviour
{
    /// <summary>
    /// Both arguments are cast to bridges. With a target the route ends on that target's cell;
    /// otherwise it ends on a random field cell.
    /// </summary>
    public override void Do<T>(T param, T param2)
    {
        SpaceshipBridge_Base bridge = param as SpaceshipBridge_Base;
        SpaceshipBridge_Base target = param2 as SpaceshipBridge_Base;

        CellId from = bridge.CurrentCell.Id;
        int rand = Random.Range(0, GameField.Cells.Count);

        CellId toCell = CellId.Unattainable;
        if(target)
        {
            toCell = target.CurrentCell.Id;
        }
        else
        {
            toCell = GameField.Cells[rand].Id;
        }

        // The calculation runs asynchronously, and this method neither waits for nor reads its
        // result.
        Router.StartCalculateRouteAsync(from,           
                           toCell,              
                           bridge.CellsCoordinate,
                           bridge, true);
    }
}

public class AI_CalculateTrampRoute : AI_Behaviour
{

    enum TrampMovementState
    {
        circleOne,
        circleTwo,
        circleThree,
        circleFour,
        AttackOne,
        RetreateOne,
        AttackTwo,
        RetreateTwo,
    }

    private Motor_Base motor;
	private Direction currentDirection;
	private SpaceshipBridge_Base bridge;

	/// <summary>
	/// Starts at circleOne, the enum's first value, and GetEndCell moves it one step on each call.
	/// </summary>
	TrampMovementState State;

	void Start(){
	    motor = GetComponent<Motor_Base>();
		bridge = GetComponent<SpaceshipBridge_Base>();
    }

	public override void Do()
    {
		if(!bridge)
		{
			return;
		}

        // A set Router.CurrentBridge is treated as a route already being worked out, so a new
        // request waits until the router is free and the ship has stopped.
        if (!motor.IsMove && !Router.CurrentBridge)
        {
			CellId from = bridge.CurrentCell.Id;
			CellId toCell = GetEndCell();

			Router.StartCalculateRouteAsync(from, toCell, bridge.CellsCoordinate, bridge, true);

			StartCoroutine(WaitForRoute());
		}
    }

	/// <summary>
	/// Goes around the corners J20, J1, A1 and A20, then attack, retreat, attack, retreat, and
	/// repeats. An attack step with no target stays on the ship's own cell.
	/// </summary>
	CellId GetEndCell()
	{
		CellId endCell = CellId.A1;
		if(!bridge)
		{
			return endCell;
		}

		// For example, from circleFour the ship heads for A20 and the next call sends it toward a
		// player.
		switch (State)
		{
			case TrampMovementState.circleOne:
				endCell = CellId.J20;
                State = TrampMovementState.circleTwo;
			break;

			case TrampMovementState.circleTwo:
                endCell = CellId.J1;
                State = TrampMovementState.circleThree;
			break;

			case TrampMovementState.circleThree:
                endCell = CellId.A1;
                State = TrampMovementState.circleFour;
			break;

			case TrampMovementState.circleFour:
                endCell = CellId.A20;
                State = TrampMovementState.AttackOne;
			break;

			case TrampMovementState.AttackOne:
                SpaceshipBridge_Base target = AI_Commander.Instance.GetNewTarget(bridge);
                endCell = target ? target.CurrentCell.Id : bridge.CurrentCell.Id;
				State = TrampMovementState.RetreateOne;
			break;

			case TrampMovementState.RetreateOne:
                endCell = GameField.GetFreeZoneCell().Id;
                State = TrampMovementState.AttackTwo;
			break;

			case TrampMovementState.AttackTwo:
				target = AI_Commander.Instance.GetNewTarget(bridge);
				endCell = target ? target.CurrentCell.Id : bridge.CurrentCell.Id;
                State = TrampMovementState.RetreateTwo;
			break;

			case TrampMovementState.RetreateTwo:
				endCell = GameField.GetFreeZoneCell().Id;
				State = TrampMovementState.circleOne;
			break;

			default:
			break;
		}

		return endCell;
    }

	/// <summary>
	/// Polls once per frame until the router reports it is done; an empty route leaves the ship
	/// where it is.
	/// </summary>
	IEnumerator WaitForRoute()
    {
        while (true)
        {
			if(!bridge || !Router.IsCalculateComplite)
			{
				yield return null;
				continue;
			}
			break;
        }

        List<CellId> route = Router.GetResultRoute();
        if (route.Count == 0)
            yield break;

        bridge.Move(route, false);
    }
}

public class AI_ChooseTarget : AI_Behaviour
{
    public override SpaceshipBridge_Base Do(SpaceshipBridge_Base bridge)
    {
        return AI_Commander.Instance.GetNewTarget(bridge);
    }
}

public class AI_ChooseTrampTarget : AI_Behaviour
{
    ShipObject currentTarget;
    public override SpaceshipBridge_Base Do(SpaceshipBridge_Base bridge)
    {
		// With two or more player ships it rerolls until it gets one other than the last choice,
		// so with ships A and B and a last choice of A it returns B.
		if(BattleController.Instance.PlayersShips.Count > 1)
		{
			while (true)
			{
				int count = BattleController.Instance.PlayersShips.Count;
				ShipObject ship= BattleController.Instance.PlayersShips[Random.Range(0, count)];
				if(ship != currentTarget)
				{
					currentTarget = ship;
					break;
				}
			}
		}
        
		// With a single player ship, that ship is taken only when no target is held or the held
		// one has been destroyed.
		if(currentTarget == null && BattleController.Instance.PlayersShips.Count == 1)
		{
			currentTarget = BattleController.Instance.PlayersShips[0];
		}

        // Returns null when no ship has been chosen.
        return currentTarget ? currentTarget.gameObject.GetComponent<SpaceshipBridge_Base>() : null;
    }
}
