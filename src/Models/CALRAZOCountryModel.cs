/*
 * Three plain data shapes. The first is a stored record that ties a CALRAZO to a country, with an
 * image id, an effective date, a commodity classification and an MFN rate kept as text. The second
 * is an input shape with the same fields except the key. The third holds paging and sorting
 * options for one CALRAZO's country list.
 */
using System.ComponentModel.DataAnnotations;

namespace MIVAZA.Models
{
    public class CALRAZOCountryModel
    {
        [Key]
        public int CalrazoCountryId { get; set; }
        public int CalrazoId { get; set; }
        public int CountryId { get; set; }
        public int ImageId { get; set; }
        public DateTime EffectiveDate { get; set; }
        public string ComodityClassification { get; set; } = string.Empty;
        public string MfnRate { get; set; } = string.Empty;
    }

    public class CALRAZOCountryInput
    {
        public int CalrazoId { get; set; }
        public int CountryId { get; set; }
        public int ImageId { get; set; }
        public DateTime EffectiveDate { get; set; }
        public string ComodityClassification { get; set; } = string.Empty;
        public string MfnRate { get; set; } = string.Empty;
    }

    public class FilterCountryOptions
    {
        public int CalrazoId { get; set; }
        public int NumOfItem { get; set; } = 0;
        public int PageNumber { get; set; } = 0;
        /// <summary>
        /// OrderBy names a property as a string. Its default sorts by the key. OrderDirection
        /// defaults to upper-case "ASC" here, while FilterOptions uses lower-case "asc".
        /// </summary>
        public string OrderBy { get; set; } = "CalrazoCountryId";
        public string OrderDirection { get; set; } = "ASC";
    }
}
