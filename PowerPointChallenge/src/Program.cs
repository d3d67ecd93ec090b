using System;
using System.Windows.Forms;

namespace PowerPointChallenge
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Application.Run blocks on the message loop until the main form closes, so the two
            // settings above must be applied before it.
            Application.Run(new PowerPointChallenge());
        }
    }
}
