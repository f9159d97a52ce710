/*
 * Supplies the service-specific hooks of the shared startup base class. The request pipeline gets
 * the exception middleware, three anonymous health-check endpoints and a database initialization.
 * The container gets persistence, application services, an optional forward proxy, Basic
 * authentication and the HTTP context accessor.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Diagnostics.HealthChecks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Routing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Talvodor.DeveloperPlatform.Bootstrap;
using ProxyLicensingService.LicensingAPI.Application.Shared;
using ProxyLicensingService.LicensingAPI.Authentication;
using ProxyLicensingService.LicensingAPI.Middlewares;
using ProxyLicensingService.LicensingAPI.StartupExtensions;


namespace ProxyLicensingService.LicensingAPI
{
    public class Startup : LicensingServiceStartup
    {
        public Startup(IWebHostEnvironment env, IConfiguration configuration) : base(env, configuration)
        {}

        public override void ConfigureLocal(IApplicationBuilder app, IWebHostEnvironment env, ILogger<LicensingServiceStartup> logger) {
            // This only logs the proxy address; the proxy is registered through
            // ConfigureForwardProxy below.
            var forwardProxyConfig = Configuration.GetSection("ForwardProxy");
            if(forwardProxyConfig.Exists()) {  
                logger.LogInformation("Forward proxy enabled: {Address}", forwardProxyConfig.GetValue<string>("Address"));
            }

            // Registered before the endpoints so that exceptions thrown while handling endpoint
            // requests pass through it.
            app.UseMiddleware<ExceptionHandlerMiddleware>();

            app.UseEndpoints(endpoints =>
            {   
                // Startup runs every registered check, ready runs only those tagged ready, and
                // live runs none, so live reports healthy whenever the process answers;
                // AllowAnonymous lets probes skip Basic authentication.
                endpoints.MapHealthChecks("/healthz/startup").WithMetadata(new AllowAnonymousAttribute());
                endpoints.MapHealthChecks("/healthz/ready", new HealthCheckOptions { Predicate = healthCheck => healthCheck.Tags.Contains("ready") }).WithMetadata(new AllowAnonymousAttribute());
                endpoints.MapHealthChecks("/healthz/live", new HealthCheckOptions { Predicate = _ => false }).WithMetadata(new AllowAnonymousAttribute());
            });

            // Runs after the pipeline is set up; an exception here stops startup before the
            // listening message is logged.
            app.InitializeLicenseServiceDatabase();
            logger.LogInformation("All init went fine, service is listening");
        }

        public override void ConfigureServicesLocal(IServiceCollection services)
        {
            // Add and configure our persistence
            services.AddAndConfigurePersistence(Configuration);
            
            // Add our application services
            services.AddApplicationServices();

            // Add Forward Proxy if setup
            services.ConfigureForwardProxy(Configuration);
            
            // Add Authentication Provider
            services.AddAuthentication("Basic")
            .AddScheme<BasicAuthenticationOptions, TalvoDorAuthenticationHandler>("Basic", null);
            
            services.AddHttpContextAccessor();
        }

        /// <summary>
        /// Both overrides are empty, so this service registers no option bindings and no telemetry
        /// through these hooks.
        /// </summary>
        public override void RegisterOptions(IServiceCollection services, IConfiguration configuration) { }
        protected override void AddOpenTelemetry(IServiceCollection services){}
}
}
