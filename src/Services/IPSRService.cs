/*
 * Declares asynchronous PSR record operations; create and update take a separate input model for
 * writes.
 */
using MIVAZA.Models;

namespace MIVAZA.Services;

public interface IPSRService
{
    Task<IEnumerable<PSRModel>> ListPSRsAsync();
    Task<PSRModel?> GetPSRByIdAsync(int psrId);
    Task<PSRModel> CreatePSRAsync(PSRInput input);
    Task<PSRModel?> UpdatePSRAsync(int psrId, PSRInput input);
    Task<bool> DeletePSRAsync(int psrId);
}
