using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.Metatags;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;

/// <summary>
/// The template types and their metatags (written from the callers of 024's MetaTagDataBase).
/// </summary>
public interface IMetaTagDataBase
{
    List<ITemplateTypeObject> TemplateTypes { get; }

    /// <summary>
    /// The offered template types keyed by their Key.
    /// </summary>
    Task<Dictionary<string, ITemplateTypeObject>> GetTemplateTypes();

    /// <summary>
    /// All metatags of the type with this display name.
    /// </summary>
    List<string> GetMetatagsByTypeName(string name);

    /// <summary>
    /// All metatags of the template's type.
    /// </summary>
    List<string> GetMetatagsByTemplate(IPrintTemplate template);
}
