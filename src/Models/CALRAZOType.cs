/*
 * Holds the stored CALRAZO type row, keyed by CalrazoTypeId, and CALRAZOTypeInput, a body that
 * carries only Name and Status.
 */
using System.ComponentModel.DataAnnotations;

namespace MIVAZA.Models
{
    public class CALRAZOType
    {
        [Key]
        public int CalrazoTypeId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Status { get; set; } = string.Empty;
        public int CreatedBy { get; set; }
        public DateTime CreatedAt { get; set; }
    }

    public class CALRAZOTypeInput
    {
        public string Name { get; set; } = string.Empty;
        public string Status { get; set; } = string.Empty;
    }
}
