namespace MIVAZA.Services;

/// <summary>
/// Interface for accessing current user context information.
/// </summary>
public interface IUserContextService
{
    /// <summary>
    /// Gets the current authenticated user's ID.
    /// </summary>
    /// <returns>The user ID.</returns>
    string GetCurrentUserId();
}
