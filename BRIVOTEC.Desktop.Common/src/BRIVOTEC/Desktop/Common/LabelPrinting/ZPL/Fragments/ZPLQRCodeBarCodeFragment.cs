/*
 * Builds a ZPL ^BQ QR code command on top of the matrix bar code base, adding a model, an error
 * correction level and a mask value. The constructor maps the correction level to a letter through
 * correctionLevelMapping. It then rebuilds FieldData from that letter, the mode letter "A" and the
 * given data. As a result the data carries the same level letter that PrintFragmentBase writes
 * into ^BQ.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Attributes;
using BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Bases;
using FileMonitor.Common.Enums;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Fragments;

[Serializable]
[XmlType("QRCodeBarCodeFragment")]
public sealed class ZPLQRCodeBarCodeFragment : ZPLMatrixBarCodeFragment
{
    private static readonly Dictionary<ZPLQRErrorCorrectionLevel, string> correctionLevelMapping = new()
    {
        { ZPLQRErrorCorrectionLevel.HighDensityLevel, "L" },
        { ZPLQRErrorCorrectionLevel.StandardLevel, "M" },
        { ZPLQRErrorCorrectionLevel.HighReliabilityLevel, "Q" },
        { ZPLQRErrorCorrectionLevel.UltraHighReliablilityLevel, "H" }
    };

    /// <summary>
    /// This constructor skips the other one, so none of its assignments run, and Model,
    /// CorrectionLevel and MaskValue stay at their type defaults.
    /// </summary>
    public ZPLQRCodeBarCodeFragment() : base(null, null)
    {
    }

    public ZPLQRCodeBarCodeFragment(ZPLFieldOrigin origin, ZPLFieldData data,
        Rotation rotation = Rotation.Rotate0,
        int magnificationFactor = 1, QRCodeModel model = QRCodeModel.Model2,
        ZPLQRErrorCorrectionLevel errorCorrectionLevel = ZPLQRErrorCorrectionLevel.HighReliabilityLevel,
        int maskValue = 7, ZPLComment comment = null) : base(origin, data, rotation, magnificationFactor,
        comment)
    {
        Model =
            GetProperEnumValue(model,
                QRCodeModel.Model1);
        CorrectionLevel = GetProperEnumValue(errorCorrectionLevel,
            ZPLQRErrorCorrectionLevel.StandardLevel);
        MaskValue = GetProperValue(maskValue, 0, 7);
        FieldData = new ZPLFieldData(correctionLevelMapping[CorrectionLevel], "A", data, comment);
    }

    [XmlElement("QRCodeModel")]
    public QRCodeModel Model { get; set; }

    [XmlElement("MaskValue")]
    public int MaskValue { get; set; }
    [XmlElement("CorrectionLevel")]
    public ZPLQRErrorCorrectionLevel CorrectionLevel { get; set; }

    [XmlIgnore]
    protected override string FragmentPattern
    {
        get => "^BQ{0},{1},{2},{3},{4}";
    }

    protected override string PrintFragmentBase()
    {
        // With the constructor defaults HighReliabilityLevel and mask 7, the last two parameters
        // read Q,7; Model is written as its integer value.
        return PrintComment() +
               string.Format(FragmentPattern, GetOrientationTranslation(Rotation), (int)Model, Scale,
                   correctionLevelMapping[CorrectionLevel], MaskValue);
    }
}
