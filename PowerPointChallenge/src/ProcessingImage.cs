/*
 * Tracks a round coloured marker in camera frames and turns its circling motion into a direction
 * and a speed. processing loops over frames: each frame is shrunk, masked by hue and saturation
 * into a binary image, and searched for convex, roughly round contours. While status is "center",
 * the marker's positions are collected until it returns near its first one, and the middle of
 * their bounding box becomes the pivot. Status then switches to "angles", where each step of at
 * least distanceMin degrees around that pivot sets direction to "ff" or "rw" and feeds a weighted
 * speed history. Each processed frame goes to the callback with the current readings.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using System.Drawing;
using System.Threading;

namespace PowerPointChallenge
{
    partial class ProcessingImage
    {
        private Capture capture;
        private Emgu.CV.Image<Bgr, Byte> originalFrame;
        private Emgu.CV.Image<Gray, Byte> grayFrame;

        //Threshold color[0] = black, color[1] = white
        public double[] threshold;
        /// <summary>
        /// Hue band, low then high, that the frame mask rejects.
        /// </summary>
        private int[] mask;
       
        private PointF previousPoint, actualPoint;
        private PointF centerPoint;
        /// <summary>
        /// Track of marker positions; the last slot is always an empty placeholder, so Length - 1
        /// points are recorded.
        /// </summary>
        private PointF[] points;

        /// <summary>
        /// Serves two roles: the half-width in pixels of the isProximity box, and in "angles" the
        /// minimum step in degrees that counts as movement.
        /// </summary>
        private int distanceMin;

        private double previousAngle, actualAngle;

        private string direction;

        private DateTime previousTime, actualTime;
        
        private TimeSpan timeDifference;
        
        private double previousTimeDiff, actualTimeDiff;

        private Contour<Point> currentContour;

        /// <summary>
        /// Drives the state machine: "center" collects the track, "angles" measures rotation, and
        /// any other value only detects and draws.
        /// </summary>
        private string status;

        private bool isCircle;

        /// <summary>
        /// Speed history, oldest at index 0; only indexes 0 to 4 are read or written.
        /// </summary>
        private double[] velocities;

        private bool capturing;

        private FormCallback callback;

        public ProcessingImage(FormCallback callbackDelegate)
        {
            System.Configuration.AppSettingsReader config = new System.Configuration.AppSettingsReader();
            cameraMode = (int)config.GetValue("cameraMode", typeof(System.Int32));
            framesPerSecond = (int)config.GetValue("framesPerSecond", typeof(System.Int32));
          
            threshold = new double[2];
            threshold[0] = (int)config.GetValue("threshold1", typeof(System.Int32));
            threshold[1] = (int)config.GetValue("threshold2", typeof(System.Int32));
            centerX = (int)config.GetValue("xCenter", typeof(System.Int32));
            centerY = (int)config.GetValue("yCenter", typeof(System.Int32));
            clear = (int)config.GetValue("clear", typeof(System.Int32));
            thresholdRadius = (int)config.GetValue("threshold", typeof(System.Int32));
            minimumRadius = (int)config.GetValue("minimumRadius", typeof(System.Int32));

            this.callback = callbackDelegate;
            // If construction throws NullReferenceException, the message is printed and capture
            // stays null, which isProcessing reports as false.
            if (capture == null)
            {
                try
                {
                    capture = new Capture(cameraMode);
                }
                catch (NullReferenceException excpt)
                {
                    System.Console.WriteLine(excpt.Message);
                }
            }
            this.mask = new int[2] { 20, 160 };
            this.previousPoint = new PointF(0, 0);
            this.actualPoint = new PointF(0, 0);
            this.centerPoint = new PointF();
            this.points = new PointF[1];
            this.distanceMin = 30;
            this.previousTime = DateTime.Now;
            this.actualTime = DateTime.Now;
            this.timeDifference = this.actualTime - this.previousTime;
            this.velocities = new double[5];
            status = "waiting";
            this.direction = "";
            this.capturing = true;
            stop = false;
        }
        
        public void changeStatus(string status)
        {
            this.status = status;
        }

        /// <summary>
        /// Restores tracking state using fixed values rather than the configuration, including
        /// threshold 96/255 and distanceMin 50, and clears status so no tracking runs until a
        /// status is set.
        /// </summary>
        public void reset()
        {
            this.threshold = new double[2] { 96, 255 };
            this.mask = new int[2] { 20, 160};
            this.previousPoint = new PointF(0, 0);
            this.actualPoint = new PointF(0, 0);
            this.centerPoint = new PointF();
            this.points = new PointF[1];
            this.distanceMin = 50;
            this.previousTime = DateTime.Now;
            this.actualTime = DateTime.Now;
            this.timeDifference = this.actualTime - this.previousTime;
            this.velocities = new double[10];
            this.status = "";
            this.direction = "";
        }

        /// <summary>
        /// Runs until a frame cannot be read or close() is called, calling back once per frame; it
        /// blocks, so it must not run on the UI thread.
        /// </summary>
        public void processing()
        {
            // capturing turns false only when a frame cannot be read; stop is set from outside the
            // shown methods.
            while (this.capturing && !stop)
            {
                //framesPerSeconde é o controle da quantidade de  vezes que o programa processa uma imagem por segundo
                //esse controle é feito pres slep que entra como delay no final de cada processamento.
                if (framesPerSecond != 0)
                {
                    initDate = DateTime.Now;
                }

                try
                {
                    // A null frame or a null capture fails inside this try, so it also ends the
                    // loop.
                    Emgu.CV.Image<Bgr, Byte> frame = capture.QueryFrame();
                    // Contour areas and pixel distances below are measured at this reduced scale.
                    this.originalFrame = frame.Resize(250, 250, INTER.CV_INTER_AREA, true);
                }
                catch (Exception) {
                    this.capturing = false;
                    break;
                }

                using (Image<Hsv, Byte> hsv = originalFrame.Convert<Hsv, Byte>())
                {
                    // Channels are hue, saturation and value; hue pixels inside the mask band
                    // become 255, and the Not below flips them, so only hues outside 20 to 160
                    // survive.
                    Image<Gray, Byte>[] channels = hsv.Split();

                    //Inner color
                    CvInvoke.cvInRangeS(channels[0], new MCvScalar(this.mask[0]), new MCvScalar(this.mask[1]), channels[0]);
                    channels[0]._Not();

                    // Saturation above threshold[0] becomes threshold[1]; the And then keeps only
                    // pixels that pass both the hue and the saturation tests.
                    channels[1]._ThresholdBinary(new Gray(this.threshold[0]), new Gray(this.threshold[1]));
                    CvInvoke.cvAnd(channels[0], channels[1], channels[0], System.IntPtr.Zero);

                    // channels[0] is not disposed, because it becomes grayFrame and is handed to
                    // the callback.
                    channels[1].Dispose();
                    channels[2].Dispose();

                    this.grayFrame = channels[0];
                }

                using (MemStorage storage = new MemStorage()) //allocate storage for contour approximation
                    for (Contour<Point> contours = grayFrame.FindContours(CHAIN_APPROX_METHOD.CV_CHAIN_APPROX_SIMPLE, RETR_TYPE.CV_RETR_LIST, storage); contours != null; contours = contours.HNext)
                    {
                        // A tolerance of 10% of the perimeter gives a coarse polygon, so a round
                        // blob reduces to a few vertices.
                        this.currentContour = contours.ApproxPoly(contours.Perimeter * 0.1, storage);
                        this.isCircle = false;

                        // Requires at least 4 vertices, convexity and more than 200 pixels of
                        // area, which rejects thin or small shapes.
                        if (currentContour.Total >= 4 && currentContour.Convex && currentContour.Area > 200)
                        {
                            int x1 = 0, y1 = 0;

                            foreach (Point p in currentContour.ToArray())
                            {
                                x1 += p.X;
                                y1 += p.Y;
                            }

                            // Integer mean of the vertices, used as the shape's centre for the
                            // roundness test.
                            x1 = x1 / currentContour.Total;
                            y1 = y1 / currentContour.Total;

                            this.isCircle = true;

                            foreach (Point p in currentContour.ToArray())
                            {
                                int XDiff = Math.Abs(x1 - p.X),
                                    YDiff = Math.Abs(y1 - p.Y);

                                // Vertices on the same row or column as the mean are skipped.
                                if (XDiff != 0 && YDiff != 0)
                                {
                                    int xyDist = (int)Math.Sqrt(Math.Pow(XDiff, 2) + Math.Pow(YDiff, 2));

                                    int dist = (int)Math.Sqrt(Math.Pow(Math.Abs(currentContour[0].X - x1), 2) + Math.Pow(Math.Abs(currentContour[0].Y - y1), 2));

                                    // Each vertex must lie within a factor of 1.4 of the first
                                    // vertex's distance from the mean; for example, with dist 20,
                                    // a vertex at 10 fails because 10 × 1.4 = 14 < 20.
                                    if (xyDist * 1.4 < dist || xyDist / 1.4 > dist)
                                    {
                                        this.isCircle = false;
                                        break;
                                    }
                                }
                            }

                            if(isCircle)
                            {
                                // The marker position is the bounding-box centre, not the vertex
                                // mean.
                                this.actualPoint.X = currentContour.BoundingRectangle.X + currentContour.BoundingRectangle.Width/2;
                                this.actualPoint.Y = currentContour.BoundingRectangle.Y + currentContour.BoundingRectangle.Height/2;
                                if (this.status.Equals("center"))
                                {
                                    // A point is recorded only when it leaves the distanceMin box
                                    // around the last recorded point; otherwise actualPoint falls
                                    // back to that point, so the track holds spaced samples.
                                    if (!this.isProximity(this.actualPoint, this.previousPoint))
                                    {
                                        if (this.actualPoint.X > 0 && this.actualPoint.Y > 0)
                                        {
                                            // Fills the placeholder slot, then grows the array so
                                            // a new empty slot stays at the end.
                                            this.points[this.points.Length - 1] = this.actualPoint;
                                            Array.Resize(ref this.points, this.points.Length + 1);
                                            
                                            this.previousPoint.X = this.actualPoint.X;
                                            this.previousPoint.Y = this.actualPoint.Y;
                                        }
                                        else
                                        { 
                                            this.actualPoint.X = this.previousPoint.X;
                                            this.actualPoint.Y = this.previousPoint.Y;
                                        }
                                    }
                                    else
                                    {
                                        this.actualPoint.X = this.previousPoint.X;
                                        this.actualPoint.Y = this.previousPoint.Y;
                                    }
                                }
                                else if (this.status.Equals("angles")) {
                                    // Small jitter is snapped back to the previous point, which
                                    // gives a zero angle and so counts as no movement.
                                    if (isProximity(this.actualPoint, this.previousPoint))
                                    {
                                        this.actualPoint.X = this.previousPoint.X;
                                        this.actualPoint.Y = this.previousPoint.Y;
                                    }
                                }
                            }
                        }

                        // The loop closes once at least two points are recorded and the marker is
                        // back within distanceMin of the first one.
                        if (this.status.Equals("center") && isCircle && points.Length > 2 && (isProximity(this.actualPoint, this.points[0])))
                        {
                            float rightPoint = 0,
                                bottomPoint = 0,
                                leftPoint = 0,
                                topPoint = 0;

                           // The loop stops before the placeholder, and a zero extreme counts as
                           // unset; recorded points always have positive coordinates, so zero
                           // never stands for a real value.
                           for (int i = 0; i < points.Length - 1; i++)
                            {
                                if (this.points[i].X > rightPoint || rightPoint == 0)
                                {
                                    rightPoint = this.points[i].X;
                                }

                                if (this.points[i].Y > bottomPoint || bottomPoint == 0)
                                {
                                    bottomPoint = this.points[i].Y;
                                }

                                if (this.points[i].X < leftPoint || leftPoint == 0)
                                {
                                    leftPoint = this.points[i].X;
                                }

                                if (this.points[i].Y < topPoint || topPoint == 0)
                                {
                                    topPoint = this.points[i].Y;
                                }
                            }

                            RectangleF rectangle = new RectangleF();

                            rectangle.X = leftPoint;
                            rectangle.Y = topPoint;
                            rectangle.Size = new SizeF(rightPoint - leftPoint, bottomPoint - topPoint);

                            // This is the midpoint of the extremes; for example, left 40 and right
                            // 120 give a centre X of 80.
                            this.centerPoint.X = rightPoint - rectangle.Width / 2;
                            this.centerPoint.Y = bottomPoint - rectangle.Height / 2;

                            // Switches to rotation tracking and tightens distanceMin to 5, both as
                            // a pixel box and as a degree threshold.
                            this.status = "angles";
                            distanceMin = 5;

                            this.originalFrame.Draw(new Rectangle((int)rectangle.X, (int)rectangle.Y, (int)rectangle.Width, (int)rectangle.Height), new Bgr(Color.Blue), 3);

                            this.originalFrame.Draw(new CircleF(this.centerPoint,3), new Bgr(Color.Blue), 3);
                        }

                        if (this.status.Equals("angles") && isCircle) {
                            // The sign is dropped here and read again below to choose the
                            // direction.
                            this.actualAngle = Math.Round(Math.Abs(getAngleBetweenPoints(this.actualPoint, this.previousPoint, this.centerPoint)),1);
                            
                            if (this.actualAngle >= this.distanceMin)
                            {
                                if (getAngleBetweenPoints(this.actualPoint, this.previousPoint, this.centerPoint) < 0) {
                                    direction = "rw";
                                }
                                else if (getAngleBetweenPoints(this.actualPoint, this.previousPoint, this.centerPoint) > 0) {
                                    direction = "ff";
                                }

                                // previousPoint and previousTime move only when a step is
                                // accepted, so slow motion accumulates until it reaches
                                // distanceMin degrees.
                                this.actualTime = DateTime.Now;

                                this.timeDifference = this.actualTime - this.previousTime;

                                // Whole time in seconds to one decimal: 1 s 250 ms gives 1.2; a step
                                // under 50 ms gives 0, which records no speed.
                                this.actualTimeDiff = Math.Round(this.timeDifference.TotalSeconds,1);

                                if (this.actualTimeDiff > 0)
                                {
                                    // The rate is in degrees per second; for example, 12 degrees
                                    // over 0.4 s gives 30, and with a history of all 10s it is
                                    // smoothed to (30 + 10) / 11 = 3.6 before being stored.
                                    this.addVelocity(this.getVelocityAverage(this.actualAngle / this.actualTimeDiff));
                                }

                                this.previousPoint.X = actualPoint.X;
                                this.previousPoint.Y = actualPoint.Y;

                                this.previousTime = this.actualTime;
                                this.previousAngle = this.actualAngle;
                                this.previousTimeDiff = this.actualTimeDiff;
                            }
                            else
                            {
                                // Below the threshold, direction is cleared, a smoothed zero is
                                // pushed so the speed decays, and the last accepted angle is
                                // restored for reporting.
                                this.direction = "";
                                this.addVelocity(this.getVelocityAverage(0));
                                this.actualAngle = this.previousAngle;
                            }
                        }

                        if (isCircle) {
                            this.originalFrame.Draw(new CircleF(this.actualPoint, 1), new Bgr(Color.Green), 3);
                        }
                    }
                // Called once per frame after all contours are handled; if nothing was detected,
                // the values from earlier frames are sent again.
                callback.Invoke(originalFrame, grayFrame, this.threshold, this.actualAngle, this.actualTimeDiff, this.getVelocityAverage(), this.direction, this.status);
                //delay adicionado para preservar a fps da camera.
                if (framesPerSecond != 0)
                {
                    // Pauses so that fewer frames are processed per second; for example,
                    // framesPerSecond 15 gives 1000 − 500 = 500 ms and 30 gives no pause.
                    Thread.Sleep(System.TimeSpan.FromMilliseconds(1000 - ((double)1000 / 30 * framesPerSecond)));
                }
            }
        }


        /// <summary>
        /// Shifts the history one slot toward index 0, dropping the oldest value and storing the
        /// newest at index 4.
        /// </summary>
        private void addVelocity(double velocity) {
            this.velocities[0] = this.velocities[1];
            this.velocities[1] = this.velocities[2];
            this.velocities[2] = this.velocities[3];
            this.velocities[3] = this.velocities[4];
            this.velocities[4] = velocity;

        }

        /// <summary>
        /// Adds the new value to the history weighted 0, 0.1, 0.2, 0.3 and 0.4 from oldest to
        /// newest, then divides by 11 and rounds to one decimal.
        /// </summary>
        private double getVelocityAverage(double velocity)
        {
            double total = velocity;
            double pond = 0;
            for (int i = 0; i < 5; i++)
            {
                total += this.velocities[i]*pond;
                pond += 0.1;
            }
            return Math.Round(total / 11,1);
        }

        /// <summary>
        /// Uses weights 0 to 0.24 in steps of 0.06 and divides by 10, so a history of all 10s gives
        /// 0.6.
        /// </summary>
        private double getVelocityAverage()
        {
            double total = 0;
            double pond = 0;
            for (int i = 0; i < 5; i++)
            {
                total += this.velocities[i]*pond;
                pond += 0.06;
            }
            return Math.Round(total / 10, 1);
        }

        /// <summary>
        /// Tests a square box, not a circle, with strict bounds; with distanceMin 30, (129, 70) is
        /// not near (100, 100) because 70 is not above 70.
        /// </summary>
        private bool isProximity(PointF p1, PointF p2)
        {
            if (p1.X < p2.X + this.distanceMin && p1.X > p2.X - this.distanceMin && p1.Y < p2.Y + this.distanceMin && p1.Y > p2.Y - this.distanceMin)
            {
                return true;
            }
            return false;
        }

        private double getAngleBetweenPoints(PointF P1, PointF P2, PointF center)
        {
            // Tangent of the angle between two lines, (m1 - m2) / (1 + m1*m2), with both slopes
            // multiplied out so a line straight above or below the centre stays finite;
            // perpendicular lines give a zero denominator, so 90 degrees.
            double gradient = ((double)(P1.Y - center.Y) * (P2.X - center.X) - (double)(P2.Y - center.Y) * (P1.X - center.X)) / ((double)(P1.X - center.X) * (P2.X - center.X) + (double)(P1.Y - center.Y) * (P2.Y - center.Y));
            // Atan keeps the result between −90 and 90 degrees, and its sign decides "rw" or "ff".
            double angle = (Math.Atan(gradient) * 180) / Math.PI;
            return angle;
        }

        public bool isProcessing()
        {
            // False when the camera could not be opened or when reading a frame has failed.
            return capture != null && capturing;
        }
    }
}
