/*
 * Sets up the headless test run: the assembly attributes name TestAppBuilder as the Avalonia app,
 * start one StandIns for the whole run, and turn off parallel runs, because tests share AppData's
 * static state, the bucket copy and fixed ports. StandIns copies the bucket to a temp folder,
 * starts the S3 and FTP servers with python3 and points the app's environment settings at them;
 * Dispose kills them and deletes the folders. Ui gives tests a desktop lifetime, the main window,
 * simulated clicks, polling waits and a window's text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using RFCoordinator;
using RFCoordinator.Models;
using RFCoordinator.ViewModels;
using RFCoordinator.Views;
using Xunit;

[assembly: AvaloniaTestApplication(typeof(RFCoordinator.Tests.TestAppBuilder))]
[assembly: AssemblyFixture(typeof(RFCoordinator.Tests.StandIns))]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RFCoordinator.Tests
{
    public class TestAppBuilder
    {
        public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<App>().UseSkia().UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });
    }

    /// <summary>
    /// Starts the S3 stand-in (on a copy of stubs/s3/bucket, with one deactivated key) and the FTP
    /// server of python3-pyftpdlib on 127.0.0.1:21, and points the Remote Client's settings at them.
    /// </summary>
    public sealed class StandIns : IDisposable
    {
        /// <summary>
        /// Fixed, so the environment settings below and MenuTests' version URL can name it.
        /// </summary>
        public const int S3Port = 8431;
        public const string DeactivatedKey = "DEACTIVATED01";
        public static string BucketFolder;
        public static string FtpFolder;
        private readonly List<Process> _processes = new();

        public StandIns()
        {
            string stubs = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(stubs, "stubs", "s3"))) stubs = Path.GetDirectoryName(stubs);
            stubs = Path.Combine(stubs, "stubs");

            // A temp copy lets tests edit bucket files, as StartupTests does with the settings,
            // without touching stubs.
            BucketFolder = Directory.CreateTempSubdirectory("bucket").FullName;
            foreach (string file in Directory.GetFiles(Path.Combine(stubs, "s3", "bucket")))
                File.Copy(file, Path.Combine(BucketFolder, Path.GetFileName(file)));
            Directory.CreateDirectory(Path.Combine(BucketFolder, "deactivated-keys"));
            // An empty object at deactivated-keys/DEACTIVATED01, which Licensor.IsDeactivated
            // finds by prefix.
            File.WriteAllText(Path.Combine(BucketFolder, "deactivated-keys", DeactivatedKey), "");
            FtpFolder = Directory.CreateTempSubdirectory("ftp").FullName;

            Start($"{Path.Combine(stubs, "s3", "s3_server.py")} --root {BucketFolder} --port {S3Port}", S3Port);
            // Port 21 is the one MyFTP always connects to; -w lets anonymous users write and
            // delete, which the panel's delete of an uploaded file needs.
            Start($"-m pyftpdlib -i 127.0.0.1 -p 21 -w -d {FtpFolder}", 21);
            // Override RemoteS3.BucketUrl's default for the Development account and the address of
            // the version check.
            Environment.SetEnvironmentVariable("RFCOORDINATOR_S3_DEVELOPMENT", $"http://127.0.0.1:{S3Port}");
            Environment.SetEnvironmentVariable("RFCOORDINATOR_VERSION_URL", $"http://127.0.0.1:{S3Port}/RemoteClient-Version.xml");
        }

        private void Start(string arguments, int port)
        {
            _processes.Add(Process.Start(new ProcessStartInfo("/usr/bin/python3", arguments) { RedirectStandardError = true }));
            // Tries up to 100 times, 100 ms apart, about ten seconds, until the port accepts a TCP
            // connection.
            for (int i = 0; i < 100; i++)
            {
                try { using var client = new TcpClient("127.0.0.1", port); return; }
                catch (SocketException) { System.Threading.Thread.Sleep(100); }
            }
            throw new InvalidOperationException($"stand-in on port {port} did not start: python3 {arguments}");
        }

        public void Dispose()
        {
            // Runs once after the whole run, as an assembly fixture.
            foreach (Process process in _processes) process.Kill();
            Directory.Delete(BucketFolder, true);
            Directory.Delete(FtpFolder, true);
        }
    }

    public static class Ui
    {
        /// <summary>
        /// What App does before it shows the main window, and the main window shown.
        /// </summary>
        public static MainWindow ShowMainWindow()
        {
            // The ?. operators give null, not an exception, when there is no entry assembly or
            // version.
            AppData.VersionNumber = Assembly.GetEntryAssembly()?.GetName().Version?.ToString();
            AppData.m_AboutViewModel = new AboutViewModel();
            AppData.m_LicenseViewModel = new LicenseViewModel();
            AppData.m_VersionViewModel = new VersionViewModel();
            AppData.m_Desktop = Desktop();
            var mainWindow = new MainWindow();
            // The view model's static field and AppData each keep a reference to the main window.
            MainWindowViewModel._ourMainWindow = mainWindow;
            AppData.m_MainWindow = mainWindow;
            mainWindow.Show();
            return mainWindow;
        }

        /// <summary>
        /// A desktop lifetime that tracks the windows and leaves shutting down to the tests. The headless
        /// session has none and takes none after set-up, so it is put in place by reflection.
        /// </summary>
        public static IClassicDesktopStyleApplicationLifetime Desktop()
        {
            // Later calls find the lifetime set and return the same one.
            if (Application.Current.ApplicationLifetime == null)
            {
                // OnExplicitShutdown keeps closing the last window from ending the session, so
                // tests can close windows freely.
                var desktop = new ClassicDesktopStyleApplicationLifetime { ShutdownMode = ShutdownMode.OnExplicitShutdown };
                // What starting the lifetime does first: it follows every window that opens and closes.
                typeof(ClassicDesktopStyleApplicationLifetime).GetMethod("SubscribeGlobalEvents", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(desktop, null);
                typeof(Application).GetField("_applicationLifetime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Application.Current, desktop);
            }
            return (IClassicDesktopStyleApplicationLifetime)Application.Current.ApplicationLifetime;
        }

        public static void Click(Control control)
        {
            // Runs pending UI jobs first so the control has laid-out Bounds, and again after so
            // the click's handlers finish before the caller asserts.
            Dispatcher.UIThread.RunJobs();
            var topLevel = TopLevel.GetTopLevel(control);
            // The control's centre in window coordinates; Value throws if the control is not in
            // that window.
            Point point = control.TranslatePoint(new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), topLevel).Value;
            topLevel.MouseDown(point, MouseButton.Left);
            topLevel.MouseUp(point, MouseButton.Left);
            Dispatcher.UIThread.RunJobs();
        }

        public static async Task<T> WaitFor<T>(Func<T> probe, int seconds = 20)
        {
            // Polls every 100 ms until the deadline, which defaults to 20 seconds.
            for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; await Task.Delay(100))
            {
                T value = probe();
                // A bool counts when true, any other value when non-null; a probe giving a window
                // returns it as soon as one exists.
                if (value is bool b ? b : value != null) return value;
            }
            // Lists each open window's title and text, to show what the app displayed instead.
            throw new TimeoutException("waited in vain; open windows: " + string.Join(" | ", Desktop().Windows.Select(w => $"{w.Title}: {TextOf(w)}")));
        }

        /// <summary>
        /// Waits for the open window with this title (a message box takes its title from the caller).
        /// </summary>
        public static Task<Window> WaitForWindow(string title, int seconds = 20)
            => WaitFor(() => Desktop().Windows.FirstOrDefault(w => w.Title == title && w.IsVisible), seconds);

        /// <summary>
        /// Joins the text of every TextBlock and TextBox under the window, one per line, skipping
        /// null text.
        /// </summary>
        public static string TextOf(Window window)
            => string.Join("\n", window.GetVisualDescendants().Select(v => v is TextBlock t ? t.Text : (v as TextBox)?.Text).Where(t => t != null));
    }
}
