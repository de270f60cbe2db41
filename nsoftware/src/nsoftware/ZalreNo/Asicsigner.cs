/*
 * Defines the argument objects handed to event handlers: six classes, each deriving from EventArgs
 * and holding its values in internal fields that only code in this assembly can write. Public
 * properties expose those fields. Most properties are get-only, so a handler can read them but not
 * change them. SignedData, the three URI properties and Accept also have setters, and these are
 * the only way a handler can put a value back into the object it received. Each class also has an
 * internal Charset field with no matching public property.
 */
namespace nsoftware.ZalreNo
{
    using System;

    /// <include file='AxDocs/ExternalSignEventArgs.xml' path='docs/type[@name="AsicsignerExternalSignEventArgs"]/*'/>
    public class AsicsignerExternalSignEventArgs : EventArgs
    {
        /// <summary>
        /// Charset has no property, so code outside this assembly can neither read nor set it.
        /// </summary>
        internal string Charset;
        internal string _OperationId;
        internal string _HashAlgorithm;
        internal string _Pars;
        internal string _Data;
        /// <summary>
        /// No constructor or initializer assigns _SignedData, so it stays null until assembly code
        /// sets the field or a handler uses the SignedData setter.
        /// </summary>
        internal string _SignedData;

        /// <include file='AxDocs/ExternalSignEventArgs.xml' path='docs/type[@name="AsicsignerExternalSignEventArgs"]/property[@name="OperationId"]/*'/> 
        public string OperationId
        {
            get { return _OperationId; }
        }

        /// <include file='AxDocs/ExternalSignEventArgs.xml' path='docs/type[@name="AsicsignerExternalSignEventArgs"]/property[@name="HashAlgorithm"]/*'/> 
        public string HashAlgorithm
        {
            get { return _HashAlgorithm; }
        }

        /// <include file='AxDocs/ExternalSignEventArgs.xml' path='docs/type[@name="AsicsignerExternalSignEventArgs"]/property[@name="Pars"]/*'/> 
        public string Pars
        {
            get { return _Pars; }
        }

        /// <include file='AxDocs/ExternalSignEventArgs.xml' path='docs/type[@name="AsicsignerExternalSignEventArgs"]/property[@name="Data"]/*'/> 
        public string Data
        {
            get { return _Data; }
        }

        /// <include file='AxDocs/ExternalSignEventArgs.xml' path='docs/type[@name="AsicsignerExternalSignEventArgs"]/property[@name="SignedData"]/*'/> 
        public string SignedData
        {
            get { return _SignedData; }
            // The setter stores the handler's string exactly as given, with no check, so null or
            // an empty string is kept as is.
            set { _SignedData = value; }
        }

    }

    /// <include file='AxDocs/AsicsignerNotificationEventArgs.xml' path='docs/type[@name="AsicsignerNotificationEventArgs"]/*'/>
    public class AsicsignerNotificationEventArgs : EventArgs
    {
        internal string Charset;
        internal string _EventID;
        internal string _EventParam;

        /// <include file='AxDocs/AsicsignerNotificationEventArgs.xml' path='docs/type[@name="AsicsignerNotificationEventArgs"]/property[@name="EventID"]/*'/> 
        public string EventID
        {
            get { return _EventID; }
        }

        /// <include file='AxDocs/AsicsignerNotificationEventArgs.xml' path='docs/type[@name="AsicsignerNotificationEventArgs"]/property[@name="EventParam"]/*'/> 
        public string EventParam
        {
            get { return _EventParam; }
        }

    }

    /// <include file='AxDocs/StoreCertificateEventArgs.xml' path='docs/type[@name="AsicsignerStoreCertificateEventArgs"]/*'/>
    public class AsicsignerStoreCertificateEventArgs : EventArgs
    {
        internal string Charset;
        /// <summary>
        /// _Cert, like _CRL and _OCSPResponse below, is filled only by assembly code and stays null
        /// if that code never assigns it.
        /// </summary>
        internal byte[] _Cert;
        internal string _URI;

        /// <include file='AxDocs/StoreCertificateEventArgs.xml' path='docs/type[@name="AsicsignerStoreCertificateEventArgs"]/property[@name="Cert"]/*'/> 
        public byte[] Cert
        {
            // The getter returns the field's own array, not a copy, so a handler that changes its
            // elements changes the bytes this object holds.
            get { return _Cert; }
        }

