using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;

namespace MIVAZA.Models
{
/// <summary>
/// Form body for a PSR upload. Status is required by the compiler but carries no [Required], so an
/// empty string still passes validation.
/// </summary>
public class PSRFileUploadRequest
{
    [Required]
    public required int CalrazoId { get; set; }

    [Required]
    public required IFormFile PsrFile { get; set; }

    public required string Status { get; set; }

    [Required]
    [StringLength(50, ErrorMessage = "PSRVersion cannot exceed 50 characters.")]
    public required string PSRVersion { get; set; }
}
}
