namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;

/// <summary>
/// Fills a template's metatags for each entry (one dictionary tag name -> value per label) and returns one text per label.
/// </summary>
public interface IMetatagApplierTool
{
    List<string> HandleMetatagsFromTemplateFile(List<Dictionary<string, string>> entries, string path);

    List<string> HandleMetatagsFromRawCode(List<Dictionary<string, string>> entries, string rawCode);
}
