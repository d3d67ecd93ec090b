/*
 * Runs the image processors on recorded frames from the stub camera folder that the CAMERA_FRAMES
 * variable names, and gathers every argument the frame callback reports. The main test checks a
 * whole pass: "center" status until the loop is closed, then "angles", clockwise then reverse
 * directions, a positive speed, a marker-only mask, and step times that match the wall clock
 * through StepClock. The other tests time the CreativePowerPoint processor's steps, confirm
 * nothing runs when the variable is unset and confirm close stops a loop running on another
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using Emgu.CV;
using Emgu.CV.Structure;
using Xunit;

namespace PowerPointChallenge.Tests
{
    public class ProcessingImageTests
    {
        /// <summary>Each accepted turn step (one with a direction) must report the seconds since the one before.</summary>
        private class StepClock
        {
            /// <summary>
            /// Starts when the StepClock is built, so it measures the real time between callbacks.
            /// </summary>
            private readonly Stopwatch clock = Stopwatch.StartNew();
            private readonly List<double> errors = new List<double>();
            /// <summary>
            /// Negative means no step seen yet; the first step only sets the baseline.
            /// </summary>
            private double last = -1;

            public void Add(string direction, double timeDiff)
            {
                // Frames with no direction are not steps and are not timed.
                if (direction == "")
                {
                    return;
                }
                double now = clock.Elapsed.TotalSeconds;
                if (last >= 0)
                {
                    // The error is reported minus measured time; for example a timeDiff of 0.50
                    // when 0.45 s passed gives 0.05.
                    errors.Add(timeDiff - (now - last));
                }
                last = now;
            }

            public void AssertInSeconds()
            {
                // Requiring more than 20 intervals keeps the range check from passing on too few
                // steps.
                Assert.True(errors.Count > 20);
                Assert.All(errors, error => Assert.InRange(error, -0.15, 0.15));
            }
        }

        [Fact]
        public void TracesTheLoopThenTurnsRotationIntoDirectionsAndSpeed()
        {
            // Set before the processor is built; the unset case below shows the processor already
            // idle right after construction.
            Environment.SetEnvironmentVariable("CAMERA_FRAMES", Paths.Camera);
            List<string> statuses = new List<string>(), directions = new List<string>();
            double fastest = 0;
            Image<Gray, byte> mask = null;
            StepClock steps = new StepClock();
            ProcessingImage process = new ProcessingImage((original, gray, threshold, angle, timeDiff, velocity, direction, status) =>
            {
                steps.Add(direction, timeDiff);
                statuses.Add(status);
                directions.Add(direction);
                fastest = Math.Max(fastest, velocity);
                // Only the last frame's gray image is kept for the mask check.
                mask = gray;
            });
            process.changeStatus("center");

            // Runs on this thread and returns once the frames run out.
            process.processing();

            // An index above 0 means at least one "center" frame came before the change.
            int closed = statuses.IndexOf("angles");
            Assert.True(closed > 0);
            Assert.All(statuses.Take(closed), status => Assert.Equal("center", status));
            Assert.All(statuses.Skip(closed), status => Assert.Equal("angles", status));
            // The sample turns clockwise first, then the other way.
            Assert.Equal("ff", directions.First(direction => direction != ""));
            Assert.Equal("rw", directions.Last(direction => direction != ""));
            Assert.True(fastest > 0);
            steps.AssertInSeconds();
            Assert.False(process.isProcessing());
            // The mask holds the marker alone: a disc of radius about 14 px at the 250 px scale.
            using (Bitmap bitmap = mask.Bitmap)
            {
                // Reads the pixels row by row: index i is x = i % width, y = i / width.
                List<Color> pixels = Enumerable.Range(0, bitmap.Width * bitmap.Height).Select(i => bitmap.GetPixel(i % bitmap.Width, i / bitmap.Width)).ToList();
                Assert.All(pixels, pixel => Assert.Contains(pixel.R, new[] { 0, 255 }));
                // A disc of radius 14 covers about 3.14 × 196 ≈ 616 pixels, inside 450 to 800.
                Assert.InRange(pixels.Count(pixel => pixel.R == 255), 450, 800);
            }
        }

        [Fact]
        public void TheFirstPartTimesTurnStepsInSeconds()
        {
            Environment.SetEnvironmentVariable("CAMERA_FRAMES", Paths.Camera);
            StepClock steps = new StepClock();
            CreativePowerPoint.ProcessingImage process = new CreativePowerPoint.ProcessingImage((original, gray, threshold, angle, timeDiff, velocity, direction, status) => steps.Add(direction, timeDiff));
            process.changeStatus("center");

            // Its loop ends only when a frame cannot be read, after the last one.
            Record.Exception(() => process.processing());

            steps.AssertInSeconds();
        }

        [Fact]
        public void WithoutACameraNothingRuns()
        {
            // Setting the variable to null removes it from the environment.
            Environment.SetEnvironmentVariable("CAMERA_FRAMES", null);
            bool called = false;
            ProcessingImage process = new ProcessingImage((original, gray, threshold, angle, timeDiff, velocity, direction, status) => called = true);

            Assert.False(process.isProcessing());
            process.processing();
            Assert.False(called);
        }

        [Fact]
        public void CloseEndsTheFrameLoop()
        {
            Environment.SetEnvironmentVariable("CAMERA_FRAMES", Paths.Camera);
            int frames = 0;
            ProcessingImage process = new ProcessingImage((original, gray, threshold, angle, timeDiff, velocity, direction, status) => frames++);
            // The loop runs on its own thread so close can be called from this one.
            Thread loop = new Thread(process.processing);
            loop.Start();
            // Waits for the first frame so close stops a loop that is really running.
            SpinWait.SpinUntil(() => frames > 0, 5000);

            process.close();

            Assert.True(loop.Join(2000));
            // At least one frame shows the loop ran; the upper bound means it did not keep running
            // long after close.
            Assert.InRange(frames, 1, 100);
        }
    }
}
