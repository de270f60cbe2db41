/*
 * Wraps one sbx200c6 object, created in the constructor and shared by every member, as a component
 * with properties, methods and events. Property getters and setters each forward to one member of
 * that object, wrap any returned inner object in a new wrapper, and rethrow sbx200m either as
 * ZalreNoOcspserverException or, for the list properties, as ZalreNoException. The public Fire
 * methods are hidden from editors and take plain values plus single-element arrays; they fill an
 * event-argument object, raise the matching event, report handler exceptions through OnError and
 * the inner object, and copy outputs back. Public methods run a one-time sbx200b.a check guarded
 * by rtk_pass before forwarding, and Dispose releases the inner object.
 */
namespace nsoftware.ZalreNo
{
	using System;
	using System.ComponentModel;

	/// <summary>
	/// Besides IDisposable it declares sbx200c5 and sbx200o, and it passes itself to sbx200c6 at
	/// construction, so the inner object holds a reference back to this instance for its whole
	/// life.
	/// </summary>
	public class Ocspserver : IDisposable, sbx200c5, sbx200o
	{

		#region Protected fields

		private static readonly Object licenseManagerLock = new Object();
		private static Object httpCtx = null;

		/// <summary>
		/// The single inner object behind every property, public method and Fire method; it is
		/// assigned only in the constructor, and MyDispose disposes it.
		/// </summary>
		private sbx200c6 obj;
		/// <summary>
		/// Handed to the sbx200c6 constructor together with this. SyncRoot reads and writes go
		/// through obj, not this field, so assigning SyncRoot never changes syncObj.
		/// </summary>
		private Object syncObj;
		/// <summary>
		/// Key string filled from the constructor argument, the RuntimeLicense setter or the
		/// getter's acquisition; whatever it holds at the first licensed call is what sbx200b.a
		/// receives.
		/// </summary>
		private string rtk;
		/// <summary>
		/// Once true, the public methods skip their sbx200b.a call. It is set by the constructor on
		/// either early return, or by the first public method call, and nothing here resets it.
		/// </summary>
		private bool rtk_pass;
		/// <summary>
		/// Disposed and cleared in MyDispose when it is not null.
		/// </summary>
		private System.ComponentModel.License lob;
		#endregion

		#region Context access

		private static Object GetHttpContextBase()
		{
			return null;
		}

		/// <summary>
		/// Returns httpCtx when it is set; otherwise it returns the base lookup's result, which is
		/// null. Any exception also yields null, so callers only ever see an object or null.
		/// </summary>
		private static Object GetHttpContext()
		{
			try
			{
				if (httpCtx != null)
					return httpCtx;
				else
					return GetHttpContextBase();
			}
			catch (Exception Ex)
			{
				return null;
			}
		}

		#endregion

		#region Constructor/destructor

		/// <summary>
		/// The three shorter constructors chain to the container-and-key form, passing null for the
		/// container or key they leave out.
		/// </summary>
		public Ocspserver() : this((string)null) { }

		public Ocspserver(string rtk) : this((System.ComponentModel.IContainer)null, rtk) { }

		public Ocspserver(System.ComponentModel.IContainer container) : this(container, (string)null) { }


		/// <summary>
		/// Steps run in a fixed order: add to the container, call sbx200e.a(), build the inner
		/// object and apply defaults, then settle the licensing state. The defaults must come after
		/// obj exists, and the license steps after the defaults.
		/// </summary>
		public Ocspserver(System.ComponentModel.IContainer container, string rtk) 
		{
			// A null container is allowed and simply skips registration.
			if (container != null)
			{
				container.Add(this as System.ComponentModel.IComponent);
			}
			// This runs before the inner object exists and sits outside the try, so anything it
			// throws leaves the constructor with obj still null.
			sbx200e.a();
			// The defaults set here mirror the DefaultValue attributes on the properties:
			// AuthBasic and AuthDigest false, AuthDigestExpire 20, AuthRealm and WebsiteName
			// "ZalreNo", Endpoint "/", Host "", Port 80, a port range of 0 to 0,
			// UpdatePeriod 86400 and UseTLS false. If these values change, the attributes must
			// change with them, or designer serialization will skip values that are not really
			// default.
			try {
				// syncObj must be created first because sbx200c6 receives it together with this.
				syncObj = new Object();
				obj = new sbx200c6(this, syncObj);
				obj.b(false);
				obj.c(false);
				// obj.b is called with a bool above and an int here. C# picks the overload by
				// argument type, so false reaches the setting the AuthBasic setter writes and 20
				// the one AuthDigestExpire writes. Changing a literal's type would route it to a
				// different setting without a compile error.
				obj.b(20);

				obj.h("ZalreNo");
				// a("/") is the string overload used by Endpoint, separate from a(86400) below,
				// which is the int overload used by UpdatePeriod.
				obj.a("/");
				obj.i("");
				((sbx200bz)obj).d(80);
				obj.f(0);
				obj.g(0);
				obj.a(86400);

				// f(false) is the bool overload that UseTLS uses, not the f(0) above that
				// PortRangeFrom uses. Likewise j("ZalreNo") next is WebsiteName's string overload,
				// while ErrorOrigin and Start call other j overloads.
				obj.f(false);
				obj.j("ZalreNo");
			}
			catch (sbx200m ex) {
			}

			// This point is reached even if a default call above threw sbx200m, because that catch
			// discards it. When sbx200q.a() returns true, rtk_pass is set and the constructor
			// returns before it reads the rtk argument, so that argument is neither stored nor
			// passed on.
			if (sbx200q.a())
			{
				rtk_pass = true;
				return;
			}
			
			// With a key, it is stored, checked by sbx200b.a with 915 and this type, marked as
			// passed and handed to sbx200e.a. If sbx200b.a throws, the constructor throws before
			// rtk_pass is set. With a null key, rtk_pass stays false, and the first public method
			// call runs the check with whatever rtk holds by then, for example a key assigned
			// through RuntimeLicense.
			if (rtk != null)
			{
				this.rtk = rtk;
				sbx200b.a(915, typeof(Ocspserver), rtk);
				rtk_pass = true;
				sbx200e.a(rtk);
				return;
			}

		}



