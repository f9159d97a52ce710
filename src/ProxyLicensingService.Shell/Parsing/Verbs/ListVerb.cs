/*
 * Declares the list verb, which takes no options or values.
 */
using CommandLine;

namespace ProxyLicensingService.Shell.Parsing.Verbs;

[Verb("list", false, HelpText = "List all licenses (Available both Online and Offline).")]
public class ListVerb
{

}
