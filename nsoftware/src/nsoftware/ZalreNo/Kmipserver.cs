/*
 * Exposes a KMIP server as a designer-friendly component that forwards its settings and operations
 * to an inner sbx200cb held in obj, rethrowing sbx200m failures as ZalreNo exceptions.
 * Construction creates obj, seeds its port, encoder type and storage path, and either handles the
 * runtime key at once or leaves rtk_pass false so the first guarded call does it. The inner object
 * is given this component as owner, and each public Fire method builds event args, runs the
 * matching handler, and routes any handler failure to OnError and then to obj. Values a handler
 * may change travel back through one-element arrays. The file also declares Mailreader exception
 * and event-argument types.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Runtime.InteropServices;
using System.Reflection.Emit;

namespace nsoftware.ZalreNo {
	/// <summary>
	/// Component wrapper that passes nearly every property and method through to the sbx200cb held
	/// in obj. It turns sbx200m failures into ZalreNo exceptions at the public surface and
	/// raises the KMIP events through the Fire* methods below.
	/// </summary>
	public class Kmipserver : System.IDisposable, sbx200ca, sbx200o {

		private static readonly object licenseManagerLock = new object();
			private static object httpCtx = null;

			private static object GetHttpContextBase()
			{
				return null;
			}
			/// <summary>
			/// Returns httpCtx when it is set and otherwise falls back to GetHttpContextBase; any
			/// exception during the lookup becomes null.
			/// </summary>
			private static object GetHttpContext()
			{
				try
				{
					return httpCtx ?? GetHttpContextBase();
				}
				catch
				{
					return null;
				}
			}
		/// <summary>
		/// Each shorter constructor funnels into the (container, rtk) constructor, passing null for
		/// whatever it omits.
		/// </summary>
		public Kmipserver() : this((System.ComponentModel.IContainer)null, (string) null) {
		}
		
		public Kmipserver(string rtk) : this((System.ComponentModel.IContainer)null, rtk) {}
			
		
		public Kmipserver(System.ComponentModel.IContainer container) : this(container, (string) null) {		
		}
		
		public Kmipserver(System.ComponentModel.IContainer container, string rtk) {
			// Registering with a container happens before the inner object exists, so the
			// container already holds this component if setup later fails.
			if (container != null) container.Add(this as System.ComponentModel.IComponent);
			sbx200e.a();
			
			// Only sbx200m is swallowed during inner setup, so the component still constructs when
			// a seed call rejects its value; any other exception type propagates to the caller.
			try {
				this.syncObj = new Object();
				this.obj = new sbx200cb(this, syncObj);
				
				// Seeds the encoder type with 0 through the same int overload of obj.b that the
				// EncoderType setter uses.
				this.obj.b(0);
				
				
				// Seeds the port with 5696, the value in Port's DefaultValue attribute, through
				// the int overload of obj.a that the Port setter uses.
				this.obj.a(5696);
				
				
				// Seeds the storage path with an empty string, matching StorageFileName's
				// DefaultValue, through the string overload its setter uses.
				this.obj.b("");
				
				
			} catch(sbx200m) { }
			
			// When sbx200q.a() returns true, rtk_pass is set and construction ends without storing
			// or passing on rtk, so later guarded calls skip their deferred step.
			if(sbx200q.a()) { rtk_pass = true; return; }
				// A key given here is stored, passed to sbx200b.a with the class type and to
				// sbx200e.a, and marks rtk_pass. With a null rtk the flag stays false until the
				// first guarded call.
				if (rtk != null){ this.rtk = rtk;
					sbx200b.a(212, typeof(Kmipserver), rtk);
					rtk_pass = true;
					sbx200e.a(rtk);
					return; }
			
						}
		
		
		
		public delegate void OnAfterGenerateCertHandler(object sender, KmipserverAfterGenerateCertEventArgs e);
		
		public delegate void OnAfterGenerateKeyHandler(object sender, KmipserverAfterGenerateKeyEventArgs e);
		
		public delegate void OnAuthAttemptHandler(object sender, KmipserverAuthAttemptEventArgs e);
		
		public delegate void OnBeforeGenerateCertHandler(object sender, KmipserverBeforeGenerateCertEventArgs e);
		
		public delegate void OnBeforeGenerateKeyHandler(object sender, KmipserverBeforeGenerateKeyEventArgs e);
		
		public delegate void OnDestroyActionHandler(object sender, KmipserverDestroyActionEventArgs e);
		
		public delegate void OnErrorHandler(object sender, KmipserverErrorEventArgs e);
		
		public delegate void OnExternalSignHandler(object sender, KmipserverExternalSignEventArgs e);
		
		public delegate void OnNotificationHandler(object sender, KmipserverNotificationEventArgs e);
		
		public delegate void OnRequestHandler(object sender, KmipserverRequestEventArgs e);
		
		public delegate void OnSupercoreInterceptHandler(object sender, KmipserverSupercoreInterceptEventArgs e);
		
		
		/// <summary>
		/// Inner object behind every property and operation; it is built with this component and
		/// syncObj and is never reassigned after construction.
		/// </summary>
		private sbx200cb obj;
		/// <summary>
		/// Created before obj and handed to it; SyncRoot reads and replaces the lock through obj,
		/// not through this field.
		/// </summary>
		private object syncObj;

		private string rtk;
		/// <summary>
		/// True once the key step has run or been waived; Config, the client-certificate methods,
		/// Start and Stop each check it before their work.
		/// </summary>
		private bool rtk_pass;
		
		private System.ComponentModel.License lob = null;
		
		
		/// <summary>
		/// Releases lob first, then obj. obj is not set to null afterwards, so a second Dispose
		/// reaches obj.Dispose again.
		/// </summary>
		private void MyDispose() {
			if (lob != null) { lob.Dispose(); lob = null; }
			if (this.obj != null) {
				this.obj.Dispose();
			}
		}

		/// <summary>
		/// Hidden from the property grid but serialized by content, so a key entered at design time
		/// can be written into generated code.
		/// </summary>
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		[System.ComponentModel.Description("Runtime license key (derived automatically from the development license).")]
		[System.ComponentModel.Category("KMIPServer")]
		public string RuntimeLicense {
			// A non-empty cached key is returned directly; only a null or empty rtk triggers the
			// lookup through sbx200b.a.
			get {
				if ((rtk != null) && (rtk.Length > 0))
				  return rtk;
				
				// Any exception from the lookup is ignored, leaving rtk unchanged, so this getter
				// does not throw from this step.
				try {
					int ret_code = 0;
					rtk = sbx200b.a(212, typeof(Kmipserver), ref ret_code);
				} catch (System.Exception) {				
				}
				
				// Only a non-empty result reaches sbx200e.a. An empty string is cached and
				// returned as is, and the next get repeats the lookup because the first check
				// requires a length above zero.
				if ((rtk != null) && (rtk.Length > 0))
					sbx200e.a(rtk);
				
				// A null key becomes an empty string, so callers never receive null.
				if (rtk != null)
					return rtk;
			
				return "";
			}
			// "-" clears rtk and passes an empty string to sbx200e.a; null or empty input changes
			// nothing, so assigning "" does not clear. Setting a key does not touch rtk_pass, so
			// once that flag is true the new key is not passed to sbx200b.a.
			set {
				if (value == "-") {
					rtk = null;
					sbx200e.a("");
					return;
				}
				if ((value != null) && (value.Length > 0)) {
					rtk = value;
					sbx200e.a(rtk);
				}
			}	
		}

		/// <summary>
		/// Cleanup runs only when disposing is true; the false path does nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			MyDispose();
		}

		public void Dispose() {
			this.Dispose(true);
			// Tells the garbage collector that no finalization is needed for this instance once
			// cleanup has run.
			GC.SuppressFinalize(this);
		}

		[Description("Allows to work with underlying SBB component.")]
		public event OnSupercoreInterceptHandler OnSupercoreIntercept;
		[Description("Signifies completion of certificate generation.")]
		public event OnAfterGenerateCertHandler OnAfterGenerateCert;
		[Description("Signifies completion of key generation.")]
		public event OnAfterGenerateKeyHandler OnAfterGenerateKey;
		[Description("Fires when a connected client makes an authentication attempt.")]
		public event OnAuthAttemptHandler OnAuthAttempt;
		[Description("Fires when a certificate generation request is received.")]
		public event OnBeforeGenerateCertHandler OnBeforeGenerateCert;
		[Description("Fires when a key generation request is received.")]
		public event OnBeforeGenerateKeyHandler OnBeforeGenerateKey;
		[Description("Fires when an object destruction request is received.")]
		public event OnDestroyActionHandler OnDestroyAction;
		[Description("Information about any errors that occur during KMIP operations.")]
		public event OnErrorHandler OnError;
		[Description("Handles remote or external signing initiated by the server protocol.")]
		public event OnExternalSignHandler OnExternalSign;
		[Description("This event notifies the application about an underlying control flow event.")]
		public event OnNotificationHandler OnNotification;
		[Description("Fires when a request is received from the client.")]
		public event OnRequestHandler OnRequest;

		/// <summary>
		/// Both accessors forward to obj (du to read, h to replace), so the lock object lives in
		/// the inner component.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets an object that can be used to synchronize access to this component.")]
		public Object SyncRoot {
			get {
				return this.obj.du();
			}
			set {
				this.obj.h(value);
			}
		}

		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireSupercoreIntercept(int opId, string id, object sbbObj)
		{
			// Without a subscriber the method returns before any event args are built or obj is
			// queried.
			if (this.OnSupercoreIntercept == null)
				return;

			KmipserverSupercoreInterceptEventArgs e = new KmipserverSupercoreInterceptEventArgs();
			// Charset is filled from obj.l() on every raise rather than cached.
			e.Charset = this.obj.l();
			e._opId = opId;
			e._id = id;
			e._obj = sbbObj;
			try
			{
				this.OnSupercoreIntercept(this, e);
			}
			catch (System.Exception exc)
			{
				// A throwing handler never escapes to the caller: its exception is wrapped in an
				// sbx200m with code -1 and a message naming the event, and sbbex.a() and sbbex.b()
				// become the OnError code and description.
				sbx200m sbbex = new sbx200m(exc, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + exc.Message);
				if (this.OnError != null)
				{
					KmipserverErrorEventArgs err = new KmipserverErrorEventArgs();
					err._ErrorCode = sbbex.a();
					err._Description = sbbex.b();
					this.OnError(this, err);
				}
				// The wrapper reaches obj.a even when OnError has no subscriber, so obj is handed
				// every handler failure.
				this.obj.a(sbbex);
			}
		}

		/// <summary>
		/// Carries the connection and the new object's identifier one way; nothing flows back to
		/// the caller.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireAfterGenerateCert(long connectionId, string uniqueIdentifier)
		{
			if (this.OnAfterGenerateCert == null)
				return;

			KmipserverAfterGenerateCertEventArgs e = new KmipserverAfterGenerateCertEventArgs();
			e.Charset = this.obj.l();
			e._ConnectionId = connectionId;
			e._UniqueIdentifier = uniqueIdentifier;
			try
			{
				this.OnAfterGenerateCert(this, e);
			}
			catch (System.Exception exc)
			{
				sbx200m sbbex = new sbx200m(exc, -1, "An unhandled error occurred in the AfterGenerateCert event handler: " + exc.Message);
				if (this.OnError != null)
				{
					KmipserverErrorEventArgs err = new KmipserverErrorEventArgs();
					err._ErrorCode = sbbex.a();
					err._Description = sbbex.b();
					this.OnError(this, err);
				}
				this.obj.a(sbbex);
			}
		}

		/// <summary>
		/// Same shape as FireAfterGenerateCert, raised after key generation instead of certificate
		/// generation.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireAfterGenerateKey(long connectionId, string uniqueIdentifier)
		{
			if (this.OnAfterGenerateKey == null)
				return;

			KmipserverAfterGenerateKeyEventArgs e = new KmipserverAfterGenerateKeyEventArgs();
			e.Charset = this.obj.l();
			e._ConnectionId = connectionId;
			e._UniqueIdentifier = uniqueIdentifier;
			try
			{
				this.OnAfterGenerateKey(this, e);
			}
			catch (System.Exception exc)
			{
				sbx200m sbbex = new sbx200m(exc, -1, "An unhandled error occurred in the AfterGenerateKey event handler: " + exc.Message);
				if (this.OnError != null)
				{
					KmipserverErrorEventArgs err = new KmipserverErrorEventArgs();
					err._ErrorCode = sbbex.a();
					err._Description = sbbex.b();
					this.OnError(this, err);
				}
				this.obj.a(sbbex);
			}
		}

		/// <summary>
		/// allow works as an in/out flag: element 0 seeds Allow and afterwards receives the
		/// handler's final value.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireAuthAttempt(long connectionId, string username, string password, bool[] allow)
		{
			if (this.OnAuthAttempt == null)
				return;

			KmipserverAuthAttemptEventArgs e = new KmipserverAuthAttemptEventArgs();
			e.Charset = this.obj.l();
			e._ConnectionId = connectionId;
			e._Username = username;
			e._Password = password;
			// allow needs at least one element; an empty array throws IndexOutOfRangeException
			// here, before the handler runs.
			e._Allow = allow[0];
			try
			{
				this.OnAuthAttempt(this, e);
			}
			catch (System.Exception exc)
			{
				sbx200m sbbex = new sbx200m(exc, -1, "An unhandled error occurred in the AuthAttempt event handler: " + exc.Message);
				if (this.OnError != null)
				{
					KmipserverErrorEventArgs err = new KmipserverErrorEventArgs();
					err._ErrorCode = sbbex.a();
					err._Description = sbbex.b();
					this.OnError(this, err);
				}
				this.obj.a(sbbex);
			}
			// Copied back after the catch, so the value a handler left before throwing is still
			// returned. Example: allow[0] false on entry, the handler sets Allow true and then
			// throws, so allow[0] ends true.
			allow[0] = e._Allow;
		}

		/// <summary>
		/// Passes only the connection id; no value is copied back.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireBeforeGenerateCert(long connectionId)
		{
			if (this.OnBeforeGenerateCert == null)
				return;

			KmipserverBeforeGenerateCertEventArgs e = new KmipserverBeforeGenerateCertEventArgs();
			e.Charset = this.obj.l();
			e._ConnectionId = connectionId;
			try
			{
				this.OnBeforeGenerateCert(this, e);
			}
			catch (System.Exception exc)
			{
				sbx200m sbbex = new sbx200m(exc, -1, "An unhandled error occurred in the BeforeGenerateCert event handler: " + exc.Message);
				if (this.OnError != null)
				{
					KmipserverErrorEventArgs err = new KmipserverErrorEventArgs();
					err._ErrorCode = sbbex.a();
					err._Description = sbbex.b();
					this.OnError(this, err);
				}
				this.obj.a(sbbex);
			}
		}

		/// <summary>
		/// Three one-element arrays carry the algorithm, length and curve in and out, so a handler
		/// can replace any of them.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireBeforeGenerateKey(long connectionId, string[] keyAlgorithm, int[] keyLength, string[] defaultECCurve)
		{
			if (this.OnBeforeGenerateKey == null)
				return;

			KmipserverBeforeGenerateKeyEventArgs e = new KmipserverBeforeGenerateKeyEventArgs();
			e.Charset = this.obj.l();
			e._ConnectionId = connectionId;
			e._KeyAlgorithm = keyAlgorithm[0];
			e._KeyLength = keyLength[0];
			e._DefaultECCurve = defaultECCurve[0];
			try
			{
				this.OnBeforeGenerateKey(this, e);
			}
			catch (System.Exception exc)
			{
				sbx200m sbbex = new sbx200m(exc, -1, "An unhandled error occurred in the BeforeGenerateKey event handler: " + exc.Message);
				if (this.OnError != null)
				{
					KmipserverErrorEventArgs err = new KmipserverErrorEventArgs();
					err._ErrorCode = sbbex.a();
					err._Description = sbbex.b();
					this.OnError(this, err);
				}
				this.obj.a(sbbex);
			}
			// Each element is written back even if the handler changed nothing. Example:
			// keyLength[0] 256 on entry stays 256 unless the handler set KeyLength.
			keyAlgorithm[0] = e._KeyAlgorithm;
			keyLength[0] = e._KeyLength;
			defaultECCurve[0] = e._DefaultECCurve;
		}

		/// <summary>
		/// objectType and objectState pass through as raw ints; remove[0] seeds Remove and receives
		/// the handler's final choice.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireDestroyAction(long connectionId, string uniqueIdentifier, int objectType, int objectState, bool[] remove)
		{
			if (this.OnDestroyAction == null)
				return;

			KmipserverDestroyActionEventArgs e = new KmipserverDestroyActionEventArgs();
			e.Charset = this.obj.l();
			e._ConnectionId = connectionId;
			e._UniqueIdentifier = uniqueIdentifier;
			e._ObjectType = objectType;
			e._ObjectState = objectState;
			e._Remove = remove[0];
			try
			{
				this.OnDestroyAction(this, e);
			}
			catch (System.Exception exc)
			{
				sbx200m sbbex = new sbx200m(exc, -1, "An unhandled error occurred in the DestroyAction event handler: " + exc.Message);
				if (this.OnError != null)
				{
					KmipserverErrorEventArgs err = new KmipserverErrorEventArgs();
					err._ErrorCode = sbbex.a();
					err._Description = sbbex.b();
					this.OnError(this, err);
				}
				this.obj.a(sbbex);
			}
			// Written back after the catch, so a throwing handler's last Remove value still
			// applies.
			remove[0] = e._Remove;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireError(int errorCode, string description)
		{
			if (this.OnError == null)
				return;

			KmipserverErrorEventArgs e = new KmipserverErrorEventArgs();
			e.Charset = this.obj.l();
			e._ErrorCode = errorCode;
			e._Description = description;
			try
			{
				this.OnError(this, e);
			}
			catch (System.Exception exc)
			{
				// A failure inside an OnError handler is not raised through OnError again, which
				// would re-enter the same handler; the wrapper goes only to obj.a.
				sbx200m sbbex = new sbx200m(exc, -1, "An unhandled error occurred in the Error event handler: " + exc.Message);
				this.obj.a(sbbex);
			}
		}

		/// <summary>
		/// connectionID arrives as a string here, unlike the long ids used by the other Fire
		/// methods; signedData[0] seeds SignedData and receives the handler's result.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireExternalSign(string connectionID, string operationId, string hashAlgorithm, string pars, string data, string[] signedData)
		{
			if (this.OnExternalSign == null)
				return;

			KmipserverExternalSignEventArgs e = new KmipserverExternalSignEventArgs();
			e.Charset = this.obj.l();
			e._ConnectionID = connectionID;
			e._OperationId = operationId;
			e._HashAlgorithm = hashAlgorithm;
			e._Pars = pars;
			e._Data = data;
			e._SignedData = signedData[0];
			try
			{
				this.OnExternalSign(this, e);
			}
			catch (System.Exception exc)
			{
				sbx200m sbbex = new sbx200m(exc, -1, "An unhandled error occurred in the ExternalSign event handler: " + exc.Message);
				if (this.OnError != null)
				{
					KmipserverErrorEventArgs err = new KmipserverErrorEventArgs();
					err._ErrorCode = sbbex.a();
					err._Description = sbbex.b();
					this.OnError(this, err);
				}
				this.obj.a(sbbex);
			}
			// The handler's SignedData, or the seeded value if it set none, is returned through
			// element 0.
			signedData[0] = e._SignedData;
		}

		/// <summary>
		/// Forwards eventID and eventParam untouched; nothing is copied back.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireNotification(string eventID, string eventParam)
		{
			if (this.OnNotification == null)
				return;

			KmipserverNotificationEventArgs e = new KmipserverNotificationEventArgs();
			e.Charset = this.obj.l();
			e._EventID = eventID;
			e._EventParam = eventParam;
			try
			{
				this.OnNotification(this, e);
			}
			catch (System.Exception exc)
			{
				sbx200m sbbex = new sbx200m(exc, -1, "An unhandled error occurred in the Notification event handler: " + exc.Message);
				if (this.OnError != null)
				{
					KmipserverErrorEventArgs err = new KmipserverErrorEventArgs();
					err._ErrorCode = sbbex.a();
					err._Description = sbbex.b();
					this.OnError(this, err);
				}
				this.obj.a(sbbex);
			}
		}

		/// <summary>
		/// reject[0] seeds Reject, so a handler that leaves it alone returns the caller's original
		/// value.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireRequest(long connectionId, string operation, string username, bool[] reject)
		{
			if (this.OnRequest == null)
				return;

			KmipserverRequestEventArgs e = new KmipserverRequestEventArgs();
			e.Charset = this.obj.l();
			e._ConnectionId = connectionId;
			e._Operation = operation;
			e._Username = username;
			e._Reject = reject[0];
			try
			{
				this.OnRequest(this, e);
			}
			catch (System.Exception exc)
			{
				sbx200m sbbex = new sbx200m(exc, -1, "An unhandled error occurred in the Request event handler: " + exc.Message);
				if (this.OnError != null)
				{
					KmipserverErrorEventArgs err = new KmipserverErrorEventArgs();
					err._ErrorCode = sbbex.a();
					err._Description = sbbex.b();
					this.OnError(this, err);
				}
				this.obj.a(sbbex);
			}
			// Copied back after the catch, as in the other in/out Fire methods.
			reject[0] = e._Reject;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("The default CA certificate.")]
		[Category("KMIPServer")]
		[Browsable(false)]
		public Certificate CACertificate {
			get {
				try {
					sbx200v retVal__ = this.obj.g();
					// Each get builds a new Certificate around the inner value, so two reads give
					// separate wrapper instances; a null inner value maps to null.
					return (retVal__ == null) ? null : new Certificate(retVal__);
				}
				catch(sbx200m ex__)  { throw new ZalreNoKmipserverException((sbx200m)ex__); }
				
			}
			set {
				try {
					// Null is passed through to clear; otherwise value.Unwrap() hands obj the
					// inner certificate.
					this.obj.a((value == null) ? null : value.Unwrap());
				}
				catch(sbx200m ex__)  { throw new ZalreNoKmipserverException((sbx200m)ex__); }
				
			}
		}

		/// <summary>
		/// Under the designer's ShouldSerialize convention the certificate is written only while
		/// one is set; the check goes through the getter and can throw ZalreNoKmipserverException.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeCACertificate() {
			return (CACertificate != null);
		}

		[Category("KMIPServer")]
		[Description("The received certificate request.")]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public CertificateRequest CertificateRequest {
			get {
				try {
					sbx200az retVal__ = this.obj.n();
					return (retVal__ == null) ? null : new CertificateRequest(retVal__);
				}
				catch(sbx200m ex__)  { throw new ZalreNoKmipserverException((sbx200m)ex__); }
				
			}
		}

		/// <summary>
		/// Always false, so the read-only request is never serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeCertificateRequest() {
			return false;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("KMIPServer")]
		[Description("A database of certificates managed by the server.")]
		[Browsable(false)]
		public CertificateList CertStorage {
			// Failures here and in Users are rethrown as ZalreNoException instead of
			// ZalreNoKmipserverException.
			get {
				try {
					sbx200t retVal__ = this.obj.i();
					return (retVal__ == null) ? null : new CertificateList(retVal__, false, 0);
				}
				catch(sbx200m ex__)  { throw new ZalreNoException((sbx200m)ex__); }
				
			}
			set {
				try {
					// GetUnderlyingObject() is cast to sbx200t; an object of another type raises
					// InvalidCastException, which this catch for sbx200m does not handle.
					this.obj.a((value == null) ? null : (sbx200t) value.GetUnderlyingObject());
				}
				catch(sbx200m ex__)  { throw new ZalreNoException((sbx200m)ex__); }
				
			}
		}

		[Description("Provides access to external signing and DC parameters.")]
		[Category("KMIPServer")]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(true)]
		public ExternalCrypto ExternalCrypto {
			get {
				try {
					sbx200aa retVal__ = this.obj.aa();
					// A new ExternalCrypto wrapper is built on each read; there is no setter, so
					// changes go through the returned object.
					return (retVal__ == null) ? null : new ExternalCrypto(retVal__);
				}
				catch(sbx200m ex__)  { throw new ZalreNoKmipserverException((sbx200m)ex__); }
				
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeExternalCrypto() {
			return false;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Contains the certificate that has just been generated.")]
		[Category("KMIPServer")]
		[Browsable(false)]
		public Certificate GeneratedCert {
			// Mirrors CACertificate but reads through obj.m and writes through the certificate
			// overload of obj.b.
			get {
				try {
					sbx200v retVal__ = this.obj.m();
					return (retVal__ == null) ? null : new Certificate(retVal__);
				}
				catch(sbx200m ex__)  { throw new ZalreNoKmipserverException((sbx200m)ex__); }
				
			}
			set {
				try {
					this.obj.b((value == null) ? null : value.Unwrap());
				}
				catch(sbx200m ex__)  { throw new ZalreNoKmipserverException((sbx200m)ex__); }
				
			}
		}

		/// <summary>
		/// Serialized only while a generated certificate is present.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeGeneratedCert() {
			return (GeneratedCert != null);
		}

		[Category("KMIPServer")]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(true)]
		[Description("Manages network connection settings.")]
		public SocketSettings SocketSettings {
			get {
				try {
					sbx200ae retVal__ = this.obj.w();
					// A new SocketSettings wrapper is built on each read; settings are changed
					// through that object, since the property has no setter.
					return (retVal__ == null) ? null : new SocketSettings(retVal__);
				}
				catch(sbx200m ex__)  { throw new ZalreNoKmipserverException((sbx200m)ex__); }
				
			}
		}

		/// <summary>
		/// Always false, as for TLSSettings and ExternalCrypto.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSocketSettings() {
			return false;
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Manages TLS layer settings.")]
		[Category("KMIPServer")]
		[ReadOnly(true)]
		public TLSSettings TLSSettings {
			// Built fresh on each read like SocketSettings, with no setter.
			get {
				try {
					sbx200af retVal__ = this.obj.x();
					return (retVal__ == null) ? null : new TLSSettings(retVal__);
				}
				catch(sbx200m ex__)  { throw new ZalreNoKmipserverException((sbx200m)ex__); }
				
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeTLSSettings() {
			return false;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("A database of registered users.")]
		[Category("KMIPServer")]
		[Browsable(false)]
		public UserAccountList Users {
			get {
				try {
					sbx200bn retVal__ = this.obj.e();
					return (retVal__ == null) ? null : new UserAccountList(retVal__, false, 0);
				}
				catch(sbx200m ex__)  { throw new ZalreNoException((sbx200m)ex__); }
				
			}
			set {
				try {
					// GetUnderlyingObject() is cast to sbx200bn; a mismatched type throws
					// InvalidCastException, which is not translated.
					this.obj.a((value == null) ? null : (sbx200bn) value.GetUnderlyingObject());
				}
				catch(sbx200m ex__)  { throw new ZalreNoException((sbx200m)ex__); }
				
			}
		}

		[Description("Indicates if the KMIP server is active and listening to incoming connections.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ReadOnly(true)]
		[DefaultValue(false)]
		[Category("KMIPServer")]
		public bool Active {
			// Reads obj.o() on every access; the property has no setter.
			get {
				try {
					return this.obj.o();
				}
				catch(sbx200m ex__)  { throw new ZalreNoKmipserverException((sbx200m)ex__); }
				
			}
		}

		[Description("Specifies the KMIP encoder type.")]
		[DefaultValue(KmipserverEncoderTypes.etTTLV)]
		[Category("KMIPServer")]
		[Browsable(true)]
		public KmipserverEncoderTypes EncoderType {
			get {
				try {
					// The int from obj is cast to the enum without a range check, so a number with
					// no named member still comes back as a KmipserverEncoderTypes.
					return (KmipserverEncoderTypes)this.obj.c();
				}
				catch(sbx200m ex__)  { throw new ZalreNoKmipserverException((sbx200m)ex__); }
				
			}
			set {
				try {
					this.obj.b((int)value);
				}
				catch(sbx200m ex__)  { throw new ZalreNoKmipserverException((sbx200m)ex__); }
				
			}
		}

		[Description("A port to listen for connections on.")]
		[Category("KMIPServer")]
		[Browsable(true)]
		[DefaultValue(5696)]
		public int Port {
			get {
				try {
					return this.obj.b();
				}
				catch(sbx200m ex__)  { throw new ZalreNoKmipserverException((sbx200m)ex__); }
				
			}
			set {
				try {
					// Goes to the int overload obj.a(int), while GetClientCert calls obj.a(long);
					// the argument's static type decides which one runs, so changing a parameter
					// type can rebind the call.
					this.obj.a(value);
				}
				catch(sbx200m ex__)  { throw new ZalreNoKmipserverException((sbx200m)ex__); }
				
			}
		}

		[Description("A path to the KMIP object database.")]
		[Category("KMIPServer")]
		[Browsable(true)]
		[DefaultValue("")]
		public string StorageFileName {
			get {
				try {
					return this.obj.d();
				}
				catch(sbx200m ex__)  { throw new ZalreNoKmipserverException((sbx200m)ex__); }
				
			}
			set {
				try {
					// Uses the string overload obj.b(string), the same call the constructor makes
					// with an empty path.
					this.obj.b(value);
				}
				catch(sbx200m ex__)  { throw new ZalreNoKmipserverException((sbx200m)ex__); }
				
			}
		}

		public string Config(string configurationString) {
			// The first guarded call after construction left rtk_pass false passes the stored rtk,
			// possibly null, to sbx200b.a. If that call throws, the flag stays false and the next
			// guarded call repeats it.
			if (!rtk_pass) { sbx200b.a(212, typeof(Kmipserver), rtk); rtk_pass = true; }
			
			// Only the exact, case-sensitive "NodeID" is answered by sbx200c.a(); it never reaches
			// obj and skips the exception translation below.
			if (configurationString == "NodeID")
				return sbx200c.a();
			try {
				// Every other configuration string goes to obj.bn, and its sbx200m failures become
				// ZalreNoKmipserverException.
				return this.obj.bn(configurationString);
			}
			catch(sbx200m ex__)  { throw new ZalreNoKmipserverException((sbx200m)ex__); }
			
		}

		public void GetClientCert(long connectionID) {
			if (!rtk_pass) { sbx200b.a(212, typeof(Kmipserver), rtk); rtk_pass = true; }
			
			try {
				// Passes the id to the long overload of obj.a.
				this.obj.a(connectionID);
			}
			catch(sbx200m ex__)  { throw new ZalreNoKmipserverException((sbx200m)ex__); }
			
		}

		public void GetClientCertRequest(long connectionID) {
			if (!rtk_pass) { sbx200b.a(212, typeof(Kmipserver), rtk); rtk_pass = true; }
			
			try {
				// Uses the long overload of obj.c.
				this.obj.c(connectionID);
			}
			catch(sbx200m ex__)  { throw new ZalreNoKmipserverException((sbx200m)ex__); }
			
		}

		public void SetClientCert(long connectionID) {
			if (!rtk_pass) { sbx200b.a(212, typeof(Kmipserver), rtk); rtk_pass = true; }
			
			try {
				// Uses the long overload of obj.b, distinct from the int and string overloads that
				// set encoder type and storage path.
				this.obj.b(connectionID);
			}
			catch(sbx200m ex__)  { throw new ZalreNoKmipserverException((sbx200m)ex__); }
			
		}

		/// <summary>
		/// Starts the KMIP server.
		/// </summary>
		/// <remarks>
		/// Use this method to start processing client requests.
		/// </remarks>
		public void Start() {
			// Runs the same one-time rtk_pass step as the other guarded methods before obj.au().
			if (!rtk_pass) { sbx200b.a(212, typeof(Kmipserver), rtk); rtk_pass = true; }
			
			try {
				this.obj.au();
			}
			catch(sbx200m ex__)  { throw new ZalreNoKmipserverException((sbx200m)ex__); }
			
		}

		/// <summary>
		/// Terminates the KMIP server.
		/// </summary>
		/// <remarks>
		/// Use this method to shut down the server and terminate all connections.
		/// </remarks>
		public void Stop() {
			// Stop also runs the rtk_pass step, so it can be the first guarded call on a fresh
			// component.
			if (!rtk_pass) { sbx200b.a(212, typeof(Kmipserver), rtk); rtk_pass = true; }
			
			try {
				this.obj.av();
			}
			catch(sbx200m ex__)  { throw new ZalreNoKmipserverException((sbx200m)ex__); }
			
		}

	}

	
	/// <summary>
	/// Hidden from COM; it adds only a public parameterless constructor to sbx200a.
	/// </summary>
	[ComVisible(false)]
	public class AboutKmipserverTypeEditor : sbx200a
	{
		public AboutKmipserverTypeEditor()  {

		}

	}

	/// <summary>Base exception for ZalreNoMailreader related errors</summary>
	[Serializable]
	public class ZalreNoMailreaderException : ZalreNoException {

		public ZalreNoMailreaderException() : base() {}
		public ZalreNoMailreaderException(string msg) : base(msg) {}
		public ZalreNoMailreaderException(string msg, Exception e) : base(msg, e) {}
		/// <summary>
		/// Internal constructor wraps an sbx200m, the same translation Kmipserver applies with its
		/// own exception type.
		/// </summary>
		internal ZalreNoMailreaderException(sbx200m e) : base(e) {}
	}

	/// <summary>
	/// Charset here is a public property with a setter, unlike the internal Charset fields of the
	/// other Mailreader args; the other values are set through internal fields and exposed
	/// read-only.
	/// </summary>
	public class MailreaderSupercoreInterceptEventArgs : System.EventArgs {
		internal string _charset;
		internal int _opId;
		internal string _id;
		internal object _obj;
		public int OpId {
			get { return _opId; }
		}
		public string Id {
			get { return _id; } 
		}
		public object Obj {
			get { return _obj; } 
		}
		public string Charset 
		{ 
			get { return _charset; }
			set { _charset = value; }
		}

	}

	/// <summary>
	/// ValidationResult and ValidationDetails are exposed as raw ints with no mapping.
	/// </summary>
	public class MailreaderChainValidatedEventArgs : System.EventArgs {
		internal string Charset;
		internal string _SubjectRDN;
		internal int _ValidationResult;
		internal int _ValidationDetails;
		public string SubjectRDN {
			get { return _SubjectRDN; } 
		}
		public int ValidationResult {
			get { return _ValidationResult; } 
		}
		public int ValidationDetails {
			get { return _ValidationDetails; } 
		}

	}

	/// <summary>
	/// All three values are set through internal fields by code in the same assembly.
	/// </summary>
	public class MailreaderDecryptionInfoNeededEventArgs : System.EventArgs {
		internal string Charset;
		internal string _IssuerRDN;
		internal byte[] _SerialNumber;
		internal byte[] _SubjectKeyID;
		public string IssuerRDN {
			get { return _IssuerRDN; } 
		}
		/// <summary>
		/// SerialNumber and SubjectKeyID return the stored arrays themselves, so a reader that
		/// edits the bytes changes what every other reader of these args sees.
		/// </summary>
		public byte[] SerialNumber {
			get { return _SerialNumber; } 
		}
		public byte[] SubjectKeyID {
			get { return _SubjectKeyID; } 
		}

	}

	public class MailreaderErrorEventArgs : System.EventArgs {
		internal string Charset;
		internal int _ErrorCode;
		internal string _Description;
		public int ErrorCode {
			get { return _ErrorCode; } 
		}
		public string Description {
			get { return _Description; } 
		}

	}

	/// <summary>
	/// All values except Data are read-only to handlers.
	/// </summary>
	public class MailreaderExternalDecryptEventArgs : System.EventArgs {
		internal string Charset;
		internal string _OperationId;
		internal string _Algorithm;
		internal string _Pars;
		internal string _EncryptedData;
		internal string _Data;
		public string OperationId {
			get { return _OperationId; } 
		}
		public string Algorithm {
			get { return _Algorithm; } 
		}
		public string Pars {
			get { return _Pars; } 
		}
		public string EncryptedData {
			get { return _EncryptedData; } 
		}
		/// <summary>
		/// Data is the only value among the Mailreader args shown that a handler can write.
		/// </summary>
		public string Data {
			get { return _Data; } 
			set { _Data = value; }
		}

	}

	public class MailreaderNotificationEventArgs : System.EventArgs {
		internal string Charset;
		internal string _EventID;
		internal string _EventParam;
		public string EventID {
			get { return _EventID; } 
		}
		public string EventParam {
			get { return _EventParam; } 
		}

	}
}
