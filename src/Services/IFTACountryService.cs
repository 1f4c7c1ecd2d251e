/*
 * Creates, reads, lists, updates and deletes CALRAZOCountryModel records. The list method pages
 * the records of one calrazoId using an item count, a page number and a named sort field and
 * direction. Update returns a nullable model and delete returns a bool.
 */
using MIVAZA.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIVAZA.Services
{
    public interface IFTACountryService
    {
        Task<CALRAZOCountryModel> CreateCALRAZOCountryAsync(CALRAZOCountryInput input);
        Task<CALRAZOCountryModel> GetCALRAZOCountryByIdAsync(int calrazoCountryId);
        Task<IEnumerable<CALRAZOCountryModel>> ListCALRAZOCountriesAsync(int calrazoId, int numOfItem, int pageNumber, string orderBy, string orderDirection);
        Task<CALRAZOCountryModel?> UpdateCALRAZOCountryAsync(int calrazoCountryId, CALRAZOCountryInput input);
        Task<bool> DeleteCALRAZOCountryAsync(int calrazoCountryId);
    }
}
