using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Xml;
using Avalonia;
using Avalonia.Common;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using MsBox.Avalonia;
using MsBox.Avalonia.Enums;
using RFCoordinator.Models;
using RFCoordinator.Utilities;

namespace RFCoordinator.Views
{
    public class VersionWindow : Window
    {
        /// <summary>
        /// These fields are filled only by the InitializeComponent overload with parameters; the
        /// constructor and click handler look controls up by name instead.
        /// </summary>
        internal TextBlock CurrentVersionTextBlock;
        internal TextBlock LatestVersionTextBlock;
        internal ProgressBar progressBar;
        internal Button btnLatestLink;
        internal Button BtnCheck;
        internal Button BtnCancel;

        public VersionWindow()
        {
            // This must run before any FindControl call, since the named controls exist only once
            // the XAML is loaded.
            this.InitializeComponent();

            var txtCurrent = this.FindControl<TextBlock>("CurrentVersionTextBlock");
            txtCurrent.Text = AppData.VersionNumber;
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        /// <summary>
        /// A launcher is picked per platform: shell execute on Windows, xdg-open on Linux, open on
        /// macOS; on any other platform nothing is started.
        /// </summary>
        public static void OpenBrowser(string url)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            else
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                {
                    Process.Start("xdg-open", url);
                }
                else
                {
                    if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                    {
                        Process.Start("open", url);
                    }
                }
            }
        }

        public async void btn_OnClick(object sender, RoutedEventArgs e)
        {
            var progressBar = this.FindControl<ProgressBar>("progressBar");
            var txtLatest = this.FindControl<TextBlock>("LatestVersionTextBlock");
            var btnCheck = this.FindControl<Button>("BtnCheck");

            // The case labels must match the Name values the buttons have in the XAML; a name
            // matching no case does nothing.
            string Name = (sender as Button).Name;
            switch (Name)
            {
                case "btnLatestLink":
                    OpenBrowser("https://remote-data.example/");
                    AppData.VersionStatus = 0;
                    Close();
                    break;
                case "BtnCancel":
                    AppData.VersionStatus = 0;
                    Close();
                    break;
                case "BtnCheck":
                    progressBar.IsVisible = true;
                    // The fixed wait comes before the download starts, so the progress bar stays
                    // visible for at least three seconds.
                    await Task.Delay(3000);
                    string strCheck = await CheckLatestVersion();
                    if (strCheck != null)
                    {
                        txtLatest.Text = strCheck;
                    }
                    else
                    {
                        txtLatest.Text = "0.0.0.0";
                    }

                    // The button is disabled after any result, so each window runs the check at
                    // most once.
                    btnCheck.IsEnabled = false;

                    progressBar.IsVisible = false;
                    break;
            }
        }

        /// <summary>
        /// Returns the normalized version, or null when the download or parse fails, the root is
        /// not theapp, or no version text is found.
        /// </summary>
        private async Task<string> CheckLatestVersion()
        {
            string strLatestVersion = "";

            try
            {
                // Download and parsing run on a thread-pool thread; ConfigureAwait(true) resumes
                // on the captured UI context so the caller can touch controls.
                strLatestVersion = await Task.Run(() =>
                {
                    using (var wb = new WebClient())
                    {
                        try
                        {
                            // When the environment variable is set, it overrides the built-in
                            // address of the version file.
                            using (var stringReader = new StringReader(wb.DownloadString(Environment.GetEnvironmentVariable("RFCOORDINATOR_VERSION_URL") ?? "https://downloads.example/RemoteClient-Version.xml")))
                            {
                                var reader = XmlReader.Create(stringReader);
                                reader.MoveToContent();
                                if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == "theapp"))
                                {
                                    string ElementName = "";

                                    // ElementName keeps the last opened element's name and is not
                                    // cleared at end tags; the first Text node read while it
                                    // equals version wins.
                                    while (reader.Read())
                                    {
                                        if (reader.NodeType == XmlNodeType.Element)
                                        {
                                            ElementName = reader.Name;
                                        }
                                        else
                                        {
                                            if ((reader.NodeType == XmlNodeType.Text) && (reader.HasValue))
                                            {
                                                if (ElementName == "version")
                                                {
                                                    // Going through Version normalizes the text, so
                                                    // 1.02.3 becomes 1.2.3; text that is not a valid
                                                    // version throws into the catch below.
                                                    strLatestVersion = new Version(reader.Value).ToString();
                                                    return strLatestVersion;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            return null;
                        }
                        catch (Exception e)
                        {
                            string strError = $"ERROR: File:{Support.__FILE__()}, Line{Support.__LINE__()}, Message: {e.Message}";

                            // The box is a window, so it is made and shown on the UI thread.
                            Dispatcher.UIThread.Post(() =>
                            {
                            var box = MessageBoxManager.GetMessageBoxStandard("VERSION ERROR",
                                strError,
                                ButtonEnum.Ok,
                                MsBox.Avalonia.Enums.Icon.None,
                                windowStartupLocation: WindowStartupLocation.CenterScreen);
                            // The post does not wait for the box, so null is returned while the
                            // box may still be open.
                            box.ShowWindowAsync();
                            });
                            return null;
                        }
                    }
                }).ConfigureAwait(true);
            }
            catch (Exception e)
            {
                // This is reached only if the worker task itself faults; strLatestVersion still
                // holds its initial value, which is returned.
                Support.MyException(Support.__FILE__(), Support.__LINE__(), e.Message);
                return strLatestVersion;
            }

            return strLatestVersion;
        }

        /// <summary>
        /// Loads the XAML only when loadXaml is true, then stores each named control in its
        /// matching field; attachDevTools is not read here.
        /// </summary>
        public void InitializeComponent(bool loadXaml = true, bool attachDevTools = true)
        {
            if (loadXaml)
            {
                AvaloniaXamlLoader.Load(this);
            }
            CurrentVersionTextBlock = this.FindControl<Avalonia.Controls.TextBlock>("CurrentVersionTextBlock");
            LatestVersionTextBlock = this.FindControl<Avalonia.Controls.TextBlock>("LatestVersionTextBlock");
            progressBar = this.FindControl<Avalonia.Controls.ProgressBar>("progressBar");
            btnLatestLink = this.FindControl<Avalonia.Controls.Button>("btnLatestLink");
            BtnCheck = this.FindControl<Avalonia.Controls.Button>("BtnCheck");
            BtnCancel = this.FindControl<Avalonia.Controls.Button>("BtnCancel");
        }
    }
}
