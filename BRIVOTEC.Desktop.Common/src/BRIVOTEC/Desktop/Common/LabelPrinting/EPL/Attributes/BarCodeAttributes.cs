/*
 * Carries the bar code settings that the EPLBarCodeFragment constructor copies. The defaults are
 * height 30, the Code128AutoABCModes type, Rotate0 and no human-readable line.
 */
using FileMonitor.Common.Enums;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.EPL.Attributes
{
    public class BarCodeAttributes
    {
        public BarCodeAttributes(int barCodeHeight = 30, int? narrowBarWidth = null, int? wideBarWidth = null, BarCodeType codeType = BarCodeType.Code128AutoABCModes, Rotation rotation = Rotation.Rotate0, bool printReadableHumanCode = false)
        {
            CodeType = codeType;
            Rotation = rotation;
            BarCodeHeight = barCodeHeight;
            // Null widths are allowed here; the fragment constructor clamps them or replaces null
            // with the minimum of its range.
            NarrowBarWidth = narrowBarWidth;
            WideBarWidth = wideBarWidth;
            PrintReadableHumanCode = printReadableHumanCode;
        }

        public BarCodeType CodeType { get; set; }

        public Rotation Rotation { get; set; }

        public int BarCodeHeight { get; set; }

        public int? NarrowBarWidth { get; set; }

        public int? WideBarWidth { get; set; }

        public bool PrintReadableHumanCode { get; set; }
    }
}
