using System;
using System.Xml.Serialization;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Attributes
{
    /// <summary>
    /// Wyliczenie klasy określające poziomy korekcji błędu kodu QR.
    /// </summary>
    [Serializable]
    public enum ZPLQRErrorCorrectionLevel
    {
        /// <summary>
        /// Tryb pozwalający na korekcje błędu do 30%.
        /// </summary>
        [XmlEnum("U")]
        UltraHighReliablilityLevel = 0,
        /// <summary>
        /// Tryb pozwalający na korekcje błędu do 25%.
        /// </summary>
        [XmlEnum("H")]
        HighReliabilityLevel = 1,
        /// <summary>
        /// Tryb pozwalający na korekcje błędu do 15%
        /// </summary>
        [XmlEnum("S")]
        StandardLevel = 2,
        /// <summary>
        /// Tryb pozwalający na korekcje błędu do 7%.
        /// </summary>
        [XmlEnum("D")]
        HighDensityLevel = 3
    }
}
