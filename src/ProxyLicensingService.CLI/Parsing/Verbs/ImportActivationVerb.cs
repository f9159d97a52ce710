/*
 * Options for import-activation: one required positional argument holding the response token.
 */
using CommandLine;

namespace ProxyLicensingService.CLI.Parsing.Verbs;

[Verb("import-activation", HelpText = "Import an activation response (Offline only).")]
public class ImportActivationVerb
{
    [Value(0, MetaName = "token", HelpText = "Response token", Required = true)]
    public string Token { get; set; }
}
