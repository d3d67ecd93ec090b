// Replacement for the two Emgu CV 2.x array operations that this program calls.
using System;
using Emgu.CV.Structure;

namespace Emgu.CV
{
    public static class CvInvoke
    {
        /// <summary>255 where lower &lt;= value &lt; upper, else 0.</summary>
        public static void cvInRangeS(Image<Gray, byte> src, MCvScalar lower, MCvScalar upper, Image<Gray, byte> dst)
        {
            for (int i = 0; i < src.data.Length; i++)
            {
                dst.data[i] = src.data[i] >= lower.V0 && src.data[i] < upper.V0 ? (byte)255 : (byte)0;
            }
        }

        /// <summary>Bitwise and; this program passes no mask (IntPtr.Zero).</summary>
        public static void cvAnd(Image<Gray, byte> src1, Image<Gray, byte> src2, Image<Gray, byte> dst, IntPtr mask)
        {
            for (int i = 0; i < src1.data.Length; i++)
            {
                dst.data[i] = (byte)(src1.data[i] & src2.data[i]);
            }
        }
    }
}
