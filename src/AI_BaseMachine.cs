using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// State machine of an ordinary enemy ship. Class picks how it moves: standard ships chase their
/// target (or the object they guard) along routes from the Router, vertical, horizontal and quad
/// ships walk their own pattern, and tramp bosses are handed over to AI_TrampMachine. Every class
/// shoots through its bridge and runs its AI_ModulesController.
/// </summary>
public class AI_BaseMachine : EnemyController
{
    public AI_BaseBehaviourClass Class;

    AIState state = AIState.ChooseTarget;

    AI_Behaviour sleepBehaviour;

    AI_Behaviour chooseTargetBehaviour;

    AI_Behaviour calculateRouteBehaviour;

    AI_Behaviour followBehaviour;

    /// <summary>
    /// AI_Vertical, AI_Horizontal or AI_Quad; they move the ship from their own Update, so while
    /// it is set the machine only picks targets.
    /// </summary>
    AI_Behaviour lineMoveBehaviour;

    AI_ModulesController modulesController;

    /// <summary>
    /// Behaviours added by this machine; they are removed with it, so a captured or surrendered
    /// ship stops moving.
    /// </summary>
    List<AI_Behaviour> behaviours = new List<AI_Behaviour>();

    bool isHandedOver;

    ShipObject ship;

    /// <summary>
    /// What the last route was planned to; when the goal changes (a new target, or a recharge or
    /// retreat point from the commander) the ship re-plans at once instead of finishing the old
    /// route.
    /// </summary>
    GameObject routedGoal;

    /// <summary>
    /// Runs from Start, so Class set right after AddComponent (as MapBuilder does) is already in
    /// place. Timer is set before the coroutines start, so their first wait uses the map's value.
    /// </summary>
    public override void Init()
    {
        timer = 0.25f;
        if(CreateSingletonGameObject<GlobalGameController>.Instance.CurrentMapData != null)
        {
            timer = CreateSingletonGameObject<GlobalGameController>.Instance.CurrentMapData.AI.UpdateTimer;
        }

        // Modules are built in the same frame the ship is created, so they all exist by now.
        modulesController = GetComponent<AI_ModulesController>();
        if (!modulesController)
        {
            modulesController = gameObject.AddComponent<AI_ModulesController>();
        }
        modulesController.Init();

        if (Class == AI_BaseBehaviourClass.bossTramp ||
            Class == AI_BaseBehaviourClass.bossTrampVertical ||
            Class == AI_BaseBehaviourClass.bossTrampHorizontal)
        {
            HandOverToTramp();
            return;
        }

        base.Init();

        ship = GetComponent<ShipObject>();

        sleepBehaviour = AddBehaviour<AI_Sleep>();
        chooseTargetBehaviour = AddBehaviour<AI_ChooseTarget>();

        switch (Class)
        {
            case AI_BaseBehaviourClass.vertical:
                lineMoveBehaviour = AddBehaviour<AI_Vertical>();
                break;
            case AI_BaseBehaviourClass.horizontal:
                lineMoveBehaviour = AddBehaviour<AI_Horizontal>();
                break;
            case AI_BaseBehaviourClass.quad:
                lineMoveBehaviour = AddBehaviour<AI_Quad>();
                break;
            default:
                calculateRouteBehaviour = AddBehaviour<AI_CalculateRoute>();
                followBehaviour = AddBehaviour<AI_FollowTarget>();
                break;
        }

        // Re-applies the current state so a line mover drops any route state set before Init.
        ChangeState(state);

        StartCoroutine(UpdateRoutine());
        StartCoroutine(ShootRoutine());
    }

    /// <summary>
    /// Line movers keep walking their pattern, so the route states fall back to choosing a
    /// target for them.
    /// </summary>
    public override void ChangeState(AIState newState)
    {
        if (lineMoveBehaviour && (newState == AIState.FollowTarget ||
                                  newState == AIState.StartCalculateRoute ||
                                  newState == AIState.WaitForRoute))
        {
            newState = AIState.ChooseTarget;
        }
        state = newState;
    }

