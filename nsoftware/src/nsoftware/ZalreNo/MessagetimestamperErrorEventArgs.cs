/*
 * Carries an error code and description to error handlers; the fields are internal so only this
 * assembly fills them, and handlers read them through get-only properties.
 */
using System;
using nsoftware.ZalreNo;

namespace nsoftware.ZalreNo {
    public class MessagetimestamperErrorEventArgs : EventArgs {
		#region Constructors

        public MessagetimestamperErrorEventArgs() { }

		#endregion
		
		#region Event Arg Properties
        internal string Charset;

        internal int _ErrorCode;
        public int ErrorCode {
			get {
				return _ErrorCode;
			}
        }

        internal string _Description;
        public string Description {
			get {
				return _Description;
			}
        }
		#endregion
	}
}
