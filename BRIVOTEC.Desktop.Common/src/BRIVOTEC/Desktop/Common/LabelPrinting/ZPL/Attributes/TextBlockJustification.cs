using System;
using System.Xml.Serialization;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Attributes
{
    /// <summary>
    /// Opcja przypisania co ma być wyrównywane w obrębie bloku.
    /// </summary>
    [Serializable]
    public enum TextBlockJustification
    {
        /// <summary>
        /// The XmlEnum attribute sets the XML letter; the doc comment after it is placed out of
        /// position and is not used as documentation.
        /// </summary>
        [XmlEnum("L")]
        /// <summary>
        /// Wyrównywanie do lewej strony.
        /// </summary>
        Left = 0,

        [XmlEnum("C")]
        /// <summary>
        /// Wyrównywanie do na środek.
        /// </summary>
        Center = 1,

        [XmlEnum("R")]
        /// <summary>
        /// Wyrównywanie do na prawej strony.
        /// </summary>
        Right = 2,

        /// <summary>
        /// XML values are single letters, so renaming a member does not change the serialized form.
        /// </summary>
        [XmlEnum("J")]
        /// <summary>
        /// Wyrównywanie w obu kierunkach.
        /// </summary>
        Justified = 3

    }
}
