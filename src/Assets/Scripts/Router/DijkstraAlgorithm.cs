/*
 * Finds a shortest route on a graph where every edge costs one step. GetRoute sets the start label
 * to 0. RunAlgorithm then repeatedly expands the unchecked point with the lowest byte label, and
 * DoOneStep relaxes that point's neighbours and records back-links in previosPoint. If the target
 * is still at label 255, GetNearestFreePoint searches square rings around it for the closest
 * reached cell. GetMinPath then follows the back-links to build the route. Labels, checked flags
 * and back-links are all written into the Point objects passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Router
{
    public class DijkstraAlgorithm
    {
        private Point[] points;
        private Edge[] edges;
        public DijkstraAlgorithm(Point[] points,Edge[] edges)
        {
            this.points = points;
            this.edges = edges;
        }

        /// <summary>
        /// Both ids index the points array directly. The list runs from the target back toward the
        /// start and leaves the start out. It is empty when no target is found, when the target is
        /// the start, or when the chain meets an Unattainable cell.
        /// </summary>
        public List<Point> GetRoute(int startPointId,int endPointId, CellId[] avoidableCells)
        {
            Point startPoint = this.points[startPointId];
            Point endPoint = this.points[endPointId];
            // Only the start is set here, so every other point must already hold the unreached
            // label 255 for the search and the reachability tests to work.
            startPoint.ValueLabel = 0;
            RunAlgorithm(startPoint);
            Point nearestEndPoint = GetNearestFreePoint(endPoint, avoidableCells);
            var minPath = GetMinPath(startPoint,nearestEndPoint);
            return minPath;
        }

        private void RunAlgorithm(Point startPoint)
        {
            // Stops once the lowest unchecked label is 255: the points left are not reachable.
            for (Point currPoint = startPoint; currPoint != null && currPoint.ValueLabel != 255; currPoint = GetAnotherUncheckedPoint())
            {
                DoOneStep(currPoint);
            }
        }

        /// <summary>
        /// A neighbour labelled 254, reached from a point labelled 3, drops to 4 and takes this
        /// point as its predecessor. A checked point is never relabelled, so its label is final.
        /// </summary>
        private void DoOneStep(Point startPoint)
        {
            List<Point> nearestPoints = GetNearestPoints(startPoint);

            for (int i = 0; i < nearestPoints.Count; i++)
            {
                Point point = nearestPoints[i];
                if (point.IsChecked == false)
                {
                    // RunAlgorithm never expands a point labelled 255, so this increment stays
                    // within the byte range.
                    byte tempLabel = startPoint.ValueLabel;
                    tempLabel++;
                    if (point.ValueLabel > tempLabel)
                    {
                        point.ValueLabel = tempLabel;
                        point.previosPoint = startPoint;
                    }
                }
            }
            startPoint.IsChecked = true;
        }

        /// <summary>
        /// Costs one pass over all edges. A point is added once per edge touching it, so a
        /// duplicate edge adds it twice, and the second copy changes nothing in DoOneStep.
        /// </summary>
        private List<Point> GetNearestPoints(Point currpoint)
        {
            var result = new List<Point>();

            foreach (var edge in this.edges)
            {
                if (edge.FirstPoint == currpoint)
                {
                    result.Add(edge.SecondPoint);
                }

                if (edge.SecondPoint == currpoint)
                {
                    result.Add(edge.FirstPoint);
                }
            }

            return result;
        }

        /// <summary>
        /// On equal labels, the point earliest in the array wins. Null means every point is
        /// checked, which ends RunAlgorithm.
        /// </summary>
        private Point GetAnotherUncheckedPoint()
        {
            var allUncheckedPoints = new List<Point>();
            for (int i = 0; i < points.Length; i++)
            {
                if (points[i].IsChecked == false)
                {
                    allUncheckedPoints.Add(points[i]);
                }
            }

            if (allUncheckedPoints.Count != 0)
            {
                Point tempPoint = allUncheckedPoints[0];
                float value = tempPoint.ValueLabel;
                for (int i = 0; i < allUncheckedPoints.Count; i++)
                {
                    Point point = allUncheckedPoints[i];
                    if (point.ValueLabel < value)
                    {
                        value = point.ValueLabel;
                        tempPoint = point;
                    }
                }

                return tempPoint;
            }

            return null;
        }

        /// <summary>
        /// If endPoint is null, the loop never runs and the list is empty.
        /// </summary>
        private List<Point> GetMinPath(Point startPoint, Point endPoint)
        {
            var result = new List<Point>();

            for (Point currPoint = endPoint; currPoint != null && currPoint != startPoint; currPoint = currPoint.previosPoint)
            {
                //если дошли до недостижимой клетки, то маршрут построить нельзя
                if (currPoint.Id == CellId.Unattainable)
                {
                    return new List<Point>();
                }

                result.Add(currPoint);
            }

            return result;
        }

        /// <summary>
        /// A reached target is returned even if it is in avoidableCells; only the fallback
        /// candidates are filtered.
        /// </summary>
        private Point GetNearestFreePoint(Point endPoint, CellId[] avoidableCells)
        {
            //если искомая точка достижима, то вернуть её без изменений
            if (endPoint.ValueLabel < 255)
            {
                return endPoint;
            }

            //определение координат искомой точки
            CellId endPointCellId = endPoint.Id;
            Coordinate endPointCoordinate = new Coordinate(endPointCellId);

            // The number of rings grows with the distance of x from 10: x = 3 gives 17 rings, x =
            // 19 gives 19.
            int delta = Math.Abs(10 - (int)endPointCoordinate.x) + 10;
            for (int i = 1; i <= delta; i++)
            {
                //окаймление вокруг искомой клетки
                List<CellId> nearestCells = GetNearestCells(endPointCoordinate, i);

                List<Point> pointsCanBeReached = new List<Point>();
                for (int j = 0; j < nearestCells.Count; j++)
                {
                    // The array index of each point must equal its CellId value.
                    Point point = points[(byte) nearestCells[j]];
                    if (point.ValueLabel != 0 && //не начальная точка
                        point.ValueLabel != 255 && //достижимая
                        !avoidableCells.Contains(point.Id)) //не подлежащая уклонению
                    {
                        pointsCanBeReached.Add(point);
                    }
                }

                // The first ring holding any candidate decides. Within that ring, the lowest label
                // (fewest steps from the start) wins, and ties keep scan order.
                if (pointsCanBeReached.Count > 0)
                {
                    Point nearestFreePoint = pointsCanBeReached[0];
                    for (int j = 1; j < pointsCanBeReached.Count; j++)
                    {
                        if (pointsCanBeReached[j].ValueLabel < nearestFreePoint.ValueLabel)
                        {
                            nearestFreePoint = pointsCanBeReached[j];
                        }
                    }

                    return nearestFreePoint;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the border cells of the square of half-width delta, clipped to x 0..19 and y
        /// 0..9. At (0,0) with delta 1, the box is 0..1 by 0..1, so all four cells are returned,
        /// the centre among them.
        /// </summary>
        private List<CellId> GetNearestCells(Coordinate coordinate, int delta)
        {
            var result = new List<CellId>();

            int startX = (int) coordinate.x - delta;
            if (startX < 0) startX = 0;

            int finishX = (int) coordinate.x + delta;
            if (finishX > 19) finishX = 19;

            int startY = (int) coordinate.y - delta;
            if (startY < 0) startY = 0;

            int finishY = (int) coordinate.y + delta;
            if (finishY > 9) finishY = 9;

            for (int i = startX; i <= finishX; i++)
            {
                for (int j = startY; j <= finishY; j++)
                {
                    if (i == startX || i == finishX || j == startY || j == finishY)
                    {
                        CellId cell = Coordinate.GetCellId(i, j);
                        result.Add(cell);
                    }
                }
            }

            return result;
        }
    }
}
