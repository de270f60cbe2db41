/*
 * Implements the client side of the SSL 2.0 handshake and record framing, and sets up the SSL
 * 3.0/TLS state and record layer. Outgoing SSL2 messages are built in the shared FOutBuffer
 * starting at offset 2, so a record header can be written in front of them in place. Incoming SSL2
 * messages are sent to parsers only when FSSL2State allows them. The expected order is: client
 * hello, then client master key, then the server verify answered by client finish, then an
 * optional certificate request, then server finished, which moves the connection to encrypted data
 * transfer. Every record sent increments the client sequence number.
 */
using System;
using SBCryptoProv;
using SBCustomCertStorage;
using SBHashFunction;
using SBPublicKeyCrypto;
using SBRandom;
using SBRDN;
using SBSSLCommon;
using SBSSLConstants;
using SBSymmetricCrypto;
using SBUtils;
using SBX509;

namespace SBSSLClient
{	
  	 /// <summary>
  	 ///<p>
  	 /// Implements a client side of the SSL/TLS protocol.
  	 ///</p>
  	 ///</summary>
   
    public partial class TElSSLClient : TElSSLClass 
    {
		/// <summary>
		/// Routes a decrypted SSL2 handshake message by its first byte, which is the message type.
		/// A message arriving in the wrong state raises an unexpected-message error, and any type
		/// byte not listed here is ignored.
		/// </summary>
		protected internal void SSL2ParseRecord(byte[] Buffer)
		{
  			// Once encrypted data transfer has started, no handshake message is handled here.
  			if (this.FSSL2State != TSSL2State.stEncryptedDataTransfer)
  			{
    			// Type 0 is an error message, 4 server hello, 5 server verify, 6 server finished
    			// and 7 request certificate.
    			switch (Buffer[0])
    			{
    			  	case 0 :
						this.SSL2ParseError(Buffer);
						break;
				  	case 4 :
					    if (this.FSSL2State == TSSL2State.stWaitingServerHello)
					    	this.SSL2ParseServerHello(Buffer);
					    else
   						    this.SSL2Error(TSBAlertDescription.adUnexpectedMessage,false);
					    break;
			  		case 5 :
						if (this.FSSL2State == TSSL2State.stClientFinishedSent || this.FSSL2State == TSSL2State.stRequestCertificate)
						    this.SSL2ParseServerVerify(Buffer);
    					else
   						    this.SSL2Error(TSBAlertDescription.adUnexpectedMessage,false);
					    break;
			  		case 6 :
						if (this.FSSL2State == TSSL2State.stRequestCertificate || this.FSSL2State == TSSL2State.stServerVerified)
						    this.SSL2ParseServerFinished(Buffer);
						else
   						    this.SSL2Error(TSBAlertDescription.adUnexpectedMessage,false);
						break;
			  		case 7 :
						// A certificate request may come after server verify or after an earlier
						// request.
						if (this.FSSL2State == TSSL2State.stServerVerified || this.FSSL2State == TSSL2State.stRequestCertificate)
						    this.SSL2ParseRequestCertificate(Buffer);
						else  if (this.FSSL2State != TSSL2State.stEncryptedDataTransfer)
   						    this.SSL2Error(TSBAlertDescription.adUnexpectedMessage,false);
						break;
				};
			};
		}

		/// <summary>
		/// Finishes the SSL2 handshake: the bytes after the type byte are kept as the session ID,
		/// the state is switched to data transfer, and the open-connection notification is raised.
		/// </summary>
		protected internal void SSL2ParseServerFinished(byte[] Buffer)
		{
			int bufLen = Buffer == null ? 0 : Buffer.Length;
    		if (bufLen > 0)
    		{
				// For a 33-byte message the session ID becomes the 32 bytes after the type byte.
				// An empty or null buffer leaves the stored ID unchanged.
				SBUtils.__Global.SetLength(ref  FSSL2SessionID, bufLen - 1);
      			if (bufLen > 0)
					SBUtils.__Global.SBMove(Buffer, 1, FSSL2SessionID, 0, bufLen - 1);
			};

  			// Setting this state makes SSL2ParseRecord ignore any further handshake messages.
  			FSSL2State = TSSL2State.stEncryptedDataTransfer;
			FActive = true;

			DoOpenConnectionInternal(  );
		}

