/*
 * Wraps a TWebsocketserver instance held in obj and exposes it as a WebSocket and HTTP server
 * component. Properties and methods forward to obj's pri_ and sbw_ members and turn
 * SBBInternalException into ZalreNoWebsocketserverException or ZalreNoException. Control also
 * flows the other way: obj calls the public Fire methods. Each one packs its arguments into an
 * event-args object, raises the matching event, and copies back any values the handler may change
 * through single-element arrays. A handler exception never leaves a Fire method; it is wrapped,
 * shown to OnError when one is attached, and passed to obj.ReportEventError. License state (rtk,
 * rtk_pass) is settled in the constructor, or on the first method call before that call reaches
 * obj.
 */
using System;
using System.ComponentModel;

namespace nsoftware.ZalreNo {
  /// <summary>
  ///   The Websocketserver component implements a secure WebSocket server that handles multiple client connections.
  /// </summary>
  public class Websocketserver : IDisposable, IWebsocketserverEvents, IServerEvents, ISupercoreEvents {
    /// <summary>
    /// The underlying server, created in the constructor. Every property and method here reads or
    /// drives it, and it is the caller of every Fire method.
    /// </summary>
    private TWebsocketserver obj;
    /// <summary>
    /// Lock object handed to obj when obj is constructed; the members below never read it directly.
    /// </summary>
    private Object syncObj;
    /// <summary>
    /// Runtime license key. It comes from the constructor, the RuntimeLicense setter or the lookup
    /// in the RuntimeLicense getter, and it may stay null.
    /// </summary>
    private string rtk;
    /// <summary>
    /// True once license registration has happened. While false, each public method registers with
    /// TSBBLicense before its first forward to obj.
    /// </summary>
    private bool rtk_pass;
    /// <summary>
    /// Disposed and set back to null by MyDispose when it is non-null.
    /// </summary>
    private System.ComponentModel.License lob;


    #region Stubs

    /// <summary>
    /// Static, so one lock object is shared by every instance of the class.
    /// </summary>
    private static readonly Object licenseManagerLock = new Object();

    /// <summary>
    /// Static slot that GetHttpContext checks first; it starts as null.
    /// </summary>
    private static object httpCtx = null;

    /// <summary>
    /// Fallback used by GetHttpContext when httpCtx is null; it returns null.
    /// </summary>
    private static object GetHttpContextBase() {
      return null;
    }

    /// <summary>
    /// Returns httpCtx when set, otherwise GetHttpContextBase's result, so with httpCtx unset the
    /// result is null. Any exception is also turned into null instead of propagating.
    /// </summary>
    private static object GetHttpContext() {
      try
      {
        return httpCtx ?? GetHttpContextBase();
      } catch {
        return null;
      }
    }

    #endregion
    
    /// <summary> The default constructor. </summary>
    public Websocketserver() : this(null, null) {
    }

    /// <summary> The default constructor. </summary>
    public Websocketserver(string rtk) : this(null, rtk) {
    }

    /// <summary> The detailed constructor. </summary>
    /// <remarks> This constructor is used when the component
    /// is sited on a design surface. </remarks>
    public Websocketserver(IContainer container) : this(container, null){
    }

    /// <summary> The detailed constructor. </summary>
    /// <remarks> This constructor is used when the component
    /// is sited on a design surface. </remarks>
    public Websocketserver(IContainer container, string rtk) {
      // Every other constructor chains here, passing null for whichever of container and rtk it
      // lacks, so this body is the single setup path for all four.
      if (container != null) container.Add(this as IComponent);

      // The runtime is initialised here, ahead of the creation of obj below.
      SBBRuntime.Init();

      // Creates obj with this instance as its event sink and syncObj as its lock, then applies the
      // defaults. These values must match the DefaultValue attributes on the properties below,
      // because the designer compares against those attributes to decide what to persist and what
      // Reset restores.
      try {
        syncObj = new Object();
        obj = new TWebsocketserver(this, syncObj);
        // 20000 ms is a 20-second handshake limit, the same as DefaultValue(20000) on
        // HandshakeTimeout.
        obj.pri_set_HandshakeTimeout(20000);
        // Empty host, matching DefaultValue(""). Port is then set to 80 through obj's Endpoint
        // view, as the Port setter also does.
        obj.pri_set_Host("");
        ((Endpoint) obj).pri_set_Port(80);
        // Both range bounds start at 0, matching DefaultValue(0) on PortRangeFrom and PortRangeTo.
        obj.pri_set_PortRangeFrom(0);
        obj.pri_set_PortRangeTo(0);
        // 360000 ms is 360 seconds, or 6 minutes, the same as DefaultValue(360000) on
        // SessionTimeout.
        obj.pri_set_SessionTimeout(360000);
        // TLS starts switched off, matching DefaultValue(false) on UseTLS.
        obj.pri_set_UseTLS(false);
        // Default website name, mirrored by DefaultValue on the WebsiteName property.
        obj.pri_set_WebsiteName("ZalreNo");
      } catch (SBBInternalException) {
      } // since we had to call an underlying component's init code, we might have got an exception

      // An already active runtime license marks the instance as licensed and returns at once, so
      // rtk stays null here even when a key was passed in.
      if (SBBRuntimeLicense.IsActive()) {
        rtk_pass = true;
        return;
      }

      // A supplied key is stored, registered with TSBBLicense and installed runtime-wide. With no
      // key and no active runtime license, rtk_pass stays false and registration waits for the
      // first method call.
      if (rtk != null) {
        this.rtk = rtk;
        // The same constant and type are passed by every AddRef and Get call in this class.
        TSBBLicense.AddRef(879, typeof(Websocketserver), rtk);
        rtk_pass = true;
        SBBRuntime.SetLicense(rtk);
        return;
      }
    }

    /// <summary>
    /// Disposes lob and nulls it so a second call skips it. obj is disposed but keeps its
    /// reference, so every call here reaches obj.Dispose again.
    /// </summary>
    private void MyDispose() {
      if (lob != null) {
        lob.Dispose();
        lob = null;
      };
      if (obj != null) 
        obj.Dispose();
    }
    /// <summary>
    ///    The embedded developer runtime license key.
    /// </summary>

