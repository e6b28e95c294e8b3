/*
 * Checks the scan files through ScanData: Write followed by Read must put start, stop and the
 * trace points back into Settings and Chart, and ReadSettings must parse name=value lines into
 * AppData and count them.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Avalonia.Headless.XUnit;
using RFCoordinator.Models;
using RFCoordinator.Utilities;
using Xunit;

namespace RFCoordinator.Tests
{
    public class ScanDataTests
    {
        [AvaloniaFact]
        public async Task Write_then_Read_gives_the_same_start_stop_and_points()
        {
            // Write writes to AppData.Filename_DATA, so pointing it at a temp file leaves the real
            // data file alone.
            AppData.Filename_DATA = Path.GetTempFileName();
            // Three points, three amplitudes and a last argument of 3, equal to the number of
            // points.
            Assert.True(ScanData.Write(433.05, 434.79, new List<double> { 433.1, 433.92, 434.5 }, new List<double> { -101.5, -62.25, -99 }, 3));
            // Cleared so the asserts prove Read set them.
            Settings.CurrentStartFreqMHz = null;
            Settings.CurrentStopFreqMHz = null;

            await ScanData.Read(AppData.Filename_DATA);

            Assert.Equal(433.05, Settings.CurrentStartFreqMHz);
            Assert.Equal(434.79, Settings.CurrentStopFreqMHz);
            Assert.Equal(new List<double> { 433.1, 433.92, 434.5 }, Chart.TraceFrequenciesMHz);
            Assert.Equal(new List<double> { -101.5, -62.25, -99 }, Chart.TraceAmplitudesDBM);
            File.Delete(AppData.Filename_DATA);
        }

        [AvaloniaFact]
        public async Task ReadSettings_counts_and_applies_the_settings_and_gives_0_on_a_bad_number()
        {
            string file = Path.GetTempFileName();
            string[] hostnames = AppData.Hostnames;
            // Hostname9 writes slot 9, so a fresh ten-slot array is used and the old one restored.
            AppData.Hostnames = new string[10];
            try
            {
                // The comment line is not counted and spaces around = and the values are trimmed,
                // so three settings are read: MaxCountPerDay, Hostname0 and Hostname9.
                File.WriteAllText(file, "# remote client\nMaxCountPerDay = 20\nHostname0=ftp.one.example\nHostname9= ftp.nine.example \n");
                Assert.Equal(3, await ScanData.ReadSettings(file));
                Assert.Equal(20, AppData.MaxCountPerDay_Uploads);
                Assert.Equal("ftp.one.example", AppData.Hostnames[0]);
                Assert.Equal("ftp.nine.example", AppData.Hostnames[9]);

                File.WriteAllText(file, "MaxCountPerDay=lots\n");
                // A value that does not parse as a number gives 0.
                Assert.Equal(0, await ScanData.ReadSettings(file));
            }
            finally
            {
                AppData.Hostnames = hostnames;
                File.Delete(file);
            }
        }
    }
}
