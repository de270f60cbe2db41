/*
 * Defines the exception type for this server, and each constructor passes its arguments straight
 * to ZalreNoException.
 */
using System;

namespace nsoftware.ZalreNo {
    [Serializable]
    public class ZalreNoSamlspserverException : ZalreNoException {
        public ZalreNoSamlspserverException() : base() {  }
        public ZalreNoSamlspserverException(string msg) : base(msg) {  }
        public ZalreNoSamlspserverException(string msg, Exception e) : base(msg, e) {  }

        /// <summary>
        /// This internal overload wraps an sbx200m value for the base constructor, and code outside
        /// the assembly can't call it.
        /// </summary>
        internal ZalreNoSamlspserverException(sbx200m e) : base(e) {  }
    }
    
}
