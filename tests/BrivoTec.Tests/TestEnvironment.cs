/*
 * Sets up the process-wide environment for the BrivoTec tests and supplies their helpers. A module
 * initializer runs before any test and creates a temporary home holding a printer folder and an
 * opener log. It points HOME, XDG_DATA_HOME, WINSPOOL_DIR, XDG_OPEN_LOG and PATH at that home and
 * writes the settings the module reads. BuildContainer assembles the program's Autofac container
 * with a file logger, a RecordingMessages that captures every user message, and an in-memory
 * recent-documents list. IceApiServer runs the ICE API as a child process on a free port and hands
 * out tokens and links for its data folder. WaitFor polls until an asynchronous outcome appears.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using Autofac;
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Models.Enums;
using OBDEREX.Desk.Models.Reactive;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis;
using QUADARIO.Module.Common.Interfaces;
using QUADARIO.Module.Common.Models;
using Serilog;

namespace BrivoTec.Tests;

/// <summary>
/// One temporary home for the whole run (application data, certificate store, printer folders,
/// the opener's log), the stand-ins on PATH, and settings pointing at them.
/// </summary>
public static class TestEnvironment
{
    /// <summary>
    /// Eight hex characters of a new Guid give each run its own folder under the system temp path.
    /// </summary>
    public static readonly string Home = Path.Combine(Path.GetTempPath(), "brivotec-tests-" + Guid.NewGuid().ToString("N")[..8]);
    public static readonly string PrinterRoot = Path.Combine(Home, "winspool");
    public static readonly string OpenerLog = Path.Combine(Home, "xdg-open.log");
    /// <summary>
    /// This name is created as a folder under PrinterRoot and is also stored as the default printer
    /// setting.
    /// </summary>
    public const string Printer = "Zebra ZPL";

    /// <summary>
    /// Resolved once, when the class is first used. IceApiServer and the PATH entry both depend on
    /// it.
    /// </summary>
    public static string RepoRoot { get; } = FindRoot();

    /// <summary>
    /// ModuleInitializer makes this run when the test assembly loads, before any test or fixture
    /// touches the module.
    /// </summary>
    [ModuleInitializer]
    public static void Init()
    {
        Directory.CreateDirectory(Home);
        Directory.CreateDirectory(Path.Combine(PrinterRoot, Printer));
        // Moving HOME and XDG_DATA_HOME sends per-user data, including the current user's
        // certificate store, into the temporary home.
        Environment.SetEnvironmentVariable("HOME", Home);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Home, ".local", "share"));
        Environment.SetEnvironmentVariable("WINSPOOL_DIR", PrinterRoot);
        // On Unix, Environment.SetEnvironmentVariable changes only the runtime's managed copy of
        // the environment. The libc setenv call is what makes the value visible to native getenv.
        setenv("WINSPOOL_DIR", PrinterRoot, 1); // read by the native spooler stand-in
        Environment.SetEnvironmentVariable("XDG_OPEN_LOG", OpenerLog);
        // Putting the repository's stubs/DesktopPrograms folder first makes its programs win the
        // PATH lookup over system programs of the same name; ':' is the Unix separator.
        Environment.SetEnvironmentVariable("PATH", Path.Combine(RepoRoot, "stubs", "DesktopPrograms") + ":" + Environment.GetEnvironmentVariable("PATH"));

        OBDEREX.Desk.Common.Providers.PathsProvider.Instance.CreateDirectories();
        var settings = SettingsContainer.Instance;
        // The printer and type settings tie the module's default printer to the ZPL folder created
        // above.
        settings.AddOrUpdateSettingBool(SettingsKeys.PollyRepeat, false);
        settings.AddOrUpdateSettingBool(SettingsKeys.StreamUploadBrivoTec, true);
        settings.AddOrUpdateSetting(SettingsKeys.DomyslnaDrukara, Printer);
        settings.AddOrUpdateSetting(SettingsKeys.DomyslnaDrukarkaTyp, "ZPL");
    }

    [System.Runtime.InteropServices.DllImport("libc")]
    private static extern int setenv(string name, string value, int overwrite);

    /// <summary>
    /// Walks up the parent folders of the test binaries until one holds Security.sln. If it reaches
    /// the file system root, it throws, so the tests fail as soon as the class is used.
    /// </summary>
    private static string FindRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Security.sln")))
            dir = dir.Parent;
        return dir?.FullName ?? throw new InvalidOperationException("Security.sln not found");
    }

    /// <summary>The program's container: the modules ModulesContainer lists, registered in its order as
    /// the start registers them, with what the program start adds around it.</summary>
    public static IContainer BuildContainer(RecordingMessages messages)
    {
        var builder = new ContainerBuilder();
        // Modules is a static property, so each BuildContainer call sets the list for the whole
        // process before Configure registers around it.
        OBDEREX.Desk.Core.Containers.StartupModuleContainer.Modules = new OBDEREX.Desk.Win.WinStartup().RegisterModules();
        OBDEREX.Desk.Core.AvaloniaStartupModule.Configure(builder);
        // Verbose logging goes to Home/log.txt through FileLines.
        builder.RegisterInstance<ILogger>(new LoggerConfiguration().MinimumLevel.Verbose().WriteTo.Sink(new FileLines(Path.Combine(Home, "log.txt"))).CreateLogger());
        // One RecordingMessages instance serves both message interfaces, so every kind of message
        // lands in one queue.
        builder.RegisterInstance(messages).As<IMessageGroupClient>().As<IEventMessagesClient>();
        // SingleInstance makes all sessions of one container share the same recent list.
        builder.RegisterType<RecentDocsList>().As<IRecentDocs>().SingleInstance();
        return builder.Build();
    }

    /// <summary>
    /// Polls every 100 ms until the condition holds or time runs out, then checks once more, so a
    /// condition that turns true right at the deadline still counts. With the default 30 seconds
    /// that is about 300 checks.
    /// </summary>
    public static async Task<bool> WaitFor(Func<bool> condition, int seconds = 30)
    {
        var sw = Stopwatch.StartNew();
        while (sw.Elapsed < TimeSpan.FromSeconds(seconds))
        {
            if (condition()) return true;
            await Task.Delay(100);
        }
        return condition();
    }

    /// <summary>
    /// Encodes UTF-8 bytes as standard base64, which can contain '+', '/' and '=' padding, as the
    /// links carry them.
    /// </summary>
    public static string Base64(string text) => Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text));
}

/// <summary>The ICE API stand-in, started once for the test class on a free localhost port.</summary>
public sealed class IceApiServer : IDisposable
{
    private readonly Process _process;
    private readonly HttpClient _http = new();

    public IceApiServer()
    {
        // Each server instance gets a fresh data folder under the shared home.
        DataRoot = Path.Combine(TestEnvironment.Home, "ice-data-" + Guid.NewGuid().ToString("N")[..6]);
        Directory.CreateDirectory(DataRoot);
        // Binding to port 0 lets the operating system pick a free port. The listener is stopped at
        // once so the child process can bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Url = $"http://localhost:{port}";
        // built beside the tests (project reference), in the same configuration
        var configuration = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent!.Name;
        var dll = Path.Combine(TestEnvironment.RepoRoot, "stubs", "IceApi", "bin", configuration, "net10.0", "IceApi.dll");
        // Both output streams are redirected. Standard output is queued into Log, while standard
        // error is read without a handler, which keeps its pipe drained.
        _process = Process.Start(new ProcessStartInfo("dotnet")
        {
            ArgumentList = { dll, "--urls", Url, "--data", DataRoot },
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        })!;
        _process.OutputDataReceived += (_, e) => Log.Enqueue(e.Data ?? string.Empty);
        _process.BeginOutputReadLine();
        _process.BeginErrorReadLine();
        // Blocks the fixture constructor until the token endpoint returns success, for up to 30
        // seconds. Connection errors count as not ready yet.
        TestEnvironment.WaitFor(() =>
        {
            try { return _http.GetAsync(Url + "/stand-in/token?path=ready").Result.IsSuccessStatusCode; }
            catch { return false; }
        }).GetAwaiter().GetResult();
    }

    public string Url { get; }
    public string DataRoot { get; }
    public ConcurrentQueue<string> Log { get; } = new();

    /// <summary>
    /// The path is relative to DataRoot, the same form Token expects. Parent folders are created
    /// first.
    /// </summary>
    public string Put(string path, string content)
    {
        var full = Path.Combine(DataRoot, path);
        Directory.CreateDirectory(Path.GetDirectoryName(full)!);
        File.WriteAllText(full, content);
        return full;
    }

    /// <summary>
    /// Asks the server for a token for a relative path; the path is URL-escaped and the call blocks
    /// until the answer arrives.
    /// </summary>
    public string Token(string path) => _http.GetStringAsync($"{Url}/stand-in/token?path={Uri.EscapeDataString(path)}").Result;

    /// <summary>A brivotec:// link as EZD builds it: token, base64 of the server url, operation.</summary>
    public string Link(string token, string operation) => $"brivotec://{token}/{TestEnvironment.Base64(Url)}/{operation}";

    /// <summary>
    /// Kill throws if the process has already exited; that is swallowed, so Dispose still runs.
    /// </summary>
    public void Dispose()
    {
        try { _process.Kill(); } catch { }
        _process.Dispose();
    }
}

/// <summary>Records every message the module sends to the user.</summary>
public sealed class RecordingMessages : IMessageGroupClient, IEventMessagesClient
{
    /// <summary>
    /// Kind is error, info or warning. Text is the parts joined with " | ".
    /// </summary>
    public ConcurrentQueue<(string Kind, string Text)> Messages { get; } = new();

    private Task Add(string kind, params object[] parts)
    {
        // Null parts and any EzdSystemType value are left out of the joined text.
        Messages.Enqueue((kind, string.Join(" | ", parts.Where(p => p is not null and not EzdSystemType))));
        return Task.CompletedTask;
    }

    /// <summary>
    /// Matches on kind and a case-insensitive substring, so an exception message can be found
    /// inside a longer text.
    /// </summary>
    public bool Has(string kind, string fragment) => Messages.Any(m => m.Kind == kind && m.Text.Contains(fragment, StringComparison.OrdinalIgnoreCase));

    public event EventHandler<ClientMessage[]> MessageEvent;
    public event EventHandler<long> ProgressEvent;
    public void UpdateProgress(long value) { }
    public void Complete() { }

    public Task SendErrorAsync(string title, string message, EzdSystemType systemType) => Add("error", title, message);
    public Task SendErrorAsync(string message, EzdSystemType systemType) => Add("error", message);
    public void SendError(string message, EzdSystemType systemType) => Add("error", message);
    public void SendError(string title, string message, EzdSystemType systemType) => Add("error", title, message);
    /// <summary>
    /// The extra messages are joined with spaces into a single part.
    /// </summary>
    public Task SendErrorAsync(string title, string message, EzdSystemType systemType, params string[] multipleMessages) => Add("error", title, message, string.Join(" ", multipleMessages));
    public Task SendErrorAsync(Exception e, EzdSystemType systemType) => Add("error", e.Message);
    public Task SendError(Exception e, EzdSystemType systemType) => Add("error", e.Message);
    public Task SendErrorAsync(Exception e, string message, EzdSystemType systemType) => Add("error", message, e.Message);
    public Task SendErrorAsync(Exception e, string title, string message, EzdSystemType systemType) => Add("error", title, message, e.Message);
    public Task SendInformationAsync(string title, string message, EzdSystemType systemType) => Add("info", title, message);
    public void SendInformation(string title, string message, EzdSystemType systemType) => Add("info", title, message);
    /// <summary>
    /// This overload, like the params overload of SendInformationAsync below, leaves the extra
    /// messages out of the recorded text.
    /// </summary>
    public void SendInformation(string title, string message, EzdSystemType systemType, params string[] messages) => Add("info", title, message);
    public Task SendInformationAsync(string title, string message, EzdSystemType systemType, IcoType icoType) => Add("info", title, message);
    public Task SendInformationAsync(string title, string message, EzdSystemType systemType, params string[] messages) => Add("info", title, message);
    public Task SendInformationAsync(string message, EzdSystemType systemType) => Add("info", message);
    public Task SendInformationAsync(Exception e, EzdSystemType systemType) => Add("info", e.Message);
    public Task SendWarningAsync(string title, string message, EzdSystemType systemType) => Add("warning", title, message);
    public void SendWarning(string title, string message, EzdSystemType systemType) => Add("warning", title, message);
    public void SendWarning(string message, EzdSystemType systemType) => Add("warning", message);
    public Task SendWarningAsync(string title, string message, EzdSystemType systemType, IcoType icoType) => Add("warning", title, message);
    public Task SendWarningAsync(string message, EzdSystemType systemType) => Add("warning", message);
    public Task SendWarningAsync(Exception e, EzdSystemType systemType) => Add("warning", e.Message);
}

/// <summary>The recent-documents list the sessions keep (the program's is Windows shell's).</summary>
public sealed class RecentDocsList : IRecentDocs
{
    /// <summary>
    /// Only the keys carry meaning; every value stored is true.
    /// </summary>
    public ConcurrentDictionary<string, bool> Files { get; } = new();
    public Task AddFile(string path) { Files[path] = true; return Task.CompletedTask; }
    public Task ClearAll() { Files.Clear(); return Task.CompletedTask; }
    public Task RemoveFile(string path) { Files.TryRemove(path, out _); return Task.CompletedTask; }
}

/// <summary>Writes the module's log lines to a file of the test run.</summary>
public sealed class FileLines(string path) : Serilog.Core.ILogEventSink
{
    /// <summary>
    /// Guards File.AppendAllText so that lines emitted from different threads do not interleave.
    /// </summary>
    private readonly object _lock = new();
    public void Emit(Serilog.Events.LogEvent logEvent)
    {
        lock (_lock)
            File.AppendAllText(path, $"{logEvent.Timestamp:HH:mm:ss.fff} {logEvent.Level} {logEvent.RenderMessage()} {logEvent.Exception}{Environment.NewLine}");
    }
}
