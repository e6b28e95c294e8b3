using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using FluentFTP;

namespace RFCoordinator.Utilities
{
    /// <summary>
    /// Anonymous FTP on port 21 to the hostname chosen at start-up, where the scanning station uploads
    /// its scan file.
    /// </summary>
    public class MyFTP
    {
        public static string MY_FTP_HOSTNAME = "";

        /// <summary>
        /// True when the host answers a ping; null, empty or unknown hostnames give false.
        /// </summary>
        public static async Task<bool> IsValidHostname(string strHostname)
        {
            if (string.IsNullOrEmpty(strHostname))
            {
                return false;
            }
            try
            {
                using Ping ping = new Ping();
                PingReply reply = await ping.SendPingAsync(strHostname, 2000);
                return reply.Status == IPStatus.Success;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static async Task<AsyncFtpClient> ConnectAsync()
        {
            AsyncFtpClient client = new AsyncFtpClient(MY_FTP_HOSTNAME, "anonymous", "anonymous", 21);
            await client.Connect();
            return client;
        }

        public static async Task<bool> DoesFileExist(string strRemoteName)
        {
            using AsyncFtpClient client = await ConnectAsync();
            return await client.FileExists(strRemoteName);
        }

        public static async Task DeleteFile(string strRemoteName)
        {
            using AsyncFtpClient client = await ConnectAsync();
            await client.DeleteFile(strRemoteName);
        }

        /// <summary>
        /// Downloads the remote file to the local file and returns its text.
        /// </summary>
        public static async Task<string> DownloadContentAsync(string strLocalFilename, string strRemoteName)
        {
            using (AsyncFtpClient client = await ConnectAsync())
            {
                await client.DownloadFile(strLocalFilename, strRemoteName, FtpLocalExists.Overwrite);
            }
            return await File.ReadAllTextAsync(strLocalFilename);
        }
    }
}
