/*
 * Imports correlation rows for a country from an uploaded Excel file and reads them back.
 */
using MIVAZA.Models;

namespace MIVAZA.Services
{
    public interface ICountryCorrelationService
    {
        Task UploadCorrelationAsync(int countryId, IFormFile excelFile);
        Task<List<CountryCorrelation>> GetCorrelationAsync(int countryId);
    }
}
