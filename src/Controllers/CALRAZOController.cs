/*
 * Exposes a JSON Web API under api/v1/calrazo for CALRAZO records, their PSR and TRS spreadsheet
 * uploads, HS and CALRAZO searches, and rules of origin. Each action checks its input first,
 * either through model state or by requiring a positive id, then makes one or two awaited service
 * calls and turns the outcome into a status code. A null, empty or false service result or a
 * KeyNotFoundException usually becomes 404, and other exceptions become 500. Create, update,
 * delete and upload actions carry an Authorize attribute for the Admin or Editor role. The upload
 * actions confirm that the referenced records exist before handing the file to a service.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using ClosedXML.Excel;
using MIVAZA.Models;
using MIVAZA.Services;
using Microsoft.Extensions.Logging;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using Microsoft.Data.SqlClient;
using System.Security.Claims;

namespace MIVAZA.Controllers
{
    [ApiController]
    [Route("api/v1/calrazo")]
    public class CALRAZOController : ControllerBase
    {
        /// <summary>
        /// Serves most actions: CALRAZO create, read, update, delete and list, PSR upload, lookup
        /// and delete, both searches, and every rule-of-origin action.
        /// </summary>
        private readonly IFTAService _calrazoService;
        private readonly ILogger<CALRAZOController> _logger;
        /// <summary>
        /// Within this controller it is called only in the PSR upload's SQL-error handler, where it
        /// reads the uploaded file a second time to check entry lengths.
        /// </summary>
        private readonly IExcelParserService _excelParserService;
        /// <summary>
        /// Handles the TRS file import, the TRS lookup by CALRAZO country id, and TRS deletion by
        /// its own id.
        /// </summary>
        private readonly ITRSService _trsService;
        private readonly string _defaultPsrVersion;
        private readonly int _defaultUserId;
        /// <summary>
        /// Called only by the TRS upload, to confirm that the CALRAZO country in the form exists
        /// before the file goes to the TRS service.
        /// </summary>
        private readonly IFTACountryService _calrazoCountryService;

        /// <summary>
        /// Parameterized constructor for dependency injection and default parameters
        /// </summary>
        public CALRAZOController(
            IFTAService calrazoService,
            ILogger<CALRAZOController> logger,
            IExcelParserService excelParserService,
            ITRSService trsService,
            IFTACountryService calrazoCountryService,
            string defaultPsrVersion = "v1",
            int defaultUserId = 1)
        {
            // The default PSR version and default user id are fixed at construction. A PSR upload
            // records the default user id only when the caller's token carries no user id.
            _calrazoService = calrazoService;
            // Every field is readonly and set only here, so the controller keeps no state between
            // requests apart from these injected services and the two defaults.
            _logger = logger;
            _excelParserService = excelParserService;
            _trsService = trsService;
            _calrazoCountryService = calrazoCountryService;
            _defaultPsrVersion = defaultPsrVersion;
            _defaultUserId = defaultUserId;
        }

        /// <summary>
        /// Creates a new CALRAZO record.
        /// </summary>
        /// <param name="calrazo">The CALRAZO model containing the record details.</param>
        /// <returns>The created CALRAZO record or an error message.</returns>
        [HttpPost]
        [Authorize(Roles = "Admin,Editor")]
        [ProducesResponseType(StatusCodes.Status201Created)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> CreateCALRAZO([FromBody] Models.CALRAZO calrazo)
        {
            // With [ApiController] and the default options, an invalid model gets an automatic 400
            // before this action runs. This branch then matters only if that behaviour is turned
            // off.
            if (!ModelState.IsValid)
            {
                _logger.LogWarning("Invalid CALRAZO data received.");
                // This action answers with a plain string, while UpdateCALRAZO returns the
                // ModelState errors. Clients see a different 400 body shape for each.
                return BadRequest("Invalid CALRAZO data.");
            }

            try
            {
                _logger.LogInformation("Creating a new CALRAZO record.");
                // The returned entity's CALRAZOId is read right away for the log and the Location
                // header. A null result would therefore throw and end in the general catch as 500.
                var createdCALRAZO = await _calrazoService.CreateCALRAZOAsync(calrazo);
                _logger.LogInformation($"CALRAZO record with ID {createdCALRAZO.CALRAZOId} created successfully.");
                // The Location header is built from GetCALRAZOById's route, so the route value name
                // must stay "calrazoId" to match that action's parameter.
                return CreatedAtAction(nameof(GetCALRAZOById), new { calrazoId = createdCALRAZO.CALRAZOId }, createdCALRAZO);
            }
            catch (DbUpdateException ex) when (ex.InnerException is SqlException sqlEx)
            {
                // The filter matches only a DbUpdateException whose inner exception is a
                // SqlException. Any other DbUpdateException falls to the catch below, and this
                // branch puts the SQL message text into the response body.
                _logger.LogError(sqlEx, "Database error occurred while creating CALRAZO.");
                return StatusCode(StatusCodes.Status500InternalServerError, $"A database error occurred: {sqlEx.Message}");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while creating CALRAZO.");
                return StatusCode(StatusCodes.Status500InternalServerError, "An error occurred while creating the CALRAZO.");
            }
        }

        /// <summary>
        /// Retrieves a CALRAZO by its ID.
        /// </summary>
        /// <param name="calrazoId">The ID of the CALRAZO to retrieve.</param>
        /// <returns>The CALRAZO record or an error message.</returns>
        [HttpGet("{calrazoId:int}")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> GetCALRAZOById(int calrazoId)
        {
            // The {calrazoId:int} route constraint means a non-numeric segment such as "abc" never
            // reaches this action, and routing answers 404. A numeric 0 or -5 does reach it and
            // gets 400 here.
            if (calrazoId <= 0)
            {
                _logger.LogWarning("Invalid CALRAZO ID provided.");
                return BadRequest("Invalid CALRAZO ID.");
            }

            try
            {
                _logger.LogInformation($"Attempting to retrieve CALRAZO record with ID {calrazoId}.");
                var calrazo = await _calrazoService.GetCALRAZOByIdAsync(calrazoId);

                // The service reports a missing record by returning null, not by throwing. Null is
                // the only path to 404 in this action.
                if (calrazo == null)
                {
                    _logger.LogWarning($"CALRAZO record with ID {calrazoId} not found.");
                    return NotFound($"CALRAZO with ID {calrazoId} not found.");
                }

                _logger.LogInformation($"Successfully retrieved CALRAZO record with ID {calrazoId}.");
                return Ok(calrazo);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"An error occurred while retrieving CALRAZO record with ID {calrazoId}.");
                // Unlike the PSR and TRS actions further down, this 500 response leaves out the
                // exception message. The details are only in the log.
                return StatusCode(StatusCodes.Status500InternalServerError, "An error occurred while retrieving the CALRAZO.");
            }
        }

        /// <summary>
        /// Updates an existing CALRAZO record.
        /// </summary>
        [HttpPut("{calrazoId:int}")]
        [Authorize(Roles = "Admin,Editor")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> UpdateCALRAZO(int calrazoId, [FromBody] Models.CALRAZO calrazo)
        {
            // Unlike GetCALRAZOById, this action does not reject ids of zero or below. Such ids reach
            // the service and end as 404 or 500 depending on what it throws.
            if (!ModelState.IsValid)
            {
                _logger.LogWarning($"Invalid data provided for updating CALRAZO with ID {calrazoId}.");
                // Passing ModelState returns the per-field validation errors as the 400 body.
                return BadRequest(ModelState);
            }

            try
            {
                _logger.LogInformation($"Attempting to update CALRAZO with ID {calrazoId}.");
                // Only the route id names the record. Any id inside the body is not compared with
                // it here. The service signals a missing record by throwing KeyNotFoundException,
                // which the next catch maps to 404.
                var updatedCALRAZO = await _calrazoService.UpdateCALRAZOAsync(calrazoId, calrazo);
                _logger.LogInformation($"Successfully updated CALRAZO with ID {calrazoId}.");
                return Ok(updatedCALRAZO);
            }
            catch (KeyNotFoundException)
            {
                _logger.LogWarning($"CALRAZO with ID {calrazoId} not found.");
                return NotFound($"CALRAZO with ID {calrazoId} not found.");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Error occurred while updating CALRAZO with ID {calrazoId}.");
                return StatusCode(StatusCodes.Status500InternalServerError, "An error occurred while updating the CALRAZO.");
            }
        }

        /// <summary>
        /// Lists FTAs based on the provided filtering, sorting, and pagination options.
        /// </summary>
        [HttpPost("list")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> ListFTAs([FromBody] FilterOptions filterOptions)
        {
            // FilterOptions is bound from the JSON body of a POST, so the list endpoint takes its
            // paging and sorting through the request body and not the query string.
            if (!ModelState.IsValid)
            {
                _logger.LogWarning("Invalid filter options provided for listing FTAs.");
                return BadRequest(ModelState);
            }

            try
            {
                _logger.LogInformation("Fetching CALRAZO list with the provided filter options.");
                // The four filter values are passed by position in this order, with no range check
                // in the controller. A zero or negative count or page reaches the service
                // unchanged.
                var calrazoList = await _calrazoService.ListFTAsAsync(
                    filterOptions.NumOfItem,
                    filterOptions.PageNumber,
                    filterOptions.OrderBy,
                    filterOptions.OrderDirection);

                // An empty result gives 200 with an empty JSON array, not 404 as the two search
                // actions do. A null result would make Any() throw and end as 500.
                if (!calrazoList.Any())
                {
                    _logger.LogInformation("No FTAs found matching the filter criteria.");
                    return Ok(Enumerable.Empty<object>());
                }

                // Count() enumerates calrazoList again. It is only used for the log message.
                _logger.LogInformation($"Retrieved {calrazoList.Count()} FTAs matching the filter criteria.");
                return Ok(calrazoList);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while retrieving the CALRAZO list.");
                return StatusCode(StatusCodes.Status500InternalServerError, "An error occurred while retrieving the CALRAZO list.");
            }
        }

        /// <summary>
        /// Deletes a CALRAZO record by its ID.
        /// </summary>
        [HttpDelete("{calrazoId:int}")]
        [Authorize(Roles = "Admin,Editor")]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> DeleteCALRAZO(int calrazoId)
        {
            // Every response from this action, apart from 204, carries a { Success, Message }
            // object and not a plain string. Clients must parse that shape for delete errors.
            if (calrazoId <= 0)
            {
                _logger.LogWarning("Invalid CALRAZO ID provided for deletion.");
                return BadRequest(new { Success = false, Message = "Invalid CALRAZO ID." });
            }

            try
            {
                _logger.LogInformation($"Attempting to delete CALRAZO record with ID {calrazoId}.");
                // A missing record can come back in two ways: the service returns false, or it
                // throws KeyNotFoundException. Both give the same 404 body.
                bool isDeleted = await _calrazoService.DeleteCALRAZOAsync(calrazoId);

                if (!isDeleted)
                {
                    _logger.LogWarning($"CALRAZO record with ID {calrazoId} was not found.");
                    return NotFound(new { Success = false, Message = $"CALRAZO with ID {calrazoId} not found." });
                }

                _logger.LogInformation($"Successfully deleted CALRAZO record with ID {calrazoId}.");
                return NoContent();
            }
            catch (KeyNotFoundException)
            {
                _logger.LogWarning($"CALRAZO record with ID {calrazoId} was not found.");
                return NotFound(new { Success = false, Message = $"CALRAZO with ID {calrazoId} not found." });
            }
            catch (DbUpdateException ex)
            {
                // This catch has no filter, so any DbUpdateException maps to this message whatever
                // its inner exception is. All other exceptions reach the final catch.
                _logger.LogError(ex, $"Database error occurred while attempting to delete CALRAZO with ID {calrazoId}.");
                return StatusCode(StatusCodes.Status500InternalServerError,
                    new { Success = false, Message = "A database error occurred while deleting the CALRAZO." });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Unexpected error occurred while deleting CALRAZO with ID {calrazoId}.");
                return StatusCode(StatusCodes.Status500InternalServerError,
                    new { Success = false, Message = "An unexpected error occurred while deleting the CALRAZO." });
            }
        }

        /// <summary>
        /// Uploads a PSR spreadsheet for one CALRAZO as multipart form data. The request fields,
        /// including the file, are bound by [FromForm] into PSRFileUploadRequest.
        /// </summary>
        [HttpPost("psr")]
        [Authorize(Roles = "Admin,Editor")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> UploadPSRFile([FromForm] PSRFileUploadRequest request)
        {
            // This rejection is not logged, while the empty-file case below is.
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // Length is the file size in bytes. A zero-byte upload is refused before any lookup or
            // write.
            if (request.PsrFile.Length == 0)
            {
                _logger.LogWarning("No file uploaded or the file is empty.");
                return BadRequest("No file uploaded or the file is empty.");
            }

            try
            {
                // PSRVersion and Status are logged as given. Neither is checked in this
                // controller.
                _logger.LogInformation($"Processing PSR file for CALRAZO ID {request.CalrazoId}, PSRVersion {request.PSRVersion}, Status {request.Status}.");

                // Check if CALRAZO exists
                var existingCALRAZO = await _calrazoService.GetCALRAZOByIdAsync(request.CalrazoId);
                // The CALRAZO check runs before any parsing or insert, so an upload for an unknown CALRAZO
                // returns 404 and nothing is written.
                if (existingCALRAZO == null)
                {
                    _logger.LogWarning($"CALRAZO with ID {request.CalrazoId} does not exist.");
                    return NotFound($"CALRAZO with ID {request.CalrazoId} does not exist.");
                }

                // The uploader is recorded as the caller's user id, or as _defaultUserId when the
                // token carries none.
                // Status and PSRVersion come straight from the form and are passed on unchanged.
                var uploaderId = int.Parse(User.FindFirstValue(ClaimTypes.NameIdentifier) ?? $"{_defaultUserId}");
                // The service gets the uploaded file, the CALRAZO id, the version, the uploader id
                // and the status in that order. This is the only write in the action, so a failure
                // before it leaves nothing stored by this request.
                await _calrazoService.AddPSRDataAsync(request.PsrFile, request.CalrazoId, request.PSRVersion, uploaderId, request.Status);
                _logger.LogInformation($"Successfully processed PSR file for CALRAZO ID {request.CalrazoId}, PSRVersion {request.PSRVersion}, Status {request.Status}.");
                // Success returns a plain text message and no record ids or counts.
                return Ok("PSR data uploaded and processed successfully.");
            }
            catch (DbUpdateException ex) when (ex.InnerException is SqlException sqlEx)
            {
                // After a SQL failure the same form file is parsed a second time with the Excel
                // parser. An exception thrown by this parse is not handled by the general catch
                // below, because sibling catch clauses do not cover each other.
                var psrData = await _excelParserService.ParsePSRDataAsync(request.PsrFile);

                _logger.LogError(sqlEx, "SQL error while processing PSR file.");

                foreach (var psr in psrData)
                {
                    // Each parsed entry is checked for a PSR or Description longer than 1024
                    // characters. For example, an entry with a 1025-character Description fails
                    // the check and turns the SQL error into a 400.
                    if (psr.PSR.Length > 1024 || psr.Description.Length > 1024)
                    {
                        _logger.LogError($"Data too long: Code={psr.Code}, PSR={psr.PSR}, Description={psr.Description}");
                        // The loop stops at the first entry that is too long and logs its Code,
                        // PSR and Description in full. Later entries are not examined.
                        return BadRequest("One or more PSR data entries exceed the maximum allowed length.");
                    }
                }

                // When no entry is too long, the 500 body includes the SQL message and the whole
                // parsed PSR list. Its size grows with the uploaded sheet.
                return StatusCode(StatusCodes.Status500InternalServerError, new
                {
                    success = false,
                    message = "A database error occurred while processing the PSR file.",
                    details = sqlEx.Message,
                    psrData
                });
            }
            catch (Exception ex)
            {
                // Any other failure gives a plain-string 500, for example a non-numeric
                // NameIdentifier claim that makes int.Parse throw.
                _logger.LogError(ex, "An unexpected error occurred while processing the PSR file.");
                return StatusCode(StatusCodes.Status500InternalServerError, "An unexpected error occurred while processing the PSR file.");
            }
        }

        /// <summary>
        /// Retrieves PSR data filtered by CALRAZO ID.
        /// </summary>
        /// <param name="calrazoId">The ID of the CALRAZO to retrieve PSR data for.</param>
        /// <returns>A list of PSR data objects or an error message.</returns>
        [HttpGet("psr/{calrazoId:int}")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> GetPSRData(int calrazoId)
        {
            // Ids of zero or below are refused before the service is called. Non-numeric ids never
            // match the route.
            if (calrazoId <= 0)
            {
                _logger.LogWarning("Invalid CALRAZO ID provided.");
                return BadRequest("Invalid CALRAZO ID provided.");
            }

            try
            {
                _logger.LogInformation($"Retrieving PSR data for CALRAZO ID {calrazoId}.");
                var psrData = await _calrazoService.GetPSRByCALRAZOIdAsync(calrazoId);

                // A null result and an empty list are both reported as 404 for this CALRAZO.
                if (psrData == null || !psrData.Any())
                {
                    _logger.LogWarning($"No PSR data found for CALRAZO ID {calrazoId}.");
                    return NotFound($"No PSR data found for CALRAZO ID {calrazoId}.");
                }

                _logger.LogInformation($"Successfully retrieved PSR data for CALRAZO ID {calrazoId}.");
                return Ok(psrData);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Error retrieving PSR data for CALRAZO ID {calrazoId}.");
                // The exception message is appended to the response text, so service error text
                // reaches the client.
                return StatusCode(StatusCodes.Status500InternalServerError, $"An error occurred while retrieving the PSR data: {ex.Message}");
            }
        }

        /// <summary>
        /// Deletes a PSR entry by its ID.
        /// </summary>
        /// <param name="psrId">The ID of the PSR entry to delete.</param>
        /// <returns>No content if successful, or an error message if not.</returns>
        [HttpDelete("psr/{psrId:int}")]
        [Authorize(Roles = "Admin,Editor")]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> DeletePSRData(int psrId)
        {
            // As with the other deletes, a psrId of zero or below gets 400 and never reaches the
            // service.
            if (psrId <= 0)
            {
                _logger.LogWarning("Invalid PSR ID provided for deletion.");
                return BadRequest("Invalid PSR ID.");
            }

            try
            {
                _logger.LogInformation($"Deleting PSR data with ID {psrId}.");
                // The service returns false when nothing was deleted. That is the only 404 path
                // here, since no KeyNotFoundException catch exists in this action.
                bool deleted = await _calrazoService.DeletePSRAsync(psrId);

                if (!deleted)
                {
                    _logger.LogWarning($"PSR data with ID {psrId} not found.");
                    return NotFound($"PSR data with ID {psrId} not found.");
                }

                _logger.LogInformation($"Successfully deleted PSR data with ID {psrId}.");
                return NoContent();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Error deleting PSR data with ID {psrId}.");
                // Every exception, database errors included, falls into this single catch, and its
                // message is appended to the 500 text.
                return StatusCode(StatusCodes.Status500InternalServerError, $"An error occurred while deleting the PSR data: {ex.Message}");
            }
        }

        // Endpoint to upload TRS files
        [HttpPost("trs")]
        [Authorize(Roles = "Admin,Editor")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> UploadTRSFile([FromForm] TRSFileUploadRequest request)
        {
            // Mirrors the PSR upload: a model-state failure returns the validation errors without
            // logging.
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // TRS uploads need both the CALRAZO and the CALRAZO country to exist. Each is checked in turn,
            // and the first one missing decides the 404 message.
            if (request.TrsFile.Length == 0)
            {
                // A zero-byte file is refused before either existence check, so no service is
                // called for it.
                return BadRequest("The uploaded file is empty.");
            }

            try
            {
                // The TRSVersion and Status values are only logged and forwarded. The controller
                // does not check them.
                _logger.LogInformation($"Processing TRS file for CALRAZO ID {request.CalrazoId}, TRSVersion {request.TRSVersion}, CALRAZOCountryId {request.CALRAZOCountryId}, Status {request.Status}.");

                // Validate CALRAZO existence
                var calrazo = await _calrazoService.GetCALRAZOByIdAsync(request.CalrazoId);
                if (calrazo == null)
                {
                    // The country lookup is skipped when the CALRAZO is missing, so one request
                    // makes at most two existence queries before the import.
                    return NotFound($"CALRAZO with ID {request.CalrazoId} does not exist.");
                }

                // Validate CALRAZO Country existence
                var calrazoCountry = await _calrazoCountryService.GetCALRAZOCountryByIdAsync(request.CALRAZOCountryId);
                if (calrazoCountry == null)
                {
                    return NotFound($"CALRAZOCountry with ID {request.CALRAZOCountryId} does not exist.");
                }

                // No CALRAZO country check against the CALRAZO happens here. The pair is passed to the
                // service as given.
                await _trsService.AddTRSDataAsync(request.TrsFile, request.CalrazoId, request.TRSVersion, request.CALRAZOCountryId, request.Status);

                // This log line and the 200 below are reached only after AddTRSDataAsync completes
                // without throwing.
                _logger.LogInformation($"Successfully processed TRS file for CALRAZO ID {request.CalrazoId}, TRSVersion {request.TRSVersion}, CALRAZOCountryId {request.CALRAZOCountryId}, Status {request.Status}.");
                return Ok("TRS data uploaded and processed successfully.");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error processing TRS file.");
                // Unlike the PSR upload, this action has no separate branch for SQL errors. Every
                // failure ends here with the exception message in the 500 text.
                return StatusCode(StatusCodes.Status500InternalServerError, $"An error occurred while processing the TRS file: {ex.Message}");
            }
        }

        // GET method for TRS data by CALRAZO country ID
        [HttpGet("trs/{calrazoCountryId:int}")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> GetTRSData(int calrazoCountryId)
        {
            // The TRS lookup is keyed by CALRAZO country, so positive-id validation applies to
            // that id and not to a CALRAZO id.
            if (calrazoCountryId <= 0)
            {
                _logger.LogWarning("Invalid CALRAZO country ID provided.");
                return BadRequest("Invalid CALRAZO country ID.");
            }

            try
            {
                _logger.LogInformation($"Retrieving TRS data for CALRAZO country ID {calrazoCountryId}.");
                // The id in the route is a CALRAZO country id and is passed as such.
                var trsData = await _trsService.GetTRSDataByCALRAZOCountryIdAsync(calrazoCountryId);

                // Null and an empty sequence both give 404, so clients cannot tell an unknown
                // country from a country that has no TRS rows.
                if (trsData == null || !trsData.Any())
                {
                    _logger.LogWarning($"No TRS data found for CALRAZO country ID {calrazoCountryId}.");
                    return NotFound($"No TRS data found for CALRAZO country ID {calrazoCountryId}.");
                }

                _logger.LogInformation($"Successfully retrieved TRS data for CALRAZO country ID {calrazoCountryId}.");
                return Ok(trsData);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Error retrieving TRS data for CALRAZO country ID {calrazoCountryId}.");
                return StatusCode(StatusCodes.Status500InternalServerError, $"An error occurred while retrieving the TRS data: {ex.Message}");
            }
        }

        // Delete TRS data by FTATRS ID
        [HttpDelete("trs/{calrazoTrsId:int}")]
        [Authorize(Roles = "Admin,Editor")]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> DeleteTRSDataByFTATRSId(int calrazoTrsId)
        {
            // The route value calrazoTrsId is the TRS row's own id, the one the log calls the
            // FTATRS id, and not a CALRAZO or country id.
            if (calrazoTrsId <= 0)
            {
                _logger.LogWarning("Invalid FTATRS ID provided for deletion.");
                return BadRequest("Invalid FTATRS ID.");
            }

            try
            {
                _logger.LogInformation($"Attempting to delete TRS data with FTATRS ID {calrazoTrsId}.");
                // The service result decides between 204 and 404. An exception of any kind gives
                // 500 with its message.
                bool isDeleted = await _trsService.DeleteTRSDataByFTATRSIdAsync(calrazoTrsId);

                if (!isDeleted)
                {
                    _logger.LogWarning($"No TRS data found with FTATRS ID {calrazoTrsId}.");
                    return NotFound($"TRS data with ID {calrazoTrsId} not found.");
                }

                _logger.LogInformation($"Successfully deleted TRS data with FTATRS ID {calrazoTrsId}.");
                return NoContent();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Error deleting TRS data with FTATRS ID {calrazoTrsId}.");
                return StatusCode(StatusCodes.Status500InternalServerError, $"An error occurred while deleting the TRS data with ID {calrazoTrsId}: {ex.Message}");
            }
        }

        /// <summary>
        /// Searches HS codes for a country and a search key sent in the JSON body. It has no
        /// Authorize attribute of its own.
        /// </summary>
        [HttpPost("searchHs")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> SearchHs([FromBody] SearchHsRequest request)
        {
            // Checking for null here means the catch block below can read request.CountryId and
            // request.searchKey without guarding them again.
            if (request == null || !ModelState.IsValid)
            {
                return BadRequest(new { message = "Invalid search parameters." });
            }

            try
            {
                // These are structured log templates: placeholders are filled by position from the
                // arguments that follow. Reordering the arguments changes which value is logged
                // under which name.
                _logger.LogInformation("Searching HS codes for CountryId={CountryId}, HSCode={searchKey}.",
                    request.CountryId, request.searchKey);

                var hsCodes = await _calrazoService.SearchHsAsync(request.CountryId, request.searchKey);

                // No match gives 404 with a message object, while the list endpoint answers an
                // empty result with 200.
                if (hsCodes == null || !hsCodes.Any())
                {
                    _logger.LogInformation("No HS codes found for CountryId={CountryId}, HSCode={searchKey}.",
                        request.CountryId, request.searchKey);
                    return NotFound(new { message = "No HS codes found for the provided criteria." });
                }

                // Count() walks the result a second time, after Any() above, only to log the
                // number of hits.
                _logger.LogInformation("Returning {Count} HS code search results.", hsCodes.Count());
                return Ok(hsCodes);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error occurred while searching HS codes for CountryId={CountryId}, HSCode={searchKey}.",
                    request.CountryId, request.searchKey);
                // The 500 body is an object whose details field carries the exception message.
                return StatusCode(StatusCodes.Status500InternalServerError, new { error = "An internal server error occurred while searching HS codes.", details = ex.Message });
            }
        }

        /// <summary>
        /// Searches by country and HS code from the JSON body, following the same validate, call,
        /// 404-on-empty pattern as SearchHs.
        /// </summary>
        [HttpPost("searchCalrazo")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> SearchCALRAZO([FromBody] SearchCALRAZORequest request)
        {
            // SearchCALRAZORequest exposes countryId in lower case, while SearchHsRequest uses
            // CountryId. The log templates and calls follow each type's own property names.
            if (request == null || !ModelState.IsValid)
            {
                return BadRequest(new { message = "Invalid input parameters." });
            }

            try
            {
                _logger.LogInformation("Searching FTAs for countryId={countryId}, HSCode={searchKey}.", request.countryId, request.searchKey);
                // The CALRAZO search is keyed on country and HS code, and returns the agreements that
                // apply for that pair.
                var ftas = await _calrazoService.SearchCALRAZOAsync(request.countryId, request.searchKey);

                // Null and empty results are treated alike and both give 404.
                if (ftas == null || !ftas.Any())
                {
                    _logger.LogInformation("No FTAs found for countryId={countryId}, HSCode={searchKey}.", request.countryId, request.searchKey);
                    return NotFound(new { message = "No FTAs found for the provided HS Code and country." });
                }

                // As in SearchHs, Count() enumerates the results again just for this log line.
                _logger.LogInformation("Returning {Count} CALRAZO search results for HS Code={searchKey}.", ftas.Count(), request.searchKey);
                return Ok(ftas);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error occurred while searching FTAs for countryId={countryId}, HSCode={searchKey}.", request.countryId, request.searchKey);
                // Same error shape as SearchHs: an error text plus the exception message in
                // details.
                return StatusCode(StatusCodes.Status500InternalServerError, new { error = "An internal server error occurred while searching FTAs.", details = ex.Message });
            }
        }

        /// <summary>
        /// Adds a new Rule of Origin (ROO).
        /// </summary>
        /// <param name="roo">The Rule of Origin to add.</param>
        /// <returns>The created RuleOfOrigin entity or an error message.</returns>
        [HttpPost("roo")]
        [Authorize(Roles = "Admin,Editor")]
        [ProducesResponseType(StatusCodes.Status201Created)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> AddRuleOfOrigin([FromBody] RuleOfOriginInput roo)
        {
            // This returns the plain text "Invalid data." and not the ModelState errors, so
            // clients do not see which field failed.
            if (!ModelState.IsValid)
            {
                _logger.LogWarning("Invalid Rule of Origin data received.");
                return BadRequest("Invalid data.");
            }

            try
            {
                _logger.LogInformation("Creating a new Rule of Origin.");
                // The service returns the created entity, and its RooId feeds both the log and the
                // Location header. The route value name rooId must match GetRuleOfOriginById's
                // parameter.
                var createdROO = await _calrazoService.AddRuleOfOriginAsync(roo);
                _logger.LogInformation($"Rule of Origin with ID {createdROO.RooId} created successfully.");
                return CreatedAtAction(nameof(GetRuleOfOriginById), new { rooId = createdROO.RooId }, createdROO);
            }
            catch (KeyNotFoundException)
            {
                // Any KeyNotFoundException from the service is reported as a missing CALRAZO using
                // roo.CalrazoId, whichever lookup actually failed inside the service.
                _logger.LogWarning($"CALRAZO ID {roo.CalrazoId} not found.");
                return NotFound($"CALRAZO with ID {roo.CalrazoId} not found.");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while creating a Rule of Origin.");
                // Other failures return a 500 object with a generic message and the exception text
                // in details.
                return StatusCode(StatusCodes.Status500InternalServerError, new { message = "An error occurred while processing your request.", details = ex.Message });
            }
        }

        /// <summary>
        /// Updates an existing Rule of Origin (ROO).
        /// </summary>
        /// <param name="rooId">The ID of the Rule of Origin to update.</param>
        /// <param name="roo">The updated Rule of Origin data.</param>
        /// <returns>The updated RuleOfOrigin entity or an error message.</returns>
        [HttpPut("roo/{rooId:int}")]
        [Authorize(Roles = "Admin,Editor")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> UpdateRuleOfOrigin(int rooId, [FromBody] RuleOfOriginInput roo)
        {
            // No check on rooId is made here, unlike the get and delete actions. A zero or
            // negative id goes to the service and ends as 404 or 500, depending on what it throws.
            if (!ModelState.IsValid)
            {
                _logger.LogWarning($"Invalid data provided for updating Rule of Origin with ID {rooId}.");
                return BadRequest("Invalid data.");
            }

            try
            {
                _logger.LogInformation($"Updating Rule of Origin with ID {rooId}.");
                // The service signals an unknown rooId by throwing KeyNotFoundException, which the
                // catch below turns into 404.
                var updatedROO = await _calrazoService.UpdateRuleOfOriginAsync(rooId, roo);
                _logger.LogInformation($"Successfully updated Rule of Origin with ID {rooId}.");
                return Ok(updatedROO);
            }
            catch (KeyNotFoundException)
            {
                _logger.LogWarning($"Rule of Origin with ID {rooId} not found.");
                return NotFound($"Rule of Origin with ID {rooId} not found.");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"An error occurred while updating Rule of Origin with ID {rooId}.");
                // This 500 is a plain string without the exception message, unlike
                // AddRuleOfOrigin's 500 body.
                return StatusCode(StatusCodes.Status500InternalServerError, "An error occurred while processing your request.");
            }
        }

        /// <summary>
        /// Retrieves a Rule of Origin (ROO) by its ID.
        /// </summary>
        /// <param name="rooId">The ID of the Rule of Origin to retrieve.</param>
        /// <returns>The RooListResponse entity or a not found message.</returns>
        [HttpGet("roo/{rooId:int}")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> GetRuleOfOriginById(int rooId)
        {
            // Ids of zero or below are refused here. This is also the action targeted by the
            // Location header of AddRuleOfOrigin.
            if (rooId <= 0)
            {
                _logger.LogWarning("Invalid Rule of Origin ID provided.");
                return BadRequest("Invalid ID.");
            }

            try
            {
                _logger.LogInformation($"Retrieving Rule of Origin with ID {rooId}.");
                var roo = await _calrazoService.GetRuleOfOriginByIdAsync(rooId);
                // The service returns null for an unknown id, and that null is the only 404 path
                // in this action.
                if (roo == null)
                {
                    _logger.LogWarning($"Rule of Origin with ID {rooId} not found.");
                    return NotFound($"Rule of Origin with ID {rooId} not found.");
                }
                _logger.LogInformation($"Successfully retrieved Rule of Origin with ID {rooId}.");
                return Ok(roo);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"An error occurred while retrieving Rule of Origin with ID {rooId}.");
                // Exception details go only to the log. The client gets a generic text.
                return StatusCode(StatusCodes.Status500InternalServerError, "An error occurred while processing your request.");
            }
        }

        /// <summary>
        /// Retrieves Rules of Origin (ROO) by CALRAZO ID.
        /// </summary>
        /// <param name="calrazoId">The ID of the CALRAZO to filter Rules of Origin by.</param>
        /// <returns>A list of RooListResponse entities.</returns>
        [HttpGet("roo/calrazo/{calrazoId:int}")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> GetRulesOfOriginByCALRAZOId(int calrazoId)
        {
            // Only a positive calrazoId reaches the service.
            if (calrazoId <= 0)
            {
                _logger.LogWarning("Invalid CALRAZO ID provided.");
                return BadRequest("Invalid CALRAZO ID.");
            }

            try
            {
                _logger.LogInformation($"Retrieving Rules of Origin for CALRAZO ID {calrazoId}.");
                // A CALRAZO with no rules gives 200 with an empty list. This action never returns
                // 404, even when the CALRAZO does not exist.
                var rooList = await _calrazoService.GetRulesOfOriginByCALRAZOIdAsync(calrazoId);
                // Count() runs over the returned sequence for the log line. A null result would
                // throw here and end as 500, not 404.
                _logger.LogInformation($"Successfully retrieved {rooList.Count()} Rules of Origin for CALRAZO ID {calrazoId}.");
                return Ok(rooList);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"An error occurred while retrieving Rules of Origin for CALRAZO ID {calrazoId}.");
                return StatusCode(StatusCodes.Status500InternalServerError, "An error occurred while processing your request.");
            }
        }

        /// <summary>
        /// Deletes a Rule of Origin (ROO) by its ID.
        /// </summary>
        /// <param name="rooId">The ID of the Rule of Origin to delete.</param>
        /// <returns>No content if successful, or an error message if not.</returns>
        [HttpDelete("roo/{rooId:int}")]
        [Authorize(Roles = "Admin,Editor")]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> DeleteRuleOfOrigin(int rooId)
        {
            // As with the other deletes, a rooId of zero or below gets 400 before the service is
            // called.
            if (rooId <= 0)
            {
                _logger.LogWarning("Invalid Rule of Origin ID provided for deletion.");
                return BadRequest("Invalid ID.");
            }

            try
            {
                _logger.LogInformation($"Attempting to delete Rule of Origin with ID {rooId}.");
                var result = await _calrazoService.DeleteRuleOfOriginAsync(rooId);
                // A false result from the service means nothing was deleted, and it maps to 404.
                // Any exception maps to 500 below.
                if (!result)
                {
                    _logger.LogWarning($"Rule of Origin with ID {rooId} not found.");
                    return NotFound($"Rule of Origin with ID {rooId} not found.");
                }
                _logger.LogInformation($"Successfully deleted Rule of Origin with ID {rooId}.");
                return NoContent();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"An error occurred while deleting Rule of Origin with ID {rooId}.");
                // Every failure of the delete, database errors included, gives this same generic
                // 500 text.
                return StatusCode(StatusCodes.Status500InternalServerError, "An error occurred while processing your request.");
            }
        }
    }
}
