/*
 * Covers label printing. ZPL and EPL specifications are rendered to printer code, EPL fragment
 * defaults are checked through an XML round trip, and label XML is read through
 * ILabelPrinterService. Two link tests fetch JSON rows from the server, and each row becomes one
 * job file in the test printer's folder. The link tests first set values on the process-wide
 * SettingsContainer singleton, which chooses the printer language or the default template. The
 * last test lists template packages from a fresh folder, where the default templates get written.
 */
using Autofac;
using BRIVOTEC.Desktop.Common.Helpers;
using BRIVOTEC.Desktop.Common.LabelPrinting.EPL.Fragments;
using BRIVOTEC.Desktop.Common.LabelPrinting.EPL.Specification;
using BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Bases;
using BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Fragments;
using BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Specification;
using FileMonitor.Common.Enums;
using OBDEREX.Desk.Abstraction.Interfaces;
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Common.TemplateManagement.Abstractions;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;
using QUADARIO.Module.Common.Helpers;

namespace BrivoTec.Tests;

public class LabelTests : IClassFixture<IceApiServer>
{
    /// <summary>
    /// Two rows, so each link test expects exactly two jobs; the second row's long sender name is
    /// what the legacy test finds at the end of its label.
    /// </summary>
    private const string Record = """
        [ { "NumerRPW": "RPW/101/2026", "kodKreskowy": "00590101", "NazwaNadawcy": "Jan Kowalski", "NazwaInstytucji": "Urząd Gminy", "DataWplywu": "2026-12-12" },
          { "NumerRPW": "RPW/102/2026", "kodKreskowy": "00590102", "NazwaNadawcy": "Zenon Brzęczyszczykiewicz", "NazwaInstytucji": "Urząd Gminy", "DataWplywu": "2026-12-13" } ]
        """;

    private readonly IceApiServer _server;
    private readonly RecordingMessages _messages = new();
    private readonly IContainer _container;

    public LabelTests(IceApiServer server)
    {
        _server = server;
        _container = TestEnvironment.BuildContainer(_messages);
    }

    /// <summary>
    /// Every printed label appears as a file in this folder, which is shared by all tests.
    /// </summary>
    private static string PrinterFolder => Path.Combine(TestEnvironment.PrinterRoot, TestEnvironment.Printer);

    /// <summary>
    /// Sorted by name, giving the link tests a fixed order to index into.
    /// </summary>
    private static string[] Jobs() => Directory.GetFiles(PrinterFolder).Order().ToArray();

    [Fact]
    public void Zpl_specification_prints_label_code()
    {
        // Traced: origin 20,20 gives "^FO20,20,0", height and width 30 give "^A0N,30,30", and the
        // barcode's height 80 with printed interpretation gives "^BCN,80,Y,N,N,N". The empty entry
        // stands for a blank line before "^XZ".
        var spec = new ZPLLabelSpecification(new ZPLCodePageFragment(), null, null,
            new ZPLRawTextFragment(new ZPLFieldOrigin(20, 20), new ZPLFieldData("RPW/1/2026"), height: 30, width: 30),
            new ZPLCode128BarCodeFragment(new ZPLFieldOrigin(20, 70), new ZPLFieldData("00590001"), barCodeHeight: 80, printInterpretation: true));

        var nl = Environment.NewLine;
        Assert.Equal(string.Join(nl, "^XA", "^CI28", "^FS-5", "^FT5", "^FO20,20,0", "^A0N,30,30", "^FDRPW/1/2026", "^FS",
            "^FO20,70,0", "^BCN,80,Y,N,N,N", "^FD00590001", "^FS", "", "^XZ"), spec.PrintModel());
    }

    [Fact]
    public void Zpl_specification_with_a_move_prints_the_same_label_twice()
    {
        // The move of 10, 5 shifts the text origin 20,20 to 30,25.
        var spec = new ZPLLabelSpecification(10, 5, new ZPLCodePageFragment(), null, null,
            new ZPLRawTextFragment(new ZPLFieldOrigin(20, 20), new ZPLFieldData("RPW/1/2026"), height: 30, width: 30));

        var first = spec.PrintModel();

        Assert.Contains("^FO30,25,0", first);
        // A second print gives the same text, so the move is not added again on each call;
        // otherwise it would read 40,30.
        Assert.Equal(first, spec.PrintModel());
    }

    [Fact]
    public void Epl_specification_prints_label_code()
    {
        // Darkness7, 400 and 240 come out as "D7", "q400" and "Q240"; the barcode's default height
        // shows up as the 30 in its line.
        var spec = new EPLLabelSpecification(Darkness.Darkness7, 400, 240)
        {
            LabelSections = [new EPLTextCodeFragment(20, 20, "RPW/1/2026"), new EPLBarCodeFragment(20, 60, "00590001")]
        };

        var lines = spec.PrintModel().Split(Environment.NewLine).Where(x => x.Length > 0);

        Assert.Equal(["N", "q400", "Q240", "D7", "I8,B,001", "A20,20,0,1,1,1,N,\"RPW/1/2026\"", "B20,60,0,1,1,2,30,N,\"00590001\"", "P1"], lines);
    }

    [Fact]
    public void Epl_barcode_keeps_its_default_height_through_xml()
    {
        // Checks that the default height of 30 seen above survives serialization and reading back.
        var spec = new EPLLabelSpecification(Darkness.Darkness7, 400, 240) { LabelSections = [new EPLBarCodeFragment(20, 60, "00590001")] };

        var read = XMLSerializerHelper<EPLLabelSpecification>.DeserializeModelFromText(XMLSerializerHelper<EPLLabelSpecification>.SerializeModelToText(spec));

        Assert.Equal(30, ((EPLBarCodeFragment)read.LabelSections[0]).BarCodeHeight);
    }

