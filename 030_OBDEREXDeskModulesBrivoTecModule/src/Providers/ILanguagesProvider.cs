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
        /// <summary>
        /// These hide the base interface members with TabViewModel versions; calls made through the
        /// base type reach the base members instead.
        /// </summary>
        new List<TabViewModel> ReturnLanguages();
        new Task<List<TabViewModel>> ReturnLanguagesAsync();
        new bool SaveLanguages(List<TabViewModel> languagesTab);
    }
}
