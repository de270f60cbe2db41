/*
 * Abstract base for XML-serialized template elements that carry text content.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;
using System.Xml.Serialization;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.TemplateObjects.XML
{
    [XmlType("ContentElement")]
    [XmlInclude(typeof(TemplateObjectBase))]
    public abstract class ContentTemplateObject : TemplateObjectBase, IContentTemplateObject
    {
        /// <summary>
        /// IsNullable makes a null Content serialize as an element marked xsi:nil instead of being
        /// left out.
        /// </summary>
        [XmlElement("Content", IsNullable = true)]
        public string Content { get; set; }
    }
}
