// Replacement for Emgu CV 2.x's contours and their storage, written from this program's calls.
using System;
using System.Drawing;
using Emgu.CV.Util;
using Emgu.Util;

namespace Emgu.CV
{
    /// <summary>A closed outline of points (this program uses Point only).</summary>
    public class Contour<T> where T : struct
    {
        private readonly Point[] points;

        internal Contour(Point[] points)
        {
            this.points = points;
        }

        /// <summary>The next contour of the list, null after the last.</summary>
        public Contour<T> HNext { get; internal set; }

        public int Total
        {
            get { return points.Length; }
        }

        public T this[int index]
        {
            get { return (T)(object)points[index]; }
        }

        public T[] ToArray()
        {
            return Array.ConvertAll(points, p => (T)(object)p);
        }

        /// <summary>The area that the outline encloses.</summary>
        public double Area
        {
            get
            {
                double twice = 0;
                for (int i = 0; i < points.Length; i++)
                {
                    Point a = points[i], b = points[(i + 1) % points.Length];
                    twice += (double)a.X * b.Y - (double)b.X * a.Y;
                }
                return Math.Abs(twice) / 2;
            }
        }

        /// <summary>The length of the closed outline.</summary>
        public double Perimeter
        {
            get
            {
                double length = 0;
                for (int i = 0; i < points.Length; i++)
                {
                    Point a = points[i], b = points[(i + 1) % points.Length];
                    length += Math.Sqrt(Math.Pow(b.X - a.X, 2) + Math.Pow(b.Y - a.Y, 2));
                }
                return length;
            }
        }

        /// <summary>True when every corner of the outline turns the same way.</summary>
        public bool Convex
        {
            get
            {
                int turns = 0;
                for (int i = 0; i < points.Length; i++)
                {
                    Point a = points[i], b = points[(i + 1) % points.Length], c = points[(i + 2) % points.Length];
                    long cross = (long)(b.X - a.X) * (c.Y - b.Y) - (long)(b.Y - a.Y) * (c.X - b.X);
                    if (cross != 0)
                    {
                        if (turns != 0 && Math.Sign(cross) != turns)
                        {
                            return false;
                        }
                        turns = Math.Sign(cross);
                    }
                }
                return true;
            }
        }

        /// <summary>The smallest upright rectangle of pixels that holds the outline.</summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                int left = int.MaxValue, top = int.MaxValue, right = int.MinValue, bottom = int.MinValue;
                foreach (Point p in points)
                {
                    left = Math.Min(left, p.X);
                    top = Math.Min(top, p.Y);
                    right = Math.Max(right, p.X);
                    bottom = Math.Max(bottom, p.Y);
                }
                return new Rectangle(left, top, right - left + 1, bottom - top + 1);
            }
        }

        /// <summary>A polygon of the outline's own points, every point within accuracy of it.</summary>
        public Contour<T> ApproxPoly(double accuracy, MemStorage storage)
        {
            return new Contour<T>(ContourTracing.ApproxPoly(points, accuracy));
        }
    }

    /// <summary>Contours here live in managed memory; the storage only marks their scope.</summary>
    public class MemStorage : DisposableObject
    {
    }
}
