/*
 * Looks up the offline registration for a license id and returns its BorrowTime, or null when the
 * license has no offline registration.
 */
using ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;
using System;
using System.Threading.Tasks;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Services;
public class OfflineRegistrationFetchService : IRegistrationFetchService
{
    private readonly ILicenseServiceRepository _licenseServiceRepo;

    public OfflineRegistrationFetchService(ILicenseServiceRepository licenseServiceRepo)
    {
        _licenseServiceRepo = licenseServiceRepo;
    }

    public async Task<DateTime?> GetRegistrationBorrowTimeAsync(int licenseId)
    {
        // No license record is read, so the registration alone decides the result.
        var registration = await _licenseServiceRepo.GetOfflineRegistrationAsync(licenseId);
        if (registration == null)
        {
            return null;
        }
        return registration.BorrowTime;
    }
}
