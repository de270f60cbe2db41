/*
 * Serializes a bar code element under the XML type name BarCode. It adds narrow bar width, scale
 * and bar height as child elements, on top of the position, content and rotation inherited from
 * RotatibleTemplateObject.
 */
using System.Xml.Serialization;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Models.XML.Bases;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Models.XML;

[Serializable]
[XmlType("BarCode")]
public sealed class BarCodeTemplateObject : RotatibleTemplateObject, IBarCodeTemplateObject, IScalableTemplateObject
{
    [XmlElement("NarrowBarWidth")]
    public double NarrowBarWidth { get; set; }

    [XmlElement("Scale")]
    public double Scale { get; set; }

    [XmlElement("BarHeight")]
    public double BarHeight { get; set; }
}
