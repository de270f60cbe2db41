/*
 * Turns a sequence of raw argument strings into the ArgumentyStartuResponse model that other
 * interfaces here take as startup input.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;

public interface IFileMonitorProxy
{
    ArgumentyStartuResponse ParseArgumenty(IEnumerable<string> args);
}
