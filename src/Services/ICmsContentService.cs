/*
 * Stores and retrieves CmsContent entries, looked up by slug and language for reads and by numeric
 * id for updates and deletes.
 */
using MIVAZA.Models;

namespace MIVAZA.Services
{
    public interface ICmsContentService
    {
        Task<CmsContent> GetBySlugAsync(string slug, string lang);
        Task<IEnumerable<CmsContent>> GetAllAsync(string lang);
        Task<CmsContent> CreateAsync(CmsContent content);
        Task<CmsContent> UpdateAsync(int id, CmsContent content);
        Task<bool> DeleteAsync(int id);
    }
}
