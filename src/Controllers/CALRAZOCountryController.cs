/*
 * Exposes HTTP endpoints under api/v1/ftacountry that create, read, list, update and delete
 * country entries, passing each request to an injected IFTACountryService and turning its result
 * into a status code. Each action first rejects bad input with 400 before any service call, logs,
 * and then awaits one service method. Where a lookup can miss, a null or false result becomes 404,
 * and any exception becomes a fixed 500 message whose details go only to the log. Writes need the
 * Admin or Editor role; the reads and the list endpoint have no role check of their own.
 */
using Microsoft.AspNetCore.Mvc;
using MIVAZA.Services;
using MIVAZA.Models;

namespace MIVAZA.Controllers
{
    /// <summary>
    /// With [ApiController], the framework by default answers 400 with the validation errors before
    /// an action runs when the bound model is invalid, so the ModelState checks inside the actions
    /// only take effect if that automatic response is switched off.
    /// </summary>
    [ApiController]
    [Route("api/v1/ftacountry")]
    public class CALRAZOCountryController : ControllerBase
    {
        /// <summary>
        /// All storage work happens behind this service, and the controller only checks input and
        /// translates results: null from a lookup or update and false from a delete are read as not
        /// found.
        /// </summary>
        private readonly IFTACountryService _calrazoCountryService;
        /// <summary>
        /// Messages use structured templates, so a placeholder such as {CALRAZOCountryId} is
        /// recorded as a named property as well as being written into the text.
        /// </summary>
        private readonly ILogger<CALRAZOCountryController> _logger;

        public CALRAZOCountryController(IFTACountryService calrazoCountryService, ILogger<CALRAZOCountryController> logger)
        {
            _calrazoCountryService = calrazoCountryService;
            _logger = logger;
        }

