/*
 * The CALRAZO entity stores a free-form Details JSON column and owns child collections of rules of
 * origin, FTAPSR entries and country links. Around it are paging options and the request, input
 * and response shapes for HS code and CALRAZO searches. Only the entity has persistence
 * attributes. The other classes are plain carriers.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json;

namespace MIVAZA.Models
{
    public class CALRAZO
    {
        [Key]
        public int CALRAZOId { get; set; }

        public int CALRAZOTypeId { get; set; }
        public int ParentCALRAZOId { get; set; }
        public int LanguageId { get; set; }
        public int MediaId { get; set; }
        [Required]
        public string Abbreviation { get; set; } = string.Empty;

        [Required]
        public string Name { get; set; } = string.Empty;

        [Required]
        public string Status { get; set; } = string.Empty;
        [Column(TypeName = "nvarchar(max)")]
        public string Details { get; set; } = string.Empty;
        /// <summary>
        /// DetailsJson is not mapped and has no storage of its own. Each read deserializes Details
        /// again, so changes made to the returned dictionary are lost unless it is assigned back
        /// through the setter. An empty Details gives an empty dictionary, and malformed text
        /// throws JsonException on read. Assigning null stores the text "null", which then reads
        /// back as null.
        /// </summary>
        [NotMapped]
        public Dictionary<string, object>? DetailsJson
        {
            get => !string.IsNullOrEmpty(Details)
                ? JsonSerializer.Deserialize<Dictionary<string, object>>(Details)
                : new Dictionary<string, object>();

            set => Details = JsonSerializer.Serialize(value);
        }

        /// <summary>
        /// The collections start as empty lists, so a newly constructed CALRAZO can be iterated or
        /// added to without null checks.
        /// </summary>
        public ICollection<RuleOfOrigin> RulesOfOrigin { get; set; } = new List<RuleOfOrigin>();
        public ICollection<FTAPSR> FTAPSR { get; set; } = new List<FTAPSR>();
        public ICollection<CALRAZOCountryModel> CALRAZOCountries { get; set; } = new List<CALRAZOCountryModel>();
    }
    /// <summary>
    /// These are the paging and sorting options for CALRAZO lists, scoped by type id. NumOfItem and
    /// PageNumber default to 0, and ordering defaults to the key, ascending.
    /// </summary>
    public class FilterOptions
    {
        public int CALRAZOTypeId { get; set; }
        public int NumOfItem { get; set; } = 0;
        public int PageNumber { get; set; } = 0;
        public string OrderBy { get; set; } = "CALRAZOId";
        public string OrderDirection { get; set; } = "asc";
    }
    public class SearchHsInput
    {
        public int SourceCountryId { get; set; }
        public int DestinationCountryId { get; set; }
        public string SearchKey { get; set; } = string.Empty;
    }
    public class SearchHsRequest
    {
        public int CountryId { get; set; }
        public string searchKey { get; set; } = string.Empty;
    }
    public class SearchCALRAZORequest
    {
        public int countryId { get; set; }
        public string searchKey { get; set; } = string.Empty;
    }
    public class SearchCALRAZOInput
    {
        public int SourceCountryId { get; set; }
        public int DestinationCountryId { get; set; }
        public string SearchKey { get; set; } = string.Empty;
    }
    /// <summary>
    /// The members marked required must be set in every object initializer, or the code does not
    /// compile. CountryId has an internal setter, so only code in the same assembly can assign it.
    /// </summary>
    public class SearchHsResponse
    {
        public int CountyMFNDataId { get; set; }
        public required string Code { get; set; }
        public required string Description { get; set; }
        public required string Description_Kh { get; set; }
        public required string Rate { get; set; }
        public required int CountryMFNId { get; set; }
        public int CodeLength { get; set; }
        public int CountryCode { get; set; }
        public int CountryId { get; internal set; }
    }
    /// <summary>
    /// This shape flattens CALRAZO fields together with fields from one TRS row and its country
    /// link into a single search result. The TRS payload is carried as raw JSON and detail strings.
    /// </summary>
    public class SearchCALRAZOResponse
    {
        public int CALRAZOId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Abbreviation { get; set; } = string.Empty;
        public int CALRAZOTypeId { get; internal set; }
        public int MediaId { get; set; }
        public string CALRAZODetails { get; set; } = string.Empty;
        public int ParentCALRAZOId { get; set; }
        public int LanguageId { get; set; }
        public ICollection<FTAPSR> FTAPSR { get; set; } = new List<FTAPSR>();
        public int FTATRSId { get; set; }
        public string TRSDescription { get; set; } = string.Empty;
        public string HsCode { get; set; } = string.Empty;
        public string TRSJson { get; set; } = string.Empty;
        public string TRSDetail { get; set; } = string.Empty;
        public string TRSVersion { get; set; } = string.Empty;
        public int CountryId { get; set; }
        public int CalrazoCountryId { get; set; }
        public int FTATRSDataId { get; set; }
        public string PSR { get; set; }
    }
}
