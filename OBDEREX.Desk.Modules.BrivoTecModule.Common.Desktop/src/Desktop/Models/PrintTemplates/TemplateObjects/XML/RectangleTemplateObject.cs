/*
 * Written as a Rectangle element with exactly the fields of a line; only the element name tells
 * the two apart.
 */
using System.Xml.Serialization;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.TemplateObjects.XML;

[XmlType("Rectangle")]
[Serializable]
[XmlInclude(typeof(GraphicalTemplateObject))]
public sealed class RectangleTemplateObject : GraphicalTemplateObject, IRectangleTemplateObject
{
}