        /// <summary>
        /// Create a new CALRAZOCountry
        /// </summary>
        [HttpPost]
        [ProducesResponseType(StatusCodes.Status201Created)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Admin,Editor")]
        public async Task<IActionResult> CreateCALRAZOCountry([FromBody] CALRAZOCountryInput input)
        {
            // Checks the bound CALRAZOCountryInput against its validation rules and returns the full
            // error dictionary so clients can see which fields failed.
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            try
            {
                _logger.LogInformation("Creating a new CALRAZOCountry entry.");
                // The next line reads CalrazoCountryId from this result, so the service has to
                // return the stored entry with its id set; a null here would throw and end in the
                // 500 branch. For a created id of 17, the Location header points to
                // api/v1/ftacountry/17.
                var createdCALRAZOCountry = await _calrazoCountryService.CreateCALRAZOCountryAsync(input);

                // Depends on GetCALRAZOCountryById's route parameter being named calrazoCountryId;
                // renaming either side breaks the Location header this produces.
                return CreatedAtAction(nameof(GetCALRAZOCountryById), new { calrazoCountryId = createdCALRAZOCountry.CalrazoCountryId }, createdCALRAZOCountry);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while creating the CALRAZOCountry entry.");
                // The client only ever gets this fixed text, while the exception and its stack
                // trace go to the log. Request cancellation surfaces as an exception too, so it
                // also ends here.
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Get CALRAZOCountry by ID
        /// </summary>
        [HttpGet("{calrazoCountryId}")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> GetCALRAZOCountryById(int calrazoCountryId)
        {
            // Ids of zero or below never reach the service, so GET api/v1/ftacountry/0 gets 400
            // with a plain text message.
            if (calrazoCountryId <= 0)
            {
                _logger.LogWarning("Invalid CALRAZOCountry ID provided: {CALRAZOCountryId}", calrazoCountryId);
                return BadRequest("Invalid CALRAZOCountry ID.");
            }

            try
            {
                _logger.LogInformation("Fetching CALRAZOCountry entry with ID: {CALRAZOCountryId}", calrazoCountryId);
                // A null result is read as a missing entry, so for id 42 the client gets 404 with
                // a plain string that names 42.
                var calrazoCountry = await _calrazoCountryService.GetCALRAZOCountryByIdAsync(calrazoCountryId);
                if (calrazoCountry == null)
                {
                    _logger.LogWarning("No CALRAZOCountry entry found for ID: {CALRAZOCountryId}", calrazoCountryId);
                    return NotFound($"No CALRAZOCountry entry found for ID: {calrazoCountryId}.");
                }

                _logger.LogInformation("Successfully retrieved CALRAZOCountry entry with ID: {CALRAZOCountryId}", calrazoCountryId);
                return Ok(calrazoCountry);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while fetching CALRAZOCountry entry with ID: {CALRAZOCountryId}", calrazoCountryId);
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// List CALRAZOCountries
        /// </summary>
        [HttpPost("list")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> ListCALRAZOCountries([FromBody] FilterCountryOptions filterOptions)
        {
            // Because this listing is a POST with a [FromBody] parameter, the filter arrives as a
            // JSON body and is validated like any other input before it is used.
            if (!ModelState.IsValid)
            {
                _logger.LogWarning("Invalid filter options provided for listing CALRAZOCountries.");
                return BadRequest(ModelState);
            }

            try
            {
                _logger.LogInformation("Fetching CALRAZOCountry list with the provided filter options.");
                // The five filter values are passed by position, so their order here has to match
                // the parameter order of ListCALRAZOCountriesAsync.
                var calrazoCountries = await _calrazoCountryService.ListCALRAZOCountriesAsync(
                    filterOptions.CalrazoId,
                    filterOptions.NumOfItem,
                    filterOptions.PageNumber,
                    filterOptions.OrderBy,
                    filterOptions.OrderDirection
                );

                // Count() walks the returned sequence for this log line, and Ok walks it again
                // when the response is serialized.
                _logger.LogInformation("Successfully retrieved CALRAZOCountry list with {Count} entries.", calrazoCountries.Count());
                // An empty page still returns 200 with an empty list, unlike ListCALRAZOTypes, which
                // returns 404 when nothing is found.
                return Ok(calrazoCountries);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while fetching the CALRAZOCountry list.");
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Update CALRAZOCountry by ID
        /// </summary>
        [HttpPut("{calrazoCountryId}")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Admin,Editor")]
        public async Task<IActionResult> UpdateCALRAZOCountry(int calrazoCountryId, [FromBody] CALRAZOCountryInput input)
        {
            // Only the body is validated. Unlike Get and Delete, the route id is not checked for
            // being positive, so zero or a negative id goes to the service as it is.
            if (!ModelState.IsValid)
            {
                _logger.LogWarning("Invalid input data provided for updating CALRAZOCountry with ID: {CALRAZOCountryId}", calrazoCountryId);
                return BadRequest(ModelState);
            }

            try
            {
                _logger.LogInformation("Updating CALRAZOCountry entry with ID: {CALRAZOCountryId}", calrazoCountryId);
                // A null result is treated as not found. Otherwise the entity the service returns,
                // not the input, is sent back with 200.
                var updatedCALRAZOCountry = await _calrazoCountryService.UpdateCALRAZOCountryAsync(calrazoCountryId, input);
                if (updatedCALRAZOCountry == null)
                {
                    _logger.LogWarning("CALRAZOCountry entry with ID: {CALRAZOCountryId} not found.", calrazoCountryId);
                    // The not-found body here is a JSON object with a message, whereas
                    // GetCALRAZOCountryById returns a plain string.
                    return NotFound(new { message = "CALRAZOCountry not found" });
                }

                _logger.LogInformation("Successfully updated CALRAZOCountry entry with ID: {CALRAZOCountryId}", calrazoCountryId);
                return Ok(updatedCALRAZOCountry);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while updating CALRAZOCountry entry with ID: {CALRAZOCountryId}", calrazoCountryId);
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Delete CALRAZOCountry by ID
        /// </summary>
        [HttpDelete("{calrazoCountryId}")]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Admin,Editor")]
        public async Task<IActionResult> DeleteCALRAZOCountry(int calrazoCountryId)
        {
            // The role check runs before the action, so a caller reaches this line only while
            // holding Admin or Editor; either one is enough. Ids of zero or below then stop with
            // 400.
            if (calrazoCountryId <= 0)
            {
                _logger.LogWarning("Invalid CALRAZOCountry ID provided for deletion: {CALRAZOCountryId}", calrazoCountryId);
                return BadRequest("Invalid CALRAZOCountry ID.");
            }

            try
            {
                _logger.LogInformation("Attempting to delete CALRAZOCountry entry with ID: {CALRAZOCountryId}", calrazoCountryId);
                // False is treated as nothing to delete and gives 404. True gives 204 with an
                // empty body, so DELETE api/v1/ftacountry/5 on an existing entry returns no
                // content.
                var isDeleted = await _calrazoCountryService.DeleteCALRAZOCountryAsync(calrazoCountryId);
                if (!isDeleted)
                {
                    _logger.LogWarning("CALRAZOCountry entry with ID: {CALRAZOCountryId} not found.", calrazoCountryId);
                    return NotFound(new { message = "CALRAZOCountry not found" });
                }

                _logger.LogInformation("Successfully deleted CALRAZOCountry entry with ID: {CALRAZOCountryId}", calrazoCountryId);
                return NoContent();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while deleting CALRAZOCountry entry with ID: {CALRAZOCountryId}", calrazoCountryId);
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }
    }
}
