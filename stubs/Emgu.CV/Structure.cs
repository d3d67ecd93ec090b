// Replacement for Emgu CV 2.x's pixel and shape structures, written from this program's calls.
using System.Drawing;

namespace Emgu.CV.Structure
{
    /// <summary>Up to three channel values.</summary>
    public struct MCvScalar
    {
        public double V0, V1, V2;

        public MCvScalar(double v0) : this(v0, 0, 0)
        {
        }

        public MCvScalar(double v0, double v1, double v2)
        {
            V0 = v0;
            V1 = v1;
            V2 = v2;
        }

        internal double[] ToArray()
        {
            return new double[] { V0, V1, V2 };
        }
    }

    public struct Bgr : IColor
    {
        public double Blue, Green, Red;

        public Bgr(Color color)
        {
            Blue = color.B;
            Green = color.G;
            Red = color.R;
        }

        public int Dimension
        {
            get { return 3; }
        }

        public MCvScalar MCvScalar
        {
            get { return new MCvScalar(Blue, Green, Red); }
        }
    }

    public struct Gray : IColor
    {
        public double Intensity;

        public Gray(double intensity)
        {
            Intensity = intensity;
        }

        public int Dimension
        {
            get { return 1; }
        }

        public MCvScalar MCvScalar
        {
            get { return new MCvScalar(Intensity); }
        }
    }

    /// <summary>Hue 0-179 (degrees / 2), saturation and value 0-255; only images use it here.</summary>
    public struct Hsv : IColor
    {
        public int Dimension
        {
            get { return 3; }
        }

        public MCvScalar MCvScalar
        {
            get { return new MCvScalar(); }
        }
    }

    public struct CircleF
    {
        public CircleF(PointF center, float radius)
        {
            Center = center;
            Radius = radius;
        }

        public PointF Center { get; private set; }

        public float Radius { get; private set; }
    }
}
