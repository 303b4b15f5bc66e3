using System.Collections.Generic;
using UnityEngine;
public class AI_FollowTarget : AI_Behaviour
{
    private AI_BaseMachine stateMachine;
    private float timer;
    void Awake()
    {
        stateMachine = GetComponent<AI_BaseMachine>();
    }
    /// <summary>
    /// Re-plans when the ship sits under an asteroid, when a cell among the first five of its
    /// route is occupied, or when that route is empty and the followed ship cannot be targeted;
    /// otherwise it keeps the current state.
    /// </summary>
    public override void Do<T>(T param, T param2)
    {
        SpaceshipBridge_Base bridge = param as SpaceshipBridge_Base;
        SpaceshipBridge_Base targetBridge = param2 as SpaceshipBridge_Base;

        //Под астероидом?
        if (GameField.IsUnderAsteroid(gameObject))
        {
            stateMachine.ChangeState(AIState.StartCalculateRoute);
            return;
        }

        //Есть препядствия на пути?
        List<CellId> route = bridge.Route;
        for (int i = 0; i < route.Count; i++)
        {
            CellId cellId = route[i];
            // Index 5 and beyond is not checked, so only route cells 0 to 4 can trigger a re-plan.
            if (i > 4)//В радиусе 2 хода
            {
                break;
            }
            if (GameField.GetCell(cellId).RoutedObject)
            {
                stateMachine.ChangeState(AIState.StartCalculateRoute);
                return;
            }
        }

        //Закончен маршрут?
        if (bridge.Route.Count == 0 && !bridge.IsTargetIsPossible(targetBridge.GetComponent<GameObject_Base>()))
        {
            stateMachine.ChangeState(AIState.StartCalculateRoute);
            return;
        }
    }
}
