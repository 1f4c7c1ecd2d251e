/*
 * Manages country records and their MFN data, covering country create, read, update and delete
 * plus importing MFN rows from an uploaded Excel file under a version label. Update and delete
 * report success as a bool.
 */
using MIVAZA.Models;

namespace MIVAZA.Services
{
    public interface ICountryService
    {
        Task<IEnumerable<CountryResponse>> GetAllCountriesAsync();
        Task<CountryResponse> GetCountryByIdAsync(int countryId);
        Task<CountryResponse> CreateCountryAsync(CountryCreateRequest countryRequest);
        Task<bool> UpdateCountryAsync(int countryId, CountryUpdateRequest countryRequest);
        Task<bool> DeleteCountryAsync(int countryId);
        Task AddMFNDataFromFileAsync(IFormFile excelFile, int countryId, string mfnVersion);
        Task<IEnumerable<CountryMFN>> GetMFNByCountryIdAsync(int countryId);
        Task<bool> DeleteMFNAsync(int countryMFNId);
    }
}
