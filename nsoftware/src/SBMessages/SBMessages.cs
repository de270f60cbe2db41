/*
 * Declares message-processing events and enums: signature kind, sign operation phase, certificate
 * ID lists and remote decryption.
 */
using System;
using System.Collections;
using System.Net.Sockets;
using SBUtils;

using SBMessages;
using SBConstants;
using SBTransportClient;
using SBTypes;
using SBMessagesCommon;
using SBError;
using SBLists;
using SBPKCS7;
using SBSMIME;
using SBPublicKeyCryptoKMS;
using SBX509;
using SBCustomCertStorage;
using SBMessages;
using SBRandom;
using SBEncryptedObject;

namespace SBMessages
{
	public delegate void TSBCertIDsEvent(System.Object Sender, SBLists.ArrayList CertIDs);
	/// <summary>
	/// DecryptedKey is ref, so a handler supplies the key it recovered for Recipient and
	/// Certificate.
	/// </summary>
	public delegate void TSBMessageDecryptorRemoteDecryptEvent(System.Object Sender, SBPKCS7.TElPKCS7Recipient Recipient, SBX509.TElX509Certificate Certificate, ref byte[] DecryptedKey);
	public enum TSBMessageSignatureType
	{
		mstPublicKey,
		mstMAC
	}
	/// <summary>
	/// sotGeneric is 0; the two async members name the prepare and complete phases.
	/// </summary>
	public enum TSBSignOperationType
	{
		sotGeneric,
		sotAsyncPrepare,
		sotAsyncComplete
	}
}
