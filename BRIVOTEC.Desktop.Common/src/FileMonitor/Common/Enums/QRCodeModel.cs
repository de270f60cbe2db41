using System;
using System.Xml.Serialization;

namespace FileMonitor.Common.Enums
{
    /// <summary>
    /// Enumerator określający model kodu QR.
    /// </summary>
    [Serializable]
    public enum QRCodeModel
    {
        /// <summary>
        /// Model 1
        /// </summary>
        [XmlEnum("1")]
        Model1 = 1,
        /// <summary>
        /// Model 2
        /// </summary>
        [XmlEnum("2")]
        Model2 = 2
    }
}
