/*
 * Builds the paths of the app's files in a folder named after the app under the user's
 * application-data folder, creating that folder first. Both Compose methods return their results
 * through ref parameters and share ComposeFolder, so for one app name the licence files and the
 * scan files land in the same folder. AmazonStats only holds a stats file name that callers fill
 * in.
 */
using System;
using System.IO;

namespace Avalonia.Common
{
    /// <summary>
    /// Names the app's folder under the user's application-data folder, and the app's files in it.
    /// </summary>
    public class PersistedLicenseKey
    {
        private static string ComposeFolder(string strApp)
        {
            // SpecialFolderOption.Create makes the application-data folder if it is missing.
            string strFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), strApp);
            // CreateDirectory does nothing when the folder already exists, so every Compose call
            // can run it again.
            Directory.CreateDirectory(strFolder);
            return strFolder;
        }

        public static void ComposePersistedLicenseKeyFolderAndFiles(string strApp, ref string strFolder, ref string strFilename_LIC, ref string strFilename_INFO, ref string strFilename_DEBUG)
        {
            strFolder = ComposeFolder(strApp);
            // For strApp "App" this gives <application data>/App/App.LIC; the other names differ
            // only in their suffix.
            strFilename_LIC = Path.Combine(strFolder, $"{strApp}.LIC");
            strFilename_INFO = Path.Combine(strFolder, $"{strApp}.INFO");
            strFilename_DEBUG = Path.Combine(strFolder, $"{strApp}.DEBUG");
        }

        public static void ComposeScanDataFolderAndFiles(string strApp, ref string strFolder, ref string strFilename_DATA, ref string strFilename_SETTINGS, ref string strFilename_STATS)
        {
            strFolder = ComposeFolder(strApp);
            strFilename_DATA = Path.Combine(strFolder, $"{strApp}.DATA.csv");
            strFilename_SETTINGS = Path.Combine(strFolder, $"{strApp}.SETTINGS.txt");
            strFilename_STATS = Path.Combine(strFolder, $"{strApp}.STATS.txt");
        }
    }

    public class AmazonStats
    {
        public static string Filename_STATS = "";
    }
}
