/*
 * A CMS entry with a required title and slug, an optional description and media id, and a language
 * id. ParentLanguageCmsContentId links the entry to another content entry. Detail holds structured
 * data in memory, and DetailJson is the stored text form, which is converted in both directions on
 * every access.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json;

namespace MIVAZA.Models
{
    public class CmsContent
    {
        [Key]
        public int CmsContentId { get; set; }

        [Required]
        public string Title { get; set; } = string.Empty;

        [Required]
        public string Slug { get; set; } = string.Empty;

        public string? Description { get; set; }

        public string? MediaId { get; set; }

        /// <summary>
        /// Each read serializes Detail again. On write, malformed JSON and the literal "null" both
        /// fall back to an empty object instead of throwing. A successful parse through dynamic
        /// gives a JsonElement.
        /// </summary>
        [Column(TypeName = "nvarchar(max)")]
        public string DetailJson
        {
            get => JsonSerializer.Serialize(Detail);
            set
            {
                try
                {
                    Detail = JsonSerializer.Deserialize<dynamic>(value) ?? new object();
                }
                catch (JsonException)
                {
                    Detail = new object();
                }
            }
        }

        [NotMapped]
        public dynamic Detail { get; set; } = new object();

        public int LanguageId { get; set; }

        public int? ParentLanguageCmsContentId { get; set; }
    }
}
