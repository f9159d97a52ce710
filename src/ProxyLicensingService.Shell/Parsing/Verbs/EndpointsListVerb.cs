/*
 * Declares the endpoints-list verb, which takes no options or values.
 */
using CommandLine;

namespace ProxyLicensingService.Shell.Parsing.Verbs;

[Verb("endpoints-list", false, HelpText = "List all stored LGS endpoint URLs.")]
public class EndpointsListVerb
{
}
