/*
 * Lists the ratings recorded for a country and stores new ratings, mapping RatingModel rows
 * returned by IRatingService into response DTOs. Every action requires an authenticated user. When
 * a rating is created, its user id comes from the caller's identity claims and not from the
 * request body.
 */
using MIVAZA.Models;
using MIVAZA.Services.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Linq;
using System.Security.Claims;

namespace MIVAZA.Controllers
{
    /// <summary>
    /// Applies to every action in the class, so both reading and creating ratings need an
    /// authenticated caller.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/[controller]")]
    public class RatingController : ControllerBase
    {
        private readonly IRatingService _ratingService;

        public RatingController(IRatingService ratingService)
        {
            _ratingService = ratingService;
        }
        [HttpGet("{countryId}")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        public async Task<IActionResult> GetByCountryId(int countryId)
        {
            var ratingData = await _ratingService.GetByCountryIdAsync(countryId);

            // Check if ratingData is null
            if (ratingData == null || !ratingData.Any())
            {
                return NotFound( new { Message = "Data not found"});
            }
            // Map the result to the desired response format
            var result = ratingData.Select(r => new RatingListResponseDto
                                            {
                                                userId = r.UserId.GetValueOrDefault(),
                                                countryId = r.CountryId,
                                                username = r.Username ?? string.Empty, // Default to empty string if null
                                                rate = r.Rate
                                            }).ToArray();

            return Ok(result);
        }
        [HttpPost]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        public async Task<IActionResult> Create([FromBody] CreateRatingRequest model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(new { Message = "Invalid input", Errors = ModelState });
            }

                // UserId is parsed from the NameIdentifier claim, so int.Parse throws if that
                // claim is not an integer. Username is still taken from the body, and the
                // timestamp is set on the server in UTC.
                var rating = new RatingModel
                {
                    CountryId = model.countryId,
                    Rate = model.rate,
                    UserId = int.Parse(User.FindFirstValue(ClaimTypes.NameIdentifier)!),
                    Username = model.username,
                    Datetime = DateTime.UtcNow
                };

            // No try block surrounds this call, so any exception from the service passes to the
            // ASP.NET Core pipeline instead of becoming a shaped error response.
            await _ratingService.CreateAsync(rating);

            return Ok(new { Message = "Rating sent successfully, and data stored in the database." });
        }

    }
}
