/*
 * Walks the ship up and down, one free cell at a time, by adding or subtracting Coordinate.Columns
 * on the numeric cell id. Each frame the motor is idle, MakeStep takes the neighbour in the
 * current direction. It reverses when that cell is blocked or its id contains 'A' or 'J', and
 * passes the cells of the current sweep to the bridge. The path list and the isUp flag are reset
 * together whenever the direction flips.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class AI_Vertical : AI_Behaviour
{
    private AI_BaseMachine stateMachine;
    private float timer;
    Motor_Base _motor;
    SpaceshipBridge_Base bridge;
    float _waitUntilGo;

    List<CellId> path = new List<CellId>();
    bool isUp = true;//Верх или низ ходим

    void Start()
    {
        stateMachine = GetComponent<AI_BaseMachine>();
        _motor = GetComponent<Motor_Base>();
        bridge = GetComponent<SpaceshipBridge_Base>();
    }
    protected void Update()
    {
        if (!_motor.IsMove)
        {
            MakeStep();
        }
    }
    private void MakeStep()
    {
        // With both vertical neighbours blocked, the ship waits and retries on the next idle
        // frame.
        if (GetNextStepUp() == CellId.Unattainable && GetNextStepDown() == CellId.Unattainable)
        {
            return;
        }

        CellId stepCell;
        if (isUp)
        {
            stepCell = GetNextStepUp();
        }
        else
        {
            stepCell = GetNextStepDown();
        }

        // An id containing A or J flips the direction for the next step, but this step still goes
        // ahead.
        if (stepCell.ToString().Contains('A') || stepCell.ToString().Contains('J'))
        {
            isUp = !isUp;
            path.Clear();
        }

        // The chosen side is blocked, but the first check proves the other side is free, so the
        // recursive call steps the other way and recurses only once.
        if (stepCell == CellId.Unattainable)
        {
            isUp = !isUp;
            path.Clear();
            MakeStep();
            return;
        }
        

        if (!path.Contains(stepCell))
        {
            path.Add(stepCell);
        }

        bridge.Move(path);
    }
    
    /// <summary>
    /// Adds Coordinate.Columns to the numeric id to reach the cell one row away; the cell is used
    /// only if it exists and holds no object.
    /// </summary>
    private CellId GetNextStepUp()
    {
        MapCell_Base current = GameField.GetNearestCell(new Vector2(transform.position.x, transform.position.y));

        int cellNumber = (byte)current.Id;
        byte rowStep = Coordinate.Columns;

        CellId possibleStep = (CellId)((byte)cellNumber + rowStep);

        MapCell_Base nextStep = GameField.GetCell(possibleStep);

        if (nextStep != null && nextStep.CurrentObject == null)
        {
            return possibleStep;
        }
        return CellId.Unattainable;
    }
    private CellId GetNextStepDown()
    {
        MapCell_Base current = GameField.GetNearestCell(new Vector2(transform.position.x, transform.position.y));

        int cellNumber = (byte)current.Id;
        byte rowStep = Coordinate.Columns;

        CellId possibleStep = (CellId)((byte)cellNumber - rowStep);

        MapCell_Base nextStep = GameField.GetCell(possibleStep);

        if (nextStep != null && nextStep.CurrentObject == null)
        {
            return possibleStep;
        }
        return CellId.Unattainable;
    }
}
