/*
 * One code row of an MFN schedule, holding descriptions and a rate kept as text, linked to its
 * header by CountryMFNId.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace MIVAZA.Models
{
    public class CountyMFNData
    {
        public int CountyMFNDataId { get; set; }
        public required string Code { get; set; }
        public required string Description { get; set; }
        public required string Description_Kh { get; set; }
        public required string Rate { get; set; }
        public int CountryMFNId { get; set; } // Foreign key

        /// <summary>
        /// JsonIgnore keeps serialization from following the row back to its header. Without it,
        /// the header's row list would point back to the row and form a cycle.
        /// </summary>
        [ForeignKey("CountryMFNId")]
        [JsonIgnore]
        public CountryMFN? CountryMFN { get; set; }
    }
}
