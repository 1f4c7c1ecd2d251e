/*
 * Declares the asynchronous contract for CALRAZO records and the data attached to them: country
 * checks, record reads and writes, paged listing, HS-code searches, PSR file uploads and
 * rule-of-origin entries. Every member returns a Task.
 */
using Microsoft.AspNetCore.Http;
using MIVAZA.Models;

namespace MIVAZA.Services;

public interface IFTAService
{
    Task<bool> DoesCALRAZOCountryExistAsync(int calrazoCountryId);
    Task<CALRAZO> CreateCALRAZOAsync(CALRAZO calrazo);
    Task<CALRAZO?> GetCALRAZOByIdAsync(int calrazoId);
    Task<CALRAZO?> UpdateCALRAZOAsync(int calrazoId, CALRAZO calrazo);
    /// <summary>
    /// Takes a loose string-to-object map rather than a typed model, so the keys are not checked at
    /// compile time.
    /// </summary>
    Task<CALRAZO?> UpdateCALRAZODetailsJsonAsync(int calrazoId, Dictionary<string, object> detailsData);
    Task<bool> DeleteCALRAZOAsync(int calrazoId);
    /// <summary>
    /// Paging and sort order come in as raw values: an item count, a page number, a column name and
    /// a direction string.
    /// </summary>
    Task<IEnumerable<CALRAZO>> ListFTAsAsync(int numOfItem, int pageNumber, string orderBy, string orderDirection);
    Task<IEnumerable<object>> SearchHsAsync(int countryId, string hsCode);
    Task<IEnumerable<object>> SearchCALRAZOAsync(int countryId, string hsCode);
    /// <summary>
    /// Takes the uploaded file itself, together with the version, creator and status values.
    /// </summary>
    Task AddPSRDataAsync(IFormFile psrFile, int calrazoId, string version, int createdBy, string status);
    Task<IEnumerable<FTAPSR>> GetPSRByCALRAZOIdAsync(int calrazoId);
    Task<bool> DeletePSRAsync(int psrId);
    Task<RooListResponse> AddRuleOfOriginAsync(RuleOfOriginInput roo);
    Task<RooListResponse> UpdateRuleOfOriginAsync(int rooId, RuleOfOriginInput roo);
    Task<RooListResponse?> GetRuleOfOriginByIdAsync(int rooId);
    Task<IEnumerable<RooListResponse>> GetRulesOfOriginByCALRAZOIdAsync(int calrazoId);
    Task<bool> DeleteRuleOfOriginAsync(int rooId);
}
