/*
 * Settings for an outbound forward proxy: its address, whether local addresses bypass it, and
 * optional credentials.
 */
namespace ProxyLicensingService.LicensingAPI.Application.Shared.Options;

public class ForwardProxyOptions
{
    public string Address { get; set; }
    public bool BypassOnLocal { get; set; }
    public string Username { get; set; }
    public string Password { get; set; }
}
