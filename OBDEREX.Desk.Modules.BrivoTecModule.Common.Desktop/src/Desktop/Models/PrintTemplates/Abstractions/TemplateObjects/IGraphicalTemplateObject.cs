/*
 * Defines a line-like element given by start and ending coordinates and a thickness.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

public interface IGraphicalTemplateObject : IPrintTemplateObject
{
    /// <summary>
    /// This static field is shared by all implementations and stays zero until assigned.
    /// </summary>
    public static int DefaultLineThickness;

    int EndingPositionX { get; set; }

    int EndingPositionY { get; set; }

    int LineThickness { get; set; }
}
