using MIVAZA.Models;

namespace MIVAZA.Services;

/// <summary>
/// Service interface for system settings operations.
/// </summary>
public interface ISettingService
{
    /// <summary>
    /// Gets all system settings.
    /// </summary>
    Task<IEnumerable<SettingModel>> GetSettingsAsync();

    /// <summary>
    /// Updates multiple system settings.
    /// </summary>
    /// <param name="settings">Collection of settings to update</param>
    /// <returns>True if update was successful</returns>
    Task<bool> UpdateSettingsAsync(IEnumerable<SettingModel> settings);

    /// <summary>
    /// Adds a new system setting if it doesn't exist.
    /// </summary>
    /// <param name="setting">Setting to add (must have unique name)</param>
    /// <returns>True if setting was added; false if a setting with same name already exists</returns>
    Task<bool> AddSettingAsync(SettingModel setting);
}
