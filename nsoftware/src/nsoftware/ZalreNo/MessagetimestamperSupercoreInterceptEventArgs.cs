using System;
using nsoftware.ZalreNo;

namespace nsoftware.ZalreNo {
    /// <summary>
    /// Carries an operation number, an identifier and an object to intercept handlers through
    /// get-only properties. Unlike the other event args, Charset here is a public read-write
    /// property over _charset, so a handler can read it and also replace it.
    /// </summary>
    public class MessagetimestamperSupercoreInterceptEventArgs : EventArgs {
		#region Constructors

        internal string _charset;
        public MessagetimestamperSupercoreInterceptEventArgs() { }

		#endregion
		
		#region Event Arg Properties
        internal int _opId;
        public int OpId {
			get {
				return _opId;
			}
        }

        internal string _id;
        public string Id {
			get {
				return _id;
			}
        }

        internal object _obj;
        public object Obj {
			get {
				return _obj;
			}
        }

        public string Charset {
            get {
                return _charset;
            }
            set {
                _charset = value;
            }
        }
		#endregion

	}
}
