/*
 * Holds the options for batch-export-deactivation: a required license key followed by zero or more
 * endpoint URLs, with no system-name option.
 */
using System.Collections.Generic;
using CommandLine;

namespace ProxyLicensingService.Shell.Parsing.Verbs;

[Verb("batch-export-deactivation", false, HelpText = "Export deactivation tokens for a license from multiple LGS endpoints.")]
public class BatchExportDeactivationVerb
{
    [Value(0, MetaName = "license-key", Required = true, HelpText = "License key.")]
    public string LicenseKey { get; set; } = null!;

    /// <summary>
    /// Gathers all remaining positional arguments and stays an empty array when the command line
    /// has none.
    /// </summary>
    [Value(1, MetaName = "endpoints", Required = false, HelpText = "LGS endpoint URLs. If omitted, stored endpoints from appsettings.json are used.")]
    public IEnumerable<string> Endpoints { get; set; } = System.Array.Empty<string>();
}
