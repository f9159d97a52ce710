/*
 * Holds the options for endpoints-add: one required positional endpoint URL string.
 */
using CommandLine;

namespace ProxyLicensingService.Shell.Parsing.Verbs;

[Verb("endpoints-add", false, HelpText = "Add an LGS endpoint URL to the stored endpoint list.")]
public class EndpointsAddVerb
{
    [Value(0, MetaName = "endpoint", Required = true, HelpText = "LGS endpoint URL to add.")]
    public string Endpoint { get; set; } = null!;
}
