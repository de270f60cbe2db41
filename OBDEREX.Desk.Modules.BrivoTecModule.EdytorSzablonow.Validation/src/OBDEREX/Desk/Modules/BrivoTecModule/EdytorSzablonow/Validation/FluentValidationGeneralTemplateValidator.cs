/*
 * Checks print templates and their objects with FluentValidation and turns the failures into
 * bullet-point text. One static nested validator holds the template rules. Its Custom rule first
 * checks required replacements, then runs the per-type object validators through a type switch.
 * Validate(template) lists the template's failures, while Validate(objects) runs only the type
 * switch and groups failures under a header for each object. ValidateAndThrow raises instead of
 * returning text, and an empty string means no failures.
 */
using System.Text;
using FluentValidation;
using FluentValidation.Results;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.Validation;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Validation.Components;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Validation;

public sealed class FluentValidationGeneralTemplateValidator : IPrintTemplateValidator
{
    public string Validate(IPrintTemplate template)
    {
        StringBuilder builder = new();
        // This resolves to the FluentValidation overload for IPrintTemplate, so the template rules
        // and, through the Custom rule, the object rules run together.
        ValidationResult result = Validator.Validate(template);
        if (!result.IsValid)
        {
            GetResultString(result, builder);
        }
        return builder.ToString();
    }

    public string Validate(IEnumerable<IPrintTemplateObject> templateObjects)
    {
        StringBuilder builder = new();
        foreach (var fragment in templateObjects)
        {
            // fragment is typed IPrintTemplateObject, so this calls the internal type-switch
            // overload, and template-level rules and required replacements are not checked here.
            GetResultString(Validator.Validate(fragment), fragment.FragmentName, fragment.FragmentType, builder);
        }
        return builder.ToString();
    }

    public void ValidateAndThrow(IPrintTemplate template)
    {
        // Throws FluentValidation's ValidationException when any rule fails.
        Validator.ValidateAndThrow(template);
    }

    private static void GetResultString(ValidationResult result, StringBuilder builder)
    {
        builder ??= new StringBuilder();
        if (!result.IsValid)
        {
            foreach (var error in result.Errors)
            {
                builder.AppendLine($"• {error.ErrorMessage}");
            }
        }
    }

    private static void GetResultString(ValidationResult result, string fragmentName, string fragmentType, StringBuilder builder)
    {
        builder ??= new StringBuilder();
        if (!result.IsValid)
        {
            // For example, an object with two failures adds one header line with its type and
            // quoted name, then two lines indented with two spaces and a dash.
            builder.AppendLine($"• {fragmentType} \"{fragmentName}\" posiada błędy");
            foreach (var error in result.Errors)
            {
                builder.AppendLine($"  - {error.ErrorMessage}");
            }
        }
    }


    /// <summary>
    /// This single static instance, like the static per-type validators below, is shared by all
    /// calls.
    /// </summary>
    private static FluentValidationPrintTemplateValidator Validator = new();
    private class FluentValidationPrintTemplateValidator : AbstractValidator<IPrintTemplate>
    {
        internal FluentValidationPrintTemplateValidator()
        {
            RuleFor(x => x.TemplateObjects).NotNull().NotEmpty();
            RuleFor(x => x.DesignHeight).GreaterThanOrEqualTo(1);
            RuleFor(x => x.DesignWidth).GreaterThanOrEqualTo(1);
            RuleFor(x => x.TemplateType).NotEmpty();
            RuleFor(x => x.TemplateName).NotEmpty();
            // Count > 0 repeats the NotEmpty check, so an empty list gives two failures, and the
            // When guard skips the check when the list is null.
            RuleFor(x => x.TemplateObjects).Must(x => x.Count > 0).When(x => x.TemplateObjects is not null);
            RuleFor(x => x).Custom(
            (data, context) =>
            {
                if (data.TemplateObjects is null)
                {
                    return;
                }
                IEnumerable<IContentTemplateObject> contentObjects = data.TemplateObjects.OfType<IContentTemplateObject>();
                ValidateRequiredReplacements(data.TemplateType, contentObjects, context);
                // Objects are validated only when at least one of them implements
                // IContentTemplateObject, and then every object in the list is checked, content or
                // not.
                if (contentObjects is not null && contentObjects.Any())
                {
                    foreach (var obj in data.TemplateObjects)
                    {
                        var objResult = Validate(obj);
                        if (!objResult.IsValid)
                        {
                            foreach (var error in objResult.Errors)
                            {
                                // The property name joins the object's name, its type and the
                                // inner property, so failures from different objects stay apart.
                                context.AddFailure($"• {obj.FragmentName} {obj.FragmentType} {error.PropertyName}", error.ErrorMessage);
                            }
                        }
                    }
                }
            });
        }
        internal ValidationResult Validate(IPrintTemplateObject templateObject)
        {
            // Cases are tried in order, so an object that matches several interfaces uses the
            // first match, and any other type gets one TemplateType failure instead of an
            // exception.
            return templateObject switch
            {
                IBarCodeTemplateObject barcode => barCodeValidator.Validate(barcode),
                ILineTemplateObject line => lineValidator.Validate(line),
                IQRCodeTemplateObject qrCode => qrCodeValidator.Validate(qrCode),
                IRectangleTemplateObject rectangle => rectangleValidator.Validate(rectangle),
                ITextBoxTemplateObject textBox => textValidator.Validate(textBox),
                _ => new(new List<ValidationFailure>()
                {
                    new("TemplateType","Unsupported template type")
                })
            };
        }

        private void ValidateRequiredReplacements(string templateType, IEnumerable<IContentTemplateObject> contentObjects,
            ValidationContext<IPrintTemplate> context)
        {
            // A null list from the lookup counts as no required replacements. Each replacement
            // that appears in no object's Content adds its own failure with the same message, so
            // two missing replacements give two identical failures.
            foreach (var replacement in MetaTagDataBase.GetRequiredTemplateReplacements(templateType) ?? new List<string>())
            {
                if (contentObjects.Any(t => t.Content.Contains(replacement)) == false)
                {
                    context.AddFailure("Required replacement is not set to any content controls");
                }
            }
        }
        private static BarCodeObjectValidator barCodeValidator = new();
        private static LineObjectValidator lineValidator = new();
        private static RectangleObjectValidator rectangleValidator = new();
        private static QRCodeObjectValidator qrCodeValidator = new();
        private static TextObjectValidator textValidator = new();
    }
}
