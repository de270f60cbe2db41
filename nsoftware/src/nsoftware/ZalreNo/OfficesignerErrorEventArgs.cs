using System;
#pragma warning disable 1591

namespace nsoftware.ZalreNo {
	/// <summary>
	/// Read-only for handlers, because the fields are set internally before the event fires.
	/// </summary>
	public class OfficesignerErrorEventArgs : EventArgs {
		internal string Charset;
		internal int _ErrorCode;
		internal string _Description;
		/// <summary>This error code is posted.</summary>
		public int ErrorCode {
			get { return _ErrorCode; } }
		/// <summary>Human-readable error description.</summary>
		public string Description {
			get { return _Description; } }

		// generic constructor 
		public OfficesignerErrorEventArgs() {}

	}
}
#pragma warning restore 1591