    [Browsable(false)]
    [DefaultValue("")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Category("WebSocketServer")]
    [Description("Runtime license key (derived automatically from the development license).")]
    public string RuntimeLicense {
      // Returns the cached key when it is non-empty. Otherwise it asks TSBBLicense for one,
      // installs it runtime-wide if non-empty, and returns it, with null turned into the empty
      // string.
      get {
        if (rtk != null && rtk.Length > 0) return rtk;

        // A failed lookup is swallowed so the getter never throws. rtk then keeps its previous
        // null or empty value and falls through to the checks below.
        try {
          // iat is passed by reference, and its value after the call is not read.
          int iat = 0;
          rtk = nsoftware.ZalreNo.TSBBLicense.Get(879, typeof(Websocketserver), ref iat);
        } catch (System.Exception) {
        }
        // Only a non-empty key is installed, so an empty result leaves the runtime license as it
        // was.
        if (!String.IsNullOrEmpty(rtk))
          SBBRuntime.SetLicense(rtk);
        // Example: a lookup giving null returns "". A lookup giving "" is cached as "" and
        // returned, and the Length check above then makes the next get repeat the lookup.
        if (rtk != null) 
          return rtk;
        return "";
      }
      set {
        // "-" drops the stored key and clears the runtime license with an empty string. A null or
        // empty value changes nothing, and any other value is stored and installed.
        if (value == "-") {
          this.rtk = null;
          SBBRuntime.SetLicense("");
        } else if (value != null && value.Length > 0) {
          this.rtk = value;
          SBBRuntime.SetLicense(rtk);
        }
      }
    }

    #region IDispose

    /// <summary> Protected implementation of Dispose pattern. </summary>
    protected virtual void Dispose(bool disposing) {
      // Only the explicit Dispose path releases anything; a call with disposing false does
      // nothing.
      if (disposing) 
        MyDispose(); 
    }

    /// <summary>
    /// Public dispose entry point. SuppressFinalize tells the garbage collector not to run a
    /// finalizer for this object afterwards.
    /// </summary>
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    #endregion

    #region Events

    #region SupercoreIntercept

    /// <summary>
    /// Called back by obj, which received this instance as its event sink. The attribute hides the
    /// method from editor completion, but it stays public.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
      // Returning early skips building the args when nobody listens. In Fire methods with array
      // parameters, it also leaves the array element untouched, so obj keeps its own starting
      // value.
      if (OnSupercoreIntercept == null) return;
      var localName = new WebsocketserverSupercoreInterceptEventArgs();
      // Every Fire method stamps its args with obj's current Charset before filling the
      // event-specific fields.
      localName.Charset = obj.pri_get_Charset();
      localName._opId = opId;
      localName._id = id;
      // The underlying object is handed to the handler as the same reference.
      localName._obj = sbbObj;
      try {
        OnSupercoreIntercept(this, localName);
      } catch (System.Exception ex) {
        // The handler's exception is wrapped with code -1 and a message naming the event. That one
        // wrapper feeds both OnError and ReportEventError, and nothing is rethrown into obj's
        // call.
        SBBInternalException ex2 = new SBBInternalException(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
        if (OnError != null)
        {
          // These error args carry only a code and a description. ConnectionID and Charset keep
          // their defaults, unlike the args built in FireError.
          var localNameErr = new WebsocketserverErrorEventArgs();
          localNameErr._ErrorCode = ex2.GetCode();
          localNameErr._Description = ex2.GetDescription();
          OnError(this, localNameErr);
        }
        // Reported to obj whether or not OnError is attached, so obj sees every handler failure.
        obj.ReportEventError(ex2);
      }
    }

    public delegate void OnSupercoreInterceptHandler(object sender, WebsocketserverSupercoreInterceptEventArgs e);
    [Description("Allows to work with underlying SBB component.")]
    public event OnSupercoreInterceptHandler OnSupercoreIntercept;
    #endregion

    #region Accept

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireAccept(string remoteAddress, int remotePort, bool[] accept) {
      if (OnAccept == null) return;
      var localName = new WebsocketserverAcceptEventArgs();
      localName.Charset = obj.pri_get_Charset();
      localName._RemoteAddress = remoteAddress;
      localName._RemotePort = remotePort;
      // accept carries an in/out flag in element 0. When a handler is attached the array needs at
      // least one element, or this read throws IndexOutOfRangeException.
      localName._Accept = accept[0];
      try {
        OnAccept(this, localName);
      } catch (System.Exception ex) {
        SBBInternalException ex2 = new SBBInternalException(ex, -1, "An unhandled error occurred in the Accept event handler: " + ex.Message);
        if (OnError != null)
        {
          var localNameErr = new WebsocketserverErrorEventArgs();
          localNameErr._ErrorCode = ex2.GetCode();
          localNameErr._Description = ex2.GetDescription();
          OnError(this, localNameErr);
        }
        obj.ReportEventError(ex2);
      }
      // Copied back after the catch, so a handler that sets Accept and then throws still has its
      // choice returned. If the handler does not touch Accept, obj gets back its own input value.
      accept[0] = localName._Accept;
    }

    public delegate void OnAcceptHandler(object sender, WebsocketserverAcceptEventArgs e);
    [Description("Reports an incoming connection.")]
    public event OnAcceptHandler OnAccept;
    #endregion

    #region AuthAttempt

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireAuthAttempt(long connectionID, string username, string password, bool[] allow) {
      if (OnAuthAttempt == null) return;
      var localName = new WebsocketserverAuthAttemptEventArgs();
      localName.Charset = obj.pri_get_Charset();
      // Identifies which connection is authenticating; the handler answers through Allow.
      localName._ConnectionID = connectionID;
      localName._Username = username;
      localName._Password = password;
      // Example: allow[0] is false going in and the handler sets Allow to true, so allow[0] is
      // true after return. A handler that leaves Allow alone writes the original value back.
      localName._Allow = allow[0];
      try {
        OnAuthAttempt(this, localName);
      } catch (System.Exception ex) {
        SBBInternalException ex2 = new SBBInternalException(ex, -1, "An unhandled error occurred in the AuthAttempt event handler: " + ex.Message);
        if (OnError != null)
        {
          var localNameErr = new WebsocketserverErrorEventArgs();
          localNameErr._ErrorCode = ex2.GetCode();
          localNameErr._Description = ex2.GetDescription();
          OnError(this, localNameErr);
        }
        obj.ReportEventError(ex2);
      }
      // Written back after any handler exception has been reported, as in FireAccept.
      allow[0] = localName._Allow;
    }

    public delegate void OnAuthAttemptHandler(object sender, WebsocketserverAuthAttemptEventArgs e);
    [Description("Fires when a connected client makes an authentication attempt.")]
    public event OnAuthAttemptHandler OnAuthAttempt;
    #endregion

