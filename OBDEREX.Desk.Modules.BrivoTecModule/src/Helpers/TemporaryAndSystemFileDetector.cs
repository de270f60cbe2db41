/*
 * Decides whether a path names a temporary, lock or system file. It matches the file name against
 * a fixed table of patterns and, for one marker entry, reads the file's Hidden and System
 * attributes. IsTempOrSystem runs all five checks on every table entry, but each check returns
 * false unless the entry lists its method, so an entry only applies the methods paired with it.
 * The first match returns true; no match returns false.
 */
using System.IO;
using System.Linq;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Helpers;

internal class TemporaryAndSystemFileDetector : ITemporaryAndSystemFileDetector
{
    /// <summary>
    /// Keys are pattern arrays compared by reference, so the table is only enumerated, never looked
    /// up. For example, "~$Report.docx" matches the "~$" prefix, "draft.TMP" matches the ".tmp"
    /// suffix case-insensitively, and "thumbs.db" matches an exact name.
    /// </summary>
    private static readonly IDictionary<string[], ComparisonMethod[]> Comparisons =
        new Dictionary<string[], ComparisonMethod[]>
        {
            { new[] { "~$", "._", "~" }, new ComparisonMethod[] { ComparisonMethod.StartsWith } },
            { new[] { ".~lock." }, new[] { ComparisonMethod.Contains } },
            { new[] { ".tmp" }, new[] { ComparisonMethod.EndsWith } },
            { new[] { ".DS_Store", "Thumbs.db" }, new[] { ComparisonMethod.Equals } },
            { new[] { "~ATTRIBUTES~" }, new[] { ComparisonMethod.HasFlagHidden, ComparisonMethod.HasFlagSystem } },
        };

    public bool IsTempOrSystem(string filePath)
    {
        string name = Path.GetFileName(filePath);
        // A null or empty path, or one ending in a directory separator, yields no name and is
        // reported as temporary.
        if (string.IsNullOrEmpty(name))
        {
            return true;
        }

        foreach (var comparison in Comparisons)
        {
            if (PorownywanieCzyPlikPosiadaFlage(comparison, filePath))
                return true;
            
            if (StartsWithComparison(comparison, name))
                return true;

            if (ContainsComparison(comparison, name))
                return true;

            if (EqualsComparison(comparison, name))
                return true;

            if (EndsWithComparison(comparison, name))
                return true;
        }

        return false;
    }

    private bool StartsWithComparison(KeyValuePair<string[], ComparisonMethod[]> comparison, string name)
    {
        if (!comparison.Value.Contains(ComparisonMethod.StartsWith))
            return false;
        foreach (var prefix in comparison.Key)
        {
            if (name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                return true;
        }

        return false;
    }

    private bool ContainsComparison(KeyValuePair<string[], ComparisonMethod[]> comparison, string name)
    {
        if (!comparison.Value.Contains(ComparisonMethod.Contains))
            return false;

        foreach (var toSearch in comparison.Key)
        {
            if (name.Contains(toSearch, StringComparison.OrdinalIgnoreCase))
                return true;
        }

        return false;
    }

    private bool EqualsComparison(KeyValuePair<string[], ComparisonMethod[]> comparison, string name)
    {
        if (!comparison.Value.Contains(ComparisonMethod.Equals))
            return false;

        foreach (var toComparison in comparison.Key)
        {
            if (name.Equals(toComparison, StringComparison.OrdinalIgnoreCase))
                return true;
        }

        return false;
    }

    private bool EndsWithComparison(KeyValuePair<string[], ComparisonMethod[]> comparison, string name)
    {
        if (!comparison.Value.Contains(ComparisonMethod.EndsWith))
            return false;

        foreach (var toSearch in comparison.Key)
        {
            if (name.EndsWith(toSearch, StringComparison.OrdinalIgnoreCase))
                return true;
        }

        return false;
    }

    private bool PorownywanieCzyPlikPosiadaFlage(KeyValuePair<string[], ComparisonMethod[]> comparison,
        string filePath)
    {
        // "~ATTRIBUTES~" is a marker, not a name pattern, and only that entry leads to reading
        // attributes from disk.
        if(!comparison.Key.Contains("~ATTRIBUTES~"))
            return false;
        try
        {
            // Select is lazy, so the mapping, including the throw for an unmapped method, runs
            // inside Any and within this try.
            var attributesFlags = comparison.Value.Select(x =>
                x switch
                {
                    ComparisonMethod.HasFlagHidden => FileAttributes.Hidden,
                    ComparisonMethod.HasFlagSystem => FileAttributes.System,
                    _ => throw new ArgumentOutOfRangeException(x.ToString()),
                });
            FileAttributes attrs = File.GetAttributes(filePath);
            if (attributesFlags.Any(flag => attrs.HasFlag(flag)))
                return true;
        }
        catch
        {
        }
        // A missing file, denied access or an unmapped method ends in the empty catch and counts
        // as not flagged.
        return false;
    }
}
