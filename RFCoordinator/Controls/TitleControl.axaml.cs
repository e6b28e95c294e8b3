/*
 * Custom window title bar: a two-way Title property holds the caption, Min and Max show or hide
 * their buttons, and the button and pointer handlers act on the window passed to SetWindow. Until
 * SetWindow is called, every handler returns without effect.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using RFCoordinator.Models;

namespace RFCoordinator.Controls;

public class TitleControl : UserControl
{
    public static readonly StyledProperty<object?> TitleProperty = AvaloniaProperty.Register<TitleControl, object?>("Title", defaultBindingMode: BindingMode.TwoWay);

    internal Label TitleShow;
    internal Button Button_Min;
    internal Button Button_Max;
    internal Button Button_Close;

    public object? Title
    {
        get { return GetValue(TitleProperty); }
        set { SetValue(TitleProperty, value); }
    }

    public TitleControl()
    {
        // Calls the overload that also looks up the named buttons, which the Min and Max setters
        // need.
        InitializeComponent(true);
    }

    private bool max = false;

    public bool Max
    {
        get { return max; }
        set
        {
            max = value;
            Button_Max.IsVisible = max;
        }
    }

    private bool min = false;

    public bool Min
    {
        get { return min; }
        set
        {
            min = value;
            Button_Min.IsVisible = min;
        }
    }

    private Window BindWindow = null;

    public void SetWindow(Window window)
    {
        BindWindow = window;
    }


    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }

    private void ButtonClose_Click(object sender, RoutedEventArgs e)
    {
        if (BindWindow == null) return;
        BindWindow.Close();
    }

    private void ButtonMax_Click(object? sender, RoutedEventArgs e)
    {
        if (BindWindow == null) return;
        // Toggles between maximized and normal; a minimized window becomes maximized.
        if (BindWindow.WindowState == WindowState.Maximized)
        {
            BindWindow.WindowState = WindowState.Normal;
        }
        else BindWindow.WindowState = WindowState.Maximized;
    }

    private void ButtonMin_Click(object? sender, RoutedEventArgs e)
    {
        if (BindWindow == null) return;
        BindWindow.WindowState = WindowState.Minimized;
    }

    private void TitleControl_PointerPressed(object? sender, Avalonia.Input.PointerPressedEventArgs e)
    {
        if (BindWindow == null) return;
        // Lets the user drag the bound window by pressing on the title bar.
        BindWindow.BeginMoveDrag(e);
    }


    /// <summary>
    /// Loads the XAML when asked, then resolves the named controls into the internal fields.
    /// </summary>
    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml)
        {
            AvaloniaXamlLoader.Load(this);
        }

        TitleShow = this.FindControl<Label>("TitleShow");
        Button_Min = this.FindControl<Button>("Button_Min");
        Button_Max = this.FindControl<Button>("Button_Max");
        Button_Close = this.FindControl<Button>("Button_Close");
    }
}
