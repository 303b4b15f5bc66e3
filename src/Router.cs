/*
 * Plans ship routes on the cell grid in two ways. GetBestRoute runs on the caller's thread: it
 * tries a straight route, vertical moves then horizontal, and falls back to Dijkstra when
 * CheckingMovement rejects that route or its cells grown to the ship's footprint.
 * StartCalculateRouteAsync stores its inputs in static fields and runs Dijkstra with extra
 * avoidable cells on a new thread; the caller polls IsCalculateComplite, then takes the list from
 * GetResultRoute. Both paths block occupied cells, grown by ship size and joined with left
 * boundary columns.
 */
using Assets.Scripts.Router;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Router
{
    /// <summary>
    /// Inputs and result of the background calculation; each StartCalculateRouteAsync call
    /// overwrites them, and the worker thread reads them after it starts.
    /// </summary>
    private static CellId StartCell;

    private static CellId EndCell;

    private static Vector2 CellCoordinates;

    private static CellId[] FilledCells;

    private static CellId[] AvoidableCells;

    private static List<CellId> ResultRoute;

    /// <summary>
    /// When true, obstacles also include cells with a RoutedObject; GetBestRoute only clears it for
    /// a ship tagged Player, otherwise the last async call's value stays.
    /// </summary>
    private static bool ignoreDangerous;

    //свойство для моста, с которым работает роутер
    public static SpaceshipBridge_Base CurrentBridge
    {
        get;
        private set;
    }

    //свойство для определения завершения расчета пути
    public static bool IsCalculateComplite
    {
        get;
        private set;
    }

    // Запускает расчет пути в отдельном потоке
    public static void StartCalculateRouteAsync(CellId startCell, CellId endCell, Vector2 cellsCoordinates, SpaceshipBridge_Base bridge, bool _ignoreDangerous)
    {
        CurrentBridge = bridge;
        // Cleared before the thread starts, so a poller sees false until this run finishes.
        IsCalculateComplite = false;
        StartCell = startCell;
        EndCell = endCell;
        CellCoordinates = cellsCoordinates;
        ignoreDangerous = _ignoreDangerous;
        Thread thread = new Thread(StartCalculateRoute);
        thread.Start();
    }

    // Вычисляет точку входа и вызывает дейкстру
    private static void StartCalculateRoute()
    {
        InitializeFilledAndAvoidableCells(StartCell, CellCoordinates);
        DijkstraBuilder dijkstraBuilder = new DijkstraBuilder();
        dijkstraBuilder.CreateAlgorithm(FilledCells);
        // Filled cells are left out of the graph, while avoidable cells are passed to the
        // algorithm only for this query.
        ResultRoute = dijkstraBuilder.GetRoute(StartCell, EndCell, AvoidableCells);

        // Set only after ResultRoute has been assigned.
        IsCalculateComplite = true;
    }

    //возвращает вычисленный путь обратно мосту
    public static List<CellId> GetResultRoute()
    {
        var res = ResultRoute;
        // Clearing CurrentBridge releases the result; IsCalculateComplite stays true and
        // ResultRoute is not cleared.
        CurrentBridge = null;
        return res;
    }

    // получает кораблем определенный путь
    public static List<CellId> GetBestRoute(CellId startCell, CellId endCell, Vector2 cellsCoordinates, GameObject ship)
    {
        List<CellId> streightRoute = CalculateSimpleRoute(startCell, endCell);

        if (ship.tag == "Player")
        {
            ignoreDangerous = false;
        }

        // Short-circuits: the footprint check runs only when the straight route passes; either
        // failure switches to Dijkstra, which uses no avoidable cells.
        if (!CheckingMovement.CheckRoute(streightRoute, ship) || !CalculateSimpleCoRoutes(startCell, endCell, cellsCoordinates, ship))
        {
            return CalculateDijkstraRoute(startCell, endCell, cellsCoordinates);
        }

        return streightRoute;
    }
    
    //проверяет упрощенный путь с учетом размера корабля
    private static bool CalculateSimpleCoRoutes(CellId startCell, CellId endCell, Vector2 cellsCoordinates, GameObject ship)
    {
        List<CellId> simpleRouteConsideringShipCellsSize = CalculateSimpleRoute(startCell, endCell);
        List<CellId> unableRoute = new List<CellId>();
        // Each step is replaced by the cells GameField.GetShipCells reports for the ship at that
        // cell, duplicates kept.
        foreach (var cell in simpleRouteConsideringShipCellsSize)
        {
            unableRoute.AddRange(GameField.GetShipCells(cell, cellsCoordinates));
        }

        if (!CheckingMovement.CheckRoute(unableRoute, ship))
        {
            return false;
        }

        return true;
    }

    //сокращенный путь
    public static List<CellId> CalculateSimpleRoute(CellId startCell, CellId endCell)
    {
        // The start cell is left out and the end cell included; from (2,1) to (4,3) the route is
        // (2,2), (2,3), (3,3), (4,3), and equal cells give an empty list.
        List<CellId> route = new List<CellId>();
        var currentCoord = new Coordinate(startCell);
        var endCoord = new Coordinate(endCell);

        while (currentCoord.y != endCoord.y)
        {
            if (currentCoord.y > endCoord.y)
                currentCoord.y--;
            else
                currentCoord.y++;
            route.Add(currentCoord.GetCellId());
        }

        while (currentCoord.x != endCoord.x)
        {
            if (currentCoord.x > endCoord.x)
                currentCoord.x--;
            else
                currentCoord.x++;
            route.Add(currentCoord.GetCellId());
        }

        return route;
    }

    // считает путь алгоритмом Дейкстры
    public static List<CellId> CalculateDijkstraRoute(CellId startCell, CellId endCell, Vector2 cellsCoordinates)
    {
        // Synchronous variant: the same filled cells as the async path, but no avoidable cells.
        CellId[] filledCells = GetFilledCells(startCell, cellsCoordinates);
        DijkstraBuilder dijkstraBuilder = new DijkstraBuilder();
        dijkstraBuilder.CreateAlgorithm(filledCells);
        return dijkstraBuilder.GetRoute(startCell, endCell);
    }

    // инициализирует занятые и запрещенные клетки для заданного размера сетки навигации
    private static void InitializeFilledAndAvoidableCells(CellId startCell, Vector2 cellsCoordinate)
    {
        FilledCells = GetFilledCells(startCell, cellsCoordinate);
        AvoidableCells = GetAvoidableCells(cellsCoordinate);
    }

    // возвращает занятые клетки для заданного размера сетки навигации
    private static CellId[] GetFilledCells(CellId startCell, Vector2 cellsCoordinate, bool forcedIgnore = false)
    {
        var cells = GameField.Cells.Where(c => c.CurrentObject != null).Select(c => c.Id).ToList();

        if (ignoreDangerous)
        {
            cells.AddRange(GameField.Cells.Where(c => c.RoutedObject != null).Select(c => c.Id));
        }


        var shipCells = GameField.GetShipCells(startCell, cellsCoordinate);
        // The ship's own cells are removed before expansion so its current position does not block
        // itself.
        var filledCells = cells.Except(shipCells).ToList();
        var unableCells = GetUnableCells(filledCells, cellsCoordinate);

        //we want to block ability for navigator to find route over island
        var route = unableCells.Union(GetLeftBoundaryCells(cellsCoordinate));

        // Union also drops duplicates between grown obstacles and boundary cells.
        return route.ToArray();
    }

    // отображает визуально сетку
    private static void ViewCells(CellId[] cells)
    {
        // Highlights each given cell via VisualizeCell(true, 1f).
        foreach (var id in cells)
        {
            GameField.GetCell(id).VisualizeCell(true, 1f);
        }
    }

    // возвращает запрещенные клетки без учета левой границы 
    private static CellId[] GetAvoidableCells(Vector2 cellsCoordinate)
    {
        // Collects cells with a RoutedObject, then appends the ship-sized cells around each of
        // them.
        List<CellId> cells = new List<CellId>();
        foreach (var cell in GameField.Cells)
        {
            if (cell.RoutedObject)
            {
                cells.Add(cell.Id);
            }
        }
        // j fixes the loop to the original entries, so cells appended inside the loop are not
        // expanded again.
        int j = cells.Count;
        for (int i = 0; i < j; i++)
        {
            cells.AddRange(GameField.GetShipCells(cells[i], cellsCoordinate));
        }
        cells = cells.Distinct().ToList();
        return cells.ToArray();
    }

    // возвращает закрытые клетки для корабля с учетом его размера сетки
    private static List<CellId> GetUnableCells(List<CellId> cells, Vector2 coordinates)
    {
        // Starts from the obstacles themselves and, for each, walks coordinates.y rows upward,
        // adding coordinates.x cells to the right on every row and the leftward line only when it
        // returns fewer than coordinates.x cells.
        var shipCellsCoordinates = new List<CellId>(cells);
        foreach (var cell in cells)
        {
            var currentCell = GameField.GetCell(cell);
            for (int i = 0; i < coordinates.y; i++)
            {
                shipCellsCoordinates.AddRange(GameField.GetCellsLine(currentCell, Direction.Right, (int)coordinates.x));
                var tempLine = GameField.GetCellsLine(currentCell, Direction.Left, (int)coordinates.x);
                if (tempLine.Count < (int)coordinates.x)
                    shipCellsCoordinates.AddRange(tempLine);
                // Once currentCell is null or destroyed it is not advanced further.
                if (currentCell)
                    currentCell = currentCell.GetCell(Direction.Up);
            }
        }
        return shipCellsCoordinates.Distinct().ToList();
    }

    // возвращает границу с левой стороны в зависимости от сетки кораблей
    private static List<CellId> GetLeftBoundaryCells(Vector2 cellsCoordinate)
    {
        // Indices 0, 20, ..., 180 are column 0 of each row of a 20-column grid.
        List<CellId> unAvaliableCells = new List<CellId>()
        {
            (CellId)(byte)  0,(CellId)(byte) 20,(CellId)(byte) 40,
            (CellId)(byte)    60,(CellId)(byte) 80,(CellId)(byte)100,
            (CellId)(byte)   120,(CellId)(byte)140,(CellId)(byte)160,
            (CellId)(byte)   180
        };

        // Larger footprints also block column 1: a 1 by 2 ship (product 2) blocks only column 0, a
        // 2 by 2 ship (product 4) blocks columns 0 and 1.
        if (cellsCoordinate.x * cellsCoordinate.y > 2)
        {
            unAvaliableCells.AddRange(new List<CellId>()
            {
                (CellId)(byte) 1,(CellId)(byte) 21,(CellId)(byte)41,
                (CellId)(byte)   61,(CellId)(byte) 81,(CellId)(byte)101,
                (CellId)(byte)  121,(CellId)(byte)141,(CellId)(byte)161,
                (CellId)(byte)  181
            });
        }
        return unAvaliableCells;
    }
}
