/*
 * Registers the application's services with the dependency injection container. Most services are
 * transient, the TalvoDor authentication and token services are singletons, and the request
 * validators and the list, status and registration-fetch services are scoped. For each of those
 * three fetch-style services both an online and an offline class are registered, and the interface
 * resolves to one of them per scope by reading Config.IsOfflineMode at resolve time.
 */
using FluentValidation;
using ProxyLicensingService.LicensingAPI.Application.Models.V1;
using Microsoft.Extensions.DependencyInjection;
using ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;
using ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;
using ProxyLicensingService.LicensingAPI.Application.Shared;
using ProxyLicensingService.LicensingAPI.Application.Operations.Services;
using ProxyLicensingService.LicensingAPI.Infrastructure.Operations.Services;
using ProxyLicensingService.LicensingAPI.Infrastructure.Factories;
using ProxyLicensingService.LicensingAPI.Services;

namespace ProxyLicensingService.LicensingAPI.StartupExtensions;

public static class ApplicationServiceRegistry
{
    public static void AddApplicationServices(this IServiceCollection services)
    {
        //Add Services
        services.AddTransient<ILicenseCreatorApi, LicenseSdkService>();
        services.AddTransient<ILicenseServiceRepository, LicenseServiceRepository>();
        services.AddTransient<IRegistrationService, RegistrationService>();
        services.AddTransient<IOfflineActivationService, OfflineActivationService>();
        services.AddTransient<IOfflineDeactivationService, OfflineDeactivationService>();
        services.AddTransient<ISyncService, SyncService>();
        services.AddTransient<ILicenseAPIClientFactory, LicenseAPIClientFactory>();
        services.AddTransient<IEncryptionService, EncryptionService>();
        services.AddTransient<IValidationService, ValidationService>();
        services.AddTransient<IConsumptionService, ConsumptionService>();
        services.AddTransient<IHttpContextService, HttpContextService>();

        // Singletons live for the whole process, so these two can keep state across requests but
        // must not depend on scoped services such as the DbContext.
        services.AddSingleton<ITalvoDorAuthenticationService, TalvoDorAuthenticationService>();
        services.AddSingleton<ITokenService, TokenService>();

        // FluentValidation validators
        services.AddScoped<IValidator<ConsumeRequest>, ConsumeRequestValidator>();
        services.AddScoped<IValidator<AddLicenseRequest>, AddLicenseRequestValidator>();
        services.AddScoped<IValidator<RemoveLicenseRequest>, RemoveLicenseRequestValidator>();
        services.AddScoped<IValidator<ExportActivationRequest>, ExportActivationRequestValidator>();
        services.AddScoped<IValidator<ImportActivationRequest>, ImportActivationRequestValidator>();
        services.AddScoped<IValidator<ExportDeactivationRequest>, ExportDeactivationRequestValidator>();
        services.AddScoped<IValidator<ImportDeactivationRequest>, ImportDeactivationRequestValidator>();

        // The concrete classes are registered on their own so the factory below can resolve them
        // through the provider.
        services.AddScoped<OnlineListService>();
        services.AddScoped<OfflineListService>();

        // One IListService per request, picked by the offline mode flag.
        services.AddScoped<IListService>(provider =>
            Config.IsOfflineMode
                ? provider.GetRequiredService<OfflineListService>()
                : provider.GetRequiredService<OnlineListService>());

        // Same switch as the list service: the flag is read when IStatusService is resolved, not
        // when it is registered.
        services.AddScoped<OnlineStatusService>();
        services.AddScoped<OfflineStatusService>();
        services.AddScoped<IStatusService>(provider =>
          Config.IsOfflineMode
            ? provider.GetRequiredService<OfflineStatusService>()
            : provider.GetRequiredService<OnlineStatusService>());

        // Registration fetching follows the same per-scope online or offline choice.
        services.AddScoped<OnlineRegistrationFetchService>();
        services.AddScoped<OfflineRegistrationFetchService>();
        services.AddScoped<IRegistrationFetchService>(provider =>
            Config.IsOfflineMode
                ? provider.GetRequiredService<OfflineRegistrationFetchService>()
                : provider.GetRequiredService<OnlineRegistrationFetchService>());
    }
}
