/*
 * Serves as the base for every template element: start coordinates, fragment name and type, and a
 * description.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

public interface IPrintTemplateObject
{
    /// <summary>
    /// This static int stays zero until assigned.
    /// </summary>
    public static int DefaultValue;

    int StartPositionX { get; set; }

    int StartPositionY { get; set; }

    string FragmentName { get; set; }

    string FragmentType { get; set; }

    string Description { get; set; }
}
