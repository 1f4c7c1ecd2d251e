/*
 * Uploads files to, and deletes files from, one remote directory over SFTP, using the host, port,
 * credentials and directory from SftpSettings. Each call opens its own SftpClient connection,
 * checks it, does its work and disconnects, so no connection is shared between calls. Uploads
 * first create any missing directories along the configured remote path.
 */
using Microsoft.Extensions.Options;
using Renci.SshNet;

namespace MIVAZA.Services
{
    public class SftpService
    {
        private readonly SftpSettings _settings;

        public SftpService(IOptions<SftpSettings> settings)
        {
            _settings = settings.Value;
        }

        /// <summary>
        /// Overwrites an existing remote file of the same name, because the upload is called with
        /// overwrite set to true.
        /// </summary>
        public void UploadFile(string filename, Stream fileStream)
        {
            using (var sftp = new SftpClient(_settings.Host, _settings.Port, _settings.Username, _settings.Password))
            {
                sftp.Connect();

                if (!sftp.IsConnected)
                {
                    throw new Exception("Could not connect to the SFTP server.");
                }

                // Ensure the remote directory exists
                EnsureRemoteDirectoryExists(sftp, _settings.RemoteDirectory);

                // Construct the remote full path by combining the remote directory and the filename
                var remoteFullPath = $"{_settings.RemoteDirectory}/{filename}";

                // The using block disposes the stream passed in, so the caller cannot read it
                // after this method returns.
                using (fileStream)
                {
                    sftp.UploadFile(fileStream, remoteFullPath, true);
                }

                sftp.Disconnect();
            }
        }

        public void DeleteFile(string filename)
        {
            using (var sftp = new SftpClient(_settings.Host, _settings.Port, _settings.Username, _settings.Password))
            {
                sftp.Connect();

                if (!sftp.IsConnected)
                {
                    throw new Exception("Could not connect to the SFTP server.");
                }

                // Construct the full path for the file to be deleted
                var fullPath = $"{_settings.RemoteDirectory}/{filename}";
                // Because of the Exists check, deleting a file that is not there does nothing and
                // raises no error.
                if (sftp.Exists(fullPath))
                {
                    sftp.DeleteFile(fullPath);
                }

                sftp.Disconnect();
            }
        }

        /// <summary>
        /// Walks the path one segment at a time and creates each missing level. For example,
        /// /var/media checks /var and then /var/media, while uploads/img checks ./uploads and then
        /// ./uploads/img. Empty segments from leading, trailing or doubled slashes are skipped.
        /// </summary>
        private void EnsureRemoteDirectoryExists(SftpClient sftp, string remoteDirectory)
        {
            // Split the remote directory path into parts
            var directories = remoteDirectory.Split('/');

            // Ensure that each directory in the path exists
            var currentPath = remoteDirectory.StartsWith('/') ? "" : ".";
            foreach (var dir in directories)
            {
                if (!string.IsNullOrWhiteSpace(dir))
                {
                    currentPath = $"{currentPath}/{dir}";
                    if (!sftp.Exists(currentPath))
                    {
                        sftp.CreateDirectory(currentPath);
                    }
                }
            }
        }
    }
}
