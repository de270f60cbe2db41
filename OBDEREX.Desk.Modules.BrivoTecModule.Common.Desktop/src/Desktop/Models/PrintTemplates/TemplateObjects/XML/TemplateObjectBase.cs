/*
 * Base class for the template objects, mapping start position, fragment name, type and description
 * to child elements.
 */
using System.ComponentModel;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;
using System.Xml.Serialization;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.TemplateObjects.XML;

[XmlType("TemplateObject")]
[Serializable]
public abstract class TemplateObjectBase : IPrintTemplateObject
{
    /// <summary>
    /// With DefaultValue(0), XmlSerializer omits PositionX and PositionY when they are 0, and
    /// reading then leaves the int at 0, so the value round-trips.
    /// </summary>
    [XmlElement("PositionX", IsNullable = false)]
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
