using System;
using System.Xml.Serialization;

namespace FileMonitor.Common.Enums
{
    /// <summary>
    /// Enumerator opisujący typ czcionki tekstu.
    /// </summary>
    [Serializable]
    public enum ZebraFontType
    {
        /// <summary>
        /// Czcionka 8x12
        /// </summary>
        [XmlEnum("8x12")]
        Font8_12 = 1,
        /// <summary>
        /// Czcionka 10x16
        /// </summary>
        [XmlEnum("10x16")]
        Font10_16 = 2,
        /// <summary>
        /// Czcionka 12x20
        /// </summary>
        [XmlEnum("12x20")]
        Font12_20 = 3,
        /// <summary>
        /// Czcionka 14x24
        /// </summary>
        [XmlEnum("14x24")]
        Font14_24 = 4,
        /// <summary>
        /// Czcionka 32x48
        /// </summary>
        [XmlEnum("32x48")]
        Font32_48 = 5
    }
}
