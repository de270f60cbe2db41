/*
 * Shared helpers for JSON Web crypto: base64url text conversion, name and size tables for key
 * types and algorithms, JSON field readers and writers, name parsers, and password-based
 * encryption and decryption of text. Readers take string or base64-decoded byte fields from a
 * TElJsonObject and either throw EElJWCryptoError when a required field is missing or fall back to
 * a default. Writers skip empty values, so a field that was absent stays absent. The parsers index
 * the name tables by enum ordinal, so each table's order must match its enum's order. JWEncrypt
 * and JWDecrypt each create their own TElJWEncryption and free it before returning.
 */
using System;
using SBBaseClasses;
using SBUtils;
using SBCryptoProv;
using SBJSON;
using SBStrUtils;
using SBStringList;

namespace SBJWCrypto
{
	public class __Global
	{
		/// <summary>
		/// Converts the text to UTF-8 bytes first, so non-ASCII characters become multi-byte
		/// sequences before the base64url step.
		/// </summary>
		public static string Base64UrlEncode(string Value)
		{
			string result = SBJWCrypto.__Global.Base64UrlEncodeBytes((byte[])SBStrUtils.__Global.StrToUTF8(Value));
			return result;
		}
		
		public static string Base64UrlDecode(string Value)
		{
			// Reverses Base64UrlEncode: the URL alphabet is mapped back to standard base64, the
			// result is decoded to bytes, and the bytes are read as UTF-8.
			string result = (string)SBStrUtils.__Global.UTF8ToStr((byte[])SBEncoding.__Global.Base64DecodeArray((string)SBEncoding.__Global.Base64UrlToBase64(Value)));
			return result;
		}
		
		/// <summary>
		/// Indexed by the TSBJWKeyType ordinal; slot 0 is empty, and ParseKeyType starts its search
		/// at slot 1.
		/// </summary>
		internal static readonly string[] SKeyTypeValues = new string[]{"", "EC", "oct", "RSA"};
		
		/// <summary>
		/// Indexed by the TSBJWSignAlgorithm ordinal, 14 entries from the empty slot 0 to "none",
		/// with the same order as SignAlgKeys and SignAlgBits.
		/// </summary>
		internal static readonly string[] SSignAlgorithmValues = new string[]{"", "HS256", "HS384", "HS512", "RS256", "RS384", "RS512", "ES256", "ES384", "ES512", "PS256", "PS384", "PS512", "none"};
		
		/// <summary>
		/// Indexed by the TSBJWKeyAlgorithm ordinal, 18 entries, matched position by position with
		/// KeyAlgKeys and KeyAlgBits.
		/// </summary>
		internal static readonly string[] SKeyAlgorithmValues = new string[]{"", "dir", "RSA1_5", "RSA-OAEP", "RSA-OAEP-256", "A128KW", "A192KW", "A256KW", "ECDH-ES", "ECDH-ES+A128KW", "ECDH-ES+A192KW", "ECDH-ES+A256KW", "A128GCMKW", "A192GCMKW", "A256GCMKW", "PBES2-HS256+A128KW", "PBES2-HS384+A192KW", "PBES2-HS512+A256KW"};
		
		/// <summary>
		/// Has no empty slot, unlike the other name tables, so ParseEncAlgorithm throws on a miss
		/// instead of returning an unknown value.
		/// </summary>
		internal static readonly string[] SEncAlgorithmValues = new string[]{"A128CBC-HS256", "A192CBC-HS384", "A256CBC-HS512", "A128GCM", "A192GCM", "A256GCM"};
		
		internal static readonly string[] SCompressionValues = new string[]{"", "DEF"};
		
		/// <summary>
		/// Paired entry by entry with ECCurveBits, for example "P-521" at index 3 with 521.
		/// </summary>
		internal static readonly string[] SECCurveValues = new string[]{"", "P-256", "P-384", "P-521"};
		
		internal static readonly int[] ECCurveBits = new int[]{0, 256, 384, 521};
		
		internal static readonly string[] SKeyUseValues = new string[]{"", "sig", "enc"};
		
