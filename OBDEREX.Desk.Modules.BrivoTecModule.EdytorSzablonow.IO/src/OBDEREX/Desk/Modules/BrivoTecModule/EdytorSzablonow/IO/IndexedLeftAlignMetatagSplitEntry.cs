/*
 * Left-aligns the slice cut by the indexed base entry to MaxLineLength: longer slices keep their
 * first MaxLineLength characters, and shorter ones are padded on the right with spaces.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

internal class IndexedLeftAlignMetatagSplitEntry : IndexedMetaTagSplitEntry
{
    internal IndexedLeftAlignMetatagSplitEntry(string tagValue) : base(tagValue, "L")
    {
    }

    public override string ObtainReplacement(string data)
    {
        var result = base.ObtainReplacement(data);
        // An empty slice, such as one from an out-of-range index, stays empty rather than becoming
        // a run of spaces.
        if (string.IsNullOrEmpty(result))
        {
            return string.Empty;
        }

        if (MaxLineLength != null)
        {
            return result.Length > MaxLineLength ? Trim(result) : Expand(result);
        }

        return result;
    }

    private string Trim(string data)
    {
        return data.Substring(0, MaxLineLength.Value);
    }

    private string Expand(string data)
    {
        return data.PadRight(MaxLineLength.Value);
    }
}
