// Written from its callers (036 CodeEditorViewModel, 037 CodePreviewViewModel) and its
// implementation (037 ZplEplParser): the ZPL / EPL checks the code editor and the preview ask for.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QUADARIO.CP.CommonModels.LanguageModels;

namespace QUADARIO.CP.Abstraction
{
    public interface IZplEplParser
    {
        Task<bool> Parse(string codeToANalize);

        Task<Tuple<bool, IDictionary<int, string>>> ParseWithErrorLines(string codeToANalize);

        bool CheckIfZplCodeHaseValidStartAndEndFormat(string zplCode);

        bool CheckIfEPlCodeHaseValidStartAndEndFormat(string eplCode);

        ShortCommandsList GetCommandsListOnDetectedLannguage(string code);
    }
}
