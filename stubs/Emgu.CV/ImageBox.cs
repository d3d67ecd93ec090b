// Replacement for Emgu CV 2.x's ImageBox, written from this program's calls: a PictureBox that
// shows an image given from any thread.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Emgu.CV.UI
{
    public class ImageBox : PictureBox
    {
        /// <summary>Takes a picture of the image at once and shows it on the control's own thread.</summary>
        public new IImage Image
        {
            set
            {
                Bitmap picture = value == null ? null : value.Bitmap;
                if (InvokeRequired)
                {
                    BeginInvoke(new Action(() => Show(picture)));
                }
                else
                {
                    Show(picture);
                }
            }
        }

        private void Show(Bitmap picture)
        {
            System.Drawing.Image shown = base.Image;
            base.Image = picture;
            if (shown != null)
            {
                shown.Dispose();
            }
        }
    }
}
