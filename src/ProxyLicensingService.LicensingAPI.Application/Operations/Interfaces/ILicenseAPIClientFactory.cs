/*
 * Declares creation of a licensing API client scoped to a system id, a token and a license id.
 */
using TalvoDor.Client.Autogeneration;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;

public interface ILicenseAPIClientFactory
{
    ILicenseAPIClient CreateLicensingServiceClient(string systemId, string token, int licenseId);
}
