/*
 * Starts the Windows Forms application. It first hooks an AppDomain handler that shows any
 * unhandled exception in a message box, and points the working directory at the executable's
 * folder. If another process with the same name is already running, it ends itself; otherwise it
 * installs UnhandledExceptionManager and runs MainForm.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using classa;

namespace oblaria
{
    static class Program
    {
        /// <summary>
        /// Main entry point.
        /// </summary>
        [STAThread]
        static void Main()
        {


            System.AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            // Later relative paths then resolve against the executable's folder, not the folder it
            // was launched from.
            System.IO.Directory.SetCurrentDirectory(System.IO.Path.GetDirectoryName(Application.ExecutablePath));
            if (PrevInstance())
            {

                // Kill ends this process at once, so none of the following setup runs.
                Process.GetCurrentProcess().Kill();

            }
            UnhandledExceptionManager.AddHandler(false);
            Application.EnableVisualStyles();           

            Application.Run(new MainForm());
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            MessageBox.Show("error caught" + e.ExceptionObject.ToString());
        }

        public static bool PrevInstance()
        {
            Process current = Process.GetCurrentProcess();
            Process[] processes = Process.GetProcesses();
           

            foreach (Process process in processes)
            {
                // Matching is by process name only; the Id check keeps this process from counting
                // itself.
                if ((current.ProcessName == process.ProcessName) && (process.Id != current.Id))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs the same scan as PrevInstance but returns the first match's Id, or -1 when none
        /// exists.
        /// </summary>
        public static int PrevInstanceId()
        {
            Process current = Process.GetCurrentProcess();
            Process[] processes = Process.GetProcesses();
            

            foreach (Process process in processes)
            {
                if ((current.ProcessName == process.ProcessName) && (process.Id != current.Id))
                {
                    return process.Id;
                }
            }
            return -1;
        }
    }
   

  
}
