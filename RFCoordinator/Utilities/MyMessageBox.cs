/*
 * Shows modal message boxes through the MsBox.Avalonia library, owned by the main window held in
 * AppData.m_MainWindow. Each public show method builds a MessageBoxStandardParams with fixed look
 * settings, gets a standard box from MessageBoxManager and awaits it as a dialog of that window.
 * ShowWithException and ShowCouldNotConnect only format text and pass it to ShowSimple. Exceptions
 * raised while showing are caught and end in Debugger.Break, so callers never get an exception
 * back. The two caller-info helpers give the call site's source line and file for error reports.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using MsBox.Avalonia;
using MsBox.Avalonia.Enums;
using MsBox.Avalonia.Dto;
using RFCoordinator.Models;

namespace RFCoordinator.Utilities
{
    public class MyMessageBox
    {
        /// <summary>
        /// Callers pass no argument: the compiler fills lineNumber with the line of the call when
        /// it is left out, so __LINE__() returns the caller's own line number.
        /// </summary>
        public static int __LINE__([CallerLineNumber] int lineNumber = 0)
        {
            return lineNumber;
        }

        /// <summary>
        /// Same pattern as __LINE__, with the compiler supplying the full path of the calling
        /// source file.
        /// </summary>
        public static string __FILE__([CallerFilePath] string fileName = "")
        {
            return fileName;
        }
        /// <summary>
        /// Shows an error-icon box with one OK button and waits until it is closed. The height cap
        /// is half of maxHeight, so the default 800 allows at most 400 while width may reach
        /// maxWidth. SizeToContent then shrinks the box to fit the text within those caps.
        /// </summary>
        public static async Task ShowSimple(string strTitle, string strMessage, int maxWidth = 500, int maxHeight = 800)
        {
            try
            {
                MessageBoxStandardParams stdParams = new MessageBoxStandardParams()
                {
                    ButtonDefinitions = ButtonEnum.Ok,
                    ContentTitle = strTitle,
                    ContentMessage = strMessage,
                    Icon = Icon.Error,
                    WindowStartupLocation = Avalonia.Controls.WindowStartupLocation.CenterOwner,
                    CanResize = false,
                    MaxWidth = maxWidth,
                    MaxHeight = maxHeight/2,
                    SizeToContent = Avalonia.Controls.SizeToContent.WidthAndHeight,
                    ShowInCenter = true,
                    Topmost = true,
                    ContentHeader = strTitle
                };
                var box = MessageBoxManager.GetMessageBoxStandard(stdParams);

                // The dialog needs an owner window. Before the main window exists, nothing is
                // shown; the method only breaks into the debugger and then returns.
                if (AppData.m_MainWindow != null)
                {
                    await box.ShowWindowDialogAsync(AppData.m_MainWindow);
                }
                else
                {
                    System.Diagnostics.Debugger.Break();
                }
            }
            catch (Exception)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        /// <summary>
        /// Returns true only when the user presses Yes. Pressing No, closing the box another way,
        /// having no main window, or any exception all give false.
        /// </summary>
        public static async Task<Boolean> ShowSimpleYesNo(string strTitle, string strMessage, int maxWidth = 500, int maxHeight = 800)
        {

            try
            {
                MessageBoxStandardParams stdParams = new MessageBoxStandardParams()
                {
                    ButtonDefinitions = ButtonEnum.YesNo,
                    ContentTitle = strTitle,
                    ContentMessage = strMessage,
                    Icon = Icon.Question,
                    WindowStartupLocation = Avalonia.Controls.WindowStartupLocation.CenterOwner,
                    CanResize = false,
                    MaxWidth = maxWidth,
                    MaxHeight = maxHeight/2,
                    SizeToContent = Avalonia.Controls.SizeToContent.WidthAndHeight,
                    ShowInCenter = true,
                    Topmost = true,
                    ContentHeader = strTitle
                };

                var box = MessageBoxManager.GetMessageBoxStandard(stdParams);
                if (AppData.m_MainWindow != null)
                {
                    var result = await box.ShowWindowDialogAsync(AppData.m_MainWindow);
                    return (result == ButtonResult.Yes);
                }
                else
                {
                    System.Diagnostics.Debugger.Break();
                    return false;
                }

            }
            catch (Exception)
            {
                System.Diagnostics.Debugger.Break();
                return false;
            }
        }


        /// <summary>
        /// Shows an OK box without a content header and, once OK is the result, closes the main
        /// window.
        /// </summary>
        public static async Task ShowWithExit(string strTitle, string strMessage, int maxWidth = 500, int maxHeight = 800)
        {
            try
            {
                MessageBoxStandardParams stdParams = new MessageBoxStandardParams()
                {
                    ButtonDefinitions = ButtonEnum.Ok,
                    ContentTitle = strTitle,
                    ContentMessage = strMessage,
                    Icon = Icon.Error,
                    WindowStartupLocation = Avalonia.Controls.WindowStartupLocation.CenterOwner,
                    CanResize = false,
                    MaxWidth = maxWidth,
                    MaxHeight = maxHeight/2,
                    SizeToContent = Avalonia.Controls.SizeToContent.WidthAndHeight,
                    ShowInCenter = true,
                    Topmost = true
                };

                var box = MessageBoxManager.GetMessageBoxStandard(stdParams);
                var result = await box.ShowWindowDialogAsync(AppData.m_MainWindow);
                // Any result other than OK leaves the main window open.
                if (result == ButtonResult.Ok)
                {
                    if (AppData.m_MainWindow != null)
                    {
                        AppData.m_MainWindow.Close();
                    }
                }
            }
            catch (Exception)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        public static async Task ShowWithException(string strFile, int iLine, string strException)
        {
            String strExceptionMsg = String.Format("File: {0}, \nLine: {1}, \nError: {2}", strFile, iLine, strException);
            await ShowSimple("INTERNAL ERROR", strExceptionMsg);
        }

        /// <summary>
        /// Lists six likely causes of a failed device detection in a single error box.
        /// </summary>
        public static async Task ShowCouldNotConnect()
        {
            string strNewline = Environment.NewLine;

            var strIntro = "The application failed to detect an RF Explorer device -- the most common causes are mentioned below...";
            var strCause1 = String.Format("(1) Please check that the Silicon Labs USB driver is properly installed. The latest CP210x VCP Windows and Mac OSXdrivers can be downloaded from here:{0}{1}", strNewline, "https://www.silabs.com/developers/usb-to-uart-bridge-vcp-drivers?tab=downloads");
            var strCause2 = String.Format("(2) Please try a different USB cable -- they are not all created equal.  An RF Explorer device requires that a cable support BOTH power and data.  This is the most common problem.");
            var strCause3 = String.Format("(3) Another common problem is the USB cable is not securely attached to the device. Make sure the cable is pushed all the way in.");
            var strCause4 = String.Format("(4) Using the built-in LCD Menu, check that the baud rate is set to 500 Kbps (and not 2.4 Kbps).");
            var strCause5 = String.Format("(5) Make sure the device is in 'Scan' mode and NOT displaying the LCD menu.");
            var strCause6 = String.Format("(6) On Windows, check that Device Manager sees the Silicon Labs CP210x USB driver under the 'Ports' node.\nOn MacOS, open a terminal window and run the command 'ls /dev/tty.SLAB'.  If the device is recognized\nthen the response should be '/dev/tty.SLAB_USBtoUART'");

            // The format has 21 placeholders, {0} to {20}, that interleave the intro and the six
            // causes with Environment.NewLine. This puts a blank line between parts and makes the
            // text start and end with a newline.
            String strMessage = String.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}{13}{14}{15}{16}{17}{18}{19}{20}", strNewline, strIntro, strNewline, strNewline, strCause1, strNewline, strNewline, strCause2, strNewline, strNewline, strCause3, strNewline, strNewline, strCause4, strNewline, strNewline, strCause5, strNewline, strNewline, strCause6, strNewline);
            // These larger limits give a width cap of 1200 and a height cap of 650, since
            // ShowSimple halves the height.
            await ShowSimple("USB CONNECTION FAILED", strMessage, 1200, 1300);
        }
    }
}
