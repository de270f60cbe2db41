/*
 * Recognises EPL lines starting with "q" and converts them to "^PW" through the base conversion; a
 * non-numeric width throws instead of returning false.
 */
using System;

namespace QUADARIO.CP.CodeEditor.Analizers.CommandAnalizers
{
    public class SetLabelWidth
        : AnalizerBase, IEplCommandAnalizer
    {
        public override string EplDescription { get; } = "Set Label Width (in dots)";

        public override string ZplDescription { get; } = " Print Width (in dots)";

        public SetLabelWidth()
            : base("q", "^PW")
        {
        }

        public override bool CanAnalyze(string eplLine)
        {
            if (!eplLine.StartsWith("q"))
            {
                return false;
            }

            var value = eplLine.Substring(1);
            // The width is only checked for being an integer: "q812" passes, while "q" or "q8x"
            // throws.
            if (int.TryParse(value, out int labelWidth))
            { 
                return true;
            }

            throw new Exception($"Cannot analyze EPL code: {eplLine} provided value '{value}' is not a number.");
        }
    }
}
