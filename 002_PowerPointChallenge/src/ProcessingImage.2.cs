using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;

using Emgu.CV;
using Emgu.CV.Structure;
using Emgu.Util;

namespace PowerPointChallenge
{
    //essa classe é a thread filha que processa a imagem.
    partial class ProcessingImage
    {
        private Capture cap;

        private FormCallback lectorForm;

        private bool stop;

        //variaveis que contêm os parâmetros dos processamento de binarização e encontrar objeto.
        public double[] threshold;

        public int centerX;

        public int centerY;

        public int clear;

        public int thresholdRadius;

        public int minimumRadius;

        //variáveis que controla o frame por segundo e o status do processo
        public int framesPerSecond;

        public DateTime initDate;

        private String status;
        //construtor que recebe a callback para o formulário e todas as variáveis das configurações.

        public void reset()
        {
            // With "running" the frame loop processes nothing until the status becomes "center". A
            // new capture for cameraMode is opened on each call.
            this.status = "running";
            cap = new Capture(cameraMode);
        }

        public void changeStatus(string status){
            this.status = status;
        }

        public bool isProcessing() { 
            return cap!=null;
        }

        /// <summary>
        /// AppSettingsReader.GetValue throws when a key is missing or cannot be converted, so every
        /// key read here must exist in App.config.
        /// </summary>
        public ProcessingImage(FormCallback frmCallback)
        {
            System.Configuration.AppSettingsReader config = new System.Configuration.AppSettingsReader();
            cameraMode = (int)config.GetValue("cameraMode", typeof(System.Int32));
            framesPerSecond = (int)config.GetValue("framesPerSecond", typeof(System.Int32));
          
            threshold = new double[2];
            // "024" in App.config converts to 24.
            threshold[0] = (int)config.GetValue("threshold1", typeof(System.Int32));
            threshold[1] = (int)config.GetValue("threshold2", typeof(System.Int32));
            centerX = (int)config.GetValue("xCenter", typeof(System.Int32));
            centerY = (int)config.GetValue("yCenter", typeof(System.Int32));
            clear = (int)config.GetValue("clear", typeof(System.Int32));
            thresholdRadius = (int)config.GetValue("threshold", typeof(System.Int32));
            minimumRadius = (int)config.GetValue("minimumRadius", typeof(System.Int32));
           

          
            // The loop analyses nothing in "waiting" unless process() returns true.
            status = "waiting";
            
                
            lectorForm = frmCallback;
            stop = false;
        }

        /*
         * stop é usado para finalizar o thread tanto pelo power point como o form.
         * também existe um método que abstrai o stop.
        */
        public void close() {
            // Checked once per loop pass, so the current frame finishes first.
            stop = true;
        }

        /*
         * Essa é a classe máxima do código que é executada enquanto não é finalizado o programa.
         */ 
        public void processing()
        {
            while (!stop)
            {
                //framesPerSeconde é o controle da quantidade de  vezes que o programa processa uma imagem por segundo
                //esse controle é feito pres slep que entra como delay no final de cada processamento.
                if (framesPerSecond != 0)
                {
                    initDate = new DateTime(DateTime.Now.Ticks);
                }

                //essa variável é verificada no final pela fps de saída do power point.
                double velocity = 0;

                                
                if (initDate != null)
                {
                    //Caso a captura seja bem sucedida, inicia o processamento da imagem original.
                    if (cap != null && cap.QueryFrame() != null)
                    {
                        // && binds tighter than ||. Any frame passes in "center"; in "waiting" a
                        // frame passes only when process() is true.
                        if (status == "center" || status == "waiting" && process())
                        {
                            highLightCenter();
                            // Each QueryFrame call reads from the camera again, so the tested,
                            // analysed and displayed frames can differ. PyrDown then PyrUp keeps
                            // the size and smooths the image.
                            Image<Gray, Byte> grayFrame = cap.QueryFrame().PyrDown().PyrUp().Convert<Gray, Byte>();
                            //Caso esteja em saída "régua", desenha sobre a imagem.
                            if (status == "ruler")
                            {
                                DrawRuler(grayFrame);
                            }
                            //obter as horas para
                            DateTime endDate = new DateTime(DateTime.Now.Ticks);
                            // The timeDiff divisor uses DateTime.MaxValue's Day 31 and Second 59:
                            // 961 + 31 + 59 = 1051. Under one second elapsed gives 1051/1051 = 1;
                            // two seconds give 1049/1051, about 0.998.
                            TimeSpan ts = endDate.Subtract(initDate);

                            //Cálcula a diferença de tempo no último frame com o do frame atual.
                            double timeDiff = ((Math.Pow(DateTime.MaxValue.Day, 2) + DateTime.MaxValue.Day + (double)DateTime.MaxValue.Second) - (Math.Pow(ts.Days, 2) + ts.Days + (double)ts.Seconds)) / ((Math.Pow(DateTime.MaxValue.Day, 2) + DateTime.MaxValue.Day + (double)DateTime.MaxValue.Second));
                            double angle = 0;
                            if (status != "waiting")
                            {
                                //função que trabalha desenvolve o algorítmo de obter angulo e seno
                                velocity = findAngle(grayFrame, ref angle);
                            }
                            
                            //se o estado for espera a velocidade será 0.
                            if (status == "waiting")
                            {
                                velocity = 0;
                            }
                            //associa a velocidade para 0 se tiver problemas na imagem
                            else if (velocity < 0)
                            {
                                velocity = 0;
                            }


                            //caso o status seja base ou angles a direção será espera
                            //se for center a direção é near
                            //angles A esquerda.
                            string direction = "waiting";
                            // At exactly 0.7 in "center" this branch wins. "near" makes Controller
                            // restart the show.
                            if (status == "center" && velocity <= 0.7)
                            {
                                direction = "near";
                            }
                            else if (status == "base" || status == "angles" || velocity >= 0.7)
                            {
                                if (angle > angleLeftMax)
                                {
                                    direction = "left";
                                }
                                else if (angle < angleRightMax)
                                {
                                    direction = "right";
                                }
                                else if (velocity < 0.5)
                                {
                                    // Controller ignores "a"; it acts only on "near", "left" and
                                    // "right".
                                    direction = "a";
                                }

                            }

                            // Always "angles", which is what lets the form move from "center" to
                            // "running".
                            string calibrationStatus = checkCalibration();

                            //obtém a nova matriz com o modo binarizado que é necessário para apresentar no formulário.
                            Image<Gray, Byte> binFrame = binarizationFrame(grayFrame);
                            
                            //dispara o delegate que cria o evento de renderização das imagens
                            lectorForm(cap.QueryFrame(), binFrame, threshold, angle, timeDiff, velocity, direction, calibrationStatus);
                            
                        }
                    }
                }
                //delay adicionado para preservar a fps da camera.
                if (framesPerSecond != 0)
                {
                    // Sleep is 1000 − 1000/30 × framesPerSecond ms: 20 gives about 333 ms and 30
                    // gives 0. Above 30 the span is negative, which Thread.Sleep rejects, so
                    // framesPerSecond must stay between 1 and 30.
                    Thread.Sleep(System.TimeSpan.FromMilliseconds(1000 - ((double)1000 / 30 * framesPerSecond)));
                }
            }
            // Reached only after close() ends the loop.
            cap.Dispose();
        }


        //verifica se está em modo de calibração e qual é o parâmetro do modo.
        String checkCalibration() {
            String calibrationStatus = "angles";
            return calibrationStatus;
        }
    }
}
