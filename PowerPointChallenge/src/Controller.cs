/*
 * Moves through a PowerPoint presentation one step at a time. Each step first checks whether a
 * full-screen slide show is running. If one is, the step advances or rewinds the show's own view.
 * Otherwise it moves a 1-based slide index, wrapping at both ends, and selects that slide. The
 * timer handler picks the step from the direction string.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;
using System.Timers;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Core;

namespace PowerPointChallenge
{
    partial class Controller
    {
        /// <summary>
        /// 1-based index of the selected slide, used only when no full-screen show is running.
        /// </summary>
        private int slideId;
        /// <summary>
        /// "ff" steps forward and "rw" steps back on each timer tick; any other value makes the
        /// tick do nothing.
        /// </summary>
        private string direction;
        private System.Timers.Timer frameTimer;

        public Controller()
        {
            powerPointApp = new Application();
            this.slideId = 1;
            this.direction = "ff";
            this.isShow = false;
        }

        private void next()
        {
            try
            {
                // Reading SlideShowWindow throws when no show is running, and the catch treats
                // that like a windowed show, falling back to slide selection.
                if (pres.SlideShowWindow.IsFullScreen == MsoTriState.msoTrue)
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
                // Wraps past the last slide back to 1, so with 5 slides index 5 becomes 1.
                if (slideId >= pres.Slides.Count)
                {
                    slideId = 1;
                }
                else
                {
                    slideId++;
                }
                this.go();
            }
            else
            {
                pres.SlideShowWindow.View.Next();
            }
        }

        private void previous()
        {
            try
            {
                if (pres.SlideShowWindow.IsFullScreen == MsoTriState.msoTrue)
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
                // Wraps before the first slide to the last one, so with 5 slides index 1 becomes
                // 5.
                if (this.slideId <= 1)
                {
                    this.slideId = this.pres.Slides.Count;
                }
                else
                {
                    this.slideId--;
                }
                this.go();
            }
            else
            {
                this.pres.SlideShowWindow.View.Previous();
            }
        }

        private void go()
        {
            pres.Slides[slideId].Select();
        }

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
    }
}
