/*
 * Holds the current user's ID as a settable string, defaulting to "0".
 */
namespace MIVAZA.Services
{
    public class CurrentUser : ICurrentUser
    {
        public string UserId { get; set; } = "0";
    }
}
