/*
 * Label positioning fragment with position bounds of -120 to 120 and the Relative letter 'T'. It
 * keeps the inherited PrintModel instead of overriding it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Bases;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Fragments;

[Serializable]
[ExcludeFromCodeCoverage]
[XmlType("TopPositioningFragment")]
public sealed class ZPLTopPositioningFragment : ZPLFieldStartPositioningFragment
{
    public ZPLTopPositioningFragment() : this(0)
    {
    }

    public ZPLTopPositioningFragment(int position) : base(position)
    {
    }

    [XmlIgnore] protected override int Minimum => -120;

    [XmlIgnore] protected override int Maximum => 120;

    [XmlElement("FragmentType")]
    protected override char Relative => 'T';
}
