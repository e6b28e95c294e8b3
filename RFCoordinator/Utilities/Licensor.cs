using System;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Avalonia.Common;
using Avalonia.Common.Licensor;

namespace RFCoordinator.Utilities
{
    /// <summary>
    /// Connectivity checks and licence look-ups in the account's S3 bucket.
    /// </summary>
    public class Licensor
    {
        public static string AssociatedLicenseKey = "";
        public static string AssociatedSerialNumber = "";

        private const string DeactivatedKeysFolder = "deactivated-keys";

        public static Task<bool> CanConnectToInternet()
        {
            return Task.FromResult(NetworkInterface.GetIsNetworkAvailable());
        }

        public static async Task<bool> CanAccessAmazonS3(WhichAWSAccount account)
        {
            try
            {
                using HttpResponseMessage response = await RemoteS3.GetAsync(account, "");
                return response.IsSuccessStatusCode;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static async Task<ListBucketResult> ListBucketContentsAsync(WhichAWSAccount account, string strFolder, string strPrefix)
        {
            return new ListBucketResult { contents = await RemoteS3.ListKeysAsync(account, $"{strFolder}/{strPrefix}") };
        }

        /// <summary>
        /// True when an object whose key starts with folder/prefix exists; a refused or failed look-up
        /// gives false.
        /// </summary>
        private static async Task<bool> ObjectExists(WhichAWSAccount account, string strFolder, string strPrefix)
        {
            try
            {
                ListBucketResult result = await ListBucketContentsAsync(account, strFolder, strPrefix);
                return result.contents.Count >= 1;
            }
            catch (HttpRequestException)
            {
                return false;
            }
        }

        public static Task<bool> IsDeactivated(WhichAWSAccount account, string strLicenseKey)
        {
            return ObjectExists(account, DeactivatedKeysFolder, strLicenseKey);
        }

        /// <summary>
        /// True when an object whose key starts with folder/objectName exists; the object name
        /// "KEY.SERIAL." then gives the associated licence key and serial number.
        /// </summary>
        public static async Task<bool> GetObject(WhichAWSAccount account, string strFolder, string strObjectName)
        {
            if (!await ObjectExists(account, strFolder, strObjectName))
            {
                return false;
            }

            string[] words = strObjectName.Split('.');
            AssociatedLicenseKey = words[0];
            AssociatedSerialNumber = words.Length > 1 ? words[1] : "";
            return true;
        }
    }
}
