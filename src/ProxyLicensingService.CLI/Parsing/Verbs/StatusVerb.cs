/*
 * Option type for status, which takes no arguments.
 */
using CommandLine;

namespace ProxyLicensingService.CLI.Parsing.Verbs;

[Verb("status", HelpText = "Display the status of the service (Available both Online and Offline).")]
public class StatusVerb
{
} 
