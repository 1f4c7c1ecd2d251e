/*
 * Handles create, read, update and delete for Country rows and for MFN tariff sets attached to a
 * country. All reads and writes go through the injected ApplicationDbContext. Create, update and
 * MFN import stamp the acting user by parsing ICurrentUser.UserId as an integer, so a non-numeric
 * ID makes int.Parse throw before anything is saved. An MFN import hands the uploaded Excel file
 * to IExcelParserService. It then stores the parsed rows as children of a single CountryMFN record
 * in one save. MFN sets are read back with their child rows eagerly loaded, and they are deleted
 * the same way.
 */
using MIVAZA.Data;
using MIVAZA.Models;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace MIVAZA.Services
{
    public class CountryService : ICountryService
    {
        private readonly ApplicationDbContext _context;
        private readonly ILogger<CountryService> _logger;
        private readonly IExcelParserService _excelParserService;
        /// <summary>
        /// Supplies the user ID string that is parsed into CreatedBy and UpdatedBy.
        /// </summary>
        private readonly ICurrentUser _currentUser; // Inject ICurrentUser

        public CountryService(ApplicationDbContext context, ILogger<CountryService> logger, IExcelParserService excelParserService, ICurrentUser currentUser)
        {
            _context = context;
            _logger = logger;
            _excelParserService = excelParserService;
            _currentUser = currentUser; // Assign injected ICurrentUser
        }


        /// <summary>
        /// Loads the whole Countries table with no filter or paging.
        /// </summary>
        public async Task<IEnumerable<CountryResponse>> GetAllCountriesAsync()
        {
            _logger.LogInformation("Retrieving all countries from the database.");

            return await _context.Countries.ToListAsync();
        }

        /// <summary>
        /// Logs a warning but still returns null when the country is missing, so callers must check
        /// for null.
        /// </summary>
        public async Task<CountryResponse> GetCountryByIdAsync(int countryId)
        {
            var country = await _context.Countries.FindAsync(countryId);
            if (country == null)
            {
                _logger.LogWarning($"Country with ID {countryId} not found.");
            }
            return country;
        }

        /// <summary>
        /// CreatedAt is taken in UTC. CreatedBy comes from int.Parse of the current user ID, which
        /// throws FormatException for a non-numeric ID. With the CurrentUser default of "0" it
        /// stores 0.
        /// </summary>
        public async Task<CountryResponse> CreateCountryAsync(CountryCreateRequest countryRequest)
        {
            var newCountry = new CountryResponse
            {
                Name = countryRequest.Name,
                Name_Kh = countryRequest.Name_Kh,
                Code = countryRequest.Code,
                MediaId = countryRequest.MediaId,
                Status = countryRequest.Status,
                CreatedAt = DateTime.UtcNow,
                CreatedBy = int.Parse(_currentUser.UserId) // Set user ID from current authenticated user
            };

            _context.Countries.Add(newCountry);
            await _context.SaveChangesAsync();
            _logger.LogInformation($"Created new country with ID: {newCountry.CountryId}");
            return newCountry;
        }

        /// <summary>
        /// Returns false when the country is missing. Otherwise it overwrites all editable fields
        /// and stamps UpdatedAt in UTC and UpdatedBy from the current user, then saves.
        /// </summary>
        public async Task<bool> UpdateCountryAsync(int countryId, CountryUpdateRequest countryRequest)
        {
            var country = await _context.Countries.FindAsync(countryId);
            if (country == null)
            {
                _logger.LogWarning($"Country with ID {countryId} not found for update.");
                return false;
            }

            country.Name = countryRequest.Name;
            country.Name_Kh = countryRequest.Name_Kh;
            country.Code = countryRequest.Code;
            country.MediaId = countryRequest.MediaId;
            country.Status = countryRequest.Status;
            country.UpdatedAt = DateTime.UtcNow;
            country.UpdatedBy = int.Parse(_currentUser.UserId); // Set user ID from current authenticated user

            await _context.SaveChangesAsync();
            _logger.LogInformation($"Updated country with ID: {countryId}");
            return true;
        }

        /// <summary>
        /// Returns false when the country does not exist and true once the removal is saved.
        /// </summary>
        public async Task<bool> DeleteCountryAsync(int countryId)
        {
            var country = await _context.Countries.FindAsync(countryId);
            if (country == null)
            {
                _logger.LogWarning($"Country with ID {countryId} not found for deletion.");
                return false;
            }

            _context.Countries.Remove(country);
            await _context.SaveChangesAsync();
            _logger.LogInformation($"Deleted country with ID: {countryId}");
            return true;
        }


        /// <summary>
        /// The parent CountryMFN and all its parsed CountyMFNData rows are added together, so the
        /// single SaveChangesAsync inserts both. An empty file gives an empty list, so a version
        /// record with no data rows is still saved as "active".
        /// </summary>
        public async Task AddMFNDataFromFileAsync(IFormFile excelFile, int countryId, string mfnVersion)
        {
            try
            {
                // Parse the Excel file
                var mfnDataList = await _excelParserService.ParseMFNDataAsync(excelFile);

                // Create a new CountryMFN entity with the parsed data
                var mfnEntity = new CountryMFN
                {
                    CountryId = countryId,
                    MfnVersion = mfnVersion,
                    CountyMFNData = mfnDataList,
                    Status = "active",
                    CreatedAt = DateTime.UtcNow,
                    CreatedBy = int.Parse(_currentUser.UserId)
                };

                // Save the data to the database
                _context.CountryMFNs.Add(mfnEntity);
                await _context.SaveChangesAsync();

                _logger.LogInformation($"Successfully saved MFN data for Country ID {countryId} with MFN version {mfnVersion}.");
            }
            catch (Exception ex)
            {
                // Only the message is logged. The bare throw then passes the original exception
                // and its stack trace on to the caller.
                _logger.LogError("Error while processing MFN data: " + ex.Message);
                throw;
            }
        }


        /// <summary>
        /// Returns every MFN version of the country, each with its data rows filled in. The result
        /// is an empty sequence when there are none.
        /// </summary>
        public async Task<IEnumerable<CountryMFN>> GetMFNByCountryIdAsync(int countryId)
        {
            // Query the CountryMFNs table and include CountyMFNData
            return await _context.CountryMFNs
                .Include(mfn => mfn.CountyMFNData) // Eager load CountyMFNData
                .Where(mfn => mfn.CountryId == countryId)
                .ToListAsync();
        }

        public async Task<bool> DeleteMFNAsync(int countryMFNId)
        {
            // The child rows are loaded with the parent, so the context tracks them when the
            // parent is removed.
            var mfn = await _context.CountryMFNs
                .Include(mfn => mfn.CountyMFNData)
                .FirstOrDefaultAsync(m => m.CountryMFNId == countryMFNId);

            if (mfn == null) return false;

            _context.CountryMFNs.Remove(mfn);
            await _context.SaveChangesAsync();
            return true;
        }
    }
}
