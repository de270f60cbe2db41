/*
 * Produces a text field that wraps inside a frame. It reuses the font command of
 * ZPLRawTextFragment and adds a ZPL ^FB field block with frame width, line count, line spacing and
 * justification. The overridden FragmentPattern holds only the ^FB template, so printing reaches
 * the inherited font template through base.FragmentPattern. It emits both commands, font line
 * first.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using BRIVOTEC.Desktop.Common.Helpers;
using BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Attributes;
using BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Bases;
using FileMonitor.Common.Enums;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Fragments;

[Serializable]
[ExcludeFromCodeCoverage]
[XmlType("BlockTextElement")]
public sealed class ZPLBlockTextFragment : ZPLRawTextFragment
{
    public ZPLBlockTextFragment() : base(null, null)
    {
        // The DefaultValues below, which the serializer leaves out of the XML.
        FrameWidth = 609;
        SpaceBetweenLines = 5;
        LinesInSection = 5;
    }

    /// <summary>
    /// Omitted arguments here give a frame width of 406 and 2 lines, which differ from the
    /// DefaultValue attributes, so the serializer writes such values out.
    /// </summary>
    public ZPLBlockTextFragment(ZPLFieldOrigin origin, ZPLMultilineFieldData data,
        Rotation rotation = Rotation.Rotate0,
        TextBlockJustification justification = TextBlockJustification.Left, int frameWidth = 406,
        int spaceBetweenLines = 5, int linesInSection = 2, int height = 10, int width = 10, char fontCode = '0',
        ZPLComment comment = null) : base(origin, data, rotation, height, width, fontCode, comment)
    {
        FrameWidth = frameWidth;
        LinesInSection = linesInSection;
        SpaceBetweenLines = spaceBetweenLines;
        TextJustification = justification;
    }

    [XmlElement("TextBlockJustification")]
    [DefaultValue(TextBlockJustification.Left)]
    public TextBlockJustification TextJustification { get; set; }

    [XmlElement("FrameHeight")]
    [DefaultValue(609)]
    public int FrameWidth { get; set; }

    [XmlElement("SpaceBetweenLines")]
    [DefaultValue(5)]
    public int SpaceBetweenLines { get; set; }

    [XmlElement("LinesInSection")]
    [DefaultValue(5)]
    public int LinesInSection { get; set; }

    protected override string FragmentPattern
    {
        get => "^FB{0},{1},{2},{3}";
    }

    protected override string PrintFragmentBase()
    {
        // With frameWidth 406, linesInSection 2 and spaceBetweenLines 5, the comment text is
        // followed by ^FB406,2,5, and then the justification's XmlEnum attribute value.
        var blockField = PrintComment() + string.Format(FragmentPattern,
            FrameWidth, LinesInSection, SpaceBetweenLines,
            EnumHelper.GetXmlEnumAttributeValue(TextJustification));
        var fragmentData = PrintComment() + string.Format(base.FragmentPattern,
            FontCode, GetOrientationTranslation(Rotation), Height, Width);

        return string.Join(System.Environment.NewLine, fragmentData, blockField);
    }
}
