/*
 * Passes Data with its HashAlgorithm, OperationId and Pars to a handler, all as read-only strings,
 * and collects the handler's result in SignedData, the one writable property.
 */
using System;

namespace nsoftware.ZalreNo {
	public class OcspserverExternalSignEventArgs : System.EventArgs {
	

		internal string Charset;
		


		
		/// <summary>
		/// Unlike the other event types here, the connection number is a string, not a long.
		/// </summary>
		internal string _ConnectionID;
		
		internal string _OperationId;
		
		internal string _HashAlgorithm;
		
		internal string _Pars;
		
		internal string _Data;
		
		internal string _SignedData;
        

        public string ConnectionID {
			get { return _ConnectionID; }
		}
		

        public string OperationId {
			get { return _OperationId; }
		}
		

        public string HashAlgorithm {
			get { return _HashAlgorithm; }
		}
		

        public string Pars {
			get { return _Pars; }
		}
		

        public string Data {
			get { return _Data; }
		}
		

        public string SignedData {
			get { return _SignedData; }
			set { _SignedData = value; }
		}
		

		public OcspserverExternalSignEventArgs() {
		}

	}

}
