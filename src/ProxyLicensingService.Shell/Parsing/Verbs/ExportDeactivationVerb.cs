/*
 * Holds the options for export-deactivation, which takes only a required positional license key.
 */
using CommandLine;

namespace ProxyLicensingService.Shell.Parsing.Verbs;

[Verb("export-deactivation", false, HelpText = "Export a deactivation request (Offline only).")]
public class ExportDeactivationVerb
{
    [Value(0, MetaName = "license-key", Required = true, HelpText = "License key.")]
    public string LicenseKey { get; set; } = null!;
}
