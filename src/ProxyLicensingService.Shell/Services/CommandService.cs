/*
 * Implements the shell's command handlers. Each public method takes parsed verb options and calls
 * one of four things: the default proxy API client, a per-endpoint proxy client built by the
 * factory, the license API client, or the endpoint store. Results are written to the console with
 * coloured prefixes. Most proxy commands first check the configured offline/online mode and return
 * after a warning on a mismatch. Batch commands export tokens endpoint by endpoint, send them in
 * one license API request, then import each returned token, passing data between steps as
 * Base64-encoded JSON payloads.
 */
using CommandLine;
using LicensingService.Shared.Utils.Dto;
using Microsoft.Extensions.Options;
using TalvoDor.Client.Autogeneration;
using ProxyLicensingService.CLI.Services.ApiClient;
using ProxyLicensingService.Shell.Parsing.Verbs;
using ProxyLicensingService.Shell.Startup.Options;
using System.Text.Json;

namespace ProxyLicensingService.Shell.Services;

/// <summary>
/// The only setting this class reads is IsOfflineMode. It decides which commands are allowed and
/// how status and list output are worded.
/// </summary>
public class CommandService : ICommandService
{
    /// <summary>
    /// Used by the single-target proxy commands. Batch commands instead build one client per
    /// endpoint through _proxyApiClientFactory.
    /// </summary>
    private readonly IProxyApiClient                 _proxyApiClient;
    private readonly ILicenseAPIClient               _licenseApi;
    private readonly IProxyApiClientFactory          _proxyApiClientFactory;
    private readonly IEndpointStorageService         _endpointStorageService;
    private readonly AppSettingsOptions              _appSettings;

    public CommandService(
        IProxyApiClient proxyApiClient,
        ILicenseAPIClient licenseApiClient,
        IProxyApiClientFactory proxyApiClientFactory,
        IEndpointStorageService endpointStorageService,
        IOptions<AppSettingsOptions> appSettingsOptions)
    {
        _proxyApiClient          = proxyApiClient;
        _licenseApi              = licenseApiClient;
        _proxyApiClientFactory   = proxyApiClientFactory;
        _endpointStorageService  = endpointStorageService;
        // Value is read once here, so the offline-mode flag stays fixed for the lifetime of this
        // service instance.
        _appSettings             = appSettingsOptions.Value;
    }

    /// <summary>
    /// A rejected add is shown as a warning carrying the store's message. ArgumentException and
    /// UnauthorizedAccessException are printed as errors, and any other exception propagates to the
    /// caller.
    /// </summary>
    public async Task EndpointsAddCommandAsync(EndpointsAddVerb opts)
    {
        try
        {
            var (success, message) = await _endpointStorageService.AddEndpointAsync(opts.Endpoint);
            if (success) PrintWithSuccessPrefix($"Endpoint added: {opts.Endpoint}");
            else         PrintWithWarningPrefix(message);
        }
        catch (ArgumentException ex)
        {
            PrintWithErrorPrefix(ex.Message);
        }
        catch (UnauthorizedAccessException)
        {
            // A write denial on the configuration file is turned into a hint to rerun elevated,
            // instead of showing the exception text.
            PrintWithErrorPrefix("Cannot write to the configuration file. Please run this command with elevated privileges.");
        }
    }

    /// <summary>
    /// Follows the same pattern as adding, but ArgumentException is not caught here, so it
    /// propagates to the caller.
    /// </summary>
    public async Task EndpointsRemoveCommandAsync(EndpointsRemoveVerb opts)
    {
        try
        {
            var (success, message) = await _endpointStorageService.RemoveEndpointAsync(opts.Endpoint);
            if (success) PrintWithSuccessPrefix($"Endpoint removed: {opts.Endpoint}");
            else         PrintWithWarningPrefix(message);
        }
        catch (UnauthorizedAccessException)
        {
            PrintWithErrorPrefix("Cannot write to the configuration file. Please run this command with elevated privileges.");
        }
    }

    public async Task EndpointsListCommandAsync(EndpointsListVerb opts)
    {
        // Runs without any error wrapper, so exceptions from the store reach the caller. An empty
        // list prints a notice instead of an empty header.
        var endpoints = await _endpointStorageService.GetEndpointsAsync();
        if (endpoints.Count == 0)
        {
            Console.WriteLine("No stored endpoints");
            return;
        }

        Console.WriteLine("Stored endpoints:");
        foreach (var endpoint in endpoints)
            Console.WriteLine($"  {endpoint}");
    }

    /// <summary>
    /// Online-only. Registers a license key with the default proxy under the given computer name,
    /// or under this machine's name when none is given.
    /// </summary>
    public async Task AddCommandAsync(AddVerb opts)
    {
        if (PrintWarningIfUnsupportedCommandType(CommandType.Online))
        {
            return;
        }

        // Any exception is printed by the wrapper, so the success line is reached only when
        // AddAsync returns normally.
        await CatchProxyCommandErrors(async () =>
        {
            string computerName = opts.ComputerName;

            if (string.IsNullOrEmpty(computerName))
            {
                computerName = Environment.MachineName;
            }

            await _proxyApiClient.AddAsync(new AddLicenseRequest
            {
                LicenseKey = opts.LicenseKey,
                ComputerName = computerName
            });

            PrintWithSuccessPrefix("License key added successfully");
        });
    }

