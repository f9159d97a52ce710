/*
 * Turns the process arguments into one of twenty-one verb option objects with the
 * CommandLineParser default parser, then hands that object to the matching ICommandService method.
 * RunAsync registers every verb type in one ParseArguments call and then awaits one
 * WithParsedAsync call per verb type. The library runs a handler only when parsing succeeded with
 * a value of that exact type, so at most one handler does work per run. On a parse error none of
 * them run, and the default parser prints its help and error text. Any exception a handler throws
 * is caught and written to the console.
 */
using System;
using System.Threading.Tasks;
using CommandLine;
using ProxyLicensingService.Shell.Parsing.Verbs;
using ProxyLicensingService.Shell.Services;

namespace ProxyLicensingService.Shell.Parsing;

public class CommandLineApp
{
    /// <summary>
    /// The only state the class holds; every Run method below forwards to it.
    /// </summary>
    private readonly ICommandService _commandService;

    public CommandLineApp(ICommandService commandService)
    {
        _commandService = commandService;
    }

    /// <summary>
    /// Completes without throwing when a command fails, because the catch below absorbs handler
    /// exceptions, so the returned task does not tell callers whether the command succeeded.
    /// </summary>
    public async Task RunAsync(string[] args)
    {
        // A verb type must appear in this list to be recognised at all. A handler added below
        // without its type listed here can never run, and a listed type without a handler makes a
        // successful parse do nothing.
        var commandLineResult = Parser.Default.ParseArguments(args,
            typeof(AddVerb),
            typeof(RemoveVerb),
            typeof(RemoveAllVerb),
            typeof(SyncVerb),
            typeof(ListVerb),
            typeof(StatusVerb),
            typeof(ExportActivationVerb),
            typeof(ImportActivationVerb),
            typeof(ExportDeactivationVerb),
            typeof(ImportDeactivationVerb),
            typeof(ActivateVerb),
            typeof(DeactivateVerb),
            typeof(BatchExportActivationVerb),
            typeof(BatchImportActivationVerb),
            typeof(BatchExportDeactivationVerb),
            typeof(BatchImportDeactivationVerb),
            typeof(ActivateAllVerb),
            typeof(DeactivateAllVerb),
            typeof(EndpointsAddVerb),
            typeof(EndpointsRemoveVerb),
            typeof(EndpointsListVerb)
        );

        // The handlers are awaited one after another, and each call whose type does not match
        // returns at once, so their order does not change which command runs.
        try
        {
            await commandLineResult.WithParsedAsync<AddVerb>(RunAddVerb);
            await commandLineResult.WithParsedAsync<RemoveVerb>(RunRemoveVerb);
            await commandLineResult.WithParsedAsync<RemoveAllVerb>(RunRemoveAllVerb);
            await commandLineResult.WithParsedAsync<SyncVerb>(RunSyncVerb);
            await commandLineResult.WithParsedAsync<ListVerb>(RunListVerb);
            await commandLineResult.WithParsedAsync<StatusVerb>(RunStatusVerb);
            await commandLineResult.WithParsedAsync<ExportActivationVerb>(RunExportActivationVerb);
            await commandLineResult.WithParsedAsync<ImportActivationVerb>(RunImportActivationVerb);
            await commandLineResult.WithParsedAsync<ExportDeactivationVerb>(RunExportDeactivationVerb);
            await commandLineResult.WithParsedAsync<ImportDeactivationVerb>(RunImportDeactivationVerb);
            await commandLineResult.WithParsedAsync<ActivateVerb>(RunActivateVerb);
            await commandLineResult.WithParsedAsync<DeactivateVerb>(RunDeactivateVerb);
            await commandLineResult.WithParsedAsync<BatchExportActivationVerb>(RunBatchExportActivationVerb);
            await commandLineResult.WithParsedAsync<BatchImportActivationVerb>(RunBatchImportActivationVerb);
            await commandLineResult.WithParsedAsync<BatchExportDeactivationVerb>(RunBatchExportDeactivationVerb);
            await commandLineResult.WithParsedAsync<BatchImportDeactivationVerb>(RunBatchImportDeactivationVerb);
            await commandLineResult.WithParsedAsync<ActivateAllVerb>(RunActivateAllVerb);
            await commandLineResult.WithParsedAsync<DeactivateAllVerb>(RunDeactivateAllVerb);
            await commandLineResult.WithParsedAsync<EndpointsAddVerb>(RunEndpointsAddVerb);
            await commandLineResult.WithParsedAsync<EndpointsRemoveVerb>(RunEndpointsRemoveVerb);
            await commandLineResult.WithParsedAsync<EndpointsListVerb>(RunEndpointsListVerb);
        }
        catch (Exception e)
        {
            // Prints the whole exception text, including type, message and stack trace, instead of
            // rethrowing it.
            Console.WriteLine(e.ToString());
        }
    }

