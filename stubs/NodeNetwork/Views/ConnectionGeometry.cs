// Stand-in for the NodeNetwork package (not served): the curve drawn for a connection.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using NodeNetwork.ViewModels;

namespace NodeNetwork.Views
{
    internal static class ConnectionGeometry
    {
        /// <summary>
        /// A cubic curve leaving each end horizontally towards the side its port sits on.
        /// </summary>
        public static Point[] ControlPoints(Point from, PortPosition fromSide, Point to, PortPosition toSide)
        {
            var reach = Math.Max(40, Math.Abs(to.X - from.X) / 2);
            return new[]
            {
                from,
                new Point(from.X + (fromSide == PortPosition.Right ? reach : -reach), from.Y),
                new Point(to.X + (toSide == PortPosition.Right ? reach : -reach), to.Y),
                to
            };
        }

        public static Geometry Create(Point[] c)
        {
            var figure = new PathFigure { StartPoint = c[0] };
            figure.Segments.Add(new BezierSegment(c[1], c[2], c[3], true));
            return new PathGeometry(new[] { figure });
        }

        /// <summary>
        /// Whether the curve crosses the segment a-b (tested on 24 straight pieces of the curve).
        /// </summary>
        public static bool Crosses(Point[] c, Point a, Point b)
        {
            var points = Enumerable.Range(0, 25).Select(i => At(c, i / 24.0)).ToList();
            return points.Zip(points.Skip(1)).Any(s => Intersect(s.First, s.Second, a, b));
        }

        private static Point At(Point[] c, double t)
        {
            var u = 1 - t;
            return new Point(
                u * u * u * c[0].X + 3 * u * u * t * c[1].X + 3 * u * t * t * c[2].X + t * t * t * c[3].X,
                u * u * u * c[0].Y + 3 * u * u * t * c[1].Y + 3 * u * t * t * c[2].Y + t * t * t * c[3].Y);
        }

        private static bool Intersect(Point p1, Point p2, Point q1, Point q2)
        {
            static double Cross(Point o, Point a, Point b) => (a.X - o.X) * (b.Y - o.Y) - (a.Y - o.Y) * (b.X - o.X);
            var d1 = Cross(q1, q2, p1);
            var d2 = Cross(q1, q2, p2);
            var d3 = Cross(p1, p2, q1);
            var d4 = Cross(p1, p2, q2);
            return d1 * d2 < 0 && d3 * d4 < 0;
        }
    }
}
