/*
 * Holds the options for deactivate-all: a required positional license key followed by zero or more
 * endpoint URLs, with no system-name option.
 */
using System.Collections.Generic;
using CommandLine;

namespace ProxyLicensingService.Shell.Parsing.Verbs;

[Verb("deactivate-all", false, HelpText = "Export deactivation tokens from LGS endpoints, deactivate via LCS, and import responses back. Combines batch-export-deactivation, batch-deactivate, and batch-import-deactivation.")]
public class DeactivateAllVerb
{
    [Value(0, MetaName = "license-key", Required = true, HelpText = "License key.")]
    public string LicenseKey { get; set; } = null!;

    /// <summary>
    /// Takes every positional argument after the license key and keeps the empty default when none
    /// follow.
    /// </summary>
    [Value(1, MetaName = "endpoints", Required = false, HelpText = "LGS endpoint URLs. If omitted, stored endpoints from appsettings.json are used.")]
    public IEnumerable<string> Endpoints { get; set; } = System.Array.Empty<string>();
}
