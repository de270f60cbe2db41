/*
 * FluentValidation rules for print template elements, built in layers: a base for position, name
 * and type, then content and graphic layers, then a concrete validator for each element. Each
 * constructor adds its rules to those of its base, so a concrete validator checks every layer
 * above it.
 */
using FluentValidation;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Validators
{
    /// <summary>
    /// Rules common to every template element: position within 0..20000, name and type filled.
    /// </summary>
    public abstract class PrintObjectValidator<TPrintTemplateObject> : AbstractValidator<TPrintTemplateObject>
        where TPrintTemplateObject : IPrintTemplateObject
    {
        protected PrintObjectValidator()
        {
            // The bounds are inclusive, so 0 and 20000 pass and 20001 fails.
            RuleFor(x => x.StartPositionX).GreaterThanOrEqualTo(0).LessThanOrEqualTo(20000);
            RuleFor(x => x.StartPositionY).GreaterThanOrEqualTo(0).LessThanOrEqualTo(20000);
            RuleFor(x => x.FragmentName).NotEmpty();
            RuleFor(x => x.FragmentType).NotEmpty();
        }
    }

    /// <summary>
    /// Content elements: the content length rule, which QR codes and text boxes replace.
    /// </summary>
    public abstract class ContentPrintObjectValidator<TContentTemplateObject> : PrintObjectValidator<TContentTemplateObject>
        where TContentTemplateObject : IContentTemplateObject
    {
        protected ContentPrintObjectValidator() : base()
        {
            // This virtual call runs during the base constructor, so an override runs before the
            // derived class's own constructor body and must not rely on anything that body sets.
            ContentLengthRule();
        }

        protected virtual void ContentLengthRule()
        {
            RuleFor(x => x.Content).Length(1, 200);
        }
    }

    /// <summary>
    /// Lines and rectangles: the end lies at or after the start, thickness at least 1.
    /// </summary>
    public abstract class GraphicObjectValidator<TGraphicObject> : PrintObjectValidator<TGraphicObject>
        where TGraphicObject : IGraphicalTemplateObject
    {
        protected GraphicObjectValidator()
        {
            // The end is compared with the same object's start: start 100 with end 90 fails and
            // end 100 passes, so lines and rectangles have zero or positive extent.
            RuleFor(x => x.EndingPositionX).GreaterThanOrEqualTo(x => x.StartPositionX).LessThanOrEqualTo(20000);
            RuleFor(x => x.EndingPositionY).GreaterThanOrEqualTo(x => x.StartPositionY).LessThanOrEqualTo(20000);
            RuleFor(x => x.LineThickness).GreaterThanOrEqualTo(1);
        }
    }

    /// <summary>
    /// Adds no rules of its own; a line is checked only by the graphic and common rules.
    /// </summary>
    public class LineObjectValidator : GraphicObjectValidator<ILineTemplateObject>
    {
    }

    public class BarCodeObjectValidator : RotatibleContentValidator<IBarCodeTemplateObject>
    {
        public BarCodeObjectValidator()
        {
            RuleFor(x => x.Scale).GreaterThanOrEqualTo(2.0).LessThanOrEqualTo(5.0);
            RuleFor(x => x.NarrowBarWidth).GreaterThanOrEqualTo(1.0).LessThanOrEqualTo(10.0);
            RuleFor(x => x.Height).GreaterThanOrEqualTo(1.0).LessThanOrEqualTo(1000.0);
        }
    }
}
