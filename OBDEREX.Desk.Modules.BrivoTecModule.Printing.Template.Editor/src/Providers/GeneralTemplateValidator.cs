/*
 * Runs one shared rule set over a whole template, or over each object in a list, and turns the
 * failures into text with one bullet line per failure. ValidateAndThrow uses the same rules but
 * raises FluentValidation's exception instead of returning text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FluentValidation;
using FluentValidation.Results;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.Validators;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Validators;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Providers
{
    /// <summary>
    /// The designer's IPrintTemplateValidator (registered by the 030 module, called by
    /// TemplateCreatorViewModel): 019's PrintTemplateValidator rules, with the failures given as
    /// bullet lines; an empty string means no errors. Written from its callers.
    /// </summary>
    public class GeneralTemplateValidator : IPrintTemplateValidator
    {
        private readonly PrintTemplateValidator _validator = new();

        public string Validate(IPrintTemplate template) => ToText(_validator.Validate(template).Errors);

        public string Validate(IEnumerable<IPrintTemplateObject> templateObjects)
        {
            var sb = new StringBuilder();
            // A null list counts as empty and gives an empty string. Each object's lines carry its
            // FragmentName: a failure on Width of fragment F gives "• F Width: <message>".
            foreach (var item in templateObjects ?? Enumerable.Empty<IPrintTemplateObject>())
            {
                foreach (var error in _validator.Validate(item).Errors)
                    sb.AppendLine($"• {item.FragmentName} {error.PropertyName}: {error.ErrorMessage}");
            }
            return sb.ToString();
        }

        public void ValidateAndThrow(IPrintTemplate template) => _validator.ValidateAndThrow(template);

        private static string ToText(IEnumerable<ValidationFailure> errors)
        {
            var sb = new StringBuilder();
            foreach (var error in errors)
                sb.AppendLine(error.PropertyName.StartsWith("•") ? $"{error.PropertyName}: {error.ErrorMessage}" : $"• {error.PropertyName}: {error.ErrorMessage}");
            return sb.ToString();
        }
    }
}
