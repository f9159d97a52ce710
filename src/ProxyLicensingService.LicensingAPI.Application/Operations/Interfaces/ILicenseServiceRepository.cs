/*
 * Declares persistence for licenses and their online registrations, offline registrations and
 * cached tokens. Licenses are looked up by integer id. Registrations can also be found by key, and
 * the remove methods delete a license together with its online or offline registrations. Most
 * updates take the change as a delegate applied to a loaded entity, rather than a replacement
 * object.
 */
using LicensingService.Shared.Utils.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;
using TalvoDor.Client.Autogeneration;
using ProxyLicensingService.LicensingAPI.Application.Operations.Models;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;

public interface ILicenseServiceRepository
{
    Task<License> GetLicenseAsync(int licenseId);
    /// <summary>
    /// This variant differs from GetLicenseAsync only in also carrying feature consumptions, as its
    /// name states.
    /// </summary>
    Task<License> GetLicenseWithFeatureConsumptionsAsync(int licenseId);
    /// <summary>
    /// The caller supplies a mutation delegate, and the updated License is returned.
    /// </summary>
    Task<License> UpdateLicenseAsync(int licenseId, Action<License> updateLicense);
    Task<License> CreateLicenseAsync(License license);
    /// <summary>
    /// The delegate receives the License and returns a bool, and its meaning is defined by the
    /// implementation.
    /// </summary>
    Task<License> UpdateConsumptionAsync(int licenseId, Func<License, bool> operationInsideTransaction);

    Task<bool> LicenseRegistrationExistsAsync(int licenseId);
    Task<bool> OfflineRegistrationExistsAsync(int licenseId);

    Task<LicenseRegistration> GetLicenseRegistrationAsync(int licenseId);
    /// <summary>
    /// This overload looks up by license key instead of id.
    /// </summary>
    Task<LicenseRegistration> GetLicenseRegistrationAsync(string licenseKey);

    Task<OfflineRegistration> GetOfflineRegistrationAsync(int licenseId);
    Task<OfflineRegistration> GetOfflineRegistrationIncludeLicenseAndFeatureConsumptionsAsync(int licenseId);


    /// <summary>
    /// These return IEnumerable, while the similar GetLicenseRegistrationsAsync and
    /// GetOfflineRegistrationsAsync below return List.
    /// </summary>
    Task<IEnumerable<LicenseRegistration>> GetAllLicenseRegistrationsAsync();
    Task<IEnumerable<OfflineRegistration>> GetAllOfflineRegistrationsAsync();

    Task<LicenseRegistration> CreateLicenseRegistrationAsync(LicenseRegistration licenseRegistration);
    /// <summary>
    /// Returns a bool rather than the entity, unlike UpdateLicenseAsync.
    /// </summary>
    Task<bool> UpdateLicenseRegistrationAsync(int licenseId, Action<LicenseRegistration> update);

    Task<OfflineRegistration> CreateOfflineRegistrationAsync(OfflineRegistration offlineRegistration);
    Task<bool> UpdateOfflineRegistrationAsync(int licenseId, Action<OfflineRegistration> update);
    Task<List<License>> GetLicensesWithFeatureConsumptionsAsync();
    /// <summary>
    /// The result is nullable, so callers must handle a null value.
    /// </summary>
    Task<DateTime?> GetOldestBorrowTimeAsync();

    Task<bool> RemoveLicenseWithRegistrationsAsync(int licenseId);
    Task<bool> RemoveLicenseWithOfflineRegistrationsAsync(int licenseId);
    Task<List<LicenseRegistration>> GetLicenseRegistrationsAsync();
    Task<List<OfflineRegistration>> GetOfflineRegistrationsAsync();
    Task<CachedToken> CreateCachedTokenAsync(CachedToken token);
    /// <summary>
    /// Cached tokens are read by license id but removed by their string id.
    /// </summary>
    Task<CachedToken> GetCachedTokenAsync(int licenseId);
    Task<bool> RemoveCachedTokenAsync(string id);
    /// <summary>
    /// This overload passes the consumption amount, product name and per-feature counts directly,
    /// instead of a delegate.
    /// </summary>
    Task<License> UpdateConsumptionAsync(int licenseId, int consumption, string product, Dictionary<string, int> featureConsumptionsByName);
}
