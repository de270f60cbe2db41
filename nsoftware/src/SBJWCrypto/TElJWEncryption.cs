/*
 * Encrypts a plaintext into a JWE in compact or flattened JSON form, and decrypts JWE strings,
 * keeping the state of one operation in fields. Encryption runs EncryptSingleRecipient: headers
 * from the base class, a key-management algorithm, a content key in FCEK, the recipient headers
 * and wrapped key, then the content step. That step serializes the protected header, encrypts
 * FData, and leaves the five Base64url parts in the FEncoded fields. Decryption goes from
 * DecryptString to DecryptCompact or DecryptJSON, then to DecryptParsed per recipient, which tries
 * candidate keys through DecryptCEK and DecryptData and leaves the plaintext in FData.
 * FDecryptExceptions chooses whether failures throw or come back as TSBJWDecryptionResult codes.
 */
using System;

using SBJSON;
using SBStringList;
using SBSymmetricCrypto;
using SBPublicKeyCrypto;
using SBHashFunction;
using SBPKCS5;
using SBZlib;
using SBCryptoProv;
using SBDumper;

namespace SBJWCrypto
{
	public class TElJWEncryption : TElJWCryptoBase
	{
		/// <summary>
		/// Content algorithm used when encrypting. Decryption ignores it and reads enc into
		/// FActualEncAlgorithm instead.
		/// </summary>
		protected internal TSBJWEncAlgorithm FEncAlgorithm;

		/// <summary>
		/// Key-management algorithm requested for encryption. The default jwkalUnknown makes
		/// EncryptGetAlgorithm take the algorithm from the key.
		/// </summary>
		protected internal TSBJWKeyAlgorithm FKeyAlgorithm;

		protected internal TSBJWCompression FCompression;

		/// <summary>
		/// Extra authenticated data. Only EncryptToJSON passes it; EncryptToCompact always encrypts
		/// with an empty array.
		/// </summary>
		protected internal byte[]  FAddAuthData;

		/// <summary>
		/// After a JSON decryption with a recipients array, holds one header per recipient in array
		/// order, with an empty object where a recipient had none.
		/// </summary>
		protected internal TElJsonArray FPerRecipientHeaders;

		protected internal byte[]  FECDH_PartyUInfo;

		protected internal byte[]  FECDH_PartyVInfo;

		/// <summary>
		/// Used only when encrypting. Decryption always takes the count and salt from the p2c and
		/// p2s headers.
		/// </summary>
		protected internal int FPBES2_IterationCount;

		protected internal int FPBES2_SaltSize;

		/// <summary>
		/// True makes the decryption helpers throw; false turns failures into result codes.
		/// TryDecrypt sets it to false for the duration of its call.
		/// </summary>
		protected internal bool FDecryptExceptions;

		protected internal TSBJWDecryptionResult[]  FResults;

		/// <summary>
		/// The algorithms in force for the current operation: taken from the headers when
		/// decrypting, and from the configured or key-derived values when encrypting.
		/// </summary>
		protected internal TSBJWEncAlgorithm FActualEncAlgorithm;

		protected internal TSBJWKeyAlgorithm FActualKeyAlgorithm;

		protected internal TSBJWCompression FActualCompression;

		/// <summary>
		/// The five Base64url parts of the current message. They pass values between the steps of
		/// one operation and are released when it ends.
		/// </summary>
		protected internal string FEncodedAuthTag;

		protected internal string FEncodedCipherText;

		protected internal string FEncodedEncryptedKey;

		protected internal string FEncodedHeader;

		protected internal string FEncodedIV;

		/// <summary>
		/// Content encryption key of the current operation. The key-management step fills it, the
		/// content step reads it, and it is released after encrypting.
		/// </summary>
		protected internal byte[]  FCEK;

		/// <summary>
		/// Decrypts with AES-GCM and a 16-byte tag, returning true when a plaintext of at least one
		/// byte comes out; an empty plaintext therefore also gives false. AlgID selects the AES key
		/// size.
		/// </summary>
		protected internal bool   DecryptAES_GCM(int AlgID, byte[]  Ciphertext, byte[]  CEK, byte[]  IV, byte[]  AD, 
			byte[]  AuthTag, ref byte[]  Content)
		{
			bool   Result = false;
			TElSymmetricKeyMaterial KeyMat;
			TElAESSymmetricCrypto AES;
			int I;
			int TagBytes;
			int CiphertextLength;
			int ADLength;
			object TempObj;

			TagBytes = 16;
			CiphertextLength = Ciphertext != null ? Ciphertext.Length : 0;
			// DecryptAEAD takes ciphertext and tag as one buffer, so the tag is appended. A
			// 40-byte ciphertext becomes 56 bytes.
			SBUtils.__Global.SetLength(ref Ciphertext, CiphertextLength + TagBytes);
			SBUtils.__Global.SBMove(AuthTag, 0, Ciphertext, CiphertextLength, TagBytes);
			ADLength = AD != null ? AD.Length : 0;
			
			AES = new TElAESSymmetricCrypto(AlgID, TSBSymmetricCryptoMode.cmGCM, GetCPM());

			try
			{
				AES.Padding = TSBSymmetricCipherPadding.cpNone;

				AES.TagSize = TagBytes;

				KeyMat = new TElSymmetricKeyMaterial(GetCPM());

				try
				{
					KeyMat.Key = CEK;

					AES.KeyMaterial = KeyMat;

					AES.Nonce = IV;

					I = 0;
					SBUtils.__Global.SetLength(ref Content, 0);
					// The first call, with an empty output, only reports the needed size in I. The
					// second decrypts into a buffer of that size and leaves the real length in I.
					AES.DecryptAEAD(AD, 0, ADLength, Ciphertext, 0, Ciphertext.Length, ref Content, 0, ref I);

					if (I > 0)
					{
						SBUtils.__Global.SetLength(ref Content, I);

						AES.DecryptAEAD(AD, 0, ADLength, Ciphertext, 0, Ciphertext.Length, ref Content, 0, ref I);
					}

					if (I > 0)
					{
						Result = true;
						SBUtils.__Global.SetLength(ref Content, I);
					}
				}
				finally
				{
					// Each crypto object is freed in a finally block, so it is released even when
					// decryption throws.
					TempObj = KeyMat;
					SBUtils.__Global.FreeAndNil(ref TempObj);
					KeyMat = (TElSymmetricKeyMaterial) TempObj;
				}
			}
			finally
			{
				TempObj = AES;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				AES = (TElAESSymmetricCrypto) TempObj;
			}

			return Result;
		}

		/// <summary>
		/// Recovers FCEK for one candidate key using the method named by FActualKeyAlgorithm, then
		/// checks its length against the content algorithm.
		/// </summary>
		protected internal TSBJWDecryptionResult DecryptCEK(TElJWKey Key, TElJsonObject ProtectedHeader, TElJsonObject UnprotectedHeader, TElJsonObject PerRecipientHeader)
		{
			TSBJWDecryptionResult Result;
			int WrapCEKSize;
			byte[]  EncryptedKey;

			Result = TSBJWDecryptionResult.jwdrSuccess;
			// The encrypted key is decoded up front and released in finally, even for algorithms
			// that never use it.
			EncryptedKey = SBEncoding.__Global.Base64DecodeArray(SBEncoding.__Global.Base64UrlToBase64(FEncodedEncryptedKey));

			try
			{
				// Expected content key length in bytes. A 256-bit entry in EncAlgBits means a
				// 32-byte FCEK.
				WrapCEKSize = (__Global.EncAlgBits[(int) FActualEncAlgorithm] / 8);

				switch (FActualKeyAlgorithm)
				{
					case TSBJWKeyAlgorithm.jwkalRSA1_5: case TSBJWKeyAlgorithm.jwkalRSA_OAEP: case TSBJWKeyAlgorithm.jwkalRSA_OAEP_256:
						Result = DecryptCEK_RSA(Key, EncryptedKey);
						break;

					case TSBJWKeyAlgorithm.jwkalA128KW: case TSBJWKeyAlgorithm.jwkalA192KW: case TSBJWKeyAlgorithm.jwkalA256KW:
						Result = DecryptCEK_AES(Key.KeyValue, EncryptedKey);
						break;

					case TSBJWKeyAlgorithm.jwkalDirect:
						// With direct encryption the key's own value is the content key; the
						// length check below still applies.
						FCEK = (byte[] ) Key.KeyValue;
						break;
					
					case TSBJWKeyAlgorithm.jwkalECDH_ES:
						// Plain ECDH-ES derives the content key itself, sized for the content
						// algorithm, and ignores the encrypted key.
						Result = DecryptDeriveECDHKey(Key, WrapCEKSize, ProtectedHeader, UnprotectedHeader, PerRecipientHeader, ref FCEK);
						break;

					case TSBJWKeyAlgorithm.jwkalECDH_ES_A128KW: case TSBJWKeyAlgorithm.jwkalECDH_ES_A192KW: case TSBJWKeyAlgorithm.jwkalECDH_ES_A256KW:
						Result = DecryptCEK_ECDH(Key, EncryptedKey, ProtectedHeader, UnprotectedHeader, PerRecipientHeader);
						break;

					case TSBJWKeyAlgorithm.jwkalA128GCMKW: case TSBJWKeyAlgorithm.jwkalA192GCMKW: case TSBJWKeyAlgorithm.jwkalA256GCMKW:
						Result = DecryptCEK_AES_GCM(Key.KeyValue, EncryptedKey, ProtectedHeader, UnprotectedHeader, PerRecipientHeader);
						break;
					
					case TSBJWKeyAlgorithm.jwkalPBES2_HS256_A128KW: case TSBJWKeyAlgorithm.jwkalPBES2_HS384_A192KW: case TSBJWKeyAlgorithm.jwkalPBES2_HS512_A256KW:
						Result = DecryptCEK_PBES2(Key.KeyValue, EncryptedKey, ProtectedHeader, UnprotectedHeader, PerRecipientHeader);
						break;
				}

				// A key step that succeeds but yields the wrong length is a failure, for example a
				// 16-byte key where 32 bytes are expected.
				if (IsDecryptionSuccess(Result) && (FCEK != null ? FCEK.Length : 0) != WrapCEKSize)
				{
					Result = TSBJWDecryptionResult.jwdrFailure;
				}
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref EncryptedKey);
			}

			return Result;
		}

