/*
 * Holds the options for batch-export-activation: a required license key, an optional
 * -n/--system-name value, and zero or more endpoint URLs.
 */
using System.Collections.Generic;
using CommandLine;

namespace ProxyLicensingService.Shell.Parsing.Verbs;

[Verb("batch-export-activation", false, HelpText = "Export activation tokens for a license from multiple LGS endpoints.")]
public class BatchExportActivationVerb
{
    [Value(0, MetaName = "license-key", Required = true, HelpText = "License key.")]
    public string LicenseKey { get; set; } = null!;

    [Option('n', "system-name")]
    public string? ComputerName { get; set; }

    /// <summary>
    /// Takes every positional argument after the license key; the default empty array stands for no
    /// endpoints given.
    /// </summary>
    [Value(1, MetaName = "endpoints", Required = false, HelpText = "LGS endpoint URLs. If omitted, stored endpoints from appsettings.json are used.")]
    public IEnumerable<string> Endpoints { get; set; } = System.Array.Empty<string>();
}