    public async Task RemoveCommandAsync(RemoveVerb opts)
    {
        if (PrintWarningIfUnsupportedCommandType(CommandType.Online))
        {
            return;
        }

        // A null verb or an empty key is rejected here, so such a request never reaches the proxy.
        if (opts == null || string.IsNullOrEmpty(opts.LicenseKey))
        {
            PrintWithErrorPrefix("Missing license key. Add a valid license key to continue");
            return;
        }

        await CatchProxyCommandErrors(async () =>
        {
            await _proxyApiClient.RemoveAsync(new RemoveLicenseRequest
            {
                LicenseKey = opts.LicenseKey
            });

            PrintWithSuccessPrefix("License key removed successfully");
        });
    }

    public async Task SyncCommandAsync(SyncVerb opts)
    {
        if (PrintWarningIfUnsupportedCommandType(CommandType.Online))
        {
            return;
        }

        await CatchProxyCommandErrors(async () =>
        {
            // A response that comes back with IsSuccessful false is reported as a warning. Only
            // thrown exceptions go through the error wrapper.
            var response = await _proxyApiClient.SyncAsync();
            if (!response.IsSuccessful)
            {
                PrintWithWarningPrefix("Unable to synchronize all licenses. Check the connection and try again");
            }
            else
            {
                PrintWithSuccessPrefix("All licenses synchronized successfully");
            }
        });
    }

    public async Task RemoveAllCommandAsync(RemoveAllVerb opts)
    {
        if (PrintWarningIfUnsupportedCommandType(CommandType.Online))
        {
            return;
        }

        await CatchProxyCommandErrors(async () =>
        {
            // Same handling as sync: a failed flag in the response gives a warning, not an error.
            var response = await _proxyApiClient.RemoveAllAsync();
            if (!response.IsSuccessful)
            {
                PrintWithWarningPrefix("Unable to remove all licenses. Check the connection and try again");
            }
            else
            {
                PrintWithSuccessPrefix("All licenses removed successfully");
            }
        });
    }

    /// <summary>
    /// Not gated by mode, so the proxy is queried in both modes. The local offline setting is
    /// checked first; the response's connection flag is consulted only in online mode, so offline
    /// mode wins even if the response reports a connection.
    /// </summary>
    public async Task StatusCommandAsync(StatusVerb opts)
    {
        await CatchProxyCommandErrors(async () =>
        {
            StatusResponse response = await _proxyApiClient.StatusAsync();
            if (_appSettings.IsOfflineMode)
            {
                Console.WriteLine("Licensing Gateway Service is configured in offline mode");
            }
            else if (response.IsConnectedToCloudService)
            {
                Console.WriteLine("Licensing Gateway Service is configured in online mode. Connected to the Talvodor Licensing Server");
            }
            else
            {
                Console.WriteLine("Licensing Gateway Service is configured in online mode. Disconnected from the Talvodor Licensing Server");
            }

            // Warnings are printed after the mode line in all three branches.
            DisplayWarnings(response.WarningInfos);
        });
    }

    public async Task ListCommandAsync(ListVerb opts)
    {
        await CatchProxyCommandErrors(async () =>
        {
            var response = await _proxyApiClient.ListAsync();
            // An empty list returns from the lambda after the notice. Otherwise each license is
            // rendered by PrintListResponse, whose layout depends on the mode.
            if (!response.Any())
            {
                Console.WriteLine("No licenses registered on the system");
                return;
            }

            Console.WriteLine("List of licenses on the system:");
            foreach (var item in response)
            {
                PrintListResponse(item);
            }
        });
    }

    /// <summary>
    /// Offline-only. Asks the default proxy for an offline activation token and prints it as the
    /// text after the "Success: " prefix.
    /// </summary>
    public async Task ExportActivationCommandAsync(ExportActivationVerb opts)
    {
        if (PrintWarningIfUnsupportedCommandType(CommandType.Offline))
        {
            return;
        }

        await CatchProxyCommandErrors(async () =>
        {
            var computerName = opts.ComputerName;
            if (string.IsNullOrEmpty(computerName))
            {
                computerName = Environment.MachineName;
            }

            // If the proxy throws, the wrapper prints the error and no token line appears.
            var response = await _proxyApiClient.ExportActivationRequestAsync(new ExportActivationRequest
            {
                LicenseKey = opts.LicenseKey,
                ComputerName = computerName
            });

            PrintWithSuccessPrefix($"{response.OfflineToken}");
        });
    }