		/// <summary>
		/// Each entry is the key type for the signature algorithm at the same index of
		/// SSignAlgorithmValues; for example, index 9 ("ES512") is jwkEllipticCurve, and
		/// SignAlgBits gives 521 there.
		/// </summary>
		internal static readonly TSBJWKeyType[] SignAlgKeys = new TSBJWKeyType[]{TSBJWKeyType.jwkUnknown, TSBJWKeyType.jwkOctetSequence, TSBJWKeyType.jwkOctetSequence, TSBJWKeyType.jwkOctetSequence, TSBJWKeyType.jwkRSA, TSBJWKeyType.jwkRSA, TSBJWKeyType.jwkRSA, TSBJWKeyType.jwkEllipticCurve, TSBJWKeyType.jwkEllipticCurve, TSBJWKeyType.jwkEllipticCurve, TSBJWKeyType.jwkRSA, TSBJWKeyType.jwkRSA, TSBJWKeyType.jwkRSA, TSBJWKeyType.jwkUnknown};
		
		internal static readonly int[] SignAlgBits = new int[]{0, 256, 384, 512, 2048, 2048, 2048, 256, 384, 521, 2048, 2048, 2048, 0};
		
		/// <summary>
		/// Each entry is the key type for the key algorithm at the same index of
		/// SKeyAlgorithmValues; for example, index 5 ("A128KW") is jwkOctetSequence, and KeyAlgBits
		/// gives 128 there.
		/// </summary>
		internal static readonly TSBJWKeyType[] KeyAlgKeys = new TSBJWKeyType[]{TSBJWKeyType.jwkUnknown, TSBJWKeyType.jwkOctetSequence, TSBJWKeyType.jwkRSA, TSBJWKeyType.jwkRSA, TSBJWKeyType.jwkRSA, TSBJWKeyType.jwkOctetSequence, TSBJWKeyType.jwkOctetSequence, TSBJWKeyType.jwkOctetSequence, TSBJWKeyType.jwkEllipticCurve, TSBJWKeyType.jwkEllipticCurve, TSBJWKeyType.jwkEllipticCurve, TSBJWKeyType.jwkEllipticCurve, TSBJWKeyType.jwkOctetSequence, TSBJWKeyType.jwkOctetSequence, TSBJWKeyType.jwkOctetSequence, TSBJWKeyType.jwkOctetSequence, TSBJWKeyType.jwkOctetSequence, TSBJWKeyType.jwkOctetSequence};
		
		internal static readonly int[] KeyAlgBits = new int[]{0, 0, 2048, 2048, 2048, 128, 192, 256, 0, 0, 0, 0, 128, 192, 256, 0, 0, 0};
		
		/// <summary>
		/// The six enc tables share one order, the order of SEncAlgorithmValues; for example, index
		/// 3 ("A128GCM") has 128 bits and an IV size of 12.
		/// </summary>
		internal static readonly int[] EncAlgBits = new int[]{256, 384, 512, 128, 192, 256};
		
		internal static readonly int[] EncAlgID = new int[]{28677, 28678, 28679, 28677, 28678, 28679};
		
		internal static readonly int[] EncHashAlgID = new int[]{29443, 29444, 29445, 0, 0, 0};
		
		internal static readonly int[] EncIVSize = new int[]{16, 16, 16, 12, 12, 12};
		
		internal static readonly TSBJWValidationResult[] VerificationResults = new TSBJWValidationResult[]{TSBJWValidationResult.jwvrSuccess, TSBJWValidationResult.jwvrInvalidSignature, TSBJWValidationResult.jwvrKeyNotFound, TSBJWValidationResult.jwvrFailure};
		
		internal static string Base64UrlEncodeBytes(byte[] Value)
		{
			string result = (string)SBEncoding.__Global.Base64ToBase64Url((string)SBEncoding.__Global.Base64EncodeArray(Value, false));
			return result;
		}
		
		/// <summary>
		/// Narrows a parsed entity to a JSON object or throws; with FreeOnError the entity is freed
		/// before the throw, and because JSON is passed by value, the caller's own reference still
		/// points at the freed object and must not be used.
		/// </summary>
		internal static SBJSON.TElJsonObject GetJSONObject(SBJSON.TElJsonEntity JSON, bool FreeOnError)
		{
			SBJSON.TElJsonObject jsonObject;
			if ((object)JSON is SBJSON.TElJsonObject) {
				jsonObject = (object)JSON as SBJSON.TElJsonObject;
			} else {
				if (FreeOnError) {
					object obj = JSON;
					SBUtils.__Global.FreeAndNil(ref obj);
					JSON = (SBJSON.TElJsonEntity)obj;
				}
				throw new EElJWCryptoError("JSON object expected");
			}
			return jsonObject;
		}
		
