/*
 * Holds the options for endpoints-remove: one required positional endpoint URL string.
 */
using CommandLine;

namespace ProxyLicensingService.Shell.Parsing.Verbs;

[Verb("endpoints-remove", false, HelpText = "Remove an LGS endpoint URL from the stored endpoint list.")]
public class EndpointsRemoveVerb
{
    [Value(0, MetaName = "endpoint", Required = true, HelpText = "LGS endpoint URL to remove.")]
    public string Endpoint { get; set; } = null!;
}
