using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.Validation;

/// <summary>
/// Validate returns the messages as text (empty when valid); ValidateAndThrow throws on an invalid template.
/// </summary>
public interface IPrintTemplateValidator
{
    string Validate(IPrintTemplate template);

    string Validate(IEnumerable<IPrintTemplateObject> templateObjects);

    void ValidateAndThrow(IPrintTemplate template);
}
