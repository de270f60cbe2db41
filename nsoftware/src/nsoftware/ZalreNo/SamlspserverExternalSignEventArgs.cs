/*
 * Carries an external signing request to handlers, with a connection id, operation id, hash
 * algorithm, parameters and data as read-only strings.
 */
using System;

namespace nsoftware.ZalreNo
{
    public class SamlspserverExternalSignEventArgs : EventArgs
	{
        internal string Charset;

        internal string _ConnectionID;
		internal string _OperationId;
		internal string _HashAlgorithm;
		internal string _Pars;
		internal string _Data;
		internal string _SignedData;

		public string ConnectionID { get { return _ConnectionID; } }
		public string OperationId { get { return _OperationId; } }
		public string HashAlgorithm { get { return _HashAlgorithm; } }
		public string Pars { get { return _Pars; } }
		public string Data { get { return _Data; } }
		/// <summary>
		/// SignedData is the only writable member, so a handler can return its result through the
		/// args; it stays null until something assigns it.
		/// </summary>
		public string SignedData {
			get { return _SignedData; }
			set { _SignedData = value; }
		}
	}
}
