/*
 * Adds a text font-size setting whose options run from "Rozmiar 1" to "Rozmiar 5", with "Rozmiar
 * 1" as DefaultValue.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

public interface IFontSizeTemplateObject : IPrintTemplateObject
{
    public static List<string> FontSizes = Enumerable.Range(1, 5).Select(x => $"Rozmiar {x}").ToList();
    public static string DefaultValue = FontSizes.First();

    public string FontSize { get; set; }
}
