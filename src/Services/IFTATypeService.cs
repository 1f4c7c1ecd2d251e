/*
 * Declares asynchronous operations for CALRAZO types; create and update take a separate input
 * model instead of the stored type.
 */
using MIVAZA.Models;

namespace MIVAZA.Services;

public interface IFTATypeService
{
    Task<IEnumerable<CALRAZOType>> ListCALRAZOTypesAsync();
    Task<CALRAZOType?> GetCALRAZOTypeByIdAsync(int calrazoTypeId);
    Task<CALRAZOType> CreateCALRAZOTypeAsync(CALRAZOTypeInput input);
    Task<CALRAZOType?> UpdateCALRAZOTypeAsync(int calrazoTypeId, CALRAZOTypeInput input);
    Task<bool> DeleteCALRAZOTypeAsync(int calrazoTypeId);
}
