/*
 * Stored record of a media file by name and type. CreatedAt takes the UTC time when the object is
 * built unless it is assigned later, while AltText and Status may stay null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Http;
namespace MIVAZA.Models
{
    public class MediaModel
    {
        [Key]
        public int MediaId { get; set; }

        [Required]
        public string FileName { get; set; } = string.Empty;
        [Required]
        public string FileType { get; set; } = string.Empty;

        public DateTime CreatedAt { get; set; } = DateTime.UtcNow; // Default value
        public string? AltText { get; set; }
        public string? Status { get; set; }
        public int CreatedBy { get; set; }
        
    }
}
