namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;

/// <summary>
/// One metatag found in a template, e.g. "@adres[S][0][L-20]@".
/// </summary>
public interface ITagSplitEntry
{
    /// <summary>
    /// The tag as found in the template.
    /// </summary>
    string TagValue { get; }

    /// <summary>
    /// The parts between the tag's square brackets.
    /// </summary>
    string[] Data { get; }

    /// <summary>
    /// The text this tag takes for the given value.
    /// </summary>
    string ObtainReplacement(string data);
}
