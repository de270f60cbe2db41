/*
 * Converts between .NET strings and bytes, using UTF-8 as the default charset and UTF-16
 * little-endian for wide strings; null input maps to an empty array or empty string and never
 * reaches the encoder.
 */
using System.Text;

namespace SBUnicode
{
    public class TElUnicodeConverter : SBStrUtils.TElStringConverter
    {
        public TElUnicodeConverter() :
            base()
        {
            FDefCharset = "utf-8";
        }

        public override void Destroy()
        {
            base.Destroy();
        }

        public override byte[] StrToUtf8(string Source)
        {
            if (Source == null)
                return SBUtils.__Global.EmptyArray();
            else
                return UTF8Encoding.UTF8.GetBytes(Source);
        }

        public override string Utf8ToStr(byte[] Source)
        {
            // An empty array gives the same empty string as null, without calling the decoder.
            if (Source == null || Source.Length <= 0)
                return SBStrUtils.__Global.EmptyString;
            else
                return UTF8Encoding.UTF8.GetString(Source, 0, Source.Length);
        }

        public override byte[] StrToWideStr(string Source)
        {
            if (Source == null)
                return SBUtils.__Global.EmptyArray();
            else
                return System.Text.Encoding.Unicode.GetBytes(Source);
        }
    }
}
