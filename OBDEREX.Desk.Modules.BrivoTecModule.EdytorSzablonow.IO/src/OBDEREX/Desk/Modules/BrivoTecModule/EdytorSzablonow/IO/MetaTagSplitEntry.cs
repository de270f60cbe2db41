using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using System;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

/// <summary>
/// Base of the metatag entries (written from its subclasses): the tag text and where its bracket
/// part ("[...]...[...]") starts and ends.
/// </summary>
public abstract class MetaTagSplitEntry : ITagSplitEntry
{
    protected MetaTagSplitEntry(string tagValue)
    {
        TagValue = tagValue ?? throw new ArgumentNullException(nameof(tagValue));
        InfoStartIndex = tagValue.IndexOf('[');
        InfoEndIndex = tagValue.LastIndexOf(']');
        if (InfoStartIndex < 0 || InfoEndIndex < InfoStartIndex)
        {
            throw new ArgumentException("Metatag nie zawiera części w nawiasach kwadratowych", nameof(tagValue));
        }
    }

    public string TagValue { get; }

    /// <summary>Index of the first '['.</summary>
    protected int InfoStartIndex { get; }

    /// <summary>Index of the last ']'.</summary>
    protected int InfoEndIndex { get; }

    public string[] Data { get; protected set; }

    public abstract string ObtainReplacement(string data);
}
