/*
 * Builds and sends the server's TLS 1.3 handshake messages (CertificateRequest, Certificate,
 * CertificateVerify, Finished, NewSessionTicket, KeyUpdate) and encrypts and decrypts TLS 1.3
 * records. Most senders stage a message body in the shared FOutBuffer and pass it to
 * TLS1SendOnHandshakeLayer with the handshake type number (13, 11, 15, 20, 4, 24).
 * TLS13SendEncrypted cuts a payload into fragments and appends the inner content type to each. It
 * calls TLS13EncryptRecord, then writes the five-byte record header in front of the ciphertext in
 * FOutBuffer before DoSend. Both record routines build each record's nonce from a counter
 * (FServerSeqNum outbound, FClientSeqNum inbound) through TLS13PrepareAEADNonce and advance it, so
 * records must be handled strictly in order. Key updates re-derive the traffic secrets with the
 * "traffic upd" label, and TLS13RegisterNewSession creates resumption material, stores it in the
 * session pool and issues a ticket.
 */
using System;

using SBSSLCommon;
using SBSSLConstants;
using SBSymmetricCrypto;
using SBDumper;
using SBPoly1305;

namespace SBSSLServer
{
	#pragma warning disable 1591

	public partial class TElSSLServer : TElSSLClass
	{
		/// <summary>
		/// Body is a one-byte request context length of zero followed by the extension block;
		/// FCertReqSent records that a request went out.
		/// </summary>
		protected internal void TLS13SendCertificateRequest()
		{
			TElSSLServer self = this;
			if ( SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone )
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "TLS13SendCertificateRequest", "Start");

			// Every supported signature algorithm is enabled before serialization, so the
			// signature_algorithms extension in the request advertises the full list.
			FExtensions.SignatureAlgorithms.EnableAllSupported(true);
			FExtensions.SignatureAlgorithms.Enabled = true;

			// The request context is empty, which matches the zero length byte written at
			// FOutBuffer[0].
			FCertReqCtx = SBUtils.__Global.EmptyArray();
			FOutBuffer[0] = 0;
			self.DoExtensionsPrepared( TSBSSLExtensionDisposition.tedCertificateRequest );
			// TLS13WriteExtensions returns either an empty array or a block that starts with its
			// own two-byte length, so copying it after the context byte completes the body.
			// Example: a 40-byte block gives a 41-byte message.
			byte[] ext = self.TLS13WriteExtensions( TSBSSLExtensionDisposition.tedCertificateRequest );
			int extLen = (ext != null ? ext.Length : 0);
			SBUtils.__Global.SBMove(ext, 0, FOutBuffer, 1, extLen);
			FCertReqSent = true;
			self.TLS1SendOnHandshakeLayer(13, FOutBuffer, 0, extLen + 1);
		}

		/// <summary>
		/// TLS 1.3 requires Certificate before CertificateVerify; the signature is made with the
		/// key of FLastChain[0], the first entry of the chain the Certificate message sends.
		/// </summary>
		protected internal void TLS13SendCertificateAndVerify()
		{
			TElSSLServer self = this;
			self.TLS13SendCertificate();
			self.TLS13SendCertificateVerify();
		}


		protected internal void TLS13SendCertificate()
		{
			TElSSLServer self = this;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "TLS13SendCertificateAndVerify", "Start");

			// Without FForceCertificateChain only FCertStorage[FCertificateIndex] is saved;
			// otherwise the chain collected by GetCertificateChain is saved. The body below is
			// built from FLastChain in both cases.
			if (!FForceCertificateChain)
			{
				self.SaveCertificate(FCertStorage[FCertificateIndex]);
			}
			else
			{
				SBLists.ArrayList ChainToSave = new SBLists.ArrayList();
				try
				{
					self.GetCertificateChain(ChainToSave);
					self.SaveCertificateChain(ChainToSave);
				}
				finally
				{
				    // FreeAndNil takes an object by ref, so the list goes through a temporary of
				    // type object and is cast back.
				    object _temp_object = ChainToSave;
				    SBUtils.__Global.FreeAndNil(ref _temp_object);
				    ChainToSave = (SBLists.ArrayList)_temp_object;
				}
			}

			// Byte 0 is the empty certificate request context and bytes 1 to 3 receive the 24-bit
			// list length after the loop, so entries start at offset 4.
			FOutBuffer[0] = 0;
			int Ofs = 4;
			int fullLen = 0;
			int certLen;

