/*
 * Turns a grid of 200 cells into a graph for DijkstraAlgorithm and converts its answers back into
 * cell ids. CreateAlgorithm must run before GetRoute: it stores the filled cells, builds one Point
 * per cell index, links each free cell to its free neighbours, and hands points and edges to the
 * algorithm. GetRoute casts cells to byte indices, queries with optional cells to avoid, and
 * reverses the returned points into CellIds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Router
{

    /// <summary>
    /// Graph node for one cell; the value constructor points previosPoint at an unattainable
    /// placeholder instead of leaving it null.
    /// </summary>
    public class Point
    {
        public byte ValueLabel;

        public CellId Id;

        public bool IsChecked;

        public Point previosPoint;

        public Point(byte value, bool ischecked, CellId id)
        {
            Id = id;
            IsChecked = ischecked;
            ValueLabel = value;
            previosPoint = new Point();
        }

        //конструктор для недостижимой точки
        public Point()
        {
            Id = CellId.Unattainable;
        }
    }

    /// <summary>
    /// Link between two neighbouring points; AddEdgeToList stores the lower cell index as
    /// FirstPoint.
    /// </summary>
    public class Edge
    {
        public Point FirstPoint;

        public Point SecondPoint;

        public Edge(Point first, Point second)
        {
            FirstPoint = first;
            SecondPoint = second;
        }
    }

    public class DijkstraBuilder
    {
        private Point[] points;

        /// <summary>
        /// Edge defines no equality, so this set compares references and a pair of free neighbours
        /// is stored twice, once from each side.
        /// </summary>
        private HashSet<Edge> edges;

        private CellId[] filledCells;

        private DijkstraAlgorithm algorithm;

        //создает алгоритм
        public void CreateAlgorithm(CellId[] filledCells)
        {
            // Set first because InitializeAllEdges reads it, and the edges reference the points
            // built just before them.
            this.filledCells = filledCells;
            InitializeAllPoints();
            InitializeAllEdges();
            algorithm = new DijkstraAlgorithm(points, edges.ToArray());
        }

        //получает путь
        public List<CellId> GetRoute(CellId startCell, CellId endCell)
        {
            return GetRoute(startCell, endCell, new CellId[0]);
        }

        //получает путь
        public List<CellId> GetRoute(CellId startCell, CellId endCell, CellId[] avoidableCells)
        {
            var startId = (byte)startCell;
            var endId = (byte)endCell;
            List<Point> route = algorithm.GetRoute(startId, endId, avoidableCells);
            List<CellId> resultRoute = new List<CellId>();
            // A null or empty result yields an empty list, never null.
            if (route != null && route.Count > 0)
            {
                // Reverses the algorithm's point order; for example points [7, 6, 5] come back as
                // ids [5, 6, 7].
                for (int i = route.Count - 1; i >= 0; i--)
                {
                    resultRoute.Add(route[i].Id);
                }
            }
            return resultRoute;
        }

        // добавляет все точки
        private void InitializeAllPoints()
        {
            // One point per index 0 to 199, all unchecked with label 255; index i gets CellId i.
            points = new Point[200];
            for (int i = 0; i < 200; i++)
            {
                points[i] = new Point(255, false, (CellId)(byte)i);
            }
        }

        // инициализирует все ребра
        private void InitializeAllEdges()
        {
            edges = new HashSet<Edge>();
            for (int y = 0; y < Coordinate.Rows; y++)
            {
                for (int x = 0; x < Coordinate.Columns; x++)
                {
                    // Row-major index: with Columns of 20, x 3 and y 2 give 43.
                    var leftId = x + y * Coordinate.Columns;
                    // A filled cell gets no edges of its own, and AddEdgeToList refuses edges into
                    // it, so it stays isolated.
                    if (filledCells.Contains((CellId)(byte)leftId)) continue;
                    if (x > 0)
                        AddEdgeToList(leftId, x - 1 + y * Coordinate.Columns);
                    if (y > 0)
                        AddEdgeToList(leftId, x + (y - 1) * Coordinate.Columns);
                    // The literals 19 and 9 act as the last column and row, as on a 20 by 10 grid
                    // of 200 points.
                    if (x < 19)
                        AddEdgeToList(leftId, x + 1 + y * Coordinate.Columns);
                    if (y < 9)
                        AddEdgeToList(leftId, x + (y + 1) * Coordinate.Columns);
                }
            }
        }

        // добавляет ребро
        private void AddEdgeToList(int cellId1, int cellId2)
        {
            var cell1 = (CellId)(byte)cellId1;
            var cell2 = (CellId)(byte)cellId2;
            if (filledCells.Contains(cell2))
            {
                return;
            }
            if (cellId1 > cellId2)
            {
                var temp = cell1;
                cell1 = cell2;
                cell2 = temp;
            }
            edges.Add(new Edge(points[(byte)cell1], points[(byte)cell2]));
        }
    }
}
