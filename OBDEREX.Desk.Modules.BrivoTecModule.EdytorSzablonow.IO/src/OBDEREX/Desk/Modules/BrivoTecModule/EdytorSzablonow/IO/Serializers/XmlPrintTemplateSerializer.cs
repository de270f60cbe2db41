/*
 * Converts print templates to and from XML through one shared XmlSerializer built for
 * PrintTemplate. Deserialize and SerializeToText work on strings, and
 * TemplateMetaTagReplacementTool chains them to copy a template.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.Serialization;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Models.XML;
using System.IO;
using System.Security;
using System.Xml.Serialization;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO.Serializers
{
    /// <summary>
    /// Serializator, którego wynik jest zgodny ze standardem w pliku BrivoTecModule.EdytorSzablonow.Common.Models\Notebooks\Print_Templates.xml
    /// </summary>
    public class XmlPrintTemplateSerializer : IPrintTemplateSerializer
    {
        private static XmlSerializer serializer = new XmlSerializer(typeof(PrintTemplate));

        /// <inheritdoc/>
        public string SerializerType => "XML";

        /// <inheritdoc/>
        public IPrintTemplate Deserialize(string templateData)
        {
            using (StringReader sr = new StringReader(templateData))
            {
                // The as cast yields null rather than throwing when the result is not a
                // PrintTemplate. Malformed XML still makes XmlSerializer throw.
                return serializer.Deserialize(sr) as PrintTemplate;
            }
        }

        /// <inheritdoc/>
        public void SerializeToFile(IPrintTemplate data, string path)
        {
            // An existing file is truncated, so no bytes from a longer earlier template remain
            // after the new XML.
            using (FileStream fs = File.Open(path, File.Exists(path) ? FileMode.Truncate : FileMode.Create, FileAccess.Write))
            {
                serializer.Serialize(fs, data);
            }
        }

        /// <inheritdoc/>
        public string SerializeToText(IPrintTemplate data)
        {
            using (StringWriter sw = new StringWriter())
            {
                serializer.Serialize(sw, data);

                // Because the writer is a StringWriter, the XML declaration names utf-16 as its
                // encoding.
                return sw.ToString();
            }
        }
    }
}
