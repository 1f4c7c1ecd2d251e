/*
 * Language entity keyed by LanguageId, with a name, a code, a status string and a MediaId
 * reference.
 */
using System.ComponentModel.DataAnnotations;

namespace MIVAZA.Models
{
    public class LanguageModel
    {
        [Key]
        public int LanguageId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Code { get; set; } = string.Empty;
        public string Status { get; set; } = string.Empty;
        public int MediaId { get; set; }
    }
}
