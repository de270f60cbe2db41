/*
 * Exposes a REST server as a component by wrapping one RestServerCore held in obj. The constructor
 * creates the core with its own lock object, gives it default settings and settles the licence
 * state. Properties and public methods forward to the core and turn CoreException into
 * ZalreNoRestserverException or ZalreNoException. The core calls back into the Fire* methods. Each
 * builds an event-args object, calls the subscribed handler, sends handler exceptions to OnError
 * and obj.ReportError, and copies values the handler changed back through one-element arrays.
 * Public methods first run a licence check gated by rtk_pass.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace nsoftware.ZalreNo
{
	/// <summary>
	///   The Restserver component acts as a standalone RESTful service.
	///   It listens for incoming HTTP or HTTPS connections, authenticates clients, reports requests to the application and sends responses.
	///   Responses can be produced as JSON, XML, strings, byte arrays, files or streams.
	/// </summary>
	public class Restserver : IDisposable, IRestServerEvents, IServerEvents, ITLSServerEvents, ISupercoreEvents
	{
		static readonly object licenseManagerLock = new object();
		/// <summary>
		/// Key given to the constructor, stored by the RuntimeLicense setter or fetched by its
		/// getter; null until one of those happens, and passed as is to every
		/// ProductLicense.Validate call.
		/// </summary>
		private string rtk;
		/// <summary>
		/// False until a licence check succeeds or the environment is unrestricted. Every public
		/// method calls ProductLicense.Validate only while this is false and sets it after Validate
		/// returns. Once true, later calls skip validation; if Validate does not return normally,
		/// the flag stays false and the next call validates again.
		/// </summary>
		private bool rtk_pass;
		/// <summary>
		/// Only touched by MyDispose, which disposes it and sets it to null when it is not null.
		/// </summary>
		private System.ComponentModel.License lob;
		/// <summary>
		/// Returns null on every call, so GetHttpContext yields null whenever httpCtx is null.
		/// </summary>
		private static object GetHttpContextBase()
		{
			return null;
		}

		/// <summary>
		/// Prefers the static httpCtx and falls back to GetHttpContextBase; any exception on the
		/// way becomes null, so callers get either an object or null, never an exception.
		/// </summary>
		private static object GetHttpContext()
		{
			try
			{
				return httpCtx != null ? httpCtx : GetHttpContextBase();
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Static, so one value is shared by every Restserver instance in the process.
		/// </summary>
		private static object httpCtx = null;
		/// <summary>
		/// The core that does the networking and holds all settings; every property getter and
		/// setter, public method and Fire* method goes through it, and it is created once in the
		/// constructor.
		/// </summary>
		private RestServerCore obj;
		/// <summary>
		/// Created per instance and handed to the core as its lock object; the SyncRoot property
		/// reads and writes the core's value, not this field.
		/// </summary>
		private object syncObj;

		/// <summary>
		///   Restserver constructor.
		/// </summary>
		public Restserver() : this(null, null)
		{
		}

		/// <summary>
		/// All overloads chain into the two-argument constructor, passing null for the container or
		/// key they do not take.
		/// </summary>
		public Restserver(string rtk) : this(null, rtk)
		{
		}

		public Restserver(System.ComponentModel.IContainer container) : this(container, null)
		{
		}

		/// <summary>
		/// Order matters: the runtime is initialised before the core is built, the core exists
		/// before any defaults are pushed, and the licence state is settled last so a failing key
		/// check leaves a fully configured core behind.
		/// </summary>
		public Restserver(System.ComponentModel.IContainer container, string rtk)
		{
			// Only when a container is supplied is the instance added to it; with null the
			// component has no container.
			if(container != null) container.Add(this as System.ComponentModel.IComponent);
			LibraryRuntime.Initialize();
			try
			{
				// The lock object must exist before the core, because the core receives it at
				// construction.
				syncObj = new object();
				obj = new RestServerCore(this, syncObj);
				// These values match the DefaultValue attributes on the properties below, so the
				// designer sees unchanged defaults as not modified. For example Port is 80,
				// HandshakeTimeout 20000 ms (20 seconds) and SessionTimeout 360000 ms (360
				// seconds, six minutes).
				obj.SetAllowKeepAlive(true);
				obj.SetAuthBasic(false);
				obj.SetAuthDigest(false);
				obj.SetAuthDigestExpire(20);
				// The same string is the default for WebsiteName below; changing one default does
				// not change the other, and each DefaultValue attribute must be kept in step with
				// its line here.
				obj.SetAuthRealm("ZalreNo");
				obj.SetCompressionLevel(6);
				obj.SetDocumentRoot("");
				obj.SetHandshakeTimeout(20000);
				obj.SetHost("");
				obj.SetPort(80);
				obj.SetPortRangeFrom(0);
				obj.SetPortRangeTo(0);
				obj.SetSessionTimeout(360000);
				obj.SetTempDir("");
				obj.SetUseChunkedTransfer(false);
				obj.SetUseCompression(false);
				// TLS is off by default, so the server listens in plain HTTP on port 80 until
				// UseTLS is set to true.
				obj.SetUseTLS(false);
				obj.SetWebsiteName("ZalreNo");
			}
			catch (CoreException)
			{
			}

			// Three outcomes: an unrestricted environment passes at once; a key given to the
			// constructor is validated now and also registered with the runtime; with neither,
			// rtk_pass stays false and the first public method call performs the check.
			if (LicenseEnvironment.IsUnrestricted())
			{
				rtk_pass = true;
			}
			else if (rtk != null)
			{
				this.rtk = rtk;
				// rtk_pass is set and the key registered only after this call returns, so both
				// steps are skipped if validation does not complete.
				ProductLicense.Validate(679, typeof(Restserver), rtk);
				rtk_pass = true;
				LibraryRuntime.SetLicenseKey(rtk);
			}
		}

		/// <summary>
		/// Releases lob first and then the core. lob is set to null, so a second call skips it.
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

		/// <summary>
		/// Hidden from the property grid by Browsable(false), yet the DefaultValue of an empty
		/// string matches what the getter returns when no key can be found.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
		[DefaultValue("")]
		[Description("Runtime license key (derived automatically from the development license).")]
		[Category("RESTServer")]
		public string RuntimeLicense 
		{
			// Returns the cached key when it is non-empty; otherwise asks
			// ProductLicense.GetRuntimeKey with the same id 679 used for validation. Any exception
			// from that call is dropped, leaving rtk as it was. A non-empty result is registered
			// with the runtime. The getter never returns null: with no key it returns an empty
			// string.
			get
			{
				if (rtk != null && rtk.Length > 0)
				{
					return rtk;
				}

				try
				{
					int rtp = 0;
					rtk = ProductLicense.GetRuntimeKey(679, typeof(Restserver), ref rtp);
				}
				catch (Exception)
				{
				}

				// Only a non-empty key is registered, so a failed or empty lookup leaves the
				// runtime's current key in place.
				if (!String.IsNullOrEmpty(rtk))
				{
					LibraryRuntime.SetLicenseKey(rtk);
				}

				return rtk != null ? rtk : "";
			}

			// A lone "-" clears the stored key and registers an empty key with the runtime. Null
			// and the empty string are ignored, leaving rtk unchanged. Any other value replaces
			// rtk and is registered. The setter does not touch rtk_pass, so a new key is not
			// re-validated once a check has already passed.
			set
			{
				if (value == "-")
				{
					rtk = null;
					LibraryRuntime.SetLicenseKey("");
				}
				else if (value != null && value.Length > 0)
				{
					rtk = value;
					LibraryRuntime.SetLicenseKey(rtk);
				}
			}
		}

		/// <summary>
		///   Cleans up all resources for the component.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			// Only the disposing path releases anything; a call with false does nothing.
			if (disposing)
			{
				MyDispose();
			}
		}


		/// <summary>
		/// Runs the managed cleanup and then tells the garbage collector not to call a finalizer
		/// for this instance.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Each event below has its own delegate type and is raised only by the Fire* method of the
		/// same name, which the core calls; no handler attached means the Fire* method does nothing
		/// at all.
		/// </summary>
		public delegate void OnAcceptHandler(object sender, RestserverAcceptEventArgs e);
		[Description("Reports an incoming connection.")]
		public event OnAcceptHandler OnAccept;

		/// <summary>
		/// Handlers receive the connection id, username and password, and decide through Allow;
		/// FireAuthAttempt writes that decision back to the core.
		/// </summary>
		public delegate void OnAuthAttemptHandler(object sender, RestserverAuthAttemptEventArgs e);
		[Description("Fires when a connected client makes an authentication attempt.")]
		public event OnAuthAttemptHandler OnAuthAttempt;

		/// <summary>
		/// The handler's Accept value is returned to the core by FireCertificateValidate.
		/// </summary>
		public delegate void OnCertificateValidateHandler(object sender, RestserverCertificateValidateEventArgs e);
		[Description("Fires when a client certificate needs to be validated.")]
		public event OnCertificateValidateHandler OnCertificateValidate;

		public delegate void OnConnectHandler(object sender, RestserverConnectEventArgs e);
		[Description("Reports an accepted connection.")]
		public event OnConnectHandler OnConnect;

		/// <summary>
		/// Used for methods other than the dedicated GET, HEAD, POST, PUT, PATCH, DELETE, OPTIONS
		/// and TRACE events; the method name arrives as a string alongside the URI.
		/// </summary>
		public delegate void OnCustomRequestHandler(object sender, RestserverCustomRequestEventArgs e);
		[Description("Reports a custom REST request.")]
		public event OnCustomRequestHandler OnCustomRequest;

		/// <summary>
		/// Raised per received chunk, so a handler may see several Data events for one upload and
		/// must gather the buffers itself.
		/// </summary>
		public delegate void OnDataHandler(object sender, RestserverDataEventArgs e);
		[Description("Supplies a data chunk received within a POST or PUT upload.")]
		public event OnDataHandler OnData;

		public delegate void OnDeleteRequestHandler(object sender, RestserverDeleteRequestEventArgs e);
		[Description("Reports a DELETE request.")]
		public event OnDeleteRequestHandler OnDeleteRequest;

		public delegate void OnDisconnectHandler(object sender, RestserverDisconnectEventArgs e);
		[Description("Fires to report a disconnected client.")]
		public event OnDisconnectHandler OnDisconnect;

		/// <summary>
		/// Besides errors reported by the core, this event also receives exceptions thrown by
		/// handlers of every other event, each wrapped with error code -1.
		/// </summary>
		public delegate void OnErrorHandler(object sender, RestserverErrorEventArgs e);
		[Description("Information about errors during data delivery.")]
		public event OnErrorHandler OnError;

		/// <summary>
		/// The handler fills SignedData, which FireExternalSign passes back to the core.
		/// </summary>
		public delegate void OnExternalSignHandler(object sender, RestserverExternalSignEventArgs e);
		[Description("Handles remote or external signing initiated by the server protocol.")]
		public event OnExternalSignHandler OnExternalSign;

		public delegate void OnFileErrorHandler(object sender, RestserverFileErrorEventArgs e);
		[Description("Reports a file access error to the application.")]
		public event OnFileErrorHandler OnFileError;

		public delegate void OnGetRequestHandler(object sender, RestserverGetRequestEventArgs e);
		[Description("Reports a GET request.")]
		public event OnGetRequestHandler OnGetRequest;

		public delegate void OnHeadRequestHandler(object sender, RestserverHeadRequestEventArgs e);
		[Description("Reports a HEAD request.")]
		public event OnHeadRequestHandler OnHeadRequest;

		public delegate void OnNotificationHandler(object sender, RestserverNotificationEventArgs e);
		[Description("This event notifies the application about an underlying control flow event.")]
		public event OnNotificationHandler OnNotification;

		public delegate void OnOptionsRequestHandler(object sender, RestserverOptionsRequestEventArgs e);
		[Description("Reports an OPTIONS request.")]
		public event OnOptionsRequestHandler OnOptionsRequest;

		public delegate void OnPatchRequestHandler(object sender, RestserverPatchRequestEventArgs e);
		[Description("Reports a PATCH request.")]
		public event OnPatchRequestHandler OnPatchRequest;

		public delegate void OnPostRequestHandler(object sender, RestserverPostRequestEventArgs e);
		[Description("Reports a POST request.")]
		public event OnPostRequestHandler OnPostRequest;

		public delegate void OnPutRequestHandler(object sender, RestserverPutRequestEventArgs e);
		[Description("Reports a PUT request.")]
		public event OnPutRequestHandler OnPutRequest;

		public delegate void OnSupercoreInterceptHandler(object sender, RestserverSupercoreInterceptEventArgs e);
		[Description("Allows to work with underlying SBB component.")]
		public event OnSupercoreInterceptHandler OnSupercoreIntercept;

		public delegate void OnTLSEstablishedHandler(object sender, RestserverTLSEstablishedEventArgs e);
		[Description("Reports the setup of a TLS session.")]
		public event OnTLSEstablishedHandler OnTLSEstablished;

		/// <summary>
		/// The handler supplies both the key and the cipher suite; FireTLSPSK returns the two
		/// values to the core.
		/// </summary>
		public delegate void OnTLSPSKHandler(object sender, RestserverTLSPSKEventArgs e);
		[Description("Requests a pre-shared key for TLS-PSK.")]
		public event OnTLSPSKHandler OnTLSPSK;

		public delegate void OnTLSShutdownHandler(object sender, RestserverTLSShutdownEventArgs e);
		[Description("Reports closure of a TLS session.")]
		public event OnTLSShutdownHandler OnTLSShutdown;

		public delegate void OnTraceRequestHandler(object sender, RestserverTraceRequestEventArgs e);
		[Description("Reports a TRACE request.")]
		public event OnTraceRequestHandler OnTraceRequest;
		/// <summary>
		/// Getter and setter go straight to the core, so assigning a new object replaces the lock
		/// the core uses, not the syncObj field.
		/// </summary>
		[Description("Gets or sets an object that can be used to synchronize access to this component.")]

		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public object SyncRoot
		{

			get { return obj.GetSyncRoot(); }
			set { obj.SetSyncRoot(value); }
		}

		/// <summary>
		/// Shared pattern of every Fire* method: do nothing without a subscriber; otherwise fill
		/// fresh args with the core's charset and the inputs, call the handler, and if it throws,
		/// wrap the exception in a CoreException with code -1, raise OnError with that code and
		/// description, then pass the error to obj.ReportError.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireSupercoreIntercept(int opId, string id, object sbbObj)
		{
			if (OnSupercoreIntercept != null)
			{
				RestserverSupercoreInterceptEventArgs e = new RestserverSupercoreInterceptEventArgs();
				// The charset is read from the core for each event, so a change to it applies to
				// the next event raised.
				e.Charset = obj.GetCharset();
					e._opId = opId;
					e._id = id;
					e._obj = sbbObj;
				try
				{
					OnSupercoreIntercept(this, e);
				}
				catch(Exception exc)
				{
					// The message is the fixed prefix plus the handler exception's message; the
					// original exception is kept inside the CoreException.
					CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + exc.Message);
					if (OnError != null)
					{
						// Only the code and description are set here; the connection id stays at
						// its default.
						RestserverErrorEventArgs err_e = new RestserverErrorEventArgs();
						err_e._ErrorCode = err.GetErrorCode(); err_e._Description = err.GetDescription(); 
						OnError(this, err_e);
					}
					// The core is told of the failure even when nobody handles OnError.
					obj.ReportError(err);
				}
			}
		}

		/// <summary>
		/// accept is a one-element array used as an in/out value: the core's initial choice is
		/// copied into the args and the handler's final choice is copied back. With no subscriber
		/// the array is left as the core filled it.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireAccept(string remoteAddress, int remotePort, bool [] accept)
		{
			if (OnAccept != null)
			{
				RestserverAcceptEventArgs e = new RestserverAcceptEventArgs();
				e.Charset = obj.GetCharset();
					e._RemoteAddress = remoteAddress;
					e._RemotePort = remotePort;
					e._Accept = accept[0];
				try
				{
					OnAccept(this, e);
				}
				catch(Exception exc)
				{
					CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the Accept event handler: " + exc.Message);
					if (OnError != null)
					{
						RestserverErrorEventArgs err_e = new RestserverErrorEventArgs();
						err_e._ErrorCode = err.GetErrorCode(); err_e._Description = err.GetDescription(); 
						OnError(this, err_e);
					}
					obj.ReportError(err);
				}
				// Runs after the try/catch, so a value the handler set before throwing is still
				// written back. Example: core passes {true}, handler sets Accept to false and then
				// throws; accept[0] becomes false.
				accept[0] = e._Accept;
			}
		}

		/// <summary>
		/// allow follows the same in/out rule as accept: initial value in, handler's value out,
		/// untouched when no one is subscribed.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireAuthAttempt(long connectionID, string username, string password, bool [] allow)
		{
			if (OnAuthAttempt != null)
			{
				RestserverAuthAttemptEventArgs e = new RestserverAuthAttemptEventArgs();
				e.Charset = obj.GetCharset();
					e._ConnectionID = connectionID;
					e._Username = username;
					e._Password = password;
					e._Allow = allow[0];
				try
				{
					OnAuthAttempt(this, e);
				}
				catch(Exception exc)
				{
					CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the AuthAttempt event handler: " + exc.Message);
					if (OnError != null)
					{
						RestserverErrorEventArgs err_e = new RestserverErrorEventArgs();
						err_e._ErrorCode = err.GetErrorCode(); err_e._Description = err.GetDescription(); 
						OnError(this, err_e);
					}
					obj.ReportError(err);
				}
				allow[0] = e._Allow;
			}
		}

		/// <summary>
		/// The core's initial accept value reaches the handler, and whatever the handler leaves in
		/// Accept is returned.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireCertificateValidate(long connectionID, bool [] accept)
		{
			if (OnCertificateValidate != null)
			{
				RestserverCertificateValidateEventArgs e = new RestserverCertificateValidateEventArgs();
				e.Charset = obj.GetCharset();
					e._ConnectionID = connectionID;
					e._Accept = accept[0];
				try
				{
					OnCertificateValidate(this, e);
				}
				catch(Exception exc)
				{
					CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the CertificateValidate event handler: " + exc.Message);
					if (OnError != null)
					{
						RestserverErrorEventArgs err_e = new RestserverErrorEventArgs();
						err_e._ErrorCode = err.GetErrorCode(); err_e._Description = err.GetDescription(); 
						OnError(this, err_e);
					}
					obj.ReportError(err);
				}
				accept[0] = e._Accept;
			}
		}

		/// <summary>
		/// Purely a notification: nothing flows back to the core besides a possible error report.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireConnect(long connectionID, string remoteAddress, int remotePort)
		{
			if (OnConnect != null)
			{
				RestserverConnectEventArgs e = new RestserverConnectEventArgs();
				e.Charset = obj.GetCharset();
					e._ConnectionID = connectionID;
					e._RemoteAddress = remoteAddress;
					e._RemotePort = remotePort;
				try
				{
					OnConnect(this, e);
				}
				catch(Exception exc)
				{
					CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the Connect event handler: " + exc.Message);
					if (OnError != null)
					{
						RestserverErrorEventArgs err_e = new RestserverErrorEventArgs();
						err_e._ErrorCode = err.GetErrorCode(); err_e._Description = err.GetDescription(); 
						OnError(this, err_e);
					}
					obj.ReportError(err);
				}
			}
		}

		/// <summary>
		/// handled tells the core whether the application produced a response; it is copied back
		/// after the handler runs, even if the handler threw.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireCustomRequest(long connectionId, string URI, string HTTPMethod, bool [] handled)
		{
			if (OnCustomRequest != null)
			{
				RestserverCustomRequestEventArgs e = new RestserverCustomRequestEventArgs();
				e.Charset = obj.GetCharset();
					e._ConnectionId = connectionId;
					e._URI = URI;
					e._HTTPMethod = HTTPMethod;
					e._Handled = handled[0];
				try
				{
					OnCustomRequest(this, e);
				}
				catch(Exception exc)
				{
					CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the CustomRequest event handler: " + exc.Message);
					if (OnError != null)
					{
						RestserverErrorEventArgs err_e = new RestserverErrorEventArgs();
						err_e._ErrorCode = err.GetErrorCode(); err_e._Description = err.GetDescription(); 
						OnError(this, err_e);
					}
					obj.ReportError(err);
				}
				handled[0] = e._Handled;
			}
		}

		/// <summary>
		/// Raised for each data chunk the core delivers; nothing is returned, so the handler can
		/// only read the chunk.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireData(long connectionID, byte [] buffer)
		{
			if (OnData != null)
			{
				RestserverDataEventArgs e = new RestserverDataEventArgs();
				e.Charset = obj.GetCharset();
					e._ConnectionID = connectionID;
					e._Buffer = buffer;
				try
				{
					OnData(this, e);
				}
				catch(Exception exc)
				{
					CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the Data event handler: " + exc.Message);
					if (OnError != null)
					{
						RestserverErrorEventArgs err_e = new RestserverErrorEventArgs();
						err_e._ErrorCode = err.GetErrorCode(); err_e._Description = err.GetDescription(); 
						OnError(this, err_e);
					}
					obj.ReportError(err);
				}
			}
		}

		/// <summary>
		/// Same in/out handling of handled as the other request events.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireDeleteRequest(long connectionID, string URI, bool [] handled)
		{
			if (OnDeleteRequest != null)
			{
				RestserverDeleteRequestEventArgs e = new RestserverDeleteRequestEventArgs();
				e.Charset = obj.GetCharset();
					e._ConnectionID = connectionID;
					e._URI = URI;
					e._Handled = handled[0];
				try
				{
					OnDeleteRequest(this, e);
				}
				catch(Exception exc)
				{
					CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the DeleteRequest event handler: " + exc.Message);
					if (OnError != null)
					{
						RestserverErrorEventArgs err_e = new RestserverErrorEventArgs();
						err_e._ErrorCode = err.GetErrorCode(); err_e._Description = err.GetDescription(); 
						OnError(this, err_e);
					}
					obj.ReportError(err);
				}
				handled[0] = e._Handled;
			}
		}

		/// <summary>
		/// Only the connection id is reported; nothing is returned to the core.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireDisconnect(long connectionID)
		{
			if (OnDisconnect != null)
			{
				RestserverDisconnectEventArgs e = new RestserverDisconnectEventArgs();
				e.Charset = obj.GetCharset();
					e._ConnectionID = connectionID;
				try
				{
					OnDisconnect(this, e);
				}
				catch(Exception exc)
				{
					CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the Disconnect event handler: " + exc.Message);
					if (OnError != null)
					{
						RestserverErrorEventArgs err_e = new RestserverErrorEventArgs();
						err_e._ErrorCode = err.GetErrorCode(); err_e._Description = err.GetDescription(); 
						OnError(this, err_e);
					}
					obj.ReportError(err);
				}
			}
		}

		/// <summary>
		/// Unlike the other Fire* methods, an exception from the OnError handler is not routed back
		/// into OnError, which would call the same handler again; it goes only to obj.ReportError.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireError(long connectionId, int errorCode, string description)
		{
			if (OnError != null)
			{
				RestserverErrorEventArgs e = new RestserverErrorEventArgs();
				e.Charset = obj.GetCharset();
					// This is the only Fire* method that fills the connection id of the error
					// args; errors built from handler exceptions leave it unset.
					e._ConnectionId = connectionId;
					e._ErrorCode = errorCode;
					e._Description = description;
				try
				{
					OnError(this, e);
				}
				catch(Exception exc)
				{
					CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the Error event handler: " + exc.Message);
					obj.ReportError(err);
				}
			}
		}

		/// <summary>
		/// The connection id arrives as a string here, while other events use a long. signedData is
		/// an in/out one-element array: the core's initial value is offered to the handler and the
		/// handler's SignedData is copied back.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireExternalSign(string connectionID, string operationId, string hashAlgorithm, string pars, string data, string [] signedData)
		{
			if (OnExternalSign != null)
			{
				RestserverExternalSignEventArgs e = new RestserverExternalSignEventArgs();
				e.Charset = obj.GetCharset();
					e._ConnectionID = connectionID;
					e._OperationId = operationId;
					e._HashAlgorithm = hashAlgorithm;
					e._Pars = pars;
					e._Data = data;
					e._SignedData = signedData[0];
				try
				{
					OnExternalSign(this, e);
				}
				catch(Exception exc)
				{
					CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the ExternalSign event handler: " + exc.Message);
					if (OnError != null)
					{
						RestserverErrorEventArgs err_e = new RestserverErrorEventArgs();
						err_e._ErrorCode = err.GetErrorCode(); err_e._Description = err.GetDescription(); 
						OnError(this, err_e);
					}
					obj.ReportError(err);
				}
				signedData[0] = e._SignedData;
			}
		}

		/// <summary>
		/// Reports the file name and error code; nothing is returned to the core.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireFileError(long connectionID, string fileName, int errorCode)
		{
			if (OnFileError != null)
			{
				RestserverFileErrorEventArgs e = new RestserverFileErrorEventArgs();
				e.Charset = obj.GetCharset();
					e._ConnectionID = connectionID;
					e._FileName = fileName;
					e._ErrorCode = errorCode;
				try
				{
					OnFileError(this, e);
				}
				catch(Exception exc)
				{
					CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the FileError event handler: " + exc.Message);
					if (OnError != null)
					{
						RestserverErrorEventArgs err_e = new RestserverErrorEventArgs();
						err_e._ErrorCode = err.GetErrorCode(); err_e._Description = err.GetDescription(); 
						OnError(this, err_e);
					}
					obj.ReportError(err);
				}
			}
		}

		/// <summary>
		/// handled starts as the core's value and ends as the handler's, copied back after the
		/// try/catch.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireGetRequest(long connectionID, string URI, bool [] handled)
		{
			if (OnGetRequest != null)
			{
				RestserverGetRequestEventArgs e = new RestserverGetRequestEventArgs();
				e.Charset = obj.GetCharset();
					e._ConnectionID = connectionID;
					e._URI = URI;
					e._Handled = handled[0];
				try
				{
					OnGetRequest(this, e);
				}
				catch(Exception exc)
				{
					CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the GetRequest event handler: " + exc.Message);
					if (OnError != null)
					{
						RestserverErrorEventArgs err_e = new RestserverErrorEventArgs();
						err_e._ErrorCode = err.GetErrorCode(); err_e._Description = err.GetDescription(); 
						OnError(this, err_e);
					}
					obj.ReportError(err);
				}
				handled[0] = e._Handled;
			}
		}

		/// <summary>
		/// Same handled round-trip as for GET requests.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireHeadRequest(long connectionID, string URI, bool [] handled)
		{
			if (OnHeadRequest != null)
			{
				RestserverHeadRequestEventArgs e = new RestserverHeadRequestEventArgs();
				e.Charset = obj.GetCharset();
					e._ConnectionID = connectionID;
					e._URI = URI;
					e._Handled = handled[0];
				try
				{
					OnHeadRequest(this, e);
				}
				catch(Exception exc)
				{
					CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the HeadRequest event handler: " + exc.Message);
					if (OnError != null)
					{
						RestserverErrorEventArgs err_e = new RestserverErrorEventArgs();
						err_e._ErrorCode = err.GetErrorCode(); err_e._Description = err.GetDescription(); 
						OnError(this, err_e);
					}
					obj.ReportError(err);
				}
				handled[0] = e._Handled;
			}
		}

		/// <summary>
		/// Carries only an event id and parameter, with no connection id, and returns nothing.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireNotification(string eventID, string eventParam)
		{
			if (OnNotification != null)
			{
				RestserverNotificationEventArgs e = new RestserverNotificationEventArgs();
				e.Charset = obj.GetCharset();
					e._EventID = eventID;
					e._EventParam = eventParam;
				try
				{
					OnNotification(this, e);
				}
				catch(Exception exc)
				{
					CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the Notification event handler: " + exc.Message);
					if (OnError != null)
					{
						RestserverErrorEventArgs err_e = new RestserverErrorEventArgs();
						err_e._ErrorCode = err.GetErrorCode(); err_e._Description = err.GetDescription(); 
						OnError(this, err_e);
					}
					obj.ReportError(err);
				}
			}
		}

		/// <summary>
		/// Same handled round-trip as the other request events.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireOptionsRequest(long connectionID, string URI, bool [] handled)
		{
			if (OnOptionsRequest != null)
			{
				RestserverOptionsRequestEventArgs e = new RestserverOptionsRequestEventArgs();
				e.Charset = obj.GetCharset();
					e._ConnectionID = connectionID;
					e._URI = URI;
					e._Handled = handled[0];
				try
				{
					OnOptionsRequest(this, e);
				}
				catch(Exception exc)
				{
					CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the OptionsRequest event handler: " + exc.Message);
					if (OnError != null)
					{
						RestserverErrorEventArgs err_e = new RestserverErrorEventArgs();
						err_e._ErrorCode = err.GetErrorCode(); err_e._Description = err.GetDescription(); 
						OnError(this, err_e);
					}
					obj.ReportError(err);
				}
				handled[0] = e._Handled;
			}
		}

		/// <summary>
		/// Same handled round-trip as the other request events.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FirePatchRequest(long connectionID, string URI, bool [] handled)
		{
			if (OnPatchRequest != null)
			{
				RestserverPatchRequestEventArgs e = new RestserverPatchRequestEventArgs();
				e.Charset = obj.GetCharset();
					e._ConnectionID = connectionID;
					e._URI = URI;
					e._Handled = handled[0];
				try
				{
					OnPatchRequest(this, e);
				}
				catch(Exception exc)
				{
					CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the PatchRequest event handler: " + exc.Message);
					if (OnError != null)
					{
						RestserverErrorEventArgs err_e = new RestserverErrorEventArgs();
						err_e._ErrorCode = err.GetErrorCode(); err_e._Description = err.GetDescription(); 
						OnError(this, err_e);
					}
					obj.ReportError(err);
				}
				handled[0] = e._Handled;
			}
		}

		/// <summary>
		/// Same handled round-trip as the other request events.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FirePostRequest(long connectionID, string URI, bool [] handled)
		{
			if (OnPostRequest != null)
			{
				RestserverPostRequestEventArgs e = new RestserverPostRequestEventArgs();
				e.Charset = obj.GetCharset();
					e._ConnectionID = connectionID;
					e._URI = URI;
					e._Handled = handled[0];
				try
				{
					OnPostRequest(this, e);
				}
				catch(Exception exc)
				{
					CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the PostRequest event handler: " + exc.Message);
					if (OnError != null)
					{
						RestserverErrorEventArgs err_e = new RestserverErrorEventArgs();
						err_e._ErrorCode = err.GetErrorCode(); err_e._Description = err.GetDescription(); 
						OnError(this, err_e);
					}
					obj.ReportError(err);
				}
				handled[0] = e._Handled;
			}
		}

		/// <summary>
		/// Same handled round-trip as the other request events.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FirePutRequest(long connectionID, string URI, bool [] handled)
		{
			if (OnPutRequest != null)
			{
				RestserverPutRequestEventArgs e = new RestserverPutRequestEventArgs();
				e.Charset = obj.GetCharset();
					e._ConnectionID = connectionID;
					e._URI = URI;
					e._Handled = handled[0];
				try
				{
					OnPutRequest(this, e);
				}
				catch(Exception exc)
				{
					CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the PutRequest event handler: " + exc.Message);
					if (OnError != null)
					{
						RestserverErrorEventArgs err_e = new RestserverErrorEventArgs();
						err_e._ErrorCode = err.GetErrorCode(); err_e._Description = err.GetDescription(); 
						OnError(this, err_e);
					}
					obj.ReportError(err);
				}
				handled[0] = e._Handled;
			}
		}

		/// <summary>
		/// Notification only; nothing flows back to the core.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireTLSEstablished(long connectionID)
		{
			if (OnTLSEstablished != null)
			{
				RestserverTLSEstablishedEventArgs e = new RestserverTLSEstablishedEventArgs();
				e.Charset = obj.GetCharset();
					e._ConnectionID = connectionID;
				try
				{
					OnTLSEstablished(this, e);
				}
				catch(Exception exc)
				{
					CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the TLSEstablished event handler: " + exc.Message);
					if (OnError != null)
					{
						RestserverErrorEventArgs err_e = new RestserverErrorEventArgs();
						err_e._ErrorCode = err.GetErrorCode(); err_e._Description = err.GetDescription(); 
						OnError(this, err_e);
					}
					obj.ReportError(err);
				}
			}
		}

		/// <summary>
		/// Two in/out arrays: PSK and ciphersuite each carry the core's initial value into the args
		/// and the handler's values back out, both written after the try/catch so changes made
		/// before a throw still apply.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireTLSPSK(long connectionID, string identity, string [] PSK, string [] ciphersuite)
		{
			if (OnTLSPSK != null)
			{
				RestserverTLSPSKEventArgs e = new RestserverTLSPSKEventArgs();
				e.Charset = obj.GetCharset();
					e._ConnectionID = connectionID;
					e._Identity = identity;
					e._PSK = PSK[0];
					e._Ciphersuite = ciphersuite[0];
				try
				{
					OnTLSPSK(this, e);
				}
				catch(Exception exc)
				{
					CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the TLSPSK event handler: " + exc.Message);
					if (OnError != null)
					{
						RestserverErrorEventArgs err_e = new RestserverErrorEventArgs();
						err_e._ErrorCode = err.GetErrorCode(); err_e._Description = err.GetDescription(); 
						OnError(this, err_e);
					}
					obj.ReportError(err);
				}
				PSK[0] = e._PSK;
				ciphersuite[0] = e._Ciphersuite;
			}
		}

		/// <summary>
		/// Notification only; nothing flows back to the core.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireTLSShutdown(long connectionID)
		{
			if (OnTLSShutdown != null)
			{
				RestserverTLSShutdownEventArgs e = new RestserverTLSShutdownEventArgs();
				e.Charset = obj.GetCharset();
					e._ConnectionID = connectionID;
				try
				{
					OnTLSShutdown(this, e);
				}
				catch(Exception exc)
				{
					CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the TLSShutdown event handler: " + exc.Message);
					if (OnError != null)
					{
						RestserverErrorEventArgs err_e = new RestserverErrorEventArgs();
						err_e._ErrorCode = err.GetErrorCode(); err_e._Description = err.GetDescription(); 
						OnError(this, err_e);
					}
					obj.ReportError(err);
				}
			}
		}

		/// <summary>
		/// Same handled round-trip as the other request events.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireTraceRequest(long connectionID, string URI, bool [] handled)
		{
			if (OnTraceRequest != null)
			{
				RestserverTraceRequestEventArgs e = new RestserverTraceRequestEventArgs();
				e.Charset = obj.GetCharset();
					e._ConnectionID = connectionID;
					e._URI = URI;
					e._Handled = handled[0];
				try
				{
					OnTraceRequest(this, e);
				}
				catch(Exception exc)
				{
					CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the TraceRequest event handler: " + exc.Message);
					if (OnError != null)
					{
						RestserverErrorEventArgs err_e = new RestserverErrorEventArgs();
						err_e._ErrorCode = err.GetErrorCode(); err_e._Description = err.GetDescription(); 
						OnError(this, err_e);
					}
					obj.ReportError(err);
				}
				handled[0] = e._Handled;
			}
		}
		/// <summary>
		/// Each read builds a new ExternalCrypto wrapper around the core's object, so two reads
		/// return different wrapper instances; a null core object gives null.
		/// </summary>
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
		[Browsable(true)]
		[ReadOnly(true)]
		[Category("RESTServer")]
		[Description("Provides access to external signing and DC parameters.")]
		public ExternalCrypto ExternalCrypto
		{
			get
			{
				try
				{
					ExternalCryptoCore sbb_val = obj.GetExternalCrypto();
					return sbb_val != null ? new ExternalCrypto(sbb_val) : null;
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
		}

		/// <summary>
		/// Returning false tells the designer not to write this property into generated code.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeExternalCrypto()
		{
			return false;
		}
		/// <summary>
		/// Read-only view of the client that PinClient asked the core to pin; a new wrapper is
		/// built on each read, and null passes through.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		[ReadOnly(true)]
		[Category("RESTServer")]
		[Description("Populates the pinned client details.")]
		public TLSClientEntry PinnedClient
		{
			get
			{
				try
				{
					TLSClientEntryCore sbb_val = obj.GetPinnedClient();
					return sbb_val != null ? new TLSClientEntry(sbb_val) : null;
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
		}

		/// <summary>
		/// Keeps the designer from serialising PinnedClient.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializePinnedClient()
		{
			return false;
		}
		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
		[Category("RESTServer")]
		[Description("Contains the certificate chain of the pinned client.")]
		public CertificateList PinnedClientChain
		{
			get
			{
				try
				{
					CertificateListCore sbb_val = obj.GetPinnedClientChain();
					// The extra arguments given to the CertificateList wrapper differ between this
					// pinned chain (true) and ServerCertificates (false). Failures here throw
					// ZalreNoException, not ZalreNoRestserverException.
					return sbb_val != null ? new CertificateList(sbb_val, true, 0) : null;
				}
				catch (CoreException e)
				{
					throw new ZalreNoException(e);
				}
			}
		}

		/// <summary>
		/// The getter wraps the core list in a new CertificateList. The setter unwraps the value
		/// via GetUnderlyingObject and casts it to CertificateListCore, and null clears the list in
		/// the core. Both directions report failures as ZalreNoException.
		/// </summary>
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		[Category("RESTServer")]
		[Description("The server's TLS certificates.")]
		public CertificateList ServerCertificates
		{
			get
			{
				try
				{
					CertificateListCore sbb_val = obj.GetServerCertificates();
					return sbb_val != null ? new CertificateList(sbb_val, false, 0) : null;
				}
				catch (CoreException e)
				{
					throw new ZalreNoException(e);
				}
			}
			set
			{
				try
				{
					obj.SetServerCertificates(value != null ? (CertificateListCore) value.GetUnderlyingObject() : null);
				}
				catch (CoreException e)
				{
					throw new ZalreNoException(e);
				}
			}
		}
		/// <summary>
		/// Read-only: settings are changed through the returned wrapper, which is rebuilt around
		/// the core's object on each read.
		/// </summary>
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
		[Browsable(true)]
		[ReadOnly(true)]
		[Category("RESTServer")]
		[Description("Manages network connection settings.")]
		public SocketSettings SocketSettings
		{
			get
			{
				try
				{
					SocketSettingsCore sbb_val = obj.GetSocketSettings();
					return sbb_val != null ? new SocketSettings(sbb_val) : null;
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
		}

		/// <summary>
		/// Keeps the designer from serialising SocketSettings.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSocketSettings()
		{
			return false;
		}
		/// <summary>
		/// Read-only: settings are changed through the returned wrapper, which is rebuilt around
		/// the core's object on each read.
		/// </summary>
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
		[ReadOnly(true)]
		[Browsable(true)]
		[Category("RESTServer")]
		[Description("Manages TLS layer settings.")]
		public TLSSettings TLSSettings
		{
			get
			{
				try
				{
					TLSSettingsCore sbb_val = obj.GetTLSSettings();
					return sbb_val != null ? new TLSSettings(sbb_val) : null;
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
		}

		/// <summary>
		/// Keeps the designer from serialising TLSSettings.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeTLSSettings()
		{
			return false;
		}
		/// <summary>
		/// Follows the ServerCertificates pattern: new wrapper on read, underlying core object
		/// passed on write, null clears, and failures become ZalreNoException.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
		[Category("RESTServer")]
		[Description("Provides a list of registered users.")]
		public UserAccountList Users
		{
			get
			{
				try
				{
					UserAccountListCore sbb_val = obj.GetUsers();
					return sbb_val != null ? new UserAccountList(sbb_val, false, 0) : null;
				}
				catch (CoreException e)
				{
					throw new ZalreNoException(e);
				}
			}
			set
			{
				try
				{
					obj.SetUsers(value != null ? (UserAccountListCore) value.GetUnderlyingObject() : null);
				}
				catch (CoreException e)
				{
					throw new ZalreNoException(e);
				}
			}
		}
		/// <summary>
		/// No setter: this reflects the core's state, which Start and Stop act on.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(false)]
		[ReadOnly(true)]
		[Category("RESTServer")]
		[Description("Indicates whether the server is active and is listening to new connections.")]
		public bool Active 
		{
			get
			{
				try
				{
					return obj.GetActive();
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
		}
		/// <summary>
		/// Simple properties from here on forward directly to the core and convert CoreException to
		/// ZalreNoRestserverException; unlike the public methods, none of them performs the licence
		/// check.
		/// </summary>
		[DefaultValue(true)]
		[Browsable(true)]
		[Category("RESTServer")]
		[Description("Enables or disables keep-alive mode.")]
		public bool AllowKeepAlive 
		{
			get
			{
				try
				{
					return obj.GetAllowKeepAlive();
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
			set 
			{
				try
				{
					obj.SetAllowKeepAlive(value);
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
		}
		[DefaultValue(false)]
		[Browsable(true)]
		[Category("RESTServer")]
		[Description("Enables or disables basic authentication.")]
		public bool AuthBasic 
		{
			get
			{
				try
				{
					return obj.GetAuthBasic();
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
			set 
			{
				try
				{
					obj.SetAuthBasic(value);
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
		}
		[DefaultValue(false)]
		[Browsable(true)]
		[Category("RESTServer")]
		[Description("Enables or disables digest authentication.")]
		public bool AuthDigest 
		{
			get
			{
				try
				{
					return obj.GetAuthDigest();
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
			set 
			{
				try
				{
					obj.SetAuthDigest(value);
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
		}
		/// <summary>
		/// The default of 20 matches the value set in the constructor.
		/// </summary>
		[DefaultValue(20)]
		[Browsable(true)]
		[Category("RESTServer")]
		[Description("Specifies digest expiration time for digest authentication.")]
		public int AuthDigestExpire 
		{
			get
			{
				try
				{
					return obj.GetAuthDigestExpire();
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
			set 
			{
				try
				{
					obj.SetAuthDigestExpire(value);
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
		}
		/// <summary>
		/// Used for both digest and NTLM challenges according to its description; the default
		/// matches the constructor's value.
		/// </summary>
		[DefaultValue("ZalreNo")]
		[Browsable(true)]
		[Category("RESTServer")]
		[Description("Specifies authentication realm for digest and NTLM authentication.")]
		public string AuthRealm 
		{
			get
			{
				try
				{
					return obj.GetAuthRealm();
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
			set 
			{
				try
				{
					obj.SetAuthRealm(value);
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
		}
		/// <summary>
		/// Read-only and hidden; reported by the core rather than set here.
		/// </summary>
		[ReadOnly(true)]
		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(0)]
		[Category("RESTServer")]
		[Description("Indicates the bound listening port.")]
		public int BoundPort 
		{
			get
			{
				try
				{
					return obj.GetBoundPort();
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
		}
		/// <summary>
		/// The default of 6 matches the constructor; UseCompression, false by default, is a
		/// separate switch.
		/// </summary>
		[DefaultValue(6)]
		[Browsable(true)]
		[Category("RESTServer")]
		[Description("The default compression level to use.")]
		public int CompressionLevel 
		{
			get
			{
				try
				{
					return obj.GetCompressionLevel();
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
			set 
			{
				try
				{
					obj.SetCompressionLevel(value);
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
		}
		[DefaultValue("")]
		[Browsable(true)]
		[Category("RESTServer")]
		[Description("The document root of the server.")]
		public string DocumentRoot 
		{
			get
			{
				try
				{
					return obj.GetDocumentRoot();
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
			set 
			{
				try
				{
					obj.SetDocumentRoot(value);
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
		}
		/// <summary>
		/// The enum is cast to int on write and back on read. A C# enum cast does not check the
		/// value, so an int from the core with no matching member comes back as an unnamed enum
		/// value rather than an error.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(RestserverErrorOrigins.eoLocal)]
		[Category("RESTServer")]
		[Description("Indicates the endpoint where the error originates from.")]
		public RestserverErrorOrigins ErrorOrigin 
		{
			get
			{
				try
				{
					return (RestserverErrorOrigins) obj.GetErrorOrigin();
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
			set 
			{
				try
				{
					obj.SetErrorOrigin((int) value);
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
		}
		/// <summary>
		/// Same int/enum casting as ErrorOrigin.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(RestserverErrorSeverities.esWarning)]
		[Category("RESTServer")]
		[Description("The severity of the error that happened.")]
		public RestserverErrorSeverities ErrorSeverity 
		{
			get
			{
				try
				{
					return (RestserverErrorSeverities) obj.GetErrorSeverity();
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
			set 
			{
				try
				{
					obj.SetErrorSeverity((int) value);
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
		}
		/// <summary>
		/// Milliseconds: the default 20000 equals 20 seconds.
		/// </summary>
		[DefaultValue(20000)]
		[Browsable(true)]
		[Category("RESTServer")]
		[Description("Specifies the handshake timeout in milliseconds.")]
		public int HandshakeTimeout 
		{
			get
			{
				try
				{
					return obj.GetHandshakeTimeout();
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
			set 
			{
				try
				{
					obj.SetHandshakeTimeout(value);
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
		}
		[DefaultValue("")]
		[Browsable(true)]
		[Category("RESTServer")]
		[Description("The host to bind the listening port to.")]
		public string Host 
		{
			get
			{
				try
				{
					return obj.GetHost();
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
			set 
			{
				try
				{
					obj.SetHost(value);
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
		}
		[DefaultValue(80)]
		[Browsable(true)]
		[Category("RESTServer")]
		[Description("Specifies the port number to listen for connections on.")]
		public int Port 
		{
			get
			{
				try
				{
					return obj.GetPort();
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
			set 
			{
				try
				{
					obj.SetPort(value);
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
		}
		[DefaultValue(0)]
		[Browsable(true)]
		[Category("RESTServer")]
		[Description("Specifies the lower limit of the listening port range for incoming connections.")]
		public int PortRangeFrom 
		{
			get
			{
				try
				{
					return obj.GetPortRangeFrom();
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
			set 
			{
				try
				{
					obj.SetPortRangeFrom(value);
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
		}
		[DefaultValue(0)]
		[Browsable(true)]
		[Category("RESTServer")]
		[Description("Specifies the upper limit of the listening port range for incoming connections.")]
		public int PortRangeTo 
		{
			get
			{
				try
				{
					return obj.GetPortRangeTo();
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
			set 
			{
				try
				{
					obj.SetPortRangeTo(value);
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
		}
		/// <summary>
		/// Milliseconds: the default 360000 equals 360 seconds, six minutes.
		/// </summary>
		[DefaultValue(360000)]
		[Browsable(true)]
		[Category("RESTServer")]
		[Description("Specifies the default session timeout value in milliseconds.")]
		public int SessionTimeout 
		{
			get
			{
				try
				{
					return obj.GetSessionTimeout();
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
			set 
			{
				try
				{
					obj.SetSessionTimeout(value);
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
		}
		[DefaultValue("")]
		[Browsable(true)]
		[Category("RESTServer")]
		[Description("The temporary path to use.")]
		public string TempDir 
		{
			get
			{
				try
				{
					return obj.GetTempDir();
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
			set 
			{
				try
				{
					obj.SetTempDir(value);
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
		}
		[DefaultValue(false)]
		[Browsable(true)]
		[Category("RESTServer")]
		[Description("Enables chunked transfer.")]
		public bool UseChunkedTransfer 
		{
			get
			{
				try
				{
					return obj.GetUseChunkedTransfer();
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
			set 
			{
				try
				{
					obj.SetUseChunkedTransfer(value);
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
		}
		[DefaultValue(false)]
		[Browsable(true)]
		[Category("RESTServer")]
		[Description("Enables or disables server-side compression.")]
		public bool UseCompression 
		{
			get
			{
				try
				{
					return obj.GetUseCompression();
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
			set 
			{
				try
				{
					obj.SetUseCompression(value);
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
		}
		/// <summary>
		/// Defaults to false in the constructor, so clients connect over plain HTTP unless this is
		/// enabled.
		/// </summary>
		[DefaultValue(false)]
		[Browsable(true)]
		[Category("RESTServer")]
		[Description("Enables or disables the TLS requirement.")]
		public bool UseTLS 
		{
			get
			{
				try
				{
					return obj.GetUseTLS();
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
			set 
			{
				try
				{
					obj.SetUseTLS(value);
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
		}
		[DefaultValue("ZalreNo")]
		[Browsable(true)]
		[Category("RESTServer")]
		[Description("Specifies the web site name to use in the certificate.")]
		public string WebsiteName 
		{
			get
			{
				try
				{
					return obj.GetWebsiteName();
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
			set 
			{
				try
				{
					obj.SetWebsiteName(value);
				}
				catch (CoreException e)
				{
					throw new ZalreNoRestserverException(e);
				}
			}
		}
		/// <summary>
		/// Runs the licence check first. The exact string "NodeID" is answered by NodeIdentity and
		/// never reaches the core; the == comparison is case-sensitive, so "nodeid" is passed to
		/// obj.Config like any other setting.
		/// </summary>
		public string Config(string configurationString)
		{
			if (!rtk_pass)
			{
				ProductLicense.Validate(679, typeof(Restserver), rtk);
				rtk_pass = true;
			}

			if (configurationString == "NodeID")
			{
				return NodeIdentity.GetNodeId();
			}
			try
			{
				return obj.Config(configurationString);
			}
			catch (CoreException e)
			{
				throw new ZalreNoRestserverException(e);
			}
		}
		/// <summary>
		/// Every public method from here follows one shape: validate the licence while rtk_pass is
		/// false, then forward to the core and convert CoreException to ZalreNoRestserverException.
		/// </summary>
		public void DropClient(long connectionId, bool forced)
		{
			if (!rtk_pass)
			{
				ProductLicense.Validate(679, typeof(Restserver), rtk);
				rtk_pass = true;
			}

			try
			{
				obj.DropClient(connectionId, forced);
			}
			catch (CoreException e)
			{
				throw new ZalreNoRestserverException(e);
			}
		}
		/// <summary>
		/// Returns whatever byte array the core holds for that connection's request body.
		/// </summary>
		public byte[] GetRequestBytes(long connectionId)
		{
			if (!rtk_pass)
			{
				ProductLicense.Validate(679, typeof(Restserver), rtk);
				rtk_pass = true;
			}

			try
			{
				return obj.GetRequestBytes(connectionId);
			}
			catch (CoreException e)
			{
				throw new ZalreNoRestserverException(e);
			}
		}
		/// <summary>
		/// Looks up one request header of the given connection through the core.
		/// </summary>
		public string GetRequestHeader(long connectionId, string headerName)
		{
			if (!rtk_pass)
			{
				ProductLicense.Validate(679, typeof(Restserver), rtk);
				rtk_pass = true;
			}

			try
			{
				return obj.GetRequestHeader(connectionId, headerName);
			}
			catch (CoreException e)
			{
				throw new ZalreNoRestserverException(e);
			}
		}
		/// <summary>
		/// The core writes the request body into the caller's stream; the caller owns that stream
		/// before and after the call.
		/// </summary>
		public void GetRequestStream(long connectionId, System.IO.Stream outputStream)
		{
			if (!rtk_pass)
			{
				ProductLicense.Validate(679, typeof(Restserver), rtk);
				rtk_pass = true;
			}

			try
			{
				obj.GetRequestStream(connectionId, outputStream);
			}
			catch (CoreException e)
			{
				throw new ZalreNoRestserverException(e);
			}
		}
		/// <summary>
		/// Returns the request body of the connection as a string, decoded by the core.
		/// </summary>
		public string GetRequestString(long connectionId)
		{
			if (!rtk_pass)
			{
				ProductLicense.Validate(679, typeof(Restserver), rtk);
				rtk_pass = true;
			}

			try
			{
				return obj.GetRequestString(connectionId);
			}
			catch (CoreException e)
			{
				throw new ZalreNoRestserverException(e);
			}
		}
		/// <summary>
		/// Returns the username the core has recorded for the connection's request.
		/// </summary>
		public string GetRequestUsername(long connectionId)
		{
			if (!rtk_pass)
			{
				ProductLicense.Validate(679, typeof(Restserver), rtk);
				rtk_pass = true;
			}

			try
			{
				return obj.GetRequestUsername(connectionId);
			}
			catch (CoreException e)
			{
				throw new ZalreNoRestserverException(e);
			}
		}
		/// <summary>
		/// Returns the core's client list as a single string.
		/// </summary>
		public string ListClients()
		{
			if (!rtk_pass)
			{
				ProductLicense.Validate(679, typeof(Restserver), rtk);
				rtk_pass = true;
			}

			try
			{
				return obj.ListClients();
			}
			catch (CoreException e)
			{
				throw new ZalreNoRestserverException(e);
			}
		}
		/// <summary>
		/// Asks the core to pin this connection; the PinnedClient and PinnedClientChain properties
		/// then read the core's pinned details.
		/// </summary>
		public void PinClient(long connectionId)
		{
			if (!rtk_pass)
			{
				ProductLicense.Validate(679, typeof(Restserver), rtk);
				rtk_pass = true;
			}

			try
			{
				obj.PinClient(connectionId);
			}
			catch (CoreException e)
			{
				throw new ZalreNoRestserverException(e);
			}
		}
		/// <summary>
		/// Response setters all take the connection id that the request events supplied, so the
		/// response reaches the matching client.
		/// </summary>
		public void SetResponseBytes(long connectionId, byte[] bytes, string contentType)
		{
			if (!rtk_pass)
			{
				ProductLicense.Validate(679, typeof(Restserver), rtk);
				rtk_pass = true;
			}

			try
			{
				obj.SetResponseBytes(connectionId, bytes, contentType);
			}
			catch (CoreException e)
			{
				throw new ZalreNoRestserverException(e);
			}
		}
		/// <summary>
		/// Hands the core a file name to send; a failure while reading the file is reported through
		/// the FileError event.
		/// </summary>
		public void SetResponseFile(long connectionId, string fileName, string contentType)
		{
			if (!rtk_pass)
			{
				ProductLicense.Validate(679, typeof(Restserver), rtk);
				rtk_pass = true;
			}

			try
			{
				obj.SetResponseFile(connectionId, fileName, contentType);
			}
			catch (CoreException e)
			{
				throw new ZalreNoRestserverException(e);
			}
		}
		/// <summary>
		/// Passes the core's boolean result straight back to the caller.
		/// </summary>
		public bool SetResponseHeader(long connectionId, string headerName, string value)
		{
			if (!rtk_pass)
			{
				ProductLicense.Validate(679, typeof(Restserver), rtk);
				rtk_pass = true;
			}

			try
			{
				return obj.SetResponseHeader(connectionId, headerName, value);
			}
			catch (CoreException e)
			{
				throw new ZalreNoRestserverException(e);
			}
		}
		/// <summary>
		/// Unlike SetResponseString and SetResponseBytes, no content type is passed; the core
		/// chooses it.
		/// </summary>
		public void SetResponseJSON(long connectionId, string data)
		{
			if (!rtk_pass)
			{
				ProductLicense.Validate(679, typeof(Restserver), rtk);
				rtk_pass = true;
			}

			try
			{
				obj.SetResponseJSON(connectionId, data);
			}
			catch (CoreException e)
			{
				throw new ZalreNoRestserverException(e);
			}
		}
		/// <summary>
		/// Sets only the status code; the body is set separately through one of the SetResponse*
		/// methods.
		/// </summary>
		public void SetResponseStatus(long connectionId, int statusCode)
		{
			if (!rtk_pass)
			{
				ProductLicense.Validate(679, typeof(Restserver), rtk);
				rtk_pass = true;
			}

			try
			{
				obj.SetResponseStatus(connectionId, statusCode);
			}
			catch (CoreException e)
			{
				throw new ZalreNoRestserverException(e);
			}
		}
		/// <summary>
		/// closeStream is passed unchanged to the core together with the stream.
		/// </summary>
		public void SetResponseStream(long connectionId, System.IO.Stream dataStream, bool closeStream, string contentType)
		{
			if (!rtk_pass)
			{
				ProductLicense.Validate(679, typeof(Restserver), rtk);
				rtk_pass = true;
			}

			try
			{
				obj.SetResponseStream(connectionId, dataStream, closeStream, contentType);
			}
			catch (CoreException e)
			{
				throw new ZalreNoRestserverException(e);
			}
		}
		/// <summary>
		/// Sends the text together with the caller's content type through the core.
		/// </summary>
		public void SetResponseString(long connectionId, string dataStr, string contentType)
		{
			if (!rtk_pass)
			{
				ProductLicense.Validate(679, typeof(Restserver), rtk);
				rtk_pass = true;
			}

			try
			{
				obj.SetResponseString(connectionId, dataStr, contentType);
			}
			catch (CoreException e)
			{
				throw new ZalreNoRestserverException(e);
			}
		}
		/// <summary>
		/// Like SetResponseJSON, takes no content type, leaving it to the core.
		/// </summary>
		public void SetResponseXML(long connectionId, string data)
		{
			if (!rtk_pass)
			{
				ProductLicense.Validate(679, typeof(Restserver), rtk);
				rtk_pass = true;
			}

			try
			{
				obj.SetResponseXML(connectionId, data);
			}
			catch (CoreException e)
			{
				throw new ZalreNoRestserverException(e);
			}
		}
		public void Start()
		{
			if (!rtk_pass)
			{
				ProductLicense.Validate(679, typeof(Restserver), rtk);
				rtk_pass = true;
			}

			try
			{
				// Starting validates the licence just like any other call. CoreException from the
				// core surfaces as ZalreNoRestserverException.
				obj.Start();
			}
			catch (CoreException e)
			{
				throw new ZalreNoRestserverException(e);
			}
		}
		/// <summary>
		/// Even stopping runs the licence check first, so an instance whose check never passed
		/// validates before the server is stopped.
		/// </summary>
		public void Stop()
		{
			if (!rtk_pass)
			{
				ProductLicense.Validate(679, typeof(Restserver), rtk);
				rtk_pass = true;
			}

			try
			{
				obj.Stop();
			}
			catch (CoreException e)
			{
				throw new ZalreNoRestserverException(e);
			}
		}
	}
}
