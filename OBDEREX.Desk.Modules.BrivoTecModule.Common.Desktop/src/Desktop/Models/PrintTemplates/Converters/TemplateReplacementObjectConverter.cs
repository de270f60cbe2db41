/*
 * Copies content-replacement entries and template-type descriptions into caller-chosen
 * implementations; the single-argument template overload delegates to the general one and uses the
 * single-entry copy for each replacement.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.ContentReplacement;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Converters;

public static class TemplateReplacementObjectConverter
{
    /// <summary>
    /// Produces a fresh entry holding the source's name, value and Required flag; the source itself
    /// is left unchanged.
    /// </summary>
    public static TContentReplacementObject Convert<TContentReplacementObject>(IContentReplacementObject model)
        where TContentReplacementObject : class, IContentReplacementObject, new()
    {
        return new TContentReplacementObject
        {
            ReplacementName = model.ReplacementName,
            ReplacementValue = model.ReplacementValue,
            Required = model.Required
        };
    }

    /// <summary>
    /// The default size, key and name are copied directly. Each replacement goes through the
    /// supplied conversion in source order and is collected eagerly into a new list, so a template
    /// with three entries yields a list of three converted entries. A null ContentReplacementModels
    /// makes Select throw.
    /// </summary>
    public static TTemplateTypeObjectDestination Convert<TTemplateTypeObjectDestination, TDestinationReplacementModel
    >(ITemplateTypeObject model, Func<IContentReplacementObject, TDestinationReplacementModel> conversion) where
        TTemplateTypeObjectDestination : class, ITemplateTypeObject<TDestinationReplacementModel>, new()
        where TDestinationReplacementModel : class, IContentReplacementObject, new()
    {
        return new TTemplateTypeObjectDestination
        {
            DefaultHeight = model.DefaultHeight,
            DefaultWidth = model.DefaultWidth,
            Key = model.Key,
            Name = model.Name,
            ContentReplacementModels = model.ContentReplacementModels.Select(x => { return conversion.Invoke(x); })
                .ToList()
        };
    }

    public static TTemplateTypeObjectDestination Convert<TTemplateTypeObjectDestination, TDestinationReplacementModel>(
        ITemplateTypeObject model)
        where TTemplateTypeObjectDestination : class, ITemplateTypeObject<TDestinationReplacementModel>, new()
        where TDestinationReplacementModel : class, IContentReplacementObject, new()
    {
        return Convert<TTemplateTypeObjectDestination, TDestinationReplacementModel>(model,
            x => { return Convert<TDestinationReplacementModel>(x); });
    }
}
