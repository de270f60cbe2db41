/*
 * Pairs one EPL printer command with one ZPL command: subclasses pass both fixed codes to the
 * constructor, which rejects null or empty values. CanAnalyze decides whether a line is this
 * command, and ConvertToZpl then gives its replacement.
 */
using System;

namespace QUADARIO.CP.CodeEditor.Analizers
{
    public abstract class AnalizerBase
    {
        public string EplCode { get; }

        public string ZplCode { get; }

        public abstract string EplDescription { get; }

        public abstract string ZplDescription { get; }

        public AnalizerBase(string eplCode, string zplCode)
        {
            if (string.IsNullOrEmpty(eplCode))
            {
                throw new ArgumentException($"Value cannot be null or empty.", nameof(eplCode));
            }

            if (string.IsNullOrEmpty(zplCode))
            {
                throw new ArgumentException($"Value cannot be null or empty.", nameof(zplCode));
            }

            this.EplCode = eplCode;
            this.ZplCode = zplCode;
        }

        public virtual bool CanAnalyze(string eplLine)
        {
            if (string.IsNullOrEmpty(eplLine))
            {
                throw new ArgumentException($"Value cannot be null or empty.", nameof(eplLine));
            }

            // Exact match only: "N" matches, "N1" does not.
            return eplLine == this.EplCode;
        }

        public virtual string ConvertToZpl(string eplLine)
        {
            // Ignores the line and returns the fixed ZPL code.
            return this.ZplCode;
        }
    }
}
