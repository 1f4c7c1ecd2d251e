/*
 * Declares asynchronous operations for media records, each created together with an uploaded file.
 */
using Microsoft.AspNetCore.Http;
using MIVAZA.Models;

namespace MIVAZA.Services;

public interface IMediaService
{
    Task<IEnumerable<MediaModel>> GetAllMediaAsync();
    Task<MediaModel?> GetMediaByIdAsync(int mediaId);
    Task<MediaModel> CreateMediaAsync(MediaModel media, IFormFile file);
    /// <summary>
    /// The file is nullable here, whereas creation requires one.
    /// </summary>
    Task<MediaModel?> UpdateMediaAsync(int mediaId, MediaModel mediaUpdateData, IFormFile? file);
    Task<bool> DeleteMediaAsync(int mediaId);
    /// <summary>
    /// Looks up a URL for a size passed as a string; the result is nullable.
    /// </summary>
    Task<string?> GetMediaUrlAsync(int mediaId, string size);
}
