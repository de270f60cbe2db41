namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;

/// <summary>
/// A metatag that takes one line (LineIndex, from zero) of its split value.
/// </summary>
public interface ILineIndexedTagSplitEntry : ITagSplitEntry
{
    int LineIndex { get; }
}
