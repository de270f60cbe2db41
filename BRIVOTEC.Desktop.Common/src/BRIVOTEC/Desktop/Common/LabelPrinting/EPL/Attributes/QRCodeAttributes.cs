/*
 * Carries the QR code settings that the EPLQRCodeFragment constructor copies. Scale defaults to 1,
 * and the three nullable settings default to null, in which case PrintModel leaves their field
 * out.
 */
using FileMonitor.Common.Enums;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.EPL.Attributes
{
    public class QRCodeAttributes
    {
        public QRCodeAttributes(QRCodeModel? codeModel = null, int scaleFactor = 1, QRErrorCorrectionLevel? correctionLevel = null, QRDataInputMode? inputMode = null)
        {
            CodeModel = codeModel;
            ScaleFactor = scaleFactor;
            CorrectionLevel = correctionLevel;
            InputMode = inputMode;
        }

        public QRCodeModel? CodeModel { get; set; }

        public int ScaleFactor { get; set; }

        public QRErrorCorrectionLevel? CorrectionLevel { get; set; }

        public QRDataInputMode? InputMode { get; set; }
    }
}
