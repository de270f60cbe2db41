/*
 * Passes handlers the id of the connection whose session closed, as a read-only long.
 */
using System;

namespace nsoftware.ZalreNo {

	public class SamlspserverSessionClosedEventArgs : EventArgs {
        internal string Charset;

        internal long _ConnectionID;
		public long ConnectionID { get { return _ConnectionID; } }
	}
}
