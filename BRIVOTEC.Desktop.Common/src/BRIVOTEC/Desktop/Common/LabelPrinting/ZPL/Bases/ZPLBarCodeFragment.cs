using FileMonitor.Common.Enums;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Bases
{
    /// <summary>
    /// Klasa bazowa dla wszystkich rodzajów etykiet naklejek (Liniowych
    /// i dwuwymiarowych, z sumą kontrolną i bez).
    /// </summary>
    [Serializable]
    [XmlType("BarCode")]
    [ExcludeFromCodeCoverage]
    public abstract class ZPLBarCodeFragment : ZPLCodeFragmentBase
    {

        /// <summary>
        /// Konstruuje bazowy obiekt etykiety.
        /// </summary>
        public ZPLBarCodeFragment() : this(null, null, Rotation.Rotate0)
        {
        }

        /// <summary>
        /// Konstruuje bazowy obiekt etykiety z ustalonym położeniem, danymi,
        /// kreskowymi, orientacją oraz skalą.
        /// </summary>
        /// <param name="position">Pozycja etykiety.</param>
        /// <param name="data">Dane kreskowe.</param>
        /// <param name="rotation">Orientacja (obrót) etykiety.</param>
        /// <param name="scale">Skala etykiety. Dla kodów Code 128 i EAN jest to odległość modułu jako wielokrotność 0.00508 mm.</param>
        /// <param name="comment">Komentarz umieszczany przed etykietą w kodzie ZPL.</param>
        public ZPLBarCodeFragment(ZPLFieldOrigin position, ZPLFieldData data,
            Rotation rotation = Rotation.Rotate0, int scale = 10, ZPLComment comment = null)
            : base(position, data, rotation, comment)
        {
            // Clamped to 1..32000. Matrix codes set Scale again with a narrower range after this
            // constructor runs.
            Scale = GetProperValue(scale, 1, 32000);
        }

        /// <summary>
        /// Skala etykiety. Dla kodów Code 128 i EAN jest to odległość modułu jako wielokrotność 0.00508 mm.
        /// </summary>
        [XmlAttribute("Scale")]
        public int Scale { get; set; }

    }
}