		/// <summary>
		/// Called only from Dispose(true). lob is set to null after disposal, so a second Dispose
		/// skips it.
		/// </summary>
		private void MyDispose()
		{
			if (lob != null)
			{
				lob.Dispose();
				lob = null;
			}
			if (obj != null)
				obj.Dispose();
		}
		#endregion

		#region Properties

		[Browsable(false)]
		[DefaultValue("")]
		[Description("Runtime license key (derived automatically from the development license).")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("OCSPServer")]
		public string RuntimeLicense
		{
			// A stored non-empty key is returned at once. Otherwise sbx200b.a tries to produce
			// one, any exception is discarded, and a non-empty result is handed to sbx200e.a. For
			// example, with rtk null and an acquisition that returns null, the getter returns "".
			// Because a failed acquisition leaves rtk null, every later read tries again.
			get { 
				if (this.rtk != null && this.rtk.Length > 0)
					return rtk;

				// Attempt at-runtime acquisition
				try
				{
					int rtkLen = 0;
					// rtkLen is passed by reference; its value afterwards is not used here.
					rtk = sbx200b.a(915, typeof(Ocspserver), ref rtkLen);
				}
				catch (Exception exc)
				{ 
					/* Couldn't get key; ignore.*/
				}

				// An empty result skips sbx200e.a but is still returned as "" by the null check
				// below, and it also makes the next read try acquisition again, since the first
				// check needs a length above zero.
				if (!String.IsNullOrEmpty(rtk))
					sbx200e.a(rtk);

				// Return the one we acquired/we were passed, if any
				if (rtk != null)
					return rtk;

				return "";
			}
			// "-" is the only way to clear: it sets rtk to null and passes "" to sbx200e.a. Null
			// or "" is ignored, so assigning "" keeps the old key. rtk_pass is never touched here,
			// so a key set after the first licensed call is not rechecked by the public methods.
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

		#endregion

		#region Cleanup

		/// <summary>
		/// With disposing false nothing is released. A subclass that overrides this must call the
		/// base version, or MyDispose never runs.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				MyDispose();
			}
		}


		/// <summary>
		/// Routes through the virtual Dispose(bool) so that subclass overrides take part, then asks
		/// the runtime to skip finalization for this instance.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
		#endregion

		#region Events
		
		/// <summary>
		/// Each event has its own delegate type taking the sender and a matching event-args class;
		/// within this class they are raised only by the Fire methods below.
		/// </summary>
		public delegate void OnSupercoreInterceptHandler(object sender, OcspserverSupercoreInterceptEventArgs e);
		[Description("Allows to work with underlying SBB component.")]
		public event OnSupercoreInterceptHandler OnSupercoreIntercept;

		public delegate void OnAcceptHandler(object sender, OcspserverAcceptEventArgs e);
		[Description("Reports an incoming connection.")]
		public event OnAcceptHandler OnAccept;

		public delegate void OnAuthAttemptHandler(object sender, OcspserverAuthAttemptEventArgs e);
		[Description("Fires when a connected client makes an authentication attempt.")]
		public event OnAuthAttemptHandler OnAuthAttempt;

		public delegate void OnCertificateValidateHandler(object sender, OcspserverCertificateValidateEventArgs e);
		[Description("Fires when a client certificate needs to be validated.")]
		public event OnCertificateValidateHandler OnCertificateValidate;

		public delegate void OnConnectHandler(object sender, OcspserverConnectEventArgs e);
		[Description("Reports an accepted connection.")]
		public event OnConnectHandler OnConnect;

		public delegate void OnDisconnectHandler(object sender, OcspserverDisconnectEventArgs e);
		[Description("Fires to report a disconnected client.")]
		public event OnDisconnectHandler OnDisconnect;

		public delegate void OnErrorHandler(object sender, OcspserverErrorEventArgs e);
		[Description("Information about errors during data delivery.")]
		public event OnErrorHandler OnError;

		public delegate void OnExternalSignHandler(object sender, OcspserverExternalSignEventArgs e);
		[Description("Handles remote or external signing initiated by the server protocol.")]
		public event OnExternalSignHandler OnExternalSign;

		public delegate void OnNotificationHandler(object sender, OcspserverNotificationEventArgs e);
		[Description("This event notifies the application about an underlying control flow event.")]
		public event OnNotificationHandler OnNotification;

		public delegate void OnStatusRequestHandler(object sender, OcspserverStatusRequestEventArgs e);
		[Description("Requests a certificate status from the application.")]
		public event OnStatusRequestHandler OnStatusRequest;

		public delegate void OnTLSEstablishedHandler(object sender, OcspserverTLSEstablishedEventArgs e);
		[Description("Reports the setup of a TLS session.")]
		public event OnTLSEstablishedHandler OnTLSEstablished;

		public delegate void OnTLSPSKHandler(object sender, OcspserverTLSPSKEventArgs e);
		[Description("Requests a pre-shared key for TLS-PSK.")]
		public event OnTLSPSKHandler OnTLSPSK;

		public delegate void OnTLSShutdownHandler(object sender, OcspserverTLSShutdownEventArgs e);
		[Description("Reports closure of a TLS session.")]
		public event OnTLSShutdownHandler OnTLSShutdown;
		

		#endregion

		#region Synchronization

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Gets or sets an object that can be used to synchronize access to this component.")]
		public object SyncRoot
		{
			// Reads come from obj.du() and writes go through the sbx200s view of obj, so both
			// directions are handled by the inner object rather than a field here.
			get
			{
				return obj.du();
			}
			set
			{
				((sbx200s)obj).h(value);
			}
		}

		#endregion

		#region Event firing methods

