/*
 * All rectangle rules come from the graphic object base: position, end not before start, the 20000
 * limit and thickness.
 */
using FluentValidation;

using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Validation.Bases;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Validation.Components;

public class RectangleObjectValidator : GraphicObjectValidator<IRectangleTemplateObject>
{
    public RectangleObjectValidator()
    {
        
    }
}
