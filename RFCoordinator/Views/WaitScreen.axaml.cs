/*
 * A window whose code-behind only loads its markup layout, with no state or event handlers.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace RFCoordinator.Views
{
    public class WaitScreen : Window
    {
        public WaitScreen()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passing false for loadXaml skips loading, so the markup layout is never applied.
        /// </summary>
        public void InitializeComponent(bool loadXaml = true, bool attachDevTools = true)
        {
            if (loadXaml)
            {
                AvaloniaXamlLoader.Load(this);
            }
        }
    }
}
