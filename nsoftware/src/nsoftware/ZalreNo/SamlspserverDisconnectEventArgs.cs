/*
 * Passes the id of a disconnected connection to handlers as a read-only long.
 */
using System;

namespace nsoftware.ZalreNo {

	public class SamlspserverDisconnectEventArgs : EventArgs {
        internal string Charset;

        internal long _ConnectionID;
		public long ConnectionID { get { return _ConnectionID; } }
	}
}
