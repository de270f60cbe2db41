/*
 * Carries an event ID and its parameter to notification handlers; internal fields are filled by
 * this assembly and exposed read-only, while Charset has no public accessor.
 */
using System;
using nsoftware.ZalreNo;

namespace nsoftware.ZalreNo {
    public class MessagetimestamperNotificationEventArgs : EventArgs {
		#region Constructors

        public MessagetimestamperNotificationEventArgs() { }

		#endregion
		
		#region Event Arg Properties
        internal string Charset;

        internal string _EventID;
        public string EventID {
			get {
				return _EventID;
			}
        }

        internal string _EventParam;
        public string EventParam {
			get {
				return _EventParam;
			}
        }
		#endregion
	}
}
