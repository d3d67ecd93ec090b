using System;
using System.Threading;
using System.Runtime.InteropServices;
using System.Timers;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Core;

namespace PowerPointChallenge
{
    /// <summary>
    /// Drives an open PowerPoint presentation through COM, stepping one slide per timer tick in the
    /// direction last set.
    /// </summary>
    class Controller
    {
        private Application pptApp;
        private Presentations pptPresSet;
        private Presentation pptPres;
        private int slideId;
        public bool isShow;
        private string direction;
        private System.Timers.Timer frameTimer;

        /// <summary>
        /// Starts a PowerPoint instance at once; the slide index is 1-based and the initial
        /// direction "ff" means forward.
        /// </summary>
        public Controller()
        {
            pptApp = new Application();
            pptPresSet = pptApp.Presentations;
            this.slideId = 1;
            this.direction = "ff";
            this.isShow = false;
        }

        public void open(string path)
        {
            try
            {
                // Any COM failure while opening surfaces to the caller as a plain Exception
                // carrying only its message.
                pptPres = pptPresSet.Open(path,
                                MsoTriState.msoFalse, MsoTriState.msoFalse,
                                MsoTriState.msoCTrue);

                // Looping keeps the show from ending at the last slide when Next is called
                // repeatedly.
                pptPres.SlideShowSettings.LoopUntilStopped = MsoTriState.msoCTrue;
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                throw new Exception(e.Message);
            }
        }

        public void run()
        {
            // The interval is in milliseconds, so 100 gives ten steps a second; Elapsed runs on a
            // thread-pool thread, not the UI thread.
            frameTimer = new System.Timers.Timer(100);
            frameTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);
            frameTimer.Enabled = true;
        }

        /// <summary>
        /// Advances one slide, wrapping from the last slide back to 1 in edit view.
        /// </summary>
        private void next()
        {
            try
            {
                // SlideShowWindow throws when no show is running, which the catch treats as edit
                // view.
                if (pptPres.SlideShowWindow.IsFullScreen == MsoTriState.msoTrue)
                {
                    isShow = true;
                }
                else {
                    isShow = false;
                }
            }
            catch (Exception)
            {
                isShow = false;
            }

            if (!isShow)
            {
                if (slideId >= pptPres.Slides.Count)
                {
                    slideId = 1;
                }
                else
                {
                    slideId++;
                }
                // Edit view moves by selecting the slide at slideId; the show moves through its
                // own view instead, so slideId is not updated there.
                this.go();
            }
            else
            {
                pptPres.SlideShowWindow.View.Next();
            }
        }

        /// <summary>
        /// Mirror of next: from slide 1 in edit view it wraps to the last slide.
        /// </summary>
        private void previous()
        {
            try
            {
                if (pptPres.SlideShowWindow.IsFullScreen == MsoTriState.msoTrue)
                {
                    this.isShow = true;
                }
                else
                {
                    this.isShow = false;
                }
            }
            catch (Exception)
            {
                this.isShow = false;
            }


            if (!this.isShow)
            {
                if (this.slideId <= 1)
                {
                    this.slideId = this.pptPres.Slides.Count;
                }
                else
                {
                    this.slideId--;
                }
                this.go();
            }
            else
            {
                this.pptPres.SlideShowWindow.View.Previous();
            }
        }

        private void go()
        {
            pptPres.Slides[slideId].Select();
        }

        /// <summary>
        /// Any direction other than "ff" or "rw" (such as "") leaves the slide unchanged on this
        /// tick.
        /// </summary>
        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            if (this.direction == "ff")
            {
                next();
            }
            else if (this.direction == "rw")
            {
                previous();
            }
        }

        public void setDirection(string direction)
        {
            this.direction = direction;
        }

        public void slideShow(bool isShow)
        {
            this.isShow = isShow;
            if (this.isShow)
            {
                pptPres.SlideShowSettings.Run();
            }
            else
            {
                try
                {
                    // Exiting when no show window exists throws, and that is ignored.
                    pptPres.SlideShowWindow.View.Exit();
                }
                catch (Exception) { }
            }
        }

        public void changeFps(int fps) {
            // Integer division: 3 fps gives 333 ms; fps of 0 throws, and values above 1000 give 0.
            // run must have been called first or frameTimer is null.
            this.frameTimer.Interval = 1000 / fps;
        }

        public int getActualSlide()
        {
            return this.slideId;
        }

        public void close()
        {
            try
            {
                pptPres.Close();
                pptApp.Quit();
            }
            catch (Exception) { }
        }
    }
}
