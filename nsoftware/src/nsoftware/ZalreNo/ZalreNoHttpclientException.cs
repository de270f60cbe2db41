/*
 * Derives from ZalreNoException with empty, message and message-plus-inner constructors, plus an
 * internal one wrapping an sbx200m.
 */
using System;

namespace nsoftware.ZalreNo {
	[Serializable]
	public class ZalreNoHttpclientException : ZalreNoException {
		public ZalreNoHttpclientException() : base() {
		}

		public ZalreNoHttpclientException(string msg) : base(msg) {
		}

		public ZalreNoHttpclientException(string msg, Exception e) : base(msg,e) {
		}

		internal ZalreNoHttpclientException(sbx200m e) : base(e) {
		}
	}
}