		/// <summary>
		/// The server must echo the 16-byte challenge sent in the client hello. The message must be
		/// exactly one byte longer than the challenge, and its bytes after the type byte must match
		/// the challenge.
		/// </summary>
		protected internal void SSL2ParseServerVerify(byte[] Buffer)
		{
  			// With a 16-byte challenge, a 17-byte message passes the length test. Any other length
  			// fails the handshake.
  			if (((Buffer == null ? 0 : Buffer.Length) != (FSSL2Challenge == null ? 0 : FSSL2Challenge.Length) + 1))
    			SSL2Error(TSBAlertDescription.adHandshakeFailure,false);
  		else if (!SBUtils.__Global.CompareMem(Buffer,1,FSSL2Challenge,0))
    			SSL2Error(TSBAlertDescription.adHandshakeFailure,false);
  		else  if (!FRenegotiating)
   				 SSL2SendClientFinish();
		}

		/// <summary>
		/// Handles an SSL2 certificate request: it stores the challenge, chooses a client
		/// certificate and replies with a signed client-certificate message.
		/// </summary>
		protected internal void SSL2ParseRequestCertificate(byte[] Buffer)
		{        

			byte[] presKeyBuf = null, certBuf = null;
			int len, presKeyLen, presCertLen;
			TElX509Certificate cert;

			try
			{
			len = Buffer == null ? 0 : Buffer.Length;
			// Byte 1 is the authentication type, and only the value 1 is accepted. Messages
			// shorter than two bytes are rejected as well.
			if (len < 2 || Buffer[1] != 1)
			{
				SSL2Error(TSBAlertDescription.adHandshakeFailure, false);
				return;
			};
			
		    // Everything after the two header bytes is challenge data, which
		    // SSL2SendClientCertificate signs later.
		    SBUtils.__Global.SetLength(ref FSSL2CertificateChallengeData, len - 2);
		 	SBUtils.__Global.SBMove(Buffer, 2, FSSL2CertificateChallengeData, 0, len - 2);
			FCertificateRequestReceived = true;

			FConnectionInfo.ClientAuthRequested = true;

			// A client certificate comes from one of three places, checked in this order: the
			// client certificate storage, the extended certificate-needed event, or the older
			// buffer-based callback.
			if ((FClientCertStorage != null && FClientCertStorage.Count > 0))
			{
			    this.CopyClientCertificates();
			    this.SSL2SendClientCertificate();
			}
			else if (FOnCertificateNeededEx != null)
			{
		    		// RequestCertificateChain is expected to fill FClientCertificates. If it stays
		    		// empty, the connection is closed with a no-certificate error.
		    		this.RequestCertificateChain();  
				if (FClientCertificates.Count <= 0)
				{
		    			this.DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.adNoCertificate), true, false);
		    			DoCloseConnection(SBUtils.TSBCloseReason.crError);
		    			return;
				};

				this.SSL2SendClientCertificate();
			}
			else
			{
				// The callback gets 4096-byte buffers for the certificate and the key. It reports
				// the real lengths through presCertLen and presKeyLen.
				presKeyLen = 4096;
				presCertLen = 4096;
				SBUtils.__Global.SetLength(ref presKeyBuf, presKeyLen);
				SBUtils.__Global.SetLength(ref certBuf, presCertLen);
				this.DoCertificateNeeded(ref certBuf, ref presCertLen, ref presKeyBuf, ref presKeyLen, TClientCertificateType.ccRSA);
				// A length of zero or less from the callback means no certificate was supplied, so
				// the connection fails with bad-certificate.
				if (presKeyLen <= 0 || presCertLen <= 0)
				{
						this.DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.adBadCertificate), true, false);
		    			DoCloseConnection(SBUtils.TSBCloseReason.crError);
		    			return;      
				};

				// The certificate and its private key are loaded from the callback's buffers and
				// added to the client list. SSL2SendClientCertificate uses the first entry of that
				// list.
				cert = new SBX509.TElX509Certificate(null);
				cert.LoadFromBuffer(certBuf);
				cert.LoadKeyFromBuffer(presKeyBuf);
				this.FClientCertificates.Add(cert, true);

