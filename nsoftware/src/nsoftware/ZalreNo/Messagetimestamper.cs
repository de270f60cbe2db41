using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Runtime.InteropServices;
using logger_mnet = nsoftware.ZalreNo;

namespace nsoftware.ZalreNo {
	////<summary>This component both timestamps already signed messages (in this mode it produces detached timestamps) and acts as a one-stop solution for signing and timestamping combined. In this case the produced message will be explicitly timestamped as well as signed. Such message is often called "seamlessly signed".</summary>
	public class Messagetimestamper : IDisposable, sbx200cv, sbx200o {

		#region Managed code
		private sbx200cw obj;
		private object syncObj;
		private string rtk;
		#endregion

		#region Shared code
		
		private static readonly object licenseManagerLock = new object();
		
		private static object httpCtx = null;
		private static object GetHttpContextBase() { return null; }
		private static object GetHttpContext() { try { return httpCtx ?? GetHttpContextBase(); } catch { return null; } }
		private bool rtk_pass;
		#endregion

		/// <summary>
		/// Each shorter constructor passes null for what it leaves out, so all construction runs
		/// through the container-and-key overload.
		/// </summary>
		public Messagetimestamper() : this(null, null) {}

		public Messagetimestamper(string rtk) : this(null, rtk) {}

		public Messagetimestamper(IContainer container) : this(container, null) {}

		public Messagetimestamper(IContainer container, string rtk) {
			// A null container is allowed; the component is then simply not sited in any
			// container.
			if(container != null)
			{
				container.Add(this as IComponent);
			}

			logger_mnet.sbx200e.a();

			#region Managed code
			// Every backing setting starts empty (and Detached false), so the property defaults
			// declared below match the real state.
			try {
				syncObj = new object();
				obj = new sbx200cw(this, syncObj);
				obj.i("");
				obj.h("");
				obj.e(false);
				obj.e("");
				obj.f("");
				obj.g("");
			} catch(sbx200m) {}
			// When this check passes, no key is recorded and the later per-call check is skipped
			// entirely.
			if (logger_mnet.sbx200q.a()) { rtk_pass = true; return; }
			// A key given here is applied at once, so Config and Timestamp will not repeat the
			// check.
			if (rtk != null)
			{
				this.rtk = rtk;
				logger_mnet.sbx200b.a(273, typeof(Messagetimestamper), rtk);
				rtk_pass = true;
				logger_mnet.sbx200e.a(rtk);
			}
			#endregion
		}


		private System.ComponentModel.License lob;

		/// <summary>
		/// The license object is released and cleared first, so a second dispose finds it null and
		/// skips it.
		/// </summary>
		private void MyDispose() {
		#region IDisposable Members
			if(lob != null)
			{    
				lob.Dispose();
				lob = null;
			}
		#endregion
		#region Managed code
			// obj is not set to null here, so it is still reachable after disposal.
			if(obj != null) obj.Dispose();
		#endregion
		}

		#region Design-time License Methods



		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("MessageTimestamper")]
		[Description("Runtime license key (derived automatically from the development license).")]
		[DefaultValue("")]
		[Browsable(false)]
		public string RuntimeLicense {
			get {
				// A stored non-empty key wins; only an empty or null key triggers the lookup
				// below.
				if (rtk != null && rtk.Length > 0) return rtk;
				try {
				int hres = 0;
				// Any failure during the lookup is ignored and leaves rtk as it was, which may be
				// null.
				rtk = (String)logger_mnet.sbx200b.a(273, typeof(Messagetimestamper), ref hres);
				} catch(Exception) { }
				if (!String.IsNullOrEmpty(rtk)) logger_mnet.sbx200e.a(rtk);
				if (rtk != null) return rtk;
				// Callers never receive null, only an empty string when no key is known.
				return "";
			}
			set {
				// A single dash clears the stored key; null or empty values are ignored and keep
				// the current key.
				if (value == "-") {
					this.rtk = null;
					logger_mnet.sbx200e.a("");
					return;
				}
				if (value != null && value.Length > 0) {
					this.rtk = value;
					logger_mnet.sbx200e.a(rtk);
				}
			}
		}

