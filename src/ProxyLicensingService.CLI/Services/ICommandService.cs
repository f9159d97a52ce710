/*
 * Declares the asynchronous operations that parsed command-line verbs are dispatched to: one
 * method per verb type, each taking that verb's parsed options and returning a Task that callers
 * await until the command finishes.
 */
using ProxyLicensingService.CLI.Logic.Verbs;
using ProxyLicensingService.CLI.Parsing.Verbs;
using System.Threading.Tasks;

namespace ProxyLicensingService.CLI.Services
{
    public interface ICommandService
    {
        Task AddCommandAsync(AddVerb opts);
        Task ListCommandAsync(ListVerb opts);
        Task RemoveCommandAsync(RemoveVerb opts);
        Task SyncCommandAsync(SyncVerb opts);
        Task StatusCommandAsync(StatusVerb opts);
        Task RemoveAllCommandAsync(RemoveAllVerb opts);
        /// <summary>
        /// Activation and deactivation each have a matching export and import pair.
        /// </summary>
        Task ExportActivationCommandAsync(ExportActivationVerb opts);
        Task ImportActivationCommandAsync(ImportActivationVerb opts);
        Task ExportDeactivationCommandAsync(ExportDeactivationVerb opts);
        Task ImportDeactivationCommandAsync(ImportDeactivationVerb opts);
    }
}
