/*
 * Exception raised by Hashfunction members; its internal constructor wraps the sbx200m that
 * Hashfunction catches and rethrows.
 */
using System;

namespace nsoftware.ZalreNo {
	[Serializable]
	public class ZalreNoHashfunctionException : ZalreNoException {
		public ZalreNoHashfunctionException() : base() {
		}

		public ZalreNoHashfunctionException(string msg) : base(msg) {
		}

		public ZalreNoHashfunctionException(string msg, Exception e) : base(msg,e) {
		}

		internal ZalreNoHashfunctionException(sbx200m e) : base(e) {
		}
	}
}
