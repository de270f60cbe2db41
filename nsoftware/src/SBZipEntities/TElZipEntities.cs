/*
 * Declares callback signatures for ZIP handling: notifications when local or central headers and
 * data descriptors load or file data is reached, an error hook, a central directory processing
 * hook, and read and write routines supplied by the caller. The error, processing and read
 * callbacks return results through ref parameters. The read and write callbacks carry a UserData
 * object that the caller supplies and the handler interprets.
 */
using System;
using SBUtils;
using SBStrUtils;
using SBZlib;
using SBCustomCertStorage;
using SBCertificateGeneration;
using SBPGPKeysStorage;
using SBPKCS7;
using SBKeyStorageCommon;
using SBPublicKeyCrypto;
using SBRSA;
using SBDSA;
using SBECDefs;
using SBECDomains;
using SBEd25519;
using SBECDSA;
using SBWinCertStorage;
using SBKeyUtils;
using SBPGPKeys;
using SBPGPKeysCommon;
using SBPasswordedKeyStorage;
using SBSHA1;
using SBASN1;
using SBASN1Tree;
using SBConsts;
using SBCRLCommon;
using SBOCSPCommon;
using SBOIDs;
using SBConstants;
using SBTTS;
using SBCert;
using SBRevocationCommon;
using SBTimestamping;
using SBASiCEnumerations;
using SBASiCCommon;
using SBMessageDigest;
using SBASN1CryptoConsts;
using SBCAdESCommon;
using SBSymmetricCrypto;
using SBAESCommon;
using SBRC4;
using SBASN1Element;
using SBXAdESSigner;
using SBPGPCommonUnit;
using SBXMLDefs;
using SBXMLCore;
using SBBlowfish;
using SBDESCommon;
using SBOAEP;
using SBPGPKeys;
using SBIdea;
using SBOpenPGPUtils;
using SBSEED;
using SBTripleDES;
using SBTwofish;
using SBComponentNames;
using SBSHA;
using SBBase64;
using SBHMAC;
using SBRSAPSSSigner;
using SBRSAPSSVerifier;
using SBRSASigCommon;
using SBRSASigner;
using SBRSAVerifier;
using SBTimestampUtils;
using SBTrustedCerts;
using SBTLS;
using System;
using SBHTTPClientSocketChannel;
using SBHTTPCommunicationMetrics;
using SBMetricsTypes;
using SBThreadTimers;
using SBPrivateKeyStorage;
using SBProgress;
using SBPKCS11Base;
using SBRegEx;
using SBSecureBufferedStream;
using SBWindows;
using SBConstantsLib;
using System.Xml.Serialization;

namespace SBZipEntities
{
	public delegate void TSBZipLocalFileHeaderLoadedEvent(object Sender, TElZipLocalFileHeader Header);

	/// <summary>
	/// Called as the last stage of data descriptor processing.
	/// </summary>
	/// <param name="Sender">The sender.</param>
	/// <param name="Header">The header.</param>
	public delegate void TSBZipDataDescriptorLoadedEvent(object Sender, TElZipLocalFileHeader Header);

	/// <summary>
	/// TryContinue is ref, so the handler's choice returns to the caller along with the error code
	/// and message.
	/// </summary>
	public delegate void TSBZipArchiveErrorEvent(object Sender, int ErrorCode, string ErrorMessage, ref bool TryContinue);

	public delegate void TSBZipFileDataEvent(object Sender, TElZipLocalFileHeader Header);

	public delegate void TSBZipCentralFileHeaderLoadedEvent(object Sender, TElZipCentralFileHeader Header);

	/// <summary>
	/// Input is Buffer from Index for Size bytes. The handler can replace ProcessedData and set
	/// ProcessedSize through ref, but ProcessedIndex is passed by value, so any change to it stays
	/// inside the handler.
	/// </summary>
	public delegate void TSBZipCentralDirectoryProcessEvent(object Sender, byte[] Buffer, int Index, int Size, ref byte[] ProcessedData, int ProcessedIndex, ref int ProcessedSize);

	/// <summary>
	/// The handler gets Buffer, Index and NeededSize, and reports through ref how many bytes it
	/// wrote and whether this is the last block. Because Buffer is ref, it may also be swapped for
	/// another array.
	/// </summary>
	public delegate void TSBZipReadEvent(object Sender, object UserData, ref byte[] Buffer, int Index, int NeededSize, ref int Written, ref bool Last);

	/// <summary>
	/// Unlike the read callback, nothing here is ref, so the handler only consumes Size bytes of
	/// Buffer from Index.
	/// </summary>
	public delegate void TSBZipWriteEvent(object Sender, object UserData, byte[] Buffer, int Index, int Size);

}
