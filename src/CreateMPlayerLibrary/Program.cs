using System;
using System.Windows.Forms;

namespace CreateMPlayerLibrary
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
            // The Windows Media Player ActiveX control the form creates needs this STA thread.
            Application.Run(new CreateLibrary());
        }
    }
}
