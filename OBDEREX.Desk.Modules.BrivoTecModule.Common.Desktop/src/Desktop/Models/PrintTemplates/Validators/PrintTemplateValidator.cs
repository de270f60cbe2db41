/*
 * Validates a whole print template with FluentValidation. It checks the header fields and that the
 * object list exists, then runs one custom rule. That rule checks that each replacement token
 * required by the template type appears in some content object's text. It then sends each object
 * to the validator for its interface. Per-object failures are merged into the template result,
 * with a prefix naming the fragment so the user can locate them.
 */
using FluentValidation;
using FluentValidation.Results;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.ContentReplacement;
using System.Collections.Generic;
using System.Linq;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Validators
{
    public class PrintTemplateValidator : AbstractValidator<IPrintTemplate>
    {
        /// <summary>
        /// Object validators are shared across all template validator instances, since their rules
        /// are fixed in their constructors.
        /// </summary>
        private static BarCodeObjectValidator barCodeValidator = new BarCodeObjectValidator();
        private static LineObjectValidator lineValidator = new LineObjectValidator();
        private static RectangleObjectValidator rectangleValidator = new RectangleObjectValidator();
        private static QRCodeObjectValidator qrCodeValidator = new QRCodeObjectValidator();
        private static TextObjectValidator textValidator = new TextObjectValidator();

        public PrintTemplateValidator()
        {
            RuleFor(x => x.TemplateObjects).NotNull().NotEmpty();
            RuleFor(x => x.DesignHeight).GreaterThanOrEqualTo(1);
            RuleFor(x => x.DesignWidth).GreaterThanOrEqualTo(1);
            RuleFor(x => x.TemplateType).NotEmpty();
            RuleFor(x => x.TemplateName).NotEmpty();
            // A null list passes this rule and is reported by NotNull above instead. An empty list
            // fails both this rule and NotEmpty.
            RuleFor(x => x.TemplateObjects).Must(x => x == null || x.Count > 0);

            RuleFor(x => x).Custom((data, context) =>
            {
                // A null object list becomes an empty sequence, so the replacement check still
                // runs. Then every required replacement is reported as missing.
                var contentObjects = data.TemplateObjects?.Where(x => x is IContentTemplateObject).Cast<IContentTemplateObject>() ?? Enumerable.Empty<IContentTemplateObject>();
                ValidateRequiredReplacements(data.TemplateType, contentObjects, context);

                // Per-object validation runs only when at least one content object exists. A
                // template made only of non-content objects gets no per-object checks.
                if (contentObjects != null && contentObjects.Any())
                {
                    // Iterates every template object, not only the content ones filtered above.
                    foreach (var item in data.TemplateObjects)
                    {
                        var validationResult = Validate(item);
                        if (!validationResult.IsValid)
                        {
                            foreach (var error in validationResult.Errors)
                            {
                                // The failure's property name joins a bullet, the fragment name,
                                // the fragment type and the failing property. The original error
                                // message is kept.
                                context.AddFailure($"• {item.FragmentName} {item.FragmentType} {error.PropertyName}", error.ErrorMessage);
                            }
                        }
                    }
                }
           
            });
        }

        /// <summary>
        /// Picks the validator by the object's runtime interface. Cases are tried in order, so an
        /// object implementing several interfaces is checked only by the first match.
        /// </summary>
        public ValidationResult Validate(IPrintTemplateObject templateObject)
        {
            switch (templateObject)
            {
                case IBarCodeTemplateObject barCodeObject:
                    return barCodeValidator.Validate(barCodeObject);
                case ILineTemplateObject lineObject:
                    return lineValidator.Validate(lineObject);
                case IQRCodeTemplateObject qrCodeObject:
                    return qrCodeValidator.Validate(qrCodeObject);
                case IRectangleTemplateObject rectangleObject:
                    return rectangleValidator.Validate(rectangleObject);
                case ITextBoxTemplateObject textObject:
                    return textValidator.Validate(textObject);

            }
            // Objects matching no case get a single failure attributed to TemplateType.
            return new ValidationResult(new List<ValidationFailure> { new ValidationFailure(nameof(IPrintTemplate.TemplateType), "Unsupported template type") });
        }

        private void ValidateRequiredReplacements(string templateType, IEnumerable<IContentTemplateObject> contentObjects, ValidationContext<IPrintTemplate> context)
        {
            var requiredReplacements = TemplateContentReplacements.GetRequiredTemplateReplacements(templateType);

            foreach(var replacement in requiredReplacements)
            {
                // string.Contains is an ordinal, case-sensitive match. Each required token absent
                // from all contents adds its own failure with the same message.
                if (!contentObjects.Any(t=> t.Content != null && t.Content.Contains(replacement)))
                {
                    context.AddFailure("Required replacement is not set to any content controls");
                }
            }
        }
    }
}
