/*
 * Describes a template type by name, key, default width and height, and its list of content
 * replacements. The generic form narrows that list to one replacement type.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.ContentReplacement;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

public interface ITemplateTypeObject
{
    string Name { get; set; }

    string Key { get; set; }

    List<IContentReplacementObject> ContentReplacementModels { get; }

    int DefaultHeight { get; set; }

    int DefaultWidth { get; set; }
}

public interface ITemplateTypeObject<TContentReplacement> : ITemplateTypeObject
   where TContentReplacement : IContentReplacementObject
{
    /// <summary>
    /// The new keyword hides the base list with a settable, strongly typed List. Implementations
    /// must still supply the base getter for List&lt;IContentReplacementObject&gt;, which is a
    /// distinct type.
    /// </summary>
    new List<TContentReplacement> ContentReplacementModels { get; set; }
}
