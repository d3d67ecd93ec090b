/*
 * Drives a PowerPoint slide show over COM for the gesture form and serves as the form's callback
 * target. open loads the presentation, and run then loops on its own thread until close sets stop,
 * after which it shuts PowerPoint down. slideShow, called from the checkbox, starts or ends the
 * show through RunProcess and StopProcess. setDirection, called from the processing thread, either
 * flags a restart for run or moves one slide through the static Function helpers. changeFps maps
 * the measured speed to slide timings, to the timer interval and to swapped paragraph colours on
 * slide 1.
 */
using System;

using System.Linq;

using PPT = Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Core;
using System.Windows.Forms;
using System.Runtime.InteropServices;
namespace PowerPointChallenge
{
    //Delegate para realizar comunicação do controller com o formulário.
    public delegate void FormCallback(Emgu.CV.Image<Emgu.CV.Structure.Bgr, byte> originalFrame, Emgu.CV.Image<Emgu.CV.Structure.Gray, byte> grayFrame, double[] threshold, double angle, double timeDiff, double velocity, string direction, string processStatus);
	
	// classe para controlar o slide show de power point
    partial class Controller
    {
        //Classe PowerPoint

        PPT.Application powerPointApp;

        /// <summary>
        /// Set only by open; later code reads it without a null check, so open must have succeeded
        /// first.
        /// </summary>
        PPT.Presentation pres;

        /// <summary>
        /// Stays null until RunProcess takes the first slide show window.
        /// </summary>
        PPT.SlideShowWindow windPresent;

        /// <summary>
        /// Set once the presentation opens; run does nothing with the show until then.
        /// </summary>
        bool pptOpen = false;
		
		//indica se o slidesho está em andamento
        public bool isShow = false;

        //variaveis auxiliares para o thead
        volatile bool stop = false;

        /// <summary>
        /// Set by setDirection on the processing thread and read and cleared by run on the
        /// PowerPoint thread, hence volatile.
        /// </summary>
        volatile bool near = false;

        /// <summary>
        /// Tells RunProcess to jump back to recoverSlide; StopProcess sets it only when it actually
        /// exited a window.
        /// </summary>
        bool recoverSlideShow = false;

        // Slide on show when StopProcess ended it, where RunProcess goes back to.
        int recoverSlide;
        /// <summary>
        /// Polls continuously with no sleep between passes; all restart work happens on this
        /// thread.
        /// </summary>
        public void run()
        {
            // Starts a 100 ms timer; changeFps later resets its interval to 1000 / fps.
            frameTimer = new System.Timers.Timer(100);
            frameTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);
            frameTimer.Enabled = true;
            while (!stop)
            {
                if (pptOpen && isShow)
                {
                    if (windPresent != null)
                    {
                        windPresent.Activate();
                        // A "near" gesture restarts the show: StopProcess records the slide and
                        // exits, and RunProcess starts again and returns to that slide.
                        if (near)
                        {
                            StopProcess();
                            // StopProcess has ended the show; an ended show cannot be exited again.
                            if (isShow) windPresent.View.Exit();
                            powerPointApp.Activate();
                            windPresent.Activate();
                            RunProcess();
                            // Cleared only after the restart, so a second "near" that arrives
                            // during the restart is lost.
                            near = false;
                        }
                    }
                }
            }
            // Runs on this thread after stop, so the Join in the form's closeAll waits for
            // PowerPoint to quit.
            closeWind();
        }

        /// <summary>
        /// Each step is guarded because open may have failed before the presentation or the
        /// application existed, and a show already ended cannot be exited again.
        /// </summary>
        private void closeWind() {
            if (windPresent != null && isShow) {
                windPresent.View.Exit();
            }
            if (pres != null) {
                pres.Close();
            }
            if (powerPointApp != null)
            {
                powerPointApp.Quit();
            }
        }

