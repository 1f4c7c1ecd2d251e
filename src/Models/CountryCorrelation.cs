using System.ComponentModel.DataAnnotations;

namespace MIVAZA.Models
{
    /// <summary>
    /// Maps a country's 2022 HS code to the 2017 code it replaced.
    /// </summary>
    public class CountryCorrelation
    {
        [Key]
        public int CountryCorrelationId { get; set; }
        public int CountryId { get; set; }
        public string HSCode2022 { get; set; } = string.Empty;
        public string HSCode2017 { get; set; } = string.Empty;
    }
}
