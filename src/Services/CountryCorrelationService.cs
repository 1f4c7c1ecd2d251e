using MIVAZA.Data;
using MIVAZA.Models;
using Microsoft.EntityFrameworkCore;

namespace MIVAZA.Services
{
    /// <summary>
    /// Replaces a country's whole old-to-new tariff code correlation set from an uploaded
    /// spreadsheet.
    /// </summary>
    public class CountryCorrelationService : ICountryCorrelationService
    {
        private readonly ApplicationDbContext _context;
        private readonly IExcelParserService _excelParserService;

        public CountryCorrelationService(ApplicationDbContext context, IExcelParserService excelParserService)
        {
            _context = context;
            _excelParserService = excelParserService;
        }

        public async Task UploadCorrelationAsync(int countryId, IFormFile excelFile)
        {
            if (excelFile == null || excelFile.Length == 0)
            {
                throw new ArgumentException("Excel file is required.");
            }

            await using var transaction = await _context.Database.BeginTransactionAsync();

            // Remove existing data for this country
            var existingData = _context.CountryCorrelation.Where(c => c.CountryId == countryId);
            _context.CountryCorrelation.RemoveRange(existingData);
            // The delete is saved before the file is parsed, inside the transaction, so a parse or
            // save failure rolls it back and the old rows stay.
            await _context.SaveChangesAsync();


            // Parse new data from Excel
            var correlationData = await _excelParserService.ParseCorrelationDataAsync(excelFile, countryId);

            // Save new data to the database
            _context.CountryCorrelation.AddRange(correlationData);
            await _context.SaveChangesAsync();
            await transaction.CommitAsync();
        }

        public async Task<List<CountryCorrelation>> GetCorrelationAsync(int countryId)
        {
            // The query runs synchronously with ToList; Task.FromResult only wraps the finished
            // list.
            return await Task.FromResult(
                _context.CountryCorrelation.Where(c => c.CountryId == countryId).ToList()
            );
        }

    }
}
