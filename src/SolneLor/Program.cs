using System.Collections.Generic;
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
            // The handheld shows the menu bar below the form; Mono draws it inside the form and, with ControlBox
            // false, does not grow the form for it. Each open form with a menu is scrolled back to its top and gets the
            // menu's height once, with its layout held so that the controls keep the places the designer gave them.
            List<Form> grown = new List<Form>();
            Application.Idle += delegate
            {
                grown.RemoveAll(f => f.IsDisposed);
                foreach (Form f in Application.OpenForms)
                    if (f.Menu != null && !grown.Contains(f))
                    {
                        grown.Add(f);
                        f.AutoScrollPosition = System.Drawing.Point.Empty;
                        f.SuspendLayout();
                        f.Height += SystemInformation.MenuHeight;
                        f.ResumeLayout(false);
                        f.PerformLayout();
                    }
            };
            // Runs the main form's message loop until that form closes.
            Application.Run(new FrmMain());
        }
    }
}
