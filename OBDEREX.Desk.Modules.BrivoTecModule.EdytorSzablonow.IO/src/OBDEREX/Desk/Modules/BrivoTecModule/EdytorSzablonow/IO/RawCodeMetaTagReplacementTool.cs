using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

/// <summary>
/// Replaces "@key@" metatags in raw template code (ZPL / EPL text) with the values of a dictionary
/// (written from its callers: FromFileMetaTagReplacementTool, MetatagApplierTool, 018's module).
/// </summary>
public class RawCodeMetaTagReplacementTool : IMetaTagReplacementTool<string>
{
    /// <summary>A metatag: '@', a name, optional bracket groups, '@'.</summary>
    private const string MetatagPattern = @"@\w+(\[[^\]@\r\n]*\])*@";

    private bool FillUnusedMetaTagAsEmpty { get; }

    /// <param name="fillUnusedMetaTagAsEmpty">Whether tags without data become empty text.</param>
    public RawCodeMetaTagReplacementTool(bool fillUnusedMetaTagAsEmpty)
    {
        FillUnusedMetaTagAsEmpty = fillUnusedMetaTagAsEmpty;
    }

    /// <summary>
    /// The metatags found in the template, each once, without their '@' signs.
    /// </summary>
    public List<string> GetMetatagsFromTemplate(string template)
    {
        return Regex.Matches(template ?? string.Empty, MetatagPattern)
            .Select(x => x.Value.Trim('@'))
            .Distinct()
            .ToList();
    }

    public List<string> ReplaceMetaTags(List<(string, Dictionary<string, string>)> replacements)
    {
        return replacements.Select(x => ReplaceMetaTags(x.Item1, x.Item2)).ToList();
    }

    public List<string> ReplaceMetaTags(string template, List<Dictionary<string, string>> replacements)
    {
        return replacements.Select(x => ReplaceMetaTags(template, x)).ToList();
    }

    public string ReplaceMetaTags(string template, Dictionary<string, string> replacements)
    {
        var result = template;
        foreach (var replacement in replacements ?? new Dictionary<string, string>())
        {
            result = result.Replace($"@{replacement.Key}@", replacement.Value ?? string.Empty);
        }

        if (FillUnusedMetaTagAsEmpty)
        {
            result = Regex.Replace(result, MetatagPattern, string.Empty);
        }

        return result;
    }
}
