/*
 * Closes the about box held in AppData and cancels this instance's token source, whose token is
 * exposed for other code to observe.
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
    public class AboutViewModel : ViewModelBase
    {
        //Cancellation Token 
        private CancellationTokenSource _cts = new CancellationTokenSource();

        public AboutViewModel()
        { }

        public void Cancel()
        {
            if (AppData.m_AboutBox != null)
            {
                AppData.m_AboutBox.Close();
            }

            // The source is made once per instance and never replaced, so after the first call the
            // token stays cancelled.
            _cts.Cancel();
        }

        public CancellationToken CancellationToken
        {
            get { return _cts.Token; }
        }
    }
}
