/*
 * Base for tags that pick one line out of a multi-line replacement built by the subclass's
 * SetReplacement, with the line index read from the tag's bracketed data. Built lists go into a
 * static cache keyed first by the input data and then by a template key, so entries that share
 * both reuse one list. The cache is shared across all instances, and nothing here clears it.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;
internal abstract class LineIndexedTagSplitEntry : MetaTagSplitEntry, ILineIndexedTagSplitEntry
{
    protected LineIndexedTagSplitEntry(string tagValue, int lineIndexValueIndex) : base(tagValue)
    {
        Data = TagValue.Substring(InfoStartIndex + 1, InfoEndIndex - InfoStartIndex - 1).Split("][");

        // lineIndexValueIndex picks which bracketed part holds the line index; int.Parse throws on
        // non-numeric text.
        LineIndex = int.Parse(Data[lineIndexValueIndex]);

        if (LineIndex < 0)
        {
            throw new ArgumentException("Indeks linii musi być wartością dodatnią");
        }
    }

    /// <summary>
    /// The outer key is the data text, the inner key is the template key from GetTemplateKeyName,
    /// and the value is the list of lines built for that pair.
    /// </summary>
    private static Dictionary<string, Dictionary<string, List<string>>> Replacements = new();
    public int LineIndex { get; protected set; }

    protected abstract List<string> SetReplacement(string data);

    public override string ObtainReplacement(string data)
    {
        // Null is rejected before the try, so it reaches the caller instead of becoming an empty
        // string.
        if (data is null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        try
        {
            // A cached line that is empty or missing counts as a miss, so SetReplacement runs
            // again; AddToBase then keeps the list already stored.
            var result = GetFromBase(data, this);
            if (string.IsNullOrEmpty(result))
            {
                var createdStrings = SetReplacement(data);
                AddToBase(data, this, createdStrings);
                // An index past the end of the list throws, and the catch turns that, like any
                // SetReplacement failure, into an empty string.
                result = createdStrings[LineIndex];
            }
            return result;
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }


    protected static List<string> GetFromBase(string value, string templateKey)
    {
        if (Replacements.ContainsKey(value))
        {
            Replacements.TryGetValue(value, out var templateReplacements);
            if (templateReplacements != null)
            {
                if (templateReplacements.ContainsKey(templateKey))
                {
                    return templateReplacements[templateKey];
                }
            }
            return null;
        }
        else
        {
            return null;
        }
    }

    protected static string GetFromBase(string value, LineIndexedTagSplitEntry entry)
    {
        var templateKeyName = GetTemplateKeyName(entry);
        var list = GetFromBase(value, templateKeyName);
        if (list is null)
        {
            return null;
        }
        return list.ElementAtOrDefault(entry.LineIndex);
    }

    protected static string GetTemplateKeyName(ITagSplitEntry entry)
    {
        // Centre and right white-space and line-length entries are keyed by their full tag text;
        // all others by the text before their last '[', so tags that differ only in that last part
        // share one list.
        if (entry is CenterAlignWhiteSpaceTagSplitEntry ||
            entry is RightAlignWhiteSpaceTagSplitEntry ||
            entry is CenterAlignLineLengthTagSplitEntry ||
            entry is RightAlignLineLengthTagSplitEntry)
        {
            return entry.TagValue;
        }
        else
        {
            var indexOfBracket = entry.TagValue.LastIndexOf('[');
            return entry.TagValue.Substring(0, indexOfBracket);
        }
    }

    protected static void AddToBase(string value, string keyTemplate, List<string> createdData)
    {
        // Empty data throws here, which ObtainReplacement turns into an empty string, so empty
        // text is never a cache key.
        if (string.IsNullOrEmpty(value))
        {
            throw new ArgumentNullException("Wartość musi być określona");
        }

        if (Replacements.ContainsKey(value))
        {//Key already exist
            if (Replacements.TryGetValue(value, out var templateReplacements) && templateReplacements != null) {
                if (templateReplacements.TryAdd(keyTemplate, createdData))
                {
                    Replacements.Remove(value);
                    Replacements.Add(value, templateReplacements);
                }
            }
        }
        else
        {//Key not exist
            var templateReplacementsDictionary = new Dictionary<string, List<string>>
            {
                { keyTemplate, createdData }
            };
            Replacements.Add(value, templateReplacementsDictionary);
        }
    }

    protected static void AddToBase(string value, LineIndexedTagSplitEntry entry, List<string> createdData)
    {
        var templateKeyName = GetTemplateKeyName(entry);
        AddToBase(value, templateKeyName, createdData);
    }
}