		internal static string GetJSONValue(SBJSON.TElJsonObject JSON, string ValueName)
		{
			// The direct cast throws InvalidCastException if the named entry exists but is not a
			// TElJsonValue.
			SBJSON.TElJsonValue jsonValue = (SBJSON.TElJsonValue)(object)JSON.GetValueIfExists(ValueName);
			string result;
			if (jsonValue != null) {
				result = jsonValue.AsString;
			} else {
				throw new EElJWCryptoError(string.Format((string)"Required value \"{0}\" not found in JSON", (object)ValueName));
			}
			return result;
		}
		
		internal static string GetJSONValueIfExists(SBJSON.TElJsonObject JSON, string ValueName, string DefValue)
		{
			SBJSON.TElJsonValue jsonValue = (SBJSON.TElJsonValue)(object)JSON.GetValueIfExists(ValueName);
			string result;
			if (jsonValue != null) {
				result = jsonValue.AsString;
			} else {
				result = DefValue;
			}
			return result;
		}
		
		/// <summary>
		/// Url selects the base64url alphabet; when the value is absent and not required, the
		/// result is resized to length zero instead of staying null.
		/// </summary>
		internal static byte[] GetJSONByteArray(SBJSON.TElJsonObject JSON, string ValueName, bool MustExists, bool Url, bool Int)
		{
			SBJSON.TElJsonValue jsonValue = (SBJSON.TElJsonValue)(object)JSON.GetValueIfExists(ValueName);
			byte[] result = default(byte[]);
			if (jsonValue != null) {
				if (Url) {
					result = (byte[])SBEncoding.__Global.Base64DecodeArray((string)SBEncoding.__Global.Base64UrlToBase64(jsonValue.AsString));
				} else {
					result = (byte[])SBEncoding.__Global.Base64DecodeArray(jsonValue.AsString);
				}
			} else {
				if (MustExists) {
					throw new EElJWCryptoError(string.Format((string)"Required value \"{0}\" not found in JSON", (object)ValueName));
				}
				SBUtils.__Global.SetLength(ref result, 0);
			}
			return result;
		}
		
		internal static byte[] GetJSONByteArrayUrl(SBJSON.TElJsonObject JSON, string ValueName, bool MustExists)
		{
			byte[] result = SBJWCrypto.__Global.GetJSONByteArray(JSON, ValueName, MustExists, true, false);
			return result;
		}
		
		internal static byte[] GetJSONByteArrayUrlInt(SBJSON.TElJsonObject JSON, string ValueName, bool MustExists)
		{
			byte[] result = SBJWCrypto.__Global.GetJSONByteArray(JSON, ValueName, MustExists, true, true);
			return result;
		}
		
		/// <summary>
		/// Returns the count of dot-separated segments, not a yes/no answer. Empty tokens are
		/// requested so an empty segment still counts; for example, "h..s" gives 3.
		/// </summary>
		internal static int IsCompactSerialized(string Value)
		{
			string token = null;
			SBStringList.TElStringTokenizer tokenizer;
			int count = (int)0;
			tokenizer = new SBStringList.TElStringTokenizer();
			try {
				tokenizer.Delimiters = (string)".";
				tokenizer.TrimSpaces = (bool)true;
				tokenizer.ReturnEmptyTokens = (bool)true;
				tokenizer.SourceString = (string)Value;
				while (tokenizer.GetNext(ref token)) {
					count ++;
				}
			} finally {
				object obj = tokenizer;
				SBUtils.__Global.FreeAndNil(ref obj);
				tokenizer = (SBStringList.TElStringTokenizer)obj;
			}
			return count;
		}
		
		/// <summary>
		/// Uses fixed algorithms: the content is encrypted with A128CBC-HS256 and the content key
		/// is wrapped under the password with PBES2-HS256+A128KW. The protected header marks the
		/// content type as "jwk+json".
		/// </summary>
		internal static string JWEncrypt(string Value, string Password, SBCryptoProv.TElCustomCryptoProviderManager CryptoProviderManager)
		{
			SBJWCrypto.TElJWEncryption encryption;
			encryption = new SBJWCrypto.TElJWEncryption();
			try {
				encryption.CryptoProviderManager = (SBCryptoProv.TElCustomCryptoProviderManager)CryptoProviderManager;
				encryption.EncAlgorithm = (SBJWCrypto.TSBJWEncAlgorithm)SBJWCrypto.TSBJWEncAlgorithm.jwealA128CBC_HS256;
				encryption.KeyAlgorithm = (SBJWCrypto.TSBJWKeyAlgorithm)SBJWCrypto.TSBJWKeyAlgorithm.jwkalPBES2_HS256_A128KW;
				encryption.ProtectedHeader.SetStringValue((string)"cty", (string)"jwk+json");
				encryption.PlaintextAsString = (string)Value;
				return (string)encryption.EncryptToCompact((string)Password);
			} finally {
				object obj = encryption;
				SBUtils.__Global.FreeAndNil(ref obj);
				encryption = (SBJWCrypto.TElJWEncryption)obj;
			}
		}
		
