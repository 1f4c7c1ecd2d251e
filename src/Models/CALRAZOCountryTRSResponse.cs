/*
 * Response shape for one country's tariff schedule upload. Its rows sit in CALRAZOCountryTRSData,
 * which starts as an empty list rather than null, and Status defaults to "Active".
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Http;
using System.Collections.Generic;

namespace MIVAZA.Models
{
    public class CALRAZOCountryTRSResponse
    {
        public int CALRAZOCountryTRSId { get; set; }
        public int CALRAZOCountryId { get; set; }
        public string TRSVersion { get; set; } = string.Empty;
        public DateTime CreatedAt { get; set; }
        public int CreatedBy { get; set; }
        public IEnumerable<CALRAZOCountryTRSDataResponse> CALRAZOCountryTRSData { get; set; } = new List<CALRAZOCountryTRSDataResponse>();
        public string Status { get; set; } = "Active";
    }
}
