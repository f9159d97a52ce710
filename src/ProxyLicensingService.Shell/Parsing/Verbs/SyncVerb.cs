/*
 * Declares the "sync" command-line verb, which takes no options.
 */
using CommandLine;

namespace ProxyLicensingService.Shell.Parsing.Verbs;

[Verb("sync", HelpText = "Sync all licences (Online only).")]
public class SyncVerb
{
}
