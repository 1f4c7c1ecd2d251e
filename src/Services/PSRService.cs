/*
 * Stores and retrieves PSRModel records through ApplicationDbContext and records the creating user
 * from ICurrentUser. Create builds the entity from a PSRInput rather than accepting a model, and
 * each write is saved at once. Update and delete look up by key and return null or false when
 * nothing matches.
 */
using MIVAZA.Data;
using MIVAZA.Models;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MIVAZA.Services
{
    public class PSRService : IPSRService
    {
        private readonly ApplicationDbContext _context;
        private readonly ILogger<PSRService> _logger;
        /// <summary>
        /// Supplies the user ID string that CreatePSRAsync parses into CreatedBy.
        /// </summary>
        private readonly ICurrentUser _currentUser;


        public PSRService(ApplicationDbContext context, ILogger<PSRService> logger, ICurrentUser currentUser)
        {
            _context = context;
            _logger = logger;
            _currentUser = currentUser;
        }

        public async Task<IEnumerable<PSRModel>> ListPSRsAsync()
        {
            _logger.LogInformation("Retrieving list of PSRs.");
            return await _context.PSRs.ToListAsync();
        }

        public async Task<PSRModel> GetPSRByIdAsync(int psrId)
        {
            _logger.LogInformation($"Fetching PSR with ID: {psrId}");
            // Returns null when no PSR has this ID.
            return await _context.PSRs.FindAsync(psrId);
        }

        public async Task<PSRModel> CreatePSRAsync(PSRInput input)
        {
            // CreatedBy is set from the current user's ID parsed with int.Parse. A user ID that is
            // null or not an integer therefore throws before anything is added; an ID of "17", for
            // example, stores 17.
            var psr = new PSRModel
            {
                Name = input.Name,
                Abbreviation = input.Abbreviation,
                Description = input.Description,
                Status = input.Status,
                CreatedBy = int.Parse(_currentUser.UserId)
            };
            _context.PSRs.Add(psr);
            await _context.SaveChangesAsync();
            _logger.LogInformation($"Created new PSR with ID: {psr.PsrId}");
            return psr;
        }

        public async Task<PSRModel?> UpdatePSRAsync(int psrId, PSRInput input)
        {
            var psr = await _context.PSRs.FindAsync(psrId);
            if (psr == null)
            {
                _logger.LogWarning($"PSR with ID {psrId} not found for update.");
                return null;
            }

            // Only the four input fields change; CreatedBy and the key keep the values set at
            // creation.
            psr.Name = input.Name;
            psr.Abbreviation = input.Abbreviation;
            psr.Description = input.Description;
            psr.Status = input.Status;

            await _context.SaveChangesAsync();
            _logger.LogInformation($"Updated PSR with ID: {psrId}");
            return psr;
        }

        public async Task<bool> DeletePSRAsync(int psrId)
        {
            var psr = await _context.PSRs.FindAsync(psrId);
            if (psr == null)
            {
                _logger.LogWarning($"PSR with ID {psrId} not found for deletion.");
                return false;
            }
            // Remove only marks the tracked entity; the row is deleted when SaveChangesAsync runs.
            _context.PSRs.Remove(psr);
            await _context.SaveChangesAsync();
            _logger.LogInformation($"Deleted PSR with ID: {psrId}");
            return true;
        }
    }
}
