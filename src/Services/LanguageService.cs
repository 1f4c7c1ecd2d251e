/*
 * Provides create, read, update and delete for LanguageModel rows through the shared
 * ApplicationDbContext and logs each operation. Every write method calls SaveChangesAsync itself,
 * so each call is committed on its own. Lookups use FindAsync by primary key. Update and delete
 * report a missing row by returning null or false instead of throwing.
 */
using MIVAZA.Data;
using MIVAZA.Models;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MIVAZA.Services
{
    public class LanguageService : ILanguageService
    {
        private readonly ApplicationDbContext _context;
        private readonly ILogger<LanguageService> _logger;

        public LanguageService(ApplicationDbContext context, ILogger<LanguageService> logger)
        {
            _context = context;
            _logger = logger;
        }

        /// <summary>
        /// Add only tracks the entity; SaveChangesAsync writes it. LanguageId is logged after the
        /// save so that it shows any key the database generated, and the same instance is returned
        /// to the caller.
        /// </summary>
        public async Task<LanguageModel> CreateLanguageAsync(LanguageModel language)
        {
            _context.Languages.Add(language);
            await _context.SaveChangesAsync();
            _logger.LogInformation($"Created language with ID: {language.LanguageId}");
            return language;
        }

        public async Task<IEnumerable<LanguageModel>> GetAllLanguagesAsync()
        {
            _logger.LogInformation("Retrieving all languages.");
            return await _context.Languages.ToListAsync();
        }

        /// <summary>
        /// Returns null when no row has this key, so callers must check the result.
        /// </summary>
        public async Task<LanguageModel> GetLanguageByIdAsync(int languageId)
        {
            _logger.LogInformation($"Fetching language with ID: {languageId}");
            return await _context.Languages.FindAsync(languageId);
        }

        public async Task<LanguageModel?> UpdateLanguageAsync(int languageId, LanguageModel language)
        {
            var existingLanguage = await _context.Languages.FindAsync(languageId);
            if (existingLanguage == null)
            {
                _logger.LogWarning($"Language with ID {languageId} not found for update.");
                return null;
            }

            // Only Name, Code, Status and MediaId are copied. LanguageId and any other fields of
            // the incoming object are ignored, and SaveChangesAsync writes the changes made to the
            // tracked entity.
            existingLanguage.Name = language.Name;
            existingLanguage.Code = language.Code;
            existingLanguage.Status = language.Status;
            existingLanguage.MediaId = language.MediaId;

            await _context.SaveChangesAsync();
            _logger.LogInformation($"Updated language with ID: {languageId}");
            return existingLanguage;
        }

        /// <summary>
        /// Returns false for an unknown ID, so callers can tell a missing row apart from a
        /// completed delete.
        /// </summary>
        public async Task<bool> DeleteLanguageAsync(int languageId)
        {
            var language = await _context.Languages.FindAsync(languageId);
            if (language == null)
            {
                _logger.LogWarning($"Language with ID {languageId} not found for deletion.");
                return false;
            }
            _context.Languages.Remove(language);
            await _context.SaveChangesAsync();
            _logger.LogInformation($"Deleted language with ID: {languageId}");
            return true;
        }
    }
}
