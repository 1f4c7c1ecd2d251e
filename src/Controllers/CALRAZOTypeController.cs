/*
 * Serves api/v1/ftatypes with endpoints that list, fetch, create, update and delete type entries
 * through an injected IFTATypeService. Actions that take input check it first, then each awaits
 * one service call. A missing entry becomes 404, and any exception becomes a fixed 500 message,
 * with the details logged. The full list takes no filter and answers 404 when it comes back null
 * or empty. Create, update and delete require the Admin or Editor role, while the two reads carry
 * no role check.
 */
using Microsoft.AspNetCore.Mvc;
using MIVAZA.Services;
using MIVAZA.Models;

namespace MIVAZA.Controllers
{
    /// <summary>
    /// [ApiController] normally rejects an invalid body with 400 before the action body runs, so
    /// the ModelState branches below matter only when that default is disabled.
    /// </summary>
    [ApiController]
    [Route("api/v1/ftatypes")]
    public class CALRAZOTypeController : ControllerBase
    {
        /// <summary>
        /// Every read and write goes through this service. The controller maps its null and false
        /// results to 404 and its exceptions to 500.
        /// </summary>
        private readonly IFTATypeService _calrazoTypeService;
        /// <summary>
        /// The logger category is this controller type, so its entries can be filtered apart from
        /// those of other controllers.
        /// </summary>
        private readonly ILogger<CALRAZOTypeController> _logger;

        /// <summary>
        /// Both dependencies are supplied by the dependency injection container when the framework
        /// creates the controller for a request.
        /// </summary>
        public CALRAZOTypeController(IFTATypeService calrazoTypeService, ILogger<CALRAZOTypeController> logger)
        {
            _calrazoTypeService = calrazoTypeService;
            _logger = logger;
        }