		/// <summary>
		/// The shape below is shared by every Fire method. With no handler attached nothing
		/// happens. Otherwise the args get the current Charset from obj.l(), the handler runs, and
		/// any exception is wrapped in sbx200m with code -1 and a message naming the event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireSupercoreIntercept(int opId, String id, Object sbbObj)
		{
			if (OnSupercoreIntercept != null)
			{
				OcspserverSupercoreInterceptEventArgs args = new OcspserverSupercoreInterceptEventArgs();
				args.Charset=(obj).l();
				//convert input params to canonical representations
				args._opId = opId;
				args._id = id;
				// The SBB object is stored by reference, so the handler works on the same instance
				// the caller passed in.
				args._obj = sbbObj;
				try
				{
					OnSupercoreIntercept(this, args);
				}
				catch (Exception _ex)
				{
					sbx200m _sbex = new sbx200m(_ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + _ex.Message);
					// OnError, if attached, sees the failure before ((sbx200s)obj).a receives it.
					// Its args carry only the code and description from _sbex, with no Charset or
					// ConnectionId. A throw from the OnError handler here is not caught and leaves
					// this method.
					if (OnError != null)
					{
						OcspserverErrorEventArgs _errargs = new OcspserverErrorEventArgs();
						_errargs._ErrorCode = _sbex.a();
						_errargs._Description = _sbex.b();
						OnError(this, _errargs);
					}
					((sbx200s)obj).a((Exception)_sbex);
				}
			}
		}
		
		
		/// <summary>
		/// When a handler is attached, accept must be non-null with at least one element: element 0
		/// seeds _Accept and is overwritten afterwards. With no handler the array is neither read
		/// nor written. Example: accept = {true}, the handler sets _Accept to false, and accept[0]
		/// ends up false.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireAccept(string remoteAddress, int remotePort, bool[] accept)
		{
			if (OnAccept != null)
			{
				OcspserverAcceptEventArgs args = new OcspserverAcceptEventArgs();
				args.Charset=(obj).l();
				//convert input params to canonical representations
				args._RemoteAddress = remoteAddress;
				args._RemotePort = remotePort;
				args._Accept = accept[0];
				try
				{
					OnAccept(this, args);
				}
				catch (Exception _ex)
				{
					// The copy back into accept[0] runs after the catch, so a handler that changed
					// _Accept and then threw still has its change returned.
					sbx200m _sbex = new sbx200m(_ex, -1, "An unhandled error occurred in the Accept event handler: " + _ex.Message);
					if (OnError != null)
					{
						OcspserverErrorEventArgs _errargs = new OcspserverErrorEventArgs();
						_errargs._ErrorCode = _sbex.a();
						_errargs._Description = _sbex.b();
						OnError(this, _errargs);
					}
					((sbx200s)obj).a((Exception)_sbex);
				}
				//collect output params
				accept[0] = args._Accept;
			}
		}
		
		
		/// <summary>
		/// allow follows the same in/out rule as accept in FireAccept. The password string is
		/// placed in the args as given, so every handler of this event can read it.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireAuthAttempt(long connectionID, string username, string password, bool[] allow)
		{
			if (OnAuthAttempt != null)
			{
				OcspserverAuthAttemptEventArgs args = new OcspserverAuthAttemptEventArgs();
				args.Charset=(obj).l();
				//convert input params to canonical representations
				args._ConnectionID = connectionID;
				args._Username = username;
				args._Password = password;
				args._Allow = allow[0];
				try
				{
					OnAuthAttempt(this, args);
				}
				catch (Exception _ex)
				{
					sbx200m _sbex = new sbx200m(_ex, -1, "An unhandled error occurred in the AuthAttempt event handler: " + _ex.Message);
					if (OnError != null)
					{
						OcspserverErrorEventArgs _errargs = new OcspserverErrorEventArgs();
						_errargs._ErrorCode = _sbex.a();
						_errargs._Description = _sbex.b();
						OnError(this, _errargs);
					}
					((sbx200s)obj).a((Exception)_sbex);
				}
				//collect output params
				allow[0] = args._Allow;
			}
		}
		
		
		/// <summary>
		/// accept[0] is both the starting value and the returned decision, and it is read only when
		/// a handler exists.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireCertificateValidate(long connectionID, bool[] accept)
		{
			if (OnCertificateValidate != null)
			{
				OcspserverCertificateValidateEventArgs args = new OcspserverCertificateValidateEventArgs();
				args.Charset=(obj).l();
				//convert input params to canonical representations
				args._ConnectionID = connectionID;
				args._Accept = accept[0];
				try
				{
					OnCertificateValidate(this, args);
				}
				catch (Exception _ex)
				{
					sbx200m _sbex = new sbx200m(_ex, -1, "An unhandled error occurred in the CertificateValidate event handler: " + _ex.Message);
					if (OnError != null)
					{
						OcspserverErrorEventArgs _errargs = new OcspserverErrorEventArgs();
						_errargs._ErrorCode = _sbex.a();
						_errargs._Description = _sbex.b();
						OnError(this, _errargs);
					}
					((sbx200s)obj).a((Exception)_sbex);
				}
				//collect output params
				accept[0] = args._Accept;
			}
		}
		
		
		/// <summary>
		/// This event has no outputs, so nothing is copied back after the handler.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireConnect(long connectionID, string remoteAddress, int remotePort)
		{
			if (OnConnect != null)
			{
				OcspserverConnectEventArgs args = new OcspserverConnectEventArgs();
				args.Charset=(obj).l();
				//convert input params to canonical representations
				args._ConnectionID = connectionID;
				args._RemoteAddress = remoteAddress;
				args._RemotePort = remotePort;
				try
				{
					OnConnect(this, args);
				}
				catch (Exception _ex)
				{
					sbx200m _sbex = new sbx200m(_ex, -1, "An unhandled error occurred in the Connect event handler: " + _ex.Message);
					if (OnError != null)
					{
						OcspserverErrorEventArgs _errargs = new OcspserverErrorEventArgs();
						_errargs._ErrorCode = _sbex.a();
						_errargs._Description = _sbex.b();
						OnError(this, _errargs);
					}
					((sbx200s)obj).a((Exception)_sbex);
				}
			}
		}
		
		
		/// <summary>
		/// Like FireConnect, this method only reports; a handler cannot change anything it returns.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireDisconnect(long connectionID)
		{
			if (OnDisconnect != null)
			{
				OcspserverDisconnectEventArgs args = new OcspserverDisconnectEventArgs();
				args.Charset=(obj).l();
				//convert input params to canonical representations
				args._ConnectionID = connectionID;
				try
				{
					OnDisconnect(this, args);
				}
				catch (Exception _ex)
				{
					sbx200m _sbex = new sbx200m(_ex, -1, "An unhandled error occurred in the Disconnect event handler: " + _ex.Message);
					if (OnError != null)
					{
						OcspserverErrorEventArgs _errargs = new OcspserverErrorEventArgs();
						_errargs._ErrorCode = _sbex.a();
						_errargs._Description = _sbex.b();
						OnError(this, _errargs);
					}
					((sbx200s)obj).a((Exception)_sbex);
				}
			}
		}
		
		
		/// <summary>
		/// Unlike the other Fire methods, an exception from the OnError handler is not routed back
		/// to OnError, which would invoke the same handler again; it goes only to ((sbx200s)obj).a.
		/// These args also carry a connection ID, which the OnError args built in the other catch
		/// blocks never set.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireError(long connectionId, int errorCode, string description)
		{
			if (OnError != null)
			{
				OcspserverErrorEventArgs args = new OcspserverErrorEventArgs();
				args.Charset=(obj).l();
				//convert input params to canonical representations
				args._ConnectionId = connectionId;
				args._ErrorCode = errorCode;
				args._Description = description;
				try
				{
					OnError(this, args);
				}
				catch (Exception _ex)
				{
					sbx200m _sbex = new sbx200m(_ex, -1, "An unhandled error occurred in the Error event handler: " + _ex.Message);
					((sbx200s)obj).a((Exception)_sbex);
				}
			}
		}
		
		
		/// <summary>
		/// connectionID is a string here, while the other Fire methods use long. signedData[0]
		/// seeds _SignedData and receives the handler's value afterwards, even if the handler
		/// threw.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireExternalSign(string connectionID, string operationId, string hashAlgorithm, string pars, string data, string[] signedData)
		{
			if (OnExternalSign != null)
			{
				OcspserverExternalSignEventArgs args = new OcspserverExternalSignEventArgs();
				args.Charset=(obj).l();
				//convert input params to canonical representations
				args._ConnectionID = connectionID;
				args._OperationId = operationId;
				args._HashAlgorithm = hashAlgorithm;
				args._Pars = pars;
				args._Data = data;
				args._SignedData = signedData[0];
				try
				{
					OnExternalSign(this, args);
				}
				catch (Exception _ex)
				{
					sbx200m _sbex = new sbx200m(_ex, -1, "An unhandled error occurred in the ExternalSign event handler: " + _ex.Message);
					if (OnError != null)
					{
						OcspserverErrorEventArgs _errargs = new OcspserverErrorEventArgs();
						_errargs._ErrorCode = _sbex.a();
						_errargs._Description = _sbex.b();
						OnError(this, _errargs);
					}
					((sbx200s)obj).a((Exception)_sbex);
				}
				//collect output params
				signedData[0] = args._SignedData;
			}
		}
		
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireNotification(string eventID, string eventParam)
		{
			if (OnNotification != null)
			{
				OcspserverNotificationEventArgs args = new OcspserverNotificationEventArgs();
				args.Charset=(obj).l();
				//convert input params to canonical representations
				args._EventID = eventID;
				args._EventParam = eventParam;
				try
				{
					OnNotification(this, args);
				}
				catch (Exception _ex)
				{
					sbx200m _sbex = new sbx200m(_ex, -1, "An unhandled error occurred in the Notification event handler: " + _ex.Message);
					if (OnError != null)
					{
						OcspserverErrorEventArgs _errargs = new OcspserverErrorEventArgs();
						_errargs._ErrorCode = _sbex.a();
						_errargs._Description = _sbex.b();
						OnError(this, _errargs);
					}
					((sbx200s)obj).a((Exception)_sbex);
				}
			}
		}
		
		
		/// <summary>
		/// All five output arrays need at least one element when a handler is attached. Each
		/// element 0 seeds the args, and afterwards all five are overwritten from the args. For
		/// example, if the handler only sets _CertStatus, the other four come back with the values
		/// they went in with.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireStatusRequest(long connectionId, string hashAlgorithm, byte[] issuerNameHash, byte[] issuerKeyHash, byte[] certificateSerial, int[] certStatus, int[] reason, string[] revocationTime, string[] thisUpdate, string[] nextUpdate)
		{
			if (OnStatusRequest != null)
			{
				OcspserverStatusRequestEventArgs args = new OcspserverStatusRequestEventArgs();
				args.Charset=(obj).l();
				//convert input params to canonical representations
				args._ConnectionId = connectionId;
				args._HashAlgorithm = hashAlgorithm;
				args._IssuerNameHash = issuerNameHash;
				args._IssuerKeyHash = issuerKeyHash;
				// The three byte arrays are stored by reference, so a handler that edits their
				// contents changes the caller's arrays too.
				args._CertificateSerial = certificateSerial;
				args._CertStatus = certStatus[0];
				args._Reason = reason[0];
				args._RevocationTime = revocationTime[0];
				args._ThisUpdate = thisUpdate[0];
				args._NextUpdate = nextUpdate[0];
				try
				{
					OnStatusRequest(this, args);
				}
				catch (Exception _ex)
				{
					sbx200m _sbex = new sbx200m(_ex, -1, "An unhandled error occurred in the StatusRequest event handler: " + _ex.Message);
					if (OnError != null)
					{
						OcspserverErrorEventArgs _errargs = new OcspserverErrorEventArgs();
						_errargs._ErrorCode = _sbex.a();
						_errargs._Description = _sbex.b();
						OnError(this, _errargs);
					}
					((sbx200s)obj).a((Exception)_sbex);
				}
				//collect output params
				certStatus[0] = args._CertStatus;
				reason[0] = args._Reason;
				revocationTime[0] = args._RevocationTime;
				thisUpdate[0] = args._ThisUpdate;
				nextUpdate[0] = args._NextUpdate;
			}
		}
		
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireTLSEstablished(long connectionID)
		{
			if (OnTLSEstablished != null)
			{
				OcspserverTLSEstablishedEventArgs args = new OcspserverTLSEstablishedEventArgs();
				args.Charset=(obj).l();
				//convert input params to canonical representations
				args._ConnectionID = connectionID;
				try
				{
					OnTLSEstablished(this, args);
				}
				catch (Exception _ex)
				{
					sbx200m _sbex = new sbx200m(_ex, -1, "An unhandled error occurred in the TLSEstablished event handler: " + _ex.Message);
					if (OnError != null)
					{
						OcspserverErrorEventArgs _errargs = new OcspserverErrorEventArgs();
						_errargs._ErrorCode = _sbex.a();
						_errargs._Description = _sbex.b();
						OnError(this, _errargs);
					}
					((sbx200s)obj).a((Exception)_sbex);
				}
			}
		}
		
		
		/// <summary>
		/// PSK[0] and ciphersuite[0] are both in/out. The handler sees the incoming values first,
		/// and its final values replace them even when it throws.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireTLSPSK(long connectionID, string identity, string[] PSK, string[] ciphersuite)
		{
			if (OnTLSPSK != null)
			{
				OcspserverTLSPSKEventArgs args = new OcspserverTLSPSKEventArgs();
				args.Charset=(obj).l();
				//convert input params to canonical representations
				args._ConnectionID = connectionID;
				args._Identity = identity;
				args._PSK = PSK[0];
				args._Ciphersuite = ciphersuite[0];
				try
				{
					OnTLSPSK(this, args);
				}
				catch (Exception _ex)
				{
					sbx200m _sbex = new sbx200m(_ex, -1, "An unhandled error occurred in the TLSPSK event handler: " + _ex.Message);
					if (OnError != null)
					{
						OcspserverErrorEventArgs _errargs = new OcspserverErrorEventArgs();
						_errargs._ErrorCode = _sbex.a();
						_errargs._Description = _sbex.b();
						OnError(this, _errargs);
					}
					((sbx200s)obj).a((Exception)_sbex);
				}
				//collect output params
				PSK[0] = args._PSK;
				ciphersuite[0] = args._Ciphersuite;
			}
		}
		
		
		/// <summary>
		/// Same reporting-only shape as FireTLSEstablished, with no values copied back.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireTLSShutdown(long connectionID)
		{
			if (OnTLSShutdown != null)
			{
				OcspserverTLSShutdownEventArgs args = new OcspserverTLSShutdownEventArgs();
				args.Charset=(obj).l();
				//convert input params to canonical representations
				args._ConnectionID = connectionID;
				try
				{
					OnTLSShutdown(this, args);
				}
				catch (Exception _ex)
				{
					sbx200m _sbex = new sbx200m(_ex, -1, "An unhandled error occurred in the TLSShutdown event handler: " + _ex.Message);
					if (OnError != null)
					{
						OcspserverErrorEventArgs _errargs = new OcspserverErrorEventArgs();
						_errargs._ErrorCode = _sbex.a();
						_errargs._Description = _sbex.b();
						OnError(this, _errargs);
					}
					((sbx200s)obj).a((Exception)_sbex);
				}
			}
		}
		
		
		#endregion
		
