/*
 * Wraps an FTP server core object as a disposable .NET component. The constructor creates the
 * core, hands it this instance and a shared lock object, and applies default settings; after that,
 * most properties and methods forward straight to the core and turn its CoreException into this
 * library's exception types. Events run the other way: each Fire method copies its arguments into
 * an event-args object, runs the subscribed handler, and copies the handler's answers back through
 * one-element arrays. A handler exception is wrapped, raised through OnError and passed to the
 * core's ReportError instead of escaping. Public methods, unlike properties, first run a license
 * check once per instance.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net.Sockets;
using nsoftware.ZalreNo;

namespace nsoftware.ZalreNo {
/// <summary>
/// Owns one FtpserverCore, created in the constructor and released by Dispose. The core is built
/// with this instance as an argument, so the public Fire methods below are how events are delivered
/// from it to subscribers.
/// </summary>
public class Ftpserver : IDisposable, IFtpserverEventSink, IComponentEventSink {

	#region PInvoke, Callback, and Other Delegate Declarations

	#pragma warning disable 1591
	/// <summary>
	/// Every property, method and Fire method dereferences this field without a null check, so all
	/// of them depend on the constructor having created it.
	/// </summary>
	private FtpserverCore obj;
	/// <summary>
	/// Lock object created in the constructor and given to the core. SyncRoot reads and replaces
	/// the core's copy rather than this field, so after a SyncRoot assignment the two can refer to
	/// different objects.
	/// </summary>
	private object syncObj;
	/// <summary>
	/// Runtime key. It stays null until it is passed to the constructor, assigned through
	/// RuntimeLicense, or fetched by the RuntimeLicense getter. The lazy check in each public
	/// method passes whatever value it holds at that moment.
	/// </summary>
	private string rtk;
	/// <summary>
	/// Set to true once a license check has returned or the licensing mode is unrestricted. While
	/// it is false, the next public method call runs LicenseChecker.Check before doing its own
	/// work.
	/// </summary>
	private bool rtk_pass;

    private static readonly object licenseManagerLock = new object();
    /// <summary>
    /// Static, so a single value is shared by every Ftpserver instance. GetHttpContext returns it
    /// whenever it is non-null.
    /// </summary>
    private static object httpCtx = null;

	/// <summary>
	/// One delegate type per event, each taking the sender and that event's own args class. The
	/// public events further down are declared with these types, so a handler's signature must
	/// match the args class named here.
	/// </summary>
	public delegate void OnAcceptHandler(object sender, FtpserverAcceptEventArgs e);
	public delegate void OnAfterChangeDirectoryHandler(object sender, FtpserverAfterChangeDirectoryEventArgs e);
	public delegate void OnAfterCreateDirectoryHandler(object sender, FtpserverAfterCreateDirectoryEventArgs e);
	public delegate void OnAfterRemoveDirectoryHandler(object sender, FtpserverAfterRemoveDirectoryEventArgs e);
	public delegate void OnAfterRemoveFileHandler(object sender, FtpserverAfterRemoveFileEventArgs e);
	public delegate void OnAfterRenameFileHandler(object sender, FtpserverAfterRenameFileEventArgs e);
	public delegate void OnAfterRequestAttributesHandler(object sender, FtpserverAfterRequestAttributesEventArgs e);
	public delegate void OnAuthAttemptHandler(object sender, FtpserverAuthAttemptEventArgs e);
	public delegate void OnBeforeChangeDirectoryHandler(object sender, FtpserverBeforeChangeDirectoryEventArgs e);
	public delegate void OnBeforeCreateDirectoryHandler(object sender, FtpserverBeforeCreateDirectoryEventArgs e);
	public delegate void OnBeforeDownloadFileHandler(object sender, FtpserverBeforeDownloadFileEventArgs e);
	public delegate void OnBeforeFindHandler(object sender, FtpserverBeforeFindEventArgs e);
	public delegate void OnBeforeRemoveDirectoryHandler(object sender, FtpserverBeforeRemoveDirectoryEventArgs e);
	public delegate void OnBeforeRemoveFileHandler(object sender, FtpserverBeforeRemoveFileEventArgs e);
	public delegate void OnBeforeRenameFileHandler(object sender, FtpserverBeforeRenameFileEventArgs e);
	public delegate void OnBeforeRequestAttributesHandler(object sender, FtpserverBeforeRequestAttributesEventArgs e);
	public delegate void OnBeforeSendReplyHandler(object sender, FtpserverBeforeSendReplyEventArgs e);
	public delegate void OnBeforeUploadFileHandler(object sender, FtpserverBeforeUploadFileEventArgs e);
	public delegate void OnChangeDirectoryHandler(object sender, FtpserverChangeDirectoryEventArgs e);
	public delegate void OnCommandProcessedHandler(object sender, FtpserverCommandProcessedEventArgs e);
	public delegate void OnCommandReceivedHandler(object sender, FtpserverCommandReceivedEventArgs e);
	public delegate void OnConnectHandler(object sender, FtpserverConnectEventArgs e);
	public delegate void OnCreateDirectoryHandler(object sender, FtpserverCreateDirectoryEventArgs e);
	public delegate void OnDisconnectHandler(object sender, FtpserverDisconnectEventArgs e);
	public delegate void OnDownloadFileHandler(object sender, FtpserverDownloadFileEventArgs e);
	public delegate void OnErrorHandler(object sender, FtpserverErrorEventArgs e);
	public delegate void OnExternalSignHandler(object sender, FtpserverExternalSignEventArgs e);
	public delegate void OnFindCloseHandler(object sender, FtpserverFindCloseEventArgs e);
	public delegate void OnFindInitHandler(object sender, FtpserverFindInitEventArgs e);
	public delegate void OnFindNextHandler(object sender, FtpserverFindNextEventArgs e);
	public delegate void OnNotificationHandler(object sender, FtpserverNotificationEventArgs e);
	public delegate void OnReadFileHandler(object sender, FtpserverReadFileEventArgs e);
	public delegate void OnRemoveDirectoryHandler(object sender, FtpserverRemoveDirectoryEventArgs e);
	public delegate void OnRemoveFileHandler(object sender, FtpserverRemoveFileEventArgs e);
	public delegate void OnRenameFileHandler(object sender, FtpserverRenameFileEventArgs e);
	public delegate void OnRequestAttributesHandler(object sender, FtpserverRequestAttributesEventArgs e);
	public delegate void OnSupercoreInterceptHandler(object sender, FtpserverSupercoreInterceptEventArgs e);
	public delegate void OnTransferCompletedHandler(object sender, FtpserverTransferCompletedEventArgs e);
	public delegate void OnUploadFileHandler(object sender, FtpserverUploadFileEventArgs e);
	public delegate void OnWriteFileHandler(object sender, FtpserverWriteFileEventArgs e);
	#pragma warning restore 1591

	#endregion


#region Constructors and Destructor.

	/// <summary>
	/// Unconditionally returns null, so GetHttpContext yields null whenever httpCtx has not been
	/// set.
	/// </summary>
	private static Object GetHttpContextBase() {
    return null;
  }


	/// <summary>
	/// Prefers the shared httpCtx and falls back to the base lookup. Any exception thrown during
	/// the lookup is swallowed and turned into a null result, so callers never see an exception
	/// from here.
	/// </summary>
	private static Object GetHttpContext() {
      try {
        return httpCtx ?? GetHttpContextBase();
      }
      catch {
        return null;
      }
  }


	/// <summary>
	/// Parameterless form, with no container and no runtime key. Unless the licensing mode is
	/// unrestricted, the license check is deferred to the first public method call.
	/// </summary>
	public Ftpserver() : this((System.ComponentModel.IContainer)null, (string)null)
	{
	}


	/// <summary>
	/// Key-only form. The main constructor checks a non-null rtk straight away instead of deferring
	/// it.
	/// </summary>
	public Ftpserver(string rtk) : this((System.ComponentModel.IContainer)null, rtk)
	{
	}


  /// <summary>
  /// Container-only form. The instance is registered with the container, but because the key is
  /// null its license check waits for the first public method call.
  /// </summary>
  public Ftpserver(System.ComponentModel.IContainer container) : this(container, (string)null)
	{
  }


	/// <summary>
	/// Main constructor, to which every other overload chains. The order matters: container
	/// registration and assembly initialization come first, then the core is built and given its
	/// defaults, and licensing is decided last. As a result, the instance is already in the
	/// container and its core fully configured when any license check runs.
	/// </summary>
	public Ftpserver(System.ComponentModel.IContainer container, string rtk)
	{
		// Registration is done before anything else, so it has already happened even if a later
		// step throws.
		if (container != null) container.Add(this as System.ComponentModel.IComponent);
		// Called on every construction, before the core object exists.
		ZalreNoAssembly.Initialize();

		try {
			// The same lock object is kept in this field and handed to the core, so both sides
			// start out with one shared synchronization object.
			syncObj = new object();
			// Passing this gives the core a reference back to this instance, through which the
			// Fire methods can be reached once construction continues.
			obj = new FtpserverCore(this, syncObj);
			// These values match the DefaultValue attributes on the corresponding properties, so
			// designer serialization writes only the properties that have been changed from them.
			// A CoreException from any setter skips the remaining defaults but does not fail
			// construction, because of the empty catch below.
			obj.SetAllowAnonymous(false);
			obj.SetDataHost("");
			obj.SetDataPortRangeFrom(0);
			obj.SetDataPortRangeTo(0);
			// 20000 ms is 20 seconds. It must stay equal to the DefaultValue on HandshakeTimeout.
			obj.SetHandshakeTimeout(20000);
			obj.SetHost("");
			obj.SetImplicitSSL(false);
			obj.SetPassiveModeHost("");
			// This 21 and the DefaultValue(21) on Port must change together; otherwise the
			// designer treats the constructor's value as a non-default one and serializes it.
			obj.SetPort(21);
			obj.SetReadOnly(false);
			obj.SetRootDirectory("");
			// 360000 ms is six minutes (360000 / 60000). It must stay equal to the DefaultValue on
			// SessionTimeout.
			obj.SetSessionTimeout(360000);
			obj.SetUseUTF8(true);
		}
		catch (CoreException) { }

		// Unrestricted mode short-circuits: the key argument is ignored, rtk stays null, and
		// WasUsed is not called.
		if (LicensingMode.IsUnrestricted() == true) {
			this.rtk_pass = true;
			return;
		}
	  // With a key, the check runs now and the key is stored. With no key, rtk_pass stays false
	  // and each public method checks lazily until one check returns, using whatever rtk holds at
	  // that point.
	  if (rtk != null ) {
      this.rtk = rtk;
		  // rtk_pass is raised only after Check returns. If Check throws, the constructor throws
		  // and the flag is never set.
		  LicenseChecker.Check(702, typeof(Ftpserver), rtk);
		  this.rtk_pass = true;
      ZalreNoAssembly.WasUsed(rtk);
      return;
    }
}

	/// <summary>
	/// Disposes the license object first and clears it, then disposes the core. obj is left
	/// assigned, so a second Dispose call reaches obj.Dispose again while the lob step is skipped.
	/// </summary>
	private void MyDispose () {
		if(lob != null) { lob.Dispose(); lob = null; }
		if(this.obj != null) this.obj.Dispose();
	}

	#endregion

	#region Properties

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[Category("FTPServer")]
	[Description("Runtime license key (derived automatically from the development license).")]
	[DefaultValue("")]
	[Browsable(false)]
	public string RuntimeLicense {
		// Returns the cached key when it is non-empty; otherwise asks LicenseChecker for one and
		// caches the result. Example: rtk is null and the lookup yields K, so rtk becomes K,
		// WasUsed(K) runs and K is returned. A later read then returns K without any lookup.
		get {
			if (this.rtk != null && this.rtk.Length > 0) return this.rtk;
			try
			{
				int cul = 0;
				// Any exception from the lookup is swallowed by the catch below and rtk keeps its
				// previous value, so reading this property does not throw from the lookup.
				this.rtk = LicenseChecker.GetRuntimeLicense(702, typeof(Ftpserver), ref cul);
			}
			catch (Exception)
			{}
			if (!string.IsNullOrEmpty(this.rtk)) ZalreNoAssembly.WasUsed(this.rtk);
			// Never returns null: a null key comes back as an empty string.
			return this.rtk != null ? this.rtk : "";
		}
		set {
			// "-" is a reset marker: it clears the key and reports an empty key to WasUsed.
			// rtk_pass is not reset, so a check that already passed stays passed, and the next get
			// performs a fresh lookup.
			if (value == "-") { this.rtk = null; ZalreNoAssembly.WasUsed(""); return; }
			// Null or empty input is ignored and leaves the current key in place. For example,
			// assigning an empty string after K still leaves K.
			if (value != null && value.Length > 0) { this.rtk = value; ZalreNoAssembly.WasUsed(this.rtk); }
		}
	}

	#endregion

	#region Methods.

	#pragma warning disable 1591

	/// <summary>
	/// Only the disposing path releases anything. Called with false, this method does nothing.
	/// </summary>
	protected virtual void Dispose(bool disposing) {
		if (disposing) {
			this.MyDispose ();
		}
	}

    
    /// <summary>
    /// Standard IDisposable entry point: runs the managed cleanup, then tells the GC not to run a
    /// finalizer for this object.
    /// </summary>
    public void Dispose() {
        Dispose(true );
        System.GC.SuppressFinalize(this);
    }

	#pragma warning restore 1591

	#endregion


	#region Events

	/// <summary>
	/// Disposed and nulled in MyDispose. The null check there covers the case where it was never
	/// assigned.
	/// </summary>
	private System.ComponentModel.License lob = null;


	/// <summary>Allows to work with underlying SBB component.</summary>
	[Description("Allows to work with underlying SBB component.")]
	public event Ftpserver.OnSupercoreInterceptHandler OnSupercoreIntercept;
	/// <summary>Reports an incoming connection.</summary>
	[Description("Reports an incoming connection.")]
	public event Ftpserver.OnAcceptHandler OnAccept;
	/// <summary>Signals the completion of a directory change operation.</summary>
	[Description("Signals the completion of a directory change operation.")]
	public event Ftpserver.OnAfterChangeDirectoryHandler OnAfterChangeDirectory;
	/// <summary>Signals the completion of a directory creation operation.</summary>
	[Description("Signals the completion of a directory creation operation.")]
	public event Ftpserver.OnAfterCreateDirectoryHandler OnAfterCreateDirectory;
	/// <summary>Signals the completion of a directory removal operation.</summary>
	[Description("Signals the completion of a directory removal operation.")]
	public event Ftpserver.OnAfterRemoveDirectoryHandler OnAfterRemoveDirectory;
	/// <summary>Signals the completion of a file removal operation.</summary>
	[Description("Signals the completion of a file removal operation.")]
	public event Ftpserver.OnAfterRemoveFileHandler OnAfterRemoveFile;
	/// <summary>Signals the completion of a file renaming operation.</summary>
	[Description("Signals the completion of a file renaming operation.")]
	public event Ftpserver.OnAfterRenameFileHandler OnAfterRenameFile;
	/// <summary>Signals the completion of an attribute request.</summary>
	[Description("Signals the completion of an attribute request.")]
	public event Ftpserver.OnAfterRequestAttributesHandler OnAfterRequestAttributes;
	/// <summary>Fires when a connected client makes an authentication attempt.</summary>
	[Description("Fires when a connected client makes an authentication attempt.")]
	public event Ftpserver.OnAuthAttemptHandler OnAuthAttempt;
	/// <summary>Notifies about an incoming change directory request.</summary>
	[Description("Notifies about an incoming change directory request.")]
	public event Ftpserver.OnBeforeChangeDirectoryHandler OnBeforeChangeDirectory;
	/// <summary>Notifies about an incoming create directory request.</summary>
	[Description("Notifies about an incoming create directory request.")]
	public event Ftpserver.OnBeforeCreateDirectoryHandler OnBeforeCreateDirectory;
	/// <summary>Notifies about an incoming file download request.</summary>
	[Description("Notifies about an incoming file download request.")]
	public event Ftpserver.OnBeforeDownloadFileHandler OnBeforeDownloadFile;
	/// <summary>Notifies about an incoming file listing request.</summary>
	[Description("Notifies about an incoming file listing request.")]
	public event Ftpserver.OnBeforeFindHandler OnBeforeFind;
	/// <summary>Notifies about an incoming directory removal request.</summary>
	[Description("Notifies about an incoming directory removal request.")]
	public event Ftpserver.OnBeforeRemoveDirectoryHandler OnBeforeRemoveDirectory;
	/// <summary>Notifies about an incoming file removal request.</summary>
	[Description("Notifies about an incoming file removal request.")]
	public event Ftpserver.OnBeforeRemoveFileHandler OnBeforeRemoveFile;
	/// <summary>Notifies about an incoming file rename request.</summary>
	[Description("Notifies about an incoming file rename request.")]
	public event Ftpserver.OnBeforeRenameFileHandler OnBeforeRenameFile;
	/// <summary>Notifies about an incoming attributes request.</summary>
	[Description("Notifies about an incoming attributes request.")]
	public event Ftpserver.OnBeforeRequestAttributesHandler OnBeforeRequestAttributes;
	/// <summary>Notifies the application of a command reply being sent.</summary>
	[Description("Notifies the application of a command reply being sent.")]
	public event Ftpserver.OnBeforeSendReplyHandler OnBeforeSendReply;
	/// <summary>Notifies about an incoming file upload request.</summary>
	[Description("Notifies about an incoming file upload request.")]
	public event Ftpserver.OnBeforeUploadFileHandler OnBeforeUploadFile;
	/// <summary>An override for a directory change operation.</summary>
	[Description("An override for a directory change operation.")]
	public event Ftpserver.OnChangeDirectoryHandler OnChangeDirectory;
	/// <summary>Signals that a command has been processed by the server.</summary>
	[Description("Signals that a command has been processed by the server.")]
	public event Ftpserver.OnCommandProcessedHandler OnCommandProcessed;
	/// <summary>Signals that a command has been received from the client.</summary>
	[Description("Signals that a command has been received from the client.")]
	public event Ftpserver.OnCommandReceivedHandler OnCommandReceived;
	/// <summary>Reports an accepted connection.</summary>
	[Description("Reports an accepted connection.")]
	public event Ftpserver.OnConnectHandler OnConnect;
	/// <summary>An override for a directory creation operation.</summary>
	[Description("An override for a directory creation operation.")]
	public event Ftpserver.OnCreateDirectoryHandler OnCreateDirectory;
	/// <summary>Fires to report a disconnected client.</summary>
	[Description("Fires to report a disconnected client.")]
	public event Ftpserver.OnDisconnectHandler OnDisconnect;
	/// <summary>An override for a file download initiation operation.</summary>
	[Description("An override for a file download initiation operation.")]
	public event Ftpserver.OnDownloadFileHandler OnDownloadFile;
	/// <summary>Information about errors during data delivery.</summary>
	[Description("Information about errors during data delivery.")]
	public event Ftpserver.OnErrorHandler OnError;
	/// <summary>Handles remote or external signing initiated by the server protocol.</summary>
	[Description("Handles remote or external signing initiated by the server protocol.")]
	public event Ftpserver.OnExternalSignHandler OnExternalSign;
	/// <summary>Signals the completion of a directory listing request.</summary>
	[Description("Signals the completion of a directory listing request.")]
	public event Ftpserver.OnFindCloseHandler OnFindClose;
	/// <summary>An override for a directory listing initiation operation.</summary>
	[Description("An override for a directory listing initiation operation.")]
	public event Ftpserver.OnFindInitHandler OnFindInit;
	/// <summary>An override for a directory listing entry request operation.</summary>
	[Description("An override for a directory listing entry request operation.")]
	public event Ftpserver.OnFindNextHandler OnFindNext;
	/// <summary>This event notifies the application about an underlying control flow event.</summary>
	[Description("This event notifies the application about an underlying control flow event.")]
	public event Ftpserver.OnNotificationHandler OnNotification;
	/// <summary>Requests a piece of file data from the application.</summary>
	[Description("Requests a piece of file data from the application.")]
	public event Ftpserver.OnReadFileHandler OnReadFile;
	/// <summary>An override for a directory removal operation.</summary>
	[Description("An override for a directory removal operation.")]
	public event Ftpserver.OnRemoveDirectoryHandler OnRemoveDirectory;
	/// <summary>An override for a file remove operation.</summary>
	[Description("An override for a file remove operation.")]
	public event Ftpserver.OnRemoveFileHandler OnRemoveFile;
	/// <summary>An override for a file rename operation.</summary>
	[Description("An override for a file rename operation.")]
	public event Ftpserver.OnRenameFileHandler OnRenameFile;
	/// <summary>An override for an attribute request.</summary>
	[Description("An override for an attribute request.")]
	public event Ftpserver.OnRequestAttributesHandler OnRequestAttributes;
	/// <summary>This event is fired when an upload or download file request is received.</summary>
	[Description("This event is fired when an upload or download file request is received.")]
	public event Ftpserver.OnTransferCompletedHandler OnTransferCompleted;
	/// <summary>An override for a file upload initiation operation.</summary>
	[Description("An override for a file upload initiation operation.")]
	public event Ftpserver.OnUploadFileHandler OnUploadFile;
	/// <summary>Hands a piece of file data to the application.</summary>
	[Description("Hands a piece of file data to the application.")]
	public event Ftpserver.OnWriteFileHandler OnWriteFile;

	#region Firings

	/// <summary>Gets or sets an object that can be used to synchronize access to this component.</summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Description("Gets or sets an object that can be used to synchronize access to this component.")]
	public object SyncRoot {
		get {
			// Returns the core's current lock object, which starts out as the syncObj created in
			// the constructor.
			return this.obj.GetSyncRoot();
		}
		set {
			// Replaces the lock only inside the core; the syncObj field keeps the original object.
			this.obj.SetSyncRoot(value);
		}
	}

	/// <summary>Allows to work with underlying SBB component.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
		// Notification-style firing: opId, id and the underlying object are copied into the args
		// and nothing is copied back. The handler's only effect is therefore whatever it does to
		// the object it receives. With no subscriber, the method returns at once and builds no
		// args.
		if(this.OnSupercoreIntercept != null) {
			FtpserverSupercoreInterceptEventArgs e = new FtpserverSupercoreInterceptEventArgs();
			// Every firing stamps the core's charset on its args as read at that moment, so a
			// charset change takes effect from the next event onward.
			e.Charset = this.obj.GetCharset();
			e._opId = opId;
			e._id = id;
			e._obj = sbbObj;
			try {
				OnSupercoreIntercept(this, e);
			}
			catch (Exception exc) {
				// A handler failure is wrapped with error code -1 and the handler's own message.
				// It is then surfaced through OnError when that event has subscribers, and always
				// through the core's ReportError. An exception thrown by OnError itself at this
				// point leaves the method before ReportError runs.
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}		}
	}

	/// <summary>Reports an incoming connection.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireAccept(string remoteAddress, int remotePort, bool[] accept) {
		// accept[0] carries the core's initial decision in and the handler's decision out; the
		// one-element array serves as an in/out argument. Example: the core passes {true}, the
		// handler sets e.Accept to false, and the core reads back {false}.
		if(this.OnAccept != null) {
			FtpserverAcceptEventArgs e = new FtpserverAcceptEventArgs();
			e.Charset = this.obj.GetCharset();
			e._RemoteAddress = remoteAddress;
			e._RemotePort = remotePort;
			e._Accept = accept[0];
			try {
				OnAccept(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the Accept event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			// This copy-back sits after the try/catch, so it runs even when the handler throws.
			// Whatever the handler had set on e before throwing is returned; if it set nothing,
			// the core's original value goes back unchanged.
			accept[0] = e.Accept;
		}
	}

	/// <summary>Signals the completion of a directory change operation.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireAfterChangeDirectory(long connectionID, string directory, int[] operationStatus) {
		// After-event: operationStatus[0] goes in as the core's result and comes back as whatever
		// the handler leaves in e.OperationStatus, so a handler can change the reported outcome.
		// With no subscriber, the array is left untouched.
		if(this.OnAfterChangeDirectory != null) {
			FtpserverAfterChangeDirectoryEventArgs e = new FtpserverAfterChangeDirectoryEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._Directory = directory;
			e._OperationStatus = operationStatus[0];
			try {
				OnAfterChangeDirectory(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the AfterChangeDirectory event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			operationStatus[0] = e.OperationStatus;
		}
	}

	/// <summary>Signals the completion of a directory creation operation.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireAfterCreateDirectory(long connectionID, string directory, int[] operationStatus) {
		// Same in/out pattern as FireAfterChangeDirectory, this time for a created directory. The
		// directory string is passed by value, so the handler can read it but cannot return a
		// different one.
		if(this.OnAfterCreateDirectory != null) {
			FtpserverAfterCreateDirectoryEventArgs e = new FtpserverAfterCreateDirectoryEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._Directory = directory;
			e._OperationStatus = operationStatus[0];
			try {
				OnAfterCreateDirectory(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the AfterCreateDirectory event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			operationStatus[0] = e.OperationStatus;
		}
	}

	/// <summary>Signals the completion of a directory removal operation.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireAfterRemoveDirectory(long connectionID, string directory, int[] operationStatus) {
		// Same status round trip as the other after-events. Example: the core passes {0}; if the
		// handler leaves e.OperationStatus alone, {0} comes back.
		if(this.OnAfterRemoveDirectory != null) {
			FtpserverAfterRemoveDirectoryEventArgs e = new FtpserverAfterRemoveDirectoryEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._Directory = directory;
			e._OperationStatus = operationStatus[0];
			try {
				OnAfterRemoveDirectory(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the AfterRemoveDirectory event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			operationStatus[0] = e.OperationStatus;
		}
	}

	/// <summary>Signals the completion of a file removal operation.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireAfterRemoveFile(long connectionID, string path, int[] operationStatus) {
		// After-event for a removed file. Only operationStatus[0] is returned to the core; path is
		// informational.
		if(this.OnAfterRemoveFile != null) {
			FtpserverAfterRemoveFileEventArgs e = new FtpserverAfterRemoveFileEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._Path = path;
			e._OperationStatus = operationStatus[0];
			try {
				OnAfterRemoveFile(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the AfterRemoveFile event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			operationStatus[0] = e.OperationStatus;
		}
	}

	/// <summary>Signals the completion of a file renaming operation.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireAfterRenameFile(long connectionID, string oldPath, string newPath, int[] operationStatus) {
		// Both oldPath and newPath are passed by value and only the status comes back, so a
		// handler cannot redirect the rename from here.
		if(this.OnAfterRenameFile != null) {
			FtpserverAfterRenameFileEventArgs e = new FtpserverAfterRenameFileEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._OldPath = oldPath;
			e._NewPath = newPath;
			e._OperationStatus = operationStatus[0];
			try {
				OnAfterRenameFile(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the AfterRenameFile event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			operationStatus[0] = e.OperationStatus;
		}
	}

	/// <summary>Signals the completion of an attribute request.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireAfterRequestAttributes(long connectionID, string path, int[] operationStatus) {
		// After-event for an attribute request. It follows the same pattern: status in, handler's
		// status out, and path read-only.
		if(this.OnAfterRequestAttributes != null) {
			FtpserverAfterRequestAttributesEventArgs e = new FtpserverAfterRequestAttributesEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._Path = path;
			e._OperationStatus = operationStatus[0];
			try {
				OnAfterRequestAttributes(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the AfterRequestAttributes event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			operationStatus[0] = e.OperationStatus;
		}
	}

	/// <summary>Fires when a connected client makes an authentication attempt.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireAuthAttempt(long connectionID, string username, string password, bool[] allow) {
		// username and password are passed by value and only allow[0] is returned. The handler
		// decides acceptance by setting e.Allow, starting from the core's value. Example: the core
		// passes {false}, the handler sets e.Allow to true, and the core receives {true}.
		if(this.OnAuthAttempt != null) {
			FtpserverAuthAttemptEventArgs e = new FtpserverAuthAttemptEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._Username = username;
			e._Password = password;
			e._Allow = allow[0];
			try {
				OnAuthAttempt(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the AuthAttempt event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			// If the handler throws, allow[0] receives e.Allow as it stood at the moment of the
			// throw. That is the core's starting value unless the handler had already changed it.
			allow[0] = e.Allow;
		}
	}

	/// <summary>Notifies about an incoming change directory request.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireBeforeChangeDirectory(long connectionID, string directory, int[] action) {
		// Before-events pass an action code in both directions. This class never interprets the
		// number and only hands e.Action back to the core. Example: the core passes {0}, the
		// handler sets e.Action to 1, and the core sees {1}.
		if(this.OnBeforeChangeDirectory != null) {
			FtpserverBeforeChangeDirectoryEventArgs e = new FtpserverBeforeChangeDirectoryEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._Directory = directory;
			e._Action = action[0];
			try {
				OnBeforeChangeDirectory(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the BeforeChangeDirectory event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			action[0] = e.Action;
		}
	}

	/// <summary>Notifies about an incoming create directory request.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireBeforeCreateDirectory(long connectionID, string directory, int[] action) {
		// Same action round trip as FireBeforeChangeDirectory, for a directory that is about to be
		// created. The directory name itself cannot be changed by the handler.
		if(this.OnBeforeCreateDirectory != null) {
			FtpserverBeforeCreateDirectoryEventArgs e = new FtpserverBeforeCreateDirectoryEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._Directory = directory;
			e._Action = action[0];
			try {
				OnBeforeCreateDirectory(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the BeforeCreateDirectory event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			action[0] = e.Action;
		}
	}

	/// <summary>Notifies about an incoming file download request.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireBeforeDownloadFile(long connectionID, string path, long restartAt, int[] action) {
		// restartAt is given to the handler by value, so it can inform the decision but cannot be
		// altered here. Only action[0] flows back.
		if(this.OnBeforeDownloadFile != null) {
			FtpserverBeforeDownloadFileEventArgs e = new FtpserverBeforeDownloadFileEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._Path = path;
			e._RestartAt = restartAt;
			e._Action = action[0];
			try {
				OnBeforeDownloadFile(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the BeforeDownloadFile event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			action[0] = e.Action;
		}
	}

	/// <summary>Notifies about an incoming file listing request.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireBeforeFind(long connectionID, string directory, int[] action) {
		// Listing request: the directory is read-only to the handler and only the action code is
		// returned.
		if(this.OnBeforeFind != null) {
			FtpserverBeforeFindEventArgs e = new FtpserverBeforeFindEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._Directory = directory;
			e._Action = action[0];
			try {
				OnBeforeFind(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the BeforeFind event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			action[0] = e.Action;
		}
	}

	/// <summary>Notifies about an incoming directory removal request.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireBeforeRemoveDirectory(long connectionID, string directory, int[] action) {
		// Action round trip before a directory removal. With no subscriber, the core keeps its own
		// value in action[0].
		if(this.OnBeforeRemoveDirectory != null) {
			FtpserverBeforeRemoveDirectoryEventArgs e = new FtpserverBeforeRemoveDirectoryEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._Directory = directory;
			e._Action = action[0];
			try {
				OnBeforeRemoveDirectory(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the BeforeRemoveDirectory event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			action[0] = e.Action;
		}
	}

	/// <summary>Notifies about an incoming file removal request.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireBeforeRemoveFile(long connectionID, string path, int[] action) {
		// Action round trip before a file removal. The path is passed by value.
		if(this.OnBeforeRemoveFile != null) {
			FtpserverBeforeRemoveFileEventArgs e = new FtpserverBeforeRemoveFileEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._Path = path;
			e._Action = action[0];
			try {
				OnBeforeRemoveFile(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the BeforeRemoveFile event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			action[0] = e.Action;
		}
	}

	/// <summary>Notifies about an incoming file rename request.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireBeforeRenameFile(long connectionID, string oldPath, string newPath, int[] action) {
		// Both paths are read-only to the handler, and only the action code is written back.
		if(this.OnBeforeRenameFile != null) {
			FtpserverBeforeRenameFileEventArgs e = new FtpserverBeforeRenameFileEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._OldPath = oldPath;
			e._NewPath = newPath;
			e._Action = action[0];
			try {
				OnBeforeRenameFile(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the BeforeRenameFile event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			action[0] = e.Action;
		}
	}

	/// <summary>Notifies about an incoming attributes request.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireBeforeRequestAttributes(long connectionID, string path, int[] action) {
		// Action round trip before an attribute request. The path is passed by value.
		if(this.OnBeforeRequestAttributes != null) {
			FtpserverBeforeRequestAttributesEventArgs e = new FtpserverBeforeRequestAttributesEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._Path = path;
			e._Action = action[0];
			try {
				OnBeforeRequestAttributes(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the BeforeRequestAttributes event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			action[0] = e.Action;
		}
	}

	/// <summary>Notifies the application of a command reply being sent.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireBeforeSendReply(long connectionID, int[] code, string[] reply, string command) {
		// Two outputs: code[0] and reply[0] are both copied back, so a handler can change both the
		// numeric reply code and its text. command is supplied only for context. Example: the core
		// passes {530} and a text, the handler sets e.Code to 550, and the core receives {550}
		// along with the handler's text.
		if(this.OnBeforeSendReply != null) {
			FtpserverBeforeSendReplyEventArgs e = new FtpserverBeforeSendReplyEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._Code = code[0];
			e._Reply = reply[0];
			e._Command = command;
			try {
				OnBeforeSendReply(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the BeforeSendReply event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			code[0] = e.Code;
			reply[0] = e.Reply;
		}
	}

	/// <summary>Notifies about an incoming file upload request.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireBeforeUploadFile(long connectionID, string path, long restartAt, bool append, int[] action) {
		// restartAt and append are given to the handler by value. Only the action code returns to
		// the core.
		if(this.OnBeforeUploadFile != null) {
			FtpserverBeforeUploadFileEventArgs e = new FtpserverBeforeUploadFileEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._Path = path;
			e._RestartAt = restartAt;
			e._Append = append;
			e._Action = action[0];
			try {
				OnBeforeUploadFile(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the BeforeUploadFile event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			action[0] = e.Action;
		}
	}

	/// <summary>An override for a directory change operation.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireChangeDirectory(long connectionID, string[] directory, int[] operationStatus) {
		// Override event with two outputs. A handler can set the status and also return a
		// different directory string, which is written into directory[0] for the core to read.
		if(this.OnChangeDirectory != null) {
			FtpserverChangeDirectoryEventArgs e = new FtpserverChangeDirectoryEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._Directory = directory[0];
			e._OperationStatus = operationStatus[0];
			try {
				OnChangeDirectory(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the ChangeDirectory event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			directory[0] = e.Directory;
			operationStatus[0] = e.OperationStatus;
		}
	}

	/// <summary>Signals that a command has been processed by the server.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireCommandProcessed(long connectionID, string currentDirectory, string command, int replyCode) {
		// Notification only: directory, command and reply code are passed in and nothing is copied
		// back.
		if(this.OnCommandProcessed != null) {
			FtpserverCommandProcessedEventArgs e = new FtpserverCommandProcessedEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._CurrentDirectory = currentDirectory;
			e._Command = command;
			e._ReplyCode = replyCode;
			try {
				OnCommandProcessed(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the CommandProcessed event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}		}
	}

	/// <summary>Signals that a command has been received from the client.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireCommandReceived(long connectionID, string command, string parameters, bool[] ignore) {
		// ignore[0] is the single output. It starts with the core's value and returns whatever the
		// handler leaves in e.Ignore, even if the handler throws.
		if(this.OnCommandReceived != null) {
			FtpserverCommandReceivedEventArgs e = new FtpserverCommandReceivedEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._Command = command;
			e._Parameters = parameters;
			e._Ignore = ignore[0];
			try {
				OnCommandReceived(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the CommandReceived event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			ignore[0] = e.Ignore;
		}
	}

	/// <summary>Reports an accepted connection.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireConnect(long connectionID, string remoteAddress, int port) {
		// Notification only: connection id, address and port go in and nothing is returned.
		if(this.OnConnect != null) {
			FtpserverConnectEventArgs e = new FtpserverConnectEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._RemoteAddress = remoteAddress;
			e._Port = port;
			try {
				OnConnect(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the Connect event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}		}
	}

	/// <summary>An override for a directory creation operation.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireCreateDirectory(long connectionID, string[] directory, int[] operationStatus) {
		// Like FireChangeDirectory, both directory[0] and operationStatus[0] are written back, so
		// a handler can substitute the directory name.
		if(this.OnCreateDirectory != null) {
			FtpserverCreateDirectoryEventArgs e = new FtpserverCreateDirectoryEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._Directory = directory[0];
			e._OperationStatus = operationStatus[0];
			try {
				OnCreateDirectory(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the CreateDirectory event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			directory[0] = e.Directory;
			operationStatus[0] = e.OperationStatus;
		}
	}

	/// <summary>Fires to report a disconnected client.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireDisconnect(long connectionID) {
		// Notification only, carrying just the connection id.
		if(this.OnDisconnect != null) {
			FtpserverDisconnectEventArgs e = new FtpserverDisconnectEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			try {
				OnDisconnect(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the Disconnect event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}		}
	}

	/// <summary>An override for a file download initiation operation.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireDownloadFile(long connectionID, string path, long restartAt, int[] operationStatus) {
		// Override for starting a download. restartAt is read-only to the handler, and only
		// operationStatus[0] is copied back.
		if(this.OnDownloadFile != null) {
			FtpserverDownloadFileEventArgs e = new FtpserverDownloadFileEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._Path = path;
			e._RestartAt = restartAt;
			e._OperationStatus = operationStatus[0];
			try {
				OnDownloadFile(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the DownloadFile event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			operationStatus[0] = e.OperationStatus;
		}
	}

	/// <summary>Information about errors during data delivery.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireError(int errorCode, string description) {
		// Unlike the other firings, a throwing OnError handler is not fed back into OnError; it
		// goes only to ReportError. This keeps a failing error handler from re-entering itself.
		if(this.OnError != null) {
			FtpserverErrorEventArgs e = new FtpserverErrorEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ErrorCode = errorCode;
			e._Description = description;
			try {
				OnError(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the Error event handler: " + exc.Message);
				this.obj.ReportError(err);
			}		}
	}

	/// <summary>Handles remote or external signing initiated by the server protocol.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireExternalSign(string connectionID, string operationId, string hashAlgorithm, string pars, string data, string[] signedData) {
		// connectionID is a string here rather than a long. The hash algorithm, parameters and
		// data reach the handler by value, and signedData[0] is the only output, taken from
		// e.SignedData after the handler runs.
		if(this.OnExternalSign != null) {
			FtpserverExternalSignEventArgs e = new FtpserverExternalSignEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._OperationId = operationId;
			e._HashAlgorithm = hashAlgorithm;
			e._Pars = pars;
			e._Data = data;
			e._SignedData = signedData[0];
			try {
				OnExternalSign(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the ExternalSign event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			signedData[0] = e.SignedData;
		}
	}

	/// <summary>Signals the completion of a directory listing request.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireFindClose(long connectionID, int[] operationStatus) {
		// Status round trip when a listing ends. Only operationStatus[0] is returned.
		if(this.OnFindClose != null) {
			FtpserverFindCloseEventArgs e = new FtpserverFindCloseEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._OperationStatus = operationStatus[0];
			try {
				OnFindClose(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the FindClose event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			operationStatus[0] = e.OperationStatus;
		}
	}

	/// <summary>An override for a directory listing initiation operation.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireFindInit(long connectionID, string[] directory, int[] operationStatus) {
		// Listing start: a handler may return a different directory through directory[0] as well
		// as a status.
		if(this.OnFindInit != null) {
			FtpserverFindInitEventArgs e = new FtpserverFindInitEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._Directory = directory[0];
			e._OperationStatus = operationStatus[0];
			try {
				OnFindInit(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the FindInit event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			directory[0] = e.Directory;
			operationStatus[0] = e.OperationStatus;
		}
	}

	/// <summary>An override for a directory listing entry request operation.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireFindNext(long connectionID, int[] operationStatus) {
		// Called per listing entry step. Only the status is exchanged with the core.
		if(this.OnFindNext != null) {
			FtpserverFindNextEventArgs e = new FtpserverFindNextEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._OperationStatus = operationStatus[0];
			try {
				OnFindNext(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the FindNext event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			operationStatus[0] = e.OperationStatus;
		}
	}

	/// <summary>This event notifies the application about an underlying control flow event.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireNotification(string eventID, string eventParam) {
		// Notification only: eventID and eventParam are passed as given and nothing is returned.
		if(this.OnNotification != null) {
			FtpserverNotificationEventArgs e = new FtpserverNotificationEventArgs();
			e.Charset = this.obj.GetCharset();
			e._EventID = eventID;
			e._EventParam = eventParam;
			try {
				OnNotification(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the Notification event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}		}
	}

	/// <summary>Requests a piece of file data from the application.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireReadFile(long connectionID, int size, int[] operationStatus) {
		// size is passed by value to the handler. Only operationStatus[0] is copied back to the
		// core.
		if(this.OnReadFile != null) {
			FtpserverReadFileEventArgs e = new FtpserverReadFileEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._Size = size;
			e._OperationStatus = operationStatus[0];
			try {
				OnReadFile(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the ReadFile event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			operationStatus[0] = e.OperationStatus;
		}
	}

	/// <summary>An override for a directory removal operation.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireRemoveDirectory(long connectionID, string[] directory, int[] operationStatus) {
		// Both directory[0] and operationStatus[0] are written back after the handler runs.
		if(this.OnRemoveDirectory != null) {
			FtpserverRemoveDirectoryEventArgs e = new FtpserverRemoveDirectoryEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._Directory = directory[0];
			e._OperationStatus = operationStatus[0];
			try {
				OnRemoveDirectory(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the RemoveDirectory event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			directory[0] = e.Directory;
			operationStatus[0] = e.OperationStatus;
		}
	}

	/// <summary>An override for a file remove operation.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireRemoveFile(long connectionID, string path, int[] operationStatus) {
		// Override for file removal. The path is read-only and the status is returned.
		if(this.OnRemoveFile != null) {
			FtpserverRemoveFileEventArgs e = new FtpserverRemoveFileEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._Path = path;
			e._OperationStatus = operationStatus[0];
			try {
				OnRemoveFile(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the RemoveFile event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			operationStatus[0] = e.OperationStatus;
		}
	}

	/// <summary>An override for a file rename operation.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireRenameFile(long connectionID, string oldPath, string newPath, int[] operationStatus) {
		// Override for rename. Both paths are by value, and only the status goes back.
		if(this.OnRenameFile != null) {
			FtpserverRenameFileEventArgs e = new FtpserverRenameFileEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._OldPath = oldPath;
			e._NewPath = newPath;
			e._OperationStatus = operationStatus[0];
			try {
				OnRenameFile(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the RenameFile event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			operationStatus[0] = e.OperationStatus;
		}
	}

	/// <summary>An override for an attribute request.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireRequestAttributes(long connectionID, string path, int[] operationStatus) {
		// Override for an attribute request, returning only the status.
		if(this.OnRequestAttributes != null) {
			FtpserverRequestAttributesEventArgs e = new FtpserverRequestAttributesEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._Path = path;
			e._OperationStatus = operationStatus[0];
			try {
				OnRequestAttributes(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the RequestAttributes event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			operationStatus[0] = e.OperationStatus;
		}
	}

	/// <summary>This event is fired when an upload or download file request is received.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireTransferCompleted(long connectionID, int[] operationStatus) {
		// Only the status is exchanged with the core. As in every firing, with no subscriber the
		// array keeps the core's value.
		if(this.OnTransferCompleted != null) {
			FtpserverTransferCompletedEventArgs e = new FtpserverTransferCompletedEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._OperationStatus = operationStatus[0];
			try {
				OnTransferCompleted(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the TransferCompleted event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			operationStatus[0] = e.OperationStatus;
		}
	}

	/// <summary>An override for a file upload initiation operation.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireUploadFile(long connectionID, string path, long restartAt, bool append, int[] operationStatus) {
		// restartAt and append reach the handler by value, and only operationStatus[0] is copied
		// back.
		if(this.OnUploadFile != null) {
			FtpserverUploadFileEventArgs e = new FtpserverUploadFileEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._Path = path;
			e._RestartAt = restartAt;
			e._Append = append;
			e._OperationStatus = operationStatus[0];
			try {
				OnUploadFile(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the UploadFile event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			operationStatus[0] = e.OperationStatus;
		}
	}

	/// <summary>Hands a piece of file data to the application.</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireWriteFile(long connectionID, int[] operationStatus) {
		// Only connection id and status go in, and only the status comes back.
		if(this.OnWriteFile != null) {
			FtpserverWriteFileEventArgs e = new FtpserverWriteFileEventArgs();
			e.Charset = this.obj.GetCharset();
			e._ConnectionID = connectionID;
			e._OperationStatus = operationStatus[0];
			try {
				OnWriteFile(this, e);
			}
			catch (Exception exc) {
				CoreException err = new CoreException(exc, -1, "An unhandled error occurred in the WriteFile event handler: " + exc.Message);
				if (this.OnError != null) {
					FtpserverErrorEventArgs errArgs = new FtpserverErrorEventArgs();
					errArgs._ErrorCode = err.GetErrorCode();
					errArgs._Description = err.GetDescription();
					OnError(this, errArgs);
				}
				this.obj.ReportError(err);
			}
			operationStatus[0] = e.OperationStatus;
		}
	}


	#endregion

	#endregion


	#region Component Properties and Methods

	/// <summary>A container for current file entry details.</summary>
	[Category("FTPServer")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Description("A container for current file entry details.")]
	[Browsable(false)]
	public FTPListEntry ClientFileEntry {
		get {
			try {
				FTPListEntryCore tmp;
				// Each read builds a new FTPListEntry around the core's current entry, so two
				// reads return distinct wrapper objects. A null core entry gives null.
				tmp = this.obj.GetClientFileEntry();
				return tmp != null ? new FTPListEntry(tmp) : null;
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
		set {
			try {
				// Unwraps the given wrapper back to its core object. Null is passed through to the
				// core as null.
				obj.SetClientFileEntry(value != null ? value.Unwrap() : null);
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeClientFileEntry() {
		// Reading ClientFileEntry here can throw ZalreNoFtpserverException if the core
		// fails.
		return (ClientFileEntry != null);
	}

	/// <summary>Provides access to external signing and DC parameters.</summary>
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[Category("FTPServer")]
	[ReadOnly(true)]
	[Browsable(true)]
	[Description("Provides access to external signing and DC parameters.")]
	public ExternalCrypto ExternalCrypto {
		get {
			// Read-only. Each read returns a fresh wrapper around the core's object, or null when
			// the core has none.
			try {
				ExternalCryptoCore tmp;
				tmp = this.obj.GetExternalCrypto();
				return tmp != null ? new ExternalCrypto(tmp) : null;
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeExternalCrypto() {
		// Returning false tells the designer never to write this property, whatever its content.
		return false;
	}

	/// <summary>Populates the pinned client details.</summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Description("Populates the pinned client details.")]
	[Category("FTPServer")]
	[ReadOnly(true)]
	public TLSClientEntry PinnedClient {
		get {
			// Read-only. A new TLSClientEntry wraps the core's record on each read.
			try {
				TLSClientEntryCore tmp;
				tmp = this.obj.GetPinnedClient();
				return tmp != null ? new TLSClientEntry(tmp) : null;
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializePinnedClient() {
		// Never serialized by the designer.
		return false;
	}

	/// <summary>Contains the certificate chain of the pinned client.</summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	[Description("Contains the certificate chain of the pinned client.")]
	[Category("FTPServer")]
	public CertificateList PinnedClientChain {
		get {
			// A new CertificateList is built on each read. The constructor flag passed here is
			// true, while ServerCertificates passes false.
			try {
				CertificateListCore tmp;
				tmp = this.obj.GetPinnedClientChain();
				// Core errors surface here as ZalreNoException, not
				// ZalreNoFtpserverException; the same applies to ServerCertificates and
				// Users.
				return tmp != null ? new CertificateList(tmp, true, 0) : null;
			}
			catch(CoreException ex) { throw new ZalreNoException(ex); }
		}
	}

	/// <summary>The server's TLS certificates.</summary>
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[Category("FTPServer")]
	[Browsable(false)]
	[Description("The server's TLS certificates.")]
	public CertificateList ServerCertificates {
		get {
			// Each read wraps the core's list in a new CertificateList.
			try {
				CertificateListCore tmp;
				tmp = this.obj.GetServerCertificates();
				return tmp != null ? new CertificateList(tmp, false, 0) : null;
			}
			catch(CoreException ex) { throw new ZalreNoException(ex); }
		}
		set {
			try {
				// Reaches into the wrapper for its core list and casts it. Passing null hands null
				// to the core.
				this.obj.SetServerCertificates(value != null ? (CertificateListCore)value.GetUnderlyingObject() : null);
			}
			catch(CoreException ex) { throw new ZalreNoException(ex); }
		}
	}

	/// <summary>Manages network connection settings.</summary>
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[ReadOnly(true)]
	[Browsable(true)]
	[Description("Manages network connection settings.")]
	[Category("FTPServer")]
	public SocketSettings SocketSettings {
		get {
			// Read-only accessor for the core's socket settings, wrapped fresh on each read.
			try {
				SocketSettingsCore tmp;
				tmp = this.obj.GetSocketSettings();
				return tmp != null ? new SocketSettings(tmp) : null;
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeSocketSettings() {
		// Never serialized by the designer.
		return false;
	}

	/// <summary>Manages TLS layer settings.</summary>
	[Category("FTPServer")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[Description("Manages TLS layer settings.")]
	[Browsable(true)]
	[ReadOnly(true)]
	public TLSSettings TLSSettings {
		get {
			// Read-only accessor for the core's TLS settings, wrapped fresh on each read.
			try {
				TLSSettingsCore tmp;
				tmp = this.obj.GetTLSSettings();
				return tmp != null ? new TLSSettings(tmp) : null;
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeTLSSettings() {
		// Never serialized by the designer.
		return false;
	}

	/// <summary>Provides a list of registered users.</summary>
	[Category("FTPServer")]
	[Browsable(false)]
	[Description("Provides a list of registered users.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public UserAccountList Users {
		get {
			// Each read wraps the core's user list in a new UserAccountList.
			try {
				UserAccountListCore tmp;
				tmp = this.obj.GetUsers();
				return tmp != null ? new UserAccountList(tmp, false, 0) : null;
			}
			catch(CoreException ex) { throw new ZalreNoException(ex); }
		}
		set {
			try {
				// The setter unwraps to the core list by cast; null is forwarded as null.
				this.obj.SetUsers(value != null ? (UserAccountListCore)value.GetUnderlyingObject() : null);
			}
			catch(CoreException ex) { throw new ZalreNoException(ex); }
		}
	}

	/// <summary>Whether the server is active and can accept incoming connections.</summary>
	[Description("Whether the server is active and can accept incoming connections.")]
	[Category("FTPServer")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[DefaultValue(false)]
	[ReadOnly(true)]
	[Browsable(false)]
	public bool Active {
		get {
			// No setter: this wrapper exposes the core's state but offers no direct way to assign
			// it.
			try {
				return this.obj.GetActive();
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
	}

	/// <summary>Allows and disallows anonymous connections.</summary>
	[Browsable(true)]
	[DefaultValue(false)]
	[Category("FTPServer")]
	[Description("Allows and disallows anonymous connections.")]
	public bool AllowAnonymous {
		get {
			// This and the following simple properties forward to the core and convert
			// CoreException to ZalreNoFtpserverException. None of them runs the license check that
			// the public methods run.
			try {
				return this.obj.GetAllowAnonymous();
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
		set {
			try {
				this.obj.SetAllowAnonymous(value);
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
	}

	/// <summary>Host address for incoming data channel connections.</summary>
	[Description("Host address for incoming data channel connections.")]
	[Category("FTPServer")]
	[Browsable(true)]
	[DefaultValue("")]
	public string DataHost {
		get {
			// Forwarded unchanged; the constructor default is an empty string.
			try {
				return this.obj.GetDataHost();
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
		set {
			try {
				this.obj.SetDataHost(value);
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
	}

	/// <summary>Specifies the lower port range bound for passive mode data connections.</summary>
	[Browsable(true)]
	[Category("FTPServer")]
	[DefaultValue(0)]
	[Description("Specifies the lower port range bound for passive mode data connections.")]
	public int DataPortRangeFrom {
		get {
			// Passed to the core unchanged. Any relation to DataPortRangeTo is left to the core;
			// both start at 0.
			try {
				return this.obj.GetDataPortRangeFrom();
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
		set {
			try {
				this.obj.SetDataPortRangeFrom(value);
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
	}

	/// <summary>Specifies the upper port range bound for passive mode data connections.</summary>
	[Category("FTPServer")]
	[Description("Specifies the upper port range bound for passive mode data connections.")]
	[DefaultValue(0)]
	[Browsable(true)]
	public int DataPortRangeTo {
		get {
			// Passed to the core unchanged; the constructor default is 0.
			try {
				return this.obj.GetDataPortRangeTo();
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
		set {
			try {
				this.obj.SetDataPortRangeTo(value);
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
	}

	/// <summary>Specifies the handshake timeout in milliseconds.</summary>
	[Category("FTPServer")]
	[Description("Specifies the handshake timeout in milliseconds.")]
	[Browsable(true)]
	[DefaultValue(20000)]
	public int HandshakeTimeout {
		get {
			// Value is in milliseconds; the default of 20000 equals 20 seconds.
			try {
				return this.obj.GetHandshakeTimeout();
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
		set {
			try {
				this.obj.SetHandshakeTimeout(value);
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
	}

	/// <summary>Specifies the server host.</summary>
	[Browsable(true)]
	[Description("Specifies the server host.")]
	[Category("FTPServer")]
	[DefaultValue("")]
	public string Host {
		get {
			// Forwarded unchanged; the constructor default is an empty string.
			try {
				return this.obj.GetHost();
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
		set {
			try {
				this.obj.SetHost(value);
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
	}

	/// <summary>Enables or disables implicit SSL mode.</summary>
	[Description("Enables or disables implicit SSL mode.")]
	[Browsable(true)]
	[DefaultValue(false)]
	[Category("FTPServer")]
	public bool ImplicitSSL {
		get {
			// Forwarded unchanged; the constructor default is false.
			try {
				return this.obj.GetImplicitSSL();
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
		set {
			try {
				this.obj.SetImplicitSSL(value);
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
	}

	/// <summary>The IP address of the passive mode host.</summary>
	[DefaultValue("")]
	[Browsable(true)]
	[Description("The IP address of the passive mode host.")]
	[Category("FTPServer")]
	public string PassiveModeHost {
		get {
			// Forwarded unchanged; the constructor default is an empty string.
			try {
				return this.obj.GetPassiveModeHost();
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
		set {
			try {
				this.obj.SetPassiveModeHost(value);
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
	}

	/// <summary>The port number to listen for incoming connections on.</summary>
	[Browsable(true)]
	[Description("The port number to listen for incoming connections on.")]
	[DefaultValue(21)]
	[Category("FTPServer")]
	public int Port {
		get {
			// Forwarded unchanged; the constructor sets 21.
			try {
				return this.obj.GetPort();
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
		set {
			try {
				this.obj.SetPort(value);
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
	}

	/// <summary>Makes the server's file system read-only for all users.</summary>
	[Description("Makes the server's file system read-only for all users.")]
	[DefaultValue(false)]
	[Category("FTPServer")]
	[Browsable(true)]
	public bool ReadOnly {
		get {
			// Forwarded unchanged; the constructor default is false.
			try {
				return this.obj.GetReadOnly();
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
		set {
			try {
				this.obj.SetReadOnly(value);
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
	}

	/// <summary>Specifies the server's root directory.</summary>
	[Browsable(true)]
	[DefaultValue("")]
	[Description("Specifies the server's root directory.")]
	[Category("FTPServer")]
	public string RootDirectory {
		get {
			// Forwarded unchanged; the constructor default is an empty string.
			try {
				return this.obj.GetRootDirectory();
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
		set {
			try {
				this.obj.SetRootDirectory(value);
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
	}

	/// <summary>Specifies the session timeout in milliseconds.</summary>
	[Browsable(true)]
	[Description("Specifies the session timeout in milliseconds.")]
	[Category("FTPServer")]
	[DefaultValue(360000)]
	public int SessionTimeout {
		get {
			// Value is in milliseconds; the default of 360000 equals six minutes.
			try {
				return this.obj.GetSessionTimeout();
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
		set {
			try {
				this.obj.SetSessionTimeout(value);
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
	}

	/// <summary>Enables or disables UTF8 file name conversions.</summary>
	[Description("Enables or disables UTF8 file name conversions.")]
	[Browsable(true)]
	[DefaultValue(true)]
	[Category("FTPServer")]
	public bool UseUTF8 {
		get {
			// Forwarded unchanged; the constructor default is true.
			try {
				return this.obj.GetUseUTF8();
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
		set {
			try {
				this.obj.SetUseUTF8(value);
			}
			catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
		}
	}

	/// <summary>
	/// Runs the once-per-instance license check, then answers "NodeID" locally and forwards every
	/// other string to the core. The match is exact and case-sensitive, so "nodeid" goes to the
	/// core.
	/// </summary>
	public string Config(string configurationString) { 
		if (!this.rtk_pass) {
		  // If Check throws, rtk_pass stays false and the next method call checks again; after one
		  // success, later calls skip the check. rtk here is whatever the constructor or
		  // RuntimeLicense left, and it may be null.
		  LicenseChecker.Check(702, typeof(Ftpserver), this.rtk);
		  this.rtk_pass = true;
    }
    if (configurationString == "NodeID")
    {
      // Answered without consulting the core, but still only after the license check above.
      return NodeInfo.GetNodeID();
    }
		try {
			return this.obj.Config(configurationString);
		}
		catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
	}
	/// <summary>
	/// Same lazy license gate, then the id and the forced flag go to the core as given.
	/// </summary>
	public void DropClient(long connectionId, bool forced) { 
		if (!this.rtk_pass) {
		  LicenseChecker.Check(702, typeof(Ftpserver), this.rtk);
		  this.rtk_pass = true;
    }

		try {
			this.obj.DropClient(connectionId, forced);
		}
		catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
	}
	/// <summary>
	/// Returns the core's byte array for the given connection id, after the license gate.
	/// </summary>
	public byte[] GetClientBuffer(long connectionID) { 
		if (!this.rtk_pass) {
		  LicenseChecker.Check(702, typeof(Ftpserver), this.rtk);
		  this.rtk_pass = true;
    }

		try {
			return this.obj.GetClientBuffer(connectionID);
		}
		catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
	}
	/// <summary>
	/// Returns the core's string unchanged. This class does not parse it.
	/// </summary>
	public string ListClients() {
		if (!this.rtk_pass) {
		  LicenseChecker.Check(702, typeof(Ftpserver), this.rtk);
		  this.rtk_pass = true;
    }

		try {
			return this.obj.ListClients();
		}
		catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
	}
	/// <summary>
	/// Forwards the connection id to the core after the license gate.
	/// </summary>
	public void PinClient(long connectionId) { 
		if (!this.rtk_pass) {
		  LicenseChecker.Check(702, typeof(Ftpserver), this.rtk);
		  this.rtk_pass = true;
    }

		try {
			this.obj.PinClient(connectionId);
		}
		catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
	}
	/// <summary>
	/// Forwards the id and buffer to the core as given, without copying the array here.
	/// </summary>
	public void SetClientBuffer(long connectionID, byte[] value) { 
		if (!this.rtk_pass) {
		  LicenseChecker.Check(702, typeof(Ftpserver), this.rtk);
		  this.rtk_pass = true;
    }

		try {
			this.obj.SetClientBuffer(connectionID, value);
		}
		catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
	}
	/// <summary>
	/// Distinct from the ClientFileEntry property setter: this overload passes only a connection id
	/// to the core, not an entry object.
	/// </summary>
	public void SetClientFileEntry(long connectionID) { 
		if (!this.rtk_pass) {
		  LicenseChecker.Check(702, typeof(Ftpserver), this.rtk);
		  this.rtk_pass = true;
    }

		try {
			this.obj.SetClientFileEntry(connectionID);
		}
		catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
	}
	/// <summary>
	/// Configuration properties set before this call are already in the core, because each property
	/// setter forwarded its value immediately.
	/// </summary>
	public void Start() { 
		if (!this.rtk_pass) {
		  LicenseChecker.Check(702, typeof(Ftpserver), this.rtk);
		  this.rtk_pass = true;
    }

		try {
			this.obj.Start();
		}
		catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
	}
	/// <summary>
	/// Same license gate as every public method, so a Stop call can also be the first to trigger
	/// the check.
	/// </summary>
	public void Stop() { 
		if (!this.rtk_pass) {
		  LicenseChecker.Check(702, typeof(Ftpserver), this.rtk);
		  this.rtk_pass = true;
    }

		try {
			this.obj.Stop();
		}
		catch(CoreException ex) { throw new ZalreNoFtpserverException(ex); }
	}

	#endregion


}
}