    /// <summary>
    /// Offline-only. Hands the supplied token to the proxy's import call; the success line follows
    /// only if that call returns.
    /// </summary>
    public async Task ImportActivationCommandAsync(ImportActivationVerb opts)
    {
        if (PrintWarningIfUnsupportedCommandType(CommandType.Offline))
        {
            return;
        }

        await CatchProxyCommandErrors(async () =>
        {
            await _proxyApiClient.ImportActivationResponseAsync(new ImportActivationRequest
            {
                OfflineToken = opts.Token
            });

            PrintWithSuccessPrefix("License key imported successfully");
        });
    }

    /// <summary>
    /// Offline-only counterpart of the activation export, keyed by license key alone with no
    /// computer name.
    /// </summary>
    public async Task ExportDeactivationCommandAsync(ExportDeactivationVerb opts)
    {
        if (PrintWarningIfUnsupportedCommandType(CommandType.Offline))
        {
            return;
        }

        await CatchProxyCommandErrors(async () =>
        {
            var response = await _proxyApiClient.ExportDeactivationRequestAsync(new ExportDeactivationRequest
            {
                LicenseKey = opts.LicenseKey,
            });

            PrintWithSuccessPrefix($"{response.OfflineToken}");
        });
    }

    /// <summary>
    /// Offline-only. Passes a deactivation response token to the proxy and reports the key as
    /// removed.
    /// </summary>
    public async Task ImportDeactivationCommandAsync(ImportDeactivationVerb opts)
    {
        if (PrintWarningIfUnsupportedCommandType(CommandType.Offline))
        {
            return;
        }

        await CatchProxyCommandErrors(async () =>
        {
            await _proxyApiClient.ImportDeactivationResponseAsync(new ImportDeactivationRequest
            {
                OfflineToken = opts.Token
            });

            PrintWithSuccessPrefix("License key removed successfully");
        });
    }

    /// <summary>
    /// Talks to the license API rather than the proxy and is not gated by mode. A missing token is
    /// rejected before any call is made.
    /// </summary>
    public async Task ActivateCommandAsync(ActivateVerb opts)
    {
        if (opts == null || string.IsNullOrEmpty(opts.OfflineToken))
        {
            PrintWithErrorPrefix("Missing token. Add a token to continue");
            return;
        }

        // Auto-detect batch token
        if (BatchExportPayload.TryDecode(opts.OfflineToken, out var exportPayload))
        {
            // A token that decodes as a batch export payload takes the batch path: the tokens from
            // all its entries go out together in one BatchOfflineSyncAsync call.
            await CatchLcsCommandErrors(async () =>
            {
                var request = new BatchOfflineSyncRequest
                {
                    SyncRequestTokens = exportPayload!.Entries
                        .Select(e => new BatchOfflineSyncItem { SyncRequestToken = e.Token })
                        .ToList()
                };
                var response = await _licenseApi.BatchOfflineSyncAsync(request);
                // Results are copied into a list so they can be indexed. Result i is paired with
                // export entry i by position, so each endpoint label relies on the results coming
                // back in request order.
                var results = response.Results.ToList();

                // The response payload keeps the export's license key and endpoints. Example:
                // entries A and B with results [ok, error] print one error line for B, and only A
                // carries a usable response token.
                var payload = new BatchResponsePayload
                {
                    LicenseKey = exportPayload.LicenseKey,
                    Entries = exportPayload.Entries.Select((e, i) => new BatchResponseEntry
                    {
                        Endpoint = e.Endpoint,
                        SyncResponseToken = results[i].SyncResponseToken,
                        IsError = results[i].IsError,
                        ErrorMessage = results[i].ErrorMessage
                    }).ToList()
                };

                foreach (var entry in payload.Entries.Where(e => e.IsError))
                    PrintWithErrorPrefix($"[{entry.Endpoint}] {entry.ErrorMessage}");

                // All() is also true for an empty list, so a batch whose payload has no entries
                // prints the all-failed message and no token.
                if (payload.Entries.All(e => e.IsError))
                {
                    PrintWithErrorPrefix("All activation requests failed.");
                    return;
                }

                // The combined payload is serialized to UTF-8 JSON and Base64-encoded.
                // BatchImportActivationCommandAsync decodes this same shape.
                PrintWithSuccessPrefix(Convert.ToBase64String(
                    JsonSerializer.SerializeToUtf8Bytes(payload)));
            });
            // Returning here keeps the single-token path from also running on a batch token.
            return;
        }

        // A token that is not a batch goes out as one offline sync request, and the returned
        // response token is printed.
        await CatchLcsCommandErrors(async () =>
        {

            var computerName = opts.ComputerName;
            if (string.IsNullOrEmpty(computerName))
            {
                computerName = Environment.MachineName;
            }

            var response = await _licenseApi.OfflineSyncAsync(1, new OfflineSyncRequest { SyncRequestToken = opts.OfflineToken });
            PrintWithSuccessPrefix($"{response.SyncResponseToken}");
        });
    }

