/*
 * Declares the built-in KMIP server's event signatures. Each handler gets the long ConnectionId of
 * the requesting client. Before-events let it adjust inputs, and after-events report the new
 * object's UniqueIdentifier. Ref flags carry validate, reject or remove decisions back.
 */
using System;
using System.Net.Sockets;
using SBUtils;

using SBKMIPCommon;
using SBTypes;
using SBX509;
using SBPublicKeyCrypto;
using SBX509Ex;
using SBPKCS10;
using SBCustomCrypto;
using SBKMIPCommon;
using SBCertificateGenerator;
using SBCertificateValidator;
using SBPublicKeyCrypto;
using SBRSA;
using SBRSAProv;
using SBECC;
using SBDSA;
using SBCryptoProv;
using SBCMSConstants;
using SBKMIP;
using SBPublicKeyCryptoProv;
using SBASN1Tree;
using SBConstants;
using SBKMIPConstants;
using SBKMIPServer;
using SBCustomCertStorage;
using SBKMIPStorage;
using SBUtils;

using SBSocket;
using SBWinsock;
using SBTransportTunnel;

namespace SBKMIPBuiltInServer
{
	public delegate void TSBKMIPBuiltInAfterGenerateCertificateEvent(System.Object Sender, long ConnectionId, string UniqueIdentifier, SBX509.TElX509Certificate Cert);
	public delegate void TSBKMIPBuiltInAfterGenerateKeyEvent(System.Object Sender, long ConnectionId, string UniqueIdentifier, TElPublicKeyMaterial Key);
	/// <summary>
	/// Validate is ref; the handler sets it after checking the credential list.
	/// </summary>
	public delegate void TSBKMIPBuiltInAuthenticationValidateEvent(System.Object Sender, long ConnectionId, SBKMIPCommon.TElKMIPCredentialList Authentications, ref bool Validate);
	public delegate void TSBKMIPBuiltInBeforeGenerateCertificateEvent(System.Object Sender, long ConnectionId, TElX509CertificateEx Cert, SBPKCS10.TElCertificateRequest CertificateRequest);
	/// <summary>
	/// All three ints are ref, so a handler may change algorithm, length and default curve before
	/// the key is generated.
	/// </summary>
	public delegate void TSBKMIPBuiltInBeforeGenerateKeyEvent(System.Object Sender, long ConnectionId, ref int KeyAlgorithm, ref int KeyLength, ref int DefaultECCurve);
	/// <summary>
	/// ObjectType and ObjectState arrive as plain ints; Remove is the handler's decision.
	/// </summary>
	public delegate void TSBKMIPBuiltInDestroyActionEvent(System.Object Sender, long ConnectionId, string UniqueIdentifier, int ObjectType, int ObjectState, ref bool Remove);
	/// <summary>
	/// Operation arrives as a plain int; setting Reject turns the request down.
	/// </summary>
	public delegate void TSBKMIPBuiltInRequestEvent(System.Object Sender, long ConnectionId, int Operation, SBKMIPCommon.TElKMIPCredentialList Authentications, ref bool Reject);
}
