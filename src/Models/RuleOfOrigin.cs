/*
 * Rules-of-origin questions form a yes/no tree under a CALRAZO. Each question holds the id of the
 * next question for each answer. The input and list-response shapes carry the same question fields
 * without the navigation or creation time.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MIVAZA.Models
{
    public class RuleOfOriginInput
    {
        public int CalrazoId { get; set; }

        [Required]
        public string QuestionText { get; set; } = string.Empty;

        /// <summary>
        /// Both follow-up ids are nullable, so an answer may point to no further question.
        /// </summary>
        public int? NextQuestionIdYes { get; set; }
        public int? NextQuestionIdNo { get; set; }

        public int LanguageId { get; set; }
        public int ParentRooId { get; set; }
    }
    public class RooListResponse
    {
        public int RooId { get; set; }

        public string QuestionText { get; set; } = string.Empty;

        public int? NextQuestionIdYes { get; set; }

        public int? NextQuestionIdNo { get; set; }

        public int LanguageId { get; set; }

        public int ParentRooId { get; set; }
    }
    public class RuleOfOrigin
    {
        public int RooId { get; set; }

        /// <summary>
        /// The attribute names the Calrazo navigation property below, which ties CalrazoId to it as
        /// its foreign key.
        /// </summary>
        [ForeignKey("Calrazo")]
        public int CalrazoId { get; set; }
        public CALRAZO? Calrazo { get; set; }

        [Required]
        [MaxLength(1024)]
        public string QuestionText { get; set; } = string.Empty;

        public int? NextQuestionIdYes { get; set; }
        public int? NextQuestionIdNo { get; set; }

        [Required]
        public int LanguageId { get; set; }

        public int ParentRooId { get; set; }

        /// <summary>
        /// The creation time defaults to when the object is constructed, in UTC, unless it is set
        /// explicitly.
        /// </summary>
        public DateTime CreatedAt { get; set; } = DateTime.UtcNow;
    }
}
