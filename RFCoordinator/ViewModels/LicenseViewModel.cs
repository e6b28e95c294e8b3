/*
 * Handles leaving the license prompt: OnCancel closes the license window and then the main window
 * held in AppData, each only if set, and then cancels the token exposed through CancellationToken.
 */
using CommunityToolkit.Mvvm.Input;
using MsBox.Avalonia;
using RFCoordinator.Models;
using System.Threading;
using MsBox.Avalonia.Enums;
using RFCoordinator.Utilities;
using ReactiveUI;
using MsBox.Avalonia.Dto;
using Avalonia.Controls;

namespace RFCoordinator.ViewModels
{
    public class LicenseViewModel : ViewModelBase
    {
        //Cancellation Token 
        private CancellationTokenSource _cts = new CancellationTokenSource();

        public LicenseViewModel()
        { }

        public void OnCancel()
        {
            if (AppData.m_LicenseWindow != null)
            {
                AppData.m_LicenseWindow.Close();
            }

            if (AppData.m_MainWindow != null)
            {
                AppData.m_MainWindow.Close();
            }

            // The source is never recreated, so after the first call the token stays cancelled.
            _cts.Cancel();
        }

        public CancellationToken CancellationToken
        {
            get { return _cts.Token; }
        }
    }
}
