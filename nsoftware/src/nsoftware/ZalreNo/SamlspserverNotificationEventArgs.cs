/*
 * Passes a notification's event id and parameter string to handlers, both read-only and set
 * through internal fields.
 */
using System;

namespace nsoftware.ZalreNo {

	public class SamlspserverNotificationEventArgs : EventArgs {
        internal string Charset;

        internal string _EventID;
		internal string _EventParam;
		public string EventID { get { return _EventID; } }
		public string EventParam { get { return _EventParam; } }
	}
}
