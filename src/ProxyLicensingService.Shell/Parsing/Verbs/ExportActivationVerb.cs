/*
 * Holds the options for export-activation: a required positional license key and an optional
 * -n/--system-name value.
 */
using CommandLine;

namespace ProxyLicensingService.Shell.Parsing.Verbs;

[Verb("export-activation", false, HelpText = "Export an activation request (Offline only).")]
public class ExportActivationVerb
{
    [Value(0, MetaName = "license-key", Required = true, HelpText = "License key.")]
    public string LicenseKey { get; set; } = null!;

    [Option('n', "system-name")]
    public string? ComputerName { get; set; }
}
