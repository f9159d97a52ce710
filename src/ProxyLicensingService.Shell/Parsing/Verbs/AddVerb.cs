/*
 * Holds the options for add: a required positional license key plus an optional -n/--system-name
 * value.
 */
using CommandLine;

namespace ProxyLicensingService.Shell.Parsing.Verbs;

[Verb("add", false, HelpText = "Add a new license key (Online only).")]
public class AddVerb
{
    [Value(0, MetaName = "license-key", Required = true, HelpText = "License key.")]
    public string LicenseKey { get; set; } = null!;

    [Option('n', "system-name")]
    public string? ComputerName { get; set; }
}
