/*
 * Holds the options for deactivate: one required positional offline token and an optional
 * -n/--system-name value.
 */
using CommandLine;

namespace ProxyLicensingService.Shell.Parsing.Verbs;

[Verb("deactivate", false, HelpText = "Deactivate an offline token via the cloud licensing service.")]
public class DeactivateVerb
{
    [Value(0, MetaName = "deactivate", Required = true, HelpText = "Offline Token deactivation.")]
    public string OfflineToken { get; set; } = null!;

    [Option('n', "system-name")]
    public string? ComputerName { get; set; }
}
