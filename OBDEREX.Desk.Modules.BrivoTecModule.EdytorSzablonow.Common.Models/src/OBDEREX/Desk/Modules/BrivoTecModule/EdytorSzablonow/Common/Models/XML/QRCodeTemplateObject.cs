/*
 * QR code element with content and position but no rotation. Unlike the bar code, its model and
 * scale are written as the attributes QRModel and Scale.
 */
using System.Xml.Serialization;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Models.XML.Bases;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Models.XML;

[Serializable]
[XmlType("QRCode")]
public sealed class QRCodeTemplateObject : ContentTemplateObject, IQRCodeTemplateObject
{
    [XmlAttribute("QRModel")]
    public string Model { get; set; }

    [XmlAttribute("Scale")]
    public double Scale { get; set; }
}
