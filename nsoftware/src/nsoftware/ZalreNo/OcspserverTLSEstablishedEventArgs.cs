/*
 * Exposes only a read-only connection number, filled through an internal field by code in this
 * assembly.
 */
using System;

namespace nsoftware.ZalreNo {
	public class OcspserverTLSEstablishedEventArgs : System.EventArgs {
	

		internal string Charset;
		


		
		internal long _ConnectionID;
        

        public long ConnectionID {
			get { return _ConnectionID; }
		}
		

		public OcspserverTLSEstablishedEventArgs() {
		}

	}

}
