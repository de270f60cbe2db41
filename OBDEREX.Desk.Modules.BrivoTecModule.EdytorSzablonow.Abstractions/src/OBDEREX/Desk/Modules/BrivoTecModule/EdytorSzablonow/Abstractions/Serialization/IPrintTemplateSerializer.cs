/*
 * Declares one named format's conversion of a print template to text or to a file, and back from
 * text.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.Serialization;

public interface IPrintTemplateSerializer
{
    /// <summary>
    /// Name of the format, e.g. "XML".
    /// </summary>
    string SerializerType { get; }

    /// <summary>
    /// The reader provider passes it a file's whole text.
    /// </summary>
    IPrintTemplate Deserialize(string templateData);

    /// <summary>
    /// The writer provider calls this only after checking that the target folder exists.
    /// </summary>
    void SerializeToFile(IPrintTemplate data, string path);

    string SerializeToText(IPrintTemplate data);
}
