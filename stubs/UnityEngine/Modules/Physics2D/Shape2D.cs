// Stand-in for the Unity engine: the geometry behind the 2D physics queries (not a Unity type).
// A collider's world shape is a circle or a set of polygons; tests run in double precision.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal sealed class Shape2D
    {
        const double Eps = 1e-5;

        public bool IsCircle;
        public Vector2 Center;
        public float Radius;
        public readonly List<Vector2[]> Polygons = new List<Vector2[]>();

        public static Shape2D Circle(Vector2 center, float radius) { return new Shape2D { IsCircle = true, Center = center, Radius = Math.Abs(radius) }; }
        public static Shape2D Polygon(params Vector2[][] paths)
        {
            var s = new Shape2D();
            foreach (Vector2[] p in paths) if (p != null && p.Length >= 3) s.Polygons.Add(p);
            return s;
        }

        public Rect Aabb()
        {
            if (IsCircle) return new Rect(Center.x - Radius, Center.y - Radius, Radius * 2f, Radius * 2f);
            float minX = float.PositiveInfinity, minY = float.PositiveInfinity, maxX = float.NegativeInfinity, maxY = float.NegativeInfinity;
            foreach (Vector2[] poly in Polygons)
                foreach (Vector2 p in poly)
                {
                    minX = Math.Min(minX, p.x); minY = Math.Min(minY, p.y);
                    maxX = Math.Max(maxX, p.x); maxY = Math.Max(maxY, p.y);
                }
            if (float.IsInfinity(minX)) return new Rect(0f, 0f, 0f, 0f);
            return Rect.MinMaxRect(minX, minY, maxX, maxY);
        }

        static double Cross(double ax, double ay, double bx, double by) { return ax * by - ay * bx; }

        // ---- Points --------------------------------------------------------------------------------

        /// <summary>Whether the point is inside or on the boundary.</summary>
        public bool Contains(Vector2 p)
        {
            if (IsCircle) return (p - Center).sqrMagnitude <= Radius * Radius + Eps;
            foreach (Vector2[] poly in Polygons)
                if (PolygonContains(poly, p, true)) return true;
            return false;
        }

        static bool PolygonContains(Vector2[] poly, Vector2 p, bool boundaryCounts)
        {
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
            {
                Vector2 a = poly[j], b = poly[i];
                if (SegmentDistance(p, a, b) <= Eps) return boundaryCounts;
                if ((b.y > p.y) != (a.y > p.y))
                {
                    double x = b.x + (double)(p.y - b.y) * (a.x - b.x) / (a.y - b.y);
                    if (p.x < x) inside = !inside;
                }
            }
            return inside;
        }

        static double SegmentDistance(Vector2 p, Vector2 a, Vector2 b)
        {
            double abx = b.x - a.x, aby = b.y - a.y;
            double len2 = abx * abx + aby * aby;
            double t = len2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.x - a.x) * abx + (p.y - a.y) * aby) / len2));
            double dx = a.x + abx * t - p.x, dy = a.y + aby * t - p.y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        // ---- Rays ----------------------------------------------------------------------------------

        /// <summary>
        /// The first point where the ray from origin along the unit direction enters the shape within maxDistance
        /// (0 when the origin is inside). False when it misses.
        /// </summary>
        public bool Cast(Vector2 origin, Vector2 dir, float maxDistance, out float distance, out Vector2 normal)
        {
            distance = 0f; normal = -dir;
            if (Contains(origin)) return true;
            if (dir == Vector2.zero) return false;
            double best = double.PositiveInfinity;
            Vector2 bestNormal = Vector2.zero;
            if (IsCircle)
            {
                double mx = origin.x - Center.x, my = origin.y - Center.y;
                double b = mx * dir.x + my * dir.y;
                double c = mx * mx + my * my - (double)Radius * Radius;
                double disc = b * b - c;
                if (disc >= 0 && b <= 0)
                {
                    double s = -b - Math.Sqrt(disc);
                    if (s >= 0)
                    {
                        best = s;
                        bestNormal = (origin + dir * (float)s - Center).normalized;
                    }
                }
            }
            else
            {
                foreach (Vector2[] poly in Polygons)
                    for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                    {
                        Vector2 p = poly[j], q = poly[i];
                        double ex = q.x - p.x, ey = q.y - p.y;
                        double denom = Cross(dir.x, dir.y, ex, ey);
                        if (Math.Abs(denom) < 1e-12) continue;
                        double px = p.x - origin.x, py = p.y - origin.y;
                        double s = Cross(px, py, ex, ey) / denom;
                        double u = Cross(px, py, dir.x, dir.y) / denom;
                        if (s < 0 || u < -Eps || u > 1 + Eps || s >= best) continue;
                        best = s;
                        var n = new Vector2((float)ey, (float)-ex).normalized;
                        if (Vector2.Dot(n, dir) > 0f) n = -n;
                        bestNormal = n;
                    }
            }
            if (double.IsInfinity(best) || best > maxDistance) return false;
            distance = (float)best;
            normal = bestNormal;
            return true;
        }

        // ---- Overlaps ------------------------------------------------------------------------------

        /// <summary>Whether two shapes overlap by more than a touch.</summary>
        public bool Overlaps(Shape2D other)
        {
            if (IsCircle && other.IsCircle)
                return (Center - other.Center).magnitude < Radius + other.Radius - Eps;
            if (IsCircle) return other.Overlaps(this);
            foreach (Vector2[] a in Polygons)
            {
                if (other.IsCircle) { if (PolygonCircle(a, other.Center, other.Radius)) return true; continue; }
                foreach (Vector2[] b in other.Polygons)
                    if (PolygonPolygon(a, b)) return true;
            }
            return false;
        }

        static bool IsConvex(Vector2[] poly)
        {
            int sign = 0;
            for (int i = 0; i < poly.Length; i++)
            {
                Vector2 a = poly[i], b = poly[(i + 1) % poly.Length], c = poly[(i + 2) % poly.Length];
                double cross = Cross(b.x - a.x, b.y - a.y, c.x - b.x, c.y - b.y);
                if (Math.Abs(cross) < 1e-12) continue;
                int s = cross > 0 ? 1 : -1;
                if (sign != 0 && s != sign) return false;
                sign = s;
            }
            return true;
        }

        static void Project(Vector2[] poly, double nx, double ny, out double min, out double max)
        {
            min = double.PositiveInfinity; max = double.NegativeInfinity;
            foreach (Vector2 p in poly)
            {
                double d = p.x * nx + p.y * ny;
                if (d < min) min = d;
                if (d > max) max = d;
            }
        }

        // Separating axes: the polygons overlap when every axis shows more than a touch of overlap.
        static bool SeparatedOnEdges(Vector2[] a, Vector2[] b)
        {
            for (int i = 0, j = a.Length - 1; i < a.Length; j = i++)
            {
                double nx = -(a[i].y - a[j].y), ny = a[i].x - a[j].x;
                double len = Math.Sqrt(nx * nx + ny * ny);
                if (len < 1e-12) continue;
                nx /= len; ny /= len;
                Project(a, nx, ny, out double minA, out double maxA);
                Project(b, nx, ny, out double minB, out double maxB);
                if (Math.Min(maxA, maxB) - Math.Max(minA, minB) <= Eps) return true;
            }
            return false;
        }

        static bool PolygonPolygon(Vector2[] a, Vector2[] b)
        {
            if (IsConvex(a) && IsConvex(b)) return !SeparatedOnEdges(a, b) && !SeparatedOnEdges(b, a);
            // Concave outlines: crossing edges, or one inside the other.
            for (int i = 0, j = a.Length - 1; i < a.Length; j = i++)
                for (int k = 0, l = b.Length - 1; k < b.Length; l = k++)
                    if (SegmentsCross(a[j], a[i], b[l], b[k])) return true;
            return PolygonContains(a, Centroid(b), false) || PolygonContains(b, Centroid(a), false)
                || PolygonContains(a, b[0], false) || PolygonContains(b, a[0], false);
        }

        static Vector2 Centroid(Vector2[] poly)
        {
            Vector2 sum = Vector2.zero;
            foreach (Vector2 p in poly) sum += p;
            return sum / poly.Length;
        }

        static bool SegmentsCross(Vector2 p1, Vector2 p2, Vector2 q1, Vector2 q2)
        {
            double d1 = Cross(q2.x - q1.x, q2.y - q1.y, p1.x - q1.x, p1.y - q1.y);
            double d2 = Cross(q2.x - q1.x, q2.y - q1.y, p2.x - q1.x, p2.y - q1.y);
            double d3 = Cross(p2.x - p1.x, p2.y - p1.y, q1.x - p1.x, q1.y - p1.y);
            double d4 = Cross(p2.x - p1.x, p2.y - p1.y, q2.x - p1.x, q2.y - p1.y);
            return ((d1 > Eps && d2 < -Eps) || (d1 < -Eps && d2 > Eps)) && ((d3 > Eps && d4 < -Eps) || (d3 < -Eps && d4 > Eps));
        }

        static bool PolygonCircle(Vector2[] poly, Vector2 c, float r)
        {
            if (PolygonContains(poly, c, true)) return true;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                if (SegmentDistance(c, poly[j], poly[i]) < r - Eps) return true;
            return false;
        }
    }
}
