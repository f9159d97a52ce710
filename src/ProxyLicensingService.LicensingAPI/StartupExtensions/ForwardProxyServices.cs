/*
 * Routes each HttpClient made by IHttpClientFactory through a forward proxy described by the
 * ForwardProxy configuration section. With no section nothing changes; with one, Address is
 * required and the proxy handler replaces the primary handler.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http;
using ProxyLicensingService.LicensingAPI.Application.Shared.Options;
using System;
using System.Net;
using System.Net.Http;

namespace ProxyLicensingService.LicensingAPI.StartupExtensions;

public static class ForwardProxyServices
{
  public static void ConfigureForwardProxy(this IServiceCollection services, IConfiguration configuration)
  {
    var proxyOptions = configuration.GetSection("ForwardProxy").Get<ForwardProxyOptions>();

    // Get returns null when the section is missing, so clients then connect directly.
    if (proxyOptions == null) 
    {
      return;
    }

    if (string.IsNullOrWhiteSpace(proxyOptions.Address)) 
    {
      throw new InvalidOperationException("ForwardProxy is enabled but no Address is configured.");
    }

    services.ConfigureAll<HttpClientFactoryOptions>(options =>
    {
      options.HttpMessageHandlerBuilderActions.Add(builder =>
      {
        var webProxy = new WebProxy(proxyOptions.Address)
        {
          BypassProxyOnLocal = proxyOptions.BypassOnLocal
        };
        // Credentials are attached only when Username is set; a Password alone is ignored.
        if (!string.IsNullOrEmpty(proxyOptions.Username))
        {
          webProxy.Credentials = new NetworkCredential(proxyOptions.Username, proxyOptions.Password);
        }

        builder.PrimaryHandler = new HttpClientHandler
        {
          Proxy = webProxy,
          UseProxy = true
        };
      });
    });
  }
}
