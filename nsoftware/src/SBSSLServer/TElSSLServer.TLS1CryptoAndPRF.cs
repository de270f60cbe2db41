/*
 * Implements the TLS 1.0–1.2 record crypto and key derivation used on the server side of a
 * connection. TLS1PRF derives keyed output: below TLS 1.2 it XORs TLS1PMD5 output with TLS1PSHA
 * output, and in TLS 1.2 it uses TLS1PHash with the suite's PRF hash. TLS1CalculateFinishedDigest
 * feeds a handshake hash into that PRF, while TLS1CalculateClientVerify returns the raw handshake
 * hash. TLS1Encrypt and TLS1Decrypt pick one of three record layouts from the crypto object's
 * mode: ChaCha20-Poly1305, generic AEAD with an 8-byte explicit nonce, or a stream or block cipher
 * with MAC and padding. The layout, nonces and keys all come from the shared FTLS1SecureParams,
 * and TLS1VerifyMAC reads the padding length that block decryption leaves at the end of the
 * plaintext.
 */
using System;
using SBSSLConstants;
using SBSSLCommon;
using SBUtils;
using SBHMAC;
using SBSHA;
using SBMD;
using SBConstants;
using SBPEM;
using SBSymmetricCrypto;
using SBRandom;
using SBHashFunction;
using SBX509;
using SBAlgorithm;
using SBCryptoProv;
using SBDumper;
using SBPoly1305;
using static SBUtils.__Global;
using static SBSSLConstants.__Global;
using static SBBaseClasses.__Global;
using static SBRandom.__Global;
using static SBConstants.__Global;
using static SBDumper.__Global;
using static SBSSLServer.__Global;

namespace SBSSLServer
{
	public partial class TElSSLServer
	{
		/// <summary>
		/// TLS1 function, which calculates the "finished" value.
		/// </summary>
		protected internal byte[] TLS1CalculateFinishedDigest(TSBEndPoint EndPoint)
		{
			byte[] label;
			byte[] TempHashValues = { };
			byte[] result;
			byte[] Seed = { };
			TElHashFunction HashFunc;
			byte[] HashValue;
			// The master secret is always copied as 48 bytes. It is passed to TLS1PRF as the
			// secret, while the handshake hash built below is passed as the PRF seed. Without a
			// key exchange the secret stays empty.
			if (FTLS1SecureParams.CipherSuite.KeyExchangeAlgorithm != TSBKeyExchangeAlgorithm.keaNone)
			{
				SetLength(ref Seed, 48);
				SBMove(FTLS1SecureParams.MasterSecret, 0, Seed, 0, 48);
			}
			else
				SetLength(ref Seed, 0);

			if (FVersion != SB_PROTOCOL_VERSION_TLS12)
			{
				// Below TLS 1.2 the 36 bytes are the MD5 digest (16 bytes) followed by the SHA-1
				// digest (20 bytes). The running handshake hashes are cloned before Finish, so the
				// originals can keep taking handshake messages.
				SetLength(ref TempHashValues, 36);

				HashFunc = FHandshakeMD5.Clone();
				try
				{
					HashValue = HashFunc.Finish();
				}
				finally
				{
					object o1 = HashFunc; FreeAndNil(ref o1); HashFunc = (TElHashFunction)o1;
				}

				SBMove(HashValue, 0, TempHashValues, 0, 16);
				ReleaseArray(ref HashValue);

				HashFunc = FHandshakeSHA1.Clone();
				try
				{
					HashValue = HashFunc.Finish();
				}
				finally
				{
					object o1 = HashFunc; FreeAndNil(ref o1); HashFunc = (TElHashFunction)o1;
				}

				SBMove(HashValue, 0, TempHashValues, 16, 20);
				ReleaseArray(ref HashValue);
			}
			else
			{
				try
				{
					// TLS 1.2 hashes the whole buffered handshake with the suite's PRF hash. If
					// DefaultExceptionHandler returns false, the error is swallowed and an empty
					// hash goes on into the PRF.
					HashFunc = new TElHashFunction((int)FTLS1SecureParams.CipherSuite.PRFHashAlgorithm, (TElCustomCryptoProvider)null);
					try
					{
						HashFunc.Update(FHandshakeBuffer, 0, ((FHandshakeBuffer != null) ? FHandshakeBuffer.Length : 0));
						TempHashValues = HashFunc.Finish();
					}
					finally
					{
						object o1 = HashFunc; FreeAndNil(ref o1); HashFunc = (TElHashFunction)o1;
					}
				}
				catch (Exception E)
				{
					if (DefaultExceptionHandler(E))
						throw;
					TempHashValues = EmptyArray();
				}
			}

			if (EndPoint == TSBEndPoint.epServer)
				label = (byte[])SB_SSL_SERVER_FINISHED;
			else
				label = (byte[])SB_SSL_CLIENT_FINISHED;

			// The label depends on which side's message is being computed, and the PRF output is
			// cut to 12 bytes.
			result = TLS1PRF(Seed, label, TempHashValues, 12);
			ReleaseArray(ref Seed);
			ReleaseArray(ref TempHashValues);
			ReleaseArray(ref label);
			return result;
		}