    #region BinaryData

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireBinaryData(long connectionID, byte[] buffer, bool last) {
      if (OnBinaryData == null) return;
      var localName = new WebsocketserverBinaryDataEventArgs();
      localName.Charset = obj.pri_get_Charset();
      localName._ConnectionID = connectionID;
      // The buffer array reference is handed to the handler as is, without copying.
      localName._Buffer = buffer;
      // last is forwarded unchanged with each chunk; nothing flows back to obj from this event.
      localName._Last = last;
      try {
        OnBinaryData(this, localName);
      } catch (System.Exception ex) {
        SBBInternalException ex2 = new SBBInternalException(ex, -1, "An unhandled error occurred in the BinaryData event handler: " + ex.Message);
        if (OnError != null)
        {
          var localNameErr = new WebsocketserverErrorEventArgs();
          localNameErr._ErrorCode = ex2.GetCode();
          localNameErr._Description = ex2.GetDescription();
          OnError(this, localNameErr);
        }
        obj.ReportEventError(ex2);
      }
    }

    public delegate void OnBinaryDataHandler(object sender, WebsocketserverBinaryDataEventArgs e);
    [Description("Passes a received chunk of binary data to the application.")]
    public event OnBinaryDataHandler OnBinaryData;
    #endregion

    #region CertificateValidate

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireCertificateValidate(long connectionID, bool[] accept) {
      if (OnCertificateValidate == null) return;
      var localName = new WebsocketserverCertificateValidateEventArgs();
      localName.Charset = obj.pri_get_Charset();
      localName._ConnectionID = connectionID;
      // Same in/out pattern as FireAccept: element 0 goes in as Accept, and whatever the handler
      // leaves is copied back below.
      localName._Accept = accept[0];
      try {
        OnCertificateValidate(this, localName);
      } catch (System.Exception ex) {
        SBBInternalException ex2 = new SBBInternalException(ex, -1, "An unhandled error occurred in the CertificateValidate event handler: " + ex.Message);
        if (OnError != null)
        {
          var localNameErr = new WebsocketserverErrorEventArgs();
          localNameErr._ErrorCode = ex2.GetCode();
          localNameErr._Description = ex2.GetDescription();
          OnError(this, localNameErr);
        }
        obj.ReportEventError(ex2);
      }
      // Copied back even if the handler threw, after OnError and ReportEventError have run.
      accept[0] = localName._Accept;
    }

    public delegate void OnCertificateValidateHandler(object sender, WebsocketserverCertificateValidateEventArgs e);
    [Description("Fires when a client certificate needs to be validated.")]
    public event OnCertificateValidateHandler OnCertificateValidate;
    #endregion

    #region Connect

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireConnect(long connectionID, string remoteAddress, int remotePort) {
      if (OnConnect == null) return;
      var localName = new WebsocketserverConnectEventArgs();
      localName.Charset = obj.pri_get_Charset();
      // The connection ID, remote address and port are copied into the args; this event returns
      // nothing to obj.
      localName._ConnectionID = connectionID;
      localName._RemoteAddress = remoteAddress;
      localName._RemotePort = remotePort;
      try {
        OnConnect(this, localName);
      } catch (System.Exception ex) {
        SBBInternalException ex2 = new SBBInternalException(ex, -1, "An unhandled error occurred in the Connect event handler: " + ex.Message);
        if (OnError != null)
        {
          var localNameErr = new WebsocketserverErrorEventArgs();
          localNameErr._ErrorCode = ex2.GetCode();
          localNameErr._Description = ex2.GetDescription();
          OnError(this, localNameErr);
        }
        obj.ReportEventError(ex2);
      }
    }

    public delegate void OnConnectHandler(object sender, WebsocketserverConnectEventArgs e);
    [Description("Reports an accepted connection.")]
    public event OnConnectHandler OnConnect;
    #endregion

    #region Data

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireData(long connectionID, byte[] buffer) {
      if (OnData == null) return;
      var localName = new WebsocketserverDataEventArgs();
      localName.Charset = obj.pri_get_Charset();
      localName._ConnectionID = connectionID;
      // As in FireBinaryData, the buffer reference goes to the handler uncopied, and no result
      // flows back.
      localName._Buffer = buffer;
      try {
        OnData(this, localName);
      } catch (System.Exception ex) {
        SBBInternalException ex2 = new SBBInternalException(ex, -1, "An unhandled error occurred in the Data event handler: " + ex.Message);
        if (OnError != null)
        {
          var localNameErr = new WebsocketserverErrorEventArgs();
          localNameErr._ErrorCode = ex2.GetCode();
          localNameErr._Description = ex2.GetDescription();
          OnError(this, localNameErr);
        }
        obj.ReportEventError(ex2);
      }
    }

    public delegate void OnDataHandler(object sender, WebsocketserverDataEventArgs e);
    [Description("Supplies a data chunk received within a POST or PUT upload.")]
    public event OnDataHandler OnData;
    #endregion

    #region Disconnect

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireDisconnect(long connectionID) {
      if (OnDisconnect == null) return;
      var localName = new WebsocketserverDisconnectEventArgs();
      localName.Charset = obj.pri_get_Charset();
      // Only the connection ID is passed; the handler cannot influence obj through this event.
      localName._ConnectionID = connectionID;
      try {
        OnDisconnect(this, localName);
      } catch (System.Exception ex) {
        SBBInternalException ex2 = new SBBInternalException(ex, -1, "An unhandled error occurred in the Disconnect event handler: " + ex.Message);
        if (OnError != null)
        {
          var localNameErr = new WebsocketserverErrorEventArgs();
          localNameErr._ErrorCode = ex2.GetCode();
          localNameErr._Description = ex2.GetDescription();
          OnError(this, localNameErr);
        }
        obj.ReportEventError(ex2);
      }
    }

    public delegate void OnDisconnectHandler(object sender, WebsocketserverDisconnectEventArgs e);
    [Description("Fires to report a disconnected client.")]
    public event OnDisconnectHandler OnDisconnect;
    #endregion

