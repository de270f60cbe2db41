/*
 * Line objects get only the rules inherited from GraphicObjectValidator, because this validator
 * adds none of its own.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Validation.Bases;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Validation.Components;

public class LineObjectValidator : GraphicObjectValidator<ILineTemplateObject>
{
}
