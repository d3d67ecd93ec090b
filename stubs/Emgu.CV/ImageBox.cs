// Replacement for Emgu CV 2.x's ImageBox, written from this program's calls: a PictureBox that
// shows an image, set like any control on its own thread.
using System.Windows.Forms;

namespace Emgu.CV.UI
{
    public class ImageBox : PictureBox
    {
        /// <summary>Shows a picture of the image taken at once.</summary>
        public new IImage Image
        {
            set
            {
                System.Drawing.Image shown = base.Image;
                base.Image = value == null ? null : value.Bitmap;
                if (shown != null)
                {
                    shown.Dispose();
                }
            }
        }
    }
}
