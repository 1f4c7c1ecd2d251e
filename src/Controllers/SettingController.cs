/*
 * Reads and changes application settings through the injected ISettingService under
 * api/v1/setting. Reading is open at this level, while bulk update and add require the Admin or
 * Editor role. Each write action first rejects a null or empty body with 400, then calls the
 * service inside a try block. A false result maps to a client error and an exception maps to a 500
 * with a JSON message object. Error bodies here are always objects with a message property, unlike
 * the plain strings returned by the PSR endpoints.
 */
using MIVAZA.Models;
using MIVAZA.Services;
using Microsoft.AspNetCore.Mvc;

namespace MIVAZA.Controllers
{
    [ApiController]
    [Route("api/v1/setting")]
    public class SettingController : ControllerBase
    {
        /// <summary>
        /// Performs all storage work; the controller only validates, logs and translates results
        /// into status codes.
        /// </summary>
        private readonly ISettingService _settingService;
        /// <summary>
        /// Logs each outcome, with entry counts and setting keys as structured properties.
        /// </summary>
        private readonly ILogger<SettingController> _logger;

        public SettingController(ISettingService settingService, ILogger<SettingController> logger)
        {
            _settingService = settingService;
            _logger = logger;
        }

        /// <summary>
        /// Get all settings.
        /// </summary>
        [HttpGet]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> GetSettings()
        {
            try
            {
                _logger.LogInformation("Fetching all application settings.");

                var settings = await _settingService.GetSettingsAsync();
                // Unlike the PSR list, having no settings is not an error: a null or empty result
                // returns 200 with an empty list.
                if (settings == null || !settings.Any())
                {
                    _logger.LogWarning("No settings found in the system.");
                    return Ok(new List<SettingModel>());
                }

                _logger.LogInformation("Successfully retrieved {Count} settings.", settings.Count());
                return Ok(settings);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while retrieving the settings.");
                // The exception detail is only logged; the client receives a fixed message.
                return StatusCode(
                    StatusCodes.Status500InternalServerError,
                    new { message = "An error occurred while retrieving settings." }
                );
            }
        }

        /// <summary>
        /// Update multiple settings.
        /// </summary>
        [HttpPut]
        [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Admin,Editor")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> UpdateSettings([FromBody] IEnumerable<SettingModel> settings)
        {
            // Checked before the try block, so an empty array or a missing body returns 400
            // without calling the service.
            if (settings == null || !settings.Any())
            {
                _logger.LogWarning("UpdateSettings called with null or empty settings list.");
                return BadRequest(new { message = "Settings list cannot be empty." });
            }

            try
            {
                // Count() enumerates the bound collection a second time, purely for the log entry.
                _logger.LogInformation("Updating settings with {Count} entries.", settings.Count());

                // The service reports failure as false rather than by throwing; the log text below
                // blames missing or duplicated keys, and the client gets 404.
                var result = await _settingService.UpdateSettingsAsync(settings);
                if (!result)
                {
                    _logger.LogWarning("Failed to update settings. Some keys may not exist or are duplicated.");
                    return NotFound(
                        new { message = "Failed to update settings. Ensure all keys are valid and unique." }
                    );
                }

                _logger.LogInformation("Successfully updated settings.");
                return Ok(new { message = "Settings updated successfully." });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while updating settings.");
                return StatusCode(
                    StatusCodes.Status500InternalServerError,
                    new { message = "An error occurred while updating settings." }
                );
            }
        }

        /// <summary>
        /// Add a new setting.
        /// </summary>
        [HttpPost]
        [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Admin,Editor")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> AddSetting([FromBody] SettingModel setting)
        {
            // Only null is rejected here; this action checks nothing else on the model before the
            // service call.
            if (setting == null)
            {
                _logger.LogWarning("AddSetting called with null setting data.");
                return BadRequest(new { message = "Setting data cannot be null." });
            }

            try
            {
                _logger.LogInformation("Adding a new setting with key: {Key}", setting.Key);

                // A false result becomes 400, and the message tells the client the key may already
                // exist or the data is invalid.
                var result = await _settingService.AddSettingAsync(setting);
                if (!result)
                {
                    _logger.LogWarning("Failed to add setting. A setting with key '{Key}' may already exist.", setting.Key);
                    return BadRequest(
                        new { message = "Setting with this key already exists or invalid data provided." }
                    );
                }

                _logger.LogInformation("Successfully added setting with key: {Key}", setting.Key);
                return Ok(new { message = "Setting added successfully." });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while adding a new setting.");
                return StatusCode(
                    StatusCodes.Status500InternalServerError,
                    new { message = "An error occurred while adding the setting." }
                );
            }
        }
    }
}
