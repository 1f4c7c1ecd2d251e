using MIVAZA.Models;

namespace MIVAZA.Services.Interfaces;

/// <summary>
/// Service interface for rating operations.
/// </summary>
public interface IRatingService
{
    /// <summary>
    /// Gets all ratings.
    /// </summary>
    Task<IEnumerable<RatingModel>> GetAllAsync();

    /// <summary>
    /// Gets a rating by its ID.
    /// </summary>
    Task<RatingModel?> GetByIdAsync(int id);

    /// <summary>
    /// Gets ratings by country ID.
    /// </summary>
    Task<IEnumerable<RatingModel>> GetByCountryIdAsync(int countryId);

    /// <summary>
    /// Creates a new rating.
    /// </summary>
    Task<RatingModel> CreateAsync(RatingModel model);

    /// <summary>
    /// Updates an existing rating.
    /// </summary>
    Task<RatingModel?> UpdateAsync(int id, RatingModel model);

    /// <summary>
    /// Deletes a rating.
    /// </summary>
    Task<bool> DeleteAsync(int id);
}
