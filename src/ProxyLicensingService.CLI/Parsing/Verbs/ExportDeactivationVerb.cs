/*
 * Options for export-deactivation: only a required positional license key, with no computer name
 * option.
 */
using CommandLine;

namespace ProxyLicensingService.CLI.Parsing.Verbs;

[Verb("export-deactivation", HelpText = "Export a deactivation request (Offline only).")]
public class ExportDeactivationVerb
{
    [Value(0, MetaName = "license-key", HelpText = "License key.", Required = true)]
    public string LicenseKey { get; set; }
}
