/*
 * Describes a barcode element of a print template as an XML-serializable object, adding narrow bar
 * width, scale and height to what it inherits for rotatable objects.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;
using System;
using System.Xml.Serialization;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.TemplateObjects.XML
{
    [Serializable]
    [XmlType("BarCode")]
    public sealed class BarCodeTemplateObject : RotatibleTemplateObject, IBarCodeTemplateObject
    {
        [XmlElement("NarrowBarWidth")]
        public double NarrowBarWidth { get; set; }
        [XmlElement("Scale")]
        public double Scale { get; set; }
        /// <summary>
        /// Serialized under the element name BarHeight, so the XML must use that name.
        /// </summary>
        [XmlElement("BarHeight")]
        public double Height { get; set; }
    }
}
