/*
 * Holds the options for batch-import-activation, whose only input is one required positional batch
 * response token.
 */
using CommandLine;

namespace ProxyLicensingService.Shell.Parsing.Verbs;

[Verb("batch-import-activation", false, HelpText = "Import batch activation responses to multiple LGS endpoints.")]
public class BatchImportActivationVerb
{
    [Value(0, MetaName = "batch-token", Required = true, HelpText = "Batch response token.")]
    public string BatchToken { get; set; } = null!;
}
