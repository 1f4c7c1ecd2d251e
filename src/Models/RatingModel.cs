/*
 * A rating entity stored per country, plus three DTOs: a single-rating response, a list entry and
 * a create request in which userId and username may be left out.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MIVAZA.Models
{
    public class RatingModel
    {
        [Key]
        public int RatingId { get; set; }

        /// <summary>
        /// Null here, as in CreateRatingRequest, marks a rating with no user.
        /// </summary>
        public int? UserId { get; set; } // Nullable for anonymous users
        public int CountryId { get; set; }
        
        public string? Username { get; set; } // Username selected by user, nullable

        [Required]
        public int Rate { get; set; }

        /// <summary>
        /// Takes the UTC time when the object is built.
        /// </summary>
        public DateTime Datetime { get; set; } = DateTime.UtcNow;
    }

    // Response DTO following the specified format
    public class RatingResponseDto
    {
        /// <summary>
        /// A plain int, unlike the nullable RatingModel.UserId, so a value must be chosen for
        /// anonymous ratings.
        /// </summary>
        public int userId { get; set; }
        public string username { get; set; } = string.Empty;
        public int Rate { get; set; }
        /// <summary>
        /// Date carried as text; empty unless assigned.
        /// </summary>
        public string datetime { get; set; } = string.Empty;
    }

    // DTO for list responses with userId and username
    public class RatingListResponseDto
    {
        public int userId { get; set; }
        public int countryId { get; set; }
        public string username { get; set; } = string.Empty;
        public int rate { get; set; }
    }

    public class CreateRatingRequest
    {
        public int countryId { get; set; }
        public int rate { get; set; }
        public int? userId { get; set; }
        public string? username { get; set; }
    }
}
