/*
 * Exercises ProxyClient against the local EzdService fixture. A SessionConfig is initialised from
 * an ezd: link carrying the token and the service URL. The client built from it checks the
 * document, downloads it and uploads a new version, and also sees the service refuse an unknown
 * token.
 */
using System.Text;
using garvatra.proxy.service;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW;
using Serilog;

namespace Ezd.Tests;

public class ServiceRoundTripTests : IClassFixture<EzdServiceFixture>
{
    private readonly EzdService _service;

    public ServiceRoundTripTests(EzdServiceFixture fixture) => _service = fixture.Service;

    private ProxyClient Client(string token)
    {
        // A logger with no sinks, enough for the config and client constructors.
        var logger = new LoggerConfiguration().CreateLogger();
        var config = new SessionConfig(logger);
        // The link holds only the token and the service URL, so no mode or other settings are set.
        config.Init($@"ezd:\\{token}\{_service.Url}");
        return new ProxyClient(config, logger);
    }

    [Fact]
    public async Task Download_and_upload_go_through_the_mtom_client()
    {
        var path = _service.AddDocument("ROUNDTRIP", "pismo.txt", Encoding.UTF8.GetBytes("wersja 1"));
        var proxy = Client("ROUNDTRIP");
        Assert.True(proxy.IsValid);

        var info = await proxy.AddInSprawdzDaneAsync(new AddInSprawdzDaneRequest());
        Assert.Equal(0, info.Status);
        Assert.Equal("pismo.txt", info.DokumentNazwa);

        var download = await proxy.AddInDownloadFileAsync(new AddInDownloadFileRequest());
        using (var reader = new StreamReader(download.FileByteStream))
            Assert.Equal("wersja 1", await reader.ReadToEndAsync());

        // The uploaded UTF-8 text with Polish letters must reach the stored file unchanged,
        // checked by reading the path that AddDocument returned.
        var upload = await proxy.AddInUploadFile(new AddInUploadFileRequest { FileByteStream = new MemoryStream(Encoding.UTF8.GetBytes("wersja 2 ąę")) });
        Assert.Equal(0, upload.Status);
        Assert.Equal("wersja 2 ąę", File.ReadAllText(path));
    }

    [Fact]
    public async Task Bad_token_is_refused_with_the_service_message()
    {
        var info = await Client("NO-SUCH-TOKEN").AddInSprawdzDaneAsync(new AddInSprawdzDaneRequest());

        // A refusal shows as Status 1 with a non-empty message, while the test above expects 0 on
        // success.
        Assert.Equal(1, info.Status);
        Assert.False(string.IsNullOrEmpty(info.Message));
    }
}

/// <summary>
/// One EzdService is shared by every test in a class that uses this fixture, and it is disposed
/// once after them.
/// </summary>
public sealed class EzdServiceFixture : IDisposable
{
    public EzdService Service { get; } = new EzdService();
    public void Dispose() => Service.Dispose();
}
