/*
 * One parsed row of an FTATRS upload, tied to its parent through FTATRSId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace MIVAZA.Models 
{
    public class FTATRSData
    {
        [Key]
        public int FTATRSDataId { get; set; }
        [Required]
        public int FTATRSId { get; set; } // Foreign key

        /// <summary>
        /// JsonIgnore stops a serialized row from pulling in its parent upload.
        /// </summary>
        [ForeignKey("FTATRSId")]
        [JsonIgnore]
        public FTATRS FTATRS { get; set; }
        [Required]
        [MaxLength(50)]
        public required string HsCode { get; set; }

        [Required]
        [Column(TypeName = "nvarchar(max)")]
        public required string Description { get; set; }
        /// <summary>
        /// Must be set on construction like HsCode, but carries no data annotations.
        /// </summary>
        public required string Description_Kh { get; set; }
        [Column(TypeName = "nvarchar(max)")]
        public string? Detail { get; set; }


        /// <summary>
        /// Row data kept as text in an unbounded column.
        /// </summary>
        [Column(TypeName = "nvarchar(max)")]
        public required string TRSJson { get; set; }
    }
}
