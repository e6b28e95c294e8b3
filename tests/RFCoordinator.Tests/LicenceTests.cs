/*
 * Checks the licence window and the registration gate against the local S3 server of StandIns.
 * Each refused key must raise a message box titled by the reason, leave the licence window open
 * and keep RegistrationStatus at -1. With the bucket address pointing where nothing answers,
 * HandleRegistration must show NO SERVER, give a false result and leave no licence window open.
 */
using System;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using RFCoordinator.Models;
using RFCoordinator.Utilities;
using RFCoordinator.Views;
using Xunit;

namespace RFCoordinator.Tests
{
    public class LicenceTests
    {
        [AvaloniaTheory]
        [InlineData("SHORTKEY", "42", "INVALID LICENSE KEY")]
        [InlineData(StandIns.DeactivatedKey, "42", "DEACTIVATED LICENSE KEY")]
        [InlineData("ABCDEFGHIJKLM", "42", "INVALID SERVER IDENTIFICATION")]
        public async Task Licence_window_refuses_the_key_and_the_registration_stays_pending(string key, string serial, string expectedTitle)
        {
            Ui.ShowMainWindow();
            AppData.RegistrationStatus = -1;
            var licenseWindow = new LicenseWindow { DataContext = AppData.m_LicenseViewModel };
            AppData.m_LicenseWindow = licenseWindow;
            licenseWindow.Show();
            licenseWindow.FindControl<TextBox>("txtLicenseKey").Text = key;
            licenseWindow.FindControl<TextBox>("txtSerialNumber").Text = serial;

            Ui.Click(licenseWindow.FindControl<Button>("BtnSubmit"));

            Window box = await Ui.WaitForWindow(expectedTitle);
            box.Close();
            Assert.True(licenseWindow.IsVisible);
            Assert.Equal(-1, AppData.RegistrationStatus);
            licenseWindow.Close();
        }

        [AvaloniaFact]
        public async Task Gate_without_S3_says_no_server_and_refuses()
        {
            Ui.ShowMainWindow();
            string bucket = Environment.GetEnvironmentVariable("RFCOORDINATOR_S3_DEVELOPMENT");
            // Overrides the address RemoteS3.BucketUrl reads for the Development account, with one
            // the test expects no answer from.
            Environment.SetEnvironmentVariable("RFCOORDINATOR_S3_DEVELOPMENT", "http://127.0.0.1:9");
            try
            {
                // Started without awaiting, so the test can close the NO SERVER box while
                // registration is still running.
                var registration = MyLicensing.HandleRegistration(null);
                (await Ui.WaitForWindow("NO SERVER")).Close();
                using var result = await registration;
                Assert.False(result.Result);
                Assert.Null(AppData.m_LicenseWindow is { IsVisible: true } ? AppData.m_LicenseWindow : null);
            }
            finally
            {
                // Restored in finally so later tests still reach the bucket StandIns set.
                Environment.SetEnvironmentVariable("RFCOORDINATOR_S3_DEVELOPMENT", bucket);
            }
        }
    }
}
