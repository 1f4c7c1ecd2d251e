/*
 * Serves media items over HTTP through IMediaService: listing, fetching by ID, form-based create
 * and update with an uploaded file, delete, and looking up a URL for one of three named sizes.
 * Each action first validates its input (an ID above zero, a valid model state, an allowed size),
 * then awaits a single service call and maps the outcome. Null or false becomes 404, and an
 * exception becomes 500 with a fixed message while the exception itself is only logged. Writes
 * need the Admin or Editor role; the read actions carry no [Authorize] attribute.
 */
using MIVAZA.Models;
using MIVAZA.Services;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Http;

namespace MIVAZA.Controllers
{
    /// <summary>
    /// The [controller] token takes the class name without its Controller suffix, so the routes are
    /// api/Media, api/Media/{id} and api/Media/{id}/url.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class MediaController : ControllerBase
    {
        /// <summary>
        /// Owns storage and file handling; this class never reads the uploaded bytes itself and
        /// only hands the IFormFile to the service.
        /// </summary>
        private readonly IMediaService _mediaService;
        private readonly ILogger<MediaController> _logger;

        /// <summary>
        /// Both dependencies are injected, and no per-request state is kept in fields.
        /// </summary>
        public MediaController(IMediaService mediaService, ILogger<MediaController> logger)
        {
            _mediaService = mediaService;
            _logger = logger;
        }

        /// <summary>
        /// Get all media items.
        /// </summary>
        /// <returns>List of media items.</returns>
        [HttpGet]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<ActionResult<IEnumerable<MediaModel>>> GetAllMedia()
        {
            try
            {
                _logger.LogInformation("Fetching the list of all media items.");
                var mediaItems = await _mediaService.GetAllMediaAsync();

                // Null and empty both give 404 instead of an empty list. Count() below walks the
                // sequence again, only to fill in the log message.
                if (mediaItems == null || !mediaItems.Any())
                {
                    _logger.LogWarning("No media items found.");
                    return NotFound("No media items found in the system.");
                }

                _logger.LogInformation("Successfully retrieved {Count} media items.", mediaItems.Count());
                return Ok(mediaItems);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while fetching the list of media items.");
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Get a media item by ID.
        /// </summary>
        /// <param name="id">The MediaId of the media item.</param>
        /// <returns>The media item.</returns>
        [HttpGet("{id}")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<ActionResult<MediaModel>> GetMediaById(int id)
        {
            // Non-positive IDs such as 0 or -1 get 400 without reaching the service.
            if (id <= 0)
            {
                _logger.LogWarning("Invalid Media ID provided: {MediaId}", id);
                return BadRequest("Invalid Media ID.");
            }

            try
            {
                _logger.LogInformation("Fetching media item with ID: {MediaId}", id);
                var mediaItem = await _mediaService.GetMediaByIdAsync(id);

                // Null from the service is the not-found signal and becomes 404.
                if (mediaItem == null)
                {
                    _logger.LogWarning("Media item with ID: {MediaId} not found.", id);
                    return NotFound($"No media item found with ID: {id}.");
                }

                _logger.LogInformation("Successfully retrieved media item with ID: {MediaId}", id);
                return Ok(mediaItem);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while fetching the media item with ID: {MediaId}", id);
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Create a new media item.
        /// </summary>
        /// <param name="media">The media details.</param>
        /// <param name="file">The file to upload.</param>
        /// <returns>The created media item.</returns>
        [Authorize(Roles = "Admin,Editor")]
        [HttpPost]
        [ProducesResponseType(StatusCodes.Status201Created)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<ActionResult<MediaModel>> CreateMedia([FromForm] MediaModel media, IFormFile file)
        {
            // The model and the file are bound from a multipart form, not from JSON. A model that
            // fails validation gets 400 carrying ModelState, so each field error is visible.
            if (!ModelState.IsValid)
            {
                _logger.LogWarning("Invalid input data provided for creating a new media item.");
                return BadRequest(ModelState);
            }

            try
            {
                _logger.LogInformation("Creating a new media item.");
                // The file goes to the service together with the metadata, so saving the file and
                // creating the record happen in one call. If that call throws, the client only
                // gets the generic 500.
                var createdMedia = await _mediaService.CreateMediaAsync(media, file);
                _logger.LogInformation("Successfully created a new media item with ID: {MediaId}", createdMedia.MediaId);
                // Location points at GetMediaById, so the route value must stay named id to match
                // that action's {id} parameter.
                return CreatedAtAction(nameof(GetMediaById), new { id = createdMedia.MediaId }, createdMedia);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while creating a new media item.");
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Update an existing media item by ID.
        /// </summary>
        /// <param name="id">The MediaId of the media item to update.</param>
        /// <param name="media">The updated media details.</param>
        /// <param name="file">The new file to upload (optional).</param>
        /// <returns>The updated media item.</returns>
        [Authorize(Roles = "Admin,Editor")]
        [HttpPut("{id}")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> UpdateMedia(int id, [FromForm] MediaModel media, IFormFile? file)
        {
            // Works like the create path, but the 400 body is a fixed message, so ModelState
            // details are not sent back.
            if (id <= 0 || !ModelState.IsValid)
            {
                _logger.LogWarning("Invalid Media ID or input data provided for updating media with ID: {MediaId}", id);
                return BadRequest("Invalid Media ID or input data.");
            }

            try
            {
                _logger.LogInformation("Updating media item with ID: {MediaId}", id);
                // file is nullable here and passed on as is, so an update may carry only new
                // metadata. What happens when it is null is decided by the service.
                var updatedMedia = await _mediaService.UpdateMediaAsync(id, media, file);

                // Null from the service means there is no item with this ID, and it becomes 404.
                if (updatedMedia == null)
                {
                    _logger.LogWarning("Media item with ID: {MediaId} not found.", id);
                    return NotFound($"No media item found with ID: {id}.");
                }

                _logger.LogInformation("Successfully updated media item with ID: {MediaId}", id);
                return Ok(updatedMedia);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while updating the media item with ID: {MediaId}", id);
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Delete a media item by ID.
        /// </summary>
        /// <param name="id">The MediaId of the media item to delete.</param>
        /// <returns>No content.</returns>
        [Authorize(Roles = "Admin,Editor")]
        [HttpDelete("{id}")]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> DeleteMedia(int id)
        {
            if (id <= 0)
            {
                _logger.LogWarning("Invalid Media ID provided for deletion: {MediaId}", id);
                return BadRequest("Invalid Media ID.");
            }

            try
            {
                _logger.LogInformation("Attempting to delete media item with ID: {MediaId}", id);
                var result = await _mediaService.DeleteMediaAsync(id);

                // false from the service is taken as "no such item" and answered with 404; true
                // gives 204 with no body.
                if (!result)
                {
                    _logger.LogWarning("Media item with ID: {MediaId} not found.", id);
                    return NotFound($"No media item found with ID: {id}.");
                }

                _logger.LogInformation("Successfully deleted media item with ID: {MediaId}", id);
                return NoContent();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while deleting the media item with ID: {MediaId}", id);
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }

        /// <summary>
        /// Get a media item's URL.
        /// </summary>
        /// <param name="id">The MediaId of the media item.</param>
        /// <param name="size">The desired size of the media item (optional).</param>
        /// <returns>The media item URL.</returns>
        [HttpGet("{id}/url")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<ActionResult<string>> GetMediaUrl(int id, [FromQuery] string size = "full")
        {
            // The ID is checked before the size, so a request with both wrong, such as id 0 and
            // size large, reports only the bad ID.
            if (id <= 0)
            {
                _logger.LogWarning("Invalid Media ID provided: {MediaId}", id);
                return BadRequest("Invalid Media ID.");
            }

            // Only the exact strings full, thumbnail and small pass. The comparison is ordinal and
            // case-sensitive, so ?size=Thumbnail is rejected with 400. With no size in the query,
            // the default full applies.
            if (size != "full" && size != "thumbnail" && size != "small")
            {
                _logger.LogWarning("Invalid size parameter provided: {Size}", size);
                return BadRequest("Invalid size parameter. Allowed values are 'full', 'thumbnail', or 'small'.");
            }

            try
            {
                _logger.LogInformation("Fetching URL for media item with ID: {MediaId} and size: {Size}", id, size);
                var mediaUrl = await _mediaService.GetMediaUrlAsync(id, size);
                // A null URL can mean either the item or the requested size is absent. The service
                // does not say which, so the 404 message names both.
                if (mediaUrl == null)
                {
                    _logger.LogWarning("Media item with ID: {MediaId} and size: {Size} not found.", id, size);
                    return NotFound($"No media item found with ID: {id} or size: {size}.");
                }

                _logger.LogInformation("Successfully retrieved URL for media item with ID: {MediaId} and size: {Size}", id, size);
                return Ok(mediaUrl);
            }
            catch (Exception ex)
            {
                // The 500 body stays generic, while the ID and size go into the log together with
                // the exception for diagnosis.
                _logger.LogError(ex, "An error occurred while fetching the URL for media item with ID: {MediaId} and size: {Size}", id, size);
                return StatusCode(StatusCodes.Status500InternalServerError, "An internal server error occurred.");
            }
        }
    }
}
