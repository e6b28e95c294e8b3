/*
 * Runs the app's real start-up in the headless session against the local S3 and FTP servers.
 * StartApp resets the hostnames and the exit flag, makes sure a desktop lifetime exists and calls
 * OnFrameworkInitializationCompleted, which shows the splash screen. One test follows start-up to
 * the licence window and its Cancel; the other replaces the bucket's settings file with an
 * unreachable hostname and expects a FAIL box and no window left.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using RFCoordinator.Models;
using RFCoordinator.Utilities;
using RFCoordinator.ViewModels;
using RFCoordinator.Views;
using Xunit;

namespace RFCoordinator.Tests
{
    public class StartupTests
    {
        private static void StartApp()
        {
            // Ten slots, one for each index from Hostname0 to Hostname9.
            AppData.Hostnames = new string[10];
            AppData.IsAppExiting = false;
            // Makes sure start-up finds a desktop lifetime to show its windows in.
            Ui.Desktop();
            Application.Current.OnFrameworkInitializationCompleted();
        }

        [AvaloniaFact]
        public async Task Startup_downloads_the_settings_picks_the_answering_hostname_and_opens_the_licence_window_whose_Cancel_closes_it_and_the_main_window()
        {
            StartApp();
            var splash = Ui.Desktop().Windows.OfType<SplashScreen>().Single(w => w.IsVisible);
            Assert.Equal("Initializing Remote Client application...", ((SplashScreenViewModel)splash.DataContext).SplashMessage);

            // Allows 30 seconds, since start-up first downloads the settings and tries the
            // hostnames.
            LicenseWindow licenseWindow = await Ui.WaitFor(() => AppData.m_LicenseWindow is { IsVisible: true } w ? w : null, 30);
            Assert.Equal(Assembly.GetEntryAssembly().GetName().Version.ToString(), AppData.VersionNumber);
            Assert.True(File.Exists(AppData.Filename_SETTINGS));
            Assert.Equal("127.0.0.1", AppData.Hostnames[0]);
            Assert.Equal("127.0.0.1", MyFTP.MY_FTP_HOSTNAME);
            Assert.False(splash.IsVisible);

            Ui.Click(licenseWindow.FindControl<Button>("BtnCancel"));
            Assert.False(licenseWindow.IsVisible);
            Assert.False(AppData.m_MainWindow.IsVisible);

            // Ends the registration wait the way any refusal does, so start-up finishes here.
            AppData.RegistrationStatus = 0;
            await Ui.WaitFor(() => AppData.IsAppExiting);
        }

        [AvaloniaFact]
        public async Task Startup_with_no_answering_hostname_says_so_and_closes_all_windows()
        {
            string settings = Path.Combine(StandIns.BucketFolder, "RemoteClient.SETTINGS.txt");
            string original = File.ReadAllText(settings);
            // A name under .invalid never resolves, so no hostname answers.
            File.WriteAllText(settings, "MaxCountPerDay=100\nHostname0=no-such-host.invalid\n");
            try
            {
                StartApp();
                Window failBox = await Ui.WaitFor(() => Ui.Desktop().Windows.FirstOrDefault(w => w.Title == "FAIL" && w.IsVisible), 30);
                Assert.Contains("Connection failed -- invalid Hostname.", Ui.TextOf(failBox));
                failBox.Close();

                await Ui.WaitFor(() => AppData.IsAppExiting);
                Assert.Empty(Ui.Desktop().Windows);
                Assert.Null(AppData.m_LicenseWindow is { IsVisible: true } ? AppData.m_LicenseWindow : null);
            }
            finally
            {
                // The bucket copy is shared by every test in the run, so the original settings go
                // back.
                File.WriteAllText(settings, original);
            }
        }
    }
}
