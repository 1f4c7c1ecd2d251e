/*
 * Stores and retrieves the rows of the CALRAZOCountries table, where each row ties a CalrazoId to
 * a CountryId with an image, a commodity classification, an MFN rate and an effective date. Every
 * method works through the injected ApplicationDbContext and writes its change at once with one
 * SaveChangesAsync call. Lookups by key use FindAsync, and the update and delete methods report a
 * missing row with a null or false result instead of throwing. The list method filters by
 * CalrazoId, then sorts and pages in the database query.
 */
using MIVAZA.Data;
using MIVAZA.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace MIVAZA.Services
{
    public class CALRAZOCountryService : IFTACountryService
    {
        private readonly ApplicationDbContext _context;
        private readonly ILogger<CALRAZOCountryService> _logger;

        public CALRAZOCountryService(ApplicationDbContext context, ILogger<CALRAZOCountryService> logger)
        {
            _context = context;
            _logger = logger;
        }

        /// <summary>
        /// Copies each input field onto a new entity. The generated CalrazoCountryId is only known
        /// after SaveChangesAsync, which is why the log line comes after the save.
        /// </summary>
        public async Task<CALRAZOCountryModel> CreateCALRAZOCountryAsync(CALRAZOCountryInput input)
        {
            var calrazoCountry = new CALRAZOCountryModel
            {
                CalrazoId = input.CalrazoId,
                CountryId = input.CountryId,
                ImageId = input.ImageId,
                ComodityClassification = input.ComodityClassification,
                MfnRate = input.MfnRate,
                EffectiveDate = input.EffectiveDate
            };

            _context.CALRAZOCountries.Add(calrazoCountry);
            await _context.SaveChangesAsync();

            _logger.LogInformation($"Created CALRAZO Country with ID: {calrazoCountry.CalrazoCountryId}");

            return calrazoCountry;
        }

        public async Task<CALRAZOCountryModel> GetCALRAZOCountryByIdAsync(int calrazoCountryId)
        {
            _logger.LogInformation($"Fetching CALRAZO Country with ID: {calrazoCountryId}");
            // FindAsync returns null when no row has this key, so callers must handle a null
            // result.
            return await _context.CALRAZOCountries
                .FindAsync(calrazoCountryId);
        }

        /// <summary>
        /// Sorts by the entity property whose name is passed in orderBy, read through EF.Property,
        /// and breaks ties on CalrazoCountryId so that rows with equal keys keep the same order
        /// from page to page.
        /// </summary>
        public async Task<IEnumerable<CALRAZOCountryModel>> ListCALRAZOCountriesAsync(int calrazoId, int numOfItem, int pageNumber, string orderBy, string orderDirection)
        {
            _logger.LogInformation($"Listing CALRAZO Countries for CALRAZO ID: {calrazoId}");
            var query = _context.CALRAZOCountries.Where(c => c.CalrazoId == calrazoId);
            // Only the exact string "DESC" sorts in descending order; any other value, including
            // "desc" or null, sorts ascending.
            query = orderDirection == "DESC"
                ? query.OrderByDescending(c => EF.Property<object>(c, orderBy)).ThenBy(c => c.CalrazoCountryId)
                : query.OrderBy(c => EF.Property<object>(c, orderBy)).ThenBy(c => c.CalrazoCountryId);

            // pageNumber counts from 1. For example, numOfItem 10 and pageNumber 3 skip 20 rows
            // and return rows 21 to 30 of the sorted result.
            return await query
                .Skip(numOfItem * (pageNumber - 1))
                .Take(numOfItem)
                .ToListAsync();
        }

        /// <summary>
        /// Returns null when the key is not found. Otherwise every field is overwritten from the
        /// input, including CalrazoId, so a row can be moved to another CALRAZO this way.
        /// </summary>
        public async Task<CALRAZOCountryModel?> UpdateCALRAZOCountryAsync(int calrazoCountryId, CALRAZOCountryInput input)
        {
            var existingCALRAZOCountry = await _context.CALRAZOCountries.FindAsync(calrazoCountryId);
            if (existingCALRAZOCountry == null)
            {
                _logger.LogWarning($"CALRAZO Country with ID {calrazoCountryId} not found for update.");
                return null;
            }

            existingCALRAZOCountry.CalrazoId = input.CalrazoId;
            existingCALRAZOCountry.CountryId = input.CountryId;
            existingCALRAZOCountry.ImageId = input.ImageId;
            existingCALRAZOCountry.ComodityClassification = input.ComodityClassification;
            existingCALRAZOCountry.MfnRate = input.MfnRate;
            existingCALRAZOCountry.EffectiveDate = input.EffectiveDate;

            await _context.SaveChangesAsync();

            _logger.LogInformation($"Updated CALRAZO Country with ID: {calrazoCountryId}");

            return existingCALRAZOCountry;
        }

        /// <summary>
        /// Returns false when the row does not exist and true after the delete has been saved.
        /// </summary>
        public async Task<bool> DeleteCALRAZOCountryAsync(int calrazoCountryId)
        {
            var calrazoCountry = await _context.CALRAZOCountries.FindAsync(calrazoCountryId);
            if (calrazoCountry == null)
            {
                _logger.LogWarning($"CALRAZO Country with ID {calrazoCountryId} not found for deletion.");
                return false;
            }

            _context.CALRAZOCountries.Remove(calrazoCountry);
            await _context.SaveChangesAsync();

            _logger.LogInformation($"Deleted CALRAZO Country with ID: {calrazoCountryId}");

            return true;
        }
    }
}
