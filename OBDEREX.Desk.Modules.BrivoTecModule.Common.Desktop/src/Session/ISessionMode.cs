/*
 * Defines a named, disposable session mode. Its Run receives the startup arguments and an optional
 * cancellation token, which defaults to CancellationToken.None.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Session;

public interface ISessionMode : IDisposable
{
    string Name { get; set; }

    Task Run(ArgumentyStartuResponse startArgs, CancellationToken cancellationToken = default);
}
