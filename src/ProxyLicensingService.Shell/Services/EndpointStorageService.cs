/*
 * Keeps the list of stored endpoint URLs in the Endpoints array of a JSON settings file. Reads
 * come from the bound AppSettingsOptions, while AddEndpointAsync and RemoveEndpointAsync load the
 * file at the constructor's path as a JsonObject, change the array and write the whole file back.
 * Both write paths first normalize the input through NormalizeEndpoint and compare entries as
 * absolute URIs, ignoring case, so textual variants of one address count as the same endpoint. A
 * malformed URL surfaces as an ArgumentException, while a duplicate or a missing match comes back
 * as a false result with a message.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization.Metadata;
using Microsoft.Extensions.Options;
using ProxyLicensingService.Shell.Startup.Options;

namespace ProxyLicensingService.Shell.Services;

public class EndpointStorageService : IEndpointStorageService
{
    /// <summary>
    /// Source for reads only; writes go to the file, not through this object.
    /// </summary>
    private readonly IOptions<AppSettingsOptions> _appSettings;
    /// <summary>
    /// The file both write methods read and overwrite; it must already exist, since loading reads
    /// it unconditionally.
    /// </summary>
    private readonly string _appSettingsFilePath;

    public EndpointStorageService(IOptions<AppSettingsOptions> appSettings, string appSettingsFilePath)
    {
        _appSettings = appSettings;
        _appSettingsFilePath = appSettingsFilePath;
    }

    /// <summary>
    /// Returns a new list with null and empty entries dropped; a missing Endpoints setting yields
    /// an empty list rather than null.
    /// </summary>
    public Task<List<string>> GetEndpointsAsync()
    {
        var endpoints = _appSettings.Value.Endpoints ?? new List<string>();
        return Task.FromResult(endpoints.Where(s => !string.IsNullOrEmpty(s)).ToList());
    }

    /// <summary>
    /// Returns (true, null) after appending and saving, or (false, message) without touching the
    /// file when an equal URI is already stored.
    /// </summary>
    public async Task<(bool success, string? message)> AddEndpointAsync(string endpoint)
    {
        var normalizedEndpoint = NormalizeEndpoint(endpoint);

        var root = await LoadJsonAsync(_appSettingsFilePath);
        var endpointsArray = root["Endpoints"] as JsonArray;

        // Creates the array when the file has no Endpoints property, or when that property holds
        // something other than an array, so the first add works on a fresh file.
        if (endpointsArray == null)
        {
            endpointsArray = new JsonArray();
            root["Endpoints"] = endpointsArray;
        }

        // Parses every stored non-empty entry as an absolute URI; an entry that is not one makes
        // the Uri constructor throw and aborts the add before anything is saved.
        var existingEndpoints = endpointsArray
            .Select(n => n?.GetValue<string>())
            .Where(s => !string.IsNullOrEmpty(s))
            .Select(s => new Uri(s!, UriKind.Absolute))
            .ToList();

        var newUri = new Uri(normalizedEndpoint, UriKind.Absolute);
        var exists = existingEndpoints.Any(u =>
            Uri.Compare(u, newUri, UriComponents.AbsoluteUri, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0);

        if (exists)
            return (false, "Endpoint already exists.");

        // Stores the normalized text, not the raw input, and appends it at the end of the array.
        endpointsArray.Add(normalizedEndpoint);
        await SaveJsonAsync(_appSettingsFilePath, root);
        return (true, null);
    }

    /// <summary>
    /// Removes only the first entry that matches as a URI; stored entries that cannot be parsed are
    /// skipped here instead of failing the call.
    /// </summary>
    public async Task<(bool success, string? message)> RemoveEndpointAsync(string endpoint)
    {
        var normalizedEndpoint = NormalizeEndpoint(endpoint);
        var targetUri = new Uri(normalizedEndpoint, UriKind.Absolute);

        var root = await LoadJsonAsync(_appSettingsFilePath);
        var endpointsArray = root["Endpoints"] as JsonArray;

        // With no Endpoints array there is nothing to remove, so the file is left unwritten.
        if (endpointsArray == null)
            return (false, "Endpoints array not found.");

        // Stays -1 when the loop finds no match, which the check below turns into a not-found
        // result.
        var index = -1;
        for (int i = 0; i < endpointsArray.Count; i++)
        {
            var value = endpointsArray[i]?.GetValue<string>();
            if (string.IsNullOrEmpty(value)) continue;

            if (Uri.TryCreate(value, UriKind.Absolute, out var uri) &&
                Uri.Compare(uri, targetUri, UriComponents.AbsoluteUri, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0)
            {
                index = i;
                break;
            }
        }

        if (index < 0)
            return (false, "Endpoint not found.");

        endpointsArray.RemoveAt(index);
        await SaveJsonAsync(_appSettingsFilePath, root);
        return (true, null);
    }

    private static string NormalizeEndpoint(string endpoint)
    {
        if (!Uri.TryCreate(endpoint, UriKind.Absolute, out var uri) ||
            (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
        {
            throw new ArgumentException($"'{endpoint}' is not a valid HTTP or HTTPS URL.");
        }

        return uri.ToString();
    }

    /// <summary>
    /// A file whose root is the JSON literal null yields an empty object. A root that is an array
    /// or another non-object value makes AsObject throw, and text that is not valid JSON makes
    /// Parse throw.
    /// </summary>
    private static async Task<JsonObject> LoadJsonAsync(string path)
    {
        var json = await File.ReadAllTextAsync(path);
        var node = JsonNode.Parse(json)?.AsObject();
        if (node == null)
            node = new JsonObject();
        return node;
    }

    /// <summary>
    /// Overwrites the whole file with indented JSON built from the in-memory tree, so only the data
    /// survives, not the original layout.
    /// </summary>
    private static async Task SaveJsonAsync(string path, JsonObject root)
    {
        var options = new JsonSerializerOptions { WriteIndented = true, TypeInfoResolver = new DefaultJsonTypeInfoResolver() };
        await File.WriteAllTextAsync(path, root.ToJsonString(options));
    }
}
