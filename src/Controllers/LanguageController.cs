/*
 * Exposes create, read, update and delete over HTTP for language entries, and each action is a
 * thin wrapper around ILanguageService. Every action runs in the same order: check the input (a
 * route ID above zero, a valid model state), log, await one service call, then map its result to a
 * status code. A null entity or a false delete flag becomes 404. A thrown exception becomes 500
 * with a fixed message, and the exception itself goes only to the log. Create, update and delete
 * require the Admin or Editor role; the two read actions carry no [Authorize] attribute.
 */
using MIVAZA.Models;
using MIVAZA.Services;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Logging;

namespace MIVAZA.Controllers
{
    /// <summary>
    /// Every route here sits under api/v1/language, so the collection is at
    /// api/v1/language/languages and a single entry is at api/v1/language/languages/{languageId}.
    /// </summary>
    [ApiController]
    [Route("api/v1/language")]
    public class LanguageController : ControllerBase
    {
        /// <summary>
        /// Does all storage work; the controller only validates input, logs, and turns the
        /// service's results and exceptions into HTTP responses.
        /// </summary>
        private readonly ILanguageService _languageService;
        private readonly ILogger<LanguageController> _logger;

        /// <summary>
        /// Both dependencies are supplied by dependency injection, and the controller keeps no
        /// other state between requests.
        /// </summary>
        public LanguageController(ILanguageService languageService, ILogger<LanguageController> logger)
        {
            _languageService = languageService;
            _logger = logger;
        }

        /// <summary>
        /// Create a new language entry.
        /// </summary>
        /// <param name="language">The language details.</param>
        /// <returns>The created language entry.</returns>
        [Authorize(Roles = "Admin,Editor")]
        [HttpPost("languages")]
        [ProducesResponseType(StatusCodes.Status201Created)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> CreateLanguage([FromBody] LanguageModel language)
        {
            // A body that failed binding or the validation rules on LanguageModel gets 400 with
            // the full ModelState, so the client sees each field error and the service is never
            // called.
            if (!ModelState.IsValid)
            {
                _logger.LogWarning("Invalid input data provided for creating a new language.");
                return BadRequest(ModelState);
            }

            // Any exception thrown by the service becomes a 500 with a fixed text, so no exception
            // detail reaches the client; the detail is kept only in the error log.
            try
            {
                _logger.LogInformation("Creating a new language entry.");
                var createdLanguage = await _languageService.CreateLanguageAsync(language);
                _logger.LogInformation("Successfully created a new language entry with ID: {LanguageId}", createdLanguage.LanguageId);
                // Answers 201 with the new entity as the body and a Location header built from
                // GetLanguageById's route. The anonymous property must stay named languageId to
                // match that action's parameter, or the link cannot be generated.
                return CreatedAtAction(nameof(GetLanguageById), new { languageId = createdLanguage.LanguageId }, createdLanguage);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while creating a new language entry.");
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Get all language entries.
        /// </summary>
        /// <returns>List of language entries.</returns>
        [HttpGet("languages")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> GetAllLanguages()
        {
            try
            {
                _logger.LogInformation("Fetching the list of all languages.");
                var languages = await _languageService.GetAllLanguagesAsync();

                // A null or empty result is reported as 404 rather than 200 with an empty list, so
                // a client must read 404 here as "no languages yet", not as a wrong URL.
                if (languages == null || !languages.Any())
                {
                    _logger.LogWarning("No language entries found.");
                    return NotFound("No language entries found in the system.");
                }

                _logger.LogInformation("Successfully retrieved {Count} language entries.", languages.Count());
                return Ok(languages);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while fetching the list of languages.");
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Get a language entry by ID.
        /// </summary>
        /// <param name="languageId">The LanguageId of the entry.</param>
        /// <returns>The language entry.</returns>
        [HttpGet("languages/{languageId}")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> GetLanguageById(int languageId)
        {
            // IDs at or below zero, for example 0 or -3, are rejected with 400 before any service
            // call.
            if (languageId <= 0)
            {
                _logger.LogWarning("Invalid Language ID provided: {LanguageId}", languageId);
                return BadRequest("Invalid Language ID.");
            }

            try
            {
                _logger.LogInformation("Fetching language entry with ID: {LanguageId}", languageId);
                var language = await _languageService.GetLanguageByIdAsync(languageId);

                // The service signals a missing entry by returning null, which is answered with
                // 404 and the ID in the message.
                if (language == null)
                {
                    _logger.LogWarning("Language entry with ID: {LanguageId} not found.", languageId);
                    return NotFound($"No language entry found with ID: {languageId}.");
                }

                _logger.LogInformation("Successfully retrieved language entry with ID: {LanguageId}", languageId);
                return Ok(language);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while fetching the language entry with ID: {LanguageId}", languageId);
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Update an existing language entry by ID.
        /// </summary>
        /// <param name="languageId">The LanguageId of the entry to update.</param>
        /// <param name="language">The updated language details.</param>
        /// <returns>The updated language entry.</returns>
        [Authorize(Roles = "Admin,Editor")]
        [HttpPut("languages/{languageId}")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> UpdateLanguage(int languageId, [FromBody] LanguageModel language)
        {
            // One combined check covers both the route ID and the body. Unlike CreateLanguage, the
            // 400 body here is a plain message, so field-level errors from ModelState are not sent
            // back to the client.
            if (languageId <= 0 || !ModelState.IsValid)
            {
                _logger.LogWarning("Invalid Language ID or input data provided for updating language with ID: {LanguageId}", languageId);
                return BadRequest("Invalid Language ID or input data.");
            }

            try
            {
                _logger.LogInformation("Updating language entry with ID: {LanguageId}", languageId);
                // The route ID is passed separately from the body, and any LanguageId the body
                // itself carries is not compared with it here.
                var updatedLanguage = await _languageService.UpdateLanguageAsync(languageId, language);

                // A null result from the service means no entry had that ID, so the response is
                // 404.
                if (updatedLanguage == null)
                {
                    _logger.LogWarning("Language entry with ID: {LanguageId} not found.", languageId);
                    return NotFound($"No language entry found with ID: {languageId}.");
                }

                _logger.LogInformation("Successfully updated language entry with ID: {LanguageId}", languageId);
                return Ok(updatedLanguage);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while updating the language entry with ID: {LanguageId}", languageId);
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Delete a language entry by ID.
        /// </summary>
        /// <param name="languageId">The LanguageId of the entry to delete.</param>
        /// <returns>No content.</returns>
        [Authorize(Roles = "Admin,Editor")]
        [HttpDelete("languages/{languageId}")]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> DeleteLanguage(int languageId)
        {
            if (languageId <= 0)
            {
                _logger.LogWarning("Invalid Language ID provided for deletion: {LanguageId}", languageId);
                return BadRequest("Invalid Language ID.");
            }

            try
            {
                _logger.LogInformation("Attempting to delete language entry with ID: {LanguageId}", languageId);
                var result = await _languageService.DeleteLanguageAsync(languageId);

                // The service reports deletion as a bool: false is read as "nothing with that ID
                // existed" and answered with 404, and true is answered with 204 and no body.
                if (!result)
                {
                    _logger.LogWarning("Language entry with ID: {LanguageId} not found.", languageId);
                    return NotFound($"No language entry found with ID: {languageId}.");
                }

                _logger.LogInformation("Successfully deleted language entry with ID: {LanguageId}", languageId);
                return NoContent();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while deleting the language entry with ID: {LanguageId}", languageId);
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }
    }

}
