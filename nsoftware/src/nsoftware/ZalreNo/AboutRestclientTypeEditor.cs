/*
 * Declares the public types of a ZalreNo REST server surface: a COM-hidden class built on sbx200a,
 * an exception type for server errors, and one EventArgs class per server event. Each EventArgs
 * class keeps its data in internal fields, which only code in this assembly can write, and exposes
 * that data to handlers through getters. Where a property also has a setter, the setter is how a
 * handler leaves an answer on the object, such as accept, allow, handled, a key or signed data, so
 * that the assembly code that raised the event can read it.
 */
using System.Runtime.InteropServices;

namespace nsoftware.ZalreNo
{
	/// <summary>
	/// ComVisible(false) keeps this type out of COM registration and type libraries, even when the
	/// assembly as a whole is COM-visible.
	/// </summary>
	[ComVisibleAttribute(false)]
	public class AboutRestclientTypeEditor : sbx200a
	{
		/// <summary>
		/// The body is empty, so all setup comes from the parameterless constructor of sbx200a.
		/// </summary>
		public AboutRestclientTypeEditor()
		{
		}
	}

	[System.SerializableAttribute()]
	public class ZalreNoRestserverException : ZalreNoException
	{
		/// <summary>
		/// The three public constructors follow the usual System.Exception shapes and pass their
		/// arguments unchanged to ZalreNoException, so callers can throw or wrap this type like any
		/// other exception.
		/// </summary>
		public ZalreNoRestserverException() : base() {	}
		public ZalreNoRestserverException(string msg) : base(msg) { }
		public ZalreNoRestserverException(string msg, System.Exception e) : base(msg, e) { }

		/// <summary>
		/// Being internal, this constructor can only be called from inside the assembly, and it
		/// passes the sbx200m value straight to the base constructor.
		/// </summary>
		internal ZalreNoRestserverException(sbx200m e) : base(e) { }
	}
}
namespace nsoftware.ZalreNo
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// Unlike the classes below, this one has a public, settable Charset. Its payload is typed as
	/// object, so a handler must cast Obj before using it.
	/// </summary>
	public class RestserverSupercoreInterceptEventArgs :  System.EventArgs
	{
		internal string _charset;

		internal int _opId;
		public int OpId { get { return _opId; } }

		internal string _id;
		public string Id { get { return _id; } }

		internal object _obj;
		public object Obj { get { return _obj; } }

		public string Charset { get { return _charset; } set { _charset = value; } }
	}
}
namespace nsoftware.ZalreNo
{
	using System.Runtime.InteropServices;

	public class RestserverAcceptEventArgs :  System.EventArgs
	{
		/// <summary>
		/// Charset is internal here and in every later class, so handlers outside the assembly can
		/// neither read nor change it.
		/// </summary>
		internal string Charset;

		internal string _RemoteAddress;
		public string RemoteAddress { get { return _RemoteAddress; } }

		internal int _RemotePort;
		public int RemotePort { get { return _RemotePort; } }

		/// <summary>
		/// A bool field starts at false. If nothing in the assembly sets _Accept before the event
		/// is raised and the handler leaves it alone, Accept reads false.
		/// </summary>
		internal bool _Accept;
		public bool Accept { get { return _Accept; } set { _Accept = value; } }
	}
}
namespace nsoftware.ZalreNo
{
	using System.Runtime.InteropServices;

	public class RestserverAuthAttemptEventArgs :  System.EventArgs
	{
		internal string Charset;

		internal long _ConnectionID;
		public long ConnectionID { get { return _ConnectionID; } }

		internal string _Username;
		public string Username { get { return _Username; } }

		internal string _Password;
		public string Password { get { return _Password; } }

		/// <summary>
		/// Allow is the only writable member, so a handler's decision on these credentials stays in
		/// _Allow after the handler returns.
		/// </summary>
		internal bool _Allow;
		public bool Allow { get { return _Allow; } set { _Allow = value; } }
	}
}
namespace nsoftware.ZalreNo
{
	using System.Runtime.InteropServices;

	public class RestserverCertificateValidateEventArgs :  System.EventArgs
	{
		internal string Charset;

		internal long _ConnectionID;
		public long ConnectionID { get { return _ConnectionID; } }

		internal bool _Accept;
		/// <summary>
		/// With no certificate data on this object, a handler has only the connection ID to work
		/// with when it sets Accept.
		/// </summary>
		public bool Accept { get { return _Accept; } set { _Accept = value; } }
	}
}
namespace nsoftware.ZalreNo
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// No property has a setter, so this event only reports the new connection and carries no
	/// answer back.
	/// </summary>
	public class RestserverConnectEventArgs :  System.EventArgs
	{
		internal string Charset;

		internal long _ConnectionID;
		public long ConnectionID { get { return _ConnectionID; } }

		internal string _RemoteAddress;
		public string RemoteAddress { get { return _RemoteAddress; } }

		internal int _RemotePort;
		public int RemotePort { get { return _RemotePort; } }
	}
}
namespace nsoftware.ZalreNo
{
	using System.Runtime.InteropServices;

