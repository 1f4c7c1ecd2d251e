/*
 * Form binding for an MFN file with its country and version.
 */
using Microsoft.AspNetCore.Http;

namespace MIVAZA.Models
{
public class MFNFileUploadRequest
{
    public required IFormFile MfnFile { get; set; }
    public int CountryId { get; set; }
    public required string MfnVersion { get; set; }
}
}
