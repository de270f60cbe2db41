/*
 * Holds the event data classes for the OfficeQuickSigner events. Each keeps its values in internal
 * fields set from inside this assembly and exposes them through read-only properties.
 */
using System;
using nsoftware.ZalreNo;

namespace nsoftware.ZalreNo {
    using System;

    public class OfficequicksignerSupercoreInterceptEventArgs : EventArgs {
        /// <summary>
        /// Only this class exposes Charset as a public read-write property, backed by this field,
        /// so handlers may change it.
        /// </summary>
        internal string _charset;
        internal Int32   _opId;
        internal string _id;
        internal Object  _obj;
        public Int32 OpId { get { return _opId; } }
        public string Id { get { return _id; } }
        public Object Obj { get { return _obj; } }
        /// <summary>This property can be used to override the character set used when converting a string to a byte array.</summary>
        public string Charset { get { return _charset; } set { _charset = value; } }
    }

    public class OfficequicksignerErrorEventArgs : EventArgs {
        /// <summary>
        /// Here Charset is an internal field, not a property, so code outside this assembly cannot
        /// read or set it.
        /// </summary>
        internal string Charset;
        internal Int32   _ErrorCode;
        internal string _Description;
        public Int32 ErrorCode { get { return _ErrorCode; } }
        public string Description { get { return _Description; } }
    }

    public class OfficequicksignerExternalSignEventArgs : EventArgs {
        internal string Charset;
        internal string _OperationId;
        internal string _HashAlgorithm;
        internal string _Pars;
        internal string _Data;
        internal string _SignedData;
        public string OperationId { get { return _OperationId; } }
        public string HashAlgorithm { get { return _HashAlgorithm; } }
        public string Pars { get { return _Pars; } }
        public string Data { get { return _Data; } }
        /// <summary>
        /// Apart from the intercept Charset, SignedData is the only member in these classes that
        /// code outside this assembly can assign.
        /// </summary>
        public string SignedData { get { return _SignedData; } set { _SignedData = value; } }
    }

    public class OfficequicksignerNotificationEventArgs : EventArgs {
        internal string Charset;
        internal string _EventID;
        internal string _EventParam;
        public string EventID { get { return _EventID; } }
        public string EventParam { get { return _EventParam; } }
    }
}
