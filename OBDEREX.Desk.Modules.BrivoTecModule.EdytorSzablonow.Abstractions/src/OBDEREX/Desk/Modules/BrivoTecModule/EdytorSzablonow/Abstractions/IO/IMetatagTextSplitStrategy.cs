namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;

/// <summary>
/// Finds the metatags of one form (MetatagTextPattern) in a template and adds to each entry the value each such tag takes.
/// </summary>
public interface IMetatagTextSplitStrategy
{
    string MetatagTextPattern { get; }

    List<Dictionary<string, string>> Split(List<Dictionary<string, string>> entries, string rawCode);
}
