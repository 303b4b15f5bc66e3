/*
 * Keeps the battlefield topped up with enemy ships drawn from the map's generic spawn lists. Each
 * frame Update compares the enemy count with the map limit, arms a countdown of SpawnTimeDelta
 * when below it, and calls SpawnShip when the countdown ends. SpawnShip picks a random entry,
 * finds free cells with GetSpawnPositions, builds the ship there and marks the grid cells it
 * covers. The static DATA must be assigned for anything to happen; while it is null Update does
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnEnemiesController : MonoBehaviour
{
    private bool NeedToSpawn;
    private float _timeBeforeSpawn;
    /// <summary>
    /// Shared by every instance; the spawn lists inside it get shorter as ships spawn.
    /// </summary>
    public static MapFieldData DATA = null;

    private void Update()
    {
        // The pending flag stops the countdown being reset every frame while the enemy count stays
        // below the limit.
        if (DATA != null && BattleController.Instance.Enemies.Count < DATA.MaxEnemyShipsOnBattlefield &&
            !NeedToSpawn)
        {
            NeedToSpawn = true;
            _timeBeforeSpawn = DATA.SpawnTimeDelta;
        }

        // With SpawnTimeDelta 3 and 0.5 s frames the timer goes 2.5, 2, 1.5, 1, 0.5, 0, so the
        // ship appears on the sixth frame; a delta of 0 spawns in the arming frame.
        if (NeedToSpawn && _timeBeforeSpawn > 0) _timeBeforeSpawn -= Time.deltaTime;

        if (NeedToSpawn && _timeBeforeSpawn <= 0)
        {
            NeedToSpawn = false;
            _timeBeforeSpawn = 0;
            SpawnShip();
        }
    }

    private void SpawnShip()
    {
        if (DATA.GenericSpawnShips.Count > 0)
        {
            var randomIndex = Random.Range(0, DATA.GenericSpawnShips.Count);
            var shipData = DATA.GenericSpawnShips[randomIndex];
            // Ship names and behaviours are parallel lists read at the same index.
            var shipBehaviour = DATA.GenericSpawnBehaviour[randomIndex];
            var cellList = GetSpawnPositions();
            if (cellList.Count > 0)
            {
                var spawnCell = cellList[Random.Range(0, cellList.Count - 1)];
                var spawnEffect = DataLoader.LoadGameObject(DATA.SpawnEffect, AssetBundleType.effects);

                MapBuilder.BuildEnemyShip(shipData, spawnCell, -1, shipBehaviour, out var result, spawnEffect);
                var currentShip = result.GetComponent<ShipObject>();
                var shipCells = currentShip.shipData.Cells;
                // Marks up to three cells leftward from the spawn cell by the ship's width, and
                // the same span twenty ids lower when its height exceeds 1.
                if (shipCells.x >= 1) GameField.GetCell(spawnCell).CurrentObject = result;
                if (shipCells.x >= 2) GameField.GetCell((CellId)((byte)spawnCell - 1)).CurrentObject = result;
                if (shipCells.x >= 3) GameField.GetCell((CellId)((byte)spawnCell - 2)).CurrentObject = result;
                if (shipCells.x >= 1 && shipCells.y > 1) GameField.GetCell((CellId)((byte)spawnCell - Coordinate.Columns)).CurrentObject = result;
                if (shipCells.x >= 2 && shipCells.y > 1) GameField.GetCell((CellId)((byte)spawnCell - 1 - Coordinate.Columns)).CurrentObject = result;
                if (shipCells.x >= 3 && shipCells.y > 1) GameField.GetCell((CellId)((byte)spawnCell - 2 - Coordinate.Columns)).CurrentObject = result;
            }

            // The entry is removed even when no free cell was found, so each list entry is tried
            // once.
            DATA.GenericSpawnShips.RemoveAt(randomIndex);
            DATA.GenericSpawnBehaviour.RemoveAt(randomIndex);
        }
    }

    public List<CellId> GetSpawnPositions()
    {
        // Excluded ids include columns 0 and 1 of every row, so i - 1 and i - 2 stay in i's row.
        var exceptPositions = new List<int>
        {
            0,
            1,
            20,
            21,
            40,
            41,
            60,
            61,
            80,
            81,
            100,
            101,
            120,
            121,
            140,
            141,
            160,
            161,
            180,
            181,
            182
        };

        var result = new List<CellId>();
        for (var i = 2; i < 199; i++)
        {
            if (exceptPositions.Contains(i))
                continue;

            if (i < 59) continue;
            
            // Checks the 3x3 block whose right-middle cell is i: columns i-2 to i in i's row and
            // in the rows twenty ids above and below.
            var cell00 = GameField.GetCell((CellId)i);
            var cell01 = GameField.GetCell((CellId)((byte)i - 1));
            var cell02 = GameField.GetCell((CellId)((byte)i - 2));
            var cell10 = GameField.GetCell((CellId)((byte)i + Coordinate.Columns));
            var cell11 = GameField.GetCell((CellId)(((byte)i - 1) + Coordinate.Columns));
            var cell12 = GameField.GetCell((CellId)(((byte)i - 2) + Coordinate.Columns));
            var cell20 = GameField.GetCell((CellId)((byte)i - Coordinate.Columns));
            var cell21 = GameField.GetCell((CellId)(((byte)i - 1) - Coordinate.Columns));
            var cell22 = GameField.GetCell((CellId)(((byte)i - 2) - Coordinate.Columns));
            // Any null cell rules the position out.
            if (cell00 != null && cell01 != null && cell02 != null &&
                cell10 != null && cell11 != null && cell12 != null && 
                cell20 != null && cell21 != null && cell22 != null)
            {
                if (cell00.CurrentObject == null && cell01.CurrentObject == null && cell02.CurrentObject == null &&
                    cell10.CurrentObject == null && cell11.CurrentObject == null && cell12.CurrentObject == null &&
                    cell20.CurrentObject == null && cell21.CurrentObject == null && cell22.CurrentObject == null)
                {
                    if (!result.Contains((CellId)i))
                    {
                        result.Add((CellId)i);
                    }
                }
            }
        }

        return result;
    }
}
