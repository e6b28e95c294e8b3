using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Linq;
using Avalonia.Common.Licensor;

namespace Avalonia.Common
{
    /// <summary>
    /// Speaks to an account's S3 bucket as plain HTTP: GET of an object, and GET with ?prefix= for the
    /// list-objects XML.
    /// </summary>
    public class RemoteS3
    {
        private static readonly HttpClient s_httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        /// <summary>
        /// The account's bucket endpoint comes from the setting RFCOORDINATOR_S3_DEVELOPMENT or
        /// RFCOORDINATOR_S3_PRODUCTION; the default is the real bucket.
        /// </summary>
        public static string BucketUrl(WhichAWSAccount account)
        {
            string strSetting = Environment.GetEnvironmentVariable($"RFCOORDINATOR_S3_{account.ToString().ToUpperInvariant()}");
            return (strSetting ?? $"https://rfcoordinator-{account.ToString().ToLowerInvariant()}.s3.amazonaws.com").TrimEnd('/');
        }

        public static async Task<HttpResponseMessage> GetAsync(WhichAWSAccount account, string strPathAndQuery)
        {
            return await s_httpClient.GetAsync($"{BucketUrl(account)}/{strPathAndQuery}");
        }

        /// <summary>
        /// The keys of the bucket's objects that start with the prefix; an error answer throws.
        /// </summary>
        public static async Task<List<string>> ListKeysAsync(WhichAWSAccount account, string strPrefix)
        {
            using HttpResponseMessage response = await GetAsync(account, $"?prefix={Uri.EscapeDataString(strPrefix)}");
            response.EnsureSuccessStatusCode();
            XDocument xmlDoc = XDocument.Parse(await response.Content.ReadAsStringAsync());
            List<string> keys = new List<string>();
            foreach (XElement key in xmlDoc.Descendants())
            {
                if (key.Name.LocalName == "Key")
                {
                    keys.Add(key.Value);
                }
            }
            return keys;
        }

        /// <summary>
        /// Downloads the bucket's settings object, named as the file, into the folder.
        /// </summary>
        public static async Task DownloadSettings(WhichAWSAccount account, string strFolder, string strFilename)
        {
            string strObjectName = Path.GetFileName(strFilename);
            using HttpResponseMessage response = await GetAsync(account, Uri.EscapeDataString(strObjectName));
            response.EnsureSuccessStatusCode();
            Directory.CreateDirectory(strFolder);
            await File.WriteAllBytesAsync(Path.Combine(strFolder, strObjectName), await response.Content.ReadAsByteArrayAsync());
        }
    }

    /// <summary>
    /// The answer of a bucket listing: the keys found.
    /// </summary>
    public class ListBucketResult
    {
        public List<string> contents = new List<string>();
    }
}
