/*
 * Starts the desktop app: it shows the main window, builds the license and scan-data file paths,
 * downloads and reads a settings file, and then shows a splash screen while it waits. It then
 * tries the configured hostnames in order until one passes a check, and runs registration against
 * that connection. It also clears any leftover local and remote data file, and reports the result
 * in a message box. Each failure path shows a message or logs the exception and returns early, so
 * the framework's base completion runs only on the success path or when the lifetime is not a
 * classic desktop one.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using Avalonia;
using Avalonia.Common;
using Avalonia.Styling;
using Avalonia.Themes.Fluent;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Media;
using Avalonia.Platform;
using Avalonia.Markup.Xaml;
using Avalonia.Collections;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using RFCoordinator.Models;
using RFCoordinator.ViewModels;
using RFCoordinator.Views;
using RFCoordinator.Utilities;
using ReactiveUI;
using LiveChartsCore.Kernel;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.SKCharts;
using LiveChartsCore.SkiaSharpView.Painting;
using SkiaSharp;
using static RFCoordinator.Utilities.Support;
using static RFCoordinator.Utilities.ScanData;
using static RFCoordinator.Models.AppData;

namespace RFCoordinator
{
    public partial class App : Application
    {
        public override void Initialize()
        {
            // Loads the XAML markup paired with this class so its resources and styles exist
            // before any window is built.
            AvaloniaXamlLoader.Load(this);
        }

        /// <summary>
        /// Because this override is async void, nothing awaits it, so every step is wrapped in
        /// try/catch to keep exceptions inside the method.
        /// </summary>
        public override async void OnFrameworkInitializationCompleted()
        {
            if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            {
                try
                {
                    // Both null-conditional operators let this end up null instead of throwing
                    // when there is no entry assembly or no version.
                    AppData.VersionNumber = Assembly.GetEntryAssembly()?.GetName().Version?.ToString();
                    AppData.m_AboutViewModel = new AboutViewModel();
                    AppData.m_LicenseViewModel = new LicenseViewModel();
                    AppData.m_VersionViewModel = new VersionViewModel();
                    AppData.m_Desktop = desktop;
                    SplashScreenViewModel splashScreenVM = new SplashScreenViewModel();

                    var mainWindow = new MainWindow();
                    // This sets the DataContext of the Application itself, not of the window built
                    // on the line above.
                    base.DataContext = new MainWindowViewModel();
                    // Stores the window in a static field on the view model so that code in the
                    // view model can reach the window.
                    MainWindowViewModel._ourMainWindow = mainWindow;

                    desktop.MainWindow = mainWindow;
                    AppData.m_MainWindow = mainWindow;
                    mainWindow.Show();


                    // Stored before the path helpers below run, which take AppData values as
                    // input.
                    AppData.OurOperatingSystemType = GetOperatingSystemType();
                    // The four ref arguments are AppData fields that this call fills with the
                    // folder and file paths checked just below.
                    PersistedLicenseKey.ComposePersistedLicenseKeyFolderAndFiles(AppData.WhichApp,
                                                                                 ref AppData.LicenseKeyFolder,
                                                                                 ref AppData.Filename_LIC,
                                                                                 ref AppData.Filename_INFO,
                                                                                 ref AppData.Filename_DEBUG);
                    bool bLIC_Exists = false;
                    bool bINFO_Exists = false;
                    bool bDEBUG_Exists = false;


                    bLIC_Exists = File.Exists(AppData.Filename_LIC);
                    bINFO_Exists = File.Exists(AppData.Filename_INFO);
                    bDEBUG_Exists = File.Exists(AppData.Filename_DEBUG);


                    // If a debugger is attached and the DEBUG file is missing, the process ends at
                    // once with exit code -1, before any splash screen appears.
                    if (  (Debugger.IsAttached) && ( !bDEBUG_Exists ) )
                    {
                        Environment.Exit(-1);
                    }


                    var splashScreen = new SplashScreen{ DataContext = splashScreenVM };
                    splashScreen.Show();



                    // Each message stays on screen for two seconds before the next message
                    // replaces it.
                    splashScreenVM.SplashMessage = "Initializing Remote Client application...";
                    await Task.Delay(2000);
                    splashScreenVM.SplashMessage = "Checking remote connection...";
                    // If the splash view model's token is cancelled, this delay throws, and the
                    // outer catch logs the exception and returns.
                    await Task.Delay(2000, splashScreenVM.CancellationToken);


                    // Passes LicenseKeyFolder by ref again, so this call may replace the folder
                    // set above. It also fills the data, settings and stats file names.
                    PersistedLicenseKey.ComposeScanDataFolderAndFiles(AppData.WhichApp,
                                                                      ref AppData.LicenseKeyFolder,
                                                                      ref AppData.Filename_DATA,
                                                                      ref AppData.Filename_SETTINGS,
                                                                      ref AmazonStats.Filename_STATS);


                    // The settings file is downloaded into the local folder first, because
                    // ReadSettings reads it from that path on the next step.
                    await RemoteS3.DownloadSettings(AppData.WhichAccount,
                                                    AppData.LicenseKeyFolder,
                                                    AppData.Filename_SETTINGS);

                    // ========================================================================================
                    // Read the JSON settings file.
                    // ========================================================================================
                    await ReadSettings(AppData.Filename_SETTINGS);

                    // ========================================================================================
                    // Step through all the Hostnames until we find one that results in a valid ping.
                    // ========================================================================================
                    int iNHostnames = 10;
                    string strHostname = "";
                    bool bIsValidHostname = false;


                    // Tries Hostnames[0] through Hostnames[9] in order. If the first two fail and
                    // the third passes, the loop stops at i = 2 and later hostnames are never
                    // checked.
                    for (int i = 0; i < iNHostnames; i++)
                    {
                        strHostname = AppData.Hostnames[i];

                        bIsValidHostname = await MyFTP.IsValidHostname(strHostname);

                        if (bIsValidHostname)
                        {
                            bIsValidHostname = true;
                            // Sets the FTP hostname before the DoesFileExist and DeleteFile calls
                            // below run.
                            MyFTP.MY_FTP_HOSTNAME = strHostname;
                            break;
                        }
                    }


                    // ========================================================================================
                    // If we found a good one, continue ..
                    // ========================================================================================
                    splashScreen.Close();
                    // Reached only when none of the ten hostnames passed. The user sees the
                    // failure, all windows close, and the method returns without calling the base
                    // completion.
                    if (!bIsValidHostname)
                    {
                        await MyMessageBox.ShowSimple("FAIL",
                                                      "Connection failed -- invalid Hostname.                                          ",
                                                      500, 800);

                        Support.CloseAllWindows();
                        return;
                    }


                    // ========================================================================================
                    // If we got here, then we have a connection to the internet ..
                    // ========================================================================================
                    try
                    {
                        // The using declaration disposes the returned object when this try block
                        // ends, after its Result has been read below.
                        using var returnCode = await MyLicensing.HandleRegistration(splashScreen);

                        // ====================================================================================
                        // Before we start, make sure that the local data file is deleted in case it
                        // did not get deleted in a previous execution.
                        // ====================================================================================
                        if (File.Exists(AppData.Filename_DATA))
                        {
                            // Clears a local data file left over from an earlier run, so this run
                            // starts with no data file.
                            File.Delete(AppData.Filename_DATA);
                        }
                        // Builds the remote name from the license key and the serial number. For
                        // example, key ABC and serial 123 give ABC.123.DATA.csv.
                        string strRemoteFilename = $"{Licensor.AssociatedLicenseKey}.{Licensor.AssociatedSerialNumber}.DATA.csv";
                        // Checks that the file exists before deleting it, so the delete runs only
                        // on a file that is present.
                        if (await MyFTP.DoesFileExist(strRemoteFilename))
                        {
                            await MyFTP.DeleteFile(strRemoteFilename);
                        }



                        splashScreen.Close();
                        // On success the flag is set only after the user closes the message box.
                        // On failure all windows close and the method returns.
                        if (returnCode.Result)
                        {
                            await MyMessageBox.ShowSimple("SUCCESS", "Server identification succeeded...                                          ", 500, 800);

                            AppData.DidLicensingSucceed = true;
                        }
                        else if (!returnCode.Result)
                        {
                            await MyMessageBox.ShowSimple("FAIL", "Server identification failed...                                          ", 500, 800);
                            Support.CloseAllWindows();
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logs the exception with the file and line of the failure, then closes
                        // all windows, because registration cannot go on.
                        MyException(__FILE__(), __LINE__(), ex.Message);
                        Support.CloseAllWindows();
                        return;
                    }
                } 
                catch (Exception ex)
                {
                    // Unlike the inner handler, this one logs the exception and returns without
                    // calling CloseAllWindows.
                    MyException(__FILE__(), __LINE__(), ex.Message);
                    return;
                }
            }

            // Also runs when the lifetime is not a classic desktop one, because the whole block
            // above is skipped in that case.
            base.OnFrameworkInitializationCompleted();
        }

        // =======================================================================================================
        // Helper function
        // =======================================================================================================
        static OperatingSystemType GetOperatingSystemType()
        {
            // Returns the platform type reported by CurrentOperatingSystem. Startup stores it in
            // AppData.OurOperatingSystemType.
            return CurrentOperatingSystem.Type;
        }

    }
}
