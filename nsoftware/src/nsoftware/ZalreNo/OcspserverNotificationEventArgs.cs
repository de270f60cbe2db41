/*
 * Carries an event identifier and a parameter, both read-only strings, with no connection number,
 * unlike every other type here.
 */
using System;

namespace nsoftware.ZalreNo {
	public class OcspserverNotificationEventArgs : System.EventArgs {
	

		internal string Charset;
		


		
		internal string _EventID;
		
		internal string _EventParam;
        

        public string EventID {
			get { return _EventID; }
		}
		

        public string EventParam {
			get { return _EventParam; }
		}
		

		public OcspserverNotificationEventArgs() {
		}

	}

}
