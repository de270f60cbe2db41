using System;
using System.Xml.Serialization;

namespace FileMonitor.Common.Enums
{
    /// <summary>
    /// Enumerator określający tryb danych.
    /// </summary>
    [Serializable]
    public enum QRDataInputMode
    {
        /// <summary>
        /// Automatyczny wybór danych.
        /// </summary>
        [XmlEnum("0")]
        AutomaticDataSelect = 0,

        /// <summary>
        /// Ręczny wybór danych.
        /// </summary>
        [XmlEnum("1")]
        ManualDataMode = 1
    }
}
