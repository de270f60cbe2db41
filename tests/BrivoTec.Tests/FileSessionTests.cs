/*
 * Drives the file jobs end to end: a link built by the IceApiServer fixture goes into an
 * IArgumentConsumer resolved from a per-test container, and each test then checks one of three
 * traces. These are the opener log (paths the program opened), the file kept on the server, or the
 * user messages caught by RecordingMessages. The work runs in the background, so most checks poll
 * through TestEnvironment.WaitFor rather than asserting at once. The fixture is shared by all
 * tests, so each test puts its own file names on the server. The last two tests call
 * RestSharpHelper directly and use bare TCP listeners to see which endpoint a request actually
 * connects to.
 */
using System.Net;
using System.Net.Sockets;
using Autofac;
using BRIVOTEC.Desktop.Common;
using OBDEREX.Desk.Abstraction.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.Logic.Core;
using Serilog;

namespace BrivoTec.Tests;

/// <summary>
/// Links of the file jobs, run the way the program runs them: the argument consumer, the
/// dispatcher (its non-Windows branch here) and the session, against the ICE API stand-in.
/// </summary>
public class FileSessionTests : IClassFixture<IceApiServer>
{
    private readonly IceApiServer _server;
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts with an empty recorder.
    /// </summary>
    private readonly RecordingMessages _messages = new();
    private readonly IArgumentConsumer _consumer;

    public FileSessionTests(IceApiServer server)
    {
        _server = server;
        // The container is wired to this recorder, so any message the program shows to the user
        // ends up in _messages.
        _consumer = TestEnvironment.BuildContainer(_messages).Resolve<IArgumentConsumer>();
    }

    /// <summary>
    /// An empty array before the log exists lets polling start before the first open without
    /// throwing; the log grows across tests, so callers search it by file name.
    /// </summary>
    private static string[] Opened() => File.Exists(TestEnvironment.OpenerLog) ? File.ReadAllLines(TestEnvironment.OpenerLog) : [];

    [Fact]
    public async Task Edit_link_opens_the_file_and_uploads_each_save()
    {
        // Put returns the server-side path of the stored file, read back below to see what each
        // upload wrote.
        var onServer = _server.Put("docs/umowa.txt", "wersja 1");
        var link = _server.Link(_server.Token("docs/umowa.txt"), "EdycjaPliku");

        _consumer.Args([link]);

        string local = null;
        // The lambda also captures the matched path; LastOrDefault takes the newest open, because
        // earlier tests may have opened files of the same name.
        Assert.True(await TestEnvironment.WaitFor(() => (local = Opened().LastOrDefault(x => x.EndsWith("umowa.txt"))) != null));
        Assert.Equal("wersja 1", File.ReadAllText(local));
        await Task.Delay(2500); // the watch starts once the downloaded file has been stable for a second

        // Two saves in a row check that the upload repeats on every save and does not stop after
        // the first.
        File.WriteAllText(local, "wersja 2");
        Assert.True(await TestEnvironment.WaitFor(() => File.ReadAllText(onServer) == "wersja 2"));

        File.WriteAllText(local, "wersja 3");
        Assert.True(await TestEnvironment.WaitFor(() => File.ReadAllText(onServer) == "wersja 3"));
    }

    [Fact]
    public async Task Read_link_opens_the_downloaded_file()
    {
        _server.Put("docs/pismo.txt", "treść pisma");

        _consumer.Args([_server.Link(_server.Token("docs/pismo.txt"), "OdczytPliku")]);

        string local = null;
        Assert.True(await TestEnvironment.WaitFor(() => (local = Opened().LastOrDefault(x => x.EndsWith("pismo.txt"))) != null));
        Assert.Equal("treść pisma", File.ReadAllText(local));
        Assert.True(await TestEnvironment.WaitFor(() => _messages.Has("info", "Plik został pobrany i otwarty")));
    }

    [Fact]
    public async Task Session_scope_is_disposed_when_the_session_has_run()
    {
        _server.Put("docs/zakres.txt", "treść");
        var container = TestEnvironment.BuildContainer(_messages);
        int begun = 0, ended = 0;
        container.ChildLifetimeScopeBeginning += (_, e) =>
        {
            Interlocked.Increment(ref begun);
            // The handler is hooked on each new scope; Interlocked is used because scopes may
            // begin and end on different threads.
            e.LifetimeScope.CurrentScopeEnding += (_, _) => Interlocked.Increment(ref ended);
        };
        // The session is run directly and awaited, without the consumer, so it is finished when
        // the asserts run and no polling is needed.
        var core = (CoreThread)container.Resolve<ICoreThread>();

        await core.GlownyWatekOperacjiWSesji(new ArgumentyStartuResponse
        {
            Token = _server.Token("docs/zakres.txt"), Url = _server.Url, RodzajOperacji = TypOperacji.Pobieranie, FileMonitorIdInstancji = "i"
        });

        Assert.True(_messages.Has("info", "Plik został pobrany i otwarty"));
        // Without this check, a session that opened no scope at all would pass as 0 == 0.
        Assert.True(begun > 0);
        Assert.Equal(begun, ended);
    }

