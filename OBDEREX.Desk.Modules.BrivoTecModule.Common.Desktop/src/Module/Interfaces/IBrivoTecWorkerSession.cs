/*
 * Hands a BrivoTecSession to a worker through Take, which reports a bool, and ends the work with
 * Stop.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Module.Models;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Module.Interfaces;

public interface IBrivoTecWorkerSession
{
    Task<bool> Take(BrivoTecSession session);

    void Stop();
}
