/*
 * Wraps an engine object as a .NET component that serves WebDAV. The constructor builds the
 * engine, handing it this instance and a lock object, then writes defaults that match the
 * DefaultValue attributes. Properties and methods pass their values to engine accessors and
 * rethrow engine sbx200m failures as ZalreNo exceptions. The Fire methods raise the public events;
 * in-out values travel in one-element arrays that are copied back after the handler runs. Each
 * public method first runs the runtime-key check once, which rtk_pass records, and Dispose
 * releases the license object and the engine.
 */
using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using sbx200aa = nsoftware.ZalreNo.sbx200aa;
using sbx200ae = nsoftware.ZalreNo.sbx200ae;
using sbx200af = nsoftware.ZalreNo.sbx200af;
using sbx200bm = nsoftware.ZalreNo.sbx200bm;
using sbx200bn = nsoftware.ZalreNo.sbx200bn;
using sbx200e = nsoftware.ZalreNo.sbx200e;
using sbx200bx = nsoftware.ZalreNo.sbx200bx;
using sbx200fu = nsoftware.ZalreNo.sbx200fu;
using sbx200fv = nsoftware.ZalreNo.sbx200fv;
using sbx200m = nsoftware.ZalreNo.sbx200m;
using sbx200o = nsoftware.ZalreNo.sbx200o;
using sbx200q = nsoftware.ZalreNo.sbx200q;
using sbx200s = nsoftware.ZalreNo.sbx200s;
using sbx200t = nsoftware.ZalreNo.sbx200t;
using sbx200b = nsoftware.NativeMethods;
using sbx200c = nsoftware.Utils; 
namespace nsoftware.ZalreNo {
/// <summary>
/// Component that serves a folder tree over WebDAV. Every public member forwards to the obj engine
/// created in the constructor. Engine failures of type sbx200m reach callers wrapped in a ZalreNo
/// exception type, and handler exceptions inside the Fire methods are reported through OnError.
/// </summary>
public class Webdavserver : IDisposable, sbx200fu, sbx200bx, sbx200o {

  private static readonly object licenseManagerLock = new object();

  private sbx200fv obj;
  /// <summary>
  /// syncObj is a new lock object given to the engine at construction; SyncRoot reads and replaces
  /// the engine's value through engine calls rather than this field. rtk holds the runtime key,
  /// which comes from the constructor, from the RuntimeLicense setter, or from the getter's lookup.
  /// </summary>
  private object syncObj;private string rtk;
  /// <summary>
  /// Once true, Config and the other public methods skip the sbx200b.a(699, ...) check. The
  /// constructor sets it when sbx200q.a() is true or a key was passed in; otherwise the first
  /// method call sets it.
  /// </summary>
  private bool rtk_pass = false;
  /// <summary>
  /// Disposed and then cleared by MyDispose, so a second Dispose does not dispose it again.
  /// </summary>
  private System.ComponentModel.License lob;
  /// <summary>
  /// Static, so one value is shared by all instances; GetHttpContext prefers it when it is
  /// non-null.
  /// </summary>
  static object httpCtx = null;
  
  /// <summary>
  /// Always returns null, so GetHttpContext yields null unless httpCtx has been set.
  /// </summary>
  static object GetHttpContextBase() {
    return null;
  }
  
  
  /// <summary>
  /// Any exception raised while choosing the context is caught and turned into a null result.
  /// </summary>
  static object GetHttpContext() {
    try {
      return httpCtx != null ? httpCtx : GetHttpContextBase();
    } catch {
      return null;
    }
  }
  
  /// <summary>
  /// Delegates with no container and no key, so the key check is left for the first method call.
  /// </summary>
  public Webdavserver() : this(null, null) {}
  public Webdavserver(string rtk) : this(null, rtk){}

  /// <summary>
  /// A null container is allowed; the main constructor only registers with a container when one is
  /// given.
  /// </summary>
  public Webdavserver(IContainer container) : this(container, null){}
  public Webdavserver(IContainer container, string rtk) {
    // Registration happens before the engine exists, so the component joins the container even if
    // the engine setup below throws.
    if (container != null) {
      container.Add(this as IComponent);
    }
    
    // Runs before the engine is created; the overload taking a string is called again later once a
    // key is known.
    sbx200e.a();

    
    try {
    // The engine receives this instance and syncObj. The setter calls below pick their overload by
    // argument type, so obj.a(false) is the AuthBasic setter and obj.a(20) the AuthDigestExpire
    // setter. Together the calls give every simple property the value its DefaultValue attribute
    // declares.
    syncObj = new object();obj = new sbx200fv(this, syncObj);obj.a(false);
// Sets AuthDigest, the bool overload of b, to its default of false.
obj.b(false);
obj.a(20);
// Sets AuthRealm to "ZalreNo", the same value named in its DefaultValue attribute.
obj.c("ZalreNo");
// The string overload of a is the DocumentRoot setter, and i below is the Host setter; both start
// empty.
obj.a("");
obj.i("");
// Three distinct overloads share the name b here: b(600) sets MetadataFlushTimeout, b("") sets
// MetadataRoot, and b(false) above set AuthDigest.
obj.b(600);
obj.b("");
// Port defaults to 80, while f(0) and g(0) set PortRangeFrom and PortRangeTo to 0.
obj.d(80);
obj.f(0);
obj.g(0);
// The bool overload of f is the UseTLS setter, so TLS starts off; f(0) above is the int overload
// for PortRangeFrom.
obj.f(false);
// Sets WebsiteName to "ZalreNo", matching its DefaultValue attribute.
obj.j("ZalreNo");
    }
    catch (sbx200m ex) {
      
      }if (sbx200q.a()) {
      // When sbx200q.a() reports true, the constructor marks the check done and returns without
      // storing any key.
      rtk_pass = true;
      return;
    }
    // A key passed to the constructor is stored, checked at once against this type with code 699,
    // and then passed to sbx200e.a. When neither branch runs, rtk_pass stays false and the first
    // public method call performs the check using whatever rtk holds by then.
    if (rtk != null) {
      this.rtk = rtk;
      sbx200b.a(699, typeof(Webdavserver), rtk);
      rtk_pass = true;
      sbx200e.a(rtk);
      return;
    }
    
  }
  
