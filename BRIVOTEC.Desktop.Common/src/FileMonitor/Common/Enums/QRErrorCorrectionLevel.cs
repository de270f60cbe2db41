using System;
using System.Xml.Serialization;

namespace FileMonitor.Common.Enums
{
    /// <summary>
    /// Opcja opisującą stopień korekcji kodu QR.
    /// </summary>
    [Serializable]
    public enum QRErrorCorrectionLevel
    {
        /// <summary>
        /// Poziom korekcji błędu do 7%.
        /// </summary>
        [XmlEnum("L")]
        LowerErrorCorrection = 0,
        /// <summary>
        /// Poziom korekcji błędu do 15%.
        /// </summary>
        [XmlEnum("M")]
        Default = 1,
        /// <summary>
        /// Poziom korekcji błędu do 25%.
        /// </summary>
        [XmlEnum("Q")]
        OptimizedForCorrectionOverData = 2,
        /// <summary>
        /// Poziom korekcji błędu do 30%.
        /// </summary>
        [XmlEnum("H")]
        HighestErrorCorrectionLeastData = 3
    }
}
