/*
 * Parses ezd: links with SessionConfig.Init and checks the fields they set. Backslash-separated
 * entries after the token and the service URL carry settings marked by a leading letter, such as a
 * for the mode, i, c and x. An unmarked third entry becomes AuthPorownanie. An x entry takes the
 * rest of the link, backslashes included. The percent-encoded browser form, with forward slashes
 * and a trailing slash, decodes to the same fields.
 */
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Enums;
using Serilog;

namespace Ezd.Tests;

public class SessionConfigTests
{
    private static SessionConfig Parse(string link)
    {
        var config = new SessionConfig(new LoggerConfiguration().CreateLogger());
        config.Init(link);
        return config;
    }

    [Fact]
    public void Link_gives_token_proxy_mode_and_named_settings()
    {
        // a13 gives USTAWIENIA, i0 turns MD5ChangeEnabled off and c750 sets SaveCheckMaxTime to
        // 750; with no unmarked third entry, AuthPorownanie stays empty.
        var config = Parse(@"ezd:\\TOKEN0123456789\http://127.0.0.1:5080/AddInProxy.svc\a13\i0\c750");

        Assert.Equal("TOKEN0123456789", config.Auth);
        Assert.Equal("http://127.0.0.1:5080/AddInProxy.svc", config.ProxyUrl);
        Assert.Equal(AddInModes.USTAWIENIA, config.RuntimeMode);
        Assert.False(config.MD5ChangeEnabled);
        Assert.Equal(750, config.SaveCheckMaxTime);
        Assert.Equal(string.Empty, config.AuthPorownanie);
    }

    [Fact]
    public void Third_positional_entry_is_the_compared_document_token()
    {
        var config = Parse(@"ezd:\\FIRSTTOKEN\http://127.0.0.1:5080/AddInProxy.svc\SECONDTOKEN");

        Assert.Equal("SECONDTOKEN", config.AuthPorownanie);
        Assert.Equal(AddInModes.DEFAULT, config.RuntimeMode);
    }

    [Fact]
    public void Browser_form_is_decoded()
    {
        // %5C decodes to a backslash, and the trailing slash must not end up in the mode entry.
        var config = Parse("ezd://TOKEN%5Chttp://127.0.0.1:5080/AddInProxy.svc%5Ca11/");

        Assert.Equal("TOKEN", config.Auth);
        Assert.Equal("http://127.0.0.1:5080/AddInProxy.svc", config.ProxyUrl);
        Assert.Equal(AddInModes.PRINT, config.RuntimeMode);
    }

    [Fact]
    public void Xml_takes_the_rest_of_the_link()
    {
        var config = Parse(@"ezd:\\TOKEN\http://127.0.0.1:5080/AddInProxy.svc\a11\x1<PrintData><Printer>\\srv\zebra</Printer></PrintData>");

        Assert.Equal(@"<PrintData><Printer>\\srv\zebra</Printer></PrintData>", config.Xml);
        Assert.Equal(AddInModes.PRINT, config.RuntimeMode);
    }

    [Fact]
    public void Unknown_mode_is_unknown()
    {
        Assert.Equal(AddInModes.UNKNOWN, Parse(@"ezd:\\TOKEN\http://127.0.0.1:5080/AddInProxy.svc\a19").RuntimeMode);
    }
}
