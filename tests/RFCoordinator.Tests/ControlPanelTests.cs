/*
 * Drives the control panel through its Start and Stop buttons in a headless window, with the FTP
 * server of StandIns on 127.0.0.1. ShowRegisteredMainWindow opens the main window, then sets the
 * registration state, the associated key and serial and the FTP hostname, and composes the scan
 * file paths, so each test starts past the licence gate. The Start tests drop or leave out a scan
 * file in the FTP folder and check the chart trace and the upload counter; the Stop test flips
 * RegistrationStatus to see the gate at work.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Common;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using LiveChartsCore.Defaults;
using LiveChartsCore.SkiaSharpView;
using RFCoordinator.Models;
using RFCoordinator.Utilities;
using RFCoordinator.ViewModels;
using Xunit;

namespace RFCoordinator.Tests
{
    /// <summary>
    /// The control panel works behind the licence gate: each test's own setup registers it.
    /// </summary>
    public class ControlPanelTests
    {
        /// <summary>
        /// Built from the key and serial that ShowRegisteredMainWindow sets, followed by .DATA.csv.
        /// </summary>
        private const string ScanFile = "TESTKEY000001.42.DATA.csv";

        private static MainWindow ShowRegisteredMainWindow()
        {
            MainWindow window = Ui.ShowMainWindow();
            AppData.RegistrationStatus = 1;
            Licensor.AssociatedLicenseKey = "TESTKEY000001";
            Licensor.AssociatedSerialNumber = "42";
            MyFTP.MY_FTP_HOSTNAME = "127.0.0.1";
            // Fills AppData's folder and file names for AppData.WhichApp through the ref
            // parameters.
            PersistedLicenseKey.ComposeScanDataFolderAndFiles(AppData.WhichApp, ref AppData.LicenseKeyFolder, ref AppData.Filename_DATA,
                                                              ref AppData.Filename_SETTINGS, ref AmazonStats.Filename_STATS);
            return window;
        }

        private static T InPanel<T>(string name) where T : Control
            => MainWindowViewModel._ourControlPanel.FindControl<T>(name);

        [AvaloniaFact]
        public async Task Start_downloads_the_uploaded_scan_file_plots_it_deletes_it_and_counts_the_upload()
        {
            MainWindow window = ShowRegisteredMainWindow();
            Ui.Click(InPanel<Button>("btnStart"));

            // The file is written only after this pause, so the panel must find an upload that
            // arrives while it runs.
            await Task.Delay(2000);
            string uploaded = Path.Combine(StandIns.FtpFolder, ScanFile);
            // The first two lines are start and stop in MHz, then frequency:amplitude pairs; the
            // three pairs are what the chart must show.
            File.WriteAllText(uploaded, "470\n600\n470.5:-90.5\n512.25:-61\n599.75:-104.125\n");

            var label = InPanel<Label>("lblCountDownloads");
            // The counter reaching 1 marks the upload as handled, so the chart and file checks
            // after it can run.
            await Ui.WaitFor(() => (string)label.Content == "# Uploads: 1");
            var points = ((LineSeries<ObservablePoint>)MainWindow.OurSpectrumChart.Series.Single()).Values.ToList();
            Assert.Equal(new double?[] { 470.5, 512.25, 599.75 }, points.Select(p => p.X));
            Assert.Equal(new double?[] { -90.5, -61, -104.125 }, points.Select(p => p.Y));
            // The panel deletes the file on the server after downloading it.
            Assert.False(File.Exists(uploaded));
            window.Close();
        }

        [AvaloniaFact]
        public async Task Start_with_nothing_uploaded_clears_the_trace()
        {
            MainWindow window = ShowRegisteredMainWindow();
            // Seeds a stale point so the test can see Start clear it when nothing is uploaded.
            Chart.TraceFrequenciesMHz.Add(500);
            Chart.TraceAmplitudesDBM.Add(-80);

            Ui.Click(InPanel<Button>("btnStart"));

            await Ui.WaitFor(() => Chart.TraceFrequenciesMHz.Count == 0 && Chart.TraceAmplitudesDBM.Count == 0);
            Assert.Empty(((LineSeries<ObservablePoint>)MainWindow.OurSpectrumChart.Series.Single()).Values);
            window.Close();
        }

        [AvaloniaFact]
        public void Stop_swaps_itself_for_Start_only_behind_the_gate()
        {
            MainWindow window = ShowRegisteredMainWindow();
            var btnStart = InPanel<Button>("btnStart");
            var btnStop = InPanel<Button>("btnStop");
            btnStart.IsVisible = false;
            btnStop.IsVisible = true;

            // -1 is the pending state, as LicenceTests expects after a refused key; the click must
            // change nothing.
            AppData.RegistrationStatus = -1;
            Ui.Click(btnStop);
            Assert.True(btnStop.IsVisible);

            AppData.RegistrationStatus = 1;
            Ui.Click(btnStop);
            Assert.False(btnStop.IsVisible);
            Assert.True(btnStart.IsVisible);
            Assert.Equal(AppState.IsStopped, AppData.OurAppState);
            window.Close();
        }
    }
}
