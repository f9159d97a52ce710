/*
 * Option type for the list command, which takes no arguments.
 */
using CommandLine;

namespace ProxyLicensingService.CLI.Logic.Verbs;

[Verb("list", HelpText = "List all licenses (Available both Online and Offline).")]
public class ListVerb
{
}
