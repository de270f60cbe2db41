/*
 * Extends ICommonMethods with asynchronous operations that send a message body and optional title,
 * and exposes an IEventMessagesClient.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Models.Enums;
using System.Threading.Tasks;
using QUADARIO.Module.Common.Models;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Logic
{
    public interface ICommonMethodsExtended : ICommonMethods
    {
        /// <summary>
        /// Wyślij wiadomość
        /// </summary>
        Task WyslijError(string body, string title = "");

        /// <summary>
        /// Wyślij wiadomość w trybie WARN
        /// </summary>
        Task WyslijWarn(string body, string title = "");
        IEventMessagesClient NotificationManager { get; }
        /// <summary>
        /// When only body and title are passed, the defaults give a warning icon and
        /// EzdSystemType.None.
        /// </summary>
        Task WyslijPowiadomienie(string body, string title = "", IcoType ico = IcoType.Warning, EzdSystemType systemType = EzdSystemType.None);
    }
}