  /// <summary>
  /// Called only from Dispose(true); the license object is released first, then the engine.
  /// </summary>
  private void MyDispose()
  {
    if (lob != null)
    {
      lob.Dispose();
	  lob = null;
    }
    if (obj != null)
    {
      obj.Dispose();
    }
  }
  
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  [Browsable(false)]
  [Description("Runtime license key (derived automatically from the development license).")]
  [DefaultValue("")]
  [Category("WebDAVServer")]
  public string RuntimeLicense {
    // A non-empty cached key is returned without a lookup. For example, with rtk null the getter
    // asks sbx200b.a(699, typeof(Webdavserver), ref len) for a key, caches the result, and
    // forwards a non-empty result to sbx200e.a. Any exception from the lookup is ignored and rtk
    // keeps its earlier value.
    get { 
      if (rtk != null && rtk.Length > 0) {
        return rtk;
      }
      try {
      int len = 0;
      rtk = sbx200b.a(699, typeof(Webdavserver), ref len);
	  }
	  catch (Exception ex) {
		  
	  }
      if (!string.IsNullOrEmpty(rtk)) {
        sbx200e.a(rtk);
      }
      // Never returns null: a null key reads as the empty string.
      return rtk != null ? rtk : "";
    }
    // "-" clears the stored key and passes "" to sbx200e.a, null or empty input is ignored, and
    // any other value is stored and forwarded. The setter does not change rtk_pass, so a key set
    // after construction is used by the first method call only if the check has not yet run.
    set {
      if (value == "-")
      {
        rtk = null;
        sbx200e.a("");
      }
      else if (value != null && value.Length > 0)
      {
        rtk = value;
        sbx200e.a(rtk);
      }
    }
  }

  
  /// <summary>
  /// Standard dispose pattern: the managed cleanup runs, and finalization is suppressed for this
  /// instance.
  /// </summary>
  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
  
  /// <summary>
  /// With disposing false nothing is released; subclasses that override this should call the base
  /// method so that MyDispose still runs.
  /// </summary>
  protected virtual void Dispose(bool disposing)
  {
    if (disposing)
    {
      MyDispose();
    }
  }
  
  #region Events
  /// <summary>Allows to work with underlying SBB component.</summary>
  [Description("Allows to work with underlying SBB component.")]  
  
  public event OnSupercoreInterceptHandler OnSupercoreIntercept;
  /// <summary>
  /// Each handler delegate receives this component as sender and an event-args object built fresh
  /// by the matching Fire method.
  /// </summary>
  public delegate void OnSupercoreInterceptHandler(object sender, WebdavserverSupercoreInterceptEventArgs e);
  /// <summary>Reports an incoming connection.</summary>
  [Description("Reports an incoming connection.")]  
  
  public event OnAcceptHandler OnAccept;
  public delegate void OnAcceptHandler(object sender, WebdavserverAcceptEventArgs e);
  /// <summary>Fires when a connected client makes an authentication attempt.</summary>
  [Description("Fires when a connected client makes an authentication attempt.")]  
  
  public event OnAuthAttemptHandler OnAuthAttempt;
  public delegate void OnAuthAttemptHandler(object sender, WebdavserverAuthAttemptEventArgs e);
  /// <summary>Fires before a DAV request is processed.</summary>
  [Description("Fires before a DAV request is processed.")]  
  
  public event OnBeforeRequestHandler OnBeforeRequest;
  public delegate void OnBeforeRequestHandler(object sender, WebdavserverBeforeRequestEventArgs e);
  /// <summary>Fires when a client certificate needs to be validated.</summary>
  [Description("Fires when a client certificate needs to be validated.")]  
  
  public event OnCertificateValidateHandler OnCertificateValidate;
  public delegate void OnCertificateValidateHandler(object sender, WebdavserverCertificateValidateEventArgs e);
  /// <summary>Reports an accepted connection.</summary>
  [Description("Reports an accepted connection.")]  
  
  public event OnConnectHandler OnConnect;
  public delegate void OnConnectHandler(object sender, WebdavserverConnectEventArgs e);
  /// <summary>Supplies a data chunk received from a client.</summary>
  [Description("Supplies a data chunk received from a client.")]  
  
  public event OnDataHandler OnData;
  public delegate void OnDataHandler(object sender, WebdavserverDataEventArgs e);
  /// <summary>Fires to report a disconnected client.</summary>
  [Description("Fires to report a disconnected client.")]  
  
  public event OnDisconnectHandler OnDisconnect;
  public delegate void OnDisconnectHandler(object sender, WebdavserverDisconnectEventArgs e);
  /// <summary>Information about errors during data delivery.</summary>
  [Description("Information about errors during data delivery.")]  
  
