/*
 * Holds the options for remove: one required positional license key.
 */
using CommandLine;

namespace ProxyLicensingService.Shell.Parsing.Verbs;

[Verb("remove", false, HelpText = "Remove a licence key (Online only).")]
public class RemoveVerb
{
    [Value(0, MetaName = "license-key", Required = true, HelpText = "License key.")]
    public string LicenseKey { get; set; } = null!;
}
