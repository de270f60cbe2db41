using BRIVOTEC.Desktop.Common.Interfaces;
using FileMonitor.Common.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Bases
{
    /// <summary>
    /// Najprostsza wersja etykiety, która stanowi wyrażenie przygotowane
    /// przed ogólnym stringiem.
    /// </summary>
    [Serializable]
    [XmlType("Fragment")]
    [ExcludeFromCodeCoverage]
    public abstract class ZPLFragment : IRawCode
    {

        /// <summary>
        /// Normalna pozycja.
        /// </summary>
        private const string Normal = "N";

        /// <summary>
        /// Rotowana pozycja o 90 stopni.
        /// </summary>
        private const string Rotated = "R";

        /// <summary>
        /// Odwrócona o 180 stopni
        /// </summary>
        private const string Inverted = "I";

        /// <summary>
        /// Obrócona o 270 stopni.
        /// </summary>
        private const string BottomUp = "B";

        /// <summary>
        /// Wzór wyrażenia.
        /// </summary>
        [XmlIgnore]
        protected abstract string FragmentPattern { get; }

        /// <summary>
        /// Tłumaczenia między klasami C# a drukarką.
        /// </summary>
        private static readonly Dictionary<Rotation, string> zplTranslations = new Dictionary<Rotation, string>
        {
                { Rotation.Rotate0, ZPLFragment.Normal },
                { Rotation.Rotate90, ZPLFragment.Rotated },
                { Rotation.Rotate180, ZPLFragment.Inverted },
                { Rotation.Rotate270, ZPLFragment.BottomUp }
        };


        /// <summary>
        /// Konstruuje domyślny obiekt.
        /// </summary>
        /// <param name="comment">Komentarz umieszczany przed etykietą w kodzie ZPL.</param>
        public ZPLFragment(ZPLComment comment = null)
        {
            // Null is allowed; PrintComment then yields an empty string.
            Comment = comment;
        }


        /// <summary>
        /// Komentarz i opis składowy poszególnej etykiety.
        /// </summary>
        [XmlElement("Comment")]
        [DefaultValue(null)]
        protected ZPLComment Comment { get; set; }

        /// <summary>
        /// Uzyskanie wartości tłumaczenia orientacji z pozycji drukarki.
        /// </summary>
        /// <param name="rotation">Obrót etykiety.</param>
        /// <returns>Wartość tłumaczenia.</returns>
        protected static string GetOrientationTranslation(Rotation rotation = Rotation.Rotate0)
            => zplTranslations[GetProperEnumValue(rotation, Rotation.Rotate0)];

        /// <summary>
        /// Uzyskanie wartości tłumaczenia wartości logicznych z pozycji drukarki.
        /// </summary>
        /// <param name="value">Aktualna odpowiednia wartość.</param>
        /// <returns>'Y' lub 'N'.</returns>
        protected static string GetProperBooleanTranslationValue(bool value) => value ? "Y" : "N";

        /// <summary>
        /// Otrzymywanie ograniczonej wartości pozycji.
        /// </summary>
        /// <typeparam name="T">Typ dla wartości ograniczającej.</typeparam>
        /// <param name="value">Rzeczywista wartość pozycji.</param>
        /// <param name="minimum">Pozycja najmniejsza.</param>
        /// <param name="maximum">Pozycja największa.</param>
        /// <returns>Ograniczona wartość pozycji.</returns>
        protected static T GetProperValue<T>(T value, T minimum, T maximum)
            where T : struct, IComparable<T>, IConvertible
        {
            // The bounds may be passed in either order; they are swapped when minimum > maximum,
            // so (5, 10, 1) clamps like (5, 1, 10).
            int isMinimumLower = minimum.CompareTo(maximum);
            T lowNumber = isMinimumLower <= 0 ? minimum : maximum;
            T highNumber = isMinimumLower <= 0 ? maximum : minimum;

            // Both comparisons are made against the normalized bounds, not the raw arguments.
            int isLowerThanMin = value.CompareTo(lowNumber);
            int isHigherThanMax = value.CompareTo(highNumber);

            // Values equal to a bound return the bound itself. Below low gives low, above high
            // gives high; otherwise the value is unchanged.
            return isLowerThanMin <= 0 ? lowNumber : (isHigherThanMax >= 0 ? highNumber : value);
        }

        /// <summary>
        /// Pozyskanie aktualnej wartości wyliczenia, jeżeli wartość jest zawarte
        /// w wzorcu wyliczenia.
        /// </summary>
        /// <typeparam name="TEnum">Dodatkowe wyliczenie.</typeparam>
        /// <param name="enumValue">Rzeczywista wartość.</param>
        /// <param name="defaultValue">Wartość domyślna.</param>
        /// <returns>Poprawna wartość wyliczenia.</returns>
        protected static TEnum GetProperEnumValue<TEnum>(TEnum enumValue, TEnum defaultValue = default)
            where TEnum : struct, IConvertible
        {
            // Enum.IsDefined rejects combined or out-of-range numeric values. A value read from
            // XML or cast from int outside the enum gets the default.
            return Enum.IsDefined(typeof(TEnum), enumValue) ? enumValue : defaultValue;
        }

        /// <summary>
        /// Odbiór komentarza, jeżeli jest dostępny.
        /// </summary>
        /// <returns>Komentarz lub go brak.</returns>
        protected string PrintComment()
        {
            // An empty string keeps concatenation in PrintModel valid when there is no comment.
            return Comment?.PrintModel() ?? string.Empty;
        }

        /// <summary>
        /// Konwersja do formatu odpowiedniego dla drukarek ZPL.
        /// </summary>
        /// <returns>Format polecenia dla drukarek ZPL.</returns>
        public abstract string PrintModel();
    }
}
