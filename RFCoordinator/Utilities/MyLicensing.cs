using System;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Common;

using RFCoordinator.Views;
using RFCoordinator.Models;

namespace RFCoordinator.Utilities
{
    /// <summary>
    /// Runs the startup gate: the withdrawn-version check first, then connectivity checks, then the
    /// interactive license window.
    /// </summary>
    public class MyLicensing
    {
        /// <summary>
        /// Carries a single Result flag. Dispose does nothing, so a using block around a Foo
        /// releases nothing.
        /// </summary>
        public sealed class Foo:IDisposable
        {
            public bool Result;
            public Foo()
            {
                this.Result = false;
            }
            public void Dispose()
            {
            }
        }

        /// <summary>
        /// Returns false without ever showing the license window when there is no Internet or no S3
        /// access. It returns true only when the window reports status 1.
        /// </summary>
        public static async Task<Foo> HandleRegistration(SplashScreen splashScreen)
        {
            Foo rcFalse= new Foo();
            rcFalse.Result = false;
            Foo rcTrue= new Foo();
            rcTrue.Result = true;

            // phase (1) is to validate if THIS VERSION of the app is valid
            // any version of the app can be invalidated by placing the remote APP VERSION
            // in a well-known folder inside the Amazon S3 bucket
            using (Foo rcDEBUG = await IsValidAppVersion(splashScreen))
            {
                // A withdrawn version never returns to the caller: all windows are closed and the
                // process ends with exit code -1.
                if (!rcDEBUG.Result)
                {
                    Support.CloseAllWindows();
                    Environment.Exit(-1);
                }
            }

            // Both probes run before either result is checked, so an offline machine still waits
            // for the S3 probe to finish.
            Boolean bOnline = await Licensor.CanConnectToInternet();
            Boolean bHasInternet = await Licensor.CanAccessAmazonS3(AppData.WhichAccount);
            if (!bOnline)
            {
                String strMessage = "The application needs to register the license key with the license server in the clouds -- however, there is no Internet connection.\n\nPlease connect to the Internet and use your license key to register the application.";
                await MyMessageBox.ShowSimple("NO INTERNET", strMessage, 500, 800);

                return rcFalse;
            }
            // The offline message takes priority; this one shows only when the machine is online
            // but the S3 account cannot be reached.
            if (!bHasInternet)
            {
                String strMessage = "The application needs to register the license key with the license server in the clouds -- however, the Amazon server is not currently available.\n\nPlease check again for access to the Amazon server and use your license key to register the application.";
                await MyMessageBox.ShowSimple("NO SERVER", strMessage, 500, 800);

                return rcFalse;
            }

            // if we have a splash screen just hide it
            splashScreen?.Hide();

            LicenseWindow window = new LicenseWindow();
            window.DataContext = AppData.m_LicenseViewModel;

            // save the window within the global application data
            AppData.m_LicenseWindow = window;

            // -1 means pending. The license window's view model has to set any other value, or the
            // loop below keeps waiting.
            AppData.RegistrationStatus = -1;

            window.Show();

            // Polls once a second and has no timeout: if RegistrationStatus stays -1, this method
            // never completes.
            do
            {
                await Task.Delay(1000);
            }
            while (AppData.RegistrationStatus == -1);


            // Only status 1 counts as success; every other non-pending value returns false.
            if (AppData.RegistrationStatus == 1)
            {
                // successful registration...
                return rcTrue;
            }

            // any other registration status is an error condition

            return rcFalse;
        }

        // invalidates specifically released versions of the app that have a known BUG

        public static async Task<Foo> IsValidAppVersion(SplashScreen splashScreen)
        {
            Foo rcFalse = new Foo();
            rcFalse.Result = false;
            Foo rcTrue = new Foo();
            rcTrue.Result = true;

            String strInvalidVersionFolder = "invalid-app-version";
            Boolean bOnline = await Licensor.CanConnectToInternet();
            Boolean bHasInternet = await Licensor.CanAccessAmazonS3(AppData.WhichAccount);
            String strMyVersion = String.Format("REMOTE-{0}", AppData.VersionNumber);

            // If the network or S3 cannot be reached, the version is treated as valid, so the app
            // still starts offline.
            if (!bOnline || !bHasInternet)
            {
                return rcTrue;
            }

            // Any listed object under the folder that matches "REMOTE-<version>" marks this build
            // as withdrawn. For example, version 3.2 looks up "REMOTE-3.2".
            ListBucketResult result = await Licensor.ListBucketContentsAsync(AppData.WhichAccount, strInvalidVersionFolder, strMyVersion);
            if (result.contents.Count >= 1)
            {
                // found an invalid app version in the folder '/invalid-app-version'

                // if we have a splash screen just hide it
                splashScreen?.Hide();

                String strURL = "https://downloads.example/remote-data/";

                String strMessage = String.Format("This version of the application is no longer valid. Please download / install an updated version of the application by visiting the link below:\n\n{0}", strURL);
                await MyMessageBox.ShowSimple("INVALID VERSION", strMessage, 500, 800);

                return rcFalse;
            }

            // all is YES and no errors...
            return rcTrue;
        }
    }
}
