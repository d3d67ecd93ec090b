using System;
using System.Drawing;
using System.Windows.Forms;
using PPT = Microsoft.Office.Interop.PowerPoint;
using System.Threading;
using Emgu.CV;
using Emgu.CV.Structure;
using Emgu.Util;

namespace PowerPointChallenge
{
    //Classe utilizada para construir o programa como um todo.
    public partial class PowerPointChallenge : Form
    {
        private delegate void SetWindowsFormsCallback(Image<Bgr, byte> originalFrame, Image<Gray, Byte> grayFrame, double[] threshold, double angle, double timeDiff, double velocity, string processStatus);
        /// <summary>
        /// Worker threads are stopped before components are disposed, since they still write to
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            closeAll();
            if (disposing && (components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        //Thred para processar imagem.
        private ProcessingImage process;

        //Thread para controlar PPT.
        private Controller powerpoint;

        private Thread processThread;

        private Thread powerpointThread;

        //Variáveis de apoio para a velocidade e o "frame por segundo"
        private double velocity;

        private int fps;

        private string status;

        //Construtor que inicializa os componentes
        public PowerPointChallenge()
        {
            InitializeComponent();
            
        }

        //Método utilizada para iniciar o formulário. inicia as variaveis e realiza os tratamentos de erro.
        private void CreativePowerPoint_Load(object sender, EventArgs e)
        {
            // Relative to the working directory, which may differ from the executable folder.
            String path = System.IO.Directory.GetCurrentDirectory()+"\\pptChallenge.ppt";
            changeStatus("waiting");
            slideshowCheck.Checked = false;
            resetButton.Enabled = false;
            fps = 10;
            process = new ProcessingImage(new FormCallback(drawForm));
            processThread = new Thread(new ThreadStart(process.processing));
            processThread.Start();
            powerpoint = new Controller();
            try
            {
                // On failure Start is disabled but the PowerPoint thread still starts. Controller
                // never enters a show because pptOpen stays false.
                powerpoint.open(path);

            }
            catch (Exception) {
                statusValue.Text = "Erro: O arquivo pptChallenge.ppt não foi encontrado.";
                statusValue.ForeColor = Color.Red;
                startButton.Enabled = false;
            }
            powerpointThread = new Thread(new ThreadStart(powerpoint.run));
            powerpointThread.Start();
            if (!process.isProcessing())
            {
                statusValue.Text = "Erro: Verifique se a câmera está ligada.";
                statusValue.ForeColor = Color.Red;
                startButton.Enabled = false;
            }
            
        }

        /*Método utilizado pela thread process para comunicar-se com o formulário, através de threshold variável e matrizes de imagem
        *as variáveis direction e processStatus são enviadas para realizar as tarefas na thread principal.
        */
        public void drawForm(Image<Bgr, byte> originalFrame, Image<Gray, Byte> grayFrame, double[] threshold, double angle, double timeDiff, double velocity, string direction, string processStatus)
        {
                // Runs on the processing thread; images and labels are set through BeginInvoke.
                this.velocity = velocity;

                //correção do valor utilizado para guiar o power point para frente e para trás
                if (direction.Equals("rw"))
                {
                    this.velocity *= 2;
                }
                // Slide moves therefore happen on the processing thread, not the UI thread.
                powerpoint.setDirection(direction);

                //para invocar uma janela do windos forms é necessário realizar a seguite
               // chamada
                SetWindowsFormsCallback d = new SetWindowsFormsCallback(setWindowsForms);
                // BeginInvoke queues setWindowsForms to the UI thread even during Load, where Mono's
                // Invoke would run it here; EndInvoke blocks until it has run, so the next frame
                // waits for it.
                EndInvoke(BeginInvoke(d, new object[] { originalFrame, grayFrame, threshold, angle, timeDiff, this.velocity, processStatus }));
        }

        //método da thread principal que recebe os parâmetros para atualisar no formulário janela
        private void setWindowsForms(Image<Bgr, byte> originalFrame, Image<Gray, Byte> grayFrame, double[] threshold, double angle, double timeDiff, double velocity, string processStatus) {
            originalImage.Image = originalFrame;
            grayImage.Image = grayFrame;
            thresholdValue1.Text = threshold[0].ToString();
            thresholdValue2.Text = threshold[1].ToString();
            angleValue.Text = angle.ToString();
            timeValue.Text = timeDiff.ToString();
            velocityValue.Text = this.velocity.ToString();

            //vai comandar a velocidade do power point.
            fps = (int) Math.Round(this.velocity*100);
            // The rate is velocity times 100, rounded: 0.35 gives 35 and 0.07 gives 7. A velocity
            // under 0.005 gives 0, which is not sent, so changeFps never divides by zero. The
            // comparison with the shown text retimes the deck only when the value changes.
            if (!fps.ToString().Equals(fpsValue.Text) && fps > 0)
            {
                powerpoint.changeFps(fps);
            }
            fpsValue.Text = fps.ToString();

            //verifica se o processo atualizou seu status para falar que o programa está rodando.
            if (processStatus.Equals("angles") && status.Equals("center"))
            {
                // The process reports "angles" once the traced loop closes, which leaves
                // "center".
                changeStatus("running");
            }

            //atualiza slide atual.
            slideValue.Text = powerpoint.getActualSlide().ToString();

            //caso o slidesho seja fechado pelo usuário, atualiza o check de start.
            if (!powerpoint.isShow && slideshowCheck.Checked) {
                // Setting the state in code raises no Click, so slideShow is not called again.
                slideshowCheck.CheckState = CheckState.Unchecked;
            }
        }

        //comando de click para o botão start. 
        private void StartCapture_Click(object sender, EventArgs e)
        {
            // The form and the process must both be in "center"; the process traces the loop only
            // in "center".
            changeStatus("center");
            process.changeStatus("center");
            startButton.Enabled = false;
            resetButton.Enabled = true;
        }

        //comando de click para o botão threshold, imagem acerta a imagem em preto e branco.
        private void thresholdValue1_Click(object sender, EventArgs e)
        {
            // Threshold editing can be entered only from "waiting".
            if (status.Equals("waiting")) {
                changeStatus("threshold_1");
            }
        }

        /*método usado para muda status do programa conforme interação do usuário
        *em todos os status há um feedback na comunicação do formulário.
        */
        private void changeStatus(String status) {
            // "threshold_2" has no message of its own, so the previous text stays.
            this.status = status;
            if (this.status.Equals("waiting"))
            {
                statusValue.Text = "Esperando para configuração.";
            }
            else if (this.status.Equals("threshold_1"))
            {
                statusValue.Text = "Threshold Image: " + process.threshold[0].ToString();
            }
            else if (this.status.Equals("running"))
            {
                statusValue.Text = "Processando.";
            }
            else if (this.status.Equals("center")) {
                statusValue.Text = "Procurando centro.";
            }

        }

        /*comando para pressionar teclas, no modo de interação de threshold binario
        *o usuário pode interagir com o programa pressionando a tecla "a" para aumentar ou "s" para diminuir o threshold.
        */
        private void CreativePowerPoint_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview lets the form see keys before the focused control does. Values are not
            // clamped here; changeStatus refreshes the shown value.
            if (status == "threshold_1")
            {

                if (e.KeyCode == Keys.A)
                {
                    process.threshold[0]++;
                }
                else if (e.KeyCode == Keys.S)
                {
                    process.threshold[0]--;
                }
                changeStatus("threshold_1");
            }
            else if (status == "threshold_2")
            {
                if (e.KeyCode == Keys.A)
                {
                    process.threshold[1]++;
                }
                else if (e.KeyCode == Keys.S)
                {
                    process.threshold[1]--;
                }
                changeStatus("threshold_2");
            }      
        }

        //comando de click para os botão reset, o formulário retorna para o estado de cofiguração e calibragem do binario e centro.
        private void resetButton_Click(object sender, EventArgs e)
        {
            // process.reset clears the process status, so it traces no loop until Start sets
            // "center" again.
            changeStatus("waiting");
            process.reset();
            startButton.Enabled = true;
            resetButton.Enabled = false;
        }

        /*Comando sorítmico que realiza o tratamento do clique do checkbox do slideshow
        inicia ou para o slide show.
        */
        private void slideshowCheck_Click(object sender, EventArgs e)
        {
            // Click fires after the box toggles, so Checked already holds the new state.
            powerpoint.slideShow(slideshowCheck.Checked);
        }

        /// <summary>
        /// process.close disposes the camera itself; the PowerPoint thread is left to finish, since
        /// closeWind closes the show, the presentation and PowerPoint there.
        /// </summary>
        private void closeAll() {
            process.close();
            processThread.Abort();
            powerpoint.close();
            powerpointThread.Join();
        }
    }
}
