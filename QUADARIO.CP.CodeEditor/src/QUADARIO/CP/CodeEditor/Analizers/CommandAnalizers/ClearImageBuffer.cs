/*
 * Translates the bare EPL line "N" into the ZPL "^XA", using the base class's exact-match check
 * and fixed conversion.
 */
namespace QUADARIO.CP.CodeEditor.Analizers.CommandAnalizers
{
    public class ClearImageBuffer : AnalizerBase, IEplCommandAnalizer
    {
        public override string EplDescription { get; } = "Clear Image Buffer";

        public override string ZplDescription { get; } = "Start Format";

        public ClearImageBuffer()
            : base("N", "^XA")
        {
        }
    }
}
