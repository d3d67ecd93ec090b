/*
 * Starts the application's window exactly as Program.Main does, calling that private method
 * through reflection on its own STA thread. Each test first picks the current folder and the
 * CAMERA_FRAMES variable, so the deck or the camera can be present or missing. Cross-thread checks
 * are on, so every read, click and key press goes through On, which runs it on the UI thread with
 * window.Invoke. Open waits until the form has a handle and its PowerPoint thread field is set,
 * and Close shuts the form on the UI thread and joins it. The tests check status texts, button
 * states, threshold keys, start and reset, shutdown and the error display.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace PowerPointChallenge.Tests
{
    /// <summary>The window as Program.Main starts it, used through its controls on its own thread.</summary>
    public class WindowTests : IDisposable
    {
        /// <summary>
        /// Runs Main and its message loop; it ends once the form closes.
        /// </summary>
        private Thread ui;
        /// <summary>
        /// Set to null by Close so Dispose does not close a second time.
        /// </summary>
        private Form window;

        private void Open(string folder, string camera)
        {
            // The current folder decides whether pptChallenge.ppt is found: the program folder
            // holds it and the root does not.
            System.IO.Directory.SetCurrentDirectory(folder);
            Environment.SetEnvironmentVariable("CAMERA_FRAMES", camera);
            // As under a debugger on Windows: a control touched from another thread throws.
            Control.CheckForIllegalCrossThreadCalls = true;
            // Main is non-public and static and takes no parameters, hence Invoke(null, null).
            ui = new Thread(() => typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null));
            // Windows Forms needs a single-threaded apartment.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // Invoke needs a created handle, so the wait covers that and not just the form's
            // existence.
            Assert.True(SpinWait.SpinUntil(() => Application.OpenForms.Count > 0 && Application.OpenForms[0].IsHandleCreated, 10000));
            window = Application.OpenForms[0];
            // Mono runs invokes while Load still goes on; it ends just after starting the PowerPoint thread.
            Assert.True(SpinWait.SpinUntil(() => On(() => window.GetType().GetField("powerpointThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window) != null), 5000));
            Thread.Sleep(200);
        }

        private void Close()
        {
            // The form must be closed on its own thread; Main then returns, so Join ends.
            window.Invoke(new Action(window.Close));
            ui.Join();
            window = null;
        }

        public void Dispose()
        {
            if (window != null)
            {
                Close();
            }
        }

        private T On<T>(Func<T> read)
        {
            // Invoke runs the delegate on the UI thread and returns its result as object, which is
            // cast back.
            return (T)window.Invoke(read);
        }

        private Control Find(string name)
        {
            // Searches the form's direct controls by Name.
            return window.Controls[name];
        }

        private string Text(string name)
        {
            return On(() => Find(name).Text);
        }

        private bool Enabled(string name)
        {
            return On(() => Find(name).Enabled);
        }

        private void Click(string name)
        {
            On(() =>
            {
                Control control = Find(name);
                // Buttons raise Click through PerformClick; other controls, such as the threshold
                // labels, have their protected OnClick called by reflection.
                if (control is Button button)
                {
                    button.PerformClick();
                }
                else
                {
                    typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
                }
                // A dummy value so the action fits On<T>.
                return 0;
            });
        }

        private void Key(Keys key)
        {
            // Calls the form's protected OnKeyDown, as if the key had been pressed.
            On(() => typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { new KeyEventArgs(key) }));
        }

        [Fact]
        public void LoadsWaitingWithBothPicturesAndTheConfiguredThresholds()
        {
            Open(Paths.Program, Paths.Camera);

            Assert.Equal("Esperando para configuração.", Text("statusValue"));
            Assert.True(Enabled("startButton"));
            Assert.False(Enabled("resetButton"));
            Assert.True(SpinWait.SpinUntil(() => On(() => ((PictureBox)Find("originalImage")).Image != null && ((PictureBox)Find("grayImage")).Image != null), 5000));
            // The thresholds appear only once processing reports them, hence the wait.
            Assert.True(SpinWait.SpinUntil(() => Text("thresholdValue1") == "96" && Text("thresholdValue2") == "255", 5000));
        }

        [Fact]
        public void ThresholdClickThenAAndSRaiseAndLowerIt()
        {
            Open(Paths.Program, Paths.Camera);

            // Clicking the label shows the current threshold in the status; A raises it and S
            // lowers it, so 96 goes to 97 and then to 95.
            Click("thresholdValue1");
            Assert.Equal("Threshold Image: 96", Text("statusValue"));
            Key(Keys.A);
            Assert.Equal("Threshold Image: 97", Text("statusValue"));
            Key(Keys.S);
            Key(Keys.S);
            Assert.Equal("Threshold Image: 95", Text("statusValue"));
            // The label follows later, so it is polled rather than read once.
            Assert.True(SpinWait.SpinUntil(() => Text("thresholdValue1") == "95", 5000));
        }

        [Fact]
        public void StartFindsTheCentreThenProcessesAndStepsSlides()
        {
            Open(Paths.Program, Paths.Camera);

            Click("startButton");
            Assert.Equal("Procurando centro.", Text("statusValue"));
            Assert.False(Enabled("startButton"));
            Assert.True(Enabled("resetButton"));
            // The threshold is set only while waiting.
            Click("thresholdValue1");
            Assert.Equal("Procurando centro.", Text("statusValue"));
            Assert.True(SpinWait.SpinUntil(() => Text("statusValue") == "Processando.", 15000));
            string slide = Text("slideValue");
            // Slides are stepping once the slide label changes.
            Assert.True(SpinWait.SpinUntil(() => Text("slideValue") != slide, 5000));
        }

        [Fact]
        public void ResetGoesBackToWaiting()
        {
            Open(Paths.Program, Paths.Camera);
            Click("startButton");

            Click("resetButton");

            Assert.Equal("Esperando para configuração.", Text("statusValue"));
            Assert.True(Enabled("startButton"));
            Assert.False(Enabled("resetButton"));
        }

        [Fact]
        public void ClosingStopsBothThreadsAndClosesTheDeck()
        {
            Open(Paths.Program, Paths.Camera);
            // Fields are looked up before closing, and the form is kept in closed because Close
            // sets window to null.
            FieldInfo[] threads = { window.GetType().GetField("processThread", BindingFlags.NonPublic | BindingFlags.Instance), window.GetType().GetField("powerpointThread", BindingFlags.NonPublic | BindingFlags.Instance) };
            Form closed = window;

            Close();

            Assert.All(threads, thread => Assert.True(((Thread)thread.GetValue(closed)).Join(2000)));
            // The deck is closed, so PowerPoint has no active presentation.
            Assert.Throws<COMException>(() => new PowerPoint.Application().ActivePresentation);
        }

        [Theory]
        [InlineData(false, true, "Erro: O arquivo pptChallenge.ppt não foi encontrado.")]
        [InlineData(true, false, "Erro: Verifique se a câmera está ligada.")]
        public void AMissingDeckOrCameraIsShownInRedWithStartDisabled(bool deck, bool camera, string message)
        {
            // A missing deck comes from running in the root folder, and a missing camera from
            // leaving the variable unset.
            Open(deck ? Paths.Program : Paths.Root, camera ? Paths.Camera : null);

            Assert.Equal(message, Text("statusValue"));
            Assert.Equal(Color.Red, On(() => Find("statusValue").ForeColor));
            Assert.False(Enabled("startButton"));
            // The window stays usable.
            Click("thresholdValue1");
            // The threshold click still works while Start is disabled.
            Assert.Equal("Threshold Image: 96", Text("statusValue"));
        }
    }
}