  public event OnErrorHandler OnError;
  /// <summary>
  /// Besides engine errors passed through FireError, this event also receives failures thrown by
  /// the handlers of the other events; in that case the connection ID is left unset.
  /// </summary>
  public delegate void OnErrorHandler(object sender, WebdavserverErrorEventArgs e);
  /// <summary>Handles remote or external signing initiated by the server protocol.</summary>
  [Description("Handles remote or external signing initiated by the server protocol.")]  
  
  public event OnExternalSignHandler OnExternalSign;
  public delegate void OnExternalSignHandler(object sender, WebdavserverExternalSignEventArgs e);
  /// <summary>Reports a file access error to the application.</summary>
  [Description("Reports a file access error to the application.")]  
  
  public event OnFileErrorHandler OnFileError;
  public delegate void OnFileErrorHandler(object sender, WebdavserverFileErrorEventArgs e);
  /// <summary>This event notifies the application about an underlying control flow event.</summary>
  [Description("This event notifies the application about an underlying control flow event.")]  
  
  public event OnNotificationHandler OnNotification;
  public delegate void OnNotificationHandler(object sender, WebdavserverNotificationEventArgs e);
  /// <summary>Reflects a quota enquiry by a client.</summary>
  [Description("Reflects a quota enquiry by a client.")]  
  
  public event OnQueryQuotaHandler OnQueryQuota;
  /// <summary>
  /// The handler reports quota by changing Available and Used on the args, which FireQueryQuota
  /// copies back to the caller's arrays.
  /// </summary>
  public delegate void OnQueryQuotaHandler(object sender, WebdavserverQueryQuotaEventArgs e);
  /// <summary>Reports the setup of a TLS session.</summary>
  [Description("Reports the setup of a TLS session.")]  
  
  public event OnTLSEstablishedHandler OnTLSEstablished;
  public delegate void OnTLSEstablishedHandler(object sender, WebdavserverTLSEstablishedEventArgs e);
  /// <summary>Requests a pre-shared key for TLS-PSK.</summary>
  [Description("Requests a pre-shared key for TLS-PSK.")]  
  
  public event OnTLSPSKHandler OnTLSPSK;
  public delegate void OnTLSPSKHandler(object sender, WebdavserverTLSPSKEventArgs e);
  /// <summary>Reports closure of a TLS session.</summary>
  [Description("Reports closure of a TLS session.")]  
  
  public event OnTLSShutdownHandler OnTLSShutdown;
  public delegate void OnTLSShutdownHandler(object sender, WebdavserverTLSShutdownEventArgs e);
  
  /// <summary>Gets or sets an object that can be used to synchronize access to this component.</summary>
  [Description("Gets or sets an object that can be used to synchronize access to this component.")]  
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public object SyncRoot {
    // Both accessors go straight to the engine without wrapping sbx200m failures, unlike the
    // properties below.
    get { return obj.du(); }
        set { obj.h(value);}
  }
  
  /// <summary>
  /// Every Fire method follows one pattern. It does nothing when no handler is attached, fills the
  /// args including Charset from obj.l(), and then calls the handler. A handler exception is
  /// wrapped in sbx200m with code -1 and a message naming the event; it is reported to OnError
  /// first and then handed to the engine through its sbx200s interface.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
    if (OnSupercoreIntercept != null) {
      WebdavserverSupercoreInterceptEventArgs e = new WebdavserverSupercoreInterceptEventArgs();
      e.Charset = obj.l();e._opId = opId;
      e._id = id;
      e._obj = sbbObj;
      try {
        OnSupercoreIntercept(this, e);}
      catch (Exception ex) {
        // The original exception is kept inside the wrapper, and its message is appended to the
        // fixed prefix for the OnError description.
        sbx200m exInternal = new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
        if (OnError != null) {
          WebdavserverErrorEventArgs err = new WebdavserverErrorEventArgs();
          err._ErrorCode = exInternal.a();
          err._Description = exInternal.b();
          OnError(this, err);
        }      ((sbx200s)(obj)).a(exInternal);
      }
      
    }
  }
  
