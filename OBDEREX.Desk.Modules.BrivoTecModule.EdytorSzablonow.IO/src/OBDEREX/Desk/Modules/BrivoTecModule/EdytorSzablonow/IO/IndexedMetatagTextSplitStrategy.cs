namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

/// <summary>
/// Analizuje kod szablonu w poszukiwaniu metatagów i na podstawie danych wejściowych zamienia tekst
/// </summary>
public abstract class IndexedMetatagTextSplitStrategy : MetatagTextSplitStrategy
{
    /// <summary>
    /// Matches "[start,end]", two non-negative integers.
    /// </summary>
    protected const string IndexedPattern = @"(\[){1}\d+(,){1}\d+(\]){1}";
}
