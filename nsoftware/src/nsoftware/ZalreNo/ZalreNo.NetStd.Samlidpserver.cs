/*
 * Exposes a server component, whose settings cover sign-on and logout endpoints, user logins,
 * signing and encryption certificates and TLS, by forwarding every property and method to one
 * inner sbx200eo object held in obj. The constructor creates obj with this instance and a private
 * lock object, then pushes a fixed set of starting values through the same obj calls that the
 * property setters use. Each public method first runs a one-time check through sbx200b.a, guarded
 * by rtk_pass, and then forwards to obj. The Fire methods are the route by which obj raises the
 * public events. Exceptions thrown by event handlers are caught, reported through OnError when it
 * has a handler, and then handed back to obj.
 */
using System;
using System.IO;
using System.ComponentModel;

#pragma warning disable 1587

#pragma warning disable 1591

namespace nsoftware.ZalreNo {
	/// <summary>
	/// Thin wrapper: every property and method forwards to the inner object held in obj. Errors of
	/// type sbx200m from that object are rethrown as ZalreNoSamlidpserverException, or as
	/// ZalreNoException for the certificate lists.
	/// </summary>
	public class Samlidpserver : IDisposable, sbx200en, sbx200o {
		/// <summary>
		/// Enumerated type for the ErrorOrigin property.
		/// </summary>
		
          [Browsable(false)]
          public enum SamlidpserverErrorOrigins {
  			  /// <summary>
  			  /// Values are implicit, so eoLocal is 0, eoClient is 1 and eoServer is 2; the
  			  /// ErrorOrigin getter casts obj's int straight to this type.
  			  /// </summary>
  			  eoLocal,
  			  eoClient,
  			  eoServer,
        }

		
		/// <summary>
		/// Enumerated type for the ErrorSeverity property.
		/// </summary>
		
          [Browsable(false)]
          public enum SamlidpserverErrorSeverities {
  			  /// <summary>
  			  /// Implicit values again: esFatal is 0, esError is 1 and esWarning is 2, which is the
  			  /// value named by ErrorSeverity's DefaultValue attribute.
  			  /// </summary>
  			  esFatal,
  			  esError,
  			  esWarning,
        }

		
		/// <summary>
		/// Enumerated type for the PreferredSingleLogoutResponseBinding property.
		/// </summary>
		
          [Browsable(true)]
          public enum SamlidpserverPreferredSingleLogoutResponseBindings {
  			  /// <summary>
  			  /// These explicit numbers are what the property setter sends to obj as an int; the
  			  /// constructor's obj.c(3) call therefore starts the property at csbtRedirect.
  			  /// </summary>
  			  csbtRedirect = 3,
  			  csbtPOST = 4,
        }

		
		/// <summary>
		/// Enumerated type for the PreferredSingleSignOnResponseBinding property.
		/// </summary>
		
          [Browsable(true)]
          public enum SamlidpserverPreferredSingleSignOnResponseBindings {
  			  /// <summary>
  			  /// csbtPOST is pinned to 4, so csbtArtifact takes the next value, 5. The
  			  /// constructor's obj.b(4) call starts the property at csbtPOST, and csbtPOST casts to
  			  /// the same 4 in both binding enums.
  			  /// </summary>
  			  csbtPOST = 4,
  			  csbtArtifact,
        }

		/// <summary>
		/// Every property, method and Fire method dereferences this field; it is set once in the
		/// constructor and released in MyDispose.
		/// </summary>
		private sbx200eo obj;
		/// <summary>
		/// Lock object created in the constructor and handed to obj there; SyncRoot reads and
		/// writes through obj, not through this field.
		/// </summary>
		private object syncObj;
		
		/// <summary>
		/// Runtime key: null until it is passed to the constructor, assigned through
		/// RuntimeLicense, or fetched by the RuntimeLicense getter. Assigning "-" resets it to
		/// null.
		/// </summary>
		private string rtk;
		/// <summary>
		/// Once true, the sbx200b.a check in each public method is skipped for the rest of this
		/// instance's life. The constructor sets it when sbx200q.a() returns true or when a key is
		/// passed in; otherwise the first public method call sets it.
		/// </summary>
		private bool rtk_pass;
		
		private readonly static object licenseManagerLock = new object();
		private License lob = null;
		
		private static object httpCtx = null;
		private static object GetHttpContextBase() { return null; }
		/// <summary>
		/// Returns httpCtx when it is set and falls back to GetHttpContextBase otherwise; any
		/// exception from either path turns into a null result.
		/// </summary>
		private static object GetHttpContext() {
			try {
				return httpCtx ?? GetHttpContextBase();
			} catch {
				return null;
			}
		}    
		
