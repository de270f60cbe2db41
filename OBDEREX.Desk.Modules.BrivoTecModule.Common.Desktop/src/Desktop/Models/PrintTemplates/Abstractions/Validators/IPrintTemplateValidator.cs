/*
 * Validates a whole template or a set of elements and returns a string result. ValidateAndThrow
 * checks a template and signals failure by throwing instead.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.Validators;
public interface IPrintTemplateValidator
{
    string Validate(IPrintTemplate template);

    string Validate(IEnumerable<IPrintTemplateObject> templateObjects);

    void ValidateAndThrow(IPrintTemplate template);
}
