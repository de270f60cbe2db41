/*
 * Hands a handler an error code and description for a connection, all read-only; this class spells
 * the key ConnectionId, not ConnectionID.
 */
using System;

namespace nsoftware.ZalreNo {
	public class OcspserverErrorEventArgs : System.EventArgs {
	

		internal string Charset;
		


		
		internal long _ConnectionId;
		
		internal int _ErrorCode;
		
		internal string _Description;
        

        public long ConnectionId {
			get { return _ConnectionId; }
		}
		

        public int ErrorCode {
			get { return _ErrorCode; }
		}
		

        public string Description {
			get { return _Description; }
		}
		

		public OcspserverErrorEventArgs() {
		}

	}

}
