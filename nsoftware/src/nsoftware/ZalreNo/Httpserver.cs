/*
 * Exposes an HTTP server as a component by forwarding its settings, actions and events to one core
 * object, obj, an sbx200by built in the constructor with this instance and a private lock object.
 * Most properties and the public methods call straight into obj and turn any sbx200m it throws
 * into ZalreNoHttpserverException, or ZalreNoException for the certificate and user lists. The
 * Fire* methods raise the public events: each copies its inputs into a fresh args object, runs the
 * handler, reroutes a handler exception through OnError and obj, and writes editable fields back
 * through one-element arrays. The public methods share the rtk_pass flag, which puts a single
 * sbx200b.a call ahead of the first forwarded call whenever the constructor has not already made
 * it.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace nsoftware.ZalreNo {
  /// <summary>
  /// Per-instance state is small: obj receives the server settings and actions, rtk and rtk_pass
  /// track the runtime key and whether the deferred sbx200b.a call has run, and the event fields
  /// hold the application's handlers.
  /// </summary>
  public class Httpserver : IDisposable, sbx200bw, sbx200bx, sbx200o {
    /// <summary>
    /// Core object behind the forwarding members below; it is assigned inside the constructor's try
    /// block, ahead of the defaults it then receives, and MyDispose releases it.
    /// </summary>
    private sbx200by obj = null;
    /// <summary>
    /// Created just before obj and passed into its constructor; nothing else in this class reads
    /// it, and SyncRoot asks obj instead of returning this field.
    /// </summary>
    private object syncObj;

    /// <summary>
    /// Runtime key text. It is set from the constructor when a non-null key is given, by the
    /// RuntimeLicense setter, or lazily by the RuntimeLicense getter; the deferred sbx200b.a call
    /// in each public method passes whatever it holds at that moment, null included.
    /// </summary>
    private String rtk;
    /// <summary>
    /// Starts false and is only ever set to true, either by one of the early constructor branches
    /// or by the first public method that reaches its guard; nothing here resets it, so assigning
    /// RuntimeLicense later does not rerun the deferred call.
    /// </summary>
    private bool rtk_pass;

    private static readonly object licenseManagerLock = new object();
    private global::System.ComponentModel.License lob = null;
    private static object httpCtx = null;

    private static object GetHttpContextBase() {
      return null;
    }
    
    private static object GetHttpContext() {
      try {
        return httpCtx ?? GetHttpContextBase();
      } catch {
        return null;
      }
    }
    /// <summary>
    /// The parameterless, key-only and container-only overloads all chain to the two-argument
    /// constructor with null for whatever they omit, so every instance gets the same default setup;
    /// for example, new Httpserver("k") behaves exactly as Httpserver(null, "k").
    /// </summary>
    public Httpserver() : this(null, null) {}

    public Httpserver(string rtk) : this(null, rtk) {}

    public Httpserver(IContainer container) : this(container, null) {}

    public Httpserver(IContainer container, string rtk) {
      if (container != null) container.Add(this as IComponent);

      sbx200e.a();

      // Pushes the construction-time defaults into the core object; these values match the
      // DefaultValue attributes on the properties (keep-alive on, digest expire 20, compression
      // level 6, handshake timeout 20000 ms, port 80, session timeout 360000 ms, realm and website
      // name "ZalreNo").
      try {
        // The lock object has to exist before obj is built, because it is one of the arguments to
        // obj's constructor.
        syncObj = new object();
        // obj receives a reference back to this instance at construction, along with the lock
        // object.
        obj = new sbx200by(this, syncObj);
        obj.a(true);
        obj.b(false);
        obj.c(false);
        // obj.b(false) above and obj.b(20) here are different overloads chosen by argument type:
        // the bool one is what the AuthBasic setter calls, the int one what AuthDigestExpire
        // calls. Changing a literal's type would therefore retarget a default to a different
        // property. The same pairing holds for the c, f, g, h and i calls in this block.
        obj.b(20);
        obj.h("ZalreNo");
        obj.c(6);
        // Same string overload the DocumentRoot setter uses, so the document root starts empty.
        obj.f("");
        obj.i(20000);
        // Same string overload the Host setter uses, so the bind host starts empty.
        obj.i("");
        ((sbx200bz)obj).d(80);
        // This call and the next match the PortRangeFrom and PortRangeTo setters and leave both
        // range limits at 0.
        obj.f(0);
        obj.g(0);
        obj.h(360000);
        // Same string overload the TempDir setter uses, so the temporary path starts empty.
        obj.g("");
        // This and the next two calls match the UseChunkedTransfer, UseCompression and UseTLS
        // setters and turn all three off. ErrorOrigin and ErrorSeverity receive nothing in this
        // block.
        obj.d(false);
        obj.e(false);
        obj.f(false);
        // An sbx200m from any call in this block ends it early: the empty catch below swallows it,
        // and construction goes on to the key handling with the remaining defaults unset.
        obj.j("ZalreNo");
      } catch (sbx200m ) {
      }

      // When sbx200q.a() returns true, the flag is set and the constructor returns at once. A
      // supplied rtk is then neither stored nor passed on, so RuntimeLicense later derives or
      // receives its own value.
      if (sbx200q.a()) {
        rtk_pass = true;
        return;
      }
      
      // Any non-null key takes this branch, including an empty string; only null falls through
      // with rtk_pass still false.
      if (rtk != null) {
        this.rtk = rtk;
        // On this path the sbx200b.a call happens during construction rather than on first use. If
        // it throws, the constructor throws with rtk already stored and rtk_pass still false.
        sbx200b.a(602, typeof(Httpserver), rtk);
        rtk_pass = true;
        // sbx200e.a receives the same key, but only after sbx200b.a has returned and the flag is
        // set.
        sbx200e.a(rtk);
        return;
      }
      // Reached with no key and sbx200q.a() false: rtk_pass stays false, so the first public
      // method call makes the sbx200b.a call with rtk, which may have been filled through
      // RuntimeLicense in the meantime.
      return;
    }

    /// <summary>
    /// Called only from Dispose(true); it disposes obj when one exists.
    /// </summary>
    private void MyDispose()
    {
      if (lob != null) {
        lob.Dispose();
        lob = null;
      }

      if (obj != null)
        obj.Dispose();
    }

    [
      Category("HTTPServer"),
      DefaultValue(""),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
      Description("Runtime license key (derived automatically from the development license)."),
      Browsable(false)
    ]
    public string RuntimeLicense {
      // Derives the key lazily. A null or empty rtk triggers one attempt through sbx200b.a; a
      // throwing attempt is swallowed and leaves rtk unchanged, and an empty result also leaves
      // the test true, so the next read tries again.
      get {
        if (rtk == null || rtk.Length <= 0) {
          try {
            // version exists only to satisfy the ref parameter; its value after the call is
            // discarded.
            int version = 0;
            rtk = sbx200b.a(602, typeof(Httpserver), ref version);
          } catch (Exception) {}
          // Only a non-empty derived key is handed to sbx200e.a. When a key is already present the
          // whole block is skipped, so later reads do not call sbx200e.a again.
          if (!string.IsNullOrEmpty(rtk)) sbx200e.a(rtk);
        }
        // Callers never see null: a missing key reads as an empty string.
        if (rtk != null) return rtk; else return "";
      }
      set {
        // A single dash is a reset marker. rtk goes back to null and sbx200e.a gets an empty
        // string, so the next get derives the key afresh; for example, setting "-" and then
        // reading RuntimeLicense repeats the derivation above.
        if (value == "-") {
          this.rtk = null;
          sbx200e.a("");
          return;
        }
        
        // Null or empty input is ignored and leaves the current key and the sbx200e state
        // untouched; for example, assigning "" after "ABC" still reads back "ABC". Neither branch
        // changes rtk_pass.
        if (value != null && value.Length > 0) {
          this.rtk = value;
          sbx200e.a(rtk);
        }
      }
    }

    /// <summary>
    /// Only the disposing path does any work; a false argument releases nothing here.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing) MyDispose();
    }

    /// <summary>
    /// Public disposal path: it runs Dispose(true), which reaches MyDispose and so obj.Dispose.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Raised only by FireSupercoreIntercept, which hands the handler an operation id, an id string
    /// and an opaque object; nothing is copied back to the caller.
    /// </summary>
    [
      Description("Allows to work with underlying SBB component.")
    ]
    public event OnSupercoreInterceptHandler OnSupercoreIntercept;

    [
      Description("Reports an incoming connection.")
    ]
    public event OnAcceptHandler OnAccept;

    [
      Description("Fires when a connected client makes an authentication attempt.")
    ]
    public event OnAuthAttemptHandler OnAuthAttempt;

    [
      Description("Fires when a client certificate needs to be validated.")
    ]
    public event OnCertificateValidateHandler OnCertificateValidate;

    [
      Description("Reports an accepted connection.")
    ]
    public event OnConnectHandler OnConnect;

    [
      Description("Reports a request of a non-standard type.")
    ]
    public event OnCustomRequestHandler OnCustomRequest;

    /// <summary>
    /// Raised by FireData with the caller's byte array itself rather than a copy.
    /// </summary>
    [
      Description("Supplies a data chunk received within a POST or PUT upload.")
    ]
    public event OnDataHandler OnData;

    [
      Description("Reports a DELETE request.")
    ]
    public event OnDeleteRequestHandler OnDeleteRequest;

    [
      Description("Fires to report a disconnected client.")
    ]
    public event OnDisconnectHandler OnDisconnect;

    /// <summary>
    /// Apart from FireError, every Fire* method also raises this event when its own handler throws,
    /// filling in only ErrorCode and Description. FireError does not raise it again when an OnError
    /// handler throws.
    /// </summary>
    [
      Description("Information about errors during data delivery.")
    ]
    public event OnErrorHandler OnError;

    [
      Description("Handles remote or external signing initiated by the server protocol.")
    ]
    public event OnExternalSignHandler OnExternalSign;

    [
      Description("Reports a file access error to the application.")
    ]
    public event OnFileErrorHandler OnFileError;

    [
      Description("Reports a GET request.")
    ]
    public event OnGetRequestHandler OnGetRequest;

    [
      Description("Reports a HEAD request.")
    ]
    public event OnHeadRequestHandler OnHeadRequest;

    [
      Description("This event notifies the application about an underlying control flow event.")
    ]
    public event OnNotificationHandler OnNotification;

    [
      Description("Reports an OPTIONS request.")
    ]
    public event OnOptionsRequestHandler OnOptionsRequest;

    [
      Description("Reports a PATCH request.")
    ]
    public event OnPatchRequestHandler OnPatchRequest;

    [
      Description("Reports a POST request.")
    ]
    public event OnPostRequestHandler OnPostRequest;

    [
      Description("Reports a PUT request.")
    ]
    public event OnPutRequestHandler OnPutRequest;

    [
      Description("Reports the setup of a TLS session.")
    ]
    public event OnTLSEstablishedHandler OnTLSEstablished;

    /// <summary>
    /// Raised by FireTLSPSK; the handler supplies the key and ciphersuite by setting the args,
    /// which are then copied back into the caller's arrays.
    /// </summary>
    [
      Description("Requests a pre-shared key for TLS-PSK.")
    ]
    public event OnTLSPSKHandler OnTLSPSK;

    [
      Description("Reports closure of a TLS session.")
    ]
    public event OnTLSShutdownHandler OnTLSShutdown;

    [
      Description("Reports a TRACE request.")
    ]
    public event OnTraceRequestHandler OnTraceRequest;



    /// <summary>
    /// The getter and setter reach obj through different members: du() on obj for reads, and h on
    /// the sbx200s view for writes. The syncObj field is used by neither.
    /// </summary>
    [
      Browsable(false),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
      Description("Gets or sets an object that can be used to synchronize access to this component.")
    ]
    public object SyncRoot {
      get
      {
        return obj.du();
      }
      set {
        ((sbx200s)obj).h(value);
      }
    }

    /// <summary>
    /// Gives the handler the operation id, id string and object reference exactly as received.
    /// Unlike the request events it has no array parameter, so changes the handler makes to the
    /// args are not reported back.
    /// </summary>
    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
      // With no subscribers the args object is never built and obj.l() is not read; the same
      // short-circuit opens every Fire* method.
      if (OnSupercoreIntercept != null) {
        HttpserverSupercoreInterceptEventArgs e = new HttpserverSupercoreInterceptEventArgs();

        // Charset is taken from obj on every raise rather than cached in this class.
        e.Charset = obj.l();
        e._opId = opId; e._id = id; e._obj = sbbObj;
        
        try
        {
          OnSupercoreIntercept(this, e);
        }
        catch (Exception ex)
        {
          // Wraps the handler's exception with code -1 and the event name in the message. A
          // handler throwing "boom" yields "An unhandled error occurred in the SupercoreIntercept
          // event handler: boom", with the original exception passed as the first argument.
          sbx200m exception = new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
          if (OnError != null) {
            // This error args object gets only ErrorCode and Description from the wrapper;
            // ConnectionID and Charset keep their defaults, unlike the args built by FireError.
            HttpserverErrorEventArgs e_error = new HttpserverErrorEventArgs();
            e_error._ErrorCode = exception.a();
            e_error._Description = exception.b();
            // After OnError returns, the wrapper goes to obj through its sbx200s view. If the
            // OnError handler itself throws, that exception leaves this method from inside the
            // catch and the sbx200s call is skipped.
            OnError(this, e_error);
          };
          ((sbx200s)obj).a((Exception)exception);
        }
      }
    }
    /// <summary>
    /// accept is a one-element in/out slot: its first entry seeds e.Accept and then receives the
    /// handler's final choice. For example, the caller passes {true}, the handler sets Accept to
    /// false, and accept[0] is false on return. With no handler attached, the array is left
    /// untouched.
    /// </summary>
    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public void FireAccept(string remoteAddress, int remotePort, bool[] accept) {
      if (OnAccept != null) {
        HttpserverAcceptEventArgs e = new HttpserverAcceptEventArgs();

        e.Charset = obj.l();
        // The caller must pass a non-null array with at least one element. accept[0] is read
        // before the handler runs and outside the try, so a null or empty array throws here and
        // not through OnError.
        e._RemoteAddress = remoteAddress; e._RemotePort = remotePort; e._Accept = accept[0];
        
        try
        {
          OnAccept(this, e);
        }
        catch (Exception ex)
        {
          sbx200m exception = new sbx200m(ex, -1, "An unhandled error occurred in the Accept event handler: " + ex.Message);
          if (OnError != null) {
            HttpserverErrorEventArgs e_error = new HttpserverErrorEventArgs();
            e_error._ErrorCode = exception.a();
            e_error._Description = exception.b();
            OnError(this, e_error);
          };
          ((sbx200s)obj).a((Exception)exception);
        }

        // The write-back comes after the catch, so it also runs when the handler threw; whatever
        // Accept held at the moment of the throw is what the caller gets.
        accept[0] = e._Accept;
      }
    }
    /// <summary>
    /// The username and password reach the handler as plain strings. allow[0] seeds Allow and
    /// carries the handler's verdict back; for example, allow = {false} and a handler that sets
    /// Allow to true returns with allow[0] true.
    /// </summary>
    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public void FireAuthAttempt(long connectionID, string username, string password, bool[] allow) {
      if (OnAuthAttempt != null) {
        HttpserverAuthAttemptEventArgs e = new HttpserverAuthAttemptEventArgs();

        e.Charset = obj.l();
        e._ConnectionID = connectionID; e._Username = username; e._Password = password; e._Allow = allow[0];
        
        try
        {
          OnAuthAttempt(this, e);
        }
        catch (Exception ex)
        {
          sbx200m exception = new sbx200m(ex, -1, "An unhandled error occurred in the AuthAttempt event handler: " + ex.Message);
          if (OnError != null) {
            HttpserverErrorEventArgs e_error = new HttpserverErrorEventArgs();
            e_error._ErrorCode = exception.a();
            e_error._Description = exception.b();
            OnError(this, e_error);
          };
          ((sbx200s)obj).a((Exception)exception);
        }

        // As in FireAccept, this runs after the catch, so a throwing handler still has its last
        // Allow value copied back.
        allow[0] = e._Allow;
      }
    }
    /// <summary>
    /// The args carry just the connection id and the Accept flag. The flag returns through
    /// accept[0] after the handler finishes, whether it threw or not.
    /// </summary>
    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public void FireCertificateValidate(long connectionID, bool[] accept) {
      if (OnCertificateValidate != null) {
        HttpserverCertificateValidateEventArgs e = new HttpserverCertificateValidateEventArgs();

        e.Charset = obj.l();
        e._ConnectionID = connectionID; e._Accept = accept[0];
        
        try
        {
          OnCertificateValidate(this, e);
        }
        catch (Exception ex)
        {
          sbx200m exception = new sbx200m(ex, -1, "An unhandled error occurred in the CertificateValidate event handler: " + ex.Message);
          if (OnError != null) {
            HttpserverErrorEventArgs e_error = new HttpserverErrorEventArgs();
            e_error._ErrorCode = exception.a();
            e_error._Description = exception.b();
            OnError(this, e_error);
          };
          ((sbx200s)obj).a((Exception)exception);
        }

        accept[0] = e._Accept;
      }
    }
    /// <summary>
    /// Notification only: the connection id, remote address and port go to the handler and nothing
    /// comes back.
    /// </summary>
    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public void FireConnect(long connectionID, string remoteAddress, int remotePort) {
      if (OnConnect != null) {
        HttpserverConnectEventArgs e = new HttpserverConnectEventArgs();

        e.Charset = obj.l();
        e._ConnectionID = connectionID; e._RemoteAddress = remoteAddress; e._RemotePort = remotePort;
        
        try
        {
          OnConnect(this, e);
        }
        catch (Exception ex)
        {
          sbx200m exception = new sbx200m(ex, -1, "An unhandled error occurred in the Connect event handler: " + ex.Message);
          if (OnError != null) {
            HttpserverErrorEventArgs e_error = new HttpserverErrorEventArgs();
            e_error._ErrorCode = exception.a();
            e_error._Description = exception.b();
            OnError(this, e_error);
          };
          ((sbx200s)obj).a((Exception)exception);
        }
      }
    }
    /// <summary>
    /// Passes the HTTP method name through unchanged. handled[0] seeds Handled and receives the
    /// handler's value, so a caller passing {false} learns afterwards whether a handler set it to
    /// true.
    /// </summary>
    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public void FireCustomRequest(long connectionID, string URI, string HTTPMethod, bool[] handled) {
      if (OnCustomRequest != null) {
        HttpserverCustomRequestEventArgs e = new HttpserverCustomRequestEventArgs();

        e.Charset = obj.l();
        e._ConnectionID = connectionID; e._URI = URI; e._HTTPMethod = HTTPMethod; e._Handled = handled[0];
        
        try
        {
          OnCustomRequest(this, e);
        }
        catch (Exception ex)
        {
          sbx200m exception = new sbx200m(ex, -1, "An unhandled error occurred in the CustomRequest event handler: " + ex.Message);
          if (OnError != null) {
            HttpserverErrorEventArgs e_error = new HttpserverErrorEventArgs();
            e_error._ErrorCode = exception.a();
            e_error._Description = exception.b();
            OnError(this, e_error);
          };
          ((sbx200s)obj).a((Exception)exception);
        }

        handled[0] = e._Handled;
      }
    }
    /// <summary>
    /// buffer is stored by reference, so the handler reads the very array the caller passed, and
    /// any changes it makes to the contents are visible to the caller; nothing is copied back
    /// explicitly.
    /// </summary>
    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public void FireData(long connectionID, byte[] buffer) {
      if (OnData != null) {
        HttpserverDataEventArgs e = new HttpserverDataEventArgs();

        e.Charset = obj.l();
        e._ConnectionID = connectionID; e._Buffer = buffer;
        
        try
        {
          OnData(this, e);
        }
        catch (Exception ex)
        {
          sbx200m exception = new sbx200m(ex, -1, "An unhandled error occurred in the Data event handler: " + ex.Message);
          if (OnError != null) {
            HttpserverErrorEventArgs e_error = new HttpserverErrorEventArgs();
            e_error._ErrorCode = exception.a();
            e_error._Description = exception.b();
            OnError(this, e_error);
          };
          ((sbx200s)obj).a((Exception)exception);
        }
      }
    }
    /// <summary>
    /// Same in/out handling as the other request events: handled[0] goes in as Handled and comes
    /// back after the handler, even if the handler threw.
    /// </summary>
    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public void FireDeleteRequest(long connectionID, string URI, bool[] handled) {
      if (OnDeleteRequest != null) {
        HttpserverDeleteRequestEventArgs e = new HttpserverDeleteRequestEventArgs();

        e.Charset = obj.l();
        e._ConnectionID = connectionID; e._URI = URI; e._Handled = handled[0];
        
        try
        {
          OnDeleteRequest(this, e);
        }
        catch (Exception ex)
        {
          sbx200m exception = new sbx200m(ex, -1, "An unhandled error occurred in the DeleteRequest event handler: " + ex.Message);
          if (OnError != null) {
            HttpserverErrorEventArgs e_error = new HttpserverErrorEventArgs();
            e_error._ErrorCode = exception.a();
            e_error._Description = exception.b();
            OnError(this, e_error);
          };
          ((sbx200s)obj).a((Exception)exception);
        }

        handled[0] = e._Handled;
      }
    }
    /// <summary>
    /// Carries only the connection id; no result returns.
    /// </summary>
    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public void FireDisconnect(long connectionID) {
      if (OnDisconnect != null) {
        HttpserverDisconnectEventArgs e = new HttpserverDisconnectEventArgs();

        e.Charset = obj.l();
        e._ConnectionID = connectionID;
        
        try
        {
          OnDisconnect(this, e);
        }
        catch (Exception ex)
        {
          sbx200m exception = new sbx200m(ex, -1, "An unhandled error occurred in the Disconnect event handler: " + ex.Message);
          if (OnError != null) {
            HttpserverErrorEventArgs e_error = new HttpserverErrorEventArgs();
            e_error._ErrorCode = exception.a();
            e_error._Description = exception.b();
            OnError(this, e_error);
          };
          ((sbx200s)obj).a((Exception)exception);
        }
      }
    }
    /// <summary>
    /// Raises OnError directly with the connection id, code and description it was given, along
    /// with the current Charset.
    /// </summary>
    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public void FireError(long connectionID, int errorCode, string description) {
      if (OnError != null) {
        HttpserverErrorEventArgs e = new HttpserverErrorEventArgs();

        e.Charset = obj.l();
        e._ConnectionID = connectionID; e._ErrorCode = errorCode; e._Description = description;
        
        try
        {
          OnError(this, e);
        }
        catch (Exception ex)
        {
          // A throwing OnError handler is not reported through OnError again, which keeps this
          // method from re-entering itself; the wrapper goes only to obj.
          sbx200m exception = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
          ((sbx200s)obj).a((Exception)exception);
        }
      }
    }
    /// <summary>
    /// Here the connection id arrives as a string, unlike the long ids of the other events.
    /// signedData[0] seeds SignedData and receives whatever the handler left in it after the call.
    /// </summary>
    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public void FireExternalSign(string connectionID, string operationId, string hashAlgorithm, string pars, string data, string[] signedData) {
      if (OnExternalSign != null) {
        HttpserverExternalSignEventArgs e = new HttpserverExternalSignEventArgs();

        e.Charset = obj.l();
        e._ConnectionID = connectionID; e._OperationId = operationId; e._HashAlgorithm = hashAlgorithm; e._Pars = pars; e._Data = data; e._SignedData = signedData[0];
        
        try
        {
          OnExternalSign(this, e);
        }
        catch (Exception ex)
        {
          sbx200m exception = new sbx200m(ex, -1, "An unhandled error occurred in the ExternalSign event handler: " + ex.Message);
          if (OnError != null) {
            HttpserverErrorEventArgs e_error = new HttpserverErrorEventArgs();
            e_error._ErrorCode = exception.a();
            e_error._Description = exception.b();
            OnError(this, e_error);
          };
          ((sbx200s)obj).a((Exception)exception);
        }

        signedData[0] = e._SignedData;
      }
    }
    /// <summary>
    /// Reports the connection id, file name and code; nothing is written back, so the handler's
    /// changes to the args do not reach the caller.
    /// </summary>
    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public void FireFileError(long connectionID, string fileName, int errorCode) {
      if (OnFileError != null) {
        HttpserverFileErrorEventArgs e = new HttpserverFileErrorEventArgs();

        e.Charset = obj.l();
        e._ConnectionID = connectionID; e._FileName = fileName; e._ErrorCode = errorCode;
        
        try
        {
          OnFileError(this, e);
        }
        catch (Exception ex)
        {
          sbx200m exception = new sbx200m(ex, -1, "An unhandled error occurred in the FileError event handler: " + ex.Message);
          if (OnError != null) {
            HttpserverErrorEventArgs e_error = new HttpserverErrorEventArgs();
            e_error._ErrorCode = exception.a();
            e_error._Description = exception.b();
            OnError(this, e_error);
          };
          ((sbx200s)obj).a((Exception)exception);
        }
      }
    }
    /// <summary>
    /// handled[0] goes in as Handled and is overwritten with the handler's value afterwards, while
    /// with no handler the caller's value stands. For example, passing {false} to a handler that
    /// sets Handled to true returns {true}.
    /// </summary>
    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public void FireGetRequest(long connectionID, string URI, bool[] handled) {
      if (OnGetRequest != null) {
        HttpserverGetRequestEventArgs e = new HttpserverGetRequestEventArgs();

        e.Charset = obj.l();
        e._ConnectionID = connectionID; e._URI = URI; e._Handled = handled[0];
        
        try
        {
          OnGetRequest(this, e);
        }
        catch (Exception ex)
        {
          sbx200m exception = new sbx200m(ex, -1, "An unhandled error occurred in the GetRequest event handler: " + ex.Message);
          if (OnError != null) {
            HttpserverErrorEventArgs e_error = new HttpserverErrorEventArgs();
            e_error._ErrorCode = exception.a();
            e_error._Description = exception.b();
            OnError(this, e_error);
          };
          ((sbx200s)obj).a((Exception)exception);
        }

        handled[0] = e._Handled;
      }
    }
    /// <summary>
    /// Same handled[0] round trip as FireGetRequest, for HEAD requests.
    /// </summary>
    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public void FireHeadRequest(long connectionID, string URI, bool[] handled) {
      if (OnHeadRequest != null) {
        HttpserverHeadRequestEventArgs e = new HttpserverHeadRequestEventArgs();

        e.Charset = obj.l();
        e._ConnectionID = connectionID; e._URI = URI; e._Handled = handled[0];
        
        try
        {
          OnHeadRequest(this, e);
        }
        catch (Exception ex)
        {
          sbx200m exception = new sbx200m(ex, -1, "An unhandled error occurred in the HeadRequest event handler: " + ex.Message);
          if (OnError != null) {
            HttpserverErrorEventArgs e_error = new HttpserverErrorEventArgs();
            e_error._ErrorCode = exception.a();
            e_error._Description = exception.b();
            OnError(this, e_error);
          };
          ((sbx200s)obj).a((Exception)exception);
        }

        handled[0] = e._Handled;
      }
    }
    /// <summary>
    /// The event id and parameter are both strings passed straight through; there is no connection
    /// id and no write-back.
    /// </summary>
    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public void FireNotification(string eventID, string eventParam) {
      if (OnNotification != null) {
        HttpserverNotificationEventArgs e = new HttpserverNotificationEventArgs();

        e.Charset = obj.l();
        e._EventID = eventID; e._EventParam = eventParam;
        
        try
        {
          OnNotification(this, e);
        }
        catch (Exception ex)
        {
          sbx200m exception = new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
          if (OnError != null) {
            HttpserverErrorEventArgs e_error = new HttpserverErrorEventArgs();
            e_error._ErrorCode = exception.a();
            e_error._Description = exception.b();
            OnError(this, e_error);
          };
          ((sbx200s)obj).a((Exception)exception);
        }
      }
    }
    /// <summary>
    /// Same handled[0] round trip as FireGetRequest.
    /// </summary>
    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public void FireOptionsRequest(long connectionID, string URI, bool[] handled) {
      if (OnOptionsRequest != null) {
        HttpserverOptionsRequestEventArgs e = new HttpserverOptionsRequestEventArgs();

        e.Charset = obj.l();
        e._ConnectionID = connectionID; e._URI = URI; e._Handled = handled[0];
        
        try
        {
          OnOptionsRequest(this, e);
        }
        catch (Exception ex)
        {
          sbx200m exception = new sbx200m(ex, -1, "An unhandled error occurred in the OptionsRequest event handler: " + ex.Message);
          if (OnError != null) {
            HttpserverErrorEventArgs e_error = new HttpserverErrorEventArgs();
            e_error._ErrorCode = exception.a();
            e_error._Description = exception.b();
            OnError(this, e_error);
          };
          ((sbx200s)obj).a((Exception)exception);
        }

        handled[0] = e._Handled;
      }
    }
    /// <summary>
    /// Same handled[0] round trip as FireGetRequest.
    /// </summary>
    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public void FirePatchRequest(long connectionID, string URI, bool[] handled) {
      if (OnPatchRequest != null) {
        HttpserverPatchRequestEventArgs e = new HttpserverPatchRequestEventArgs();

        e.Charset = obj.l();
        e._ConnectionID = connectionID; e._URI = URI; e._Handled = handled[0];
        
        try
        {
          OnPatchRequest(this, e);
        }
        catch (Exception ex)
        {
          sbx200m exception = new sbx200m(ex, -1, "An unhandled error occurred in the PatchRequest event handler: " + ex.Message);
          if (OnError != null) {
            HttpserverErrorEventArgs e_error = new HttpserverErrorEventArgs();
            e_error._ErrorCode = exception.a();
            e_error._Description = exception.b();
            OnError(this, e_error);
          };
          ((sbx200s)obj).a((Exception)exception);
        }

        handled[0] = e._Handled;
      }
    }
    /// <summary>
    /// The args carry only the connection id and URI, with no request body; Handled returns through
    /// handled[0].
    /// </summary>
    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public void FirePostRequest(long connectionID, string URI, bool[] handled) {
      if (OnPostRequest != null) {
        HttpserverPostRequestEventArgs e = new HttpserverPostRequestEventArgs();

        e.Charset = obj.l();
        e._ConnectionID = connectionID; e._URI = URI; e._Handled = handled[0];
        
        try
        {
          OnPostRequest(this, e);
        }
        catch (Exception ex)
        {
          sbx200m exception = new sbx200m(ex, -1, "An unhandled error occurred in the PostRequest event handler: " + ex.Message);
          if (OnError != null) {
            HttpserverErrorEventArgs e_error = new HttpserverErrorEventArgs();
            e_error._ErrorCode = exception.a();
            e_error._Description = exception.b();
            OnError(this, e_error);
          };
          ((sbx200s)obj).a((Exception)exception);
        }

        handled[0] = e._Handled;
      }
    }
    /// <summary>
    /// Same handled[0] round trip as FireGetRequest; the body is not part of these args either.
    /// </summary>
    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public void FirePutRequest(long connectionID, string URI, bool[] handled) {
      if (OnPutRequest != null) {
        HttpserverPutRequestEventArgs e = new HttpserverPutRequestEventArgs();

        e.Charset = obj.l();
        e._ConnectionID = connectionID; e._URI = URI; e._Handled = handled[0];
        
        try
        {
          OnPutRequest(this, e);
        }
        catch (Exception ex)
        {
          sbx200m exception = new sbx200m(ex, -1, "An unhandled error occurred in the PutRequest event handler: " + ex.Message);
          if (OnError != null) {
            HttpserverErrorEventArgs e_error = new HttpserverErrorEventArgs();
            e_error._ErrorCode = exception.a();
            e_error._Description = exception.b();
            OnError(this, e_error);
          };
          ((sbx200s)obj).a((Exception)exception);
        }

        handled[0] = e._Handled;
      }
    }
    /// <summary>
    /// Carries only the connection id; no result returns.
    /// </summary>
    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public void FireTLSEstablished(long connectionID) {
      if (OnTLSEstablished != null) {
        HttpserverTLSEstablishedEventArgs e = new HttpserverTLSEstablishedEventArgs();

        e.Charset = obj.l();
        e._ConnectionID = connectionID;
        
        try
        {
          OnTLSEstablished(this, e);
        }
        catch (Exception ex)
        {
          sbx200m exception = new sbx200m(ex, -1, "An unhandled error occurred in the TLSEstablished event handler: " + ex.Message);
          if (OnError != null) {
            HttpserverErrorEventArgs e_error = new HttpserverErrorEventArgs();
            e_error._ErrorCode = exception.a();
            e_error._Description = exception.b();
            OnError(this, e_error);
          };
          ((sbx200s)obj).a((Exception)exception);
        }
      }
    }
    /// <summary>
    /// Two outputs: PSK[0] and ciphersuite[0] seed the args, and both are overwritten afterwards
    /// with what the handler left. A handler that sets only the key therefore returns the incoming
    /// ciphersuite unchanged.
    /// </summary>
    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public void FireTLSPSK(long connectionID, string identity, string[] PSK, string[] ciphersuite) {
      if (OnTLSPSK != null) {
        HttpserverTLSPSKEventArgs e = new HttpserverTLSPSKEventArgs();

        e.Charset = obj.l();
        e._ConnectionID = connectionID; e._Identity = identity; e._PSK = PSK[0]; e._Ciphersuite = ciphersuite[0];
        
        try
        {
          OnTLSPSK(this, e);
        }
        catch (Exception ex)
        {
          sbx200m exception = new sbx200m(ex, -1, "An unhandled error occurred in the TLSPSK event handler: " + ex.Message);
          if (OnError != null) {
            HttpserverErrorEventArgs e_error = new HttpserverErrorEventArgs();
            e_error._ErrorCode = exception.a();
            e_error._Description = exception.b();
            OnError(this, e_error);
          };
          ((sbx200s)obj).a((Exception)exception);
        }

        // Both write-backs come after the catch, so they run even when the handler threw.
        PSK[0] = e._PSK;
        ciphersuite[0] = e._Ciphersuite;
      }
    }
    /// <summary>
    /// Carries only the connection id; no result returns.
    /// </summary>
    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public void FireTLSShutdown(long connectionID) {
      if (OnTLSShutdown != null) {
        HttpserverTLSShutdownEventArgs e = new HttpserverTLSShutdownEventArgs();

        e.Charset = obj.l();
        e._ConnectionID = connectionID;
        
        try
        {
          OnTLSShutdown(this, e);
        }
        catch (Exception ex)
        {
          sbx200m exception = new sbx200m(ex, -1, "An unhandled error occurred in the TLSShutdown event handler: " + ex.Message);
          if (OnError != null) {
            HttpserverErrorEventArgs e_error = new HttpserverErrorEventArgs();
            e_error._ErrorCode = exception.a();
            e_error._Description = exception.b();
            OnError(this, e_error);
          };
          ((sbx200s)obj).a((Exception)exception);
        }
      }
    }
    /// <summary>
    /// Same handled[0] round trip as FireGetRequest.
    /// </summary>
    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public void FireTraceRequest(long connectionID, string URI, bool[] handled) {
      if (OnTraceRequest != null) {
        HttpserverTraceRequestEventArgs e = new HttpserverTraceRequestEventArgs();

        e.Charset = obj.l();
        e._ConnectionID = connectionID; e._URI = URI; e._Handled = handled[0];
        
        try
        {
          OnTraceRequest(this, e);
        }
        catch (Exception ex)
        {
          sbx200m exception = new sbx200m(ex, -1, "An unhandled error occurred in the TraceRequest event handler: " + ex.Message);
          if (OnError != null) {
            HttpserverErrorEventArgs e_error = new HttpserverErrorEventArgs();
            e_error._ErrorCode = exception.a();
            e_error._Description = exception.b();
            OnError(this, e_error);
          };
          ((sbx200s)obj).a((Exception)exception);
        }

        handled[0] = e._Handled;
      }
    }

    /// <summary>
    /// Each read wraps whatever obj.be() returns in a new ExternalCrypto, so two reads give
    /// distinct wrapper objects; a null from obj reads as null.
    /// </summary>
    [
      Category("HTTPServer"),
      Description("Provides access to external signing and DC parameters."),
      Browsable(true),
      ReadOnly(true),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
    ]
    public ExternalCrypto ExternalCrypto {
      get {
        try {
          sbx200aa val = obj.be();
          return val == null ? null : new ExternalCrypto(val);
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
    }

    /// <summary>
    /// Returning false keeps designer serialization from writing this get-only property into
    /// generated code; the same holds for the other ShouldSerialize methods here.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeExternalCrypto() {
      return false;
    }

    /// <summary>
    /// A new TLSClientEntry wraps obj.bc() on each read, and a null passes through as null.
    /// </summary>
    [
      Category("HTTPServer"),
      Description("Populates the pinned client details."),
      Browsable(false),
      ReadOnly(true),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
    ]
    public TLSClientEntry PinnedClient {
      get {
        try {
          sbx200bm val = obj.bc();
          return val == null ? null : new TLSClientEntry(val);
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializePinnedClient() {
      return false;
    }

    /// <summary>
    /// A fresh CertificateList is built over obj.bd() on each read. This list is get-only here,
    /// unlike ServerCertificates.
    /// </summary>
    [
      Category("HTTPServer"),
      Description("Contains the certificate chain of the pinned client."),
      Browsable(false),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
    ]
    public CertificateList PinnedClientChain {
      get {
        try {
          sbx200t val = obj.bd();
          return val == null ? null : new CertificateList(val, true);
        }
        catch (sbx200m e) {
          // This property and ServerCertificates and Users throw the general
          // ZalreNoException instead of the server-specific type used by the other
          // properties.
          throw new ZalreNoException(e);
        }
      }
    }

    /// <summary>
    /// Both reads and writes go through obj, and a failure in either direction surfaces as
    /// ZalreNoException.
    /// </summary>
    [
      Category("HTTPServer"),
      Description("The server's TLS certificates."),
      Browsable(false),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
    ]
    public CertificateList ServerCertificates {
      get {
        try {
          sbx200t val = obj.@as();
          return val == null ? null : new CertificateList(val, false);
        }
        catch (sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
      set {
        try {
          // A null assignment passes null on to obj. Otherwise the list's underlying object must
          // be an sbx200t, and a failed cast surfaces as InvalidCastException, because only
          // sbx200m is translated.
          obj.b(value == null ? null : (sbx200t)value.GetUnderlyingObject());
        }
        catch (sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
    }

    /// <summary>
    /// Get-only; each read builds a new SocketSettings over obj.a8(), with null mapped to null.
    /// </summary>
    [
      Category("HTTPServer"),
      Description("Manages network connection settings."),
      Browsable(true),
      ReadOnly(true),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
    ]
    public SocketSettings SocketSettings {
      get {
        try {
          sbx200ae val = obj.a8();
          return val == null ? null : new SocketSettings(val);
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeSocketSettings() {
      return false;
    }

    /// <summary>
    /// Get-only; each read builds a new TLSSettings over obj.a7(), with null mapped to null.
    /// </summary>
    [
      Category("HTTPServer"),
      Description("Manages TLS layer settings."),
      Browsable(true),
      ReadOnly(true),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
    ]
    public TLSSettings TLSSettings {
      get {
        try {
          sbx200af val = obj.a7();
          return val == null ? null : new TLSSettings(val);
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeTLSSettings() {
      return false;
    }

    /// <summary>
    /// Reads build a new UserAccountList over obj.p(); failures in either direction surface as
    /// ZalreNoException.
    /// </summary>
    [
      Category("HTTPServer"),
      Description("Provides a list of registered users."),
      Browsable(false),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
    ]
    public UserAccountList Users {
      get {
        try {
          sbx200bn val = obj.p();
          return val == null ? null : new UserAccountList(val, false);
        }
        catch (sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
      set {
        try {
          // Same rule as ServerCertificates: null passes through, and any other value's underlying
          // object must cast to sbx200bn.
          obj.a(value == null ? null : (sbx200bn)value.GetUnderlyingObject());
        }
        catch (sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
    }

    /// <summary>
    /// Has no setter; it only reports what obj.ag() returns.
    /// </summary>
    [Category("HTTPServer"),
      Description("Indicates whether the server is active and is listening to new connections."),
      Browsable(false),
      DefaultValue(false),
      ReadOnly(true),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
    ]
    public bool Active {
      get {
        try {
          return obj.ag();
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
    }

    /// <summary>
    /// Forwards straight to obj, as do the other plain properties below; none of them adds
    /// validation of its own in this class.
    /// </summary>
    [Category("HTTPServer"),
      Description("Enables or disables keep-alive mode."),
      Browsable(true),
      DefaultValue(true)]
    public bool AllowKeepAlive {
      get {
        try {
          return obj.t();
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
      set {
        try {
          obj.a(value);
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
    }

    [Category("HTTPServer"),
      Description("Enables or disables basic authentication."),
      Browsable(true),
      DefaultValue(false)]
    public bool AuthBasic {
      get {
        try {
          return obj.u();
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
      set {
        try {
          obj.b(value);
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
    }

    [Category("HTTPServer"),
      Description("Enables or disables digest authentication."),
      Browsable(true),
      DefaultValue(false)]
    public bool AuthDigest {
      get {
        try {
          return obj.v();
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
      set {
        try {
          obj.c(value);
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
    }

    /// <summary>
    /// The value goes to obj without a check here; 20 is also what the constructor pushes.
    /// </summary>
    [Category("HTTPServer"),
      Description("Specifies digest expiration time for digest authentication."),
      Browsable(true),
      DefaultValue(20)]
    public int AuthDigestExpire {
      get {
        try {
          return obj.aa();
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
      set {
        try {
          obj.b(value);
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
    }

    /// <summary>
    /// Uses the same string overload of obj.h that the constructor uses for the realm default; the
    /// int overload belongs to SessionTimeout.
    /// </summary>
    [Category("HTTPServer"),
      Description("Specifies authentication realm for digest and NTLM authentication."),
      Browsable(true),
      DefaultValue("ZalreNo")]
    public string AuthRealm {
      get {
        try {
          return obj.s();
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
      set {
        try {
          obj.h(value);
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
    }

    /// <summary>
    /// Read-only, and it comes from a different member of obj than Port's getter does.
    /// </summary>
    [Category("HTTPServer"),
      Description("Indicates the bound listening port."),
      Browsable(false),
      DefaultValue(0),
      ReadOnly(true),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
    ]
    public int BoundPort {
      get {
        try {
          return obj.aq();
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
    }

    [Category("HTTPServer"),
      Description("The default compression level to use."),
      Browsable(true),
      DefaultValue(6)]
    public int CompressionLevel {
      get {
        try {
          return obj.ab();
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
      set {
        try {
          obj.c(value);
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
    }

    [Category("HTTPServer"),
      Description("The document root of the server."),
      Browsable(true),
      DefaultValue("")]
    public string DocumentRoot {
      get {
        try {
          return obj.q();
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
      set {
        try {
          obj.f(value);
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
    }

    /// <summary>
    /// The int from obj is cast to the enum without a range check, so a number outside the enum's
    /// members still comes back as that number; the setter passes the enum's underlying int.
    /// </summary>
    [Category("HTTPServer"),
      Description("Indicates the endpoint where the error originates from."),
      Browsable(false),
      DefaultValue(HttpserverErrorOrigins.eoLocal),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
    ]
    public HttpserverErrorOrigins ErrorOrigin {
      get {
        try {
          return (HttpserverErrorOrigins) obj.ba();
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
      set {
        try {
          obj.j((int) value);
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
    }

    /// <summary>
    /// Same unchecked int-to-enum cast as ErrorOrigin; the setter passes the underlying int to
    /// obj.k.
    /// </summary>
    [Category("HTTPServer"),
      Description("The severity of the error that happened."),
      Browsable(false),
      DefaultValue(HttpserverErrorSeverities.esWarning),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
    ]
    public HttpserverErrorSeverities ErrorSeverity {
      get {
        try {
          return (HttpserverErrorSeverities) obj.bb();
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
      set {
        try {
          obj.k((int) value);
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
    }

    /// <summary>
    /// Milliseconds, per its description: the constructor's 20000 is 20 seconds.
    /// </summary>
    [Category("HTTPServer"),
      Description("Specifies the handshake timeout in milliseconds."),
      Browsable(true),
      DefaultValue(20000)]
    public int HandshakeTimeout {
      get {
        try {
          return obj.a6();
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
      set {
        try {
          obj.i(value);
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
    }

    [Category("HTTPServer"),
      Description("The host to bind the listening port to."),
      Browsable(true),
      DefaultValue("")]
    public string Host {
      get {
        try {
          return obj.an();
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
      set {
        try {
          obj.i(value);
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
    }

    /// <summary>
    /// Reads use obj.ap(), but writes go through d on the sbx200bz view, the same path the
    /// constructor uses to set 80.
    /// </summary>
    [Category("HTTPServer"),
      Description("Specifies the port number to listen for connections on."),
      Browsable(true),
      DefaultValue(80)]
    public int Port {
      get {
        try {
          return obj.ap();
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
      set {
        try {
          ((sbx200bz)obj).d(value);
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
    }

    /// <summary>
    /// Together with PortRangeTo, this is set to 0 by the constructor.
    /// </summary>
    [Category("HTTPServer"),
      Description("Specifies the lower limit of the listening port range for incoming connections."),
      Browsable(true),
      DefaultValue(0)]
    public int PortRangeFrom {
      get {
        try {
          return obj.au();
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
      set {
        try {
          obj.f(value);
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
    }

    [Category("HTTPServer"),
      Description("Specifies the upper limit of the listening port range for incoming connections."),
      Browsable(true),
      DefaultValue(0)]
    public int PortRangeTo {
      get {
        try {
          return obj.av();
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
      set {
        try {
          obj.g(value);
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
    }

    /// <summary>
    /// Milliseconds, per its description: the constructor's 360000 is 6 minutes.
    /// </summary>
    [Category("HTTPServer"),
      Description("Specifies the default session timeout value in milliseconds."),
      Browsable(true),
      DefaultValue(360000)]
    public int SessionTimeout {
      get {
        try {
          return obj.ay();
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
      set {
        try {
          obj.h(value);
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
    }

    [Category("HTTPServer"),
      Description("The temporary path to use."),
      Browsable(true),
      DefaultValue("")]
    public string TempDir {
      get {
        try {
          return obj.r();
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
      set {
        try {
          obj.g(value);
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
    }

    [Category("HTTPServer"),
      Description("Enables chunked transfer."),
      Browsable(true),
      DefaultValue(false)]
    public bool UseChunkedTransfer {
      get {
        try {
          return obj.w();
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
      set {
        try {
          obj.d(value);
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
    }

    [Category("HTTPServer"),
      Description("Enables or disables server-side compression."),
      Browsable(true),
      DefaultValue(false)]
    public bool UseCompression {
      get {
        try {
          return obj.x();
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
      set {
        try {
          obj.e(value);
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
    }

    /// <summary>
    /// Shares the bool overload of obj.f with the constructor's default of false; DocumentRoot and
    /// PortRangeFrom use the string and int overloads of the same name.
    /// </summary>
    [Category("HTTPServer"),
      Description("Enables or disables the TLS requirement."),
      Browsable(true),
      DefaultValue(false)]
    public bool UseTLS {
      get {
        try {
          return obj.at();
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
      set {
        try {
          obj.f(value);
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
    }

    /// <summary>
    /// Its setter uses the string overload of obj.j, the same name that ErrorOrigin's setter uses
    /// with an int.
    /// </summary>
    [Category("HTTPServer"),
      Description("Specifies the web site name to use in the certificate."),
      Browsable(true),
      DefaultValue("ZalreNo")]
    public string WebsiteName {
      get {
        try {
          return obj.ao();
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
      set {
        try {
          obj.j(value);
        }
        catch (sbx200m e) {
          throw new ZalreNoHttpserverException(e);
        }
      }
    }

    /// <summary>
    /// Runs the license check once if the constructor did not set rtk_pass, then answers "NodeID"
    /// locally without touching the core object; every other key is forwarded, and core failures
    /// come back as ZalreNoHttpserverException.
    /// </summary>
    public string Config(string configurationString) {
      if (!rtk_pass) {
        sbx200b.a(602, typeof(Httpserver), rtk);
        rtk_pass = true;
      }
      // The match is exact and case-sensitive. This branch sits outside the try, so a failure in
      // sbx200c.a is not turned into ZalreNoHttpserverException.
      if (configurationString == "NodeID")
        return sbx200c.a();
      try {
        return obj.bn(configurationString);
      } catch (sbx200m ex) {
        throw new ZalreNoHttpserverException(ex);
      }
    }

    /// <summary>
    /// Passes the connection id and the forced flag through the sbx200bz view of obj, as PinClient
    /// does.
    /// </summary>
    public void DropClient(long connectionId, bool forced) {
      // Deferred guard shared by the public methods: while rtk_pass is false, sbx200b.a runs with
      // the current rtk first. It sits outside the try, so its exception reaches the caller
      // untranslated, and because the flag is set only after it returns, the next call retries.
      // Properties skip this guard.
      if (!rtk_pass) {
        sbx200b.a(602, typeof(Httpserver), rtk);
        rtk_pass = true;
      }
      try {
        ((sbx200bz)obj).a(connectionId, forced);
      } catch (sbx200m ex) {
        throw new ZalreNoHttpserverException(ex);
      }
    }

    /// <summary>
    /// Returns the array that obj.b gives for the connection, passed through without a copy.
    /// </summary>
    public byte[] GetRequestBytes(long connectionId) {
      if (!rtk_pass) {
        sbx200b.a(602, typeof(Httpserver), rtk);
        rtk_pass = true;
      }
      try {
        return obj.b(connectionId);
      } catch (sbx200m ex) {
        throw new ZalreNoHttpserverException(ex);
      }
    }

    /// <summary>
    /// Both the connection id and the header name go to obj unchanged, and its string is returned
    /// as is.
    /// </summary>
    public string GetRequestHeader(long connectionId, string headerName) {
      if (!rtk_pass) {
        sbx200b.a(602, typeof(Httpserver), rtk);
        rtk_pass = true;
      }
      try {
        return obj.c(connectionId, headerName);
      } catch (sbx200m ex) {
        throw new ZalreNoHttpserverException(ex);
      }
    }

    /// <summary>
    /// The caller supplies the output stream and keeps it; this method passes it to obj and neither
    /// opens nor closes it.
    /// </summary>
    public void GetRequestStream(long connectionId, Stream outputStream) {
      if (!rtk_pass) {
        sbx200b.a(602, typeof(Httpserver), rtk);
        rtk_pass = true;
      }
      try {
        obj.a(connectionId, outputStream);
      } catch (sbx200m ex) {
        throw new ZalreNoHttpserverException(ex);
      }
    }

    public string GetRequestString(long connectionId) {
      if (!rtk_pass) {
        sbx200b.a(602, typeof(Httpserver), rtk);
        rtk_pass = true;
      }
      try {
        return obj.c(connectionId);
      } catch (sbx200m ex) {
        throw new ZalreNoHttpserverException(ex);
      }
    }

    /// <summary>
    /// Returns obj's answer for the connection unchanged.
    /// </summary>
    public string GetRequestUsername(long connectionId) {
      if (!rtk_pass) {
        sbx200b.a(602, typeof(Httpserver), rtk);
        rtk_pass = true;
      }
      try {
        return obj.d(connectionId);
      } catch (sbx200m ex) {
        throw new ZalreNoHttpserverException(ex);
      }
    }

    /// <summary>
    /// Takes no connection id and returns one string from obj.
    /// </summary>
    public string ListClients() {
      if (!rtk_pass) {
        sbx200b.a(602, typeof(Httpserver), rtk);
        rtk_pass = true;
      }
      try {
        return obj.bj();
      } catch (sbx200m ex) {
        throw new ZalreNoHttpserverException(ex);
      }
    }

    /// <summary>
    /// Goes through the sbx200bz view of obj, like DropClient.
    /// </summary>
    public void PinClient(long connectionId) {
      if (!rtk_pass) {
        sbx200b.a(602, typeof(Httpserver), rtk);
        rtk_pass = true;
      }
      try {
        ((sbx200bz)obj).e(connectionId);
      } catch (sbx200m ex) {
        throw new ZalreNoHttpserverException(ex);
      }
    }

    /// <summary>
    /// The bytes and content type go to obj together in one call.
    /// </summary>
    public void SetResponseBytes(long connectionId, byte[] bytes, string contentType) {
      if (!rtk_pass) {
        sbx200b.a(602, typeof(Httpserver), rtk);
        rtk_pass = true;
      }
      try {
        obj.a(connectionId, bytes, contentType);
      } catch (sbx200m ex) {
        throw new ZalreNoHttpserverException(ex);
      }
    }

    /// <summary>
    /// Only the file name is passed here; this method does not open the file itself.
    /// </summary>
    public void SetResponseFile(long connectionId, string fileName, string contentType) {
      if (!rtk_pass) {
        sbx200b.a(602, typeof(Httpserver), rtk);
        rtk_pass = true;
      }
      try {
        obj.c(connectionId, fileName, contentType);
      } catch (sbx200m ex) {
        throw new ZalreNoHttpserverException(ex);
      }
    }

    /// <summary>
    /// Returns obj's bool result unchanged.
    /// </summary>
    public bool SetResponseHeader(long connectionId, string headerName, string value) {
      if (!rtk_pass) {
        sbx200b.a(602, typeof(Httpserver), rtk);
        rtk_pass = true;
      }
      try {
        return obj.a(connectionId, headerName, value);
      } catch (sbx200m ex) {
        throw new ZalreNoHttpserverException(ex);
      }
    }

    /// <summary>
    /// The status code is passed to obj without a range check here.
    /// </summary>
    public void SetResponseStatus(long connectionId, int statusCode) {
      if (!rtk_pass) {
        sbx200b.a(602, typeof(Httpserver), rtk);
        rtk_pass = true;
      }
      try {
        obj.a(connectionId, statusCode);
      } catch (sbx200m ex) {
        throw new ZalreNoHttpserverException(ex);
      }
    }

    /// <summary>
    /// closeStream is handed to obj along with the stream; this method does not touch the stream
    /// itself.
    /// </summary>
    public void SetResponseStream(long connectionId, Stream dataStream, bool closeStream, string contentType) {
      if (!rtk_pass) {
        sbx200b.a(602, typeof(Httpserver), rtk);
        rtk_pass = true;
      }
      try {
        obj.a(connectionId, dataStream, closeStream, contentType);
      } catch (sbx200m ex) {
        throw new ZalreNoHttpserverException(ex);
      }
    }

    /// <summary>
    /// The string and content type go to obj together in one call.
    /// </summary>
    public void SetResponseString(long connectionId, string dataStr, string contentType) {
      if (!rtk_pass) {
        sbx200b.a(602, typeof(Httpserver), rtk);
        rtk_pass = true;
      }
      try {
        obj.b(connectionId, dataStr, contentType);
      } catch (sbx200m ex) {
        throw new ZalreNoHttpserverException(ex);
      }
    }

    /// <summary>
    /// Runs the deferred guard, then obj.j() with no arguments; values assigned through the
    /// property setters are already in obj, because those setters forward immediately.
    /// </summary>
    public void Start() {
      if (!rtk_pass) {
        sbx200b.a(602, typeof(Httpserver), rtk);
        rtk_pass = true;
      }
      try {
        obj.j();
      } catch (sbx200m ex) {
        throw new ZalreNoHttpserverException(ex);
      }
    }

    /// <summary>
    /// Also runs the guard, so calling Stop first on an instance built without a key makes the
    /// sbx200b.a call too.
    /// </summary>
    public void Stop() {
      if (!rtk_pass) {
        sbx200b.a(602, typeof(Httpserver), rtk);
        rtk_pass = true;
      }
      try {
        obj.k();
      } catch (sbx200m ex) {
        throw new ZalreNoHttpserverException(ex);
      }
    }

    /// <summary>
    /// Each Fire* method calls its handler with this instance as sender and a freshly built args
    /// object.
    /// </summary>
    public delegate void OnAcceptHandler(object sender, HttpserverAcceptEventArgs e);
    public delegate void OnAuthAttemptHandler(object sender, HttpserverAuthAttemptEventArgs e);
    public delegate void OnCertificateValidateHandler(object sender, HttpserverCertificateValidateEventArgs e);
    public delegate void OnConnectHandler(object sender, HttpserverConnectEventArgs e);
    public delegate void OnCustomRequestHandler(object sender, HttpserverCustomRequestEventArgs e);
    public delegate void OnDataHandler(object sender, HttpserverDataEventArgs e);
    public delegate void OnDeleteRequestHandler(object sender, HttpserverDeleteRequestEventArgs e);
    public delegate void OnDisconnectHandler(object sender, HttpserverDisconnectEventArgs e);
    public delegate void OnErrorHandler(object sender, HttpserverErrorEventArgs e);
    public delegate void OnExternalSignHandler(object sender, HttpserverExternalSignEventArgs e);
    public delegate void OnFileErrorHandler(object sender, HttpserverFileErrorEventArgs e);
    public delegate void OnGetRequestHandler(object sender, HttpserverGetRequestEventArgs e);
    public delegate void OnHeadRequestHandler(object sender, HttpserverHeadRequestEventArgs e);
    public delegate void OnNotificationHandler(object sender, HttpserverNotificationEventArgs e);
    public delegate void OnOptionsRequestHandler(object sender, HttpserverOptionsRequestEventArgs e);
    public delegate void OnPatchRequestHandler(object sender, HttpserverPatchRequestEventArgs e);
    public delegate void OnPostRequestHandler(object sender, HttpserverPostRequestEventArgs e);
    public delegate void OnPutRequestHandler(object sender, HttpserverPutRequestEventArgs e);
    public delegate void OnSupercoreInterceptHandler(object sender, HttpserverSupercoreInterceptEventArgs e);
    public delegate void OnTLSEstablishedHandler(object sender, HttpserverTLSEstablishedEventArgs e);
    public delegate void OnTLSPSKHandler(object sender, HttpserverTLSPSKEventArgs e);
    public delegate void OnTLSShutdownHandler(object sender, HttpserverTLSShutdownEventArgs e);
    public delegate void OnTraceRequestHandler(object sender, HttpserverTraceRequestEventArgs e);

  }
}
