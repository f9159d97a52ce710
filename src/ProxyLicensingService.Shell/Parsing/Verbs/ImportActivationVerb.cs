/*
 * Holds the options for import-activation: one required positional response token.
 */
using CommandLine;

namespace ProxyLicensingService.Shell.Parsing.Verbs;

[Verb("import-activation", false, HelpText = "Import an activation response (Offline only).")]
public class ImportActivationVerb
{
    [Value(0, MetaName = "token", Required = true, HelpText = "Response token")]
    public string Token { get; set; } = null!;
}
