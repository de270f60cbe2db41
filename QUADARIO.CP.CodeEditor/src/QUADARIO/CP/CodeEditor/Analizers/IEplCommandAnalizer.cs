// Written from its implementers (ClearImageBuffer, SetFormLength, SetLabelWidth): one EPL command
// that can be recognised and turned into ZPL.
namespace QUADARIO.CP.CodeEditor.Analizers
{
    public interface IEplCommandAnalizer
    {
        bool CanAnalyze(string eplLine);

        string ConvertToZpl(string eplLine);
    }
}