  /// <summary>
  /// accept is a one-element in-out array: element 0 seeds e.Accept and receives the handler's
  /// final value. If accept[0] is true and the handler sets Accept to false, accept[0] becomes
  /// false. With no handler attached the array is left untouched.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireAccept(string remoteAddress, int remotePort, bool[] accept) {
    if (OnAccept != null) {
      WebdavserverAcceptEventArgs e = new WebdavserverAcceptEventArgs();
      e.Charset = obj.l();e._RemoteAddress = remoteAddress;
      e._RemotePort = remotePort;
      e._Accept = accept[0];
      try {
        OnAccept(this, e);}
      catch (Exception ex) {
        sbx200m exInternal = new sbx200m(ex, -1, "An unhandled error occurred in the Accept event handler: " + ex.Message);
        if (OnError != null) {
          WebdavserverErrorEventArgs err = new WebdavserverErrorEventArgs();
          err._ErrorCode = exInternal.a();
          err._Description = exInternal.b();
          OnError(this, err);
        }      ((sbx200s)(obj)).a(exInternal);
      }
      // Runs after the catch, so any change a handler made before throwing is still copied back.
      accept[0] = e._Accept;
      
    }
  }
  
  /// <summary>
  /// The password is passed to the handler as given. allow[0] follows the same in-out rule as
  /// accept in FireAccept.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireAuthAttempt(long connectionID, string username, string password, bool[] allow) {
    if (OnAuthAttempt != null) {
      WebdavserverAuthAttemptEventArgs e = new WebdavserverAuthAttemptEventArgs();
      e.Charset = obj.l();e._ConnectionID = connectionID;
      e._Username = username;
      e._Password = password;
      e._Allow = allow[0];
      try {
        OnAuthAttempt(this, e);}
      catch (Exception ex) {
        sbx200m exInternal = new sbx200m(ex, -1, "An unhandled error occurred in the AuthAttempt event handler: " + ex.Message);
        if (OnError != null) {
          WebdavserverErrorEventArgs err = new WebdavserverErrorEventArgs();
          err._ErrorCode = exInternal.a();
          err._Description = exInternal.b();
          OnError(this, err);
        }      ((sbx200s)(obj)).a(exInternal);
      }
      allow[0] = e._Allow;
      
    }
  }
  
  /// <summary>
  /// The handler sees the HTTP method and URL before processing, and its Accept decision is written
  /// back to accept[0].
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireBeforeRequest(long connectionID, string HTTPMethod, string URL, bool[] accept) {
    if (OnBeforeRequest != null) {
      WebdavserverBeforeRequestEventArgs e = new WebdavserverBeforeRequestEventArgs();
      e.Charset = obj.l();e._ConnectionID = connectionID;
      e._HTTPMethod = HTTPMethod;
      e._URL = URL;
      e._Accept = accept[0];
      try {
        OnBeforeRequest(this, e);}
      catch (Exception ex) {
        sbx200m exInternal = new sbx200m(ex, -1, "An unhandled error occurred in the BeforeRequest event handler: " + ex.Message);
        if (OnError != null) {
          WebdavserverErrorEventArgs err = new WebdavserverErrorEventArgs();
          err._ErrorCode = exInternal.a();
          err._Description = exInternal.b();
          OnError(this, err);
        }      ((sbx200s)(obj)).a(exInternal);
      }
      accept[0] = e._Accept;
      
    }
  }
  
  /// <summary>
  /// Only the connection ID is supplied; the handler's Accept value is copied back to accept[0],
  /// including when the handler throws.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireCertificateValidate(long connectionID, bool[] accept) {
    if (OnCertificateValidate != null) {
      WebdavserverCertificateValidateEventArgs e = new WebdavserverCertificateValidateEventArgs();
      e.Charset = obj.l();e._ConnectionID = connectionID;
      e._Accept = accept[0];
      try {
        OnCertificateValidate(this, e);}
      catch (Exception ex) {
        sbx200m exInternal = new sbx200m(ex, -1, "An unhandled error occurred in the CertificateValidate event handler: " + ex.Message);
        if (OnError != null) {
          WebdavserverErrorEventArgs err = new WebdavserverErrorEventArgs();
          err._ErrorCode = exInternal.a();
          err._Description = exInternal.b();
          OnError(this, err);
        }      ((sbx200s)(obj)).a(exInternal);
      }
      accept[0] = e._Accept;
      
    }
  }
  
  /// <summary>
  /// A notification only: no value flows back to the caller.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireConnect(long connectionID, string remoteAddress, int remotePort) {
    if (OnConnect != null) {
      WebdavserverConnectEventArgs e = new WebdavserverConnectEventArgs();
      e.Charset = obj.l();e._ConnectionID = connectionID;
      e._RemoteAddress = remoteAddress;
      e._RemotePort = remotePort;
      try {
        OnConnect(this, e);}
      catch (Exception ex) {
        sbx200m exInternal = new sbx200m(ex, -1, "An unhandled error occurred in the Connect event handler: " + ex.Message);
        if (OnError != null) {
          WebdavserverErrorEventArgs err = new WebdavserverErrorEventArgs();
          err._ErrorCode = exInternal.a();
          err._Description = exInternal.b();
          OnError(this, err);
        }      ((sbx200s)(obj)).a(exInternal);
      }
      
    }
  }
  
  /// <summary>
  /// The buffer array is handed to the args as is, not copied.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireData(long connectionID, byte[] buffer) {
    if (OnData != null) {
      WebdavserverDataEventArgs e = new WebdavserverDataEventArgs();
      e.Charset = obj.l();e._ConnectionID = connectionID;
      e._Buffer = buffer;
      try {
        OnData(this, e);}
      catch (Exception ex) {
        sbx200m exInternal = new sbx200m(ex, -1, "An unhandled error occurred in the Data event handler: " + ex.Message);
        if (OnError != null) {
          WebdavserverErrorEventArgs err = new WebdavserverErrorEventArgs();
          err._ErrorCode = exInternal.a();
          err._Description = exInternal.b();
          OnError(this, err);
        }      ((sbx200s)(obj)).a(exInternal);
      }
      
    }
  }
  
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireDisconnect(long connectionID) {
    if (OnDisconnect != null) {
      WebdavserverDisconnectEventArgs e = new WebdavserverDisconnectEventArgs();
      e.Charset = obj.l();e._ConnectionID = connectionID;
      try {
        OnDisconnect(this, e);}
      catch (Exception ex) {
        sbx200m exInternal = new sbx200m(ex, -1, "An unhandled error occurred in the Disconnect event handler: " + ex.Message);
        if (OnError != null) {
          WebdavserverErrorEventArgs err = new WebdavserverErrorEventArgs();
          err._ErrorCode = exInternal.a();
          err._Description = exInternal.b();
          OnError(this, err);
        }      ((sbx200s)(obj)).a(exInternal);
      }
      
    }
  }
  
  /// <summary>
  /// A failure in the OnError handler is sent straight to the engine and not raised through OnError
  /// again, which would call the handler that just failed.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireError(long connectionID, int errorCode, string description) {
    if (OnError != null) {
      WebdavserverErrorEventArgs e = new WebdavserverErrorEventArgs();
      e.Charset = obj.l();e._ConnectionID = connectionID;
      e._ErrorCode = errorCode;
      e._Description = description;
      try {
        OnError(this, e);}
      catch (Exception ex) {
        sbx200m exInternal = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
{
((sbx200s)(obj)).a(exInternal);
}
      }
      
    }
  }
  
  /// <summary>
  /// Unlike the other events, the connection ID here is a string. signedData[0] seeds e.SignedData
  /// and receives the handler's result.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireExternalSign(string connectionID, string operationId, string hashAlgorithm, string pars, string data, string[] signedData) {
    if (OnExternalSign != null) {
      WebdavserverExternalSignEventArgs e = new WebdavserverExternalSignEventArgs();
      e.Charset = obj.l();e._ConnectionID = connectionID;
      e._OperationId = operationId;
      e._HashAlgorithm = hashAlgorithm;
      e._Pars = pars;
      e._Data = data;
      e._SignedData = signedData[0];
      try {
        OnExternalSign(this, e);}
      catch (Exception ex) {
        sbx200m exInternal = new sbx200m(ex, -1, "An unhandled error occurred in the ExternalSign event handler: " + ex.Message);
        if (OnError != null) {
          WebdavserverErrorEventArgs err = new WebdavserverErrorEventArgs();
          err._ErrorCode = exInternal.a();
          err._Description = exInternal.b();
          OnError(this, err);
        }      ((sbx200s)(obj)).a(exInternal);
      }
      signedData[0] = e._SignedData;
      
    }
  }
  
  /// <summary>
  /// A notification only; the file name and error code go to the handler and nothing is copied
  /// back.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireFileError(long connectionID, string fileName, int errorCode) {
    if (OnFileError != null) {
      WebdavserverFileErrorEventArgs e = new WebdavserverFileErrorEventArgs();
      e.Charset = obj.l();e._ConnectionID = connectionID;
      e._FileName = fileName;
      e._ErrorCode = errorCode;
      try {
        OnFileError(this, e);}
      catch (Exception ex) {
        sbx200m exInternal = new sbx200m(ex, -1, "An unhandled error occurred in the FileError event handler: " + ex.Message);
        if (OnError != null) {
          WebdavserverErrorEventArgs err = new WebdavserverErrorEventArgs();
          err._ErrorCode = exInternal.a();
          err._Description = exInternal.b();
          OnError(this, err);
        }      ((sbx200s)(obj)).a(exInternal);
      }
      
    }
  }
  
  /// <summary>
  /// Carries no connection ID, only the event ID and its parameter string.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireNotification(string eventID, string eventParam) {
    if (OnNotification != null) {
      WebdavserverNotificationEventArgs e = new WebdavserverNotificationEventArgs();
      e.Charset = obj.l();e._EventID = eventID;
      e._EventParam = eventParam;
      try {
        OnNotification(this, e);}
      catch (Exception ex) {
        sbx200m exInternal = new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
        if (OnError != null) {
          WebdavserverErrorEventArgs err = new WebdavserverErrorEventArgs();
          err._ErrorCode = exInternal.a();
          err._Description = exInternal.b();
          OnError(this, err);
        }      ((sbx200s)(obj)).a(exInternal);
      }
      
    }
  }
  
  /// <summary>
  /// Both in-out arrays are read before the handler runs and written after it. For example, with
  /// available[0] = 0 and used[0] = 0, a handler that sets Available to 1000 leaves available[0] =
  /// 1000 and used[0] = 0.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireQueryQuota(long connectionID, string username, long[] available, long[] used) {
    if (OnQueryQuota != null) {
      WebdavserverQueryQuotaEventArgs e = new WebdavserverQueryQuotaEventArgs();
      e.Charset = obj.l();e._ConnectionID = connectionID;
      e._Username = username;
      e._Available = available[0];
      e._Used = used[0];
      try {
        OnQueryQuota(this, e);}
      catch (Exception ex) {
        sbx200m exInternal = new sbx200m(ex, -1, "An unhandled error occurred in the QueryQuota event handler: " + ex.Message);
        if (OnError != null) {
          WebdavserverErrorEventArgs err = new WebdavserverErrorEventArgs();
          err._ErrorCode = exInternal.a();
          err._Description = exInternal.b();
          OnError(this, err);
        }      ((sbx200s)(obj)).a(exInternal);
      }
      available[0] = e._Available;
      used[0] = e._Used;
      
    }
  }
  
  /// <summary>
  /// A notification only, carrying the connection ID.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireTLSEstablished(long connectionID) {
    if (OnTLSEstablished != null) {
      WebdavserverTLSEstablishedEventArgs e = new WebdavserverTLSEstablishedEventArgs();
      e.Charset = obj.l();e._ConnectionID = connectionID;
      try {
        OnTLSEstablished(this, e);}
      catch (Exception ex) {
        sbx200m exInternal = new sbx200m(ex, -1, "An unhandled error occurred in the TLSEstablished event handler: " + ex.Message);
        if (OnError != null) {
          WebdavserverErrorEventArgs err = new WebdavserverErrorEventArgs();
          err._ErrorCode = exInternal.a();
          err._Description = exInternal.b();
          OnError(this, err);
        }      ((sbx200s)(obj)).a(exInternal);
      }
      
    }
  }
  
  /// <summary>
  /// PSK[0] and ciphersuite[0] seed the args and receive the handler's values, both after the
  /// handler returns or throws.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireTLSPSK(long connectionID, string identity, string[] PSK, string[] ciphersuite) {
    if (OnTLSPSK != null) {
      WebdavserverTLSPSKEventArgs e = new WebdavserverTLSPSKEventArgs();
      e.Charset = obj.l();e._ConnectionID = connectionID;
      e._Identity = identity;
      e._PSK = PSK[0];
      e._Ciphersuite = ciphersuite[0];
      try {
        OnTLSPSK(this, e);}
      catch (Exception ex) {
        sbx200m exInternal = new sbx200m(ex, -1, "An unhandled error occurred in the TLSPSK event handler: " + ex.Message);
        if (OnError != null) {
          WebdavserverErrorEventArgs err = new WebdavserverErrorEventArgs();
          err._ErrorCode = exInternal.a();
          err._Description = exInternal.b();
          OnError(this, err);
        }      ((sbx200s)(obj)).a(exInternal);
      }
      PSK[0] = e._PSK;
      ciphersuite[0] = e._Ciphersuite;
      
    }
  }
  
  /// <summary>
  /// A notification only, carrying the connection ID.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireTLSShutdown(long connectionID) {
    if (OnTLSShutdown != null) {
      WebdavserverTLSShutdownEventArgs e = new WebdavserverTLSShutdownEventArgs();
      e.Charset = obj.l();e._ConnectionID = connectionID;
      try {
        OnTLSShutdown(this, e);}
      catch (Exception ex) {
        sbx200m exInternal = new sbx200m(ex, -1, "An unhandled error occurred in the TLSShutdown event handler: " + ex.Message);
        if (OnError != null) {
          WebdavserverErrorEventArgs err = new WebdavserverErrorEventArgs();
          err._ErrorCode = exInternal.a();
          err._Description = exInternal.b();
          OnError(this, err);
        }      ((sbx200s)(obj)).a(exInternal);
      }
      
    }
  }
  #endregion
  
  /// <summary>
  /// Each get wraps the engine object in a new ExternalCrypto, and a null engine value stays null.
  /// ShouldSerializeExternalCrypto returns false, so the designer writes no code for this property
  /// even though it is marked Content.
  /// </summary>
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  [Description("Provides access to external signing and DC parameters.")]
  [ReadOnly(true)]
  [Category("WebDAVServer")]
  [Browsable(true)]
  public ExternalCrypto ExternalCrypto { get { try { sbx200aa ret = obj.be(); return ret == null ? null : new ExternalCrypto(ret); } catch(sbx200m ex){ throw new ZalreNoWebdavserverException(ex);} } }
	// Other object properties don't require the Serialize method.
	[EditorBrowsable(EditorBrowsableState.Never)]
	bool ShouldSerializeExternalCrypto() { return false; }
  
  /// <summary>
  /// A new TLSClientEntry wrapper is built on each read; the designer neither shows nor serializes
  /// the property.
  /// </summary>
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Description("Populates the pinned client details.")]
  [Browsable(false)]
  [Category("WebDAVServer")]
  [ReadOnly(true)]
  public TLSClientEntry PinnedClient { get { try { sbx200bm ret = obj.bc(); return ret == null ? null : new TLSClientEntry(ret); } catch(sbx200m ex){ throw new ZalreNoWebdavserverException(ex);} } }
	// Other object properties don't require the Serialize method.
	[EditorBrowsable(EditorBrowsableState.Never)]
	bool ShouldSerializePinnedClient() { return false; }
  
  /// <summary>
  /// Failures here become ZalreNoException rather than ZalreNoWebdavserverException, as they do for
  /// ServerCertificates and Users.
  /// </summary>
  [Browsable(false)]
  [Category("WebDAVServer")]
  [Description("Contains the certificate chain of the pinned client.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)] 
  public CertificateList PinnedClientChain { get { try { sbx200t ret = obj.bd(); return ret == null ? null : new CertificateList(ret, true, 0); } catch(sbx200m ex){ throw new ZalreNoException(ex);} } }
  
  /// <summary>
  /// The setter passes the list's underlying engine object, or null for a null value, so the engine
  /// holds that object itself.
  /// </summary>
  [Category("WebDAVServer")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  [Browsable(false)]
  [Description("The server's TLS certificates.")]
  public CertificateList ServerCertificates { get { try { sbx200t ret = obj.@as(); return ret == null ? null : new CertificateList(ret, false, 0); } catch(sbx200m ex){ throw new ZalreNoException(ex);} } set { try { obj.b(value == null ? null : (sbx200t)value.GetUnderlyingObject()); } catch(sbx200m ex){ throw new ZalreNoException(ex);} } }
  
  /// <summary>
  /// Read-only: settings are changed through the returned wrapper, which is rebuilt on each read.
  /// </summary>
  [Browsable(true)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  [Category("WebDAVServer")]
  [ReadOnly(true)]
  [Description("Manages network connection settings.")]
  public SocketSettings SocketSettings { get { try { sbx200ae ret = obj.a8(); return ret == null ? null : new SocketSettings(ret); } catch(sbx200m ex){ throw new ZalreNoWebdavserverException(ex);} } }
	// Other object properties don't require the Serialize method.
	[EditorBrowsable(EditorBrowsableState.Never)]
	bool ShouldSerializeSocketSettings() { return false; }
  
  /// <summary>
  /// Read-only like SocketSettings: each get builds a new TLSSettings around the engine object.
  /// </summary>
  [Browsable(true)]
  [ReadOnly(true)]
  [Category("WebDAVServer")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  [Description("Manages TLS layer settings.")]
  public TLSSettings TLSSettings { get { try { sbx200af ret = obj.a7(); return ret == null ? null : new TLSSettings(ret); } catch(sbx200m ex){ throw new ZalreNoWebdavserverException(ex);} } }
	// Other object properties don't require the Serialize method.
	[EditorBrowsable(EditorBrowsableState.Never)]
	bool ShouldSerializeTLSSettings() { return false; }
  
  /// <summary>
  /// The setter hands the list's underlying object to the engine's a overload for sbx200bn; null is
  /// passed through as null.
  /// </summary>
  [Category("WebDAVServer")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  [Description("Provides a list of registered users.")]
  [Browsable(false)]
  public UserAccountList Users { get { try { sbx200bn ret = obj.c(); return ret == null ? null : new UserAccountList(ret, false, 0); } catch(sbx200m ex){ throw new ZalreNoException(ex);} } set { try { obj.a(value == null ? null : (sbx200bn)value.GetUnderlyingObject()); } catch(sbx200m ex){ throw new ZalreNoException(ex);} } }
  
  /// <summary>
  /// Read-only; its value comes from the engine, and Start and Stop are the public calls that
  /// change the server's state.
  /// </summary>
  [Category("WebDAVServer")]
  [ReadOnly(true)]
  [Browsable(false)]
  [Description("Indicates whether the server is active and is listening to new connections.")]
  [DefaultValue(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public bool Active { get { try { return obj.ag(); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); } }
  }
  
  /// <summary>
  /// Reads through obj.i() and writes through obj.a(bool), the same setter the constructor uses for
  /// its false default.
  /// </summary>
  [Category("WebDAVServer")]
  [Browsable(true)]
  [Description("Enables or disables basic authentication.")]
  [DefaultValue(false)]
  public bool AuthBasic { get { try { return obj.i(); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); } }
    set {
      try { obj.a(value); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); }
    } 
  }
  
  /// <summary>
  /// Reads obj.m() and writes obj.b(bool).
  /// </summary>
  [Browsable(true)]
  [Category("WebDAVServer")]
  [DefaultValue(false)]
  [Description("Enables or disables digest authentication.")]
  public bool AuthDigest { get { try { return obj.m(); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); } }
    set {
      try { obj.b(value); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); }
    } 
  }
  
  /// <summary>
  /// The int overload obj.a(int) is the setter; the constructor's obj.a(20) sets the default.
  /// </summary>
  [Browsable(true)]
  [Description("Specifies digest expiration time for digest authentication.")]
  [DefaultValue(20)]
  [Category("WebDAVServer")]
  public int AuthDigestExpire { get { try { return obj.n(); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); } }
    set {
      try { obj.a(value); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); }
    } 
  }
  
  /// <summary>
  /// Reads obj.g() and writes obj.c(string); the default "ZalreNo" comes from the constructor.
  /// </summary>
  [Category("WebDAVServer")]
  [Description("Specifies authentication realm for digest and NTLM authentication.")]
  [DefaultValue("ZalreNo")]
  [Browsable(true)]
  public string AuthRealm { get { try { return obj.g(); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); } }
    set {
      try { obj.c(value); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); }
    } 
  }
  
  /// <summary>
  /// Read-only and taken from the engine on each access.
  /// </summary>
  [Browsable(false)]
  [Description("Indicates the bound listening port.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Category("WebDAVServer")]
  [DefaultValue(0)]
  [ReadOnly(true)]
  public int BoundPort { get { try { return obj.aq(); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); } }
  }
  
  /// <summary>
  /// Reads obj.d() and writes obj.a(string); it starts empty because the constructor calls
  /// obj.a("").
  /// </summary>
  [Category("WebDAVServer")]
  [DefaultValue("")]
  [Description("The document root of the server.")]
  [Browsable(true)]
  public string DocumentRoot { get { try { return obj.d(); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); } }
    set {
      try { obj.a(value); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); }
    } 
  }
  
  /// <summary>
  /// The engine's int is cast to the enum, and the setter casts back, so an int with no matching
  /// enum member passes through unchanged.
  /// </summary>
  [Category("WebDAVServer")]
  [Browsable(false)]
  [DefaultValue(WebdavserverErrorOrigins.eoLocal)]
  [Description("Indicates the endpoint where the error originates from.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public WebdavserverErrorOrigins ErrorOrigin { get { try { return (WebdavserverErrorOrigins)obj.ba(); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); } }
      set { try { obj.j((int)value);  } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); } }
  }
  
  /// <summary>
  /// Same int-to-enum conversion as ErrorOrigin, through obj.bb() and obj.k(int).
  /// </summary>
  [Browsable(false)]
  [Category("WebDAVServer")]
  [Description("The severity of the error that happened.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [DefaultValue(WebdavserverErrorSeverities.esWarning)]
  public WebdavserverErrorSeverities ErrorSeverity { get { try { return (WebdavserverErrorSeverities)obj.bb(); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); } }
      set { try { obj.k((int)value);  } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); } }
  }
  
  /// <summary>
  /// Reads obj.an() and writes obj.i(string); it starts empty from the constructor.
  /// </summary>
  [Category("WebDAVServer")]
  [Description("The host to bind the listening port to.")]
  [DefaultValue("")]
  [Browsable(true)]
  public string Host { get { try { return obj.an(); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); } }
    set {
      try { obj.i(value); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); }
    } 
  }
  
  /// <summary>
  /// Reads obj.o() and writes obj.b(int); the constructor sets the default of 600.
  /// </summary>
  [Description("Specifies metadata flush timeout.")]
  [Browsable(true)]
  [Category("WebDAVServer")]
  [DefaultValue(600)]
  public int MetadataFlushTimeout { get { try { return obj.o(); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); } }
    set {
      try { obj.b(value); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); }
    } 
  }
  
  /// <summary>
  /// Stored separately from DocumentRoot, through obj.e() and obj.b(string).
  /// </summary>
  [Category("WebDAVServer")]
  [Browsable(true)]
  [Description("The document root of the server.")]
  [DefaultValue("")]
  public string MetadataRoot { get { try { return obj.e(); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); } }
    set {
      try { obj.b(value); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); }
    } 
  }
  
  /// <summary>
  /// Reads obj.ap() and writes obj.d(int); the constructor's obj.d(80) sets the default.
  /// </summary>
  [DefaultValue(80)]
  [Category("WebDAVServer")]
  [Description("Specifies the port number to listen for connections on.")]
  [Browsable(true)]
  public int Port { get { try { return obj.ap(); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); } }
    set {
      try { obj.d(value); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); }
    } 
  }
  
  /// <summary>
  /// Reads obj.au() and writes obj.f(int); it starts at 0.
  /// </summary>
  [Category("WebDAVServer")]
  [Description("Specifies the lower limit of the listening port range for incoming connections.")]
  [DefaultValue(0)]
  [Browsable(true)]
  public int PortRangeFrom { get { try { return obj.au(); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); } }
    set {
      try { obj.f(value); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); }
    } 
  }
  
  /// <summary>
  /// Reads obj.av() and writes obj.g(int); it starts at 0.
  /// </summary>
  [DefaultValue(0)]
  [Description("Specifies the upper limit of the listening port range for incoming connections.")]
  [Category("WebDAVServer")]
  [Browsable(true)]
  public int PortRangeTo { get { try { return obj.av(); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); } }
    set {
      try { obj.g(value); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); }
    } 
  }
  
  /// <summary>
  /// The bool overload obj.f(bool) is the setter, distinct from the int overload used by
  /// PortRangeFrom.
  /// </summary>
  [DefaultValue(false)]
  [Category("WebDAVServer")]
  [Browsable(true)]
  [Description("Enables or disables the TLS requirement.")]
  public bool UseTLS { get { try { return obj.at(); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); } }
    set {
      try { obj.f(value); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); }
    } 
  }
  
  /// <summary>
  /// Reads obj.ao() and writes obj.j(string); the default matches AuthRealm's.
  /// </summary>
  [Description("Specifies the web site name to use in the certificate.")]
  [DefaultValue("ZalreNo")]
  [Browsable(true)]
  [Category("WebDAVServer")]
  public string WebsiteName { get { try { return obj.ao(); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); } }
    set {
      try { obj.j(value); } catch (sbx200m ex) { throw new ZalreNoWebdavserverException(ex); }
    } 
  }

  /// <summary>Sets or retrieves a configuration setting.</summary>
  public string Config(string configurationString)
  {
    // Runs the runtime-key check only on the first method call when the constructor did not
    // already mark it passed.
    if (!rtk_pass) { sbx200b.a(699, typeof(Webdavserver), rtk); rtk_pass = true; }
	// An exact, case-sensitive match on "NodeID" is answered by sbx200c.a() without the engine;
	// every other string goes to obj.bn.
	if (configurationString == "NodeID") {
		return sbx200c.a();
	}
	try {
      return obj.bn(configurationString);
	}
	catch (sbx200m ex) {
      throw new ZalreNoWebdavserverException(ex);
	}
  }
 
  /// <summary>Drops the client connection.</summary>
  public void DropClient(long connectionId, bool forced)
  {
    // The same one-time key check as in Config precedes every engine call in the methods below.
    if (!rtk_pass) { sbx200b.a(699, typeof(Webdavserver), rtk); rtk_pass = true; }
    // The connection ID and forced flag go to the engine unchanged, and engine failures become
    // ZalreNoWebdavserverException.
    try { obj.a(connectionId, forced); } catch(sbx200m ex) { throw new ZalreNoWebdavserverException(ex); }
  }
 
  /// <summary>Returns the list of the connected clients.</summary>
  public string ListClients()
  {
    if (!rtk_pass) { sbx200b.a(699, typeof(Webdavserver), rtk); rtk_pass = true; }
    // Returns the engine's client list string as is.
    try { return obj.bj(); } catch(sbx200m ex) { throw new ZalreNoWebdavserverException(ex); }
  }
 
  /// <summary>Pins a dynamically connected client.</summary>
  public void PinClient(long connectionId)
  {
    if (!rtk_pass) { sbx200b.a(699, typeof(Webdavserver), rtk); rtk_pass = true; }
    // The engine receives the connection ID; PinnedClient and PinnedClientChain then read the
    // pinned client's details from the engine.
    try { obj.e(connectionId); } catch(sbx200m ex) { throw new ZalreNoWebdavserverException(ex); }
  }
 
  /// <summary>Starts listening on the port.</summary>
  public void Start()
  {
    if (!rtk_pass) { sbx200b.a(699, typeof(Webdavserver), rtk); rtk_pass = true; }
    // Engine errors during startup surface as ZalreNoWebdavserverException. Active reports the
    // result.
    try { obj.j(); } catch(sbx200m ex) { throw new ZalreNoWebdavserverException(ex); }
  }
 
  /// <summary>Stops listening on the port.</summary>
  public void Stop()
  {
    if (!rtk_pass) { sbx200b.a(699, typeof(Webdavserver), rtk); rtk_pass = true; }
    // Engine failures while stopping surface as ZalreNoWebdavserverException, in the same way as
    // in Start.
    try { obj.k(); } catch(sbx200m ex) { throw new ZalreNoWebdavserverException(ex); }
  }
}
}