			// Each entry is a 3-byte big-endian length, the certificate bytes and a 2-byte empty
			// extensions field. Example: a 1200-byte certificate writes 00 04 B0 and adds 1203 + 2
			// = 1205 to fullLen.
			for ( int i = 0; i < FLastChain.Count; i++ )
			{
				certLen = FLastChain[i].CertificateSize;
				FOutBuffer[Ofs] = (byte)((certLen >> 16) & 255);
				FOutBuffer[Ofs + 1] = (byte)((certLen >> 8) & 255);
				FOutBuffer[Ofs + 2] = (byte)(certLen & 255);
				SBUtils.__Global.SBMove(FLastChain[i].CertificateBinary, 0, FOutBuffer, Ofs + 3, certLen);
				Ofs += (certLen + 3);
				fullLen += (certLen + 3);
				FOutBuffer[Ofs] = 0; // an empty extensions block follows each certificate
				FOutBuffer[Ofs + 1] = 0;
				Ofs += 2;
				fullLen += 2;
			}

			// fullLen counts only the entries, so the sent length adds the 4 leading bytes; an
			// empty FLastChain sends 00 00 00 00.
			FOutBuffer[1] = (byte)((fullLen >> 16) & 255);
			FOutBuffer[2] = (byte)((fullLen >> 8) & 255);
			FOutBuffer[3] = (byte)(fullLen & 255);

