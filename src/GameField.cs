/*
 * Keeps a cached list of every map cell in the scene and answers questions about it: lookup by id,
 * the nearest cell to a point, and lines, rectangles and squares of cell ids built by walking each
 * cell's neighbours. Callers use those id lists to mark cells as occupied (CurrentObject) or
 * routed (RoutedObject), to highlight them, or to clear every mark an object left. ClearCells is
 * the counterpart of the Set methods. Searches are linear over Cells, which reloads from the scene
 * when it is empty or its first cell has been destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GameField
{
    private static List<MapCell_Base> cells = new List<MapCell_Base>();
    public static List<MapCell_Base> Cells
    {
        get
        {
            // Only the first entry is tested, so Unity's destroyed-object check on it stands for
            // the whole list going stale.
            if (cells.Count == 0 || !cells[0])
            {
                cells = new List<MapCell_Base>();
                cells = (Object.FindObjectsOfType(typeof(MapCell_Base)) as MapCell_Base[]).ToList();
            }
            return cells;
        }
        set { cells = value; }
    }

    private static List<CellId> mapCellIds = new List<CellId>();
    public static List<CellId> MapCellIds
    {
        get
        {
            if (mapCellIds.Count == 0)
            {
                // Holds every value of the CellId enum, in enum order, cached after the first
                // call.
                mapCellIds = System.Enum.GetValues(typeof(CellId)).Cast<CellId>().ToList();
            }
            return mapCellIds;
        }
    }

    /// <summary>
    /// Linear search that returns the first cell with a matching id, or null when no cell has it.
    /// </summary>
    public static MapCell_Base GetCell(CellId id)
    {
        foreach (var cell in Cells)
        {
            if (cell.Id == id)
            {
                return cell;
            }
        }
        return null;
    }

    /// <summary>
    /// Distance is measured to each cell's GetCellPosition(0). Cells[0] is kept only when no cell
    /// is closer than 99999 units.
    /// </summary>
    public static MapCell_Base GetNearestCell(Vector2 position)
    {
        var result = Cells[0];
        var distance = 99999.0f;
        foreach (var cell in Cells)
        {
            var newDst = Vector2.Distance(position, cell.GetCellPosition(0));
            if (newDst < distance)
            {
                result = cell;
                distance = newDst;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns ids in the order of Cells; an object spanning several cells yields several ids.
    /// </summary>
    public static List<CellId> GetObjectCells(GameObject obj)
    {
        var result = new List<CellId>();
        foreach (var cell in Cells)
        {
            if (cell.CurrentObject == obj)
            {
                result.Add(cell.Id);
            }
        }
        return result;
    }

    /// <summary>
    /// Stops at the first id with no cell, so earlier cells keep the new value and later ones are
    /// left unchanged.
    /// </summary>
    public static void SetRoutedCells(List<CellId> cells, GameObject obj)
    {

        for (int i = 0; i < cells.Count; i++)
        {
            var cell = GetCell(cells[i]);
            if (!cell)
            {
                return;
            }
            cell.RoutedObject = obj;
        }
    }

    /// <summary>
    /// Every cell is either highlighted or downlit, so any highlight from an earlier call is
    /// cleared.
    /// </summary>
    public static void HighlightCells(List<CellId> cells)
    {
        foreach (var cell in Cells)
        {
            if (cells.Contains(cell.Id))
            {
                cell.Hightlight();
            }
            else
            {
                cell.Downlight();
            }
        }
    }

    /// <summary>
    /// With checkEmpty, occupied cells keep their object and are skipped rather than overwritten.
    /// Like the routed version, it stops at the first missing cell.
    /// </summary>
    public static void SetObjectCells(List<CellId> cells, GameObject obj, bool checkEmpty = false)
    {
        for (int i = 0; i < cells.Count; i++)
        {
            var cell = GetCell(cells[i]);
            if (!cell)
            {
                return;
            }
            if (checkEmpty)
            {
                if (cell.CurrentObject != null)
                {
                    continue;
                }
            }
            cell.CurrentObject = obj;
        }
    }

    public static void SetObjectCells(CellId startCell, Vector2 cellsCoordinate, GameObject obj, bool checkEmpty = false)
    {
        var cellList = new List<CellId>();
        // The block starts with up to x cells going left from startCell, then from each of those
        // goes up to y cells down. For x=3, y=2 that gives 3 + 3×2 = 9 ids. Each column repeats
        // its top cell, so Distinct leaves 6.
        cellList.AddRange(GetCellsLine(startCell, Direction.Left, (int)cellsCoordinate.x));
        // The first line ends early at the map's left edge, so only its cells start columns.
        var lineCount = cellList.Count;
        for (int x = 0; x < lineCount; x++)
        {
            cellList.AddRange(GetCellsLine(cellList[x], Direction.Down, (int)cellsCoordinate.y));
        }
        cellList = cellList.Distinct().ToList();
        SetObjectCells(cellList, obj, checkEmpty);
    }

    /// <summary>
    /// Marks the object's block, built as in SetObjectCells, plus a sweep of count cells in
    /// direction from every block cell.
    /// </summary>
    public static void SetRoutedCells(CellId start, Vector2 coord, GameObject obj, Direction direction, int count)
    {
        var cellList = new List<CellId>();
        cellList.AddRange(GetCellsLine(start, Direction.Left, (int)coord.x));
        var lineCount = cellList.Count;
        for (int x = 0; x < lineCount; x++)
        {
            cellList.AddRange(GetCellsLine(cellList[x], Direction.Down, (int)coord.y));
        }
        // The count is taken before the loop so the swept cells appended inside it are not swept
        // again.
        var tempCount = cellList.Count;
        for (int x = 0; x < tempCount; x++)
        {
            cellList.AddRange(GetCellsLine(cellList[x], direction, count));
        }
        cellList = cellList.Distinct().ToList();
        SetRoutedCells(cellList, obj);
    }

    public static void ClearCells(GameObject obj)
    {
        foreach (var cell in Cells)
        {
            // Destroyed cells in the cached list are skipped. Both marks are cleared, so one call
            // frees the object's footprint and its route.
            if (!cell)
                continue;

            if (cell.CurrentObject == obj)
            {
                cell.CurrentObject = null;
            }
            if (cell.RoutedObject == obj)
            {
                cell.RoutedObject = null;
            }
        }
    }

    public static void VisyalizeAllCells(bool isActive)
    {
        foreach (var cell in Cells)
        {
            cell.GetComponent<SpriteRenderer>().enabled = isActive;

            // CellID_UI is added and initialised only the first time a cell is shown; later calls
            // reuse it.
            var cellIDComponenet = cell.gameObject.GetComponent<CellID_UI>();
            if (!cellIDComponenet)
            {
                cellIDComponenet = cell.gameObject.AddComponent<CellID_UI>();
                cellIDComponenet.Init();
            }
            cellIDComponenet.ViewCellInfo(isActive, cell);
        }
    }

    /// <summary>
    /// count includes the start cell. A count of 3 gives the start and up to two neighbours, and a
    /// count of 1 or less gives the start alone. The line stops early at the map edge, and a
    /// missing start gives an empty list.
    /// </summary>
    public static List<CellId> GetCellsLine(MapCell_Base startCell, Direction direction, int count)
    {
        var result = new List<CellId>();
        if (!startCell) return result;
        result.Add(startCell.Id);
        for (; count > 1; count--)
        {
            startCell = startCell.GetCell(direction);
            if (!startCell)
            {
                break;
            }
            result.Add(startCell.Id);
        }
        return result;
    }

    public static List<CellId> GetCellsLine(CellId startCell, Direction direction, int count)
    {
        return GetCellsLine(GetCell(startCell), direction, count);
    }

    /// <summary>
    /// Rows of cells.x cells going left, repeated for cells.y rows going down. If the start id has
    /// no cell (the field is gone while a route is worked out), the list is empty.
    /// </summary>
    public static List<CellId> GetShipCells(CellId startCell, Vector2 cells)
    {
        var result = new List<CellId>();
        var cell = GetCell(startCell);
        for (int i = 0; cell && i < (int)cells.y; i++)
        {
            result.AddRange(GetCellsLine(cell, Direction.Left, (int)cells.x));
            // The next row starts one cell below the current row's start cell, and the loop stops
            // when there is none.
            cell = cell.GetCell(Direction.Down);
            if (!cell)
            {
                break;
            }
        }
        return result;
    }

    public static List<MapCell_Base> GetShipMapCells(CellId startCell, Vector2 cells)
    {
        var cellIds = GetShipCells(startCell, cells);
        var result = new List<MapCell_Base>();
        foreach (var item in cellIds)
        {
            // GetCell runs per id, so the result keeps the order of GetShipCells.
            result.Add(GetCell(item));
        }
        return result;
    }

    /// <summary>
    /// Collects a square centred on the cell, up to 2×count−1 wide. For count 5 that is at most 9×9
    /// = 81 ids, fewer near edges. The up and down lines both contain the centre, hence the first
    /// Distinct.
    /// </summary>
    public static List<CellId> GetCellsArroundCell(CellId _cell, int count)
    {
        var result = new List<CellId>();
        var cellsUpDown = new List<CellId>();
        cellsUpDown.AddRange(GetCellsLine(_cell, Direction.Up, count));
        cellsUpDown.AddRange(GetCellsLine(_cell, Direction.Down, count));
        cellsUpDown = cellsUpDown.Distinct().ToList();

        foreach (var item in cellsUpDown)
        {
            result.AddRange(GetCellsLine(item, Direction.Left, count));
            result.AddRange(GetCellsLine(item, Direction.Right, count));
        }
        result = result.Distinct().ToList();
        return result;
    }

    public static List<MapCell_Base> GetMapCellsArroundCell(MapCell_Base _cell, int count)
    {
        // _cell is dereferenced here, so it must not be null.
        var cellIds = GetCellsArroundCell(_cell.Id, count);
        var result = new List<MapCell_Base>();
        foreach (var item in cellIds)
        {
            result.Add(GetCell(item));
        }
        return result;
    }

    /// <summary>
    /// The first cell in list order with the target next to it decides the result.
    /// Direction.Current means no cell touches the target.
    /// </summary>
    public static Direction GetClosestTargetDirection(List<MapCell_Base> cells, GameObject target)
    {
        var direction = Direction.Current;
        foreach (var cell in cells)
        {
            direction = checkTargetArroundCell(cell, target);
            if (direction != Direction.Current)
            {
                return direction;
            }
        }
        return Direction.Current;
    }

    /// <summary>
    /// Checks the neighbours in the fixed order Down, Left, Right, Up and returns the first whose
    /// occupant is the target.
    /// </summary>
    private static Direction checkTargetArroundCell(MapCell_Base cell, GameObject target)
    {
        if (cell.GetCell(Direction.Down) && cell.GetCell(Direction.Down).CurrentObject == target)
        {
            return Direction.Down;
        }
        if (cell.GetCell(Direction.Left) && cell.GetCell(Direction.Left).CurrentObject == target)
        {
            return Direction.Left;
        }
        if (cell.GetCell(Direction.Right) && cell.GetCell(Direction.Right).CurrentObject == target)
        {
            return Direction.Right;
        }
        if (cell.GetCell(Direction.Up) && cell.GetCell(Direction.Up).CurrentObject == target)
        {
            return Direction.Up;
        }
        return Direction.Current;
    }


    public static MapCell_Base GetFreeZoneCell()
    {
        var cellIds = MapCellIds;
        var playersCellIds = new List<CellId>();
        foreach (var player in BattleController.Instance.Players)
        {
            // A player whose ship is gone stays in the list without a bridge.
            if (!player.Bridge)
                continue;
            playersCellIds.Add(player.Bridge.CurrentCell.Id);
        }
        // Each living player's bridge cell rules out the 9×9 square from GetCellsArroundCell(…,
        // 5). The pick is uniform over the remaining ids, and Random.Range with ints excludes the
        // upper bound.
        var forbiddenPlayerCells = new List<CellId>();
        foreach (var playerCell in playersCellIds)
        {
            forbiddenPlayerCells.AddRange(GetCellsArroundCell(playerCell, 5));
        }
        cellIds = cellIds.Except(forbiddenPlayerCells).ToList();
        var randCell = Random.Range(0, cellIds.Count);
        var result = GetCell(cellIds[randCell]);
        // A1 is used when no cell has the picked id.
        return result ?? GetCell(CellId.A1);
    }
    /// <summary>
    /// True when any cell the object occupies also has a routed object on it.
    /// </summary>
    public static bool IsUnderAsteroid(GameObject gameObject)
    {
        var objectCells = GameField.GetObjectCells(gameObject);
        foreach (var objectCell in objectCells)
        {
            if (GameField.GetCell(objectCell).RoutedObject)
            {
                return true;
            }
        }
        return false;
    }
}
