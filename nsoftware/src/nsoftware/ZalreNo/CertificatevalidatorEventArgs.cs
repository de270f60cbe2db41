/*
 * Holds the argument types for the validator's events, each a plain holder: the fields are
 * internal, so code outside the assembly cannot fill them, and handlers read them through get-only
 * properties. Apart from Charset on the intercept arguments, the only writable property is Accept
 * on the TLS validation arguments. Several types share a shape, such as Cert, CACert and Location
 * for the CRL and OCSP download events. Each is still a separate class, so a handler written for
 * one cannot take another's arguments.
 */
using nsoftware.ZalreNo;
using System;
namespace nsoftware.ZalreNo {
      #region EventArgs
      #region OnTLSCertValidate
      public class CertificatevalidatorTLSCertValidateEventArgs : EventArgs {
        /// <summary>
        /// Left null unless the raising code assigns it; no property exposes it to handlers.
        /// </summary>
        internal string Charset = null;
      
        internal string _ServerHostname;
      
        internal string _ServerIP;
      
        /// <summary>
        /// Starts as false, the default for bool, unless the raising code sets it before the
        /// handler runs.
        /// </summary>
        internal bool _Accept;
      
        public string ServerHostname {
          get { return _ServerHostname; }
        }
      
        public string ServerIP {
          get { return _ServerIP; }
        }
      
        public bool Accept {
          get { return _Accept; }
          // The setter lets a handler replace the value the raising code placed in _Accept.
          set { _Accept = value; }
        }
      }
      #endregion
      #region OnSupercoreIntercept
      /// <summary>
      /// Same layout as CertificatestorageSupercoreInterceptEventArgs but a distinct type; Charset
      /// here is a public read-write property backed by _charset rather than an internal field.
      /// </summary>
      public class CertificatevalidatorSupercoreInterceptEventArgs : EventArgs {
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
      #region AfterCertificateValidation
      /// <summary>
      /// Carries the certificate and CACert alongside the two integer results;
      /// AfterCertificateProcessing has the same results but no CACert.
      /// </summary>
      public class CertificatevalidatorAfterCertificateValidationEventArgs : EventArgs {
        internal string Charset = null;
      
        internal string _Cert;
      
        internal string _CACert;
      
        /// <summary>
        /// Validity and ValidationDetails are passed to handlers unchanged; this class gives them
        /// no range or meaning of its own.
        /// </summary>
        internal int _Validity;
      
        internal int _ValidationDetails;
      
        public string Cert {
          get { return _Cert; }
        }
      
        public string CACert {
          get { return _CACert; }
        }
      
        public int Validity {
          get { return _Validity; }
        }
      
        public int ValidationDetails {
          get { return _ValidationDetails; }
        }
      }
      #endregion
      #region CACertificateDownloaded
      /// <summary>
      /// Has Cert and Location only, with no CACert, matching BeforeCACertificateDownload.
      /// </summary>
      public class CertificatevalidatorCACertificateDownloadedEventArgs : EventArgs {
        internal string Charset = null;
      
        internal string _Cert;
      
        internal string _Location;
      
        public string Cert {
          get { return _Cert; }
        }
      
        public string Location {
          get { return _Location; }
        }
      }
      #endregion
      #region BeforeCACertificateDownload
      public class CertificatevalidatorBeforeCACertificateDownloadEventArgs : EventArgs {
        internal string Charset = null;
      
        internal string _Cert;
      
        internal string _Location;
      
        public string Cert {
          get { return _Cert; }
        }
      
        public string Location {
          get { return _Location; }
        }
      }
      #endregion
      #region BeforeCertificateValidation
      /// <summary>
      /// Same pair of strings as AfterCertificateValidation, without the integer results.
      /// </summary>
      public class CertificatevalidatorBeforeCertificateValidationEventArgs : EventArgs {
        internal string Charset = null;
      
        internal string _Cert;
      
        internal string _CACert;
      
        public string Cert {
          get { return _Cert; }
        }
      
        public string CACert {
          get { return _CACert; }
        }
      }
      #endregion
      #region BeforeCRLDownload
      /// <summary>
      /// Shares the Cert, CACert and Location shape with BeforeOCSPDownload, CRLDownloaded and
      /// OCSPDownloaded.
      /// </summary>
      public class CertificatevalidatorBeforeCRLDownloadEventArgs : EventArgs {
        internal string Charset = null;
      
