/*
 * Written as a Line element; it adds nothing to the graphical base, so its data is the start
 * point, end point and thickness.
 */
using System.Xml.Serialization;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.TemplateObjects.XML;

[XmlType("Line")]
[Serializable]
[XmlInclude(typeof(GraphicalTemplateObject))]
public sealed class LineTemplateObject : GraphicalTemplateObject, ILineTemplateObject
{
}
