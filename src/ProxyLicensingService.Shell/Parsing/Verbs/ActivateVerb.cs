/*
 * Holds the options for activate: one required positional offline token and an optional
 * -n/--system-name value.
 */
using CommandLine;

namespace ProxyLicensingService.Shell.Parsing.Verbs;

[Verb("activate", false, HelpText = "Activate an offline token via the cloud licensing service.")]
public class ActivateVerb
{
    [Value(0, MetaName = "activate", Required = true, HelpText = "Offline Token activation.")]
    public string OfflineToken { get; set; } = null!;

    [Option('n', "system-name")]
    public string? ComputerName { get; set; }
}
