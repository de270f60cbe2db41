/*
 * Text box element combining rotation, content and font size, plus bold, multiline and reverse
 * flags, all settable.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;
using System.Diagnostics.CodeAnalysis;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;

public interface ITextBoxTemplateObject : IRotatibleTemplateObject, IContentTemplateObject, IFontSizeTemplateObject
{
    bool IsBold { get; set; }
    bool IsMultiline { get; set; }
    bool IsReverse { get; set; }
}
