/*
 * Defines the exception thrown for OfficeQuickSigner errors, with the usual public constructors
 * plus an internal one that wraps an sbx200m.
 */
using System;
using nsoftware.ZalreNo;

namespace nsoftware.ZalreNo {
    ///<summary>ZalreNoOfficequicksignerException is the exception thrown by the OfficeQuickSigner class.</summary>
    [Serializable]
    public class ZalreNoOfficequicksignerException : ZalreNoException {
        public ZalreNoOfficequicksignerException(): base() { }
        public ZalreNoOfficequicksignerException(String msg) : base(msg) { }
        public ZalreNoOfficequicksignerException(String msg, Exception e) : base(msg, e) { }
        /// <summary>
        /// Only code in this assembly can call this overload; the sbx200m goes to the
        /// ZalreNoException base unchanged.
        /// </summary>
        internal ZalreNoOfficequicksignerException(sbx200m e) : base(e) { }
    }
}
