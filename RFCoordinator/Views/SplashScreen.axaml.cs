/*
 * Code-behind of the splash window; it only loads its markup.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace RFCoordinator.Views
{
    public class SplashScreen : Window
    {
        public SplashScreen()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
