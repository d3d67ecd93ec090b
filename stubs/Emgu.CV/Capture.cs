// Stand-in for the webcam (Emgu CV 2.x's Capture): it plays the PNG frames of the folder named by
// the environment variable CAMERA_FRAMES, in name order, at about 30 frames a second.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using Emgu.CV.Structure;
using Emgu.Util;

namespace Emgu.CV
{
    public class Capture : DisposableObject
    {
        private const int frameMilliseconds = 33;

        private string[] frames;
        private int next;
        private readonly Stopwatch sinceLastFrame = new Stopwatch();

        /// <summary>Throws NullReferenceException when there is no camera: no folder, or no PNG in it.</summary>
        public Capture(int camera)
        {
            string folder = Environment.GetEnvironmentVariable("CAMERA_FRAMES");
            if (folder != null && Directory.Exists(folder))
            {
                frames = Directory.GetFiles(folder, "*.png");
                Array.Sort(frames, StringComparer.Ordinal);
            }
            if (frames == null || frames.Length == 0)
            {
                throw new NullReferenceException("No camera: CAMERA_FRAMES names no folder of PNG frames.");
            }
        }

        /// <summary>Waits for the next frame as a camera does; null after the last or once disposed.</summary>
        public Image<Bgr, byte> QueryFrame()
        {
            string[] playing = frames;
            if (playing == null || next >= playing.Length)
            {
                return null;
            }
            if (sinceLastFrame.IsRunning && sinceLastFrame.ElapsedMilliseconds < frameMilliseconds)
            {
                Thread.Sleep(frameMilliseconds - (int)sinceLastFrame.ElapsedMilliseconds);
            }
            sinceLastFrame.Restart();
            using (Bitmap file = new Bitmap(playing[next++]))
            using (Bitmap frame = new Bitmap(file.Width, file.Height, PixelFormat.Format24bppRgb))
            {
                using (Graphics graphics = Graphics.FromImage(frame))
                {
                    graphics.DrawImage(file, 0, 0, file.Width, file.Height);
                }
                return new Image<Bgr, byte>(frame);
            }
        }

        protected override void DisposeObject()
        {
            frames = null;
        }
    }
}
