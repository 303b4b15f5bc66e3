/*
 * Checks whether a ship covering several grid cells can take a one-step move on the GameField grid
 * and, if it can, moves the ship's cell occupancy there; it also checks whether a route is free of
 * other objects.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class CheckingMovement : MonoBehaviour
{
    /// <summary>
    /// Returns true only when three things hold: targetCell is among currentCell's neighbours, the
    /// whole footprint fits at the target, and, unless ignoreObstacles is set, each target cell
    /// exists and is either empty or holds obj itself.
    /// </summary>
    public static bool CheckMovement(MapCell_Base targetCell, MapCell_Base currentCell, Vector2 cellsCoordinates, GameObject obj = null, bool ignoreObstacles = false)
    {
        List<CellId> startPositions = GameField.GetShipCells(currentCell.Id, cellsCoordinates);
        List<CellId> targetPositions = GameField.GetShipCells(targetCell.Id, cellsCoordinates);

        bool isFromTargerPosition = false;
        foreach(MapCell_Base cell in currentCell.Cells)
        {
            if (cell == targetCell)
            {
                isFromTargerPosition = true;
                break;
            }    
        }

        if (!isFromTargerPosition)
            return false;

        // For example, a 2x3 ship needs 6 target cells, so fewer returned cells means the
        // footprint does not fit at the target.
        if (targetPositions.Count < cellsCoordinates.x * cellsCoordinates.y)
            return false;

        if (!ignoreObstacles)
        {
            foreach (CellId pos in targetPositions)
            {
                MapCell_Base targetCheck = GameField.GetCell(pos);
                if (targetCheck == null || (targetCheck.CurrentObject && (obj == null || targetCheck.CurrentObject.GetInstanceID() != obj.GetInstanceID())))
                    return false;
            }
        }

        if (obj)
        {
            // The start cells are cleared before the targets are filled, so cells shared by both
            // footprints end up marked with obj.
            GameField.SetObjectCells(startPositions, null);
            GameField.SetObjectCells(targetPositions, obj);
        }
        return true;
    }

    public static bool CheckRoute(List<CellId> route, GameObject ship)
    {
        foreach(CellId id in route)
        {
            MapCell_Base cell = GameField.GetCell(id);
            if (cell.CurrentObject != null && cell.CurrentObject != ship)
                return false;
        }
        return true;
    }
}
