/*
 * Handles launch arguments for the GARVATRA module. It keeps only those shaped like ezd: links,
 * and if any remain it opens a child Autofac scope and passes them to a SessionManager resolved
 * from that scope. Log entries made inside Args carry Tag and Args properties. Any failure is
 * logged and sent to the message group client as an error instead of being thrown to the caller.
 */
using Autofac;
using OBDEREX.Desk.Abstraction.Interfaces;
using QUADARIO.Module.Common.Models;
using Serilog;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core
{
    public class EzdGarvatraArgumentConsumer : IArgumentConsumer
    {
        public EzdGarvatraArgumentConsumer(ILogger logger, IMessageGroupClient messageGroupClient, ILifetimeScope lifetimeScope)
        {
            Logger = logger ?? throw new ArgumentNullException(nameof(logger));
            MessageGroupClient = messageGroupClient ?? throw new ArgumentNullException(nameof(messageGroupClient));
            LifetimeScope = lifetimeScope ?? throw new ArgumentNullException(nameof(lifetimeScope));
        }

        #region [ Helpers ]
        private ILogger Logger { get; }
        private IMessageGroupClient MessageGroupClient { get; }
        public ILifetimeScope LifetimeScope { get; }
        #endregion

        public void Args(string[] arguments)
        {
            using (Serilog.Context.LogContext.PushProperty("Tag", "GARVATRA"))
            using (Serilog.Context.LogContext.PushProperty("Args", arguments))
            {
                // A null argument array becomes an empty list, so the filter below and the log for
                // the empty case still run.
                var args = arguments?.ToList() ?? new List<string>();
                try
                {
                    // Keeps arguments whose lower-cased text starts with "ezd:" and that are at
                    // least 47 characters long; all other arguments count as unsupported.
                    args = args?.Where(x => x.ToLower().StartsWith("ezd:") && x.Length >= 47).ToList() ?? new List<string>();
                    if (args.Any())
                    {
                        // Each call gets its own child scope, disposed when this block ends, so
                        // components resolved for the session are released afterwards.
                        using var scope = LifetimeScope.BeginLifetimeScope();
                        RunScope(args, scope);
                    }
                    else
                    {
                        Logger.Verbose("Unsupported arguments EZDPUW {Arg}", arguments);
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(e, "EzdGarvatraArgumentConsumer {Arg}", arguments);
                    MessageGroupClient.SendError(e.Message, OBDEREX.Desk.Models.Enums.EzdSystemType.GARVATRA);
                }
            }
        }

        private void RunScope(List<string> args, ILifetimeScope scope)
        {
            var sessionManager = scope?.Resolve<RAW.SessionManager>();
            if (sessionManager == null)
            {
                Logger.Error("RunScope No Session");
                // The exception thrown here is caught in Args, which logs it and reports its
                // message to the user.
                throw new CustomExceptions.RunScopeNotFoundException(typeof(RAW.SessionManager)?.FullName ?? string.Empty);
            }
            sessionManager?.Run(args.ToArray());
        }
    }
}
