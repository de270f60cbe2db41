/*
 * Assembles a whole ZPL label between ^XA and ^XZ: a code page, left and top positioning, then a
 * list of section fragments. MoveX and MoveY shift every section only while PrintModel runs, and
 * each section's FieldOrigin is saved first and assigned back afterwards. The XmlInclude
 * attributes let the serializer handle the derived fragment types stored in LabelSections.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using BRIVOTEC.Desktop.Common.Interfaces;
using BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Bases;
using BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Fragments;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Specification;

[XmlInclude(typeof(ZPLCode128BarCodeFragment))]
[XmlInclude(typeof(ZPLQRCodeBarCodeFragment))]
[XmlInclude(typeof(ZPLRawTextFragment))]
[XmlInclude(typeof(ZPLBlockTextFragment))]
[XmlInclude(typeof(ZPLMultilineFieldData))]
public class ZPLLabelSpecification : ZPLFragment, ILabelSpecification, ILabelSpecification<ZPLCodeFragmentBase>
{
    private const string LabelStart = "^XA";
    private const string LabelEnding = "^XZ";

    [XmlAttribute("MoveX")] public int MoveX { get; set; }
    [XmlAttribute("MoveY")] public int MoveY { get; set; }

    /// <summary>
    /// A null code page, left position or top position falls back to a default code page, a left
    /// position of -5 or a top position of 5. The fragments array is copied into a new list.
    /// </summary>
    public ZPLLabelSpecification(int moveX, int moveY, ZPLCodePageFragment codePage = null,
        ZPLLeftPositioningFragment leftPosition = null,
        ZPLTopPositioningFragment topPosition = null, params ZPLCodeFragmentBase[] fragments)
    {
        CodePage = codePage ??= new ZPLCodePageFragment();
        MoveX = moveX;
        MoveY = moveY;
        LabelSections = fragments.ToList();
        TopPosition = topPosition ?? new ZPLTopPositioningFragment(5);
        LeftPosition = leftPosition ?? new ZPLLeftPositioningFragment(-5);
    }

    public ZPLLabelSpecification(ZPLCodePageFragment codePage,
        ZPLLeftPositioningFragment leftPosition = null,
        ZPLTopPositioningFragment topPosition = null, params ZPLCodeFragmentBase[] fragments) : this(0, 0, codePage,
        leftPosition,
        topPosition, fragments)
    {
    }

    /// <summary>
    /// Chains to the code-page constructor with no fragments, giving zero moves and an empty
    /// section list.
    /// </summary>
    public ZPLLabelSpecification() : this(codePage: null)
    {
    }

    [XmlElement("CodePage")]
    public ZPLCodePageFragment CodePage { get; set; }

    [XmlElement("LeftPosition")]
    public ZPLLeftPositioningFragment LeftPosition { get; set; } =
        new ZPLLeftPositioningFragment(-5);

    [XmlElement("TopPosition")]
    public ZPLTopPositioningFragment TopPosition { get; set; }

    [XmlArray("Sections")]
    public List<ZPLCodeFragmentBase> LabelSections { get; set; }

    [XmlIgnore]
    protected override string FragmentPattern
    {
        // The doubled braces leave a literal {0} placeholder, so string.Format later places all
        // printed fragments between the start line and the end line.
        get => $"{LabelStart}{System.Environment.NewLine}{{0}}{System.Environment.NewLine}{LabelEnding}";
    }

    public override string PrintModel()
    {
        // Shifts the sections in place while printing and puts their own origins back afterwards.
        var origins = LabelSections.Select(x => x.FieldOrigin).ToList();
        // Translation happens after the origins are saved, and the restore loop below relies on
        // LabelSections keeping the same count and order during printing.
        TranslateFragments();
        var allFragments = new StringBuilder();
        allFragments.AppendLine(CodePage.PrintModel());
        allFragments.AppendLine(LeftPosition.PrintModel());
        allFragments.AppendLine(TopPosition.PrintModel());
        // The header fragments each end with a newline, but sections are appended back to back, so
        // line breaks between sections come only from their own output.
        foreach (ZPLFragment fragment in LabelSections)
        {
            allFragments.Append(fragment.PrintModel());
        }

        for (var i = 0; i < LabelSections.Count; i++)
        {
            LabelSections[i].FieldOrigin = origins[i];
        }

        return string.Format(FragmentPattern, allFragments.ToString());
    }

    private void TranslateFragments()
    {
        // With MoveX 10 and MoveY 0, every section gets MoveFragmentBy(10, 0); when both are zero,
        // no section is touched.
        if (MoveX != 0 || MoveY != 0)
        {
            foreach (ZPLCodeFragmentBase fragment in LabelSections)
            {
                fragment.MoveFragmentBy(MoveX, MoveY);
            }
        }
    }
}
