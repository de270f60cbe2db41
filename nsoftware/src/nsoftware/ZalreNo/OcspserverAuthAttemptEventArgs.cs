/*
 * Passes a connection number, user name and password to a handler, and takes back the handler's
 * decision through Allow, the only settable property.
 */
using System;

namespace nsoftware.ZalreNo {
	public class OcspserverAuthAttemptEventArgs : System.EventArgs {
	

		internal string Charset;
		


		
		internal long _ConnectionID;
		
		internal string _Username;
		
		internal string _Password;
		
		/// <summary>
		/// Starts as false, the default for bool, unless assigned.
		/// </summary>
		internal bool _Allow;
        

        public long ConnectionID {
			get { return _ConnectionID; }
		}
		

        public string Username {
			get { return _Username; }
		}
		

        public string Password {
			get { return _Password; }
		}
		

        public bool Allow {
			get { return _Allow; }
			set { _Allow = value; }
		}
		

		public OcspserverAuthAttemptEventArgs() {
		}

	}

}
