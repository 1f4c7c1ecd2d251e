/*
 * Resolves the signed-in user's id from the current HTTP request once, during construction, and
 * writes it into the shared ICurrentUser. TRSService reads that value when it sets CreatedBy.
 * ICurrentUser.UserId is set here only when this service is constructed, so code that reads it
 * depends on this service having been created first in the same scope.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using MIVAZA.Models;

namespace MIVAZA.Services
{
    public class UserContextService : IUserContextService
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly UserManager<ApplicationUser> _userManager;
        private readonly ICurrentUser _currentUser;

        public UserContextService(
            IHttpContextAccessor httpContextAccessor,
            UserManager<ApplicationUser> userManager,
            ICurrentUser currentUser)
        {
            // The null checks fail fast at construction, because InitializeCurrentUserId uses
            // these fields straight away.
            _httpContextAccessor = httpContextAccessor ?? throw new ArgumentNullException(nameof(httpContextAccessor));
            _userManager = userManager ?? throw new ArgumentNullException(nameof(userManager));
            _currentUser = currentUser ?? throw new ArgumentNullException(nameof(currentUser));

            InitializeCurrentUserId();
        }
        private void InitializeCurrentUserId()
        {
            ClaimsPrincipal? user = _httpContextAccessor.HttpContext?.User;
            // The comparison with true treats a missing HttpContext, user or identity as
            // unauthenticated. GetUserId reads the configured user id claim, and "0" is used when
            // that claim is absent.
            if (user?.Identity?.IsAuthenticated == true)
            {
                _currentUser.UserId = _userManager.GetUserId(user) ?? "0"; // Fallback to "0" if null
            }
            else
            {
                _currentUser.UserId = "0"; // Default for unauthenticated users
            }
        }

        // Optional explicit method, though logic is handled in constructor
        public string GetCurrentUserId()
        {
            // The value is not recomputed here. It is whatever ICurrentUser holds, which was set
            // at construction unless other code has changed it since.
            return _currentUser.UserId;
        }
    }
}
