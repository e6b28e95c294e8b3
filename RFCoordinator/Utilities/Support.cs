/*
 * Small helpers: the caller's line and file for error reports, an error box shown without waiting,
 * and closing every window at exit.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using RFCoordinator.Models;

namespace RFCoordinator.Utilities
{
    public class Support
    {
        /// <summary>
        /// The compiler fills lineNumber with the caller's line when the argument is left out.
        /// </summary>
        public static int __LINE__([CallerLineNumber] int lineNumber = 0)
        {
            return lineNumber;
        }

        public static string __FILE__([CallerFilePath] string fileName = "")
        {
            return fileName;
        }

        /// <summary>
        /// Shows the error without waiting for the user to close the message.
        /// </summary>
        public static void MyException(string strFile, int iLine, string strMessage)
        {
            _ = MyMessageBox.ShowWithException(strFile, iLine, strMessage);
        }

        public static void CloseAllWindows()
        {
            // The flag is set before the null check, so exit is recorded even with no desktop.
            AppData.IsAppExiting = true;
            if (AppData.m_Desktop == null)
            {
                return;
            }
            // ToList takes a copy because closing a window changes Windows while it is walked.
            foreach (var window in AppData.m_Desktop.Windows.ToList())
            {
                window.Close();
            }
        }
    }
}
