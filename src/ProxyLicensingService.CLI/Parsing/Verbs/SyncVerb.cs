/*
 * Option type for sync, which takes no arguments.
 */
using CommandLine;

namespace ProxyLicensingService.CLI.Parsing.Verbs;

[Verb("sync", HelpText = "Sync all licences (Online only).")]
public class SyncVerb
{
}