		/// <summary>
		/// Returns the handshake hash to check a client's signature against, with no PRF step.
		/// Below TLS 1.2 this is the same 36-byte MD5 and SHA-1 concatenation as the finished
		/// digest. In TLS 1.2 it hashes the handshake buffer with the algorithm the caller names,
		/// not the suite's PRF hash.
		/// </summary>
		protected internal byte[] TLS1CalculateClientVerify(int HashAlgorithm)
		{
			byte[] HashValue;
			TElHashFunction HashFunc;
			byte[] TempHashValues = { };

			if (FVersion != SB_PROTOCOL_VERSION_TLS12)
			{
				SetLength(ref TempHashValues, 36);

				HashFunc = FHandshakeMD5.Clone();
				try
				{
					HashValue = HashFunc.Finish();
				}
				finally
				{
					object o1 = HashFunc; FreeAndNil(ref o1); HashFunc = (TElHashFunction)o1;
				}
				SBMove(HashValue, 0, TempHashValues, 0, 16);
				ReleaseArray(ref HashValue);

				HashFunc = FHandshakeSHA1.Clone();
				try
				{
					HashValue = HashFunc.Finish();
				}
				finally
				{
					object o1 = HashFunc; FreeAndNil(ref o1); HashFunc = (TElHashFunction)o1;
				}
				SBMove(HashValue, 0, TempHashValues, 16, 20);
				ReleaseArray(ref HashValue);
			}
			else
			{
				HashFunc = new TElHashFunction(HashAlgorithm, (TElCustomCryptoProvider)null);
				try
				{
					HashFunc.Update(FHandshakeBuffer, 0, ((FHandshakeBuffer != null) ? FHandshakeBuffer.Length : 0));
					TempHashValues = HashFunc.Finish();
				}
				finally
				{
					object o1 = HashFunc; FreeAndNil(ref o1); HashFunc = (TElHashFunction)o1;
				}
			}

			return TempHashValues;
		}