			self.TLS1SendOnHandshakeLayer(11, FOutBuffer, 0, fullLen + 4);
		}


		/// <summary>
		/// Body is a 2-byte scheme code, a 2-byte signature length and the signature.
		/// </summary>
		protected internal void TLS13SendCertificateVerify()
		{
			TElSSLServer self = this;
			TCertVerifyContext ctx = new TCertVerifyContext();
			ctx.Server = this;
			int sigLen;
			byte[] sig;
			int hashLen, i;
			bool tmpShouldRetry;

			byte[] handshakeHash; // hash of all handshake messages
			byte[] scratchBuf = null;

			i = 0;
			tmpShouldRetry = false;
			// With no certificate in FLastChain no CertificateVerify is sent at all.
			if (FLastChain.Count == 0)
				return;
			ctx.Cert = FLastChain[0];
			// The returned value is negative when no scheme fits; otherwise it becomes the first
			// two body bytes. The call also fills ctx.SigPKAlg, ctx.SigHashAlg, the retry flag and
			// the index, which are handed on to SignContent.
			sigLen = ChooseSignatureScheme( ref ctx,  ref ctx.SigPKAlg,  ref ctx.SigHashAlg, ref tmpShouldRetry, ref i );
			if ( sigLen < 0 )
			{
				// Level 2 is a fatal alert; 43 is the TLS unsupported_certificate code. The
				// connection is closed and nothing further is sent.
				self.SSLSendAlertAndClose(2, 43, true, false, true);
				return;
			}

			// The transcript hash uses the cipher suite's digest over everything currently held in
			// FHandshakeBuffer.
			hashLen = SBSSLCommon.__Global.ConvertSSLDigestAlgorithm(FTLS1SecureParams.CipherSuite.DigestAlgorithm);
			handshakeHash = SBHashFunction.TElHashFunction.Hash(hashLen, FHandshakeBuffer, 0, (FHandshakeBuffer != null ? FHandshakeBuffer.Length : 0));

			// signed content: 64 spaces, context string, zero byte, transcript hash (RFC 8446, section 4.4.3)
			SBUtils.__Global.SetLength(ref scratchBuf, 64);
			SBUtils.__Global.FillChar(scratchBuf, (scratchBuf != null ? scratchBuf.Length : 0), (byte)0x20, 0);
			scratchBuf = SBUtils.__Global.SBConcatArrays(scratchBuf, SBStrUtils.__Global.StrToUTF8("TLS 1.3, server CertificateVerify"));
			scratchBuf = SBUtils.__Global.SBConcatArrays(scratchBuf, (byte)0);
			scratchBuf = SBUtils.__Global.SBConcatArrays(scratchBuf, handshakeHash);
			sig = SignContent( ref ctx, scratchBuf,  ctx.SigPKAlg, ctx.SigHashAlg, i, tmpShouldRetry);
			// An empty signature is handled exactly like a failed scheme choice.
			if ((sig != null ? sig.Length : 0) == 0)
			{
				self.SSLSendAlertAndClose(2, 43, true, false, true);
				return;
			}

			// Lengths are 16-bit big-endian; a 256-byte signature writes 01 00 and 260 bytes are
			// sent.
			FOutBuffer[0] = (byte)((sigLen >> 8) & 255);
			FOutBuffer[1] = (byte)(sigLen & 255);
			FOutBuffer[2] = (byte)(((sig != null ? sig.Length : 0) >> 8) & 255);
			FOutBuffer[3] = (byte)((sig != null ? sig.Length : 0) & 255);
			SBUtils.__Global.SBMove(sig, 0, FOutBuffer, 4, sig != null ? sig.Length : 0);

			TElSSLServer _inst = this;
			_inst.TLS1SendOnHandshakeLayer(15, FOutBuffer, 0, (sig != null ? sig.Length : 0) + 4);
		}

		/// <summary>
		/// verify_data is HMAC over the transcript hash, keyed with
		/// HKDF-Expand-Label(FTLS13ServerTrafficSecret, "finished", empty, digest length). For a
		/// SHA-256 suite digestLen is 256 &gt;&gt; 3 = 32, so 32 bytes are sent with no further
		/// framing.
		/// </summary>
		protected internal void TLS13SendFinished()
		{
			TElSSLServer self = this;
			byte[] verifyData;

			int hashLen =
				SBSSLCommon.__Global.ConvertSSLDigestAlgorithm(FTLS1SecureParams.CipherSuite.DigestAlgorithm);

			int digestLen = SBHashFunction.TElHashFunction.GetDigestSizeBits(hashLen, null) >> 3;
			byte[] handshakeHash = SBHashFunction.TElHashFunction.Hash(hashLen, FHandshakeBuffer, 0,
				FHandshakeBuffer != null ? FHandshakeBuffer.Length : 0);

			byte[] finishedKey = self.HKDFExpandLabel(hashLen, FTLS13ServerTrafficSecret,
				SBStrUtils.__Global.StrToUTF8("finished"), SBUtils.__Global.EmptyArray(), digestLen);

			// The key material and the HMAC object are released in nested finally blocks,
			// innermost first, so both are freed even if Update or Finish throws.
			SBHashFunction.TElHMACKeyMaterial km = new SBHashFunction.TElHMACKeyMaterial(null);
			SBHashFunction.TElHashFunction hashFn;
			object _temp_object;

			try
			{
				km.Key = finishedKey;
				hashFn = new SBHashFunction.TElHashFunction(SBConstants.__Global.GetHMACAlgorithmByHashAlgorithm(hashLen), km);
				try
				{
					hashFn.Update(handshakeHash, 0, handshakeHash != null ? handshakeHash.Length : 0);
					verifyData = hashFn.Finish();
				}
				finally
				{
					_temp_object = hashFn;
					SBUtils.__Global.FreeAndNil(ref _temp_object);
					hashFn = (SBHashFunction.TElHashFunction)_temp_object;
				}
			}
			finally
			{
				_temp_object = km;
				SBUtils.__Global.FreeAndNil(ref _temp_object);
				km = (SBHashFunction.TElHMACKeyMaterial)_temp_object;
			}

			TElSSLServer _inst = this;
			_inst.TLS1SendOnHandshakeLayer(20, verifyData, 0,
				verifyData != null ? verifyData.Length : 0);
		}

		/// <summary>
		/// Layout: lifetime (4), age add (4), nonce length (1), nonce, ticket length (2), ticket,
		/// extensions length (2). Total is 13 + nonceLen + ticketLen; a 32-byte nonce and a 32-byte
		/// ticket give 77 bytes.
		/// </summary>
		protected internal void TLS13SendNewSessionTicket(uint TicketLifetime, uint TicketAgeAdd, byte[] Nonce,
			byte[] Ticket)
		{
			byte[] scratchBuf = null;
			int nonceLen = Nonce != null ? Nonce.Length : 0;
			int ticketLen = Ticket != null ? Ticket.Length : 0;

			// Both lengths are written into a single byte (the ticket's into the low byte of its
			// 2-byte field), so values above 255 are rejected.
			if (ticketLen > 255 || nonceLen > 255)
				throw new EElSSLServerError(75797, "Internal error");

			SBUtils.__Global.SetLength(ref scratchBuf, 13 + ticketLen + nonceLen);
			// The zero fill already supplies the high ticket-length byte and the empty extensions
			// field; the explicit zero writes below restate them.
			SBUtils.__Global.FillChar(scratchBuf, scratchBuf != null ? scratchBuf.Length : 0, (byte)0, 0);

			// Both 32-bit fields are written big-endian.
			scratchBuf[0] = (byte)((TicketLifetime >> 24) & 0xFF);
			scratchBuf[1] = (byte)((TicketLifetime >> 16) & 0xFF);
			scratchBuf[2] = (byte)((TicketLifetime >> 8) & 0xFF);
			scratchBuf[3] = (byte)(TicketLifetime & 0xFF);

			scratchBuf[4] = (byte)((TicketAgeAdd >> 24) & 0xFF);
			scratchBuf[5] = (byte)((TicketAgeAdd >> 16) & 0xFF);
			scratchBuf[6] = (byte)((TicketAgeAdd >> 8) & 0xFF);
			scratchBuf[7] = (byte)(TicketAgeAdd & 0xFF);

			scratchBuf[8] = (byte)nonceLen;

			SBUtils.__Global.SBMove(Nonce, 0, scratchBuf, 9, nonceLen);

			scratchBuf[9 + nonceLen] = 0;
			scratchBuf[10 + nonceLen] = (byte)ticketLen;
			SBUtils.__Global.SBMove(Ticket, 0, scratchBuf, 11 + nonceLen, ticketLen);

			scratchBuf[11 + nonceLen + ticketLen] = 0;
			scratchBuf[12 + nonceLen + ticketLen] = 0;

			TElSSLServer _inst = this;
			_inst.TLS1SendOnHandshakeLayer(4, scratchBuf, 0,
				scratchBuf != null ? scratchBuf.Length : 0);
		}

		/// <summary>
		/// The single body byte set to 1 asks the peer to update its own sending keys as well; 0
		/// does not. Only the message is sent here; this method does not change local keys.
		/// </summary>
		protected internal void TLS13SendKeyUpdateRequest(bool RequestUpdateFromRemote)
		{
			TElSSLServer self = this;
			if (RequestUpdateFromRemote)
				FOutBuffer[0] = 1;
			else
				FOutBuffer[0] = 0;

			self.TLS1SendOnHandshakeLayer(24, FOutBuffer, 0, 1);
		}

		/// <summary>
		/// Each fragment of at most FMaxFragmentLength bytes becomes its own record. Example: Len
		/// 20000 with a 16384 limit sends plaintext fragments of 16384 and 3616 bytes.
		/// </summary>
		protected internal void TLS13SendEncrypted(int ContentType, byte[] Buffer, int StartIndex, int Len)
		{
			TElSSLServer self = this;
			int tmpSize;
			byte[] tmpBuf = null;

			int messageOfs = 0;

			while (Len > 0)
			{
				tmpSize = (int)SBUtils.__Global.Min(FMaxFragmentLength, Len);
				// The spare space after the fragment leaves room for the inner content type byte.
				SBUtils.__Global.SetLength(ref tmpBuf, tmpSize + 256);
				SBUtils.__Global.SBMove(Buffer, StartIndex + messageOfs, tmpBuf, 0, tmpSize);
				// The real content type travels inside the encrypted part; TLS13DecryptRecord
				// recovers it as the last nonzero byte.
				tmpBuf[tmpSize] = (byte)ContentType;

				int finalSize = 0;

				// we encrypt content
				self.TLS13EncryptRecord( tmpBuf,  0, tmpSize + 1,
					ref FOutBuffer, 5,  ref finalSize );

				// The outer header is always type 23 (application data) with version 3,3; its
				// length field is the ciphertext length including the tag.
				FOutBuffer[0] = 23;
				FOutBuffer[1] = 3;
				FOutBuffer[2] = 3;
				FOutBuffer[3] = (byte)((finalSize >> 8) & 0xFF);
				FOutBuffer[4] = (byte)(finalSize & 0xFF);

				self.DoSend( FOutBuffer, 0, finalSize + 5);

				messageOfs += tmpSize;
				Len -= tmpSize;
			}
		}

		/// <summary>
		/// Encrypts Len bytes into OutBuffer at OutStartIndex and sets OutLen to ciphertext plus
		/// tag length. The associated data is the record header rebuilt from that final length, so
		/// it matches what TLS13SendEncrypted writes.
		/// </summary>
		protected internal void TLS13EncryptRecord( byte[] Buffer,  int StartIndex, int Len,  ref byte[] OutBuffer, int OutStartIndex, ref int OutLen)
		{
			TElSSLServer self = this;
			TElSymmetricCrypto symCrypto;
			byte[] Nonce = null;
			byte[] aad = null;

			int tmpSize = 0;

			SBUtils.__Global.SetLength(ref Nonce, 0);

			SBUtils.__Global.SetLength(ref aad, 5);
			aad[0] = 0x17;
			aad[1] = 3;
			aad[2] = 3;
			aad[3] = 0;
			aad[4] = 0;

			symCrypto = FOutputCrypto;

			// With no output cipher an error is raised and the connection closed; FServerSeqNum
			// stays unchanged.
			if (symCrypto == null)
			{
				self.DoError(73734, true, false);
				self.DoCloseConnection(SBUtils.TSBCloseReason.crError);
				return;
			}

			// In this branch the tag is appended by hand; the length in the associated data is Len
			// + 16, e.g. 101 bytes in gives 117.
			if (symCrypto.Mode == TSBCryptoMode.cmAEAD)
			{
				tmpSize = Len + 16;
				aad[3] = (byte)((tmpSize >> 8) & 0xFF);
				aad[4] = (byte)(tmpSize & 0xFF);

				Nonce = self.TLS13PrepareAEADNonce(FServerSeqNum,
					FTLS1SecureParams.ServerWriteIV);

				symCrypto.TagSize = 16;
				symCrypto.Nonce = Nonce;
				((TElAEADChaCha20Poly1305SymmetricCrypto)(symCrypto)).AAD = aad;
				((TElAEADChaCha20Poly1305SymmetricCrypto)(symCrypto)).Poly1305Mode = TSBPoly1305Mode.pmDefault;

				OutLen = Len;
				symCrypto.EncryptUpdate(Buffer, StartIndex, Len, ref OutBuffer, OutStartIndex, ref OutLen);
				// The 16 tag bytes go directly after the ciphertext, so OutBuffer must have room
				// for OutLen + 16 bytes past OutStartIndex.
				for (int i = 0; i <= symCrypto.TagSize - 1; i++)
					OutBuffer[OutStartIndex + OutLen + i] = ((TElAEADChaCha20Poly1305SymmetricCrypto)(symCrypto)).Tag[i];

				OutLen = OutLen + symCrypto.TagSize;
			}
			else
			{
				Nonce = self.TLS13PrepareAEADNonce(FServerSeqNum,
					FTLS1SecureParams.ServerWriteIV);
				// Tag size is 16 bytes, or 8 when the suite's bulk cipher is RC4; the tag size
				// sets the length placed in the associated data.
				if (FTLS1SecureParams.CipherSuite.EncryptAlgorithm != TSBBulkCipherAlgorithm.baRC4)
					symCrypto.TagSize = 16;
				else
					symCrypto.TagSize = 8;

				tmpSize = Len + symCrypto.TagSize;
				aad[3] = (byte)((tmpSize >> 8) & 0xFF);
				aad[4] = (byte)(tmpSize & 0xFF);

				symCrypto.Nonce = Nonce;

				OutLen = 0;
				symCrypto.EncryptAEAD(aad, 0, (aad != null ? aad.Length : 0), Buffer, StartIndex, Len,  ref OutBuffer, 0, ref OutLen);
				symCrypto.EncryptAEAD(aad, 0, (aad != null ? aad.Length : 0), Buffer, StartIndex, Len,  ref OutBuffer, OutStartIndex, ref OutLen);
			}
			// Every call that reaches here advances the counter, so the next record gets a fresh
			// nonce.
			FServerSeqNum += 1;
		}


		/// <summary>
		/// Decrypts Len bytes at Buffer[StartIndex] into FDecBuffer, strips trailing padding and
		/// copies the plaintext back into Buffer in place. ContentType receives the inner type and
		/// RealLen the plaintext length; FClientSeqNum advances only when the result is true.
		/// </summary>
		protected internal bool TLS13DecryptRecord( ref byte[] Buffer, int StartIndex, int Len, ref int ContentType, ref int RealLen)
		{
			TElSSLServer self = this;
			int OutLen = 0;
			TElSymmetricCrypto symCrypto = null;
			byte[] Nonce = null;
			byte[] aad = null;
			int CA;
			byte[] Tag = new byte[16];

			Int64 sEQ;
			byte[] IV;
			bool result = true;

			RealLen = 0;
			SBUtils.__Global.SetLength(ref Nonce, 0);

			SBUtils.__Global.SetLength(ref aad, 5);
			aad[0] = 0x17;
			aad[1] = 3;
			aad[2] = 3;
			// The associated data carries the incoming Len, which includes the tag, as the
			// sender's header did.
			aad[3] = (byte)((Len >> 8) & 0xFF);
			aad[4] = (byte)(Len & 0xFF);

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "TLS13DecryptRecord", "Len: " + SBStrUtils.__Global.IntToStr(Len));

			symCrypto = FInputCrypto;
			sEQ = FClientSeqNum;
			IV = FTLS1SecureParams.ClientWriteIV;

			if (symCrypto == null)
			{
				self.DoError(73734, true, false);
				self.DoCloseConnection(SBUtils.TSBCloseReason.crError);
				return result;
			}

			try
			{
				if (symCrypto.Mode == TSBCryptoMode.cmAEAD)
				{
					if (Len < 16)
						return result;

					// The final 16 bytes are the tag and the CA bytes before them are ciphertext;
					// Len 117 gives CA 101.
					CA = Len - 16;
					Nonce = self.TLS13PrepareAEADNonce(sEQ, IV);
					symCrypto.TagSize = 16;
					symCrypto.Nonce = Nonce;
					((TElAEADChaCha20Poly1305SymmetricCrypto)(symCrypto)).AAD = aad;

					SBUtils.__Global.SBMove(Buffer, StartIndex + CA, Tag, 0, (Tag != null ? Tag.Length : 0));

					((TElAEADChaCha20Poly1305SymmetricCrypto)(symCrypto)).Tag = Tag;
					((TElAEADChaCha20Poly1305SymmetricCrypto)(symCrypto)).Poly1305Mode = TSBPoly1305Mode.pmDefault;

					OutLen = CA;
					symCrypto.DecryptUpdate(Buffer, StartIndex, CA, ref FDecBuffer, 0, ref OutLen);

					// A negative output length from the cipher is treated as a failed decryption.
					if (OutLen < 0)
						result = false;
				}
				else
				{
					// The minimum length is the tag size: 8 bytes for RC4 suites, 16 otherwise.
					if ((FTLS1SecureParams.CipherSuite.EncryptAlgorithm == TSBBulkCipherAlgorithm.baRC4 && Len < 8) || (FTLS1SecureParams.CipherSuite.EncryptAlgorithm != TSBBulkCipherAlgorithm.baRC4 && Len < 16))
						return result;

					Nonce = self.TLS13PrepareAEADNonce(sEQ, IV);

					if (FTLS1SecureParams.CipherSuite.EncryptAlgorithm != TSBBulkCipherAlgorithm.baRC4)
						symCrypto.TagSize = 16;
					else
						symCrypto.TagSize = 8;

					symCrypto.Nonce = Nonce;
					OutLen = 0;
					symCrypto.DecryptAEAD(aad, 0, (aad != null ? aad.Length : 0),
						Buffer, StartIndex, Len,  ref FDecBuffer, 0, ref OutLen);

					symCrypto.DecryptAEAD(aad, 0, (aad != null ? aad.Length : 0),
						Buffer, StartIndex, Len,  ref FDecBuffer, 0, ref OutLen);

					if (OutLen < 0)
						result = false;
				}
			}
			catch (Exception E)
			{
				// Any exception during decryption is logged and reported as false instead of
				// propagating.
				if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
					SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "TLS13DecryptRecord", E);
				result = false;
			}
			if (result && OutLen >= 0)
			{
				// Trailing zeros are padding and the last nonzero byte is the inner content type.
				// Example: 'h' 'i' 0x17 00 00 trims to 3 bytes, giving type 0x17 and RealLen 2; an
				// all-zero plaintext fails.
				while (OutLen > 0 && FDecBuffer[OutLen - 1] == 0)
					OutLen -= 1;

				if (OutLen < 1)
					result = false;
				else
				{
					ContentType = FDecBuffer[OutLen - 1];
					OutLen -= 1;
					SBUtils.__Global.SBMove(FDecBuffer, 0, Buffer, StartIndex, OutLen);
					RealLen = OutLen;
				}
			}
			if (result)
				FClientSeqNum += 1;
			return result;
		}


		/// <summary>
		/// The nonce is the IV XORed with the 64-bit sequence number, big-endian and aligned to the
		/// right end. Example: IVSize 12 and SeqNum 1 set byte 11 to 1, so only the low bit of the
		/// IV's last byte flips. The result is an empty array if IVSize is below 8 or IV's length
		/// differs from IVSize.
		/// </summary>
		protected internal byte[] TLS13PrepareAEADNonce(Int64 SeqNum, byte[] IV)
		{
			byte[] result = null;
			if (FTLS1SecureParams.CipherSuite.IVSize < 8 || ((IV != null ? IV.Length : 0) != FTLS1SecureParams.CipherSuite.IVSize))
				result = SBUtils.__Global.EmptyArray();
			else
			{
				SBUtils.__Global.SetLength(ref result, (int)FTLS1SecureParams.CipherSuite.IVSize);
				SBUtils.__Global.FillChar(result, (result != null ? result.Length : 0), (byte)0, 0);

				result[FTLS1SecureParams.CipherSuite.IVSize - 1] = (byte)(SeqNum & 0xFF);
				result[FTLS1SecureParams.CipherSuite.IVSize - 2] = (byte)((SeqNum >> 8) & 0xFF);
				result[FTLS1SecureParams.CipherSuite.IVSize - 3] = (byte)((SeqNum >> 16) & 0xFF);
				result[FTLS1SecureParams.CipherSuite.IVSize - 4] = (byte)((SeqNum >> 24) & 0xFF);
				result[FTLS1SecureParams.CipherSuite.IVSize - 5] = (byte)((SeqNum >> 32) & 0xFF);
				result[FTLS1SecureParams.CipherSuite.IVSize - 6] = (byte)((SeqNum >> 40) & 0xFF);
				result[FTLS1SecureParams.CipherSuite.IVSize - 7] = (byte)((SeqNum >> 48) & 0xFF);
				result[FTLS1SecureParams.CipherSuite.IVSize - 8] = (byte)((SeqNum >> 56) & 0xFF);

				for (int i = 0; i <= FTLS1SecureParams.CipherSuite.IVSize - 1; i++)
					result[i] = (byte)(result[i] ^ IV[i]);
			}

			return result;
		}

		/// <summary>
		/// The new client traffic secret is HKDF-Expand-Label(old secret, "traffic upd", empty,
		/// digest length) and replaces the old one, so the previous secret is no longer kept. Only
		/// the client secret is passed on to derive keys, with an empty server secret.
		/// </summary>
		protected internal void TLS13UpdateInboundKeys()
		{
			TElSSLServer self = this;
			int digestAlg = SBSSLCommon.__Global.ConvertSSLDigestAlgorithm(FTLS1SecureParams.CipherSuite.DigestAlgorithm);

			// derive keys from existing traffic secrets
			FTLS13ClientTrafficSecret = self.HKDFExpandLabel(digestAlg, FTLS13ClientTrafficSecret, SBStrUtils.__Global.StrToUTF8("traffic upd"),
				SBUtils.__Global.EmptyArray(), SBHashFunction.TElHashFunction.GetDigestSizeBits(digestAlg, null) >> 3);

			self.TLS13DeriveApplyEncryptionKeys(digestAlg, FTLS13ClientTrafficSecret, SBUtils.__Global.EmptyArray(),
				true, false);
		}

		/// <summary>
		/// Mirrors TLS13UpdateInboundKeys for the server secret; the client side is passed as an
		/// empty array.
		/// </summary>
		protected internal void TLS13UpdateOutboundKeys()
		{
			TElSSLServer self = this;
			int digestAlg = SBSSLCommon.__Global.ConvertSSLDigestAlgorithm(FTLS1SecureParams.CipherSuite.DigestAlgorithm);

			// derive keys from existing traffic secrets
			FTLS13ServerTrafficSecret = self.HKDFExpandLabel(digestAlg, FTLS13ServerTrafficSecret, SBStrUtils.__Global.StrToUTF8("traffic upd"),
				SBUtils.__Global.EmptyArray(), SBHashFunction.TElHashFunction.GetDigestSizeBits(digestAlg, null) >> 3);

			self.TLS13DeriveApplyEncryptionKeys(digestAlg, SBUtils.__Global.EmptyArray(),
				FTLS13ServerTrafficSecret, false, true);
		}

		/// <summary>
		/// Output is a 2-byte total length followed by the extensions: the built-in ones for the
		/// given message kind in the order below, then any other enabled extension whose
		/// TLS13Disposition matches. With nothing written it returns an empty array instead of 00
		/// 00.
		/// </summary>
		protected internal byte[] TLS13WriteExtensions(TSBSSLExtensionDisposition Disp)
		{
			int i;
			TExtensionWriterContext wCtx = new TExtensionWriterContext();
			// The first two bytes are reserved for the total length, filled in at the end.
			SBUtils.__Global.SetLength(ref wCtx.Extensions, 2);

			if ( Disp == TSBSSLExtensionDisposition.tedServerHello )
			{
				// sent in sh, reserved for cookies/supportedversions
				if (FExtensions.SupportedVersions.Enabled)
					AppendExtension(ref wCtx, WriteExtension(ref wCtx, FExtensions.SupportedVersions));

				if (FExtensions.KeyShare.Enabled)
					AppendExtension(ref wCtx, WriteExtension(ref wCtx, FExtensions.KeyShare));

				if (FExtensions.PreSharedKey.Enabled)
					AppendExtension(ref wCtx, WriteExtension(ref wCtx, FExtensions.PreSharedKey));
			}
			else if ( Disp == TSBSSLExtensionDisposition.tedCertificateRequest )
			{
				// sent in certificaterequest, reserved for sigalgs/authorities;
				if (FExtensions.ClientAuthStatusRequest.Enabled)
					AppendExtension(ref wCtx, WriteExtension(ref wCtx, FExtensions.ClientAuthStatusRequest));

				if (FExtensions.SignatureAlgorithms.Enabled)
					AppendExtension(ref wCtx, WriteExtension(ref wCtx, FExtensions.SignatureAlgorithms));

				if (FExtensions.OIDFilters.Enabled)
					AppendExtension(ref wCtx, WriteExtension(ref wCtx, FExtensions.OIDFilters));

				if (FExtensions.CertificateAuthorities.Enabled)
					AppendExtension(ref wCtx, WriteExtension(ref wCtx, FExtensions.CertificateAuthorities));
			}
			else if ( Disp == TSBSSLExtensionDisposition.tedEncryptedExtensions )
			{
				// sent in encryptedextensions, this includes:
				// earlydata's 0-length extension and applicationlayerprotocolnegotiation

				if (FExtensions.EarlyData)
					AppendExtension(ref wCtx, WriteEmptyExtension(ref wCtx, 0x2A));

				if (FExtensions.AppLayerProtocolNegotiation.Enabled)
					AppendExtension(ref wCtx, WriteExtension(ref wCtx, FExtensions.AppLayerProtocolNegotiation));
			}

			for ( i = 0; i <= FExtensions.OtherCount - 1; i++ )
				if (FExtensions[i].Enabled && FExtensions[i].TLS13Disposition == Disp) 
					AppendExtension(ref wCtx, WriteExtension(ref wCtx, FExtensions[i]));

			// The length excludes its own two bytes; a 46-byte array writes 44, i.e. 00 2C.
			i = (wCtx.Extensions != null ? wCtx.Extensions.Length : 0) - 2;
			if (i > 0)
			{
				wCtx.Extensions[0] = (byte)((i >> 8) & 0xFF);
				wCtx.Extensions[1] = (byte)(i & 0xFF);
			}
			else
				wCtx.Extensions = SBUtils.__Global.EmptyArray();

			return wCtx.Extensions;
		}

		/// <summary>
		/// Generates a random 32-byte value and a random 32-byte nonce. ResumptionSecret is
		/// HKDF-Expand-Label(FTLS13ResMasterSecret, "resumption", that value, digest length). The
		/// random value is sent as the ticket nonce, and the nonce becomes both SessionID and the
		/// ticket identity.
		/// </summary>
		protected internal void TLS13RegisterNewSession()
		{
			TElSSLServer self = this;
			object UserContext = null;
			bool Create = false;
			byte[] newResumptionMasterSecret = null;
			byte[] Nonce = null;
			int HashAlg = SBSSLCommon.__Global.ConvertSSLDigestAlgorithm(FTLS1SecureParams.CipherSuite.DigestAlgorithm);
			int digestLen = SBHashFunction.TElHashFunction.GetDigestSizeBits(HashAlg, null) >> 3;
			SBUtils.__Global.SetLength(ref newResumptionMasterSecret, 32);
			SBRandom.__Global.SBRndGenerate(newResumptionMasterSecret, 0, (newResumptionMasterSecret != null ? newResumptionMasterSecret.Length : 0));
			SBUtils.__Global.SetLength(ref Nonce, 32);
			SBRandom.__Global.SBRndGenerate(Nonce, 0, (Nonce != null ? Nonce.Length : 0));

			byte[] ResumptionSecret = self.HKDFExpandLabel(HashAlg, FTLS13ResMasterSecret,
				SBStrUtils.__Global.StrToUTF8("resumption"),
				newResumptionMasterSecret, digestLen);

			byte[] sessionTicket = Nonce;
			string tmpSName;
			if (FPeerExtensions.ServerName.Count > 0)
				tmpSName = FPeerExtensions.ServerName[0].Name;
			else
				tmpSName = "";

			FTLS1SecureParams.SessionID = SBUtils.__Global.CloneArray(Nonce);

			// The handler can set UserContext and Create; asking to create a session without a
			// session pool throws.
			if (FOnSessionCreated != null)
			{
				FOnSessionCreated(this, Nonce, ref UserContext, ref Create);
				if (Create && FSessionPool == null)
					throw new EElSecureServerError("Session pool is not available, can't store session information");
			}

			// A ticket is sent only when a session pool exists, after the session has been stored.
			if (FSessionPool != null)
			{
				// The same random 32-bit value is stored with the session and sent as the ticket
				// age add, so both sides hold one value.
				uint newNonce = SBRandom.__Global.SBRndGenerate(0u);
				FSessionPool.AddTLS13Session(this, FSessionTicketLifetime, newNonce, newResumptionMasterSecret,
					Nonce, ResumptionSecret, HashAlg, FTLS1SecureParams.CipherSuite.Index,
				                             tmpSName, UserContext, Create);
				self.TLS13SendNewSessionTicket(FSessionTicketLifetime, newNonce,
					newResumptionMasterSecret, sessionTicket);
			}
		}
	}
}
