using Autofac;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Enums;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Session;
using Serilog;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW;

/// <summary>
/// Runs one session per "ezd:" link, each in its own lifetime scope (its own SessionConfig and
/// proxy client), picks the session kind by the link's a1 mode, hands messages to the running
/// sessions and closes them.
/// </summary>
public class SessionManager
{
    private readonly object _sync = new object();
    private readonly Dictionary<SessionBase, ILifetimeScope> _sessions = new Dictionary<SessionBase, ILifetimeScope>(ReferenceEqualityComparer.Instance);
    private readonly HashSet<SessionBase> _closeOnUnlock = new HashSet<SessionBase>(ReferenceEqualityComparer.Instance);

    public SessionManager(ILifetimeScope scope, ILogger logger)
    {
        Scope = scope ?? throw new ArgumentNullException(nameof(scope));
        Logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    private ILifetimeScope Scope { get; }
    private ILogger Logger { get; }

    public static SessionType GetSessionType(AddInModes mode)
    {
        switch (mode)
        {
            case AddInModes.DEFAULT: return SessionType.SessionFile;
            case AddInModes.PRINT: return SessionType.SessionPrintBarcode;
            case AddInModes.PODPIS: return SessionType.SessionPodpisInvoker;
            case AddInModes.USTAWIENIA: return SessionType.SessionUstawienia;
            case AddInModes.PODPIS_DOMAIN: return SessionType.SessionPodpis;
            case AddInModes.PODPIS_HURT: return SessionType.SessionPodpisHInvoker;
            case AddInModes.PODPIS_DOMAIN_HURT: return SessionType.SessionPodpisHurt;
            case AddInModes.PODPIS_HURT2: return SessionType.SessionPodpisHurtV2;
            default: throw new ArgumentOutOfRangeException(nameof(mode), mode, "Nieobsługiwany tryb pracy");
        }
    }

    /// <summary>
    /// Starts a session for each link and returns once they are started; a session's work goes on
    /// in the background until it closes itself.
    /// </summary>
    public void Run(string[] args)
    {
        foreach (var arg in args)
        {
            var scope = Scope.BeginLifetimeScope();
            SessionBase session;
            try
            {
                var config = scope.Resolve<SessionConfig>();
                config.Init(arg);
                var type = GetSessionType(config.RuntimeMode);
                Logger.Debug("ezd session {SessionType} {SessionId}", type, config.SessionId);

                session = scope.ResolveNamed<SessionBase>(type.ToString());
                lock (_sync)
                {
                    _sessions[session] = scope;
                }
                session.Init();
            }
            catch
            {
                scope.Dispose();
                throw;
            }

            Task.Run(async () =>
            {
                try
                {
                    await session.Start();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "session start {Session}", session.GetType().Name);
                    if (IsRunning(session))
                    {
                        session.OnError(ex.Message, true, ex);
                    }
                }
            });
        }
    }

    public bool IsRunning(SessionBase session)
    {
        lock (_sync)
        {
            return _sessions.ContainsKey(session);
        }
    }

    public IReadOnlyList<SessionBase> Sessions
    {
        get
        {
            lock (_sync)
            {
                return _sessions.Keys.ToList();
            }
        }
    }

    /// <summary>
    /// Hands a message (a PIN "pin.&lt;value&gt;", "podpis.end", an upload confirmation) to every
    /// running session.
    /// </summary>
    public void SendMessage(string msg)
    {
        foreach (var session in Sessions)
        {
            try
            {
                session.OnMessage(msg);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "session message");
            }
        }
    }

    /// <summary>
    /// Ends a session and releases its scope; a session still uploading is closed when the upload
    /// ends.
    /// </summary>
    public void CloseSession(SessionBase session, bool dispose)
    {
        ILifetimeScope scope;
        lock (_sync)
        {
            if (!_sessions.TryGetValue(session, out scope))
                return;

            if (session.IsLocked)
            {
                _closeOnUnlock.Add(session);
                return;
            }

            _sessions.Remove(session);
            _closeOnUnlock.Remove(session);
        }

        Logger.Debug("ezd session closed {Session}", session.GetType().Name);
        if (dispose)
        {
            // the scope owns the session (and its config, proxy client and disk sessions)
            scope.Dispose();
        }
    }

    public void OnSessionUnlock(SessionBase session)
    {
        bool close;
        lock (_sync)
        {
            close = _closeOnUnlock.Contains(session);
        }

        if (close)
        {
            CloseSession(session, true);
        }
    }
}
