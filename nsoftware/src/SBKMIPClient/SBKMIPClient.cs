/*
 * Declares the KMIP client's completion events, one delegate per operation, each passing that
 * operation's typed response class from SBKMIPOperations. A completion handler receives only
 * Sender and Response and returns nothing, so results flow one way, from client to handler. Two
 * delegates cover message-level errors and failures, and one covers parsing errors; that one is
 * the only delegate here with a ref parameter.
 */
using System;
using System.Net.Sockets;
using SBUtils;

using SBConstants;
using SBCustomCrypto;
using SBKMIPCommon;
using SBTypes;
using SBCryptoProv;
using SBKMIPTransports;
using SBKMIP;
using SBStrUtils;
using SBTransportTunnel;
using SBWinsock;
using SBSocket;
using SBCustomCertStorage;
using SBKMIPOperations;
using SBKMIPResponse;
using SBKMIPCommunicator;
using SBUtils;

using SBX509Ex;
using SBX509;
using SBPublicKeyCrypto;
using SBASN1Tree;
using SBPKCS10;
using SBKMIPConstants;
using SBHashFunction;
using SBUtilConstants;
using SBError;
using SBCertValidLogForm;
using SBPublicKeyCryptoProv;
using SBKMSContainer;
using SBPublicKeyCryptoKMS;
using SBCertVldtKMS;
using SBCAPI;
using SBAlgTransform;
using SBASN1;
using SBSecureTransport;
using SBTransportClient;

namespace SBKMIPClient
{
	/// <summary>
	/// Each Completed delegate's Response type matches the operation in its name; here it is
	/// TElKMIPActivateResponse.
	/// </summary>
	public delegate void TSBKMIPActivateObjectCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPActivateResponse Response);
	public delegate void TSBKMIPAddAttributeCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPAddAttributeResponse Response);
	public delegate void TSBKMIPArchiveObjectCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPArchiveResponse Response);
	public delegate void TSBKMIPCancelCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPCancelResponse Response);
	public delegate void TSBKMIPCertifyCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPCertifyResponse Response);
	public delegate void TSBKMIPCheckCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPCheckResponse Response);
	/// <summary>
	/// Separate from TSBKMIPCreateObjectCompletedEvent because a key pair comes back as its own
	/// TElKMIPCreateKeyPairResponse type.
	/// </summary>
	public delegate void TSBKMIPCreateKeyPairCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPCreateKeyPairResponse Response);
	public delegate void TSBKMIPCreateObjectCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPCreateResponse Response);
	/// <summary>
	/// Split-key creation and joining each have their own response type.
	/// </summary>
	public delegate void TSBKMIPCreateSplitKeyCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPCreateSplitKeyResponse Response);
	/// <summary>
	/// Encrypt and decrypt completions are separate delegates with separate response types.
	/// </summary>
	public delegate void TSBKMIPDecryptCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPDecryptResponse Response);
	public delegate void TSBKMIPDeleteAttributeCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPDeleteAttributeResponse Response);
	public delegate void TSBKMIPDeriveKeyCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPDeriveKeyResponse Response);
	public delegate void TSBKMIPDestroyObjectCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPDestroyResponse Response);
	/// <summary>
	/// Reports the outcome of version discovery through TElKMIPDiscoverVersionsResponse.
	/// </summary>
	public delegate void TSBKMIPDiscoverVersionsCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPDiscoverVersionsResponse Response);
	public delegate void TSBKMIPEncryptCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPEncryptResponse Response);
	/// <summary>
	/// Listing attribute names and fetching attribute values are separate operations with separate
	/// response types.
	/// </summary>
	public delegate void TSBKMIPGetAttributeListCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPGetAttributeListResponse Response);
	public delegate void TSBKMIPGetAttributesCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPGetAttributesResponse Response);
	public delegate void TSBKMIPGetObjectCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPGetResponse Response);
	public delegate void TSBKMIPGetUsageAllocationCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPGetUsageAllocationResponse Response);
	public delegate void TSBKMIPHashCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPHashResponse Response);
	public delegate void TSBKMIPJoinSplitKeyCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPJoinSplitKeyResponse Response);
	public delegate void TSBKMIPLocateCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPLocateResponse Response);
	/// <summary>
	/// MAC computation and MAC verification use distinct response classes.
	/// </summary>
	public delegate void TSBKMIPMACCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPMACResponse Response);
	public delegate void TSBKMIPMACVerifyCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPMACVerifyResponse Response);
	/// <summary>
	/// TSBKMIPMessageErrorEvent and TSBKMIPMessageFailedEvent have identical signatures, both using
	/// TElKMIPMessageFailedResponse, so one handler method can be attached to either.
	/// </summary>
	public delegate void TSBKMIPMessageErrorEvent(System.Object Sender, SBKMIPOperations.TElKMIPMessageFailedResponse Response);
	public delegate void TSBKMIPMessageFailedEvent(System.Object Sender, SBKMIPOperations.TElKMIPMessageFailedResponse Response);
	public delegate void TSBKMIPModifyAttributeCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPModifyAttributeResponse Response);
	public delegate void TSBKMIPObtainLeaseCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPObtainLeaseResponse Response);
	/// <summary>
	/// TryContinue is ref: the handler sets it to ask that parsing go on after ErrorMessage.
	/// </summary>
	public delegate void TSBKMIPParsingErrorEvent(System.Object Sender, string ErrorMessage, ref bool TryContinue);
	public delegate void TSBKMIPQueryCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPQueryResponse Response);
	public delegate void TSBKMIPRNGRetrieveCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPRNGRetrieveResponse Response);
	public delegate void TSBKMIPRNGSeedCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPRNGSeedResponse Response);
	public delegate void TSBKMIPReCertifyCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPReCertifyResponse Response);
	public delegate void TSBKMIPRecoverObjectCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPRecoverResponse Response);
	public delegate void TSBKMIPRegisterObjectCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPRegisterResponse Response);
	/// <summary>
	/// Rekey of a single key and of a key pair report through different response types.
	/// </summary>
	public delegate void TSBKMIPRekeyCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPRekeyResponse Response);
	public delegate void TSBKMIPRekeyKeyPairCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPRekeyKeyPairResponse Response);
	public delegate void TSBKMIPRevokeObjectCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPRevokeResponse Response);
	/// <summary>
	/// Signing and signature verification each have their own completion delegate.
	/// </summary>
	public delegate void TSBKMIPSignCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPSignResponse Response);
	public delegate void TSBKMIPSignatureVerifyCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPSignatureVerifyResponse Response);
	public delegate void TSBKMIPValidateCompletedEvent(System.Object Sender, SBKMIPOperations.TElKMIPValidateResponse Response);
}
