using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;
using System.ComponentModel;
using System.Xml.Serialization;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Models.XML.Bases;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Models.XML;

[Serializable]
[XmlType("Text")]
[XmlInclude(typeof(RotatibleTemplateObject))]
public sealed class TextBoxTemplateObject : RotatibleTemplateObject, ITextBoxTemplateObject
{
    [XmlAttribute("IsBold")]
    public bool IsBold { get; set; }

    [XmlAttribute("IsMultiline")]
    public bool IsMultiline { get; set; }

    [XmlAttribute("IsReverse")]
    public bool IsReverse { get; set; }

    /// <summary>
    /// The serializer leaves out FontSize when it equals "1". Such files read back as "1" through
    /// the property initializer.
    /// </summary>
    [DefaultValue("1")]
    [XmlAttribute("FontSize")]
    public string FontSize { get; set; } = "1";
}
