/*
 * Holds the wait screen's bindable status text and a cancellation source; Cancel shows a
 * cancelling message, then signals the token exposed to waiting work.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Threading;

namespace RFCoordinator.ViewModels
{
    public partial class WaitScreenViewModel : ObservableObject
    {
        [ObservableProperty]
        private string _waitMessage = "Starting application...";

        private readonly CancellationTokenSource _cts = new();

        public WaitScreenViewModel()
        {

        }

        public void Cancel()
        {
            WaitMessage = "Cancelling...";
            _cts.Cancel();
        }

        public CancellationToken CancellationToken => _cts.Token;
    }
}
