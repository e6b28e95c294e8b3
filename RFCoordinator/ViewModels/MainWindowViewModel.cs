/*
 * Backs the main window by exposing bindable title, frequency, threshold and device fields and
 * handling the exit, help, version and about actions. The CommunityToolkit generator turns each
 * underscored field into a public property that raises change notifications. The first instance
 * built registers itself as the shared AppData data context. The About and Version windows are
 * created on demand and bound to view models held in AppData, and the new window is stored there
 * so other code, such as the version cancel handler, can close it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using RFCoordinator.Models;
using RFCoordinator.Utilities;
using RFCoordinator.Views;
using System.Diagnostics;

namespace RFCoordinator.ViewModels
{
    public partial class MainWindowViewModel : ObservableObject
    {
        public static Avalonia.Controls.Window _ourMainWindow { get; set; }
        public static Avalonia.Controls.UserControl? _ourControlPanel { get; set; }

        [ObservableProperty]
        private string _boldTitle = "Remote Client";

        [ObservableProperty]
        private string _regularTitle = "-- CLOUD DATA SHARING [CLIENT]";

        /// <summary>
        /// Settings values are turned into text once, when each instance is created, so later
        /// changes to Settings do not show here until a new instance is built.
        /// </summary>
        [ObservableProperty]
        private string _startFreqMHzUi = Settings.CurrentStartFreqMHz.ToString();

        [ObservableProperty]
        private string _stopFreqMHzUi = Settings.CurrentStopFreqMHz.ToString();

        [ObservableProperty]
        private string _thresholdDbmUi = Settings.CurrentThresholdDBM.ToString();

        [ObservableProperty]
        private string _serialNumberUi = Device.SerialNumber;

        [ObservableProperty]
        private string _radioModuleUi = Device.RadioModule;
        
        /// <summary>
        /// Start and stop bounds both take the device's full frequency span, so the two ranges
        /// begin identical.
        /// </summary>
        [ObservableProperty]
        private double? _minStartFreqMHzUi = Device.MinFrequencyMHz;
    
        [ObservableProperty]
        private double? _maxStartFreqMHzUi = Device.MaxFrequencyMHz;

        [ObservableProperty]
        private double? _minStopFreqMHzUi = Device.MinFrequencyMHz;

        [ObservableProperty]
        private double? _maxStopFreqMHzUi = Device.MaxFrequencyMHz;


        private static bool m_bIsFirstTime_MainWindowViewModel = true;
        /// <summary>
        /// Constructor for the entire program
        /// </summary>
        public MainWindowViewModel()
        {
            // Only the first instance sets AppData.OurDataContext, and later instances leave that
            // registration in place.
            if (m_bIsFirstTime_MainWindowViewModel)
            {
                m_bIsFirstTime_MainWindowViewModel = false;

                AppData.OurDataContext = this;
            }

        }

        public async void OnExit()
        {
            Support.CloseAllWindows();
        }

        public async void OnlineDocumentation()
        {
            OpenBrowser("https://docs.example/RFCoordinator/RFCoordinator.htm");
        }

        public void CheckForUpdates()
        {
            OnCheckVersion();
        }

        public void AboutCommand()
        {
            OnAboutBox();
        }


        public void OnAboutBox()
        {
            // A new window is created on every call, and AppData.m_AboutBox is overwritten with
            // the latest one.
            AboutBox aboutBox = new AboutBox { DataContext = AppData.m_AboutViewModel };
            AppData.m_AboutBox = aboutBox;
            aboutBox.Show();
        }

        public void OnCheckVersion()
        {
            // Stored in AppData so that VersionViewModel.OnCancel can find and close it.
            VersionWindow versionWindow = new VersionWindow { DataContext = AppData.m_VersionViewModel };
            AppData.m_VersionWindow = versionWindow;
            versionWindow.Show();
        }


        public static void OpenBrowser(string url)
        {
            // On Windows, UseShellExecute makes the shell open the URL with the default handler
            // instead of running it as a program; on platforms other than Windows, Linux and macOS
            // nothing is started.
            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
            {
                System.Diagnostics.Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            else if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Linux))
            {
                Process.Start("xdg-open", url);
            }
            else if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX))
            {
                Process.Start("open", url);
            }
        }
    }
}
