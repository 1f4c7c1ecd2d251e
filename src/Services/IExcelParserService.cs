/*
 * Turns uploaded Excel files into typed MFN, PSR, TRS and correlation rows. TRS parsing is the
 * only synchronous method, and correlation parsing also takes the country id.
 */
using MIVAZA.Models;

namespace MIVAZA.Services
{
    public interface IExcelParserService
    {
        /// <summary>
        /// Parses the uploaded Excel file specifically for MFN data.
        /// </summary>
        Task<List<CountyMFNData>> ParseMFNDataAsync(IFormFile excelFile);
        Task<List<FTAPSRData>> ParsePSRDataAsync(IFormFile excelFile);
        List<FTATRSData> ParseTRSData(IFormFile file);
        Task<List<CountryCorrelation>> ParseCorrelationDataAsync(IFormFile excelFile, int countryId);
    }
}
