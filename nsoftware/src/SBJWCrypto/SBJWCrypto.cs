/*
 * Declares the JOSE enums: payload compression, key and curve types, key use, key-management,
 * content-encryption and signature algorithms, and the outcome codes of decryption and signature
 * validation.
 */
using System.Net.Sockets;
using SBUtils;

using SBConstants;
using SBJSON;
using SBJWBase;
using SBJWCrypto;
using SBAESCryptoEx;
using SBJWCommon;
using SBTypes;
using SBAESCrypt;
using SBSecureTransport;
using SBStrUtils;
using SBHMAC;
using SBHashFunction;
using SBSHA512;
using SBCryptoProv;
using SBRSA;
using SBECC;
using SBASN1;
using SBBase64;
using SBUtilConstants;
using SBUtils;
using SBCompression;

namespace SBJWCrypto
{
	public enum TSBJWCompression
	{
		jwcNone,
		jwcDeflate
	}
	/// <summary>
	/// jwdrSuccess is 0, so a default result reads as success; each other member names one failure
	/// cause.
	/// </summary>
	public enum TSBJWDecryptionResult
	{
		jwdrSuccess,
		jwdrInvalidInput,
		jwdrKeyNotFound,
		jwdrInvalidAuthTag,
		jwdrInvalidCompression,
		jwdrFailure
	}
	public enum TSBJWECCurve
	{
		jwecUnknown,
		jwecP256,
		jwecP384,
		jwecP521
	}
	/// <summary>
	/// This enum has no unknown member, so its default value is jwealA128CBC_HS256.
	/// </summary>
	public enum TSBJWEncAlgorithm
	{
		jwealA128CBC_HS256,
		jwealA192CBC_HS384,
		jwealA256CBC_HS512,
		jwealA128GCM,
		jwealA192GCM,
		jwealA256GCM
	}
	/// <summary>
	/// jwkalUnknown is 0, the default for an unset algorithm.
	/// </summary>
	public enum TSBJWKeyAlgorithm
	{
		jwkalUnknown,
		jwkalDirect,
		jwkalRSA1_5,
		jwkalRSA_OAEP,
		jwkalRSA_OAEP_256,
		jwkalA128KW,
		jwkalA192KW,
		jwkalA256KW,
		jwkalECDH_ES,
		jwkalECDH_ES_A128KW,
		jwkalECDH_ES_A192KW,
		jwkalECDH_ES_A256KW,
		jwkalA128GCMKW,
		jwkalA192GCMKW,
		jwkalA256GCMKW,
		jwkalPBES2_HS256_A128KW,
		jwkalPBES2_HS384_A192KW,
		jwkalPBES2_HS512_A256KW
	}
	public enum TSBJWKeyType
	{
		jwkUnknown,
		jwkEllipticCurve,
		jwkOctetSequence,
		jwkRSA
	}
	public enum TSBJWKeyUse
	{
		jwuseUnknown,
		jwuseSignature,
		jwuseEncryption
	}
	/// <summary>
	/// jwsalNone is a separate member from jwsalUnknown: the first is the last value (13), the
	/// second is 0 and the default.
	/// </summary>
	public enum TSBJWSignAlgorithm
	{
		jwsalUnknown,
		jwsalHS256,
		jwsalHS384,
		jwsalHS512,
		jwsalRS256,
		jwsalRS384,
		jwsalRS512,
		jwsalES256,
		jwsalES384,
		jwsalES512,
		jwsalPS256,
		jwsalPS384,
		jwsalPS512,
		jwsalNone
	}
	/// <summary>
	/// jwvrSuccess is 0; jwvrNotSigned is kept apart from jwvrInvalidSignature.
	/// </summary>
	public enum TSBJWValidationResult
	{
		jwvrSuccess,
		jwvrInvalidInput,
		jwvrNotSigned,
		jwvrKeyNotFound,
		jwvrInvalidSignature,
		jwvrFailure
	}
}
