/*
 * Written as a QRCode element; model and scale become attributes named QRModel and Scale, while
 * inherited members keep their own mappings.
 */
using System.Xml.Serialization;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.TemplateObjects.XML;

[XmlType("QRCode")]
[Serializable]
public sealed class QRCodeTemplateObject : ContentTemplateObject, IQRCodeTemplateObject
{
    [XmlAttribute("QRModel")]
    public string Model { get; set; }

    [XmlAttribute("Scale")]
    public double Scale { get; set; }
}