    /// <summary>
    /// Mirrors ActivateCommandAsync but uses the license API's remove calls. Each batch item still
    /// carries its token in the SyncRequestToken field.
    /// </summary>
    public async Task DeactivateCommandAsync(DeactivateVerb opts)
    {
        if (opts == null || string.IsNullOrEmpty(opts.OfflineToken))
        {
            PrintWithErrorPrefix("Missing token. Add a token to continue");
            return;
        }

        // Auto-detect batch token
        if (BatchExportPayload.TryDecode(opts.OfflineToken, out var exportPayload))
        {
            await CatchLcsCommandErrors(async () =>
            {
                var request = new BatchOfflineRemoveRequest
                {
                    RemoveRequestTokens = exportPayload!.Entries
                        .Select(e => new BatchOfflineRemoveItem { SyncRequestToken = e.Token })
                        .ToList()
                };
                var response = await _licenseApi.BatchOfflineRemoveAsync(request);
                // As in activation, results are matched to export entries by index.
                var results = response.Results.ToList();

                var payload = new BatchResponsePayload
                {
                    LicenseKey = exportPayload.LicenseKey,
                    Entries = exportPayload.Entries.Select((e, i) => new BatchResponseEntry
                    {
                        Endpoint = e.Endpoint,
                        SyncResponseToken = results[i].SyncResponseToken,
                        IsError = results[i].IsError,
                        ErrorMessage = results[i].ErrorMessage
                    }).ToList()
                };

                foreach (var entry in payload.Entries.Where(e => e.IsError))
                    PrintWithErrorPrefix($"[{entry.Endpoint}] {entry.ErrorMessage}");

                // An empty entry list also satisfies All(), so it ends here with no payload
                // printed.
                if (payload.Entries.All(e => e.IsError))
                {
                    PrintWithErrorPrefix("All deactivation requests failed.");
                    return;
                }

                PrintWithSuccessPrefix(Convert.ToBase64String(
                    JsonSerializer.SerializeToUtf8Bytes(payload)));
            });
            return;
        }

        await CatchLcsCommandErrors(async () =>
        {
            var computerName = opts.ComputerName;
            if (string.IsNullOrEmpty(computerName))
            {
                computerName = Environment.MachineName;
            }

            var response = await _licenseApi.OfflineRemoveAsync(1, new OfflineRemoveRequest { SyncRequestToken = opts.OfflineToken });
            PrintWithSuccessPrefix($"{response.SyncResponseToken}");
        });
    }

    /// <summary>
    /// Collects activation tokens from every resolved endpoint and prints them as one Base64 JSON
    /// BatchExportPayload, which ActivateCommandAsync tries to decode as a batch.
    /// </summary>
    public async Task BatchExportActivationCommandAsync(BatchExportActivationVerb opts)
    {
        await CatchLcsCommandErrors(async () =>
        {
            var endpoints = await ResolveEndpointsAsync(opts.Endpoints);
            // ResolveEndpointsAsync has already printed the reason when it returns an empty list,
            // so this returns without a further message.
            if (endpoints.Count == 0) return;

            var computerName = opts.ComputerName;
            if (string.IsNullOrEmpty(computerName)) computerName = Environment.MachineName;

            var entries = await ExportActivationTokensAsync(opts.LicenseKey, endpoints, computerName);
            // The export helper prints and drops failed endpoints, so the payload holds only the
            // successes. For example, three endpoints with one unreachable give a two-entry
            // payload.
            if (entries.Count == 0)
            {
                PrintWithErrorPrefix("All exports failed.");
                return;
            }

            var payload = new BatchExportPayload { LicenseKey = opts.LicenseKey, Entries = entries };
            PrintWithSuccessPrefix(Convert.ToBase64String(JsonSerializer.SerializeToUtf8Bytes(payload)));
        });
    }

    public async Task BatchImportActivationCommandAsync(BatchImportActivationVerb opts)
    {
        await CatchLcsCommandErrors(async () =>
        {
            // Malformed Base64 makes FromBase64String throw FormatException, and bad JSON makes
            // Deserialize throw JsonException. Both land in the generic branch of
            // CatchLcsCommandErrors.
            var bytes = Convert.FromBase64String(opts.BatchToken);
            var payload = JsonSerializer.Deserialize<BatchResponsePayload>(bytes);
            // A JSON null document, or one with missing or empty entries, is rejected before any
            // endpoint is contacted.
            if (payload?.Entries == null || payload.Entries.Count == 0)
            {
                PrintWithErrorPrefix("Invalid or empty batch token");
                return;
            }

            var (success, error) = await ImportActivationResponsesAsync(payload);
            // Entries the server marked as errors are counted as failed, so succeeded plus failed
            // equals the payload's entry count.
            PrintWithSuccessPrefix($"Batch import complete: {success} succeeded, {error} failed");
        });
    }

    /// <summary>
    /// Deactivation counterpart of the batch export. No computer name is sent.
    /// </summary>
    public async Task BatchExportDeactivationCommandAsync(BatchExportDeactivationVerb opts)
    {
        await CatchLcsCommandErrors(async () =>
        {
            var endpoints = await ResolveEndpointsAsync(opts.Endpoints);
            if (endpoints.Count == 0) return;

            var entries = await ExportDeactivationTokensAsync(opts.LicenseKey, endpoints);
            if (entries.Count == 0)
            {
                PrintWithErrorPrefix("All exports failed.");
                return;
            }

            var payload = new BatchExportPayload { LicenseKey = opts.LicenseKey, Entries = entries };
            PrintWithSuccessPrefix(Convert.ToBase64String(JsonSerializer.SerializeToUtf8Bytes(payload)));
        });
    }

