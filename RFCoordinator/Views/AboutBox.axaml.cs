/*
 * Shows the application's About window, fills in the version label from AppData, and handles its
 * buttons by name: "btnExit" closes the window, and "btnEULA" opens the license text file in a
 * platform text editor and then closes it.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media.Transformation;
using Avalonia.Interactivity;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using System.Diagnostics;
using RFCoordinator.Models;

namespace RFCoordinator.Views
{
    public partial class AboutBox : Window
    {
        public AboutBox()
        {
            InitializeComponent();
            

            // The label is looked up by its XAML name after InitializeComponent has loaded the
            // markup, so the lookup has to come after that call.
            Label lblVersion = this.Find<Label>("lblVersion");
            lblVersion.Content = string.Format("Version: {0}", AppData.VersionNumber);
        }
        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
        public void btn_OnClick(object sender, RoutedEventArgs e)
        {
            Button thisButton = sender as Button;
            string whichButton = thisButton.Name;

            // Buttons whose Name matches neither case fall through the switch and leave the window
            // open.
            switch (whichButton)
            {
                case "btnExit":
                    {
                        Close();
                        break;
                    }
                case "btnEULA":
                    {
                        if (Avalonia.Platform.OperatingSystemType.WinNT == AppData.OurOperatingSystemType)
                        {
                            // On Windows the Process handle is disposed straight away without
                            // waiting, so the window closes while Notepad keeps running.
                            Process.Start("notepad.exe", "RFCoordinator-License.txt")?.Dispose();
                        }
                        else if (Avalonia.Platform.OperatingSystemType.OSX == AppData.OurOperatingSystemType)
                        {
                            using Process? process = System.Diagnostics.Process.Start(new ProcessStartInfo
                            {
                                FileName = "open",
                                Arguments = $"-a TextEdit RFCoordinator-License.txt",
                                RedirectStandardOutput = true,
                                UseShellExecute = false,
                                CreateNoWindow = true,
                                WindowStyle = ProcessWindowStyle.Hidden
                            });
                            // On macOS the window waits for the "open" command to return before
                            // closing. On any other operating system no editor is launched and the
                            // window just closes.
                            process?.WaitForExit();
                        }
                        Close();
                        break;
                    }
            }
        }
    }
}
