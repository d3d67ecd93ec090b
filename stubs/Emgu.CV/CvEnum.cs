// Replacement for Emgu CV 2.x's enumerations, holding the values that this program names.
namespace Emgu.CV.CvEnum
{
    public enum INTER
    {
        CV_INTER_CUBIC = 2,
        CV_INTER_AREA = 3
    }

    /// <summary>Contours keep only the end points of their straight runs.</summary>
    public enum CHAIN_APPROX_METHOD
    {
        CV_CHAIN_APPROX_SIMPLE = 2
    }

    /// <summary>Contours come as one list.</summary>
    public enum RETR_TYPE
    {
        CV_RETR_LIST = 1
    }
}
