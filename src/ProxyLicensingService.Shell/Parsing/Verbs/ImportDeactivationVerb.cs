/*
 * Holds the options for import-deactivation: one required positional response token.
 */
using CommandLine;

namespace ProxyLicensingService.Shell.Parsing.Verbs;

[Verb("import-deactivation", false, HelpText = "Import a deactivation response (Offline only).")]
public class ImportDeactivationVerb
{
    [Value(0, MetaName = "token", Required = true, HelpText = "Response token")]
    public string Token { get; set; } = null!;
}
