using System;
using System.Xml.Serialization;

namespace FileMonitor.Common.Enums
{
    /// <summary>
    /// Opcja opisujące koncentracje kolorów dla kodu QR lub grafiki.
    /// </summary>
    [Serializable]
    public enum Darkness
    {
        /// <summary>
        /// Values run from 1 to 15 with no zero member, so the default value 0 of this enum matches
        /// no member and has no XmlEnum name. In XML each level is written as "D" followed by its
        /// number, e.g. Darkness7 as "D7". The doc comments stand after the attributes and are not
        /// attached as documentation.
        /// </summary>
        [XmlEnum("D1")]
        /// <summary>
        /// Koncentracja 1.
        /// </summary>
        Darkness1 = 1,
        [XmlEnum("D2")]
        /// <summary>
        /// Koncentracja 2.
        /// </summary>
        Darkness2 = 2,
        [XmlEnum("D3")]
        /// <summary>
        /// Koncentracja 3.
        /// </summary>
        Darkness3 = 3,
        [XmlEnum("D4")]
        /// <summary>
        /// Koncentracja 4.
        /// </summary>
        Darkness4 = 4,
        [XmlEnum("D5")]
        /// <summary>
        /// Koncentracja 5.
        /// </summary>
        Darkness5 = 5,
        [XmlEnum("D6")]
        /// <summary>
        /// Koncentracja 6.
        /// </summary>
        Darkness6 = 6,
        [XmlEnum("D7")]
        /// <summary>
        /// Koncentracja 7.
        /// </summary>
        Darkness7 = 7,
        [XmlEnum("D8")]
        /// <summary>
        /// Koncentracja 8.
        /// </summary>
        Darkness8 = 8,
        [XmlEnum("D9")]
        /// <summary>
        /// Koncentracja 9.
        /// </summary>
        Darkness9 = 9,
        [XmlEnum("D10")]
        /// <summary>
        /// Koncentracja 10.
        /// </summary>
        Darkness10 = 10,
        [XmlEnum("D11")]
        /// <summary>
        /// Koncentracja 11.
        /// </summary>
        Darkness11 = 11,
        [XmlEnum("D12")]
        /// <summary>
        /// Koncentracja 12.
        /// </summary>
        Darkness12 = 12,
        [XmlEnum("D13")]
        /// <summary>
        /// Koncentracja 13.
        /// </summary>
        Darkness13 = 13,
        [XmlEnum("D14")]
        /// <summary>
        /// Koncentracja 14.
        /// </summary>
        Darkness14 = 14,
        [XmlEnum("D15")]
        /// <summary>
        /// Koncentracja 15.
        /// </summary>
        Darkness15 = 15
    }
}
