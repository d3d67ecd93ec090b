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
        private bool stop;

        //variaveis que contêm os parâmetros dos processamento de binarização e encontrar objeto.
        public int centerX;

        public int centerY;

        public int clear;

        public int thresholdRadius;

        public int minimumRadius;

        //variáveis que controla o frame por segundo e o status do processo
        public int framesPerSecond;

        public DateTime initDate;

        private int cameraMode;

        /*
         * stop é usado para finalizar o thread tanto pelo power point como o form.
         * também existe um método que abstrai o stop.
        */
        public void close() {
            // Checked once per loop pass, so the current frame finishes first.
            stop = true;
            if (capture != null)
            {
                capture.Dispose();
            }
        }
    }
}
