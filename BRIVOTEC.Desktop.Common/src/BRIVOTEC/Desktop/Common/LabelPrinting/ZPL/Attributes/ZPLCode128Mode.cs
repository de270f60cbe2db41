/*
 * Code 128 mode choices. XmlEnum sets each value's serialized text, so AutomaticMode is written as
 * "Automatic".
 */
using System;
using System.Xml.Serialization;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Attributes
{
    [Serializable]
    public enum ZPLCode128Mode
    {
        /// <remarks/>
        [XmlEnum("NoSelected")]
        NoSelectedMode = 0,

        /// <remarks/>
        [XmlEnum("UCCCase")]
        UCCCaseMode = 1,

        /// <remarks/>
        [XmlEnum("Automatic")]
        AutomaticMode = 2,

        /// <remarks/>
        [XmlEnum("UCCEAN")]
        UCCEANMode = 3
    }
}
