/*
 * Wraps errors in an exception whose inner exception skips past any chain of sbx200m instances,
 * and whose Code comes from a passed sbx200m or otherwise stays -1.
 */
using nsoftware.ZalreNo;
using System;

namespace nsoftware.ZalreNo
{
    public class ZalreNoException: Exception
    {
        private static Exception GetOriginalException(Exception e)
        {
            // For example, an sbx200m whose InnerException is an IOException yields that
            // IOException, while a chain made only of sbx200m ends at null.
            while (e != null && e is sbx200m)
                e = e.InnerException;
            return e;
        }

        public ZalreNoException() : base()
        {

        }
        public ZalreNoException(string msg): this(msg, null)
        {
        }

        internal ZalreNoException(sbx200m e): this(e.b(), e)
        {
        }

        public ZalreNoException(string msg, Exception e) : base(msg, GetOriginalException(e))
        {
            if (e != null && e is sbx200m)
            {
                code = ((sbx200m)e).a();
            }
        }

        private int code = -1;

        ///<summary>
        ///	Error code.
        ///</summary>
        public int Code
        {
            get
            {
                return code;
            }
        }
    }
}
