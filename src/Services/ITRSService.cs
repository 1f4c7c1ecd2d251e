using Microsoft.AspNetCore.Http;
using MIVAZA.Models;

namespace MIVAZA.Services;

/// <summary>
/// Interface for TRS data operations.
/// </summary>
public interface ITRSService
{
    /// <summary>
    /// Uploads and adds TRS data from an Excel file.
    /// </summary>
    /// <param name="file">The Excel file containing TRS data</param>
    /// <param name="calrazoId">CALRAZO ID</param>
    /// <param name="trsVersion">TRS version</param>
    /// <param name="calrazoCountryId">CALRAZO-Country ID</param>
    /// <param name="status">Status for the TRS</param>
    /// <returns>Task</returns>
    Task AddTRSDataAsync(IFormFile file, int calrazoId, string trsVersion, int calrazoCountryId, string status);

    /// <summary>
    /// Gets TRS data by CALRAZO-Country ID.
    /// </summary>
    /// <param name="calrazoCountryId">CALRAZO-Country ID</param>
    /// <returns>List of TRS entries with version information</returns>
    Task<IEnumerable<CALRAZOCountryTRSResponse>> GetTRSDataByCALRAZOCountryIdAsync(int calrazoCountryId);

    /// <summary>
    /// Deletes TRS data by TRS ID.
    /// </summary>
    /// <param name="trsId">TRS ID</param>
    /// <returns>True if deletion was successful</returns>
    Task<bool> DeleteTRSDataAsync(int trsId);

    /// <summary>
    /// Deletes TRS data by CALRAZO-TRS ID.
    /// </summary>
    /// <param name="calrazoTrsId">CALRAZO-TRS ID</param>
    /// <returns>True if deletion was successful</returns>
    Task<bool> DeleteTRSDataByFTATRSIdAsync(int calrazoTrsId);
}
