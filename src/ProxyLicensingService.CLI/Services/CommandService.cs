/*
 * Turns each parsed command into a call on IProxyApiClient and prints the outcome to the console
 * in coloured text. Mode-bound commands first call PrintWarningIfUnsupportedCommandType. It
 * compares the command's CommandType with IsOfflineMode from the shared read-only settings and, on
 * a mismatch, stops the command with a warning. The remaining work runs inside
 * CatchGenericCommandErrors, so client failures become printed messages instead of exceptions
 * reaching the caller. Status and list skip the mode check and take their wording from the same
 * offline flag.
 */
using Microsoft.Extensions.Options;
using ProxyLicensingService.CLI.Logic.Verbs;
using ProxyLicensingService.CLI.Services.ApiClient;
using ProxyLicensingService.CLI.Startup.Options;
using AddLicenseRequest = ProxyLicensingService.CLI.Services.ApiClient.AddLicenseRequest;
using RemoveLicenseRequest = ProxyLicensingService.CLI.Services.ApiClient.RemoveLicenseRequest;

namespace ProxyLicensingService.CLI.Services;

public class CommandService : ICommandService
{
    private readonly IProxyApiClient _proxyApiClient;
    /// <summary>
    /// IsOfflineMode here decides which commands may run and how list and status output is worded.
    /// </summary>
    private readonly AppSettingsOptions _appSettings;

    public CommandService(
        IProxyApiClient proxyApiClient,
        IOptions<AppSettingsOptions> appSettingsOptions)
    {
        _proxyApiClient = proxyApiClient;
        // Only Value is kept. Every mode check and wording choice below reads this object.
        _appSettings = appSettingsOptions.Value;
    }

    /// <summary>
    /// Online only: registers a license key with the service under a computer name. When -n is not
    /// given, the name defaults to this machine's name.
    /// </summary>
    public async Task AddCommandAsync(AddVerb opts)
    {
        // The mode check runs first, so in offline mode nothing is sent and only the warning is
        // printed.
        if (PrintWarningIfUnsupportedCommandType(CommandType.Online))
        {
            return;
        }

        await CatchGenericCommandErrors(async () =>
        {
            var computerName = opts.ComputerName;

            // A null value (option absent) and an empty string both fall back to
            // Environment.MachineName.
            if (string.IsNullOrEmpty(computerName))
            {
                computerName = Environment.MachineName;
            }

            await _proxyApiClient.AddAsync(new AddLicenseRequest()
            {
                LicenseKey = opts.LicenseKey,
                ComputerName = computerName
            });

            // Reached only when AddAsync returns without throwing. Any exception skips this line
            // and is reported by the wrapper.
            PrintWithSuccessPrefix("License key added successfully");
        });
    }

    /// <summary>
    /// Online-only removal of one key. The verb types are written with Parsing.Verbs because this
    /// file imports only Logic.Verbs.
    /// </summary>
    public async Task RemoveCommandAsync(Parsing.Verbs.RemoveVerb opts)
    {
        if (PrintWarningIfUnsupportedCommandType(CommandType.Online))
        {
            return;
        }

        // This check comes after the mode check and before the error wrapper. A missing key, or a
        // null opts object, prints an error without contacting the service.
        if (opts == null || string.IsNullOrEmpty(opts.LicenseKey))
        {
            PrintWithErrorPrefix("Missing license key. Add a valid license key to continue");
            return;
        }

        await CatchGenericCommandErrors(async () =>
        {
            await _proxyApiClient.RemoveAsync(new RemoveLicenseRequest()
            {
                LicenseKey = opts.LicenseKey
            });

            PrintWithSuccessPrefix("License key removed successfully");
        });
    }

