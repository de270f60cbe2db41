/*
 * Builds and sends the client's SSL 3.0 handshake messages and records, and parses incoming
 * records. Outgoing data is staged in the shared FOutBuffer: bytes 0–4 hold the record header, 5–8
 * a handshake header and 9 onward the message body. Message builders write at offset 9,
 * SSL3SendOnHandshakeLayer adds the handshake header and hashes the message, and the record then
 * goes out either in plaintext or through SSL3SendEncrypted, which adds the MAC and padding and
 * encrypts into FDecBuffer first. FSSL3State, FSecureHandshake and FRenegotiating choose the path
 * and whether the current or previous cipher suite applies. Incoming records are decrypted,
 * checked for MAC and padding, then dispatched by content type.
 */
using System;

namespace SBSSLClient
{

public partial class TElSSLClient 
{
	
	/// <summary>
	/// Frames one plaintext record. The two parts are copied back to back into FOutBuffer from
	/// offset 5, the 5-byte header (content type byte, version 3.0, big-endian 16-bit length) is
	/// written in front, and header plus payload go to DoSend. Callers that already staged data at
	/// FOutBuffer offset 5 pass that range as the source. The client sequence counter is
	/// incremented before sending, once per record.
	/// </summary>
	protected internal void  SSL3SendOnRecordLayer(SBSSLCommon.TSSL3ContentType ContentType, byte[] Buffer1, int StartIndex1, int Len1, byte[] Buffer2, int StartIndex2, int Len2)
	{
		this.FSSL3ClientSeqNum ++;
		SBUtils.__Global.SBMove(Buffer1, StartIndex1, this.FOutBuffer, 5, Len1);
		SBUtils.__Global.SBMove(Buffer2, StartIndex2, this.FOutBuffer, 5 + Len1, Len2);
		this.FOutBuffer[0] = __Global.SSL3ContentTypes[(int) ContentType];
		this.FOutBuffer[1] = 3;
		this.FOutBuffer[2] = 0;
		// Example: Len1 4 plus Len2 300 gives 304, written as 0x01 then 0x30.
		this.FOutBuffer[3] = (byte) ((Len1 + Len2) >> 8 & 255);
		this.FOutBuffer[4] = (byte) ((Len1 + Len2) & 255);
		this.DoSend(this.FOutBuffer, 0, Len1 + Len2 + 5);
	}

	
	/// <summary>
	/// Sends the one-byte ChangeCipherSpec message and records that it was sent. In a plain
	/// handshake the record goes out unencrypted. When FSecureHandshake is set, it is encrypted
	/// through SSL3SendEncrypted.
	/// </summary>
	protected internal void  SSL3SendOnChangeCipherSpecLayer()
	{
		TElSSLClient __self = this;
		this.FSSL3State = TSSL3State.st3ClientChangeCipherSpecSent;
		if (!this.FSecureHandshake)
		{
			this.FSSL3ClientSeqNum = 0;
		}
		// Checked after the reset above, so during renegotiation the counter ends at -1 whatever
		// FSecureHandshake is.
		if (this.FRenegotiating)
		{
			this.FSSL3ClientSeqNum =  - 1;
		}
		// The body byte 1 sits at offset 5 of FOutBuffer, where both send paths read their
		// payload.
		this.FOutBuffer[5] = 1;
		if (!this.FSecureHandshake)
		{
			__self.SSL3SendOnRecordLayer(SBSSLCommon.TSSL3ContentType.ctChangeCipherSpec, this.FOutBuffer, 5, 1);
		}
		else
		{
			this.SSL3SendEncrypted(SBSSLCommon.TSSL3ContentType.ctChangeCipherSpec, 1);
		}
	}

	
	/// <summary>
	/// Wraps a handshake body in the 4-byte handshake header (type, 24-bit length) at FOutBuffer
	/// 5..8. Header and body are fed into the handshake hash before sending, so the transcript used
	/// later for CertificateVerify and Finished includes this message. Finished is always sent
	/// encrypted; other messages are encrypted only when FSecureHandshake is set and otherwise go
	/// out as plaintext.
	/// </summary>
	protected internal void  SSL3SendOnHandshakeLayer(SBSSLCommon.TSSL3HandshakeType HandshakeType, byte[] Buffer, int StartIndex, int Len)
	{
		TElSSLClient __self = this;
		this.FOutBuffer[5] = __Global.SSL3HandshakeTypes[(int) HandshakeType];
		// Example: Len 300 gives length bytes 0x00, 0x01, 0x2C.
		this.FOutBuffer[6] = (byte) (Len >> 16);
		this.FOutBuffer[7] = (byte) (Len >> 8 & 255);
		this.FOutBuffer[8] = (byte) (Len & 255);
		__self.SSL3AddToHash(this.FOutBuffer, 5, 4);
		__self.SSL3AddToHash(Buffer, StartIndex, Len);
		// Finished needs its body contiguous after the header at offset 9, because
		// SSL3SendEncrypted reads Len + 4 bytes from FOutBuffer offset 5. SSL3SendEncrypted also
		// recognises Finished by the type byte at offset 5 and then applies the current suite's
		// digest.
		if (HandshakeType == SBSSLCommon.TSSL3HandshakeType.htFinished)
		{
			SBUtils.__Global.SBMove(Buffer, StartIndex, this.FOutBuffer, 9, Len);
			this.SSL3SendEncrypted(SBSSLCommon.TSSL3ContentType.ctHandshake, Len + 4);
		}
		else if (this.FSecureHandshake)
		{
			// Header and body are passed separately and joined in FOutBuffer by
			// SSL3SendEncryptedHandshake before encryption.
			__self.SSL3SendEncryptedHandshake(this.FOutBuffer, 5, 4, Buffer, StartIndex, Len);
		}
		else
		{
			__self.SSL3SendOnRecordLayer(SBSSLCommon.TSSL3ContentType.ctHandshake, this.FOutBuffer, 5, 4, Buffer, StartIndex, Len);
		}
	}

	
	/// <summary>
	/// Builds a 2-byte alert at FOutBuffer 5..6: level byte 1 for warning and 2 for any other
	/// level, followed by the SSL 3.0 description code. The alert is encrypted once the client has
	/// sent Finished or the server's ChangeCipherSpec has arrived, and sent in plaintext in earlier
	/// states.
	/// </summary>
	protected internal void  SSL3SendAlert(SBSSLCommon.TSBAlertLevel AlertLevel, SBSSLCommon.TSBAlertDescription AlertDescription)
	{
		TElSSLClient __self = this;
		if (AlertLevel == SBSSLCommon.TSBAlertLevel.alWarning)
		{
			this.FOutBuffer[5] = 1;
		}
		else
		{
			this.FOutBuffer[5] = 2;
		}
		switch (AlertDescription)
		{
			
			case SBSSLCommon.TSBAlertDescription.adCloseNotify: 
				this.FOutBuffer[6] = 0;
				break;
			
			case SBSSLCommon.TSBAlertDescription.adUnexpectedMessage: 
				this.FOutBuffer[6] = 10;
				break;
			
			case SBSSLCommon.TSBAlertDescription.adBadRecordMac: 
				this.FOutBuffer[6] = 20;
				break;
			
			case SBSSLCommon.TSBAlertDescription.adDecompressionFailure: 
				this.FOutBuffer[6] = 30;
				break;
			
			case SBSSLCommon.TSBAlertDescription.adHandshakeFailure: 
				this.FOutBuffer[6] = 40;
				break;
			
			case SBSSLCommon.TSBAlertDescription.adNoCertificate: 
				this.FOutBuffer[6] = 41;
				break;
			
			case SBSSLCommon.TSBAlertDescription.adBadCertificate: 
				this.FOutBuffer[6] = 42;
				break;
			
			case SBSSLCommon.TSBAlertDescription.adUnsupportedCertificate: 
				this.FOutBuffer[6] = 43;
				break;
			
			case SBSSLCommon.TSBAlertDescription.adCertificateRevoked: 
				this.FOutBuffer[6] = 44;
				break;
			
			case SBSSLCommon.TSBAlertDescription.adCertificateExpired: 
				this.FOutBuffer[6] = 45;
				break;
			
			case SBSSLCommon.TSBAlertDescription.adCertificateUnknown: 
				this.FOutBuffer[6] = 46;
				break;
			
			case SBSSLCommon.TSBAlertDescription.adIllegalParameter: 
				this.FOutBuffer[6] = 47;
				break;
			
			case SBSSLCommon.TSBAlertDescription.adInsufficientSecurity: 
				this.FOutBuffer[6] = 71;
				break;
		}
		if (this.FSSL3State == TSSL3State.st3FinishedSent || this.FSSL3State == TSSL3State.st3ServerChangeCipherSpecReceived || this.FSSL3State == TSSL3State.st3ServerFinishedReceived || this.FSSL3State == TSSL3State.st3EncryptedDataTransfer)
		{
			__self.SSL3SendEncrypted(SBSSLCommon.TSSL3ContentType.ctAlert, 2);
		}
		else
		{
			__self.SSL3SendOnRecordLayer(SBSSLCommon.TSSL3ContentType.ctAlert, this.FOutBuffer, 5, 2);
		}
		// Only a warning-level close_notify closes the connection here; other alerts, fatal ones
		// included, do not close it in this method.
		if (AlertLevel == SBSSLCommon.TSBAlertLevel.alWarning && AlertDescription == SBSSLCommon.TSBAlertDescription.adCloseNotify)
		{
			this.DoCloseConnection(SBUtils.TSBCloseReason.crClose);
		}
	}

	
	/// <summary>
	/// Builds and sends ClientKeyExchange for the negotiated key exchange and fills the pre-master
	/// secret fields. With RSA, the 48-byte FSSL3PreMasterSecret is PKCS#1-encrypted under
	/// FRSAParams. With the DH variants, 48 random bytes are run through a raw DH operation; this
	/// produces the public value to send and FSSL3DHPreMasterSecret. Any other key exchange sends
	/// nothing. Temporary arrays are released in the finally block whatever happens.
	/// </summary>
	protected internal void  SSL3SendClientKeyExchange()
	{
		TElSSLClient __self = this;
		int i = 0;
		int Len;
		byte c;
		byte[] OutBuf = null;
		byte[] Y = null;
		
		try
		{
			if (FSSL3CurrentCipherSuite.KeyExchangeAlgorithm == SBSSLCommon.TSBKeyExchangeAlgorithm.RSA)
			{
				// The first two bytes carry the highest version the client offered, not the
				// negotiated one, as SSL 3.0 requires for version-rollback detection.
				FSSL3PreMasterSecret[0] = this.FClientMaxVersion.Major;
				FSSL3PreMasterSecret[1] = this.FClientMaxVersion.Minor;
				int len1 = 47 + 1;
				for (i = 2; i != len1; i ++)
				{
					c = (byte) (SBRandom.__Global.SBRndGenerate(255) + 1);
					FSSL3PreMasterSecret[i] = c;
				}
				try
				{
					SBPublicKeyCrypto.TElRSAPublicKeyCrypto crypto = new SBPublicKeyCrypto.TElRSAPublicKeyCrypto((SBCryptoProv.TElCustomCryptoProvider) null);
					try
					{
						crypto.KeyMaterial = FRSAParams;
						crypto.CryptoType = SBPublicKeyCrypto.TSBRSAPublicKeyCryptoType.rsapktPKCS1;
						Len = 0;
						// The first call with Len 0 only reports the output size; the array is
						// then sized and the second call does the real encryption.
						crypto.Encrypt(FSSL3PreMasterSecret, 0, 48, ref OutBuf, 0, ref Len);
						SBUtils.__Global.SetLength(ref OutBuf, Len);
						crypto.Encrypt(FSSL3PreMasterSecret, 0, 48, ref OutBuf, 0, ref Len);
						// Unless option bit 0x4 is set, a ciphertext shorter than the modulus is
						// left-padded with zeros. Example: modulus length 256 and Len 255 moves
						// the 255 bytes to offset 1, zeroes byte 0 and sends 256 bytes.
						if ((FOptions & 0x00000004) == 0)
						{
							int MLen =  (FRSAParams.PublicModulus == null) ?  0 : (FRSAParams.PublicModulus).Length;
							if (Len < MLen)
							{
								SBUtils.__Global.SetLength(ref OutBuf, MLen);
								SBUtils.__Global.SBMove(OutBuf, 0, OutBuf, MLen - Len, Len);
								SBUtils.__Global.FillChar(OutBuf, MLen - Len, (byte) 0, 0);
								Len = MLen;
							}
						}
					}
					finally
					{
						System.Object __tempObj0 = crypto;
						SBUtils.__Global.FreeAndNil(ref __tempObj0);
						crypto = (SBPublicKeyCrypto.TElRSAPublicKeyCrypto) __tempObj0;
					}
				}
				catch (System.Exception E)
				{
					if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
						throw;
					// When the handler does not rethrow, Len 0 makes the message below carry an
					// empty body.
					Len = 0;
				}
				// The RSA body is sent bare at offset 9 with no length prefix, unlike the DH
				// branch below.
				SBUtils.__Global.SBMove(OutBuf, 0, this.FOutBuffer, 9, Len);
				__self.SSL3SendOnHandshakeLayer(SBSSLCommon.TSSL3HandshakeType.htClientKeyExchange, this.FOutBuffer, 9, Len);
			}
			else if (FSSL3CurrentCipherSuite.KeyExchangeAlgorithm == SBSSLCommon.TSBKeyExchangeAlgorithm.DH_Anon || FSSL3CurrentCipherSuite.KeyExchangeAlgorithm == SBSSLCommon.TSBKeyExchangeAlgorithm.DH_CERT || FSSL3CurrentCipherSuite.KeyExchangeAlgorithm == SBSSLCommon.TSBKeyExchangeAlgorithm.DHE)
			{
				int len2 = 47 + 1;
				// Here all 48 bytes are random; the DH case has no version prefix.
				for (i = 0; i != len2; i ++)
				{
					c = (byte) (SBRandom.__Global.SBRndGenerate(255) + 1);
					FSSL3PreMasterSecret[i] = c;
				}
				try
				{
					SBPublicKeyCrypto.TElDHPublicKeyCrypto crypto = new SBPublicKeyCrypto.TElDHPublicKeyCrypto((SBCryptoProv.TElCustomCryptoProvider) null);
					try
					{
						crypto.KeyMaterial = FDHParams;
						crypto.CryptoType = SBPublicKeyCrypto.TSBDHPublicKeyCryptoType.dhpktRaw;
						Len = 0;
						// Encrypt on the random bytes yields the public value that is sent.
						// Encrypt and Decrypt both follow the same size-query-then-real-call
						// pattern.
						crypto.Encrypt(FSSL3PreMasterSecret, 0, 48, ref OutBuf, 0, ref Len);
						SBUtils.__Global.SetLength(ref OutBuf, Len);
						crypto.Encrypt(FSSL3PreMasterSecret, 0, 48, ref OutBuf, 0, ref Len);
						
						int Len2 = 0;
						// Decrypt on the same input produces the value stored in
						// FSSL3DHPreMasterSecret, with leading zero bytes trimmed.
						crypto.Decrypt(FSSL3PreMasterSecret, 0, 48, ref Y, 0, ref Len2);
						SBUtils.__Global.SetLength(ref Y, Len2);
						crypto.Decrypt(FSSL3PreMasterSecret, 0, 48, ref Y, 0, ref Len2);
						
						SBUtils.__Global.SetLength(ref FSSL3DHPreMasterSecret, Len2);
						SBUtils.__Global.SBMove(Y, 0, FSSL3DHPreMasterSecret, 0, Len2);
						FSSL3DHPreMasterSecret = SBUtils.__Global.TrimLeadingZeros(FSSL3DHPreMasterSecret);
					}
					finally
					{
						System.Object __tempObj1 = crypto;
						SBUtils.__Global.FreeAndNil(ref __tempObj1);
						crypto = (SBPublicKeyCrypto.TElDHPublicKeyCrypto) __tempObj1;
					}
				}
				catch (System.Exception E)
				{
					if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
						throw;
					Len = 0;
				}
				// The DH public value is prefixed with its 2-byte big-endian length, so the
				// handshake body is Len + 2 bytes starting at offset 9.
				this.FOutBuffer[9] = (byte) (Len >> 8 & 255);
				this.FOutBuffer[10] = (byte) (Len & 255);
				SBUtils.__Global.SBMove(OutBuf, 0, this.FOutBuffer, 11, Len);
				__self.SSL3SendOnHandshakeLayer(SBSSLCommon.TSSL3HandshakeType.htClientKeyExchange, this.FOutBuffer, 9, Len + 2);
			}
		}
		finally
		{
			SBUtils.__Global.ReleaseArray(ref OutBuf);
			SBUtils.__Global.ReleaseArray(ref Y);
		}
	}

	
	/// <summary>
	/// Sends the client Certificate message, built in FOutBuffer from offset 9: a 3-byte total
	/// length, then each certificate as a 3-byte length followed by its encoded bytes. With no
	/// client certificate, a warning no_certificate alert is sent instead.
	/// </summary>
	protected internal void  SSL3SendClientCertificate()
	{
		TElSSLClient __self = this;
		if (FClientCertificates.Count > 0)
		{
			int i;
			int Len = 0;
			int j, I;
			// Each entry costs its size plus 3 length bytes. Example: certificates of 1000 and 500
			// bytes give Len 1506 and a handshake body of 1509 bytes.
			for (i = 0; i <= FClientCertificates.Count - 1; i ++)
			{
				Len = Len + FClientCertificates[i].CertificateSize;
				Len = Len + 3;
			}
			I = 0;
			this.FOutBuffer[9 + I + 0] = (byte) (Len >> 16);
			this.FOutBuffer[9 + I + 1] = (byte) (Len >> 8 & 255);
			this.FOutBuffer[9 + I + 2] = (byte) (Len & 255);
			I = I + 3;
			for (i = 0; i <= FClientCertificates.Count - 1; i ++)
			{
				j = FClientCertificates[i].CertificateSize;
				this.FOutBuffer[9 + I + 0] = (byte) (j >> 16);
				this.FOutBuffer[9 + I + 1] = (byte) (j >> 8 & 255);
				this.FOutBuffer[9 + I + 2] = (byte) (j & 255);
				I = I + 3;
				SBUtils.__Global.SBMove(FClientCertificates[i].CertificateBinary, 0, this.FOutBuffer, 9 + I, j);
				I = I + j;
			}
			__self.SSL3SendOnHandshakeLayer(SBSSLCommon.TSSL3HandshakeType.htCertificate, FOutBuffer, 9, Len + 3);
		}
		else
		{
			__self.SSL3SendAlert(SBSSLCommon.TSBAlertLevel.alWarning, SBSSLCommon.TSBAlertDescription.adNoCertificate);
		}
	}

	
	/// <summary>
	/// Signs the handshake transcript with the first client certificate's key and sends
	/// CertificateVerify. The 36-byte digest D is MD5 (16 bytes) followed by SHA-1 (20 bytes). Each
	/// hash is computed in the SSL 3.0 two-pass form: hash(master_secret + pad2 +
	/// hash(handshake_messages + master_secret + pad1)). The signature goes at FOutBuffer offset
	/// 11, after a 2-byte length at offset 9.
	/// </summary>
	protected internal void  SSL3SendCertificateVerify()
	{
		TElSSLClient __self = this;
		byte[] D = null;
		byte[] DH0 = null, DS0 = null;
		SBHashFunction.TElHashFunction DH = null, DS = null;
		byte[] pad1 = new byte[48];
		int Len;
		byte[] sig;
		
		SBX509.TElX509Certificate Cert;
		SBPublicKeyCrypto.TElRSAPublicKeyCrypto RSA = null;
		SBPublicKeyCrypto.TElRSAKeyMaterial RKey = null;
		try
		{
			SBUtils.__Global.SetLength(ref D, 36);
			// Runs before FSSL3MasterSecret is read below.
			__self.SSL3PreCalculateKeys();
			DH = new SBHashFunction.TElHashFunction(SBConstants.__Global.SB_ALGORITHM_DGST_MD5, (SBCryptoProv.TElCustomCryptoProvider) null);
			DS = new SBHashFunction.TElHashFunction(SBConstants.__Global.SB_ALGORITHM_DGST_SHA1, (SBCryptoProv.TElCustomCryptoProvider) null);
			try
			{
				// The inner hashes cover every handshake byte collected so far in
				// FByteHandshakeBuffer.
				DH.Update(FByteHandshakeBuffer, 0, FByteHandshakeBufferIndex);
				DH.Update(FSSL3MasterSecret, 0, 48);
				DS.Update(FByteHandshakeBuffer, 0, FByteHandshakeBufferIndex);
				DS.Update(FSSL3MasterSecret, 0, 48);
				
				int len1 = 47 + 1;
				int i;
				for (i = 0; i != len1; i ++)
				{
					pad1[i] = 54;
				}
				// pad1 is 0x36 repeated: 48 bytes for MD5 and 40 for SHA-1.
				DH.Update(pad1, 0, 48);
				DS.Update(pad1, 0, 40);
				DH0 = DH.Finish();
				DS0 = DS.Finish();
				// Reset starts the outer pass; DH0 and DS0 keep the inner results.
				DH.Reset();
				DS.Reset();
				DH.Update(FSSL3MasterSecret, 0, 48);
				DS.Update(FSSL3MasterSecret, 0, 48);
				for (i = 0; i != len1; i ++)
				{
					// pad2 is 0x5C repeated, with the same 48- and 40-byte lengths.
					pad1[i] = 92;
				}
				DH.Update(pad1, 0, 48);
				DS.Update(pad1, 0, 40);
				DH.Update(DH0, 0, (DH0 == null) ? 0 : DH0.Length);
				DS.Update(DS0, 0, (DS0 == null) ? 0 : DS0.Length);
				DH0 = DH.Finish();
				DS0 = DS.Finish();
			}
			finally
			{
				System.Object __tempObj2 = DH;
				SBUtils.__Global.FreeAndNil(ref __tempObj2);
				DH = (SBHashFunction.TElHashFunction) __tempObj2;
				System.Object __tempObj3 = DS;
				SBUtils.__Global.FreeAndNil(ref __tempObj3);
				DS = (SBHashFunction.TElHashFunction) __tempObj3;
			}
			// D holds the MD5 result in bytes 0..15 and the SHA-1 result in bytes 16..35.
			SBUtils.__Global.SBMove(DH0, 0, D, 0, 16);
			SBUtils.__Global.SBMove(DS0, 0, D, 16, 20);
			
			Cert = FClientCertificates[0];
			
			try
			{
				if (Cert.KeyMaterial is SBPublicKeyCrypto.TElRSAKeyMaterial)
				{
					RKey = new SBPublicKeyCrypto.TElRSAKeyMaterial((SBCryptoProv.TElCustomCryptoProvider) null);
					try
					{
						RKey.Assign(Cert.KeyMaterial);
						RSA = new SBPublicKeyCrypto.TElRSAPublicKeyCrypto((SBCryptoProv.TElCustomCryptoProvider) null);
						try
						{
							// With InputIsHash set and no algorithm prefix, RSA signs all 36 bytes
							// of D as given.
							RSA.CryptoType = SBPublicKeyCrypto.TSBRSAPublicKeyCryptoType.rsapktSSL3;
							RSA.InputIsHash = true;
							RSA.KeyMaterial = RKey;
							RSA.UseAlgorithmPrefix = false;
							// Len enters as the capacity, 65536 minus 11 header bytes = 65525, and
							// comes back as the signature length.
							Len = 65536 - 11;
							// Remote signing is used only when a certificate index is set and
							// FOnRemoteSign is assigned. It receives a copy of D, and a result
							// longer than the capacity raises an internal exception before
							// anything is copied.
							if ((FRemoteSigningParams.CertificateIndex < 0) || (!(FOnRemoteSign != null)))
								RSA.SignDetached(D, 0, 36, ref this.FOutBuffer, 11, ref Len);
							else
							{
								sig = __self.SignRemote(RKey, RSA, SBUtils.__Global.CloneArray(D, 0, 36));
								
								if ((sig == null ? 0 : sig.Length) > Len)
								{
									__self.RaiseInternalException();
								}
								
								Len = (sig == null) ? 0 : sig.Length;
								SBUtils.__Global.SBMove(sig, 0, this.FOutBuffer, 11, Len);
							}
							// A 2-byte big-endian signature length goes ahead of the signature.
							this.FOutBuffer[9] = (byte) (Len >> 8 & 255);
							this.FOutBuffer[10] = (byte) (Len & 255);
						}
						finally
						{
							System.Object __tempObj4 = RSA;
							SBUtils.__Global.FreeAndNil(ref __tempObj4);
							RSA = (SBPublicKeyCrypto.TElRSAPublicKeyCrypto) __tempObj4;
						}
					}
					finally
					{
						System.Object __tempObj5 = RKey;
						SBUtils.__Global.FreeAndNil(ref __tempObj5);
						RKey = (SBPublicKeyCrypto.TElRSAKeyMaterial) __tempObj5;
					}
				}
				else
					if (Cert.KeyMaterial is SBPublicKeyCrypto.TElDSAKeyMaterial)
				{
					SBPublicKeyCrypto.TElDSAPublicKeyCrypto DSA;
					SBPublicKeyCrypto.TElDSAKeyMaterial DKey;
					try
					{
						DKey = new SBPublicKeyCrypto.TElDSAKeyMaterial((SBCryptoProv.TElCustomCryptoProvider) null);
						try
						{
							DKey.Assign(Cert.KeyMaterial);
							DSA = new SBPublicKeyCrypto.TElDSAPublicKeyCrypto((SBCryptoProv.TElCustomCryptoProvider) null);
							try
							{
								DSA.KeyMaterial = DKey;
								DSA.InputIsHash = true;
								// DSA signs only the SHA-1 part, D bytes 16..35, under the same
								// capacity and remote-signing rules.
								Len = 65536 - 11;
								if ((FRemoteSigningParams.CertificateIndex < 0) || (!(FOnRemoteSign != null)))
									DSA.SignDetached(D, 16, 20, ref this.FOutBuffer, 11, ref Len);
								else
								{
									sig = __self.SignRemote(DKey, DSA, SBUtils.__Global.CloneArray(D, 16, 20));
									
									if ((sig == null ? 0 : sig.Length) > Len)
									{
										__self.RaiseInternalException();
									}
									
									Len = (sig == null) ? 0 : sig.Length;
									SBUtils.__Global.SBMove(sig, 0, this.FOutBuffer, 11, Len);
								}

								this.FOutBuffer[9] = (byte) (Len >> 8 & 255);
								this.FOutBuffer[10] = (byte) (Len & 255);
							}
							finally
							{
								System.Object __tempObj6 = DSA;
								SBUtils.__Global.FreeAndNil(ref __tempObj6);
								DSA = (SBPublicKeyCrypto.TElDSAPublicKeyCrypto) __tempObj6;
							}
						}
						finally
						{
							System.Object __tempObj7 = DKey;
							SBUtils.__Global.FreeAndNil(ref __tempObj7);
							DKey = (SBPublicKeyCrypto.TElDSAKeyMaterial) __tempObj7;
						}
					}
					finally
					{
						System.Object __tempObj8 = RKey;
						SBUtils.__Global.FreeAndNil(ref __tempObj8);
						RKey = (SBPublicKeyCrypto.TElRSAKeyMaterial) __tempObj8;
					}
				}
				else
				{
					Len = 0;
				}
			}
			catch (System.Exception E)
			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;
				
				// When the handler does not rethrow, an empty signature with a zero length prefix
				// is sent.
				Len = 0;
				this.FOutBuffer[9] = 0;
				this.FOutBuffer[10] = 0;
			}
			// The body is the 2 length bytes plus the signature.
			__self.SSL3SendOnHandshakeLayer(SBSSLCommon.TSSL3HandshakeType.htCertificateVerify, this.FOutBuffer, 9, Len + 2);
		}
		finally
		{
			SBUtils.__Global.ReleaseArray(ref D);
			SBUtils.__Global.ReleaseArray(ref DH0);
			SBUtils.__Global.ReleaseArray(ref DS0);
		}
	}

	
	protected internal void  SSL3SendChangeCipherSpec()
	{
		TElSSLClient __self = this;
		__self.SSL3SendOnChangeCipherSpecLayer();
	}

	
	/// <summary>
	/// Sends the client Finished. The 36-byte digest from SSL3CalculateFinishedDigest is written at
	/// FOutBuffer offset 9 and sent as a handshake message. Keys are derived first, except during
	/// renegotiation. Afterwards the state becomes st3FinishedSent, or st3EncryptedDataTransfer
	/// directly when renegotiating.
	/// </summary>
	protected internal void  SSL3SendClientFinished()
	{
		TElSSLClient __self = this;
		if (!this.FRenegotiating)
		{
			__self.SSL3CalculateKeys();
		}
		__self.SSL3CalculateFinishedDigest(TSBRole.sClient, ref this.FOutBuffer, 9);
		__self.SSL3SendOnHandshakeLayer(SBSSLCommon.TSSL3HandshakeType.htFinished, this.FOutBuffer, 9, 36);
		this.FSSL3State = TSSL3State.st3FinishedSent;
		if (this.FRenegotiating)
		{
			this.FSSL3State = TSSL3State.st3EncryptedDataTransfer;
		}
	}

	
	/// <summary>
	/// Encrypts a payload already staged at FOutBuffer offset 5. The MAC is appended after it,
	/// block-cipher padding is added, and the whole is encrypted into FDecBuffer and sent as one
	/// record. During a secure handshake the previous suite's digest applies, except for a Finished
	/// message, recognised by its type byte at offset 5, which uses the current suite.
	/// </summary>
	protected internal void  SSL3SendEncrypted(SBSSLCommon.TSSL3ContentType ContentType, int Len)
	{
		TElSSLClient __self = this;
		int fsalloverlap;
		int I;
		SBSSLCommon.TSBDigestAlgorithm DigestAlgorithm;
		if (this.FSecureHandshake && !(ContentType == SBSSLCommon.TSSL3ContentType.ctHandshake && this.FOutBuffer[5] == __Global.SSL3HandshakeTypes[(int) SBSSLCommon.TSSL3HandshakeType.htFinished]))
		{
			DigestAlgorithm = this.FSSL3PrevCipherSuite.DigestAlgorithm;
		}
		else
		{
			DigestAlgorithm = this.FSSL3CurrentCipherSuite.DigestAlgorithm;
		}
		if (DigestAlgorithm == SBSSLCommon.TSBDigestAlgorithm.NONE)
		{
			fsalloverlap = 0;
		}
		else
		{
			// fsalloverlap goes in as the MAC room, 20 bytes, and comes back as the length of the
			// MAC written right after the payload.
			fsalloverlap = 20;
			__self.SSL3CalculateMACData(this.FOutBuffer, 5, Len, ContentType, TSBRole.sClient, ref this.FOutBuffer, Len + 5, ref fsalloverlap);
		}
		Len = Len + fsalloverlap;
		if (!this.FOutputCrypto.IsStreamCipher)
		{
			// Padding is 1 to BlockSize bytes, never 0, and every padding byte holds the padding
			// length minus one. Example: Len 45 with 8-byte blocks gives 45 % 8 = 5, so 3 padding
			// bytes of value 2 and 48 bytes in total.
			fsalloverlap = this.FOutputCrypto.BlockSize - Len % this.FOutputCrypto.BlockSize;
			int len1 = fsalloverlap - 1;
			for (I = 0; I <= len1; I ++)
			{
				this.FOutBuffer[5 + Len + I] = (byte) (fsalloverlap - 1);
			}
			Len = Len + fsalloverlap;
		}
		
		// Len goes in as the plaintext length and comes back as the ciphertext length written to
		// FDecBuffer.
		this.FOutputCrypto.EncryptUpdate(this.FOutBuffer, 5, Len, ref this.FDecBuffer, 0, ref Len);
		__self.SSL3SendOnRecordLayer(ContentType, this.FDecBuffer, 0, Len);
	}

	
	/// <summary>
	/// Applies the same record protection as the overload above, but to a payload in a caller's
	/// buffer. The MAC and padding are built in separate arrays, and the payload, MAC and padding
	/// are passed in that order through EncryptUpdate into consecutive positions of FDecBuffer.
	/// </summary>
	protected internal void  SSL3SendEncrypted(SBSSLCommon.TSSL3ContentType ContentType, byte[] Buffer, int StartIndex, int Len)
	{
		TElSSLClient __self = this;
		byte[] MACData = null;
		int MACDataLen;
		byte[] PaddingData = null;
		try
		{
			SBUtils.__Global.SetLength(ref MACData, 20);
			int PaddingDataLen, OutLen, OutIndex, WrittenLen;
			int I;
			SBSSLCommon.TSBDigestAlgorithm DigestAlgorithm;
			if (this.FSecureHandshake && !(ContentType == SBSSLCommon.TSSL3ContentType.ctHandshake && this.FOutBuffer[5] == __Global.SSL3HandshakeTypes[(int) SBSSLCommon.TSSL3HandshakeType.htFinished]))
			{
				DigestAlgorithm = this.FSSL3PrevCipherSuite.DigestAlgorithm;
			}
			else
			{
				DigestAlgorithm = this.FSSL3CurrentCipherSuite.DigestAlgorithm;
			}
			if (DigestAlgorithm == SBSSLCommon.TSBDigestAlgorithm.NONE)
			{
				MACDataLen = 0;
			}
			else
			{
				MACDataLen = 20;
				__self.SSL3CalculateMACData(Buffer, StartIndex, Len, ContentType, TSBRole.sClient, ref MACData, 0, ref MACDataLen);
			}
			if (this.FOutputCrypto.IsStreamCipher)
			{
				PaddingDataLen = 0;
			}
			else
			{
				// Example: Len 100 with a 20-byte MAC and 16-byte blocks gives 120 % 16 = 8, so 8
				// padding bytes of value 7 and 128 bytes in all.
				PaddingDataLen = this.FOutputCrypto.BlockSize - (MACDataLen + Len) % this.FOutputCrypto.BlockSize;
			}
			SBUtils.__Global.SetLength(ref PaddingData, PaddingDataLen);
			int len1 = PaddingDataLen - 1;
			for (I = 0; I <= len1; I ++)
			{
				PaddingData[I] = (byte) (PaddingDataLen - 1);
			}
			OutLen = Len + MACDataLen + PaddingDataLen;
			OutIndex = 0;
			// Each WrittenLen starts as the input length plus one block of room and returns the
			// bytes actually written, which advance OutIndex.
			WrittenLen = Len + FOutputCrypto.BlockSize;
			this.FOutputCrypto.EncryptUpdate(Buffer, StartIndex, Len, ref this.FDecBuffer, OutIndex, ref WrittenLen);
			OutIndex = OutIndex + WrittenLen;
			WrittenLen = MACDataLen + FOutputCrypto.BlockSize;
			this.FOutputCrypto.EncryptUpdate(MACData, 0, MACDataLen, ref this.FDecBuffer, OutIndex, ref WrittenLen);
			OutIndex = OutIndex + WrittenLen;
			WrittenLen = PaddingDataLen + FOutputCrypto.BlockSize;
			this.FOutputCrypto.EncryptUpdate(PaddingData, 0, PaddingDataLen, ref this.FDecBuffer, OutIndex, ref WrittenLen);
			OutIndex = OutIndex + WrittenLen;
			__self.SSL3SendOnRecordLayer(ContentType, this.FDecBuffer, 0, OutIndex);
		}
		finally
		{
			SBUtils.__Global.ReleaseArray(ref MACData);
			SBUtils.__Global.ReleaseArray(ref PaddingData);
		}
	}

	
	/// <summary>
	/// Joins the handshake header and body at FOutBuffer offset 5 so the single-buffer
	/// SSL3SendEncrypted can MAC and encrypt them as one payload.
	/// </summary>
	protected internal void  SSL3SendEncryptedHandshake(byte[] Buffer1, int StartIndex1, int Len1, byte[] Buffer2, int StartIndex2, int Len2)
	{
		TElSSLClient __self = this;
		int Len = Len1 + Len2;
		SBUtils.__Global.SBMove(Buffer1, StartIndex1, this.FOutBuffer, 5, Len1);
		SBUtils.__Global.SBMove(Buffer2, StartIndex2, this.FOutBuffer, 5 + Len1, Len2);
		__self.SSL3SendEncrypted(SBSSLCommon.TSSL3ContentType.ctHandshake, Len);
	}

	
	/// <summary>
	/// Processes one received record body of Len bytes, rejecting it after a failed negotiation or
	/// for an unknown content type. Once protection is active (connected, data transfer, or a
	/// secure handshake, which uses the previous suite), the record is decrypted, its MAC and
	/// padding are checked, and it is cut to the bare payload. It is then dispatched by content
	/// type. The server sequence counter advances once per record that reaches dispatch.
	/// </summary>
	protected internal void  SSL3ParseOnRecordLayer(byte[] Buffer, int Len, SBSSLCommon.TSSL3ContentType ContentType)
	{
		TElSSLClient __self = this;
		int PadLen;
		byte[] TmpBuf = null;
		if (FNegotiationFailed || (ContentType == SBSSLCommon.TSSL3ContentType.ctUnknown))
		{
			__self.DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.adHandshakeFailure), true, false);
			this.DoCloseConnection(SBUtils.TSBCloseReason.crError);
			return;
		}
		try
		{
			// A private copy lets decryption and truncation replace the array without touching the
			// caller's Buffer.
			SBUtils.__Global.SetLength(ref TmpBuf, Len);
			SBUtils.__Global.SBMove(Buffer, 0, TmpBuf, 0, Len);
			
			SBSSLCommon.TSBEncryptAlgorithm EncryptAlgorithm;
			int IVSize, DigestSize;
			bool Mac1, Mac2;
			if ((this.FSSL3State == TSSL3State.st3Connected) || (this.FSSL3State == TSSL3State.st3EncryptedDataTransfer)
				|| this.FSecureHandshake)
			{
				Mac2 = true;
				if (this.FSecureHandshake)
				{
					EncryptAlgorithm = this.FSSL3PrevCipherSuite.EncryptAlgorithm;
					IVSize = this.FSSL3PrevCipherSuite.IVSize;
					DigestSize = this.FSSL3PrevCipherSuite.HashSize;
				}
				else
				{
					EncryptAlgorithm = this.FSSL3CurrentCipherSuite.EncryptAlgorithm;
					IVSize = this.FSSL3CurrentCipherSuite.IVSize;
					DigestSize = this.FSSL3CurrentCipherSuite.HashSize;
				}
				
				if (EncryptAlgorithm != SBSSLCommon.TSBEncryptAlgorithm.NONE)
				{
					__self.SSL3DecryptRecord(TmpBuf, ref TmpBuf);
				}
				// Both the MAC check and the padding check are evaluated before either result is
				// acted on, and any failure leads to the same bad_record_mac outcome.
				Mac1 = __self.SSL3VerifyMAC(TmpBuf, ContentType);
				if (IVSize > 0)
				{
					if ((Len > 0) && ((TmpBuf == null ? 0 : TmpBuf.Length) >= Len))
					{
						// The last byte is the padding length and must be at most IVSize - 1.
						PadLen = TmpBuf[Len - 1];
						Mac2 = PadLen <= (IVSize - 1);
					}
					else
					{
						PadLen = 0;
						Mac2 = false;
					}
				}
				else
				{
					// With no IV, -1 cancels the -1 in the length formula below, so only the
					// digest is removed.
					PadLen = - 1;
				}
				// Example: Len 48, a 20-byte MAC and padding byte 3 leave 48 - 20 - 3 - 1 = 24
				// payload bytes. A negative result fails the same way as a bad MAC.
				Len = Len - DigestSize - PadLen - 1;
				if ((!Mac2 || !Mac1) || (Len < 0))
				{
					// Failure sends a fatal alert, reports the error and closes; the early return
					// leaves FSSL3ServerSeqNum unchanged.
					__self.SSL3SendAlert(SBSSLCommon.TSBAlertLevel.alFatal, SBSSLCommon.TSBAlertDescription.adBadRecordMac);
					__self.DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.adBadRecordMac), true, false);
					this.DoCloseConnection(SBUtils.TSBCloseReason.crError);
					return ;
				}
				SBUtils.__Global.SetLength(ref TmpBuf, Len);
			}
			
			switch (ContentType)
			{
				
				case SBSSLCommon.TSSL3ContentType.ctChangeCipherSpec: 
					__self.SSL3ParseOnChangeCipherSpecLayer();
					break;
				
				case SBSSLCommon.TSSL3ContentType.ctHandshake: 
					__self.SSL3ParseOnHandshakeLayer(TmpBuf);
					break;
				
				case SBSSLCommon.TSSL3ContentType.ctApplicationData: 
					__self.SSL3ParseApplicationData(TmpBuf);
					break;

				case SBSSLCommon.TSSL3ContentType.ctAlert: 
					// An alert needs both level and description bytes; a shorter one just closes
					// with an error.
					if ((TmpBuf == null ? 0 : TmpBuf.Length) >= 2)
					{
						// Only a warning-level close_notify counts as a normal close. Any other
						// alert is reported, as fatal when its level byte is 2, and closes with an
						// error.
						if ((TmpBuf[0] == (byte) 1) && (SBSSLCommon.__Global.ConvertSSLError(TmpBuf[1]) == SBSSLCommon.TSBAlertDescription.adCloseNotify))
						{
							this.DoCloseConnection(SBUtils.TSBCloseReason.crClose);
							this.FSessionClosed = true;
						}
						else
						{
							__self.DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.__Global.ConvertSSLError(TmpBuf[1])), TmpBuf[0] == (byte) 2, true);
							this.DoCloseConnection(SBUtils.TSBCloseReason.crError);
						}
					}
					else
					{
						this.DoCloseConnection(SBUtils.TSBCloseReason.crError);
					}
					break;
			}
			// Counted for every dispatched record, including alerts that closed the connection.
			this.FSSL3ServerSeqNum ++;
		}
		finally
		{
			SBUtils.__Global.ReleaseArray(ref TmpBuf);
		}
	}
}

}
