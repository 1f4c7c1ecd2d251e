/*
 * Declares asynchronous create, list, lookup, update and delete operations for language records;
 * lookup and update return nullable results.
 */
using MIVAZA.Models;

namespace MIVAZA.Services;

public interface ILanguageService
{
    Task<LanguageModel> CreateLanguageAsync(LanguageModel language);
    Task<IEnumerable<LanguageModel>> GetAllLanguagesAsync();
    Task<LanguageModel?> GetLanguageByIdAsync(int languageId);
    Task<LanguageModel?> UpdateLanguageAsync(int languageId, LanguageModel language);
    Task<bool> DeleteLanguageAsync(int languageId);
}
