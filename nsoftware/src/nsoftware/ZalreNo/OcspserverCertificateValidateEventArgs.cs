/*
 * Gives a handler a read-only connection number and takes back its verdict in Accept, the one
 * property it may set.
 */
using System;

namespace nsoftware.ZalreNo {
	public class OcspserverCertificateValidateEventArgs : System.EventArgs {
	

		internal string Charset;
		


		
		internal long _ConnectionID;
		
		internal bool _Accept;
        

        public long ConnectionID {
			get { return _ConnectionID; }
		}
		

        public bool Accept {
			get { return _Accept; }
			set { _Accept = value; }
		}
		

		public OcspserverCertificateValidateEventArgs() {
		}

	}

}