		/// <summary>
		/// Any decryption failure, whether reported by TryDecrypt or thrown, yields null instead of
		/// an exception. The password key is freed before the encryption object that created it.
		/// </summary>
		internal static SBJSON.TElJsonObject JWDecrypt(string Value, string Password, SBCryptoProv.TElCustomCryptoProviderManager CryptoProviderManager)
		{
			SBJWCrypto.TElJWKey key;
			SBJWCrypto.TElJWEncryption encryption;
			SBJSON.TElJsonObject result;
			object obj;
			encryption = new SBJWCrypto.TElJWEncryption();
			try {
				encryption.CryptoProviderManager = (SBCryptoProv.TElCustomCryptoProviderManager)CryptoProviderManager;
				key = (SBJWCrypto.TElJWKey)encryption.CreatePasswordKey((string)Password);
				try {
					try {
						if ((bool)encryption.TryDecrypt((string)Value, (SBJWCrypto.TElJWKey)key)) {
							result = (SBJSON.TElJsonObject)encryption.PlaintextAsJSON;
						} else {
							result = null;
						}
					} catch (System.Exception) {
						result = null;
					}
				} finally {
					obj = key;
					SBUtils.__Global.FreeAndNil(ref obj);
					key = (SBJWCrypto.TElJWKey)obj;
				}
			} finally {
				obj = encryption;
				SBUtils.__Global.FreeAndNil(ref obj);
				encryption = (SBJWCrypto.TElJWEncryption)obj;
			}
			return result;
		}
		
		internal static TSBJWKeyType ParseKeyType(string Value)
		{
			TSBJWKeyType current;
			TSBJWKeyType last;
			// jwkUnknown is the result when no name matches.
			TSBJWKeyType result = (TSBJWKeyType)TSBJWKeyType.jwkUnknown;
			last = TSBJWKeyType.jwkRSA;
			current = TSBJWKeyType.jwkEllipticCurve;
			if ((int)current <= (int)last) {
				// The upper bound is raised by one so the do-while loop checks the last enum value
				// and stops after it. For example, "RSA" steps through EC and oct and then matches
				// RSA.
				last = (TSBJWKeyType)((int)last + 1);
				do {
					if ((bool)SBStrUtils.__Global.StringEquals((string)Value, (string)SBJWCrypto.__Global.SKeyTypeValues[(int)current], (bool)true)) {
						result = (TSBJWKeyType)current;
						break;
					}
					current = (TSBJWKeyType)((int)current + 1);
				} while ((int)current != (int)last);
			}
			return result;
		}
		
		internal static TSBJWSignAlgorithm ParseSignAlgorithm(string Value)
		{
			TSBJWSignAlgorithm current;
			TSBJWSignAlgorithm last;
			TSBJWSignAlgorithm result = (TSBJWSignAlgorithm)TSBJWSignAlgorithm.jwsalUnknown;
			// The search covers HS256 through none and skips the empty slot 0, so an empty or
			// unmatched name returns jwsalUnknown.
			last = TSBJWSignAlgorithm.jwsalNone;
			current = TSBJWSignAlgorithm.jwsalHS256;
			if ((int)current <= (int)last) {
				last = (TSBJWSignAlgorithm)((int)last + 1);
				do {
					if ((bool)SBStrUtils.__Global.StringEquals((string)Value, (string)SBJWCrypto.__Global.SSignAlgorithmValues[(int)current], (bool)true)) {
						result = (TSBJWSignAlgorithm)current;
						break;
					}
					current = (TSBJWSignAlgorithm)((int)current + 1);
				} while ((int)current != (int)last);
			}
			return result;
		}
		
