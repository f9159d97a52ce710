/*
 * Options for remove: one required positional license key.
 */
using CommandLine;

namespace ProxyLicensingService.CLI.Parsing.Verbs;

[Verb("remove", HelpText = "Remove a licence key (Online only).")]
public class RemoveVerb
{
    [Value(0, MetaName = "license-key", HelpText = "License key.", Required = true)]
    public string LicenseKey { get; set; }
}
