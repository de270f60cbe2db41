/*
 * Rectangle element with XML type Rectangle, using the start point, end point and line thickness
 * of GraphicalTemplateObject, with no members of its own.
 */
using System.Xml.Serialization;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Models.XML.Bases;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Models.XML;

[Serializable]
[XmlType("Rectangle")]
[XmlInclude(typeof(GraphicalTemplateObject))]
public sealed class RectangleTemplateObject : GraphicalTemplateObject, IRectangleTemplateObject
{
}