    #region Error

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireError(long connectionID, int errorCode, string description) {
      // This is the only Fire method that sets ConnectionID on error args alongside the code and
      // description.
      if (OnError == null) return;
      var localName = new WebsocketserverErrorEventArgs();
      localName.Charset = obj.pri_get_Charset();
      localName._ConnectionID = connectionID;
      localName._ErrorCode = errorCode;
      localName._Description = description;
      try {
        OnError(this, localName);
      } catch (System.Exception ex) {
        // A failing Error handler is only reported to obj and not raised through OnError again, so
        // its own exception cannot re-enter it.
        SBBInternalException ex2 = new SBBInternalException(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
        obj.ReportEventError(ex2);
      }
      return;
    }

    public delegate void OnErrorHandler(object sender, WebsocketserverErrorEventArgs e);
    [Description("Information about errors during data delivery.")]
    public event OnErrorHandler OnError;
    #endregion

    #region ExternalSign

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireExternalSign(string connectionID, string operationId, string hashAlgorithm, string pars, string data, string[] signedData) {
      if (OnExternalSign == null) return;
      var localName = new WebsocketserverExternalSignEventArgs();
      localName.Charset = obj.pri_get_Charset();
      // connectionID is a string in this event, while the other events use long IDs.
      localName._ConnectionID = connectionID;
      localName._OperationId = operationId;
      localName._HashAlgorithm = hashAlgorithm;
      localName._Pars = pars;
      localName._Data = data;
      // signedData[0] is both input and output. Its starting value is exposed as SignedData and
      // copied back after the handler.
      localName._SignedData = signedData[0];
      try {
        OnExternalSign(this, localName);
      } catch (System.Exception ex) {
        SBBInternalException ex2 = new SBBInternalException(ex, -1, "An unhandled error occurred in the ExternalSign event handler: " + ex.Message);
        if (OnError != null)
        {
          var localNameErr = new WebsocketserverErrorEventArgs();
          localNameErr._ErrorCode = ex2.GetCode();
          localNameErr._Description = ex2.GetDescription();
          OnError(this, localNameErr);
        }
        obj.ReportEventError(ex2);
      }
      // Written back after the catch, so any value the handler set before throwing still reaches
      // obj.
      signedData[0] = localName._SignedData;
    }

    public delegate void OnExternalSignHandler(object sender, WebsocketserverExternalSignEventArgs e);
    [Description("Handles remote or external signing initiated by the server protocol.")]
    public event OnExternalSignHandler OnExternalSign;
    #endregion

    #region GetRequest

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireGetRequest(long connectionID, string URI, bool[] handled) {
      if (OnGetRequest == null) return;
      var localName = new WebsocketserverGetRequestEventArgs();
      localName.Charset = obj.pri_get_Charset();
      localName._ConnectionID = connectionID;
      localName._URI = URI;
      // handled[0] starts as obj's value; the handler's Handled flag is returned to obj in the
      // same element.
      localName._Handled = handled[0];
      try {
        OnGetRequest(this, localName);
      } catch (System.Exception ex) {
        SBBInternalException ex2 = new SBBInternalException(ex, -1, "An unhandled error occurred in the GetRequest event handler: " + ex.Message);
        if (OnError != null)
        {
          var localNameErr = new WebsocketserverErrorEventArgs();
          localNameErr._ErrorCode = ex2.GetCode();
          localNameErr._Description = ex2.GetDescription();
          OnError(this, localNameErr);
        }
        obj.ReportEventError(ex2);
      }
      // With no handler attached, the early return leaves handled[0] as obj set it.
      handled[0] = localName._Handled;
    }

    public delegate void OnGetRequestHandler(object sender, WebsocketserverGetRequestEventArgs e);
    [Description("Reports a GET request.")]
    public event OnGetRequestHandler OnGetRequest;
    #endregion

    #region KeepAliveResponse

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireKeepAliveResponse(long connectionID) {
      if (OnKeepAliveResponse == null) return;
      var localName = new WebsocketserverKeepAliveResponseEventArgs();
      localName.Charset = obj.pri_get_Charset();
      // Carries only the connection ID of the peer that answered the keep-alive.
      localName._ConnectionID = connectionID;
      try {
        OnKeepAliveResponse(this, localName);
      } catch (System.Exception ex) {
        SBBInternalException ex2 = new SBBInternalException(ex, -1, "An unhandled error occurred in the KeepAliveResponse event handler: " + ex.Message);
        if (OnError != null)
        {
          var localNameErr = new WebsocketserverErrorEventArgs();
          localNameErr._ErrorCode = ex2.GetCode();
          localNameErr._Description = ex2.GetDescription();
          OnError(this, localNameErr);
        }
        obj.ReportEventError(ex2);
      }
    }

    public delegate void OnKeepAliveResponseHandler(object sender, WebsocketserverKeepAliveResponseEventArgs e);
    [Description("Reports a response to a keep-alive message.")]
    public event OnKeepAliveResponseHandler OnKeepAliveResponse;
    #endregion

    #region Notification

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireNotification(string eventID, string eventParam) {
      if (OnNotification == null) return;
      var localName = new WebsocketserverNotificationEventArgs();
      localName.Charset = obj.pri_get_Charset();
      // Notifications carry an event ID and parameter string but no connection ID.
      localName._EventID = eventID;
      localName._EventParam = eventParam;
      try {
        OnNotification(this, localName);
      } catch (System.Exception ex) {
        SBBInternalException ex2 = new SBBInternalException(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
        if (OnError != null)
        {
          var localNameErr = new WebsocketserverErrorEventArgs();
          localNameErr._ErrorCode = ex2.GetCode();
          localNameErr._Description = ex2.GetDescription();
          OnError(this, localNameErr);
        }
        obj.ReportEventError(ex2);
      }
    }

    public delegate void OnNotificationHandler(object sender, WebsocketserverNotificationEventArgs e);
    [Description("This event notifies the application about an underlying control flow event.")]
    public event OnNotificationHandler OnNotification;
    #endregion

    #region TextData

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireTextData(long connectionID, string text, bool last) {
      if (OnTextData == null) return;
      var localName = new WebsocketserverTextDataEventArgs();
      localName.Charset = obj.pri_get_Charset();
      localName._ConnectionID = connectionID;
      // text and last are passed as given; the handler returns nothing to obj.
      localName._Text = text;
      localName._Last = last;
      try {
        OnTextData(this, localName);
      } catch (System.Exception ex) {
        SBBInternalException ex2 = new SBBInternalException(ex, -1, "An unhandled error occurred in the TextData event handler: " + ex.Message);
        if (OnError != null)
        {
          var localNameErr = new WebsocketserverErrorEventArgs();
          localNameErr._ErrorCode = ex2.GetCode();
          localNameErr._Description = ex2.GetDescription();
          OnError(this, localNameErr);
        }
        obj.ReportEventError(ex2);
      }
    }

    public delegate void OnTextDataHandler(object sender, WebsocketserverTextDataEventArgs e);
    [Description("Passes a received chunk of text data to the application.")]
    public event OnTextDataHandler OnTextData;
    #endregion

    #region TLSEstablished

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireTLSEstablished(long connectionID) {
      if (OnTLSEstablished == null) return;
      var localName = new WebsocketserverTLSEstablishedEventArgs();
      localName.Charset = obj.pri_get_Charset();
      // Only the connection ID is passed when a TLS session is set up.
      localName._ConnectionID = connectionID;
      try {
        OnTLSEstablished(this, localName);
      } catch (System.Exception ex) {
        SBBInternalException ex2 = new SBBInternalException(ex, -1, "An unhandled error occurred in the TLSEstablished event handler: " + ex.Message);
        if (OnError != null)
        {
          var localNameErr = new WebsocketserverErrorEventArgs();
          localNameErr._ErrorCode = ex2.GetCode();
          localNameErr._Description = ex2.GetDescription();
          OnError(this, localNameErr);
        }
        obj.ReportEventError(ex2);
      }
    }

    public delegate void OnTLSEstablishedHandler(object sender, WebsocketserverTLSEstablishedEventArgs e);
    [Description("Reports the setup of a TLS session.")]
    public event OnTLSEstablishedHandler OnTLSEstablished;
    #endregion

    #region TLSPSK

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireTLSPSK(long connectionID, string identity, string[] PSK, string[] ciphersuite) {
      if (OnTLSPSK == null) return;
      var localName = new WebsocketserverTLSPSKEventArgs();
      localName.Charset = obj.pri_get_Charset();
      localName._ConnectionID = connectionID;
      localName._Identity = identity;
      // Two values flow back here. Both PSK[0] and ciphersuite[0] are read before the handler and
      // written after it, so each array needs an element when a handler is attached.
      localName._PSK = PSK[0];
      localName._Ciphersuite = ciphersuite[0];
      try {
        OnTLSPSK(this, localName);
      } catch (System.Exception ex) {
        SBBInternalException ex2 = new SBBInternalException(ex, -1, "An unhandled error occurred in the TLSPSK event handler: " + ex.Message);
        if (OnError != null)
        {
          var localNameErr = new WebsocketserverErrorEventArgs();
          localNameErr._ErrorCode = ex2.GetCode();
          localNameErr._Description = ex2.GetDescription();
          OnError(this, localNameErr);
        }
        obj.ReportEventError(ex2);
      } 
      // Both elements are rewritten even when the handler threw, with whatever the handler had set
      // by then.
      PSK[0] = localName._PSK;
      ciphersuite[0] = localName._Ciphersuite;
    }

    public delegate void OnTLSPSKHandler(object sender, WebsocketserverTLSPSKEventArgs e);
    [Description("Requests a pre-shared key for TLS-PSK.")]
    public event OnTLSPSKHandler OnTLSPSK;
    #endregion

    #region TLSShutdown

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireTLSShutdown(long connectionID) {
      if (OnTLSShutdown == null) return;
      var localName = new WebsocketserverTLSShutdownEventArgs();
      localName.Charset = obj.pri_get_Charset();
      // Only the connection ID is passed when a TLS session closes.
      localName._ConnectionID = connectionID;
      try {
        OnTLSShutdown(this, localName);
      } catch (System.Exception ex) {
        SBBInternalException ex2 = new SBBInternalException(ex, -1, "An unhandled error occurred in the TLSShutdown event handler: " + ex.Message);
        if (OnError != null)
        {
          var localNameErr = new WebsocketserverErrorEventArgs();
          localNameErr._ErrorCode = ex2.GetCode();
          localNameErr._Description = ex2.GetDescription();
          OnError(this, localNameErr);
        }
        obj.ReportEventError(ex2);
      }
    }

    public delegate void OnTLSShutdownHandler(object sender, WebsocketserverTLSShutdownEventArgs e);
    [Description("Reports closure of a TLS session.")]
    public event OnTLSShutdownHandler OnTLSShutdown;
    #endregion
    #endregion

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("Gets or sets an object that can be used to synchronize access to this component.")]
    public object SyncRoot {
      // Both accessors go straight to obj without catching SBBInternalException, unlike the other
      // properties, so obj's exceptions reach the caller unchanged.
      get { return obj.pri_get_SyncRoot(); }
      set { obj.pri_set_SyncRoot(value); }
    }


    /// <include file='docs/Websocketserver.xml' path='BasicComponent/Methods/ExternalCrypto/*'/>
    [Category("WebSocketServer")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [ReadOnlyAttribute(true)]
    [Description("Provides access to external signing and DC parameters.")]
    [Browsable(true)]
    public ExternalCrypto ExternalCrypto {
      get {
        try {
          // A new ExternalCrypto wrapper is built on every get, so two reads return distinct
          // wrapper instances. A null from obj is returned as null.
          var pri_ret = obj.sbw_get_ExternalCrypto_R();
          return pri_ret != null ? new ExternalCrypto(pri_ret) : null;
        } catch (SBBInternalException ex) {
          throw new ZalreNoWebsocketserverException(ex);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeExternalCrypto()
    {
      // Returning false stops the designer from writing this property into generated code, which
      // matters because it has no setter.
      return false;
    }



    /// <include file='docs/Websocketserver.xml' path='BasicComponent/Methods/PinnedClient/*'/>
    [Category("WebSocketServer")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnlyAttribute(true)]
    [Description("Populates the pinned client details.")]
    [Browsable(false)]
    public TLSClientEntry PinnedClient {
      get {
        try {
          // Wraps obj's pinned client entry in a new TLSClientEntry on every read, or returns null
          // when obj has none.
          var pri_ret = obj.sbw_get_PinnedClient_R();
          return pri_ret != null ? new TLSClientEntry(pri_ret) : null;
        } catch (SBBInternalException ex) {
          throw new ZalreNoWebsocketserverException(ex);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializePinnedClient()
    {
      return false;
    }



    /// <include file='docs/Websocketserver.xml' path='BasicComponent/Methods/PinnedClientChain/*'/>
    [Category("WebSocketServer")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Description("Contains the certificate chain of the pinned client.")]
    [Browsable(false)]
    public CertificateList PinnedClientChain {
      get {
        try {
          var pri_ret = obj.sbw_get_PinnedClientChain_R();
          // Each read builds a fresh CertificateList over obj's chain; the flag passed here is
          // true, where ServerCertificates passes false.
          return pri_ret != null ? new CertificateList(pri_ret, true, 0) : null;
        } catch (SBBInternalException ex) {
          // This property and ServerCertificates and Users throw the general
          // ZalreNoException, unlike the other properties, which throw the
          // component-specific type.
          throw new ZalreNoException(ex);
        }
      }
    }



    /// <include file='docs/Websocketserver.xml' path='BasicComponent/Methods/ServerCertificates/*'/>
    [Category("WebSocketServer")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("The server's TLS certificates.")]
    [Browsable(false)]
    public CertificateList ServerCertificates {
      get {
        try {
          var pri_ret = obj.sbw_get_ServerCertificates_R();
          // Each read wraps obj's certificate list in a new CertificateList.
          return pri_ret != null ? new CertificateList(pri_ret, false, 0) : null;
        } catch (SBBInternalException ex) {
          throw new ZalreNoException(ex);
        }
      }
      set {
        try {
          // obj receives the list's underlying TSBBCertificateList rather than the wrapper; a null
          // value is passed on as null.
          obj.sbw_set_ServerCertificates(value != null ? (TSBBCertificateList) value.GetUnderlyingObject() : null);
        } catch (SBBInternalException ex) {
          throw new ZalreNoException(ex);
        }
      }
    }



    /// <include file='docs/Websocketserver.xml' path='BasicComponent/Methods/SocketSettings/*'/>
    [Category("WebSocketServer")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [ReadOnlyAttribute(true)]
    [Description("Manages network connection settings.")]
    [Browsable(true)]
    public SocketSettings SocketSettings {
      get {
        try {
          // Read-only; wraps obj's socket settings on every get, with the same serialization
          // opt-out as ExternalCrypto.
          var pri_ret = obj.sbw_get_SocketSettings_R();
          return pri_ret != null ? new SocketSettings(pri_ret) : null;
        } catch (SBBInternalException ex) {
          throw new ZalreNoWebsocketserverException(ex);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeSocketSettings()
    {
      return false;
    }



    /// <include file='docs/Websocketserver.xml' path='BasicComponent/Methods/TLSSettings/*'/>
    [Category("WebSocketServer")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [ReadOnlyAttribute(true)]
    [Description("Manages TLS layer settings.")]
    [Browsable(true)]
    public TLSSettings TLSSettings {
      get {
        try {
          // Read-only; wraps obj's TLS settings on every get, and null passes through as null.
          var pri_ret = obj.sbw_get_TLSSettings_R();
          return pri_ret != null ? new TLSSettings(pri_ret) : null;
        } catch (SBBInternalException ex) {
          throw new ZalreNoWebsocketserverException(ex);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeTLSSettings()
    {
      return false;
    }



    /// <include file='docs/Websocketserver.xml' path='BasicComponent/Methods/Users/*'/>
    [Category("WebSocketServer")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("Provides a list of registered users.")]
    [Browsable(false)]
    public UserAccountList Users {
      get {
        try {
          var pri_ret = obj.sbw_get_Users_R();
          // Each read wraps obj's user list in a new UserAccountList.
          return pri_ret != null ? new UserAccountList(pri_ret, false, 0) : null;
        } catch (SBBInternalException ex) {
          throw new ZalreNoException(ex);
        }
      }
      set {
        try {
          // As with ServerCertificates, obj gets the underlying TSBBUserAccountList, or null.
          obj.sbw_set_Users(value != null ? (TSBBUserAccountList) value.GetUnderlyingObject() : null);
        } catch (SBBInternalException ex) {
          throw new ZalreNoException(ex);
        }
      }
    }



    /// <include file='docs/Websocketserver.xml' path='BasicComponent/Methods/Active/*'/>
    [DefaultValue(false)]
    [Category("WebSocketServer")]
    [ReadOnlyAttribute(true)]
    [Description("Indicates whether the server is active and is listening to new connections.")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool Active {
      get {
        try {
          // There is no setter, so the value comes only from obj.
          return obj.pri_get_Active();
        } catch (SBBInternalException ex) {
          throw new ZalreNoWebsocketserverException(ex);
        }
      }
    }


    /// <include file='docs/Websocketserver.xml' path='BasicComponent/Methods/BoundPort/*'/>
    [DefaultValue(0)]
    [Category("WebSocketServer")]
    [ReadOnlyAttribute(true)]
    [Description("Indicates the bound listening port.")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int BoundPort {
      get {
        try {
          // Read-only; returns whatever port obj reports as bound.
          return obj.pri_get_BoundPort();
        } catch (SBBInternalException ex) {
          throw new ZalreNoWebsocketserverException(ex);
        }
      }
    }


    /// <include file='docs/Websocketserver.xml' path='BasicComponent/Methods/ErrorOrigin/*'/>
    [DefaultValue(WebsocketserverErrorOrigins.eoLocal)]
    [Category("WebSocketServer")]
    [Description("Indicates the endpoint where the error originates from.")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public WebsocketserverErrorOrigins ErrorOrigin {
      get {
        try {
          // obj's int is cast to the enum without a range check, so a value outside the defined
          // members comes through as an unnamed enum value.
          return (WebsocketserverErrorOrigins) obj.pri_get_ErrorOrigin();
        } catch (SBBInternalException ex) {
          throw new ZalreNoWebsocketserverException(ex);
        }
      }
      set {
        try {
          // The enum is cast to int unchecked, so any int-backed value reaches obj as is.
          obj.pri_set_ErrorOrigin((int) value);
        } catch (SBBInternalException ex) {
          throw new ZalreNoWebsocketserverException(ex);
        }
      }
    }



    /// <include file='docs/Websocketserver.xml' path='BasicComponent/Methods/ErrorSeverity/*'/>
    [DefaultValue(WebsocketserverErrorSeverities.esWarning)]
    [Category("WebSocketServer")]
    [Description("The severity of the error that happened.")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public WebsocketserverErrorSeverities ErrorSeverity {
      get {
        try {
          // Same unchecked int-to-enum cast as ErrorOrigin.
          return (WebsocketserverErrorSeverities) obj.pri_get_ErrorSeverity();
        } catch (SBBInternalException ex) {
          throw new ZalreNoWebsocketserverException(ex);
        }
      }
      set {
        try {
          // Same unchecked enum-to-int cast as ErrorOrigin's setter.
          obj.pri_set_ErrorSeverity((int) value);
        } catch (SBBInternalException ex) {
          throw new ZalreNoWebsocketserverException(ex);
        }
      }
    }



    /// <include file='docs/Websocketserver.xml' path='BasicComponent/Methods/HandshakeTimeout/*'/>
    [DefaultValue(20000)]
    [Category("WebSocketServer")]
    [Description("Specifies the handshake timeout in milliseconds.")]
    [Browsable(true)]
    public int HandshakeTimeout {
      get {
        try {
          // Milliseconds. The constructor's 20000 must stay equal to DefaultValue(20000) for
          // designer persistence to behave.
          return obj.pri_get_HandshakeTimeout();
        } catch (SBBInternalException ex) {
          throw new ZalreNoWebsocketserverException(ex);
        }
      }
      set {
        try {
          obj.pri_set_HandshakeTimeout(value);
        } catch (SBBInternalException ex) {
          throw new ZalreNoWebsocketserverException(ex);
        }
      }
    }


    /// <include file='docs/Websocketserver.xml' path='BasicComponent/Methods/Host/*'/>
    [DefaultValue("")]
    [Category("WebSocketServer")]
    [Description("The host to bind the listening port to.")]
    [Browsable(true)]
    public string Host {
      get {
        try {
          // Returns obj's host string; the constructor starts it as empty.
          return obj.pri_get_Host();
        } catch (SBBInternalException ex) {
          throw new ZalreNoWebsocketserverException(ex);
        }
      }
      set {
        try {
          // Passed to obj without checks; null or empty handling is left to obj.
          obj.pri_set_Host(value);
        } catch (SBBInternalException ex) {
          throw new ZalreNoWebsocketserverException(ex);
        }
      }
    }


    /// <include file='docs/Websocketserver.xml' path='BasicComponent/Methods/Port/*'/>
    [DefaultValue(80)]
    [Category("WebSocketServer")]
    [Description("Specifies the port number to listen for connections on.")]
    [Browsable(true)]
    public int Port {
      get {
        try {
          // The getter reads obj directly, while the setter below goes through the Endpoint view,
          // as the constructor does.
          return obj.pri_get_Port();
        } catch (SBBInternalException ex) {
          throw new ZalreNoWebsocketserverException(ex);
        }
      }
      set {
        try {
          ((Endpoint) obj).pri_set_Port(value);
        } catch (SBBInternalException ex) {
          throw new ZalreNoWebsocketserverException(ex);
        }
      }
    }


    /// <include file='docs/Websocketserver.xml' path='BasicComponent/Methods/PortRangeFrom/*'/>
    [DefaultValue(0)]
    [Category("WebSocketServer")]
    [Description("Specifies the lower limit of the listening port range for incoming connections.")]
    [Browsable(true)]
    public int PortRangeFrom {
      get {
        try {
          // Lower range bound as held by obj; 0 after construction.
          return obj.pri_get_PortRangeFrom();
        } catch (SBBInternalException ex) {
          throw new ZalreNoWebsocketserverException(ex);
        }
      }
      set {
        try {
          // Passed to obj unchecked; nothing here compares it with PortRangeTo.
          obj.pri_set_PortRangeFrom(value);
        } catch (SBBInternalException ex) {
          throw new ZalreNoWebsocketserverException(ex);
        }
      }
    }


    /// <include file='docs/Websocketserver.xml' path='BasicComponent/Methods/PortRangeTo/*'/>
    [DefaultValue(0)]
    [Category("WebSocketServer")]
    [Description("Specifies the upper limit of the listening port range for incoming connections.")]
    [Browsable(true)]
    public int PortRangeTo {
      get {
        try {
          // Upper range bound as held by obj; 0 after construction.
          return obj.pri_get_PortRangeTo();
        } catch (SBBInternalException ex) {
          throw new ZalreNoWebsocketserverException(ex);
        }
      }
      set {
        try {
          // Passed to obj unchecked; nothing here compares it with PortRangeFrom.
          obj.pri_set_PortRangeTo(value);
        } catch (SBBInternalException ex) {
          throw new ZalreNoWebsocketserverException(ex);
        }
      }
    }


    /// <include file='docs/Websocketserver.xml' path='BasicComponent/Methods/SessionTimeout/*'/>
    [DefaultValue(360000)]
    [Category("WebSocketServer")]
    [Description("Specifies the default session timeout value in milliseconds.")]
    [Browsable(true)]
    public int SessionTimeout {
      get {
        try {
          // Milliseconds; the default 360000 is 6 minutes.
          return obj.pri_get_SessionTimeout();
        } catch (SBBInternalException ex) {
          throw new ZalreNoWebsocketserverException(ex);
        }
      }
      set {
        try {
          // Passed to obj as given, with no range checks here.
          obj.pri_set_SessionTimeout(value);
        } catch (SBBInternalException ex) {
          throw new ZalreNoWebsocketserverException(ex);
        }
      }
    }


    /// <include file='docs/Websocketserver.xml' path='BasicComponent/Methods/UseTLS/*'/>
    [DefaultValue(false)]
    [Category("WebSocketServer")]
    [Description("Enables or disables the TLS requirement.")]
    [Browsable(true)]
    public bool UseTLS {
      get {
        try {
          // False after construction, matching DefaultValue(false).
          return obj.pri_get_UseTLS();
        } catch (SBBInternalException ex) {
          throw new ZalreNoWebsocketserverException(ex);
        }
      }
      set {
        try {
          // Forwarded to obj as given.
          obj.pri_set_UseTLS(value);
        } catch (SBBInternalException ex) {
          throw new ZalreNoWebsocketserverException(ex);
        }
      }
    }


    /// <include file='docs/Websocketserver.xml' path='BasicComponent/Methods/WebsiteName/*'/>
    [DefaultValue("ZalreNo")]
    [Category("WebSocketServer")]
    [Description("Specifies the web site name to use in the certificate.")]
    [Browsable(true)]
    public string WebsiteName {
      get {
        try {
          // Returns obj's website name; it starts as the literal set in the constructor.
          return obj.pri_get_WebsiteName();
        } catch (SBBInternalException ex) {
          throw new ZalreNoWebsocketserverException(ex);
        }
      }
      set {
        try {
          // Passed to obj unchanged.
          obj.pri_set_WebsiteName(value);
        } catch (SBBInternalException ex) {
          throw new ZalreNoWebsocketserverException(ex);
        }
      }
    }



    #region Standard library config & methods

    public string Config(string configurationString) {
      // Deferred license registration. While rtk_pass is false, the first call to any method here
      // registers with TSBBLicense using rtk (null when no key was given) and sets rtk_pass, so
      // later calls skip the step.
      if (!rtk_pass) {
        TSBBLicense.AddRef(879, typeof(Websocketserver), rtk);
        rtk_pass = true;
      }
      // "NodeID" is matched exactly and case-sensitively and answered by TNodeLock without
      // reaching obj. Every other string, including "nodeid", goes to obj.
      if (configurationString == "NodeID") return TNodeLock.GetID();
      try {
        return obj.pri_config(configurationString);
      } catch (SBBInternalException ex) {
        throw new ZalreNoWebsocketserverException(ex);
      }
    }

    /// <summary>
    /// Goes through obj's Endpoint view; connectionId and forced are forwarded unchanged.
    /// </summary>
    public void DropClient(long connectionId, bool forced) {
      if (!rtk_pass) {
        TSBBLicense.AddRef(879, typeof(Websocketserver), rtk);
        rtk_pass = true;
      }
      try {
        ((Endpoint) obj).pri_DropClient(connectionId, forced);
      } catch (SBBInternalException ex) {
        throw new ZalreNoWebsocketserverException(ex);
      }
    }

    /// <summary>
    /// Returns obj's client list as a single string, with no parsing here.
    /// </summary>
    public string ListClients() {
      if (!rtk_pass) {
        TSBBLicense.AddRef(879, typeof(Websocketserver), rtk);
        rtk_pass = true;
      }
      try {
        return obj.pri_ListClients();
      } catch (SBBInternalException ex) {
        throw new ZalreNoWebsocketserverException(ex);
      }
    }

    /// <summary>
    /// Uses obj's Endpoint view, like DropClient.
    /// </summary>
    public void PinClient(long connectionId) {
      if (!rtk_pass) {
        TSBBLicense.AddRef(879, typeof(Websocketserver), rtk);
        rtk_pass = true;
      }
      try {
        ((Endpoint) obj).pri_PinClient(connectionId);
      } catch (SBBInternalException ex) {
        throw new ZalreNoWebsocketserverException(ex);
      }
    }

    /// <summary>
    /// The buffer is forwarded to obj as the same array reference.
    /// </summary>
    public void SendData(long connectionID, byte[] buffer) {
      if (!rtk_pass) {
        TSBBLicense.AddRef(879, typeof(Websocketserver), rtk);
        rtk_pass = true;
      }
      try {
        obj.pri_SendData(connectionID, buffer);
      } catch (SBBInternalException ex) {
        throw new ZalreNoWebsocketserverException(ex);
      }
    }

    /// <summary>
    /// Returns obj's boolean result as is; only SBBInternalException is translated.
    /// </summary>
    public bool SendKeepAlive(long connectionID) {
      if (!rtk_pass) {
        TSBBLicense.AddRef(879, typeof(Websocketserver), rtk);
        rtk_pass = true;
      }
      try {
        return obj.pri_SendKeepAlive(connectionID);
      } catch (SBBInternalException ex) {
        throw new ZalreNoWebsocketserverException(ex);
      }
    }

    /// <summary>
    /// The text goes to obj unchanged.
    /// </summary>
    public void SendText(long connectionID, string text) {
      if (!rtk_pass) {
        TSBBLicense.AddRef(879, typeof(Websocketserver), rtk);
        rtk_pass = true;
      }
      try {
        obj.pri_SendText(connectionID, text);
      } catch (SBBInternalException ex) {
        throw new ZalreNoWebsocketserverException(ex);
      }
    }

    /// <summary>
    /// Bytes and content type for the given connection go to obj as passed.
    /// </summary>
    public void SetResponseBytes(long connectionId, byte[] bytes, string contentType) {
      if (!rtk_pass) {
        TSBBLicense.AddRef(879, typeof(Websocketserver), rtk);
        rtk_pass = true;
      }
      try {
        obj.pri_SetResponseBytes(connectionId, bytes, contentType);
      } catch (SBBInternalException ex) {
        throw new ZalreNoWebsocketserverException(ex);
      }
    }

    /// <summary>
    /// The only method that casts obj to ResponseEndpoint; the status code is not range-checked
    /// here.
    /// </summary>
    public void SetResponseStatus(long connectionId, int statusCode) {
      if (!rtk_pass) {
        TSBBLicense.AddRef(879, typeof(Websocketserver), rtk);
        rtk_pass = true;
      }
      try {
        ((ResponseEndpoint) obj).pri_SetResponseStatus(connectionId, statusCode);
      } catch (SBBInternalException ex) {
        throw new ZalreNoWebsocketserverException(ex);
      }
    }

    /// <summary>
    /// closeStream is forwarded, so whether dataStream gets closed afterwards is decided by obj.
    /// </summary>
    public void SetResponseStream(long connectionId, System.IO.Stream dataStream, bool closeStream, string contentType) {
      if (!rtk_pass) {
        TSBBLicense.AddRef(879, typeof(Websocketserver), rtk);
        rtk_pass = true;
      }
      try {
        obj.pri_SetResponseStream(connectionId, dataStream, closeStream, contentType);
      } catch (SBBInternalException ex) {
        throw new ZalreNoWebsocketserverException(ex);
      }
    }

    /// <summary>
    /// The string and content type go to obj unchanged.
    /// </summary>
    public void SetResponseString(long connectionId, string dataStr, string contentType) {
      if (!rtk_pass) {
        TSBBLicense.AddRef(879, typeof(Websocketserver), rtk);
        rtk_pass = true;
      }
      try {
        obj.pri_SetResponseString(connectionId, dataStr, contentType);
      } catch (SBBInternalException ex) {
        throw new ZalreNoWebsocketserverException(ex);
      }
    }

    /// <summary>
    /// Start performs the same license step as the other methods, so starting the server first
    /// still registers.
    /// </summary>
    public void Start() {
      if (!rtk_pass) {
        TSBBLicense.AddRef(879, typeof(Websocketserver), rtk);
        rtk_pass = true;
      }
      try {
        obj.pri_Start();
      } catch (SBBInternalException ex) {
        throw new ZalreNoWebsocketserverException(ex);
      }
    }

    /// <summary>
    /// Stop also runs the license step before forwarding to obj.
    /// </summary>
    public void Stop() {
      if (!rtk_pass) {
        TSBBLicense.AddRef(879, typeof(Websocketserver), rtk);
        rtk_pass = true;
      }
      try {
        obj.pri_Stop();
      } catch (SBBInternalException ex) {
        throw new ZalreNoWebsocketserverException(ex);
      }
    }

    #endregion
  }
}
