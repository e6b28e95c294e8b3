/*
 * Holds application-wide state as public static members, so any code can read or change it without
 * passing an instance around. It covers the desktop lifetime, the main and secondary windows with
 * their view models, the license and data file names, the account choice, the run state and the
 * status values. Every window and view-model reference is nullable and stays null until something
 * assigns it.
 */
using Avalonia.Common.Licensor;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Platform;
using RFCoordinator.ViewModels;
using RFCoordinator.Views;

namespace RFCoordinator.Models
{
    public class AppData
    {
        public static bool IsAppExiting = false;
        public static string VersionNumber = "00000";
        public static string WhichApp = "RemoteClient";
        public static string AmazonRegistrationFolder = "remote-keys-v3";
        public static IClassicDesktopStyleApplicationLifetime? m_Desktop { get; set; }
        public static MainWindowViewModel? OurDataContext { get; set; }
        public static OperatingSystemType? OurOperatingSystemType { get; set; }
        public static WhichAWSAccount WhichAccount = WhichAWSAccount.Development;
        /// <summary>
        /// These folder and file-name strings start empty and stay empty until assigned, so they
        /// hold no usable path before then.
        /// </summary>
        public static string LicenseKeyFolder = "";
        public static string Filename_LIC = "";
        public static string Filename_INFO = "";
        public static string Filename_DEBUG = "";
        public static string Filename_DATA = "";
        public static string Filename_SETTINGS = "";
        public static bool DidLicensingSucceed = false;
        public static int MaxCountPerDay_Uploads = 100;
        /// <summary>
        /// A fixed array of ten entries, each null until assigned.
        /// </summary>
        public static string[] Hostnames = new string[10];
        public static AppState OurAppState = AppState.IsStopped;
        public static MainWindow? m_MainWindow { get; set; }
        public static AboutBox? m_AboutBox { get; set; }
        public static AboutViewModel? m_AboutViewModel { get; set; }
        public static LicenseWindow? m_LicenseWindow { get; set; }
        public static LicenseViewModel? m_LicenseViewModel { get; set; }
        public static VersionWindow? m_VersionWindow { get; set; }
        public static VersionViewModel? m_VersionViewModel { get; set; }
        /// <summary>
        /// Both status fields start at -1 until a value is assigned.
        /// </summary>
        public static int RegistrationStatus = -1;
        public static int VersionStatus = -1;
    }
}
