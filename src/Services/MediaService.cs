/*
 * Manages media records in the database together with the files behind them, which are sent to and
 * removed from a remote server through FtpService. Creating inserts the row first so that its
 * generated MediaId can prefix the stored file name, then uploads and saves again, all inside one
 * transaction. Updating and deleting look the row up by key and pair the database change with an
 * upload or a remove. GetBaseFileName strips any client-side path from names before they are used
 * remotely. Failures in create, update and delete are logged and rethrown, wrapped in a general
 * Exception that keeps the original as its inner exception.
 */
using MIVAZA.Data;
using MIVAZA.Models;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;

namespace MIVAZA.Services
{
    public class MediaService : IMediaService
    {
        private readonly ApplicationDbContext _context;
        private readonly ILogger<MediaService> _logger;
        private readonly FtpService _ftpService;
        private readonly IConfiguration _configuration;

        public MediaService(
            ApplicationDbContext context,
            ILogger<MediaService> logger,
            FtpService ftpService,
            IConfiguration configuration)
        {
            _context = context;
            _logger = logger;
            _ftpService = ftpService;
            _configuration = configuration;
        }

        public async Task<IEnumerable<MediaModel>> GetAllMediaAsync()
        {
            _logger.LogInformation("Retrieving all media items.");
            return await _context.Media.ToListAsync();
        }

        /// <summary>
        /// Returns null when no media row has this ID.
        /// </summary>
        public async Task<MediaModel> GetMediaByIdAsync(int mediaId)
        {
            _logger.LogInformation($"Fetching media item with ID: {mediaId}");
            return await _context.Media.FindAsync(mediaId);
        }

        public async Task<MediaModel> CreateMediaAsync(MediaModel media, IFormFile file)
        {
            try
            {
                // The transaction spans both SaveChangesAsync calls and the upload. If anything
                // throws before CommitAsync, disposing the uncommitted transaction at the end of
                // the using scope rolls back the inserted row.
                await using var transaction = await _context.Database.BeginTransactionAsync();
                // Initial database entry to generate the MediaId
                media.CreatedAt = DateTime.UtcNow;
                _context.Media.Add(media);
                await _context.SaveChangesAsync();

                // File upload handling using FtpService, after we have the generated MediaId
                if (file != null)
                {
                    // media.MediaId is now available for naming the file
                    var filename = $"{media.MediaId}_{GetBaseFileName(file.FileName)}";
                    // For MediaId 42 and a client name of C:\photos\cat.png, the stored and
                    // uploaded name becomes 42_cat.png, so uploads from different records with the
                    // same original name get different remote names.
                    media.FileName = filename;  // Update FileName with the generated name
                    // FileType is taken from the upload's ContentType here and overrides whatever
                    // the caller set.
                    media.FileType = file.ContentType;

                    // The read stream is disposed after the upload. When no file is given,
                    // FileName and FileType stay as the caller supplied them.
                    using (var fileStream = file.OpenReadStream())
                    {
                        await _ftpService.UploadFileAsync(filename, fileStream);
                    }
                }

                _logger.LogInformation($"Created media item with ID: {media.MediaId}");

                // Update the database entry with the new filename and file type
                await _context.SaveChangesAsync();
                // Commit happens only after the second save, so the row is persisted only with its
                // final file name.
                await transaction.CommitAsync();

                return media;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while creating media.");
                // Wrapping hides the original exception type from callers, who must inspect
                // InnerException to find the cause.
                throw new Exception("An error occurred while creating media.", ex);
            }
        }


        public async Task<MediaModel> UpdateMediaAsync(int mediaId, MediaModel mediaUpdateData, IFormFile file)
        {
            try
            {
                // Returns null for an unknown ID instead of throwing, even though the rest of the
                // method is wrapped in try.
                var media = await _context.Media.FindAsync(mediaId);
                if (media == null)
                {
                    _logger.LogWarning($"Media item with ID {mediaId} not found for update.");
                    return null;
                }

                // Update media properties
                media.AltText = mediaUpdateData.AltText;
                // FileType comes from the update data, not from the new file's ContentType as it
                // does in CreateMediaAsync.
                media.FileType = mediaUpdateData.FileType;
                media.Status = mediaUpdateData.Status;

                // Handle file upload if a new file is provided
                if (file != null)
                {
                    // The name again uses the MediaId prefix, so a replacement file with the same
                    // base name gets the same remote name as before, for example 42_cat.png.
                    var filename = media.MediaId + "_" + GetBaseFileName(file.FileName);
                    media.FileName = filename; // Update the file name to include MediaId

                    using (var fileStream = file.OpenReadStream())
                    {
                        await _ftpService.UploadFileAsync(filename, fileStream);
                    }
                }

                // Update marks the whole entity as modified, so every mapped column is written,
                // not only the ones changed above.
                _context.Media.Update(media);
                await _context.SaveChangesAsync();
                _logger.LogInformation($"Updated media item with ID: {mediaId}");
                return media;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"An error occurred while updating media item with ID: {mediaId}");
                throw new Exception("An error occurred while updating media.", ex);
            }
        }

        public async Task<bool> DeleteMediaAsync(int mediaId)
        {
            try
            {
                var media = await _context.Media.FindAsync(mediaId);
                if (media == null)
                {
                    _logger.LogWarning($"Media item with ID {mediaId} not found for deletion.");
                    return false;
                }

                // Delete file from FTP server using FtpService
                await _ftpService.DeleteFileAsync(GetBaseFileName(media.FileName));

                // The row is removed only after the remote delete returns. If that call throws,
                // the catch block rethrows and the record stays in place.
                _context.Media.Remove(media);
                await _context.SaveChangesAsync();

                _logger.LogInformation($"Deleted media item with ID: {mediaId}");
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"An error occurred while deleting media item with ID: {mediaId}");
                throw new Exception("An error occurred while deleting media.", ex);
            }
        }

        /// <summary>
        /// Looks up the media row and builds its URL by joining the MediaBaseUrl configuration
        /// value and the stored FileName with a slash. Returns null for an unknown ID. A size other
        /// than full, thumbnail or small is logged and replaced with full.
        /// </summary>
        public async Task<string> GetMediaUrlAsync(int mediaId, string size)
        {
            _logger.LogInformation($"Retrieving URL for media item with ID: {mediaId} and size: {size}");

            var media = await _context.Media.FindAsync(mediaId);
            if (media == null)
            {
                _logger.LogWarning($"Media item with ID {mediaId} not found for URL retrieval.");
                return null;
            }

            // Ensure the size parameter is valid
            if (size != "full" && size != "thumbnail" && size != "small")
            {
                _logger.LogWarning($"Invalid size parameter: {size}. Defaulting to full size.");
                size = "full"; // Default to "full" if an invalid size is provided
            }

            // Retrieve the base URL from configuration
            string baseUrl = _configuration.GetValue<string>("MediaBaseUrl");

            // Construct the URL using the generic file name
            return $"{baseUrl}/{media.FileName}";
        }

        /// <summary>
        /// Backslashes are replaced with forward slashes before Path.GetFileName, so Windows-style
        /// paths are also reduced to their last segment on any OS. For example, both
        /// C:\photos\cat.png and uploads/cat.png give cat.png. Null input returns null.
        /// </summary>
        private static string GetBaseFileName(string name)
        {
            if (name == null)
            {
                return null;
            }
            return Path.GetFileName(name.Replace('\\', '/'));
        }


    }
}
