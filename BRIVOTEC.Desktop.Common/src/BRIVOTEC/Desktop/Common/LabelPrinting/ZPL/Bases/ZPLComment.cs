/*
 * Represents a ZPL comment: its text follows the ^FX command, which printers skip when rendering.
 */
namespace BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Bases;

using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

[XmlType("Comment")]
[ExcludeFromCodeCoverage]
public sealed class ZPLComment : ZPLTextFragment
{
    public ZPLComment(string comment)
        : base(comment)
    {
    }

    [XmlIgnore]
    protected override string FragmentPattern => "^FX {0}";
}
