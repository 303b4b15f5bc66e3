/*
 * Grid range checks: whether cells lie within a radius of a start cell, which target cell is
 * nearest, and whether a world position reaches a cell. The cell-based methods convert CellId to
 * Coordinate and share DoesCoordinateInRange. That method tests a shared row or column separately
 * from diagonal cases, where it checks the four corners of the target's unit square.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Ranger
{
    /// <summary>
    /// Stops at the first cell in range; an empty list gives false.
    /// </summary>
    public static bool IsAnyCellAchievable(CellId startCell, List<CellId> verifiableCells, float radius)
    {
        var currentCoordinateOfMyCell = new Coordinate(startCell);
        foreach (var cellId in verifiableCells)
        {
            var currentCoordinate = new Coordinate(cellId);
            if (DoesCoordinateInRange(currentCoordinateOfMyCell, currentCoordinate, radius)) return true;
        }
        return false;
    }

    public static CellId GetNearestTarget(CellId startCell, List<CellId> targetCells)
    {
        var currentCoordinateOfMyCell = new Coordinate(startCell);
        var nearestTarget = CellId.Unattainable;
        // Only targets with a relative distance below 250 can be chosen, and ties keep the earlier
        // cell.
        var minDistance = 250;
        foreach (var cellId in targetCells)
        {
            var currentCoordinate = new Coordinate(cellId);
            var distance = Coordinate.GetRelativeDistance(currentCoordinateOfMyCell, currentCoordinate);
            if (distance < minDistance)
            {
                nearestTarget = cellId;
                minDistance = distance;
            }
        }
        // With an empty list, or no target under the cap, the start cell itself is returned.
        if(nearestTarget == CellId.Unattainable) nearestTarget = startCell;
        return nearestTarget;
    }

    /// <summary>
    /// Keeps the in-range cells in their input order.
    /// </summary>
    public static List<CellId> GetAchievableCells(CellId startCell, List<CellId> verifiableCells, float radius)
    {
        var currentCoordinateOfMyCell = new Coordinate(startCell);
        var achievableCells = new List<CellId>();
        foreach (var cellId in verifiableCells)
        {
            var currentCoordinate = new Coordinate(cellId);
            if (DoesCoordinateInRange(currentCoordinateOfMyCell, currentCoordinate, radius)) achievableCells.Add(cellId);
        }
        return achievableCells;
    }

    public static bool DoesCoordinateInRange(Coordinate startCoordinate, Coordinate verifiableCoordinate, float radius)
    {
        // In the same column or row, the distance is reduced by half a cell and compared
        // inclusively. Example: Δy = 2 with radius 1.5 gives 1.5 ≤ 1.5, so the cell is in range.
        // The start cell itself passes for any radius of at least -0.5.
        if (verifiableCoordinate.x == startCoordinate.x)
        {
            var dy = Math.Abs(verifiableCoordinate.y - startCoordinate.y) - 0.5f;
            if (dy <= radius) return true;
        }
        else if (verifiableCoordinate.y == startCoordinate.y)
        {
            var dx = Math.Abs(verifiableCoordinate.x - startCoordinate.x) - 0.5f;
            if (dx <= radius) return true;
        }
        else if (DoesEdgeInRange(startCoordinate, verifiableCoordinate, radius, 1, 1) ||
                DoesEdgeInRange(startCoordinate, verifiableCoordinate, radius, 1, -1)  ||
                DoesEdgeInRange(startCoordinate, verifiableCoordinate, radius, -1, 1)  ||
                DoesEdgeInRange(startCoordinate, verifiableCoordinate, radius, -1, -1))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Works in world units. It rejects the cell if either axis gap exceeds maxRange and accepts it
    /// if either gap is under half of maxRange. Otherwise it measures to the cell corner one
    /// CellSize out on the side facing the position.
    /// </summary>
    public static bool DoesCellInRange(Vector3 position, float maxRange, CellId cellID)
    {
        var cell = GameField.GetCell(cellID);
        var cellPos = cell.GetCellPosition(0);
        var distanceX = Math.Abs(position.x - cellPos.x);
        var distanceY = Math.Abs(position.y - cellPos.y);
        if (distanceX > maxRange || distanceY > maxRange) return false;
        if (distanceX < maxRange * 0.5f || distanceY < maxRange * 0.5f) return true;
        // Example: maxRange 4 with gaps of 3 and 3 passes neither quick test, so the corner
        // distance decides.
        Vector2 cellEdge = new Vector2(cellPos.x + GameConstants.CellSize, cellPos.y + GameConstants.CellSize);
        if (position.x < cellPos.x) cellEdge.x = cellPos.x - GameConstants.CellSize;
        if (position.y < cellPos.y) cellEdge.y = cellPos.y - GameConstants.CellSize;
        // The Vector2 corner converts to a Vector3 with z = 0, so position.z also counts in this
        // distance.
        if (Vector3.Distance(position, cellEdge) < maxRange) return true;

        return false;
    }

    /// <summary>
    /// Offsets the target by half a unit on each axis in the given signs, giving one corner of its
    /// unit square, and tests that corner strictly inside the radius. Example: start (0,0), target
    /// (2,1), radius 2 and signs (-1,-1) give corner (1.5,0.5), and 2.25 + 0.25 = 2.5 &lt; 4, so it
    /// is in range.
    /// </summary>
    private static bool DoesEdgeInRange(Coordinate startCoordinate, Coordinate coordinate, float radius, int signX, int signY)
    {
        var dx = Math.Abs(coordinate.x + signX * 0.5 - startCoordinate.x);
        var dy = Math.Abs(coordinate.y + signY * 0.5 - startCoordinate.y);
        return ((dx * dx) + (dy * dy) < radius * radius);
    }
}
