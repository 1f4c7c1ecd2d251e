/*
 * Exposes country records and two per-country uploads, MFN rate sheets and HS code correlation
 * sheets, under api/v1/country. Each action checks its route id first and then hands the work to
 * ICountryService or ICountryCorrelationService. It turns the outcome into a status code: a null,
 * empty or false result becomes 404, and any exception becomes 500 with a fixed message, while the
 * exception itself goes only to the log. Reads are open to any caller, and every write needs the
 * Admin or Editor role. All state lives in the injected services; the controller keeps nothing
 * between requests.
 */
using MIVAZA.Models;
using MIVAZA.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace MIVAZA.Controllers
{
    /// <summary>
    /// [ApiController] makes ASP.NET Core answer 400 by itself when a body or form fails model
    /// validation, so such a request never reaches the actions below.
    /// </summary>
    [ApiController]
    [Route("api/v1/country")]
    public class CountryController : ControllerBase
    {
        /// <summary>
        /// Serves country rows and MFN versions; every action except the two correlation ones goes
        /// through it.
        /// </summary>
        private readonly ICountryService _countryService;
        /// <summary>
        /// Used only by UploadCorrelation and GetCorrelation.
        /// </summary>
        private readonly ICountryCorrelationService _countryCorrelationService;
        private readonly ILogger<CountryController> _logger;

        /// <summary>
        /// Startup registers both services per request scope, so each request gets its own
        /// instances through this constructor.
        /// </summary>
        public CountryController(ICountryService countryService, ICountryCorrelationService countryCorrelationService, ILogger<CountryController> logger)
        {
            _countryService = countryService;
            _countryCorrelationService = countryCorrelationService;
            _logger = logger;
        }

        /// <summary>
        /// Get list of all countries.
        /// </summary>
        [HttpGet]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> ListCountries()
        {
            // Everything from the service call on sits in one try, so a failure in the service or
            // in reading its result ends in the same 500.
            try
            {
                _logger.LogInformation("Fetching the list of all countries.");

                var countries = await _countryService.GetAllCountriesAsync();
                // A null or empty result is reported as 404, so a client sees 404 rather than 200
                // with an empty array when there are no countries.
                if (countries == null || !countries.Any())
                {
                    _logger.LogWarning("No countries found.");
                    return NotFound("No countries found in the system.");
                }

                _logger.LogInformation("Successfully retrieved {Count} countries.", countries.Count());
                // The sequence goes back exactly as the service returned it, with no paging or
                // filtering here.
                return Ok(countries);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while fetching the list of countries.");
                // The client gets only this fixed text; the exception detail is kept for the log
                // entry above.
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Get country by ID.
        /// </summary>
        [HttpGet("{countryId}")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> GetCountryById(int countryId)
        {
            // Ids of zero or less are refused with 400 before any service call, and the check sits
            // outside the try because it cannot throw. Example: GET api/v1/country/0 returns 400
            // and never touches the service.
            if (countryId <= 0)
            {
                _logger.LogWarning("Invalid country ID provided: {CountryId}", countryId);
                return BadRequest("Invalid country ID.");
            }

            try
            {
                _logger.LogInformation("Fetching country with ID: {CountryId}", countryId);

                var country = await _countryService.GetCountryByIdAsync(countryId);
                // A null from the service is the only not-found signal; a found country goes back
                // unchanged with 200.
                if (country == null)
                {
                    _logger.LogWarning("Country with ID: {CountryId} not found.", countryId);
                    return NotFound($"No country found with ID: {countryId}.");
                }

                return Ok(country);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while fetching the country with ID: {CountryId}", countryId);
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Create a new country.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "Admin,Editor")]
        [ProducesResponseType(StatusCodes.Status201Created)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> CreateCountry([FromBody] CountryCreateRequest countryRequest)
        {
            // Any exception from CreateCountryAsync is reported as 500, and the declared 400 comes
            // only from the framework's own binding check.
            try
            {
                _logger.LogInformation("Creating a new country.");

                // The returned row's CountryId is read right after for the log and the Location
                // header, so the service has to return the saved entity with its generated id.
                var country = await _countryService.CreateCountryAsync(countryRequest);

                _logger.LogInformation("Successfully created a new country with ID: {CountryId}", country.CountryId);
                // CreatedAtAction answers 201 with the row as body and a Location header built
                // from GetCountryById's route. The anonymous object's countryId must match that
                // action's parameter name. Example: a new id 12 yields a Location ending in
                // api/v1/country/12.
                return CreatedAtAction(nameof(GetCountryById), new { countryId = country.CountryId }, country);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while creating a new country.");
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Update an existing country.
        /// </summary>
        [HttpPut("{countryId}")]
        [Authorize(Roles = "Admin,Editor")]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> UpdateCountry(int countryId, [FromBody] CountryUpdateRequest countryRequest)
        {
            // Same id rule as GetCountryById: zero or negative ids get 400 without reaching the
            // service.
            if (countryId <= 0)
            {
                _logger.LogWarning("Invalid country ID provided for update: {CountryId}", countryId);
                return BadRequest("Invalid country ID.");
            }

            try
            {
                _logger.LogInformation("Updating country with ID: {CountryId}", countryId);

                // The service reports the outcome as a bool, and false is taken to mean no row
                // with this id, which becomes 404.
                var isUpdated = await _countryService.UpdateCountryAsync(countryId, countryRequest);
                if (!isUpdated)
                {
                    _logger.LogWarning("Country with ID: {CountryId} not found.", countryId);
                    return NotFound($"No country found with ID: {countryId}.");
                }

                // Success returns 204 with no body, so a caller that needs the updated row must
                // fetch it again.
                return NoContent();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while updating the country with ID: {CountryId}", countryId);
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Delete an existing country.
        /// </summary>
        [HttpDelete("{countryId}")]
        [Authorize(Roles = "Admin,Editor")]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> DeleteCountry(int countryId)
        {
            // Delete follows the update pattern: an id check, then a bool from the service, with
            // 404 on false and 204 on true.
            if (countryId <= 0)
            {
                _logger.LogWarning("Invalid country ID provided for deletion: {CountryId}", countryId);
                return BadRequest("Invalid country ID.");
            }

            try
            {
                _logger.LogInformation("Attempting to delete country with ID: {CountryId}", countryId);

                var isDeleted = await _countryService.DeleteCountryAsync(countryId);
                if (!isDeleted)
                {
                    _logger.LogWarning("Country with ID: {CountryId} not found.", countryId);
                    return NotFound($"No country found with ID: {countryId}.");
                }

                return NoContent();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while deleting the country with ID: {CountryId}", countryId);
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Upload an MFN rate sheet as a new version for a country.
        /// </summary>
        [HttpPost("mfn")]
        [Authorize(Roles = "Admin,Editor")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> UploadMFNFile([FromForm] MFNFileUploadRequest request)
        {
            // None of the form fields is checked here; the service gets them as bound. Any
            // exception it throws, of whatever kind, becomes 500.
            try
            {
                _logger.LogInformation("Processing MFN file for country ID {CountryId}, MfnVersion {MfnVersion}.", request.CountryId, request.MfnVersion);

                // The upload is awaited in full before the 200, so the response confirms the rows
                // were processed and not just received.
                await _countryService.AddMFNDataFromFileAsync(request.MfnFile, request.CountryId, request.MfnVersion);

                return Ok("MFN data uploaded and processed successfully.");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while processing the MFN file.");
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Get the MFN versions of a country with their rows.
        /// </summary>
        [HttpGet("mfn/{countryId}")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> GetMFNByCountryId(int countryId)
        {
            // Only the id range is checked and there is no 404 path, so an unknown country or one
            // without MFN versions gets 200 with whatever the service returns.
            if (countryId <= 0)
            {
                _logger.LogWarning("Invalid country ID provided: {CountryId}", countryId);
                return BadRequest("Invalid country ID.");
            }

            try
            {
                _logger.LogInformation("Fetching MFN data for country ID: {CountryId}", countryId);
                return Ok(await _countryService.GetMFNByCountryIdAsync(countryId));
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while fetching MFN data for country ID: {CountryId}", countryId);
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Delete an MFN version with its rows.
        /// </summary>
        [HttpDelete("mfn/{countryMFNId}")]
        [Authorize(Roles = "Admin,Editor")]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> DeleteMFN(int countryMFNId)
        {
            // This id names one MFN version, not a country; the same positive-id rule applies.
            if (countryMFNId <= 0)
            {
                _logger.LogWarning("Invalid MFN ID provided for deletion: {CountryMFNId}", countryMFNId);
                return BadRequest("Invalid MFN ID.");
            }

            try
            {
                _logger.LogInformation("Attempting to delete MFN data with ID: {CountryMFNId}", countryMFNId);

                // The controller only maps the service's bool to 204 or 404; removing the rows is
                // entirely the service's work.
                var isDeleted = await _countryService.DeleteMFNAsync(countryMFNId);
                if (!isDeleted)
                {
                    _logger.LogWarning("MFN data with ID: {CountryMFNId} not found.", countryMFNId);
                    return NotFound($"No MFN data found with ID: {countryMFNId}.");
                }

                return NoContent();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while deleting MFN data with ID: {CountryMFNId}", countryMFNId);
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Upload a country's HS code correlation sheet, replacing its earlier set.
        /// </summary>
        [HttpPost("correlation")]
        [Authorize(Roles = "Admin,Editor")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> UploadCorrelation([FromForm] UploadCorrelationRequest request)
        {
            // An ArgumentException from the correlation service becomes 400 with its message, and
            // every other failure becomes 500 with the fixed message.
            try
            {
                _logger.LogInformation("Processing correlation file for country ID {CountryId}.", request.CountryId);

                // The sheet is read from the form field named MfnFile, the same field name the MFN
                // upload uses.
                await _countryCorrelationService.UploadCorrelationAsync(request.CountryId, request.MfnFile);

                return Ok("Correlation data uploaded and processed successfully.");
            }
            catch (ArgumentException ex)
            {
                // The exception message doubles as the client's 400 body, so whatever text the
                // service puts in it is shown to callers. This clause must stay ahead of the
                // general catch, because C# rejects a catch that an earlier clause already covers.
                _logger.LogWarning(ex.Message);
                return BadRequest(ex.Message);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while processing the correlation file.");
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Get a country's HS code correlation.
        /// </summary>
        [HttpGet("correlation/{countryId}")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> GetCorrelation(int countryId)
        {
            // Same pattern as GetMFNByCountryId: a positive id is required, then the service's
            // result goes back with 200, and there is no not-found case.
            if (countryId <= 0)
            {
                _logger.LogWarning("Invalid country ID provided: {CountryId}", countryId);
                return BadRequest("Invalid country ID.");
            }

            try
            {
                _logger.LogInformation("Fetching correlation data for country ID: {CountryId}", countryId);
                return Ok(await _countryCorrelationService.GetCorrelationAsync(countryId));
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while fetching correlation data for country ID: {CountryId}", countryId);
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }
    }
}