		#endregion  Design-time License Methods

		
		/// <summary>
		/// Disposes used resources.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			// Only explicit disposal releases resources; no finalizer path reaches MyDispose.
			if(disposing) {    
				MyDispose();
			}
		}

		/// <summary>
		/// Disposes used resources.
		/// </summary>
		public void Dispose() {
		#region IDisposable Members
			Dispose(true);
			GC.SuppressFinalize(this);
		#endregion
		}
    #region Events
			#region OnSupercoreInterceptHandler
			/// <summary>
		///This event is fired wherever component asks an underlying Supercore object for processing. This event is internal and should not be used by application developers until they are specifically instructed to do so by a support team member.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
			// With no subscriber the event arguments are never built.
			if(OnSupercoreIntercept != null) {
				MessagetimestamperSupercoreInterceptEventArgs ev = new MessagetimestamperSupercoreInterceptEventArgs();
				ev.Charset = obj.l();
				ev._opId = opId;
				ev._id = id;
				ev._obj = sbbObj;
				try {
					OnSupercoreIntercept(this, ev);
				}
				catch(Exception ex) {
					// An exception thrown by the handler is not rethrown. It is first offered to
					// OnError, then handed to the backing object.
					sbx200m err = new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
					if(OnError != null) {
						MessagetimestamperErrorEventArgs errev = new MessagetimestamperErrorEventArgs();
						errev._ErrorCode = err.a();
						errev._Description = err.b();
						OnError(this, errev);
					}
					((sbx200s)obj).a(err);
				}
			}
		}

		/// <summary>
		///This event is fired wherever component asks an underlying Supercore object for processing. This event is internal and should not be used by application developers until they are specifically instructed to do so by a support team member.
		/// </summary>
		[Description("Allows to work with underlying SBB component.")]
		public event OnSupercoreInterceptHandler OnSupercoreIntercept;
		public delegate void OnSupercoreInterceptHandler(object sender, MessagetimestamperSupercoreInterceptEventArgs e);
		#endregion OnSupercoreInterceptHandler
		#region OnErrorHandler
		/// <summary>
		///This event is fired in case of exceptional conditions occurring during message processing.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireError(int errorCode, string description) {
			// OnError is not raised again for a failure in its own handler, which avoids
			// recursion.
			if(OnError != null) {
				MessagetimestamperErrorEventArgs ev = new MessagetimestamperErrorEventArgs();
				ev.Charset = obj.l();
				ev._ErrorCode = errorCode;
				ev._Description = description;
				try {
					OnError(this, ev);
				}
				catch(Exception ex) {
					sbx200m err = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
					((sbx200s)obj).a(err);
				}
			}
		}

		/// <summary>
		///This event is fired in case of exceptional conditions occurring during message processing.
		/// </summary>
		[Description("Information about errors during PKCS#7 message encryption.")]
		public event OnErrorHandler OnError;
		public delegate void OnErrorHandler(object sender, MessagetimestamperErrorEventArgs e);
		#endregion OnErrorHandler
		#region OnNotificationHandler
		/// <summary>
		///This event notifies the application about an underlying control flow event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireNotification(string eventID, string eventParam) {
			if(OnNotification != null) {
				MessagetimestamperNotificationEventArgs ev = new MessagetimestamperNotificationEventArgs();
				ev.Charset = obj.l();
				ev._EventID = eventID;
				ev._EventParam = eventParam;
				try {
					OnNotification(this, ev);
				}
				catch(Exception ex) {
					sbx200m err = new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
					// A failing Notification handler is reported through OnError in the same way
					// as a failing intercept handler.
					if(OnError != null) {
						MessagetimestamperErrorEventArgs errev = new MessagetimestamperErrorEventArgs();
						errev._ErrorCode = err.a();
						errev._Description = err.b();
						OnError(this, errev);
					}
					((sbx200s)obj).a(err);
				}
			}
		}

		/// <summary>
		///This event notifies the application about an underlying control flow event.
		/// </summary>
		[Description("This event notifies the application about an underlying control flow event.")]
		public event OnNotificationHandler OnNotification;
		public delegate void OnNotificationHandler(object sender, MessagetimestamperNotificationEventArgs e);
		#endregion OnNotificationHandler