        /// <include file='AxDocs/StoreCertificateEventArgs.xml' path='docs/type[@name="AsicsignerStoreCertificateEventArgs"]/property[@name="URI"]/*'/> 
        public string URI
        {
            get { return _URI; }
            // A handler can replace URI with any string, null included. The value lands in the
            // internal field, where assembly code can read it back after the handler returns.
            set { _URI = value; }
        }

    }

    /// <include file='AxDocs/StoreCRLEventArgs.xml' path='docs/type[@name="AsicsignerStoreCRLEventArgs"]/*'/>
    public class AsicsignerStoreCRLEventArgs : EventArgs
    {
        internal string Charset;
        internal byte[] _CRL;
        internal string _URI;

        /// <include file='AxDocs/StoreCRLEventArgs.xml' path='docs/type[@name="AsicsignerStoreCRLEventArgs"]/property[@name="CRL"]/*'/> 
        public byte[] CRL
        {
            // The getter returns the stored array itself, so any edit to its elements is seen by
            // every holder of this object.
            get { return _CRL; }
        }

        /// <include file='AxDocs/StoreCRLEventArgs.xml' path='docs/type[@name="AsicsignerStoreCRLEventArgs"]/property[@name="URI"]/*'/> 
        public string URI
        {
            get { return _URI; }
            // This setter works like the one in the certificate class: any value, null included,
            // is written straight to _URI.
            set { _URI = value; }
        }

    }

    /// <include file='AxDocs/StoreOCSPResponseEventArgs.xml' path='docs/type[@name="AsicsignerStoreOCSPResponseEventArgs"]/*'/>
    public class AsicsignerStoreOCSPResponseEventArgs : EventArgs
    {
        internal string Charset;
        internal byte[] _OCSPResponse;
        internal string _URI;

        /// <include file='AxDocs/StoreOCSPResponseEventArgs.xml' path='docs/type[@name="AsicsignerStoreOCSPResponseEventArgs"]/property[@name="OCSPResponse"]/*'/> 
        public byte[] OCSPResponse
        {
            // The getter returns the same array reference each time, with no copy, so element
            // changes persist in this object.
            get { return _OCSPResponse; }
        }

        /// <include file='AxDocs/StoreOCSPResponseEventArgs.xml' path='docs/type[@name="AsicsignerStoreOCSPResponseEventArgs"]/property[@name="URI"]/*'/> 
        public string URI
        {
            get { return _URI; }
            // The setter writes the handler's value straight into the internal field, where
            // assembly code can read it.
            set { _URI = value; }
        }

    }

    /// <include file='AxDocs/TLSCertValidateEventArgs.xml' path='docs/type[@name="AsicsignerTLSCertValidateEventArgs"]/*'/>
    public class AsicsignerTLSCertValidateEventArgs : EventArgs
    {
        internal string Charset;
        internal string _ServerHostname;
        internal string _ServerIP;
        /// <summary>
        /// _Accept is a bool field with no initializer, so it starts as false unless assembly code
        /// sets it first. A handler that never touches Accept therefore leaves it false in that
        /// case.
        /// </summary>
        internal bool _Accept;

        /// <include file='AxDocs/TLSCertValidateEventArgs.xml' path='docs/type[@name="AsicsignerTLSCertValidateEventArgs"]/property[@name="ServerHostname"]/*'/> 
        public string ServerHostname
        {
            get { return _ServerHostname; }
        }

        /// <include file='AxDocs/TLSCertValidateEventArgs.xml' path='docs/type[@name="AsicsignerTLSCertValidateEventArgs"]/property[@name="ServerIP"]/*'/> 
        public string ServerIP
        {
            get { return _ServerIP; }
        }

        /// <include file='AxDocs/TLSCertValidateEventArgs.xml' path='docs/type[@name="AsicsignerTLSCertValidateEventArgs"]/property[@name="Accept"]/*'/> 
        public bool Accept
        {
            get { return _Accept; }
            // Setting Accept is how a handler records its decision. The value is kept only in
            // _Accept, which code in this assembly can read directly.
            set { _Accept = value; }
        }

    }
}