    /// <summary>
    /// Polled by AI_Sleep. True ends the sleep: either the state was changed from outside, or
    /// there is something to guard or a target to attack, in which case the ship goes on routing.
    /// </summary>
    public bool WakeUp()
    {
        if (state != AIState.Sleep)
            return true;

        if (!bridge || bridge.CurrentCell == null)
            return false;

        if (HasDefenceTarget() || IsValidTarget(Target))
        {
            ChangeState(AIState.ChooseTarget);
            return true;
        }

        SpaceshipBridge_Base newTarget = chooseTargetBehaviour.Do(bridge);
        if (!IsValidTarget(newTarget))
            return false;

        Target = newTarget;
        ChangeState(AIState.StartCalculateRoute);
        return true;
    }

    /// <summary>
    /// Fires at the target when it can be hit, else at the first ship in range. Stops once the
    /// crew is gone, like the other machines.
    /// </summary>
    protected IEnumerator ShootRoutine()
    {
        while (ship && ship.Crew > 0)
        {
            yield return new WaitForSeconds(timer);

            if (bridge == null)
                continue;

            if (IsValidTarget(Target) && bridge.IsTargetIsPossible(Target.Ship, 0))
            {
                bridge.Shoot(Target.Ship, 0, 0);
                continue;
            }

            var targets = bridge.GetTargets(false);
            if (targets.Count > 0)
            {
                bridge.Shoot(targets[0].GetComponent<GameObject_Base>(), 0, 0);
            }
        }
    }

