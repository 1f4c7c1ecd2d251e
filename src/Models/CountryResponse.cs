/*
 * Holds the country entity and the two request bodies that write it. Both bodies carry the same
 * five fields and none of the key or audit columns.
 */
using System.ComponentModel.DataAnnotations;

namespace MIVAZA.Models
{
    /// <summary>
    /// Country row, stored in the Countries table and returned as it is.
    /// </summary>
    public class CountryResponse
    {
        [Key]
        public int CountryId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Name_Kh { get; set; } = string.Empty;
        public string Code { get; set; } = string.Empty;
        public int MediaId { get; set; }
        public string Status { get; set; } = string.Empty;
        public DateTime CreatedAt { get; set; }
        public int CreatedBy { get; set; }
        /// <summary>
        /// UpdatedAt and UpdatedBy are nullable while the created pair is not, so a row that has
        /// never been updated can hold nulls here.
        /// </summary>
        public DateTime? UpdatedAt { get; set; }
        public int? UpdatedBy { get; set; }
    }

    /// <summary>
    /// CountryController.CreateCountry binds this from the JSON body.
    /// </summary>
    public class CountryCreateRequest
    {
        public string Name { get; set; } = string.Empty;
        public string Name_Kh { get; set; } = string.Empty;
        public string Code { get; set; } = string.Empty;
        public int MediaId { get; set; }
        public string Status { get; set; } = string.Empty;
    }

    /// <summary>
    /// Bound by UpdateCountry, which takes the id from the route and not from this body.
    /// </summary>
    public class CountryUpdateRequest
    {
        public string Name { get; set; } = string.Empty;
        public string Name_Kh { get; set; } = string.Empty;
        public string Code { get; set; } = string.Empty;
        public int MediaId { get; set; }
        public string Status { get; set; } = string.Empty;
    }
}