    [Fact]
    public async Task Compare_link_fetches_both_files_and_starts_the_comparer()
    {
        _server.Put("docs/a.txt", "pierwsza");
        _server.Put("docs/b.txt", "druga");
        // One compare link carries both tokens joined by "-".
        var tokens = _server.Token("docs/a.txt") + "-" + _server.Token("docs/b.txt");

        _consumer.Args([_server.Link(tokens, "Porownywanie")]);

        // Waits for b.txt because it is the last path the comparer gets.
        Assert.True(await TestEnvironment.WaitFor(() => Opened().Any(x => x.EndsWith("b.txt"))));
        var opened = Opened();
        // The comparer launch is logged as "libreoffice" followed by the two paths in link order;
        // LastIndexOf takes the newest launch.
        var i = Array.LastIndexOf(opened, "libreoffice");
        Assert.True(i >= 0);
        Assert.EndsWith("a.txt", opened[i + 1]);
        Assert.Equal("pierwsza", File.ReadAllText(opened[i + 1]));
        Assert.Equal("druga", File.ReadAllText(opened[i + 2]));
    }

    [Fact]
    public async Task Token_the_server_did_not_issue_reaches_the_user_as_an_error()
    {
        // A well-formed token that the server never issued.
        _consumer.Args([_server.Link("0123456789abcdef0123456789abcdef", "OdczytPliku")]);

        Assert.True(await TestEnvironment.WaitFor(() => _messages.Has("error", "Nieznany token")));
    }

    [Fact]
    public void Unknown_operation_reaches_the_user_as_an_error()
    {
        _consumer.Args([_server.Link(_server.Token("docs/x.txt"), "Drukowanie")]);

        // There is no polling here: the error must already have been reported when Args returns.
        Assert.True(_messages.Has("error", "Drukowanie"));
    }

    [Fact]
    public async Task Request_goes_to_its_own_api_location_when_another_is_built_before_it_is_sent()
    {
        // Port 0 gives each listener a free ephemeral port.
        var first = new TcpListener(IPAddress.Loopback, 0);
        var second = new TcpListener(IPAddress.Loopback, 0);
        first.Start();
        second.Start();
        try
        {
            var request = RestSharpHelper.CreateRequest($"localhost:{((IPEndPoint)first.LocalEndpoint).Port}", "api/plik/kopia");
            // The second request is built and never sent; it only has to not redirect the first
            // one.
            RestSharpHelper.CreateRequest($"localhost:{((IPEndPoint)second.LocalEndpoint).Port}", "api/plik/kopia");
            var atFirst = first.AcceptTcpClientAsync();
            var atSecond = second.AcceptTcpClientAsync();

            var sent = request.GetResponse(new LoggerConfiguration().CreateLogger());

            // The 15-second delay is a third candidate, so a wrong endpoint makes the test fail
            // instead of hang. WhenAny returns the first task to finish, and it must be the accept
            // on the first listener.
            Assert.Same(atFirst, await Task.WhenAny(atFirst, atSecond, Task.Delay(TimeSpan.FromSeconds(15))));
            (await atFirst).Dispose();
            // Awaited after the connection is dropped, so the send completes before the finally
            // block stops the listeners.
            await sent;
        }
        finally
        {
            first.Stop();
            second.Stop();
        }
    }

    [Fact]
    public async Task Request_without_a_proxy_goes_direct_after_one_sent_through_a_proxy()
    {
        var proxy = new TcpListener(IPAddress.Loopback, 0);
        var api = new TcpListener(IPAddress.Loopback, 0);
        proxy.Start();
        api.Start();
        try
        {
            var location = $"localhost:{((IPEndPoint)api.LocalEndpoint).Port}";
            var logger = new LoggerConfiguration().CreateLogger();
            // The proxy URL points at the proxy listener, so this request's connection has to
            // arrive there.
            var throughProxy = RestSharpHelper.CreateRequest(location, "api/plik/kopia").GetResponse(logger, $"http://127.0.0.1:{((IPEndPoint)proxy.LocalEndpoint).Port}");
            (await proxy.AcceptTcpClientAsync().WaitAsync(TimeSpan.FromSeconds(15))).Dispose();
            // With the proxy stopped, a later request that still used the proxy could not be
            // accepted by it.
            proxy.Stop();
            await throughProxy;
            // The accept is started before the direct request is sent, so the connection is
            // caught.
            var atApi = api.AcceptTcpClientAsync();

            var direct = RestSharpHelper.CreateRequest(location, "api/plik/kopia").GetResponse(logger);

            Assert.Same(atApi, await Task.WhenAny(atApi, Task.Delay(TimeSpan.FromSeconds(15))));
            (await atApi).Dispose();
            await direct;
        }
        finally
        {
            proxy.Stop();
            api.Stop();
        }
    }
}
