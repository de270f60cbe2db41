using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Models.XML;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;
using Xunit;

namespace TemplateDesigner.Tests;

/// <summary>
/// Metatag filling through the applier chain that 018 registers (IndexedLeftAlignMetatagApplierTool
/// with RawCodeMetaTagReplacementTool(true)): each strategy of 024 on its own tag form.
/// </summary>
public class MetatagFillingTests
{
    private static string Fill(string template, string key, string value)
    {
        var tool = new IndexedLeftAlignMetatagApplierTool(new RawCodeMetaTagReplacementTool(true));
        var result = tool.HandleMetatagsFromRawCode(new List<Dictionary<string, string>> { new() { [key] = value } }, template);
        return Assert.Single(result);
    }

    [Fact]
    public void PlainTag_IsReplaced_AndUnknownTagsBecomeEmpty()
    {
        Assert.Equal("^FDRPW/1/2024^FS|^FD^FS", Fill("^FD@NumerRPW@^FS|^FD@Brak@^FS", "NumerRPW", "RPW/1/2024"));
    }

    [Fact]
    public void FromTemplateFile_FillsEachLabel()
    {
        var path = Path.GetTempFileName();
        File.WriteAllText(path, "A@KodKreskowy@B");
        var tool = new IndexedLeftAlignMetatagApplierTool(new RawCodeMetaTagReplacementTool(true));
        var result = tool.HandleMetatagsFromTemplateFile(new List<Dictionary<string, string>>
        {
            new() { ["KodKreskowy"] = "1" },
            new() { ["KodKreskowy"] = "2" },
        }, path);
        File.Delete(path);
        Assert.Equal(new[] { "A1B", "A2B" }, result);
    }

    [Fact]
    public void OneTemplate_FilledWithTwoDataSets_GivesTwoTemplates()
    {
        var tool = new TemplateMetaTagReplacementTool(new MetaTagDataBase());
        var result = tool.ReplaceMetaTags(XmlRoundTripTests.Sample(), new List<Dictionary<string, string>>
        {
            new() { ["KodKreskowy"] = "1" },
            new() { ["KodKreskowy"] = "2" },
        });
        Assert.Equal(new[] { "1", "2" }, result.Select(x => ((BarCodeTemplateObject)((PrintTemplate)x).TemplateObjects[1]).Content));
    }

    [Theory]
    [InlineData("[@k1[2,5]@]", "abcdefgh", "[cdef]")]          // indexed, left by default
    [InlineData("[@k2[0,2][L-5]@]", "abcdefgh", "[abc  ]")]    // indexed, left, padded to 5
    [InlineData("[@k3[0,2][R-5]@]", "abcdefgh", "[  abc]")]    // indexed, right, padded to 5
    [InlineData("[@k4[0,1][C-6]@]", "abcdefgh", "[  ab  ]")]   // indexed, centred in 6
    [InlineData("[@k5[0,7][R-3]@]", "abcdefgh", "[fgh]")]      // indexed, right keeps the rightmost
    [InlineData("[@k6[0,2][R]@]", "abcdefgh", "[abc]")]        // indexed, right, no width: the slice's own
    [InlineData("[@k7[0,5][C-5]@]", "abcdefgh", "[abcde]")]    // indexed, centred, one too long: cut on the right
    [InlineData("[@k8[0,7][C-4]@]", "abcdefgh", "[cdef]")]     // indexed, centred, even gap: cut alike on both sides
    public void IndexedStrategies(string template, string value, string expected)
    {
        var key = template.Substring(2, 2);
        Assert.Equal(expected, Fill(template, key, value));
    }

    [Theory]
    [InlineData("[@s1[1][10]@]", "ala ma kota i psa", "[kota i    ]")]   // single line, left
    [InlineData("[@s2[0][10][R]@]", "ala ma kota i psa", "[    ala ma]")] // single line, right
    [InlineData("[@s3[0][10][C]@]", "ala ma", "[  ala ma  ]")]            // single line, centred
    [InlineData("[@s4[1][10][L]@]", "ala\nma kota", "[kota      ]")]      // line ends become spaces
    public void SingleLineStrategies(string template, string value, string expected)
    {
        var key = template.Substring(2, 2);
        Assert.Equal(expected, Fill(template, key, value));
    }

    [Theory]
    [InlineData("[@w1[S][1]@]", "jan kowalski nowak", "[kowalski]")]                 // split on spaces, left, longest line sets the width
    [InlineData("[@w2[E][1][L-6]@]", "ul. Polna\n00-001 Wies", "[00-001]")]         // split on line ends, cut to 6
    [InlineData("[@w3[ES][2][R-8]@]", "Jan Nowak\nul. Polna", "[     ul.]")]       // two dividers, right
    [InlineData("[@w4[D][0][C-7]@]", "ab-cdefg", "[  ab   ]")]                     // dash, centred
    [InlineData("[@w8[S][0][C-5]@]", "abcdefg hi", "[bcdef]")]                     // centred, even gap: cut alike on both sides
    [InlineData("[@w5[T][1]@]", "a\tb", "[b]")]                                     // tabulator is a real tab
    [InlineData("[@w6[DES][1]@]", "a-b c", "[b]")]                                  // three dividers in pattern order
    public void WhiteSpaceStrategies(string template, string value, string expected)
    {
        var key = template.Substring(2, 2);
        Assert.Equal(expected, Fill(template, key, value));
    }

    [Fact]
    public void LineIndexPastTheEnd_GivesEmptyText()
    {
        Assert.Equal("[]", Fill("[@w7[S][5]@]", "w7", "one two"));
    }

    [Fact]
    public void ZeroLineLength_IsRefused()
    {
        Assert.ThrowsAny<ArgumentException>(() => Fill("[@z1[0][0]@]", "z1", "x"));
    }
}
