/*
 * Holds the user id as a mutable string property.
 */
using MIVAZA.Models;

namespace MIVAZA.Services
{
    public interface ICurrentUser
    {
        public string UserId { get; set; }
    }
}