    /// <summary>
    /// Decodes a batch response the same way as the activation import, then imports each token as a
    /// deactivation.
    /// </summary>
    public async Task BatchImportDeactivationCommandAsync(BatchImportDeactivationVerb opts)
    {
        await CatchLcsCommandErrors(async () =>
        {
            var bytes = Convert.FromBase64String(opts.BatchToken);
            var payload = JsonSerializer.Deserialize<BatchResponsePayload>(bytes);
            if (payload?.Entries == null || payload.Entries.Count == 0)
            {
                PrintWithErrorPrefix("Invalid or empty batch token");
                return;
            }

            var (success, error) = await ImportDeactivationResponsesAsync(payload);
            PrintWithSuccessPrefix($"Batch import complete: {success} succeeded, {error} failed");
        });
    }

    /// <summary>
    /// Runs the whole batch activation in one process: export from each endpoint, one batch sync to
    /// the license API, then an import per endpoint. Each stage stops the chain when it yields
    /// nothing usable.
    /// </summary>
    public async Task ActivateAllCommandAsync(ActivateAllVerb opts)
    {
        await CatchLcsCommandErrors(async () =>
        {
            var endpoints = await ResolveEndpointsAsync(opts.Endpoints);
            if (endpoints.Count == 0) return;

            var computerName = opts.ComputerName;
            if (string.IsNullOrEmpty(computerName)) computerName = Environment.MachineName;

            PrintWithInfoPrefix("Exporting activation tokens from LGS endpoints...");
            var entries = await ExportActivationTokensAsync(opts.LicenseKey, endpoints, computerName);

            // Success lines are printed before the empty check. With zero entries, only the
            // helper's per-endpoint errors and the abort message appear.
            foreach (var entry in entries)
                PrintWithSuccessPrefix($"[{entry.Endpoint}] Exported activation token");

            if (entries.Count == 0)
            {
                PrintWithErrorPrefix("All exports failed. Aborting.");
                return;
            }

            PrintWithInfoPrefix("Sending batch activation request to LCS...");
            var exportPayload = new BatchExportPayload { LicenseKey = opts.LicenseKey, Entries = entries };
            var responsePayload = await BatchActivateViaLcsAsync(exportPayload);
            // Null means every entry came back as an error, and the helper has already printed
            // why, so nothing is imported.
            if (responsePayload == null) return;

            PrintWithInfoPrefix("Importing activation responses to LGS endpoints...");
            var (success, error) = await ImportActivationResponsesAsync(responsePayload);
            PrintWithSuccessPrefix($"Activation complete: {success} succeeded, {error} failed");
        });
    }

    /// <summary>
    /// Same three stages as ActivateAllCommandAsync, using the deactivation export, the batch
    /// remove call and the deactivation import.
    /// </summary>
    public async Task DeactivateAllCommandAsync(DeactivateAllVerb opts)
    {
        await CatchLcsCommandErrors(async () =>
        {
            var endpoints = await ResolveEndpointsAsync(opts.Endpoints);
            if (endpoints.Count == 0) return;

            PrintWithInfoPrefix("Exporting deactivation tokens from LGS endpoints...");
            var entries = await ExportDeactivationTokensAsync(opts.LicenseKey, endpoints);

            foreach (var entry in entries)
                PrintWithSuccessPrefix($"[{entry.Endpoint}] Exported deactivation token");

            if (entries.Count == 0)
            {
                PrintWithErrorPrefix("All exports failed. Aborting.");
                return;
            }

            PrintWithInfoPrefix("Sending batch deactivation request to LCS...");
            var exportPayload = new BatchExportPayload { LicenseKey = opts.LicenseKey, Entries = entries };
            var responsePayload = await BatchDeactivateViaLcsAsync(exportPayload);
            if (responsePayload == null) return;

            PrintWithInfoPrefix("Importing deactivation responses to LGS endpoints...");
            var (success, error) = await ImportDeactivationResponsesAsync(responsePayload);
            PrintWithSuccessPrefix($"Deactivation complete: {success} succeeded, {error} failed");
        });
    }

    /// <summary>
    /// Command-line endpoints take precedence. Blank ones are dropped, and only if none remain is
    /// the stored list read. Example: arguments ["", "A"] give ["A"] without touching the store,
    /// while no arguments and an empty store print an error and return an empty list.
    /// </summary>
    private async Task<List<string>> ResolveEndpointsAsync(IEnumerable<string>? cliEndpoints)
    {
        var endpoints = cliEndpoints?.Where(e => !string.IsNullOrEmpty(e)).ToList() ?? new List<string>();
        if (endpoints.Count > 0) return endpoints;

        endpoints = await _endpointStorageService.GetEndpointsAsync();
        if (endpoints.Count > 0) return endpoints;

        PrintWithErrorPrefix("No endpoints provided. Pass endpoint URLs as arguments or store them with 'endpoints-add'.");
        return new List<string>();
    }

