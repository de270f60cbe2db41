using FileMonitor.Common.Enums;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Bases
{
    /// <summary>
    /// Reprezentuje kreskoę kreskowy dwuwymiarowy.
    /// </summary>
    [Serializable]
    [XmlType("MatrixBarCode")]
    [ExcludeFromCodeCoverage]
    public abstract class ZPLMatrixBarCodeFragment : ZPLBarCodeFragment
    {

        /// <summary>
        /// Konstruuje obiekt klasy ZPLMatrixBarCodeFragment.
        /// </summary>
        /// <param name="origin">Pozycja etykiety w arkuszu.</param>
        /// <param name="data">Wartość wyrażenia dla etykiety.</param>
        /// <param name="rotation">Obrót etykiety (domyślnie: 0).</param>
        /// <param name="magnificationFactor">Współczynnik wzrostu.</param>
        /// <param name="comment">Komentarz umieszczany przed etykietą w kodzie ZPL.</param>
        protected ZPLMatrixBarCodeFragment(ZPLFieldOrigin origin, ZPLFieldData data, Rotation rotation = Rotation.Rotate0,
            int magnificationFactor = 1, ZPLComment comment = null)
            : base(origin, data, rotation, magnificationFactor, comment)
        {
            // This overrides the base clamp of 1..32000 with 1..10, so a factor of 15 becomes 10
            // and 0 becomes 1.
            Scale = GetProperValue(magnificationFactor, 1, 10);
        }
    }
}
