/*
 * Company entity keyed by CompanyId, with one name in Name and a second in Name_Kh.
 */
using System.ComponentModel.DataAnnotations;

namespace MIVAZA.Models
{
    public class Company
    {
        [Key]
        public int CompanyId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Name_Kh { get; set; } = string.Empty;
    }
}
