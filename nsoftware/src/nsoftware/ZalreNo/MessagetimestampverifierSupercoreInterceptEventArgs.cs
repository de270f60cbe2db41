/*
 * Event argument types for the verifier's intercept, error and notification events; each keeps its
 * data in internal fields that code in this assembly fills before raising the event, and handlers
 * read them through get-only properties.
 */
using System;
using System.ComponentModel;
using logger_mnet = nsoftware.ZalreNo;

namespace nsoftware.ZalreNo {
		#region Event Arg Classes
public class MessagetimestampverifierSupercoreInterceptEventArgs : EventArgs {

		internal string _charset;

		internal int _opId;

		internal string _id;

		/// <summary>
		/// Held as an untyped object reference and returned unchanged through Obj.
		/// </summary>
		internal object _obj;

		///<summary>Operation code</summary>.
		public int OpId {
			get {return _opId;}
		}

		///<summary>Operation id</summary>.
		public string Id {
			get {return _id;}
		}

		///<summary>Pointer to SBB object</summary>.
		public object Obj {
			get {return _obj;}
		}
		/// <summary>
		/// Unlike the other two classes, where Charset is an internal field, here it is a public
		/// read-write property backed by _charset.
		/// </summary>
		public string Charset {
			get { return _charset; }
			set { _charset = value; }
		}
	
	}

	public class MessagetimestampverifierErrorEventArgs : EventArgs {

		internal string Charset;

		internal int _ErrorCode;

		internal string _Description;

		///<summary>A numeric error code.</summary>.
		public int ErrorCode {
			get {return _ErrorCode;}
		}

		///<summary>The error description.</summary>.
		public string Description {
			get {return _Description;}
		}
	
	}

	public class MessagetimestampverifierNotificationEventArgs : EventArgs {

		internal string Charset;

		internal string _EventID;

		internal string _EventParam;

		///<summary>Contains the event id.</summary>.
		public string EventID {
			get {return _EventID;}
		}

		///<summary>Contains the event specific information.</summary>.
		public string EventParam {
			get {return _EventParam;}
		}
	
	}
	
		#endregion	
}