        //Construtor inicia o power point.
        public PPT.SlideShowWindow open(String path)
        {
            try
            {
                powerPointApp.Visible = MsoTriState.msoCTrue;
                // The presentation opens read-only and with a window; the three tri-states are
                // ReadOnly, Untitled and WithWindow.
                pres = powerPointApp.Presentations.Open(path, MsoTriState.msoTrue, MsoTriState.msoFalse, MsoTriState.msoTrue);

                // The show loops until stopped rather than ending after the last slide.
                pres.SlideShowSettings.LoopUntilStopped = MsoTriState.msoCTrue;
                pptOpen = true;
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                // Rewraps the COM error as a plain Exception, which the form's Load catches to
                // show a missing-file message.
                throw new Exception(e.Message);
            }
            // On this path windPresent is still null unless an earlier show set it.
            return windPresent;
        }
        //destrutor
        ~Controller() { }

        public void close()
        {
            stop = true;
        }

        public void changeFps(int fps)
        {
            int interval;
            int color;
            // Slides 1 and 2 are unhidden while they are edited and hidden again at the end.
            powerPointApp.ActivePresentation.Slides[1].SlideShowTransition.Hidden = MsoTriState.msoFalse;
            powerPointApp.ActivePresentation.Slides[2].SlideShowTransition.Hidden = MsoTriState.msoFalse;

            // Each band swaps the font colours of two paragraphs in the first shape of slide 1;
            // the 20–39 band swaps nothing.
            if (fps > 50)
            {
                interval = 1;
                color = pres.Slides[1].Shapes.Item(1).TextFrame.TextRange.Paragraphs(2, 1).Font.Color.RGB;
                pres.Slides[1].Shapes.Item(1).TextFrame.TextRange.Paragraphs(2, 1).Font.Color.RGB = pres.Slides[1].Shapes.Item(1).TextFrame.TextRange.Paragraphs(4, 1).Font.Color.RGB;
                pres.Slides[1].Shapes.Item(1).TextFrame.TextRange.Paragraphs(4, 1).Font.Color.RGB = color;
            }
            else if (fps >= 40)
            {
                interval = 1;
                color = pres.Slides[1].Shapes.Item(1).TextFrame.TextRange.Paragraphs(1, 1).Font.Color.RGB;
                pres.Slides[1].Shapes.Item(1).TextFrame.TextRange.Paragraphs(1, 1).Font.Color.RGB = pres.Slides[1].Shapes.Item(1).TextFrame.TextRange.Paragraphs(2, 1).Font.Color.RGB;
                pres.Slides[1].Shapes.Item(1).TextFrame.TextRange.Paragraphs(2, 1).Font.Color.RGB = color;
            }
            else if (fps >= 20)
            {
                interval = 1;
            }
            else
            {
                // Integer division; for example, fps 10 gives 50 / 10 = 5 seconds on slide 3, and
                // fps 7 gives 7.
                interval = 50 / fps;
                color = pres.Slides[1].Shapes.Item(1).TextFrame.TextRange.Paragraphs(3, 1).Font.Color.RGB;
                pres.Slides[1].Shapes.Item(1).TextFrame.TextRange.Paragraphs(3, 1).Font.Color.RGB = pres.Slides[1].Shapes.Item(1).TextFrame.TextRange.Paragraphs(1, 1).Font.Color.RGB;
                pres.Slides[1].Shapes.Item(1).TextFrame.TextRange.Paragraphs(1, 1).Font.Color.RGB = color;
            }
            // Integer division: 2 / fps is 1 for fps 2 and 0 for any fps above 2.
            pres.Slides[2].SlideShowTransition.AdvanceTime = 2 / fps;
            pres.Slides[3].SlideShowTransition.AdvanceTime = interval;
            pres.Slides[1].SlideShowTransition.Hidden = MsoTriState.msoCTrue;
            pres.Slides[2].SlideShowTransition.Hidden = MsoTriState.msoCTrue;
            // For example, fps 10 gives a 100 ms timer interval.
            this.frameTimer.Interval = 1000 / fps;
        }

        /// <summary>
        /// Outside a running show this reports the slide that the timer selected.
        /// </summary>
        public int getActualSlide() {
            // Reads the live window only while the show runs, since an exited window has no
            // current slide.
            if (pptOpen && isShow && windPresent != null) return windPresent.View.Slide.SlideNumber;
            else return this.slideId;
        }

