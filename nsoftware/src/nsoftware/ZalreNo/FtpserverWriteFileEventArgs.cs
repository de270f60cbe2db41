using System;

namespace nsoftware.ZalreNo {
	/// <summary>
	///   The event arguments object for the WriteFile event of the Ftpserver class.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The class represents a set of data associated with the <code>WriteFile</code> event of the <code>Ftpserver</code> class.
	/// </para>
	/// <para>
	/// The <code>WriteFile</code> event will be called when an upload data chunk arrives from the client. The client connection is reported via the ConnectionID parameter.
	/// </para>
	/// <para>
	/// Upon completion, the OperationStatus parameter must be set by the event handler. Use 0 for 'OK' status and other values (relevant to your internal workflow), or an FTP status code if some error has occurred.  Error codes starting from 400 shall cause the ongoing file upload operation to fail with an error, while status codes under 400 will tell the server to continue working as usual.
	/// </para>
	/// </remarks>
	public class FtpserverWriteFileEventArgs : EventArgs
	{
		/// <summary>
		/// Internal so only code in this assembly can assign the connection; handlers see it only
		/// through the read-only ConnectionID property.
		/// </summary>
		internal long    _ConnectionID;
		/// <summary>
		/// Starts at 0, which counts as OK, so a handler that never sets OperationStatus lets the
		/// upload continue.
		/// </summary>
		internal int    _OperationStatus;


		/// <summary>
		/// Not read or written anywhere in this class.
		/// </summary>
		internal string Charset;

		/// <summary>
		///   The ID of the client connection within the server context.
		/// </summary>
		/// <remarks>
		///   This ID can be used for calling methods that require the <code>ConnectionID</code> parameter, such as <code>Write</code>.
		/// </remarks>
		public long ConnectionID {
			get { return _ConnectionID; }
		}

		/// <summary>
		///   Operation status.
		/// </summary>
		/// <remarks>
		///   Must be set to 0 for successful, or FTP status code for error.
		/// </remarks>
		public int OperationStatus {
			get { return _OperationStatus; }
			// No range check here; values of 400 and above fail the upload, anything lower lets
			// the server go on.
			set { _OperationStatus = value;  }
		}


	    /// <summary>
	    /// A new instance of FtpserverWriteFileEventArgs.
	    /// </summary>
	    public FtpserverWriteFileEventArgs() : base() {}
	}

}
