/*
 * Recognises EPL lines starting with "Q" and converts them to "^LL" through the base conversion.
 * CanAnalyze splits the text after "Q" on commas into label length, gap length and offset. It
 * throws rather than returning false when a field that is present is not a number or is out of
 * range.
 */
using System;
using System.Linq;

namespace QUADARIO.CP.CodeEditor.Analizers.CommandAnalizers
{
    public class SetFormLength
        : AnalizerBase, IEplCommandAnalizer
    {
        public SetFormLength()
            : base("Q", "^LL")
        {
        }

        public override bool CanAnalyze(string eplLine)
        {
            if (!eplLine.StartsWith("Q"))
            {
                return false;
            }

            // A bare "Q" gives one empty field, which fails to parse below and throws as not a
            // number.
            var data = eplLine.Substring(1).Split(',');

            if (data != null && data.Any())
            {
                var labelLengthValue = data[0];

                if (int.TryParse(labelLengthValue, out int labelLength))
                {
                    // Label length and offset both accept 0 to 65535 inclusive.
                    if (labelLength < 0 || labelLength > 65535)
                    {
                        throw new Exception($"Cannot analyze EPL code: {eplLine} provided value Label length '{labelLengthValue}' is out of range 0 - 65535.");
                    }
                }
                else
                {
                    throw new Exception($"Cannot analyze EPL code: {eplLine} provided value Label length '{labelLengthValue}' is not a number.");
                }

                // A missing or empty gap is allowed and falls through to the offset check.
                var gapLengthValue = data.Length > 1 ? data[1] : string.Empty;

                if (int.TryParse(gapLengthValue, out int gapLength))
                {
                    if (gapLength < 16 || gapLength > 240)
                    {
                        throw new Exception($"Cannot analyze EPL code: {eplLine} provided value Gap length '{gapLengthValue}' is out of range 16-240.");
                    }
                    else
                    {
                        // "Q203,24" parses 203 and 24, which is within 16-240, and returns true
                        // here without reading any offset.
                        return true;
                    }
                }
                else if (!string.IsNullOrEmpty(gapLengthValue))
                {
                    throw new Exception($"Cannot analyze EPL code: {eplLine} provided value Gap length '{gapLengthValue}' is not a number.");
                }

                var offsetLengthValue = data.Length > 2 ? data[2] : string.Empty;

                if (int.TryParse(offsetLengthValue, out int offsetLength))
                {
                    if (offsetLength < 0 || offsetLength > 65535)
                    {
                        throw new Exception($"Cannot analyze EPL code: {eplLine} provided value Offset length '{offsetLengthValue}' is out of range.");
                    }
                    else
                    {
                        // Reached only when the gap is empty, as in "Q203,,10".
                        return true;
                    }
                }
                else if (!string.IsNullOrEmpty(offsetLengthValue))
                {
                    throw new Exception($"Cannot analyze EPL code: {eplLine} provided value Offset length '{offsetLengthValue}' is not a number.");
                }
            }

            // A lone label length such as "Q203" ends here.
            return true;
        }

        public override string EplDescription { get; }

        public override string ZplDescription { get; }
    }
}
