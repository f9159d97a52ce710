/*
 * Defines an abstract startup that derived services complete. The host calls ConfigureServices
 * first. It registers the shared JSON, telemetry, Swagger, HTTP client, HTTP logging and
 * health-check services, then calls the derived RegisterOptions and ConfigureServicesLocal in that
 * order. Configure then builds the middleware pipeline in a fixed order. It calls ConfigureLocal
 * after routing, authentication, authorization and CORS and just before controllers are mapped.
 */
using Talvodor.DeveloperPlatform.Bootstrap;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.HttpLogging;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Swashbuckle.AspNetCore.Swagger;
using Swashbuckle.AspNetCore.SwaggerUI;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Text.Json.Serialization;

namespace Talvodor.DeveloperPlatform.Bootstrap;

public abstract class LicensingServiceStartup
{
    protected LicensingServiceStartup(IWebHostEnvironment env, IConfiguration configuration)
    {
        this.Env = env;
        this.Configuration = configuration;
    }

    public IWebHostEnvironment Env { get; }

    public IConfiguration Configuration { get; }

    public abstract void ConfigureServicesLocal(
        IServiceCollection services);

    public virtual void Configure(
        IApplicationBuilder app,
        IWebHostEnvironment env,
        ILogger<LicensingServiceStartup> logger)
    {
        logger.LogInformation("Configure started after ConfigureServices");

        app.UseHttpLogging();

        this.ConfigureSwagger(app, env);

        app.UseRouting();
        // The health-check middleware answers /healthz here, before authentication runs, so probes
        // need no credentials.
        app.UseHealthChecks("/healthz");

        app.UseAuthentication();
        app.UseAuthorization();

        app.UseCors(options => options.AllowAnyOrigin().AllowAnyMethod().AllowAnyHeader());

        // Derived middleware added here sees the routed endpoint and the authenticated user.
        this.ConfigureLocal(app, env, logger);

        app.UseEndpoints(endpoints => endpoints.MapControllers());
    }

    public virtual void ConfigureServices(IServiceCollection services)
    {
        services.AddControllers(options =>
        {
        }).AddJsonOptions(options =>
        {
            options.JsonSerializerOptions.PropertyNameCaseInsensitive = true;
            options.JsonSerializerOptions.PropertyNamingPolicy = System.Text.Json.JsonNamingPolicy.CamelCase;
            // Enums are read and written as camelCase strings; the true argument still accepts
            // numeric enum values on input.
            options.JsonSerializerOptions.Converters.Add(new JsonStringEnumConverter(System.Text.Json.JsonNamingPolicy.CamelCase, true));
            // Null properties are left out of responses instead of being written as null.
            options.JsonSerializerOptions.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull;
        });

        AddOpenTelemetry(services);

        services.AddEndpointsApiExplorer();

        services.AddSwaggerGen(c =>
        {
            // Every .xml file beside the application binaries is offered to Swagger. A file that
            // fails to load is skipped so that startup continues.
            var xmlFiles = Directory.GetFiles(
                Path.GetDirectoryName(AppContext.BaseDirectory)!,
                "*.xml");

            foreach (var xmlFile in xmlFiles)
            {
                try
                {
                    c.IncludeXmlComments(xmlFile, includeControllerXmlComments: false);
                }
                catch
                {
                    // Ignore invalid XML comment files
                }
            }
        });

        services.AddHttpClient();

        // Options are registered before ConfigureServicesLocal, so local registrations can depend
        // on them.
        this.RegisterOptions(services, this.Configuration);

        services.AddHttpLogging(c =>
        {
        });

        services.AddHealthChecks();

        this.ConfigureServicesLocal(services);
    }

    public abstract void ConfigureLocal(
        IApplicationBuilder app,
        IWebHostEnvironment env,
        ILogger<LicensingServiceStartup> logger);

    public abstract void RegisterOptions(IServiceCollection services, IConfiguration configuration);

    /// <summary>
    /// Virtual so a derived startup can replace or skip the shared telemetry registration.
    /// </summary>
    protected virtual void AddOpenTelemetry(IServiceCollection services)
    {
        OpenTelemetryServices.AddOpenTelemetryServices(services, this.Configuration);
    }

    private void ConfigureSwagger(IApplicationBuilder app, IWebHostEnvironment env)
    {
        // Swagger and its UI are served only in Development and Staging.
        if (env.IsDevelopment() || env.IsStaging())
        {
            app.UseSwagger(c =>
            {

            });

            app.UseSwaggerUI(x =>
            {
                // The relative path resolves against the UI page; under the default prefix this is
                // /swagger/v1/swagger.yaml.
                x.SwaggerEndpoint("v1/swagger.yaml", "DeveloperPlatform");
            });
        }
    }
}
