/*
 * Wraps another session mode so that each run is logged and its failures are reported instead of
 * propagated. Run attaches the start URL, the first token segment, the instance id and the proxy
 * to the Serilog log context, then awaits the inner mode. An exception from the inner mode is
 * logged and sent through the message group client under the mode's name. Disposing the decorator
 * disposes the wrapped mode.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Session;
using QUADARIO.Module.Common.Models;
using Serilog;
using Serilog.Context;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Decorators
{
    public class SessionModeLoggerDecorator : ISessionMode
    {
        private ISessionMode Mode { get; }
        private ILogger Logger { get; }
        private IMessageGroupClient MessageGroupClient { get; }

        public SessionModeLoggerDecorator(ISessionMode mode,
                                          ILogger logger,
                                          IMessageGroupClient messageGroupClient)
        {
            Mode = mode ?? throw new ArgumentNullException(nameof(mode));
            Logger = logger ?? throw new ArgumentNullException(nameof(logger));
            MessageGroupClient = messageGroupClient ?? throw new ArgumentNullException(nameof(messageGroupClient));
            Logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }
        /// <summary>
        /// Name passes straight through to the wrapped mode, so reads and writes act on it
        /// directly.
        /// </summary>
        public string Name { get => Mode.Name; set => Mode.Name = value; }

        public async Task Run(ArgumentyStartuResponse startArgs, CancellationToken cancellationToken = default)
        {
            using var urlLog = LogContext.PushProperty("url", startArgs.Url);
            // Only the part before the first '-' is logged: token "ab12-cd34" yields ["ab12"]. A
            // null token logs ["Brak"].
            using var tokenLog = LogContext.PushProperty("Tokens", startArgs.Token?.Split('-').Take(1).ToArray() ?? ["Brak"]);
            using var idInstancjiLog = LogContext.PushProperty("IdInstancji", startArgs.FileMonitorIdInstancji);
            using var proxyLog = LogContext.PushProperty("Proxy", startArgs.Proxy);
            try
            {
                await Mode.Run(startArgs, cancellationToken);
            }
            catch (Exception e)
            {
                Logger.Error(e, "Session");
                // The exception is not rethrown, so callers awaiting Run see normal completion. If
                // SendErrorAsync itself throws, that exception escapes.
                await MessageGroupClient.SendErrorAsync(Name, e.Message);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Mode?.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
