using System.ComponentModel.DataAnnotations;

namespace MIVAZA.Models
{
    /// <summary>
    /// One tariff schedule upload, scoped to a CALRAZO and a CALRAZO country. Unlike FTAPSR, CreatedAt
    /// gets no default and starts at the minimum date.
    /// </summary>
    public class FTATRS
    {
        [Key]
        public int FTATRSId { get; set; }
        [Required]
        public int CALRAZOId { get; set; }
        public CALRAZO CALRAZO { get; set; }

        [MaxLength(50)]
        public string TRSVersion { get; set; } = string.Empty;
        [Required]
        public DateTime CreatedAt { get; set; }

        public int CreatedBy { get; set; }

        /// <summary>
        /// Capitalised "Active" here, while FTAPSR uses lower-case "active".
        /// </summary>
        [MaxLength(20)]
        public string Status { get; set; } = "Active";
        [Required]
        public int CALRAZOCountryId { get; set; }
        public ICollection<FTATRSData> FTATRSData { get; set; } = new List<FTATRSData>();
    }
}
