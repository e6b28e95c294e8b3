/*
 * Loads the main window's XAML, binds the custom title bar to this window, and stores the spectrum
 * chart in a static field for the control panel to draw on.
 */
namespace RFCoordinator;

using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using LiveChartsCore.SkiaSharpView.Avalonia;
using RFCoordinator.Controls;
using RFCoordinator.Utilities;

public class MainWindow : Window
{
    /// <summary>
    /// The spectrum chart that the control panel draws on.
    /// </summary>
    public static CartesianChart OurSpectrumChart;

    public MainWindow()
    {
        AvaloniaXamlLoader.Load(this);
        // Binding here lets the title bar's close, minimize, maximize and drag act on this window.
        this.FindControl<TitleControl>("TitleBar").SetWindow(this);
        OurSpectrumChart = this.FindControl<CartesianChart>("LvChart1");
        Charts.ShowEmptyChart(OurSpectrumChart);
    }
}
