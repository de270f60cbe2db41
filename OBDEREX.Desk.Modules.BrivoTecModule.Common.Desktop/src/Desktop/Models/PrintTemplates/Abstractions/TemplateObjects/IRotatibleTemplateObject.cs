/*
 * Adds a rotation kept as text. Rotations builds "0", "90", "180" and "270" anew on each read, and
 * DefaultValue is "0".
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;
public interface IRotatibleTemplateObject : IPrintTemplateObject
{
    public static List<string> Rotations => Enumerable.Range(0, 4).Select(i => (i * 90).ToString()).ToList();

    public string Rotation { get; set; }

    public static string DefaultValue = Rotations.First();
}