    [Fact]
    public void Epl_qr_code_keeps_its_default_scale_through_xml()
    {
        var spec = new EPLLabelSpecification(Darkness.Darkness7, 400, 240) { LabelSections = [new EPLQRCodeFragment(20, 60, "RPW/1/2026")] };

        var read = XMLSerializerHelper<EPLLabelSpecification>.DeserializeModelFromText(XMLSerializerHelper<EPLLabelSpecification>.SerializeModelToText(spec));

        Assert.Equal(1, ((EPLQRCodeFragment)read.LabelSections[0]).ScaleFactor);
    }

    [Fact]
    public void Zpl_data_of_a_label_is_read_value_by_value()
    {
        // Each <Data> element is returned as its own value, not joined.
        Assert.Equal(["RPW/1/2026", "00590001"], TemplateXMLDataRegexHelper.FindZplTagsFromText("<Data>RPW/1/2026</Data><Data>00590001</Data>"));
    }

    [Fact]
    public void Label_xml_without_declaration_is_read()
    {
        var service = _container.Resolve<ILabelPrinterService>();

        // The XML has no declaration line, and Darkness is written as "D7".
        var spec = service.ReadLabelSpecification<EPLLabelSpecification>("<Label Width=\"400\" Height=\"240\" Darkness=\"D7\"><Sections /></Label>");

        Assert.Equal(400, spec.LabelWidth);
    }

    [Fact]
    public async Task Legacy_label_link_prints_the_servers_labels()
    {
        // The singleton keeps this value for later tests in the same process.
        SettingsContainer.Instance.AddOrUpdateSetting(SettingsKeys.DomyslnaDrukarkaTyp, "ZPL");
        _server.Put("etykiety/kk.json", Record);
        // The folder is shared, so only jobs beyond this count belong to this test.
        var before = Jobs().Length;

        _container.Resolve<IArgumentConsumer>().Args([_server.Link(_server.Token("etykiety/kk.json"), "WydrukEtykietKK")]);

        Assert.True(await TestEnvironment.WaitFor(() => Jobs().Length == before + 2));
        var jobs = Jobs().Skip(before).Select(File.ReadAllText).ToArray();
        Assert.Contains("^FDRPW/101/2026", jobs[0]);
        Assert.Contains("^FD00590101", jobs[0]);
        Assert.Contains("^FDRPW/102/2026", jobs[1]);
        Assert.StartsWith("^XA", jobs[1]);
        // ReplaceLineEndings makes the comparison independent of the platform's line endings.
        Assert.EndsWith("^FDZenon Brzęczyszczykiewicz\n^FS\n\n^XZ", jobs[1].ReplaceLineEndings("\n"));
        Assert.True(await TestEnvironment.WaitFor(() => _messages.Has("info", TestEnvironment.Printer)));
    }

    [Fact]
    public async Task Template_label_link_fills_the_metatags_of_the_default_template_from_the_servers_rows()
    {
        // Template names follow language@type@name, the same pattern the package test below parses
        // into LanguageType, TemplateType and TemplateName.
        SettingsContainer.Instance.AddOrUpdateSetting(SettingsKeys.Domyslny_Szablon_Rpw, "ZPL@RPW@Default.txt");
        _server.Put("wydruki/rpw.json", Record.Replace("kodKreskowy", "KodKreskowy")); // as the default template names it
        var before = Jobs().Length;

        _container.Resolve<IArgumentConsumer>().Args([_server.Link(_server.Token("wydruki/rpw.json"), "WydrukRPW_Updated")]);

        Assert.True(await TestEnvironment.WaitFor(() => Jobs().Length == before + 2));
        // Row values replace the metatags of the default template; the empty "^FD^FS" at 20,210
        // shows a metatag left blank because the row does not fill it.
        Assert.Equal("^XA\n^CF0,20\n^FO20,20^FDRPW/101/2026^FS\n^FO20,50^BY2^BCN,60,Y,N,N^FD00590101^FS\n^FO20,150^FDUrząd Gminy^FS\n^FO20,180^FDJan Kowalski^FS\n^FO20,210^FD^FS\n^FO20,240^FD2026-12-12^FS\n^XZ",
            File.ReadAllText(Jobs()[before]).ReplaceLineEndings("\n"));
        Assert.True(await TestEnvironment.WaitFor(() => _messages.Has("info", "Wydrukowano etykiety w ilosci 2")));
    }

    [Fact]
    public void Template_packages_are_listed_with_the_default_ones_written()
    {
        // A fresh folder with a short random suffix, so the default templates are written into it
        // during this run.
        var folder = Directory.CreateDirectory(Path.Combine(TestEnvironment.Home, "pakiety-" + Guid.NewGuid().ToString("N")[..6])).FullName;
        File.WriteAllText(Path.Combine(folder, "ZPL@RPW@Moj.txt"), "^XA^FD@NumerRPW@^FS^XZ");

        var packages = _container.Resolve<ITemplateManager>().GetTemplates(folder);

        // Eleven packages: the defaults plus the one user template "Moj".
        Assert.Equal(11, packages.Count);
        var rpw = packages.Where(x => x.TemplateType == "RPW").OrderBy(x => x.TemplateName).ToList();
        Assert.Equal(["Default", "Moj"], rpw.Select(x => x.TemplateName));
        // The default RPW package holds both an EPL and a ZPL template.
        Assert.Equal(["EPL", "ZPL"], rpw[0].Templates.Select(x => x.LanguageType).Order());
        // Confirms the default ZPL RPW template was written to disk with its metatags.
        Assert.Contains("@NumerRPW@", File.ReadAllText(Path.Combine(folder, "ZPL@RPW@Default.txt")));
    }
}
