/*
 * Exposes only the connection number, read-only, set through an internal field by code in this
 * assembly.
 */
using System;

namespace nsoftware.ZalreNo {
	public class OcspserverTLSShutdownEventArgs : System.EventArgs {
	

		internal string Charset;
		


		
		internal long _ConnectionID;
        

        public long ConnectionID {
			get { return _ConnectionID; }
		}
		

		public OcspserverTLSShutdownEventArgs() {
		}

	}

}
