/*
 * Drives a Controller against the real PowerPoint deck through COM and watches its current slide
 * by polling getActualSlide. Every test except the missing-deck one first calls Run, which opens
 * the deck, starts the controller's run loop on a background thread and waits for the first step.
 * Dispose then closes the controller and joins that thread, so close must make run return. The
 * tests cover stepping and wrap-around per direction, starting, resuming and ending a show,
 * gesture directions, retiming by changeFps and opening a missing file.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Xunit;

namespace PowerPointChallenge.Tests
{
    public class ControllerTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets a fresh Controller.
        /// </summary>
        private readonly Controller controller = new Controller();
        /// <summary>
        /// Stays null when a test never calls Run, which Dispose checks before joining.
        /// </summary>
        private Thread loop;

        private void Run()
        {
            controller.open(Paths.Deck);
            // open must come first, since run steps the deck it opened.
            loop = new Thread(controller.run);
            loop.Start();
            // The step timer, which run() starts, moves from slide 1 in the first direction, "ff".
            Assert.True(SpinWait.SpinUntil(() => controller.getActualSlide() != 1, 2000));
        }

        public void Dispose()
        {
            // Without close the run loop keeps going and the Join below never returns.
            controller.close();
            if (loop != null)
            {
                loop.Join();
            }
        }

        /// <summary>Waits until the slides seen in a row include `from` then `to`.</summary>
        private bool Steps(int from, int to)
        {
            // Starts at 0, which is never a slide number, so the first poll cannot match.
            int last = 0;
            return SpinWait.SpinUntil(() =>
            {
                // Compares each sample with the one before, so the check passes only when two
                // polls in a row see the pair; for example Steps(count, 1) with five slides needs
                // 5 then 1, a wrap under "ff".
                int now = controller.getActualSlide(), before = last;
                last = now;
                return before == from && now == to;
            }, 5000);
        }

        [Fact]
        public void StepsTheSelectedSlideInTheDirectionSet()
        {
            Run();
            // New Application here gets the running PowerPoint instance, whose active presentation
            // is the deck the controller opened.
            int count = new Application().ActivePresentation.Slides.Count;

            controller.setDirection("ff");
            Assert.True(Steps(1, 2));
            // Under "ff" the last slide is followed by the first.
            Assert.True(Steps(count, 1));
            controller.setDirection("rw");
            Assert.True(Steps(2, 1));
            // Under "rw" slide 1 is followed by the last slide.
            Assert.True(Steps(1, count));
            controller.setDirection("");
            // The pause lets any step already under way land before the held slide is read; the
            // next 400 ms must then show no change.
            Thread.Sleep(150);
            int held = controller.getActualSlide();
            Thread.Sleep(400);
            Assert.Equal(held, controller.getActualSlide());
        }

        [Fact]
        public void RunsAndEndsAShow()
        {
            Run();
            controller.setDirection("");

            controller.slideShow(true);
            Assert.True(controller.isShow);
            // The first show starts on slide 1 even though the step timer had already moved the
            // slide.
            Assert.Equal(1, controller.getActualSlide());
            controller.setDirection("ff");
            Assert.True(Steps(2, 3));
            controller.setDirection("");
            Thread.Sleep(150);
            int stopped = controller.getActualSlide();
            controller.slideShow(false);
            Assert.False(controller.isShow);
            // With no show running, reading SlideShowWindow raises a COMException.
            Assert.Throws<COMException>(() => new Application().ActivePresentation.SlideShowWindow);

            // A show started again goes back to the slide where it stopped.
            controller.slideShow(true);
            Assert.True(controller.isShow);
            Assert.Equal(stopped, controller.getActualSlide());
            // A show ended in PowerPoint is noticed at the controller's next step.
            controller.setDirection("ff");
            // Ends the show from PowerPoint's side, without going through the controller.
            new Application().ActivePresentation.SlideShowWindow.View.Exit();
            Assert.True(SpinWait.SpinUntil(() => !controller.isShow, 2000));
        }

        [Fact]
        public void GesturesMoveAndRestartTheShowAndCloseEndsIt()
        {
            Run();
            controller.setDirection("");
            controller.slideShow(true);
            int count = new Application().ActivePresentation.Slides.Count;

            controller.setDirection("right");
            // During a show, "right" and "left" move the slide at once, so no waiting is needed.
            Assert.Equal(2, controller.getActualSlide());
            controller.setDirection("left");
            controller.setDirection("left");
            // From slide 2, two steps left give 1 and then wrap to the last slide.
            Assert.Equal(count, controller.getActualSlide());

            // Near restarts the show on the slide it was on.
            controller.setDirection("near");
            // The private field is read through reflection; the wait ends once it is false again,
            // which the test takes as the restart being done.
            FieldInfo near = typeof(Controller).GetField("near", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.True(SpinWait.SpinUntil(() => !(bool)near.GetValue(controller), 2000));
            Assert.True(controller.isShow);
            Assert.Equal(count, controller.getActualSlide());

            // Closing after the show has stopped still closes the deck.
            controller.slideShow(false);
            controller.close();
            // Join with a timeout shows that close ends run even after the show has stopped.
            Assert.True(loop.Join(2000));
            Assert.Throws<COMException>(() => new Application().ActivePresentation);
        }

        [Theory]
        [InlineData(60, new[] { 1, 4, 3, 2 }, 0, 1)]
        [InlineData(45, new[] { 2, 1, 3, 4 }, 0, 1)]
        [InlineData(30, new[] { 1, 2, 3, 4 }, 0, 1)]
        [InlineData(1, new[] { 3, 2, 1, 4 }, 2, 50)]
        public void ChangeFpsRetimesTheDeckAndMarksTheSpeedBand(int fps, int[] colours, int titleTime, int firstContentTime)
        {
            Run();
            Slides slides = new Application().ActivePresentation.Slides;
            for (int p = 1; p <= 4; p++)
            {
                // Gives the first four paragraphs of slide 1's first shape the distinct colour
                // values 1 to 4, so the asserts show which colour ends up where; at 60 fps
                // paragraphs 2 and 4 swap, at 30 none move.
                slides[1].Shapes.Item(1).TextFrame.TextRange.Paragraphs(p, 1).Font.Color.RGB = p;
            }

            controller.changeFps(fps);

            for (int p = 1; p <= 4; p++)
            {
                Assert.Equal(colours[p - 1], slides[1].Shapes.Item(1).TextFrame.TextRange.Paragraphs(p, 1).Font.Color.RGB);
            }
            // At 1 fps slide 2 advances after 2 s and slide 3 after 50; at the other rates these
            // are 0 and 1.
            Assert.Equal(titleTime, slides[2].SlideShowTransition.AdvanceTime);
            Assert.Equal(firstContentTime, slides[3].SlideShowTransition.AdvanceTime);
            Assert.Equal(MsoTriState.msoCTrue, slides[1].SlideShowTransition.Hidden);
            Assert.Equal(MsoTriState.msoCTrue, slides[2].SlideShowTransition.Hidden);
        }

        [Fact]
        public void OpeningAMissingDeckThrows()
        {
            // Assert.Throws matches the exact type, so open must throw a plain Exception.
            Assert.Throws<Exception>(() => controller.open(Path.Combine(Paths.Root, "missing.ppt")));
        }
    }
}
