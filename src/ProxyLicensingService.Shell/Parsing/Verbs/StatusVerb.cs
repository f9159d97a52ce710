/*
 * Declares the status verb, which takes no options or values.
 */
using CommandLine;

namespace ProxyLicensingService.Shell.Parsing.Verbs;

[Verb("status", false, HelpText = "Display the status of the service (Available both Online and Offline).")]
public class StatusVerb
{

}
