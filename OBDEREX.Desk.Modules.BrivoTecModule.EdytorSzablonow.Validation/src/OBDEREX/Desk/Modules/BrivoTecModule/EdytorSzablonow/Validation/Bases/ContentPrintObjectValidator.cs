/*
 * Adds no rules of its own, so content object validators inherit only the start position and
 * fragment checks from the print object validator.
 */
using FluentValidation;

using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Validation.Bases;

public abstract class ContentPrintObjectValidator<TContentTemplateObject> : PrintObjectValidator<TContentTemplateObject>
    where TContentTemplateObject : IContentTemplateObject
{
    protected ContentPrintObjectValidator() : base() { }
}
