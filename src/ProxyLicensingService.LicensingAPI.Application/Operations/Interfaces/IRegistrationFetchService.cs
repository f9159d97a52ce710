/*
 * Declares lookup of a registration's borrow time, where null is a possible result.
 */
using System;
using System.Threading.Tasks;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;

public interface IRegistrationFetchService
{
    Task<DateTime?> GetRegistrationBorrowTimeAsync(int licenseId);
}
