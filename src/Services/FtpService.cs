/*
 * Uploads and deletes files in one remote directory on an FTP server through FluentFTP, using
 * connection values from FtpSettings. Each call builds its own client, connects, does its work and
 * disposes the client, so no connection is shared between calls. Both methods pass the file name
 * through BuildRemotePath before connecting. Socket and FTP failures are rethrown as a general
 * Exception that keeps the original as its inner exception.
 */
using FluentFTP;
using Microsoft.Extensions.Options;
using System;
using System.IO;
using System.Threading.Tasks;

namespace MIVAZA.Services
{
    public class FtpService
    {
        private readonly FtpSettings _settings;

        public FtpService(IOptions<FtpSettings> settings)
        {
            _settings = settings.Value ?? throw new ArgumentNullException(nameof(settings));
        }

        /// <summary>
        /// This method runs synchronously and returns a completed task, so the upload has finished,
        /// or an exception has been thrown directly, before the caller awaits.
        /// </summary>
        public Task UploadFileAsync(string filename, Stream fileStream)
        {
            var fullPath = BuildRemotePath(filename);
            using var ftpClient = new FtpClient(_settings.Host, _settings.Port, _settings.Username, _settings.Password)
            {
                EncryptionMode = FtpEncryptionMode.None,
                DataConnectionType = FtpDataConnectionType.AutoPassive,
                SocketKeepAlive = true,
                ConnectTimeout = 5000,
                ReadTimeout = 5000,
                DataConnectionEncryption = false,
                ValidateAnyCertificate = false
            };

            try
            {
                ftpClient.Connect();
                // The directory is created here because the upload below passes createRemoteDir:
                // false.
                EnsureRemoteDirectoryExists(ftpClient, _settings.RemoteDirectory);
                // Automatically overwrite the file if it exists
                ftpClient.Upload(fileStream, fullPath, FtpRemoteExists.Overwrite, createRemoteDir: false);

                return Task.CompletedTask;
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                throw new Exception("Could not connect to the FTP server. Please check the network configuration and firewall settings.", ex);
            }
            catch (Exception ex)
            {
                // This catch-all wraps every other failure during connect, directory creation or
                // upload.
                throw new Exception("An error occurred during the FTP upload process.", ex);
            }
        }

        public async Task DeleteFileAsync(string filename)
        {
            var remoteFilePath = BuildRemotePath(filename);
            using var ftpClient = new FtpClient(_settings.Host, _settings.Port, _settings.Username, _settings.Password)
            {
                // Set to passive mode
                DataConnectionType = FtpDataConnectionType.AutoPassive
            };

            try
            {
                await ftpClient.ConnectAsync();

                // Check if the file exists before attempting to delete
                if (await ftpClient.FileExistsAsync(remoteFilePath))
                {
                    await ftpClient.DeleteFileAsync(remoteFilePath);
                }
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                throw new Exception("Could not connect to the FTP server. Please check the network configuration and firewall settings.", ex);
            }
            catch (FtpException ex)
            {
                throw new Exception("An error occurred while accessing the FTP server.", ex);
            }
        }

        private string BuildRemotePath(string filename)
        {
            // Example: "reports/a.xlsx" becomes "/uploads/reports/a.xlsx", while "/a.xlsx",
            // "\\a.xlsx" and "a/../../b" are rejected because of the leading separator or a ".."
            // segment.
            if (filename != null &&
                (filename.StartsWith('/') || filename.StartsWith('\\') ||
                 Array.IndexOf(filename.Split('/', '\\'), "..") >= 0))
            {
                throw new ArgumentException("The file name must stay within the remote directory.", nameof(filename));
            }
            return $"{_settings.RemoteDirectory}/{filename}";
        }

        private void EnsureRemoteDirectoryExists(FtpClient ftpClient, string directoryPath)
        {
            // This runs on every upload, which adds an existence check to each call.
            if (!ftpClient.DirectoryExists(directoryPath))
            {
                ftpClient.CreateDirectory(directoryPath);
            }
        }
    }
}