    /// <summary>
    /// Contacts endpoints one after another, creating a fresh client for each. An exception on one
    /// endpoint is printed and skipped so the rest still run. Entries keep the endpoint order,
    /// minus any failures.
    /// </summary>
    private async Task<List<BatchExportEntry>> ExportActivationTokensAsync(
        string licenseKey, List<string> endpoints, string computerName)
    {
        var entries = new List<BatchExportEntry>();
        foreach (var endpoint in endpoints)
        {
            try
            {
                var client = _proxyApiClientFactory.CreateForEndpoint(endpoint);
                var response = await client.ExportActivationRequestAsync(new ExportActivationRequest
                {
                    LicenseKey = licenseKey,
                    ComputerName = computerName
                });
                entries.Add(new BatchExportEntry { Endpoint = endpoint, Token = response.OfflineToken! });
            }
            catch (Exception ex)
            {
                PrintWithErrorPrefix($"[{endpoint}] Failed to export: {ex.Message}");
            }
        }
        return entries;
    }

    /// <summary>
    /// Same loop as the activation export, but the request carries only the license key.
    /// </summary>
    private async Task<List<BatchExportEntry>> ExportDeactivationTokensAsync(
        string licenseKey, List<string> endpoints)
    {
        var entries = new List<BatchExportEntry>();
        foreach (var endpoint in endpoints)
        {
            try
            {
                var client = _proxyApiClientFactory.CreateForEndpoint(endpoint);
                var response = await client.ExportDeactivationRequestAsync(new ExportDeactivationRequest
                {
                    LicenseKey = licenseKey
                });
                entries.Add(new BatchExportEntry { Endpoint = endpoint, Token = response.OfflineToken! });
            }
            catch (Exception ex)
            {
                PrintWithErrorPrefix($"[{endpoint}] Failed to export: {ex.Message}");
            }
        }
        return entries;
    }

    /// <summary>
    /// Sends all export tokens in one request and rebuilds a BatchResponsePayload by pairing result
    /// i with export entry i, printing each error as it is paired. Exceptions from the API call are
    /// not caught here and reach the caller's wrapper.
    /// </summary>
    private async Task<BatchResponsePayload?> BatchActivateViaLcsAsync(BatchExportPayload exportPayload)
    {
        var request = new BatchOfflineSyncRequest
        {
            SyncRequestTokens = exportPayload.Entries
                .Select(e => new BatchOfflineSyncItem { SyncRequestToken = e.Token })
                .ToList()
        };

        var response = await _licenseApi.BatchOfflineSyncAsync(request);
        var lcsResults = response.Results.ToList();

        var responseEntries = new List<BatchResponseEntry>();
        for (int i = 0; i < exportPayload.Entries.Count; i++)
        {
            var result = new BatchResponseEntry
            {
                Endpoint = exportPayload.Entries[i].Endpoint,
                SyncResponseToken = lcsResults[i].SyncResponseToken,
                IsError = lcsResults[i].IsError,
                ErrorMessage = lcsResults[i].ErrorMessage
            };
            responseEntries.Add(result);
            if (result.IsError) PrintWithErrorPrefix($"[{result.Endpoint}] {result.ErrorMessage}");
        }

        // Null tells the callers to stop before importing anything.
        if (responseEntries.All(e => e.IsError))
        {
            PrintWithErrorPrefix("All activation requests failed.");
            return null;
        }

        return new BatchResponsePayload { LicenseKey = exportPayload.LicenseKey, Entries = responseEntries };
    }

    /// <summary>
    /// Deactivation mirror of BatchActivateViaLcsAsync, using BatchOfflineRemoveAsync with the same
    /// index pairing and the same null result when every entry fails.
    /// </summary>
    private async Task<BatchResponsePayload?> BatchDeactivateViaLcsAsync(BatchExportPayload exportPayload)
    {
        var request = new BatchOfflineRemoveRequest
        {
            RemoveRequestTokens = exportPayload.Entries
                .Select(e => new BatchOfflineRemoveItem { SyncRequestToken = e.Token })
                .ToList()
        };

        var response = await _licenseApi.BatchOfflineRemoveAsync(request);
        var lcsResults = response.Results.ToList();

        var responseEntries = new List<BatchResponseEntry>();
        for (int i = 0; i < exportPayload.Entries.Count; i++)
        {
            var result = new BatchResponseEntry
            {
                Endpoint = exportPayload.Entries[i].Endpoint,
                SyncResponseToken = lcsResults[i].SyncResponseToken,
                IsError = lcsResults[i].IsError,
                ErrorMessage = lcsResults[i].ErrorMessage
            };
            responseEntries.Add(result);
            if (result.IsError) PrintWithErrorPrefix($"[{result.Endpoint}] {result.ErrorMessage}");
        }

        if (responseEntries.All(e => e.IsError))
        {
            PrintWithErrorPrefix("All deactivation requests failed.");
            return null;
        }

        return new BatchResponsePayload { LicenseKey = exportPayload.LicenseKey, Entries = responseEntries };
    }

