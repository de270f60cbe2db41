using System.Xml.Serialization;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.TemplateObjects.XML;

/// <summary>
/// Definition of template that represents single design object container.
/// </summary>
[XmlType("Template")]
[XmlInclude(typeof(QRCodeTemplateObject))]
[XmlInclude(typeof(BarCodeTemplateObject))]
[XmlInclude(typeof(TextBoxTemplateObject))]
[XmlInclude(typeof(LineTemplateObject))]
[XmlInclude(typeof(RectangleTemplateObject))]
public sealed class PrintTemplate : IPrintTemplate
{
    /// <summary>
    /// Name of templated
    /// </summary>
    [XmlElement("Name")]
    public string TemplateName { get; set; }

    /// <summary>
    /// Design width
    /// </summary>
    [XmlElement("DesignWidth")]
    public int DesignWidth { get; set; }

    /// <summary>
    /// Design height
    /// </summary>
    [XmlElement("DesignHeight")]
    public int DesignHeight { get; set; }

    /// <summary>
    /// Design type
    /// </summary>
    [XmlElement("TemplateType")]
    public string TemplateType { get; set; }

    /// <summary>
    /// Collection of template objects
    /// </summary>
    [XmlArray("TemplateObjects")]
    public List<TemplateObjectBase> TemplateObjects { get; set; }
}
