using System.Collections.Generic;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor
{
    /// <summary>
    /// Builds the default language tabs (element palettes) of the printer-language editor.
    /// Written from its callers: EditorViewModel and LanguagesProvider call InitTabs.
    /// </summary>
    public interface ILanguageInitializer
    {
        List<TabViewModel> InitTabs();
    }
}
