/*
 * Converts IPrintTemplate to and from text. One call parses template text; the other two serialize
 * a template, either to a string or directly to a file path.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.Serialization;
public interface IPrintTemplateSerializer
{
    IPrintTemplate Deserialize(string templateData);

    void SerializeToFile(IPrintTemplate data, string path);

    string SerializeToText(IPrintTemplate data);
}
