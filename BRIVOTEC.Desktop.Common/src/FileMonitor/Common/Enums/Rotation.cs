using System;
using System.Xml.Serialization;

namespace FileMonitor.Common.Enums
{
    /// <summary>
    /// Opcja opisujące wartość obrotu o kąt obiektu.
    /// </summary>
    [Serializable]
    public enum Rotation
    {
        /// <summary>
        /// Brak rotacji.
        /// </summary>
        [XmlEnum("0")]
        Rotate0 = 0,

        /// <summary>
        /// Obrót o 90 stopni
        /// </summary>
        [XmlEnum("90")]
        Rotate90 = 1,

        /// <summary>
        /// Obrót o 180 stopni
        /// </summary>
        [XmlEnum("180")]
        Rotate180 = 2,

        /// <summary>
        /// Obrót o 270 stopni
        /// </summary>
        [XmlEnum("270")]
        Rotate270 = 3

    }
}