    /// <summary>
    /// Each Run method passes the parsed options object unchanged to its service method; any checks
    /// and the actual work happen in the service.
    /// </summary>
    private async Task RunAddVerb(AddVerb opts)
    {
        await _commandService.AddCommandAsync(opts);
    }

    private async Task RunRemoveVerb(RemoveVerb opts)
    {
        await _commandService.RemoveCommandAsync(opts);
    }

    private async Task RunRemoveAllVerb(RemoveAllVerb opts)
    {
        await _commandService.RemoveAllCommandAsync(opts);
    }

    private async Task RunSyncVerb(SyncVerb opts)
    {
        await _commandService.SyncCommandAsync(opts);
    }

    private async Task RunListVerb(ListVerb opts)
    {
        await _commandService.ListCommandAsync(opts);
    }

    private async Task RunStatusVerb(StatusVerb opts)
    {
        await _commandService.StatusCommandAsync(opts);
    }

    private async Task RunExportActivationVerb(ExportActivationVerb opts)
    {
        await _commandService.ExportActivationCommandAsync(opts);
    }

    private async Task RunImportActivationVerb(ImportActivationVerb verb)
    {
        await _commandService.ImportActivationCommandAsync(verb);
    }

    private async Task RunExportDeactivationVerb(ExportDeactivationVerb verb)
    {
        await _commandService.ExportDeactivationCommandAsync(verb);
    }

    private async Task RunImportDeactivationVerb(ImportDeactivationVerb verb)
    {
        await _commandService.ImportDeactivationCommandAsync(verb);
    }

    private async Task RunActivateVerb(ActivateVerb opts)
    {
        await _commandService.ActivateCommandAsync(opts);
    }

    private async Task RunDeactivateVerb(DeactivateVerb opts)
    {
        await _commandService.DeactivateCommandAsync(opts);
    }

    private async Task RunBatchExportActivationVerb(BatchExportActivationVerb opts)
    {
        await _commandService.BatchExportActivationCommandAsync(opts);
    }

    private async Task RunBatchImportActivationVerb(BatchImportActivationVerb opts)
    {
        await _commandService.BatchImportActivationCommandAsync(opts);
    }

    private async Task RunBatchExportDeactivationVerb(BatchExportDeactivationVerb opts)
    {
        await _commandService.BatchExportDeactivationCommandAsync(opts);
    }

    private async Task RunBatchImportDeactivationVerb(BatchImportDeactivationVerb opts)
    {
        await _commandService.BatchImportDeactivationCommandAsync(opts);
    }

    private async Task RunActivateAllVerb(ActivateAllVerb opts)
    {
        await _commandService.ActivateAllCommandAsync(opts);
    }

    private async Task RunDeactivateAllVerb(DeactivateAllVerb opts)
    {
        await _commandService.DeactivateAllCommandAsync(opts);
    }

    private async Task RunEndpointsAddVerb(EndpointsAddVerb opts)
    {
        await _commandService.EndpointsAddCommandAsync(opts);
    }

    private async Task RunEndpointsRemoveVerb(EndpointsRemoveVerb opts)
    {
        await _commandService.EndpointsRemoveCommandAsync(opts);
    }

    private async Task RunEndpointsListVerb(EndpointsListVerb opts)
    {
        await _commandService.EndpointsListCommandAsync(opts);
    }
}
