/*
 * Options for import-deactivation: one required positional argument, the response token, which is
 * passed unchanged to the service.
 */
using CommandLine;

namespace ProxyLicensingService.CLI.Parsing.Verbs;

[Verb("import-deactivation", HelpText = "Import a deactivation response (Offline only).")]
public class ImportDeactivationVerb
{
    [Value(0, MetaName = "token", HelpText = "Response token", Required = true)]
    public string Token { get; set; }
}
