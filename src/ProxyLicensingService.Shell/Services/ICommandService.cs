/*
 * Defines the contract for running each parsed command-line verb. There is one asynchronous method
 * per verb options type, and each takes the parsed verb object as its only argument.
 */
using ProxyLicensingService.Shell.Parsing.Verbs;

namespace ProxyLicensingService.Shell.Services;

/// <summary>
/// Has two values, Online and Offline; SyncVerb's help text marks sync as Online only.
/// </summary>
public enum CommandType
{
    Online,
    Offline
}

public interface ICommandService
{
    Task EndpointsAddCommandAsync(EndpointsAddVerb opts);
    Task EndpointsRemoveCommandAsync(EndpointsRemoveVerb opts);
    Task EndpointsListCommandAsync(EndpointsListVerb opts);
    Task AddCommandAsync(AddVerb opts);
    Task ListCommandAsync(ListVerb opts);
    Task RemoveCommandAsync(RemoveVerb opts);
    /// <summary>
    /// SyncVerb declares no properties, so opts only signals that sync was chosen.
    /// </summary>
    Task SyncCommandAsync(SyncVerb opts);
    Task StatusCommandAsync(StatusVerb opts);
    Task RemoveAllCommandAsync(RemoveAllVerb opts);
    Task ExportActivationCommandAsync(ExportActivationVerb opts);
    Task ImportActivationCommandAsync(ImportActivationVerb opts);
    Task ExportDeactivationCommandAsync(ExportDeactivationVerb opts);
    Task ImportDeactivationCommandAsync(ImportDeactivationVerb opts);
    Task ActivateCommandAsync(ActivateVerb opts);
    Task DeactivateCommandAsync(DeactivateVerb opts);
    Task BatchExportActivationCommandAsync(BatchExportActivationVerb opts);
    Task BatchImportActivationCommandAsync(BatchImportActivationVerb opts);
    Task BatchExportDeactivationCommandAsync(BatchExportDeactivationVerb opts);
    Task BatchImportDeactivationCommandAsync(BatchImportDeactivationVerb opts);
    Task ActivateAllCommandAsync(ActivateAllVerb opts);
    Task DeactivateAllCommandAsync(DeactivateAllVerb opts);
}
