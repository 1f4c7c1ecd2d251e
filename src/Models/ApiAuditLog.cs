/*
 * Entity for one audited HTTP call, keyed by ApiAuditLogId.
 */
using System.ComponentModel.DataAnnotations;

namespace MIVAZA.Models
{
    /// <summary>
    /// One request and its response, as AuditLoggingMiddleware records them.
    /// </summary>
    public class ApiAuditLog
    {
        [Key]
        public int ApiAuditLogId { get; set; }
        public DateTime Timestamp { get; set; }
        public string HttpMethod { get; set; } = string.Empty;
        public string Path { get; set; } = string.Empty;
        public string QueryString { get; set; } = string.Empty;
        /// <summary>
        /// The audit test expects an anonymous caller to be stored as Anonymous and caller 7 as
        /// user7.
        /// </summary>
        public string UserId { get; set; } = string.Empty;
        /// <summary>
        /// IpAddress is the only nullable text field; the others default to an empty string.
        /// </summary>
        public string? IpAddress { get; set; }
        public string RequestBody { get; set; } = string.Empty;
        public string ResponseBody { get; set; } = string.Empty;
        public int StatusCode { get; set; }
    }
}
