using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using ProxyLicensingService.LicensingAPI;

namespace Security.Tests;

// Shared helpers for tests that start the project's built programs on loopback.
public static class TestHosts
{
    public static string RepoRoot { get; } = FindRepoRoot();

    // The test assembly runs from bin/<Configuration>/<tfm>/; the referenced programs are built the same way.
    public static string Configuration { get; } = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent!.Name;

    public static string TargetFramework { get; } = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Name;

    // Path of a built program: <repo>/<projectFolder>/bin/<Configuration>/<tfm>/<assemblyName>.dll
    public static string BuiltDll(string projectFolder, string assemblyName) =>
        Path.Combine(RepoRoot, projectFolder, "bin", Configuration, TargetFramework, assemblyName + ".dll");

    /// <summary>
    /// The OS picks an unused loopback port. It is released before returning, and the caller's
    /// program binds it later.
    /// </summary>
    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // Starts the gateway pointed at the stand-in's URL; Dispose stops it and deletes its temporary folder.
    public static Gateway StartGateway(string standInUrl, bool isOfflineMode = false) => new(standInUrl, isOfflineMode);

    // Starts `dotnet <dll> <args>` with extra environment variables; Dispose kills it.
    public static RunningProgram Start(string dll, string args, IDictionary<string, string>? environment = null, string? workingDirectory = null)
    {
        // The dll path is quoted for paths with spaces. Args are passed raw, so callers quote
        // their own arguments, as with \"\".
        var info = new ProcessStartInfo("dotnet", $"\"{dll}\" {args}")
        {
            WorkingDirectory = workingDirectory ?? Path.GetDirectoryName(dll)!,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            RedirectStandardInput = true,
            UseShellExecute = false,
        };
        // The child inherits the test process's environment. These entries override variables of
        // the same name.
        foreach (var (key, value) in environment ?? new Dictionary<string, string>())
            info.Environment[key] = value;
        return new RunningProgram(Process.Start(info)!);
    }

    // The gateway's own services, as its Startup registers them, with its database in dataDirectory.
    public static IServiceCollection GatewayServices(string dataDirectory)
    {
        var configuration = new ConfigurationBuilder().AddInMemoryCollection([new KeyValuePair<string, string?>("DataDirectory", dataDirectory)]).Build();
        var services = new ServiceCollection().AddLogging();
        // Only ConfigureServices is used, and it must not need the first constructor argument,
        // which is null here.
        new Startup(null!, configuration).ConfigureServices(services);
        return services;
    }

    private static string FindRepoRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        // Walks up from the test's base directory and throws if the root is reached without
        // finding Security.sln.
        while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Security.sln")))
            dir = dir.Parent;
        return dir?.FullName ?? throw new InvalidOperationException("Security.sln not found above " + AppContext.BaseDirectory);
    }
}

public sealed class RunningProgram : IDisposable
{
    private readonly StringBuilder _output = new();

    public Process Process { get; }

    /// <summary>
    /// Output events arrive on other threads, hence the lock on every read and append.
    /// </summary>
    public string Output { get { lock (_output) return _output.ToString(); } }

    public RunningProgram(Process process)
    {
        Process = process;
        // Stdout and stderr go into one buffer in arrival order. Null Data marks the end of a
        // stream.
        process.OutputDataReceived += (_, e) => { if (e.Data != null) lock (_output) _output.AppendLine(e.Data); };
        process.ErrorDataReceived += (_, e) => { if (e.Data != null) lock (_output) _output.AppendLine(e.Data); };
        // Started after the handlers are attached. Reading continuously keeps the child from
        // blocking on a full pipe.
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
    }

