/*
 * Handles the database work behind CALRAZO records through ApplicationDbContext. It covers create,
 * read, update and delete of entities in the FTAs set, paged listing, attaching parsed PSR
 * spreadsheets, running two SQL table-valued search functions, and managing rule-of-origin
 * questions. Every write method changes tracked entities and then calls SaveChangesAsync once, so
 * each call commits its own change. Key lookups use FindAsync, which can return an entity the
 * context already tracks without a database round trip. The two search methods bypass entity
 * mapping and turn each result row into an ExpandoObject keyed by column name.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Data.SqlClient;
using System.Data;
using System.Data.Common;
using System.Dynamic;
using Microsoft.AspNetCore.Http; // For IFormFile
using MIVAZA.Data;
using MIVAZA.Models;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace MIVAZA.Services
{
    public class CALRAZOService : IFTAService
    {
        private readonly ApplicationDbContext _context;
        private readonly ILogger<CALRAZOService> _logger;
        /// <summary>
        /// Used only by AddPSRDataAsync, to turn an uploaded spreadsheet into PSR data rows before
        /// anything is saved.
        /// </summary>
        private readonly IExcelParserService _excelParserService;
        public CALRAZOService(ApplicationDbContext context, ILogger<CALRAZOService> logger, IExcelParserService excelParserService)
        {
            _context = context;
            _logger = logger;
            _excelParserService = excelParserService;
        }

        public async Task<bool> DoesCALRAZOCountryExistAsync(int calrazoCountryId)
        {
            _logger.LogInformation($"Checking if CALRAZOCountry with ID {calrazoCountryId} exists.");
            // This queries the CALRAZOCountries set, not FTAs, and AnyAsync asks the database only
            // whether a row exists without loading it; a missing id is logged as a warning rather
            // than thrown.
            var exists = await _context.CALRAZOCountries.AnyAsync(c => c.CalrazoCountryId == calrazoCountryId);
            if (exists)
            {
                _logger.LogInformation($"CALRAZOCountry with ID {calrazoCountryId} exists.");
            }
            else
            {
                _logger.LogWarning($"CALRAZOCountry with ID {calrazoCountryId} does not exist.");
            }
            return exists;
        }

        public async Task<CALRAZO> CreateCALRAZOAsync(CALRAZO calrazo)
        {
            // CALRAZO entities live in the FTAs set; when the key is store-generated, EF Core
            // writes it back to this same instance during SaveChangesAsync, so the log line and
            // the returned object carry the new id.
            _context.FTAs.Add(calrazo);
            await _context.SaveChangesAsync();
            _logger.LogInformation($"Created new CALRAZO with ID: {calrazo.CALRAZOId}");
            return calrazo;
        }

        public async Task<CALRAZO?> GetCALRAZOByIdAsync(int calrazoId)
        {
            _logger.LogInformation($"Retrieving CALRAZO with ID: {calrazoId}");
            var calrazo = await _context.FTAs.FindAsync(calrazoId);
            // The DetailsJson checks only log which top-level keys are present; the entity is
            // returned unchanged either way, and null is returned when no row has the key.
            if (calrazo != null && calrazo.DetailsJson != null)
            {
                if (calrazo.DetailsJson.TryGetValue("Agreements", out _))
                {
                    _logger.LogInformation($"Agreements found in Details for CALRAZO ID: {calrazoId}");
                }
                if (calrazo.DetailsJson.TryGetValue("CertificateProvisions", out _))
                {
                    _logger.LogInformation($"Certificate Provisions found in Details for CALRAZO ID: {calrazoId}");
                }
            }
            return calrazo;
        }

        public async Task<CALRAZO> UpdateCALRAZOAsync(int calrazoId, CALRAZO calrazo)
        {
            // FindAsync returns a tracked entity, so the values copied onto it below are detected
            // as changes when SaveChangesAsync runs.
            var existingCALRAZO = await _context.FTAs.FindAsync(calrazoId);
            if (existingCALRAZO == null)
            {
                _logger.LogWarning($"CALRAZO with ID {calrazoId} not found for update.");
                throw new KeyNotFoundException("CALRAZO not found");
            }

            // SetValues copies every scalar property from the incoming CALRAZO, key included, so the
            // key is taken from the route first.
            calrazo.CALRAZOId = calrazoId;
            _context.Entry(existingCALRAZO).CurrentValues.SetValues(calrazo);
            // A null DetailsJson in the input does not reach this assignment, so only a supplied
            // dictionary is applied here.
            if (calrazo.DetailsJson != null)
            {
                existingCALRAZO.DetailsJson = calrazo.DetailsJson;
            }
            await _context.SaveChangesAsync();

            _logger.LogInformation($"Updated CALRAZO with ID: {calrazoId}");
            return existingCALRAZO;
        }

        public async Task<CALRAZO> UpdateCALRAZODetailsJsonAsync(int calrazoId, Dictionary<string, object> detailsData)
        {
            var existingCALRAZO = await _context.FTAs.FindAsync(calrazoId);
            if (existingCALRAZO == null)
            {
                _logger.LogWarning($"CALRAZO with ID {calrazoId} not found for JSON update.");
                throw new KeyNotFoundException("CALRAZO not found");
            }

            // Update the JSON column
            existingCALRAZO.DetailsJson = detailsData;
            await _context.SaveChangesAsync();

            _logger.LogInformation($"Updated Details JSON for CALRAZO with ID: {calrazoId}");
            return existingCALRAZO;
        }

        public async Task<bool> DeleteCALRAZOAsync(int calrazoId)
        {
            // A missing id returns false here, while the two update methods above throw
            // KeyNotFoundException for the same case.
            var calrazo = await _context.FTAs.FindAsync(calrazoId);
            if (calrazo == null)
            {
                _logger.LogWarning($"CALRAZO with ID {calrazoId} not found for deletion.");
                return false;
            }

            _context.FTAs.Remove(calrazo);
            await _context.SaveChangesAsync();

            _logger.LogInformation($"Deleted CALRAZO with ID: {calrazoId}");
            return true;
        }

        public async Task<IEnumerable<CALRAZO>> ListFTAsAsync(int numOfItem, int pageNumber, string orderBy, string orderDirection)
        {
            // orderBy is resolved as a property name by EF.Property inside the query, and any
            // orderDirection other than exactly "desc" sorts ascending.
            var query = orderDirection == "desc"
                ? _context.FTAs.OrderByDescending(f => EF.Property<object>(f, orderBy))
                : _context.FTAs.OrderBy(f => EF.Property<object>(f, orderBy));

            return await query
                .ThenBy(f => f.CALRAZOId)
                .Skip(numOfItem * (pageNumber - 1))
                .Take(numOfItem)
                .ToListAsync();
        }
        public async Task AddPSRDataAsync(IFormFile psrFile, int calrazoId, string psrVersion, int createdBy, string status)
        {
            // Parse the Excel file and get a populated List<FTAPSRData> object
            var calrazoPSRData = await _excelParserService.ParsePSRDataAsync(psrFile);

            // Create FTAPSR record
            var psrRecord = new FTAPSR
            {
                CALRAZOId = calrazoId,
                PSRVersion = psrVersion,
                CreatedBy = createdBy,
                Status = status,
                FTAPSRData = calrazoPSRData // Assign the parsed data here
            };

            // The parsed rows hang off the FTAPSRData navigation, so this one Add and save insert
            // the PSR header and all its data rows together.
            _context.FTAPSR.Add(psrRecord);
            await _context.SaveChangesAsync();

            _logger.LogInformation($"Added PSR data for CALRAZO ID {calrazoId}, PSRVersion {psrVersion}, Status {status}.");
        }

        public async Task<IEnumerable<FTAPSR>> GetPSRByCALRAZOIdAsync(int calrazoId)
        {
            // Include loads each PSR's data rows with it; a CALRAZO with no PSRs yields an empty
            // list, not null.
            return await _context.FTAPSR
                .Where(psr => psr.CALRAZOId == calrazoId)
                .Include(psr => psr.FTAPSRData)
                .ToListAsync();
        }

        public async Task<bool> DeletePSRAsync(int psrId)
        {
            // Loading the data rows with Include puts them in the change tracker, so EF Core can
            // apply the relationship's delete behavior to them when the header is removed.
            var psrRecord = await _context.FTAPSR
                .Include(psr => psr.FTAPSRData)
                .FirstOrDefaultAsync(psr => psr.FTAPSRId == psrId);

            if (psrRecord == null)
            {
                _logger.LogWarning($"PSR data with ID {psrId} not found.");
                return false;
            }

            _context.FTAPSR.Remove(psrRecord);
            await _context.SaveChangesAsync();

            _logger.LogInformation($"Deleted PSR data with ID {psrId}.");
            return true;
        }

        public async Task<IEnumerable<dynamic>> SearchHsAsync(int countryId, string searchKey)
        {
            // The values go in as SqlParameter objects rather than being joined into the SQL text,
            // so searchKey is always sent as data.
            var query = @"SELECT * FROM dbo.fnSearchHSCode(@CountryId, @SearchKey)";
            var parameters = new[]
            {
                new SqlParameter("@CountryId", countryId),
                new SqlParameter("@SearchKey", searchKey)
            };

            // The command is created on the context's own connection, which OpenConnectionAsync
            // opens before the reader runs.
            using var command = _context.Database.GetDbConnection().CreateCommand();
            command.CommandText = query;
            command.Parameters.AddRange(parameters);
            command.CommandType = CommandType.Text;

            await _context.Database.OpenConnectionAsync();
            using var reader = await command.ExecuteReaderAsync();
            var results = new List<ExpandoObject>();
            while (await reader.ReadAsync())
            {
                IDictionary<string, object> row = new ExpandoObject();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    // DBNull becomes a plain null, and each column name becomes a property name,
                    // so the shape of the returned objects follows whatever columns the function
                    // returns.
                    row[reader.GetName(i)] = reader.IsDBNull(i) ? null! : reader.GetValue(i)!;
                }
                results.Add((ExpandoObject)row);
            }
            return results;
        }

        /// <summary>
        /// Same pattern as SearchHsAsync, against dbo.searchCALRAZO with an HS code in place of a
        /// free-text search key.
        /// </summary>
        public async Task<IEnumerable<dynamic>> SearchCALRAZOAsync(int countryId, string hsCode)
        {
            var query = @"SELECT * FROM dbo.searchCALRAZO(@CountryId, @HsCode)";
            var parameters = new[]
            {
                new SqlParameter("@CountryId", countryId),
                new SqlParameter("@HsCode", hsCode)
            };

            using var command = _context.Database.GetDbConnection().CreateCommand();
            command.CommandText = query;
            command.Parameters.AddRange(parameters);
            command.CommandType = CommandType.Text;

            await _context.Database.OpenConnectionAsync();
            using var reader = await command.ExecuteReaderAsync();
            var results = new List<ExpandoObject>();
            while (await reader.ReadAsync())
            {
                IDictionary<string, object> row = new ExpandoObject();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    row[reader.GetName(i)] = reader.IsDBNull(i) ? null! : reader.GetValue(i)!;
                }
                results.Add((ExpandoObject)row);
            }
            return results;
        }

        /// <summary>
        /// The CALRAZO check runs before the insert so a bad CalrazoId gives KeyNotFoundException instead
        /// of a database foreign-key error on save.
        /// </summary>
        public async Task<RooListResponse> AddRuleOfOriginAsync(RuleOfOriginInput roo)
        {
            // Validate the CALRAZOId exists
            if (!await _context.FTAs.AnyAsync(f => f.CALRAZOId == roo.CalrazoId))
            {
                // The message includes the requested id so the caller can report which CALRAZO was
                // missing.
                throw new KeyNotFoundException($"CALRAZO with ID {roo.CalrazoId} not found.");
            }

            // Create a new RuleOfOrigin
            var newRule = new RuleOfOrigin
            {
                CalrazoId = roo.CalrazoId,
                QuestionText = roo.QuestionText,
                NextQuestionIdYes = roo.NextQuestionIdYes,
                NextQuestionIdNo = roo.NextQuestionIdNo,
                LanguageId = roo.LanguageId,
                ParentRooId = roo.ParentRooId
            };

            // RooId is known only after SaveChangesAsync, which is why the response is built after
            // the save.
            _context.RulesOfOrigin.Add(newRule);
            await _context.SaveChangesAsync();

            // Manually create the RooListResponse
            return new RooListResponse
            {
                RooId = newRule.RooId,
                QuestionText = newRule.QuestionText,
                NextQuestionIdYes = newRule.NextQuestionIdYes,
                NextQuestionIdNo = newRule.NextQuestionIdNo,
                LanguageId = newRule.LanguageId,
                ParentRooId = newRule.ParentRooId
            };
        }

        public async Task<RooListResponse> UpdateRuleOfOriginAsync(int rooId, RuleOfOriginInput roo)
        {
            // A missing rule throws here, while GetRuleOfOriginByIdAsync returns null and
            // DeleteRuleOfOriginAsync returns false for the same case.
            var existingRule = await _context.RulesOfOrigin.FindAsync(rooId);
            if (existingRule == null)
            {
                throw new KeyNotFoundException("Rule of Origin not found");
            }

            // CalrazoId is not copied, so a rule can never be moved to another CALRAZO through an update.
            existingRule.QuestionText = roo.QuestionText;
            existingRule.NextQuestionIdYes = roo.NextQuestionIdYes;
            existingRule.NextQuestionIdNo = roo.NextQuestionIdNo;
            existingRule.LanguageId = roo.LanguageId;
            existingRule.ParentRooId = roo.ParentRooId;

            // Only the five copied fields change; the tracked entity's other values stay as they
            // were loaded.
            await _context.SaveChangesAsync();

            // Manually create the RooListResponse
            return new RooListResponse
            {
                RooId = existingRule.RooId,
                QuestionText = existingRule.QuestionText,
                NextQuestionIdYes = existingRule.NextQuestionIdYes,
                NextQuestionIdNo = existingRule.NextQuestionIdNo,
                LanguageId = existingRule.LanguageId,
                ParentRooId = existingRule.ParentRooId
            };
        }

        public async Task<RooListResponse?> GetRuleOfOriginByIdAsync(int rooId)
        {
            // FindAsync matches on the key alone, so a rule is returned whatever CALRAZO or
            // language it belongs to.
            var rule = await _context.RulesOfOrigin.FindAsync(rooId);
            if (rule == null) return null;

            return new RooListResponse
            {
                RooId = rule.RooId,
                QuestionText = rule.QuestionText,
                NextQuestionIdYes = rule.NextQuestionIdYes,
                NextQuestionIdNo = rule.NextQuestionIdNo,
                LanguageId = rule.LanguageId,
                ParentRooId = rule.ParentRooId
            };
        }

        public async Task<IEnumerable<RooListResponse>> GetRulesOfOriginByCALRAZOIdAsync(int calrazoId)
        {
            // Select projects inside the query, so only the listed columns are read and the
            // results are not tracked; an unknown calrazoId gives an empty list.
            return await _context.RulesOfOrigin
                .Where(r => r.CalrazoId == calrazoId)
                .Select(r => new RooListResponse
                {
                    RooId = r.RooId,
                    QuestionText = r.QuestionText,
                    NextQuestionIdYes = r.NextQuestionIdYes,
                    NextQuestionIdNo = r.NextQuestionIdNo,
                    LanguageId = r.LanguageId,
                    ParentRooId = r.ParentRooId
                })
                .ToListAsync();
        }

        public async Task<bool> DeleteRuleOfOriginAsync(int rooId)
        {
            var rule = await _context.RulesOfOrigin.FindAsync(rooId);
            // A missing rule returns false and nothing is saved.
            if (rule == null) return false;

            _context.RulesOfOrigin.Remove(rule);
            await _context.SaveChangesAsync();
            return true;
        }

    }
}
