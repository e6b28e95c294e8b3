/*
 * Collects a license key and serial number and checks them in stages: an optional deactivation
 * lookup, a length check, then a lookup of a "key.serial." object through Licensor. Each failure
 * shows a message box and leaves the window open. Only a key that passes every stage has the data
 * and settings file paths composed into AppData, is marked registered, and closes the window. A
 * tunnelling text-input handler clears any highlight and status text as soon as the user types.
 */
using System;
using System.Runtime.ExceptionServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Interactivity;
using Avalonia.Input;
using Avalonia.Media;
using System.Windows.Input;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Common;
using RFCoordinator.Models;
using RFCoordinator.Utilities;

namespace RFCoordinator.Views
{
    public partial class LicenseWindow : Window
    {
        public LicenseWindow()
        {
            InitializeComponent();
            // Tunnel routing lets the handler see every keystroke in the window before the focused
            // TextBox does, so typing in either box resets the styling.
            this.AddHandler(InputElement.TextInputEvent, ViewBlock_TextInput, RoutingStrategies.Tunnel);
        }
        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
        public async void btn_OnClick(object sender, RoutedEventArgs e)
        {
            TextBox txtLicenseKey = this.FindControl<TextBox>("txtLicenseKey");
            TextBox txtSerialNumber = this.FindControl<TextBox>("txtSerialNumber");
            Label lblStatus = this.FindControl<Label>("lblStatus");

            Button thisButton = (Button)(sender as Button);
            string whichButton = thisButton.Name;

            switch (whichButton)
            {
                case "BtnSubmit":
                    {
                        // The deactivation lookup runs only for keys longer than six characters. A
                        // five-character key skips it and is rejected by the length check below.
                        if ((txtLicenseKey.Text != null) && (txtLicenseKey.Text.Length > 6))
                        {
                            if ((await Licensor.IsDeactivated(AppData.WhichAccount, txtLicenseKey.Text)) == true)
                            {
                                string message = string.Format("The license key {0} has been deactivated. Please enter a valid license key.", txtLicenseKey.Text);
                                await MyMessageBox.ShowSimple("DEACTIVATED LICENSE KEY",
                                                                        message,
                                                                        500,
                                                                        800);
                                
                                return;
                            }
                        }

                        // Only keys of exactly 13 characters get past this check. A 10-character
                        // key goes through the deactivation lookup above and is still rejected
                        // here. A null key shows as '' in the message, because string.Format turns
                        // null into an empty string.
                        if ((txtLicenseKey.Text == null) || (13 != txtLicenseKey.Text.Length))
                        {
                            string message = string.Format("'{0}' is not a valid license key.  Please enter a valid license key.", txtLicenseKey.Text);
                            await MyMessageBox.ShowSimple("INVALID LICENSE KEY",
                                                                    message,
                                                                    500,
                                                                    800);
                            return;
                        }

                        // For a key K and serial S the name is "K.S.". An empty or null serial
                        // gives "K..", which keeps the trailing delimiter.
                        string objectName = string.Format("{0}.{1}.", txtLicenseKey.Text, txtSerialNumber.Text);  // must end with '.' delimiter

                        bool isLicenseKeyValid = await Licensor.GetObject(AppData.WhichAccount,
                                                                                                AppData.AmazonRegistrationFolder,
                                                                                                objectName);

                        if (isLicenseKeyValid == false)
                        {
                            string message = string.Format("Please enter a valid license key and serial number for the server identification.");
                            await MyMessageBox.ShowSimple("INVALID SERVER IDENTIFICATION",
                                                                    message,
                                                                    500,
                                                                    800);
                            return;
                        }

                        // The AppData fields and the stats filename are passed by ref so the call
                        // can reassign them from the app identifier.
                        Avalonia.Common.PersistedLicenseKey.ComposeScanDataFolderAndFiles(AppData.WhichApp,
                                                                                                 ref AppData.LicenseKeyFolder,
                                                                                                 ref AppData.Filename_DATA,
                                                                                                 ref AppData.Filename_SETTINGS,
                                                                                                 ref Avalonia.Common.AmazonStats.Filename_STATS);

                        // The registration status is set only after every check above has passed,
                        // so an early return leaves the earlier status in place.
                        AppData.RegistrationStatus = 1; // yes, they are registered


                        Close();
                        break;
                    }
            }
        }
        /// <summary>
        /// Resets both text boxes to black, normal-weight text and clears lblStatus, undoing any
        /// highlight left from an earlier failed submission.
        /// </summary>
        private void ViewBlock_TextInput(object sender, TextInputEventArgs e)
        {


            TextBox txtLicenseKey = this.FindControl<TextBox>("txtLicenseKey");
            TextBox txtSerialNumber = this.FindControl<TextBox>("txtSerialNumber");
            Label lblStatus = this.FindControl<Label>("lblStatus");

            txtLicenseKey.Foreground = Avalonia.Media.Brushes.Black;
            txtLicenseKey.FontWeight = FontWeight.Normal;

            txtSerialNumber.Foreground = Avalonia.Media.Brushes.Black;
            txtSerialNumber.FontWeight = FontWeight.Normal;

            lblStatus.Content = "";
        }

        private void txtLicenseKey_KeyPressDown(object sender, KeyEventArgs e)
        {
            TextBox txtLicenseKey = this.FindControl<TextBox>("txtLicenseKey");
            TextBox txtSerialNumber = this.FindControl<TextBox>("txtSerialNumber");
        }
        private void txtSerialNumber_KeyPressDown(object sender, KeyEventArgs e)
        {
            TextBox txtLicenseKey = this.FindControl<TextBox>("txtLicenseKey");
            TextBox txtSerialNumber = this.FindControl<TextBox>("txtSerialNumber");
        }
    }
}
