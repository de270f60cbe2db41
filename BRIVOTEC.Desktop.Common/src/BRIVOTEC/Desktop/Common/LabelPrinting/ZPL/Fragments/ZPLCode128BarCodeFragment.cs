/*
 * Emits a ZPL ^BC Code 128 command from the linear bar code settings inherited from its base,
 * adding a mode chosen from four enum values. Each mode maps to one letter through the static
 * Modes table, and printing looks that letter up as the final command parameter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Attributes;
using BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Bases;
using FileMonitor.Common.Enums;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Fragments;

[Serializable]
[ExcludeFromCodeCoverage]
[XmlType("Code128BarCode")]
public sealed class ZPLCode128BarCodeFragment : ZPLLinearBarCodeWithCheckDigitFragment
{
    /// <summary>
    /// Lookup uses the indexer, so a Mode value outside these four, possible through a cast, throws
    /// KeyNotFoundException when printing.
    /// </summary>
    private static readonly Dictionary<ZPLCode128Mode, string> Modes = new()
    {
        { ZPLCode128Mode.NoSelectedMode, "N" },
        { ZPLCode128Mode.AutomaticMode, "A" },
        { ZPLCode128Mode.UCCEANMode, "D" },
        { ZPLCode128Mode.UCCCaseMode, "U" }
    };

    public ZPLCode128BarCodeFragment() : this(null, null)
    {
    }

    public ZPLCode128BarCodeFragment(ZPLFieldOrigin origin, ZPLFieldData data,
        ZPLBarCodeFieldFragment codeField = null,
        Rotation rotation = Rotation.Rotate0, int barCodeHeight = 10,
        bool printInterpretation = false,
        bool printInterpretationAboveCode = false, bool checkDigit = false,
        ZPLCode128Mode mode = ZPLCode128Mode.NoSelectedMode,
        ZPLComment comment = null) : base(origin, data, codeField, rotation, barCodeHeight,
        printInterpretation,
        printInterpretationAboveCode, checkDigit, comment)
    {
        // The mode goes through GetProperEnumValue with NoSelectedMode as its second argument; the
        // parameterless constructor also reaches this line through this(null, null).
        Mode = ZPLFragment.GetProperEnumValue(mode,
            ZPLCode128Mode.NoSelectedMode);
    }

    [XmlElement("Code128Mode")]
    [DefaultValue(ZPLCode128Mode.NoSelectedMode)]
    public ZPLCode128Mode Mode { get; set; }


    [XmlIgnore]
    protected override string FragmentPattern
    {
        get => "^BC{0},{1},{2},{3},{4},{5}";
    }

    protected override string PrintFragmentBase()
    {
        // Parameters in order are the orientation translation, Scale, the three flags through
        // GetProperBooleanTranslationValue, then the mode letter, for example D for UCCEANMode.
        return string.Concat(PrintComment(), string.Format(FragmentPattern, GetOrientationTranslation(Rotation),
            Scale,
            GetProperBooleanTranslationValue(PrintInterpretation),
            GetProperBooleanTranslationValue(PrintInterpretationAboveCode),
            GetProperBooleanTranslationValue(CheckDigit), Modes[Mode]));
    }
}
