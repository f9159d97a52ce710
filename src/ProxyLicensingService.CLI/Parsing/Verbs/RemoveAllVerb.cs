/*
 * Option type for remove-all, which takes no arguments.
 */
using CommandLine;

namespace ProxyLicensingService.CLI.Parsing.Verbs;

[Verb("remove-all", HelpText = "Remove all licence keys (Online only).")]
public class RemoveAllVerb
{
}
