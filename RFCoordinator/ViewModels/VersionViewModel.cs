/*
 * Closes the version window registered in AppData, then cancels a token that stays cancelled for
 * the rest of this instance's life.
 */
using RFCoordinator.Models;
using System.Threading;


namespace RFCoordinator.ViewModels
{
    public class VersionViewModel : ViewModelBase
    {
        public void OnCancel()
        {
            if (AppData.m_VersionWindow != null)
                AppData.m_VersionWindow.Close();

            _cts.Cancel();
        }

        private CancellationTokenSource _cts = new CancellationTokenSource();
        public CancellationToken CancellationToken => _cts.Token;
    }
}
