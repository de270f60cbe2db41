/*
 * Passes handlers the connection id and username of a newly established session as read-only
 * values.
 */
using System;

namespace nsoftware.ZalreNo {

	public class SamlspserverSessionEstablishedEventArgs : EventArgs {
        internal string Charset;

        internal long _ConnectionID;
		internal string _Username;
		public long ConnectionID { get { return _ConnectionID; } }
		public string Username { get { return _Username; } }
	}
}
