/*
 * Wraps an inner core IMAP client as a public component. Every public property and operation
 * forwards to that core and turns core exceptions into this component's exception types. Each
 * operation method first runs a license check, once, unless a check already passed or was skipped.
 * The core calls back through the public Fire methods, which copy arguments into event-args
 * objects, invoke the subscribed handler, send any handler exception to the Error event and then
 * to the core, and copy writable flags back through one-element arrays. A runtime key is held both
 * in the instance and in a shared key store.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace nsoftware.ZalreNo {
  /// <summary>
  /// Implements both event interfaces so the core, which receives this instance at construction,
  /// can call the Fire methods. All state lives in the core except the runtime key, the
  /// license-check flag and the lock object.
  /// </summary>
  public class Imapclient : IDisposable, IImapclientEvents, IComponentEvents {

    private static readonly object licenseManagerLock = new object();
    private static object httpCtx;

    private static object GetHttpContextBase() { 
      return null; 
    }

    /// <summary>
    /// Returns httpCtx when it is non-null; otherwise it returns the base lookup, which is always
    /// null. Any exception thrown while resolving also yields null, so callers only ever see an
    /// object or null.
    /// </summary>
    private static object GetHttpContext() {
      try {
        return httpCtx ?? GetHttpContextBase();
      } catch {
        return null;
      }
    }

    /// <summary>
    /// The core that every property, operation and Fire method goes through. The constructor
    /// creates it and Dispose disposes it, so any member used after Dispose reaches a disposed
    /// core.
    /// </summary>
    private ImapclientCore obj;
    /// <summary>
    /// Lock object handed to the core at construction. SyncRoot reads and writes go through the
    /// core rather than this field.
    /// </summary>
    private object syncObj;

    /// <summary>
    /// Runtime key. It stays null until the constructor, the RuntimeLicense setter or a successful
    /// lazy load in the RuntimeLicense getter supplies one. Operation methods pass it to the
    /// license check.
    /// </summary>
    private string rtk = null;
    /// <summary>
    /// Becomes true once a license check has passed or checks are skipped. Operation methods test
    /// it so that LicenseValidator.Check runs at most until the first success.
    /// </summary>
    private bool rtk_pass = false;

    /// <summary>
    /// The parameterless, key-only and container-only constructors all chain to the two-argument
    /// constructor, passing null for whatever they omit.
    /// </summary>
    public Imapclient() : this (null, (string)null) {}
    public Imapclient(string rtk) : this (null, rtk) {}
    public Imapclient(IContainer container) : this(container, null) {}
    /// <summary>
    /// Order matters here: container registration, key-store setup, core creation, then the license
    /// decision. A key passed in is checked immediately, while a missing key defers the check to
    /// the first operation call.
    /// </summary>
    public Imapclient(IContainer container, string rtk) {
      // Registration happens before the core exists, so a container that inspects the component
      // during Add sees it without a core.
      if (container != null) container.Add(this as IComponent);

      // The shared key store is initialized before any code below reads from it or writes to it.
      RuntimeKeyStore.Initialize();
      try {
        // The lock object must exist before the core, because the core receives it together with
        // this instance.
        syncObj = new object();
        obj = new ImapclientCore((Imapclient) this, syncObj);
        // Password and username start as empty strings so their getters return "", matching their
        // DefaultValue("") attributes.
        obj.SetPassword((string) "");
        obj.SetUsername((string) "");
      }
      catch(CoreException ex) { }
      // When checks are skipped, the flag is set and the constructor returns, so a key passed in
      // is neither stored in rtk nor pushed to the key store.
      if(LicenseCheck.IsSkipped()) {
        rtk_pass = true;
        return;
      }
      // The key is stored before Check runs. If Check throws, the exception leaves the constructor
      // and the flag and key store are not updated. Without a key, rtk_pass stays false and the
      // first operation runs the check.
      if (rtk != null) {
        this.rtk = rtk;
        LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk);
        rtk_pass = true;
        RuntimeKeyStore.SetKey(rtk);
        return;
      }
    }

    /// <summary>
    /// License object released by MyDispose. It is set back to null afterwards, so a second dispose
    /// skips it.
    /// </summary>
    private System.ComponentModel.License lob = null;

    /// <summary>
    /// Releases the license object first and then the core. The null checks let this run when
    /// either was never created.
    /// </summary>
    private void MyDispose() {
      if (lob != null) { lob.Dispose(); lob = null; }
      if (obj != null) obj.Dispose();
    }

    [Description("Runtime license key (derived automatically from the development license).")]
    [Browsable(false)]
    [Category("IMAPClient")]
    [DefaultValue("")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public string RuntimeLicense {
      // Lazy key resolution. A cached non-empty key returns at once. Otherwise the validator loads
      // one, and any exception it throws is swallowed. For example, with rtk null and a failing
      // load, rtk stays null and the getter returns "".
      get {
        if (rtk != null && rtk.Length > 0) return rtk;

        try {
          int lc_size = 0;
          // lc_size is only needed as the ref argument. Its value after the call is not used.
          this.rtk = LicenseValidator.LoadRuntimeKey((int) 0x130, typeof(Imapclient), ref lc_size);
        }
        catch(Exception) {
        }
        // Only a non-empty loaded key is pushed to the shared store. An empty result leaves the
        // store as it was but is still returned.
        if(!string.IsNullOrEmpty(rtk))
          RuntimeKeyStore.SetKey(rtk);
        if (rtk != null) return rtk;
        return "";
      }
      // Setting this property does not reset rtk_pass, so a check that already passed stays
      // passed, and a new key only affects checks that have not yet succeeded.
      set {
        // The value "-" clears the key: rtk becomes null and the store receives "". The next
        // getter call then attempts the lazy load again.
        if (value == "-") {
          rtk = null;
          RuntimeKeyStore.SetKey("");
          return;
        }
        // A null or empty value is ignored, so setting "" leaves the previous key in place. Any
        // other value replaces the key in both the instance and the store.
        if (value != null && value.Length > 0) {;
          rtk = value;
          RuntimeKeyStore.SetKey(rtk);
        }
      }
    }
    /// <summary>
    /// Only the disposing path releases resources. A call with false does nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
        if (disposing) {
            MyDispose();
        }
    }

    /// <summary>
    /// Standard dispose entry point. It releases everything through Dispose(true) and tells the GC
    /// not to finalize this object.
    /// </summary>
    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Each delegate/event pair below is raised by the Fire method of the same name when the core
    /// reports that step. A handler that is not subscribed means the Fire method does no work at
    /// all.
    /// </summary>
    public delegate void OnSupercoreInterceptHandler(object sender, ImapclientSupercoreInterceptEventArgs e);
    [Description("Allows to work with underlying SBB component.")]
    public event OnSupercoreInterceptHandler OnSupercoreIntercept;

    public delegate void OnBeforeAuthHandler(object sender, ImapclientBeforeAuthEventArgs e);
    [Description("Fires before the authentication starts.")]
    public event OnBeforeAuthHandler OnBeforeAuth;

    public delegate void OnCertificateValidateHandler(object sender, ImapclientCertificateValidateEventArgs e);
    [Description("Fires when the server's TLS certificate has to be validated.")]
    public event OnCertificateValidateHandler OnCertificateValidate;

    public delegate void OnCommandHandler(object sender, ImapclientCommandEventArgs e);
    [Description("Reports a command sent to the server.")]
    public event OnCommandHandler OnCommand;

    public delegate void OnCommandDataHandler(object sender, ImapclientCommandDataEventArgs e);
    [Description("Returns the data that accompanies the command.")]
    public event OnCommandDataHandler OnCommandData;

    public delegate void OnCommandReplyHandler(object sender, ImapclientCommandReplyEventArgs e);
    [Description("Reports the receipt of a reply to a command.")]
    public event OnCommandReplyHandler OnCommandReply;

    public delegate void OnCommandReplyDataHandler(object sender, ImapclientCommandReplyDataEventArgs e);
    [Description("Returns the data that accompanies a reply to a command.")]
    public event OnCommandReplyDataHandler OnCommandReplyData;

    public delegate void OnErrorHandler(object sender, ImapclientErrorEventArgs e);
    [Description("Provides information about errors during SMTP operations.")]
    public event OnErrorHandler OnError;

    public delegate void OnMailboxStatusHandler(object sender, ImapclientMailboxStatusEventArgs e);
    [Description("Reports the mailbox status returned from the server.")]
    public event OnMailboxStatusHandler OnMailboxStatus;

    public delegate void OnNotificationHandler(object sender, ImapclientNotificationEventArgs e);
    [Description("This event notifies the application about an underlying control flow event.")]
    public event OnNotificationHandler OnNotification;

    public delegate void OnProgressHandler(object sender, ImapclientProgressEventArgs e);
    [Description("Reports the progress of the data transfer operation.")]
    public event OnProgressHandler OnProgress;

    /// <summary>
    /// Reads and writes go to the core without any try/catch, so a core exception surfaces
    /// unchanged here, unlike in the wrapped properties below.
    /// </summary>
    [Description("Gets or sets an object that can be used to synchronize access to this component.")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public object SyncRoot {
      get {
        return obj.GetSyncRoot();
      }
      set {
        this.obj.SetSyncRoot(value);
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
      if (OnSupercoreIntercept != null) {
        ImapclientSupercoreInterceptEventArgs e = new ImapclientSupercoreInterceptEventArgs();
        // Every event-args object receives the core's current charset before the handler runs.
        e.Charset = obj.GetCharset();
        e._opId = opId;
        e._id = id;
        e._obj = sbbObj;
        try {
          OnSupercoreIntercept(this, e);
        }
        catch(Exception ex) {
          CoreException exc = new CoreException(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
          if (OnError != null) {
            ImapclientErrorEventArgs err = new ImapclientErrorEventArgs();
            err._ErrorCode = exc.GetCode();
            err._Description = exc.GetDescription();
            OnError(this, err);
          }
          this.obj.RaiseError(exc);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireBeforeAuth() {
      if (OnBeforeAuth != null) {
        ImapclientBeforeAuthEventArgs e = new ImapclientBeforeAuthEventArgs();
        e.Charset = obj.GetCharset();
        try {
          OnBeforeAuth(this, e);
        }
        catch(Exception ex) {
          CoreException exc = new CoreException(ex, -1, "An unhandled error occurred in the BeforeAuth event handler: " + ex.Message);
          if (OnError != null) {
            ImapclientErrorEventArgs err = new ImapclientErrorEventArgs();
            err._ErrorCode = exc.GetCode();
            err._Description = exc.GetDescription();
            OnError(this, err);
          }
          this.obj.RaiseError(exc);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireCertificateValidate(string address, Boolean[] accept) {
      if (OnCertificateValidate != null) {
        ImapclientCertificateValidateEventArgs e = new ImapclientCertificateValidateEventArgs();
        e.Charset = obj.GetCharset();
        e._Address = address;
        e._Accept = accept[0];
        try {
          OnCertificateValidate(this, e);
        }
        catch(Exception ex) {
          CoreException exc = new CoreException(ex, -1, "An unhandled error occurred in the CertificateValidate event handler: " + ex.Message);
          if (OnError != null) {
            ImapclientErrorEventArgs err = new ImapclientErrorEventArgs();
            err._ErrorCode = exc.GetCode();
            err._Description = exc.GetDescription();
            OnError(this, err);
          }
          this.obj.RaiseError(exc);
        }
        // This runs after the catch block, so whatever the handler set before throwing is still
        // copied back, provided RaiseError returns. With no subscriber, accept[0] keeps the value
        // the core passed in.
        accept[0] = e._Accept;
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireCommand(string cmd) {
      if (OnCommand != null) {
        ImapclientCommandEventArgs e = new ImapclientCommandEventArgs();
        e.Charset = obj.GetCharset();
        e._Cmd = cmd;
        try {
          OnCommand(this, e);
        }
        catch(Exception ex) {
          CoreException exc = new CoreException(ex, -1, "An unhandled error occurred in the Command event handler: " + ex.Message);
          if (OnError != null) {
            ImapclientErrorEventArgs err = new ImapclientErrorEventArgs();
            err._ErrorCode = exc.GetCode();
            err._Description = exc.GetDescription();
            OnError(this, err);
          }
          this.obj.RaiseError(exc);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireCommandData(string cmd, string data) {
      if (OnCommandData != null) {
        ImapclientCommandDataEventArgs e = new ImapclientCommandDataEventArgs();
        e.Charset = obj.GetCharset();
        e._Cmd = cmd;
        e._Data = data;
        try {
          OnCommandData(this, e);
        }
        catch(Exception ex) {
          CoreException exc = new CoreException(ex, -1, "An unhandled error occurred in the CommandData event handler: " + ex.Message);
          if (OnError != null) {
            ImapclientErrorEventArgs err = new ImapclientErrorEventArgs();
            err._ErrorCode = exc.GetCode();
            err._Description = exc.GetDescription();
            OnError(this, err);
          }
          this.obj.RaiseError(exc);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireCommandReply(string cmd, string reply) {
      if (OnCommandReply != null) {
        ImapclientCommandReplyEventArgs e = new ImapclientCommandReplyEventArgs();
        e.Charset = obj.GetCharset();
        e._Cmd = cmd;
        e._Reply = reply;
        try {
          OnCommandReply(this, e);
        }
        catch(Exception ex) {
          CoreException exc = new CoreException(ex, -1, "An unhandled error occurred in the CommandReply event handler: " + ex.Message);
          if (OnError != null) {
            ImapclientErrorEventArgs err = new ImapclientErrorEventArgs();
            err._ErrorCode = exc.GetCode();
            err._Description = exc.GetDescription();
            OnError(this, err);
          }
          this.obj.RaiseError(exc);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireCommandReplyData(string cmd, string data) {
      if (OnCommandReplyData != null) {
        ImapclientCommandReplyDataEventArgs e = new ImapclientCommandReplyDataEventArgs();
        e.Charset = obj.GetCharset();
        e._Cmd = cmd;
        e._Data = data;
        try {
          OnCommandReplyData(this, e);
        }
        catch(Exception ex) {
          CoreException exc = new CoreException(ex, -1, "An unhandled error occurred in the CommandReplyData event handler: " + ex.Message);
          if (OnError != null) {
            ImapclientErrorEventArgs err = new ImapclientErrorEventArgs();
            err._ErrorCode = exc.GetCode();
            err._Description = exc.GetDescription();
            OnError(this, err);
          }
          this.obj.RaiseError(exc);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireError(int errorCode, string description) {
      if (OnError != null) {
        ImapclientErrorEventArgs e = new ImapclientErrorEventArgs();
        e.Charset = obj.GetCharset();
        e._ErrorCode = errorCode;
        e._Description = description;
        try {
          OnError(this, e);
        }
        catch(Exception ex) {
          CoreException exc = new CoreException(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
          this.obj.RaiseError(exc);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireMailboxStatus(string name, int totalMessages, int recentMessages, int unseenMessages, int nextUID, int UIDValidity) {
      if (OnMailboxStatus != null) {
        ImapclientMailboxStatusEventArgs e = new ImapclientMailboxStatusEventArgs();
        e.Charset = obj.GetCharset();
        e._Name = name;
        e._TotalMessages = totalMessages;
        e._RecentMessages = recentMessages;
        e._UnseenMessages = unseenMessages;
        e._NextUID = nextUID;
        e._UIDValidity = UIDValidity;
        try {
          OnMailboxStatus(this, e);
        }
        catch(Exception ex) {
          CoreException exc = new CoreException(ex, -1, "An unhandled error occurred in the MailboxStatus event handler: " + ex.Message);
          if (OnError != null) {
            ImapclientErrorEventArgs err = new ImapclientErrorEventArgs();
            err._ErrorCode = exc.GetCode();
            err._Description = exc.GetDescription();
            OnError(this, err);
          }
          this.obj.RaiseError(exc);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireNotification(string eventID, string eventParam) {
      if (OnNotification != null) {
        ImapclientNotificationEventArgs e = new ImapclientNotificationEventArgs();
        e.Charset = obj.GetCharset();
        e._EventID = eventID;
        e._EventParam = eventParam;
        try {
          OnNotification(this, e);
        }
        catch(Exception ex) {
          CoreException exc = new CoreException(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
          if (OnError != null) {
            ImapclientErrorEventArgs err = new ImapclientErrorEventArgs();
            err._ErrorCode = exc.GetCode();
            err._Description = exc.GetDescription();
            OnError(this, err);
          }
          this.obj.RaiseError(exc);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireProgress(long total, long current, Boolean[] cancel) {
      if (OnProgress != null) {
        ImapclientProgressEventArgs e = new ImapclientProgressEventArgs();
        e.Charset = obj.GetCharset();
        e._Total = total;
        e._Current = current;
        e._Cancel = cancel[0];
        try {
          OnProgress(this, e);
        }
        catch(Exception ex) {
          CoreException exc = new CoreException(ex, -1, "An unhandled error occurred in the Progress event handler: " + ex.Message);
          if (OnError != null) {
            ImapclientErrorEventArgs err = new ImapclientErrorEventArgs();
            err._ErrorCode = exc.GetCode();
            err._Description = exc.GetDescription();
            OnError(this, err);
          }
          this.obj.RaiseError(exc);
        }
        cancel[0] = e._Cancel;
      }
    }

    [Description("The certificates that must be rejected as trust anchors.")]
    [Browsable(false)]
    [Category("IMAPClient")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public CertificateList BlockedCertificates {
      // Each read wraps the core list in a new CertificateList, so two reads return different
      // wrapper objects over the same core list. A null core list returns null.
      get {
        try {
          CoreCertificateList retVal__ = obj.GetBlockedCertificates();
          return retVal__ != null ? new CertificateList(retVal__, false, 0) : null;
        } catch(CoreException ex) {
          throw new ZalreNoException(ex);
        }
      }
      // The wrapper is unwrapped to its core list before it is stored. Null clears the core's
      // list. Failures surface as ZalreNoException, not the client-specific type.
      set {
        try {
          obj.SetBlockedCertificates(value != null ? (CoreCertificateList) value.GetUnderlyingObject() : null);
        } catch(CoreException ex) {
          throw new ZalreNoException(ex);
        }
      }
    }

    [Description("The TLS client certificate chain.")]
    [Browsable(false)]
    [Category("IMAPClient")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public CertificateList ClientChain {
      // Same read pattern as BlockedCertificates: a new wrapper over the core list, or null.
      get {
        try {
          CoreCertificateList retVal__ = obj.GetClientChain();
          return retVal__ != null ? new CertificateList(retVal__, false, 0) : null;
        } catch(CoreException ex) {
          throw new ZalreNoException(ex);
        }
      }
      // Stores the underlying core list of the given chain. Assigning null passes null to the
      // core.
      set {
        try {
          obj.SetClientChain(value != null ? (CoreCertificateList) value.GetUnderlyingObject() : null);
        } catch(CoreException ex) {
          throw new ZalreNoException(ex);
        }
      }
    }

    [Description("Returns the details of the underlying network connection.")]
    [Browsable(false)]
    [Category("IMAPClient")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public ConnectionInfo ConnectionInfo {
      // Read-only. Each call wraps the core's current connection info in a new object, and core
      // failures become ZalreNoImapclientException.
      get {
        try {
          CoreConnectionInfo retVal__ = obj.GetConnectionInfo();
          return retVal__ != null ? new ConnectionInfo(retVal__) : null;
        } catch(CoreException ex) {
          throw new ZalreNoImapclientException(ex);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeConnectionInfo() {
      return false;
    }

    [Description("Returns the selected (active) mailbox status.")]
    [Browsable(false)]
    [Category("IMAPClient")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public IMAPMailboxStatus CurrentMailbox {
      // Wraps whatever mailbox status the core holds at the time of the read. Null means the core
      // returned none.
      get {
        try {
          CoreImapMailboxStatus retVal__ = obj.GetCurrentMailbox();
          return retVal__ != null ? new IMAPMailboxStatus(retVal__) : null;
        } catch(CoreException ex) {
          throw new ZalreNoImapclientException(ex);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeCurrentMailbox() {
      return false;
    }

    [Description("Additional certificates for chain validation.")]
    [Browsable(false)]
    [Category("IMAPClient")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public CertificateList KnownCertificates {
      // Same wrap-on-read and unwrap-on-write pattern as the other certificate lists.
      get {
        try {
          CoreCertificateList retVal__ = obj.GetKnownCertificates();
          return retVal__ != null ? new CertificateList(retVal__, false, 0) : null;
        } catch(CoreException ex) {
          throw new ZalreNoException(ex);
        }
      }
      set {
        try {
          obj.SetKnownCertificates(value != null ? (CoreCertificateList) value.GetUnderlyingObject() : null);
        } catch(CoreException ex) {
          throw new ZalreNoException(ex);
        }
      }
    }

    [Description("Additional CRLs for chain validation.")]
    [Browsable(false)]
    [Category("IMAPClient")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public CRLList KnownCRLs {
      // Same wrapper pattern, applied to revocation lists.
      get {
        try {
          CoreCrlList retVal__ = obj.GetKnownCRLs();
          return retVal__ != null ? new CRLList(retVal__, false, 0) : null;
        } catch(CoreException ex) {
          throw new ZalreNoException(ex);
        }
      }
      // Hands the underlying CRL list to the core. Null clears it.
      set {
        try {
          obj.SetKnownCRLs(value != null ? (CoreCrlList) value.GetUnderlyingObject() : null);
        } catch(CoreException ex) {
          throw new ZalreNoException(ex);
        }
      }
    }

    [Description("Additional OCSP responses for chain validation.")]
    [Browsable(false)]
    [Category("IMAPClient")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public OCSPResponseList KnownOCSPs {
      // Same wrapper pattern, applied to OCSP responses.
      get {
        try {
          CoreOcspResponseList retVal__ = obj.GetKnownOCSPs();
          return retVal__ != null ? new OCSPResponseList(retVal__, false, 0) : null;
        } catch(CoreException ex) {
          throw new ZalreNoException(ex);
        }
      }
      // Hands the underlying OCSP list to the core. Null clears it.
      set {
        try {
          obj.SetKnownOCSPs(value != null ? (CoreOcspResponseList) value.GetUnderlyingObject() : null);
        } catch(CoreException ex) {
          throw new ZalreNoException(ex);
        }
      }
    }

    [Description("Populates a list of mailboxes available on the server.")]
    [Browsable(false)]
    [Category("IMAPClient")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public IMAPMailboxInfoList Mailboxes {
      // Read-only. The wrapper is built with true as its second argument, as are Messages and
      // ServerChain, unlike the settable lists that use false. The content reflects the core after
      // ListMailboxes.
      get {
        try {
          CoreImapMailboxInfoList retVal__ = obj.GetMailboxes();
          return retVal__ != null ? new IMAPMailboxInfoList(retVal__, true, 0) : null;
        } catch(CoreException ex) {
          throw new ZalreNoException(ex);
        }
      }
    }

    [Description("Contains an e-mail message downloaded with ReceiveMessage call or to be uploaded with PostMessage call.")]
    [Browsable(false)]
    [Category("IMAPClient")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public MailMessage Message {
      // Wraps the core's current message on each read, so the read after ReceiveMessage returns
      // the downloaded content.
      get {
        try {
          CoreMailMessage retVal__ = obj.GetMessage();
          return retVal__ != null ? new MailMessage(retVal__) : null;
        } catch(CoreException ex) {
          throw new ZalreNoImapclientException(ex);
        }
      }
      // Unwraps the given message for the core, which PostMessage later sends. Null clears the
      // core's message.
      set {
        try {
          obj.SetMessage(value != null ? value.Unwrap() : null);
        } catch(CoreException ex) {
          throw new ZalreNoImapclientException(ex);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeMessage() {
      return Message != null;
    }

    [Description("Populates a list of messages returned by the last list call.")]
    [Browsable(false)]
    [Category("IMAPClient")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public IMAPMessageInfoList Messages {
      // Read-only view, built with true as its second argument, of what the core filled in during
      // the most recent List*Messages call.
      get {
        try {
          CoreImapMessageInfoList retVal__ = obj.GetMessages();
          return retVal__ != null ? new IMAPMessageInfoList(retVal__, true, 0) : null;
        } catch(CoreException ex) {
          throw new ZalreNoException(ex);
        }
      }
    }

    [Description("The proxy server settings.")]
    [Browsable(true)]
    [Category("IMAPClient")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [ReadOnly(true)]
    public ProxySettings Proxy {
      // Read-only reference. Callers change proxy options on the returned object rather than
      // replacing it.
      get {
        try {
          CoreProxySettings retVal__ = obj.GetProxy();
          return retVal__ != null ? new ProxySettings(retVal__) : null;
        } catch(CoreException ex) {
          throw new ZalreNoImapclientException(ex);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeProxy() {
      return false;
    }

    [Description("The TLS server's certificate chain.")]
    [Browsable(false)]
    [Category("IMAPClient")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public CertificateList ServerChain {
      // Read-only list of the server's chain as held by the core, wrapped fresh on each read.
      get {
        try {
          CoreCertificateList retVal__ = obj.GetServerChain();
          return retVal__ != null ? new CertificateList(retVal__, true, 0) : null;
        } catch(CoreException ex) {
          throw new ZalreNoException(ex);
        }
      }
    }

    [Description("Encapsulates information about the server.")]
    [Browsable(false)]
    [Category("IMAPClient")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public IMAPServerInfo ServerInfo {
      // Read-only. Each read wraps the core's current server info.
      get {
        try {
          CoreImapServerInfo retVal__ = obj.GetServerInfo();
          return retVal__ != null ? new IMAPServerInfo(retVal__) : null;
        } catch(CoreException ex) {
          throw new ZalreNoImapclientException(ex);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeServerInfo() {
      return false;
    }

    [Description("Manages network connection settings.")]
    [Browsable(true)]
    [Category("IMAPClient")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [ReadOnly(true)]
    public SocketSettings SocketSettings {
      // Returns a new wrapper over the core's socket settings. Settings are changed through that
      // object, because there is no setter.
      get {
        try {
          CoreSocketSettings retVal__ = obj.GetSocketSettings();
          return retVal__ != null ? new SocketSettings(retVal__) : null;
        } catch(CoreException ex) {
          throw new ZalreNoImapclientException(ex);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeSocketSettings() {
      return false;
    }

    [Description("Manages TLS layer settings.")]
    [Browsable(true)]
    [Category("IMAPClient")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [ReadOnly(true)]
    public TLSSettings TLSSettings {
      // Returns a new wrapper over the core's TLS settings. As with SocketSettings, changes go
      // through the returned object.
      get {
        try {
          CoreTlsSettings retVal__ = obj.GetTLSSettings();
          return retVal__ != null ? new TLSSettings(retVal__) : null;
        } catch(CoreException ex) {
          throw new ZalreNoImapclientException(ex);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeTLSSettings() {
      return false;
    }

    [Description("A list of trusted certificates for chain validation.")]
    [Browsable(false)]
    [Category("IMAPClient")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public CertificateList TrustedCertificates {
      // Same wrap-on-read and unwrap-on-write pattern as the other certificate lists.
      get {
        try {
          CoreCertificateList retVal__ = obj.GetTrustedCertificates();
          return retVal__ != null ? new CertificateList(retVal__, false, 0) : null;
        } catch(CoreException ex) {
          throw new ZalreNoException(ex);
        }
      }
      set {
        try {
          obj.SetTrustedCertificates(value != null ? (CoreCertificateList) value.GetUnderlyingObject() : null);
        } catch(CoreException ex) {
          throw new ZalreNoException(ex);
        }
      }
    }

    [Description("The authentication password.")]
    [Browsable(true)]
    [Category("IMAPClient")]
    [DefaultValue("")]
    public string Password {
      get {
        try {
          // Returns whatever the core holds. Right after construction that is "".
          return obj.GetPassword();
        } catch(CoreException ex) {
          throw new ZalreNoImapclientException(ex);
        }
      }
      set {
        try {
          obj.SetPassword(value);
        } catch(CoreException ex) {
          throw new ZalreNoImapclientException(ex);
        }
      }
    }

    [Description("The authentication username.")]
    [Browsable(true)]
    [Category("IMAPClient")]
    [DefaultValue("")]
    public string Username {
      get {
        try {
          return obj.GetUsername();
        } catch(CoreException ex) {
          throw new ZalreNoImapclientException(ex);
        }
      }
      set {
        try {
          // Stored in the core as given. Unlike RuntimeLicense, no value here is treated
          // specially.
          obj.SetUsername(value);
        } catch(CoreException ex) {
          throw new ZalreNoImapclientException(ex);
        }
      }
    }


    /// <summary>
    /// Every operation below opens with this check. While rtk_pass is false, LicenseValidator.Check
    /// runs with the current rtk. On success the flag is set so later calls skip it. If Check
    /// throws, the flag stays false and the next call checks again.
    /// </summary>
    public void CloseMailbox() {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.CloseMailbox();
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    public string Config(string configurationString) {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      // Only the exact, case-sensitive string "NodeID" is answered locally, without the core.
      // "nodeid" or "NodeID=x" still goes to the core.
      if (configurationString == "NodeID") {
        return NodeInfo.GetNodeId();
      }
      try {
       return obj.Config(configurationString);
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    /// <summary>
    /// Address and port go to the core unchanged. Core failures become ZalreNoImapclientException,
    /// like every other operation.
    /// </summary>
    public void Connect(string address, int port) {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.Connect(address,port);
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    /// <summary>
    /// Identifies the message by UID and names the target mailbox. The core decides which mailbox
    /// is the source.
    /// </summary>
    public void CopyMessage(int UID, string mailboxName) {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.CopyMessage(UID,mailboxName);
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    public void CreateMailbox(string name) {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.CreateMailbox(name);
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    public void DeleteMailbox(string name) {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.DeleteMailbox(name);
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    public void Disconnect() {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.Disconnect();
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    /// <summary>
    /// Forwarded like SelectMailbox. The core alone decides how the two differ.
    /// </summary>
    public void ExamineMailbox(string name) {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.ExamineMailbox(name);
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    /// <summary>
    /// Returns nothing, so any status data has to come back through core state or the Fire
    /// callbacks.
    /// </summary>
    public void GetMailboxStatus(string name) {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.GetMailboxStatus(name);
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    /// <summary>
    /// Like the other List*Messages calls, it returns nothing. The result is read afterwards
    /// through the Messages property.
    /// </summary>
    public void ListAllMessages() {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.ListAllMessages();
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    public void ListDeletedMessages() {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.ListDeletedMessages();
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    /// <summary>
    /// The result is read afterwards through the Mailboxes property.
    /// </summary>
    public void ListMailboxes() {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.ListMailboxes();
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    public void ListNewMessages() {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.ListNewMessages();
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    public void ListRecentMessages() {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.ListRecentMessages();
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    public void ListUnseenMessages() {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.ListUnseenMessages();
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    /// <summary>
    /// Takes a UID. Removal is a separate step in the core, reachable through PurgeMessages.
    /// </summary>
    public void MarkMessageDeleted(int UID) {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.MarkMessageDeleted(UID);
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    public void MarkMessageSeen(int UID) {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.MarkMessageSeen(UID);
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    public void Ping() {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.Ping();
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    /// <summary>
    /// flags and internalDate are passed through unchanged with the raw message bytes.
    /// </summary>
    public void PostBytes(byte[] bytes, int flags, string internalDate) {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.PostBytes(bytes,flags,internalDate);
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    public void PostFile(string filename, int flags, string internalDate) {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.PostFile(filename,flags,internalDate);
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    /// <summary>
    /// Takes no content argument, so the message must already be in the core, for example through
    /// the Message setter.
    /// </summary>
    public void PostMessage(int flags, string internalDate) {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.PostMessage(flags,internalDate);
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    /// <summary>
    /// The caller supplies and keeps the stream. This call does not close it.
    /// </summary>
    public void PostStream(Stream stream, int flags, string internalDate) {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.PostStream(stream,flags,internalDate);
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    public void PurgeMessages() {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.PurgeMessages();
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    /// <summary>
    /// The only receive variant that returns the content directly, as the core's byte array.
    /// </summary>
    public byte[] ReceiveBytes(int UID) {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       return obj.ReceiveBytes(UID);
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    public void ReceiveFile(int UID, string filename) {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.ReceiveFile(UID,filename);
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    /// <summary>
    /// Returns nothing. The downloaded message is read afterwards through the Message property.
    /// </summary>
    public void ReceiveMessage(int UID) {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.ReceiveMessage(UID);
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    /// <summary>
    /// The core writes into the caller's stream. The stream's position and lifetime stay with the
    /// caller.
    /// </summary>
    public void ReceiveStream(int UID, Stream stream) {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.ReceiveStream(UID,stream);
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    public void RefreshMailbox() {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.RefreshMailbox();
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    public void RenameMailbox(string name, string newName) {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.RenameMailbox(name,newName);
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    public void SelectMailbox(string name) {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.SelectMailbox(name);
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


    /// <summary>
    /// setFlags and clearFlags go to the core unchanged, so one call can both add and remove flags
    /// on the same UID.
    /// </summary>
    public void UpdateMessage(int UID, int setFlags, int clearFlags) {
      if (!rtk_pass) { LicenseValidator.Check((int) 0x130, typeof(Imapclient), rtk); rtk_pass = true; }
      try {
       obj.UpdateMessage(UID,setFlags,clearFlags);
      } catch(CoreException ex) {
        throw new ZalreNoImapclientException(ex);
      }
    }


  }
}
