/*
 * Returns every user account together with company details and a single role name, reading
 * directly from ApplicationDbContext and ASP.NET Core Identity's UserManager instead of going
 * through a service layer. Users load in one query with their Company included, then roles are
 * fetched separately for each user and merged into anonymous objects with camelCase field names.
 * Any exception is logged and turned into a 500 with a message object.
 */
using MIVAZA.Data;
using MIVAZA.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MIVAZA.Controllers
{
    [ApiController]
    [Route("api/v1/user")]
    public class UserController : ControllerBase
    {
        /// <summary>
        /// Queries the Users set directly, including the Company navigation property.
        /// </summary>
        private readonly ApplicationDbContext _context;
        private readonly ILogger<UserController> _logger;
        /// <summary>
        /// Used only to look up the role names for each loaded user.
        /// </summary>
        private readonly UserManager<ApplicationUser> _userManager;

        public UserController(
            ApplicationDbContext context,
            ILogger<UserController> logger,
            UserManager<ApplicationUser> userManager)
        {
            _context = context;
            _logger = logger;
            _userManager = userManager;
        }

        /// <summary>
        /// Retrieves all users along with their details (FullName, Email, CompanyId, RegistrationDate, and Company details).
        /// </summary>
        /// <returns>Returns a list of users with their associated company information.</returns>
        [HttpGet]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> GetAllUsers()
        {
            try
            {
                _logger.LogInformation("Fetching all users with their associated companies.");

                // Include loads Company in the same query, so user.Company below needs no further
                // database call.
                var users = await _context.Users
                    .Include(u => u.Company)
                    .ToListAsync();

                var usersWithRoles = new List<object>();

                // GetRolesAsync runs once per user, so the number of role lookups grows with the
                // number of users.
                foreach (var user in users)
                {
                    var roles = await _userManager.GetRolesAsync(user);
                    usersWithRoles.Add(new
                    {
                        userId = user.Id,
                        fullName = user.FullName,
                        email = user.Email,
                        companyId = user.CompanyId,
                        registrationDate = user.RegistrationDate,
                        companyName = user.Company?.Name, // Use null conditional operator to avoid null reference
                        companyNameKh = user.Company?.Name_Kh,
                        role = roles.FirstOrDefault() 
                    });
                }

                _logger.LogInformation("Successfully retrieved {Count} users.", usersWithRoles.Count);
                return Ok(usersWithRoles);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred while retrieving users.");
                return StatusCode(StatusCodes.Status500InternalServerError, new { message = "An error occurred while retrieving users." });
            }
        }
    }
}