		/// <summary>
		/// Decrypts one record in place and returns false when authentication or decryption fails.
		/// If there is no crypto object, nothing is changed and the result is true. UsePrevCrypto
		/// selects the cipher state that was active before the most recent key change.
		/// </summary>
		protected internal bool TLS1Decrypt(byte ContentType, ref byte[] Buffer, int StartIndex,
			ref int Size, bool UsePrevCrypto)
		{
			bool result;
			int IVSize;
			byte[] AdData = null, ChaChaNonce = null;
			TElSymmetricCrypto CryptoObj;
			int DecSize, I;
			byte[] Tag = new byte[16];
			byte[] OutBuf = null;
			result = true;
			try
			{
				SetLength(ref AdData, 0);
				SetLength(ref ChaChaNonce, 0);
				if ((Dumper != null) && (Dumper.Level != 0))
				{
					Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "TLS1Decrypt", "Buffer: ");
					Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "TLS1Decrypt", Buffer, 0, Size);
				}
				if (UsePrevCrypto)
				{
					IVSize = FTLS1SecureParams.PrevCipherSuite.IVSize;
					CryptoObj = FPrevInputCrypto;
				}
				else
				{
					IVSize = FTLS1SecureParams.CipherSuite.IVSize;
					CryptoObj = FInputCrypto;
				}
				if (CryptoObj != null)
				{
					if (CryptoObj.Mode == TSBCryptoMode.cmChaCha20_Poly1305)
					{
						// A ChaCha20-Poly1305 record is ciphertext followed by a 16-byte tag. For
						// Size 116, for example, 100 bytes are decrypted and the AAD states a
						// length of 100. Records shorter than 16 bytes are left untouched and
						// still return true.
						if (Size >= 16)
						{
							ChaChaNonce = TLS1BuildChaChaNonce(TSBEndPoint.epClient, FTLS1LastPacketEpoch);
							AdData = TLS1GenerateAEADAdditionalData(TSBEndPoint.epClient, ContentType, Size - 16, FTLS1LastPacketEpoch);
							CryptoObj.TagSize = 16;
							CryptoObj.Nonce = ChaChaNonce;
							((TElAEADChaCha20Poly1305SymmetricCrypto)CryptoObj).AAD = AdData;
							I = Size - 16;
							SBMove(Buffer, StartIndex + I, Tag, 0, ((Tag != null) ? Tag.Length : 0));
							((TElAEADChaCha20Poly1305SymmetricCrypto)CryptoObj).Tag = Tag;
							((TElAEADChaCha20Poly1305SymmetricCrypto)CryptoObj).Poly1305Mode = TSBPoly1305Mode.pmDefault;
							DecSize = I;
							try
							{
								// The plaintext goes into FDecBuffer and is copied back over the
								// ciphertext at StartIndex, and Size shrinks to the plaintext
								// length. A tag mismatch surfaces as an exception, which turns
								// into a false result.
								CryptoObj.DecryptUpdate(Buffer, StartIndex, I, ref FDecBuffer, 0, ref DecSize);
								SBMove(FDecBuffer, 0, Buffer, StartIndex, DecSize);
								Size = DecSize;
							}
							catch (Exception E)
							{
								if ((Dumper != null) && (Dumper.Level != 0))
								{
									Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "TLS1Decrypt", E);
								}
								Size = DecSize;
								result = false;
							}
						}
					}
					else if (CryptoObj.Mode == TSBCryptoMode.cmAEADGeneric)
					{
						// A generic AEAD record is an 8-byte explicit nonce, then ciphertext, then
						// a 16-byte tag. The AAD length is therefore Size - 24, and the full nonce
						// joins the client's implicit IV with the explicit bytes.
						if (Size >= 8)
						{
							byte[] ExplicitNonce = TLS1BuildRemoteAEADNonce(Buffer, StartIndex, 8);
							AdData = TLS1GenerateAEADAdditionalData(TSBEndPoint.epClient, ContentType, Size - 8 - 16, FTLS1LastPacketEpoch);
							CryptoObj.TagSize = 16;
							CryptoObj.Nonce = ExplicitNonce;
							int DecryptSize;
							/* dry run to get the size of the output buffer */
							DecryptSize = 0;
							CryptoObj.DecryptAEAD(AdData, 0, ((AdData != null) ? AdData.Length : 0),
								Buffer, StartIndex + 8, Size - 8, ref OutBuf, 0, ref DecryptSize);
							CryptoObj.DecryptAEAD(AdData, 0, ((AdData != null) ? AdData.Length : 0), Buffer, StartIndex + 8, Size - 8, ref FDecBuffer, 0, ref DecryptSize);
							// A negative DecryptSize from the second call marks a failed
							// decryption. Otherwise the plaintext replaces the record at
							// StartIndex and Size becomes its length.
							if (DecryptSize >= 0)
							{
								SBMove(FDecBuffer, 0, Buffer, StartIndex, DecryptSize);
								Size = DecryptSize;
							}
							else
								result = false;
						}
					}
					else
					{
						// For stream and block ciphers, Size + IVSize is given as the output
						// capacity, and DecSize comes back as the number of bytes written. Size is
						// left unchanged on this path, so the MAC and padding stay at the end of
						// the plaintext that TLS1VerifyMAC inspects.
						DecSize = Size + IVSize;
						CryptoObj.DecryptUpdate(Buffer, StartIndex, Size, ref FDecBuffer, 0, ref DecSize);
						SBMove(FDecBuffer, 0, Buffer, StartIndex, DecSize);
						if ((Dumper != null) && (Dumper.Level != 0))
						{
							Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "TLS1Decrypt", Buffer, StartIndex, DecSize);
						}
					}
				}
			}
			finally
			{
				ReleaseArray(ref AdData);
				ChaChaNonce = null;
			}
			return result;
		}

		/// <summary>
		/// Encrypts one outgoing record into EncBuffer at EncStartIndex and returns its full length
		/// in EncSize. MAC is only appended on the stream or block path; the AEAD paths ignore it.
		/// Epoch goes into the nonce and the additional data.
		/// </summary>
		protected internal void TLS1Encrypt(byte ContentType, byte[] Buffer, int StartIndex, int Size, byte[] MAC,
			ref byte[] EncBuffer, int EncStartIndex, ref int EncSize, bool UsePrevCrypto, int Epoch)
		{
			int Padding;
			int DigestSize;
			int I;
			int OutSize, Per;
			byte[] PaddingBytes = { };
			byte[] IV = { };
			byte[] Tag = null;
			byte[] ChaChaNonce = null, ExplicitNonce = null, AdData = null;
			TElSymmetricCrypto CryptoObj;
			SetLength(ref ExplicitNonce, 0);
			SetLength(ref ChaChaNonce, 0);
			SetLength(ref AdData, 0);
			DigestSize = ((MAC != null) ? MAC.Length : 0);
			if ((Dumper != null) && (Dumper.Level != 0))
			{
				Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "TLS1Encrypt", "Input: ");
				Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "TLS1Encrypt", Buffer, 0, Size);
				Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "TLS1Encrypt", MAC, 0, DigestSize);
			}
			if (UsePrevCrypto)
				CryptoObj = FPrevOutputCrypto;
			else
				CryptoObj = FOutputCrypto;

			// Output is the ciphertext, with the same length as the input, followed by the 16-byte
			// tag read back from the crypto object. With Size 100, EncSize is 116.
			if (CryptoObj.Mode == TSBCryptoMode.cmChaCha20_Poly1305)
			{
				ChaChaNonce = TLS1BuildChaChaNonce(TSBEndPoint.epServer, Epoch);
				AdData = TLS1GenerateAEADAdditionalData(TSBEndPoint.epServer, ContentType, Size, Epoch);
				CryptoObj.TagSize = 16;
				CryptoObj.Nonce = ChaChaNonce;
				((TElAEADChaCha20Poly1305SymmetricCrypto)CryptoObj).AAD = AdData;
				((TElAEADChaCha20Poly1305SymmetricCrypto)CryptoObj).Poly1305Mode = TSBPoly1305Mode.pmDefault;
				OutSize = Size;
				CryptoObj.EncryptUpdate(Buffer, StartIndex, Size, ref FDecBuffer, 0, ref OutSize);
				SBMove(FDecBuffer, 0, EncBuffer, EncStartIndex, OutSize);
				SetLength(ref Tag, CryptoObj.TagSize);
				for (I = 0; I <= CryptoObj.TagSize - 1; I++)
				{
					Tag[I] = ((TElAEADChaCha20Poly1305SymmetricCrypto)CryptoObj).Tag[I];
				}
				SBMove(Tag, 0, EncBuffer, EncStartIndex + OutSize, CryptoObj.TagSize);
				EncSize = OutSize + CryptoObj.TagSize;
			}
			else if (CryptoObj.Mode == TSBCryptoMode.cmAEADGeneric)
			{
				// The 8 random explicit-nonce bytes are written first in clear and the AEAD output
				// follows them. EncryptAEAD takes EncSize by reference, and the value after the
				// call is taken as the length written after those 8 bytes, so the 8 are added
				// afterwards.
				ExplicitNonce = TLS1GenerateAEADNonce(ref IV);
				AdData = TLS1GenerateAEADAdditionalData(TSBEndPoint.epServer, ContentType, Size, Epoch);
				CryptoObj.TagSize = 16;
				CryptoObj.Nonce = ExplicitNonce;
				EncSize = 0x3c00;
				SBMove(IV, 0, EncBuffer, EncStartIndex, ((IV != null) ? IV.Length : 0));
				CryptoObj.EncryptAEAD(AdData, 0, ((AdData != null) ? AdData.Length : 0),
					Buffer, StartIndex, Size, ref EncBuffer, EncStartIndex + ((IV != null) ? IV.Length : 0), ref EncSize);
				EncSize = EncSize + ((IV != null) ? IV.Length : 0);
			}
			else
			{
				if (CryptoObj.IsStreamCipher)
				{
					Padding = 0;
					Per = 0;
				}
				else
				{
					// In TLS 1.1 and 1.2 a random block-sized IV is encrypted ahead of the data;
					// in older versions Per is 0 and no IV is sent.
					switch (FVersion)
					{
					case SB_PROTOCOL_VERSION_TLS11:
					case SB_PROTOCOL_VERSION_TLS12:
						Per = CryptoObj.BlockSize;
						break;
					default:
						Per = 0;
						break;
					}
					// Padding always lands between 1 and BlockSize, and every padding byte holds
					// Padding - 1, including the final length byte. Example: BlockSize 16, Size
					// 100, DigestSize 20, Per 16 gives 136 % 16 = 8, so Padding is 8 with byte
					// value 7, for 144 bytes in total.
					Padding = CryptoObj.BlockSize - (Size + DigestSize + Per) % CryptoObj.BlockSize;
				}
				EncSize = Size + DigestSize + Padding + Per + CryptoObj.BlockSize;
				SetLength(ref IV, Per);
				SBRndGenerate(IV, 0, Per);
				SetLength(ref PaddingBytes, Padding);
				for (I = 0; I <= Padding - 1; I++)
				{
					PaddingBytes[I] = (byte)(Padding - 1);
				}
				OutSize = 0;
				// The pieces are encrypted in record order: IV, data, MAC, padding. Each call is
				// given its input length plus one block as output capacity, and Per comes back as
				// the bytes written, which accumulate in OutSize.
				if (Per > 0)
				{
					Per = Per + CryptoObj.BlockSize;
					CryptoObj.EncryptUpdate(IV, 0, ((IV != null) ? IV.Length : 0), ref EncBuffer, EncStartIndex, ref Per);
					OutSize = OutSize + Per;
				}
				Per = Size + CryptoObj.BlockSize;
				CryptoObj.EncryptUpdate(Buffer, StartIndex, Size, ref EncBuffer, EncStartIndex + OutSize, ref Per);
				OutSize = OutSize + Per;
				Per = DigestSize + FOutputCrypto.BlockSize;
				CryptoObj.EncryptUpdate(MAC, 0, DigestSize, ref EncBuffer, EncStartIndex + OutSize, ref Per);
				OutSize = OutSize + Per;
				if (Padding > 0)
				{
					Per = Padding + CryptoObj.BlockSize;
					CryptoObj.EncryptUpdate(PaddingBytes, 0, Padding, ref EncBuffer, EncStartIndex + OutSize, ref Per);
					OutSize = OutSize + Per;
				}
				// The earlier estimate of EncSize is replaced by the number of bytes actually
				// written.
				EncSize = OutSize;
				if ((Dumper != null) && (Dumper.Level != 0))
				{
					Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "TLS1Encrypt", EncBuffer, EncStartIndex, EncSize);
				}
			}
			ReleaseArray(ref PaddingBytes);
			ReleaseArray(ref IV);
			ReleaseArray(ref AdData);
			ChaChaNonce = null;
			ExplicitNonce = null;
		}

		/// <summary>
		/// Checks the MAC at the end of a decrypted stream or block record against one recomputed
		/// over the data in front of it. The data length is Size - DigestSize - (padding length +
		/// 1). The previous suite is used while FSecureHandshake is set.
		/// </summary>
		protected internal bool TLS1VerifyMAC(byte[] Buffer,
			int StartIndex, int Size, byte ContentType, int DTLSEpoch, long DTLSSeqNum)
		{
			bool result;
			byte[] StoredMAC = null;
			int DigestSize;
			int MacSize;
			int LastByte;
			TSBEncryptAlgorithm EncryptAlgorithm;
			TSBDigestAlgorithm DigestAlgorithm;
			if ((Dumper != null) && (Dumper.Level != 0))
			{
				Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "TLS1VerifyMAC", "Start");
			}
			if (FSecureHandshake)
			{
				DigestAlgorithm = FTLS1SecureParams.PrevCipherSuite.DigestAlgorithm;
				EncryptAlgorithm = FTLS1SecureParams.PrevCipherSuite.EncryptAlgorithm;
				DigestSize = FTLS1SecureParams.PrevCipherSuite.RealHashSize;
			}
			else
			{
				DigestAlgorithm = FTLS1SecureParams.CipherSuite.DigestAlgorithm;
				EncryptAlgorithm = FTLS1SecureParams.CipherSuite.EncryptAlgorithm;
				DigestSize = FTLS1SecureParams.CipherSuite.RealHashSize;
			}
			SetLength(ref StoredMAC, 64);
			// Stream ciphers and no encryption use LastByte = -1, so LastByte + 1 removes nothing.
			// Block ciphers read the last plaintext byte as the padding length.
			if ((EncryptAlgorithm == TSBEncryptAlgorithm.eaNone) || (EncryptAlgorithm == TSBEncryptAlgorithm.eaRC4))
			{
				LastByte = -1;
			}
			else
			{
				if (Size > 0)
				{
					LastByte = Buffer[StartIndex + Size - 1];
				}
				else
				{
					LastByte = 0;
				}
			}
			if (DigestAlgorithm == TSBDigestAlgorithm.daSHA1)
			{
				MacSize = 20;
				// Example: Size 144, DigestSize 20, LastByte 7 gives 144 - 20 - 8 = 116 data
				// bytes, with the received MAC at offset 116. If the padding length would leave a
				// negative data length, a MAC is still computed over Size - DigestSize bytes (at
				// least 0) and a comparison whose result is discarded is made, and the result is
				// false.
				if (Size - DigestSize - (LastByte + 1) < 0)
				{
					TLS1CalculateMAC(Buffer, StartIndex, (int)Max(Size - DigestSize, 0), ContentType,
						TSBEndPoint.epClient, ref StoredMAC, ref MacSize, DTLSEpoch, DTLSSeqNum);
					CompareMem(StoredMAC, 0, StoredMAC, 0, DigestSize);
					result = false;
				}
				else
				{
					TLS1CalculateMAC(Buffer, StartIndex, Size - DigestSize - (LastByte + 1),
						ContentType, TSBEndPoint.epClient,
						ref StoredMAC, ref MacSize, DTLSEpoch, DTLSSeqNum);
					// The MAC matches only if the computed length equals the suite's digest size
					// and all DigestSize bytes match.
					result = (MacSize == DigestSize) &&
						CompareMem(StoredMAC, 0, Buffer, StartIndex + Size - DigestSize - (LastByte + 1), DigestSize);
				}

			}
			else if (DigestAlgorithm != TSBDigestAlgorithm.daNone)
			{
				// For digests other than SHA-1, 64 is the buffer capacity handed to
				// TLS1CalculateMAC, and MacSize comes back as the real length. A suite without a
				// digest always verifies as true.
				MacSize = 64;
				if ((Size - DigestSize - (LastByte + 1) >= 0) &&
					(Size - DigestSize - (LastByte + 1) <= ((Buffer != null) ? Buffer.Length : 0)))
				{
					TLS1CalculateMAC(Buffer, StartIndex, Size - DigestSize - (LastByte + 1),
						ContentType, TSBEndPoint.epClient,
						ref StoredMAC, ref MacSize, DTLSEpoch, DTLSSeqNum);
					result = (MacSize == DigestSize) &&
						CompareMem(StoredMAC, 0, Buffer, StartIndex + Size - DigestSize - (LastByte + 1), DigestSize);
				}
				else
				{
					TLS1CalculateMAC(Buffer, StartIndex, (int)Max(Size - DigestSize, 0), ContentType,
						TSBEndPoint.epClient, ref StoredMAC, ref MacSize, DTLSEpoch, DTLSSeqNum);
					CompareMem(StoredMAC, 0, StoredMAC, 0, DigestSize);
					result = false;
				}
			}
			else
				result = true;
			ReleaseArray(ref StoredMAC);
			return result;
		}

		/// <summary>
		/// Builds a cipher-suite record from the two identifier bytes by searching 238 table
		/// entries in parallel lookup tables. A pair that is not found falls back to entry 0
		/// instead of reporting an error.
		/// </summary>
		protected internal TSSLCipherSuite TLS1GetCipherSuite(int Byte1, int Byte2)
		{
			int I;
			int CipherSuiteIndex;
			CipherSuiteIndex = 0;
			for (I = 0; I <= 237; I++)
			{
				if ((TLS1SuitesFirsts[I] == Byte1) && (TLS1SuitesSeconds[I] == Byte2))
				{
					CipherSuiteIndex = I;
					break;
				}
			}
			TSSLCipherSuite result = default(TSSLCipherSuite);
			result.Index = (short)CipherSuiteIndex;
			result.first = TLS1SuitesFirsts[CipherSuiteIndex];
			result.second = TLS1SuitesSeconds[CipherSuiteIndex];
			result.third = 0;
			result.Exportable = TLS1SuitesExportables[CipherSuiteIndex];
			result.EncryptAlgorithm = TLS1SuitesEncryptions[CipherSuiteIndex];
			result.DigestAlgorithm = TLS1SuitesDigests[CipherSuiteIndex];
			result.KeyExchangeAlgorithm = TLS1SuitesExchanges[CipherSuiteIndex];
			result.HashSize = (byte)TLS1SuitesHashSizes[CipherSuiteIndex];
			result.RealHashSize = result.HashSize;
			result.KeySize = (byte)TLS1SuitesKeySizes[CipherSuiteIndex];
			result.IVSize = (byte)TLS1SuitesIVSizes[CipherSuiteIndex];
			// BlockSize is taken from the IV-size table, the same value as IVSize.
			result.BlockSize = (byte)TLS1SuitesIVSizes[CipherSuiteIndex];
			result.SignatureAlgorithm = TLS1SuitesSignatures[CipherSuiteIndex];
			result.PRFHashAlgorithm = TLS1SuitesPRFs[CipherSuiteIndex];
			// AEADCipher is set only for the GCM, CCM and ChaCha20-Poly1305 algorithms listed
			// here. The key-exchange fields start empty.
			result.AEADCipher = ((result.EncryptAlgorithm == TSBEncryptAlgorithm.eaAES128GCM) ||
				(result.EncryptAlgorithm == TSBEncryptAlgorithm.eaAES256GCM) ||
				(result.EncryptAlgorithm == TSBEncryptAlgorithm.eaCamellia128GCM) ||
				(result.EncryptAlgorithm == TSBEncryptAlgorithm.eaCamellia256GCM) ||
				(result.EncryptAlgorithm == TSBEncryptAlgorithm.eaChaCha20Poly1305) ||
				(result.EncryptAlgorithm == TSBEncryptAlgorithm.eaAES128CCM) ||
				(result.EncryptAlgorithm == TSBEncryptAlgorithm.eaAES128CCM8));
			result.KeyExchangeBits = 0;
			result.PublicKeyBits = 0;
			result.KeyExchangeGroup = TSBNamedGroup.ngInvalid;
			return result;
		}

		/// <summary>
		/// Computes the TLS P_hash expansion with a fixed HMAC algorithm in 20-byte chunks: A(1) =
		/// HMAC(Seed), then each chunk is HMAC(A(i) + Seed) and A(i+1) = HMAC(A(i)).
		/// </summary>
		protected internal byte[] TLS1PSHA(byte[] Secret, byte[] Seed, int Bytes)
		{
			int ChunkCount, I;
			byte[] A;
			byte[] B = null;
			TElHashFunction HashObj;
			TElHMACKeyMaterial Key;
			// The result is rounded up to whole chunks and is not cut to Bytes. Bytes 12 gives 1
			// chunk (20 bytes) and Bytes 104 gives 6 chunks (120 bytes); TLS1PRF takes only the
			// first Bytes.
			ChunkCount = (Bytes - 1) / 20 + 1;
			byte[] result = null;
			SetLength(ref result, 20 * ChunkCount);
			Key = new TElHMACKeyMaterial((TElCustomCryptoProvider)null);
			Key.Key = Secret;
			HashObj = new TElHashFunction(29441, Key);
			HashObj.Update(Seed, 0, ((Seed != null) ? Seed.Length : 0));
			A = HashObj.Finish();
			for (I = 0; I <= ChunkCount - 1; I++)
			{
				HashObj.Reset();
				HashObj.Update(A, 0, ((A != null) ? A.Length : 0));
				HashObj.Update(Seed, 0, ((Seed != null) ? Seed.Length : 0));
				B = HashObj.Finish();
				SBMove(B, 0, result, I * 20, 20);
				HashObj.Reset();
				HashObj.Update(A, 0, ((A != null) ? A.Length : 0));
				A = HashObj.Finish();
			}
			object o1 = HashObj; FreeAndNil(ref o1); HashObj = (TElHashFunction)o1;
			object o2 = Key; FreeAndNil(ref o2); Key = (TElHMACKeyMaterial)o2;
			ReleaseArray(ref A);
			ReleaseArray(ref B);
			return result;
		}

		/// <summary>
		/// Computes the same P_hash expansion for any hash that has an HMAC form, with a chunk size
		/// equal to that hash's digest length. An unsupported hash reports error 73731, closes the
		/// connection and returns null.
		/// </summary>
		protected internal byte[] TLS1PHash(int Alg, byte[] Secret, byte[] Seed, int Bytes)
		{
			int HashSize, I, ChunkCount;
			byte[] A;
			byte[] B = null;
			TElHashFunction HashObj;
			TElHMACKeyMaterial Key;
			int InnerHashAlgorithm = GetHMACAlgorithmByHashAlgorithm(Alg);
			if (InnerHashAlgorithm == SB_ALGORITHM_UNKNOWN)
			{
				DoError(73731, true, false);
				DoCloseConnection(TSBCloseReason.crError);
				return null;
			}
			HashSize = TElHashFunction.GetDigestSizeBits(Alg, (TElCustomCryptoProvider)null) >> 3;
			// SHA-256 gives HashSize 32, so Bytes 48 needs (47 / 32) + 1 = 2 chunks, and 64 bytes
			// are produced.
			ChunkCount = (Bytes - 1) / HashSize + 1;
			byte[] result = null;
			SetLength(ref result, HashSize * ChunkCount);
			Key = new TElHMACKeyMaterial((TElCustomCryptoProvider)null);
			Key.Key = Secret;
			HashObj = new TElHashFunction(InnerHashAlgorithm, Key);
			HashObj.Update(Seed, 0, ((Seed != null) ? Seed.Length : 0));
			A = HashObj.Finish();
			for (I = 0; I <= ChunkCount - 1; I++)
			{
				HashObj.Reset();
				HashObj.Update(A, 0, ((A != null) ? A.Length : 0));
				HashObj.Update(Seed, 0, ((Seed != null) ? Seed.Length : 0));
				B = HashObj.Finish();
				SBMove(B, 0, result, I * HashSize, HashSize);
				HashObj.Reset();
				HashObj.Update(A, 0, ((A != null) ? A.Length : 0));
				A = HashObj.Finish();
			}
			object o1 = HashObj; FreeAndNil(ref o1); HashObj = (TElHashFunction)o1;
			object o2 = Key; FreeAndNil(ref o2); Key = (TElHMACKeyMaterial)o2;
			ReleaseArray(ref A);
			ReleaseArray(ref B);
			return result;
		}

		/// <summary>
		/// Expands Secret with Lab followed by Seed into exactly Bytes bytes; a request for 0 bytes
		/// returns an empty array at once.
		/// </summary>
		protected internal byte[] TLS1PRF(byte[] Secret, byte[] Lab,
			byte[] Seed, int Bytes)
		{
			if (Bytes == 0)
			{
				return EmptyArray();
			}
			byte[] SecretLeft = null;
			byte[] SecretRight = null;
			byte[] A = null;
			byte[] B = null;
			byte[] result = null;
			int I, HalfSecSize;
			if (FVersion != SB_PROTOCOL_VERSION_TLS12)
			{
				// The secret halves are rounded up and overlap by one byte when the length is odd.
				// A 48-byte secret splits into bytes 0–23 and 24–47, and a 47-byte secret into
				// 0–23 and 23–46.
				HalfSecSize = (int)Math.Ceiling((double)((Secret != null) ? Secret.Length : 0) / 2);
				byte[] Lab_Seed = SBConcatArrays(Lab, Seed);
				SetLength(ref SecretLeft, HalfSecSize);
				SBMove(Secret, 0, SecretLeft, 0, HalfSecSize);
				SetLength(ref SecretRight, HalfSecSize);
				SBMove(Secret, ((Secret != null) ? Secret.Length : 0) - HalfSecSize, SecretRight, 0, HalfSecSize);
				A = TLS1PMD5(SecretLeft, Lab_Seed, Bytes);
				B = TLS1PSHA(SecretRight, Lab_Seed, Bytes);
				SetLength(ref result, Bytes);
				// Both expansions are at least Bytes long, because each is rounded up to whole
				// chunks, so this XOR reads inside both arrays.
				for (I = 0; I <= Bytes - 1; I++)
				{
					result[0 + I] = (byte)(A[0 + I] ^ B[0 + I]);
				}
				ReleaseArray(ref Lab_Seed);
			}
			else
			{
				byte[] Lab_Seed = SBConcatArrays(Lab, Seed);
				// TLS 1.2 uses a single P_hash with the suite's PRF hash, and CloneArray cuts the
				// whole-chunk output down to Bytes.
				result = TLS1PHash((int)FTLS1SecureParams.CipherSuite.PRFHashAlgorithm, Secret, Lab_Seed, Bytes);
				result = CloneArray(result, 0, Bytes);
				ReleaseArray(ref Lab_Seed);
			}
			ReleaseArray(ref SecretLeft);
			ReleaseArray(ref SecretRight);
			ReleaseArray(ref A);
			ReleaseArray(ref B);
			return result;
		}

		/// <summary>
		/// Writes 8 fresh random bytes into ExpNonce; these are sent in the record. It returns the
		/// 12-byte AEAD nonce: the first 4 bytes of the server write IV followed by those 8 bytes.
		/// </summary>
		protected internal byte[] TLS1GenerateAEADNonce(ref byte[] ExpNonce)
		{
			SetLength(ref ExpNonce, 8);
			SBRndGenerate(ExpNonce, 0, ((ExpNonce != null) ? ExpNonce.Length : 0));
			byte[] result = null;
			SetLength(ref result, 12);
			SBMove(FTLS1SecureParams.ServerWriteIV, 0, result, 0, 4);
			SBMove(ExpNonce, 0, result, 4, 8);
			return result;
		}

		/// <summary>
		/// Builds the nonce for an incoming AEAD record: the first 4 bytes of the client write IV
		/// followed by ExpNonceLen explicit bytes copied from the record at ExpNonceIndex.
		/// </summary>
		protected internal byte[] TLS1BuildRemoteAEADNonce(byte[] ExpNonce, int ExpNonceIndex, int ExpNonceLen)
		{
			byte[] result = null;
			SetLength(ref result, 4 + ExpNonceLen);
			SBMove(FTLS1SecureParams.ClientWriteIV, 0, result, 0, 4);
			SBMove(ExpNonce, ExpNonceIndex, result, 4, ExpNonceLen);
			return result;
		}
	}
}
