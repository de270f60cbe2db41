/*
 * Holds the event arguments for the storage events: Certificatestorage's Fire methods fill the
 * internal fields, and handlers read them through properties. Only the password arguments accept
 * writes, and FirePasswordNeeded copies those values back into its caller's arrays. The intercept
 * arguments expose Charset as a settable property, while the other types keep it as an internal
 * field.
 */
using nsoftware.ZalreNo;
using System;
namespace nsoftware.ZalreNo {
      #region EventArgs

      #region OnError
      public class CertificatestorageErrorEventArgs : EventArgs {
        /// <summary>
        /// Set by FireError, but left null on the args built inside the handler-failure paths of
        /// the other Fire methods.
        /// </summary>
        internal string Charset = null;
      
        internal int _ErrorCode;
      
        internal string _Description;
      
        public int ErrorCode {
          get { return _ErrorCode; }
        }
      
        public string Description {
          get { return _Description; }
        }
      }
      #endregion
      #region OnNotification
      public class CertificatestorageNotificationEventArgs : EventArgs {
        internal string Charset = null;
      
        internal string _EventID;
      
        internal string _EventParam;
      
        public string EventID {
          get { return _EventID; }
        }
      
        public string EventParam {
          get { return _EventParam; }
        }
      }
      #endregion
      #region OnPasswordNeeded
      public class CertificatestoragePasswordNeededEventArgs : EventArgs {
        internal string Charset = null;
      
        internal string _NeededFor;
      
        internal string _Password;
      
        internal bool _Cancel;
      
        public string NeededFor {
          get { return _NeededFor; }
        }
      
        /// <summary>
        /// Writable so a handler can supply the password; the value is read back after the handler
        /// returns or throws.
        /// </summary>
        public string Password {
          get { return _Password; }
          set { _Password = value; }
        }
      
        public bool Cancel {
          get { return _Cancel; }
          // Setting this to true is passed back to the caller through cancel[0].
          set { _Cancel = value; }
        }
      }
      #endregion
      #region OnSupercoreIntercept
      public class CertificatestorageSupercoreInterceptEventArgs : EventArgs {
        internal string _charset;
        internal int _opId;
        internal string _id;
        internal object _obj;
        public int OpId {
          get { return _opId; }
        }
        public string Id {
          get { return _id; }
        }
        public object Obj {
          get { return _obj; }
        }
        public string Charset {
          get { return _charset; }
          set { _charset = value; }
        }
      }
      #endregion
      #endregion
}
