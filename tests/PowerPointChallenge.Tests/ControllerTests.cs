using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Xunit;

namespace PowerPointChallenge.Tests
{
    public class ControllerTests : IDisposable
    {
        private readonly Controller controller = new Controller();
        private Thread loop;

        private void Run()
        {
            controller.open(Paths.Deck);
            loop = new Thread(controller.run);
            loop.Start();
            // The step timer, which run() starts, moves from slide 1 in the first direction, "ff".
            Assert.True(SpinWait.SpinUntil(() => controller.getActualSlide() != 1, 2000));
        }

        public void Dispose()
        {
            controller.close();
            if (loop != null)
            {
                loop.Join();
            }
        }

        /// <summary>Waits until the slides seen in a row include `from` then `to`.</summary>
        private bool Steps(int from, int to)
        {
            int last = 0;
            return SpinWait.SpinUntil(() =>
            {
                int now = controller.getActualSlide(), before = last;
                last = now;
                return before == from && now == to;
            }, 5000);
        }

        [Fact]
        public void StepsTheSelectedSlideInTheDirectionSet()
        {
            Run();
            int count = new Application().ActivePresentation.Slides.Count;

            controller.setDirection("ff");
            Assert.True(Steps(1, 2));
            Assert.True(Steps(count, 1));
            controller.setDirection("rw");
            Assert.True(Steps(2, 1));
            Assert.True(Steps(1, count));
            controller.setDirection("");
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
            Assert.Equal(1, controller.getActualSlide());
            controller.setDirection("ff");
            Assert.True(Steps(1, 2));
            controller.slideShow(false);
            Assert.False(controller.isShow);
            Assert.Throws<COMException>(() => new Application().ActivePresentation.SlideShowWindow);

            // A show ended in PowerPoint is noticed at the controller's next step.
            controller.slideShow(true);
            Assert.True(controller.isShow);
            new Application().ActivePresentation.SlideShowWindow.View.Exit();
            Assert.True(SpinWait.SpinUntil(() => !controller.isShow, 2000));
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
                slides[1].Shapes.Item(1).TextFrame.TextRange.Paragraphs(p, 1).Font.Color.RGB = p;
            }

            controller.changeFps(fps);

            for (int p = 1; p <= 4; p++)
            {
                Assert.Equal(colours[p - 1], slides[1].Shapes.Item(1).TextFrame.TextRange.Paragraphs(p, 1).Font.Color.RGB);
            }
            Assert.Equal(titleTime, slides[2].SlideShowTransition.AdvanceTime);
            Assert.Equal(firstContentTime, slides[3].SlideShowTransition.AdvanceTime);
            Assert.Equal(MsoTriState.msoCTrue, slides[1].SlideShowTransition.Hidden);
            Assert.Equal(MsoTriState.msoCTrue, slides[2].SlideShowTransition.Hidden);
        }

        [Fact]
        public void OpeningAMissingDeckThrows()
        {
            Assert.Throws<Exception>(() => controller.open(Path.Combine(Paths.Root, "missing.ppt")));
        }
    }
}
