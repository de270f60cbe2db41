using Autofac;
using Autofac.Core;
using BRIVOTEC.Desktop.Common;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Session;
using OBDEREX.Desk.Modules.BrivoTecModule.Logic;
using OBDEREX.Desk.Modules.BrivoTecModule.Sessions;

namespace BrivoTec.Tests;

public class LinkTests
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so each test builds its own container; the
    /// recorded messages are not checked here.
    /// </summary>
    private readonly IContainer _container = TestEnvironment.BuildContainer(new RecordingMessages());

    /// <summary>
    /// Each use opens a new lifetime scope of the shared container and resolves the proxy inside
    /// it.
    /// </summary>
    private IFileMonitorProxy Proxy => _container.BeginLifetimeScope().Resolve<IFileMonitorProxy>();

    [Fact]
    public void Link_gives_token_url_proxy_and_operation()
    {
        // The middle part decodes to a url and a proxy separated by '*', and these become Url and
        // Proxy.
        var link = $"brivotec://ab12-cd34/{TestEnvironment.Base64("http://localhost:5090*http://localhost:3128")}/Porownywanie";

        var args = Proxy.ParseArgumenty([link, "instance7"]);

        Assert.Equal("ab12-cd34", args.Token);
        Assert.Equal("http://localhost:5090", args.Url);
        Assert.Equal("http://localhost:3128", args.Proxy);
        Assert.Equal(TypOperacji.PorownaniePlikow, args.RodzajOperacji);
        Assert.Equal("instance7", args.FileMonitorIdInstancji);
    }

    [Fact]
    public void Link_whose_base64_holds_a_slash_gives_its_url_and_operation()
    {
        // The base64 of this url contains '/' characters, so the link has more slash-separated
        // parts than usual. Both the parser and BrivoTecSessionFactory must still recover the
        // whole url and the trailing operation.
        var link = $"brivotec://ab12/{TestEnvironment.Base64("http://ezd.local/ice?s=1/o?")}/EdycjaPliku"; // aHR0cDovL2V6ZC5sb2NhbC9pY2U/cz0xL28/

        var args = Proxy.ParseArgumenty([link, "i"]);
        var session = BrivoTecSessionFactory.Instance.Init(link).Build();

        Assert.Equal(("http://ezd.local/ice?s=1/o?", TypOperacji.EdycjaPliku), (args.Url, args.RodzajOperacji));
        Assert.Equal(new[] { "http://ezd.local/ice?s=1/o?" }, session.Urls);
        Assert.Equal(TypOperacji.EdycjaPliku, session.Operacja);
    }

    [Theory]
    [InlineData("7", TypOperacji.WydrukEtykietKkLegacy)]
    [InlineData("edycjapliku", TypOperacji.EdytowanieMetaDanych)]
    public void Operation_is_read_by_number_or_name_in_any_case(string operation, TypOperacji expected)
    {
        // The decoded part has no '*', so no proxy is set and Proxy stays null.
        var args = Proxy.ParseArgumenty([$"brivotec://t/{TestEnvironment.Base64("http://localhost:5090")}/{operation}", "i"]);

        Assert.Equal(expected, args.RodzajOperacji);
        Assert.Null(args.Proxy);
    }

    [Theory]
    [InlineData("Drukowanie")]
    [InlineData("999")]
    public void Unknown_operation_is_refused(string operation)
    {
        // A name that is not a member and a number with no matching member both raise
        // ArgumentException.
        Assert.Throws<ArgumentException>(() => Proxy.ParseArgumenty([$"brivotec://t/{TestEnvironment.Base64("http://localhost:5090")}/{operation}", "i"]));
    }

    [Fact]
    public void Link_without_operation_is_refused()
    {
        // With only a token and a url there is no operation part, and parsing fails with
        // IndexOutOfRangeException rather than ArgumentException.
        Assert.Throws<IndexOutOfRangeException>(() => Proxy.ParseArgumenty([$"brivotec://t/{TestEnvironment.Base64("http://localhost:5090")}", "i"]));
    }

    /// <summary>
    /// The names the dispatcher (CoreThread) and the links use reach the sessions the module
    /// registers.
    /// </summary>
    [Theory]
    [InlineData(TypOperacji.Pobieranie, typeof(OdczytPlikuSessionMode))]
    [InlineData(TypOperacji.EdytowanieMetaDanych, typeof(EdycjaPlikuSessionMode))]
    [InlineData(TypOperacji.Porownywanie, typeof(PorownaniePlikowSessionMode))]
    [InlineData(TypOperacji.Podpisywanie, typeof(PodpisywaniePlikowSessionMode))]
    [InlineData(TypOperacji.Certyfikaty, typeof(ZapisywanieCertyfikatowSessionMode))]
    [InlineData(TypOperacji.WydrukEtykietKK, typeof(WydrukEtykietKkLegacySessionSessionMode))]
    [InlineData(TypOperacji.WydrukEtykietRPW, typeof(WydrukEtykietRpwLegacySessionSessionMode))]
    [InlineData(TypOperacji.WydrukRPW_Updated, typeof(WydrukRPWUpdatedSessionMode))]
    [InlineData(TypOperacji.WydrukEtykietSCD, typeof(WydrukSkladDokumentUpdatedSessionMode))]
    [InlineData(TypOperacji.WydrukNumeruR, typeof(WydrukRUpdatedSessionMode))]
    [InlineData(TypOperacji.WydrukWEW, typeof(WydrukWEWUpdatedSessionMode))]
    public void Dispatch_name_reaches_its_session(TypOperacji operation, Type session)
    {
        // Looks the key up in the registry directly, so no session gets built; LimitType is the
        // concrete type the registration creates.
        Assert.True(_container.ComponentRegistry.TryGetRegistration(new KeyedService(operation, typeof(ISessionMode)), out var registration));
        Assert.Equal(session, registration.Activator.LimitType);
    }

    [Fact]
    public void Dispatcher_operation_without_session_has_no_registration()
    {
        // Eksportowanie is an operation value with no keyed session behind it.
        Assert.False(_container.IsRegisteredWithKey<ISessionMode>(TypOperacji.Eksportowanie));
    }
}
