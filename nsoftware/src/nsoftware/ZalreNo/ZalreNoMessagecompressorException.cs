/*
 * Declares a serializable exception type derived from ZalreNoException, whose constructors hand
 * the message, inner exception or library error straight to the base class.
 */
using System;

namespace nsoftware.ZalreNo {
	/// <summary>
	/// Base exception class for MessageCompressor.
	/// </summary>
    [Serializable]
    public class ZalreNoMessagecompressorException : ZalreNoException
    {

        public ZalreNoMessagecompressorException()
        { }

        public ZalreNoMessagecompressorException(string msg) : base(msg) { }

        public ZalreNoMessagecompressorException(string msg, System.Exception e) : base(msg, e) { }

        /// <summary>
        /// Being internal, only code in this assembly can build one from an sbx200m error.
        /// </summary>
        internal ZalreNoMessagecompressorException(sbx200m e) : base(e) { }
    } /* ZalreNoMessagecompressorException */
}
