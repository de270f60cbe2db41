/*
 * Abstract base for shapes drawn from the inherited start position to an end point. The end point
 * is written as EndPositionX and EndPositionY elements, together with a LineThickness element.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;
using System.Xml.Serialization;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Models.XML.Bases;

[Serializable]
[XmlType("GraphicalObject")]
[XmlInclude(typeof(TemplateObjectBase))]
public abstract class GraphicalTemplateObject : TemplateObjectBase, IGraphicalTemplateObject
{
    [XmlElement("EndPositionX")]
    public int EndingPositionX { get; set; }

    [XmlElement("EndPositionY")]
    public int EndingPositionY { get; set; }

    [XmlElement("LineThickness")]
    public int LineThickness { get; set; }
}
