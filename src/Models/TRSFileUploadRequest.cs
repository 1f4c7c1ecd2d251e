/*
 * Form binding for a tariff schedule upload, carrying the ids, version and status an FTATRS record
 * holds. The length limits of 50 and 20 characters match that model's TRSVersion and Status
 * columns.
 */
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;

namespace MIVAZA.Models
{
public class TRSFileUploadRequest
{
    [Required]
    public required int CalrazoId { get; set; }

    [Required]
    public required IFormFile TrsFile { get; set; }

    [Required]
    [StringLength(50, ErrorMessage = "TRSVersion cannot exceed 50 characters.")]
    public required string TRSVersion { get; set; }
    [Required]
    public required int CALRAZOCountryId { get; set; }
    [Required]
    [StringLength(20, ErrorMessage = "Status cannot exceed 20 characters.")]
    public required string Status { get; set; } = "Active";
}
}
