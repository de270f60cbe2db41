using FileMonitor.Common.Enums;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using static BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Bases.ZPLFragment;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Bases
{
    /// <summary>
    /// Reprezentuje etykietę kreskową liniową z sumą kontrolną.
    /// </summary>
    [Serializable]
    [XmlType("LinearBarWithCheckDigitCode")]
    [ExcludeFromCodeCoverage]
    public abstract class ZPLLinearBarCodeWithCheckDigitFragment : ZPLLinearBarCodeFragment
    {
        /// <summary>
        /// Konstruuje obiekt klasy ZPLLinearBarCodeWithCheckDigitFragment.
        /// </summary>
        /// <param name="origin">Pozycja etykiety w arkuszu.</param>
        /// <param name="data">Wartość wyrażenia dla etykiety.</param>
        /// <param name="codeField">Ustawienia dotyczące kreskowca.</param>
        /// <param name="rotation">Obrót etykiety (domyślnie: 0).</param>
        /// <param name="barCodeHeight">Wysokość kreskowca w kropkach. Domyślnie: 10.</param>
        /// <param name="printInterpretation">Czy wypisywany jest idyczny kod obok kreskowca? Domyślnie: tak.</param>
        /// <param name="printInterpretationAboveCode">Czy wypisywany jest kod obok kreskowca? Domyślnie: nie.</param>
        /// <param name="checkDigit">Czy wykorzystywana jest suma kontrolna?</param>
        /// <param name="comment">Komentarz umieszczany przed etykietą w kodzie ZPL.</param>
        protected ZPLLinearBarCodeWithCheckDigitFragment(ZPLFieldOrigin origin, ZPLFieldData data,
            ZPLBarCodeFieldFragment codeField = null, Rotation rotation = Rotation.Rotate0,
            int barCodeHeight = 10, bool printInterpretation = true,
            bool printInterpretationAboveCode = false, bool checkDigit = false, ZPLComment comment = null)
            : base(origin, data, codeField, rotation, barCodeHeight, printInterpretation, printInterpretationAboveCode, comment)
        {
            // This adds a fifth placeholder. Derived patterns must have exactly this order:
            // orientation, scale, interpretation, above-code, check digit.
            CheckDigit = checkDigit;
        }

        /// <summary>
        /// Czy używana w kodzie kreskowym jest suma kontrolna?
        /// </summary>
        [XmlElement("CheckDigit")]
        public bool CheckDigit { get; set; }

        /// <summary>
        /// Konstruuje opis dla etykiety bez podpisu.
        /// </summary>
        /// <returns>Wydruk etykiety bez podpisu.</returns>
        protected override string PrintFragmentBase()
        {
            // This repeats the parent's four arguments and appends the check-digit flag as Y/N.
            return PrintComment() + string.Format(FragmentPattern,
                                                    GetOrientationTranslation(Rotation),
                                                    Scale,
                                                    GetProperBooleanTranslationValue(PrintInterpretation),
                                                    GetProperBooleanTranslationValue(PrintInterpretationAboveCode),
                                                    GetProperBooleanTranslationValue(CheckDigit)
                                                  );
        }
    }
}
