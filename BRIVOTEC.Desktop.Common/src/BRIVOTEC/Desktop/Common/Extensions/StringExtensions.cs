/*
 * String helpers that strip diacritics, check for absolute http/https URLs and split camel-case
 * text with spaces.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;

using System.Text.RegularExpressions;

namespace BRIVOTEC.Desktop.Common.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Zero-width split point before each uppercase ASCII letter except at the start;
        /// "LeftRight" splits into "Left" and "Right".
        /// </summary>
        private const string UppercaseRegex = @"(?<!^)(?=[A-Z])";
        /// <summary>
        /// Regex timeout: Split throws RegexMatchTimeoutException if matching runs longer than
        /// this.
        /// </summary>
        private static TimeSpan DefaultTimeSpan => TimeSpan.FromMilliseconds(100);

        public static string RemoveDiacritics(this string data)
        {
            // Null or empty input returns null, not an empty string.
            if (string.IsNullOrEmpty(data))
            {
                return null;
            }

            // FormD splits accented letters into a base letter plus combining marks, and the marks
            // are dropped, so "ó" becomes "o". ł and ß do not decompose, hence the explicit
            // replacements.
            return RemoveSpecificDiacritics(new string(data.Normalize(NormalizationForm.FormD)
                .Where(x => CharUnicodeInfo.GetUnicodeCategory(x) != UnicodeCategory.NonSpacingMark).ToArray()).Normalize(NormalizationForm.FormC));
        }

        public static string RemoveSpecificDiacritics(this string diacriticText)
        {
            if (string.IsNullOrEmpty(diacriticText))
            {
                return null;
            }

            return diacriticText.Replace("ß", "ss").Replace("Ł", "L").Replace("ł", "l");
        }

        public static bool CheckURLIsValid(this string source)
        {
            // Only http and https count as valid; relative URLs return false.
            return Uri.TryCreate(source, UriKind.Absolute, out Uri uriResult)
               && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps);
        }

        public static string InsertSpaceBetweenUppercase(this string source)
        {
            // A null source makes Regex.Split throw ArgumentNullException.
            return string.Join(" ", Regex.Split(
                source,
                UppercaseRegex,
                RegexOptions.None,
                DefaultTimeSpan
                ));
        }
    }
}