        public void setDirection(string direction)
        {
            this.direction = direction;
            if (direction.Equals("near"))
            {
                near = true;
            }
            else if (direction.Equals("left"))
            {
                // The slide number comes from the active presentation's show window, not from
                // windPresent.
                Function.LeftArrow(powerPointApp.ActivePresentation.SlideShowWindow.View.Slide.SlideNumber);
            }
            else if (direction.Equals("right"))
            {
                Function.RightArrow(powerPointApp.ActivePresentation.SlideShowWindow.View.Slide.SlideNumber);
            }
        }

        private void RunProcess()
        {
            // Does nothing while a show is already running or when no presentation is open.
            if (!isShow && pres!=null)
            {
                powerPointApp.Activate();
                pres.SlideShowSettings.Run();
                powerPointApp.Activate();
                // Takes the first slide show window; this assumes the show just started is the
                // only one.
                windPresent = powerPointApp.SlideShowWindows[1];
                windPresent.Activate();
                // From here getActualSlide reads the new window.
                isShow = true;
                if (recoverSlideShow) {
                    // Goes back to the slide on show when it was stopped.
                    windPresent.View.GotoSlide(recoverSlide);
                    recoverSlideShow = false;
                }
            }
        }

        /// <summary>
        /// Clears isShow first, so run and getActualSlide stop using the window before it exits.
        /// </summary>
        private void StopProcess()
        {
            isShow = false;
            if (windPresent != null)
            {       
                // The slide number is read before Exit, because an exited window has no slide to
                // read.
                recoverSlide = windPresent.View.Slide.SlideNumber;
                windPresent.View.Exit();
                recoverSlideShow = true;
            }
        }

        public void slideShow(bool mode)
        {
            if (mode)
            {
                RunProcess();
            }
            else
            {
                StopProcess();
            }
        }
    }

	//classe utilizada para enviar comandos para o power point
    class Function
    {

        [DllImport("User32.dll")]
        public static extern Int32 FindWindow(String lpClassName, String lpWindowName);

        [DllImport("User32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
        
        public static bool SendPpt(String commandName)
        {
            // Finds the window by class name and a Portuguese title; the handle is passed on but
            // not used.
            Int32 hWnd = FindWindow("screenClass", "Apresentação de Slides");
            return SendPpt(commandName, hWnd);
        }

        public static bool SendPpt(String commandName, int windowsHWND)
        {
                return SendKeyboard(commandName, 0);
        }

        /// <summary>
        /// SendKeys.SendWait types into whichever window has focus and waits for the keys to be
        /// processed.
        /// </summary>
        private static bool SendKeyboard(String commandName, int waitTime)
        {
            System.Threading.Thread.Sleep(waitTime);
            SendKeys.SendWait(commandName);
            return true;
        }

        public static void LeftArrow(int slideNumber)
        {
            PPT.Application app;
            PPT.Presentation pres;
            PPT.Slides slides;
            PPT.SlideShowWindow win;
            int index;

            // Works on a new Application object's active presentation rather than on the
            // Controller's fields.
            app = new Microsoft.Office.Interop.PowerPoint.Application();
            pres = app.ActivePresentation;
            win = pres.SlideShowWindow;

            slides = pres.Slides;
            // For an int this test is always true, so index always comes from slideNumber.
            if (slideNumber != null)
            {
                index = slideNumber;
            }
            else
            {
                index = win.View.Slide.SlideIndex;
            }

            // One slide back; before the first it wraps to the last slide.
            if (--index <= 0)
            {
                index = slides.Count;
            }
            // For example, from slide 1 of 5, index goes to 0 and wraps to 5.
            win.View.GotoSlide(index);

        }
        public static void RightArrow(int slideNumber)
        {
            PPT.Application app;
            PPT.Presentation pres;
            PPT.Slides slides;
            PPT.SlideShowWindow win;
            int index;

            app = new Microsoft.Office.Interop.PowerPoint.Application();
            pres = app.ActivePresentation;
            win = pres.SlideShowWindow;

            slides = pres.Slides;
            if (slideNumber != null)
            {
                index = slideNumber;
            }
            else
            {
                index = win.View.Slide.SlideIndex;
            }

            // One slide on; past the last it wraps to the first.
            if (++index > slides.Count) {
                index = 1;
            }
            // For example, from slide 5 of 5, index goes to 6 and wraps to 1.
            win.View.GotoSlide(index);
        }
    }
}