	public class RestserverCustomRequestEventArgs :  System.EventArgs
	{
		internal string Charset;

		/// <summary>
		/// The name is spelled ConnectionId here and in the error event, but ConnectionID in the
		/// other classes. Any code that looks the property up by name must match the exact
		/// spelling.
		/// </summary>
		internal long _ConnectionId;
		public long ConnectionId { get { return _ConnectionId; } }

		internal string _URI;
		public string URI { get { return _URI; } }

		internal string _HTTPMethod;
		/// <summary>
		/// HTTPMethod is what sets this class apart from the fixed-verb request classes, which
		/// otherwise share its shape.
		/// </summary>
		public string HTTPMethod { get { return _HTTPMethod; } }

		internal bool _Handled;
		/// <summary>
		/// _Handled starts at false, so a handler that does nothing leaves the request marked as
		/// unhandled.
		/// </summary>
		public bool Handled { get { return _Handled; } set { _Handled = value; } }
	}
}
namespace nsoftware.ZalreNo
{
	using System.Runtime.InteropServices;

	public class RestserverDataEventArgs :  System.EventArgs
	{
		internal string Charset;

		internal long _ConnectionID;
		public long ConnectionID { get { return _ConnectionID; } }

		internal byte[] _Buffer;
		/// <summary>
		/// The getter returns the stored array itself rather than a copy, so if a handler changes
		/// its elements, the array held in _Buffer changes too.
		/// </summary>
		public byte[] Buffer { get { return _Buffer; } }
	}
}
namespace nsoftware.ZalreNo
{
	using System.Runtime.InteropServices;

	public class RestserverDeleteRequestEventArgs :  System.EventArgs
	{
		internal string Charset;

		internal long _ConnectionID;
		public long ConnectionID { get { return _ConnectionID; } }

		internal string _URI;
		public string URI { get { return _URI; } }

		internal bool _Handled;
		public bool Handled { get { return _Handled; } set { _Handled = value; } }
	}
}
namespace nsoftware.ZalreNo
{
	using System.Runtime.InteropServices;

	public class RestserverDisconnectEventArgs :  System.EventArgs
	{
		internal string Charset;

		internal long _ConnectionID;
		public long ConnectionID { get { return _ConnectionID; } }
	}
}
namespace nsoftware.ZalreNo
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// Both an int code and a text description are carried, so a handler can branch on the number
	/// and log the text.
	/// </summary>
	public class RestserverErrorEventArgs :  System.EventArgs
	{
		internal string Charset;

		internal long _ConnectionId;
		public long ConnectionId { get { return _ConnectionId; } }

		internal int _ErrorCode;
		public int ErrorCode { get { return _ErrorCode; } }

		internal string _Description;
		public string Description { get { return _Description; } }
	}
}
namespace nsoftware.ZalreNo
{
	using System.Runtime.InteropServices;

	public class RestserverExternalSignEventArgs :  System.EventArgs
	{
		internal string Charset;

		/// <summary>
		/// ConnectionID is a string here, while every other event uses a numeric ID. Code that
		/// matches this event to a connection must convert between the two.
		/// </summary>
		internal string _ConnectionID;
		public string ConnectionID { get { return _ConnectionID; } }

		internal string _OperationId;
		public string OperationId { get { return _OperationId; } }

		internal string _HashAlgorithm;
		public string HashAlgorithm { get { return _HashAlgorithm; } }

		internal string _Pars;
		public string Pars { get { return _Pars; } }

		internal string _Data;
		public string Data { get { return _Data; } }

		/// <summary>
		/// SignedData is the only settable member. Whatever a handler assigns stays in _SignedData
		/// for code in the assembly to read, and it remains null if the handler assigns nothing.
		/// </summary>
		internal string _SignedData;
		public string SignedData { get { return _SignedData; } set { _SignedData = value; } }
	}
}
namespace nsoftware.ZalreNo
{
	using System.Runtime.InteropServices;

	public class RestserverFileErrorEventArgs :  System.EventArgs
	{
		internal string Charset;

		internal long _ConnectionID;
		public long ConnectionID { get { return _ConnectionID; } }

		internal string _FileName;
		public string FileName { get { return _FileName; } }

		/// <summary>
		/// Unlike the error event, this event gives a numeric code but no description, along with
		/// the name of the file concerned.
		/// </summary>
		internal int _ErrorCode;
		public int ErrorCode { get { return _ErrorCode; } }
	}
}
namespace nsoftware.ZalreNo
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// The Delete, Head, Options, Patch, Post, Put and Trace classes all share this shape: a long
	/// ConnectionID, a read-only URI, and a settable Handled.
	/// </summary>
	public class RestserverGetRequestEventArgs :  System.EventArgs
	{
		internal string Charset;

		internal long _ConnectionID;
		public long ConnectionID { get { return _ConnectionID; } }

		internal string _URI;
		public string URI { get { return _URI; } }

		internal bool _Handled;
		public bool Handled { get { return _Handled; } set { _Handled = value; } }
	}
}
namespace nsoftware.ZalreNo
{
	using System.Runtime.InteropServices;

