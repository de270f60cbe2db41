/*
 * Read-only record of a connection's number, remote address and remote port; only code in this
 * assembly can fill the internal fields behind the getters.
 */
using System;

namespace nsoftware.ZalreNo {
	public class OcspserverConnectEventArgs : System.EventArgs {
	

		internal string Charset;
		


		
		internal long _ConnectionID;
		
		internal string _RemoteAddress;
		
		internal int _RemotePort;
        

        public long ConnectionID {
			get { return _ConnectionID; }
		}
		

        public string RemoteAddress {
			get { return _RemoteAddress; }
		}
		

        public int RemotePort {
			get { return _RemotePort; }
		}
		

		public OcspserverConnectEventArgs() {
		}

	}

}
