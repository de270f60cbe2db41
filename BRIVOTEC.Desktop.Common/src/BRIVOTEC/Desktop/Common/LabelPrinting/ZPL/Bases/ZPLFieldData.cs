/*
 * Represents ZPL field data whose text follows the ^FD command; the constructors build that text
 * from one string, from lines joined by newlines, or from QR parameters.
 */
namespace BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Bases;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

[Serializable]
[XmlType("FieldData")]
[ExcludeFromCodeCoverage]
public class ZPLFieldData : ZPLTextFragment
{
    /// <summary>
    /// XML serialization needs a parameterless constructor; the default text is the literal
    /// "ZPLFieldData".
    /// </summary>
    public ZPLFieldData()
        : this("ZPLFieldData")
    {
    }

    public ZPLFieldData(string data, ZPLComment comment = null)
        : base(data, comment)
    {
    }

    public ZPLFieldData(ZPLComment comment, params string[] data)
        : this(string.Join(Environment.NewLine, data), comment)
    {
    }

    public ZPLFieldData(params string[] data)
        : this(string.Join(Environment.NewLine, data))
    {
    }

    /// <summary>
    /// Puts the correction level, then the input mode, then a comma before the inner text: "Q", "A"
    /// and "123" give "QA,123".
    /// </summary>
    internal ZPLFieldData(string qrCorrectionLevel, string dataInput, ZPLFieldData internalData, ZPLComment comment = null)
        : this($"{qrCorrectionLevel}{dataInput},{internalData.Text}", comment)
    {
    }

    [XmlIgnore]
    protected override string FragmentPattern => "^FD{0}";
}
