/*
 * Declares XAdES event signatures and a validity enum. Retrieve events pass a URI and a reference
 * object, and the handler returns the fetched CRL, certificate or OCSP response by ref together
 * with a ReleaseObj flag. Store events take the object and return a URI by ref. Certificate
 * validation comes as a before and after pair, and timestamp validation as a start and result
 * pair.
 */
using System;
namespace SBXMLAdESIntf
{
	public delegate void TSBXAdESAfterCertificateValidateEvent(Object Sender, SBX509.TElX509Certificate Cert, SBCertValidator.TElX509CertificateValidator CertValidator, SBX509.TSBCertificateValidity Validity, int Reason);
	public delegate void TSBXAdESBeforeCertificateValidateEvent(Object Sender, SBX509.TElX509Certificate Cert, SBCertValidator.TElX509CertificateValidator CertValidator);
	public delegate void TSBXAdESBeforeSaveUnsignedPropertyEvent(Object Sender, SBXMLAdES.TElXMLAdESElement Element);
	public delegate void TSBXAdESCertificateNeededEvent(Object Sender, SBCustomCertStorage.TElCertificateLookup Lookup, ref SBX509.TElX509Certificate Cert);
	/// <summary>
	/// CRL and ReleaseObj are both ref, so a handler sets the object and the flag in the same call.
	/// </summary>
	public delegate void TSBXAdESRetrieveCRLEvent(Object Sender, string URI, SBXMLAdES.TElXMLCRLRef CRLRef, ref SBCRL.TElAbstractCRL CRL, ref bool ReleaseObj);
	public delegate void TSBXAdESRetrieveCertificateEvent(Object Sender, string URI, SBXMLAdES.TElXMLCertID CertID, ref SBX509.TElX509Certificate Cert, ref bool ReleaseObj);
	public delegate void TSBXAdESRetrieveCertificateV2Event(Object Sender, string URI, SBXMLAdES.TElXMLCertIDV2 CertID, ref SBX509.TElX509Certificate Cert, ref bool ReleaseObj);
	public delegate void TSBXAdESRetrieveOCSPResponseEvent(Object Sender, string URI, SBXMLAdES.TElXMLOCSPRef OCSPRef, ref SBOCSPClient.TElOCSPResponse OCSPResponse, ref bool ReleaseObj);
	public delegate void TSBXAdESStoreCRLEvent(Object Sender, SBCRL.TElAbstractCRL CRL, ref string URI);
	public delegate void TSBXAdESStoreCertificateEvent(Object Sender, SBX509.TElX509Certificate Cert, ref string URI);
	public delegate void TSBXAdESStoreOCSPResponseEvent(Object Sender, SBOCSPClient.TElOCSPResponse OCSPResponse, ref string URI);
	public delegate void TSBXAdESTimestampValidationResultEvent(Object Sender, SBTSPClient.TElClientTSPInfo TSPInfo, int TimestampType, bool SignatureValid, SBX509.TSBCertificateValidity ChainValidity, int ChainReason);
	/// <summary>
	/// ValidateSignature and ValidateChain are ref, so a start handler can change either choice
	/// independently.
	/// </summary>
	public delegate void TSBXAdESTimestampValidationStartEvent(Object Sender, SBTSPClient.TElClientTSPInfo TSPInfo, int TimestampType, ref bool ValidateSignature, ref bool ValidateChain);
	public enum TSBXAdESValidity : int
	{
		/// <summary>
		/// xsvInvalid is 0, so a default value of this enum reads as invalid.
		/// </summary>
		xsvInvalid = 0,
		xsvIncomplete = 1,
		xsvValid = 2
	}
}
