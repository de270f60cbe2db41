/*
 * Builds and sends the client's outgoing encrypted records and its TLS 1.3 client handshake
 * messages. The two TLS1SendEncrypted overloads take a plaintext payload, optionally compress it,
 * and add a MAC when the suite is not AEAD. They then encrypt with ChaCha20-Poly1305, another AEAD
 * mode, or a block or stream cipher, and hand the result in FDecBuffer to TLS1SendOnRecordLayer.
 * TLS13SendEncrypted works differently: it splits data into fragments, appends the inner content
 * type, encrypts each fragment with TLS13EncryptRecord and writes the record header itself. The
 * TLS 1.3 builders lay out Certificate, CertificateVerify, Finished, key update and EndOfEarlyData
 * bodies for TLS1SendOnHandshakeLayer, and FOutBuffer and FDecBuffer are scratch space that each
 * call overwrites.
 */
using System;
using SBCustomCertStorage;
using SBX509;
using SBConstants;
using SBPublicKeyCrypto;
using SBSymmetricCrypto;
using SBBaseClasses;
using SBCryptoProv;
using SBPoly1305;
using SBHashFunction;
using SBSSLConstants;
using SBSSLCommon;
using SBStrUtils;
using SBUtils;

namespace SBSSLClient
{
	public partial class TElSSLClient : TElSSLClass
	{
		/// <summary>
		/// Sends Len payload bytes that the caller has already placed at FOutBuffer offset 5. The
		/// work is done in place: compressed data is moved back to offset 5, and the MAC and
		/// padding are appended right after the payload. FOutBuffer therefore needs room for Len
		/// plus the MAC plus one block.
		/// </summary>
		protected internal void TLS1SendEncrypted(TSSL3ContentType ContentType, int Len, int Epoch = 0)
		{
			byte[] macBuf = null;
			int macLen, ivLen;
			byte[] iv = null;
			int padLen, idx;
			SBSSLCommon.TSBDigestAlgorithm digestAlg;
			long seqNum;
			TElSymmetricCrypto crypto;
			int outLen;
			byte[] explicitNonce = null;
			byte[] nonce = null;
			byte[] additionalData = null;
			SBUtils.__Global.SetLength(ref explicitNonce, 0);
			SBUtils.__Global.SetLength(ref nonce, 0);
			SBUtils.__Global.SetLength(ref additionalData, 0);
			try
			{
				if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SSLClient", "SBSSLClient", "TElSSLClient", "TLS1SendEncrypted", SBStrUtils.__Global.IntToStr(Len));
				}
				int explicitNonceLen;
				bool isAEAD;
				// While FSecureHandshake is set, records use the previous cipher suite's digest
				// and AEAD flag. The exception is a handshake message whose type byte at
				// FOutBuffer[5] equals SSL3HandshakeTypes[9], which uses the current suite.
				if (FSecureHandshake && !(ContentType == TSSL3ContentType.ctHandshake && FOutBuffer[5] == __Global.SSL3HandshakeTypes[9]))
				{
					digestAlg = FTLS1PrevCipherSuite.DigestAlgorithm;
					isAEAD = FTLS1PrevCipherSuite.AEADCipher;
				}
				else
				{
					digestAlg = FTLS1CurrentCipherSuite.DigestAlgorithm;
					isAEAD = FTLS1CurrentCipherSuite.AEADCipher;
				}
				// Outside the established and initial states, and with no secure handshake
				// running, the payload goes to the record layer unencrypted and unchanged.
				if (FTLS1State != TSSL3State.st3Established && !(FTLS1State == TSSL3State.stInitial) && !FSecureHandshake)
				{
					TLS1SendOnRecordLayer(ContentType, FOutBuffer, 5, Len, Epoch);
					return;
				}
				// Payloads above FMaxFragmentLength are handed whole to TLS1SendFragmented, and
				// none of the steps below run for them.
				if (Len > FMaxFragmentLength)
				{
					TLS1SendFragmented(ContentType, FOutBuffer, 5, Len, SBUtils.__Global.EmptyArray(), 0, 0, SBUtils.__Global.EmptyArray(), 0, 0, true, Epoch);
					return;
				}
				// In the initial state, handshake bytes enter the handshake hash before
				// compression, so the hash covers the uncompressed message.
				if (FTLS1State == TSSL3State.stInitial && ContentType == TSSL3ContentType.ctHandshake)
				{
					TLS1AddToHash(FOutBuffer, 5, Len);
				}
				if (FCompressionAlgorithm == 1)
				{
					SBUtils.__Global.SetLength(ref FCompressionResult, 0);
					// TLS1Compress leaves its output in FCompressionResult. On failure a fatal
					// alert is sent, the negotiation is marked failed and the connection is
					// closed.
					if (!TLS1Compress(FOutBuffer, 5, Len))
					{
						TLS1SendAlert(TSBAlertLevel.alFatal, SBSSLCommon.TSBAlertDescription.adInternalError);
						FNegotiationFailed = true;
						DoError(73733, true, false);
						DoCloseConnection(SBUtils.TSBCloseReason.crError);
						return;
					}
					// The compressed bytes replace the payload at offset 5 so that the MAC and
					// cipher below see them, and Len becomes the compressed length.
					Len = FCompressionResult != null ? FCompressionResult.Length : 0;
					SBUtils.__Global.SBMove(FCompressionResult, 0, FOutBuffer, 5, Len);
				}
				if (digestAlg == SBSSLCommon.TSBDigestAlgorithm.daNone || isAEAD)
				{
					macLen = 0;
				}
				else
				{
					// macLen starts as the 64-byte capacity of macBuf. TLS1CalculateMACData
					// replaces it with the real MAC length, and the MAC is then copied directly
					// after the payload.
					macLen = 64;
					// Under DTLS, a record for an epoch other than FTLS1ClientEpoch takes the
					// previous sequence number, and below it also takes FPrevOutputCrypto. Plain
					// TLS always uses the current ones.
					if (!FUseDTLS)
					{
						seqNum = FTLS1ClientSeqNum;
					}
					else if (Epoch == FTLS1ClientEpoch)
					{
						seqNum = FTLS1ClientSeqNum;
					}
					else
					{
						seqNum = FTLS1PrevClientSeqNum;
					}
					SBUtils.__Global.SetLength(ref macBuf, 64);
					TLS1CalculateMACData(FOutBuffer, 5, Len, ContentType, TSBRole.sClient, ref macBuf, ref macLen, Epoch, seqNum);
					SBUtils.__Global.SBMove(macBuf, 0, FOutBuffer, Len + 5, macLen);
				}
				Len += macLen;
				if (!FUseDTLS)
				{
					crypto = FOutputCrypto;
				}
				else if (Epoch == FTLS1ClientEpoch)
				{
					crypto = FOutputCrypto;
				}
				else
				{
					crypto = FPrevOutputCrypto;
				}
				// With no cipher object for the chosen epoch, the connection is closed with an
				// error and nothing is sent.
				if (crypto == null)
				{
					DoError(73734, true, false);
					DoCloseConnection(SBUtils.TSBCloseReason.crError);
					return;
				}
				int encLen;
				if (crypto.Mode == SBSymmetricCrypto.TSBSymmetricCryptoMode.scmChaCha20Poly1305)
				{
					// The nonce comes from role and epoch, and the AAD from content type, epoch
					// and the plaintext length Len. The ciphertext lands at FDecBuffer offset 0,
					// encLen reports the bytes written, and the 16-byte Poly1305 tag is copied
					// right after it.
					nonce = TLS1BuildChaChaNonce(TSBRole.sClient, Epoch);
					additionalData = TLS1GenerateAEADAdditionalData(TSBRole.sClient, ContentType, Len, Epoch);
					crypto.TagSize = 16;
					crypto.Nonce = nonce;
					(crypto as TElAEADChaCha20Poly1305SymmetricCrypto).AAD = additionalData;
					(crypto as TElAEADChaCha20Poly1305SymmetricCrypto).Poly1305Mode = SBPoly1305.TSBPoly1305Mode.pmDefault;
					encLen = Len;
					crypto.EncryptUpdate(FOutBuffer, 5, Len, ref FDecBuffer, 0, ref encLen);
					outLen = encLen + crypto.TagSize;
					for (idx = 0; idx < crypto.TagSize; idx++)
					{
						FDecBuffer[encLen + idx] = (crypto as TElAEADChaCha20Poly1305SymmetricCrypto).Tag[idx];
					}
					TLS1SendOnRecordLayer(ContentType, FDecBuffer, 0, outLen, Epoch);
				}
				else if (crypto.Mode != SBSymmetricCrypto.TSBSymmetricCryptoMode.scmAEAD)
				{
					if (!crypto.IsStreamCipher)
					{
						// Each padding byte holds padLen - 1. For example, Len 30 with 16-byte
						// blocks gives padLen 2 with both bytes 1, while Len 32 gives a full block
						// of 16 bytes of value 15, so at least one padding byte is always added.
						padLen = crypto.BlockSize - (Len % crypto.BlockSize);
						for (idx = 0; idx < padLen; idx++)
						{
							FOutBuffer[5 + Len + idx] = (byte)(padLen - 1);
						}
						Len += padLen;
					}
					// For two FVersion values, a fresh random block-sized IV is encrypted first at
					// FDecBuffer offset 0, and the record data follows it at offset ivLen.
					// Otherwise ivLen stays 0.
					bool explicitIV = FVersion == 8 || FVersion == 16;
					if (explicitIV && !crypto.IsStreamCipher)
					{
						ivLen = crypto.BlockSize;
						SBUtils.__Global.SetLength(ref iv, ivLen);
						SBRandom.__Global.SBRndGenerate(iv, 0, ivLen);
						crypto.EncryptUpdate(iv, 0, ivLen, ref FDecBuffer, 0, ref ivLen);
					}
					else
					{
						ivLen = 0;
					}
					// Len is passed by ref and receives the number of bytes written, so the record
					// length is that plus ivLen.
					crypto.EncryptUpdate(FOutBuffer, 5, Len, ref FDecBuffer, ivLen, ref Len);
					TLS1SendOnRecordLayer(ContentType, FDecBuffer, 0, Len + ivLen, Epoch);
				}
				else
				{
					// TLS1GenerateAEADNonce returns the full nonce and, by ref, the explicit part
					// that is sent in clear at the start of the record.
					nonce = TLS1GenerateAEADNonce(ref explicitNonce);
					explicitNonceLen = explicitNonce != null ? explicitNonce.Length : 0;
					additionalData = TLS1GenerateAEADAdditionalData(TSBRole.sClient, ContentType, Len, Epoch);
					crypto.TagSize = 16;
					crypto.Nonce = nonce;
					outLen = 0;
					int additionalDataLen = additionalData != null ? additionalData.Length : 0;
					// The first EncryptAEAD runs with outLen 0 at offset 0, and outLen as set by
					// that call is then raised by the 16-byte tag. The explicit nonce is copied to
					// the front of FDecBuffer, and the second call writes after it, so the record
					// is the nonce followed by outLen bytes.
					crypto.EncryptAEAD(additionalData, 0, additionalDataLen, FOutBuffer, 5, Len, ref FDecBuffer, 0, ref outLen);
					outLen += 16;
					SBUtils.__Global.SBMove(explicitNonce, 0, FDecBuffer, 0, explicitNonceLen);
					crypto.EncryptAEAD(additionalData, 0, additionalDataLen, FOutBuffer, 5, Len, ref FDecBuffer, explicitNonceLen, ref outLen);
					TLS1SendOnRecordLayer(ContentType, FDecBuffer, 0, explicitNonceLen + outLen, Epoch);
				}
			}
			finally
			{
				// The MAC and IV scratch arrays are released on every exit, including the early
				// returns.
				SBUtils.__Global.ReleaseArray(ref macBuf);
				SBUtils.__Global.ReleaseArray(ref iv);
			}
		}
 // TLS1SendEncrypted
		protected internal void TLS1SendEncrypted(TSSL3ContentType ContentType, byte[] Buffer, int StartIndex, int Len, int Epoch = 0)
		{
			// Runs the same pipeline as the FOutBuffer overload but reads the payload from Buffer
			// at StartIndex and never writes into it. The MAC stays in macBuf, the padding gets
			// its own array, and IV, payload, MAC and padding are encrypted one after another into
			// FDecBuffer.
			byte[] macBuf = null;
			int macLen, idx, ivLen;
			byte[] iv = null;
			int padLen;
			byte[] padding = null;
			int outPos, chunkLen;
			SBSSLCommon.TSBDigestAlgorithm digestAlg;
			long seqNum;
			TElSymmetricCrypto crypto;
			byte[] explicitNonce = null;
			byte[] nonce = null;
			byte[] additionalData = null;
			SBUtils.__Global.SetLength(ref explicitNonce, 0);
			SBUtils.__Global.SetLength(ref nonce, 0);
			SBUtils.__Global.SetLength(ref additionalData, 0);
			try
			{
				if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SSLClient", "SBSSLClient", "TElSSLClient", "TLS1SendEncrypted", SBStrUtils.__Global.IntToStr(Len));
				}
				bool isAEAD;
				// The suite is chosen by the same rule as in the other overload, with the
				// handshake type byte read at Buffer[StartIndex].
				if (FSecureHandshake && !(ContentType == TSSL3ContentType.ctHandshake && Buffer[StartIndex] == __Global.SSL3HandshakeTypes[9]))
				{
					digestAlg = FTLS1PrevCipherSuite.DigestAlgorithm;
					isAEAD = FTLS1PrevCipherSuite.AEADCipher;
				}
				else
				{
					digestAlg = FTLS1CurrentCipherSuite.DigestAlgorithm;
					isAEAD = FTLS1CurrentCipherSuite.AEADCipher;
				}
				SBUtils.__Global.SetLength(ref macBuf, 64);
				// This unencrypted fallback also requires DTLS to be off, so DTLS records in these
				// states continue to the encryption path.
				if (FTLS1State != TSSL3State.st3Established && !(FTLS1State == TSSL3State.stInitial) && !FSecureHandshake && !FUseDTLS)
				{
					TLS1SendOnRecordLayer(ContentType, Buffer, StartIndex, Len, Epoch);
					return;
				}
				if (Len > FMaxFragmentLength)
				{
					// Oversized records go out with the Epoch that was passed in.
					TLS1SendFragmented(ContentType, Buffer, StartIndex, Len, SBUtils.__Global.EmptyArray(), 0, 0, SBUtils.__Global.EmptyArray(), 0, 0, true, Epoch);
					return;
				}
				int explicitNonceLen;
				byte[] data;
				int dataIndex;
				// data and dataIndex point either at FCompressionResult from 0 or at the caller's
				// buffer, so every later step reads from one source.
				if (FCompressionAlgorithm == 1)
				{
					SBUtils.__Global.SetLength(ref FCompressionResult, 0);
					if (!TLS1Compress(Buffer, StartIndex, Len))
					{
						TLS1SendAlert(TSBAlertLevel.alFatal, SBSSLCommon.TSBAlertDescription.adInternalError);
						FNegotiationFailed = true;
						DoError(73733, true, false);
						DoCloseConnection(SBUtils.TSBCloseReason.crError);
						return;
					}
					Len = FCompressionResult != null ? FCompressionResult.Length : 0;
					data = FCompressionResult;
					dataIndex = 0;
				}
				else
				{
					data = Buffer;
					dataIndex = StartIndex;
				}
				if (digestAlg == SBSSLCommon.TSBDigestAlgorithm.daNone || isAEAD)
				{
					macLen = 0;
				}
				else
				{
					macLen = 64;
					if (FUseDTLS)
					{
						if (Epoch == FTLS1ClientEpoch)
						{
							seqNum = FTLS1ClientSeqNum;
						}
						else
						{
							seqNum = FTLS1PrevClientSeqNum;
						}
					}
					else
					{
						seqNum = FTLS1ClientSeqNum;
					}
					// The MAC is written only to macBuf, and macLen is replaced by its real
					// length.
					TLS1CalculateMACData(data, dataIndex, Len, ContentType, TSBRole.sClient, ref macBuf, ref macLen, Epoch, seqNum);
				}
				if (!FUseDTLS)
				{
					crypto = FOutputCrypto;
				}
				else if (Epoch == FTLS1ClientEpoch)
				{
					crypto = FOutputCrypto;
				}
				else
				{
					crypto = FPrevOutputCrypto;
				}
				if (crypto == null)
				{
					DoError(73734, true, false);
					DoCloseConnection(SBUtils.TSBCloseReason.crError);
					return;
				}
				if (crypto.Mode == SBSymmetricCrypto.TSBSymmetricCryptoMode.scmChaCha20Poly1305)
				{
					nonce = TLS1BuildChaChaNonce(TSBRole.sClient, Epoch);
					additionalData = TLS1GenerateAEADAdditionalData(TSBRole.sClient, ContentType, Len, Epoch);
					crypto.TagSize = 16;
					crypto.Nonce = nonce;
					(crypto as TElAEADChaCha20Poly1305SymmetricCrypto).AAD = additionalData;
					(crypto as TElAEADChaCha20Poly1305SymmetricCrypto).Poly1305Mode = SBPoly1305.TSBPoly1305Mode.pmDefault;
					chunkLen = Len;
					crypto.EncryptUpdate(data, dataIndex, Len, ref FDecBuffer, 0, ref chunkLen);
					for (idx = 0; idx < crypto.TagSize; idx++)
					{
						FDecBuffer[chunkLen + idx] = (crypto as TElAEADChaCha20Poly1305SymmetricCrypto).Tag[idx];
					}
					TLS1SendOnRecordLayer(ContentType, FDecBuffer, 0, chunkLen + crypto.TagSize, Epoch);
				}
				else if (crypto.Mode != SBSymmetricCrypto.TSBSymmetricCryptoMode.scmAEAD)
				{
					if (crypto.IsStreamCipher)
					{
						padLen = 0;
					}
					else
					{
						// Padding is computed over MAC plus payload because both are encrypted as
						// one stream. For example, Len 20 and macLen 20 with 16-byte blocks give
						// 40 % 16 = 8, so padLen is 8 with each byte 7. Stream ciphers get an
						// empty padding array.
						padLen = crypto.BlockSize - ((macLen + Len) % crypto.BlockSize);
					}
					SBUtils.__Global.SetLength(ref padding, padLen);
					for (idx = 0; idx < padLen; idx++)
					{
						padding[idx] = (byte)(padLen - 1);
					}
					bool explicitIV = FVersion == 8 || FVersion == 16;
					if (explicitIV && !crypto.IsStreamCipher)
					{
						ivLen = crypto.BlockSize;
						SBUtils.__Global.SetLength(ref iv, ivLen);
						SBRandom.__Global.SBRndGenerate(iv, 0, ivLen);
					}
					else
					{
						ivLen = 0;
					}
					// Each EncryptUpdate gets room for its input plus one block and reports in
					// chunkLen what it wrote. outPos advances by that amount, so the pieces join
					// in order and outPos ends as the record length.
					outPos = 0;
					if (ivLen > 0)
					{
						chunkLen = ivLen + crypto.BlockSize;
						crypto.EncryptUpdate(iv, 0, ivLen, ref FDecBuffer, outPos, ref chunkLen);
						outPos += chunkLen;
					}
					chunkLen = Len + crypto.BlockSize;
					crypto.EncryptUpdate(data, dataIndex, Len, ref FDecBuffer, outPos, ref chunkLen);
					outPos += chunkLen;
					chunkLen = macLen + crypto.BlockSize;
					crypto.EncryptUpdate(macBuf, 0, macLen, ref FDecBuffer, outPos, ref chunkLen);
					outPos += chunkLen;
					chunkLen = padLen + crypto.BlockSize;
					crypto.EncryptUpdate(padding, 0, padLen, ref FDecBuffer, outPos, ref chunkLen);
					outPos += chunkLen;
					TLS1SendOnRecordLayer(ContentType, FDecBuffer, 0, outPos, Epoch);
				}
				else
				{
					// As in the other overload, the first EncryptAEAD runs with chunkLen 0 and the
					// explicit nonce is then copied to the front of FDecBuffer. The second call
					// writes after the nonce, giving a record of chunkLen plus explicitNonceLen
					// bytes.
					nonce = TLS1GenerateAEADNonce(ref explicitNonce);
					explicitNonceLen = explicitNonce != null ? explicitNonce.Length : 0;
					additionalData = TLS1GenerateAEADAdditionalData(TSBRole.sClient, ContentType, Len, Epoch);
					crypto.TagSize = 16;
					crypto.Nonce = nonce;
					chunkLen = 0;
					int additionalDataLen = additionalData != null ? additionalData.Length : 0;
					crypto.EncryptAEAD(additionalData, 0, additionalDataLen, data, dataIndex, Len, ref FDecBuffer, 0, ref chunkLen);
					SBUtils.__Global.SBMove(explicitNonce, 0, FDecBuffer, 0, explicitNonceLen);
					crypto.EncryptAEAD(additionalData, 0, additionalDataLen, data, dataIndex, Len, ref FDecBuffer, explicitNonceLen, ref chunkLen);
					TLS1SendOnRecordLayer(ContentType, FDecBuffer, 0, chunkLen + explicitNonceLen, Epoch);
				}
			}
			finally
			{
				// All three scratch arrays are released on every exit, including the early
				// returns.
				SBUtils.__Global.ReleaseArray(ref macBuf);
				SBUtils.__Global.ReleaseArray(ref iv);
				SBUtils.__Global.ReleaseArray(ref padding);
			}
		}
 // TLS1SendEncrypted
		protected internal void TLS13SendClientCertificate()
		{
			// Writes the Certificate body from FOutBuffer offset 9, using the same offset as
			// TLS13SendKeyUpdateRequest. The body is one length byte plus the request context from
			// FTLS13CertReqCtx, a 3-byte list length filled in last, then one entry per client
			// certificate. Each entry is a 3-byte length, the CertificateBinary bytes and an empty
			// 2-byte extensions field.
			int ctxLen;
			int listLen;
			int certSize;
			int pos = 9;
			ctxLen = FTLS13CertReqCtx != null ? FTLS13CertReqCtx.Length : 0;
			FOutBuffer[pos] = (byte)(ctxLen);
			if (ctxLen > 0)
			{
				SBUtils.__Global.SBMove(FTLS13CertReqCtx, 0, FOutBuffer, pos + 1, ctxLen);
			}
			pos += 1 + ctxLen;
			/* leave 3 bytes for certificate table length */
			int listLenPos = pos;
			// For example, an empty context and one 1000-byte certificate put the context byte at
			// 9 and the list length at 10 to 12. The entry takes 1005 bytes, pos ends at 1018, and
			// 1009 bytes are sent from offset 9. With no certificates the list length is 0.
			pos += 3;
			listLen = 0;
			for (int idx = 0; idx < FClientCertificates.Count; idx++)
			{
				certSize = FClientCertificates[idx].CertificateSize;
				FOutBuffer[pos] = (byte)((certSize >> 16) & 0xFF);
				FOutBuffer[pos + 1] = (byte)((certSize >> 8) & 0xFF);
				FOutBuffer[pos + 2] = (byte)(certSize & 0xFF);
				SBUtils.__Global.SBMove(FClientCertificates[idx].CertificateBinary, 0, FOutBuffer, pos + 3, certSize);
				/* no cert extesions */
				FOutBuffer[pos + 3 + certSize] = 0;
				FOutBuffer[pos + 3 + certSize + 1] = 0;
				pos += certSize + 3 + 2;
				listLen += certSize + 3 + 2;
			}
			// The list length is written big-endian into the three bytes reserved at listLenPos
			// once every entry is known.
			FOutBuffer[listLenPos] = (byte)((listLen >> 16) & 0xFF);
			FOutBuffer[listLenPos + 1] = (byte)((listLen >> 8) & 0xFF);
			FOutBuffer[listLenPos + 2] = (byte)(listLen & 0xFF);
			TLS1SendOnHandshakeLayer(TSSL3HandshakeType.htCertificate, FOutBuffer, 9, pos - 9);
		}
		protected internal void TLS13SendCertificateVerify()
		{
			// Signs with the first client certificate and sends nothing in several cases: it has
			// no private key, no signature scheme can be derived, pkAlg matches no branch, or
			// signing throws an exception the default handler does not rethrow.
			TElX509Certificate cert;
			int sigScheme = 0;
			int hashAlg = 0;
			int pkAlg = 0;
			bool usePSS = false;
			int schemeParam = 0;
			byte[] toSign = null;
			byte[] signature = null;
			int sigLen = 0;
			if (FClientCertificates.Count == 0 || !FClientCertificates[0].PrivateKeyExists)
			{
				return;
			}
			cert = FClientCertificates[0];
			if (!GetSigSchemeFromCert(cert, true, ref sigScheme))
			{
				return;
			}
			if (!ExtractAlgsFromSigScheme(sigScheme, ref hashAlg, ref pkAlg, ref usePSS, ref schemeParam))
			{
				return;
			}
			// The signed content is 64 bytes of 0x20, the client context string, a zero byte, then
			// the hash of the handshake buffer using the current suite's digest.
			SBUtils.__Global.SetLength(ref toSign, 64);
			/* use 2^6 octets of space for context string */
			SBUtils.__Global.FillChar(toSign, toSign != null ? toSign.Length : 0, 0x20, 0);
			toSign = SBUtils.__Global.SBConcatArrays(toSign, SBStrUtils.__Global.StrToUTF8("TLS 1.3, client CertificateVerify"));
			toSign = SBUtils.__Global.SBConcatArrays(toSign, (byte)(0));
			bool failed;
			TElRSAPublicKeyCrypto rsaCrypto;
			TElECDSAPublicKeyCrypto ecdsaCrypto;
			TElEdDSAPublicKeyCrypto eddsaCrypto;
			// We can't calculate the handshake hash with SBHashTypes since we need the exact cipher suite digest alg
			byte[] handshakeHash = SBHashFunction.TElHashFunction.Hash(SBSSLCommon.__Global.ConvertSSLDigestAlgorithm(FTLS1CurrentCipherSuite.DigestAlgorithm), FByteHandshakeBuffer, 0, FByteHandshakeBufferIndex);
			toSign = SBUtils.__Global.SBConcatArrays(toSign, handshakeHash);
			int toSignLen = toSign != null ? toSign.Length : 0;
			failed = false;
			try
			{
				object obj;
				// Each branch loads the certificate's key material and hash and signs the full
				// content, with InputIsHash false. RSA uses PSS, with MGF1 over the same hash and
				// a salt the size of the digest, when usePSS is set, and PKCS#1 otherwise.
				if (pkAlg == 0x7401)
				{
					rsaCrypto = new TElRSAPublicKeyCrypto((TElCustomCryptoProvider)null);
					try
					{
						rsaCrypto.KeyMaterial = cert.KeyMaterial;
						if (usePSS)
						{
							rsaCrypto.CryptoType = TSBRSAPublicKeyCryptoType.rsapktPSS;
							rsaCrypto.MGFAlgorithm = SBConstants.__Global.MGF1AlgorithmByHash(hashAlg);
							rsaCrypto.SaltSize = SBUtils.__Global.GetDigestSizeBytes(hashAlg);
						}
						else
						{
							rsaCrypto.CryptoType = TSBRSAPublicKeyCryptoType.rsapktPKCS1;
						}

						rsaCrypto.UseAlgorithmPrefix = true;
						rsaCrypto.HashAlgorithm = hashAlg;
						rsaCrypto.InputIsHash = false;
						sigLen = 0;
						// The first SignDetached, with no output array, leaves the signature
						// length in sigLen. The array is then sized to sigLen + 4, and the second
						// call writes the signature at offset 4, leaving room for the scheme and
						// length prefix.
						rsaCrypto.SignDetached(toSign, 0, toSignLen, ref signature, 0, ref sigLen);
						SBUtils.__Global.SetLength(ref signature, sigLen + 4);
						rsaCrypto.SignDetached(toSign, 0, toSignLen, ref signature, 4, ref sigLen);
					}
					finally
					{
						obj = rsaCrypto;
						SBUtils.__Global.FreeAndNil(ref obj);
						rsaCrypto = (TElRSAPublicKeyCrypto)obj;
					}
				}
				else if (pkAlg == 0x7406)
				{
					ecdsaCrypto = new TElECDSAPublicKeyCrypto((TElCustomCryptoProvider)null);
					try
					{
						ecdsaCrypto.KeyMaterial = cert.KeyMaterial;
						ecdsaCrypto.InputIsHash = false;
						ecdsaCrypto.HashAlgorithm = hashAlg;
						ecdsaCrypto.SignDetached(toSign, 0, toSignLen, ref signature, 0, ref sigLen);
						SBUtils.__Global.SetLength(ref signature, sigLen + 4);
						ecdsaCrypto.SignDetached(toSign, 0, toSignLen, ref signature, 4, ref sigLen);
					}
					finally
					{
						obj = ecdsaCrypto;
						SBUtils.__Global.FreeAndNil(ref obj);
						ecdsaCrypto = (TElECDSAPublicKeyCrypto)obj;
					}
				}
				else if (pkAlg == 0x740B)
				{
					eddsaCrypto = new TElEdDSAPublicKeyCrypto((TElCustomCryptoProvider)null);
					try
					{
						eddsaCrypto.KeyMaterial = cert.KeyMaterial;
						eddsaCrypto.InputIsHash = false;
						eddsaCrypto.HashAlgorithm = hashAlg;
						eddsaCrypto.SignDetached(toSign, 0, toSignLen, ref signature, 0, ref sigLen);
						SBUtils.__Global.SetLength(ref signature, sigLen + 4);
						eddsaCrypto.SignDetached(toSign, 0, toSignLen, ref signature, 4, ref sigLen);
					}
					finally
					{
						obj = eddsaCrypto;
						SBUtils.__Global.FreeAndNil(ref obj);
						eddsaCrypto = (TElEdDSAPublicKeyCrypto)obj;
					}
				}
				else
				{
					failed = true;
				}
			}
			catch (System.Exception ex)
			{
				// Exceptions for which DefaultExceptionHandler returns true are rethrown, and any
				// others only mark the signing as failed. toSign is released in either case.
				if (SBBaseClasses.__Global.DefaultExceptionHandler(ex))
				{
					throw;
				}
				failed = true;
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref toSign);
			}
			if (failed)
			{
				return;
			}
			// The body is a 2-byte big-endian scheme, a 2-byte signature length and the signature,
			// so the signature must fit in 65535 bytes.
			signature[0] = (byte)((sigScheme >> 8) & 0xFF);
			signature[1] = (byte)(sigScheme & 0xFF);
			signature[2] = (byte)((sigLen >> 8) & 0xFF);
			signature[3] = (byte)(sigLen & 0xFF);
			TLS1SendOnHandshakeLayer(TSSL3HandshakeType.htCertificateVerify, signature, 0, sigLen + 4);
		}
		protected internal void TLS13SendClientFinished()
		{
			// Builds the client Finished verify data. The key comes from HKDF-Expand-Label over
			// FTLS13ClientTrafficSecret with label "finished", an empty context and the hash
			// length. That key drives an HMAC, with the current suite's hash, over the transcript
			// hash of FByteHandshakeBuffer up to FByteHandshakeBufferIndex.
			byte[] finishedKey;
			int hashAlg = SBSSLCommon.__Global.ConvertSSLDigestAlgorithm(FTLS1CurrentCipherSuite.DigestAlgorithm);
			TElHMACKeyMaterial keyMaterial;
			TElHashFunction hmac;
			// The digest size is given in bits and shifted down to bytes, so a 256-bit hash gives
			// a 32-byte key.
			int hashSize = (SBHashFunction.TElHashFunction.GetDigestSizeBits(hashAlg, null)) >> 3;
			byte[] verifyData;
			byte[] transcriptHash = SBHashFunction.TElHashFunction.Hash(hashAlg, FByteHandshakeBuffer, 0, FByteHandshakeBufferIndex);
			finishedKey = HKDFExpandLabel(hashAlg, FTLS13ClientTrafficSecret, SBStrUtils.__Global.StrToUTF8("finished"), SBUtils.__Global.EmptyArray(), hashSize);
			keyMaterial = new TElHMACKeyMaterial(null);
			object obj;
			try
			{
				keyMaterial.Key = finishedKey;
				hmac = new TElHashFunction(SBConstants.__Global.GetHMACAlgorithmByHashAlgorithm(hashAlg), keyMaterial);
				try
				{
					hmac.Update(transcriptHash, 0, transcriptHash != null ? transcriptHash.Length : 0);
					verifyData = hmac.Finish();
				}
				finally
				{
					// The HMAC object is freed before the key material it was built from.
					obj = hmac;
					SBUtils.__Global.FreeAndNil(ref obj);
					hmac = (TElHashFunction)obj;
				}
			}
			finally
			{
				obj = keyMaterial;
				SBUtils.__Global.FreeAndNil(ref obj);
				keyMaterial = (TElHMACKeyMaterial)obj;
			}
			TLS1SendOnHandshakeLayer(TSSL3HandshakeType.htFinished, verifyData, 0, verifyData != null ? verifyData.Length : 0);
		}
		protected internal void TLS13SendKeyUpdateRequest(bool RequestUpdateFromRemote)
		{
			// The body is a single byte: 1 asks the peer to update its own keys as well, and 0
			// does not.
			if (RequestUpdateFromRemote)
			{
				FOutBuffer[9] = 1;
			}
			else
			{
				FOutBuffer[9] = 0;
			}
			TLS1SendOnHandshakeLayer(TSSL3HandshakeType.htKeyUpdateRequest, FOutBuffer, 9, 1);
		}
		protected internal void TLS13SendEarlyData()
		{
			// Runs only when an early-data stream is set and the PSK extension is enabled with at
			// least one entry. The first entry's secret is copied and its cipher suite selected
			// before TLS13CalculateEncryptionKeys derives the early-level keys.
			if (FEarlyData == null)
			{
				return;
			}
			if (!FExtensions.PreSharedKey.Enabled || FExtensions.PreSharedKey.Count < 1)
			{
				return;
			}
			FTLS13PSKSecret = SBUtils.__Global.CloneArray(FExtensions.PreSharedKey[0].PreSharedKey);
			TLS1GetCipherSuite(FExtensions.PreSharedKey[0].CipherSuite);
			TLS13CalculateEncryptionKeys(TSBTLS13SecrecyLevel.slEarly, true, false);
			byte[] buffer = SBSSLCommon.__Global.SSLEnvironment().MemoryManager.GetArray(65536);
			try
			{
				// The stream is read in 64 KiB pieces until Read returns zero or less. Each piece
				// is sent as application data and may be split further by TLS13SendEncrypted. The
				// pooled buffer goes back to the memory manager in the finally block.
				for (; ; )
				{
					int readLen = FEarlyData.Read(buffer, 0, buffer != null ? buffer.Length : 0);
					if (readLen <= 0)
					{
						break;
					}
					TLS13SendEncrypted(TSSL3ContentType.ctApplicationData, buffer, 0, readLen);
				}
			}
			finally
			{
				SBSSLCommon.__Global.SSLEnvironment().MemoryManager.ReleaseArray(ref buffer);
			}
		}
		protected internal void TLS13SendEndOfEarlyData()
		{
			/* Special case: the end_of_early_data to a record with content type = handshake... */
			TLS1SendOnHandshakeLayer(TSSL3HandshakeType.htEndOfEarlyData, SBUtils.__Global.EmptyArray(), 0, 0);
			// The empty EndOfEarlyData message is sent before the switch to handshake-level keys,
			// and FEarlyDataDelivered records that it went out.
			FEarlyDataDelivered = true;
			TLS13CalculateEncryptionKeys(TSBTLS13SecrecyLevel.slHandshake, true, false);
		}
		protected internal void TLS1SendEncryptedHandshake(byte[] Buffer1, int StartIndex1, int Len1, byte[] Buffer2, int StartIndex2, int Len2, int Epoch = 0)
		{
			// Joins the two pieces at FOutBuffer offset 5 and sends them through the first
			// overload as one handshake record, so Len1 + Len2 must fit in FOutBuffer.
			int totalLen = Len1 + Len2;
			SBUtils.__Global.SBMove(Buffer1, StartIndex1, FOutBuffer, 5, Len1);
			SBUtils.__Global.SBMove(Buffer2, StartIndex2, FOutBuffer, 5 + Len1, Len2);
			TLS1SendEncrypted(TSSL3ContentType.ctHandshake, totalLen, 0);
		}
		protected internal void TLS13SendEncrypted(TSSL3ContentType ContentType, byte[] Buffer, int StartIndex, int Len)
		{
			// Each pass takes at most FMaxFragmentLength bytes, copies them to FDecBuffer, appends
			// the real content type byte and encrypts into FOutBuffer from offset 5. For example,
			// Len 40000 with a limit of 16384 sends chunks of 16384, 16384 and 7232, while Len 0
			// sends nothing.
			int offset = 0;
			while (Len > 0)
			{
				int chunkLen = (int)(SBUtils.__Global.Min((long)FMaxFragmentLength, (long)Len));
				SBUtils.__Global.SBMove(Buffer, StartIndex + offset, FDecBuffer, 0, chunkLen);
				FDecBuffer[chunkLen] = __Global.SSL3ContentTypes[(int)ContentType];
				int recordLen = 0;
				TLS13EncryptRecord(FDecBuffer, 0, chunkLen + 1, ref FOutBuffer, 5, ref recordLen);
				// Every record gets the same outer header: type 23, version bytes 3 and 3, and the
				// big-endian ciphertext length. The real content type travels only inside the
				// encrypted data.
				FOutBuffer[0] = 23;
				FOutBuffer[1] = 3;
				FOutBuffer[2] = 3;
				FOutBuffer[3] = (byte)((recordLen >> 8) & 0xFF);
				FOutBuffer[4] = (byte)(recordLen & 0xFF);
				DoSend(FOutBuffer, 0, recordLen + 5);
				offset += chunkLen;
				Len -= chunkLen;
			}
		}
 // TLS13SendEncrypted
	}
}
