/*
 * Root of a print template document: name, design width and height, template type, and a
 * TemplateObjects array of elements. The XmlInclude list tells the serializer which five concrete
 * types may appear in that array, so each item is written and read back with its own type.
 * Serializing a subclass that is not listed throws InvalidOperationException.
 */
using System.Xml.Serialization;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Models.XML.Bases;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Models.XML;

[XmlType("Template")]
[XmlInclude(typeof(QRCodeTemplateObject))]
[XmlInclude(typeof(BarCodeTemplateObject))]
[XmlInclude(typeof(TextBoxTemplateObject))]
[XmlInclude(typeof(LineTemplateObject))]
[XmlInclude(typeof(RectangleTemplateObject))]
public sealed class PrintTemplate : IPrintTemplate<TemplateObjectBase>
{
    [XmlElement("Name")]
    public string TemplateName { get; set; }

    [XmlElement("DesignWidth")]
    public int DesignWidth { get; set; }

    [XmlElement("DesignHeight")]
    public int DesignHeight { get; set; }

    [XmlElement("TemplateType")]
    public string TemplateType { get; set; }

    /// <summary>
    /// Filters into a new list on every call, so edits to the returned list never reach the
    /// template.
    /// </summary>
    List<IPrintTemplateObject> IPrintTemplate.TemplateObjects =>
        TemplateObjects.OfType<IPrintTemplateObject>().ToList();

    [XmlArray("TemplateObjects")]
    public List<TemplateObjectBase> TemplateObjects { get; set; } = new List<TemplateObjectBase>();
}
