using System;

namespace nsoftware.ZalreNo {
	/// <summary>
	/// Exception for timestamper errors; the public constructors mirror the base ones, while the
	/// internal one wraps an sbx200m and is reachable only inside this assembly.
	/// </summary>
	[Serializable]
	public class ZalreNoMessagetimestamperException : ZalreNoException {
        public ZalreNoMessagetimestamperException() : base() {}

		public ZalreNoMessagetimestamperException(string msg) : base(msg) { }

		public ZalreNoMessagetimestamperException(string msg, Exception e) : base(msg, e) { }

		internal ZalreNoMessagetimestamperException(sbx200m e) : base(e) { }

	}
}
