using System;
using nsoftware.ZalreNo;

namespace nsoftware.ZalreNo {

	/// <summary>
	/// The underlying EventArgs class for the OnSupercoreIntercept event.
	/// </summary>
	public class MessagecompressorSupercoreInterceptEventArgs : EventArgs {
		/// <summary>
		/// Set by the code that fires the event. Only Charset has a public setter.
		/// </summary>
		internal string _charset;
		internal int _opId;
		internal string _id;
		/// <summary>
		/// Passed through as given and may be null.
		/// </summary>
		internal Object _obj;
		
		/// <summary>
		/// The id of the current operation.
		/// </summary>
		public int OpId { get { return _opId; } }
		
		/// <summary>
		/// The id of the current notification message.
		/// </summary>
		public string Id { get { return _id; } }
		
		/// <summary>
		/// The objec associated with the current operation.
		/// </summary>
		public Object Obj { get { return _obj; } }
		
		/// <summary>
		/// The text encoding scheme to interpret string parameters.
		/// </summary>
		public string Charset { get { return _charset; } set { _charset = value; } }
	} /* MessagecompressorSupercoreInterceptEventArgs */
	
	/// <summary>
	/// The underlying EventArgs class for the OnError event.
	/// </summary>
	public class MessagecompressorErrorEventArgs : EventArgs {
		/// <summary>
		/// Charset is an internal field here, not a public property as it is on the intercept
		/// arguments.
		/// </summary>
		internal string Charset;
		internal int _ErrorCode;
		internal string _Description;
		
		/// <summary>
		/// A code associated with the error.
		/// </summary>
		public int ErrorCode { get { return _ErrorCode; } }
		
		/// <summary>
		/// A textual description that is associated with the error.
		/// </summary>
		public string Description { get { return _Description; } }
	} /* MessagecompressorErrorEventArgs */

	/// <summary>
	/// The underlying EventArgs class for the OnNotification event.
	/// </summary>
	public class MessagecompressorNotificationEventArgs : EventArgs {
		/// <summary>
		/// Both fields are filled by the firing code and exposed read-only.
		/// </summary>
		internal string Charset;
		internal string _EventID;
		internal string _EventParam;
		
		/// <summary>
		/// Identifies the current notification event.
		/// </summary>
		public string EventID { get { return _EventID; } }
		
		/// <summary>
		/// The text of the notification.
		/// 
		/// Query this parameter to learn the event message.
		/// </summary>
		public string EventParam { get { return _EventParam; } }
	} /* MessagecompressorNotificationEventArgs */
}