		#region Public properties

		

		/// <summary>
		/// Each read builds a new CRLEntryInfoList around whatever obj.g() returns, so two reads
		/// never give the same wrapper reference.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Contains a list of revoked certificate entries.")]
		[Category("OCSPServer")]
		public CRLEntryInfoList BadEntries
		{
			get
			{
				try
				{
					sbx200c3 retval = obj.g();
					return retval == null ? null : new CRLEntryInfoList(retval, false, 0);
				}
				catch (sbx200m ex)
				{
					// The list properties wrap failures in ZalreNoException, while the
					// scalar properties use ZalreNoOcspserverException. Callers that catch
					// only one type will miss the other.
					throw new ZalreNoException(ex);
				}
			}
			// Null is forwarded as null. A list whose GetUnderlyingObject() is not an sbx200c3
			// throws InvalidCastException, which the sbx200m catch does not wrap.
			set {
				try
				{
					obj.b(value == null ? null : (sbx200c3)value.GetUnderlyingObject());
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoException(ex);
				}
			}
		}

		

		/// <summary>
		/// Returns a new Certificate wrapper on each read, or null when obj.c() returns null.
		/// </summary>
		[Description("The CA certificate.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("OCSPServer")]
		public Certificate CACertificate
		{
			get
			{
				try
				{
					sbx200v retval = obj.c();
					return retval == null ? null : new Certificate(retval);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
			set {
				try
				{
					// The setter sends value.Unwrap(), or null, to obj.d.
					obj.d(value == null ? null : value.Unwrap());
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
		}

		/// <summary>
		/// The designer finds ShouldSerialize methods by name through reflection, so private is
		/// enough. This one reads the getter, so an sbx200m there surfaces as
		/// ZalreNoOcspserverException during serialization.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeCACertificate() {
			return CACertificate != null;
		}

		/// <summary>
		/// A read-only property; each read wraps obj.be() in a new ExternalCrypto, so settings are
		/// changed through the returned object.
		/// </summary>
		[Description("Provides access to external signing and DC parameters.")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("OCSPServer")]
		[ReadOnly(true)]
		public ExternalCrypto ExternalCrypto
		{
			get
			{
				try
				{
					sbx200aa retval = obj.be();
					return retval == null ? null : new ExternalCrypto(retval);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
		}

		/// <summary>
		/// Always false, unlike the certificate properties, whose result depends on the value.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeExternalCrypto() {
			return false;
		}

		/// <summary>
		/// The setter uses the sbx200c3 overload of obj.a, while BadEntries uses obj.b. The two
		/// lists differ only by that overload choice.
		/// </summary>
		[Description("Contains a list of valid and active certificate entries.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("OCSPServer")]
		public CRLEntryInfoList GoodEntries
		{
			get
			{
				try
				{
					sbx200c3 retval = obj.e();
					return retval == null ? null : new CRLEntryInfoList(retval, false, 0);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoException(ex);
				}
			}
			set {
				try
				{
					obj.a(value == null ? null : (sbx200c3)value.GetUnderlyingObject());
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoException(ex);
				}
			}
		}

		

		/// <summary>
		/// The setter uses the sbx200t overload of obj.a, so the argument's cast type decides which
		/// list is written.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("A collection of certificates to be imported.")]
		[Browsable(false)]
		[Category("OCSPServer")]
		public CertificateList PinnedCerts
		{
			get
			{
				try
				{
					sbx200t retval = obj.d();
					return retval == null ? null : new CertificateList(retval, false, 0);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoException(ex);
				}
			}
			set {
				try
				{
					obj.a(value == null ? null : (sbx200t)value.GetUnderlyingObject());
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoException(ex);
				}
			}
		}

		/// <summary>
		/// Read-only; each read wraps obj.bc() in a new TLSClientEntry, or gives null.
		/// </summary>
		[Description("Populates the pinned client details.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("OCSPServer")]
		[ReadOnly(true)]
		public TLSClientEntry PinnedClient
		{
			get
			{
				try
				{
					sbx200bm retval = obj.bc();
					return retval == null ? null : new TLSClientEntry(retval);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializePinnedClient() {
			return false;
		}

		/// <summary>
		/// The only list getter that builds its wrapper with true as the second argument where the
		/// others pass false. It has no setter.
		/// </summary>
		[Description("Contains the certificate chain of the pinned client.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("OCSPServer")]
		public CertificateList PinnedClientChain
		{
			get
			{
				try
				{
					sbx200t retval = obj.bd();
					return retval == null ? null : new CertificateList(retval, true, 0);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoException(ex);
				}
			}
		}

		

		/// <summary>
		/// obj.@as uses the @ prefix because as is a C# keyword. The setter uses the sbx200t
		/// overload of obj.b, not the one BadEntries uses.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("The server's TLS certificates.")]
		[Browsable(false)]
		[Category("OCSPServer")]
		public CertificateList ServerCertificates
		{
			get
			{
				try
				{
					sbx200t retval = obj.@as();
					return retval == null ? null : new CertificateList(retval, false, 0);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoException(ex);
				}
			}
			set {
				try
				{
					obj.b(value == null ? null : (sbx200t)value.GetUnderlyingObject());
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoException(ex);
				}
			}
		}

		/// <summary>
		/// The getter reads obj.b() and the setter writes through obj.c, two more overload sets
		/// shared with settings of other types.
		/// </summary>
		[Description("The certificate to use for signing.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("OCSPServer")]
		public Certificate SigningCertificate
		{
			get
			{
				try
				{
					sbx200v retval = obj.b();
					return retval == null ? null : new Certificate(retval);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
			set {
				try
				{
					obj.c(value == null ? null : value.Unwrap());
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSigningCertificate() {
			return SigningCertificate != null;
		}

		/// <summary>
		/// A read-only wrapper around obj.a8(), rebuilt on each read; changes are made on the
		/// returned object.
		/// </summary>
		[Description("Manages network connection settings.")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("OCSPServer")]
		[ReadOnly(true)]
		public SocketSettings SocketSettings
		{
			get
			{
				try
				{
					sbx200ae retval = obj.a8();
					return retval == null ? null : new SocketSettings(retval);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSocketSettings() {
			return false;
		}

		/// <summary>
		/// A read-only wrapper around obj.a7(), rebuilt on each read in the same way as
		/// SocketSettings.
		/// </summary>
		[Description("Manages TLS layer settings.")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("OCSPServer")]
		[ReadOnly(true)]
		public TLSSettings TLSSettings
		{
			get
			{
				try
				{
					sbx200af retval = obj.a7();
					return retval == null ? null : new TLSSettings(retval);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeTLSSettings() {
			return false;
		}

		/// <summary>
		/// The setter uses the sbx200bn overload of obj.a. A list of another underlying type throws
		/// InvalidCastException, which is not wrapped.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Provides a list of registered users.")]
		[Browsable(false)]
		[Category("OCSPServer")]
		public UserAccountList Users
		{
			get
			{
				try
				{
					sbx200bn retval = obj.p();
					return retval == null ? null : new UserAccountList(retval, false, 0);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoException(ex);
				}
			}
			set {
				try
				{
					obj.a(value == null ? null : (sbx200bn)value.GetUnderlyingObject());
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoException(ex);
				}
			}
		}

		/// <summary>
		/// Read-only; the value comes straight from obj.ag().
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(false)]
		[Description("Indicates whether the server is active and is listening to new connections.")]
		[ReadOnly(true)]
		[Browsable(false)]
		[Category("OCSPServer")]
		public bool Active
		{
			get
			{
				try
				{
					return obj.ag();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
		}

		/// <summary>
		/// The setter's obj.b(bool) is the same call the constructor makes with false for its
		/// default.
		/// </summary>
		[Description("Enables or disables basic authentication.")]
		[Browsable(true)]
		[DefaultValue(false)]
		[Category("OCSPServer")]
		public bool AuthBasic
		{
			get
			{
				try
				{
					return obj.u();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
			set {
				try
				{
					obj.b(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
		}

		/// <summary>
		/// The setter's obj.c(bool) matches the constructor's c(false); SigningCertificate writes
		/// through another c overload.
		/// </summary>
		[DefaultValue(false)]
		[Description("Enables or disables digest authentication.")]
		[Browsable(true)]
		[Category("OCSPServer")]
		public bool AuthDigest
		{
			get
			{
				try
				{
					return obj.v();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
			set {
				try
				{
					obj.c(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
		}

		/// <summary>
		/// The int overload obj.b(int) is what the constructor calls with 20. Passing a bool
		/// instead would reach AuthBasic.
		/// </summary>
		[DefaultValue(20)]
		[Description("Specifies digest expiration time for digest authentication.")]
		[Browsable(true)]
		[Category("OCSPServer")]
		public int AuthDigestExpire
		{
			get
			{
				try
				{
					return obj.aa();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
			set {
				try
				{
					obj.b(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
		}

		/// <summary>
		/// The getter reads obj.s() and the setter writes obj.h(string), the same call that sets
		/// "ZalreNo" at construction.
		/// </summary>
		[DefaultValue("ZalreNo")]
		[Description("Specifies authentication realm for digest and NTLM authentication.")]
		[Browsable(true)]
		[Category("OCSPServer")]
		public string AuthRealm
		{
			get
			{
				try
				{
					return obj.s();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
			set {
				try
				{
					obj.h(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
		}

		/// <summary>
		/// Read-only; the value comes from obj.aq(), separately from the configured Port.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(0)]
		[Description("Indicates the bound listening port.")]
		[ReadOnly(true)]
		[Browsable(false)]
		[Category("OCSPServer")]
		public int BoundPort
		{
			get
			{
				try
				{
					return obj.aq();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
		}

		/// <summary>
		/// The setter is the string overload of obj.a, distinct from UpdatePeriod's int overload.
		/// </summary>
		[Description("The virtual path that the server recognizes as the OCSP serving endpoint.")]
		[Browsable(true)]
		[DefaultValue("/")]
		[Category("OCSPServer")]
		public string Endpoint
		{
			get
			{
				try
				{
					return obj.i();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
			set {
				try
				{
					obj.a(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
		}

		/// <summary>
		/// The int from obj.ba() is cast to the enum without a check, so a value with no named
		/// member comes back as that raw number. The setter uses the int overload of obj.j.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Indicates the endpoint where the error originates from.")]
		[DefaultValue(OcspserverErrorOrigins.eoLocal)]
		[Browsable(false)]
		[Category("OCSPServer")]
		public OcspserverErrorOrigins ErrorOrigin
		{
			get
			{
				try
				{
					return (OcspserverErrorOrigins)obj.ba();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
			set {
				try
				{
					obj.j((int)value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
		}

		/// <summary>
		/// Same cast rules as ErrorOrigin, using obj.bb() to read and obj.k(int) to write. Stop
		/// calls the parameterless k.
		/// </summary>
		[Description("The severity of the error that happened.")]
		[DefaultValue(OcspserverErrorSeverities.esWarning)]
		[Browsable(false)]
		[Category("OCSPServer")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public OcspserverErrorSeverities ErrorSeverity
		{
			get
			{
				try
				{
					return (OcspserverErrorSeverities)obj.bb();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
			set {
				try
				{
					obj.k((int)value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
		}

		/// <summary>
		/// The setter passes the string to obj.i; the constructor's default is "".
		/// </summary>
		[Description("The host to bind the listening port to.")]
		[DefaultValue("")]
		[Browsable(true)]
		[Category("OCSPServer")]
		public string Host
		{
			get
			{
				try
				{
					return obj.an();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
			set {
				try
				{
					obj.i(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
		}

		/// <summary>
		/// The setter goes through the sbx200bz view of obj with d(int), the same call the
		/// constructor makes with 80.
		/// </summary>
		[Description("Specifies the port number to listen for connections on.")]
		[DefaultValue(80)]
		[Browsable(true)]
		[Category("OCSPServer")]
		public int Port
		{
			get
			{
				try
				{
					return obj.ap();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
			set {
				try
				{
					((sbx200bz)obj).d(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
		}

		/// <summary>
		/// Reads obj.au() and writes obj.f(int). UseTLS uses f(bool), so the argument type keeps
		/// them apart.
		/// </summary>
		[DefaultValue(0)]
		[Description("Specifies the lower limit of the listening port range for incoming connections.")]
		[Browsable(true)]
		[Category("OCSPServer")]
		public int PortRangeFrom
		{
			get
			{
				try
				{
					return obj.au();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
			set {
				try
				{
					obj.f(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
		}

		/// <summary>
		/// Reads obj.av() and writes obj.g(int); its default, like PortRangeFrom's, is 0.
		/// </summary>
		[Description("Specifies the upper limit of the listening port range for incoming connections.")]
		[DefaultValue(0)]
		[Browsable(true)]
		[Category("OCSPServer")]
		public int PortRangeTo
		{
			get
			{
				try
				{
					return obj.av();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
			set {
				try
				{
					obj.g(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
		}

		/// <summary>
		/// The setter is obj.a(int), the same call that sets 86400 in the constructor.
		/// </summary>
		[DefaultValue(86400)]
		[Description("The server's information update period.")]
		[Browsable(true)]
		[Category("OCSPServer")]
		public int UpdatePeriod
		{
			get
			{
				try
				{
					return obj.m();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
			set {
				try
				{
					obj.a(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
		}

		/// <summary>
		/// The setter is obj.f(bool), which the constructor calls with false.
		/// </summary>
		[Description("Enables or disables the TLS requirement.")]
		[Browsable(true)]
		[DefaultValue(false)]
		[Category("OCSPServer")]
		public bool UseTLS
		{
			get
			{
				try
				{
					return obj.at();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
			set {
				try
				{
					obj.f(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
		}

		/// <summary>
		/// Reads obj.ao() and writes obj.j(string), which the constructor also calls with
		/// "ZalreNo".
		/// </summary>
		[Description("Specifies the web site name to use in the certificate.")]
		[DefaultValue("ZalreNo")]
		[Browsable(true)]
		[Category("OCSPServer")]
		public string WebsiteName
		{
			get
			{
				try
				{
					return obj.ao();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
			set {
				try
				{
					obj.j(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoOcspserverException(ex);
				}
			}
		}


		#endregion

		#region Public methods

		#region Config

		/// <summary>
		/// The license check runs before the "NodeID" test, so even that query triggers it on the
		/// first call. The comparison is exact and case-sensitive, so "nodeid" is forwarded to
		/// obj.bn.
		/// </summary>
		public string Config(string configurationString)
		{
			// The check is outside the try, so an exception from sbx200b.a is not wrapped, and
			// rtk_pass stays false, which means the next public call repeats the check. Every
			// public method below starts with this same block.
			if (!rtk_pass)
			{
				sbx200b.a(915, typeof(Ocspserver), rtk);
				rtk_pass = true;
			}
			// "NodeID" is answered by sbx200c.a() and never reaches obj.bn. Any other
			// configuration string is forwarded unchanged, and an sbx200m thrown there is rethrown
			// wrapped in ZalreNoOcspserverException.
			if (configurationString == "NodeID")
				return sbx200c.a();
			try
			{
				return obj.bn(configurationString);
			}
			catch (sbx200m ex)
			{
				throw new ZalreNoOcspserverException(ex);
			}
		}
		
		#endregion

		#region DropClient

		

		/// <summary>
		/// Goes through the sbx200bz view of obj, like Port and PinClient, passing the connection
		/// ID and the forced flag unchanged.
		/// </summary>
		public void DropClient(long connectionId, bool forced)
		{
			if (!rtk_pass)
			{
				sbx200b.a(915, typeof(Ocspserver), rtk);
				rtk_pass = true;
			}
			try
			{
				((sbx200bz)obj).a(connectionId, forced);
			}
			catch (sbx200m ex)
			{
				throw new ZalreNoOcspserverException(ex);
			}
		}
		
		#endregion

		#region GetRequestBytes

		

		/// <summary>
		/// Returns whatever obj.b(long) yields for the connection; it is another overload of b,
		/// alongside the bool and int ones.
		/// </summary>
		public byte[] GetRequestBytes(long connectionId)
		{
			if (!rtk_pass)
			{
				sbx200b.a(915, typeof(Ocspserver), rtk);
				rtk_pass = true;
			}
			try
			{
				return obj.b(connectionId);
			}
			catch (sbx200m ex)
			{
				throw new ZalreNoOcspserverException(ex);
			}
		}
		
		#endregion

		#region GetRequestHeader

		

		/// <summary>
		/// The connection ID and header name are forwarded together to obj.c, whose other overloads
		/// take a bool or a certificate.
		/// </summary>
		public string GetRequestHeader(long connectionId, string headerName)
		{
			if (!rtk_pass)
			{
				sbx200b.a(915, typeof(Ocspserver), rtk);
				rtk_pass = true;
			}
			try
			{
				return obj.c(connectionId, headerName);
			}
			catch (sbx200m ex)
			{
				throw new ZalreNoOcspserverException(ex);
			}
		}
		
		#endregion

		#region GetRequestUsername

		

		/// <summary>
		/// Returns obj.d(long) for the connection; obj.d is also the overload set behind the
		/// CACertificate setter.
		/// </summary>
		public string GetRequestUsername(long connectionId)
		{
			if (!rtk_pass)
			{
				sbx200b.a(915, typeof(Ocspserver), rtk);
				rtk_pass = true;
			}
			try
			{
				return obj.d(connectionId);
			}
			catch (sbx200m ex)
			{
				throw new ZalreNoOcspserverException(ex);
			}
		}
		
		#endregion

		#region ImportBadCertificates

		

		/// <summary>
		/// Takes no arguments and forwards to obj.n(); any sbx200m comes back as
		/// ZalreNoOcspserverException.
		/// </summary>
		public void ImportBadCertificates()
		{
			if (!rtk_pass)
			{
				sbx200b.a(915, typeof(Ocspserver), rtk);
				rtk_pass = true;
			}
			try
			{
				obj.n();
			}
			catch (sbx200m ex)
			{
				throw new ZalreNoOcspserverException(ex);
			}
		}
		
		#endregion

		#region ImportGoodCertificates

		

		/// <summary>
		/// Forwards to obj.o(), with the same check and wrapping as ImportBadCertificates.
		/// </summary>
		public void ImportGoodCertificates()
		{
			if (!rtk_pass)
			{
				sbx200b.a(915, typeof(Ocspserver), rtk);
				rtk_pass = true;
			}
			try
			{
				obj.o();
			}
			catch (sbx200m ex)
			{
				throw new ZalreNoOcspserverException(ex);
			}
		}
		
		#endregion

		#region ListClients

		

		/// <summary>
		/// The result is the string from obj.bj(), returned unchanged.
		/// </summary>
		public string ListClients()
		{
			if (!rtk_pass)
			{
				sbx200b.a(915, typeof(Ocspserver), rtk);
				rtk_pass = true;
			}
			try
			{
				return obj.bj();
			}
			catch (sbx200m ex)
			{
				throw new ZalreNoOcspserverException(ex);
			}
		}
		
		#endregion

		#region PinClient

		

		/// <summary>
		/// Uses the sbx200bz view of obj and its e(long) member, with the same license check and
		/// wrapping as the other methods.
		/// </summary>
		public void PinClient(long connectionId)
		{
			if (!rtk_pass)
			{
				sbx200b.a(915, typeof(Ocspserver), rtk);
				rtk_pass = true;
			}
			try
			{
				((sbx200bz)obj).e(connectionId);
			}
			catch (sbx200m ex)
			{
				throw new ZalreNoOcspserverException(ex);
			}
		}
		
		#endregion

		#region ProcessGenericRequest

		

		/// <summary>
		/// The bytes are passed straight to obj.a together with basicOnly. Any sbx200m failure
		/// surfaces as ZalreNoOcspserverException.
		/// </summary>
		public byte[] ProcessGenericRequest(byte[] requestBytes, bool basicOnly)
		{
			// The license check guards this method as it does the others, even though it takes
			// request bytes directly.
			if (!rtk_pass)
			{
				sbx200b.a(915, typeof(Ocspserver), rtk);
				rtk_pass = true;
			}
			try
			{
				return obj.a(requestBytes, basicOnly);
			}
			catch (sbx200m ex)
			{
				throw new ZalreNoOcspserverException(ex);
			}
		}
		
		#endregion

		#region Start

		

		/// <summary>
		/// obj.j() is the parameterless overload, distinct from the j(string) behind WebsiteName
		/// and the j(int) behind ErrorOrigin.
		/// </summary>
		public void Start()
		{
			if (!rtk_pass)
			{
				sbx200b.a(915, typeof(Ocspserver), rtk);
				rtk_pass = true;
			}
			try
			{
				obj.j();
			}
			catch (sbx200m ex)
			{
				throw new ZalreNoOcspserverException(ex);
			}
		}
		
		#endregion

		#region Stop

		

		/// <summary>
		/// obj.k() is the parameterless overload; ErrorSeverity writes through k(int).
		/// </summary>
		public void Stop()
		{
			if (!rtk_pass)
			{
				sbx200b.a(915, typeof(Ocspserver), rtk);
				rtk_pass = true;
			}
			try
			{
				obj.k();
			}
			catch (sbx200m ex)
			{
				throw new ZalreNoOcspserverException(ex);
			}
		}
		
		#endregion




		#endregion

	}
}
