/*
 * Hands handlers an integer error code and its text description, both read-only and filled in
 * through internal fields.
 */
using System;

namespace nsoftware.ZalreNo {

	public class SamlspserverErrorEventArgs : EventArgs {
        internal string Charset;

        internal int _ErrorCode;
		internal string _Description;
		public int ErrorCode { get { return _ErrorCode; } }
		public string Description { get { return _Description; } }
	}
}
