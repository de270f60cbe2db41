/*
 * Defines the server-side exception type, deriving from ZalreNoException, with standard
 * constructors plus an internal one taking an sbx200m.
 */
using System;

namespace nsoftware.ZalreNo {
	[Serializable()]
	public class ZalreNoTlsserverException: ZalreNoException {

		public ZalreNoTlsserverException() : base() {
		}

		public ZalreNoTlsserverException(string msg) : base(msg) {
		}

		public ZalreNoTlsserverException(string msg, Exception e) : base(msg, e) {
		}

		internal ZalreNoTlsserverException(sbx200m e) : base(e) {
		}
	}


}
