using System;
using System.Windows.Forms;

namespace OpenHardwareMonitor.GUI
{
    public static class Program
    {
        /// <summary>
        /// Counted by MainForm.checkSerialPort, once for each tick.
        /// </summary>
        public static int runCountTick = 0;

        /// <summary>
        /// MainForm shows itself unless Start Minimized is set, so the form is not handed to
        /// Application.Run, which would show it anyway. The loop ends when the form is closed.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            MainForm form = new MainForm();
            form.FormClosed += (sender, e) => Application.ExitThread();
            Application.Run();
        }
    }
}