        internal string _Cert;
      
        internal string _CACert;
      
        internal string _Location;
      
        public string Cert {
          get { return _Cert; }
        }
      
        public string CACert {
          get { return _CACert; }
        }
      
        public string Location {
          get { return _Location; }
        }
      }
      #endregion
      #region BeforeOCSPDownload
      public class CertificatevalidatorBeforeOCSPDownloadEventArgs : EventArgs {
        internal string Charset = null;
      
        internal string _Cert;
      
        internal string _CACert;
      
        internal string _Location;
      
        public string Cert {
          get { return _Cert; }
        }
      
        public string CACert {
          get { return _CACert; }
        }
      
        public string Location {
          get { return _Location; }
        }
      }
      #endregion
      #region CACertificateNeeded
      /// <summary>
      /// Holds only Cert; no member lets a handler hand a certificate back through these arguments.
      /// </summary>
      public class CertificatevalidatorCACertificateNeededEventArgs : EventArgs {
        internal string Charset = null;
      
        internal string _Cert;
      
        public string Cert {
          get { return _Cert; }
        }
      }
      #endregion
      #region AfterCertificateProcessing
      /// <summary>
      /// Fields are identical to those of BeforeCertificateProcessing; the two are told apart only
      /// by their type.
      /// </summary>
      public class CertificatevalidatorAfterCertificateProcessingEventArgs : EventArgs {
        internal string Charset = null;
      
        internal string _Cert;
      
        internal int _Validity;
      
        internal int _ValidationDetails;
      
        public string Cert {
          get { return _Cert; }
        }
      
        public int Validity {
          get { return _Validity; }
        }
      
        public int ValidationDetails {
          get { return _ValidationDetails; }
        }
      }
      #endregion
      #region BeforeCertificateProcessing
      public class CertificatevalidatorBeforeCertificateProcessingEventArgs : EventArgs {
        internal string Charset = null;
      
        internal string _Cert;
      
        internal int _Validity;
      
        internal int _ValidationDetails;
      
        public string Cert {
          get { return _Cert; }
        }
      
        public int Validity {
          get { return _Validity; }
        }
      
        public int ValidationDetails {
          get { return _ValidationDetails; }
        }
      }
      #endregion
      #region CRLDownloaded
      public class CertificatevalidatorCRLDownloadedEventArgs : EventArgs {
        internal string Charset = null;
      
        internal string _Cert;
      
        internal string _CACert;
      
        internal string _Location;
      
        public string Cert {
          get { return _Cert; }
        }
      
        public string CACert {
          get { return _CACert; }
        }
      
        public string Location {
          get { return _Location; }
        }
      }
      #endregion
      #region CRLNeeded
      /// <summary>
      /// Holds Cert and CACert with no writable member, so a handler cannot return a CRL through
      /// these arguments.
      /// </summary>
      public class CertificatevalidatorCRLNeededEventArgs : EventArgs {
        internal string Charset = null;
      
        internal string _Cert;
      
        internal string _CACert;
      
        public string Cert {
          get { return _Cert; }
        }
      
        public string CACert {
          get { return _CACert; }
        }
      }
      #endregion
      #region Error
      /// <summary>
      /// Same members as CertificatestorageErrorEventArgs but a separate type, so storage and
      /// validator error handlers are not interchangeable.
      /// </summary>
      public class CertificatevalidatorErrorEventArgs : EventArgs {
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
      #region Notification
      /// <summary>
      /// Mirrors CertificatestorageNotificationEventArgs member for member, again as its own type.
      /// </summary>
      public class CertificatevalidatorNotificationEventArgs : EventArgs {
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
      #region OCSPDownloaded
      /// <summary>
      /// Matches CRLDownloaded field for field, with all three strings read-only to handlers.
      /// </summary>
      public class CertificatevalidatorOCSPDownloadedEventArgs : EventArgs {
        internal string Charset = null;
      
        internal string _Cert;
      
        internal string _CACert;
      
        internal string _Location;
      
        public string Cert {
          get { return _Cert; }
        }
      
        public string CACert {
          get { return _CACert; }
        }
      
        public string Location {
          get { return _Location; }
        }
      }
      #endregion
      #endregion
}
