/*
 * Abstract validator for rotatable content objects. The base constructor adds the content rules
 * first, then this adds a check that Rotation is one of the values listed in
 * IRotatibleTemplateObject.Rotations.
 */
using FluentValidation;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;
using System.Linq;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Validators
{
    public abstract class RotatibleContentValidator<TRotatiblePrintObject> : ContentPrintObjectValidator<TRotatiblePrintObject> where TRotatiblePrintObject : IRotatibleTemplateObject, IContentTemplateObject
    {
        public RotatibleContentValidator() : base()
        {
            RuleFor(x => x.Rotation).Must(x => IRotatibleTemplateObject.Rotations.Contains(x));
        }
    }
}
