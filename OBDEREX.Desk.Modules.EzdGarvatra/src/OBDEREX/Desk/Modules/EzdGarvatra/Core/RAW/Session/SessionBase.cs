/*
 * Base for sessions that take their config, logger and UI messaging from an Autofac scope. The
 * constructor installs PobierzPin as the card-PIN callback for SignatureHelper. Init then
 * publishes the session through SessionProvider. When OnMessage receives a "pin." message it
 * stores the PIN, which a signing thread polling in PobierzPin picks up. Dispose drops the
 * container, so any call that resolves from it must happen first.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using ezd.AddIn.Core;
using Serilog;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Enums;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Utils;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Session;

public abstract class SessionBase : IDisposable
{
    private bool IsDiposed;

    /// <summary>
    /// Resolved again on each read, so it needs Container to be non-null.
    /// </summary>
    public Guid SessionId => Container.Resolve<SessionConfig>().SessionId;
    public ILifetimeScope Container { get; protected set; }
    public ILogger Logger { get; set; }
    protected SessionConfig Config { get; set; }
    public virtual bool IsLocked => false;

    protected SessionBase(ILifetimeScope container, ILogger logger)
    {
        Container = container;
        Logger = logger ?? throw new ArgumentNullException(nameof(logger));
        Config = container.Resolve<SessionConfig>();
        // The hook is static, so the most recently constructed session replaces any earlier
        // session's callback.
        SignatureHelper.GetCardPin = PobierzPin;
    }

    public void Init()
    {
        // Replaces the logger given to the constructor with one from the config for the concrete
        // session type.
        Logger = Config.GetLogger(GetType());
        Container.Resolve<SessionProvider>().Session = this;
        Logger.Debug("session init");
    }

    public abstract Task Start();

    public virtual void Dispose()
    {
        // A second call only logs a warning and changes nothing.
        if (IsDiposed)
        {
            Logger.Warning("base disposed");
            return;
        }

        Logger.Debug("base dispose");
        // SetSyncState, OnError, CloseSession and SessionId all resolve from Container, so they
        // must run before this.
        Container = null;
        IsDiposed = true;
    }

    protected void SetSyncState(SyncState state)
    {
        Logger.Verbose("set state {0}", state.ToString());
        var uiMessaging = Container.Resolve<IUiMessaging>() ?? throw new ArgumentNullException("Container.Resolve<IMonitor>()");
        // Blocks the caller until the UI's async SetState completes.
        uiMessaging.SetState(state).GetAwaiter().GetResult();
    }

    /// <summary>
    /// A null or empty message skips the UI but is still logged; closeSession decides whether the
    /// session ends.
    /// </summary>
    public void OnError(string userMessage, bool closeSession, Exception ex = null)
    {
        if (!string.IsNullOrEmpty(userMessage))
        {
            Container.Resolve<IUiMessaging>().ShowError(userMessage);
        }

        if (ex != null)
        {
            Logger.Error(ex, userMessage);
        }
        else
        {
            Logger.Error(userMessage);
        }

        if (closeSession)
        {
            CloseSession();
        }
    }

    protected void CloseSession()
    {
        Container.Resolve<SessionManager>().CloseSession(this, true);
    }

    public override int GetHashCode()
    {
        // The hash follows SessionId, which comes from the shared SessionConfig; Equals is not
        // overridden.
        return SessionId.GetHashCode();
    }

    /// <summary>
    /// Written by OnMessage and read by PobierzPin, which usually run on different threads, with no
    /// lock.
    /// </summary>
    private string _currentPin;

    public virtual void OnMessage(string msg)
    {
        // The check ignores case and needs "pin." at the start; "PIN.1234" yields "1234".
        if (msg.ToLower().StartsWith("pin."))
        {
            _currentPin = msg.Substring(4);
        }
    }

    //wywoływana z biblioteki
    private string PobierzPin()
    {
        // Tells the UI to ask for the PIN before waiting for it.
        SetSyncState(SyncState.WYBOR_PIN);
        // Polls every 25 ms with no timeout, so the calling thread waits until a PIN message
        // arrives. The stored PIN is cleared once taken, so a later call waits for a new one.
        while (_currentPin == null)
        {
            Thread.Sleep(25);
        }

        SetSyncState(SyncState.PODPIS_SKLADANIE);
        var pin = _currentPin;
        _currentPin = null;
        return pin;
    }
}
