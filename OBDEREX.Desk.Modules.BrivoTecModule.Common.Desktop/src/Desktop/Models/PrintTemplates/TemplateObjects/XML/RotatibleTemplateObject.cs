/*
 * Rotation is preset from the interface's default before deserialization fills the properties, so
 * a rotatable element without a Rotation child keeps that default.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.TemplateObjects.XML;

[XmlType(nameof(RotatibleTemplateObject))]
[Serializable]
[XmlInclude(typeof(ContentTemplateObject))]
public abstract class RotatibleTemplateObject : ContentTemplateObject, IRotatibleTemplateObject
{
    [XmlElement("Rotation")]
    [DefaultValue(0)]
    public string Rotation { get; set; } = IRotatibleTemplateObject.DefaultValue;
}