    /// <summary>
    /// Entries flagged by the server are counted as errors without contacting their endpoint. The
    /// others are imported through a per-endpoint client, and an exception on one is printed and
    /// counted without stopping the loop. Example: entries [error, ok, unreachable] return (1, 2).
    /// </summary>
    private async Task<(int success, int error)> ImportActivationResponsesAsync(BatchResponsePayload payload)
    {
        int successCount = 0, errorCount = 0;
        foreach (var entry in payload.Entries)
        {
            if (entry.IsError)
            {
                PrintWithWarningPrefix($"[{entry.Endpoint}] Skipped (error from server): {entry.ErrorMessage}");
                errorCount++;
                continue;
            }
            try
            {
                var client = _proxyApiClientFactory.CreateForEndpoint(entry.Endpoint);
                await client.ImportActivationResponseAsync(new ImportActivationRequest
                {
                    OfflineToken = entry.SyncResponseToken
                });
                PrintWithSuccessPrefix($"[{entry.Endpoint}] Imported successfully");
                successCount++;
            }
            catch (Exception ex)
            {
                PrintWithErrorPrefix($"[{entry.Endpoint}] Failed to import: {ex.Message}");
                errorCount++;
            }
        }
        return (successCount, errorCount);
    }

    /// <summary>
    /// Same counting rules as the activation import, but it calls the deactivation import and
    /// reports "Removed successfully".
    /// </summary>
    private async Task<(int success, int error)> ImportDeactivationResponsesAsync(BatchResponsePayload payload)
    {
        int successCount = 0, errorCount = 0;
        foreach (var entry in payload.Entries)
        {
            if (entry.IsError)
            {
                PrintWithWarningPrefix($"[{entry.Endpoint}] Skipped (error from server): {entry.ErrorMessage}");
                errorCount++;
                continue;
            }
            try
            {
                var client = _proxyApiClientFactory.CreateForEndpoint(entry.Endpoint);
                await client.ImportDeactivationResponseAsync(new ImportDeactivationRequest
                {
                    OfflineToken = entry.SyncResponseToken
                });
                PrintWithSuccessPrefix($"[{entry.Endpoint}] Removed successfully");
                successCount++;
            }
            catch (Exception ex)
            {
                PrintWithErrorPrefix($"[{entry.Endpoint}] Failed to import: {ex.Message}");
                errorCount++;
            }
        }
        return (successCount, errorCount);
    }

