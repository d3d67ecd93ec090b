// Stand-in for Office's tri-state type (Microsoft.Office.Core), as the PowerPoint stand-in uses it.
namespace Microsoft.Office.Core
{
    /// <summary>msoCTrue counts as true, like msoTrue.</summary>
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0,
        msoCTrue = 1
    }
}
