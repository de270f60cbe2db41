using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Bases
{
    /// <summary>
    /// Najprostsze wyrażenie ZPL, zawierające wyrażenie pozycji.
    /// </summary>
    [Serializable]
    [XmlType("PositionableFragment")]
    [ExcludeFromCodeCoverage]
    public abstract class ZPLPositionableFragment : ZPLFragment
    {
        
        /// <summary>
        /// Konstruuje obiekt etykiety z ustaloną pozycją X, Y.
        /// </summary>
        /// <param name="x">Pozycja pozioma w punktach.</param>
        /// <param name="y">Pozycja pionowa w punktach.</param>
        /// <param name="comment">Komentarz umieszczany przed etykietą w kodzie ZPL.</param>
        protected ZPLPositionableFragment(int x, int y, ZPLComment comment = null) 
            : base(comment)
        {
            X = GetProperValue(x, 0, 32000);
            Y = GetProperValue(y, 0, 32000);
        }

        /// <summary>
        /// Pozycja pozioma w punktach.
        /// </summary>
        [XmlAttribute("X")]
        [DefaultValue(0)]
        public int X { get; set; }

        /// <summary>
        /// Pozycja pionowa w punktach.
        /// </summary>
        [XmlAttribute("Y")]
        [DefaultValue(0)]
        public int Y { get; set; }
    }
}
