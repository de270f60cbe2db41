/*
 * Declares two KMIP enums with explicit values: what kind of key information is meant, and which
 * scope a template attribute applies to.
 */
using System.Net.Sockets;
using SBUtils;

using SBUtils;
using SBASN1;
using SBPublicKeyCrypto;
using SBCustomCrypto;
using SBDSA;
using SBRSA;
using SBECC;
using SBCryptoProv;
using SBPublicKeyCryptoLegacy;
using SBPublicKeyCryptoProv;
using SBX509;
using SBX509Ex;
using SBTypes;
using SBStrUtils;
using SBPKIConstants;
using SBKMIPConstants;
using SBUniTypes;
using SBUtilConstants;
using SBEncoding;

namespace SBKMIPConstants
{
	public enum TSBKMIPKeyInformationType
	{
		kitEncryption = 0,
		kitMACSignature = 1
	}
	/// <summary>
	/// tatDefault is 0; the other members name common, private and public scopes.
	/// </summary>
	public enum TSBKMIPTemplateAttributeType
	{
		tatDefault = 0,
		tatCommon = 1,
		tatPrivate = 2,
		tatPublic = 3
	}
}