    public async Task SyncCommandAsync(Parsing.Verbs.SyncVerb opts)
    {
        if (PrintWarningIfUnsupportedCommandType(CommandType.Online))
        {
            return;
        }

        await CatchGenericCommandErrors(async () =>
        {
            var response = await _proxyApiClient.SyncAsync();

            // IsSuccessful false means the call returned but reported failure, so a warning is
            // printed rather than an error. Exceptions still go to the generic error output.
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

    /// <summary>
    /// Follows the same pattern as SyncCommandAsync, but removes every license through
    /// RemoveAllAsync.
    /// </summary>
    public async Task RemoveAllCommandAsync(Parsing.Verbs.RemoveAllVerb opts)
    {
        if (PrintWarningIfUnsupportedCommandType(CommandType.Online))
        {
            return;
        }

        await CatchGenericCommandErrors(async () =>
        {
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
    /// Runs in both modes, so there is no mode check. The service is queried first, so if it cannot
    /// be reached only the generic error is printed, even in offline mode.
    /// </summary>
    public async Task StatusCommandAsync(Parsing.Verbs.StatusVerb opts)
    {
        await CatchGenericCommandErrors(async () =>
        {
            var status = await _proxyApiClient.StatusAsync();

            // The mode line comes from local settings, not from the response.
            // IsConnectedToCloudService is read only in online mode.
            if (_appSettings.IsOfflineMode)
            {
                Console.WriteLine("Licensing Gateway Service is configured in offline mode");
            }
            else
            {
                Console.WriteLine(status.IsConnectedToCloudService
                    ? "Licensing Gateway Service is configured in online mode. Connected to the Talvodor Licensing Server"
                    : "Licensing Gateway Service is configured in online mode. Disconnected from the Talvodor Licensing Server");
            }
            
            DisplayWarnings(status.WarningInfos);
        });
    }

    /// <summary>
    /// Runs in both modes. PrintListResponse picks the wording for each license from the offline
    /// flag.
    /// </summary>
    public async Task ListCommandAsync(ListVerb opts)
    {
        await CatchGenericCommandErrors(async () =>
        {
            var response = await _proxyApiClient.ListAsync();

            // An empty list prints one line and returns, so the heading below appears only when
            // there is at least one license.
            if (response.Any() == false)
            {
                Console.WriteLine("No licenses registered on the system");
                return;
            }

            Console.WriteLine("List of licenses on the system:");
            foreach (var license in response)
            {
                PrintListResponse(license);
            }
        });
    }

    /// <summary>
    /// Offline only: asks the service for an activation request token for the key and computer
    /// name, then prints the token after the Success prefix.
    /// </summary>
    public async Task ExportActivationCommandAsync(Parsing.Verbs.ExportActivationVerb opts)
    {
        if (PrintWarningIfUnsupportedCommandType(CommandType.Offline))
        {
            return;
        }

        await CatchGenericCommandErrors(async () =>
        {
            var computerName = opts.ComputerName;

            if (string.IsNullOrEmpty(computerName))
            {
                computerName = Environment.MachineName;
            }

            var response =
                await _proxyApiClient.ExportActivationRequestAsync(new ExportActivationRequest
                {
                    LicenseKey = opts.LicenseKey,
                    ComputerName = computerName
                });

            // A null token prints the prefix followed by an empty line instead of failing.
            PrintWithSuccessPrefix(response.OfflineToken ?? string.Empty);
        });
    }

    /// <summary>
    /// Offline only: passes the response token from the command line to the service unchanged.
    /// </summary>
    public async Task ImportActivationCommandAsync(Parsing.Verbs.ImportActivationVerb opts)
    {
        if (PrintWarningIfUnsupportedCommandType(CommandType.Offline))
        {
            return;
        }

        await CatchGenericCommandErrors(async () =>
        {
            await _proxyApiClient.ImportActivationResponseAsync(new ImportActivationRequest
            {
                OfflineToken = opts.Token
            });

            PrintWithSuccessPrefix($"License key imported successfully");
        });
    }

    /// <summary>
    /// Offline-only counterpart of ExportActivationCommandAsync for deactivation. Only the key is
    /// sent, with no computer name.
    /// </summary>
    public async Task ExportDeactivationCommandAsync(Parsing.Verbs.ExportDeactivationVerb opts)
    {
        if (PrintWarningIfUnsupportedCommandType(CommandType.Offline))
        {
            return;
        }

        await CatchGenericCommandErrors(async () =>
        {
            var response = await _proxyApiClient.ExportDeactivationRequestAsync(
                new ExportDeactivationRequest()
                {
                    LicenseKey = opts.LicenseKey,
                }
            );

            PrintWithSuccessPrefix(response.OfflineToken ?? string.Empty);
        });
    }

    public async Task ImportDeactivationCommandAsync(Parsing.Verbs.ImportDeactivationVerb opts)
    {
        if (PrintWarningIfUnsupportedCommandType(CommandType.Offline))
        {
            return;
        }

        await CatchGenericCommandErrors(async () =>
        {
            await _proxyApiClient.ImportDeactivationResponseAsync(new ImportDeactivationRequest()
            {
                OfflineToken = opts.Token
            });

            PrintWithSuccessPrefix($"License key removed successfully");
        });
    }

    /// <summary>
    /// Prints one license: the key line, then an indented line whose form depends on the mode.
    /// Offline mode shows the token's expiry time for the three known states. Online mode shows the
    /// sync state and the last sync time. Times are converted to local time and formatted as
    /// dd.MM.yyyy HH:mm:ss.
    /// </summary>
    private void PrintListResponse(ListResponse r)
    {
        var leftPadding = "  ";
        
        Console.WriteLine($"LicenseKey: {r.LicenseKey}");
        
        if (_appSettings.IsOfflineMode)
        {
            
            // The valid and expired branches return early, while the about-to-expire branch runs
            // to the end of the method. Any other state prints only the key line in offline mode.
            if (r.SyncState == SyncState.TokenValid)
            {
                Console.ForegroundColor = ConsoleColor.Green;
                Console.WriteLine($"{leftPadding}Offline token valid until {r.BorrowTime.ToLocalTime():dd.MM.yyyy HH:mm:ss}.");
                Console.ResetColor();
                return;
            }
            
            if (r.SyncState == SyncState.TokenExpired)
            {
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine($"{leftPadding}Offline token expired on {r.BorrowTime.ToLocalTime():dd.MM.yyyy HH:mm:ss}.");
                Console.ResetColor();
                return;
            }
            
            if (r.SyncState == SyncState.TokenAboutToExpire)
            {
                Console.ForegroundColor = ConsoleColor.DarkYellow;
                Console.WriteLine($"{leftPadding}Offline token is about to expire on {r.BorrowTime.ToLocalTime():dd.MM.yyyy HH:mm:ss}.");
                Console.ResetColor();
            }
        }
        else
        {
            // Only the three known states get a colour. Any other state prints in the current
            // console colour.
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
            
            Console.Write($"{leftPadding}SyncState: {r.SyncState}, ");
            // The reset sits between the two writes, so only the SyncState part is coloured and
            // LastSyncOn follows on the same line in the default colour.
            Console.ResetColor();
            Console.WriteLine($"LastSyncOn: {r.LastSyncTime.ToLocalTime():dd.MM.yyyy HH:mm:ss}");
        }
    }

    /// <summary>
    /// Colours only the word "Error: " and resets before the message, so the text itself uses the
    /// default colour. The success and warning helpers follow the same pattern.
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

    /// <summary>
    /// Runs a command body and turns any exception into console output, so no command method throws
    /// back to CommandLineApp. A null delegate does nothing.
    /// </summary>
    private static async Task CatchGenericCommandErrors(Func<Task>? act)
    {
        try
        {
            if (act != null)
            {
                await act();
            }
        }
        catch (ApiException<ApiErrorResponse> apiException)
        {
            // An error body from the service prints its Title, and its Detail when that is not
            // null. Each is indented and ends with a period.
            PrintWithErrorPrefix("An error occurred when executing the command:");
            Console.WriteLine($"  {apiException.Result.Title}.");

            if (apiException.Result.Detail != null)
            {
                Console.WriteLine($"  {apiException.Result.Detail}.");
            }
        }
        catch (Exception)
        {
            // Any other exception, such as the service being unreachable, prints a fixed hint and
            // does not show the exception itself. This catch must stay after the typed one,
            // because C# rejects a general catch placed before a more specific one.
            PrintWithErrorPrefix("An error occurred when executing the command");
            Console.WriteLine("  Check if the Licensing Gateway Service is running");
            Console.WriteLine("  To troubleshoot the issue, check the log files");
        }
    }

    /// <summary>
    /// Lists the licenses that need attention, worded for the current mode. An empty collection
    /// prints nothing, not even the heading.
    /// </summary>
    private void DisplayWarnings(ICollection<WarningInfo> warningInfos)
    {
        if (!warningInfos.Any())
        {
            return;
        }

        if (_appSettings.IsOfflineMode)
        {
            Console.WriteLine("The following offline tokens need to be refreshed:");
            foreach (var w in warningInfos)
            {
                // Write keeps the cursor on the same line, so the state message follows the key
                // after a tab.
                Console.Write($"LicenseKey: {w.LicenseKey}");

                if (w.SyncState == SyncState.TokenAboutToExpire)
                {
                    Console.ForegroundColor = ConsoleColor.DarkYellow;
                    Console.WriteLine("\tOffline token is about to expire.");
                }
                else if (w.SyncState == SyncState.TokenExpired)
                {
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.WriteLine("\tOffline token expired.");
                }
                // The colour is reset after every entry, so the next key line starts in the
                // default colour.
                Console.ResetColor();
            }
        }
        else
        {
            Console.WriteLine("The following licenses need to be synchronized:");
            foreach (var w in warningInfos)
            {
                Console.Write($"LicenseKey: {w.LicenseKey}");

                if (w.SyncState == SyncState.TokenAboutToExpire)
                {
                    Console.ForegroundColor = ConsoleColor.DarkYellow;
                    Console.WriteLine($"\tLicense needs to be synced");
                }
                else if (w.SyncState == SyncState.TokenExpired)
                {
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.WriteLine("\tBorrowed license expired");
                }
                Console.ResetColor();
            }
        }
    }

    /// <summary>
    /// Returns true when the command must not run, after printing why; callers return at once on
    /// true. For example, with IsOfflineMode true, CommandType.Online prints a warning and returns
    /// true, while CommandType.Offline returns false.
    /// </summary>
    private bool PrintWarningIfUnsupportedCommandType(CommandType commandType)
    {
        if (commandType == CommandType.Online && _appSettings.IsOfflineMode)
        {
            PrintWithWarningPrefix("This command is not supported because License Gateway Service is configured in offline mode.");
            return true;
        }

        if (commandType == CommandType.Offline && !_appSettings.IsOfflineMode)
        {
            PrintWithWarningPrefix("This command is not supported because License Gateway Service is configured in online mode.");
            return true;
        }

        return false;
    }
}

/// <summary>
/// The service mode a command needs. It is used only as the argument to
/// PrintWarningIfUnsupportedCommandType.
/// </summary>
public enum CommandType
{
    Online,
    Offline
}
