/*
 * Wraps an inner sbx200bz object as a designer-friendly component for a TLS server that accepts
 * client connections and passes received data back through events. The constructor builds the
 * inner object with this instance and a private lock object, then writes the default settings.
 * Every property and public method forwards to that object and rethrows its sbx200m errors as the
 * component's own exception types. Each Fire method turns a callback into a .NET event and writes
 * any handler answers back into single-element arrays. A runtime license string is taken at
 * construction or through RuntimeLicense; otherwise a deferred sbx200b.a call runs on the first
 * method call.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Security;
using System.Reflection.Emit;
using System.Runtime.Serialization.Formatters.Binary;

namespace nsoftware.ZalreNo {
  /// <summary>
  /// The Tlsserver class implements an embeddable TLS server which can accept simple connections and return the decrypted data back to the user.
  /// </summary>
  public class Tlsserver : IDisposable, sbx200bx, sbx200o {
    private static readonly object licenseManagerLock = new object();
    /// <summary>
    /// Static, so one value is shared by every instance; GetHttpContext returns it whenever it is
    /// non-null.
    /// </summary>
    private static object httpCtx = null;

    /// <summary>
    /// The inner object behind every property, method and Fire helper; it is created once in the
    /// constructor and released in MyDispose.
    /// </summary>
    private sbx200bz obj;
    /// <summary>
    /// A fresh lock object for each instance, handed to the inner object when it is built.
    /// </summary>
    private object syncObj;
    /// <summary>
    /// The runtime license string from the constructor or the RuntimeLicense setter; null when none
    /// was given.
    /// </summary>
    private string rtk;
    /// <summary>
    /// Set once the license step has run; each public method checks it and runs sbx200b.a only
    /// while it is false.
    /// </summary>
    private bool rtk_pass = false;
    /// <summary>
    /// Disposed and cleared in MyDispose when it is non-null.
    /// </summary>
    private System.ComponentModel.License lob = null;
      /// <summary>
      /// Always returns null, so GetHttpContext yields null unless httpCtx holds a value.
      /// </summary>
      private static object GetHttpContextBase() {
          return null;
      }
      /// <summary>
      /// Prefers the cached static value and falls back to GetHttpContextBase; any exception on
      /// this path is swallowed and gives null.
      /// </summary>
      private static object GetHttpContext() {
          try {
              if (httpCtx != null)
                  return httpCtx;
              return GetHttpContextBase();
          } catch {
              return null;
          }
      }

    /// <summary>
    /// One delegate for each public event; each receives this component as sender and an event-args
    /// object that its Fire method fills.
    /// </summary>
    public delegate void OnAcceptHandler(object sender, TlsserverAcceptEventArgs e);
    public delegate void OnCertificateValidateHandler(object sender, TlsserverCertificateValidateEventArgs e);
    public delegate void OnConnectHandler(object sender, TlsserverConnectEventArgs e);
    public delegate void OnDataHandler(object sender, TlsserverDataEventArgs e);
    public delegate void OnDisconnectHandler(object sender, TlsserverDisconnectEventArgs e);
    public delegate void OnErrorHandler(object sender, TlsserverErrorEventArgs e);
    public delegate void OnExternalSignHandler(object sender, TlsserverExternalSignEventArgs e);
    public delegate void OnNotificationHandler(object sender, TlsserverNotificationEventArgs e);
    public delegate void OnSupercoreInterceptHandler(object sender, TlsserverSupercoreInterceptEventArgs e);
    public delegate void OnTLSEstablishedHandler(object sender, TlsserverTLSEstablishedEventArgs e);
    public delegate void OnTLSPSKHandler(object sender, TlsserverTLSPSKEventArgs e);
    public delegate void OnTLSShutdownHandler(object sender, TlsserverTLSShutdownEventArgs e);

    /// <summary>
    /// Hidden from editors; forwards to the full constructor with no container and no license
    /// string.
    /// </summary>
    [EditorBrowsable( EditorBrowsableState.Never )]
    public Tlsserver() : this((IContainer)null, (string)null) {
    }
    /// <summary>
    /// Hidden from editors; forwards with no container, so the given license string takes the rtk
    /// branch of the full constructor.
    /// </summary>
    [EditorBrowsable( EditorBrowsableState.Never )]
    public Tlsserver(string rtk) : this((IContainer)null, rtk) {
    }

    /// <summary>
    /// Hidden from editors; registers with the container and passes no license string.
    /// </summary>
    [EditorBrowsable( EditorBrowsableState.Never )]
    public Tlsserver(IContainer container) : this(container, null) {
    }

/// <summary>
/// Registers with an optional container, builds the inner object and writes the defaults, then
/// settles the license path. Order matters: obj must exist before the license branches return
/// early, because every property and method dereferences it.
/// </summary>
public Tlsserver(IContainer container, string rtk) {
      // A null container is allowed and simply skips registration; otherwise the cast passes this
      // instance to IContainer.Add as a component.
      if (container != null) {
        container.Add(this as IComponent);
      }
    // sbx200e.a runs here with no argument, before the inner object exists; the license branch
    // below and the RuntimeLicense accessors call it again with a string.
    sbx200e.a();

    // An sbx200m thrown by any default below stops the remaining defaults and is swallowed, so
    // construction still succeeds; any other exception type propagates to the caller.
    try {
      syncObj = new object();
      obj = new sbx200bz(this, syncObj);
      // These values match the DefaultValue attributes on HandshakeTimeout, Host, Port,
      // PortRangeFrom, PortRangeTo, SessionTimeout, UseTLS and WebsiteName, and use the same
      // overloads their setters call. For example, 20000 ms is 20 seconds and 360000 ms is 6
      // minutes.
      obj.i(20000); // opt_HandshakeTimeout
      obj.i(""); // opt_Host
      obj.d(80); // opt_Port
      obj.f(0); // opt_PortRangeFrom
      obj.g(0); // opt_PortRangeTo
      obj.h(360000); // opt_SessionTimeout
      obj.f(false); // opt_UseTLS
      obj.j("ZalreNo"); // opt_WebsiteName

    } catch (sbx200m) {
      // ignore exceptions here
    }
    // When sbx200q.a() is true, no license string is needed: rtk stays null and the deferred step
    // in the methods never runs.
    if (sbx200q.a()) {
      rtk_pass = true;
      return;
    }
    // A supplied string is stored first and then given to sbx200b.a; rtk_pass is set only after
    // that call returns, so if it throws the constructor fails. When rtk is null the flag stays
    // false and the first method call runs sbx200b.a with a null rtk.
    if (rtk != null) {
      this.rtk = rtk;
        sbx200b.a( 851, typeof(Tlsserver), rtk);
      rtk_pass = true;
      sbx200e.a( rtk );
      return;
    }
    }

    /// <summary>
    /// Releases lob, then the inner object; both checks make a call on a partly built instance
    /// harmless.
    /// </summary>
    private void MyDispose() {
      if (lob != null) {
        lob.Dispose();
        lob = null;
      }
      if (obj != null){
        obj.Dispose();
      }
    }

    /// <summary>
    /// Hidden from the property grid, but its content is serialized by the designer, with an empty
    /// string as the default.
    /// </summary>
    [Description("Runtime license key (derived automatically from the development license).")]
    [Category("TLSServer")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [DefaultValue("")]
    public string RuntimeLicense {
      // A stored non-empty string is returned as is, without asking sbx200b again.
      get { if ((rtk != null) && rtk.Length > 0) {
          return rtk;
        } else {
            // When no string is stored, sbx200b.a is asked for one using the same 851 and type
            // arguments as the deferred method step. Any exception is discarded and rtk keeps
            // whatever value it had.
            try {
                int act = 0;
                rtk = sbx200b.a( 851, typeof(Tlsserver), ref act );
            } catch (Exception) {}
            // Only a non-empty result is passed on to sbx200e.a.
            if (!String.IsNullOrEmpty(rtk)) { sbx200e.a( rtk ); }
          // Never returns null: a missing string reads as "".
          if (rtk != null) {
            return rtk;
          } else {
            return "";
          }
        }
      }
      // Assignments of null or "" are ignored, so the earlier value remains.
      set {
        // "-" is the only value that clears the stored string; it also passes "" to sbx200e.a, so
        // the next read of RuntimeLicense asks sbx200b again.
        if (value == "-") {
          rtk = null;
          sbx200e.a( "" );
        } else if ((value != null) && value.Length > 0) {
          // A non-empty value replaces rtk but does not touch rtk_pass, so if the deferred step
          // has not run yet, it still runs on the next method call, now with this value.
          rtk = value;
          sbx200e.a( rtk );
        }
      }
    }

    /// <summary>
    /// Releases resources only for an explicit dispose; a call with false does nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
        if (disposing)
            MyDispose();
    }

    /// <summary>
    /// The public entry point: it runs the disposing path and then tells the GC that no
    /// finalization is needed.
    /// </summary>
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>Allows to work with underlying SBB component.</summary>
    [Description("Allows to work with underlying SBB component.")]
    public event OnSupercoreInterceptHandler OnSupercoreIntercept;
    /// <summary>
    /// Every Fire method below follows this pattern: return at once when no handler is subscribed;
    /// fill fresh event args, with Charset taken from obj.l(); and invoke the handlers. A handler
    /// exception is wrapped in sbx200m with code -1, reported through OnError when subscribed, and
    /// then passed to the inner object through its sbx200s interface. Hidden from editors with
    /// EditorBrowsable(Never).
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
      if (OnSupercoreIntercept != null) {
        TlsserverSupercoreInterceptEventArgs e = new TlsserverSupercoreInterceptEventArgs();
          // Each event args object gets its Charset from the inner object on every raise, so a
          // change in that value shows in the next event.
          e.Charset = obj.l();
        e._opId = opId;
        e._id = id;
        e._obj = sbbObj;

        
        // Handler exceptions do not reach the caller of this method; they go to OnError and to the
        // inner object instead.
        try {
          OnSupercoreIntercept(this, e);
        } catch (System.Exception ex) {
          // handle exception
            sbx200m _ex = new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
            // The error args carry the code and text from the wrapped exception; ConnectionID is
            // not set on this path.
            if (OnError != null) {
              TlsserverErrorEventArgs _e = new TlsserverErrorEventArgs();
              _e._ErrorCode = _ex.a();
              _e._Description = _ex.b();
              OnError(this, _e);
            }
            ((sbx200s)obj).a(_ex);
        }
      }
    }


    /// <summary>Reports an incoming connection.</summary>
    [Description("Reports an incoming connection.")]
    public event OnAcceptHandler OnAccept;
    /// <summary>
    /// accept is a one-element in/out array: element 0 supplies the starting decision and receives
    /// the handler's final choice. With no subscriber, the array is left untouched, so the caller's
    /// starting value decides.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireAccept(string remoteAddress, int remotePort, bool[] accept) {
      if (OnAccept != null) {
        TlsserverAcceptEventArgs e = new TlsserverAcceptEventArgs();
          e.Charset = obj.l();
        e._RemoteAddress = remoteAddress;
        e._RemotePort = remotePort;
        // Only element 0 is read; an empty array throws IndexOutOfRangeException before any
        // handler runs.
        e._Accept = accept[0];
        
        try {
          OnAccept(this, e);
        } catch (System.Exception ex) {
          // handle exception
            sbx200m _ex = new sbx200m(ex, -1, "An unhandled error occurred in the Accept event handler: " + ex.Message);
            if (OnError != null) {
              TlsserverErrorEventArgs _e = new TlsserverErrorEventArgs();
              _e._ErrorCode = _ex.a();
              _e._Description = _ex.b();
              OnError(this, _e);
            }
            ((sbx200s)obj).a(_ex);
        }
        // The write-back also happens after a handler exception has been reported. For example, a
        // handler that sets Accept to false and then throws still leaves false in accept[0].
        accept[0] = e._Accept;
      }
    }


    /// <summary>Fires when a client certificate needs to be validated.</summary>
    [Description("Fires when a client certificate needs to be validated.")]
    public event OnCertificateValidateHandler OnCertificateValidate;
    /// <summary>
    /// Same in/out array contract as FireAccept, keyed by connection ID instead of remote address
    /// and port.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireCertificateValidate(long connectionID, bool[] accept) {
      if (OnCertificateValidate != null) {
        TlsserverCertificateValidateEventArgs e = new TlsserverCertificateValidateEventArgs();
          e.Charset = obj.l();
        e._ConnectionID = connectionID;
        e._Accept = accept[0];
        
        try {
          OnCertificateValidate(this, e);
        } catch (System.Exception ex) {
          // handle exception
            sbx200m _ex = new sbx200m(ex, -1, "An unhandled error occurred in the CertificateValidate event handler: " + ex.Message);
            if (OnError != null) {
              TlsserverErrorEventArgs _e = new TlsserverErrorEventArgs();
              _e._ErrorCode = _ex.a();
              _e._Description = _ex.b();
              OnError(this, _e);
            }
            ((sbx200s)obj).a(_ex);
        }
        // The handler's verdict, or the unchanged starting value, is written back even when the
        // handler threw.
        accept[0] = e._Accept;
      }
    }


    /// <summary>Reports an accepted connection.</summary>
    [Description("Reports an accepted connection.")]
    public event OnConnectHandler OnConnect;
    /// <summary>
    /// Notification only: no value flows back to the caller.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireConnect(long connectionID, string remoteAddress, int remotePort) {
      if (OnConnect != null) {
        TlsserverConnectEventArgs e = new TlsserverConnectEventArgs();
          e.Charset = obj.l();
        e._ConnectionID = connectionID;
        e._RemoteAddress = remoteAddress;
        e._RemotePort = remotePort;
        
        try {
          OnConnect(this, e);
        } catch (System.Exception ex) {
          // handle exception
            sbx200m _ex = new sbx200m(ex, -1, "An unhandled error occurred in the Connect event handler: " + ex.Message);
            if (OnError != null) {
              TlsserverErrorEventArgs _e = new TlsserverErrorEventArgs();
              _e._ErrorCode = _ex.a();
              _e._Description = _ex.b();
              OnError(this, _e);
            }
            ((sbx200s)obj).a(_ex);
        }
      }
    }


    /// <summary>Supplies a data chunk received from a client.</summary>
    [Description("Supplies a data chunk received from a client.")]
    public event OnDataHandler OnData;
    /// <summary>
    /// The same byte array reference is placed in the event args without copying, so a handler that
    /// changes it changes the caller's buffer.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireData(long connectionID, byte[] buffer) {
      if (OnData != null) {
        TlsserverDataEventArgs e = new TlsserverDataEventArgs();
          e.Charset = obj.l();
        e._ConnectionID = connectionID;
        e._Buffer = buffer;
        
        try {
          OnData(this, e);
        } catch (System.Exception ex) {
          // handle exception
            sbx200m _ex = new sbx200m(ex, -1, "An unhandled error occurred in the Data event handler: " + ex.Message);
            if (OnError != null) {
              TlsserverErrorEventArgs _e = new TlsserverErrorEventArgs();
              _e._ErrorCode = _ex.a();
              _e._Description = _ex.b();
              OnError(this, _e);
            }
            ((sbx200s)obj).a(_ex);
        }
      }
    }


    /// <summary>Fires to report a disconnected client.</summary>
    [Description("Fires to report a disconnected client.")]
    public event OnDisconnectHandler OnDisconnect;
    /// <summary>
    /// Carries only the connection ID; no value is written back.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireDisconnect(long connectionID) {
      if (OnDisconnect != null) {
        TlsserverDisconnectEventArgs e = new TlsserverDisconnectEventArgs();
          e.Charset = obj.l();
        e._ConnectionID = connectionID;
        
        try {
          OnDisconnect(this, e);
        } catch (System.Exception ex) {
          // handle exception
            sbx200m _ex = new sbx200m(ex, -1, "An unhandled error occurred in the Disconnect event handler: " + ex.Message);
            if (OnError != null) {
              TlsserverErrorEventArgs _e = new TlsserverErrorEventArgs();
              _e._ErrorCode = _ex.a();
              _e._Description = _ex.b();
              OnError(this, _e);
            }
            ((sbx200s)obj).a(_ex);
        }
      }
    }


    /// <summary>Information about errors during data delivery.</summary>
    [Description("Information about errors during data delivery.")]
    public event OnErrorHandler OnError;
    /// <summary>
    /// Unlike the other Fire methods, an exception thrown here is not reported through OnError
    /// again, which avoids raising OnError from inside its own failure. It goes only to the inner
    /// object.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireError(long connectionID, int errorCode, string description) {
      if (OnError != null) {
        TlsserverErrorEventArgs e = new TlsserverErrorEventArgs();
          e.Charset = obj.l();
        e._ConnectionID = connectionID;
        e._ErrorCode = errorCode;
        e._Description = description;
        
        try {
          // These args carry the connection ID as well as the code and text, which the
          // wrapped-handler path in the other Fire methods leaves unset.
          OnError(this, e);
        } catch (System.Exception ex) {
          // handle exception
            sbx200m _ex = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
            ((sbx200s)obj).a(_ex);
        }
      }
    }


    /// <summary>Handles remote or external signing initiated by the server protocol.</summary>
    [Description("Handles remote or external signing initiated by the server protocol.")]
    public event OnExternalSignHandler OnExternalSign;
    /// <summary>
    /// Here the connection ID is a string, unlike the long IDs of the other events. signedData
    /// follows the one-element in/out array contract: element 0 is the starting result and receives
    /// the handler's output.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireExternalSign(string connectionID, string operationId, string hashAlgorithm, string pars, string data, string[] signedData) {
      if (OnExternalSign != null) {
        TlsserverExternalSignEventArgs e = new TlsserverExternalSignEventArgs();
          e.Charset = obj.l();
        e._ConnectionID = connectionID;
        e._OperationId = operationId;
        e._HashAlgorithm = hashAlgorithm;
        e._Pars = pars;
        e._Data = data;
        e._SignedData = signedData[0];
        
        try {
          OnExternalSign(this, e);
        } catch (System.Exception ex) {
          // handle exception
            sbx200m _ex = new sbx200m(ex, -1, "An unhandled error occurred in the ExternalSign event handler: " + ex.Message);
            if (OnError != null) {
              TlsserverErrorEventArgs _e = new TlsserverErrorEventArgs();
              _e._ErrorCode = _ex.a();
              _e._Description = _ex.b();
              OnError(this, _e);
            }
            ((sbx200s)obj).a(_ex);
        }
        // Whatever the handler left in SignedData, or the starting value, goes back to the caller
        // even after a handler exception.
        signedData[0] = e._SignedData;
      }
    }


    /// <summary>This event notifies the application about an underlying control flow event.</summary>
    [Description("This event notifies the application about an underlying control flow event.")]
    public event OnNotificationHandler OnNotification;
    /// <summary>
    /// Forwards an event ID and parameter as given; nothing is returned to the caller.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireNotification(string eventID, string eventParam) {
      if (OnNotification != null) {
        TlsserverNotificationEventArgs e = new TlsserverNotificationEventArgs();
          e.Charset = obj.l();
        e._EventID = eventID;
        e._EventParam = eventParam;
        
        try {
          OnNotification(this, e);
        } catch (System.Exception ex) {
          // handle exception
            sbx200m _ex = new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
            if (OnError != null) {
              TlsserverErrorEventArgs _e = new TlsserverErrorEventArgs();
              _e._ErrorCode = _ex.a();
              _e._Description = _ex.b();
              OnError(this, _e);
            }
            ((sbx200s)obj).a(_ex);
        }
      }
    }


    /// <summary>Reports the setup of a TLS session.</summary>
    [Description("Reports the setup of a TLS session.")]
    public event OnTLSEstablishedHandler OnTLSEstablished;
    /// <summary>
    /// Carries only the connection ID; no value is written back.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireTLSEstablished(long connectionID) {
      if (OnTLSEstablished != null) {
        TlsserverTLSEstablishedEventArgs e = new TlsserverTLSEstablishedEventArgs();
          e.Charset = obj.l();
        e._ConnectionID = connectionID;
        
        try {
          OnTLSEstablished(this, e);
        } catch (System.Exception ex) {
          // handle exception
            sbx200m _ex = new sbx200m(ex, -1, "An unhandled error occurred in the TLSEstablished event handler: " + ex.Message);
            if (OnError != null) {
              TlsserverErrorEventArgs _e = new TlsserverErrorEventArgs();
              _e._ErrorCode = _ex.a();
              _e._Description = _ex.b();
              OnError(this, _e);
            }
            ((sbx200s)obj).a(_ex);
        }
      }
    }


    /// <summary>Requests a pre-shared key for TLS-PSK.</summary>
    [Description("Requests a pre-shared key for TLS-PSK.")]
    public event OnTLSPSKHandler OnTLSPSK;
    /// <summary>
    /// PSK and ciphersuite are each one-element in/out arrays; both element 0 values are read
    /// before the handlers run, so either array being empty throws before any handler is called.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireTLSPSK(long connectionID, string identity, string[] PSK, string[] ciphersuite) {
      if (OnTLSPSK != null) {
        TlsserverTLSPSKEventArgs e = new TlsserverTLSPSKEventArgs();
          e.Charset = obj.l();
        e._ConnectionID = connectionID;
        e._Identity = identity;
        e._PSK = PSK[0];
        e._Ciphersuite = ciphersuite[0];
        
        try {
          OnTLSPSK(this, e);
        } catch (System.Exception ex) {
          // handle exception
            sbx200m _ex = new sbx200m(ex, -1, "An unhandled error occurred in the TLSPSK event handler: " + ex.Message);
            if (OnError != null) {
              TlsserverErrorEventArgs _e = new TlsserverErrorEventArgs();
              _e._ErrorCode = _ex.a();
              _e._Description = _ex.b();
              OnError(this, _e);
            }
            ((sbx200s)obj).a(_ex);
        }
        // Both answers are written back together, even if the handler threw, so a handler that set
        // only PSK leaves ciphersuite at its starting value.
        PSK[0] = e._PSK;
        ciphersuite[0] = e._Ciphersuite;
      }
    }


    /// <summary>Reports closure of a TLS session.</summary>
    [Description("Reports closure of a TLS session.")]
    public event OnTLSShutdownHandler OnTLSShutdown;
    /// <summary>
    /// Carries only the connection ID; no value is written back.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireTLSShutdown(long connectionID) {
      if (OnTLSShutdown != null) {
        TlsserverTLSShutdownEventArgs e = new TlsserverTLSShutdownEventArgs();
          e.Charset = obj.l();
        e._ConnectionID = connectionID;
        
        try {
          OnTLSShutdown(this, e);
        } catch (System.Exception ex) {
          // handle exception
            sbx200m _ex = new sbx200m(ex, -1, "An unhandled error occurred in the TLSShutdown event handler: " + ex.Message);
            if (OnError != null) {
              TlsserverErrorEventArgs _e = new TlsserverErrorEventArgs();
              _e._ErrorCode = _ex.a();
              _e._Description = _ex.b();
              OnError(this, _e);
            }
            ((sbx200s)obj).a(_ex);
        }
      }
    }


    /// <summary>Gets or sets an object that can be used to synchronize access to this component.</summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("Gets or sets an object that can be used to synchronize access to this component.")]
    public object SyncRoot {
      // Both accessors go straight to the inner object and skip the sbx200m translation used by
      // the other properties.
      get { return obj.du(); }
      set { obj.h(value); }
    }

    /// <summary>Provides access to external signing and DC parameters.</summary>
    [Description("Provides access to external signing and DC parameters.")]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Category("TLSServer")]
    [Browsable(true)]
    public ExternalCrypto ExternalCrypto {
      // Each read builds a new ExternalCrypto wrapper around the inner object's value, and null
      // passes through as null. Compare wrappers by their content, not by reference.
      get {
        try {
          sbx200aa retVal__ = this.obj.be();
          return retVal__ != null ? new ExternalCrypto( retVal__ ) : null;
        } catch (sbx200m ex__) {
          throw new ZalreNoTlsserverException(ex__);
        }
      }
    }

    /// <summary>
    /// Designers find this method by the ShouldSerialize naming pattern; returning false keeps the
    /// property out of generated code even though it is marked Content.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeExternalCrypto() {
      return false;
    }

    /// <summary>Populates the pinned client details.</summary>

    [Category("TLSServer")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [Browsable(false)]
    [Description("Populates the pinned client details.")]
    public TLSClientEntry PinnedClient {
      // Each read builds a new TLSClientEntry around the inner value, and null passes through.
      get {
        try {
          sbx200bm retVal__ = this.obj.bc();
          return retVal__ != null ? new TLSClientEntry( retVal__ ) : null;
        } catch (sbx200m ex__) {
          throw new ZalreNoTlsserverException(ex__);
        }
      }
    }

    /// <summary>
    /// Returning false keeps PinnedClient out of designer-generated code.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializePinnedClient() {
      return false;
    }

    /// <summary>Contains the certificate chain of the pinned client.</summary>
    [Description("Contains the certificate chain of the pinned client.")]
    [Category("TLSServer")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public CertificateList PinnedClientChain {
      // Passes true as the second CertificateList argument, where ServerCertificates passes false.
      // Errors surface as ZalreNoException rather than ZalreNoTlsserverException.
      get {
        try {
          sbx200t retVal__ = this.obj.bd();
          return retVal__ != null ? new CertificateList( retVal__, true, 0 ) : null;
        } catch (sbx200m ex__) {
          throw new ZalreNoException(ex__);
        }
      }
    }

    /// <summary>The server's TLS certificates.</summary>
    [Description("The server's TLS certificates.")]
    [Category("TLSServer")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public CertificateList ServerCertificates {
      // Each read builds a new CertificateList wrapper around the inner value.
      get {
        try {
          sbx200t retVal__ = this.obj.@as();
          return retVal__ != null ? new CertificateList( retVal__, false, 0 ) : null;
        } catch (sbx200m ex__) {
          throw new ZalreNoException(ex__);
        }
      }
      // The wrapper's underlying object is cast to sbx200t and handed over; assigning null passes
      // null to the inner object.
      set {
        try {
          this.obj.b(value != null ? (sbx200t)value.GetUnderlyingObject() : null);
        } catch (sbx200m ex__) {
          throw new ZalreNoException(ex__);
        }
      }
    }

    /// <summary>Manages network connection settings.</summary>
    [Description("Manages network connection settings.")]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Category("TLSServer")]
    [Browsable(true)]
    public SocketSettings SocketSettings {
      // Each read builds a new SocketSettings wrapper, and null passes through.
      get {
        try {
          sbx200ae retVal__ = this.obj.a8();
          return retVal__ != null ? new SocketSettings( retVal__ ) : null;
        } catch (sbx200m ex__) {
          throw new ZalreNoTlsserverException(ex__);
        }
      }
    }

    /// <summary>
    /// Returning false keeps SocketSettings out of designer-generated code.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeSocketSettings() {
      return false;
    }

    /// <summary>Manages TLS layer settings.</summary>
    [Description("Manages TLS layer settings.")]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Category("TLSServer")]
    [Browsable(true)]
    public TLSSettings TLSSettings {
      // Each read builds a new TLSSettings wrapper, and null passes through.
      get {
        try {
          sbx200af retVal__ = this.obj.a7();
          return retVal__ != null ? new TLSSettings( retVal__ ) : null;
        } catch (sbx200m ex__) {
          throw new ZalreNoTlsserverException(ex__);
        }
      }
    }

    /// <summary>
    /// Returning false keeps TLSSettings out of designer-generated code.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeTLSSettings() {
      return false;
    }

    /// <summary>Indicates whether the server is active and is listening to new connections.</summary>
    [Description("Indicates whether the server is active and is listening to new connections.")]
    [DefaultValue(false)]
    [Category("TLSServer")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [Browsable(false)]
    public bool Active {
      // Read-only; its value comes from the inner object on every read.
      get {
        try {
          return this.obj.ag();
        } catch (sbx200m ex__) {
          throw new ZalreNoTlsserverException(ex__);
        }
      }
    }

    /// <summary>Indicates the bound listening port.</summary>
    [Description("Indicates the bound listening port.")]
    [DefaultValue(0)]
    [Category("TLSServer")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [Browsable(false)]
    public int BoundPort {
      // Read-only; it is read live from the inner object each time.
      get {
        try {
          return this.obj.aq();
        } catch (sbx200m ex__) {
          throw new ZalreNoTlsserverException(ex__);
        }
      }
    }

    /// <summary>Indicates the endpoint where the error originates from.</summary>
    [Description("Indicates the endpoint where the error originates from.")]
    [DefaultValue(TlsserverErrorOrigins.eoLocal)]
    [Category("TLSServer")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public TlsserverErrorOrigins ErrorOrigin {
      get {
        try {
          // The int is cast straight to the enum, so a value with no named member passes through
          // unchanged.
          return (TlsserverErrorOrigins)(this.obj.ba());
        } catch (sbx200m ex__) {
          throw new ZalreNoTlsserverException(ex__);
        }
      }
      set {
        try {
          // The enum is passed on as its int value through the same j name that WebsiteName uses
          // with a string.
          this.obj.j((int)value);
        } catch (sbx200m ex__) {
          throw new ZalreNoTlsserverException(ex__);
        }
      }
    }

    /// <summary>The severity of the error that happened.</summary>
    [Description("The severity of the error that happened.")]
    [DefaultValue(TlsserverErrorSeverities.esWarning)]
    [Category("TLSServer")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public TlsserverErrorSeverities ErrorSeverity {
      get {
        try {
          // A plain int cast, so an unnamed value becomes an unnamed enum value rather than an
          // error.
          return (TlsserverErrorSeverities)(this.obj.bb());
        } catch (sbx200m ex__) {
          throw new ZalreNoTlsserverException(ex__);
        }
      }
      set {
        try {
          // Written as an int through the inner object's k overload.
          this.obj.k((int)value);
        } catch (sbx200m ex__) {
          throw new ZalreNoTlsserverException(ex__);
        }
      }
    }

    /// <summary>Specifies the handshake timeout in milliseconds.</summary>
    [Description("Specifies the handshake timeout in milliseconds.")]
    [DefaultValue(20000)]
    [Category("TLSServer")]
    [Browsable(true)]
    public int HandshakeTimeout {
      get {
        try {
          return this.obj.a6();
        } catch (sbx200m ex__) {
          throw new ZalreNoTlsserverException(ex__);
        }
      }
      set {
        try {
          // The value is passed through without validation here; any range rule is enforced by the
          // underlying object and reported as ZalreNoTlsserverException.
          this.obj.i(value);
        } catch (sbx200m ex__) {
          throw new ZalreNoTlsserverException(ex__);
        }
      }
    }

    /// <summary>The host to bind the listening port to.</summary>
    [Description("The host to bind the listening port to.")]
    [DefaultValue("")]
    [Browsable(true)]
    [Category("TLSServer")]
    public string Host {
      // Defaults to "" through the constructor.
      get {
        try {
          return this.obj.an();
        } catch (sbx200m ex__) {
          throw new ZalreNoTlsserverException(ex__);
        }
      }
      set {
        try {
          // Uses the string overload of i, while HandshakeTimeout uses the int overload of the
          // same name.
          this.obj.i(value);
        } catch (sbx200m ex__) {
          throw new ZalreNoTlsserverException(ex__);
        }
      }
    }

    /// <summary>Specifies the port number to listen for connections on.</summary>
    [Description("Specifies the port number to listen for connections on.")]
    [DefaultValue(80)]
    [Category("TLSServer")]
    [Browsable(true)]
    public int Port {
      // The constructor sets it to 80, matching its DefaultValue attribute.
      get {
        try {
          return this.obj.ap();
        } catch (sbx200m ex__) {
          throw new ZalreNoTlsserverException(ex__);
        }
      }
      set {
        try {
          this.obj.d(value);
        } catch (sbx200m ex__) {
          throw new ZalreNoTlsserverException(ex__);
        }
      }
    }

    /// <summary>Specifies the lower limit of the listening port range for incoming connections.</summary>
    [Description("Specifies the lower limit of the listening port range for incoming connections.")]
    [DefaultValue(0)]
    [Category("TLSServer")]
    [Browsable(true)]
    public int PortRangeFrom {
      // Together with PortRangeTo it defaults to 0 through the constructor.
      get {
        try {
          return this.obj.au();
        } catch (sbx200m ex__) {
          throw new ZalreNoTlsserverException(ex__);
        }
      }
      set {
        try {
          this.obj.f(value);
        } catch (sbx200m ex__) {
          throw new ZalreNoTlsserverException(ex__);
        }
      }
    }

    /// <summary>Specifies the upper limit of the listening port range for incoming connections.</summary>
    [Description("Specifies the upper limit of the listening port range for incoming connections.")]
    [DefaultValue(0)]
    [Category("TLSServer")]
    [Browsable(true)]
    public int PortRangeTo {
      // Written through the int overload of g; the constructor also writes 0 here.
      get {
        try {
          return this.obj.av();
        } catch (sbx200m ex__) {
          throw new ZalreNoTlsserverException(ex__);
        }
      }
      set {
        try {
          this.obj.g(value);
        } catch (sbx200m ex__) {
          throw new ZalreNoTlsserverException(ex__);
        }
      }
    }

    /// <summary>Specifies the default session timeout value in milliseconds.</summary>
    [Description("Specifies the default session timeout value in milliseconds.")]
    [DefaultValue(360000)]
    [Category("TLSServer")]
    [Browsable(true)]
    public int SessionTimeout {
      // Milliseconds; the default 360000 is 6 minutes.
      get {
        try {
          return this.obj.ay();
        } catch (sbx200m ex__) {
          throw new ZalreNoTlsserverException(ex__);
        }
      }
      set {
        try {
          // Uses the int overload of h, while SyncRoot's setter uses the object overload of the
          // same name.
          this.obj.h(value);
        } catch (sbx200m ex__) {
          throw new ZalreNoTlsserverException(ex__);
        }
      }
    }

    /// <summary>Enables or disables the TLS requirement.</summary>
    [Description("Enables or disables the TLS requirement.")]
    [DefaultValue(false)]
    [Category("TLSServer")]
    [Browsable(true)]
    public bool UseTLS {
      // Defaults to false through the constructor's bool call to f.
      get {
        try {
          return this.obj.at();
        } catch (sbx200m ex__) {
          throw new ZalreNoTlsserverException(ex__);
        }
      }
      set {
        try {
          // The bool overload of f; PortRangeFrom uses the int overload.
          this.obj.f(value);
        } catch (sbx200m ex__) {
          throw new ZalreNoTlsserverException(ex__);
        }
      }
    }

    /// <summary>Specifies the web site name to use in the certificate.</summary>
    [Description("Specifies the web site name to use in the certificate.")]
    [DefaultValue("ZalreNo")]
    [Category("TLSServer")]
    [Browsable(true)]
    public string WebsiteName {
      // Defaults to "ZalreNo", written in the constructor through the string overload of j.
      get {
        try {
          return this.obj.ao();
        } catch (sbx200m ex__) {
          throw new ZalreNoTlsserverException(ex__);
        }
      }
      set {
        try {
          this.obj.j(value);
        } catch (sbx200m ex__) {
          throw new ZalreNoTlsserverException(ex__);
        }
      }
    }

    /// <summary>Configures or queries individual framework properties.</summary>
    public string Config(string configurationString) {
      // Every public method begins with this deferred step: if neither the constructor nor an
      // earlier method has set rtk_pass, sbx200b.a runs with the current rtk. The flag is set only
      // after a normal return, so a throw here leaves it false and the next call tries again.
      if (!rtk_pass) { sbx200b.a( 851, typeof(Tlsserver), rtk ); rtk_pass = true; }
      // This exact, case-sensitive key is answered by sbx200c.a() and never reaches the inner
      // object.
      if (configurationString == "NodeID")
          return sbx200c.a();
      try {
        // Other configuration strings are passed through unchanged; errors from the underlying
        // object surface as ZalreNoTlsserverException.
        return this.obj.bn(configurationString);
      } catch (sbx200m ex__) {
        throw new ZalreNoTlsserverException(ex__);
      }
    }

    /// <summary>Disconnects a client.</summary>
    public void DropClient(long connectionId, bool forced) {
      // After the deferred license step, the ID and the forced flag go to the inner object
      // unchanged.
      if (!rtk_pass) { sbx200b.a( 851, typeof(Tlsserver), rtk ); rtk_pass = true; }
      try {
        this.obj.a(connectionId, forced);
      } catch (sbx200m ex__) {
        throw new ZalreNoTlsserverException(ex__);
      }
    }

    /// <summary>Returns currently connected clients.</summary>
    public string ListClients() {
      // Returns the inner object's string as is; this wrapper does not parse or split it.
      if (!rtk_pass) { sbx200b.a( 851, typeof(Tlsserver), rtk ); rtk_pass = true; }
      try {
        return this.obj.bj();
      } catch (sbx200m ex__) {
        throw new ZalreNoTlsserverException(ex__);
      }
    }

    /// <summary>Populates the pinned client information.</summary>
    public void PinClient(long connectionId) {
      // Passes the ID on unchanged, and any error surfaces as ZalreNoTlsserverException; the
      // wrapper does not change PinnedClient itself.
      if (!rtk_pass) { sbx200b.a( 851, typeof(Tlsserver), rtk ); rtk_pass = true; }
      try {
        this.obj.e(connectionId);
      } catch (sbx200m ex__) {
        throw new ZalreNoTlsserverException(ex__);
      }
    }

    /// <summary>Sends a buffer of data to client.</summary>
    public void SendData(long connectionID, byte[] buffer) {
      // The buffer reference goes to the inner object without copying.
      if (!rtk_pass) { sbx200b.a( 851, typeof(Tlsserver), rtk ); rtk_pass = true; }
      try {
        this.obj.at(connectionID, buffer);
      } catch (sbx200m ex__) {
        throw new ZalreNoTlsserverException(ex__);
      }
    }

    /// <summary>Checks whether the client is still available.</summary>
    public bool SendKeepAlive(long connectionId) {
      // Returns the inner object's result for this connection unchanged.
      if (!rtk_pass) { sbx200b.a( 851, typeof(Tlsserver), rtk ); rtk_pass = true; }
      try {
        return this.obj.au(connectionId);
      } catch (sbx200m ex__) {
        throw new ZalreNoTlsserverException(ex__);
      }
    }

    /// <summary>Sends the text to client.</summary>
    public void SendText(long connectionId, string text) {
      // The string goes through the @as overload that takes an ID; the ServerCertificates getter
      // uses the parameterless @as.
      if (!rtk_pass) { sbx200b.a( 851, typeof(Tlsserver), rtk ); rtk_pass = true; }
      try {
        this.obj.@as(connectionId, text);
      } catch (sbx200m ex__) {
        throw new ZalreNoTlsserverException(ex__);
      }
    }

    /// <summary>Starts the server.</summary>
    public void Start() {
      // Starts the inner object using the current property values, so settings such as Port or
      // UseTLS must be set before this call.
      if (!rtk_pass) { sbx200b.a( 851, typeof(Tlsserver), rtk ); rtk_pass = true; }
      try {
        this.obj.j();
      } catch (sbx200m ex__) {
        throw new ZalreNoTlsserverException(ex__);
      }
    }

    /// <summary>Shuts down the server.</summary>
    public void Stop() {
      // Like every other method, it runs the deferred license step first.
      if (!rtk_pass) { sbx200b.a( 851, typeof(Tlsserver), rtk ); rtk_pass = true; }
      try {
        this.obj.k();
      } catch (sbx200m ex__) {
        throw new ZalreNoTlsserverException(ex__);
      }
    }
  }
}
