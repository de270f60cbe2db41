/*
 * Base for indexed tags: parses an inclusive character range [start,end] and an optional width,
 * then cuts that range from the data.
 */
using System;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;


internal abstract class IndexedMetaTagSplitEntry : MetaTagSplitEntry
{
    private const string IndexedPattern = @"(\[){1}\d+[,]{1}\d+(\]){1}";
    private int TagValueStartIndex { get; set; }
    private int TagValueEndIndex { get; set; }

    protected int? MaxLineLength { get; set; }

    internal IndexedMetaTagSplitEntry(string tagValue, string charToReplace) : base(tagValue)
    {
        // Splitting on "][" puts the range first and the alignment part, if any, second.
        Data = TagValue.Substring(InfoStartIndex + 1, InfoEndIndex - InfoStartIndex - 1).Split("][");
        var values = Data[0].Split(",");
        TagValueStartIndex = int.Parse(values[0]);
        TagValueEndIndex = int.Parse(values[1]);
        if (TagValueStartIndex > TagValueEndIndex)
        {
            throw new ArgumentException($"{nameof(TagValueEndIndex)}");
        }
        if (Data.Length > 1)
        {
            var lengthText = Data[1].Replace(charToReplace, string.Empty).Replace("-", string.Empty);
            // The letter and any minus are stripped, so [C-10] and [C10] both give 10; a bare [C]
            // falls back to the range length, which is 7 for 2,8.
            MaxLineLength = lengthText.Length > 0 ? int.Parse(lengthText) : TagValueEndIndex - TagValueStartIndex + 1;
        }
        else
        {
            MaxLineLength = TagValueEndIndex - TagValueStartIndex + 1;
        }
    }

    public override string ObtainReplacement(string data)
    {
        try
        {
            // The range 2,8 takes the 7 characters at indices 2 to 8; a range running past the end
            // of the data gives an empty string, not a partial one.
            return data.Substring(TagValueStartIndex, TagValueEndIndex - TagValueStartIndex + 1);
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }
}
