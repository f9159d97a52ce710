/*
 * Parses the process arguments into one of ten verb option types and passes the parsed object to
 * the matching ICommandService method. Parser.Default does the parsing. When the arguments match
 * no verb, it prints its own help or error text and no handler runs. The handlers only forward to
 * the service that the constructor receives.
 */
using CommandLine;
using ProxyLicensingService.CLI.Logic.Verbs;
using ProxyLicensingService.CLI.Parsing.Verbs;
using ProxyLicensingService.CLI.Services;
using AddVerb = ProxyLicensingService.CLI.Logic.Verbs.AddVerb;

namespace ProxyLicensingService.CLI.Parsing;

public class CommandLineApp
{
    private readonly ICommandService _commandService;

    public CommandLineApp(ICommandService commandService)
    {
        _commandService = commandService;
    }
        
    public async Task RunAsync(string[] args)
    {
        // This type list decides which verbs the parser knows. A verb class left out of it is
        // never recognised, even if it has a handler below.
        var result = Parser.Default.ParseArguments<
            AddVerb,
            RemoveVerb,
            RemoveAllVerb,
            SyncVerb,
            ListVerb,
            StatusVerb,
            ExportActivationVerb,
            ImportActivationVerb,
            ExportDeactivationVerb,
            ImportDeactivationVerb>(args);

        try
        {
            // Each call runs its handler only when the parsed result is of that type, so at most
            // one of these ten awaits does any work.
            await result.WithParsedAsync<AddVerb>(RunAddVerb);
            await result.WithParsedAsync<RemoveVerb>(RunRemoveVerb);
            await result.WithParsedAsync<RemoveAllVerb>(RunRemoveAllVerb);
            await result.WithParsedAsync<SyncVerb>(RunSyncVerb);
            await result.WithParsedAsync<ListVerb>(RunListVerb);
            await result.WithParsedAsync<StatusVerb>(RunStatusVerb);
            await result.WithParsedAsync<ExportActivationVerb>(RunExportActivationVerb);
            await result.WithParsedAsync<ImportActivationVerb>(RunImportActivationVerb);
            await result.WithParsedAsync<ExportDeactivationVerb>(RunExportDeactivationVerb);
            await result.WithParsedAsync<ImportDeactivationVerb>(RunImportDeactivationVerb);
        }
        catch (Exception e)
        {
            // An exception that escapes a handler is printed in full, stack trace included, and
            // Main still returns normally.
            Console.WriteLine(e.ToString());
        }
    }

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
}