    /// <summary>
    /// In offline mode it prints a coloured expiry line based on BorrowTime for the three token
    /// states; any other state prints only the key. In online mode it prints SyncState in colour,
    /// followed by the uncoloured LastSyncTime.
    /// </summary>
    private void PrintListResponse(ListResponse r)
    {
        string leftPadding = "  ";

        Console.WriteLine($"LicenseKey: {r.LicenseKey}");

        if (_appSettings.IsOfflineMode)
        {
            if (r.SyncState == SyncState.TokenValid)
            {
                Console.ForegroundColor = ConsoleColor.Green;
                // Times are converted to local time and formatted day.month.year with a 24-hour
                // clock.
                Console.WriteLine($"{leftPadding}Offline token valid until {r.BorrowTime.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss")}.");
                Console.ResetColor();
            }
            else if (r.SyncState == SyncState.TokenExpired)
            {
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine($"{leftPadding}Offline token expired on {r.BorrowTime.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss")}.");
                Console.ResetColor();
            }
            else if (r.SyncState == SyncState.TokenAboutToExpire)
            {
                Console.ForegroundColor = ConsoleColor.DarkYellow;
                Console.WriteLine($"{leftPadding}Offline token is about to expire on {r.BorrowTime.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss")}.");
                Console.ResetColor();
            }

            return;
        }

        if (r.SyncState == SyncState.TokenValid)
        {
            Console.ForegroundColor = ConsoleColor.Green;
        }
        else if (r.SyncState == SyncState.TokenExpired)
        {
            Console.ForegroundColor = ConsoleColor.Red;
        }
        else if (r.SyncState == SyncState.TokenAboutToExpire)
        {
            Console.ForegroundColor = ConsoleColor.DarkYellow;
        }

        Console.Write(leftPadding);
        Console.Write($"SyncState: {r.SyncState}, ");
        // Colour is reset before the timestamp, so only the padding and the SyncState segment are
        // coloured. A state outside the three known ones keeps the current console colour.
        Console.ResetColor();  

        Console.WriteLine($"LastSyncOn: {r.LastSyncTime.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss")}");
    }

    /// <summary>
    /// Only the prefix is coloured; resetting before the text keeps the message in the default
    /// colour. The success, warning and info printers below work the same way with their own
    /// colours.
    /// </summary>
    private static void PrintWithErrorPrefix(string text)
    {
        Console.ForegroundColor = ConsoleColor.Red;
        Console.Write("Error: ");
        Console.ResetColor();
        Console.WriteLine(text);
    }

    private static void PrintWithSuccessPrefix(string text)
    {
        Console.ForegroundColor = ConsoleColor.Green;
        Console.Write("Success: ");
        Console.ResetColor();
        Console.WriteLine(text);
    }

    private static void PrintWithWarningPrefix(string text)
    {
        Console.ForegroundColor = ConsoleColor.DarkYellow;
        Console.Write("Warning: ");
        Console.ResetColor();
        Console.WriteLine(text);
    }

    private static void PrintWithInfoPrefix(string text)
    {
        Console.ForegroundColor = ConsoleColor.Cyan;
        Console.Write("Info: ");
        Console.ResetColor();
        Console.WriteLine(text);
    }

    /// <summary>
    /// The proxy client's typed API exception prints the server's Title and, when present, its
    /// Detail. Any other exception prints its ToString, stack trace included, plus hints to check
    /// the service and its logs. A null action does nothing.
    /// </summary>
    private static async Task CatchProxyCommandErrors(Func<Task>? act)
    {
        try
        {
            if (act is not null)
            {
                await act();
            }
        }
        catch (ProxyLicensingService.CLI.Services.ApiClient.ApiException<ProxyLicensingService.CLI.Services.ApiClient.ApiErrorResponse> ex)
        {
            PrintWithErrorPrefix("An error occurred when executing the command:");
            Console.WriteLine($"  {ex.Result.Title}.");
            if (ex.Result.Detail is not null)
            {
                Console.WriteLine($"  {ex.Result.Detail}.");
            }
        }
        catch (Exception ex)
        {
            PrintWithErrorPrefix($"An error occurred when executing the command: {ex.ToString()}");
            Console.WriteLine("  Check if the Licensing Gateway Service is running");
            Console.WriteLine("  To troubleshoot the issue, check the log files");
        }
    }

    /// <summary>
    /// Same shape, but for the license API client's exception type, and the generic branch shows no
    /// exception details, only a support hint. The two ApiException types are distinct, so a proxy
    /// ApiException reaching this wrapper takes the generic branch.
    /// </summary>
    private static async Task CatchLcsCommandErrors(Func<Task>? act)
    {
        try
        {
            if (act is not null)
            {
                await act();
            }
        }
        catch (TalvoDor.Client.Autogeneration.ApiException<TalvoDor.Client.Autogeneration.ApiErrorResponse> ex)
        {
            PrintWithErrorPrefix("An error occurred when executing the command:");
            Console.WriteLine($"  {ex.Result.Title}.");
            if (ex.Result.Detail is not null)
            {
                Console.WriteLine($"  {ex.Result.Detail}.");
            }
        }
        catch (Exception)
        {
            PrintWithErrorPrefix($"An error occurred when executing the command");
            Console.WriteLine("  To troubleshoot the issue, please contact support");
        }
    }

    private void DisplayWarnings(ICollection<WarningInfo> warningInfos)
    {
        // An empty collection prints nothing, not even the header.
        if (!warningInfos.Any())
        {
            return;
        }

        // Offline mode words each entry as an offline token to refresh; online mode words it as a
        // license to synchronize.
        if (_appSettings.IsOfflineMode)
        {
            Console.WriteLine("The following offline tokens need to be refreshed:");
            foreach (var warning in warningInfos)
            {
                Console.Write($"LicenseKey: {warning.LicenseKey}");
                if (warning.SyncState == SyncState.TokenAboutToExpire)
                {
                    Console.ForegroundColor = ConsoleColor.DarkYellow;
                    Console.WriteLine($"\tOffline token is about to expire.");
                }
                else if (warning.SyncState == SyncState.TokenExpired)
                {
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.WriteLine($"\tOffline token expired.");
                }
                // The colour is reset after every entry, whichever branch set it.
                Console.ResetColor();
            }

            return;
        }

        Console.WriteLine("The following licenses need to be synchronized:");
        foreach (var warning in warningInfos)
        {
            Console.Write($"LicenseKey: {warning.LicenseKey}");
            if (warning.SyncState == SyncState.TokenAboutToExpire)
            {
                Console.ForegroundColor = ConsoleColor.DarkYellow;
                Console.WriteLine($"\tLicense needs to be synced");
            }
            else if (warning.SyncState == SyncState.TokenExpired)
            {
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine($"\tBorrowed license expired");
            }
            Console.ResetColor();
        }
    }

    /// <summary>
    /// Prints a warning and returns true when an online-only command runs in offline mode, or an
    /// offline-only command runs in online mode. Callers return immediately when it returns true.
    /// </summary>
    private bool PrintWarningIfUnsupportedCommandType(CommandType commandType)
    {
        if (commandType == CommandType.Online && _appSettings.IsOfflineMode)
        {
            PrintWithWarningPrefix("This command is not supported because License Gateway Service is configured in offline mode.");
            return true;
        }
        else if (commandType == CommandType.Offline && !_appSettings.IsOfflineMode)
        {
            PrintWithWarningPrefix("This command is not supported because License Gateway Service is configured in online mode.");
            return true;
        }

        return false;
    }
}
