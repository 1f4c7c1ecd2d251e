/*
 * Manages CALRAZOType records: it lists them, fetches one by key, creates, updates and deletes
 * them, and commits each change with its own SaveChangesAsync. Creation stamps CreatedBy from the
 * current user's id, which is the only place ICurrentUser is read.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using MIVAZA.Data;
using MIVAZA.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using System.Linq;

namespace MIVAZA.Services
{
    public class CALRAZOTypeService : IFTATypeService
    {
        private readonly ApplicationDbContext _context;
        private readonly ILogger<CALRAZOTypeService> _logger;
        private readonly ICurrentUser _currentUser;
        public CALRAZOTypeService(ApplicationDbContext context, ILogger<CALRAZOTypeService> logger, ICurrentUser currentUser)
        {
            _context = context;
            _logger = logger;
            _currentUser = currentUser;
        }

        public async Task<IEnumerable<CALRAZOType>> ListCALRAZOTypesAsync()
        {
            _logger.LogInformation("Retrieving list of CALRAZO types.");
            // Loads the whole table with no filter or paging.
            return await _context.CALRAZOTypes.ToListAsync();
        }

        public async Task<CALRAZOType?> GetCALRAZOTypeByIdAsync(int calrazoTypeId)
        {
            _logger.LogInformation($"Fetching CALRAZO type with ID: {calrazoTypeId}");
            return await _context.CALRAZOTypes.FindAsync(calrazoTypeId);
        }

        public async Task<CALRAZOType> CreateCALRAZOTypeAsync(CALRAZOTypeInput input)
        {
            var calrazoType = new CALRAZOType
            {
                Name = input.Name,
                Status = input.Status,
                CreatedBy = int.Parse(_currentUser.UserId!)
            };

            _context.CALRAZOTypes.Add(calrazoType);
            await _context.SaveChangesAsync();

            _logger.LogInformation($"Created CALRAZO type with ID: {calrazoType.CalrazoTypeId}");
            return calrazoType;
        }

        public async Task<CALRAZOType?> UpdateCALRAZOTypeAsync(int calrazoTypeId, CALRAZOTypeInput input)
        {
            // A missing type gives null rather than an exception, so callers must check the
            // result.
            var calrazoType = await _context.CALRAZOTypes.FindAsync(calrazoTypeId);
            if (calrazoType == null)
            {
                _logger.LogWarning($"CALRAZO type with ID {calrazoTypeId} not found for update.");
                return null;
            }

            // Only Name and Status change; CreatedBy keeps the value set at creation.
            calrazoType.Name = input.Name;
            calrazoType.Status = input.Status;

            await _context.SaveChangesAsync();

            _logger.LogInformation($"Updated CALRAZO type with ID: {calrazoTypeId}");
            return calrazoType;
        }

        public async Task<bool> DeleteCALRAZOTypeAsync(int calrazoTypeId)
        {
            // Returns false for an unknown id, and true only after the delete has been saved.
            var calrazoType = await _context.CALRAZOTypes.FindAsync(calrazoTypeId);
            if (calrazoType == null)
            {
                _logger.LogWarning($"CALRAZO type with ID {calrazoTypeId} not found for deletion.");
                return false;
            }

            _context.CALRAZOTypes.Remove(calrazoType);
            await _context.SaveChangesAsync();

            _logger.LogInformation($"Deleted CALRAZO type with ID: {calrazoTypeId}");
            return true;
        }
    }
}
