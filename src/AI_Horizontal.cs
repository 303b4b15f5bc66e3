/*
 * Walks the ship left and right along its row, one free cell at a time. Each frame the motor is
 * idle, MakeStep takes the neighbour on the current side. It turns around when that cell is
 * blocked or when the step lands in the first or last column, then hands the collected path to the
 * bridge. The path list and the isLeft flag persist between steps, and both are reset together
 * whenever the direction flips.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class AI_Horizontal : AI_Behaviour
{
    private AI_BaseMachine stateMachine;
    private float timer;
    Motor_Base _motor;
    SpaceshipBridge_Base bridge;
    float _waitUntilGo;

    /// <summary>
    /// Cells of the current sweep, each added once; the list is cleared on every turn, so after a
    /// turn Move only gets cells of the new direction.
    /// </summary>
    List<CellId> path = new List<CellId>();
    bool isLeft = true;//Влево или вправо двигаем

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
        // When both sides are blocked the ship stays put, and the next idle frame tries again.
        if (GetNextStepLeft() == CellId.Unattainable && GetNextStepRight() == CellId.Unattainable)
        {
            return;
        }

        CellId stepCell;
        if (isLeft)
        {
            stepCell = GetNextStepLeft();
        }
        else
        {
            stepCell = GetNextStepRight();
        }

        // The chosen side is blocked, but the check above proves the other side is free, so
        // flipping and recursing moves the other way and recurses only once.
        if (stepCell == CellId.Unattainable)
        {
            isLeft = !isLeft;
            path.Clear();
            MakeStep();
            return;
        }

        // The cell id is read as one letter followed by a number, so "B7" gives column = 7.
        int column = int.Parse(stepCell.ToString().Substring(1));
        // Reaching the first or last column flips the direction for the following step, while this
        // step into the edge cell still goes ahead.
        if (column == 1 || column == Coordinate.Columns)
        {
            isLeft = !isLeft;
            path.Clear();
        }


        if (!path.Contains(stepCell))
        {
            path.Add(stepCell);
        }

        bridge.Move(path);
    }

    private CellId GetNextStepLeft()
    {
        // The position is snapped to the nearest cell, and the left neighour's name is built from
        // that cell's letter and its number minus one, then parsed ignoring case.
        MapCell_Base current = GameField.GetNearestCell(new Vector2(transform.position.x, transform.position.y));

        string row = current.Id.ToString().Substring(0, 1);
        int column = int.Parse(current.Id.ToString().Substring(1));

        CellId possibleStep;
        try
        {
            possibleStep = (CellId)(Enum.Parse(typeof(CellId), row + (column - 1).ToString(), true));
        }
        catch (Exception e)
        {
            // A built name that is no CellId member makes Enum.Parse throw, which counts as no
            // step.
            return CellId.Unattainable;
        }

        
        MapCell_Base nextStep = GameField.GetCell(possibleStep);

        // A neighbour counts only if the cell exists and nothing stands on it.
        if (nextStep != null && nextStep.CurrentObject == null)
        {
            return possibleStep;
        }
        return CellId.Unattainable;
    }
    /// <summary>
    /// Mirror of GetNextStepLeft, using column + 1.
    /// </summary>
    private CellId GetNextStepRight()
    {
        MapCell_Base current = GameField.GetNearestCell(new Vector2(transform.position.x, transform.position.y));

        string row = current.Id.ToString().Substring(0, 1);
        int column = int.Parse(current.Id.ToString().Substring(1));

        CellId possibleStep;
        try
        {
            possibleStep = (CellId)(Enum.Parse(typeof(CellId), row + (column + 1).ToString(), true));
        }
        catch (Exception e)
        {
            return CellId.Unattainable;
        }

        MapCell_Base nextStep = GameField.GetCell(possibleStep);

        if (nextStep != null && nextStep.CurrentObject == null)
        {
            return possibleStep;
        }
        return CellId.Unattainable;
    }
}
