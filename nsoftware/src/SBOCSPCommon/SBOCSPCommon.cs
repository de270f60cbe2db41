/*
 * Declares OCSP events for checking one certificate's status, asking for a certificate, and
 * validating a signature.
 */
using System;
using System.Net.Sockets;
using SBUtils;

using SBUtils;
using SBASN1;
using SBSocket;
using SBUtilConstants;
using SBTypes;
using SBCryptoProv;
using SBSMIMECommon;
using SBOCSPCommon;
using SBHashFunction;
using SBRDN;
using SBOCSPClient;
using SBX509;
using SBASN1Tree;
using SBConstants;
using SBCustomCertStorage;

namespace SBOCSPCommon
{
	/// <summary>
	/// Inputs identify the certificate by byte-array hashes and serial; all five ref parameters
	/// return its status, reason and three times.
	/// </summary>
	public delegate void TSBCertificateOCSPCheckEvent(System.Object Sender, byte[] HashAlgOID, byte[] IssuerNameHash, byte[] IssuerKeyHash, byte[] CertificateSerial, ref short CertStatus, ref int Reason, ref DateTime RevocationTime, ref DateTime ThisUpdate, ref DateTime NextUpdate);
	public delegate void TSBOCSPCertificateNeededEvent(System.Object Sender, ref SBX509.TElX509Certificate Certificate);
	public delegate void TSBOCSPSignatureValidateEvent(System.Object Sender, ref bool Valid);
}
