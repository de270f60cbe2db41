/*
 * Declares supporting types for an Office encryptor component: an exception type that wraps
 * sbx200m, and event-argument classes for intercept, error and notification events. Their values
 * are set through internal fields and read through getters.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace nsoftware.ZalreNo {
	#region Type Editors

	/// <summary>
	/// Adds no members; it exposes the sbx200a base under this name and is hidden from COM.
	/// </summary>
	[ComVisible(false)]
	public class AboutOcspserverTypeEditor : sbx200a {
		public AboutOcspserverTypeEditor(): base() {}
	}

	#endregion
	#region ControlExceptions

	/// <summary>
	/// 	<para>Exception class for Officeencryptor.</para>
	/// </summary>
	[Serializable]
	public class ZalreNoOfficeencryptorException : ZalreNoException {
		public ZalreNoOfficeencryptorException() : base() { }
		public ZalreNoOfficeencryptorException(string msg) : base(msg) { }
		public ZalreNoOfficeencryptorException(string msg, System.Exception e) : base(msg, e) { }
		/// <summary>
		/// Internal constructor converts an sbx200m into this public exception type.
		/// </summary>
		internal ZalreNoOfficeencryptorException(sbx200m e) : base(e) {}
	}
	#endregion

	#region EventArg Classes

	/// <summary>
	/// Only Charset can be set outside the assembly; OpId, Id and Obj are written through their
	/// internal fields.
	/// </summary>
	public class OfficeencryptorSupercoreInterceptEventArgs : EventArgs {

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

	public class OfficeencryptorErrorEventArgs : EventArgs {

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

	public class OfficeencryptorNotificationEventArgs : EventArgs {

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
}
