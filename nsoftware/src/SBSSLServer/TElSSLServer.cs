/*
 * Builds the SSL 3.0 record protection and the DTLS handshake flight handling for the server side
 * of TElSSLServer. SSL3CalculateMAC computes the two-pass keyed record MAC; SSL3VerifyMAC strips
 * padding and compares it against received records, and SSL3Encrypt and SSL3Decrypt run the record
 * body through FOutputCrypto and FInputCrypto. SSL3CalculateFinishedDigest and
 * SSL3CalculateClientVerify derive 36-byte MD5 plus SHA-1 digests from clones of the running
 * handshake hashes together with the master secret. The DTLS methods gather incoming handshake
 * messages by type, process a flight only once every message it needs has been fully reassembled,
 * and wrap outgoing replies in DTLSInitFlight/DTLSFlushFlight pairs. The MAC and epoch logic share
 * the sequence counters FServerSeqNum and FClientSeqNum, which DTLSResetSequenceNumber zeroes
 * whenever an epoch changes.
 */
namespace SBSSLServer {

	using System;

	using SBDumper;
	using SBHashFunction;
	using SBSSLCommon;
	using SBSymmetricCrypto;
	using SBUtils;

	public partial class TElSSLServer : SBSSLCommon.TElSSLClass {
		/// <summary>
		/// Writes the MAC of Size bytes of Buffer into ResultBuffer at ResultStartIndex and sets
		/// ResultSize to the digest length. Any digest other than MD5 or SHA-1 gives ResultSize 0
		/// and writes nothing. EndPoint selects both the MAC secret and the sequence counter, so
		/// the same method serves outgoing server records and incoming client records.
		/// </summary>
		protected internal void SSL3CalculateMAC(byte[] Buffer, int StartIndex, int Size, byte ContentType, TSBEndPoint EndPoint, ref byte[] ResultBuffer, int ResultStartIndex, ref int ResultSize) {
			TElHashFunction Hash = default(TElHashFunction);
			byte[] FinishedHash = null;
			byte[] PreHash = null;
			byte[] SeqNum = null;
			byte[] LenBuf = null;
			long SeqNumValue;
			int I = 0;
			TSBDigestAlgorithm DigestAlgorithm;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone) {
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "SSL3CalculateMAC", "Start");
			}
			// PreHash is sized for the 48-byte MD5 pad; the SHA-1 branch fills and hashes only its
			// first 40 bytes.
			SBUtils.__Global.SetLength(ref PreHash, 48);
			SBUtils.__Global.SetLength(ref SeqNum, 8);
			SBUtils.__Global.SetLength(ref LenBuf, 2);
			// While FSecureHandshake is set, a new suite has been negotiated but records are still
			// protected under the previous one, so the MAC has to use PrevCipherSuite.
			if (FSecureHandshake) {
				DigestAlgorithm = FSSL3SecureParams.PrevCipherSuite.DigestAlgorithm;
			} else {
				DigestAlgorithm = FSSL3SecureParams.CipherSuite.DigestAlgorithm;
			}
			switch (DigestAlgorithm) {
				case TSBDigestAlgorithm.daMD5:
					Hash = new TElHashFunction(28930, null);
					try {
						// The MD5 branch keys with the first 16 bytes of the write MAC secret, and
						// the SHA-1 branch keys with 20.
						if (EndPoint == TSBEndPoint.epServer) {
							Hash.Update(FSSL3SecureParams.ServerWriteMACSecret, 0, 16);
						} else {
							Hash.Update(FSSL3SecureParams.ClientWriteMACSecret, 0, 16);
						}
						for (I = 0; I <= 47; I++) {
							PreHash[I] = 54;
						}
						Hash.Update(PreHash);
						if (EndPoint == TSBEndPoint.epServer) {
							SeqNumValue = FServerSeqNum;
						} else {
							SeqNumValue = FClientSeqNum;
						}
						// The 64-bit sequence number is hashed big-endian; for example, 1 becomes
						// seven zero bytes followed by 01.
						SeqNum[0] = (byte)((SeqNumValue >> 56) & 0xFF);
						SeqNum[1] = (byte)((SeqNumValue >> 48) & 0xFF);
						SeqNum[2] = (byte)((SeqNumValue >> 40) & 0xFF);
						SeqNum[3] = (byte)((SeqNumValue >> 32) & 0xFF);
						SeqNum[4] = (byte)((SeqNumValue >> 24) & 0xFF);
						SeqNum[5] = (byte)((SeqNumValue >> 16) & 0xFF);
						SeqNum[6] = (byte)((SeqNumValue >> 8) & 0xFF);
						SeqNum[7] = (byte)(SeqNumValue & 0xFF);
						Hash.Update(SeqNum);
						Hash.Update(SBUtils.__Global.GetByteArrayFromByte(ContentType));
						// The length is hashed as two big-endian bytes; Size 300 gives 01 2C, and
						// only the low 16 bits of larger sizes are kept.
						LenBuf[0] = (byte)(Size >> 8);
						LenBuf[1] = (byte)(Size & 0xFF);
						Hash.Update(LenBuf);
						Hash.Update(Buffer, StartIndex, Size);
						// The inner digest is finished and becomes the input of the second pass,
						// which rehashes the secret with the second pad byte value.
						FinishedHash = Hash.Finish();
						Hash.Reset();
						if (EndPoint == TSBEndPoint.epServer) {
							Hash.Update(FSSL3SecureParams.ServerWriteMACSecret, 0, 16);
						} else {
							Hash.Update(FSSL3SecureParams.ClientWriteMACSecret, 0, 16);
						}
						for (I = 0; I <= 47; I++) {
							PreHash[I] = 92;
						}
						Hash.Update(PreHash);
						Hash.Update(FinishedHash);
						SBUtils.__Global.ReleaseArray(ref FinishedHash);
						FinishedHash = Hash.Finish();
						ResultSize = (FinishedHash != null)?FinishedHash.Length:0;
						// Copies the whole digest, 16 or 20 bytes, so ResultBuffer must have that
						// much room after ResultStartIndex.
						SBUtils.__Global.SBMove(FinishedHash, 0, ResultBuffer, ResultStartIndex, ResultSize);
						SBUtils.__Global.ReleaseArray(ref FinishedHash);
					}
					finally
					{
						// FreeAndNil works on an object reference, so the hash goes through a
						// temporary and Hash ends up null even when a step above throws.
						object tmpObject = Hash;
						SBUtils.__Global.FreeAndNil(ref tmpObject);
						Hash = (TElHashFunction)tmpObject;
					}
					break;
				case TSBDigestAlgorithm.daSHA1:
					Hash = new TElHashFunction(28929, null);
					try {
						if (EndPoint == TSBEndPoint.epServer) {
							Hash.Update(FSSL3SecureParams.ServerWriteMACSecret, 0, 20);
						} else {
							Hash.Update(FSSL3SecureParams.ClientWriteMACSecret, 0, 20);
						}
						for (I = 0; I <= 39; I++) {
							PreHash[I] = 54;
						}
						Hash.Update(PreHash, 0, 40);
						if (EndPoint == TSBEndPoint.epServer) {
							SeqNumValue = FServerSeqNum;
						} else {
							SeqNumValue = FClientSeqNum;
						}
						SeqNum[0] = (byte)((SeqNumValue >> 56) & 0xFF);
						SeqNum[1] = (byte)((SeqNumValue >> 48) & 0xFF);
						SeqNum[2] = (byte)((SeqNumValue >> 40) & 0xFF);
						SeqNum[3] = (byte)((SeqNumValue >> 32) & 0xFF);
						SeqNum[4] = (byte)((SeqNumValue >> 24) & 0xFF);
						SeqNum[5] = (byte)((SeqNumValue >> 16) & 0xFF);
						SeqNum[6] = (byte)((SeqNumValue >> 8) & 0xFF);
						SeqNum[7] = (byte)(SeqNumValue & 0xFF);
						Hash.Update(SeqNum);
						Hash.Update(SBUtils.__Global.GetByteArrayFromByte(ContentType));
						LenBuf[0] = (byte)(Size >> 8);
						LenBuf[1] = (byte)(Size & 0xFF);
						Hash.Update(LenBuf);
						Hash.Update(Buffer, StartIndex, Size);
						FinishedHash = Hash.Finish();
						Hash.Reset();
						if (EndPoint == TSBEndPoint.epServer) {
							Hash.Update(FSSL3SecureParams.ServerWriteMACSecret, 0, 20);
						} else {
							Hash.Update(FSSL3SecureParams.ClientWriteMACSecret, 0, 20);
						}
						for (I = 0; I <= 39; I++) {
							PreHash[I] = 92;
						}
						Hash.Update(PreHash, 0, 40);
						Hash.Update(FinishedHash);
						SBUtils.__Global.ReleaseArray(ref FinishedHash);
						FinishedHash = Hash.Finish();
						ResultSize = (FinishedHash != null)?FinishedHash.Length:0;
						SBUtils.__Global.SBMove(FinishedHash, 0, ResultBuffer, ResultStartIndex, ResultSize);
						SBUtils.__Global.ReleaseArray(ref FinishedHash);
					}
					finally
					{
						object tmpObject1 = Hash;
						SBUtils.__Global.FreeAndNil(ref tmpObject1);
						Hash = (TElHashFunction)tmpObject1;
					}
					break;
				default:
					ResultSize = 0;
					break;
			}
			SBUtils.__Global.ReleaseArray(ref PreHash);
			SBUtils.__Global.ReleaseArray(ref SeqNum);
			SBUtils.__Global.ReleaseArray(ref LenBuf);
		}

		/// <summary>
		/// Produces the 36-byte Finished verify value for the given sender: 16 bytes of MD5
		/// followed by 20 bytes of SHA-1. DigestBuffer is resized to 36.
		/// </summary>
		protected internal void SSL3CalculateFinishedDigest(TSBEndPoint EndPoint, ref byte[] DigestBuffer) {
			TElHashFunction md5Cloned, sha1Cloned;
			byte[] md5Hsh, sha1Hsh, sndr;
			byte[] PreHash = null;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone) {
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "SSL3CalculateFinishedDigest", "Start");
			}
			SBUtils.__Global.SetLength(ref PreHash, 48);
			// The sender label differs between client and server, so each side's Finished value
			// hashes differently over the same transcript.
			if (EndPoint == TSBEndPoint.epClient) {
				sndr = (byte[])SBSSLConstants.__Global.SB_SSL_CLNT;
			} else {
				sndr = (byte[])SBSSLConstants.__Global.SB_SSL_SRVR;
			}
			// Clones are finished instead of the live handshake hashes, so FHandshakeMD5 and
			// FHandshakeSHA1 keep accumulating the transcript for later messages.
			md5Cloned = FHandshakeMD5.Clone();
			sha1Cloned = FHandshakeSHA1.Clone();
			md5Cloned.Update(sndr);
			sha1Cloned.Update(sndr);
			// With no key exchange there is no master secret, so only the transcript, the label
			// and the pads are hashed.
			if (FSSL3SecureParams.CipherSuite.KeyExchangeAlgorithm != TSBKeyExchangeAlgorithm.keaNONE) {
				md5Cloned.Update(FSSL3SecureParams.MasterSecret, 0, 48);
				sha1Cloned.Update(FSSL3SecureParams.MasterSecret, 0, 48);
			}
			SBUtils.__Global.ReleaseArray(ref sndr);
			for (int I = 0; I <= 47; I++) {
				PreHash[I] = 54;
			}
			md5Cloned.Update(PreHash, 0, 48);
			// SHA-1 takes 40 pad bytes while MD5 takes all 48, and the same sizes are used again
			// in the outer pass.
			sha1Cloned.Update(PreHash, 0, 40);
			md5Hsh = md5Cloned.Finish();
			sha1Hsh = sha1Cloned.Finish();
			md5Cloned.Reset();
			sha1Cloned.Reset();
			if (FSSL3SecureParams.CipherSuite.KeyExchangeAlgorithm != TSBKeyExchangeAlgorithm.keaNONE) {
				md5Cloned.Update(FSSL3SecureParams.MasterSecret, 0, 48);
				sha1Cloned.Update(FSSL3SecureParams.MasterSecret, 0, 48);
			}
			for (int I = 0; I <= 47; I++) {
				PreHash[I] = 92;
			}
			md5Cloned.Update(PreHash, 0, 48);
			sha1Cloned.Update(PreHash, 0, 40);
			// The outer hashes take the inner digest after the secret and pad; each inner array is
			// released as soon as it has been fed in.
			md5Cloned.Update(md5Hsh);
			SBUtils.__Global.ReleaseArray(ref md5Hsh);
			sha1Cloned.Update(sha1Hsh);
			SBUtils.__Global.ReleaseArray(ref sha1Hsh);
			md5Hsh = md5Cloned.Finish();
			sha1Hsh = sha1Cloned.Finish();
			SBUtils.__Global.SetLength(ref DigestBuffer, 36);
			SBUtils.__Global.SBMove(md5Hsh, 0, DigestBuffer, 0, 16);
			SBUtils.__Global.SBMove(sha1Hsh, 0, DigestBuffer, 16, 20);
			SBUtils.__Global.ReleaseArray(ref md5Hsh);
			SBUtils.__Global.ReleaseArray(ref sha1Hsh);
			SBUtils.__Global.ReleaseArray(ref PreHash);
		}

		/// <summary>
		/// Computes the same MD5 plus SHA-1 construction as the Finished digest, but with no sender
		/// label and with the master secret always included. Buffer is not resized, so the caller
		/// must pass at least 36 bytes.
		/// </summary>
		protected internal void SSL3CalculateClientVerify(ref byte[] Buffer) {
			TElHashFunction md5Cloned, sha1Cloned;
			byte[] md5Hsh, sha1Hsh;
			byte[] PreHash = null;
			SBUtils.__Global.SetLength(ref PreHash, 48);
			md5Cloned = FHandshakeMD5.Clone();
			sha1Cloned = FHandshakeSHA1.Clone();
			md5Cloned.Update(FSSL3SecureParams.MasterSecret, 0, 48);
			sha1Cloned.Update(FSSL3SecureParams.MasterSecret, 0, 48);
			for (int I = 0; I <= 47; I++) {
				PreHash[I] = 54;
			}
			md5Cloned.Update(PreHash, 0, 48);
			sha1Cloned.Update(PreHash, 0, 40);
			md5Hsh = md5Cloned.Finish();
			sha1Hsh = sha1Cloned.Finish();
			md5Cloned.Reset();
			sha1Cloned.Reset();
			md5Cloned.Update(FSSL3SecureParams.MasterSecret, 0, 48);
			sha1Cloned.Update(FSSL3SecureParams.MasterSecret, 0, 48);
			for (int I = 0; I <= 47; I++) {
				PreHash[I] = 92;
			}
			md5Cloned.Update(PreHash, 0, 48);
			sha1Cloned.Update(PreHash, 0, 40);
			md5Cloned.Update(md5Hsh);
			SBUtils.__Global.ReleaseArray(ref md5Hsh);
			sha1Cloned.Update(sha1Hsh);
			SBUtils.__Global.ReleaseArray(ref sha1Hsh);
			md5Hsh = md5Cloned.Finish();
			sha1Hsh = sha1Cloned.Finish();
			SBUtils.__Global.SBMove(md5Hsh, 0, Buffer, 0, 16);
			SBUtils.__Global.SBMove(sha1Hsh, 0, Buffer, 16, 20);
			SBUtils.__Global.ReleaseArray(ref md5Hsh);
			SBUtils.__Global.ReleaseArray(ref sha1Hsh);
			SBUtils.__Global.ReleaseArray(ref PreHash);
		}

		/// <summary>
		/// Decrypts Size bytes in place inside Buffer starting at StartIndex; OutputSize begins as
		/// the input size plus one block of headroom for DecryptUpdate.
		/// </summary>
		protected internal void SSL3Decrypt(ref byte[] Buffer, int StartIndex, int Size) {
			int OutputSize = 0;
			byte[] tmp = null;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone) {
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "SSL3Decrypt", "Buffer: ");
				SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "SSL3Decrypt", Buffer, StartIndex, Size);
			}
			OutputSize = Size + FInputCrypto.BlockSize;

			// Reuses FDecBuffer when it already holds OutputSize bytes, which avoids an allocation
			// per record; otherwise a temporary array is used and released even if decryption
			// throws.
			if (OutputSize <= ((FDecBuffer != null)?FDecBuffer.Length:0)) {
				FInputCrypto.DecryptUpdate(Buffer, StartIndex, Size, ref FDecBuffer, 0, ref OutputSize);
				SBUtils.__Global.SBMove(FDecBuffer, 0, Buffer, StartIndex, OutputSize);
			} else {
				SBUtils.__Global.SetLength(ref tmp, OutputSize);
				try {
					FInputCrypto.DecryptUpdate(Buffer, StartIndex, Size, ref tmp, 0, ref OutputSize);
					SBUtils.__Global.SBMove(tmp, 0, Buffer, StartIndex, OutputSize);
				}
				finally
				{
					SBUtils.__Global.ReleaseArray(ref tmp);
				}
			}

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone) {
				SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "SSL3Decrypt", Buffer, StartIndex, OutputSize);
			}
		}

		/// <summary>
		/// Encrypts data, MAC and padding as three successive EncryptUpdate calls into EncBuffer
		/// from EncStartIndex, and sets EncSize to the total bytes written. Because each call
		/// continues the same cipher state, the three pieces form one continuous ciphertext.
		/// </summary>
		protected internal void SSL3Encrypt(byte[] Buffer, int StartIndex, int Size, byte[] MAC, int MACStartIndex, int MACSize, ref byte[] EncBuffer, int EncStartIndex, ref int EncSize) {
			int PadLen, I, Outputted;
			byte[] Padding = null;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone) {
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "SSL3Encrypt", "Input: ");
				SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "SSL3Encrypt", Buffer, 0, Size);
				SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "SSL3Encrypt", MAC, 0, MACSize);
			}
			if (FOutputCrypto.IsStreamCipher) {
				PadLen = 0;
			} else {
				// Padding always adds between 1 and BlockSize bytes. For example, with block 8,
				// Size 10 and MAC 20, 30 mod 8 is 6, so PadLen is 2 and the total is 32; if the
				// sum is already a multiple of 8, a full block of 8 is added.
				PadLen = FOutputCrypto.BlockSize - (Size + MACSize) % FOutputCrypto.BlockSize;
			}
			SBUtils.__Global.SetLength(ref Padding, PadLen);
			for (I = 0; I <= (PadLen - 1); I++) {
				// Every pad byte holds PadLen - 1, and the receiver reads that value from the
				// final byte to find where the padding begins.
				Padding[I] = (byte)(PadLen - 1);
			}
			EncSize = 0;
			// Each call gets its input length plus one block as the output room it may use, and
			// Outputted comes back as the number actually produced, which moves the write offset
			// on.
			Outputted = Size + FOutputCrypto.BlockSize;
			FOutputCrypto.EncryptUpdate(Buffer, StartIndex, Size, ref EncBuffer, EncStartIndex, ref Outputted);
			EncSize = EncSize + Outputted;
			Outputted = MACSize + FOutputCrypto.BlockSize;
			FOutputCrypto.EncryptUpdate(MAC, MACStartIndex, MACSize, ref EncBuffer, EncStartIndex + EncSize, ref Outputted);
			EncSize = EncSize + Outputted;
			Outputted = PadLen + FOutputCrypto.BlockSize;
			FOutputCrypto.EncryptUpdate(Padding, 0, PadLen, ref EncBuffer, EncStartIndex + EncSize, ref Outputted);
			EncSize = EncSize + Outputted;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone) {
				SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "SSL3Encrypt", EncBuffer, 0, EncSize);
			}
			SBUtils.__Global.ReleaseArray(ref Padding);
		}

		/// <summary>
		/// Checks the MAC on a decrypted record received from the client, which is why the MAC is
		/// always computed for epClient. The record layout is data, then MAC, then padding, then
		/// the pad-length byte.
		/// </summary>
		protected internal bool SSL3VerifyMAC(byte[] Buffer, int StartIndex, int Size, byte ContentType) {
			byte[] ActualMac = null;
			int ActualMacSize, PadLen;
			byte[] ExpectedMac = null;
			bool result;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone) {
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "SSL3VerifyMAC", "Start");
			}
			TSBDigestAlgorithm DigestAlgorithm;
			TSBEncryptAlgorithm EncryptAlgorithm;
			if (FSecureHandshake) {
				DigestAlgorithm = FSSL3SecureParams.PrevCipherSuite.DigestAlgorithm;
				EncryptAlgorithm = FSSL3SecureParams.PrevCipherSuite.EncryptAlgorithm;
			} else {
				DigestAlgorithm = FSSL3SecureParams.CipherSuite.DigestAlgorithm;
				EncryptAlgorithm = FSSL3SecureParams.CipherSuite.EncryptAlgorithm;
			}
			SBUtils.__Global.SetLength(ref ActualMac, 20);
			// Only block ciphers carry padding. For NULL and RC4, PadLen is -1 so that PadLen + 1
			// drops no trailer bytes.
			if ((EncryptAlgorithm != TSBEncryptAlgorithm.eaNULL) && (EncryptAlgorithm != TSBEncryptAlgorithm.eaRC4)) {
				if (Size >= 1) {
					PadLen = (byte)(Buffer[StartIndex + (Size ) - 1]);
				} else {
					PadLen = 0;
				}
			} else {
				PadLen = -1;
			}
			switch (DigestAlgorithm) {
				case TSBDigestAlgorithm.daMD5:
					ActualMacSize = 20;
					// When the claimed padding plus MAC exceed the record, the result is false
					// without reading outside the record. A MAC is still computed over a clamped
					// length.
					if (Size - 16 - (PadLen + 1) < 0) {
						SSL3CalculateMAC(Buffer, StartIndex, (int)SBUtils.__Global.Max(Size - 16, 0), ContentType, TSBEndPoint.epClient, ref ActualMac, 0, ref ActualMacSize);
						SBUtils.__Global.CompareMem(ActualMac, 0, ActualMac, 0, 16);
						result = false;
					} else {
						// Worked example with SHA-1: Size 48 and last byte 7 strip 8 trailer
						// bytes, so the MAC covers 20 data bytes and is compared against bytes 20
						// to 39.
						SSL3CalculateMAC(Buffer, StartIndex, Size - 16 - (PadLen + 1), ContentType, TSBEndPoint.epClient, ref ActualMac, 0, ref ActualMacSize);
						// If the digest came back shorter than the compared length, for instance
						// from a cipher suite without a known digest, the check fails.
						if (ActualMacSize >= 16) {
							result = SBUtils.__Global.CompareMem(ActualMac, 0, Buffer, StartIndex + (Size - 16) - (PadLen + 1), 16);
						} else {
							result = false;
						}
					}
					break;
				case TSBDigestAlgorithm.daSHA1:
					ActualMacSize = 20;
					if (Size - 20 - (PadLen + 1) < 0) {
						SSL3CalculateMAC(Buffer, StartIndex, (int)SBUtils.__Global.Max(Size - 20, 0), ContentType, TSBEndPoint.epClient, ref ActualMac, 0, ref ActualMacSize);
						SBUtils.__Global.CompareMem(ActualMac, 0, ActualMac, 0, 20);
						result = false;
					} else {
						SSL3CalculateMAC(Buffer, StartIndex, Size - 20 - (PadLen + 1), ContentType, TSBEndPoint.epClient, ref ActualMac, 0, ref ActualMacSize);
						if (ActualMacSize >= 20) {
							result = SBUtils.__Global.CompareMem(ActualMac, 0, Buffer, StartIndex + (Size - 20) - (PadLen + 1), 20);
						} else {
							result = false;
						}
					}
					break;
				default:
					// Digest algorithms other than MD5 and SHA-1 return true without any
					// comparison.
					result = true;
					break;
			}
			SBUtils.__Global.ReleaseArray(ref ActualMac);
			SBUtils.__Global.ReleaseArray(ref ExpectedMac);
			return result;
		}

		/// <summary>
		/// Looks up the two suite bytes in the 46-entry SSL3Suites tables and copies that row into
		/// a TSSLCipherSuite. A pair that is not in the table leaves P at 0, so the entry at index
		/// 0 is returned.
		/// </summary>
		protected internal TSSLCipherSuite SSL3GetCipherSuite(int Byte1, int Byte2) {
			int I, P;
			P = 0;
			for (I = 0; I <= 45; I++) {
				if ((__Global.SSL3SuitesFirsts[I] == Byte1) && (__Global.SSL3SuitesSeconds[I] == Byte2)) {
					P = I;
					break;
				}
			}
			TSSLCipherSuite result = default(TSSLCipherSuite);
			result.Index = (short)P;
			result.first = __Global.SSL3SuitesFirsts[P];
			result.second = __Global.SSL3SuitesSeconds[P];
			// The fields that no SSL3 table provides are set to zero.
			result.third = 0;
			result.Exportable = __Global.SSL3SuitesExportables[P];
			result.EncryptAlgorithm = __Global.SSL3SuitesEncryptions[P];
			result.DigestAlgorithm = __Global.SSL3SuitesDigests[P];
			result.KeyExchangeAlgorithm = __Global.SSL3SuitesExchanges[P];
			result.HashSize = (byte)__Global.SSL3SuitesHashSizes[P];
			result.KeySize = (byte)__Global.SSL3SuitesKeySizes[P];
			result.IVSize = (byte)__Global.SSL3SuitesIVSizes[P];
			result.BlockSize = (byte)__Global.SSL3SuitesIVSizes[P];
			result.SignatureAlgorithm = __Global.SSL3SuitesSignatures[P];
			result.KeyExchangeBits = 0;
			result.PublicKeyBits = 0;
			result.KeyExchangeGroup = 0;
			return result;
		}

		/// <summary>
		/// Adds a change-cipher-spec message to the outgoing flight under the current server epoch.
		/// Only after that does it advance the epoch and restart the server sequence count, so
		/// messages queued later use the new epoch.
		/// </summary>
		protected internal void DTLSScheduleChangeCipherSpecMessage(byte[] Buffer, int StartIndex, int Size) {
			// With option bit 2 set, bytes 1 and 2 of Buffer are overwritten with the handshake
			// message sequence in big-endian order, so Buffer must hold at least 3 bytes.
			if ((2 & Options) == 2) {
				Buffer[1] = (byte)((FDTLSHandshakeMessageSeq >> 8) & 0xFF);
				Buffer[2] = (byte)((FDTLSHandshakeMessageSeq ) & 0xFF);
			}
			FDTLSFlight.Add(new TElDTLSFlightItem(TSSL3ContentType.ctChangeCipherSpec, SBUtils.__Global.EmptyArray(), 0, 0, Buffer, StartIndex, Size, FTLS1ServerEpoch));
			FTLS1ServerEpoch++;
			DTLSResetSequenceNumber(true);
		}

		protected internal void DTLSParseOnHeartbeatLayer(byte[] Buffer, int StartIndex, int Size) {
			TLS1ParseOnHeartbeatLayer(Buffer, StartIndex, Size);
		}

		/// <summary>
		/// The packet window is saved and then reset before the marker is queued, so records of the
		/// next epoch start a fresh replay window.
		/// </summary>
		protected internal void DTLSParseOnChangeCipherSpecLayer(byte[] Buffer, int StartIndex, int Len) {
			DTLSSavePacketWindow();
			DTLSResetPacketWindow();
			FDTLSIncomingFlight.Add(new TElDTLSFlightItem(TSSL3ContentType.ctChangeCipherSpec));
			DTLSAttemptProcessFlight();
		}

		/// <summary>
		/// Examines which handshake message types have arrived, and processes one flight when every
		/// message it needs is present and fully reassembled; otherwise it returns and waits for
		/// more packets. The branches are checked in order, and only the first one that matches
		/// runs.
		/// </summary>
		protected internal void DTLSAttemptProcessFlight() {
			byte[] Buffer = null;
			int I, J, LowSeq, HighSeq, P;
			SBUtils.__Global.SetLength(ref Buffer, 0);
			if (DTLSHandshakePacketPresent(1)) {
				if (DTLSHandshakePacketCompleted(1)) {
					Buffer = DTLSAssembleCanonicalPacket(1);
					// The first complete type 1 message is either parsed directly, when cookie
					// verification is off, or cached and answered with a HelloVerifyRequest; a
					// resent type 1 received after that point is parsed normally.
					if (FClientHelloReceived || (!(FDTLSUseVerificationRequests))) {
						DTLSInitFlight();
						try {
							TLS1ParseOnHandshakeLayer(Buffer, 0, (Buffer != null)?Buffer.Length:0);
						}
						finally
						{
							DTLSFlushFlight();
						}
					} else {
						FClientHelloCache = SBUtils.__Global.CloneArray(Buffer);
						FClientHelloReceived = true;
						if ((2 & Options) == 2) {
							// Skips a 12-byte message header and feeds the remaining body into
							// both transcript hashes and the handshake buffer. For example, a
							// 112-byte cached message adds 100 bytes.
							I = ((FClientHelloCache != null)?FClientHelloCache.Length:0) - 12;
							FHandshakeMD5.Update(FClientHelloCache, 12, I);
							FHandshakeSHA1.Update(FClientHelloCache, 12, I);
							AddToHandshakeBuffer(FClientHelloCache, 12, I, true);
						}
						DTLSInitFlight();
						try {
							DTLSSendHelloVerifyRequest();
						}
						finally
						{
							DTLSFlushFlight();
						}
					}
					DTLSCompleteFlight();
				}
			} else if (DTLSHandshakePacketPresent(16)) {
				if (FServerState != TSBServerState.ssFinished) {
					bool cert;
					cert = (DTLSHandshakePacketPresent(11) && DTLSHandshakePacketPresent(15));
					// When client authentication is required, the flight is held until both type
					// 11 and type 15 messages are present.
					if ((FClientAuthentication) && (AuthenticationLevel == TSBAuthenticationLevel.calRequired) && (!(cert))) {
						return ;
					}
					// Picks the sequence range to parse: type 11 through type 15 when both are
					// present, otherwise from type 11, if present, or from type 16 itself up to
					// type 16.
					if (cert) {
						LowSeq = DTLSGetHandshakePacketSeq(11);
						HighSeq = DTLSGetHandshakePacketSeq(15);
					} else {
						HighSeq = DTLSGetHandshakePacketSeq(16);
						if (DTLSHandshakePacketPresent(11)) {
							LowSeq = DTLSGetHandshakePacketSeq(11);
						} else {
							LowSeq = HighSeq;
						}
					}
					// Messages in the range are parsed strictly in sequence order, and the queued
					// change cipher spec is applied only after the last of them.
					if (DTLSHandshakePacketRangeCompleted(LowSeq, HighSeq, true)) {
						DTLSInitFlight();
						try {
							J = HighSeq;
							I = LowSeq;
							if (I <= J) {
								J++;
								do {
									P = DTLSGetHandshakePacketBySeq(I);
									Buffer = DTLSAssembleCanonicalPacket(P);
									TLS1ParseOnHandshakeLayer(Buffer, 0, (Buffer != null)?Buffer.Length:0);
									I++;
								} while (I != J);
							}
							TLS1ParseOnChangeCipherSpecLayer();
						}
						finally
						{
						}
					}
				} else if (DTLSHandshakePacketPresent(20) && DTLSHandshakePacketCompleted(20)) {
					try {
						try {
							Buffer = DTLSAssembleCanonicalPacket(20);
							TLS1ParseOnHandshakeLayer(Buffer, 0, (Buffer != null)?Buffer.Length:0);
						}
						finally
						{
							DTLSCompleteFlight();
						}
					}
					finally
					{
						DTLSFlushFlight();
					}
				}
			} else if (FRenegotiating && DTLSHandshakePacketRangeCompleted(0, -1, true)) {
				try {
					TLS1ParseOnChangeCipherSpecLayer();
				}
				finally
				{
					DTLSCompleteFlight();
				}
			} else if (FRenegotiating && DTLSHandshakePacketPresent(20) && DTLSHandshakePacketCompleted(20)) {
				DTLSInitFlight();
				try {
					try {
						LowSeq = DTLSGetHandshakePacketSeq(20);
						HighSeq = LowSeq;
						J = HighSeq;
						I = LowSeq;
						if (I <= J) {
							J++;
							do {
								P = DTLSGetHandshakePacketBySeq(I);
								Buffer = DTLSAssembleCanonicalPacket(P);
								TLS1ParseOnHandshakeLayer(Buffer, 0, (Buffer != null)?Buffer.Length:0);
								I++;
							} while (I != J);
						}
					}
					finally
					{
						DTLSCompleteFlight();
					}
				}
				finally
				{
					DTLSFlushFlight();
				}
			}
			SBUtils.__Global.ReleaseArray(ref Buffer);
		}

		/// <summary>
		/// Restarting the own counter keeps the old value in FPrevServerSeqNum; the peer counter is
		/// simply zeroed.
		/// </summary>
		protected internal override void DTLSResetSequenceNumber(bool Own) {
			if (Own) {
				FPrevServerSeqNum = FServerSeqNum;
				FServerSeqNum = 0;
			} else {
				FClientSeqNum = 0;
			}
		}

		/// <summary>
		/// Sends a type 3 handshake message whose body is the version's major and minor bytes, then
		/// a one-byte cookie length, then the cookie. A copy of the cookie is kept in FDTLSCookie.
		/// </summary>
		protected internal void DTLSSendHelloVerifyRequest() {
			byte[] Buffer = null;
			byte[] Cookie = null;
			SBUtils.__Global.SetLength(ref Cookie, 0);
			Cookie = GenerateCookie();
			FDTLSCookie = SBUtils.__Global.CloneArray(Cookie);
			SBUtils.__Global.SetLength(ref Buffer, 3 + ((Cookie != null)?Cookie.Length:0));
			Buffer[0] = FSSLVersion.Major;
			Buffer[1] = FSSLVersion.Minor;
			// The length is stored in a single byte, so a cookie longer than 255 bytes would have
			// its length truncated while all of its bytes are still copied.
			Buffer[2] = (byte) ((Cookie != null)?Cookie.Length:0);
			SBUtils.__Global.SBMove(Cookie, 0, Buffer, 3, (Cookie != null)?Cookie.Length:0);
			TLS1SendOnHandshakeLayer(3, Buffer, 0, (Buffer != null)?Buffer.Length:0);
			SBUtils.__Global.ReleaseArray(ref Buffer);
			SBUtils.__Global.ReleaseArray(ref Cookie);
		}
	}
}
