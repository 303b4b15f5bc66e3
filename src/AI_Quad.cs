/*
 * Moves the ship around a square loop on the grid, a set number of steps per side. Each frame the
 * motor is idle, MakeStep advances a tick counter and turns after _moveTicks steps, then sends the
 * visited cells to the bridge. The normal turning order is Left, Down, Right, Up; once flipped it
 * is Left, Up, Right, Down. The side length comes from EnemyController.quadSteps when that
 * component exists, and is 3 otherwise. The first blocked step sets the flipped flag for good.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class AI_Quad : AI_Behaviour
{
    private AI_BaseMachine stateMachine;
    private float timer;
    Motor_Base _motor;
    SpaceshipBridge_Base bridge;
    List<CellId> path = new List<CellId>();
    Direction _direction = Direction.Left;
    /// <summary>
    /// Steps per side; Start replaces this with quadSteps when an EnemyController is present.
    /// </summary>
    int _moveTicks = 3;
    /// <summary>
    /// Starts at -1, so the first MakeStep raises it to 0 and moves in the initial Left direction
    /// without turning.
    /// </summary>
    int _currentMoveTick = -1;

    /// <summary>
    /// Set by a blocked step and never cleared in this class, so the reversed turning order stays
    /// from then on.
    /// </summary>
    bool _isFlipped = false;
    int _notDonedMoves = 0;

    void Start()
    {
        stateMachine = GetComponent<AI_BaseMachine>();
        _motor = GetComponent<Motor_Base>();
        bridge = GetComponent<SpaceshipBridge_Base>();
        if (GetComponent<EnemyController>() != null)
        {
            _moveTicks = GetComponent<EnemyController>().quadSteps;
        }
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
        CellId stepCell = CellId.Unattainable;
        // With _moveTicks 3 the tick runs 0, 1, 2 over three calls, and the fourth call resets it
        // to 0 and turns. Each side therefore takes three calls, blocked ones included.
        if (_currentMoveTick < _moveTicks - 1)
            _currentMoveTick++;
        else
        {
			_currentMoveTick = 0;
            if (!_isFlipped)
                _direction = ChangeDirection();
            else
            {
                _direction = ChangeDirectionFlipped();
            }
        }

        // Current only comes back from the turn helpers when _direction holds none of the four
        // moves; the step is skipped then.
        if (_direction == Direction.Current)
        {
            Debug.LogError("_direction == current, wtf?");
            return;
        }
        switch (_direction)
        {
            case Direction.Down:
                {
                    stepCell = GetNextStepDown();
                    break;
                }
            case Direction.Left:
                {
                    stepCell = GetNextStepLeft();
                    break;
                }
            case Direction.Right:
                {
                    stepCell = GetNextStepRight();
                    break;
                }
            case Direction.Up:
                {
                    stepCell = GetNextStepUp();
                    break;
                }
            default:
                {
                    break;
                }
        }
        // A blocked step has already used its tick and issues no Move; flipping changes the order
        // of later turns.
        if (stepCell == CellId.Unattainable)
        {
            _notDonedMoves = _moveTicks - _currentMoveTick;
            _isFlipped = true;
            return;
        }
        // Cells accumulate over the whole run, each kept once, and the full list goes to the
        // bridge.
        if (!path.Contains(stepCell))
        {
            path.Add(stepCell);
        }
        bridge.Move(path);
    }

    /// <summary>
    /// Turning order once flipped: Left, Up, Right, Down, the reverse of ChangeDirection.
    /// </summary>
    Direction ChangeDirectionFlipped()
    {
        var newD = Direction.Current;
        switch (_direction)
        {
            case Direction.Left:
                {
                    newD = Direction.Up;
                    break;
                }
            case Direction.Up:
                {
                    newD = Direction.Right;
                    break;
                }
            case Direction.Right:
                {
                    newD = Direction.Down;
                    break;
                }
            case Direction.Down:
                {
                    newD = Direction.Left;
                    break;
                }
        }
        return newD;
    }

    /// <summary>
    /// Normal turning order: Left, Down, Right, Up, then Left again.
    /// </summary>
    Direction ChangeDirection()
    {
        var newD = Direction.Current;
        if (_direction == Direction.Down)
        {
            newD = Direction.Right;
        }
        else if (_direction == Direction.Right)
        {
            newD = Direction.Up;
        }
        else if (_direction == Direction.Up)
        {
            newD = Direction.Left;
        }
        else if (_direction == Direction.Left)
        {
            newD = Direction.Down;
        }
        return newD;
    }

    /// <summary>
    /// The nearest cell's id is split into its letter and number, the number is lowered by one, and
    /// the name is parsed back ignoring case. A name that is no CellId member makes Enum.Parse
    /// throw and yields Unattainable.
    /// </summary>
    private CellId GetNextStepLeft()
    {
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
            return CellId.Unattainable;
        }


        MapCell_Base nextStep = GameField.GetCell(possibleStep);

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
    private CellId GetNextStepUp()
    {
        MapCell_Base current = GameField.GetNearestCell(new Vector2(transform.position.x, transform.position.y));

        // Vertical steps work on the numeric id, one row being Coordinate.Columns ids, so id n
        // looks at n + Coordinate.Columns.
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

        // Downward mirror of GetNextStepUp, looking at n - Coordinate.Columns; either way the cell
        // is used only if it exists and is empty.
        CellId possibleStep = (CellId)((byte)cellNumber - rowStep);

        MapCell_Base nextStep = GameField.GetCell(possibleStep);

        if (nextStep != null && nextStep.CurrentObject == null)
        {
            return possibleStep;
        }
        return CellId.Unattainable;
    }
}
