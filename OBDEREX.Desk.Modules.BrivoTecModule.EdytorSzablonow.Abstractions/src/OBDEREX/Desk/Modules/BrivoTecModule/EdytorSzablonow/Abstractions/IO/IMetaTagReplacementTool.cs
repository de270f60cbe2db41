namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;

/// <summary>
/// Replaces "@tag@" metatags in a template of type <typeparamref name="T"/> with the values of a dictionary (tag name -> value).
/// </summary>
public interface IMetaTagReplacementTool<T>
{
    /// <summary>
    /// One template filled once per dictionary; one result per dictionary.
    /// </summary>
    List<T> ReplaceMetaTags(T template, List<Dictionary<string, string>> replacements);

    T ReplaceMetaTags(T template, Dictionary<string, string> replacements);
}
