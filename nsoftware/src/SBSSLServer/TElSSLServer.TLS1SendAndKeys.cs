/*
 * Builds and sends the server's outgoing TLS handshake messages (ServerHello, EncryptedExtensions,
 * ServerHelloDone, ChangeCipherSpec, Finished, NewSessionTicket and alerts) and sets up the keys
 * for the record layer. Each sender writes its payload into a byte array and hands it to
 * TLS1SendOnHandshakeLayer, TLS1SendOnRecordLayer or one of the encrypted senders. The choice
 * among these depends on shared connection state such as FVersion, FServerState, FSecureHandshake
 * and FUseDTLS. TLS1CalculateMasterSecret fills FTLS1SecureParams.MasterSecret, and
 * TLS1SendNewSessionTicket later copies it into a ticket. TLS1InitializeKeys builds the input and
 * output ciphers from the write keys held in FTLS1SecureParams.
 */
using System;
using SBBaseClasses;
using SBCRL;
using SBCryptoProv;
using SBCustomCertStorage;
using SBHashFunction;
using SBLDAPCertStorage;
using SBMIME;
using SBPublicKeyCrypto;
using SBRandom;
using SBServer;
using SBSessionPool;
using SBSMIMEMessages;
using SBSSLCommon;
using SBSSLCommon_C;
using SBStrUtils;
using SBSymmetricCrypto;
using SBUtils;
using SBVCL;
using SBWinCertStorage;
using SBZlib;

namespace SBSSLServer
{
	public partial class TElSSLServer : TElSSLClass
	{
		protected internal void TLS1SendServerHelloDone()
		{
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "TLS1SendServerHelloDone", "Start");
			}
			
