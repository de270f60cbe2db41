/*
 * Abstract base that adds a Rotation string to content objects. New instances start with
 * IRotatibleTemplateObject.DefaultRotation, so a file with no Rotation element reads back that
 * value.
 */
using System.ComponentModel;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;
using System.Xml.Serialization;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Models.XML.Bases;

[Serializable]
[XmlType("RotatibleTemplateObject")]
[XmlInclude(typeof(ContentTemplateObject))]
public abstract class RotatibleTemplateObject : ContentTemplateObject, IRotatibleTemplateObject
{
    [XmlElement("Rotation")]
    [DefaultValue(0)]
    public string Rotation { get; set; } = IRotatibleTemplateObject.DefaultRotation;
}
