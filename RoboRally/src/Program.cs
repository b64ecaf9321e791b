using System;
using System.Windows.Forms;

namespace RoboRally
{
    static class Program
    {
        /// <summary>
        /// The start of the window game.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Runs the message loop until MainForm closes. Windows Forms needs the STAThread
            // attribute on Main.
            Application.Run(new MainForm());
        }
    }
}
