/*
 * Calls PrintHelper.Print directly with PrintData XML and checks the job file it leaves in the
 * folder from Printers.Create. [HX:..] codes are expanded and Polish text passes through whole.
 * Data with a Proxy element is returned but not printed, and XML that is not PrintData gives null.
 */
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW;

namespace Ezd.Tests;

public class PrintHelperTests
{
    private static string Printer(string name) => Printers.Create(name);

    [Fact]
    public void Label_xml_is_sent_raw_with_hex_codes_expanded()
    {
        var dir = Printer("ezd-test-zebra");
        // The [HX:1B] code at the start is expected back as the single 0x1B character, with the
        // rest of the EPL unchanged.
        var xml = "<PrintData><Printer>ezd-test-zebra</Printer><DataEPL>[HX:1B]N\nB10,10,0,1,2,4,50,B,\"123\"\nP1\n</DataEPL></PrintData>";

        var data = PrintHelper.Print(xml);

        Assert.Equal("ezd-test-zebra", data.Printer);
        var job = Assert.Single(Directory.GetFiles(dir, "*.prn"));
        Assert.Equal("\u001bN\nB10,10,0,1,2,4,50,B,\"123\"\nP1\n", File.ReadAllText(job));
    }

    [Fact]
    public void Label_text_with_polish_letters_is_sent_whole()
    {
        var dir = Printer("ezd-test-pl");

        PrintHelper.Print("<PrintData><Printer>ezd-test-pl</Printer><DataEPL>A10,10,0,2,1,1,N,\"Łódź ąę\"\nP1\n</DataEPL></PrintData>");

        var job = Assert.Single(Directory.GetFiles(dir, "*.prn"));
        Assert.Equal("A10,10,0,2,1,1,N,\"Łódź ąę\"\nP1\n", File.ReadAllText(job));
    }

    [Fact]
    public void Data_with_a_proxy_is_not_printed()
    {
        var dir = Printer("ezd-test-proxy");
        var data = PrintHelper.Print("<PrintData><Printer>ezd-test-proxy</Printer><DataEPL>N</DataEPL><Proxy>x</Proxy></PrintData>");

        Assert.NotNull(data);
        Assert.Empty(Directory.GetFiles(dir));
    }

    [Fact]
    public void Not_print_data_gives_null()
    {
        Assert.Null(PrintHelper.Print("<Inne/>"));
    }
}