	public class RestserverHeadRequestEventArgs :  System.EventArgs
	{
		internal string Charset;

		internal long _ConnectionID;
		public long ConnectionID { get { return _ConnectionID; } }

		internal string _URI;
		public string URI { get { return _URI; } }

		internal bool _Handled;
		public bool Handled { get { return _Handled; } set { _Handled = value; } }
	}
}
namespace nsoftware.ZalreNo
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// This is the only event with no connection ID. It carries just two strings, an event ID and
	/// its parameter.
	/// </summary>
	public class RestserverNotificationEventArgs :  System.EventArgs
	{
		internal string Charset;

		internal string _EventID;
		public string EventID { get { return _EventID; } }

		internal string _EventParam;
		public string EventParam { get { return _EventParam; } }
	}
}
namespace nsoftware.ZalreNo
{
	using System.Runtime.InteropServices;

	public class RestserverOptionsRequestEventArgs :  System.EventArgs
	{
		internal string Charset;

		internal long _ConnectionID;
		public long ConnectionID { get { return _ConnectionID; } }

		internal string _URI;
		public string URI { get { return _URI; } }

		internal bool _Handled;
		public bool Handled { get { return _Handled; } set { _Handled = value; } }
	}
}
namespace nsoftware.ZalreNo
{
	using System.Runtime.InteropServices;

	public class RestserverPatchRequestEventArgs :  System.EventArgs
	{
		internal string Charset;

		internal long _ConnectionID;
		public long ConnectionID { get { return _ConnectionID; } }

		internal string _URI;
		public string URI { get { return _URI; } }

		internal bool _Handled;
		public bool Handled { get { return _Handled; } set { _Handled = value; } }
	}
}
namespace nsoftware.ZalreNo
{
	using System.Runtime.InteropServices;

	public class RestserverPostRequestEventArgs :  System.EventArgs
	{
		internal string Charset;

		internal long _ConnectionID;
		public long ConnectionID { get { return _ConnectionID; } }

		internal string _URI;
		public string URI { get { return _URI; } }

		internal bool _Handled;
		public bool Handled { get { return _Handled; } set { _Handled = value; } }
	}
}
namespace nsoftware.ZalreNo
{
	using System.Runtime.InteropServices;

	public class RestserverPutRequestEventArgs :  System.EventArgs
	{
		internal string Charset;

		internal long _ConnectionID;
		public long ConnectionID { get { return _ConnectionID; } }

		internal string _URI;
		public string URI { get { return _URI; } }

		internal bool _Handled;
		public bool Handled { get { return _Handled; } set { _Handled = value; } }
	}
}
namespace nsoftware.ZalreNo
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// Only the connection ID is carried, and nothing is settable.
	/// </summary>
	public class RestserverTLSEstablishedEventArgs :  System.EventArgs
	{
		internal string Charset;

		internal long _ConnectionID;
		public long ConnectionID { get { return _ConnectionID; } }
	}
}
namespace nsoftware.ZalreNo
{
	using System.Runtime.InteropServices;

	public class RestserverTLSPSKEventArgs :  System.EventArgs
	{
		internal string Charset;

		internal long _ConnectionID;
		public long ConnectionID { get { return _ConnectionID; } }

		internal string _Identity;
		public string Identity { get { return _Identity; } }

		internal string _PSK;
		/// <summary>
		/// Identity is read-only while PSK and Ciphersuite can be set, so a handler answers for the
		/// given identity by filling in these two.
		/// </summary>
		public string PSK { get { return _PSK; } set { _PSK = value; } }

		internal string _Ciphersuite;
		public string Ciphersuite { get { return _Ciphersuite; } set { _Ciphersuite = value; } }
	}
}
namespace nsoftware.ZalreNo
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// Like the established event, this one carries only the connection ID and has no setter.
	/// </summary>
	public class RestserverTLSShutdownEventArgs :  System.EventArgs
	{
		internal string Charset;

		internal long _ConnectionID;
		public long ConnectionID { get { return _ConnectionID; } }
	}
}
namespace nsoftware.ZalreNo
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// The layout is the same as the other fixed-verb request classes. Handled starts at false
	/// unless assembly code sets it before the event is raised.
	/// </summary>
	public class RestserverTraceRequestEventArgs :  System.EventArgs
	{
		internal string Charset;

		internal long _ConnectionID;
		public long ConnectionID { get { return _ConnectionID; } }

		internal string _URI;
		public string URI { get { return _URI; } }

		internal bool _Handled;
		public bool Handled { get { return _Handled; } set { _Handled = value; } }
	}
}
