using System;
using System.Security;

namespace nsoftware.ZalreNo {
	/// <summary>
	/// Only ErrorCode and Description are public; the component fills them in before raising the
	/// event.
	/// </summary>
	public class HashfunctionErrorEventArgs : EventArgs {
	/// <summary>Information about errors during data processing.</summary>
	internal string Charset;
	internal int _ErrorCode;
	/// <summary>The error code.</summary>
	public int ErrorCode {
	  get { return _ErrorCode; }
	}
	internal string _Description;
	/// <summary>A description of the error.</summary>
	public string Description {
	  get { return _Description; }
	}
	}
}
