/*
 * Holds the options for batch-import-deactivation, whose only input is one required positional
 * batch response token.
 */
using CommandLine;

namespace ProxyLicensingService.Shell.Parsing.Verbs;

[Verb("batch-import-deactivation", false, HelpText = "Import batch deactivation responses to multiple LGS endpoints.")]
public class BatchImportDeactivationVerb
{
    [Value(0, MetaName = "batch-token", Required = true, HelpText = "Batch response token.")]
    public string BatchToken { get; set; } = null!;
}
