/*
 * Grid-based range queries: finding opposite-side objects reachable from a cell, and testing
 * whether any cell of a target lies within range of a bridge.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ShipRadar_Base : MonoBehaviour
{
	public List<GameObject> GetTargetsInRange(CellId leadingCell, bool isPlayer, float radius)
    {
	    // A player ship looks for Enemy-tagged objects, and any other ship looks for Player-tagged
	    // ones.
	    string shipsTag = isPlayer ? "Enemy" : "Player";

		List<CellId> cellWithShips = GameField.Cells
			.Where(s => s.CurrentObject != null && s.CurrentObject.tag == shipsTag)
			.Select(m => m.Id).ToList();
		List<CellId> cellsInRange = Ranger.GetAchievableCells(leadingCell, cellWithShips, radius);
		// Distinct returns each multi-cell ship only once.
		List<GameObject> objectInRange = GameField.Cells.Where(c => cellsInRange.Contains(c.Id) && c.CurrentObject != null)
			.Select(c => c.CurrentObject).Distinct().ToList();
		return objectInRange;
    }
	
	public bool IsTargetInRange(SpaceshipBridge_Base currentBridge, GameObject_Base targetObject, float range)
	{
		if (!currentBridge || !targetObject)
			return false;

		List<CellId> targetCells = GameField.GetObjectCells(targetObject.gameObject);
		foreach (var tCell in targetCells)
		{
			// One target cell in range is enough.
			if (Ranger.DoesCellInRange(currentBridge.CenterOfMass.position, range, tCell))
				return true;
		}
		return false;


	}
	
	/// <summary>
	/// Shifts x by ship size: size 2 moves it by -0.5, size 3 by -1 and size 6 by -1.5; other sizes
	/// are unchanged.
	/// </summary>
	private static Coordinate GetCoordinateCenterlOfShip(CellId shipBridgeCell, int shipSize)
    {
        Coordinate res = new Coordinate(shipBridgeCell);
        switch (shipSize)
        {
            case 2:
                res.x -= 0.5f;
                break;
            case 3:
                res.x--;
                break;
            case 6:
                res.x--;
                res.x -= 0.5f;
                break;
        }
        return res;
    }
}
