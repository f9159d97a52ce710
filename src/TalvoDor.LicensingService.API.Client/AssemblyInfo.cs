using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("ProxyLicensingService.LicensingAPI.Application")]
[assembly: InternalsVisibleTo("Security.Tests")]
