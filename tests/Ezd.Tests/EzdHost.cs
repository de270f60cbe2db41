/*
 * Supplies the shared helpers of the Ezd tests. EzdService starts the add-in service as a child
 * dotnet process on a free loopback port with a temporary store folder, and waits until the port
 * accepts connections. Tests can then place documents in its store by token and search its console
 * output. RecordingMessages keeps every ClientMessage the module sends. Printers creates a
 * temporary spooler folder and exports it to native code through libc setenv. Module builds an
 * Autofac container with a file logger, the recorder and the module's own registrations, and
 * offers a blocking WaitFor.
 */
using OBDEREX.Desk.Models.Reactive;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Autofac;
using OBDEREX.Desk.Models.Enums;
using QUADARIO.Module.Common.Models;
using Serilog;

namespace Ezd.Tests;

/// <summary>
/// The stand-in EZD service started as a process on a free localhost port, with its own store.
/// </summary>
public sealed class EzdService : IDisposable
{
    private readonly Process _process;
    private readonly List<string> _output = new();

    public EzdService()
    {
        Store = Directory.CreateTempSubdirectory("ezd-store-").FullName;
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Url = $"http://127.0.0.1:{port}/AddInProxy.svc";

        // The service path comes from an AssemblyMetadata attribute with the key EzdAddInService
        // on the test assembly. Single throws if that attribute is missing or appears twice.
        var dll = Path.GetFullPath(typeof(EzdService).Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyMetadataAttribute), false)
            .Cast<System.Reflection.AssemblyMetadataAttribute>().Single(a => a.Key == "EzdAddInService").Value);
        // The paths are quoted inside the one argument string, so spaces in them survive.
        _process = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls http://127.0.0.1:{port} --store \"{Store}\"")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        });
        _process.OutputDataReceived += (_, e) => { lock (_output) _output.Add(e.Data); };
        _process.BeginOutputReadLine();
        _process.BeginErrorReadLine();

        // Tries to connect up to 100 times, 100 ms apart, for about 10 seconds in all. The first
        // accepted connection ends the constructor, and after the last failure it throws.
        for (var i = 0; i < 100; i++)
        {
            try
            {
                using var client = new TcpClient("127.0.0.1", port);
                return;
            }
            catch (SocketException)
            {
                Thread.Sleep(100);
            }
        }
        throw new InvalidOperationException("stand-in EZD service did not start");
    }

    public string Store { get; }
    public string Url { get; }

    /// <summary>Whether a line of the service's console log ends with the text.</summary>
    public bool Logged(string text)
    {
        // Null lines, which the output event delivers when the stream closes, are skipped.
        lock (_output) return _output.Any(l => l != null && l.EndsWith(text));
    }

    /// <summary>
    /// Each token is a folder in the store and the document is a file inside it; an existing file
    /// of the same name is overwritten.
    /// </summary>
    public string AddDocument(string token, string name, byte[] content)
    {
        var dir = Directory.CreateDirectory(Path.Combine(Store, token)).FullName;
        var path = Path.Combine(dir, name);
        File.WriteAllBytes(path, content);
        return path;
    }

    public void Dispose()
    {
        // Kill(true) also ends the child's own processes. Errors from a process that has already
        // exited are ignored, and then the store folder is deleted.
        try { _process.Kill(true); } catch { }
        _process.Dispose();
        try { Directory.Delete(Store, true); } catch { }
    }
}

/// <summary>The messages the module sends to the user.</summary>
public class RecordingMessages : MessageClientBase, IMessageGroupClient
{
    public List<ClientMessage> Messages { get; } = new();

    public override Task SendMessageAsync(params ClientMessage[] clientMessage)
    {
        SendMessage(clientMessage);
        return Task.CompletedTask;
    }

    public override void SendMessage(params ClientMessage[] clientMessage)
    {
        // Adding here and reading in Has take the same lock, so threads do not race on the list.
        lock (Messages) Messages.AddRange(clientMessage);
    }

    public bool Has(Func<ClientMessage, bool> match)
    {
        lock (Messages) return Messages.Any(match);
    }
}

/// <summary>
/// The spooler stand-in's printer folder for these tests (WINSPOOL_DIR, set in the process
/// environment the native library reads).
/// </summary>
public static class Printers
{
    [System.Runtime.InteropServices.DllImport("libc", EntryPoint = "setenv")]
    private static extern int SetEnv(string name, string value, int overwrite);

    /// <summary>
    /// Set the first time Printers is used, which also exports WINSPOOL_DIR. The libc call is
    /// needed because the managed setter does not reach native getenv.
    /// </summary>
    public static readonly string Root = Init();

    private static string Init()
    {
        var root = Directory.CreateTempSubdirectory("ezd-printers-").FullName;
        SetEnv("WINSPOOL_DIR", root, 1);
        return root;
    }

    public static string Create(string name) => Directory.CreateDirectory(Path.Combine(Root, name)).FullName;
}

/// <summary>The module's registrations in a container, as the program builds it.</summary>
public static class Module
{
    public static IContainer Build(RecordingMessages messages)
    {
        var builder = new ContainerBuilder();
        builder.RegisterInstance<ILogger>(new LoggerConfiguration().MinimumLevel.Verbose().WriteTo.File(Path.Combine(Path.GetTempPath(), "ezd-tests.log")).CreateLogger());
        builder.RegisterInstance(messages).As<IMessageGroupClient>();
        new OBDEREX.Desk.Modules.EzdGarvatra.Core.AvaloniaStartupModule().ConfigureAutofac(builder);
        return builder.Build();
    }

    /// <summary>
    /// Polls every 100 ms and checks once more after the deadline; it blocks the calling thread
    /// instead of awaiting.
    /// </summary>
    public static bool WaitFor(Func<bool> condition, int seconds = 20)
    {
        var until = DateTime.UtcNow.AddSeconds(seconds);
        while (DateTime.UtcNow < until)
        {
            if (condition()) return true;
            Thread.Sleep(100);
        }
        return condition();
    }
}
