using System;
using System.Threading;
using System.Windows.Forms;

namespace oblaria
{
    public static class UserMessages
    {
        public static void Message(string text, string caption)
        {
            MessageBox.Show(text, caption);
        }
    }
}

namespace classa
{
    /// <summary>
    /// Reports exceptions that escape the program's handlers instead of letting them end it silently.
    /// </summary>
    public static class UnhandledExceptionManager
    {
        private static bool blnConsoleApp;

        /// <summary>
        /// With consoleApp set the report goes to the error output, otherwise to a message box.
        /// </summary>
        public static void AddHandler(bool consoleApp)
        {
            blnConsoleApp = consoleApp;
            if (!consoleApp)
            {
                Application.ThreadException += new ThreadExceptionEventHandler(ThreadExceptionHandler);
            }
        }

        private static void ThreadExceptionHandler(object sender, ThreadExceptionEventArgs e)
        {
            Report(e.Exception);
        }

        public static void Report(Exception exception)
        {
            if (blnConsoleApp)
            {
                Console.Error.WriteLine(exception.ToString());
            }
            else
            {
                MessageBox.Show(exception.Message + Environment.NewLine + exception.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
