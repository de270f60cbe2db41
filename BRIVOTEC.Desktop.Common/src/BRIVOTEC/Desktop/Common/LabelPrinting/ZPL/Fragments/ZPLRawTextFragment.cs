/*
 * Emits a ZPL ^A font command for a text field from a font code, an orientation, a height and a
 * width, and serves as the base of ZPLBlockTextFragment.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Bases;
using FileMonitor.Common.Enums;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Fragments;

[Serializable]
[XmlType("TextElement")]
public class ZPLRawTextFragment : ZPLCodeFragmentBase
{
    public ZPLRawTextFragment() : this(null, null)
    {
    }

    public ZPLRawTextFragment(ZPLFieldOrigin origin, ZPLFieldData data, Rotation rotation = Rotation.Rotate0,
        int height = 10,
        int width = 10, char fontCode = '0', ZPLComment comment = null) : base(origin, data, rotation,
        comment)
    {
        // The font code is upper-cased and kept only if it is a letter or digit, so 'b' becomes
        // 'B' and '#' falls back to '0'. Height and width go through GetProperValue with 10 and
        // 32000 as bounds.
        var fontCodeUpper = char.ToUpper(fontCode);
        Height = GetProperValue(height, 10, 32000);
        Width = GetProperValue(width, 10, 32000);
        FontCode = char.IsLetterOrDigit(fontCodeUpper) ? fontCodeUpper : '0';
    }

    [XmlAttribute("FontCode")]
    [DefaultValue('0')]
    public char FontCode { get; set; }

    [XmlAttribute("Height")]
    [DefaultValue(10)]
    public int Height { get; set; }


    [XmlAttribute("Width")]
    [DefaultValue(10)]
    public int Width { get; set; }


    [XmlIgnore]
    protected override string FragmentPattern
    {
        get => "^A{0}{1},{2},{3}";
    }


    /// <summary>
    /// A font 'B' with height 30 and width 20 prints as ^AB, then the orientation translation, then
    /// ,30,20.
    /// </summary>
    protected override string PrintFragmentBase() => PrintComment() +
                                                     string.Format(FragmentPattern, FontCode,
                                                         GetOrientationTranslation(Rotation),
                                                         Height, Width);
}
