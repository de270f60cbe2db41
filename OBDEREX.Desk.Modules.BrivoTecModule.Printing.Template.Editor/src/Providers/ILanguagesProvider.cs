using System.Collections.Generic;
using System.Threading.Tasks;

using Autofac;

using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Providers
{
    /// <summary>
    /// The Interface for providing languages from the source and saving them.
    /// </summary>
    public interface ILanguagesProvider : QUADARIO.Module.Common.ILanguagesProviderExtended
    {
        List<TabViewModel> ReturnLanguages();
        Task<List<TabViewModel>> ReturnLanguagesAsync();
        bool SaveLanguages(List<TabViewModel> languagesTab);
    }
}
