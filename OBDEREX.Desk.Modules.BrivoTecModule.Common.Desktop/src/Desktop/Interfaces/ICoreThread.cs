/*
 * Declares StartOperationSession, which takes the parsed startup arguments and reports a bool
 * result asynchronously.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;

public interface ICoreThread
{
    Task<bool> StartOperationSession(ArgumentyStartuResponse args);
}
