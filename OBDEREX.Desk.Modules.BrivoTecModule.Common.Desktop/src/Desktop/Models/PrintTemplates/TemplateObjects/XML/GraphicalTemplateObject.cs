/*
 * Adds end coordinates and line thickness to the common position fields for shapes drawn between
 * two points; the XML element names EndPositionX and EndPositionY differ from the property names.
 */
using System.Xml.Serialization;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.TemplateObjects.XML;

[XmlType("GraphicalObject")]
[Serializable]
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
