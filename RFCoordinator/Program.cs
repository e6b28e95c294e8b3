using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using RFCoordinator.Models;
using RFCoordinator.ViewModels;
using Avalonia.Platform;
using LiveChartsCore.SkiaSharpView.Avalonia;
using System;
using System.Threading;

namespace RFCoordinator
{
    internal class Program
    {
        // Initialization code. Don't use any Avalonia, third-party APIs or any
        // SynchronizationContext-reliant code before AppMain is called: things aren't initialized
        // yet and stuff might break.
        [STAThread]
        public static void Main(string[] args) => BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);

        // Avalonia configuration, don't remove; also used by visual designer.
        public static AppBuilder BuildAvaloniaApp()
        {
            // If reading AppData.OurOperatingSystemType throws, the method returns null and no
            // builder is configured.
            try
            {
                if ((OperatingSystemType.WinNT == AppData.OurOperatingSystemType) ||
                    (OperatingSystemType.OSX == AppData.OurOperatingSystemType))
                {
                }
            }
            catch
            {
                return null;
            }

            // KeepAlive or the reference will get GC'd
            GC.KeepAlive(typeof(LiveChartsCore.SkiaSharpView.Avalonia.CartesianChart).Assembly);

            // UsePlatformDetect picks the windowing backend for the running OS, and LogToTrace
            // sends Avalonia's log output to System.Diagnostics.Trace.
            AppBuilder appBuilder = AppBuilder.Configure<App>().UsePlatformDetect().LogToTrace();

            return appBuilder;
        }
    }
}
