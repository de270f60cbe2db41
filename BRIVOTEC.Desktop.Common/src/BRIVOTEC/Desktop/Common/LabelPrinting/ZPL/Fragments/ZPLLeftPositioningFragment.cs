/*
 * Label positioning fragment with position bounds of -9999 to 9999 and the Relative letter 'S'.
 * Unlike the top positioning fragment, it prints by formatting FragmentPattern with Position
 * alone.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Bases;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Fragments;

[Serializable]
[ExcludeFromCodeCoverage]
[XmlType("LeftPositioningFragment")]
public sealed class ZPLLeftPositioningFragment : ZPLFieldStartPositioningFragment
{
    public ZPLLeftPositioningFragment() : this(0)
    {
    }

    public ZPLLeftPositioningFragment(int position) : base(position)
    {
    }

    [XmlIgnore] protected override int Minimum => -9999;

    [XmlIgnore] protected override int Maximum => 9999;

    [XmlElement("FragmentType")]
    protected override char Relative => 'S';

    public override string PrintModel() => string.Format(FragmentPattern, Position);
}