		internal static TSBJWKeyAlgorithm ParseKeyAlgorithm(string Value)
		{
			TSBJWKeyAlgorithm current;
			TSBJWKeyAlgorithm last;
			TSBJWKeyAlgorithm result = (TSBJWKeyAlgorithm)TSBJWKeyAlgorithm.jwkalUnknown;
			// The search runs from dir through the last PBES2 entry; an unmatched name leaves
			// jwkalUnknown.
			last = TSBJWKeyAlgorithm.jwkalPBES2_HS512_A256KW;
			current = TSBJWKeyAlgorithm.jwkalDirect;
			if ((int)current <= (int)last) {
				last = (TSBJWKeyAlgorithm)((int)last + 1);
				do {
					if ((bool)SBStrUtils.__Global.StringEquals((string)Value, (string)SBJWCrypto.__Global.SKeyAlgorithmValues[(int)current], (bool)true)) {
						result = (TSBJWKeyAlgorithm)current;
						break;
					}
					current = (TSBJWKeyAlgorithm)((int)current + 1);
				} while ((int)current != (int)last);
			}
			return result;
		}
		
		internal static TSBJWEncAlgorithm ParseEncAlgorithm(string Value)
		{
			TSBJWEncAlgorithm current;
			TSBJWEncAlgorithm last;
			last = TSBJWEncAlgorithm.jwealA256GCM;
			current = TSBJWEncAlgorithm.jwealA128CBC_HS256;
			if ((int)current <= (int)last) {
				last = (TSBJWEncAlgorithm)((int)last + 1);
				do {
					if ((bool)SBStrUtils.__Global.StringEquals((string)Value, (string)SBJWCrypto.__Global.SEncAlgorithmValues[(int)current], (bool)true)) {
						TSBJWEncAlgorithm result;
						result = (TSBJWEncAlgorithm)current;
						return result;
					}
					current = (TSBJWEncAlgorithm)((int)current + 1);
				} while ((int)current != (int)last);
			}
			// Reached only when none of the six names matched.
			throw new EElJWCryptoError("Unknown encryption algorithm");
		}
		
		internal static TSBJWCompression ParseCompression(string Value)
		{
			TSBJWCompression result;
			// "DEF" maps to deflate and an empty string to no compression; any other value is
			// rejected.
			if ((bool)SBStrUtils.__Global.StringEquals((string)Value, (string)SBJWCrypto.__Global.SCompressionValues[1], (bool)true)) {
				result = (TSBJWCompression)SBJWCrypto.TSBJWCompression.jwcDeflate;
			} else if ((bool)SBStrUtils.__Global.StringIsEmpty((string)Value)) {
				result = (TSBJWCompression)SBJWCrypto.TSBJWCompression.jwcNone;
			} else {
				throw new EElJWCryptoError("Unknown compression");
			}
			return result;
		}
		
		internal static void SaveStringToJSON(SBJSON.TElJsonObject JSON, string Name, string Value)
		{
			// An empty value leaves any existing entry for Name unchanged.
			if (!(bool)SBStrUtils.__Global.StringIsEmpty((string)Value)) {
				JSON.SetStringValue((string)Name, (string)Value);
			}
		}
		
		internal static void SaveByteArrayToJSON(SBJSON.TElJsonObject JSON, string Name, byte[] Value, bool Url)
		{
			byte[] bytes = (byte[])Value;
			int length;
			if (Value != null) {
				length = bytes.Length;
			} else {
				length = 0;
			}
			// A null or zero-length array writes nothing, so the JSON keeps no entry for an empty
			// value.
			if (length > 0) {
				if (Url) {
					JSON.SetStringValue((string)Name, (string)SBEncoding.__Global.Base64ToBase64Url((string)SBEncoding.__Global.Base64EncodeArray((byte[])Value, (bool)false)));
				} else {
					JSON.SetStringValue((string)Name, (string)SBEncoding.__Global.Base64EncodeArray((byte[])Value, (bool)false));
				}
			}
		}
		
		internal static void SaveByteArrayUrlToJSON(SBJSON.TElJsonObject JSON, string Name, byte[] Value)
		{
			SBJWCrypto.__Global.SaveByteArrayToJSON((SBJSON.TElJsonObject)JSON, (string)Name, (byte[])Value, (bool)true);
		}
		
		internal static void SaveByteArrayUrlIntToJSON(SBJSON.TElJsonObject JSON, string Name, byte[] Value)
		{
			SBJWCrypto.__Global.SaveByteArrayToJSON((SBJSON.TElJsonObject)JSON, (string)Name, (byte[])Value, (bool)true);
		}
	}
}