#endregion Events
    #region Properties

	#region SyncRoot
		/// <summary>
		///Gets or sets an object that can be used to synchronize access to this component.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets an object that can be used to synchronize access to this component.")]
		public object SyncRoot {
			get {
				// The lock object comes from the backing object, not from the syncObj field
				// created in the constructor.
				return obj.du();
			}
			set {
				((sbx200s)obj).h(value);
			}
		}
	#endregion

	#region DataFileName
		/// <summary>
		///A file name to be saved together with the timestamped data.
		/// </summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Category("MessageTimestamper")]
		[Description("A file name to be saved together with the timestamped data.")]
		public string DataFileName {
			get {
				try {
					return obj.x();
				}
				catch(sbx200m e) {
					throw new ZalreNoMessagetimestamperException(e);
				}
			}
			set {
				try {
					obj.i(value);
				}
				catch(sbx200m e) {
					throw new ZalreNoMessagetimestamperException(e);
				}
			}
		}
	#endregion

	#region DataURI
		/// <summary>
		///The URI to be included with the timestamped data.
		/// </summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Category("MessageTimestamper")]
		[Description("The URI to be included with the timestamped data.")]
		public string DataURI {
			get {
				try {
					return obj.w();
				}
				catch(sbx200m e) {
					throw new ZalreNoMessagetimestamperException(e);
				}
			}
			set {
				try {
					obj.h(value);
				}
				catch(sbx200m e) {
					throw new ZalreNoMessagetimestamperException(e);
				}
			}
		}
	#endregion

	#region Detached
		/// <summary>
		///Specifies whether a detached timestamp should be produced.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(false)]
		[Category("MessageTimestamper")]
		[Description("Specifies whether a detached timestamp should be produced.")]
		public bool Detached {
			get {
				try {
					return obj.v();
				}
				catch(sbx200m e) {
					throw new ZalreNoMessagetimestamperException(e);
				}
			}
			set {
				try {
					obj.e(value);
				}
				catch(sbx200m e) {
					throw new ZalreNoMessagetimestamperException(e);
				}
			}
		}
	#endregion

	#region InputBytes
		/// <summary>
		///Use this property to pass the input to component in the byte array form.
		/// </summary>
		[Browsable(false)]
		[Category("MessageTimestamper")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Use this property to pass the input to component in the byte array form.")]
		public byte[] InputBytes {
			get {
				try {
					return obj.s();
				}
				catch(sbx200m e) {
					throw new ZalreNoMessagetimestamperException(e);
				}
			}
			set {
				try {
					// The array is cloned, so changing the caller's array afterwards does not
					// change the input; null is passed through unchanged.
					obj.a((value != null) ? (byte[])value.Clone() : null);
				}
				catch(sbx200m e) {
					throw new ZalreNoMessagetimestamperException(e);
				}
			}
		}
	#endregion

	#region InputFile
		/// <summary>
		///A path to the source file.
		/// </summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Category("MessageTimestamper")]
		[Description("A path to the source file.")]
		public string InputFile {
			get {
				try {
					return obj.o();
				}
				catch(sbx200m e) {
					throw new ZalreNoMessagetimestamperException(e);
				}
			}
			set {
				try {
					obj.e(value);
				}
				catch(sbx200m e) {
					throw new ZalreNoMessagetimestamperException(e);
				}
			}
		}
	#endregion

	#region InputStream
		/// <summary>
		///A stream containing the data to be timestamped.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
		[Category("MessageTimestamper")]
		[Description("A stream containing the data to be timestamped.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Stream InputStream {
			get {
				try {
					return obj.q();
				}
				catch(sbx200m e) {
					throw new ZalreNoMessagetimestamperException(e);
				}
			}
			set {
				try {
					obj.a(value);
				}
				catch(sbx200m e) {
					throw new ZalreNoMessagetimestamperException(e);
				}
			}
		}
	#endregion

	#region OutputBytes
		/// <summary>
		///Use this property to read the output the component object has produced.
		/// </summary>
		[Browsable(false)]
		[ReadOnly(true)]
		[Category("MessageTimestamper")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Use this property to read the output the component object has produced.")]
		public byte[] OutputBytes {
			get {
				try {
					// The array is returned without cloning, unlike InputBytes on the way in.
					return obj.t();
				}
				catch(sbx200m e) {
					throw new ZalreNoMessagetimestamperException(e);
				}
			}
		}
	#endregion

	#region OutputFile
		/// <summary>
		///A path to the output file.
		/// </summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Category("MessageTimestamper")]
		[Description("A path to the output file.")]
		public string OutputFile {
			get {
				try {
					return obj.p();
				}
				catch(sbx200m e) {
					throw new ZalreNoMessagetimestamperException(e);
				}
			}
			set {
				try {
					obj.f(value);
				}
				catch(sbx200m e) {
					throw new ZalreNoMessagetimestamperException(e);
				}
			}
		}
	#endregion

	#region OutputStream
		/// <summary>
		///A stream where the timestamped data should be written.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
		[Category("MessageTimestamper")]
		[Description("A stream where the timestamped data should be written.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Stream OutputStream {
			get {
				try {
					return obj.r();
				}
				catch(sbx200m e) {
					throw new ZalreNoMessagetimestamperException(e);
				}
			}
			set {
				try {
					obj.b(value);
				}
				catch(sbx200m e) {
					throw new ZalreNoMessagetimestamperException(e);
				}
			}
		}
	#endregion

	#region TimestampServer
		/// <summary>
		///The address of the timestamping server.
		/// </summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Category("MessageTimestamper")]
		[Description("The address of the timestamping server.")]
		public string TimestampServer {
			get {
				try {
					return obj.u();
				}
				catch(sbx200m e) {
					throw new ZalreNoMessagetimestamperException(e);
				}
			}
			set {
				try {
					obj.g(value);
				}
				catch(sbx200m e) {
					throw new ZalreNoMessagetimestamperException(e);
				}
			}
		}
	#endregion

    #endregion

    #region Methods

	#region Config
/// <summary>
/// The key check runs on first use if the constructor has not already passed it. The flag is then
/// set even when rtk is null.
/// </summary>
public string Config(string configurationString) {
			if (!rtk_pass) {
logger_mnet.sbx200b.a(273, typeof(Messagetimestamper), rtk);
			rtk_pass = true;
		}
			// "NodeID" is answered locally and never reaches the backing object.
			if(configurationString == "NodeID") return logger_mnet.sbx200c.a();
			try {
				return obj.bn(configurationString);
			}
			catch(sbx200m e) {
				throw new ZalreNoMessagetimestamperException(e);
			}
		}
	#endregion
	#region Timestamp
/// <summary>
/// The same first-use key check as in Config is applied before the operation starts.
/// </summary>
public void Timestamp() {
			if (!rtk_pass) {
logger_mnet.sbx200b.a(273, typeof(Messagetimestamper), rtk);
			rtk_pass = true;
		}
			try {
				// Errors from the backing object are rethrown as
				// ZalreNoMessagetimestamperException; any other exception type passes
				// through unwrapped.
				obj.aa();
			}
			catch(sbx200m e) {
				throw new ZalreNoMessagetimestamperException(e);
			}
		}
	#endregion

    #endregion
	}
}
