using System.ComponentModel;
using System.Xml.Serialization;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.TemplateObjects.XML;

/// <summary>
/// A text element; formatting flags are attributes. FontSize has a default of "1" and an
/// initializer of the same value, so a missing attribute reads back as "1".
/// </summary>
[XmlType("Text")]
[Serializable]
[XmlInclude(typeof(RotatibleTemplateObject))]
public sealed class TextBoxTemplateObject : RotatibleTemplateObject, ITextBoxTemplateObject
{
    [XmlAttribute("IsBold")]
    public bool IsBold { get; set; }

    [XmlAttribute("IsMultiline")]
    public bool IsMultiline { get; set; }

    [XmlAttribute("IsReverse")]
    public bool IsReverse { get; set; }

    [XmlAttribute("FontSize")]
    [DefaultValue("1")]
    public string FontSize { get; set; } = "1";
}
