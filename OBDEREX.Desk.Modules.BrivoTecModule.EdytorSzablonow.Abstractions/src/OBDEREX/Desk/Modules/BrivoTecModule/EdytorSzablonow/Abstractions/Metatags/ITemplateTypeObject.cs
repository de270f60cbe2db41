/*
 * Describes a template type by name, key, default width and height, and its replacement entries.
 * The generic form hides the untyped list behind a settable list of one concrete entry type.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.Metatags;

public interface ITemplateTypeObject
{
    string Name { get; set; }
    string Key { get; set; }
    int DefaultHeight { get; set; }
    int DefaultWidth { get; set; }
    List<IContentReplacementObject> ContentReplacementModels { get; }
}

public interface ITemplateTypeObject<TContentReplacement> : ITemplateTypeObject where TContentReplacement : IContentReplacementObject
{
    new List<TContentReplacement> ContentReplacementModels { get; set; }
}
