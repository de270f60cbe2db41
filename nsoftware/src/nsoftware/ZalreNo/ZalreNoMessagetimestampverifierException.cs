using System;
using System.ComponentModel.Design;
using logger_mnet = nsoftware.ZalreNo;

namespace nsoftware.ZalreNo {
	#region Exceptions
	
	/////<summary>This is the ZalreNo exception class</summary>
	[Serializable]
	public class ZalreNoMessagetimestampverifierException : ZalreNoException {
		/////<summary>This constructor creates a ZalreNo exception without message and code</summary>
		public ZalreNoMessagetimestampverifierException() : base() {}

		/////<summary>This constructor creates a ZalreNo exception with specified message without specified code</summary>
		/////<param name="msg">This is the message that is set for this exception</param>
		public ZalreNoMessagetimestampverifierException(string msg) : base(msg) {}

		/////<summary>This constructor creates a ZalreNo exception with specified message without specified code</summary>
		/////<param name="msg">This is the message that is set for this exception</param>
		/////<param name="e">This is the exception if any happened inside</param>
		public ZalreNoMessagetimestampverifierException(string msg, Exception e) : base(msg, e) {}

		/// <summary>
		/// Internal, so only library code can wrap an sbx200m in this exception type.
		/// </summary>
		internal ZalreNoMessagetimestampverifierException(sbx200m e) : base(e) {}
	}
	#endregion

}
