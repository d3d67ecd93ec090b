// Part of the Emgu CV 2.x replacement: the border tracing and polygon work behind FindContours
// and ApproxPoly.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Emgu.CV.Util
{
    /// <summary>
    /// Finds outlines in a binary image and simplifies them. Borders scans pixels in row order and
    /// flood-fills each new 8-connected region into a shared seen mask, so each region yields one
    /// border. It then traces that border clockwise until the first move would repeat. Only outer
    /// borders come back, whereas OpenCV's CV_RETR_LIST also returns the borders of holes. Compress
    /// keeps only the points where the direction turns. ApproxPoly splits the outline at the point
    /// farthest from the first and recursively keeps points lying farther than accuracy from each
    /// chord.
    /// </summary>
    public static class ContourTracing
    {
        // The eight neighbours, clockwise on screen (y grows downward) from east.
        private static readonly int[] stepX = { 1, 1, 0, -1, -1, -1, 0, 1 };
        private static readonly int[] stepY = { 0, 1, 1, 1, 0, -1, -1, -1 };

        /// <summary>
        /// The outer border of every 8-connected region of non-zero pixels, in the row order of
        /// their first pixels, each traced clockwise from that pixel.
        /// </summary>
        public static List<Point[]> Borders(byte[] pixels, int width, int height)
        {
            List<Point[]> borders = new List<Point[]>();
            bool[] seen = new bool[pixels.Length];
            for (int start = 0; start < pixels.Length; start++)
            {
                if (pixels[start] != 0 && !seen[start])
                {
                    Mark(pixels, width, height, start, seen);
                    borders.Add(Trace(pixels, width, height, start % width, start / width));
                }
            }
            return borders;
        }

        private static void Mark(byte[] pixels, int width, int height, int start, bool[] seen)
        {
            Stack<int> pending = new Stack<int>();
            seen[start] = true;
            pending.Push(start);
            while (pending.Count > 0)
            {
                int p = pending.Pop();
                for (int d = 0; d < 8; d++)
                {
                    int x = p % width + stepX[d], y = p / width + stepY[d];
                    if (IsSet(pixels, width, height, x, y) && !seen[y * width + x])
                    {
                        seen[y * width + x] = true;
                        pending.Push(y * width + x);
                    }
                }
            }
        }

        private static bool IsSet(byte[] pixels, int width, int height, int x, int y)
        {
            return x >= 0 && y >= 0 && x < width && y < height && pixels[y * width + x] != 0;
        }

        private static Point[] Trace(byte[] pixels, int width, int height, int startX, int startY)
        {
            List<Point> border = new List<Point> { new Point(startX, startY) };
            int x = startX, y = startY, direction = 0, firstMove = -1;
            while (true)
            {
                // Sweep clockwise from the outside of the last move to the first pixel set.
                int from = direction % 2 == 0 ? direction + 7 : direction + 6, next = -1;
                for (int i = 0; i < 8 && next < 0; i++)
                {
                    int d = (from + i) % 8;
                    if (IsSet(pixels, width, height, x + stepX[d], y + stepY[d]))
                    {
                        next = d;
                    }
                }
                if (next < 0)
                {
                    return border.ToArray();
                }
                if (x == startX && y == startY && next == firstMove)
                {
                    border.RemoveAt(border.Count - 1);
                    return border.ToArray();
                }
                if (firstMove < 0)
                {
                    firstMove = next;
                }
                x += stepX[next];
                y += stepY[next];
                direction = next;
                border.Add(new Point(x, y));
            }
        }

        /// <summary>Keeps the points where the border changes direction.</summary>
        public static Point[] Compress(Point[] border)
        {
            int n = border.Length;
            if (n < 3)
            {
                return border;
            }
            List<Point> corners = new List<Point>();
            for (int i = 0; i < n; i++)
            {
                Point before = border[(i + n - 1) % n], p = border[i], after = border[(i + 1) % n];
                if (p.X - before.X != after.X - p.X || p.Y - before.Y != after.Y - p.Y)
                {
                    corners.Add(p);
                }
            }
            return corners.ToArray();
        }

        /// <summary>
        /// Douglas-Peucker on a closed outline: split at the first point and the point farthest
        /// from it, then keep, in each half, the point farthest from the chord while it lies beyond
        /// accuracy.
        /// </summary>
        public static Point[] ApproxPoly(Point[] points, double accuracy)
        {
            if (points.Length < 3)
            {
                return points;
            }
            int far = 0;
            for (int i = 1; i < points.Length; i++)
            {
                if (Distance(points[i], points[0], points[0]) > Distance(points[far], points[0], points[0]))
                {
                    far = i;
                }
            }
            List<Point> kept = new List<Point> { points[0] };
            Simplify(points, 0, far, accuracy, kept);
            kept.Add(points[far]);
            Simplify(points, far, points.Length, accuracy, kept);
            return kept.ToArray();
        }

        private static void Simplify(Point[] points, int from, int to, double accuracy, List<Point> kept)
        {
            Point a = points[from], b = points[to % points.Length];
            int worst = -1;
            double worstDistance = accuracy;
            for (int i = from + 1; i < to; i++)
            {
                double distance = Distance(points[i], a, b);
                if (distance > worstDistance)
                {
                    worst = i;
                    worstDistance = distance;
                }
            }
            if (worst >= 0)
            {
                Simplify(points, from, worst, accuracy, kept);
                kept.Add(points[worst]);
                Simplify(points, worst, to, accuracy, kept);
            }
        }

        /// <summary>Distance from p to the segment ab.</summary>
        private static double Distance(Point p, Point a, Point b)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y, length = dx * dx + dy * dy;
            double t = length == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / length));
            return Math.Sqrt(Math.Pow(p.X - a.X - t * dx, 2) + Math.Pow(p.Y - a.Y - t * dy, 2));
        }
    }
}
