/*
 * Holds the connection values that SftpService reads through IOptions; every property must be set
 * when the object is created.
 */
namespace MIVAZA.Services
{
    public class SftpSettings
    {
        public required string Host { get; set; }
        public required int Port { get; set; }
        public required string Username { get; set; }
        public required string Password { get; set; }
        public required string RemoteDirectory { get; set; }
    }

}
