/*
 * Passes a connection number and Identity to a handler, which can write back PSK and Ciphersuite;
 * both start as null, the default for string fields, until set.
 */
using System;

namespace nsoftware.ZalreNo {
	public class OcspserverTLSPSKEventArgs : System.EventArgs {
	

		internal string Charset;
		


		
		internal long _ConnectionID;
		
		internal string _Identity;
		
		internal string _PSK;
		
		internal string _Ciphersuite;
        

        public long ConnectionID {
			get { return _ConnectionID; }
		}
		

        public string Identity {
			get { return _Identity; }
		}
		

        public string PSK {
			get { return _PSK; }
			set { _PSK = value; }
		}
		

        public string Ciphersuite {
			get { return _Ciphersuite; }
			set { _Ciphersuite = value; }
		}
		

		public OcspserverTLSPSKEventArgs() {
		}

	}

}
