namespace MIVAZA.Models
{
    /// <summary>
    /// One row of a country schedule in the output shape; Details carries FTATRSData.Detail.
    /// </summary>
    public class CALRAZOCountryTRSDataResponse
    {
        public string Code { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public string Description_Kh { get; set; } = string.Empty;
        public string TRSJson { get; set; } = string.Empty;
        public string? Details { get; set; }
    }
}
