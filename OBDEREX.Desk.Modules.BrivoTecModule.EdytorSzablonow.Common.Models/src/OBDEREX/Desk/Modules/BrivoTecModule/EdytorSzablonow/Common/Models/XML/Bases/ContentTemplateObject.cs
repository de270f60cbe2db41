/*
 * Abstract base that adds a Content text element. Because IsNullable is true, a null Content is
 * still written, as an element marked xsi:nil.
 */
using System.Xml.Serialization;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Models.XML.Bases;

[XmlType("ContentElement")]
[XmlInclude(typeof(TemplateObjectBase))]
public abstract class ContentTemplateObject : TemplateObjectBase, IContentTemplateObject
{
    [XmlElement("Content", IsNullable = true)]
    public string Content { get; set; }
}
