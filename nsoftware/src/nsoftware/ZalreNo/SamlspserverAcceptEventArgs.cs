/*
 * Carries the remote address and port of an incoming connection to event handlers, which can also
 * set Accept.
 */
using System;

namespace nsoftware.ZalreNo {

	public class SamlspserverAcceptEventArgs : EventArgs {
        internal string Charset;

        internal string _RemoteAddress;
		internal int _RemotePort;
		internal bool _Accept;
		public string RemoteAddress { get { return _RemoteAddress; } }
		public int RemotePort { get { return _RemotePort; } }
		/// <summary>
		/// Accept is the only property here with a setter, so a handler can write a value back
		/// through the args.
		/// </summary>
		public bool Accept { get { return _Accept; }  set { _Accept = value; } }
	}
}
