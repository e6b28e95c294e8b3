/*
 * Code-behind for a control panel whose buttons run a remote scan cycle. Start waits for a CSV
 * file to appear on an FTP server, then downloads it, parses it into the spectrum chart and
 * removes it both remotely and locally. Stop restores the main window's menu and swaps the buttons
 * back, and Exit closes all windows. The constructor registers the instance with
 * MainWindowViewModel so the handler can reach the count label later, and a static counter shared
 * by every instance tracks completed transfers.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Avalonia.Common;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Threading;
using LiveChartsCore.SkiaSharpView.Avalonia;
using RFCoordinator.Models;
using RFCoordinator.Utilities;
using RFCoordinator.Views;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using RFCoordinator.ViewModels;
using Chart = RFCoordinator.Models.Chart;
using Path = System.IO.Path;

namespace RFCoordinator.Controls;

public class ControlPanel : UserControl
{
    /// <summary>
    /// Shared by all instances; it is incremented only after a download with more than one
    /// character of content has been plotted.
    /// </summary>
    private static int CountDownloads = 0;

    internal UserControl CtrlPnl1;
    internal Button btnStart;
    internal Button btnStop;
    internal Label lblCountDownloads;

    public ControlPanel()
    {
        InitializeComponent();
        // Stored here so the Start handler can find this panel's count label through the view
        // model.
        MainWindowViewModel._ourControlPanel = this;
        _btnStart = this.FindControl<Button>("btnStart");
        _btnStop = this.FindControl<Button>("btnStop");
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }

    private Button _btnStart { get; set; }
    private Button _btnStop { get; set; }
    
    /// <summary>
    /// True greys out the main window's menu bar and stops it taking pointer input; false restores
    /// its blue text and input. The bar is looked up by name on each call.
    /// </summary>
    public void DisableUiDuringScan(bool bDisable)
    {
        var oNativeMenu = AppData.m_MainWindow.Find<NativeMenuBar>("mnuBar");
        if (bDisable)
        {
            oNativeMenu.Foreground = Brushes.DarkGray;
            oNativeMenu.IsHitTestVisible = false;
            return;
        }
        oNativeMenu.Foreground = Brushes.DodgerBlue;
        oNativeMenu.IsHitTestVisible = true;
    }

    public class RadioModule
    {
        public string Name { get; set; }
        public string NoteText { get; set; }
    }
    
    public async void btn_OnClick(object sender, RoutedEventArgs e)
    {
        var btn = sender as Button;
        var btnStart = this.Find<Button>("btnStart");
        var btnStop = this.Find<Button>("btnStop");

        // Any registration status other than 1 ignores every button and leaves the event
        // unhandled.
        if (1 != AppData.RegistrationStatus)
        {
            return;    
        }

        switch (btn.Name)
        {
            case "btnExit":
                
                Support.CloseAllWindows();
                break;
            
            case "btnStart":
                
                // The remote name is built from the license key and serial number, so key K and
                // serial S give K.S.DATA.csv.
                string strObjectName = string.Format("{0}.{1}.DATA.csv", Licensor.AssociatedLicenseKey, Licensor.AssociatedSerialNumber);
                var oWaitVM      = new WaitScreenViewModel();
                var oWaitScreen  = new WaitScreen { DataContext = oWaitVM };
                oWaitScreen.Show();
                
                bool IsFtpFileFound = await MyFTP.DoesFileExist(strObjectName);
                // An earlier file is removed first so the poll below succeeds only on a new
                // upload.
                if (IsFtpFileFound) await MyFTP.DeleteFile(strObjectName);

                var datStartTime = DateTime.Now;
                // Polls once per second and breaks when the file appears or when the elapsed
                // time's seconds component exceeds 10, which happens about 11 seconds in.
                do
                {
                    await Task.Delay(1000);
                    IsFtpFileFound = await MyFTP.DoesFileExist(strObjectName);
                    if (IsFtpFileFound)  break;
                    var timeSpan = DateTime.Now - datStartTime;
                    if (timeSpan.Seconds > 10) break;
                } while (true);

                if (!IsFtpFileFound)
                {
                    // When no file arrives in time, the trace is emptied and the chart redrawn
                    // blank before the wait screen closes.
                    Chart.TraceFrequenciesMHz.Clear();
                    Chart.TraceAmplitudesDBM.Clear();
                    await Charts.UpdateSpectrumTraceChart(MainWindow.OurSpectrumChart, false, true, false);
                    oWaitScreen.Close(); 
                    e.Handled = true; 
                    return;
                }

                if (IsFtpFileFound)
                {
                    string strCsvContent = await MyFTP.DownloadContentAsync(AppData.Filename_DATA, strObjectName);
                    // Content of null, or only one character, skips plotting and counting, but the
                    // remote file is still removed and the wait screen closed.
                    if (null != strCsvContent && strCsvContent.Length > 1)
                    {
                        // The content is written to a local file only so ScanData.Read can parse
                        // it; that file is deleted again once the chart is redrawn.
                        if (File.Exists(AppData.Filename_DATA)) File.Delete(AppData.Filename_DATA);
                        File.WriteAllText(AppData.Filename_DATA, strCsvContent);
                        await ScanData.Read(AppData.Filename_DATA);
                        await Charts.UpdateSpectrumTraceChart(MainWindow.OurSpectrumChart, false, true, false);
                        
                        await MyFTP.DeleteFile(strObjectName);
                        if (File.Exists(AppData.Filename_DATA)) File.Delete(AppData.Filename_DATA);
                        
                        CountDownloads++;
                        MainWindowViewModel._ourControlPanel.Find<Label>("lblCountDownloads").Content = $"# Uploads: {CountDownloads}";
                    }
                    else await MyFTP.DeleteFile(strObjectName);

                    oWaitScreen.Close(); 
                }
                
                break;

            case "btnStop":
                // Stop re-enables the menu and swaps button visibility so Start can be pressed
                // again.
                DisableUiDuringScan(false);
                btn.IsVisible      = false;
                btnStart.IsVisible = true;
                AppData.OurAppState = AppState.IsStopped;
                break;
            
            default:
                btn.Content = "No clue which Button you are!";
                break;
        }

        e.Handled = true;
    }

    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml)
        {
            AvaloniaXamlLoader.Load(this);
        }

        CtrlPnl1 = this.FindControl<UserControl>("CtrlPnl1");
        btnStart = this.FindControl<Button>("btnStart");
        btnStop = this.FindControl<Button>("btnStop");
        lblCountDownloads = this.FindControl<Label>("lblCountDownloads");
    }
}
