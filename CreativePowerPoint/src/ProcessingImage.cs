/*
 * Tracks a strongly saturated, roughly round marker in webcam video and turns its circular
 * movement into a turning direction and a speed. processing() loops over frames. It masks each
 * frame by hue and saturation, tests the contours for a convex shape whose vertices sit at a
 * similar distance from their average, and takes that shape's centre as the tracked point. The
 * status string holds the tracking phase. In "center" the user traces a loop whose bounding box
 * gives a pivot, and in "angles" the angle swept around that pivot between accepted points is
 * measured. Speeds go through a five-slot weighted history, and each frame is handed to the form
 * callback with the current results.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Emgu.CV;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using PowerPointChallenge;

namespace CreativePowerPoint
{
    /// <summary>
    /// Owns the camera and all tracking state. reset() restores the tuning values and histories but
    /// leaves the camera as it is.
    /// </summary>
    class ProcessingImage
    {
        private Capture capture;
        private Image<Bgr, byte> originalFrame;
        private Image<Gray, byte> grayFrame;
        /// <summary>
        /// Lower and upper values for the binary threshold on the saturation channel. It is also
        /// passed back to the form in every callback.
        /// </summary>
        public double[] threshold;
        /// <summary>
        /// Hue band in OpenCV's 8-bit hue units. Pixels whose hue lies inside it are removed from
        /// the mask.
        /// </summary>
        private int[] mask;
        private PointF previousPoint, actualPoint, centerPoint;
        /// <summary>
        /// Points accepted during the "center" phase. The last slot is always the empty one to be
        /// filled next, so loops stop at Length - 1, and Length &gt; 2 means at least two stored
        /// points.
        /// </summary>
        private PointF[] points;
        /// <summary>
        /// Has two units. It is the pixel half-width of the square used by isProximity(), and once
        /// status is "angles" it is also the smallest angle, in degrees, counted as a move.
        /// </summary>
        private int distanceMin;
        private double previousAngle, actualAngle;
        /// <summary>
        /// "ff" for a positive angle, "rw" for a negative one, and empty when the last frame had no
        /// move.
        /// </summary>
        private String direction;
        private DateTime previousTime, actualTime;
        private TimeSpan timeDifference;
        private double previousTimeDiff, actualTimeDiff;
        private Contour<Point> currentContour;
        /// <summary>
        /// Phase of the tracking. Only "center" and "angles" change what processing() does with the
        /// tracked point.
        /// </summary>
        private string status;
        private Boolean isCircle;
        /// <summary>
        /// Recent smoothed speeds in degrees per second, oldest first and newest at index 4.
        /// </summary>
        private Double[] velocities;
        private FormCallback callback;

        public ProcessingImage(FormCallback callbackDelegate)
        {
            callback = callbackDelegate;
            // Capture(0) opens the first camera. If it throws a NullReferenceException the
            // assignment never happens, so capture stays null and processing() returns at once.
            if (capture == null)
            {
                try
                {
                    // Inicializa o acesso a webcam
                    capture = new Capture(0);
                }
                catch (NullReferenceException ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }

            // Inicializa as variáveis de processamento
            this.threshold = new Double[2];
            threshold[0] = 96;
            threshold[1] = 255;

            mask = new int[2];
            mask[0] = 20;
            mask[1] = 160;

            previousPoint.X = 0;
            previousPoint.Y = 0;
            actualPoint.X = 0;
            actualPoint.Y = 0;
            centerPoint = new PointF();
            points = new PointF[1];
            // Pixel tolerance for the "center" phase. It is replaced by 5 when the phase switches
            // to "angles".
            distanceMin = 30;

            previousTime = DateTime.Now;
            actualTime = DateTime.Now;
            timeDifference = (actualTime - previousTime);
            velocities = new Double[5];
            status = "";
            direction = "";
        }

        /// <summary>
        /// Any value other than "center" or "angles" leaves the point tracked and drawn without
        /// storing points or measuring angles.
        /// </summary>
        public void changeStatus(String status)
        {
            this.status = status;
        }
    
        /*
         * Reseta as configurações ao status inicial.
         */
        public void reset()
        {
            // Inicializa as variáveis de processamento
            this.threshold = new Double[2];
            threshold[0] = 96;
            threshold[1] = 255;

            mask = new int[2];
            mask[0] = 20;
            mask[1] = 160;

            previousPoint.X = 0;
            previousPoint.Y = 0;
            actualPoint.X = 0;
            actualPoint.Y = 0;
            centerPoint = new PointF();
            points = new PointF[1];
            distanceMin = 50;

            previousTime = DateTime.Now;
            actualTime = DateTime.Now;
            timeDifference = (actualTime - previousTime);
            velocities = new Double[10];
            status = "";
            direction = "";
        }
    
        /*
         * Processamento do vídeo da câmera.
         * Mascara os frames em escala de cinza do vídeo obtido para obter 
         * a tela branca com o extreme negro segurado pelo usuario, após uma
         * área de pesquisa de contornos é encontrada e caso possua quatro lados
         * um circulo é desenhado capitando o centro do contorno. Fazendo o primeiro
         * movimento será setado um ponto de referencia, com base nesse ponto é calculado
         * os valores de velocidade e direção atraves dos proximos movimentos.Esses dados são enviados
         * atraves do callback.
         */
        public void processing()
        {
            // Without a camera this returns at once; otherwise the loop never returns, so it blocks
            // whichever thread calls processing(). The form receives one callback per frame.
            while (capture != null)
            {
                // Every frame is scaled into 350x350, so all pixel tolerances and the area limit
                // below refer to that size.
                originalFrame = capture.QueryFrame().Resize(350, 350, Emgu.CV.CvEnum.INTER.CV_INTER_CUBIC, true);
                using (Image<Hsv, Byte> imageHSV = originalFrame.Convert<Hsv, Byte>())
                {

                    Image<Gray, byte>[] channels = imageHSV.Split(); //split image into channels
                    // Sets hue pixels inside mask[0]..mask[1] to 255 and the rest to 0, writing
                    // the result back into the hue channel.
                    CvInvoke.cvInRangeS(channels[0], new MCvScalar(mask[0]), new MCvScalar(mask[1]), channels[0]);
                    // Inverting keeps only hues outside the band.
                    channels[0]._Not();
                    channels[1]._ThresholdBinary(new Gray(threshold[0]), new Gray(threshold[1]));
                    // The final mask is white only where the hue falls outside the band and the
                    // saturation passes threshold[0].
                    CvInvoke.cvAnd(channels[0], channels[1], channels[0], IntPtr.Zero);
                    channels[1].Dispose();
                    channels[2].Dispose();
                    // The masked hue channel is kept rather than disposed because it is both
                    // searched for contours and sent to the callback.
                    grayFrame = channels[0];

                }
                using (MemStorage storage = new MemStorage())
                    for (Contour<Point> contours = grayFrame.FindContours(Emgu.CV.CvEnum.CHAIN_APPROX_METHOD.CV_CHAIN_APPROX_SIMPLE, Emgu.CV.CvEnum.RETR_TYPE.CV_RETR_LIST, storage); contours != null; contours = contours.HNext)
                    {
                        // Simplifies each contour with a tolerance of 10% of its perimeter, so a
                        // round blob collapses to a few vertices.
                        currentContour = contours.ApproxPoly(contours.Perimeter * 0.1, storage);
                        isCircle = false;
                        if (currentContour.Total >= 4)
                        {
                            if (currentContour.Convex && currentContour.Area > 200)
                            {
                                int sumx = 0, sumy = 0;
                                foreach (Point pt in currentContour.ToArray())
                                {
                                    sumx += pt.X;
                                    sumy += pt.Y;
                                }

                                // Integer average of the vertices, used as the shape's centre for
                                // the roundness test.
                                sumx /= currentContour.Total;
                                sumy /= currentContour.Total;
                                isCircle = true;
                                // The shape counts as round only if each vertex's distance from
                                // the centre lies within a factor of 1.4 of vertex 0's distance.
                                // With a reference distance of 20, a vertex at 15 passes (15*1.4 =
                                // 21) and one at 14 fails (19.6 < 20).
                                foreach (Point pt in currentContour.ToArray())
                                {
                                    int valx, valy, radius, distance;
                                    valx = Math.Abs(sumx - pt.X);
                                    valy = Math.Abs(sumy - pt.Y);

                                    // Vertices level with the centre on either axis are skipped.
                                    if (valx != 0 && valy != 0)
                                    {
                                        radius = (int)Math.Sqrt(Math.Pow(valx, 2) + Math.Pow(valy, 2));
                                        distance = (int)Math.Sqrt(Math.Pow(Math.Abs(currentContour[0].X - sumx), 2) + Math.Pow(Math.Abs(currentContour[0].Y - sumy), 2));

                                        if ((radius * 1.4 < distance) || (radius / 1.4) > distance)
                                        {
                                            isCircle = false;
                                            break;
                                        }
                                    }
                                }
                                if (isCircle)
                                {

                                    // The tracked point is the centre of the bounding rectangle,
                                    // not the vertex average used above.
                                    actualPoint.X = currentContour.BoundingRectangle.X + (currentContour.BoundingRectangle.Width / 2);
                                    actualPoint.Y = currentContour.BoundingRectangle.Y + (currentContour.BoundingRectangle.Height / 2);

                                    if (status.Equals("center"))
                                    {
                                        // A point is stored only after it leaves the square of
                                        // distanceMin around the last stored point; otherwise it
                                        // snaps back to that point.
                                        if (!isProximity(actualPoint, previousPoint))
                                        {
                                            // A point with a zero coordinate is not stored, which
                                            // also keeps the 0 sentinel used in the bounding box
                                            // loop below valid.
                                            if (actualPoint.X > 0 && actualPoint.Y > 0)
                                            {
                                                points[points.Length - 1] = actualPoint;
                                                Array.Resize(ref points, points.Length + 1);
                                                previousPoint.X = actualPoint.X;
                                                previousPoint.Y = actualPoint.Y;
                                            }
                                            else
                                            {
                                                actualPoint.X = previousPoint.X;
                                                actualPoint.Y = previousPoint.Y;
                                            }

                                        }
                                        else
                                        {
                                            actualPoint.X = previousPoint.X;
                                            actualPoint.Y = previousPoint.Y;
                                        }
                                    }
                                    else
                                    {
                                        if (status.Equals("angles"))
                                        {
                                            // Small jitter in "angles" snaps the point back, so
                                            // the angle below becomes 0 and counts as no move.
                                            if (isProximity(actualPoint, previousPoint))
                                            {
                                                actualPoint.X = previousPoint.X;
                                                actualPoint.Y = previousPoint.Y;
                                            }
                                        }
                                    }

                                }

                            }

                        }
                        if (status.Equals("center"))
                        {
                            if (isCircle)
                            {
                                // The loop is closed when the marker returns near the first stored
                                // point after at least two points were recorded.
                                if (points.Length > 2 && isProximity(actualPoint, points[0]))
                                {

                                    // Zero marks an unset bound, so the first point fills all
                                    // four.
                                    float maxx = 0, maxy = 0, minx = 0, miny = 0;

                                    for (int i = 0; i < points.Length - 1; i++)
                                    {
                                        if (points[i].X > maxx || maxx == 0) maxx = points[i].X;
                                        if (points[i].Y > maxy || maxy == 0) maxy = points[i].Y;
                                        if (points[i].X < minx || minx == 0) minx = points[i].X;
                                        if (points[i].Y < miny || miny == 0) miny = points[i].Y;
                                    }

                                    RectangleF rect = new RectangleF();
                                    rect.X = minx;
                                    rect.Y = miny;
                                    rect.Size = new SizeF(maxx - minx, maxy - miny);

                                    // The pivot is the centre of the bounding box of the traced
                                    // loop.
                                    centerPoint.X = maxx - (rect.Width / 2);
                                    centerPoint.Y = maxy - (rect.Height / 2);

                                    status = "angles";
                                    // From here on distanceMin is read as 5 degrees and as a
                                    // 5-pixel proximity square.
                                    distanceMin = 5;

                                    originalFrame.Draw(new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height), new Bgr(Color.Blue), 3);
                                    originalFrame.Draw(new CircleF(centerPoint, 3), new Bgr(Color.Blue), 3);

                                }
                            }
                        }
                        if (status.Equals("angles"))
                        {
                            if (isCircle)
                            {
                                // Absolute angle swept around the pivot since the last accepted
                                // point, rounded to 0.1 degree.
                                actualAngle = Math.Round(Math.Abs(getAngleBetweenPoints(actualPoint, previousPoint, centerPoint)), 1);
                                if (actualAngle >= distanceMin)
                                {
                                    if (getAngleBetweenPoints(actualPoint, previousPoint, centerPoint) < 0)
                                    {
                                        direction = "rw";
                                    }
                                    else
                                    {

                                        if (getAngleBetweenPoints(actualPoint, previousPoint, centerPoint) > 0)
                                        {
                                            direction = "ff";

                                        }

                                    }

                                    actualTime = DateTime.Now;
                                    // Elapsed time since the last accepted move, rounded to 0.1 s.
                                    // Moves less than 0.05 s apart round to 0 and add no velocity.
                                    timeDifference = (actualTime - previousTime);
                                    actualTimeDiff = Math.Round(timeDifference.TotalSeconds, 1);
                                    if (actualTimeDiff > 0)
                                    {
                                        // Raw speed in degrees per second. For example, 10 degrees
                                        // in 0.5 s gives 20, which is smoothed and then stored.
                                        addVelocity(getVelocityAverage(actualAngle / actualTimeDiff));
                                    }

                                    previousPoint.X = actualPoint.X;
                                    previousPoint.Y = actualPoint.Y;
                                    previousTime = actualTime;
                                    previousAngle = actualAngle;
                                    previousTimeDiff = actualTimeDiff;

                                }
                                else
                                {
                                    // Below the minimum angle the frame counts as still. A
                                    // smoothed 0 is pushed so the average decays, and the last
                                    // real angle is reported again.
                                    direction = "";
                                    addVelocity(getVelocityAverage(0));
                                    actualAngle = previousAngle;
                                }
                            }
                        }
                        if (isCircle)
                        {
                            originalFrame.Draw(new CircleF(actualPoint, 1), new Bgr(Color.Green), 3);
                        }

                    }

                // Called once per frame after all contours are handled. The frame carries the
                // drawings, and the reported speed is the weighted average of the stored history.
                callback.Invoke(originalFrame, grayFrame, threshold, actualAngle, actualTimeDiff, getVelocityAverage(), direction, status);
                
            }
        }

        /*
         * Método que faz a média da velocidade calculada, isso é necessario
         * porque a webcam tem um delay entre fotos da captura de video,
         * o retorno da imagem não é um fluxo direto de video.
         */
        private void addVelocity(Double velocity)
        {
            // Shifts the history one slot toward index 0, dropping the oldest value and putting
            // the new one last.
            velocities[0] = velocities[1];
            velocities[1] = velocities[2];
            velocities[2] = velocities[3];
            velocities[3] = velocities[4];
            velocities[4] = velocity;
        }

        private double getVelocityAverage(double velocity)
        {
            // Weights the history 0, 0.1, 0.2, 0.3 and 0.4 from oldest to newest, adds the new
            // value at full weight and divides by 11. With every slot at 20 and a new value of 30,
            // this gives (30 + 20) / 11 = 4.5.
            Double total = velocity,peso = 0;
            for (int i = 0; i < 5; i++)
            {
                total +=velocities[i] * peso;
                peso += 0.1;
            }
            return Math.Round(total / 11, 1);
        }

        private double getVelocityAverage()
        {
            // Weights the history 0, 0.06, 0.12, 0.18 and 0.24 from oldest to newest and divides
            // by 10. With every slot at 20, this gives 12 / 10 = 1.2.
            Double total = 0, peso = 0;
            for (int i = 0; i < 5; i++)
            {
                total += velocities[i] * peso;
                peso += 0.06;
            }
            return Math.Round(total / 10, 1);
        }

        /*
         * Verifica a proximidade de um ponto com o outro.
         * Precisão configurada na variavel distanceMin.
         */
        private Boolean isProximity(PointF p1, PointF p2)
        {
            
            // True only when both the x and y gaps are strictly below distanceMin, a square rather
            // than a circle. With distanceMin 30, (100,100) is near (120,85) but not near
            // (130,100).
            if (p1.X >= (p2.X + distanceMin) || p1.X <= (p2.X - distanceMin) || p1.Y >= (p2.Y + distanceMin) || p1.Y <= (p2.Y - distanceMin))
            {
                return false;
            }
            else
            {
                return true;
            }

        }

        /*
         * Retorna o angulo entre dois pontos baseado em um centro.
         */
        private double getAngleBetweenPoints(PointF P1, PointF P2, PointF center)
        {
            // This uses the tangent of the angle between two lines through the centre: (m1 - m2) /
            // (1 + m1*m2), with both slopes multiplied out so a vertical line stays finite. Atan
            // limits the result to -90..90 degrees, and its sign gives the turning direction.
            Double t1 = ((Double)(P1.Y - center.Y) * (P2.X - center.X) - (Double)(P2.Y - center.Y) * (P1.X - center.X)) / ((Double)(P1.X - center.X) * (P2.X - center.X) + (Double)(P1.Y - center.Y) * (P2.Y - center.Y));
            // For a pivot at (0,0), P1 at (10,10) and P2 at (10,0), t1 = 100 / 100 = 1, which
            // gives 45 degrees. The sign follows image coordinates, where y grows downward.
            Double ang = Math.Atan(t1) * 180 / Math.PI;
            return ang;
        }

        /*
         * Calculo de distancia entre dois pontos.
         */
        private double getDistanceBetweenPoints(PointF P1, PointF P2)
        {
            // Straight-line distance between the two points, in pixels.
            return  Math.Sqrt(Math.Pow((P2.X - P1.X), 2) + Math.Pow((P2.Y - P1.Y), 2));

        }
        
    }
}
