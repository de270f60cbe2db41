/*
 * Gives handlers read-only details of a new connection, namely its numeric id, remote address and
 * port, which the raising code fills in through internal fields.
 */
using System;

namespace nsoftware.ZalreNo {

	public class SamlspserverConnectEventArgs : EventArgs {
        internal string Charset;

        internal long _ConnectionId;
		internal string _RemoteAddress;
		internal int _RemotePort;
		public long ConnectionId { get { return _ConnectionId; } }
		public string RemoteAddress { get { return _RemoteAddress; } }
		public int RemotePort { get { return _RemotePort; } }
	}
}
