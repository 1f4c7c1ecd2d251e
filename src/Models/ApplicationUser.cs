using Microsoft.AspNetCore.Identity;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace MIVAZA.Models
{
    /// <summary>
    /// Identity user extended with an optional company, a refresh token with its expiry, and a
    /// display name.
    /// </summary>
    public class ApplicationUser : IdentityUser
    {
        [ForeignKey("Company")]
        public int? CompanyId { get; set; } // Foreign Key to Company

        public virtual Company? Company { get; set; }
        public string? RefreshToken { get; set; }

        public DateTime RegistrationDate { get; set; } = DateTime.UtcNow; // Default to current UTC time

        // Refresh Token Expiry (7 days)
        public DateTime RefreshTokenExpiry { get; set; } = DateTime.UtcNow.AddDays(7);

        // Full Name (max 256 characters)
        [MaxLength(256)]
        public string FullName { get; set; } = string.Empty;
    }
}