    protected override void UpdateState()
    {
        // A surrender destroys this machine, so nothing else runs on this tick.
        if (!bridge || bridge.CurrentCell == null || CheckSurrender())
            return;

        switch (state)
        {
            case AIState.StartSleep:
            case AIState.Sleep:
                // AI_Sleep polls WakeUp until it returns true and ignores Do while a sleep is
                // running, so a Sleep set from outside also gets its poll started here.
                state = AIState.Sleep;
                sleepBehaviour.Do(this);
                break;

            case AIState.ChooseTarget:
                ChooseTarget();
                break;

            case AIState.StartCalculateRoute:
                StartCalculateRoute();
                break;

            case AIState.WaitForRoute:
                WaitForRoute();
                break;

            case AIState.FollowTarget:
                FollowTarget();
                break;

            case AIState.LineMove:
                // The line behaviour moves the ship; only the target for shooting is kept fresh.
                if (!IsValidTarget(Target))
                {
                    Target = chooseTargetBehaviour.Do(bridge);
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// A guarded object takes priority over the target for movement; the target is still chosen
    /// so the ship has something to shoot. With neither, the ship goes to sleep.
    /// </summary>
    void ChooseTarget()
    {
        if (!IsValidTarget(Target))
        {
            Target = chooseTargetBehaviour.Do(bridge);
        }

        if (lineMoveBehaviour)
        {
            ChangeState(AIState.LineMove);
            return;
        }

        if (!HasDefenceTarget() && !IsValidTarget(Target))
        {
            Target = null;
            ChangeState(AIState.StartSleep);
            return;
        }

        ChangeState(AIState.StartCalculateRoute);
    }

    /// <summary>
    /// Starts an async route to the guarded object, or else to the target. The Router serves one
    /// bridge at a time, so a busy Router means trying again next tick.
    /// </summary>
    void StartCalculateRoute()
    {
        if (!HasDefenceTarget() && !IsValidTarget(Target))
        {
            ChangeState(AIState.ChooseTarget);
            return;
        }

        routedGoal = GetGoal();

        // A ship without crew or speed ignores move orders, so there is no route to wait for.
        if (!ship || ship.Crew <= 0 || !bridge.Motor || bridge.Motor.Speed <= 0)
        {
            ChangeState(AIState.FollowTarget);
            return;
        }

        if (Router.CurrentBridge)
            return;

        if (HasDefenceTarget())
        {
            SpaceshipBridge_Base defenceBridge = DefenceTarget.GetComponent<SpaceshipBridge_Base>();
            if (defenceBridge && defenceBridge.CurrentCell != null)
            {
                calculateRouteBehaviour.Do(bridge, defenceBridge);
            }
            else
            {
                // Target points and guarded obstacles have no bridge, so the cell under them is
                // the goal.
                CellId toCell = GameField.GetNearestCell(DefenceTarget.transform.position).Id;
                Router.StartCalculateRouteAsync(bridge.CurrentCell.Id, toCell, bridge.CellsCoordinate, bridge, true);
            }
        }
        else
        {
            calculateRouteBehaviour.Do(bridge, Target);
        }

        ChangeState(AIState.WaitForRoute);
    }

    void WaitForRoute()
    {
        // Someone else holds the Router now, so the route is asked for again.
        if (Router.CurrentBridge != bridge)
        {
            ChangeState(AIState.StartCalculateRoute);
            return;
        }

        if (!Router.IsCalculateComplite)
            return;

        // Reading the result frees the Router for the next ship.
        List<CellId> route = Router.GetResultRoute();
        if (route != null && route.Count > 0)
        {
            bridge.Move(route);
        }

        ChangeState(AIState.FollowTarget);
    }

    /// <summary>
    /// AI_FollowTarget switches back to StartCalculateRoute when the route is blocked or done
    /// without the followed ship in reach; a lost target sends the machine to ChooseTarget.
    /// </summary>
    void FollowTarget()
    {
        GameObject goal = GetGoal();
        if (goal && goal != routedGoal)
        {
            ChangeState(AIState.StartCalculateRoute);
            return;
        }

        if (HasDefenceTarget())
        {
            FollowDefenceTarget();
            return;
        }

        if (!IsValidTarget(Target))
        {
            Target = null;
            ChangeState(AIState.ChooseTarget);
            return;
        }

        followBehaviour.Do(bridge, Target);
    }

    /// <summary>
    /// A guarded ship is followed like a target. A guarded obstacle is kept in shooting reach,
    /// and a bare target point (recharge or retreat spot) is approached to within one cell.
    /// </summary>
    void FollowDefenceTarget()
    {
        SpaceshipBridge_Base defenceBridge = DefenceTarget.GetComponent<SpaceshipBridge_Base>();
        if (defenceBridge)
        {
            followBehaviour.Do(bridge, defenceBridge);
            return;
        }

        if (GameField.IsUnderAsteroid(gameObject))
        {
            ChangeState(AIState.StartCalculateRoute);
            return;
        }

        if (bridge.Motor.IsMove || bridge.Route.Count > 0)
            return;

        GameObject_Base defenceObject = DefenceTarget.GetComponent<GameObject_Base>();
        bool isReached = defenceObject
            ? bridge.IsTargetIsPossible(defenceObject)
            : Vector2.Distance(transform.position, DefenceTarget.transform.position) <= GameConstants.CellSize;

        if (!isReached)
        {
            ChangeState(AIState.StartCalculateRoute);
        }
    }

    /// <summary>
    /// Checked once per ship, when both HP and shield fall to their limits: with
    /// SingleShipRetreatChance the ship gives up, if the commander still allows a surrender.
    /// Aggressors never give up, as with the fleet retreat.
    /// </summary>
    bool CheckSurrender()
    {
        if (IsRetreatChecked || !ship || ship.Crew <= 0 || ship.MaxHP <= 0)
            return false;

        if (AI_Commander.Instance.AItype == AI_BaseBehaviourType.aggressor)
            return false;

        // A ship without shield capacity counts as having its shield down.
        bool isHPLow = (float)ship.HP / ship.MaxHP <= GameConstants.SinlgeShipRetreatMinHP;
        bool isShieldLow = ship.MaxShield <= 0 || (float)ship.Shield / ship.MaxShield <= GameConstants.SinlgeShipRetreatMinShield;
        if (!isHPLow || !isShieldLow)
            return false;

        // A route being calculated is waited for, so the Router is not left held by this bridge.
        if (state == AIState.WaitForRoute)
            return false;

        IsRetreatChecked = true;

        // For example, a chance of 0.3 lets 30 rolls out of 100 through.
        if (Random.Range(0f, 1f) >= GameConstants.SingleShipRetreatChance)
            return false;

        if (!AI_Commander.Instance.CheckShipSurrender())
            return false;

        Surrender();
        return true;
    }

    /// <summary>
    /// The ship stops and surrenders as the console's surrender command does; it stays on the
    /// field as a prize counted in RewardsController, which ShipObject.Die takes back if it is
    /// destroyed. Removing this machine also removes it from BattleController.Enemies.
    /// </summary>
    void Surrender()
    {
        ship.surrended = true;

        if (RewardsController.Instance.SurrenderedShips.ContainsKey(ship.ShipLevel))
            RewardsController.Instance.SurrenderedShips[ship.ShipLevel]++;
        else
            RewardsController.Instance.SurrenderedShips.Add(ship.ShipLevel, 1);

        Target = null;
        bridge.StopMovement(true);

        ConsoleCommand_Surrender.Surrender(bridge);
    }

    /// <summary>
    /// Tramp bosses run AI_TrampMachine. The vertical and horizontal variants keep its shooting
    /// but walk a line instead, so the tramp loses control before its own Init runs.
    /// </summary>
    void HandOverToTramp()
    {
        AI_TrampMachine tramp = gameObject.AddComponent<AI_TrampMachine>();
        tramp.quadSteps = quadSteps;
        tramp.DefenceTarget = DefenceTarget;
        tramp.Target = Target;
        tramp.IsRetreatChecked = IsRetreatChecked;

        if (Class == AI_BaseBehaviourClass.bossTrampVertical)
        {
            tramp.LooseControle();
            gameObject.AddComponent<AI_Vertical>();
        }
        else if (Class == AI_BaseBehaviourClass.bossTrampHorizontal)
        {
            tramp.LooseControle();
            gameObject.AddComponent<AI_Horizontal>();
        }

        isHandedOver = true;
        Destroy(this);
    }

    /// <summary>
    /// Uses a behaviour already on the ship (for example from the prefab) before adding one.
    /// </summary>
    T AddBehaviour<T>() where T : AI_Behaviour
    {
        T behaviour = GetComponent<T>();
        if (!behaviour)
        {
            behaviour = gameObject.AddComponent<T>();
        }
        behaviours.Add(behaviour);
        return behaviour;
    }

    /// <summary>
    /// The guarded object (or target point) if there is one, else the target's ship.
    /// </summary>
    GameObject GetGoal()
    {
        if (HasDefenceTarget())
            return DefenceTarget;

        return IsValidTarget(Target) ? Target.gameObject : null;
    }

    bool HasDefenceTarget()
    {
        return DefenceTarget && DefenceTarget != gameObject;
    }

    static bool IsValidTarget(SpaceshipBridge_Base target)
    {
        return target && target.Ship && !target.Ship.IsNotTarget && target.Ship.HP > 0;
    }

    /// <summary>
    /// A captured or surrendered ship keeps no AI: the behaviours and modules controller go with
    /// the machine. After a hand-over they belong to the tramp and stay.
    /// </summary>
    void OnDestroy()
    {
        if (isHandedOver)
            return;

        foreach (var behaviour in behaviours)
        {
            if (behaviour)
                Destroy(behaviour);
        }

        if (modulesController)
            Destroy(modulesController);
    }
}
