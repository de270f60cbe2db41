/*
 * Reads and writes print templates as XML through one XmlSerializer built for PrintTemplate, so
 * the XmlType, XmlElement, XmlAttribute and XmlInclude attributes on that type and its objects
 * decide the shape of the document.
 */
using System.Xml.Serialization;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.Serialization;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.TemplateObjects.XML;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Providers.XML;

public class XMLPrinterSerializer : IPrintTemplateSerializer
{
    /// <summary>
    /// Created once and shared by every instance, because building an XmlSerializer is costly.
    /// </summary>
    public static XmlSerializer Serializer =
        new XmlSerializer(typeof(PrintTemplate));

    public IPrintTemplate Deserialize(string templateData)
    {
        using var textReader = new StringReader(templateData);

        return Serializer.Deserialize(textReader) as PrintTemplate;
    }

    public void SerializeToFile(IPrintTemplate data, string path)
    {
        // An existing file is truncated so that no tail of a longer earlier template survives;
        // otherwise a new file is created.
        using var fileStream = File.Open(path, File.Exists(path) ? FileMode.Truncate : FileMode.CreateNew,
            FileAccess.Write);
        Serializer.Serialize(fileStream, data);
    }

    public string SerializeToText(IPrintTemplate data)
    {
        using var writer = new StringWriter();
        Serializer.Serialize(writer, data);

        return writer.ToString();
    }
}
