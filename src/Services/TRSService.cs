/*
 * Manages tariff schedule versions for a CALRAZO and country pairing. An upload checks that both
 * ids exist, parses an Excel file into rows, and stores a new FTATRS header with those rows inside
 * one transaction. CreatedBy is parsed from the user id held in ICurrentUser. Reads project
 * headers and their rows into response objects. The two deletes remove either a single row by its
 * own id or a whole header together with its rows.
 */
using MIVAZA.Data;
using MIVAZA.Models;
using Microsoft.EntityFrameworkCore;

namespace MIVAZA.Services
{
    public class TRSService : ITRSService
    {
        private readonly ApplicationDbContext _context;
        private readonly IExcelParserService _excelParserService;
        private readonly ILogger<TRSService> _logger;
        private readonly ICurrentUser _currentUser;

        public TRSService(ApplicationDbContext context, IExcelParserService excelParserService, ILogger<TRSService> logger, ICurrentUser currentUser)
        {
            _context = context;
            _excelParserService = excelParserService;
            _logger = logger;
            _currentUser = currentUser;
        }

        /// <summary>
        /// Every check runs before anything is written: CALRAZO existence, country link existence,
        /// file parsing and the non-empty rows check. A failure in any of them leaves the database
        /// unchanged.
        /// </summary>
        public async Task AddTRSDataAsync(IFormFile file, int calrazoId, string trsVersion, int calrazoCountryId, string status)
        {
            try
            {
                _logger.LogInformation($"Starting TRS data upload for CALRAZO ID {calrazoId}, TRSVersion {trsVersion}, CALRAZOCountryId {calrazoCountryId}, Status {status}.");

                // Validate CALRAZO
                CALRAZO? calrazo = await _context.FTAs.FindAsync(calrazoId);
                if (calrazo is null)
                {
                    _logger.LogWarning($"CALRAZO with ID {calrazoId} does not exist.");
                    throw new KeyNotFoundException($"CALRAZO with ID {calrazoId} not found.");
                }

                // Validate CALRAZOCountry
                if (!await _context.CALRAZOCountries.AnyAsync(c => c.CalrazoCountryId == calrazoCountryId))
                {
                    _logger.LogWarning($"CALRAZOCountry with ID {calrazoCountryId} does not exist.");
                    throw new KeyNotFoundException($"CALRAZOCountry with ID {calrazoCountryId} not found.");
                }

                // Parse the Excel file
                List<FTATRSData> trsDataList = _excelParserService.ParseTRSData(file);

                if (!trsDataList.Any())
                {
                    _logger.LogWarning("No TRS data was parsed from the file.");
                    throw new InvalidDataException("The uploaded file contains no valid TRS data.");
                }

                // Create and save the new FTATRS entity
                var trs = new FTATRS
                {
                    CALRAZOId = calrazoId,
                    TRSVersion = trsVersion,
                    CALRAZOCountryId = calrazoCountryId,
                    Status = status,
                    CreatedAt = DateTime.UtcNow,
                    CreatedBy = int.Parse(_currentUser.UserId)
                };

                // AddAsync only starts tracking the header. Nothing is written until
                // SaveChangesAsync runs, and that happens inside the transaction opened on the
                // next line.
                await _context.FTATRS.AddAsync(trs);
                await using var transaction = await _context.Database.BeginTransactionAsync();

                // Save the changes so that FTATRSId gets generated
                await _context.SaveChangesAsync();

                // Assign the generated FTATRSId to all items in the list and save
                foreach (FTATRSData data in trsDataList)
                {
                    // FTATRSId has a value here only because the first save has already inserted
                    // the header. Each parsed row is linked to that key before it is added.
                    data.FTATRSId = trs.FTATRSId;
                    await _context.FTATRSData.AddAsync(data);
                }

                // If this second save or the commit throws, the using declaration disposes the
                // transaction without committing it. The header insert is then rolled back along
                // with the rows.
                await _context.SaveChangesAsync();
                await transaction.CommitAsync();
                _logger.LogInformation($"Successfully uploaded TRS data for CALRAZO ID {calrazoId}, TRSVersion {trsVersion}, CALRAZOCountryId {calrazoCountryId}, Status {status}.");
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown unchanged, so callers still receive
                // KeyNotFoundException or InvalidDataException from the checks above.
                _logger.LogError(ex, $"An error occurred while adding TRS data for CALRAZO ID {calrazoId}, TRSVersion {trsVersion}.");
                throw;
            }
        }
        /// <summary>
        /// Filters by partner-country id, not agreement id. It returns every schedule version for
        /// that country with its rows, and an empty list if none match.
        /// </summary>
        public async Task<IEnumerable<CALRAZOCountryTRSResponse>> GetTRSDataByCALRAZOCountryIdAsync(int calrazoCountryId)
        {
            // The projection is translated and run in the database, so only the listed columns are
            // read and the results are not tracked. Row fields are renamed on the way: HsCode
            // becomes Code and Detail becomes Details.
            return await _context.FTATRS
                .Where(trs => trs.CALRAZOCountryId == calrazoCountryId)
                .Select(trs => new CALRAZOCountryTRSResponse
                {
                    CALRAZOCountryTRSId = trs.FTATRSId,
                    CALRAZOCountryId = trs.CALRAZOCountryId,
                    TRSVersion = trs.TRSVersion,
                    CALRAZOCountryTRSData = trs.FTATRSData.Select(data => new CALRAZOCountryTRSDataResponse
                    {
                        Code = data.HsCode,
                        Description = data.Description,
                        Description_Kh = data.Description_Kh,
                        TRSJson = data.TRSJson,
                        Details = data.Detail
                    }),
                    Status = trs.Status,
                    CreatedAt = trs.CreatedAt,
                    CreatedBy = trs.CreatedBy
                })
                .ToListAsync();
        }
        /// <summary>
        /// The id here is the key of a single FTATRSData row, not of a header. A missing row
        /// returns false instead of throwing. Other errors are logged and rethrown.
        /// </summary>
        public async Task<bool> DeleteTRSDataAsync(int trsId)
        {
            try
            {
                _logger.LogInformation($"Attempting to delete TRS data with ID {trsId}.");

                // Find the TRS data by ID
                FTATRSData? trsData = await _context.FTATRSData.FindAsync(trsId);
                if (trsData is null)
                {
                    _logger.LogWarning($"TRS data with ID {trsId} not found.");
                    return false;
                }

                // Remove the TRS data
                _context.FTATRSData.Remove(trsData);
                await _context.SaveChangesAsync();

                _logger.LogInformation($"Successfully deleted TRS data with ID {trsId}.");
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"An error occurred while deleting TRS data with ID {trsId}.");
                throw;
            }
        }
        /// <summary>
        /// Include loads the header's rows, so they are tracked and the removal is applied to them
        /// in the same save according to the relationship's delete behavior. There is no try/catch
        /// here, so errors reach the caller without logging.
        /// </summary>
        public async Task<bool> DeleteTRSDataByFTATRSIdAsync(int calrazoTrsId)
        {
            FTATRS? trs = await _context.FTATRS.Include(t => t.FTATRSData).FirstOrDefaultAsync(t => t.FTATRSId == calrazoTrsId);

            if (trs == null) { return false; }

            _context.FTATRS.Remove(trs);
            await _context.SaveChangesAsync();
            return true;
        }
    }
}
