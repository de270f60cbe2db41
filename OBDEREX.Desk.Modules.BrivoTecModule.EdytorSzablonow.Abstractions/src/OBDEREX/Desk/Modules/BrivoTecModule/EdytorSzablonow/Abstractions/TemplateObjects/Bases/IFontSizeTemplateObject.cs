/*
 * Adds a font size string to a template element. FontSizes holds "Rozmiar 1" through "Rozmiar 5",
 * and the protected default is the first.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;

public interface IFontSizeTemplateObject : IPrintTemplateObject
{
    static readonly List<string> FontSizes = Enumerable.Range(1, 5).Select(x => $"Rozmiar {x}").ToList();
    protected static readonly string DefaultFontSize = FontSizes[0];

    string FontSize { get;set; }
}
