/*
 * Reads OpenTelemetry settings from configuration, where the OTEL_ keys take precedence over the
 * Otel section. When export is enabled, it registers a Serilog logger that exports logs over OTLP,
 * exposed as an ILogEventSink. It also registers tracing and metrics pipelines with OTLP
 * exporters. A startup hosted service is registered either way. It uses the same helpers, so its
 * message matches the registration decision.
 */
using Serilog;
using Serilog.Core;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using OpenTelemetry.Extensions.Hosting;
using OpenTelemetry.Instrumentation.AspNetCore;
using OpenTelemetry.Instrumentation.Http;
using OpenTelemetry.Logs;
using OpenTelemetry.Metrics;
using OpenTelemetry.Resources;
using OpenTelemetry.Trace;

namespace Talvodor.DeveloperPlatform.Bootstrap;

public static class OpenTelemetryServices
{
    /// <summary>
    /// Used only by the log sink and the startup message when OTEL_EXPORTER_OTLP_ENDPOINT is unset.
    /// The tracing and metrics exporters are added without options.
    /// </summary>
    private const string DefaultOtlpEndpoint = "http://localhost:4317";

    public static bool IsEnabled(IConfiguration configuration)
    {
        var otlpEnabled = configuration["OTEL_ENABLED"];
        // A non-blank OTEL_ENABLED decides alone. For example, "false" there disables export even
        // when Otel:Enabled is "true".
        if (!string.IsNullOrWhiteSpace(otlpEnabled))
        {
            return IsTruthy(otlpEnabled);
        }

        return IsTruthy(configuration["Otel:Enabled"]);
    }

    public static string GetServiceName(IConfiguration configuration)
    {
        // The first non-null value in this order wins, falling back to the entry assembly name and
        // then a fixed name.
        return configuration["OTEL_SERVICE_NAME"] ??
            configuration["Otel:ServiceName"] ??
            configuration["ApplicationName"] ??
            Assembly.GetEntryAssembly()?.GetName().Name ??
            "unknown-service";
    }

    public static string GetOtlpEndpoint(IConfiguration configuration)
    {
        return configuration["OTEL_EXPORTER_OTLP_ENDPOINT"] ?? DefaultOtlpEndpoint;
    }

    public static IDictionary<string, object> GetResourceAttributes(IConfiguration configuration)
    {
        var attributes = new Dictionary<string, object>
        {
            ["service.name"] = GetServiceName(configuration)
        };

        var rawAttributes = configuration["OTEL_RESOURCE_ATTRIBUTES"];
        if (string.IsNullOrWhiteSpace(rawAttributes))
        {
            return attributes;
        }

        // For "team=core, env = prod,bad,=x", the result is team=core and env=prod. "bad" has no
        // '=', and "=x" has an empty key, so both are skipped. Later pairs overwrite earlier ones,
        // including service.name.
        foreach (var rawAttribute in rawAttributes.Split(','))
        {
            var separatorIndex = rawAttribute.IndexOf('=');
            if (separatorIndex <= 0)
            {
                continue;
            }

            var key = rawAttribute[..separatorIndex].Trim();
            var value = rawAttribute[(separatorIndex + 1)..].Trim();
            attributes[key] = value;
        }

        return attributes;
    }

    public static IServiceCollection AddOpenTelemetryServices(this IServiceCollection services, IConfiguration configuration)
    {
        // Registered before the enabled check so the startup message is logged in both cases.
        services.AddHostedService<OpenTelemetryStartupLogger>();

        if (!IsEnabled(configuration))
        {
            return services;
        }

        // The Serilog logger is built on first resolution. The next line exposes that same
        // singleton as a sink.
        services.AddSingleton(_ => CreateOtelLogSink(configuration));
        services.AddSingleton<ILogEventSink>(sp => sp.GetRequiredService<Logger>());

        services.AddOpenTelemetry()
            .ConfigureResource(resource => resource.AddService(
                serviceName: GetServiceName(configuration),
                serviceVersion: null,
                autoGenerateServiceInstanceId: true))
            .WithTracing(tracing => tracing
                .AddAspNetCoreInstrumentation(options =>
                {
                    // Requests under /healthz or /swagger produce no traces.
                    options.Filter = context => !IsExcludedRequestPath(context.Request.Path);
                })
                .AddHttpClientInstrumentation(options =>
                {
                    // A POST to a host such as sqs.eu-west-1.amazonaws.com is not traced; other
                    // client calls are.
                    options.FilterHttpRequestMessage = request => !IsSqsPollingRequest(request);
                })
                .AddSource("Npgsql")
                .AddSource("MassTransit")
                .AddOtlpExporter())
            .WithMetrics(metrics => metrics
                .AddMeter("Microsoft.AspNetCore.Hosting")
                .AddMeter("Microsoft.AspNetCore.Server.Kestrel")
                .AddHttpClientInstrumentation()
                .AddRuntimeInstrumentation()
                .AddOtlpExporter());

        return services;
    }

    private static Logger CreateOtelLogSink(IConfiguration configuration)
    {
        return new LoggerConfiguration()
            .MinimumLevel.Verbose()
            .WriteTo.OpenTelemetry(options =>
            {
                options.Endpoint = GetOtlpEndpoint(configuration);
                options.ResourceAttributes = GetResourceAttributes(configuration);
            }, false)
            .CreateLogger();
    }

    private static bool IsTruthy(string? value)
    {
        // bool.TryParse accepts "true" or "False" in any case. Any other value is true only if it
        // is "1" after trimming, and null gives false.
        return bool.TryParse(value, out var enabled) ? enabled : value?.Trim() == "1";
    }

    private static bool IsExcludedRequestPath(PathString path)
    {
        // Segment matching makes /healthz and /healthz/ready excluded but not /healthzx.
        return path.StartsWithSegments("/healthz") || path.StartsWithSegments("/swagger");
    }

    private static bool IsSqsPollingRequest(HttpRequestMessage request)
    {
        return request.Method == HttpMethod.Post &&
            request.RequestUri is not null &&
            request.RequestUri.Host.StartsWith("sqs.", StringComparison.OrdinalIgnoreCase);
    }
}

/// <summary>
/// Hosted service that logs once at startup whether OpenTelemetry export is enabled and, if so, the
/// service name and OTLP endpoint. Its stop step does nothing.
/// </summary>
public class OpenTelemetryStartupLogger : IHostedService
{
    private readonly ILogger<OpenTelemetryStartupLogger> _logger;
    private readonly IConfiguration _configuration;

    public OpenTelemetryStartupLogger(ILogger<OpenTelemetryStartupLogger> logger, IConfiguration configuration)
    {
        _logger = logger;
        _configuration = configuration;
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        if (OpenTelemetryServices.IsEnabled(_configuration))
        {
            _logger.LogInformation(
                "OpenTelemetry export enabled for service {OtelServiceName}, OTLP endpoint {OtlpEndpoint}",
                OpenTelemetryServices.GetServiceName(_configuration),
                OpenTelemetryServices.GetOtlpEndpoint(_configuration));
        }
        else
        {
            _logger.LogInformation("OpenTelemetry export disabled");
        }

        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }
}
