/*
 * Options for the add command: a required positional license key and an optional -n/--system-name
 * computer name.
 */
using CommandLine;

namespace ProxyLicensingService.CLI.Logic.Verbs;

[Verb("add", HelpText = "Add a new license key (Online only).")]
public class AddVerb
{
    [Value(0, MetaName = "license-key", HelpText = "License key.", Required = true)]
    public string LicenseKey { get; set; }

    [Option('n', "system-name")]
    public string ComputerName { get; set; }
}
