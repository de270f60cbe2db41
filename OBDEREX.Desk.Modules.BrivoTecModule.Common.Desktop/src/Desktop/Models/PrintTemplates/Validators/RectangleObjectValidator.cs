/*
 * Validates rectangle template objects using only the rules inherited from the generic
 * graphic-object validator.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Validators
{
    public class RectangleObjectValidator : GraphicObjectValidator<IRectangleTemplateObject>
    {
    }
}