		protected internal TSBJWDecryptionResult DecryptCEK_AES(byte[]  Key, byte[]  EncryptedKey)
		{
			int AlgID;
			TSBJWDecryptionResult Result = TSBJWDecryptionResult.jwdrSuccess;

			// The ECDH-ES key-wrap variants share this switch because DecryptCEK_ECDH unwraps
			// through this method with its derived key. Every other value falls through to
			// AES-256.
			switch (FActualKeyAlgorithm)
			{
				case TSBJWKeyAlgorithm.jwkalA128KW: case TSBJWKeyAlgorithm.jwkalECDH_ES_A128KW:
					AlgID = 28677; // AES-128
					break;

				case TSBJWKeyAlgorithm.jwkalA192KW: case TSBJWKeyAlgorithm.jwkalECDH_ES_A192KW:
					AlgID = 28678; // AES-192
					break;

				default:
					AlgID = 28679; // AES-256
					break;
			}

			try
			{
				// AES key unwrap with the default key-wrap IV. Any exception from it becomes
				// jwdrFailure unless FDecryptExceptions is set.
				FCEK = TElAESSymmetricCrypto.MetaClass.Instance.KeyWrapDecrypt(AlgID, EncryptedKey, Key, TElAESSymmetricCrypto.MetaClass.Instance.GetDefaultKeyWrapIV(), null);
			}
			catch (Exception E)
			{
				if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperLevel.dlNone)
					SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "Base", "SBJWCrypto", "TElJWEncryption", "DecryptCEK_AES", E);
				if (FDecryptExceptions)
					throw;
				Result = TSBJWDecryptionResult.jwdrFailure;
			}

			return Result;
		}

		protected internal TSBJWDecryptionResult DecryptCEK_AES_GCM(byte[]  Key, byte[]  EncryptedKey, TElJsonObject ProtectedHeader, TElJsonObject UnprotectedHeader, 
			TElJsonObject PerRecipientHeader)
		{
			TSBJWDecryptionResult Result;
			int AlgID;
			byte[]  IV = null;
			byte[]  Tag = null;

			Result = TSBJWDecryptionResult.jwdrSuccess;
			switch (FActualKeyAlgorithm)
			{
				case TSBJWKeyAlgorithm.jwkalA128GCMKW:
					AlgID = 28677; // AES-128
					break;

				case TSBJWKeyAlgorithm.jwkalA192GCMKW:
					AlgID = 28678; // AES-192
					break;

				default:
					AlgID = 28679; // AES-256
					break;
			}

			try
			{
				// tag and iv may sit in the protected, unprotected or per-recipient header. A
				// decoding failure is jwdrInvalidInput, kept apart from jwdrFailure, which means a
				// key that does not decrypt.
				Tag = SBEncoding.__Global.Base64DecodeArray(SBEncoding.__Global.Base64UrlToBase64(GetStringValueFromHeaders(ProtectedHeader, UnprotectedHeader, PerRecipientHeader, FDecryptExceptions, "tag", SBStrUtils.__Global.EmptyString)));
				IV = SBEncoding.__Global.Base64DecodeArray(SBEncoding.__Global.Base64UrlToBase64(GetStringValueFromHeaders(ProtectedHeader, UnprotectedHeader, PerRecipientHeader, FDecryptExceptions, "iv", SBStrUtils.__Global.EmptyString)));
			}
			catch (Exception E)
			{
				if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperLevel.dlNone)
					SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "Base", "SBJWCrypto", "TElJWEncryption", "DecryptCEK_AES_GCM", E);
				if (FDecryptExceptions)
					throw;
				Result = TSBJWDecryptionResult.jwdrInvalidInput;
			}

			if (IsDecryptionSuccess(Result))
			{
				try
				{
					// The encrypted key is decrypted with the recipient key and no additional
					// data, the same empty AD that EncryptCEK_AES_GCM uses.
					if (!DecryptAES_GCM(AlgID, EncryptedKey, Key, IV, SBUtils.__Global.EmptyArray(), Tag, ref FCEK))
					{
						Result = TSBJWDecryptionResult.jwdrFailure;
					}
				}
				catch (Exception E)
				{
					if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperLevel.dlNone)
						SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "Base", "SBJWCrypto", "TElJWEncryption", "DecryptCEK_AES_GCM", E);
					if (FDecryptExceptions)
						throw;
					Result = TSBJWDecryptionResult.jwdrFailure;
				}
			}

			SBUtils.__Global.ReleaseArray(ref Tag);
			SBUtils.__Global.ReleaseArray(ref IV);

			return Result;
		}

		protected internal TSBJWDecryptionResult DecryptCEK_ECDH(TElJWKey Key, byte[]  EncryptedKey, TElJsonObject ProtectedHeader, TElJsonObject UnprotectedHeader, 
			TElJsonObject PerRecipientHeader)
		{
			int WrapCEKSize;
			byte[]  DerivedKey = null;
			TSBJWDecryptionResult Result;

			// Key-encryption key sizes in bytes: 16, 24 or 32 for the A128KW, A192KW and A256KW
			// variants.
			switch (FActualKeyAlgorithm)
			{
				case TSBJWKeyAlgorithm.jwkalECDH_ES_A128KW:
					WrapCEKSize = 16;
					break;

				case TSBJWKeyAlgorithm.jwkalECDH_ES_A192KW:
					WrapCEKSize = 24;
					break;

				default:
					WrapCEKSize = 32;
					break;
			}

			Result = DecryptDeriveECDHKey(Key, WrapCEKSize, ProtectedHeader, UnprotectedHeader, PerRecipientHeader, ref DerivedKey);

			if (IsDecryptionSuccess(Result))
			{
				Result = DecryptCEK_AES(DerivedKey, EncryptedKey);
			}

			// The derived key is released whether or not the unwrap succeeded.
			SBUtils.__Global.ReleaseArray(ref DerivedKey);

			return Result;
		}

		protected internal TSBJWDecryptionResult DecryptCEK_PBES2(byte[]  Key, byte[]  EncryptedKey, TElJsonObject ProtectedHeader, TElJsonObject UnprotectedHeader, 
			TElJsonObject PerRecipientHeader)
		{
			byte[]  DerivedKey = null;
			byte[]  Salt;
			int WrapAlgID = 0;
			int IterationCount;
			TSBJWDecryptionResult Result = TSBJWDecryptionResult.jwdrSuccess;

			Salt = SBEncoding.__Global.Base64DecodeArray(SBEncoding.__Global.Base64UrlToBase64(GetStringValueFromHeaders(ProtectedHeader, UnprotectedHeader, PerRecipientHeader, FDecryptExceptions, "p2s", SBStrUtils.__Global.EmptyString)));
			IterationCount = GetIntValueFromHeaders(ProtectedHeader, UnprotectedHeader, PerRecipientHeader, FDecryptExceptions, "p2c", -1);

			// A missing salt, or a missing iteration count (the -1 default), is invalid input. A
			// count of 0 passes this check.
			if ((Salt != null ? Salt.Length : 0) == 0 || IterationCount < 0)
			{
				Result = TSBJWDecryptionResult.jwdrInvalidInput;
			}
			else
			{
				try
				{
					DerivedKey = DerivePBES2Key(Key, Salt, IterationCount, ref WrapAlgID);

					// The password-derived key unwraps the encrypted key with AES key wrap, using
					// the algorithm DerivePBES2Key returned through WrapAlgID.
					FCEK = TElAESSymmetricCrypto.MetaClass.Instance.KeyWrapDecrypt(WrapAlgID, EncryptedKey, DerivedKey, TElAESSymmetricCrypto.MetaClass.Instance.GetDefaultKeyWrapIV(), null);
				}
				catch (Exception E)
				{
					if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperLevel.dlNone)
						SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "Base", "SBJWCrypto", "TElJWEncryption", "DecryptCEK_PBES2", E);
					if (FDecryptExceptions)
						throw;
					Result = TSBJWDecryptionResult.jwdrFailure;
				}
			}

			SBUtils.__Global.ReleaseArray(ref DerivedKey);
			SBUtils.__Global.ReleaseArray(ref Salt);
			
			return Result;
		}

		protected internal TSBJWDecryptionResult DecryptCEK_RSA(TElJWKey Key, byte[]  EncryptedKey)
		{
			int WrapCEKSize;
			int EncryptedKeyLength;
			TElRSAPublicKeyCrypto Crypto;
			TElRSAKeyMaterial KeyMaterial = new TElRSAKeyMaterial(GetCPM());
			TSBJWDecryptionResult Result;
			object TempObj;

			try
			{
				Key.SaveToKeyMaterial(KeyMaterial, false);

				Crypto = new TElRSAPublicKeyCrypto(GetCPM());

				try
				{
					// SetupRSA picks PKCS#1 v1.5 or OAEP for the algorithm. Its MGF and salt size
					// are copied into the key material so both sides agree.
					SetupRSA(Crypto, FActualKeyAlgorithm);

					KeyMaterial.MGFAlgorithm = Crypto.MGFAlgorithm;
					KeyMaterial.SaltSize = Crypto.SaltSize;

					Crypto.KeyMaterial = KeyMaterial;

					WrapCEKSize = 0;
					SBUtils.__Global.SetLength(ref FCEK, 0);

					EncryptedKeyLength = EncryptedKey != null ? EncryptedKey.Length : 0;
					// Two calls again: the first learns the output size and the second decrypts. A
					// size of 0 after either call counts as failure.
					Crypto.Decrypt(EncryptedKey, 0, EncryptedKeyLength, ref FCEK, 0, ref WrapCEKSize);
					if (WrapCEKSize > 0)
					{
						SBUtils.__Global.SetLength(ref FCEK, WrapCEKSize);
						Crypto.Decrypt(EncryptedKey, 0, EncryptedKeyLength, ref FCEK, 0, ref WrapCEKSize);
					}

					if (WrapCEKSize > 0)
					{
						SBUtils.__Global.SetLength(ref FCEK, WrapCEKSize);
						Result = TSBJWDecryptionResult.jwdrSuccess;
					}
					else
					{
						Result = TSBJWDecryptionResult.jwdrFailure;
					}
				}
				finally
				{
					TempObj = Crypto;
					SBUtils.__Global.FreeAndNil(ref TempObj);
					Crypto = (TElRSAPublicKeyCrypto) TempObj;
				}
			}
			finally
			{
				TempObj = KeyMaterial;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				KeyMaterial = (TElRSAKeyMaterial) TempObj;
			}

			return Result;
		}

		protected internal TSBJWDecryptionResult[]  DecryptCompact(string Source, TElJWKey Key, TElJWKeySet KeySet)
		{
			TSBJWDecryptionResult[]  Results = new TSBJWDecryptionResult[1];
			TElStringTokenizer Tokenizer;
			TElJsonObject ProtectedHeader;
			object TempObj;

			ProtectedHeader = null;
			Results[0] = TSBJWDecryptionResult.jwdrSuccess;

			Tokenizer = new TElStringTokenizer();

			try
			{
				// Empty tokens are kept, so the empty encrypted-key part of a direct or ECDH-ES
				// message still counts as a part. Spaces around parts are trimmed.
				Tokenizer.Delimiters = ".";
				Tokenizer.TrimSpaces = true;
				Tokenizer.ReturnEmptyTokens = true;
				Tokenizer.SourceString = Source;

				// Five parts are read in order, and the ciphertext must not be empty. Text after a
				// fifth dot is never read.
				if (!(Tokenizer.GetNext(ref FEncodedHeader) && Tokenizer.GetNext(ref FEncodedEncryptedKey) && Tokenizer.GetNext(ref FEncodedIV) && Tokenizer.GetNext(ref FEncodedCipherText) && !SBStrUtils.__Global.StringIsEmpty(FEncodedCipherText) && Tokenizer.GetNext(ref FEncodedAuthTag)))
				{
					// With exceptions on, a malformed compact string throws. Otherwise the result
					// is jwdrInvalidInput and no later step runs.
					if (FDecryptExceptions)
						throw new EElJWCryptoError("Invalid compact encoded encrypted JSON");
					Results[0] = TSBJWDecryptionResult.jwdrInvalidInput;
				}

				if (IsDecryptionSuccess(Results[0]))
				{
					Results[0] = DecryptGetProtectedHeader(ref ProtectedHeader);
					try
					{
						if (IsDecryptionSuccess(Results[0]))
						{
							Results[0] = DecryptGetHeadersValues(ProtectedHeader, null);
						}

						if (IsDecryptionSuccess(Results[0]))
						{
							// The compact form has no unprotected or per-recipient header and no
							// AAD, so only the protected header is passed on.
							Results[0] = DecryptParsed(Key, KeySet, SBUtils.__Global.EmptyArray(), ProtectedHeader, null, null);
						}
					}
					finally
					{
						TempObj = ProtectedHeader;
						SBUtils.__Global.FreeAndNil(ref TempObj);
						ProtectedHeader = (TElJsonObject) TempObj;
					}
				}

				// The parts are released so the next operation starts without them.
				SBUtils.__Global.ReleaseString(ref FEncodedHeader);
				SBUtils.__Global.ReleaseString(ref FEncodedEncryptedKey);
				SBUtils.__Global.ReleaseString(ref FEncodedIV);
				SBUtils.__Global.ReleaseString(ref FEncodedCipherText);
				SBUtils.__Global.ReleaseString(ref FEncodedAuthTag);
			}
			finally
			{
				TempObj = Tokenizer;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				Tokenizer = (TElStringTokenizer) TempObj;
			}

			return Results;
		}

		protected internal TSBJWDecryptionResult DecryptData(byte[]  AAD)
		{
			byte[]  IV;
			byte[]  Ciphertext;
			byte[]  Content = null;
			byte[]  AuthData;
			byte[]  AuthTag;
			TSBJWDecryptionResult Result;

			IV = SBEncoding.__Global.Base64DecodeArray(SBEncoding.__Global.Base64UrlToBase64(FEncodedIV));

			// The authenticated data is the ASCII of the encoded protected header, followed by a
			// dot and the Base64url AAD when AAD is present, exactly as EncryptData builds it.
			if ((AAD != null ? AAD.Length : 0) > 0)
				AuthData = SBUtils.__Global.BytesOfString(FEncodedHeader + '.' + SBEncoding.__Global.Base64ToBase64Url(SBEncoding.__Global.Base64EncodeArray(AAD, true)));
			else
				AuthData = SBUtils.__Global.BytesOfString(FEncodedHeader);

			// Ciphertext and tag are decoded from the Base64url parts kept by the parsing step.
			Ciphertext = SBEncoding.__Global.Base64DecodeArray(SBEncoding.__Global.Base64UrlToBase64(FEncodedCipherText));
			AuthTag = SBEncoding.__Global.Base64DecodeArray(SBEncoding.__Global.Base64UrlToBase64(FEncodedAuthTag));

			// The three CBC-HMAC algorithms go to DecryptData_CBC; every other value is treated as
			// GCM.
			switch (FActualEncAlgorithm)
			{
				case TSBJWEncAlgorithm.jwealA128CBC_HS256: case TSBJWEncAlgorithm.jwealA192CBC_HS384: case TSBJWEncAlgorithm.jwealA256CBC_HS512:
					Result = DecryptData_CBC(Ciphertext, IV, AuthData, AuthTag, ref Content);
					break;
		
				default:
					Result = DecryptData_GCM(Ciphertext, IV, AuthData, AuthTag, ref Content);
					break;
			}

			if (IsDecryptionSuccess(Result))
			{
				// Only authenticated content is decompressed, and DecryptDecompress leaves the
				// plaintext in FData.
				Result = DecryptDecompress(Content, (FActualCompression));
			}

			SBUtils.__Global.ReleaseArray(ref Ciphertext);
			SBUtils.__Global.ReleaseArray(ref IV);
			SBUtils.__Global.ReleaseArray(ref AuthData);
			SBUtils.__Global.ReleaseArray(ref AuthTag);
			SBUtils.__Global.ReleaseArray(ref Content);

			return Result;
		}

		protected internal TSBJWDecryptionResult DecryptData_CBC(byte[]  Ciphertext, byte[]  IV, byte[]  AD, byte[]  AuthTag, ref byte[]  Content)
		{
			TSBJWDecryptionResult Result;
			TElSymmetricKeyMaterial KeyMat;
			TElAESSymmetricCrypto AES;
			byte[]  SubKeyD = null;
			byte[]  SubKeyE = null;
			byte[]  Buf;
			byte[]  Value;
			int AESAlg;
			int HMACAlg;
			int I;
			int CiphertextLength;
			object TempObj;
			// KeyBits holds a byte count: 256 bits become 32 bytes, split below into a 16-byte MAC
			// key (first half) and a 16-byte AES key (second half).
			int KeyBits = __Global.EncAlgBits[(int) FActualEncAlgorithm] / 8;

			AESAlg = __Global.EncAlgID[(int) FActualEncAlgorithm];
			HMACAlg = __Global.EncHashAlgID[(int) FActualEncAlgorithm];

			int PartSize = KeyBits / 2;

			SBUtils.__Global.SetLength(ref SubKeyE, PartSize);
			// FCEK is taken to have the length that DecryptCEK already checked.
			SBUtils.__Global.SBMove(FCEK, 0, SubKeyE, 0, PartSize);

			// The MAC covers AD, IV, ciphertext, and the AD length in bits as a 64-bit big-endian
			// value. 30 bytes of AD give a length field of 240.
			Buf = SBUtils.__Global.SBConcatMultipleArrays(new byte[][] {AD, IV, Ciphertext, SBUtils.__Global.GetByteArrayFromInt64BE((AD != null ? AD.Length : 0) * (long) 8)});

			Value = CalcHMACSHA(HMACAlg, SubKeyE, Buf);
			SBUtils.__Global.SetLength(ref Value, PartSize);
			// The HMAC is cut to half the key size and compared with the tag before any
			// decryption. A mismatch returns jwdrInvalidAuthTag without touching the ciphertext.
			if (SBUtils.__Global.CompareArrays(AuthTag, Value) == 0)
			{
				SBUtils.__Global.SetLength(ref SubKeyD, PartSize);
				SBUtils.__Global.SBMove(FCEK, PartSize, SubKeyD, 0, PartSize);

				AES = new TElAESSymmetricCrypto(AESAlg, TSBSymmetricCryptoMode.cmCBC, GetCPM());

				try
				{
					AES.Padding = TSBSymmetricCipherPadding.cpPKCS5;

					KeyMat = new TElSymmetricKeyMaterial(GetCPM());

					try
					{
						KeyMat.Key = SubKeyD;

						KeyMat.IV = IV;

						AES.KeyMaterial = KeyMat;

						I = 0;

						SBUtils.__Global.SetLength(ref Content, 0);

						CiphertextLength = Ciphertext != null ? Ciphertext.Length : 0;

						// The first decrypt sizes the output. The second returns the real length
						// after PKCS#5 padding is removed, and Content is trimmed to that length.
						AES.Decrypt(Ciphertext, 0, CiphertextLength, ref Content, 0, ref I);
						SBUtils.__Global.SetLength(ref Content, I);

						AES.Decrypt(Ciphertext, 0, CiphertextLength, ref Content, 0, ref I);
						SBUtils.__Global.SetLength(ref Content, I);
					}
					finally
					{
						TempObj = KeyMat;
						SBUtils.__Global.FreeAndNil(ref TempObj);
						KeyMat = (TElSymmetricKeyMaterial) TempObj;
					}
				}
				finally
				{
					TempObj = AES;
					SBUtils.__Global.FreeAndNil(ref TempObj);
					AES = (TElAESSymmetricCrypto) TempObj;
				}

				Result = TSBJWDecryptionResult.jwdrSuccess;
			}
			else
			{
				Result = TSBJWDecryptionResult.jwdrInvalidAuthTag;
			}

			SBUtils.__Global.ReleaseArray(ref SubKeyD);
			SBUtils.__Global.ReleaseArray(ref SubKeyE);
			SBUtils.__Global.ReleaseArray(ref Buf);
			SBUtils.__Global.ReleaseArray(ref Value);

			return Result;
		}

		protected internal TSBJWDecryptionResult DecryptData_GCM(byte[]  Ciphertext, byte[]  IV, byte[]  AD, byte[]  AuthTag, ref byte[]  Content)
		{
			TSBJWDecryptionResult Result;
			int AESAlg;

			AESAlg = __Global.EncAlgID[(int) FActualEncAlgorithm];

			// Any GCM failure, including an empty plaintext, is reported as jwdrInvalidAuthTag.
			if (DecryptAES_GCM(AESAlg, Ciphertext, FCEK, IV, AD, AuthTag, ref Content))
			{
				Result = TSBJWDecryptionResult.jwdrSuccess;
			}
			else
			{
				Result = TSBJWDecryptionResult.jwdrInvalidAuthTag;
			}

			return Result;
		}

		protected internal TSBJWDecryptionResult DecryptDecompress(byte[]  Data, TSBJWCompression Compression)
		{
			uint Size;
			TZlibContext Context = new TZlibContext();
			TSBJWDecryptionResult Result = TSBJWDecryptionResult.jwdrSuccess;

			switch (Compression)
			{
				case TSBJWCompression.jwcNone:
					// Without compression, FData takes the decrypted array itself.
					FData = (byte[] ) Data;
					break;

				case TSBJWCompression.jwcDeflate:
					
					Size = (uint) (Data != null ? Data.Length : 0);

					// Output room is 50 times the compressed size, so 200 bytes of input allow up
					// to 10000 bytes of plaintext.
					Size *= 50;

					SBUtils.__Global.SetLength(ref FData, (int) Size);

					SBZlib.__Global.InitializeDecompressionEx(ref Context, false);

					try
					{
						SBZlib.__Global.Decompress(ref Context, Data, (uint) (Data != null ? Data.Length : 0), ref FData, ref Size);
					}
					catch (Exception E)
					{
						if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperLevel.dlNone)
							SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "Base", "SBJWCrypto", "TElJWEncryption", "DecryptDecompress", E);
						Size = 0;
						if (FDecryptExceptions)
							throw;
						Result = TSBJWDecryptionResult.jwdrInvalidCompression;
					}
					finally
					{
						// Size holds the produced length after Decompress, or 0 after an error.
						// FData ends trimmed to the output or empty, and the context is always
						// finalized.
						SBUtils.__Global.SetLength(ref FData, (int) Size);
						SBZlib.__Global.FinalizeDecompressionEx(ref Context);
					}
					
					break;
			}

			return Result;
		}

		protected internal TSBJWDecryptionResult DecryptDeriveECDHKey(TElJWKey Key, int KeySize, TElJsonObject ProtectedHeader, TElJsonObject UnprotectedHeader, TElJsonObject PerRecipientHeader, 
			ref byte[]  DerivedKey)
		{			
			byte[]  PartyUInfo = null;
			byte[]  PartyVInfo = null;
			TElJWKey EphKey = new TElJWKey(this);
			TSBJWDecryptionResult Result;
			
			try
			{
				// The sender's ephemeral public key comes from epk. Without it the result stays
				// jwdrInvalidInput and nothing is derived.
				Result = DecryptGetECDHEphemeralKey(ProtectedHeader, UnprotectedHeader, PerRecipientHeader, EphKey);
				if (IsDecryptionSuccess(Result))
				{
					try
					{
						PartyUInfo = SBEncoding.__Global.Base64DecodeArray(SBEncoding.__Global.Base64UrlToBase64(GetStringValueFromHeaders(ProtectedHeader, UnprotectedHeader, PerRecipientHeader, false, "apu", SBStrUtils.__Global.EmptyString)));
						PartyVInfo = SBEncoding.__Global.Base64DecodeArray(SBEncoding.__Global.Base64UrlToBase64(GetStringValueFromHeaders(ProtectedHeader, UnprotectedHeader, PerRecipientHeader, false, "apv", SBStrUtils.__Global.EmptyString)));
					}
					catch (Exception E)
					{
						if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperLevel.dlNone)
							SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "Base", "SBJWCrypto", "TElJWEncryption", "DecryptDeriveECDHKey", E);
						if (FDecryptExceptions)
							throw;
						Result = TSBJWDecryptionResult.jwdrInvalidInput;
					}
				}

				if (IsDecryptionSuccess(Result))
				{
					try
					{
						// The ephemeral key acts as the public side and the recipient key as the
						// private side, mirroring EncryptDeriveECDHKey.
						DerivedKey = DeriveECDHKey(EphKey, Key, PartyUInfo, PartyVInfo, KeySize);
					}
					catch (Exception E)
					{
						if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperLevel.dlNone)
							SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "Base", "SBJWCrypto", "TElJWEncryption", "DecryptDeriveECDHKey", E);
						if (FDecryptExceptions)
							throw;
						Result = TSBJWDecryptionResult.jwdrFailure;
					}
				}
			}
			finally
			{
				// The ephemeral key and the party info are released in finally, whether the
				// derivation succeeded, failed or threw.
				object TempObj = EphKey;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				EphKey = (TElJWKey) TempObj;
				SBUtils.__Global.ReleaseArray(ref PartyUInfo);
				SBUtils.__Global.ReleaseArray(ref PartyVInfo);
			}

			return Result;
		}

		protected internal TSBJWDecryptionResult DecryptGetECDHEphemeralKey(TElJsonObject ProtectedHeader, TElJsonObject UnprotectedHeader, TElJsonObject PerRecipientHeader, TElJWKey Key)
		{
			TElJsonObject Value;
			// Starts as jwdrInvalidInput, so a missing epk, or a load failure with exceptions off,
			// is reported without any further step.
			TSBJWDecryptionResult Result = TSBJWDecryptionResult.jwdrInvalidInput;

			try
			{
				Value = GetObjectValueFromHeaders(ProtectedHeader, UnprotectedHeader, PerRecipientHeader, FDecryptExceptions, "epk");
				if (Value != null)
				{
					try
					{
						// The epk value must load as an elliptic-curve key.
						Key.LoadFromJSON(Value, TSBJWKeyUse.jwuseUnknown, TSBJWKeyType.jwkEllipticCurve);
						Result = TSBJWDecryptionResult.jwdrSuccess;
					}
					catch (Exception E)
					{
						if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperLevel.dlNone)
							SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "Base", "SBJWCrypto", "TElJWEncryption", "DecryptGetECDHEphemeralKey", E);
						if (FDecryptExceptions)
							throw;
					}
				}
			}
			catch (Exception E)
			{
				if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperLevel.dlNone)
					SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "Base", "SBJWCrypto", "TElJWEncryption", "DecryptGetECDHEphemeralKey", E);
				if (FDecryptExceptions)
					throw;
			}

			return Result;
		}

		protected internal TSBJWDecryptionResult DecryptGetHeadersValues(TElJsonObject ProtectedHeader, TElJsonObject UnprotectedHeader)
		{
			TSBJWDecryptionResult Result = TSBJWDecryptionResult.jwdrSuccess;

			try
			{
				// enc and zip are read from the protected and unprotected headers only, never from
				// a per-recipient header, because they apply to the shared content.
				FActualEncAlgorithm = __Global.ParseEncAlgorithm(GetStringValueFromHeaders(ProtectedHeader, UnprotectedHeader, null, true, "enc", SBStrUtils.__Global.EmptyString));
				FActualCompression = __Global.ParseCompression(GetStringValueFromHeaders(ProtectedHeader, UnprotectedHeader, null, false, "zip", SBStrUtils.__Global.EmptyString));
			}
			catch (Exception E)
			{
				if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperLevel.dlNone)
					SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "Base", "SBJWCrypto", "TElJWEncryption", "DecryptGetHeadersValues", E);
				if (FDecryptExceptions)
					throw;
				Result = TSBJWDecryptionResult.jwdrInvalidInput;
			}
			return Result;
		}

		/// <summary>
		/// Computes the size argument passed to GetKey. It uses the KeyAlgBits entry when that is
		/// nonzero. Otherwise AES wrap algorithms keep 0, direct uses the content key size, and
		/// ECDH variants use the ephemeral key's size, or -1 when epk cannot be read.
		/// </summary>
		protected internal int DecryptGetKeyBits(TElJsonObject ProtectedHeader, TElJsonObject UnprotectedHeader, TElJsonObject PerRecipientHeader)
		{
			int Result;
			TElJWKey EphKey;
			
			Result = __Global.KeyAlgBits[(int)FActualKeyAlgorithm];
			if (Result == 0)
			{
				switch (FActualKeyAlgorithm)
				{
					case TSBJWKeyAlgorithm.jwkalA128KW: case TSBJWKeyAlgorithm.jwkalA192KW: case TSBJWKeyAlgorithm.jwkalA256KW: case TSBJWKeyAlgorithm.jwkalA128GCMKW: case TSBJWKeyAlgorithm.jwkalA192GCMKW: case TSBJWKeyAlgorithm.jwkalA256GCMKW:
						break;

					case TSBJWKeyAlgorithm.jwkalDirect:
						Result = __Global.EncAlgBits[(int) FActualEncAlgorithm];
						break;

					case TSBJWKeyAlgorithm.jwkalECDH_ES: case TSBJWKeyAlgorithm.jwkalECDH_ES_A128KW: case TSBJWKeyAlgorithm.jwkalECDH_ES_A192KW: case TSBJWKeyAlgorithm.jwkalECDH_ES_A256KW:
						EphKey = new TElJWKey(this);
						try
						{
							if (IsDecryptionSuccess(DecryptGetECDHEphemeralKey(ProtectedHeader, UnprotectedHeader, PerRecipientHeader, EphKey)))
							{
								Result = EphKey.Bits;
							}
							else
							{
								Result = -1;
							}
						}
						finally
						{
							object TempObj = EphKey;
							SBUtils.__Global.FreeAndNil(ref TempObj);
							EphKey = (TElJWKey) TempObj;
						}
						break;
				}
			}

			return Result;
		}

		protected internal TSBJWDecryptionResult DecryptGetProtectedHeader(ref TElJsonObject Header)
		{			
			TSBJWDecryptionResult Result = TSBJWDecryptionResult.jwdrSuccess;
			if (!SBStrUtils.__Global.StringIsEmpty(FEncodedHeader))
			{
				try
				{
					// The header is Base64url-decoded, parsed, and must be a JSON object.
					Header = __Global.GetJSONObject(TElJsonEntity.Read(__Global.Base64UrlDecode(FEncodedHeader)), true);
				}
				catch (Exception E)
				{
					if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperLevel.dlNone)
						SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "Base", "SBJWCrypto", "TElJWEncryption", "DecryptGetProtectedHeader", E);
					if (FDecryptExceptions)
						throw new EElJWCryptoError("Invalid encoded JSON signing/encryption header");
					Result = TSBJWDecryptionResult.jwdrInvalidInput;
				}
			}
			else
			{
				// An empty encoded header yields a new empty object, so callers always have an
				// object to free.
				Header = new TElJsonObject();
			}
			return Result;
		}

		protected internal TSBJWDecryptionResult[]  DecryptJSON(TElJsonObject Source, TElJWKey Key, TElJWKeySet KeySet)
		{
			int I;
			byte[]  AAD = null;
			TSBJWKeyAlgorithm[]  Algorithms;
			TElJsonArray TmpHeaders;
			TElJsonArray RecipientHeaders;
			TElJsonObject ProtectedHeader;
			TElJsonObject UnprotectedHeader;
			TSBJWDecryptionResult[]  Results = new TSBJWDecryptionResult[1];
			object TempObj;
			
			Algorithms = new TSBJWKeyAlgorithm[0];
			ProtectedHeader = null;
			UnprotectedHeader = null;
			Results[0] = TSBJWDecryptionResult.jwdrSuccess;

			try
			{
				// Base64URL encoded
				FEncodedHeader = __Global.GetJSONValueIfExists(Source, "protected", SBStrUtils.__Global.EmptyString);
				UnprotectedHeader = Source.GetObjectIfExists("unprotected");

				AAD = __Global.GetJSONByteArrayUrl(Source, "aad", false);

				FEncodedIV = __Global.GetJSONValueIfExists(Source, "iv", SBStrUtils.__Global.EmptyString);
				// ciphertext is read with GetJSONValue rather than the IfExists form used for the
				// optional members.
				FEncodedCipherText = __Global.GetJSONValue(Source, "ciphertext");
				FEncodedAuthTag = __Global.GetJSONValueIfExists(Source, "tag", SBStrUtils.__Global.EmptyString);

				Results[0] = DecryptGetProtectedHeader(ref ProtectedHeader);
			}
			catch (Exception E)
			{
				if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperLevel.dlNone)
					SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "Base", "SBJWCrypto", "TElJWEncryption", "DecryptJSON", E);
				ProtectedHeader = null;
				if (FDecryptExceptions)
					throw;
				Results[0] = TSBJWDecryptionResult.jwdrInvalidInput;
			}

			try
			{
				if (IsDecryptionSuccess(Results[0]))
				{
					// enc and zip are parsed once here for all recipients, since the content is
					// shared.
					DecryptGetHeadersValues(ProtectedHeader, UnprotectedHeader);

					// A recipients array marks the general JSON form. Without one, the top-level
					// object is treated as the only recipient.
					TmpHeaders = Source.GetArrayIfExists("recipients");

					if (TmpHeaders != null)
					{
						RecipientHeaders = new TElJsonArray();
						try
						{
							TempObj = Results;
							SBUtils.__Global.SetLength(ref TempObj, TmpHeaders.Length);
							Results = (TSBJWDecryptionResult[]) TempObj;
							TempObj = Algorithms;
							SBUtils.__Global.SetLength(ref TempObj, TmpHeaders.Length);
							Algorithms = (TSBJWKeyAlgorithm[]) TempObj;

							// Each recipient is tried with the shared headers, and its result and
							// key algorithm are stored at the same index.
							for (I = 0; I <= TmpHeaders.Length - 1; I++)
							{
								Results[I] = DecryptParsedJSON(TmpHeaders.GetObject(I), Key, KeySet, AAD, 
									ProtectedHeader, UnprotectedHeader, RecipientHeaders);
								Algorithms[I] = FActualKeyAlgorithm;
							}

							FPerRecipientHeaders.Clear();
							// The per-recipient headers of this message replace those kept from an
							// earlier one.
							FPerRecipientHeaders.Assign(RecipientHeaders);
						}
						finally
						{
							TempObj = RecipientHeaders;
							SBUtils.__Global.FreeAndNil(ref TempObj);
							RecipientHeaders = (TElJsonArray) TempObj;
						}

						// FActualKeyAlgorithm still holds the last recipient's algorithm. If any
						// recipient used a different one, for example RSA-OAEP for one and A128KW
						// for another, it becomes jwkalUnknown.
						for (I = 0; I <= TmpHeaders.Length - 1; I++)
						{
							if (Algorithms[I] != FActualKeyAlgorithm)
							{
								FActualKeyAlgorithm = TSBJWKeyAlgorithm.jwkalUnknown;
								break;
							}
						}
					}
					else
					{
						Results[0] = DecryptParsedJSON(Source, Key, KeySet, AAD,
							ProtectedHeader, UnprotectedHeader, null);
					}
				}
			}
			finally
			{
				TempObj = ProtectedHeader;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				ProtectedHeader = (TElJsonObject) TempObj;
			}

			SBUtils.__Global.ReleaseArray(ref AAD);
			SBUtils.__Global.ReleaseString(ref FEncodedHeader);
			SBUtils.__Global.ReleaseString(ref FEncodedIV);
			SBUtils.__Global.ReleaseString(ref FEncodedCipherText);
			SBUtils.__Global.ReleaseString(ref FEncodedAuthTag);

			return Results;
		}

		protected internal TSBJWDecryptionResult DecryptParsed(TElJWKey Key, TElJWKeySet KeySet, byte[]  AAD, TElJsonObject ProtectedHeader, TElJsonObject UnprotectedHeader, 
			TElJsonObject PerRecipientHeader)
		{
			string KeyID;
			int I;
			TElJWKey TmpKey;
			TSBJWDecryptionResult Result = TSBJWDecryptionResult.jwdrSuccess;

			// alg may come from any header level. An unknown value is invalid input, and no key is
			// tried.
			FActualKeyAlgorithm = __Global.ParseKeyAlgorithm(GetStringValueFromHeaders(ProtectedHeader, UnprotectedHeader, PerRecipientHeader, true, "alg", SBStrUtils.__Global.EmptyString));
			if (FActualKeyAlgorithm == TSBJWKeyAlgorithm.jwkalUnknown)
			{
				if (FDecryptExceptions)
					throw new EElJWCryptoError("Unknown key encrypt/agreement algorithm");
				Result = TSBJWDecryptionResult.jwdrInvalidInput;
			}

			if (IsDecryptionSuccess(Result))
			{
				KeyID = GetStringValueFromHeaders(ProtectedHeader, UnprotectedHeader, PerRecipientHeader, false, "kid", SBStrUtils.__Global.EmptyString);
				I = 0;

				while (true)
				{					
					// GetKey is asked for the I-th candidate matching the key id, the key kinds
					// listed for the algorithm, and the size from DecryptGetKeyBits, among Key and
					// KeySet.
					TmpKey = GetKey(KeyID, __Global.KeyAlgKeys[(int) FActualKeyAlgorithm], DecryptGetKeyBits(ProtectedHeader, UnprotectedHeader, PerRecipientHeader), I, Key, KeySet);
					if (TmpKey != null)
					{
						Result = DecryptCEK(TmpKey, ProtectedHeader, UnprotectedHeader, PerRecipientHeader);
						if (IsDecryptionSuccess(Result))
						{
							Result = DecryptData(AAD);
						}

						// The first key with which both the content key and the content decrypt
						// ends the search with success.
						if (IsDecryptionSuccess(Result))
						{
							break;
						}
					}
					else
					{
						// No candidate at all gives jwdrKeyNotFound. Running out of candidates
						// after earlier tries keeps the last failure.
						if (I == 0)
							Result = TSBJWDecryptionResult.jwdrKeyNotFound;
						break;
					}

					I++;
					// Without a KeySet only one attempt is made. With three keys where the second
					// works, I = 0 fails, I = 1 succeeds, and the loop breaks.
					if (KeySet == null || I >= KeySet.Count)
						break;
				}
			}

			return Result;
		}
		
		protected internal TSBJWDecryptionResult DecryptParsedJSON(TElJsonObject Source, TElJWKey Key, TElJWKeySet KeySet, byte[]  AAD, TElJsonObject ProtectedHeader, 
			TElJsonObject UnprotectedHeader, TElJsonArray PerRecipientHeaders)
		{
			TElJsonObject PerRecipientHeader = null;			
			TSBJWDecryptionResult Result = TSBJWDecryptionResult.jwdrSuccess;

			try
			{
				FEncodedEncryptedKey = __Global.GetJSONValueIfExists(Source, "encrypted_key", SBStrUtils.__Global.EmptyString);

				PerRecipientHeader = Source.GetObjectIfExists("header");
			}
			catch (Exception E)
			{
				if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperLevel.dlNone)
					SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "Base", "SBJWCrypto", "TElJWEncryption", "DecryptParsedJSON", E);
				if (FDecryptExceptions)
					throw;
				Result = TSBJWDecryptionResult.jwdrInvalidInput;
			}

			if (IsDecryptionSuccess(Result))
			{
				Result = DecryptParsed(Key, KeySet, AAD, ProtectedHeader, UnprotectedHeader, PerRecipientHeader);
			}

			if (PerRecipientHeaders != null)
			{
				// A clone or an empty object is appended for every recipient, so
				// PerRecipientHeaders stays index-aligned with the results.
				if (PerRecipientHeader != null)
					PerRecipientHeaders.Append(PerRecipientHeader.Clone());
				else
					PerRecipientHeaders.Append(new TElJsonObject());
			}

			// The encrypted key belongs to this recipient only and is cleared before the next one.
			SBUtils.__Global.ReleaseString(ref FEncodedEncryptedKey);

			return Result;
		}

		protected internal TSBJWDecryptionResult[]  DecryptString(string Source, TElJWKey Key, TElJWKeySet Keys)
		{
			TElJsonObject Parsed;			
			TSBJWDecryptionResult[]  Result;

			// Any '{' selects the JSON form. Compact messages consist of Base64url parts and dots,
			// which never contain that character.
			if (SBStrUtils.__Global.StringIndexOf(Source, '{') >= 0)
			{
				Parsed = __Global.GetJSONObject(TElJsonEntity.Read(Source), true);
				try
				{
					Result = DecryptJSON(Parsed, Key, Keys);
				}
				finally
				{
					object TempObj = Parsed;
					SBUtils.__Global.FreeAndNil(ref TempObj);
					Parsed = (TElJsonObject) TempObj;
				}
			}
			else
			{
				Result = DecryptCompact(Source, Key, Keys);
			}
			return Result;
		}

		/// <summary>
		/// Performs ECDH between one key's public point and the other key's private key. The shared
		/// secret is then stretched into KeySize bytes with a SHA-256 counter KDF.
		/// </summary>
		protected internal byte[]  DeriveECDHKey(TElJWKey PublicKey, TElJWKey SecretKey, byte[]  PartyUInfo, byte[]  PartyVInfo, int KeySize)
		{
			byte[]  Value = null, PubValue = null;
			byte[]  Seed;
			string Alg;
			TElECKeyMaterial KeyMat;
			TElHashFunction Hash;
			TElECDHPublicKeyCrypto Crypto;
			int TmpSize, I, J;
			int PubValueLength;
			byte[]  Result = null;
			object TempObj;
			
			Crypto = new TElECDHPublicKeyCrypto(GetCPM());

			try
			{
				Crypto.OutputEncoding = TSBPublicKeyCryptoEncoding.pkeBinary;
				Crypto.InputEncoding = TSBPublicKeyCryptoEncoding.pkeBinary;

				KeyMat = new TElECKeyMaterial(GetCPM());

				try
				{
					PublicKey.SaveToKeyMaterial(KeyMat, true);

					// Q is copied out before the secret key is loaded into the same key material.
					PubValue = (byte[] ) SBStrUtils.__Global.SBCopy(KeyMat.Q);

					SecretKey.SaveToKeyMaterial(KeyMat, false);

					Crypto.KeyMaterial = KeyMat;

					TmpSize = 0;
					SBUtils.__Global.SetLength(ref Value, 0);

					PubValueLength = PubValue != null ? PubValue.Length : 0;

					// Decrypt on the ECDH object turns the peer's public point into the shared
					// secret. The first call sizes it and the second computes it.
					Crypto.Decrypt(PubValue, 0, PubValueLength, ref Value, 0, ref TmpSize);
					SBUtils.__Global.SetLength(ref Value, TmpSize);

					Crypto.Decrypt(PubValue, 0, PubValueLength, ref Value, 0, ref TmpSize);
					SBUtils.__Global.SetLength(ref Value, TmpSize);

					SBUtils.__Global.ReleaseArray(ref PubValue);

					// The algorithm id fed into the KDF is the enc name for plain ECDH-ES and the
					// alg name for the key-wrap variants.
					if (FActualKeyAlgorithm == TSBJWKeyAlgorithm.jwkalECDH_ES)
						Alg = __Global.SEncAlgorithmValues[(int) FActualEncAlgorithm];
					else
						Alg = __Global.SKeyAlgorithmValues[(int) FActualKeyAlgorithm];

					// The KDF input is the length-prefixed algorithm id, PartyUInfo and
					// PartyVInfo, each length a 32-bit big-endian count, followed by the key size
					// in bits.
					Seed = SBUtils.__Global.SBConcatMultipleArrays(new byte[][] {SBUtils.__Global.GetByteArrayFromDWordBE((uint) (Alg != null ? Alg.Length : 0)), SBUtils.__Global.BytesOfString(Alg), SBUtils.__Global.GetByteArrayFromDWordBE((uint) (PartyUInfo != null ? PartyUInfo.Length : 0)), PartyUInfo, SBUtils.__Global.GetByteArrayFromDWordBE((uint) (PartyVInfo != null ? PartyVInfo.Length : 0)), PartyVInfo, SBUtils.__Global.GetByteArrayFromDWordBE((uint) (KeySize*8))});

					// counter starts from 1
					J = (KeySize + 31) / 32;
					// J is the number of 32-byte hash blocks, rounded up. KeySize 16 needs 1
					// block, later cut to 16 bytes; KeySize 64 needs 2.
					if (J < 1)
						J = 1;

					SBUtils.__Global.SetLength(ref Result, J*32);

					for (I = 1; I <= J; I++)
					{
						Hash = new TElHashFunction(28932, (TElCPParameters) null, GetCPM()); // SHA-256

						try
						{
							// Each block hashes the big-endian counter, the shared secret and the
							// seed, and is stored at offset (I - 1) * 32.
							Hash.Update(SBUtils.__Global.GetByteArrayFromDWordBE((uint) I));

							Hash.Update(Value);

							Hash.Update(Seed);

							PubValue = Hash.Finish();
							SBUtils.__Global.SBMove(PubValue, 0, Result, (I - 1)*32, 32);
						}
						finally
						{
							TempObj = Hash;
							SBUtils.__Global.FreeAndNil(ref TempObj);
							Hash = (TElHashFunction) TempObj;
						}
					}

					// The result is cut from whole 32-byte blocks down to exactly KeySize bytes.
					SBUtils.__Global.SetLength(ref Result, KeySize);
				}
				finally
				{
					TempObj = KeyMat;
					SBUtils.__Global.FreeAndNil(ref TempObj);
					KeyMat = (TElECKeyMaterial) TempObj;
				}
			}
			finally
			{
				TempObj = Crypto;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				Crypto = (TElECDHPublicKeyCrypto) TempObj;
			}

			return Result;
		}

		protected internal byte[]  DerivePBES2Key(byte[]  Key, byte[]  Salt, int IterationCount, ref int WrapAlgID)
		{
			TElPKCS5PBE PBE;
			string Pass;
			int KeyLen;
			int PrfId;
			byte[]  Result;

			// Each PBES2 variant fixes three things: the derived key length in bits, the AES
			// key-wrap algorithm returned through WrapAlgID, and the HMAC used as PRF.
			switch (FActualKeyAlgorithm)
			{
				case TSBJWKeyAlgorithm.jwkalPBES2_HS256_A128KW:
					KeyLen = 128;
					WrapAlgID = 28677; // AES-128
					PrfId = 29443; // HMAC-SHA256
					break;

				case TSBJWKeyAlgorithm.jwkalPBES2_HS384_A192KW:
					KeyLen = 192;
					WrapAlgID = 28678; // AES-192
					PrfId = 29444; // HMAC-SHA384
					break;

				default:
					KeyLen = 256;
					WrapAlgID = 28679; // AES-256
					PrfId = 29445; // HMAC-SHA512
					break;
			}

			PBE = new TElPKCS5PBE(28677, PrfId, true);

			try
			{
				PBE.PseudoRandomFunction = PrfId;

				PBE.IterationCount = IterationCount;

				// The salt fed to key derivation is the algorithm name, a zero byte, and then the
				// p2s bytes.
				PBE.Salt = (byte[] ) SBUtils.__Global.BytesOfString(__Global.SKeyAlgorithmValues[(int) FActualKeyAlgorithm] + (char)0 + SBUtils.__Global.StringOfBytes(Salt));

				// The key value is read as UTF-8 password text.
				Pass = SBStrUtils.__Global.UTF8ToStr(Key);

				// DeriveKey takes the length in bits, so 128 gives a 16-byte key for AES-128 key
				// wrap.
				Result = PBE.DeriveKey(Pass, KeyLen);

				SBUtils.__Global.ReleaseString(ref Pass);
			}
			finally
			{
				object TempObj = PBE;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				PBE = (TElPKCS5PBE) TempObj;
			}

			return Result;
		}

		protected internal void EncryptAES_GCM(int AlgID, byte[]  Content, byte[]  CEK, byte[]  IV, 
			byte[]  AD, ref byte[]  CipherText, ref byte[]  AuthTag)
		{
			TElSymmetricKeyMaterial KeyMat;
			TElAESSymmetricCrypto AES;
			int I, TagBytes;
			int ADLength, ContentLength;
			object TempObj;

			TagBytes = 16;

			AES = new TElAESSymmetricCrypto(AlgID, TSBSymmetricCryptoMode.cmGCM, GetCPM());

			try
			{
				AES.Padding = TSBSymmetricCipherPadding.cpNone;

				AES.TagSize = TagBytes;

				KeyMat = new TElSymmetricKeyMaterial(GetCPM());

				try
				{
					KeyMat.Key = CEK;

					AES.KeyMaterial = KeyMat;

					AES.Nonce = IV;

					I = 0;
					SBUtils.__Global.SetLength(ref CipherText, 0);
					ADLength = AD != null ? AD.Length : 0;
					ContentLength = Content != null ? Content.Length : 0;
					// As in decryption, the first call reports the output size and the second
					// encrypts. The output is the ciphertext followed by the tag.
					AES.EncryptAEAD(AD, 0, ADLength, Content, 0, ContentLength, ref CipherText, 0, ref I);
					SBUtils.__Global.SetLength(ref CipherText, I);

					AES.EncryptAEAD(AD, 0, ADLength, Content, 0, ContentLength, ref CipherText, 0, ref I);
					SBUtils.__Global.SetLength(ref CipherText, I);

					// The last 16 bytes become AuthTag, and CipherText is cut before them. 100
					// bytes of content give 116 bytes, with the tag starting at offset 100.
					I = I - TagBytes;
					SBUtils.__Global.SetLength(ref AuthTag, TagBytes);
					SBUtils.__Global.SBMove(CipherText, I, AuthTag, 0, TagBytes);
					SBUtils.__Global.SetLength(ref CipherText, I);
				}
				finally
				{
					TempObj = KeyMat;
					SBUtils.__Global.FreeAndNil(ref TempObj);
					KeyMat = (TElSymmetricKeyMaterial) TempObj;
				}
			}
			finally
			{
				TempObj = AES;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				AES = (TElAESSymmetricCrypto) TempObj;
			}
		}

		protected internal void EncryptCEK(TElJWKey Key, TElJsonObject ProtectedHeader, TElJsonObject UnprotectedHeader, TElJsonObject PerRecipientHeader)
		{
			byte[]  CEK = SBUtils.__Global.EmptyArray();

			// Wraps FCEK for this recipient. Direct and plain ECDH-ES have nothing to wrap, so CEK
			// stays empty.
			switch (FActualKeyAlgorithm)
			{
				case TSBJWKeyAlgorithm.jwkalRSA1_5: case TSBJWKeyAlgorithm.jwkalRSA_OAEP: case TSBJWKeyAlgorithm.jwkalRSA_OAEP_256:
					CEK = EncryptCEK_RSA(Key);
					break;

				case TSBJWKeyAlgorithm.jwkalA128KW: case TSBJWKeyAlgorithm.jwkalA192KW: case TSBJWKeyAlgorithm.jwkalA256KW:
					CEK = EncryptCEK_AES(Key.KeyValue);
					break;

				case TSBJWKeyAlgorithm.jwkalDirect:
					break;

				case TSBJWKeyAlgorithm.jwkalECDH_ES_A128KW: case TSBJWKeyAlgorithm.jwkalECDH_ES_A192KW: case TSBJWKeyAlgorithm.jwkalECDH_ES_A256KW:
					CEK = EncryptCEK_ECDH(Key, ProtectedHeader, UnprotectedHeader, PerRecipientHeader);
					break;

				case TSBJWKeyAlgorithm.jwkalA128GCMKW: case TSBJWKeyAlgorithm.jwkalA192GCMKW: case TSBJWKeyAlgorithm.jwkalA256GCMKW:
					CEK = EncryptCEK_AES_GCM(Key.KeyValue, ProtectedHeader, UnprotectedHeader, PerRecipientHeader);
					break;

				case TSBJWKeyAlgorithm.jwkalPBES2_HS256_A128KW: case TSBJWKeyAlgorithm.jwkalPBES2_HS384_A192KW: case TSBJWKeyAlgorithm.jwkalPBES2_HS512_A256KW:
					CEK = EncryptCEK_PBES2(Key.KeyValue, ProtectedHeader, UnprotectedHeader, PerRecipientHeader);
					break;
			}

			if ((CEK != null ? CEK.Length : 0) > 0)
			{
				FEncodedEncryptedKey = SBEncoding.__Global.Base64ToBase64Url(SBEncoding.__Global.Base64EncodeArray(CEK, false));
				SBUtils.__Global.ReleaseArray(ref CEK);
			}
			else
			{
				// An empty wrapped key becomes an empty encrypted-key part, which is why compact
				// output can contain two adjacent dots.
				FEncodedEncryptedKey = SBStrUtils.__Global.EmptyString;
			}
		}

		protected internal byte[]  EncryptCEK_AES(byte[]  Key)
		{
			int AlgID;
			byte[]  Result;
				
			switch (FActualKeyAlgorithm)
			{
				case TSBJWKeyAlgorithm.jwkalA128KW: case TSBJWKeyAlgorithm.jwkalECDH_ES_A128KW:
					AlgID = 28677; // AES-128
					break;

				case TSBJWKeyAlgorithm.jwkalA192KW: case TSBJWKeyAlgorithm.jwkalECDH_ES_A192KW:
					AlgID = 28678; // AES-192
					break;

				default:
					AlgID = 28679; // AES-256
					break;
			}

			// Wraps FCEK under the given key with the default key-wrap IV. Callers pass either the
			// recipient key or an ECDH-derived key.
			Result = TElAESSymmetricCrypto.MetaClass.Instance.KeyWrapEncrypt(AlgID, FCEK, Key, TElAESSymmetricCrypto.MetaClass.Instance.GetDefaultKeyWrapIV(), null);

			return Result;
		}

		protected internal byte[]  EncryptCEK_AES_GCM(byte[]  Key, TElJsonObject ProtectedHeader, TElJsonObject UnprotectedHeader, TElJsonObject PerRecipientHeader)
		{
			byte[]  Result = default(byte[] );
			int AlgID;
			byte[]  IV;
			byte[]  Tag = null;

			switch (FActualKeyAlgorithm)
			{
				case TSBJWKeyAlgorithm.jwkalA128GCMKW:
					AlgID = 28677; // AES-128
					break;

				case TSBJWKeyAlgorithm.jwkalA192GCMKW:
					AlgID = 28678; // AES-192
					break;

				case TSBJWKeyAlgorithm.jwkalA256GCMKW:
					AlgID = 28679; // AES-256
					break;

				default:
					// Unlike decryption, which defaults to AES-256, an algorithm outside the three
					// GCM key-wrap values throws here.
					throw new EElJWCryptoError("Unknown encryption algorithm");
			}

			// A fresh 12-byte IV is drawn for each wrap, and the IV and tag are written to the
			// headers so the recipient can unwrap.
			IV = GetRandom(12);

			EncryptAES_GCM(AlgID, FCEK, Key, IV, SBUtils.__Global.EmptyArray(), ref Result, ref Tag);

			SetStringValueInHeaders(ProtectedHeader, UnprotectedHeader, PerRecipientHeader, "tag",
				SBEncoding.__Global.Base64ToBase64Url(SBEncoding.__Global.Base64EncodeArray(Tag, true)));
			SetStringValueInHeaders(ProtectedHeader, UnprotectedHeader, PerRecipientHeader, "iv",
				SBEncoding.__Global.Base64ToBase64Url(SBEncoding.__Global.Base64EncodeArray(IV, true)));

			SBUtils.__Global.ReleaseArray(ref Tag);
			SBUtils.__Global.ReleaseArray(ref IV);

			return Result;
		}

		protected internal byte[]  EncryptCEK_ECDH(TElJWKey Key, TElJsonObject ProtectedHeader, TElJsonObject UnprotectedHeader, TElJsonObject PerRecipientHeader)
		{
			byte[]  DerivedKey;
			byte[]  CEK;
			int KeySize;

			switch (FActualKeyAlgorithm)
			{
				case TSBJWKeyAlgorithm.jwkalECDH_ES_A128KW:
					KeySize = 16;
					break;

				case TSBJWKeyAlgorithm.jwkalECDH_ES_A192KW:
					KeySize = 24;
					break;

				default:
					KeySize = 32;
					break;
			}

			// Derives a 16-, 24- or 32-byte key-encryption key through ECDH and wraps FCEK with it
			// by AES key wrap.
			DerivedKey = EncryptDeriveECDHKey(Key, KeySize, ProtectedHeader, UnprotectedHeader, PerRecipientHeader);

			CEK = EncryptCEK_AES(DerivedKey);

			SBUtils.__Global.ReleaseArray(ref DerivedKey);

			return CEK;
		}

		protected internal byte[]  EncryptCEK_PBES2(byte[]  Key, TElJsonObject ProtectedHeader, TElJsonObject UnprotectedHeader, TElJsonObject PerRecipientHeader)
		{
			int WrapAlgID = 0;
			byte[]  DerivedKey;
			byte[]  CEK;
			// Each message gets a fresh random salt of FPBES2_SaltSize bytes (16 by default) and
			// FPBES2_IterationCount rounds (4096 by default).
			byte[]  Salt = GetRandom(FPBES2_SaltSize);

			DerivedKey = DerivePBES2Key(Key, Salt, FPBES2_IterationCount, ref WrapAlgID);

			CEK = TElAESSymmetricCrypto.MetaClass.Instance.KeyWrapEncrypt(WrapAlgID, FCEK, DerivedKey, TElAESSymmetricCrypto.MetaClass.Instance.GetDefaultKeyWrapIV(), null);

			// Salt and count go into p2s and p2c because DecryptCEK_PBES2 rebuilds the same key
			// from them.
			SetStringValueInHeaders(ProtectedHeader, UnprotectedHeader, PerRecipientHeader, "p2s", SBEncoding.__Global.Base64ToBase64Url(SBEncoding.__Global.Base64EncodeArray(Salt, true)));
			SetIntValueInHeaders(ProtectedHeader, UnprotectedHeader, PerRecipientHeader, "p2c", FPBES2_IterationCount);

			SBUtils.__Global.ReleaseArray(ref DerivedKey);
			SBUtils.__Global.ReleaseArray(ref Salt);

			return CEK;
		}

		protected internal byte[]  EncryptCEK_RSA(TElJWKey Key)
		{
			int WrapCEKSize;
			int CEKLength;
			TElRSAPublicKeyCrypto Crypto;
			TElRSAKeyMaterial KeyMaterial = new TElRSAKeyMaterial(GetCPM());
			byte[]  Result = default(byte[] );
			object TempObj;

			try
			{
				Key.SaveToKeyMaterial(KeyMaterial, true);

				Crypto = new TElRSAPublicKeyCrypto(GetCPM());

				try
				{
					SetupRSA(Crypto, FActualKeyAlgorithm);
					KeyMaterial.MGFAlgorithm = Crypto.MGFAlgorithm;
					KeyMaterial.SaltSize = Crypto.SaltSize;

					Crypto.KeyMaterial = KeyMaterial;

					WrapCEKSize = 0;
					SBUtils.__Global.SetLength(ref Result, 0);

					CEKLength = FCEK != null ? FCEK.Length : 0;

					// The wrapped key's size comes from the first Encrypt call and its bytes from
					// the second.
					Crypto.Encrypt(FCEK, 0, CEKLength, ref Result, 0, ref WrapCEKSize);
					SBUtils.__Global.SetLength(ref Result, WrapCEKSize);

					Crypto.Encrypt(FCEK, 0, CEKLength, ref Result, 0, ref WrapCEKSize);
					SBUtils.__Global.SetLength(ref Result, WrapCEKSize);
				}
				finally
				{
					TempObj = Crypto;
					SBUtils.__Global.FreeAndNil(ref TempObj);
					Crypto = (TElRSAPublicKeyCrypto) TempObj;
				}
			}
			finally
			{
				TempObj = KeyMaterial;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				KeyMaterial = (TElRSAKeyMaterial) TempObj;
			}

			return Result;
		}

		protected internal byte[]  EncryptCompress(byte[]  Data, TSBJWCompression Compression)
		{
			byte[]  Result = default(byte[] );
			byte[]  CompBuf = null;
			TZlibContext Context = new TZlibContext();
			uint CompSize, CompLen, Tmp;

			switch (Compression)
			{
				case TSBJWCompression.jwcNone:
					// Without compression the plaintext array is used as it is.
					Result = (byte[] ) Data;
					break;

				case TSBJWCompression.jwcDeflate:
					
					CompLen = (uint) (Data != null ? Data.Length : 0);
					// 1000 bytes of input give room for 1000 + 100 + 20 = 1120 bytes, and the
					// finishing buffer gets the same size.
					CompSize = CompLen + CompLen/10 + 20;	// extra size recommended by ZLib doc
					Tmp = CompSize;
					SBUtils.__Global.SetLength(ref Result, (int) CompSize);
					SBUtils.__Global.SetLength(ref CompBuf, (int) Tmp);

					SBZlib.__Global.InitializeCompressionEx(ref Context, 9);
					// CompressEx writes the main output and sets CompSize to its length.
					// FinalizeCompressionEx then flushes the rest into CompBuf, which is appended
					// after it.
					SBZlib.__Global.CompressEx(ref Context, Data, CompLen, ref Result, ref CompSize, true);

					SBZlib.__Global.FinalizeCompressionEx(ref Context, ref CompBuf, ref Tmp);

					// Result ends as the main output plus the flushed tail; if the tail is empty,
					// only the main output remains.
					SBUtils.__Global.SetLength(ref Result, (int) (CompSize + Tmp));

					if (Tmp > 0)
					{
						SBUtils.__Global.SBMove(CompBuf, 0, Result, (int) CompSize, (int) Tmp);
					}
					
					break;
			}

			return Result;
		}

		protected internal void EncryptData(byte[]  AAD, TElJsonObject ProtectedHeader, TElJsonObject UnprotectedHeader)
		{
			byte[]  IV;
			byte[]  Content;
			byte[]  AuthData;

			// enc and zip must be set before the protected header is serialized below, because its
			// encoded form is both an output part and the authenticated data.
			SetStringValueInHeaders(ProtectedHeader, UnprotectedHeader, null, "enc", __Global.SEncAlgorithmValues[(int) FEncAlgorithm]);
			if (FCompression != TSBJWCompression.jwcNone)
			{
				SetStringValueInHeaders(ProtectedHeader, UnprotectedHeader, null, "zip", __Global.SCompressionValues[(int) FCompression]);
			}

			// From here on the protected header is fixed. Headers changed after this line would be
			// neither covered nor sent.
			FEncodedHeader = __Global.Base64UrlEncode(ProtectedHeader.Write());

			IV = EncryptPrepareIV();

			if ((AAD != null ? AAD.Length : 0) > 0)
				AuthData = SBUtils.__Global.BytesOfString(FEncodedHeader + '.' + SBEncoding.__Global.Base64ToBase64Url(SBEncoding.__Global.Base64EncodeArray(AAD, true)));
			else
				AuthData = SBUtils.__Global.BytesOfString(FEncodedHeader);

			// The plaintext is compressed before encryption, matching DecryptData, which
			// decompresses after authentication.
			Content = EncryptCompress(FData, FCompression);

			switch (FEncAlgorithm)
			{
				case TSBJWEncAlgorithm.jwealA128CBC_HS256: case TSBJWEncAlgorithm.jwealA192CBC_HS384: case TSBJWEncAlgorithm.jwealA256CBC_HS512:
					EncryptData_CBC(Content, IV, AuthData);
					break;

				case TSBJWEncAlgorithm.jwealA128GCM: case TSBJWEncAlgorithm.jwealA192GCM: case TSBJWEncAlgorithm.jwealA256GCM:
					EncryptData_GCM(Content, IV, AuthData);
					break;
				default:
					throw new EElJWCryptoError("Unknown encryption algorithm");
			}

			SBUtils.__Global.ReleaseArray(ref IV);
			SBUtils.__Global.ReleaseArray(ref AuthData);
			// FCEK is released once the content is encrypted, so every message gets a newly
			// prepared key.
			SBUtils.__Global.ReleaseArray(ref FCEK);
			SBUtils.__Global.ReleaseArray(ref Content);
		}

		protected internal void EncryptData_CBC(byte[]  Content, byte[]  IV, byte[]  AD)
		{
			int AESAlg;
			int HMACAlg;
			int CEKSize;
			int PartSize;
			int I;
			int ContentLength;
			TElSymmetricKeyMaterial KeyMat;
			TElAESSymmetricCrypto AES;
			byte[]  HMACKey = null;
			byte[]  AESKey = null;
			byte[]  CipherText = null;
			byte[]  Buf;
			byte[]  AuthTag;
			object TempObj;

			CEKSize = __Global.EncAlgBits[(int) FEncAlgorithm] / 8;

			AESAlg = __Global.EncAlgID[(int) FEncAlgorithm];
			HMACAlg = __Global.EncHashAlgID[(int) FEncAlgorithm];

			// FCEK must be exactly the content algorithm's key size. For A256CBC-HS512 that is 64
			// bytes, split into a 32-byte MAC key and a 32-byte AES key.
			if ((FCEK != null ? FCEK.Length : 0) != CEKSize)
			{
				throw new EElJWCryptoError("Invalid key information");
			}

			PartSize = CEKSize / 2;

			SBUtils.__Global.SetLength(ref HMACKey, PartSize);
			SBUtils.__Global.SBMove(FCEK, 0, HMACKey, 0, PartSize);

			SBUtils.__Global.SetLength(ref AESKey, PartSize);
			SBUtils.__Global.SBMove(FCEK, PartSize, AESKey, 0, PartSize);

			AES = new TElAESSymmetricCrypto(AESAlg, TSBSymmetricCryptoMode.cmCBC, GetCPM());

			try
			{
				AES.Padding = TSBSymmetricCipherPadding.cpPKCS5;

				KeyMat = new TElSymmetricKeyMaterial(GetCPM());

				try
				{
					KeyMat.Key = AESKey;

					KeyMat.IV = IV;

					AES.KeyMaterial = KeyMat;

					I = 0;
					SBUtils.__Global.SetLength(ref CipherText, 0);

					ContentLength = Content != null ? Content.Length : 0;

					AES.Encrypt(Content, 0, ContentLength, ref CipherText, 0, ref I);
					SBUtils.__Global.SetLength(ref CipherText, I);

					AES.Encrypt(Content, 0, ContentLength, ref CipherText, 0, ref I);
					SBUtils.__Global.SetLength(ref CipherText, I);
				}
				finally
				{
					TempObj = KeyMat;
					SBUtils.__Global.FreeAndNil(ref TempObj);
					KeyMat = (TElSymmetricKeyMaterial) TempObj;
				}
			}
			finally
			{
				TempObj = AES;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				AES = (TElAESSymmetricCrypto) TempObj;
			}

			// The tag is built as DecryptData_CBC checks it: an HMAC over AD, IV, ciphertext and
			// the AD bit length, cut to half the key size.
			Buf = SBUtils.__Global.SBConcatMultipleArrays(new byte[][] {AD, IV, CipherText, SBUtils.__Global.GetByteArrayFromInt64BE((AD != null ? AD.Length : 0) * (long) 8)});

			AuthTag = CalcHMACSHA(HMACAlg, HMACKey, Buf);
			SBUtils.__Global.SetLength(ref AuthTag, PartSize);

			EncryptSetCiphertext(CipherText, AuthTag);

			SBUtils.__Global.ReleaseArray(ref AESKey);
			SBUtils.__Global.ReleaseArray(ref HMACKey);
			SBUtils.__Global.ReleaseArray(ref CipherText);
			SBUtils.__Global.ReleaseArray(ref Buf);
			SBUtils.__Global.ReleaseArray(ref AuthTag);
		}

		protected internal void EncryptData_GCM(byte[]  Content, byte[]  IV, byte[]  AD)
		{
			int AESAlg, CEKSize;
			byte[]  CipherText = null, AuthTag = null;

			CEKSize = __Global.EncAlgBits[(int) FEncAlgorithm] / 8;

			AESAlg = __Global.EncAlgID[(int) FEncAlgorithm];

			// The whole FCEK is the AES key here, so its length must equal the content key size,
			// for example 16 bytes for A128GCM.
			if ((FCEK != null ? FCEK.Length : 0) != CEKSize)
			{
				throw new EElJWCryptoError("Invalid key information");
			}

			EncryptAES_GCM(AESAlg, Content, FCEK, IV, AD, ref CipherText, ref AuthTag);
			EncryptSetCiphertext(CipherText, AuthTag);
		}

		protected internal byte[]  EncryptDeriveECDHKey(TElJWKey Key, int KeySize, TElJsonObject ProtectedHeader, TElJsonObject UnprotectedHeader, TElJsonObject PerRecipientHeader)
		{
			byte[]  Result;
			TElJWKey EphKey = new TElJWKey(this);

			try
			{
				// A new ephemeral key of the same type and size as the recipient's key is
				// generated for every message.
				EphKey.Generate(Key.KeyType, Key.Bits);

				// Here the recipient key is the public side and the ephemeral key the private
				// side. Decryption swaps the roles to reach the same secret.
				Result = DeriveECDHKey(Key, EphKey, FECDH_PartyUInfo, FECDH_PartyVInfo, KeySize);
				
				if ((FECDH_PartyUInfo != null ? FECDH_PartyUInfo.Length : 0) > 0)
				{
					SetStringValueInHeaders(ProtectedHeader, UnprotectedHeader, PerRecipientHeader, "apu", SBEncoding.__Global.Base64ToBase64Url(SBEncoding.__Global.Base64EncodeArray(FECDH_PartyUInfo, true)));
				}

				if ((FECDH_PartyVInfo != null ? FECDH_PartyVInfo.Length : 0) > 0)
				{
					SetStringValueInHeaders(ProtectedHeader, UnprotectedHeader, PerRecipientHeader, "apv", SBEncoding.__Global.Base64ToBase64Url(SBEncoding.__Global.Base64EncodeArray(FECDH_PartyVInfo, true)));
				}

				// apu and apv are written only when set. epk carries the ephemeral key so the
				// recipient can repeat the agreement.
				SetObjectValueInHeaders(ProtectedHeader, UnprotectedHeader, PerRecipientHeader, "epk", EphKey.SaveToJSON(true, true));
			}
			finally
			{
				object TempObj = EphKey;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				EphKey = (TElJWKey) TempObj;
			}

			return Result;
		}

		protected internal TSBJWKeyAlgorithm EncryptGetAlgorithm(TElJWKey Key)
		{
			// An explicit KeyAlgorithm wins. Otherwise the key's own algorithm is used, and having
			// neither throws.
			TSBJWKeyAlgorithm Result = FKeyAlgorithm;
			if (Result == TSBJWKeyAlgorithm.jwkalUnknown)
				Result = Key.GetKeyAlgorithm();
			if (Result == TSBJWKeyAlgorithm.jwkalUnknown)
				throw new EElJWCryptoError("Invalid key type");
			return Result;
		}
		
		protected internal void EncryptInitHeaders(TElJsonObject ProtectedHeader, TElJsonObject UnprotectedHeader)
		{
			// Empty plaintext is refused before any key or header work starts.
			if ((FData != null ? FData.Length : 0) == 0)
			{
				throw new EElJWCryptoError("Cannot perform the operation on empty plaintext");
			}
	
			// The configured headers are loaded into the per-call objects, which then collect
			// everything this operation adds.
			ProtectedHeader.Assign(FProtectedHeader);
			UnprotectedHeader.Assign(FUnprotectedHeader);
		}

		protected internal void EncryptPrepareCEK(TElJWKey Key, TElJsonObject ProtectedHeader, TElJsonObject UnprotectedHeader, TElJsonObject PerRecipientHeader)
		{
			int KeyBytes;

			KeyBytes = __Global.EncAlgBits[(int) FEncAlgorithm] / 8;

			switch (FActualKeyAlgorithm)
			{
				case TSBJWKeyAlgorithm.jwkalDirect:
					// Direct encryption uses the key value as FCEK and requires the exact content
					// key size, for example 16 bytes for A128GCM.
					if (KeyBytes == (Key.KeyValue != null ? Key.KeyValue.Length : 0))
					{
						FCEK = (byte[] ) Key.KeyValue;
					}
					else
					{
						throw new EElJWCryptoError("Invalid key information");
					}
					break;

				case TSBJWKeyAlgorithm.jwkalECDH_ES:
					// FActualEncAlgorithm is set first because DeriveECDHKey puts the enc name
					// into the KDF for plain ECDH-ES.
					FActualEncAlgorithm = FEncAlgorithm;
					FCEK = EncryptDeriveECDHKey(Key, KeyBytes, ProtectedHeader, UnprotectedHeader, PerRecipientHeader);
					break;

				default:
					// All other algorithms get a random content key of the content algorithm's
					// size.
					FCEK = GetRandom(KeyBytes);
					break;
			}
		}

		protected internal byte[]  EncryptPrepareIV()
		{
			byte[]  Result;

			// The IV length comes from the EncIVSize table for the content algorithm, and its
			// encoded form is kept for the output.
			Result = GetRandom(__Global.EncIVSize[(int) FEncAlgorithm]);

			FEncodedIV = SBEncoding.__Global.Base64ToBase64Url(SBEncoding.__Global.Base64EncodeArray(Result, false));

			return Result;
		}

		protected internal void EncryptRecipient(TElJWKey Key, TElJsonObject ProtectedHeader, TElJsonObject UnprotectedHeader, TElJsonObject PerRecipientHeader)
		{
			// Headers derived from the key are added before alg and before EncryptCEK, which may
			// add iv, tag, p2s, p2c, apu, apv or epk.
			UpdateHeadersFromKey(ProtectedHeader, UnprotectedHeader, PerRecipientHeader, Key);

			SetStringValueInHeaders(ProtectedHeader, UnprotectedHeader, PerRecipientHeader, "alg", __Global.SKeyAlgorithmValues[(int) FActualKeyAlgorithm]);

			EncryptCEK(Key, ProtectedHeader, UnprotectedHeader, PerRecipientHeader);
		}
		
		protected internal void EncryptSetCiphertext(byte[]  Value, byte[]  AuthTag)
		{
			FEncodedCipherText = SBEncoding.__Global.Base64ToBase64Url(SBEncoding.__Global.Base64EncodeArray(Value, false));
			FEncodedAuthTag = SBEncoding.__Global.Base64ToBase64Url(SBEncoding.__Global.Base64EncodeArray(AuthTag, false));
		}
	
		protected internal void EncryptSingleRecipient(TElJsonObject ProtectedHeader, TElJsonObject UnprotectedHeader, byte[]  AAD, TElJWKey Key)
		{
			if (Key == null)
			{
				throw new EElJWCryptoError("Key must be provided");
			}

			// The order matters: plaintext check and headers, then the key algorithm, the content
			// key, the recipient headers and wrapped key, and finally the content. The content
			// step serializes the protected header, so every header must already be set when it
			// runs.
			EncryptInitHeaders(ProtectedHeader, UnprotectedHeader);

			FActualKeyAlgorithm = EncryptGetAlgorithm(Key);

			EncryptPrepareCEK(Key, ProtectedHeader, UnprotectedHeader, null);

			EncryptRecipient(Key, ProtectedHeader, UnprotectedHeader, null);

			EncryptData(AAD, ProtectedHeader, UnprotectedHeader);
		}

		protected internal bool IsDecryptionSuccess(TSBJWDecryptionResult AResult)
		{
			bool Result = AResult == TSBJWDecryptionResult.jwdrSuccess;
			return Result;
		}

		protected internal bool IsDecryptionSuccess(TSBJWDecryptionResult[]  Results)
		{
			int I;
			bool Result;
			
			// True if at least one result is success. [jwdrKeyNotFound, jwdrSuccess] passes; an
			// empty or null array does not.
			Result = (Results != null ? Results.Length : 0) > 0;
			if (Result)
			{
				Result = false;
				if (Results != null)
				{
					for (I = 0; I < Results.Length; I++)
					{
						if (IsDecryptionSuccess(Results[I]))
						{
							Result = true;
							break;
						}
					}
				}
			}
			return Result;
		}

		protected internal void SetPerRecipientHeaderParams(string Value)
		{
			// The list is checked before it is stored, both as text and as a parsed list.
			TElJWCryptoBase.CheckHeaderParams(Value);
			FPerRecipientHeaderParams = Value;
			TElJWCryptoBase.SetParamsList(FPerRecipientHeaderParamsList, Value);
		}

		protected internal static void  SetupRSA(TElRSAPublicKeyCrypto Crypto, TSBJWKeyAlgorithm Algorithm)
		{
			// Algorithms other than the three RSA values leave the crypto object unchanged.
			switch (Algorithm)
			{
				case TSBJWKeyAlgorithm.jwkalRSA1_5:
					Crypto.CryptoType = TSBRSAPublicKeyCryptoType.rsapktPKCS1;
					Crypto.MGFAlgorithm = 0;
					break;

				case TSBJWKeyAlgorithm.jwkalRSA_OAEP:
					Crypto.CryptoType = TSBRSAPublicKeyCryptoType.rsapktOAEP;
					Crypto.MGFAlgorithm = 0;
					break;

				case TSBJWKeyAlgorithm.jwkalRSA_OAEP_256:
					Crypto.CryptoType = TSBRSAPublicKeyCryptoType.rsapktOAEP;
					Crypto.MGFAlgorithm = 516; // MGF1 with SHA-256
					Crypto.SaltSize = 32;
					break;
			}
		}

		public TElJWEncryption()
		{
			FEncAlgorithm = TSBJWEncAlgorithm.jwealA128CBC_HS256;
			FKeyAlgorithm = TSBJWKeyAlgorithm.jwkalUnknown;
			FCompression = TSBJWCompression.jwcNone;
			FActualEncAlgorithm = TSBJWEncAlgorithm.jwealA128CBC_HS256;
			FActualKeyAlgorithm = TSBJWKeyAlgorithm.jwkalUnknown;
			FActualCompression = TSBJWCompression.jwcNone;
			FAddAuthData = SBUtils.__Global.EmptyArray();
			FPerRecipientHeaders = new TElJsonArray();
			SetPerRecipientHeaderParams("alg,kid,epk,apu,apv,tag,iv,p2s,p2c");
			FECDH_PartyUInfo = SBUtils.__Global.EmptyArray();
			FECDH_PartyVInfo = SBUtils.__Global.EmptyArray();
			FPBES2_IterationCount = 4096;
			FPBES2_SaltSize = 16;
			// Starts true, so the decryption helpers throw unless TryDecrypt turns this off.
			FDecryptExceptions = true;
		}

		public override void Destroy()
		{
			// Frees what the constructor allocated before the base class is destroyed.
			SBUtils.__Global.ReleaseArray(ref FAddAuthData);

			object TempObj = FPerRecipientHeaders;
			SBUtils.__Global.FreeAndNil(ref TempObj);
			FPerRecipientHeaders = (TElJsonArray) TempObj;

			SBUtils.__Global.ReleaseString(ref FPerRecipientHeaderParams);
			SBUtils.__Global.ReleaseArray(ref FECDH_PartyUInfo);
			SBUtils.__Global.ReleaseArray(ref FECDH_PartyVInfo);
			base.Destroy();
		}

		public string  EncryptToCompact(TElJWKey Key)
		{
			TElJsonObject ProtectedHeader = new TElJsonObject();
			TElJsonObject UnprotectedHeader;
			string TmpStr;
			object TempObj;

			try
			{
				UnprotectedHeader = new TElJsonObject();

				try
				{
					EncryptSingleRecipient(ProtectedHeader, UnprotectedHeader, SBUtils.__Global.EmptyArray(), Key);

					// Joins the five parts with dots. With direct or ECDH-ES the encrypted key is
					// empty, giving header..iv.ciphertext.tag.
					TmpStr = FEncodedHeader + '.' + FEncodedEncryptedKey + '.' + FEncodedIV + '.' + FEncodedCipherText + '.' + FEncodedAuthTag;
					// The parts and FCEK are cleared immediately, so no key material or message
					// data stays in the object for the next call.
					SBUtils.__Global.ReleaseString(ref FEncodedAuthTag);
					SBUtils.__Global.ReleaseString(ref FEncodedCipherText);
					SBUtils.__Global.ReleaseString(ref FEncodedEncryptedKey);
					SBUtils.__Global.ReleaseString(ref FEncodedHeader);
					SBUtils.__Global.ReleaseString(ref FEncodedIV);
					SBUtils.__Global.ReleaseArray(ref FCEK);
				}
				finally
				{
					TempObj = UnprotectedHeader;
					SBUtils.__Global.FreeAndNil(ref TempObj);
					UnprotectedHeader = (TElJsonObject) TempObj;
				}
			}
			finally
			{
				TempObj = ProtectedHeader;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				ProtectedHeader = (TElJsonObject) TempObj;
			}

			return TmpStr;
		}

		public string  EncryptToCompact(string Password)
		{
			TElJWKey Key;
			string Result;
			
			// CreatePasswordKey turns the password into a temporary key, which is freed after
			// encrypting.
			Key = CreatePasswordKey(Password);
			try
			{
				Result = EncryptToCompact(Key);
			}
			finally
			{
				object TempObj = Key;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				Key = (TElJWKey) TempObj;
			}
			return Result;
		}

		public TElJsonObject EncryptToJSON(TElJWKey Key)
		{
			TElJsonObject ProtectedHeader;
			TElJsonObject UnprotectedHeader;
			TElJsonObject Result = new TElJsonObject();
			object TempObj;

			try
			{
				ProtectedHeader = new TElJsonObject();

				try
				{
					UnprotectedHeader = new TElJsonObject();

					try
					{
						// Unlike the compact form, this uses FAddAuthData and writes it as the aad
						// member so the recipient can rebuild the authenticated data.
						EncryptSingleRecipient(ProtectedHeader, UnprotectedHeader, FAddAuthData, Key);

						// Members are written only when present, so a direct-encryption result has
						// no encrypted_key and an empty unprotected header is left out.
						if (!SBStrUtils.__Global.StringIsEmpty(FEncodedHeader))
						{
							Result.SetStringValue("protected", FEncodedHeader);
						}

						if (UnprotectedHeader.Count > 0)
						{
							Result.SetObject("unprotected", UnprotectedHeader);
						}

						if (!SBStrUtils.__Global.StringIsEmpty(FEncodedEncryptedKey))
						{
							Result.SetStringValue("encrypted_key", FEncodedEncryptedKey);
						}

						if ((FAddAuthData != null ? FAddAuthData.Length : 0) > 0)
						{
							Result.SetStringValue("aad", SBEncoding.__Global.Base64ToBase64Url(SBEncoding.__Global.Base64EncodeArray(FAddAuthData, true)));
						}

						if (!SBStrUtils.__Global.StringIsEmpty(FEncodedIV))
						{
							Result.SetStringValue("iv", FEncodedIV);
						}

						Result.SetStringValue("ciphertext", FEncodedCipherText);

						if (!SBStrUtils.__Global.StringIsEmpty(FEncodedIV))
						{
							Result.SetStringValue("tag", FEncodedAuthTag);
						}

						SBUtils.__Global.ReleaseString(ref FEncodedAuthTag);
						SBUtils.__Global.ReleaseString(ref FEncodedCipherText);
						SBUtils.__Global.ReleaseString(ref FEncodedEncryptedKey);
						SBUtils.__Global.ReleaseString(ref FEncodedHeader);
						SBUtils.__Global.ReleaseString(ref FEncodedIV);
						SBUtils.__Global.ReleaseArray(ref FCEK);
					}
					finally
					{
						TempObj = UnprotectedHeader;
						SBUtils.__Global.FreeAndNil(ref TempObj);
						UnprotectedHeader = (TElJsonObject) TempObj;
					}
				}
				finally
				{
					TempObj = ProtectedHeader;
					SBUtils.__Global.FreeAndNil(ref TempObj);
					ProtectedHeader = (TElJsonObject) TempObj;
				}
			}
			catch (Exception)
			{
				// On any exception the result object is freed and the exception rethrown. The
				// caller receives an object only on success, and then owns it.
				TempObj = Result;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				Result = (TElJsonObject) TempObj;
				throw;
			}

			return Result;
		}

		public bool TryDecrypt(string Source, TElJWKey Key)
		{
			bool Result;
			// Exceptions are switched off so failures come back as codes in Results. They are
			// switched on again in finally, even if something still throws.
			FDecryptExceptions = false;
			try
			{
				// Only Key is tried, with no KeySet. The method returns true if any recipient
				// decrypted.
				FResults = DecryptString(Source, Key, null);
				Result = IsDecryptionSuccess(FResults);
			}
			finally
			{
				FDecryptExceptions = true;
			}
			return Result;
		}

		public byte[]  AddAuthData
		{
			set
			{
				// The array is kept as given and used by the next EncryptToJSON call.
				FAddAuthData = (byte[] ) value;
			}
		}

		public byte[]  Plaintext
		{
			get
			{
				// Goes through the base class's GetData and SetData; the encrypt and decrypt steps
				// here read and fill FData.
				return GetData();
			}
			set
			{
				SetData(value);
			}
		}

		public TElJsonObject PlaintextAsJSON
		{
			get
			{
				return GetDataAsJSON();
			}
		}

		public string PlaintextAsString
		{
			set
			{
				SetDataAsString(value);
			}
		}
		
		public TSBJWDecryptionResult[]  Results
		{
			get
			{
				return FResults;
			}
		}

		/// <summary>
		/// Compression, EncAlgorithm and KeyAlgorithm are write-only and used only when encrypting;
		/// decryption takes these values from the message headers.
		/// </summary>
		public TSBJWCompression Compression
		{
			set
			{
				FCompression = value;
			}
		}
		public TSBJWEncAlgorithm EncAlgorithm
		{
			set
			{
				FEncAlgorithm = value;
			}
		}
		public TSBJWKeyAlgorithm KeyAlgorithm
		{
			set
			{
				FKeyAlgorithm = value;
			}
		}
	}

} // namespace
