using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

/// <summary>
/// Base of the split strategies (written from its subclasses and MetatagApplierTool): finds the
/// metatags that match <see cref="MetatagTextPattern"/> in the template and adds to each entry,
/// under the tag's text without its '@' signs, the replacement that tag takes for the entry's value
/// of the tag's name.
/// </summary>
public abstract class MetatagTextSplitStrategy : IMetatagTextSplitStrategy
{
    protected const string LeftSquareBracket = @"(\[){1}";
    protected const string RightSquareBracket = @"(\]){1}";
    protected const string NumberInBracketInterfix = LeftSquareBracket + @"\d+" + RightSquareBracket;

    protected abstract Func<string, ITagSplitEntry> MetatagCreation { get; set; }

    public abstract string MetatagTextPattern { get; protected set; }

    public List<Dictionary<string, string>> Split(List<Dictionary<string, string>> entries, string rawCode)
    {
        var tags = Regex.Matches(rawCode ?? string.Empty, MetatagTextPattern)
            .Select(x => x.Value)
            .Distinct()
            .Select(MetatagCreation)
            .ToList();

        var result = new List<Dictionary<string, string>>();
        foreach (var entry in entries)
        {
            var data = new Dictionary<string, string>(entry);
            foreach (var tag in tags)
            {
                var name = tag.TagValue.Substring(1, tag.TagValue.IndexOf('[') - 1);
                if (entry.TryGetValue(name, out var value) && value != null)
                {
                    data[tag.TagValue.Trim('@')] = tag.ObtainReplacement(value);
                }
            }
            result.Add(data);
        }

        return result;
    }
}
