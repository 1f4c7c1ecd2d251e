using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MIVAZA.Models
{
    /// <summary>
    /// One PSR upload for a CALRAZO; its parsed rows hang off FTAPSRData. Status is free text of at
    /// most 50 characters and starts as "active".
    /// </summary>
    public class FTAPSR
    {
        [Key]
        public int FTAPSRId { get; set; }
        [Required]
        public int CALRAZOId { get; set; }
        [Required]
        [MaxLength(50)]
        public string PSRVersion { get; set; } = string.Empty;
        [Required]
        [MaxLength(50)]
        public string Status { get; set; } = "active";
        /// <summary>
        /// Stamped in UTC when the object is built, so an unset value is the construction time and
        /// not the default date.
        /// </summary>
        [Required]
        public DateTime CreatedAt { get; set; } = DateTime.UtcNow;
        public int CreatedBy { get; set; }
        public DateTime? UpdatedAt { get; set; }
        public int? UpdatedBy { get; set; }
        public CALRAZO CALRAZO { get; set; }
        public ICollection<FTAPSRData> FTAPSRData { get; set; } = new List<FTAPSRData>();
    }
}
