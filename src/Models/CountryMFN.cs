/*
 * A header for one version of a country's MFN tariff schedule, with status and audit fields. It
 * owns its code rows, whose list starts empty so new headers can take rows straight away.
 */
namespace MIVAZA.Models
{
    public class CountryMFN
    {
        public int CountryMFNId { get; set; }
        public int CountryId { get; set; }
        public required string MfnVersion { get; set; }
        public required string Status { get; set; }
        public DateTime CreatedAt { get; set; }
        public int CreatedBy { get; set; }
        public DateTime? UpdatedAt { get; set; }
        public int? UpdatedBy { get; set; }
        public List<CountyMFNData> CountyMFNData { get; set; } = [];
    }
}
