/*
 * Exposes HTTP create, read, update and delete endpoints for PSR records under api/v1/psr, passing
 * each request to the injected IPSRService and turning its result into a status code. Every action
 * validates the route id or model first, then calls the service inside a try block, so any
 * exception the service throws becomes a logged 500 with a generic message. A null or false result
 * from the service maps to 404. Reads carry no role attribute here, while create, update and
 * delete require the Admin or Editor role.
 */
using MIVAZA.Models;
using MIVAZA.Services;
using Microsoft.AspNetCore.Mvc;

namespace MIVAZA.Controllers
{
    [ApiController]
    [Route("api/v1/psr")]
    public class PSRController : ControllerBase
    {
        /// <summary>
        /// Performs all data access; the controller holds no PSR state of its own.
        /// </summary>
        private readonly IPSRService _psrService;
        /// <summary>
        /// Every outcome is logged with the PSR id as a structured {PsrId} property, not as
        /// interpolated text.
        /// </summary>
        private readonly ILogger<PSRController> _logger;

        public PSRController(IPSRService psrService, ILogger<PSRController> logger)
        {
            _psrService = psrService;
            _logger = logger;
        }

        /// <summary>
        /// Get list of all PSRs.
        /// </summary>
        [HttpGet]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> ListPSRs()
        {
            // The whole fetch sits in the try block, so a failure inside the service yields a 500
            // rather than an unhandled exception.
            try
            {
                _logger.LogInformation("Fetching the list of all PSR records.");

                var psrs = await _psrService.ListPSRsAsync();
                // Both a null result and an empty sequence give 404, so clients never receive an
                // empty 200 list from this endpoint.
                if (psrs == null || !psrs.Any())
                {
                    _logger.LogWarning("No PSR records found.");
                    return NotFound("No PSR records found in the system.");
                }

                // Count() walks the sequence again after Any(); it is used only for logging.
                _logger.LogInformation("Successfully retrieved {Count} PSR records.", psrs.Count());
                return Ok(psrs);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while fetching the list of PSR records.");
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Get PSR by ID.
        /// </summary>
        [HttpGet("{psrId}")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> GetPSRById(int psrId)
        {
            // The id is checked before the try block and before any service call, so 0 or -5
            // returns 400 without touching the data layer.
            if (psrId <= 0)
            {
                _logger.LogWarning("Invalid PSR ID provided: {PsrId}", psrId);
                return BadRequest("Invalid PSR ID.");
            }

            try
            {
                _logger.LogInformation("Fetching PSR record with ID: {PsrId}", psrId);

                // The service reports a missing record by returning null, which becomes the 404
                // below.
                var psr = await _psrService.GetPSRByIdAsync(psrId);
                if (psr == null)
                {
                    _logger.LogWarning("PSR record with ID: {PsrId} not found.", psrId);
                    return NotFound($"No PSR record found with ID: {psrId}.");
                }

                _logger.LogInformation("Successfully retrieved PSR record with ID: {PsrId}", psrId);
                return Ok(psr);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while fetching the PSR record with ID: {PsrId}", psrId);
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Create a new PSR.
        /// </summary>
        [HttpPost]
        [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Admin,Editor")]
        [ProducesResponseType(StatusCodes.Status201Created)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> CreatePSR([FromBody] PSRInput input)
        {
            // When validation fails, the ModelState dictionary goes back as the 400 body, so the
            // client sees the errors for each field.
            if (!ModelState.IsValid)
            {
                _logger.LogWarning("Invalid input data provided for creating a new PSR.");
                return BadRequest(ModelState);
            }

            try
            {
                _logger.LogInformation("Creating a new PSR record.");

                // The service returns the stored record, and its PsrId is needed below to build
                // the Location header.
                var psr = await _psrService.CreatePSRAsync(input);

                _logger.LogInformation("Successfully created a new PSR with ID: {PsrId}", psr.PsrId);
                // Returns 201 with a Location header built from the GetPSRById route, for example
                // api/v1/psr/42 when the new PsrId is 42, and the created record as the body.
                return CreatedAtAction(nameof(GetPSRById), new { psrId = psr.PsrId }, psr);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while creating a new PSR.");
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Update an existing PSR.
        /// </summary>
        [HttpPut("{psrId}")]
        [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Admin,Editor")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> UpdatePSR(int psrId, [FromBody] PSRInput input)
        {
            // A bad id and an invalid body are rejected together with one plain message, so unlike
            // CreatePSR no field-level errors are returned.
            if (psrId <= 0 || !ModelState.IsValid)
            {
                _logger.LogWarning("Invalid PSR ID or input data provided for updating PSR with ID: {PsrId}", psrId);
                return BadRequest("Invalid PSR ID or input data.");
            }

            try
            {
                _logger.LogInformation("Updating PSR record with ID: {PsrId}", psrId);

                // A null return means no record has this id, so it is reported as 404 rather than
                // as a failed update.
                var psr = await _psrService.UpdatePSRAsync(psrId, input);
                if (psr == null)
                {
                    _logger.LogWarning("PSR record with ID: {PsrId} not found.", psrId);
                    return NotFound($"No PSR record found with ID: {psrId}.");
                }

                _logger.LogInformation("Successfully updated PSR record with ID: {PsrId}", psrId);
                return Ok(psr);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while updating the PSR record with ID: {PsrId}", psrId);
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Delete an existing PSR.
        /// </summary>
        [HttpDelete("{psrId}")]
        [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Admin,Editor")]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> DeletePSR(int psrId)
        {
            if (psrId <= 0)
            {
                _logger.LogWarning("Invalid PSR ID provided for deletion: {PsrId}", psrId);
                return BadRequest("Invalid PSR ID.");
            }

            try
            {
                _logger.LogInformation("Attempting to delete PSR record with ID: {PsrId}", psrId);

                // The service signals a missing record by returning false, not by throwing.
                var isDeleted = await _psrService.DeletePSRAsync(psrId);
                if (!isDeleted)
                {
                    _logger.LogWarning("PSR record with ID: {PsrId} not found.", psrId);
                    return NotFound($"No PSR record found with ID: {psrId}.");
                }

                _logger.LogInformation("Successfully deleted PSR record with ID: {PsrId}", psrId);
                // A successful delete returns 204 with no body.
                return NoContent();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while deleting the PSR record with ID: {PsrId}", psrId);
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }
    }
}
