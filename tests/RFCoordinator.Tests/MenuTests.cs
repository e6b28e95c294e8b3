/*
 * Exercises the main window's native menu, the About box, the version check and the USB serial
 * driver probes. MenuItem looks for an entry by header one level below the top menu items, and
 * Single makes a missing or doubled header fail the test. The version test points
 * RFCOORDINATOR_VERSION_URL at the local S3 server, once at a served XML file and once at a
 * missing one, and restores it afterwards.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using RFCoordinator.Models;
using RFCoordinator.Utilities;
using RFCoordinator.Views;
using Xunit;

namespace RFCoordinator.Tests
{
    public class MenuTests
    {
        private static NativeMenuItem MenuItem(Window window, string header)
            => NativeMenu.GetMenu(window).Items.OfType<NativeMenuItem>().SelectMany(m => m.Menu.Items.OfType<NativeMenuItem>()).Single(i => i.Header == header);

        [AvaloniaFact]
        public void Menu_runs_About_and_Check_for_updates_and_Exit_closes_every_window()
        {
            MainWindow window = Ui.ShowMainWindow();

            // Each command runs at once, so the windows it opens can be checked on the next line.
            MenuItem(window, "About").Command.Execute(null);
            Assert.True(AppData.m_AboutBox.IsVisible);
            MenuItem(window, "Check for updates").Command.Execute(null);
            Assert.True(AppData.m_VersionWindow.IsVisible);

            // The About and version windows opened above must be gone too, not only the main
            // window.
            MenuItem(window, "Exit").Command.Execute(null);
            Assert.Empty(Ui.Desktop().Windows);
            Assert.True(AppData.IsAppExiting);
        }

        [AvaloniaFact]
        public void About_box_shows_the_entry_assembly_version_and_Close_closes_it()
        {
            MainWindow window = Ui.ShowMainWindow();
            // A fresh view model is enough: the box it opens is read back from AppData.m_AboutBox.
            new RFCoordinator.ViewModels.MainWindowViewModel().OnAboutBox();
            AboutBox aboutBox = AppData.m_AboutBox;

            Assert.Equal($"Version: {Assembly.GetEntryAssembly().GetName().Version}", aboutBox.FindControl<Label>("lblVersion").Content);
            Ui.Click(aboutBox.FindControl<Button>("btnClose"));
            Assert.False(aboutBox.IsVisible);
            window.Close();
        }

        [AvaloniaTheory]
        [InlineData("/RemoteClient-Version.xml", "1.0.1.0", null)]
        [InlineData("/no-such-file.xml", "0.0.0.0", "404")]
        public async Task Check_for_updates_shows_the_served_version_or_0000_and_the_error(string path, string expected, string? error)
        {
            MainWindow window = Ui.ShowMainWindow();
            string url = Environment.GetEnvironmentVariable("RFCOORDINATOR_VERSION_URL");
            Environment.SetEnvironmentVariable("RFCOORDINATOR_VERSION_URL", $"http://127.0.0.1:{StandIns.S3Port}{path}");
            try
            {
                var versionWindow = new VersionWindow { DataContext = AppData.m_VersionViewModel };
                versionWindow.Show();
                Assert.Equal(AppData.VersionNumber, versionWindow.FindControl<TextBlock>("CurrentVersionTextBlock").Text);

                Ui.Click(versionWindow.FindControl<Button>("BtnCheck"));
                var latest = versionWindow.FindControl<TextBlock>("LatestVersionTextBlock");
                // The probe gives null while the text is empty, so WaitFor keeps polling until the
                // check has filled it.
                Assert.Equal(expected, await Ui.WaitFor(() => string.IsNullOrEmpty(latest.Text) ? null : latest.Text));
                // After one check the button stays disabled, whatever the outcome.
                Assert.False(versionWindow.FindControl<Button>("BtnCheck").IsEnabled);
                if (error != null)
                {
                    Window errorBox = await Ui.WaitForWindow("VERSION ERROR");
                    Assert.Contains(error, Ui.TextOf(errorBox));
                    errorBox.Close();
                }
                versionWindow.Close();
            }
            finally
            {
                Environment.SetEnvironmentVariable("RFCOORDINATOR_VERSION_URL", url);
                window.Close();
            }
        }

        /// <summary>
        /// A plain Fact: the driver probes need no UI thread.
        /// </summary>
        [Fact]
        public void Usb_serial_driver_detection_looks_only_at_Windows_and_macOS()
        {
            // Expects a machine that is neither Windows nor macOS, where each probe returns false
            // and leaves its ref argument as it was.
            string port = "unchanged", driver = "unchanged";
            Assert.False(USBSerialDriver.CheckLoadedSerialDrivers(ref port));
            Assert.False(USBSerialDriver.CheckInstalledSerialDrivers(ref driver));
            Assert.False(USBSerialDriver.MacOS_GetPortName(ref port));
            Assert.Equal("unchanged", port);
            Assert.Equal("unchanged", driver);
        }
    }
}
