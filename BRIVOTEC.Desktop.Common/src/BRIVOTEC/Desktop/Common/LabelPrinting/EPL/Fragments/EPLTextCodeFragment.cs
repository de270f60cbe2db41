/*
 * Describes one text element of a label and renders it as a comma-separated printer command
 * starting with A. Settings come from TextCodeAttributes or from XML under the TextElement type
 * name.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using BRIVOTEC.Desktop.Common.LabelPrinting.EPL.Attributes;
using BRIVOTEC.Desktop.Common.LabelPrinting.EPL.Fragments;
using FileMonitor.Common.Enums;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.EPL.Fragments
{
    [XmlType("TextElement")]
    public class EPLTextCodeFragment : EPLCodeFragmentBase
	{
		/// <summary>
		/// Each property starts at the value of its DefaultValue attribute, so elements that the
		/// serializer omitted when writing read back unchanged.
		/// </summary>
		public EPLTextCodeFragment()
        {
            Rotation = Rotation.Rotate0;
            FontType = ZebraFontType.Font8_12;
            VerticalMultiplier = 1;
            HorizontalMultiplier = 1;
            ReverseImage = false;
        }

        public EPLTextCodeFragment(int x, int y, string data, TextCodeAttributes attributes = null) : base(x, y, data)
        {
            attributes = attributes ?? new TextCodeAttributes();
            ReverseImage = attributes.ReverseImage;
            Rotation = attributes.Rotation;
            FontType = attributes.FontType;
            VerticalMultiplier = attributes.VerticalMultiplier;
            HorizontalMultiplier = attributes.HorizontalMultiplier;
        }

        public override string CodeName => "A";

        [XmlElement("Rotation")]
        [DefaultValue(Rotation.Rotate0)]
        public Rotation Rotation { get; set; }

        [XmlElement("FontType")]
        [DefaultValue(ZebraFontType.Font8_12)]
        public ZebraFontType FontType { get; set; }

        [XmlElement("HMultiplier")]
        [DefaultValue(1)]
        public int HorizontalMultiplier { get; set; }

        [XmlElement("VMultiplier")]
        [DefaultValue(1)]
        public int VerticalMultiplier { get; set; }

        [XmlElement("ImageReverse")]
        [DefaultValue(false)]
        public bool ReverseImage { get; set; }

        /// <summary>
        /// Writes eight fields: the letter plus X, then Y, the numeric Rotation and FontType
        /// values, the two multipliers, R or N for reverse image, and Data in double quotes. With X
        /// 10, Y 20, multipliers 2 and 1, no reverse and Data Hi, the result is
        /// A10,20,r,f,2,1,N,"Hi", where r and f are the enum numbers.
        /// </summary>
        public override string PrintModel()
        {
            return string.Join(separator: ",", values: new object[]
            {
                CodeName + this.X,
                this.Y,
                (int) Rotation,
                (int) FontType,
                HorizontalMultiplier,
                VerticalMultiplier,
                ReverseImage ? "R" : "N",
                $"\"{Data}\""
            });
        }
    }
}
