/*
 * Checks LanguageInitializer's default palettes: a ZPL tab and an EPL tab with fixed element
 * counts, each element with a field type. It also checks elements whose Renderer writes their
 * sample commands into Example using their own start and stop prefixes.
 */
using System.Linq;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Properties;

namespace LanguageEditor.Tests;

public class LanguageInitializerTests
{
    /// <summary>
    /// Finds one element by tab header and element name in a fresh set of tabs; Single throws if
    /// the name is missing or repeated.
    /// </summary>
    private static InputAggregateViewModel Element(string tab, string name) =>
        new LanguageInitializer().InitTabs().Single(x => x.Header == tab).SourceOfControls.Single(x => x.Nazwa == name);

    private static string Render(InputAggregateViewModel element)
    {
        // Renderer fills Example from the element's properties and prefixes, so Example is read
        // only after this call.
        element.Renderer(element.PrefixStart, element.PrefixStop);
        return element.Example;
    }

    [Fact]
    public void Defaults_are_a_ZPL_and_an_EPL_palette()
    {
        var tabs = new LanguageInitializer().InitTabs();

        Assert.Equal(new[] { "ZPL", "EPL" }, tabs.Select(x => x.Header));
        Assert.Equal(18, tabs[0].SourceOfControls.Count);
        Assert.Equal(16, tabs[1].SourceOfControls.Count);
        // Every element gets its field type from the editor's list of field types.
        Assert.All(tabs.SelectMany(x => x.SourceOfControls), x => Assert.NotNull(x.SelectedFieldType));
        Assert.Equal("Linia", Element("ZPL", "Linia pozioma").SelectedFieldType.Nazwa);
    }

    [Fact]
    public void Zpl_elements_render_their_commands()
    {
        var text = Render(Element("ZPL", "Kwadrat ^GBw,h,t,c,r Graphic Box"));

        Assert.Contains("^FO100,100", text);
        Assert.Contains("^GB200,200,1,B,0", text);
    }

    [Fact]
    public void Zpl_qr_code_parameters_are_separated_by_commas()
    {
        var qr = Element("ZPL", "Kod QR ^BQa,b,c,d,e");

        Assert.Equal(",", qr.SeparatorTag);
        // With a comma separator, the QR parameters render as N,2,1,H,7.
        Assert.Contains("^BQN,2,1,H,7", Render(qr));
    }

    [Fact]
    public void Metatag_elements_offer_the_tags_of_their_template_type()
    {
        var rpw = new LanguageInitializer().InitTabs()[1].SourceOfControls.Single(x => x.Nazwa == "Metatagi Etykieta RPW");
        var select = rpw.SourceOfTypes.OfType<InputSelectPropertyViewModel>().Single(x => x.Name == "Metatag");

        Assert.Contains("NumerRPW", select.SourceOfValues);
        // The select starts on the first value it offers.
        Assert.Equal(select.SourceOfValues.First(), select.Value);
    }
}
