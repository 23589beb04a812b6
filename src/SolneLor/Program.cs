using System.Windows.Forms;
using NorleRio;

namespace SolneLor
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // Runs the main form's message loop until that form closes.
            Application.Run(new FrmMain());
        }
    }
}