        /// <summary>
        /// List all CALRAZO types
        /// </summary>
        [HttpGet]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> ListCALRAZOTypes()
        {
            try
            {
                _logger.LogInformation("Fetching the list of all CALRAZO types.");
                var calrazoTypes = await _calrazoTypeService.ListCALRAZOTypesAsync();

                // A null result and an empty sequence both count as nothing found. GET
                // api/v1/ftatypes with no types stored therefore returns 404 with a plain text
                // body, not 200 with an empty list.
                if (calrazoTypes == null || !calrazoTypes.Any())
                {
                    _logger.LogWarning("No CALRAZO types found.");
                    return NotFound("No CALRAZO types found in the system.");
                }

                // Any() above and Count() here each walk the sequence, and serializing it for Ok
                // walks it once more.
                _logger.LogInformation("Successfully retrieved {Count} CALRAZO types.", calrazoTypes.Count());
                return Ok(calrazoTypes);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while fetching the list of CALRAZO types.");
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Get CALRAZO type by ID
        /// </summary>
        [HttpGet("{calrazoTypeId}")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> GetCALRAZOTypeById(int calrazoTypeId)
        {
            // Only ids of 1 and above reach the service, so GET api/v1/ftatypes/-3 stops here with
            // 400.
            if (calrazoTypeId <= 0)
            {
                _logger.LogWarning("Invalid CALRAZOType ID provided: {CALRAZOTypeId}", calrazoTypeId);
                return BadRequest("Invalid CALRAZOType ID.");
            }

            try
            {
                _logger.LogInformation("Fetching CALRAZO type with ID: {CALRAZOTypeId}", calrazoTypeId);
                var calrazoType = await _calrazoTypeService.GetCALRAZOTypeByIdAsync(calrazoTypeId);

                // A null lookup gives 404 with a plain string body, while Update and Delete below
                // answer 404 with a JSON object that holds a message.
                if (calrazoType == null)
                {
                    _logger.LogWarning("CALRAZO type with ID: {CALRAZOTypeId} not found.", calrazoTypeId);
                    return NotFound($"No CALRAZO type found with ID: {calrazoTypeId}.");
                }

                _logger.LogInformation("Successfully retrieved CALRAZO type with ID: {CALRAZOTypeId}", calrazoTypeId);
                return Ok(calrazoType);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while fetching the CALRAZO type with ID: {CALRAZOTypeId}", calrazoTypeId);
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Create a new CALRAZO type
        /// </summary>
        [HttpPost]
        [ProducesResponseType(StatusCodes.Status201Created)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Admin,Editor")]
        public async Task<IActionResult> CreateCALRAZOType([FromBody] CALRAZOTypeInput input)
        {
            // The error dictionary in the response tells clients which fields of CALRAZOTypeInput
            // failed validation.
            if (!ModelState.IsValid)
            {
                // The warning records only that validation failed; the field errors go back to the
                // client in the 400 body.
                _logger.LogWarning("Invalid input data provided for creating a new CALRAZO type.");
                return BadRequest(ModelState);
            }

            try
            {
                _logger.LogInformation("Creating a new CALRAZO type.");
                var createdCALRAZOType = await _calrazoTypeService.CreateCALRAZOTypeAsync(input);

                // Reads CalrazoTypeId right after creation, so the service must return the stored
                // entity with its id filled in; a null result would throw here and end up as 500.
                _logger.LogInformation("Successfully created a new CALRAZO type with ID: {CALRAZOTypeId}", createdCALRAZOType.CalrazoTypeId);
                // The anonymous object's property name must match the calrazoTypeId route parameter of
                // GetCALRAZOTypeById, otherwise the Location header cannot be built.
                return CreatedAtAction(nameof(GetCALRAZOTypeById), new { calrazoTypeId = createdCALRAZOType.CalrazoTypeId }, createdCALRAZOType);
            }
            catch (Exception ex)
            {
                // The thrown exception is logged with its stack trace; the client receives only
                // the generic text below.
                _logger.LogError(ex, "An error occurred while creating a new CALRAZO type.");
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Update CALRAZO type by ID
        /// </summary>
        [HttpPut("{calrazoTypeId}")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Admin,Editor")]
        public async Task<IActionResult> UpdateCALRAZOType(int calrazoTypeId, [FromBody] CALRAZOTypeInput input)
        {
            // Only the body is validated. The route id is not checked for being positive, so any
            // integer, including 0, is passed to the service, and a null result from it becomes
            // 404.
            if (!ModelState.IsValid)
            {
                _logger.LogWarning("Invalid input data provided for updating CALRAZO type with ID: {CALRAZOTypeId}", calrazoTypeId);
                return BadRequest(ModelState);
            }

            try
            {
                _logger.LogInformation("Updating CALRAZO type with ID: {CALRAZOTypeId}", calrazoTypeId);
                // On success the entity returned by the service, not the input, is sent back with
                // 200, so the client sees the values as the service gives them.
                var updatedCALRAZOType = await _calrazoTypeService.UpdateCALRAZOTypeAsync(calrazoTypeId, input);

                if (updatedCALRAZOType == null)
                {
                    _logger.LogWarning("CALRAZO type with ID: {CALRAZOTypeId} not found.", calrazoTypeId);
                    return NotFound(new { message = "CALRAZO type not found." });
                }

                _logger.LogInformation("Successfully updated CALRAZO type with ID: {CALRAZOTypeId}", calrazoTypeId);
                return Ok(updatedCALRAZOType);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while updating CALRAZO type with ID: {CALRAZOTypeId}", calrazoTypeId);
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Delete CALRAZO type by ID
        /// </summary>
        [HttpDelete("{calrazoTypeId}")]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Admin,Editor")]
        public async Task<IActionResult> DeleteCALRAZOType(int calrazoTypeId)
        {
            // The positivity check protects the delete call in the same way it does for
            // GetCALRAZOTypeById.
            if (calrazoTypeId <= 0)
            {
                _logger.LogWarning("Invalid CALRAZOType ID provided for deletion: {CALRAZOTypeId}", calrazoTypeId);
                return BadRequest("Invalid CALRAZOType ID.");
            }

            try
            {
                _logger.LogInformation("Attempting to delete CALRAZO type with ID: {CALRAZOTypeId}", calrazoTypeId);
                // False is treated as no type removed and becomes 404. True gives 204 with no
                // body, so DELETE api/v1/ftatypes/8 on an existing type returns no content.
                var isDeleted = await _calrazoTypeService.DeleteCALRAZOTypeAsync(calrazoTypeId);

                if (!isDeleted)
                {
                    _logger.LogWarning("CALRAZO type with ID: {CALRAZOTypeId} not found.", calrazoTypeId);
                    return NotFound(new { message = "CALRAZO type not found." });
                }

                _logger.LogInformation("Successfully deleted CALRAZO type with ID: {CALRAZOTypeId}", calrazoTypeId);
                return NoContent();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while deleting CALRAZO type with ID: {CALRAZOTypeId}", calrazoTypeId);
                // Request cancellation also arrives as an exception, so it gets the same fixed 500
                // text as any other failure.
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }
    }
}
