/*
 * Exposes only the number of the connection concerned, read-only, set through an internal field.
 */
using System;

namespace nsoftware.ZalreNo {
	public class OcspserverDisconnectEventArgs : System.EventArgs {
	

		internal string Charset;
		


		
		internal long _ConnectionID;
        

        public long ConnectionID {
			get { return _ConnectionID; }
		}
		

		public OcspserverDisconnectEventArgs() {
		}

	}

}
