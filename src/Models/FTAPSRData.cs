using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace MIVAZA.Models
{
    /// <summary>
    /// One HS-code row of a PSR upload. The back reference is JSON-ignored, as in FTATRSData.
    /// </summary>
    public class FTAPSRData
    {
        [Key]
        public int FTAPSRDataId { get; set; }
        public int FTAPSRId { get; set; }

        [ForeignKey("FTAPSRId")]
        [JsonIgnore]
        public FTAPSR FTAPSR { get; set; }
        public string Code { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public string PSR { get; set; } = string.Empty;
    }
}
