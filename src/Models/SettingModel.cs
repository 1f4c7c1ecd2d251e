/*
 * Key-value setting whose primary key is the key text itself, so each key exists once. Both fields
 * have length limits that return the given messages when validation fails.
 */
using System.ComponentModel.DataAnnotations;

namespace MIVAZA.Models
{
    public class SettingModel
    {
        [Key]
        [Required(ErrorMessage = "The Key field is required.")]
        [MaxLength(50, ErrorMessage = "The Key field cannot exceed 50 characters.")]
        public string Key { get; set; } = string.Empty;

        [Required(ErrorMessage = "The Value field is required.")]
        [MaxLength(250, ErrorMessage = "The Value field cannot exceed 250 characters.")]
        public string Value { get; set; } = string.Empty;

    }
}
