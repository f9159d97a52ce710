/*
 * Options for export-activation: a required positional license key and an optional
 * -n/--system-name, which becomes the machine name when empty.
 */
using CommandLine;

namespace ProxyLicensingService.CLI.Parsing.Verbs;

[Verb("export-activation", HelpText = "Export an activation request (Offline only).")]
public class ExportActivationVerb
{
    [Value(0, MetaName = "license-key", HelpText = "License key.", Required = true)]
    public string LicenseKey { get; set; }

    [Option('n', "system-name")]
    public string ComputerName { get; set; }
}
