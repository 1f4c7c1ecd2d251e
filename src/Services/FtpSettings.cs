/*
 * Holds the FTP connection values that FtpService reads through IOptions; unset values fall back
 * to port 21 and "/uploads".
 */
namespace MIVAZA.Services
{
    public class FtpSettings
    {
        public string Host { get; set; } = string.Empty;
        public int Port { get; set; } = 21;
        public string Username { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        public string RemoteDirectory { get; set; } = "/uploads"; // Default directory
    }
}
