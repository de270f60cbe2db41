/*
 * Wraps an engine object, obj, in a component for decrypting password-protected Office documents.
 * Callers set the input (file, stream or bytes), the output target and the password through
 * properties that forward straight to obj, then call Decrypt; the read-only properties report
 * values that obj holds. obj receives this instance at construction. The Fire* methods raise the
 * public events, and any exception a handler throws is reported through OnError and handed back to
 * obj. Config and Decrypt make a one-time sbx200b.a call first unless rtk_pass is already set.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace nsoftware.ZalreNo {
	#region Type Editors

	/// <summary>
	/// Adds no members; it only exposes the sbx200a base under this name and is hidden from COM.
	/// </summary>
	[ComVisible(false)]
	public class AboutOfficedecryptorTypeEditor : sbx200a {
		public AboutOfficedecryptorTypeEditor(): base() {}
	}

	#endregion
	#region ControlExceptions

	/// <summary>
	/// 	<para>Exception class for Officedecryptor.</para>
	/// </summary>
	[Serializable]
	public class ZalreNoOfficedecryptorException : ZalreNoException {
		public ZalreNoOfficedecryptorException() : base() { }
		public ZalreNoOfficedecryptorException(string msg) : base(msg) { }
		public ZalreNoOfficedecryptorException(string msg, System.Exception e) : base(msg, e) { }
		/// <summary>
		/// Internal constructor lets every wrapper below turn an sbx200m from obj into this public
		/// exception type.
		/// </summary>
		internal ZalreNoOfficedecryptorException(sbx200m e) : base(e) {}
	}
	#endregion

	#region EventArg Classes

	/// <summary>
	/// FireSupercoreIntercept fills OpId, Id and Obj through the internal fields; Charset is the
	/// only value a handler can change.
	/// </summary>
	public class OfficedecryptorSupercoreInterceptEventArgs : EventArgs {

		internal string _charset;

		public int OpId
		{
			get { return _opId;}
		}
		internal int _opId;
		public string Id
		{
			get { return _id;}
		}
		internal string _id;
		public Object Obj
		{
			get { return _obj;}
		}
		internal Object _obj;

		public String Charset {
			get  { return _charset; }
			set  { _charset = value; }
		}
	}

	/// <summary>
	/// FireDecryptionPasswordNeeded seeds CancelDecryption from the caller's flag and copies the
	/// handler's final value back.
	/// </summary>
	public class OfficedecryptorDecryptionPasswordNeededEventArgs : EventArgs {

		/// <summary>
		/// Set by the Fire method but not exposed outside the assembly in this class.
		/// </summary>
		internal String Charset;

		public bool CancelDecryption
		{
			get { return _CancelDecryption;}
			set { _CancelDecryption = value;}
		}
		internal bool _CancelDecryption;
	}

	/// <summary>
	/// Built by FireError, and also by the other Fire methods when their handler throws; in that
	/// case ErrorCode and Description come from the wrapping sbx200m.
	/// </summary>
	public class OfficedecryptorErrorEventArgs : EventArgs {

		internal String Charset;

		public int ErrorCode
		{
			get { return _ErrorCode;}
		}
		internal int _ErrorCode;
		public string Description
		{
			get { return _Description;}
		}
		internal string _Description;
	}

	public class OfficedecryptorNotificationEventArgs : EventArgs {

		internal String Charset;

		public string EventID
		{
			get { return _EventID;}
		}
		internal string _EventID;
		public string EventParam
		{
			get { return _EventParam;}
		}
		internal string _EventParam;
	}

	#endregion

	/// <summary>
	/// The Officedecryptor component is used to decrypt a password-protected document.
	/// </summary>
	public class Officedecryptor : IDisposable, sbx200c7, sbx200o {

		#region Properties

		/// <summary>
		/// The engine that every property, Config and Decrypt forward to; the constructor creates
		/// it with this instance and syncObj.
		/// </summary>
		private sbx200c8 obj;
		private object syncObj;
		/// <summary>
		/// rtk holds the key passed to the constructor or to RuntimeLicense; rtk_pass records that
		/// Config and Decrypt may skip their sbx200b.a call.
		/// </summary>
		private String rtk;
		private bool rtk_pass;

		private static readonly Object licenseManagerLock = new Object();

		/// <summary>
		/// Released and cleared by MyDispose when set.
		/// </summary>
		System.ComponentModel.License lob;

		/// <summary>
		/// Static, so it is shared by all instances; while it is null, GetHttpContext falls back to
		/// GetHttpContextBase.
		/// </summary>
		private static object httpCtx = null;

		private static object GetHttpContextBase() {
			return null;
		}

		/// <summary>
		/// Returns the current HTTP context, if any.
		/// </summary>
		private static object GetHttpContext() {
			// Any exception from the lookup yields null instead of propagating.
			try {
				return httpCtx ?? GetHttpContextBase();
			}
			catch {
				return null;
			}
		}

		/*
		**  Public Constructors 
		*/
		public Officedecryptor()
		: this((System.ComponentModel.IContainer)null, null) {
		}

		public Officedecryptor(String rtk)
		: this((System.ComponentModel.IContainer)null, rtk) {	}

		public Officedecryptor(System.ComponentModel.IContainer container)
		: this(container, null) {
		}

		public Officedecryptor(System.ComponentModel.IContainer container, String rtk) {
			if (container != null) container.Add(this as System.ComponentModel.IComponent);

			sbx200e.a();

			// The three calls pass String.Empty through the same string overloads that the
			// InputFile, OutputFile and Password setters use, so all three start empty. An sbx200m
			// thrown during this setup is caught, and construction continues.
			try {
				syncObj = new object();
				obj = new sbx200c8(this, syncObj);
				obj.af(String.Empty);
				obj.a(String.Empty);
				obj.b(String.Empty);
			}
			catch (sbx200m) {}

			// When sbx200q.a() returns true, the key handling is skipped and rtk_pass is set, so
			// neither Config nor Decrypt calls sbx200b.a later.
			if (sbx200q.a()) { rtk_pass = true; return; }

			// A supplied key is stored, passed to sbx200b.a with 816 and this type, and then
			// passed to sbx200e.a. With a null key, rtk_pass stays false and the first Config or
			// Decrypt call makes the sbx200b.a call with rtk instead.
			if (rtk != null) {
				this.rtk = rtk;
				sbx200b.a(816, typeof(Officedecryptor), rtk);
				rtk_pass = true;
				sbx200e.a(rtk);
				return;
			}
		}


		/// <summary>
		/// Disposes lob and obj; lob is nulled so a second call skips it.
		/// </summary>
		private void MyDispose() {
			if (lob != null) {
				lob.Dispose();
				lob = null;
			}
			if (obj != null)
				obj.Dispose();
		}

		/// <summary>
		/// 	<para>Runtime license key (derived automatically from the development license).</para>
		/// </summary>
		[Description("Runtime license key (derived automatically from the development license).")]
		[Category("OfficeDecryptor")]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		public String RuntimeLicense {
			// A cached non-empty rtk is returned as is. Otherwise the key comes from sbx200b.a
			// (any exception is ignored), is passed to sbx200e.a if non-empty, and is returned; a
			// null result gives "".
			get { 
				if ((rtk != null) && (rtk.Length > 0))
					return rtk;

				try {
					int lp = 0;
					rtk = sbx200b.a(816, typeof(Officedecryptor), ref lp);
				}
				catch (Exception) {
				}
				
				if (!string.IsNullOrEmpty(rtk))
					sbx200e.a(rtk);
		

				if (rtk != null)
					return rtk;

				return "";
			}
			set { 
				// "-" clears rtk and passes an empty string to sbx200e.a. Null or empty values are
				// ignored: setting "" after "abc" leaves rtk as "abc". Any other value replaces
				// rtk.
				if (value == "-") {
					this.rtk = null;
					sbx200e.a(String.Empty);
					return;
				}
				if ((value != null) && (value.Length > 0)) {
					rtk = value;
					sbx200e.a(rtk);
				}
			}
		}

		/// <summary>
		/// Only the disposing path does work; a false argument releases nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				MyDispose();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public delegate void OnSupercoreInterceptHandler(object sender, OfficedecryptorSupercoreInterceptEventArgs e);
    	/// <summary>
        /// 	<para>Allows to work with underlying SBB component.</para>
        /// </summary>
		[Description("Allows to work with underlying SBB component.")]
		public event OnSupercoreInterceptHandler OnSupercoreIntercept;

		public delegate void OnDecryptionPasswordNeededHandler(object sender, OfficedecryptorDecryptionPasswordNeededEventArgs e);
    	/// <summary>
        /// 	<para>Request to provide decryption password during decryption.</para>
        /// </summary>
		[Description("Request to provide decryption password during decryption.")]
		public event OnDecryptionPasswordNeededHandler OnDecryptionPasswordNeeded;

		public delegate void OnErrorHandler(object sender, OfficedecryptorErrorEventArgs e);
    	/// <summary>
        /// 	<para>Information about errors during signing.</para>
        /// </summary>
		[Description("Information about errors during signing.")]
		public event OnErrorHandler OnError;

		public delegate void OnNotificationHandler(object sender, OfficedecryptorNotificationEventArgs e);
    	/// <summary>
        /// 	<para>This event notifies the application about an underlying control flow event.</para>
        /// </summary>
		[Description("This event notifies the application about an underlying control flow event.")]
		public event OnNotificationHandler OnNotification;

		/// <summary>
		/// 	<para>Gets or sets an object that can be used to synchronize access to this component.</para>
		/// </summary>
		[Description("Gets or sets an object that can be used to synchronize access to this component.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object SyncRoot
		{
			// Both directions go through obj. The constructor gave obj syncObj, but obj decides
			// which object the getter returns.
			get { return obj.du(); }
			set { obj.h(value); }
		}

		#endregion

		#region Methods

		/// <summary>
        /// 	<para>Allows to work with underlying SBB component.</para>
        /// </summary>
		/// <param name='opId'>Operation ID.</param>
		/// <param name='id'>Property ID.</param>
		/// <param name='sbbObj'>Contains SBB instance.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireSupercoreIntercept(int opId, String id, Object sbbObj) {
			// Nothing is built when no handler is attached; Charset is read from obj on every
			// raise.
			if (OnSupercoreIntercept != null) {
				OfficedecryptorSupercoreInterceptEventArgs e = new OfficedecryptorSupercoreInterceptEventArgs();
				e.Charset = obj.l();
				e._opId = opId;
				e._id = id;
				e._obj = sbbObj;
				try {
					OnSupercoreIntercept(this, e);
				}
				catch (Exception ex) {
					// A throwing handler does not escape. Its exception is wrapped in an sbx200m
					// with code -1 and the handler's message, reported through OnError if a
					// handler is attached, then passed to obj.a.
					sbx200m sbex = new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
					if (OnError != null) {
						OfficedecryptorErrorEventArgs err = new OfficedecryptorErrorEventArgs();
						err._ErrorCode = sbex.a();
						err._Description = sbex.b();
						OnError(this, err);
					}
					obj.a(sbex);
				}
			}
		}

		/// <summary>
        /// 	<para>Request to provide decryption password during decryption.</para>
        /// </summary>
		/// <param name='cancelDecryption'>When set to true, decryption is cancelled.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireDecryptionPasswordNeeded(bool[] cancelDecryption) {
			// cancelDecryption is a one-element in/out flag: element 0 seeds CancelDecryption and
			// receives the handler's value. With no handler the array is not read or written; with
			// one, it needs at least one element.
			if (OnDecryptionPasswordNeeded != null) {
				OfficedecryptorDecryptionPasswordNeededEventArgs e = new OfficedecryptorDecryptionPasswordNeededEventArgs();
				e.Charset = obj.l();
				e._CancelDecryption = cancelDecryption[0];
				try {
					OnDecryptionPasswordNeeded(this, e);
				}
				catch (Exception ex) {
					sbx200m sbex = new sbx200m(ex, -1, "An unhandled error occurred in the DecryptionPasswordNeeded event handler: " + ex.Message);
					if (OnError != null) {
						OfficedecryptorErrorEventArgs err = new OfficedecryptorErrorEventArgs();
						err._ErrorCode = sbex.a();
						err._Description = sbex.b();
						OnError(this, err);
					}
					obj.a(sbex);
				}
				// This runs after the catch as well. A handler that sets CancelDecryption to true
				// and then throws still leaves true in cancelDecryption[0].
				cancelDecryption[0] = e._CancelDecryption;
			}
		}

		/// <summary>
        /// 	<para>Information about errors during signing.</para>
        /// </summary>
		/// <param name='errorCode'>Error code.</param>
		/// <param name='description'>Error description.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireError(int errorCode, String description) {
			if (OnError != null) {
				OfficedecryptorErrorEventArgs e = new OfficedecryptorErrorEventArgs();
				e.Charset = obj.l();
				e._ErrorCode = errorCode;
				e._Description = description;
				try {
					OnError(this, e);
				}
				catch (Exception ex) {
					// Unlike the other raisers, this one does not report a handler failure through
					// OnError, which would call the same failing handler again; the failure goes
					// only to obj.a.
					sbx200m sbex = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
					obj.a(sbex);
				}
			}
		}

		/// <summary>
        /// 	<para>This event notifies the application about an underlying control flow event.</para>
        /// </summary>
		/// <param name='eventID'>Event id.</param>
		/// <param name='eventParam'>Event parameters.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireNotification(String eventID, String eventParam) {
			if (OnNotification != null) {
				OfficedecryptorNotificationEventArgs e = new OfficedecryptorNotificationEventArgs();
				e.Charset = obj.l();
				e._EventID = eventID;
				e._EventParam = eventParam;
				try {
					OnNotification(this, e);
				}
				catch (Exception ex) {
					sbx200m sbex = new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
					if (OnError != null) {
						OfficedecryptorErrorEventArgs err = new OfficedecryptorErrorEventArgs();
						err._ErrorCode = sbex.a();
						err._Description = sbex.b();
						OnError(this, err);
					}
					obj.a(sbex);
				}
			}
		}


		#endregion

		#region Public Properties


		[Category("OfficeDecryptor")]
		[Description(@"Defines the format of the Office document.")]
        [DefaultValue(OfficedecryptorDocumentFormats.odfUnknown)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public OfficedecryptorDocumentFormats DocumentFormat
		{
			get {
				try {
					// Read-only values come from the engine after the input is parsed. Library
					// errors become ZalreNoOfficedecryptorException here and in every
					// property below.
					return (OfficedecryptorDocumentFormats) obj.cl();
				}
				catch (sbx200m ex) { throw new ZalreNoOfficedecryptorException(ex); }
			}
		}

		[Category("OfficeDecryptor")]
		[Description(@"The encryption algorithm used to encrypt the document.")]
        [DefaultValue("")]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public String EncryptionAlgorithm
		{
			get {
				try {
					return obj.m();
				}
				catch (sbx200m ex) { throw new ZalreNoOfficedecryptorException(ex); }
			}
		}

		[Category("OfficeDecryptor")]
		[Description(@"The encryption type used to encrypt the document.")]
        [DefaultValue(OfficedecryptorEncryptionTypes.oetDefault)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public OfficedecryptorEncryptionTypes EncryptionType
		{
			get {
				try {
					return (OfficedecryptorEncryptionTypes) obj.i();
				}
				catch (sbx200m ex) { throw new ZalreNoOfficedecryptorException(ex); }
			}
		}

		[Category("OfficeDecryptor")]
		[Description(@"Use this property to pass the input to component in the byte array form.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public byte[] InputBytes
		{
			get {
				try {
					return obj.cj();
				}
				catch (sbx200m ex) { throw new ZalreNoOfficedecryptorException(ex); }
			}
			set {
				try {
					// The array is cloned before it reaches obj, so later writes to the caller's
					// array do not change the stored input.
					obj.d(value != null ? (byte[]) value.Clone() : null);
				}
				catch (sbx200m ex) { throw new ZalreNoOfficedecryptorException(ex); }
			}
		}

		[Category("OfficeDecryptor")]
		[Description(@"The Office file to be decrypted.")]
        [DefaultValue("")]
		[Browsable(true)]
		public String InputFile
		{
			get {
				try {
					return obj.ch();
				}
				catch (sbx200m ex) { throw new ZalreNoOfficedecryptorException(ex); }
			}
			set {
				try {
					obj.af(value);
				}
				catch (sbx200m ex) { throw new ZalreNoOfficedecryptorException(ex); }
			}
		}

		[Category("OfficeDecryptor")]
		[Description(@"Stream containing the Office document.")]
        [DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public System.IO.Stream InputStream
		{
			get {
				try {
					return obj.ci();
				}
				catch (sbx200m ex) { throw new ZalreNoOfficedecryptorException(ex); }
			}
			set {
				try {
					// Has the same method name as the Password setter; the Stream argument selects
					// the other overload.
					obj.b(value);
				}
				catch (sbx200m ex) { throw new ZalreNoOfficedecryptorException(ex); }
			}
		}

		[Category("OfficeDecryptor")]
		[Description(@"Use this property to read the output the component object has produced.")]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public byte[] OutputBytes
		{
			get {
				try {
					return obj.e();
				}
				catch (sbx200m ex) { throw new ZalreNoOfficedecryptorException(ex); }
			}
		}

		[Category("OfficeDecryptor")]
		[Description(@"Defines where to save the decrypted document.")]
        [DefaultValue("")]
		[Browsable(true)]
		public String OutputFile
		{
			get {
				try {
					return obj.c();
				}
				catch (sbx200m ex) { throw new ZalreNoOfficedecryptorException(ex); }
			}
			set {
				try {
					obj.a(value);
				}
				catch (sbx200m ex) { throw new ZalreNoOfficedecryptorException(ex); }
			}
		}

		[Category("OfficeDecryptor")]
		[Description(@"The stream where the decrypted document would be saved.")]
        [DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public System.IO.Stream OutputStream
		{
			get {
				try {
					return obj.d();
				}
				catch (sbx200m ex) { throw new ZalreNoOfficedecryptorException(ex); }
			}
			set {
				try {
					// Has the same method name as the OutputFile setter; the Stream argument
					// selects the other overload.
					obj.a(value);
				}
				catch (sbx200m ex) { throw new ZalreNoOfficedecryptorException(ex); }
			}
		}

		[Category("OfficeDecryptor")]
		[Description(@"The password used for decryption.")]
        [DefaultValue("")]
		[Browsable(true)]
		public String Password
		{
			get {
				try {
					return obj.g();
				}
				catch (sbx200m ex) { throw new ZalreNoOfficedecryptorException(ex); }
			}
			set {
				try {
					obj.b(value);
				}
				catch (sbx200m ex) { throw new ZalreNoOfficedecryptorException(ex); }
			}
		}
		#endregion Public Properties

		#region Configurations
		public String Config(String configurationString) {
			// This is the same one-time call that Decrypt makes, and whichever runs first makes
			// it. It runs even when rtk is null. Setting RuntimeLicense afterwards does not repeat
			// it, because the setter never resets rtk_pass.
			if (!rtk_pass) { sbx200b.a(816, typeof(Officedecryptor), rtk); rtk_pass = true; }
			// "NodeID" is answered by sbx200c.a() without consulting obj; every other string goes
			// to obj.bn.
			if (configurationString == "NodeID") return sbx200c.a();
			try {
				return obj.bn(configurationString);
			}
			catch (sbx200m ex) { throw new ZalreNoOfficedecryptorException(ex); }
		}
		#endregion Configurations

		#region Public Methods
    	/// <summary>
    	/// 	<para>Performs the requested decryption.</para>
    	/// </summary>
    	/// <remarks>
    	/// 	<para>Call this method to run the decryption.</para>
    	/// </remarks>
		public void Decrypt() {
			if (!rtk_pass) { sbx200b.a(816, typeof(Officedecryptor), rtk); rtk_pass = true; }
			try {
				// The properties were already forwarded to obj when they were set; an sbx200m from
				// obj.ao is rethrown as ZalreNoOfficedecryptorException.
				obj.ao();
			}
			catch (sbx200m ex) { throw new ZalreNoOfficedecryptorException(ex); }
		}
		#endregion Public Methods

	}
}
