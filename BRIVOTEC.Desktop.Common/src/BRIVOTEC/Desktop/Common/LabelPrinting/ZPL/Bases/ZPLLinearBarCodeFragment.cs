using FileMonitor.Common.Enums;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Xml.Serialization;
using static BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Bases.ZPLFragment;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Bases
{
    /// <summary>
    /// Reprezentuje liniową kreskowa z jednym komponentem kodu kreskowego.
    /// </summary>
    [Serializable]
    [XmlType("LinearBarCode")]
    [ExcludeFromCodeCoverage]
    public abstract class ZPLLinearBarCodeFragment : ZPLBarCodeFragment
    {

        /// <summary>
        /// Konstruuje obiekt klasy ZPLLinearBarCodeFragment.
        /// </summary>
        /// <param name="position">Pozycja etykiety w arkuszu.</param>
        /// <param name="data">Wartość wyrażenia dla etykiety.</param>
        /// <param name="codeField">Ustawienia dotyczące kreskowca.</param>
        /// <param name="rotation">Obrót etykiety (domyślnie: 0).</param>
        /// <param name="barCodeHeight">Wysokość kreskowca w kropkach. Domyślnie: 10.</param>
        /// <param name="printInterpretation">Czy wypisywany jest idyczny kod obok kreskowca? Domyślnie: tak.</param>
        /// <param name="printInterpretationAboveCode">Czy wypisywany jest kod obok kreskowca? Domyślnie: nie.</param>
        /// <param name="comment">Komentarz umieszczany przed etykietą w kodzie ZPL.</param>
        protected ZPLLinearBarCodeFragment(ZPLFieldOrigin position, ZPLFieldData data,
            ZPLBarCodeFieldFragment codeField = null, Rotation rotation = Rotation.Rotate0,
            int barCodeHeight = 10, bool printInterpretation = true,
            bool printInterpretationAboveCode = false, ZPLComment comment = null)
            : base(position, data, rotation, barCodeHeight, comment)
        {
            // The interpretation line is emitted as Y/N in the barcode command.
            PrintInterpretation = printInterpretation;
            // Placing text above the code only makes sense when text is printed. With
            // printInterpretation false this is forced to false whatever was passed.
            PrintInterpretationAboveCode = printInterpretation ? printInterpretationAboveCode : false;
            // Null is allowed; the ^BY line is then omitted and the printer keeps its current
            // module settings.
            CodeField = codeField;
        }

        /// <summary>
        /// Czy wydrukować interpretację kodu. Domyślnie: tak.
        /// </summary>
        [XmlAttribute("PrintInterpretation")]
        public bool PrintInterpretation { get; set; }

        /// <summary>
        /// Czy wypisać interpretację kodu powyżej kodu kreskowego.
        /// </summary>
        [XmlAttribute("InterpretationAboveCode")]
        public bool PrintInterpretationAboveCode { get; set; }

        /// <summary>
        /// Szerokość cienkiego paska i stosunek szerokości linii grubej do cienkiej.
        /// </summary>
        [XmlElement(ElementName = "BarCodeField")]
        public ZPLBarCodeFieldFragment CodeField { get; set; }

        /// <summary>
        /// Drukuje sekcję w języku ZPL w postaci:
        /// Komentarz<br/>
        /// ^FO{X},{Y},{Sposób Podpisania}<br/>
        /// ^BY{Szerokość modułu},{Stosunek grubości linii szerokiej do cienkiej},{Wysokość kodu}<br/>
        /// ^B{Kod kreskowy}{Orientacja},{Wysokość kreskowca},{Czy wypisywana interpretacja},{Czy interpretacja powyżej kreskowca}<br/>
        /// ^FD{Wartość kodu do wypisania}<br/>
        /// ^FS
        /// </summary>
        /// <returns>Sekcja w kodzie ZPL.</returns>
        public override string PrintModel()
        {
            // ^BY must come before the barcode command so the module width and ratio apply to it.
            var sb = new StringBuilder();
            sb.AppendLine(FieldOrigin.PrintModel());
            // When no field settings are given, the output has one line fewer than the base class
            // layout.
            if (CodeField != null)
            {
                sb.AppendLine(CodeField.PrintModel());
            }
            sb.AppendLine(PrintFragmentBase());
            sb.AppendLine(FieldData.PrintModel());
            sb.AppendLine(FieldSeparator);
            return sb.ToString();
        }


        /// <summary>
        /// The pattern is filled as orientation, Scale (used as height), interpretation,
        /// above-code. A derived pattern with more placeholders would throw a FormatException.
        /// </summary>
        protected override string PrintFragmentBase()
        {
            // The fragment comment is placed here, after ^FO and ^BY, not before the whole field.
            return PrintComment() + string.Format(FragmentPattern,
                                                    GetOrientationTranslation(Rotation),
                                                    Scale,
                                                    GetProperBooleanTranslationValue(PrintInterpretation),
                                                    GetProperBooleanTranslationValue(PrintInterpretationAboveCode));
        }
    }
}
