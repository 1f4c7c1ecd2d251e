/*
 * Form-bound upload of an MFN file for one country id.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MIVAZA.Models
{
public class UploadCorrelationRequest
    {
    [FromForm]
    public int CountryId { get; set; }
    [FromForm]
    public required IFormFile MfnFile { get; set; }
    }
}
