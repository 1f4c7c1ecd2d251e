/*
 * Maintains key-value settings stored through ApplicationDbContext. UpdateSettingsAsync inserts or
 * updates a batch by key, and AddSettingAsync inserts one key only if it is absent. Both first
 * pass each setting through IsValidSetting and finish with SaveChangesWithLoggingAsync, which
 * turns a database update failure into a false result. All changes in a batch are saved in a
 * single SaveChangesAsync call.
 */
using Microsoft.EntityFrameworkCore;
using MIVAZA.Data;
using MIVAZA.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MIVAZA.Services
{
    public class SettingService : ISettingService
    {
        private readonly ApplicationDbContext _context;
        private readonly ILogger<SettingService> _logger;

        public SettingService(ApplicationDbContext context, ILogger<SettingService> logger)
        {
            _context = context;
            _logger = logger;
        }

        public async Task<IEnumerable<SettingModel>> GetSettingsAsync()
        {
            _logger.LogInformation("Retrieving all settings.");
            return await _context.Settings.ToListAsync();
        }

        public async Task<bool> UpdateSettingsAsync(IEnumerable<SettingModel> settings)
        {
            _logger.LogInformation("Starting settings update.");

            // Invalid entries are logged and skipped rather than failing the batch, so true can be
            // returned even when some input was ignored.
            foreach (var setting in settings)
            {
                if (!IsValidSetting(setting, out var validationMessage))
                {
                    _logger.LogWarning(validationMessage);
                    continue;
                }

                // An existing row gets only its Value replaced, and an unknown key is added as a
                // new row, so this is an insert-or-update keyed on Key.
                var currentSetting = await _context.Settings.FirstOrDefaultAsync(s => s.Key == setting.Key);
                if (currentSetting != null)
                {
                    _logger.LogInformation($"Updating setting with key: {setting.Key}");
                    currentSetting.Value = setting.Value;
                }
                else
                {
                    _logger.LogInformation($"Adding new setting with key: {setting.Key}");
                    await _context.Settings.AddAsync(setting);
                }
            }

            return await SaveChangesWithLoggingAsync("updating settings");
        }

        public async Task<bool> AddSettingAsync(SettingModel setting)
        {
            _logger.LogInformation($"Attempting to add a new setting with key: {setting.Key}");

            if (!IsValidSetting(setting, out var validationMessage))
            {
                _logger.LogWarning(validationMessage);
                return false;
            }

            // The existence check turns a duplicate key into a logged false result instead of an
            // insert attempt.
            var exists = await _context.Settings.AnyAsync(s => s.Key == setting.Key);
            if (exists)
            {
                _logger.LogWarning($"Setting with key: {setting.Key} already exists.");
                return false;
            }

            await _context.Settings.AddAsync(setting);
            return await SaveChangesWithLoggingAsync("adding the setting");
        }

        private bool IsValidSetting(SettingModel setting, out string validationMessage)
        {
            // A key must be 1 to 50 characters long. A 51-character key, for example, fails here,
            // and its value is never checked.
            if (string.IsNullOrEmpty(setting.Key) || setting.Key.Length > 50)
            {
                validationMessage = $"Invalid Key for setting: {setting.Key}.";
                return false;
            }

            if (string.IsNullOrEmpty(setting.Value))
            {
                validationMessage = $"Invalid Value for setting with key: {setting.Key}.";
                return false;
            }

            // The message is empty on success; it is only logged on failure.
            validationMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Only DbUpdateException is caught and turned into false; any other exception from
        /// SaveChangesAsync reaches the caller.
        /// </summary>
        private async Task<bool> SaveChangesWithLoggingAsync(string actionDescription)
        {
            try
            {
                await _context.SaveChangesAsync();
                _logger.LogInformation($"Successfully completed {actionDescription}.");
                return true;
            }
            catch (DbUpdateException dbEx)
            {
                _logger.LogError(dbEx, $"An error occurred while {actionDescription}.");
                return false;
            }
        }
    }
}