		/// <summary>
		/// The three shorter constructors pass null for the missing container or key, so all setup
		/// happens in the four-argument overload.
		/// </summary>
		public Samlidpserver() : this(null, null) {}
		public Samlidpserver(string rtk) : this(null, rtk) {}
		public Samlidpserver(System.ComponentModel.IContainer container) : this(container, null) {}
		/// <summary>
		/// The order matters: obj must exist before the starting values are written, and the key is
		/// handled only after that.
		/// </summary>
		public Samlidpserver(System.ComponentModel.IContainer container, string rtk) {
			if (container != null) {
				container.Add(this as IComponent);
			}
			sbx200e.a();
			
			try {
				// syncObj is created first because obj's constructor takes it as its lock.
				syncObj = new object();
				obj = new sbx200eo(this, syncObj);
				
				      // Each call below matches a property setter, and its argument matches that
				      // property's DefaultValue attribute. For example, f(false) is AllowIDPSSO,
				      // f(string) is ArtifactResolutionService, a(80) is Port, and h and i are the
				      // two bindings lists. Overloads with the same letter reach different
				      // properties by argument type: d(3) is LoginAttemptsLimit, d(false) is
				      // SignAssertions and d(string) is SingleSignOnService. DefaultValue only
				      // guides the designer and does not set anything, so changing a default here
				      // also means changing the attribute.
				      obj.f(false);
      obj.f("/idp/ArtifactResolutionService");
      obj.g("/idp/AttributeQueryService");
      obj.k("HTML page code");
      obj.e(false);
      obj.a("");
      obj.j("/idpsso");
      obj.l("");
      // LoginAttemptsLimit starts at 3. The int calls c(3) and b(4) further down are the two
      // preferred-binding properties, set to csbtRedirect and csbtPOST.
      obj.d(3);
      obj.c("/idp/metadata");
      obj.a(80);
      obj.c(3);
      obj.b(4);
      obj.d(false);
      obj.a(false);
      obj.c(false);
      obj.e("/idp/SingleLogoutService");
      obj.h("+Artifact,+POST,+Redirect");
      obj.d("/idp/SingleSignOnService");
      obj.i("+Artifact,+POST,+Redirect");
      obj.b("");
      obj.b(false);
      			} catch (sbx200m) {
				;
			}
			
			// When sbx200q.a() returns true, the constructor ends here, so an rtk argument is
			// neither stored nor passed to sbx200e.a.
			if (sbx200q.a()) {
				this.rtk_pass = true;
				return;
			}
			
			// A key passed to the constructor is stored first and checked immediately. rtk_pass is
			// set only after sbx200b.a returns, and an exception from that check is not caught
			// here, so it leaves the constructor.
			if (rtk != null) {
				this.rtk = rtk;
				sbx200b.a(803, typeof(nsoftware.ZalreNo.Samlidpserver), rtk);
				this.rtk_pass = true;
				sbx200e.a(rtk);
			}
		}
	

		
		/// <summary>
		/// Releases lob, then obj. obj is disposed but not set to null, so members called
		/// afterwards still reach the disposed object.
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

	
		[DefaultValue("")]
		[Category("SAMLIdPServer")]
		[Description("Runtime license key (derived automatically from the development license).")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public string RuntimeLicense {
			// A cached non-empty key is returned at once. Otherwise the getter tries to fetch one
			// through the ref overload of sbx200b.a, and any exception from that fetch is
			// swallowed.
			get {
      if ((this.rtk != null) && (this.rtk.Length > 0)) {
				return this.rtk;
			}
				try {
					int st = 0;
					// st is passed by reference only to satisfy that overload; its value is not
					// read afterwards.
					this.rtk = sbx200b.a(803, typeof(nsoftware.ZalreNo.Samlidpserver), ref st);
				} catch (Exception) {
					;
				}
				// Only a non-empty fetched key is forwarded to sbx200e.a; a null or empty result
				// leaves that call out.
				if (!String.IsNullOrEmpty(this.rtk)) {
					sbx200e.a(this.rtk);
				}

			// Callers never get null from this getter: a missing key comes back as an empty
			// string.
			if (this.rtk != null) return this.rtk;
			return "";
			}
			// The getter does not touch rtk_pass, so reading or assigning this property does not
			// skip the per-method check.
			set { 
				// "-" is a reset marker: rtk becomes null and sbx200e.a receives an empty string,
				// so the next get tries a fresh fetch.
				if (value == "-") {
        this.rtk = null;
        sbx200e.a("");
				} else if ((value != null) && (value.Length > 0)) {
				this.rtk = value;
				sbx200e.a(this.rtk);
				}
			}
		}

		/// <summary>
		/// With disposing set to false nothing is released; only Dispose() passes true here.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				MyDispose();
			}
		}
	
		/// <summary>
		/// SuppressFinalize is called after cleanup so the runtime skips finalization of an object
		/// that is already released.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		///    Allows to work with underlying SBB component.
		/// </summary>
		[Description("Allows to work with underlying SBB component.")]
		public event OnSupercoreInterceptHandler OnSupercoreIntercept;
		/// <summary>
		/// Reports an incoming connection.
		/// </summary>
		[Description("Reports an incoming connection.")]
		public event OnAcceptHandler OnAccept;
		/// <summary>
		/// Reports an accepted connection.
		/// </summary>
		[Description("Reports an accepted connection.")]
		public event OnConnectHandler OnConnect;
		/// <summary>
		/// Fires to report a disconnected client.
		/// </summary>
		[Description("Fires to report a disconnected client.")]
		public event OnDisconnectHandler OnDisconnect;
		/// <summary>
		/// Information about errors during data delivery.
		/// </summary>
		[Description("Information about errors during data delivery.")]
		public event OnErrorHandler OnError;
		/// <summary>
		///    Handles remote or external signing initiated by the server protocol.
		/// </summary>
		[Description("Handles remote or external signing initiated by the server protocol.")]
		public event OnExternalSignHandler OnExternalSign;
		/// <summary>
		/// This event notifies the application about an underlying control flow event.
		/// </summary>
		[Description("This event notifies the application about an underlying control flow event.")]
		public event OnNotificationHandler OnNotification;
		/// <summary>
		///    This event is fired when the IdP server has closed a session.
		/// </summary>
		[Description("This event is fired when the IdP server has closed a session.")]
		public event OnSessionClosedHandler OnSessionClosed;
		/// <summary>
		///    This event is fired when a new session has been established.
		/// </summary>
		[Description("This event is fired when a new session has been established.")]
		public event OnSessionEstablishedHandler OnSessionEstablished;

		/// <summary>
		/// obj stores the value, so a value set here is what the getter returns. The private
		/// syncObj field is not changed by the setter.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Gets or sets an object that can be used to synchronize access to this component.")]
		public object SyncRoot {
			get { return obj.du(); }
			// obj is cast to sbx200s for this call, the same cast the Fire methods use to hand
			// handler errors back.
			set { ((sbx200s)this.obj).h(value); }
		}