    // Waits until the URL gives any HTTP answer; fails early when the program has exited.
    public async Task WaitForUrlAsync(string url, int timeoutSeconds = 60)
    {
        using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        var deadline = DateTime.UtcNow.AddSeconds(timeoutSeconds);
        while (DateTime.UtcNow < deadline)
        {
            // Checked before each attempt, so a crashed program reports its output instead of
            // waiting out the timeout.
            if (Process.HasExited)
                throw new InvalidOperationException($"Program exited ({Process.ExitCode}) before {url} answered:\n{Output}");
            try
            {
                // Any status code counts as an answer. Only connection failures and the 5-second
                // per-request timeout are retried.
                using var _ = await http.GetAsync(url);
                return;
            }
            catch (HttpRequestException) { }
            catch (TaskCanceledException) { }
            await Task.Delay(200);
        }
        throw new TimeoutException($"{url} did not answer in {timeoutSeconds}s:\n{Output}");
    }

    // Waits for the program to end by itself and returns what it printed.
    public string WaitForExit(int timeoutSeconds = 60)
    {
        if (!Process.WaitForExit(timeoutSeconds * 1000))
            throw new TimeoutException($"Program did not exit in {timeoutSeconds}s:\n{Output}");
        // After a timed wait succeeds, this parameterless wait makes sure the redirected output
        // has been fully read.
        Process.WaitForExit();
        return Output;
    }

    public void Dispose()
    {
        try
        {
            // HasExited throws InvalidOperationException if the process is already gone, which the
            // catch absorbs. The whole tree is killed so no child of the dotnet host is left
            // running.
            if (!Process.HasExited)
            {
                Process.Kill(entireProcessTree: true);
                Process.WaitForExit(10000);
            }
        }
        catch (InvalidOperationException) { }
        Process.Dispose();
    }
}

// The licence-server stand-in (stubs/LicensingCloudService) on 127.0.0.1:<free port>; it refuses every request.
public sealed class StandIn : IDisposable
{
    private readonly RunningProgram _program;

    public string Url { get; }

    public StandIn()
    {
        Url = $"http://127.0.0.1:{TestHosts.FreePort()}";
        _program = TestHosts.Start(TestHosts.BuiltDll("stubs/LicensingCloudService", "LicensingCloudService"), $"--urls {Url}");
        // A constructor cannot await, so this blocks. On failure the process is killed so it does
        // not outlive the exception.
        try { _program.WaitForUrlAsync(Url).GetAwaiter().GetResult(); }
        catch { _program.Dispose(); throw; }
    }

    public void Dispose() => _program.Dispose();
}

// The gateway on a free port, pointed at the licence-server stand-in, with its own temporary
// DataDirectory and LogFilePath; Dispose stops it and deletes the temporary folder.
public sealed class Gateway : IDisposable
{
    private readonly RunningProgram _program;

    public string Url { get; }

    public string DataDirectory { get; }

    public string Output => _program.Output;

    public Gateway(string onlineLicensingServiceUrl, bool isOfflineMode = false)
    {
        int port = TestHosts.FreePort();
        Url = $"http://127.0.0.1:{port}/";
        // A unique folder per gateway, so gateways running together never share a database or log.
        DataDirectory = Path.Combine(Path.GetTempPath(), "gateway-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataDirectory);
        _program = TestHosts.Start(TestHosts.BuiltDll("src/ProxyLicensingService.LicensingAPI", "ProxyLicensingService.LicensingAPI"), "", new Dictionary<string, string>
        {
            ["OnlineLicensingServiceURL"] = onlineLicensingServiceUrl,
            ["LicensingServicePortNumber"] = port.ToString(),
            ["DataDirectory"] = DataDirectory,
            ["LogFilePath"] = Path.Combine(DataDirectory, "lgs.log"),
            ["IsOfflineMode"] = isOfflineMode ? "true" : "false",
        });
        // Ready once healthz/ready gives any HTTP answer.
        try { _program.WaitForUrlAsync(Url + "healthz/ready").GetAwaiter().GetResult(); }
        catch { Dispose(); throw; }
    }

    public void Dispose()
    {
        _program.Dispose();
        // An IOException during deletion is ignored, and the folder may then remain.
        try { Directory.Delete(DataDirectory, recursive: true); } catch (IOException) { }
    }
}
