/*
 * Holds the stored PSR row and the PSRInput body that creates it.
 */
using System.ComponentModel.DataAnnotations;

namespace MIVAZA.Models
{
    public class PSRModel
    {
        [Key]
        public int PsrId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Abbreviation { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public string Status { get; set; } = string.Empty;
        public int CreatedBy { get; set; }
        public DateTime CreatedAt { get; set; }
    }

    /// <summary>
    /// The authorization test posts these four fields and expects CreatedBy to equal the caller's
    /// id, since this body has no CreatedBy.
    /// </summary>
    public class PSRInput
    {
        public string Name { get; set; } = string.Empty;
        public string Abbreviation { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public string Status { get; set; } = string.Empty;
    }
}
