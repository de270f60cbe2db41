#pragma warning disable CS1591
using System;
using System.ComponentModel;
namespace nsoftware.ZalreNo {
/// <summary>
/// Provides information about SupercoreIntercept event.
/// </summary>
public class XmlverifierSupercoreInterceptEventArgs: EventArgs {
	/// <summary>
	/// This field backs the public Charset property, unlike the other verifier event args, which
	/// expose Charset only as an internal field.
	/// </summary>
	internal string _charset;
	public int OpId{
		get {
			return _opId;
		}
	}
	internal int _opId;
	public string Id{
		get {
			return _id;
		}
	}
	internal string _id;
	public object Obj{
		get {
			return _obj;
		}
	}
	internal object _obj;
	/// <summary>
	/// The encoding to be applied to string properties and event parameters.
	/// </summary>
	public string Charset{
		get {
			return _charset;
		}
		set {
			_charset = value;
		}
	}
}
/// <summary>
/// Lists errors that have occurred during the operation.
/// </summary>
public class XmlverifierErrorEventArgs: EventArgs {
	internal string Charset;
	/// <summary>
	///	The error code. Zero on success, or set by SBB.
	/// </summary>
	public int ErrorCode{
		get {
			return _ErrorCode;
		}
	}
	internal int _ErrorCode;
	/// <summary>
	///	The error description.
	/// </summary>
	public string Description{
		get {
			return _Description;
		}
	}
	internal string _Description;
}
/// <summary>
/// This event notifies the application about an underlying control flow event.
/// </summary>
public class XmlverifierNotificationEventArgs: EventArgs {
	internal string Charset;
	/// <summary>
	///	An identifier of the event.
	/// </summary>
	public string EventID{
		get {
			return _EventID;
		}
	}
	internal string _EventID;
	/// <summary>
	///	A binary blob of data provided along with the event.
	/// </summary>
	public string EventParam{
		get {
			return _EventParam;
		}
	}
	internal string _EventParam;
}
/// <summary>
/// Reports whether a reference has been validated.
/// </summary>
public class XmlverifierReferenceValidatedEventArgs: EventArgs {
	/// <summary>
	/// These args carry read-only values that are filled in through the internal fields before the
	/// event is raised.
	/// </summary>
	internal string Charset;
	/// <summary>
	///	A control ID if specified in the signature, or a randomly generated UUID if not.
	/// </summary>
	public string ID{
		get {
			return _ID;
		}
	}
	internal string _ID;
	/// <summary>
	///	The reference URI.
	/// </summary>
	public string URI{
		get {
			return _URI;
		}
	}
	internal string _URI;
	/// <summary>
	///	The reference type.
	/// </summary>
	public string RefType{
		get {
			return _RefType;
		}
	}
	internal string _RefType;
	/// <summary>
	///	The index of the reference in the list of references.
	/// </summary>
	public int ReferenceIndex{
		get {
			return _ReferenceIndex;
		}
	}
	internal int _ReferenceIndex;
	/// <summary>
	///	The validation result.
	/// </summary>
	public bool DigestValid{
		get {
			return _DigestValid;
		}
	}
	internal bool _DigestValid;
}
/// <summary>
/// Asks the application to resolve a reference.
/// </summary>
public class XmlverifierResolveReferenceEventArgs: EventArgs {
	internal string Charset;
	/// <summary>
	///	The reference URI.
	/// </summary>
	public string URI{
		get {
			return _URI;
		}
	}
	internal string _URI;
	/// <summary>
	///	The index of the reference in the list of references.
	/// </summary>
	public int ReferenceIndex{
		get {
			return _ReferenceIndex;
		}
	}
	internal int _ReferenceIndex;
}
}
#pragma warning restore CS1591