				this.SSL2SendClientCertificate();
			}
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref presKeyBuf);
				SBUtils.__Global.ReleaseArray(ref certBuf);
			}
			
		}

		/// <summary>
		/// Sends Size bytes as one encrypted SSL2 record: the MAC is first, then the data padded to
		/// the cipher block size, and both are encrypted with FOutputCrypto.
		/// </summary>
		protected internal void SSL2SendEncrypted(byte[] Buffer, int StartIndex, int Size)
		{
            int DataLen;
			byte[] plainBuf = null;
			uint padding;
			byte[] mac = null;
			byte[] outBuf = null;

			try
			{
  			// For a block cipher, padding always brings the total to a multiple of the block size.
  			// With block size 8, Size 13 gives 3 bytes of padding (16 in total), and Size 16 gives
  			// a full 8-byte block.
  			if (FOutputCrypto.IsStreamCipher)
    			padding = 0;
  			else
    			padding = (uint)(FOutputCrypto.BlockSize - Size % FOutputCrypto.BlockSize);

			SBUtils.__Global.SetLength(ref plainBuf, Size + (int)padding);
			SBUtils.__Global.SBMove(Buffer, StartIndex, plainBuf, 0, Size);
			// The padding bytes are filled with random data after the payload.
			SBRandom.__Global.SBRndGenerate(plainBuf, Size, (int)padding);

			Size += (int)padding;

			// The MAC buffer starts at 16 bytes. DataLen is then taken from the actual MAC length
			// that SSL2CalcMACData produces.
			DataLen = 16;
			SBUtils.__Global.SetLength(ref mac, 16);
			// The MAC covers the padded plaintext and uses the client sequence number, so it must
			// be computed before the record send increments that number.
			this.SSL2CalcMACData(plainBuf, 0, Size, TSSL2SequenceNumberOwner.snClient, ref mac);
			DataLen = mac == null ? 0 : mac.Length;

			SBUtils.__Global.SetLength(ref outBuf, DataLen + Size);
		    // The MAC and then the data are encrypted into one output buffer. DataLen and Size
		    // receive the lengths actually written, and the slices below are cut at those lengths.
		    FOutputCrypto.EncryptUpdate(mac, 0, DataLen, ref outBuf, 0, ref DataLen);
		    FOutputCrypto.EncryptUpdate(plainBuf, 0, Size, ref outBuf, DataLen, ref Size);
  			// Padded records need the three-byte header form, which carries the padding count.
  			// Unpadded records use the two-byte form.
  			if (padding != 0)
    			SSL2SendOnRecordLayer(SBUtils.__Global.CloneArray(outBuf, 0, DataLen),SBUtils.__Global.CloneArray(outBuf, DataLen, Size), SBUtils.__Global.EmptyArray(), (byte)padding);
  			else
    			SSL2SendOnRecordLayer(
    				SBUtils.__Global.CloneArray(outBuf, 0, DataLen),
    				SBUtils.__Global.CloneArray(outBuf, DataLen, Size)
    				);
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref plainBuf);
				SBUtils.__Global.ReleaseArray(ref mac);
				SBUtils.__Global.ReleaseArray(ref outBuf);
			}
		}

		/// <summary>
		/// Sends an SSL2 record with a two-byte header, the form without padding. The header's top
		/// bit is set, and the other 15 bits hold the total length.
		/// </summary>
		protected internal void SSL2SendOnRecordLayer(byte[] Buffer1, byte[] Buffer2)
		{
  			byte[] lenBuf = null;
			try
			{
  				int totalLen = (Buffer1 == null ? 0 : Buffer1.Length) + (Buffer2 == null ? 0 : Buffer2.Length);
  				FSSL2ClientSequenceNumber++;
				SBUtils.__Global.SetLength(ref lenBuf, 2);
  				// For a total of 300 bytes the header is 0x81 0x2C. Lengths above 32767 lose their
  				// top bit.
  				lenBuf[0] = (byte)((totalLen >> 8) & 0x7F | 0x80);
  				lenBuf[1] = (byte)(totalLen & 0xFF);
				DoSend(lenBuf);
  				DoSend(Buffer1);
  				DoSend(Buffer2);
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref lenBuf);
			}
		}

		/// <summary>
		/// Sends an SSL2 record with the three-byte header. The top bit of the first byte is clear,
		/// and the third byte is the padding count. Null arguments, or arguments that are not byte
		/// arrays, add nothing to the length.
		/// </summary>
		protected internal void SSL2SendOnRecordLayer(object Buffer1, object Buffer2, object Buffer3, byte Padding)
		{
  			byte[] lenBuf = null;
			try
			{
  				int totalLen = 0;
  				if (Buffer1 != null)
    				totalLen = totalLen + (Buffer1 is byte[] ? ((byte[])Buffer1).Length : 0);
  				if (Buffer2 != null)
    				totalLen = totalLen + (Buffer2 is byte[] ? ((byte[])Buffer2).Length : 0);
  				if (Buffer3 != null)
    				totalLen = totalLen + (Buffer3 is byte[] ? ((byte[])Buffer3).Length : 0);
  				FSSL2ClientSequenceNumber++;
				SBUtils.__Global.SetLength(ref lenBuf, 3);
  				// The top bit is masked off here, which is what marks the three-byte form to the
  				// receiver.
  				lenBuf[0] = (byte)((totalLen >> 8) & 0x7F);
  				lenBuf[1] = (byte)(totalLen & 0xFF);
  				lenBuf[2] = Padding;
  				DoSend(lenBuf);
  				if (Buffer1 != null)
    				DoSend(Buffer1 as byte[]);
  				if (Buffer2 != null)
    				DoSend(Buffer2 as byte[]);
  				if (Buffer3 != null)
    				DoSend(Buffer3 as byte[]);
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref lenBuf);
			}
		}

		/// <summary>
		/// Sends a plaintext SSL2 record whose body is already in FOutBuffer from offset 2. Size is
		/// the body length, and the two-byte header is written at offsets 0 and 1.
		/// </summary>
		protected internal void SSL2SendOnRecordLayer(int Size)
		{
  			FOutBuffer[0] = (byte)(0x80 | ((Size >> 8) & 0x7F));
  			FOutBuffer[1] = (byte)(Size & 0xFF);
  			FSSL2ClientSequenceNumber++;
  			DoSend(FOutBuffer, 0, Size+2);
		}

		/// <summary>
		/// Builds the client-finished message (type 3 followed by the connection ID) at the start
		/// of FOutBuffer and sends it encrypted. The state is set first so that a later server
		/// verify or certificate request is accepted.
		/// </summary>
		protected internal void SSL2SendClientFinish()
		{
  			this.FSSL2State = TSSL2State.stClientFinishedSent;
  			FOutBuffer[0] = 3;
  			SBUtils.__Global.SBMove(FSSL2ConnectionID, 0, FOutBuffer, 1, FSSL2ConnectionID == null ? 0 : FSSL2ConnectionID.Length);
  			SSL2SendEncrypted(FOutBuffer, 0, (FSSL2ConnectionID == null ? 0 : FSSL2ConnectionID.Length) + 1);
		}

		/// <summary>
		/// Builds and sends the SSL2 client hello in FOutBuffer: type 1 and version 0x0002, then
		/// the lengths of the cipher specs, session ID and challenge, then the specs, the session
		/// ID and a new 16-byte challenge.
		/// </summary>
		protected internal void SSL2SendClientHello()
		{
  			int sessionLen;

  			FOutBuffer[2] = 1;
  			FOutBuffer[3] = 0;
 			FOutBuffer[4] = 2;
  			// Each cipher spec takes three bytes, so four suites give a cipher-spec length of 12.
  			int itrCipher = (FSSL2ClientCipherSuites == null ? 0 : FSSL2ClientCipherSuites.Length)*3;
  			FOutBuffer[5] = (byte)((itrCipher >> 8) & 0xFF);
  			FOutBuffer[6] = (byte)((itrCipher) & 0xFF);
  			// A session ID is offered only when renegotiating, to resume the stored session.
  			// Otherwise its length field is zero.
  			if (FRenegotiating)
  			{
    			sessionLen = FSSL2SessionID == null ? 0 : FSSL2SessionID.Length;
    			FOutBuffer[7] = (byte)((sessionLen >> 8) & 0xFF);
    			FOutBuffer[8] = (byte)(sessionLen & 0xFF);
  			}
  			else
  			{
    			sessionLen = 0;
    			FOutBuffer[7] = 0;
    			FOutBuffer[8] = 0;
  			} 
            
			// The challenge length is fixed at 16 bytes.
			FOutBuffer[9] = 0;
  			FOutBuffer[10] = 0x10;


  			for (int i = 0; i < (FSSL2ClientCipherSuites == null ? 0 : FSSL2ClientCipherSuites.Length); i++)
  			{
			  FOutBuffer[i * 3 + 11] = FSSL2ClientCipherSuites[i].First;
			  FOutBuffer[i * 3 + 12] = FSSL2ClientCipherSuites[i].Second;
			  FOutBuffer[i * 3 + 13] = FSSL2ClientCipherSuites[i].Third;
  			}

  			if (FRenegotiating)
  			{
    			for (int i = 0; i < sessionLen; i++)
      				FOutBuffer[itrCipher + 11 + i] = FSSL2SessionID[i];
  			}

			// The challenge is stored in FSSL2Challenge because SSL2ParseServerVerify compares the
			// server's echo against it.
			SBUtils.__Global.SetLength(ref FSSL2Challenge, 0x10);
  			for (int counter = 1; counter <= 0x10; counter++)
    			FSSL2Challenge[counter - 1 + 0] = (byte)SBRandom.__Global.SBRndGenerate(0x100);

    		SBUtils.__Global.SBMove(FSSL2Challenge, 0, FOutBuffer, itrCipher + 11 + sessionLen, 0x10);

  			FSSL2State = TSSL2State.stClientHelloSent;
  			// The body is 9 header bytes, the specs, the session ID and 16 challenge bytes. With 4
  			// suites and no session that is 12 + 25 = 37 bytes, sent after the two-byte record
  			// header.
  			SSL2SendOnRecordLayer(itrCipher + 25 + sessionLen);
		}

		/// <summary>
		/// Creates a random master key sized for the chosen cipher, derives the session keys,
		/// RSA-encrypts the secret part under the server key and sends the client-master-key
		/// message.
		/// </summary>
		protected internal void SSL2SendClientMasterKey()
		{
			int encArgSize, encKeyOffset, encKeySize, bufLen;

			byte[] buffer = null; 

			try
			{
  			// RC4, RC2 and IDEA use 16-byte master keys, DES uses 8 and 3DES uses 24. For any
  			// other algorithm the key keeps its previous length.
  			if (FSSL2CurrentCipherSuite.EncryptAlgorithm == TSSL2EncryptAlgorithm.ea_CIPHER_RC4 
				|| FSSL2CurrentCipherSuite.EncryptAlgorithm == TSSL2EncryptAlgorithm.ea_CIPHER_RC2
				|| FSSL2CurrentCipherSuite.EncryptAlgorithm == TSSL2EncryptAlgorithm.ea_CIPHER_IDEA) 
				    SBUtils.__Global.SetLength(ref FSSL2MasterKey, 0x10);
  			else if (FSSL2CurrentCipherSuite.EncryptAlgorithm == TSSL2EncryptAlgorithm.ea_CIPHER_DES)
    				SBUtils.__Global.SetLength(ref FSSL2MasterKey, 8);
  			else if (FSSL2CurrentCipherSuite.EncryptAlgorithm == TSSL2EncryptAlgorithm.ea_CIPHER_3DES)
    				SBUtils.__Global.SetLength(ref FSSL2MasterKey, 0x18);

  			// Each key byte is one plus a random value, which avoids zero bytes when the generator
  			// returns values from zero upward.
  			for (int counter = 1; counter <= (FSSL2MasterKey == null ? 0 : FSSL2MasterKey.Length); counter++)
    			FSSL2MasterKey[counter - 1 + 0] = (byte)(1 + SBRandom.__Global.SBRndGenerate(0xFE));

  			try
  			{
    			// Keys are derived before the master key is sent. A failure here sends a
    			// handshake-failure alert and closes the connection.
    			this.SSL2GenerateKeys();
  			}
  			catch (Exception E)
  			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) throw;
    			this.SSL2SendAlert(SBSSLCommon.TSBAlertDescription.adHandshakeFailure);
    			DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.adHandshakeFailure), true, false);
    			DoCloseConnection(SBUtils.TSBCloseReason.crError);
    			return;
  			}

  			// For exportable suites only the last 5 bytes of the master key are encrypted and 11
  			// bytes are sent in the clear. With a 16-byte key, encKeyOffset is 11.
  			if (FSSL2CurrentCipherSuite.Exportable)
  			{
    			encArgSize = 0xB;
    			encKeyOffset = (FSSL2MasterKey == null ? 0 : FSSL2MasterKey.Length) - 4 - 1;
    			encKeySize = 0x5;
			}
  			else
  			{
    			encArgSize = 0;
    			encKeyOffset = 0;
    			encKeySize = FSSL2MasterKey == null ? 0 : FSSL2MasterKey.Length;
  			}

  			try
  			{
  			 	TElRSAPublicKeyCrypto rsa = new TElRSAPublicKeyCrypto((TElCustomCryptoProvider)null);
  			 	try
  			 	{
  			 		rsa.KeyMaterial = this.FRSAParams;
  			 		rsa.CryptoType = TSBRSAPublicKeyCryptoType.rsapktPKCS1;
  					// The first Encrypt call, with an empty buffer and bufLen 0, reports the size
  					// it needs. After the buffer is resized, the second call writes the ciphertext
  					// and its final length.
  					bufLen = 0;
  			 		rsa.Encrypt(FSSL2MasterKey, encKeyOffset, encKeySize, ref buffer, 0, ref bufLen);
  			 		SBUtils.__Global.SetLength(ref buffer, bufLen);
  			 		rsa.Encrypt(FSSL2MasterKey, encKeyOffset, encKeySize, ref buffer, 0, ref bufLen);
  			 	}
  			 	finally
  			 	{
  			 		object rsaObj = rsa;
   					SBUtils.__Global.FreeAndNil(ref rsaObj);
  			 	}
			}
  			catch (Exception E)
  			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) throw;
    			this.SSL2SendAlert(SBSSLCommon.TSBAlertDescription.adHandshakeFailure);
    			this.DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.adHandshakeFailure),true,false);
    			this.DoCloseConnection(SBUtils.TSBCloseReason.crError);
    			return;
  			} 
				
  			// The message is type 2, then the first cipher spec offered by the server, then the
  			// lengths of the clear key, the encrypted key and the IV. The data follows from offset
  			// 12.
  			FOutBuffer[2] = 2;
  			FOutBuffer[3] = FSSL2ServerCipherSuites[0].First;
  			FOutBuffer[4] = FSSL2ServerCipherSuites[0].Second;
  			FOutBuffer[5] = FSSL2ServerCipherSuites[0].Third;
  			FOutBuffer[6] = (byte)((encArgSize >> 8) & 0xFF);
  			FOutBuffer[7] = (byte)(encArgSize & 0xFF);
  			FOutBuffer[8] = (byte)((bufLen >> 8) & 0xFF);
  			FOutBuffer[9] = (byte)(bufLen & 0xFF);

  			// Block ciphers send an 8-byte IV, and RC4 sends none.
  			int ivSize = FSSL2CurrentCipherSuite.EncryptAlgorithm == TSSL2EncryptAlgorithm.ea_CIPHER_RC2 || FSSL2CurrentCipherSuite.EncryptAlgorithm == TSSL2EncryptAlgorithm.ea_CIPHER_IDEA 
  				|| FSSL2CurrentCipherSuite.EncryptAlgorithm == TSSL2EncryptAlgorithm.ea_CIPHER_3DES
  				|| FSSL2CurrentCipherSuite.EncryptAlgorithm == TSSL2EncryptAlgorithm.ea_CIPHER_DES ? 8 : FSSL2CurrentCipherSuite.EncryptAlgorithm == TSSL2EncryptAlgorithm.ea_CIPHER_RC4 ? 0 : 0;
  			FOutBuffer[10] = (byte)((ivSize >> 8) & 0xFF);
  			FOutBuffer[11] = (byte)(ivSize & 0xFF);

  			// The clear part of an exportable key is the leading encArgSize bytes of the master
  			// key.
  			SBUtils.__Global.SBMove(FSSL2MasterKey, 0, FOutBuffer, 12, encArgSize);
  			int keyIter = encArgSize + 12;

  			SBUtils.__Global.SBMove(buffer, 0, FOutBuffer, keyIter, bufLen);
  			keyIter += bufLen;

  			if (ivSize > 0)
    			SBUtils.__Global.SBMove(FSSL2InitVector, 0, FOutBuffer, bufLen + encArgSize + 12, ivSize);

  			FSSL2State = TSSL2State.stClientMasterKeySent;
  			// keyIter is the offset where the IV starts. The body length is that offset minus the
  			// two header bytes, plus the IV size.
  			SSL2SendOnRecordLayer(keyIter - 2 + ivSize);
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref buffer);
			}
		}

		/// <summary>
		/// Sends the SSL2 client-certificate message: the first client certificate plus an RSA
		/// signature over the hash of the session keys, the server's challenge data and the server
		/// certificate. The message is sent encrypted.
		/// </summary>
		protected internal void SSL2SendClientCertificate()
		{           
  			int keyLen = 0;
  			int size;
  			byte[] buf = null, buf2 = null; 
			byte[] sig = null;
			try
			{
  			// The signed data is the client read key, then the client write key, then the
  			// challenge data, then the server certificate. Both sides must use this order for the
  			// signature to verify.
  			buf = SBUtils.__Global.SBConcatArrays(FSSL2ClientReadKey, FSSL2ClientWriteKey);

  			keyLen = buf == null ? 0 : buf.Length;

  			SBUtils.__Global.SetLength(ref buf, keyLen + (FSSL2CertificateChallengeData == null ? 0 : FSSL2CertificateChallengeData.Length) + (FSSL2ServerCertificate == null ? 0 : FSSL2ServerCertificate.Length));
  			SBUtils.__Global.SBMove(FSSL2CertificateChallengeData, 0, buf, keyLen + 0, FSSL2CertificateChallengeData == null ? 0 : FSSL2CertificateChallengeData.Length);
  			SBUtils.__Global.SBMove(FSSL2ServerCertificate, 0, buf, keyLen + (FSSL2CertificateChallengeData == null ? 0 : FSSL2CertificateChallengeData.Length) + 0, FSSL2ServerCertificate == null ? 0 : FSSL2ServerCertificate.Length);

  			object disposable;
  			TElHashFunction hash = new TElHashFunction(28930, (TElCustomCryptoProvider)null);
  			try
  			{
    			hash.Update(buf, 0, buf == null ? 0 : buf.Length);
    			// The digest becomes the input to the signature. The signer is configured to treat
    			// its input as a hash and to add the algorithm prefix.
    			buf2 = hash.Finish();
  			}
  			finally
  			{
  				disposable = hash;
  				SBUtils.__Global.FreeAndNil(ref disposable);
  			}

  			TElX509Certificate cert = FClientCertificates[0];

				int sigLen = 0;
				try
				{
					TElRSAKeyMaterial keyMaterial = new TElRSAKeyMaterial();
					try
					{
						keyMaterial.Assign(cert.KeyMaterial);

						TElRSAPublicKeyCrypto rsa = new TElRSAPublicKeyCrypto(SBConstants.__Global.SB_OID_MD5_RSAENCRYPTION, (TElCustomCryptoProvider)null);
						try
						{
							rsa.KeyMaterial = keyMaterial;
							rsa.InputIsHash = true;
							rsa.UseAlgorithmPrefix = true;
							rsa.CryptoType = TSBRSAPublicKeyCryptoType.rsapktPKCS1;
							
							// Local signing is used unless both a remote certificate index and the
							// remote-sign handler are set.
							if (this.FRemoteSigningParams.CertificateIndex < 0 || this.FOnRemoteSign == null)
							{
								sigLen = 0;
								// As with encryption, the first call finds the signature size and
								// the second writes the signature. The trailing SetLength trims
								// the buffer to the real length.
								rsa.SignDetached(buf2, 0, buf2 == null ? 0 : buf2.Length, ref sig, 0, ref sigLen);
								SBUtils.__Global.SetLength(ref  sig, sigLen);
								rsa.SignDetached(buf2, 0, buf2 == null ? 0 : buf2.Length, ref sig, 0, ref sigLen);
								SBUtils.__Global.SetLength(ref  sig, sigLen);
							}
							else
							{
								sig = SignRemote(keyMaterial, rsa, buf2);
								// A remotely produced signature longer than 8064 bytes is rejected
								// with an internal exception.
								if ((sig == null ? 0 : sig.Length) > 8064)
									this.RaiseInternalException();  

								sigLen = sig == null ? 0 : sig.Length;
							}
						}
						finally
						{
							disposable = rsa;
							SBUtils.__Global.FreeAndNil(ref disposable);
						}
					}
					finally
					{
						disposable = keyMaterial;
						SBUtils.__Global.FreeAndNil(ref disposable);
					}
				}
				catch (Exception E)
				{
					if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) throw;
					sigLen = 0;
				}

  			long certLen = cert.CertificateSize;

  			// The certificate is cut short if needed so that the certificate and signature
  			// together fit within 65530 bytes.
  			size = (int)SBUtils.__Global.Min(certLen, 65530 - (sig == null ? 0 : sig.Length));
  			// The message header is type 8, certificate type 1, then the 16-bit certificate and
  			// signature lengths.
  			FOutBuffer[0] = 8;
  			FOutBuffer[1] = 1;
  			FOutBuffer[2] = (byte)(size >> 8);
  			FOutBuffer[3] = (byte)(size & 0xFF);
  			FOutBuffer[4] = (byte)(sigLen >> 8);
  			FOutBuffer[5] = (byte)(sigLen & 0xFF);
  			SBUtils.__Global.SBMove(cert.CertificateBinary, 0, FOutBuffer, 6, size);
  			SBUtils.__Global.SBMove(sig, 0, FOutBuffer, 6 + size, sig == null ? 0 : sig.Length);
  			SSL2SendEncrypted(FOutBuffer, 0, 6 + size + (sig == null ? 0 : sig.Length));
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref buf);
				SBUtils.__Global.ReleaseArray(ref buf2);
				SBUtils.__Global.ReleaseArray(ref sig);
			}
		}		

		/// <summary>
		/// Sends an SSL2 error message (type 0 followed by one code byte), mapping SSL3/TLS alert
		/// descriptions to SSL2 error codes. Unmapped alerts send code 0.
		/// </summary>
		protected internal void SSL2SendAlert(SBSSLCommon.TSBAlertDescription AlertDescription)
		{
			byte[] buf = new byte[2];
  			buf[0] = 0;
  			switch (AlertDescription)
  			{
    			case SBSSLCommon.TSBAlertDescription.adUnexpectedMessage:
    			case SBSSLCommon.TSBAlertDescription.adBadRecordMac:
    			case SBSSLCommon.TSBAlertDescription.adDecryptionFailed:
    			case SBSSLCommon.TSBAlertDescription.adHandshakeFailure:
      			buf[1] = 1;
      			break;
    			case SBSSLCommon.TSBAlertDescription.adNoCertificate:
      			buf[1] = 2;
      			break;
    			case SBSSLCommon.TSBAlertDescription.adBadCertificate:
    			case SBSSLCommon.TSBAlertDescription.adCertificateExpired:
    			case SBSSLCommon.TSBAlertDescription.adCertificateUnknown:
      			buf[1] = 4;
      			break;
				case SBSSLCommon.TSBAlertDescription.adUnsupportedCertificate:
					buf[1] = 6;
					break;
				case SBSSLCommon.TSBAlertDescription.adInsufficientSecurity:
					buf[1] = 71;
					break;
				default:
					buf[1] = 0;
					break;
  			};

  			// After the handshake completes, alerts must be encrypted like other data. Before that
  			// they go out as plain two-byte-header records.
  			if (FSSL2State == TSSL2State.stEncryptedDataTransfer)
    			SSL2SendEncrypted(buf, 0, 2);
  			else
    			SSL2SendOnRecordLayer(buf, SBUtils.__Global.EmptyArray());
		}		

		/// <summary>
		/// Prepares the client for SSL 3.0 or TLS: it loads the cipher suites, clears the handshake
		/// buffers and sequence numbers, and expects a record header as the first input.
		/// </summary>
		protected internal void SSL3Init()
		{
			SBSSLConstants.TSSLVersion version = new SBSSLConstants.TSSLVersion();
			version.Major = 3;
			version.Minor = 0;
			FSSLVersion = version;
			SSL3GetCipherSuites();

			// Bit 4 of FVersions enables TLS 1, which adds its cipher suites to the SSL3 ones.
			if ((this.FVersions & 4) == 4)
				TLS1GetCipherSuites();

			FSSL3State = TSSL3State.st3Alone;
			FTLS1State = TSSL3State.st3Alone;
			FSSL3ClientSeqNum = 0;
			FSSL3ServerSeqNum = 0;
			FByteHandshakeBufferIndex = 0;
			FHandshakeBufferToSecretIndex = 0;
			FHandshakeBufferCHSHIndex = 0;
			FByteBufferIndex = 0;
			// Every SSL3/TLS record starts with a 5-byte header, so reading begins by collecting
			// those five bytes.
			FByteBufferNeeded = 5;
			FSSL3ReceiveState = SBSSLCommon.TSBReceiveState.rsRecordHeaderWanted;
			
			this.FVersion = 2;
			FKeyAvailable = false;
		}

		/// <summary>
		/// Closing sends a warning-level close-notify alert after marking the session closed.
		/// </summary>
		protected internal void SSL3DeInit()
		{
  			FSessionClosed = true;
  			SSL3SendAlert(TSBAlertLevel.alWarning,TSBAlertDescription.adCloseNotify);
		}

		/// <summary>
		/// When TLS 1 is enabled, the TLS-capable hello is sent. Otherwise a plain SSL 3.0 hello is
		/// sent.
		/// </summary>
		protected internal void SSL3Negotiate()
		{
			if ((this.FVersions & 4) == 4)
				SSL3TLS1SendClientHello();
			else 
				SSL3SendClientHello();
		}

		/// <summary>
		/// Sends Len bytes as one plaintext SSL3 record. The payload is copied into FOutBuffer
		/// after a 5-byte header made of the content type, version bytes 3.0 and a 16-bit length.
		/// </summary>
		protected internal void SSL3SendOnRecordLayer(SBSSLCommon.TSSL3ContentType ContentType,
  			byte[] Buffer, int StartIndex, int Len)

		{
			SBUtils.__Global.SBMove(Buffer,StartIndex,FOutBuffer,5,Len);
  			// The content-type enum is mapped to its wire byte through the SSL3ContentTypes table.
  			FOutBuffer[0] = __Global.SSL3ContentTypes[(int)ContentType ];
  			FOutBuffer[1] = 3;
  			FOutBuffer[2] = 0;
  			FOutBuffer[3] = (byte)((Len >> 8) & 0xFF);
  			FOutBuffer[4] = (byte)(Len & 0xFF);
  			DoSend(FOutBuffer,0,Len+5);
  			// The client sequence number counts sent records and goes up by one for each call.
  			FSSL3ClientSeqNum = FSSL3ClientSeqNum + 1;
		}
    }
}
