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
            // The lookup result is never used, and the label in the markup has no name.
            var lbl = this.Find<Label>("lblAppName");
        }

        public void InitializeComponent(bool loadXaml = true, bool attachDevTools = true)
        {
            if (loadXaml)
            {
                AvaloniaXamlLoader.Load(this);
            }
        }
    }
}
