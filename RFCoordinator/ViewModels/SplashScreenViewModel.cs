/*
 * Holds the splash screen's bindable status text and a cancellation source; Cancel updates the
 * message first, then signals the token that loading code reads through CancellationToken.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Threading;

namespace RFCoordinator.ViewModels
{
    public partial class SplashScreenViewModel : ObservableObject
    {
        [ObservableProperty]
        private string _splashMessage = "Download recent scan data...";

        private readonly CancellationTokenSource _cts = new();

        public SplashScreenViewModel()
        {

        }

        public void Cancel()
        {
            SplashMessage = "Cancelling...";
            _cts.Cancel();
        }

        public CancellationToken CancellationToken => _cts.Token;
    }
}
