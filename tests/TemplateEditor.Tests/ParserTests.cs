/*
 * Runs ZplEplParser on short ZPL and EPL labels, checking that it detects the language from a
 * label's start and end, validates commands and reports failures. Parse returns only a flag, while
 * ParseWithErrorLines returns a tuple whose Item1 is that flag and whose Item2 maps keys to error
 * messages.
 */
using System.Linq;
using System.Threading.Tasks;
using QUADARIO.CP.PrinterPreview.Parsers;

namespace TemplateEditor.Tests;

/// <summary>037's ZplEplParser with the command lists of 036's Data/*.json.</summary>
public class ParserTests
{
    /// <summary>
    /// One small label in each language, with one command per line and the ZPL one framed by ^XA
    /// and ^XZ, so that each format check can be tried on both.
    /// </summary>
    private const string Zpl = "^XA\n^FO40,40\n^FDTekst\n^FS\n^XZ";
    private const string Epl = "N\nq560\nA40,40,0,3,1,1,N,\"Tekst\"\nP1";

    [Fact]
    public async Task Detects_the_language_and_accepts_its_commands()
    {
        var parser = new ZplEplParser();

        Assert.True(parser.CheckIfZplCodeHaseValidStartAndEndFormat(Zpl));
        Assert.False(parser.CheckIfEPlCodeHaseValidStartAndEndFormat(Zpl));
        Assert.True(parser.CheckIfEPlCodeHaseValidStartAndEndFormat(Epl));
        Assert.False(parser.CheckIfZplCodeHaseValidStartAndEndFormat(Epl));
        Assert.True(await parser.Parse(Zpl));
        Assert.True(await parser.Parse(Epl));
    }

    [Fact]
    public async Task A_label_on_one_line_is_checked_as_zpl()
    {
        var parser = new ZplEplParser();

        // A label with no line breaks still validates, and the next assertion shows that an
        // unknown command inside such a label still fails.
        Assert.True((await parser.ParseWithErrorLines("^XA^FO40,40^FDTekst^FS^XZ")).Item1);
        Assert.False(await parser.Parse("^XA^ZZ99^XZ"));
    }

    [Fact]
    public void Completion_list_follows_the_detected_language()
    {
        var parser = new ZplEplParser();

        Assert.Contains(parser.GetCommandsListOnDetectedLannguage(Zpl).commands, x => x.command == "^FO");
        Assert.Contains(parser.GetCommandsListOnDetectedLannguage(Epl).commands, x => x.command == "q");
        // Text in neither language gives an empty command list rather than null.
        Assert.Empty(parser.GetCommandsListOnDetectedLannguage("plain text").commands);
    }

    [Fact]
    public async Task Unknown_command_is_reported_with_its_line()
    {
        var result = await new ZplEplParser().ParseWithErrorLines("^XA\n^FO40,40\n^ZZ99\n^XZ");

        Assert.False(result.Item1);
        Assert.Equal(3, result.Item2.Single().Key);
        Assert.False(await new ZplEplParser().Parse("^XA\n^ZZ99\n^XZ"));
    }

    [Fact]
    public async Task Blank_lines_and_empty_code_are_errors()
    {
        var parser = new ZplEplParser();

        var blank = await parser.ParseWithErrorLines("^XA\n\n^XZ");
        Assert.False(blank.Item1);
        // A blank line between commands fails with the message Empty line, and code made only of
        // whitespace fails Parse.
        Assert.Equal("Empty line", blank.Item2[1]);
        Assert.False(await parser.Parse("   "));
        Assert.False((await parser.ParseWithErrorLines("plain text")).Item1);
    }
}
