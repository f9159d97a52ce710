/*
 * Declares the remove-all verb, which takes no options or values.
 */
using CommandLine;

namespace ProxyLicensingService.Shell.Parsing.Verbs;

[Verb("remove-all", false, HelpText = "Remove all licence keys (Online only).")]
public class RemoveAllVerb
{

}
