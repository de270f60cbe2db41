/*
 * Root of every serialized template object, carrying start position, fragment name, type and
 * description as child elements. DefaultValue makes the serializer leave out PositionX or
 * PositionY when it is 0, and FragmentName when it is empty. A file without FragmentName reads
 * back null, not an empty string.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;
using System.ComponentModel;
using System.Xml.Serialization;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Models.XML.Bases;

[Serializable]
[XmlType("TemplateObject")]
public abstract class TemplateObjectBase : IPrintTemplateObject
{
    [XmlElement("PositionX",IsNullable = false)]
    [DefaultValue(0)]
    public int StartPositionX { get; set; }

    [XmlElement("PositionY", IsNullable = false)]
    [DefaultValue(0)]
    public int StartPositionY { get; set; }

    [XmlElement("FragmentName", IsNullable = false)]
    [DefaultValue("")]
    public string FragmentName { get; set; }

    [XmlElement("Type")]
    public string FragmentType { get; set; }

    [XmlElement("Description")]
    public string Description { get; set; }
}