		/// <summary>
		/// The first of nine Fire methods, which obj calls to raise the public events. Each one
		/// does nothing when no handler is attached. Each fills a fresh event-args object, whose
		/// Charset comes from obj.l(), and assigns its backing fields directly. If the handler
		/// throws, the exception is wrapped in an sbx200m with code -1, the wrapped error is
		/// reported through OnError when that event has a handler, and it is then handed back to
		/// obj.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
			if (OnSupercoreIntercept != null) {
				SamlidpserverSupercoreInterceptEventArgs e = new SamlidpserverSupercoreInterceptEventArgs();
				e.Charset = obj.l();
				e._opId = opId;
				e._id = id;
				e._obj = sbbObj;

				try {
					OnSupercoreIntercept.Invoke(this, e);
				} catch (Exception ex) {
					// Code -1 and the handler name in the message tell an OnError handler that the
					// failure came from user code in SupercoreIntercept, not from obj.
					sbx200m enx = new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
					if (OnError != null) {
						SamlidpserverErrorEventArgs ee = new SamlidpserverErrorEventArgs();
						ee._ErrorCode = enx.a();
						ee._Description = enx.b();
						OnError(this, ee);
					}
					((sbx200s)this.obj).a(enx);
				}
			}
		}
		/// <summary>
		/// accept is a one-element in/out slot: its current value seeds e._Accept and the handler's
		/// choice is written back into it. An empty array throws IndexOutOfRangeException before
		/// any handler runs.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireAccept(string remoteAddress, int remotePort, bool[] accept) {
			if (OnAccept != null) {
				SamlidpserverAcceptEventArgs e = new SamlidpserverAcceptEventArgs();
				e.Charset = obj.l();
				e._RemoteAddress = remoteAddress;
				e._RemotePort = remotePort;
				e._Accept = accept[0];

				try {
					OnAccept.Invoke(this, e);
				} catch (Exception ex) {
					sbx200m enx = new sbx200m(ex, -1, "An unhandled error occurred in the Accept event handler: " + ex.Message);
					if (OnError != null) {
						SamlidpserverErrorEventArgs ee = new SamlidpserverErrorEventArgs();
						ee._ErrorCode = enx.a();
						ee._Description = enx.b();
						OnError(this, ee);
					}
					((sbx200s)this.obj).a(enx);
				}
				// The write-back runs even after the handler threw, so whatever the handler set
				// before failing is what obj sees.
				accept[0] = e._Accept;
			}
		}
		/// <summary>
		/// No value flows back to the caller; the connection id, address and port only inform the
		/// handler.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireConnect(long connectionId, string remoteAddress, int remotePort) {
			if (OnConnect != null) {
				SamlidpserverConnectEventArgs e = new SamlidpserverConnectEventArgs();
				e.Charset = obj.l();
				e._ConnectionId = connectionId;
				e._RemoteAddress = remoteAddress;
				e._RemotePort = remotePort;

				try {
					OnConnect.Invoke(this, e);
				} catch (Exception ex) {
					sbx200m enx = new sbx200m(ex, -1, "An unhandled error occurred in the Connect event handler: " + ex.Message);
					if (OnError != null) {
						SamlidpserverErrorEventArgs ee = new SamlidpserverErrorEventArgs();
						ee._ErrorCode = enx.a();
						ee._Description = enx.b();
						OnError(this, ee);
					}
					((sbx200s)this.obj).a(enx);
				}
			}
		}
		/// <summary>
		/// Same pattern as FireConnect with only the connection id. The parameter is spelled
		/// connectionID here and connectionId in FireConnect.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireDisconnect(long connectionID) {
			if (OnDisconnect != null) {
				SamlidpserverDisconnectEventArgs e = new SamlidpserverDisconnectEventArgs();
				e.Charset = obj.l();
				e._ConnectionID = connectionID;

				try {
					OnDisconnect.Invoke(this, e);
				} catch (Exception ex) {
					sbx200m enx = new sbx200m(ex, -1, "An unhandled error occurred in the Disconnect event handler: " + ex.Message);
					if (OnError != null) {
						SamlidpserverErrorEventArgs ee = new SamlidpserverErrorEventArgs();
						ee._ErrorCode = enx.a();
						ee._Description = enx.b();
						OnError(this, ee);
					}
					((sbx200s)this.obj).a(enx);
				}
			}
		}
		/// <summary>
		/// Unlike the other Fire methods, a failing Error handler is not reported through OnError,
		/// since that would call the same handler that just threw. The wrapped exception goes
		/// straight to obj.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireError(int errorCode, string description) {
			if (OnError != null) {
				SamlidpserverErrorEventArgs e = new SamlidpserverErrorEventArgs();
				e.Charset = obj.l();
				e._ErrorCode = errorCode;
				e._Description = description;

				try {
					OnError(this, e);
				} catch (Exception ex) {
					sbx200m enx = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
					((sbx200s)this.obj).a(enx);
				}
			}
		}
		/// <summary>
		/// signedData works like the accept slot in FireAccept: element 0 seeds e._SignedData and
		/// the handler's result is copied back after the call, including after a handler exception.
		/// The other five strings are passed in one way only.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireExternalSign(string connectionID, string operationId, string hashAlgorithm, string pars, string data, string[] signedData) {
			if (OnExternalSign != null) {
				SamlidpserverExternalSignEventArgs e = new SamlidpserverExternalSignEventArgs();
				e.Charset = obj.l();
				e._ConnectionID = connectionID;
				e._OperationId = operationId;
				e._HashAlgorithm = hashAlgorithm;
				e._Pars = pars;
				e._Data = data;
				e._SignedData = signedData[0];

				try {
					OnExternalSign.Invoke(this, e);
				} catch (Exception ex) {
					sbx200m enx = new sbx200m(ex, -1, "An unhandled error occurred in the ExternalSign event handler: " + ex.Message);
					if (OnError != null) {
						SamlidpserverErrorEventArgs ee = new SamlidpserverErrorEventArgs();
						ee._ErrorCode = enx.a();
						ee._Description = enx.b();
						OnError(this, ee);
					}
					((sbx200s)this.obj).a(enx);
				}
				signedData[0] = e._SignedData;
			}
		}
		/// <summary>
		/// Event id and parameter are passed through unchanged; nothing is returned to obj.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireNotification(string eventID, string eventParam) {
			if (OnNotification != null) {
				SamlidpserverNotificationEventArgs e = new SamlidpserverNotificationEventArgs();
				e.Charset = obj.l();
				e._EventID = eventID;
				e._EventParam = eventParam;

				try {
					OnNotification.Invoke(this, e);
				} catch (Exception ex) {
					sbx200m enx = new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
					if (OnError != null) {
						SamlidpserverErrorEventArgs ee = new SamlidpserverErrorEventArgs();
						ee._ErrorCode = enx.a();
						ee._Description = enx.b();
						OnError(this, ee);
					}
					((sbx200s)this.obj).a(enx);
				}
			}
		}
		/// <summary>
		/// Same shape as FireDisconnect, for the session-closed event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireSessionClosed(long connectionID) {
			if (OnSessionClosed != null) {
				SamlidpserverSessionClosedEventArgs e = new SamlidpserverSessionClosedEventArgs();
				e.Charset = obj.l();
				e._ConnectionID = connectionID;

				try {
					OnSessionClosed.Invoke(this, e);
				} catch (Exception ex) {
					sbx200m enx = new sbx200m(ex, -1, "An unhandled error occurred in the SessionClosed event handler: " + ex.Message);
					if (OnError != null) {
						SamlidpserverErrorEventArgs ee = new SamlidpserverErrorEventArgs();
						ee._ErrorCode = enx.a();
						ee._Description = enx.b();
						OnError(this, ee);
					}
					((sbx200s)this.obj).a(enx);
				}
			}
		}
		/// <summary>
		/// Passes the connection id and the user name of the new session; nothing flows back.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireSessionEstablished(long connectionID, string username) {
			if (OnSessionEstablished != null) {
				SamlidpserverSessionEstablishedEventArgs e = new SamlidpserverSessionEstablishedEventArgs();
				e.Charset = obj.l();
				e._ConnectionID = connectionID;
				e._Username = username;

				try {
					OnSessionEstablished.Invoke(this, e);
				} catch (Exception ex) {
					sbx200m enx = new sbx200m(ex, -1, "An unhandled error occurred in the SessionEstablished event handler: " + ex.Message);
					if (OnError != null) {
						SamlidpserverErrorEventArgs ee = new SamlidpserverErrorEventArgs();
						ee._ErrorCode = enx.a();
						ee._Description = enx.b();
						OnError(this, ee);
					}
					((sbx200s)this.obj).a(enx);
				}
			}
		}








		/// <summary>
		/// The certificate used to encrypt the assertions.
		/// </summary>
		[Browsable(false)]
		[Description("The certificate used to encrypt the assertions.")]
      [Category("SAMLIdPServer")]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Certificate EncryptionCertificate {
			// Each get wraps obj.o()'s result in a new Certificate object, so two reads return
			// different wrapper instances. A null from obj stays null.
			get {
				try {
					sbx200v c = this.obj.o();
					return (c == null) ? null : new Certificate(c);
				} catch(sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
			// null is passed through to clear the certificate; any other value is unwrapped before
			// it reaches obj.
			set {
				try {
					this.obj.b(value == null ? null : value.Unwrap());
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}
		/// <summary>
		/// Called by the designer by the ShouldSerialize naming convention. It goes through the
		/// getter, so an sbx200m inside obj surfaces here as ZalreNoSamlidpserverException.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeEncryptionCertificate() {
			return EncryptionCertificate != null;
		}

		/// <summary>
		/// Provides access to external signing and DC parameters.
		/// </summary>
		[Browsable(true)]
		[Description("Provides access to external signing and DC parameters.")]
      [Category("SAMLIdPServer")]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
      [ReadOnly(true)]
		public ExternalCrypto ExternalCrypto {
			// Read-only: there is no setter. Callers change the settings through the returned
			// ExternalCrypto object, which is rebuilt from obj.a8() on every read.
			get {
				try {
					sbx200aa c = this.obj.a8();
					return (c == null) ? null : new ExternalCrypto(c);
				} catch(sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}
		/// <summary>
		/// Returning false keeps the designer from writing the property, matching the ReadOnly
		/// attribute.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeExternalCrypto() {
			return false; // ReadOnly
		}

		/// <summary>
		/// Specifies the metadata signing certificate.
		/// </summary>
		[Browsable(false)]
		[Description("Specifies the metadata signing certificate.")]
      [Category("SAMLIdPServer")]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Certificate MetaSigningCertificate {
			// Works like EncryptionCertificate, but reads obj.p() and writes through obj.c(...).
			get {
				try {
					sbx200v c = this.obj.p();
					return (c == null) ? null : new Certificate(c);
				} catch(sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
			set {
				try {
					this.obj.c(value == null ? null : value.Unwrap());
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeMetaSigningCertificate() {
			return MetaSigningCertificate != null;
		}

		/// <summary>
		/// The server&apos;s TLS certificates.
		/// </summary>
		[Browsable(false)]
		[Description("The server's TLS certificates.")]
      [Category("SAMLIdPServer")]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CertificateList ServerCertificates {
			// The list is rebuilt around obj.i()'s result on each read. Errors here surface as the
			// base ZalreNoException, not the class-specific type.
			get {
				try {
					sbx200t c = this.obj.i();
					return (c == null) ? null : new CertificateList(c, false, 0);
				} catch(sbx200m e) {
					// Unlike the single-certificate properties, the lists rethrow as the base
					// ZalreNoException.
					throw new ZalreNoException(e);
				}
			}
			// The list's underlying object is cast to sbx200t; if that cast fails, the
			// InvalidCastException is not caught, because the catch only handles sbx200m.
			set {
				try {
					this.obj.a(value == null ? null : (sbx200t)(value.GetUnderlyingObject()));
				} catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
		}

		/// <summary>
		/// The certificate to be used by the IdP&apos;s for signing.
		/// </summary>
		[Browsable(false)]
		[Description("The certificate to be used by the IdP's for signing.")]
      [Category("SAMLIdPServer")]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Certificate SigningCertificate {
			// Works like EncryptionCertificate, but reads obj.n() and writes through obj.a(...).
			get {
				try {
					sbx200v c = this.obj.n();
					return (c == null) ? null : new Certificate(c);
				} catch(sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
			set {
				try {
					this.obj.a(value == null ? null : value.Unwrap());
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSigningCertificate() {
			return SigningCertificate != null;
		}

		/// <summary>
		/// The signing certificate chain.
		/// </summary>
		[Browsable(false)]
		[Description("The signing certificate chain.")]
      [Category("SAMLIdPServer")]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CertificateList SigningChain {
			// Works like ServerCertificates, but reads obj.m() and writes through obj.b(...), with
			// the same cast and the same ZalreNoException rethrow.
			get {
				try {
					sbx200t c = this.obj.m();
					return (c == null) ? null : new CertificateList(c, false, 0);
				} catch(sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
			set {
				try {
					this.obj.b(value == null ? null : (sbx200t)(value.GetUnderlyingObject()));
				} catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
		}

		/// <summary>
		/// Manages network connection settings.
		/// </summary>
		[Browsable(true)]
		[Description("Manages network connection settings.")]
      [Category("SAMLIdPServer")]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
      [ReadOnly(true)]
		public SocketSettings SocketSettings {
			// Read-only wrapper around obj.a6(); changes are made through the returned object.
			get {
				try {
					sbx200ae c = this.obj.a6();
					return (c == null) ? null : new SocketSettings(c);
				} catch(sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSocketSettings() {
			return false; // ReadOnly
		}

		/// <summary>
		/// Manages TLS layer settings.
		/// </summary>
		[Browsable(true)]
		[Description("Manages TLS layer settings.")]
      [Category("SAMLIdPServer")]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
      [ReadOnly(true)]
		public TLSSettings TLSSettings {
			// Read-only wrapper around obj.a7(), built the same way as SocketSettings.
			get {
				try {
					sbx200af c = this.obj.a7();
					return (c == null) ? null : new TLSSettings(c);
				} catch(sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeTLSSettings() {
			return false; // ReadOnly
		}

   
		/// <summary>
		/// Tells whether the server is active and ready to process requests.
		/// </summary>
		[Browsable(false)]
		[Description("Tells whether the server is active and ready to process requests.")]
      [Category("SAMLIdPServer")]
      [DefaultValue(false)]
      [ReadOnly(true)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Active {
			// There is no setter; this value changes only through Start and Stop.
			get {
				try {
				return this.obj.c();
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}

		/// <summary>
		/// Specifies if IdP-initiated Single Sign-On (SSO) is allowed.
		/// </summary>
		[Browsable(true)]
		[Description("Specifies if IdP-initiated Single Sign-On (SSO) is allowed.")]
      [Category("SAMLIdPServer")]
      [DefaultValue(false)]
		public bool AllowIDPSSO {
			// The getter reads obj.ad(), while the setter shares the name f with the string setter
			// of ArtifactResolutionService and differs only by argument type.
			get {
				try {
				return this.obj.ad();
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
			set {
				try {
				this.obj.f(value);
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}

		/// <summary>
		/// The location of the artifact resolution service.
		/// </summary>
		[Browsable(true)]
		[Description("The location of the artifact resolution service.")]
      [Category("SAMLIdPServer")]
      [DefaultValue("/idp/ArtifactResolutionService")]
		public string ArtifactResolutionService {
			// Default "/idp/ArtifactResolutionService" comes from the constructor's obj.f(string)
			// call.
			get {
				try {
				return this.obj.v();
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
			set {
				try {
				this.obj.f(value);
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}

		/// <summary>
		/// The location of the AttributeQuery service.
		/// </summary>
		[Browsable(true)]
		[Description("The location of the AttributeQuery service.")]
      [Category("SAMLIdPServer")]
      [DefaultValue("/idp/AttributeQueryService")]
		public string AttributeQueryService {
			// Default "/idp/AttributeQueryService" comes from the constructor's obj.g call.
			get {
				try {
				return this.obj.w();
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
			set {
				try {
				this.obj.g(value);
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}

		/// <summary>
		/// Defines the default authentication template (login page).
		/// </summary>
		[Browsable(true)]
		[Description("Defines the default authentication template (login page).")]
      [Category("SAMLIdPServer")]
      [DefaultValue("HTML page code")]
		public string AuthFormTemplate {
			// The getter name is the C# keyword "as", so it has to be written as @as.
			get {
				try {
				return this.obj.@as();
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
			set {
				try {
				this.obj.k(value);
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}

		/// <summary>
		/// Specifies whether to encrypt assertions included into the IdP response.
		/// </summary>
		[Browsable(true)]
		[Description("Specifies whether to encrypt assertions included into the IdP response.")]
      [Category("SAMLIdPServer")]
      [DefaultValue(false)]
		public bool EncryptAssertions {
			// obj.e(bool) is the same call the constructor makes with false.
			get {
				try {
				return this.obj.ab();
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
			set {
				try {
				this.obj.e(value);
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}

		/// <summary>
		/// Indicates the endpoint where the error originates from.
		/// </summary>
		[Browsable(false)]
		[Description("Indicates the endpoint where the error originates from.")]
      [Category("SAMLIdPServer")]
      [DefaultValue(SamlidpserverErrorOrigins.eoLocal)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SamlidpserverErrorOrigins ErrorOrigin {
			// The int from obj is cast without a range check, so a value outside 0 to 2 comes back
			// as an unnamed enum value. A set sends the enum's int, for example 1 for eoClient.
			get {
				try {
				return (SamlidpserverErrorOrigins) this.obj.av();
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
			set {
				try {
				this.obj.f((int) value);
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}

		/// <summary>
		/// The severity of the error that happened.
		/// </summary>
		[Browsable(false)]
		[Description("The severity of the error that happened.")]
      [Category("SAMLIdPServer")]
      [DefaultValue(SamlidpserverErrorSeverities.esWarning)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SamlidpserverErrorSeverities ErrorSeverity {
			// Cast without a range check, like ErrorOrigin. The constructor never writes this
			// value, so its starting value is whatever obj holds.
			get {
				try {
				return (SamlidpserverErrorSeverities) this.obj.ay();
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
			set {
				try {
				this.obj.g((int) value);
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}

		/// <summary>
		/// Specifies the host address of the IdP server.
		/// </summary>
		[Browsable(true)]
		[Description("Specifies the host address of the IdP server.")]
      [Category("SAMLIdPServer")]
      [DefaultValue("")]
		public string Host {
			// Starts as an empty string, set by the constructor's obj.a("") call.
			get {
				try {
				return this.obj.d();
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
			set {
				try {
				this.obj.a(value);
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}

		/// <summary>
		/// Specifies the relative URL of the IdP-initiated SSO page.
		/// </summary>
		[Browsable(true)]
		[Description("Specifies the relative URL of the IdP-initiated SSO page.")]
      [Category("SAMLIdPServer")]
      [DefaultValue("/idpsso")]
		public string IDPSSOPage {
			// Default "/idpsso" comes from the constructor's obj.j call.
			get {
				try {
				return this.obj.aq();
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
			set {
				try {
				this.obj.j(value);
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}

		/// <summary>
		/// The content of the IdP-initiated SSO page.
		/// </summary>
		[Browsable(true)]
		[Description("The content of the IdP-initiated SSO page.")]
      [Category("SAMLIdPServer")]
      [DefaultValue("")]
		public string IDPSSOPageContent {
			// Starts empty, set by the constructor's obj.l("").
			get {
				try {
				return this.obj.au();
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
			set {
				try {
				this.obj.l(value);
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}

		/// <summary>
		/// The maximum number of login attempts.
		/// </summary>
		[Browsable(true)]
		[Description("The maximum number of login attempts.")]
      [Category("SAMLIdPServer")]
      [DefaultValue(3)]
		public int LoginAttemptsLimit {
			// Starts at 3 through the constructor's obj.d(3). Values are passed to obj without
			// checks here.
			get {
				try {
				return this.obj.at();
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
			set {
				try {
				this.obj.d(value);
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}

		/// <summary>
		/// The IdP&apos;s metadata location.
		/// </summary>
		[Browsable(true)]
		[Description("The IdP's metadata location.")]
      [Category("SAMLIdPServer")]
      [DefaultValue("/idp/metadata")]
		public string MetadataURL {
			// Default "/idp/metadata" comes from obj.c(string) in the constructor.
			get {
				try {
				return this.obj.q();
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
			set {
				try {
				this.obj.c(value);
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}

		/// <summary>
		/// The listening port number.
		/// </summary>
		[Browsable(true)]
		[Description("The listening port number.")]
      [Category("SAMLIdPServer")]
      [DefaultValue(80)]
		public int Port {
			// Starts at 80 through obj.a(80); the int overload of a is distinct from a(string) for
			// Host and a(bool) for SignMetadata.
			get {
				try {
				return this.obj.g();
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
			set {
				try {
				this.obj.a(value);
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}

		/// <summary>
		/// Specifies the preferred single logout response binding.
		/// </summary>
		[Browsable(true)]
		[Description("Specifies the preferred single logout response binding.")]
      [Category("SAMLIdPServer")]
      [DefaultValue(SamlidpserverPreferredSingleLogoutResponseBindings.csbtRedirect)]
		public SamlidpserverPreferredSingleLogoutResponseBindings PreferredSingleLogoutResponseBinding {
			// The setter sends 3 for csbtRedirect or 4 for csbtPOST. An int cast to this enum,
			// such as 0, reaches obj unchecked, and the getter can return such a value too.
			get {
				try {
				return (SamlidpserverPreferredSingleLogoutResponseBindings) this.obj.ap();
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
			set {
				try {
				this.obj.c((int) value);
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}

		/// <summary>
		/// Specifies preferred SSO response binding.
		/// </summary>
		[Browsable(true)]
		[Description("Specifies preferred SSO response binding.")]
      [Category("SAMLIdPServer")]
      [DefaultValue(SamlidpserverPreferredSingleSignOnResponseBindings.csbtPOST)]
		public SamlidpserverPreferredSingleSignOnResponseBindings PreferredSingleSignOnResponseBinding {
			// The setter sends 4 for csbtPOST or 5 for csbtArtifact through obj.b(int).
			get {
				try {
				return (SamlidpserverPreferredSingleSignOnResponseBindings) this.obj.ao();
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
			set {
				try {
				this.obj.b((int) value);
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}

		/// <summary>
		/// Specifies whether the assertions included in IdP responses should be signed.
		/// </summary>
		[Browsable(true)]
		[Description("Specifies whether the assertions included in IdP responses should be signed.")]
      [Category("SAMLIdPServer")]
      [DefaultValue(false)]
		public bool SignAssertions {
			// obj.d(bool) is the same call the constructor makes with false.
			get {
				try {
				return this.obj.aa();
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
			set {
				try {
				this.obj.d(value);
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}

		/// <summary>
		/// Specifies whether the IdP&apos;s metadata should be signed.
		/// </summary>
		[Browsable(true)]
		[Description("Specifies whether the IdP's metadata should be signed.")]
      [Category("SAMLIdPServer")]
      [DefaultValue(false)]
		public bool SignMetadata {
			// Shares obj.a's name with Host, Port and SigningCertificate; the bool overload is the
			// one used here.
			get {
				try {
				return this.obj.r();
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
			set {
				try {
				this.obj.a(value);
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}

		/// <summary>
		/// Specifies whether the IdP responses should be signed.
		/// </summary>
		[Browsable(true)]
		[Description("Specifies whether the IdP responses should be signed.")]
      [Category("SAMLIdPServer")]
      [DefaultValue(false)]
		public bool SignResponse {
			// Starts false through obj.c(false) in the constructor.
			get {
				try {
				return this.obj.x();
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
			set {
				try {
				this.obj.c(value);
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}

		/// <summary>
		/// The URL of the single logout service.
		/// </summary>
		[Browsable(true)]
		[Description("The URL of the single logout service.")]
      [Category("SAMLIdPServer")]
      [DefaultValue("/idp/SingleLogoutService")]
		public string SingleLogoutService {
			// Default "/idp/SingleLogoutService" comes from obj.e(string).
			get {
				try {
				return this.obj.u();
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
			set {
				try {
				this.obj.e(value);
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}

		/// <summary>
		/// Defines single logout service bindings.
		/// </summary>
		[Browsable(true)]
		[Description("Defines single logout service bindings.")]
      [Category("SAMLIdPServer")]
      [DefaultValue("+Artifact,+POST,+Redirect")]
		public string SingleLogoutServiceBindings {
			// The comma-separated "+Artifact,+POST,+Redirect" string is passed to obj as given,
			// with no parsing here.
			get {
				try {
				return this.obj.ag();
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
			set {
				try {
				this.obj.h(value);
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}

		/// <summary>
		/// The URL of the single sign-on service.
		/// </summary>
		[Browsable(true)]
		[Description("The URL of the single logout service.")]
      [Category("SAMLIdPServer")]
      [DefaultValue("/idp/SingleSignOnService")]
		public string SingleSignOnService {
			// Default "/idp/SingleSignOnService" comes from obj.d(string).
			get {
				try {
				return this.obj.t();
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
			set {
				try {
				this.obj.d(value);
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}

		/// <summary>
		/// Defines single sign-on service bindings.
		/// </summary>
		[Browsable(true)]
		[Description("Defines single sign-on service bindings.")]
      [Category("SAMLIdPServer")]
      [DefaultValue("+Artifact,+POST,+Redirect")]
		public string SingleSignOnServiceBindings {
			// Same default string as SingleLogoutServiceBindings, stored separately through obj.i.
			get {
				try {
				return this.obj.an();
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
			set {
				try {
				this.obj.i(value);
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}

		/// <summary>
		/// Specifies the base URL of this IdP server.
		/// </summary>
		[Browsable(true)]
		[Description("Specifies the base URL of this IdP server.")]
      [Category("SAMLIdPServer")]
      [DefaultValue("")]
		public string URL {
			// Starts empty through obj.b(""); the string overload of b is distinct from b(bool)
			// for UseTLS and b(int) for the SSO binding.
			get {
				try {
				return this.obj.e();
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
			set {
				try {
				this.obj.b(value);
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}

		/// <summary>
		/// Enables or disables the secure connection requirement.
		/// </summary>
		[Browsable(true)]
		[Description("Enables or disables the secure connection requirement.")]
      [Category("SAMLIdPServer")]
      [DefaultValue(false)]
		public bool UseTLS {
			// Starts false through obj.b(false) in the constructor.
			get {
				try {
				return this.obj.s();
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
			set {
				try {
				this.obj.b(value);
				} catch (sbx200m e) {
					throw new ZalreNoSamlidpserverException(e);
				}
			}
		}


		/// <summary>
		/// The int result is whatever obj.a(SPIndex, URL, relayState) returns, passed through
		/// unchanged.
		/// </summary>
		public int AddIdPSSOLink(int SPIndex, string URL, string relayState) {
			// The pattern repeated in every public method: if no check has passed yet, sbx200b.a
			// runs with the stored key and rtk_pass is set so later calls skip it. The check sits
			// outside the try, so an exception from it is not rewrapped, and rtk_pass stays false
			// so the next call checks again.
			if (!this.rtk_pass) {
				sbx200b.a(803, typeof(nsoftware.ZalreNo.Samlidpserver), this.rtk);
				this.rtk_pass = true;
			}
			try {
				return this.obj.a(SPIndex, URL, relayState);
			} catch (sbx200m e) {
				throw new ZalreNoSamlidpserverException(e);
			}
		}

		/// <summary>
		/// The login and password go to obj unchanged; no checks are made here.
		/// </summary>
		public void AddUser(string login, string password) {
			if (!this.rtk_pass) {
				sbx200b.a(803, typeof(nsoftware.ZalreNo.Samlidpserver), this.rtk);
				this.rtk_pass = true;
			}
			try {
				this.obj.a(login, password);
			} catch (sbx200m e) {
				throw new ZalreNoSamlidpserverException(e);
			}
		}

		/// <summary>
		/// Same as AddUser but with an e-mail argument, sent through the three-string overload of
		/// obj.a.
		/// </summary>
		public void AddUserWithEmail(string login, string email, string password) {
			if (!this.rtk_pass) {
				sbx200b.a(803, typeof(nsoftware.ZalreNo.Samlidpserver), this.rtk);
				this.rtk_pass = true;
			}
			try {
				this.obj.a(login, email, password);
			} catch (sbx200m e) {
				throw new ZalreNoSamlidpserverException(e);
			}
		}

		/// <summary>
		/// Forwards to obj.bc(); the one-time check still runs first if it has not passed yet.
		/// </summary>
		public void ClearUsers() {
			if (!this.rtk_pass) {
				sbx200b.a(803, typeof(nsoftware.ZalreNo.Samlidpserver), this.rtk);
				this.rtk_pass = true;
			}
			try {
				this.obj.bc();
			} catch (sbx200m e) {
				throw new ZalreNoSamlidpserverException(e);
			}
		}

		/// <summary>
		/// The one-time check runs before anything else, even for the special key below.
		/// </summary>
		public string Config(string configurationString) {
			if (!this.rtk_pass) {
				sbx200b.a(803, typeof(nsoftware.ZalreNo.Samlidpserver), this.rtk);
				this.rtk_pass = true;
			}
  // An exact, case-sensitive match on "NodeID" is answered by sbx200c.a() without reaching obj.
  // Any other string, including "nodeid", goes to obj.bn.
  if (configurationString == "NodeID") return sbx200c.a();
			try {
				return this.obj.bn(configurationString);
			} catch (sbx200m e) {
				throw new ZalreNoSamlidpserverException(e);
			}
		}

		/// <summary>
		/// The int result is passed through from obj.n(fileName).
		/// </summary>
		public int LoadSPMetadata(string fileName) {
			if (!this.rtk_pass) {
				sbx200b.a(803, typeof(nsoftware.ZalreNo.Samlidpserver), this.rtk);
				this.rtk_pass = true;
			}
			try {
				return this.obj.n(fileName);
			} catch (sbx200m e) {
				throw new ZalreNoSamlidpserverException(e);
			}
		}

		/// <summary>
		/// The index is passed to obj.i(int) without range checks here.
		/// </summary>
		public void RemoveIdPSSOLink(int index) {
			if (!this.rtk_pass) {
				sbx200b.a(803, typeof(nsoftware.ZalreNo.Samlidpserver), this.rtk);
				this.rtk_pass = true;
			}
			try {
				this.obj.i(index);
			} catch (sbx200m e) {
				throw new ZalreNoSamlidpserverException(e);
			}
		}

		/// <summary>
		/// The index goes to obj.h(int); any error from obj surfaces as
		/// ZalreNoSamlidpserverException.
		/// </summary>
		public void RemoveSP(int index) {
			if (!this.rtk_pass) {
				sbx200b.a(803, typeof(nsoftware.ZalreNo.Samlidpserver), this.rtk);
				this.rtk_pass = true;
			}
			try {
				this.obj.h(index);
			} catch (sbx200m e) {
				throw new ZalreNoSamlidpserverException(e);
			}
		}

		/// <summary>
		/// Forwards the login string to obj.o.
		/// </summary>
		public void RemoveUser(string login) {
			if (!this.rtk_pass) {
				sbx200b.a(803, typeof(nsoftware.ZalreNo.Samlidpserver), this.rtk);
				this.rtk_pass = true;
			}
			try {
				this.obj.o(login);
			} catch (sbx200m e) {
				throw new ZalreNoSamlidpserverException(e);
			}
		}

		/// <summary>
		/// Writes through obj.m(fileName); SaveMetadataToStream is the stream form.
		/// </summary>
		public void SaveMetadata(string fileName) {
			if (!this.rtk_pass) {
				sbx200b.a(803, typeof(nsoftware.ZalreNo.Samlidpserver), this.rtk);
				this.rtk_pass = true;
			}
			try {
				this.obj.m(fileName);
			} catch (sbx200m e) {
				throw new ZalreNoSamlidpserverException(e);
			}
		}

		/// <summary>
		/// The stream is passed to obj.a(Stream); this method does not close or dispose it.
		/// </summary>
		public void SaveMetadataToStream(Stream stream) {
			if (!this.rtk_pass) {
				sbx200b.a(803, typeof(nsoftware.ZalreNo.Samlidpserver), this.rtk);
				this.rtk_pass = true;
			}
			try {
				this.obj.a(stream);
			} catch (sbx200m e) {
				throw new ZalreNoSamlidpserverException(e);
			}
		}

		/// <summary>
		/// Forwards to obj.bd(); Active reads the resulting state through obj.c().
		/// </summary>
		public void Start() {
			if (!this.rtk_pass) {
				sbx200b.a(803, typeof(nsoftware.ZalreNo.Samlidpserver), this.rtk);
				this.rtk_pass = true;
			}
			try {
				this.obj.bd();
			} catch (sbx200m e) {
				throw new ZalreNoSamlidpserverException(e);
			}
		}

		/// <summary>
		/// Runs the one-time check too, so Stop as the first call on an instance triggers it.
		/// </summary>
		public void Stop() {
			if (!this.rtk_pass) {
				sbx200b.a(803, typeof(nsoftware.ZalreNo.Samlidpserver), this.rtk);
				this.rtk_pass = true;
			}
			try {
				this.obj.be();
			} catch (sbx200m e) {
				throw new ZalreNoSamlidpserverException(e);
			}
		}





		/// <summary>
		/// One delegate per public event; each Fire method passes this instance as sender.
		/// </summary>
		public delegate void OnSupercoreInterceptHandler(object sender, SamlidpserverSupercoreInterceptEventArgs e);
		public delegate void OnAcceptHandler(object sender, SamlidpserverAcceptEventArgs e);
		public delegate void OnConnectHandler(object sender, SamlidpserverConnectEventArgs e);
		public delegate void OnDisconnectHandler(object sender, SamlidpserverDisconnectEventArgs e);
		public delegate void OnErrorHandler(object sender, SamlidpserverErrorEventArgs e);
		public delegate void OnExternalSignHandler(object sender, SamlidpserverExternalSignEventArgs e);
		public delegate void OnNotificationHandler(object sender, SamlidpserverNotificationEventArgs e);
		public delegate void OnSessionClosedHandler(object sender, SamlidpserverSessionClosedEventArgs e);
		public delegate void OnSessionEstablishedHandler(object sender, SamlidpserverSessionEstablishedEventArgs e);

		
	}
	
}
	
#pragma warning restore 1591
#pragma warning restore 1587
