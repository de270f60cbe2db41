/*
 * Carries the text settings that the EPLTextCodeFragment constructor copies. The defaults are
 * Font8_12, Rotate0, both multipliers 1 and no reverse image, which match the DefaultValue
 * attributes on the properties of that fragment.
 */
using FileMonitor.Common.Enums;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.EPL.Attributes
{
    public class TextCodeAttributes
    {
        public TextCodeAttributes(ZebraFontType fontType = ZebraFontType.Font8_12, Rotation rotation = Rotation.Rotate0, int horizontalMultiplier = 1, int verticalMultiplier = 1, bool reverseImage = false)
        {
            Rotation = rotation;
            FontType = fontType;
            HorizontalMultiplier = horizontalMultiplier;
            VerticalMultiplier = verticalMultiplier;
            ReverseImage = reverseImage;
        }

        public Rotation Rotation { get; set; }

        public ZebraFontType FontType { get; set; }

        public int HorizontalMultiplier { get; set; }

        public int VerticalMultiplier { get; set; }

        public bool ReverseImage { get; set; }
    }
}