			// Handshake type 14 is ServerHelloDone, which has an empty body, so the length is
			// zero.
			TLS1SendOnHandshakeLayer(14, SBUtils.__Global.EmptyArray(), 0, 0);
		}
		
		protected internal void TLS1SendServerChangeCipherSpec()
		{
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "TLS1SendServerChangeCipherSpec", "Start");
			}
			
			if ((!FUseDTLS))
			{
				// With no secure handshake in force, ChangeCipherSpec goes out as a plain record.
				// The server sequence number is set to -1 first, just before that send.
				if ((!FSecureHandshake))
				{
					FServerSeqNum = -1;
					TLS1SendOnRecordLayer(20, SBUtils.__Global.GetByteArrayFromByte((byte) (1)), 0, 1, 0);
				}
				else
				{
					// Under a secure handshake the ChangeCipherSpec itself is encrypted under the
					// current keys. Both sequence numbers then restart at 0 for the new cipher
					// state.
					TLS1SendEncrypted(20, SBUtils.__Global.GetByteArrayFromByte((byte) (1)), 0, 1, 0);
					FClientSeqNum = 0;
					FServerSeqNum = 0;
				}
			}
			else
			{
				byte[] fragment = null;
				
				// Bit 2 of Options selects a three-byte ChangeCipherSpec fragment {1,0,0};
				// otherwise the standard single byte {1} is used. Under DTLS the fragment is
				// scheduled through DTLSScheduleChangeCipherSpecMessage rather than sent directly.
				if (((2 & Options) == 2))
				{
					SBUtils.__Global.SetLength(ref fragment, 3);
					fragment[0] = 1;
					fragment[1] = 0;
					fragment[2] = 0;
				}
				else
				{
					SBUtils.__Global.SetLength(ref fragment, 1);
					fragment[0] = 1;
				}
				
				DTLSScheduleChangeCipherSpecMessage(fragment, 0, (fragment == null) ? 0 : (fragment.Length));
				SBUtils.__Global.ReleaseArray(ref fragment);
			}
		}
		
		protected internal void TLS1SendServerFinished()
		{
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "TLS1SendServerFinished", "Start");
			}
			
			byte[] finished = TLS1CalculateFinishedDigest(TSBEndPoint.epServer);
			// The full digest is kept in FLastServerVerify, but at most its first 12 bytes go on
			// the wire as the Finished body (handshake type 20).
			FLastServerVerify = SBUtils.__Global.CloneArray(finished);
			int size = (int) (SBUtils.__Global.Min((finished == null) ? 0 : (finished.Length), 12));
			TLS1SendOnHandshakeLayer(20, finished, 0, size);
			SBUtils.__Global.ReleaseArray(ref finished);
			// The DTLS handshake message sequence restarts at 0 once Finished is sent.
			FDTLSHandshakeMessageSeq = 0;
			// Session bookkeeping and the open-connection event happen only on an initial
			// handshake, never during either kind of renegotiation.
			if (((!FRenegotiating) && (!FStatelessRenegotiating)))
			{
				// When client authentication is required but no client certificate arrived, a
				// handshake_failure error is raised and the connection is closed instead of being
				// opened.
				if ((ClientAuthentication && (AuthenticationLevel == TSBAuthenticationLevel.alRequired) && (!FClientCertReceived)))
				{
					DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.adHandshakeFailure), true, false);
					DoCloseConnection(SBUtils.TSBCloseReason.crError);
					FError = true;
					return;
				}
				
				object ValidationResult = null;
				bool FRejectSession = false;
				if ((FOnSessionCreated != null))
				{
					// The handler may supply a ValidationResult and ask for the session to be
					// rejected. Both values are stored with the session in the pool.
					FOnSessionCreated(this, FTLS1SecureParams.SessionID, ref ValidationResult, ref FRejectSession);
					// A rejection must be recorded in the session pool, so asking for one with no
					// pool throws.
					if (FRejectSession && (FSessionPool == null))
					{
						throw new SBSSLCommon.EElSecureServerError("Session pool is not available, can't store session information");
					}
				}
				
				if ((FSessionPool != null))
				{
					FSessionPool.Add(this, 1, FTLS1SecureParams.MasterSecret, FTLS1SecureParams.SessionID, FClientCertReceived, ValidationResult, FRejectSession);
				}
				
				// The first argument to Initialize2 depends on the minor version. For example,
				// Minor 3 gives 16, Minor 2 or any DTLS connection gives 8, and anything else,
				// such as Minor 1 without DTLS, gives 4.
				short fDTLSEpoch;
				if (FSSLVersion.Minor == 3)
				{
					fDTLSEpoch = 16;
				}
				else
				{
					if (FSSLVersion.Minor == 2 || FUseDTLS)
					{
						fDTLSEpoch = 8;
					}
					else
					{
						fDTLSEpoch = 4;
					}
				}
				
				(FConnectionInfo as TElServerSSLConnectionInfo).Initialize2(
					fDTLSEpoch, 
					__Global.TLS1Suites[FTLS1SecureParams.CipherSuite.Index], 
					FLastChain, FClientCerts, GetSessionID(), FRenegotiating, FECParams.Curve);
				
				DoOpenConnection();
			}
		}
		
		protected internal void TLS1SendServerAlert(int AlertLevel, int AlertDescription)
		{
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "TLS1SendServerAlert", "Input: " + SBStrUtils.__Global.IntToStr(AlertLevel) + ", " + SBStrUtils.__Global.IntToStr(AlertDescription));
			}
			
			byte[] alert = null;
			
			// An alert is two bytes, level then description, sent as record content type 21.
			SBUtils.__Global.SetLength(ref alert, 2);
			alert[0] = (byte) (AlertLevel);
			alert[1] = (byte) (AlertDescription);
			
			// When FVersion is 32, the alert is protected in every state except before negotiation
			// and right after ClientHello. For other versions it is protected only after the
			// server's ChangeCipherSpec has been sent or during a secure handshake; otherwise it
			// goes out in plaintext on the record layer.
			bool protectedSend = (FVersion != 32) ? ((FServerState == TSBServerState.ssServerChangeCipherSpecSent) || FSecureHandshake) : ((FServerState != TSBServerState.ssBeforeNegotiation) && (FServerState != TSBServerState.ssClientHelloReceived));
			if (protectedSend)
			{
				if (((FVersion == 32)))
				{
					TLS13SendEncrypted(21, alert, 0, 2);
				}
				else
				{
					TLS1SendEncrypted(21, alert, 0, 2, FTLS1ServerEpoch);
				}
			}
			else
			{
				TLS1SendOnRecordLayer(21, alert, 0, 2, FTLS1ServerEpoch);
			}
		}
		
		protected internal void TLS1SendNewSessionTicket()
		{
			byte[] header = null;
			byte[] ticket = null;
			byte[] certBuffer = null;
			int trailLen;
			int certLen;
			object obj;
			
			// The plaintext ticket starts with a one-byte length and that many random bytes. A
			// second random block of the same form ends it.
			int sidLen = (int) SBRandom.__Global.SBRndGenerate(128);
			SBUtils.__Global.SetLength(ref ticket, sidLen + 1);
			ticket[0] = (byte) sidLen;
			SBRandom.__Global.SBRndGenerate(ticket, 1, sidLen);
			int ticketLength = sidLen + 1;
			
			// After the random prefix come five bytes: protocol major and minor version, the two
			// cipher suite bytes and the compression algorithm. Then come the 48-byte master
			// secret and a one-byte flag saying whether client certificates follow.
			SBUtils.__Global.SetLength(ref ticket, ticketLength + 5);
			ticket[ticketLength] = FSSLVersion.Major;
			ticket[ticketLength + 1] = FSSLVersion.Minor;
			ticket[ticketLength + 2] = FTLS1SecureParams.CipherSuite.first;
			ticket[ticketLength + 3] = FTLS1SecureParams.CipherSuite.second;
			ticket[ticketLength + 4] = (byte) (FCompressionAlgorithm);
			ticketLength += 5;
			SBUtils.__Global.SetLength(ref ticket, ticketLength + 48);
			SBUtils.__Global.SBMove(FTLS1SecureParams.MasterSecret, 0, ticket, ticketLength, 48);
			ticketLength += 48;
			SBUtils.__Global.SetLength(ref ticket, ticketLength + 1);
			if (FClientCerts.Count == 0)
			{
				ticket[ticketLength] = 0; // no client certificates
				ticketLength++;
			}
			else
			{
				ticket[ticketLength] = 1; // client certificates are provided
				ticketLength++;
				// write client certificates
				SBUtils.__Global.SetLength(ref header, 0);
				// Each certificate is written as a three-byte big-endian length followed by its
				// encoding. The first SaveToBuffer call sets certLen, certBuffer is resized to it,
				// and the second call fills the buffer.
				for (int idx = 0; idx < FClientCerts.Count; idx++)
				{
					trailLen = (header == null) ? 0 : (header.Length);
					certLen = 0;
					FClientCerts[idx].SaveToBuffer(ref certBuffer, ref certLen);
					SBUtils.__Global.SetLength(ref header, trailLen + 3 + certLen);
					SBUtils.__Global.SetLength(ref certBuffer, certLen);
					
					FClientCerts[idx].SaveToBuffer(ref certBuffer, ref certLen);
					SBUtils.__Global.SetLength(ref header, trailLen + 3 + certLen);
					
					header[trailLen] = (byte) ((certLen >> 16) & 0xff);
					header[trailLen + 1] = (byte) ((certLen >> 8) & 0xff);
					header[trailLen + 2] = (byte) ((certLen) & 0xff);
					
					SBUtils.__Global.SBMove(certBuffer, 0, header, trailLen + 3, certLen);
				}
				// The whole certificate list is prefixed with its own three-byte length before
				// being appended to the ticket.
				certLen = (header == null) ? 0 : (header.Length);
				
				SBUtils.__Global.SetLength(ref ticket, ticketLength + 3 + certLen); // length of client cert list
				
				ticket[ticketLength] = (byte) ((certLen >> 16) & 0xff);
				ticket[ticketLength + 1] = (byte) ((certLen >> 8) & 0xff);
				ticket[ticketLength + 2] = (byte) ((certLen) & 0xff);
				
				SBUtils.__Global.SBMove(header, 0, ticket, ticketLength + 3, certLen);
				ticketLength = ticketLength + certLen + 3;
			}
			
			// A four-byte big-endian timestamp from GetSecondsCount follows the certificates.
			uint timestamp = SBSSLCommon.__Global.GetSecondsCount();
			
			SBUtils.__Global.SetLength(ref ticket, ticketLength + 4);
			
			ticket[ticketLength] = (byte) ((timestamp >> 24) & 0xff);
			ticket[ticketLength + 1] = (byte) ((timestamp >> 16) & 0xff);
			ticket[ticketLength + 2] = (byte) ((timestamp >> 8) & 0xff);
			ticket[ticketLength + 3] = (byte) ((timestamp) & 0xff);
			
			ticketLength += 4;
			
			sidLen = (int) SBRandom.__Global.SBRndGenerate(128);
			SBUtils.__Global.SetLength(ref ticket, ticketLength + sidLen + 1);
			ticket[ticketLength] = (byte) sidLen;
			SBRandom.__Global.SBRndGenerate(ticket, ticketLength + 1, sidLen);
			ticketLength += sidLen + 1; // end of state
			
			// FSessionTicket starts as 32 random bytes. Bytes 16 to 31 become key_name, which
			// serves as the CBC IV, and all 32 bytes are included in the HMAC.
			SBUtils.__Global.SetLength(ref FSessionTicket, 32);
			
			// use last 16 random bytes as IV
			SBRandom.__Global.SBRndGenerate(FSessionTicket, 0, 32);
			
			byte[] key_name = null;
			SBUtils.__Global.SetLength(ref key_name, 16);
			SBUtils.__Global.SBMove(FSessionTicket, 16, key_name, 0, 16);
			
			SBHashFunction.TElHMACKeyMaterial hmacKeyMaterial = null;
			SBHashFunction.TElHashFunction hmacHashFunction = null;
			byte[] hmac = null;
			
			SBSymmetricCrypto.TElAESSymmetricCrypto aesCrypto = null;
			SBSymmetricCrypto.TElSymmetricKeyMaterial symmetricKeyMaterial = null;
			byte[] encryptedBlob = null;
			int enc_length = 0;
			
			try
			{
				hmacKeyMaterial = new SBHashFunction.TElHMACKeyMaterial((SBCryptoProv.TElCustomCryptoProvider) null);
				hmacKeyMaterial.Key = FSessionPool.StatelessHMACKey;
				// The HMAC is keyed with the pool's StatelessHMACKey and covers the 32-byte prefix
				// and then the plaintext ticket. Its first 20 bytes are appended to the ticket
				// before encryption.
				hmacHashFunction = new SBHashFunction.TElHashFunction(29441, hmacKeyMaterial);
				hmacHashFunction.Update(FSessionTicket, 0, (FSessionTicket == null) ? 0 : (FSessionTicket.Length));
				hmacHashFunction.Update(ticket, 0, (ticket == null) ? 0 : (ticket.Length));
				hmac = hmacHashFunction.Finish();
			}
			finally
			{
				obj = hmacHashFunction;
				SBUtils.__Global.FreeAndNil(ref obj);
				hmacHashFunction = null;
				obj = hmacKeyMaterial;
				SBUtils.__Global.FreeAndNil(ref obj);
				hmacKeyMaterial = null;
			}
			
			SBUtils.__Global.SetLength(ref ticket, ticketLength + 20);
			SBUtils.__Global.SBMove(hmac, 0, ticket, ticketLength, 20);
			
			try
			{
				symmetricKeyMaterial = new SBSymmetricCrypto.TElSymmetricKeyMaterial((SBCryptoProv.TElCustomCryptoProvider) null);
				symmetricKeyMaterial.Key = FSessionPool.StatelessSymmetricKey;
				symmetricKeyMaterial.IV = key_name;
				
				aesCrypto = new SBSymmetricCrypto.TElAESSymmetricCrypto(28677, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCBC, (SBCryptoProv.TElCustomCryptoProvider) null);
				aesCrypto.KeyMaterial = symmetricKeyMaterial;
				aesCrypto.Padding = SBSymmetricCrypto.TSBSymmetricCipherPadding.cpPKCS5;
				
				enc_length = 0;
				// The first Encrypt call sets enc_length and encryptedBlob is resized to it. The
				// second call writes the ciphertext, and the blob is trimmed to the final length.
				aesCrypto.Encrypt(ticket, 0, (ticket == null) ? 0 : (ticket.Length), ref encryptedBlob, 0, ref enc_length);
				SBUtils.__Global.SetLength(ref encryptedBlob, enc_length);
				
				aesCrypto.Encrypt(ticket, 0, (ticket == null) ? 0 : (ticket.Length), ref encryptedBlob, 0, ref enc_length);
				SBUtils.__Global.SetLength(ref encryptedBlob, enc_length);
			}
			finally
			{
				obj = aesCrypto;
				SBUtils.__Global.FreeAndNil(ref obj);
				aesCrypto = null;
				obj = symmetricKeyMaterial;
				SBUtils.__Global.FreeAndNil(ref obj);
				symmetricKeyMaterial = null;
			}
			
			// The sent ticket is the 32-byte prefix followed by the ciphertext. For example,
			// random blocks of 10 and 7 bytes with no client certificates give 11+5+48+1+4+8+20 =
			// 97 plaintext bytes. PKCS5 padding makes that 112 bytes of ciphertext, so the ticket
			// is 144 bytes.
			trailLen = (FSessionTicket == null) ? 0 : (FSessionTicket.Length);
			SBUtils.__Global.SetLength(ref FSessionTicket, trailLen + enc_length);
			
			SBUtils.__Global.SBMove(encryptedBlob, 0, FSessionTicket, trailLen, enc_length);
			
			
			SBUtils.__Global.SetLength(ref header, ((FSessionTicket == null) ? 0 : (FSessionTicket.Length)) + 6);
			header[0] = 0;
			header[1] = 0;
			header[2] = 0;
			header[3] = 0; // reserved as per spec
			// The ticket length is written as two bytes, so only its low 16 bits are kept.
			// Continuing the example, 144 gives 0x00 0x90, and the NewSessionTicket body
			// (handshake type 4) is 150 bytes.
			header[4] = (byte) (((FSessionTicket == null) ? 0 : (FSessionTicket.Length)) >> 8);
			header[5] = (byte) (((FSessionTicket == null) ? 0 : (FSessionTicket.Length)) & 0xFF); // ticket length
			SBUtils.__Global.SBMove(FSessionTicket, 0, header, 6, (FSessionTicket == null) ? 0 : (FSessionTicket.Length));
			TLS1SendOnHandshakeLayer(4, header, 0, (header == null) ? 0 : (header.Length));
			SBUtils.__Global.ReleaseArray(ref header);
			SBUtils.__Global.ReleaseArray(ref ticket);
			SBUtils.__Global.ReleaseArray(ref encryptedBlob);
			SBUtils.__Global.ReleaseArray(ref hmac);
			SBUtils.__Global.ReleaseArray(ref key_name);
			SBUtils.__Global.ReleaseArray(ref certBuffer);
		}
		
		protected internal void TLS1CalculateMasterSecret(byte[] PreMasterSecret)
		{
			byte[] label = null;
			byte[] hashval = null;
			object obj;
			
			// A premaster secret shorter than 8 bytes is not used. The master secret is filled
			// with random bytes and no PRF runs.
			if (((PreMasterSecret == null) ? 0 : (PreMasterSecret.Length)) < 8)
			{
				SBRandom.__Global.SBRndGenerate(FTLS1SecureParams.MasterSecret, 0, FTLS1SecureParams.MasterSecret == null ? 0 : FTLS1SecureParams.MasterSecret.Length);
				return ;
			}
			
			// The extended master secret form is used only when both this side and the peer
			// enabled the extension. Its seed is a hash of FHandshakeBufferToSecret instead of the
			// two randoms.
			if ((FExtensions.ExtendedMasterSecret.Enabled && FPeerExtensions.ExtendedMasterSecret.Enabled))
			{
				label = (byte[]) SBSSLConstants.__Global.SB_SSL_EXTENDED_MASTER_SECRET;
				if (FVersion != 16)
				{ // not TLS 1.2
					SBHashFunction.TElHashFunction hf1 = null;
					SBHashFunction.TElHashFunction hf2 = null;
					try
					{
						hf1 = new SBHashFunction.TElHashFunction(28930, (SBCryptoProv.TElCustomCryptoProvider) (null));
						hf2 = new SBHashFunction.TElHashFunction(28929, (SBCryptoProv.TElCustomCryptoProvider) (null));
						hf1.Update(FHandshakeBufferToSecret, 0, (FHandshakeBufferToSecret == null) ? 0 : (FHandshakeBufferToSecret.Length));
						hf2.Update(FHandshakeBufferToSecret, 0, (FHandshakeBufferToSecret == null) ? 0 : (FHandshakeBufferToSecret.Length));
						byte[] s1 = hf1.Finish();
						byte[] s2 = hf2.Finish();
						// The existing buffer is cut to 36 bytes: the first 16 bytes of one digest
						// followed by the first 20 bytes of the other.
						SBUtils.__Global.SetLength(ref hashval, 36);
						SBUtils.__Global.SBMove(s1, 0, hashval, 0, 16);
						SBUtils.__Global.SBMove(s2, 0, hashval, 16, 20);
					}
					finally
					{
						obj = hf1;
						SBUtils.__Global.FreeAndNil(ref obj);
						hf1 = null;
						obj = hf2;
						SBUtils.__Global.FreeAndNil(ref obj);
						hf2 = null;
					}
				}
				else
				{ // TLS 1.2
					SBHashFunction.TElHashFunction hf = null;
					try
					{
						// On this branch the seed is a single digest made with the cipher suite's
						// PRF hash algorithm.
						hf = new SBHashFunction.TElHashFunction(FTLS1SecureParams.CipherSuite.PRFHashAlgorithm, (SBCryptoProv.TElCustomCryptoProvider) (null));
						hf.Update(FHandshakeBufferToSecret, 0, (FHandshakeBufferToSecret == null) ? 0 : (FHandshakeBufferToSecret.Length));
						hashval = hf.Finish();
					}
					finally
					{
						obj = hf;
						SBUtils.__Global.FreeAndNil(ref obj);
						hf = null;
					}
				}
			}
			else
			{
				label = (byte[]) SBSSLConstants.__Global.SB_SSL_MASTER_SECRET;
				// The classic seed is 64 bytes: the 32-byte client random followed by the 32-byte
				// server random.
				SBUtils.__Global.SetLength(ref hashval, 64);
				SBUtils.__Global.SBMove(FTLS1SecureParams.ClientRandom, 0, hashval, 0, 32);
				SBUtils.__Global.SBMove(FTLS1SecureParams.ServerRandom, 0, hashval, 32, 32);
			}
			
			byte[] pms = SBUtils.__Global.CloneArray(PreMasterSecret);
			// TLS1PRF is asked for exactly 48 bytes, which are copied over the start of the
			// existing MasterSecret array. The premaster secret is passed as a clone, so the
			// caller's array is left untouched.
			byte[] ms = TLS1PRF(pms, label, hashval, 48);
			
			SBUtils.__Global.SBMove(ms, 0, FTLS1SecureParams.MasterSecret, 0, 48);
			SBUtils.__Global.ReleaseArray(ref label);
			SBUtils.__Global.ReleaseArray(ref pms);
			SBUtils.__Global.ReleaseArray(ref hashval);
			SBUtils.__Global.ReleaseArray(ref ms);
		}
		
		protected internal void TLS1InitializeKeys()
		{
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "TLS1InitializeKeys", "Start");
			}
			
			// Both cipher identifiers default to 32767, and a suite with no matching case keeps
			// that value. Only ChaCha20-Poly1305 sets crypto2; every GCM case changes the mode as
			// well as crypto1.
			int crypto1 = 32767;
			int crypto2 = 32767;
			TSBSymmetricCryptoMode cryptoMode = TSBSymmetricCryptoMode.cmDefault;
			
			switch (FTLS1SecureParams.CipherSuite.EncryptAlgorithm)
			{
				case TSBEncryptAlgorithm.eaRC4: 
					crypto1 = 28673;
					break;
				
				case TSBEncryptAlgorithm.eaDES: 
					crypto1 = 28674;
					break;
				
				case TSBEncryptAlgorithm.ea3DES: 
					crypto1 = 28675;
					break;
				
				case TSBEncryptAlgorithm.eaIDEA: 
					crypto1 = 28692;
					break;
				
				case TSBEncryptAlgorithm.eaSeed: 
					crypto1 = 28704;
					break;
				
				case TSBEncryptAlgorithm.eaRC2: 
					crypto1 = 28676;
					break;
				
				case TSBEncryptAlgorithm.eaAES128: 
					crypto1 = 28677;
					break;
				
				case TSBEncryptAlgorithm.eaAES256: 
					crypto1 = 28679;
					break;
				
				case TSBEncryptAlgorithm.eaCamellia128: 
				case TSBEncryptAlgorithm.eaCamellia256: 
					crypto1 = 28690;
					break;
				
				case TSBEncryptAlgorithm.eaCamellia128GCM: 
				case TSBEncryptAlgorithm.eaCamellia256GCM: 
					crypto1 = 28690;
					cryptoMode = TSBSymmetricCryptoMode.cmGCM;
					break;
				
				case TSBEncryptAlgorithm.eaNULL: 
					crypto1 = 28682;
					break;
				
				case TSBEncryptAlgorithm.eaAES128GCM: 
					crypto1 = 28677;
					cryptoMode = TSBSymmetricCryptoMode.cmGCM;
					break;
				
				case TSBEncryptAlgorithm.eaAES256GCM: 
					crypto1 = 28679;
					cryptoMode = TSBSymmetricCryptoMode.cmGCM;
					break;
				
				case TSBEncryptAlgorithm.eaChaCha20Poly1305: 
					crypto1 = 28708;
					crypto2 = 29462;
					cryptoMode = TSBSymmetricCryptoMode.cmAEADChaCha20Poly1305;
					break;

			}
			
			// With compression algorithm 1, any earlier zlib state is finalized and fresh
			// compression and decompression contexts are created, so renegotiation never reuses an
			// old stream.
			if ((FCompressionAlgorithm == 1))
			{
				if (FZlibInitialized)
				{
					FinalizeZlib();
				}
				
				SBZlib.__Global.InitializeCompression(ref FTLS1ZlibOutputCtx, 9);
				SBZlib.__Global.InitializeDecompression(ref FTLS1ZlibInputCtx);
				FZlibInitialized = true;
			}
			
			// Under DTLS the current ciphers are saved as the previous set before new ones replace
			// them. Over TLS they are simply reset.
			if (FUseDTLS)
			{
				ResetPrevCryptos();
				SaveCryptos();
			}
			else
			{
				ResetCryptos();
			}
			
			try
			{
				SBSymmetricCrypto.TElSymmetricCryptoFactory fact = new SBSymmetricCrypto.TElSymmetricCryptoFactory();
				try
				{
					FInputCrypto = fact.CreateInstance(crypto1, crypto2, cryptoMode);
					FOutputCrypto = fact.CreateInstance(crypto1, crypto2, cryptoMode);
				}
				finally
				{
					object obj = fact;
					SBUtils.__Global.FreeAndNil(ref obj);
					fact = null;
				}
			}
			catch (System.Exception E)
			{
				// An exception here is rethrown only if DefaultExceptionHandler returns true.
				// Otherwise execution falls through to the null check below.
				if ((SBBaseClasses.__Global.DefaultExceptionHandler(E)))
				{
					throw ;
				}
			}
			
			// If either cipher could not be created, the handshake ends with an illegal_parameter
			// error.
			if (((FInputCrypto == null) || (FOutputCrypto == null)))
			{
				DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.adIllegalParameter), true, false);
				DoCloseConnection(SBUtils.TSBCloseReason.crError);
				FError = true;
				return ;
			}
			
			try
			{
				FInputKeyMaterial = new SBSymmetricCrypto.TElSymmetricKeyMaterial((SBCryptoProv.TElCustomCryptoProvider) null);
				// The server decrypts what the client writes, so input uses ClientWriteKey and
				// output uses ServerWriteKey. IVs are set only for non-AEAD suites, and padding is
				// turned off because records handle their own.
				FInputKeyMaterial.Key = FTLS1SecureParams.ClientWriteKey;
				if ((!FTLS1SecureParams.CipherSuite.AEADCipher))
				{
					FInputKeyMaterial.IV = FTLS1SecureParams.ClientWriteIV;
				}
				FOutputKeyMaterial = new SBSymmetricCrypto.TElSymmetricKeyMaterial((SBCryptoProv.TElCustomCryptoProvider) null);
				FOutputKeyMaterial.Key = FTLS1SecureParams.ServerWriteKey;
				if ((!FTLS1SecureParams.CipherSuite.AEADCipher))
				{
					FOutputKeyMaterial.IV = FTLS1SecureParams.ServerWriteIV;
				}
				
				FInputCrypto.KeyMaterial = FInputKeyMaterial;
				FInputCrypto.Padding = SBSymmetricCrypto.TSBSymmetricCipherPadding.cpNone;
				FOutputCrypto.KeyMaterial = FOutputKeyMaterial;
				FOutputCrypto.Padding = SBSymmetricCrypto.TSBSymmetricCipherPadding.cpNone;
				
				FInputCrypto.InitializeDecryption();
				FOutputCrypto.InitializeEncryption();
				
				// PrevCipherSuite is updated only after both ciphers are initialized without
				// error.
				FTLS1SecureParams.PrevCipherSuite = FTLS1SecureParams.CipherSuite;
			}
			catch (System.Exception E)
			{
				if ((SBBaseClasses.__Global.DefaultExceptionHandler(E)))
				{
					throw ;
				}
				DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.adIllegalParameter), true, false);
				DoCloseConnection(SBUtils.TSBCloseReason.crError);
				FError = true;
			}
		}
		
		protected internal void TLS13SendServerHello()
		{
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SSLServer", "SBSSLServer", "TElSSLServer", "TLS13SendServerHello", "Start");
			}
			
			// The ServerHello body starts with the version bytes 3,3, followed by 32 random bytes
			// that are also saved as ServerRandom.
			FOutBuffer[0] = 3;
			FOutBuffer[1] = 3;
			
			int i;
			for (int idx = 0; idx < 32; idx++)
			{
				FTLS1SecureParams.ServerRandom[idx] = (byte) (SBRandom.__Global.SBRndGenerate(0xFF) + 1);
				FOutBuffer[2 + idx] = FTLS1SecureParams.ServerRandom[idx];
			}
			
			// The session ID is echoed with a one-byte length, then come the two cipher suite
			// bytes and a zero compression byte. For example, a 32-byte session ID puts the cipher
			// suite at offset 67 and the extensions at offset 70.
			int pos = 34;
			int sidLength = (FTLS1SecureParams.SessionID == null) ? 0 : (FTLS1SecureParams.SessionID.Length);
			FOutBuffer[34] = (byte) sidLength;
			pos++;
			for (int idx = 0; idx < sidLength; idx++)
			{
				FOutBuffer[pos] = FTLS1SecureParams.SessionID[idx];
				pos++;
			}
			
			FOutBuffer[pos] = FTLS1SecureParams.CipherSuite.first;
			FOutBuffer[pos + 1] = FTLS1SecureParams.CipherSuite.second;
			pos += 2;
			FOutBuffer[pos] = 0;
			pos++;
			
			DoExtensionsPrepared(SBSSLCommon.TSBSSLExtensionDisposition.tedServerHello);
			byte[] msgExtensions = TLS13WriteExtensions(SBSSLCommon.TSBSSLExtensionDisposition.tedServerHello);
			
			// An empty extension block is replaced by a two-byte zero length, so the message
			// always carries an extensions length field.
			if (((msgExtensions == null) ? 0 : (msgExtensions.Length)) == 0)
			{
				msgExtensions = SBUtils.__Global.GetByteArrayFromBytes((byte) (0), (byte) (0));
			}
			
			i = (msgExtensions == null) ? 0 : (msgExtensions.Length);
			SBUtils.__Global.SBMove(msgExtensions, 0, FOutBuffer, pos, i);
			
			TLS1SendOnHandshakeLayer(2, FOutBuffer, 0, pos + i);
			
			// The state changes only after the ServerHello (handshake type 2) has been handed to
			// the handshake layer.
			FServerState = TSBServerState.ssServerHelloSent;
		}
		
		protected internal void TLS13SendEncryptedExtensions()
		{
			byte[] empty = TLS13WriteExtensions(SBSSLCommon.TSBSSLExtensionDisposition.tedEncryptedExtensions);
			
			int sz = (empty == null) ? 0 : (empty.Length);
			// With no extensions to send, the EncryptedExtensions body (handshake type 8) is a
			// two-byte zero-length list.
			if (((sz == 0)))
			{
				sz = 2;
				SBUtils.__Global.SetLength(ref empty, sz);
				empty[0] = 0;
				empty[1] = 0;
			}
			
			SBUtils.__Global.SBMove(empty, 0, FOutBuffer, 0, sz);
			TLS1SendOnHandshakeLayer(8, FOutBuffer, 0, sz);
		}
	}
}
