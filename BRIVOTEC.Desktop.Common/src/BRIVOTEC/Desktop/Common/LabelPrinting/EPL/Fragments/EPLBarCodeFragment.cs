/*
 * Describes one bar code element of a label and renders it as a single comma-separated printer
 * command line. The constructor takes its settings from BarCodeAttributes, clamps the narrow bar
 * width to the range that CodeTables stores for the code type, and clamps the wide width to 2..30.
 * PrintModel later reads the same table for the type code string. The parameterless constructor,
 * together with the DefaultValue and ShouldSerialize members, lets XmlSerializer store the element
 * under the BarCode type name and read it back.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using BRIVOTEC.Desktop.Common.LabelPrinting.EPL.Attributes;
using BRIVOTEC.Desktop.Common.Extensions;
using FileMonitor.Common.Enums;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.EPL.Fragments
{
    [XmlType("BarCode")]
    public class EPLBarCodeFragment : EPLCodeFragmentBase
    {
        /// <summary>
        /// Maps each bar code type to its printer type code string and to the allowed narrow bar
        /// width range. Entries built with only a type code have no range, so for those types the
        /// constructor always leaves NarrowBarWidth null and PrintModel prints an empty field. A
        /// CodeType with no entry makes every lookup throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<BarCodeType, DaneKodu> CodeTables =
            new Dictionary<BarCodeType, DaneKodu>(){
                {
                    BarCodeType.Code128AutoABCModes,
                    new DaneKodu("1", minWidth: 1, maxWidth: 10)
                },
                {
                    BarCodeType.Code128ModeA,
                    new DaneKodu("1A", minWidth: 1, maxWidth: 10)
                },
                {
                    BarCodeType.Code128ModeB,
                    new DaneKodu("1B", minWidth: 1, maxWidth: 10)
                },
                {
                    BarCodeType.Code128ModeC,
                    new DaneKodu("1C", minWidth: 1, maxWidth: 10)
                },
                {
                    BarCodeType.Code128UCCSerialShippingContainerCode,
                    new DaneKodu("0", minWidth: 1, maxWidth: 10)
                },
                {
                    BarCodeType.Code39StdOrExtended,
                    new DaneKodu("3", minWidth: 1, maxWidth: 10)
                },
                {
                    BarCodeType.Code39WithCheckDigit,
                    new DaneKodu("3C", minWidth: 1, maxWidth: 10)
                },
                {
                    BarCodeType.Code93,
                    new DaneKodu("9", minWidth: 1, maxWidth: 10)
                },
                {
                    BarCodeType.EAN13,
                    new DaneKodu("E30", minWidth: 2, maxWidth: 4)
                },
                {
                    BarCodeType.EAN13_2DigitAddOn,
                    new DaneKodu("E32", minWidth: 2, maxWidth: 4)
                },
                {
                    BarCodeType.EAN13_5DigitAddOn,
                    new DaneKodu("E35", minWidth: 2, maxWidth: 4)
                },
                {
                    BarCodeType.EAN8,
                    new DaneKodu("E80", minWidth: 2, maxWidth: 4)
                },
                {
                    BarCodeType.EAN8_2DigitAddOn,
                    new DaneKodu("E82", minWidth: 2, maxWidth: 4)
                },
                {
                    BarCodeType.EAN8_5DigitAddOn,
                    new DaneKodu("E85", minWidth: 2, maxWidth: 4)
                },
                {
                    BarCodeType.GermanPostCode,
                    new DaneKodu("2G", minWidth: 3, maxWidth: 4)
                },
                {
                    BarCodeType.Interleaved2of5,
                    new DaneKodu("2", minWidth: 1, maxWidth: 10)
                },
                {
                    BarCodeType.Interleaved2of5WidthMode10CheckDigit,
                    new DaneKodu("2C", minWidth: 1, maxWidth: 10)
                },
                {
                    BarCodeType.Interleaved2of5WithHumanReadableCheckDigit,
                    new DaneKodu("2D", minWidth: 1, maxWidth: 10)
                },
                {
                    BarCodeType.JapanesePostnet,
                    new DaneKodu("J")
                },
                {
                    BarCodeType.MSI_1_WithMod10CheckDigit,
                    new DaneKodu("L")
                },
                {
                    BarCodeType.MSI_3_WithMod10CheckDigit,
                    new DaneKodu("M")
                },
                {
                    BarCodeType.Postnet5_9_11_13Digit,
                    new DaneKodu("P")
                },
                {
                    BarCodeType.UCC_EAN_128,
                    new DaneKodu("1E", minWidth: 1, maxWidth: 10)
                },
                {
                    BarCodeType.UPC_A,
                    new DaneKodu("UA0", minWidth: 2, maxWidth: 4)
                },
                {
                    BarCodeType.UPC_A_2DigitAddOn,
                    new DaneKodu("UA2", minWidth: 2, maxWidth: 4)
                },
                {
                    BarCodeType.UPC_A_5DigitAddOn,
                    new DaneKodu("UA5", minWidth: 2, maxWidth: 4)
                },
                {
                    BarCodeType.UPC_E,
                    new DaneKodu("UE0", minWidth: 2, maxWidth: 4)
                },
                {
                    BarCodeType.UPC_E_5DigitAddOn,
                    new DaneKodu("UE5", minWidth: 2, maxWidth: 4)
                },
                {
                    BarCodeType.UPC_E_2DigitAddOn,
                    new DaneKodu("UE2", minWidth: 2, maxWidth: 4)
                },
                {
                    BarCodeType.UPC_Interleaved2Of5,
                    new DaneKodu("2U", minWidth: 1, maxWidth: 10)
                }
            };

        /// <summary>
        /// Parameterless constructor used by XmlSerializer; the height starts at its DefaultValue
        /// (30), which the serializer leaves out of the XML, and the other properties keep their
        /// CLR defaults until the XML sets them.
        /// </summary>
        public EPLBarCodeFragment()
        {
            // Rotation starts at its DefaultValue because the serializer omits Rotate0 when
            // writing. On reading, any element the XML leaves out keeps the value the constructor
            // set.
            Rotation = Rotation.Rotate0;
            BarCodeHeight = 30;
        }

        /// <summary>
        /// A null attributes argument is replaced by a default BarCodeAttributes, giving height 30,
        /// Code128AutoABCModes and Rotate0. CodeType must be set before the widths, since the
        /// narrow width range is looked up in CodeTables by that type.
        /// </summary>
        public EPLBarCodeFragment(int x, int y, string data, BarCodeAttributes attributes = null) : base(x, y, data)
        {
            attributes = attributes ?? new BarCodeAttributes();
            Rotation = attributes.Rotation;
            CodeType = attributes.CodeType;
            BarCodeHeight = attributes.BarCodeHeight;
            // SetValueBasedOnRange returns the minimum for null, keeps a value inside the range,
            // and otherwise returns the nearer bound. For EAN13 (range 2..4), null gives 2, 3
            // stays 3 and 5 becomes 4. For a type whose entry has no range, the result is null.
            NarrowBarWidth = attributes.NarrowBarWidth.SetValueBasedOnRange(minimum: CodeTables[CodeType].MinBarCodeWidth, maximum: CodeTables[CodeType].MaxBarCodeWidth);
            // The wide width uses a fixed 2..30 range for every type: null gives 2, 1 gives 2 and
            // 40 gives 30.
            WideBarWidth = attributes.WideBarWidth.SetValueBasedOnRange(minimum: 2, maximum: 30);
            PrintReadableHumanCode = attributes.PrintReadableHumanCode;
        }

        public override string CodeName => "B";

        [XmlElement("Rotation")]
        [DefaultValue(Rotation.Rotate0)]
        public Rotation Rotation { get; set; }

        [XmlElement("CodeType")]
        public BarCodeType CodeType { get; set; }

        /// <summary>
        /// NarrowWidth and WideWidth are written only while they hold a value, as reported by
        /// ShouldSerializeNarrowBarWidth and ShouldSerializeWideBarWidth.
        /// </summary>
        [XmlElement("NarrowWidth")]
        [DefaultValue(null)]
        public int? NarrowBarWidth { get; set; }

        [XmlElement("WideWidth")]
        [DefaultValue(null)]
        public int? WideBarWidth { get; set; }

        [XmlElement("CodeHeight")]
        [DefaultValue(30)]
        public int BarCodeHeight { get; set; }

        [XmlElement("PrintReadableVersion")]
        [DefaultValue(false)]
        public bool PrintReadableHumanCode { get; set; }

        public bool ShouldSerializeWideBarWidth()
        {
            return WideBarWidth.HasValue;
        }

        public bool ShouldSerializeNarrowBarWidth()
        {
            return NarrowBarWidth.HasValue;
        }

        /// <summary>
        /// Joins nine fields with commas: the command letter plus X, then Y, the numeric Rotation
        /// value, the type code from CodeTables, narrow width, wide width, height, B or N for the
        /// readable line, and Data in double quotes. A null width becomes an empty field. With X
        /// 50, Y 10, Code128ModeA, widths 2 and 3, height 30 and Data 123, the result is
        /// B50,10,r,1A,2,3,30,N,"123", where r is the Rotation number.
        /// </summary>
        public override string PrintModel()
        {
            return string.Join(separator: ",", values: new object[]
            {
                $"{CodeName}{this.X}",
                $"{this.Y}",
                $"{(int) Rotation}",
                $"{CodeTables[CodeType].TypKodu}",
                NarrowBarWidth,
                WideBarWidth,
                BarCodeHeight,
                PrintReadableHumanCode ? "B" : "N",
                $"\"{Data}\""
            });
        }

        /// <summary>
        /// Immutable table row holding the type code string printed in the command and the optional
        /// minimum and maximum narrow bar widths passed to SetValueBasedOnRange.
        /// </summary>
        private sealed class DaneKodu
        {
            internal DaneKodu(string typKodu, int? minWidth = null, int? maxWidth = null)
            {
                TypKodu = typKodu;
                MinBarCodeWidth = minWidth;
                MaxBarCodeWidth = maxWidth;
            }

            internal string TypKodu { get; private set; }

            internal int? MinBarCodeWidth { get; private set; }

            internal int? MaxBarCodeWidth { get; private set; }
        }
    }
}
