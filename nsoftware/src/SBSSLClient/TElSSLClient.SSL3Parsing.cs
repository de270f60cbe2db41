/*
 * Client-side SSL 3.0 handshake parsing and record protection for TElSSLClient. Each SSL3Parse*
 * method handles one server handshake message. It checks the message layout and on failure sends a
 * fatal alert, reports the error and closes the connection. On success it records negotiated
 * values (server random, session ID, cipher suite) and advances FSSL3State.
 * SSL3ParseServerHelloDone and SSL3ParseServerFinished drive the client's reply messages in a
 * fixed order. SSL3VerifyMAC and SSL3CalculateMACData build the SSL 3.0 MAC over the MAC secrets
 * and sequence numbers. They use FSSL3PrevCipherSuite instead of the current suite while
 * FSecureHandshake is set, meaning a handshake runs inside an already protected connection.
 */
using System;
using SBUtils;
using SBConstants;
using SBCustomCertStorage;
using SBX509;
using SBRDN;
using SBHashFunction;
using SBMessages;
using SBBinaryTreeWalker;
using SBStrUtils;
using System.Resources;
using System.Text;
using SBTripleDES;
using SBRC4;
using SBRC2;
using SBBlowfish;
using SBIDEA;
using SBMD2;
using SBMD4;
using SBHMAC;
using SBRSA;
using SBDH;
using SBPEM;
using SBASN1;
using SBBinaryConversion;
using SBPGPKeys;
using SBDSA;
using SBOID;
using SBAES;
using SBSymmetricCrypto;
using SBSessionPool;
using SBSSLCommon;
using SBPKCS12;
using SBRandom;
using SBGOSTCommon;
using SBPKCS8;
using SBConfiguration;
using SBSSLPSKStorage;
using SBSharedResource;
using SBCRLStorage;
using SBSHA;
using SBServerTypes;
using SBCollKeyValuePair;
using SBResolverTypes;
using SBSNMPResolver;
using System.Security.Cryptography;
using SBInternationalUtils;
using SBHTTPConnectionTypes;
using SBWinsock;


namespace SBSSLClient
{
	public partial class  TElSSLClient  : SBSSLCommon.TElSSLClass 
	{
		
		/// <summary>
		/// Expected layout: version (2 bytes), server random (32), session ID length (1), session
		/// ID (0..32), cipher suite (2). Bytes after the cipher suite are never read here.
		/// </summary>
		protected internal void SSL3ParseServerHello(byte[] Buffer)
		{
			int NewSessionLength;
			if ((Buffer != null?((Array)Buffer).Length : (int)(0)) < 2)
			{
				this.SSL3SendAlert(SBSSLCommon.TSBAlertLevel.alFatal, SBSSLCommon.TSBAlertDescription.adIllegalParameter);
				this.DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.adIllegalParameter), true, false);
				this.DoCloseConnection(SBUtils.TSBCloseReason.crError);
				return;
			}
			// A version of 2.0 gets its own insufficient-security alert. Every other version
			// except 3.0 is rejected as an illegal parameter below.
			if (((Buffer[0] == 2) && (Buffer[1] == ((byte)(0)))))
			{
				this.SSL3SendAlert(SBSSLCommon.TSBAlertLevel.alFatal, SBSSLCommon.TSBAlertDescription.adInsufficientSecurity);
				this.DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.adInsufficientSecurity), true, false);
				this.DoCloseConnection(SBUtils.TSBCloseReason.crError);
				return;
			}
			if ((((Buffer[0] != 3) || (Buffer[1] != ((byte)(0))))))
			{
				this.SSL3SendAlert(SBSSLCommon.TSBAlertLevel.alFatal, SBSSLCommon.TSBAlertDescription.adIllegalParameter);
				this.DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.adIllegalParameter), true, false);
				this.DoCloseConnection(SBUtils.TSBCloseReason.crError);
				return;
			}
			FVersion = 2;
			// 35 bytes covers version, random and the session ID length byte. The variable-length
			// part is checked once that length is known.
			if ((Buffer != null?((Array)Buffer).Length : (int)(0)) < 35)
			{
				this.SSL3SendAlert(SBSSLCommon.TSBAlertLevel.alFatal, SBSSLCommon.TSBAlertDescription.adIllegalParameter);
				this.DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.adIllegalParameter), true, false);
				this.DoCloseConnection(SBUtils.TSBCloseReason.crError);
				return;
			}
			SBUtils.__Global.SBMove(Buffer, 2, this.FSSL3ServerRandom, 0, 32);
			NewSessionLength = Buffer[34];
			// For example, a 32-byte session ID needs at least 35 + 32 + 2 = 69 bytes so that both
			// cipher suite bytes at 67 and 68 are in range.
			if (((NewSessionLength > 32) || (37 + NewSessionLength > (Buffer != null?((Array)Buffer).Length : (int)(0)))))
			{
				this.SSL3SendAlert(SBSSLCommon.TSBAlertLevel.alFatal, SBSSLCommon.TSBAlertDescription.adIllegalParameter);
				this.DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.adIllegalParameter), true, false);
				this.DoCloseConnection(SBUtils.TSBCloseReason.crError);
				return;
			}
			// When a renegotiation gets back a different session ID, the renegotiating flag and
			// FKeyAvailable are both cleared. A matching ID keeps FRenegotiating set, and
			// SSL3ParseServerFinished later relies on it.
			if ((FRenegotiating && (!SBUtils.__Global.CompareMem(this.FSSL3SessionID, 0, Buffer, 35, NewSessionLength))))
			{
				this.FRenegotiating = false;
				this.FKeyAvailable = false;
			}
			// The stored session ID is replaced, not appended, so a shorter or empty ID from the
			// server shrinks it.
			SBUtils.__Global.SetLength(ref this.FSSL3SessionID,(NewSessionLength));
			SBUtils.__Global.SBMove(Buffer, 35, this.FSSL3SessionID, 0, NewSessionLength);
			FSSL3CurrentCipherSuite.First = Buffer[35 + NewSessionLength];
			FSSL3CurrentCipherSuite.Second = Buffer[36 + NewSessionLength];
			// This fills in the suite details from the two bytes. The indexer then decides whether
			// that suite is enabled on this client, and a suite the client does not allow is
			// fatal.
			this.SSL3GetCipherSuite(FSSL3CurrentCipherSuite.First, FSSL3CurrentCipherSuite.Second);
			if (!this[FSSL3CurrentCipherSuite.Index])
			{
				this.SSL3SendAlert(SBSSLCommon.TSBAlertLevel.alFatal, SBSSLCommon.TSBAlertDescription.adIllegalParameter);
				this.DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.adIllegalParameter), true, false);
				this.DoCloseConnection(SBUtils.TSBCloseReason.crError);
				return;
			}
			FSSL3State = TSSL3State.st3ServerHelloReceived;
		}
		
		/// <summary>
		/// Layout: one length byte, that many certificate-type bytes, then the acceptable CA list,
		/// which goes to ProcessAcceptableCAs. The client certificate comes from the first source
		/// that applies: FClientCertStorage, then the OnCertificateNeededEx chain request, then
		/// DoCertificateNeeded.
		/// </summary>
		protected internal void SSL3ParseCertificateRequest(byte[] Buffer)
		{
			int i;
			int CertificateTypesLength, CertificateTypesOffset;
			TClientCertificateType CertificateType;
			i = 0;
			// Short-circuit order matters: the first test guarantees that Buffer[0] exists before
			// it is used in the second.
			if ((((Buffer != null?((Array)Buffer).Length : (int)(0)) < 1) || ((Buffer != null?((Array)Buffer).Length : (int)(0)) < Buffer[0] + 1)))
			{
				this.SSLSendAlert(SBSSLCommon.TSBAlertLevel.alFatal, SBSSLCommon.TSBAlertDescription.adHandshakeFailure);
				this.DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.adHandshakeFailure), true, false);
				this.DoCloseConnection(SBUtils.TSBCloseReason.crError);
				return;
			}
			CertificateTypesLength = Buffer[0];
			i += Buffer[0] + 1;
			CertificateTypesOffset = 1;
			if (!this.ProcessAcceptableCAs(Buffer, i, (Buffer != null?((Array)Buffer).Length : (int)(0)) - (int)(i)))
			{
				this.SSLSendAlert(SBSSLCommon.TSBAlertLevel.alFatal, SBSSLCommon.TSBAlertDescription.adHandshakeFailure);
				this.DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.adHandshakeFailure), true, false);
				this.DoCloseConnection(SBUtils.TSBCloseReason.crError);
				return;
			}
			FCertificateRequestReceived = true;
			FConnectionInfo.ClientAuthRequested = true;
			// A non-empty client certificate storage takes priority; the certificate types the
			// server listed are then never examined.
			if (((FClientCertStorage != null) && FClientCertStorage.Count > 0))
			{
				this.CopyClientCertificates();
				return;
			}
			if (FOnCertificateNeededEx != null)
			{
				this.RequestCertificateChain();
				return;
			}
			// Only the last listed type decides the result, and codes other than 1 to 4 count as
			// RSA. An empty type list leaves RSA.
			CertificateType = TClientCertificateType.ccRSA;
			for (i = 0; i <= CertificateTypesLength - 1; i++)
			{
				switch (Buffer[CertificateTypesOffset + i])
				{
					case 1:
						CertificateType = TClientCertificateType.ccRSA;
						break;
					case 2:
						CertificateType = TClientCertificateType.ccDSS;
						break;
					case 3:
						CertificateType = TClientCertificateType.ccRSADH;
						break;
					case 4:
						CertificateType = TClientCertificateType.ccDSSDH;
						break;
					default:
						CertificateType = TClientCertificateType.ccRSA;
						break;
				}
			}
			// Each length starts as the 4096-byte capacity of its buffer. The callback reports
			// through it how many bytes it filled, and zero means no certificate.
			int CertLength = 4096;
			int KeyLength = 4096;
			byte[] CertBuffer = null;
			byte[] KeyBuffer = null;
			SBUtils.__Global.SetLength(ref CertBuffer, 4096);
			SBUtils.__Global.SetLength(ref KeyBuffer, 4096);
			try
			{
				this.DoCertificateNeeded(ref CertBuffer, ref CertLength, ref KeyBuffer, ref KeyLength,
				                         CertificateType);
				if (CertLength > 0)
				{
					// A certificate returned without a key is treated as a bad certificate, and
					// the connection is closed.
					if (KeyLength <= 0)
					{
						this.DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.
						                                                                     	adBadCertificate), 
						             true, false);
						this.DoCloseConnection(SBUtils.TSBCloseReason.crError);
						return;
					}
					SBX509.TElX509Certificate Cert = new SBX509.TElX509Certificate((SBBaseClasses.TSBComponentBase) null);
					try
					{
						Cert.LoadFromBuffer(CertBuffer);
						Cert.LoadKeyFromBuffer(KeyBuffer);
						FClientCertificates.Add(Cert, true);
					}
					catch(Exception E)
					{
						// Load failures are passed to the default handler, which decides whether
						// to rethrow. If it does not rethrow, the handshake goes on without a
						// client certificate.
						if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) throw;
					}
				}
			}
			finally
			{
				// The temporary certificate and key buffers are released on every path, including
				// the early return above.
				SBUtils.__Global.ReleaseArray(ref CertBuffer);
				SBUtils.__Global.ReleaseArray(ref KeyBuffer);
			}
		}
		
		/// <summary>
		/// Only DHE, anonymous DH and RSA key exchanges are parsed. For other algorithms the
		/// message body is ignored, but the state still advances.
		/// </summary>
		protected internal void SSL3ParseServerKeyExchange(byte[] Buffer)
		{
			if ((((SBSSLCommon.TSBKeyExchangeAlgorithm
			       .
			       kaDHE == FSSL3CurrentCipherSuite.KeyExchangeAlgorithm) || 
			      (SBSSLCommon.TSBKeyExchangeAlgorithm.kaDHanon == FSSL3CurrentCipherSuite.KeyExchangeAlgorithm))))
			{
				this.SSLParseDHEKeyExchange(Buffer, 0, (Buffer != null?((Array)Buffer).Length : (int)(0)));
			}
			else if ((SBSSLCommon.TSBKeyExchangeAlgorithm.kaRSA == FSSL3CurrentCipherSuite.KeyExchangeAlgorithm))
			{
				this.SSLParseRSAKeyExchange(Buffer, 0, (Buffer != null?((Array)Buffer).Length : (int)(0)));
			}
			FSSL3State = TSSL3State.st3ServerKeyExchangeReceived;
		}
		
		/// <summary>
		/// The state is set first, and then the client flight is sent in protocol order:
		/// Certificate, ClientKeyExchange, CertificateVerify, ChangeCipherSpec, Finished. Each send
		/// adds to the handshake hash, so reordering them would change the Finished digest.
		/// </summary>
		protected internal void SSL3ParseServerHelloDone()
		{
			FSSL3State = TSSL3State.st3ServerHelloDoneReceived;
			// A requested certificate message is sent even when FClientCertificates is empty.
			// Anonymous and NULL key exchanges never send one.
			if (((FCertificateRequestReceived 
			      && 
			      ((SBSSLCommon.TSBKeyExchangeAlgorithm.
			      	kaDHanon != FSSL3CurrentCipherSuite.KeyExchangeAlgorithm) && 
			      (SBSSLCommon.TSBKeyExchangeAlgorithm.kaNULL != FSSL3CurrentCipherSuite.KeyExchangeAlgorithm)))))
			{
				this.SSL3SendClientCertificate();
			}
			if ((SBSSLCommon.TSBKeyExchangeAlgorithm.kaNULL != FSSL3CurrentCipherSuite.KeyExchangeAlgorithm))
			{
				this.SSL3SendClientKeyExchange();
			}
			// CertificateVerify needs a private key, so unlike the Certificate message it also
			// requires at least one client certificate.
			if (((FCertificateRequestReceived && (FClientCertificates.Count > 0)) 
			     && 
			     ((SBSSLCommon.TSBKeyExchangeAlgorithm.
			      kaDHanon != FSSL3CurrentCipherSuite.KeyExchangeAlgorithm) && (SBSSLCommon.TSBKeyExchangeAlgorithm.kaNULL != FSSL3CurrentCipherSuite.KeyExchangeAlgorithm))))
			{
				this.SSL3SendCertificateVerify();
			}
			this.SSL3SendChangeCipherSpec();
			this.SSL3SendClientFinished();
		}
		
		/// <summary>
		/// If the renegotiation request is accepted, FSecureHandshake switches record protection to
		/// the previous suite, and the handshake buffer index is reset before a new ClientHello. If
		/// it is refused, only a warning alert and a non-fatal error are raised, so the connection
		/// stays open.
		/// </summary>
		protected internal void SSL3ParseServerHelloRequest()
		{
			if (this.DoRenegotiationRequest())
			{
				FSecureHandshake = true;
				FByteHandshakeBufferIndex = 0;
				this.SSL3SendClientHello();
			}
			else
			{
				this.SSL3SendAlert(SBSSLCommon.TSBAlertLevel.alWarning, SBSSLCommon.TSBAlertDescription.adNoRenegotiation);
				this.DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.adNoRenegotiation), false, false);
			}
		}
		
		/// <summary>
		/// SSL 3.0 verify data is 36 bytes: a 16-byte MD5 digest followed by a 20-byte SHA-1
		/// digest. The expected value is computed for the server role from the handshake hash as it
		/// stands before this message is added.
		/// </summary>
		protected internal void SSL3ParseServerFinished(byte[] Buffer)
		{
			byte[] VerifyData = null;
			byte[] TempBuffer = new byte[4];
			try
			{
				SBUtils.__Global.SetLength(ref VerifyData, 36);
				this.SSL3CalculateFinishedDigest(TSBRole.sServer, ref VerifyData, 0);
				if ((((Buffer != null?((Array)Buffer).Length : (int)(0)) != 36) || (!SBUtils.__Global.CompareMem(VerifyData, 0, Buffer, 0, 36))))
				{
					this.SSL3SendAlert(SBSSLCommon.TSBAlertLevel.alFatal, SBSSLCommon.TSBAlertDescription.adHandshakeFailure);
					this.DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.
					                                                                     	adHandshakeFailure), true, 
					             false);
					this.DoCloseConnection(SBUtils.TSBCloseReason.crError);
					return;
				}
				// The Finished-received state is passed straight through. The connection goes
				// directly to encrypted data transfer and is marked active.
				FSSL3State = TSSL3State.st3ServerFinishedReceived;
				FSSL3State = TSSL3State.st3EncryptedDataTransfer;
				FActive = true;
				// FRenegotiating is still set only when ServerHello kept the old session ID. In
				// that flow the server's Finished comes before the client's. The server Finished
				// is hashed in with a four-byte handshake header: type 0x14, and a 24-bit length
				// whose low byte holds the length, 36 here. The client's ChangeCipherSpec and
				// Finished then cover it.
				if (FRenegotiating)
				{
					TempBuffer[0] = (byte) (int) (0x14);
					TempBuffer[1] = (byte) (int) (0x00);
					TempBuffer[2] = (byte) (int) (0x00);
					TempBuffer[3] = (byte) (Buffer != null?((Array)Buffer).Length : (int)(0));
					this.SSL3AddToHash(TempBuffer, 0, 4);
					this.SSL3AddToHash(Buffer, 0, Buffer != null?((Array)Buffer).Length : (int)(0));
					this.SSL3SendChangeCipherSpec();
					this.SSL3SendClientFinished();
					this.DoOpenConnectionInternal();
				}
				else
				{
					this.DoOpenConnectionInternal();
				}
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref VerifyData);
			}
		}
		
		/// <summary>
		/// Application data is handed to DoData unchanged; it has already been decrypted and its
		/// MAC checked by this point.
		/// </summary>
		protected internal void SSL3ParseApplicationData(byte[] Buffer)
		{
			this.DoData(Buffer);
		}
		
		/// <summary>
		/// iLen enters as the input length and comes back as the decrypted length, and exactly that
		/// many bytes are copied into DestP. DestP must therefore already be large enough.
		/// </summary>
		protected internal void SSL3DecryptRecord(byte[] P, ref byte[] DestP)
		{
			int iLen = P != null?((Array)P).Length : (int)(0);
			FInputCrypto.DecryptUpdate(P, 0, iLen, ref FDecBuffer, 0, ref iLen);
			SBUtils.__Global.SBMove(FDecBuffer, 0, DestP, 0, iLen);
		}
		
		/// <summary>
		/// Buffer is a decrypted record: data, then the MAC, then for block ciphers padding and a
		/// pad-length byte. Returns true at once when the suite has no digest, and false for an
		/// empty buffer.
		/// </summary>
		protected internal bool SSL3VerifyMAC(byte[] Buffer, SBSSLCommon.TSSL3ContentType ContentType)
		{
			bool Result;
			int PadLen;
			byte[] Digest = null;
			int DigestLen;
			SBSSLCommon.TSBDigestAlgorithm DigestAlgorithm;
			SBSSLCommon.TSBEncryptAlgorithm EncAlgorithm;
			int HashSize;
			try
			{
				// While a handshake runs inside an existing connection, incoming records are still
				// protected by the previous suite, so its digest, cipher and MAC size are used.
				if (FSecureHandshake)
				{
					DigestAlgorithm = FSSL3PrevCipherSuite.DigestAlgorithm;
					EncAlgorithm = FSSL3PrevCipherSuite.EncryptAlgorithm;
					HashSize = FSSL3PrevCipherSuite.HashSize;
				}
				else
				{
					DigestAlgorithm = FSSL3CurrentCipherSuite.DigestAlgorithm;
					EncAlgorithm = FSSL3CurrentCipherSuite.EncryptAlgorithm;
					HashSize = FSSL3CurrentCipherSuite.HashSize;
				}
				if (SBSSLCommon.TSBDigestAlgorithm.daNull == DigestAlgorithm)
				{
					Result = true;
					return Result;
				}
				if (((Buffer != null?((Array)Buffer).Length : (int)(0)) < 1))
				{
					Result = false;
					return Result;
				}
				// Only block ciphers add padding. The last byte plus one counts the padding bytes
				// and the length byte itself; NULL and RC4 records have none.
				if (((SBSSLCommon.TSBEncryptAlgorithm
				       .
				       eaNull != EncAlgorithm) && (SBSSLCommon.TSBEncryptAlgorithm.eaRC4 != EncAlgorithm)))
				{
					PadLen = Buffer[(Buffer != null?((Array)Buffer).Length : (int)(0)) - (int)(1)] + 1;
				}
				else
				{
					PadLen = 0;
				}
				// 20 is the MAC buffer capacity passed to SSL3CalculateMACData, which returns 0
				// for anything smaller. This covers both the 16-byte MD5 and the 20-byte SHA-1
				// output.
				DigestLen = 20;
				SBUtils.__Global.SetLength(ref Digest,(DigestLen));
				// Example: a 64-byte SHA-1 record whose last byte is 11 gives PadLen 12. The MAC
				// is then at bytes 32 to 51 and the MAC is computed over bytes 0 to 31.
				if ((((Buffer != null?((Array)Buffer).Length : (int)(0)) - HashSize - PadLen >= 0) && 
				     (Buffer != null?((Array)Buffer).Length : (int)(0)) - HashSize - PadLen < (Buffer != null?((Array)Buffer).Length : (int)(0))))
				{
					this.SSL3CalculateMACData(Buffer, 0, (Buffer != null?((Array)Buffer).Length : (int)(0)) - (int)(HashSize) - PadLen, ContentType, TSBRole.sServer,
					                          ref Digest, 0, ref DigestLen);
					// The MAC output length must also equal the suite's HashSize, so a digest-type
					// mismatch fails instead of comparing a prefix.
					if (((HashSize == DigestLen) && 
					     (SBUtils.__Global.CompareMem(Buffer, (Buffer != null?((Array)Buffer).Length : (int)(0)) - HashSize - PadLen, Digest, 0, DigestLen))))
					{
						Result = true;
					}
					else
					{
						Result = false;
					}
				}
				else
				{
					// When the padding and MAC do not fit in the record, a MAC is still computed
					// over the record minus HashSize (clamped at zero) and compared. The result is
					// false regardless.
					this.SSL3CalculateMACData(Buffer, 0, (int)SBUtils.__Global.Max((Buffer != null?((Array)Buffer).Length : (int)(0)) - HashSize, (long) 0), ContentType, TSBRole.sServer,
					                          ref Digest, 0, ref DigestLen);
					SBUtils.__Global.CompareMem(Digest, 0, Digest, 0, DigestLen);
					Result = false;
				}
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref Digest);
			}
			return Result;
		}
		
		/// <summary>
		/// Produces one 16-byte block of SSL 3.0 key material: MD5(master secret + SHA1(Buffer +
		/// master secret + server random + client random)). The caller supplies the salt in Buffer
		/// and chains the blocks.
		/// </summary>
		protected internal void SSL3CalculateSingleKeyBlock(byte[] Buffer, ref byte[] OutputBuffer)
		{
			SBHashFunction.TElHashFunction MD5HashFunction, SHA1HashFunction;
			byte[] SHA1Digest = null, MD5Digest = null;
			try
			{
				MD5HashFunction = new SBHashFunction.TElHashFunction(
					SBConstants.Unit.SB_ALGORITHM_DGST_MD5,
					(SBCryptoProv.TElCustomCryptoProvider) null
				);
				SHA1HashFunction = new SBHashFunction.TElHashFunction(
					SBConstants.Unit.SB_ALGORITHM_DGST_SHA1,
					(SBCryptoProv.TElCustomCryptoProvider) null
				);
				try
				{
					SHA1HashFunction.Update(Buffer, 0, Buffer != null?((Array)Buffer).Length : (int)(0));
					// The master secret is always read as 48 bytes and the randoms as 32 bytes, so
					// these fields must already hold at least that much.
					SHA1HashFunction.Update(FSSL3MasterSecret, 0, 48);
					SHA1HashFunction.Update(FSSL3ServerRandom, 0, 32);
					SHA1HashFunction.Update(FSSL3ClientRandom, 0, 32);
					SHA1Digest = SHA1HashFunction.Finish();
					MD5HashFunction.Update(FSSL3MasterSecret, 0, 48);
					MD5HashFunction.Update(SHA1Digest, 0, 20);
					MD5Digest = MD5HashFunction.Finish();
				}
				finally
				{
					Object TempObj_ = MD5HashFunction;
					SBUtils.__Global.FreeAndNil(ref TempObj_);
					MD5HashFunction = (SBHashFunction.TElHashFunction) TempObj_;
					TempObj_ = SHA1HashFunction;
					SBUtils.__Global.FreeAndNil(ref TempObj_);
					SHA1HashFunction = (SBHashFunction.TElHashFunction) TempObj_;
				}
				// OutputBuffer is resized to exactly 16 bytes, which discards any previous
				// contents.
				SBUtils.__Global.SetLength(ref OutputBuffer,(16));
				SBUtils.__Global.SBMove(MD5Digest, 0, OutputBuffer, 0, 16);
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref SHA1Digest);
				SBUtils.__Global.ReleaseArray(ref MD5Digest);
			}
		}
		
		/// <summary>
		/// Computes the SSL 3.0 MAC: an inner hash of MAC secret, pad1, sequence number, content
		/// type, length and data, then an outer hash of MAC secret, pad2 and the inner digest.
		/// MACSize enters as the space available at MacStartIndex and returns the bytes written, 16
		/// for MD5, 20 for SHA-1, or 0.
		/// </summary>
		protected internal void SSL3CalculateMACData(byte[] Buffer, int StartIndex, int Len, SBSSLCommon.TSSL3ContentType ContentType, TSBRole Side, ref byte[] MacBuffer, int MacStartIndex, ref int MACSize)
		{
			byte[] BTemp = new byte[1];
			SBHashFunction.TElHashFunction HF_MD5, HF_SHA1;
			byte[] MD5Digest = null, SHA1Digest = null;
			long LTemp;
			int i;
			byte[] Pad_1 = new byte[48];
			byte[] seqnum = new byte[8];
			byte[] ArrTemp = null;
			if (MACSize < 20)
			{
				MACSize = 0;
				return;
			}
			try
			{
				SBSSLCommon.TSBDigestAlgorithm DigestAlgorithm;
				int HashSize;
				// FSecureHandshake selects the previous suite, except for the client's own
				// handshake record whose first byte is 20 (the Finished message). That record is
				// already protected with the newly negotiated suite.
				if (((FSecureHandshake && (!((ContentType == SBSSLCommon.TSSL3ContentType.ctHandshake) && (Buffer[StartIndex] == ((byte)(20))) && (TSBRole.sClient == Side))))))
				{
					DigestAlgorithm = FSSL3PrevCipherSuite.DigestAlgorithm;
					HashSize = FSSL3PrevCipherSuite.HashSize;
				}
				else
				{
					DigestAlgorithm = FSSL3CurrentCipherSuite.DigestAlgorithm;
					HashSize = FSSL3CurrentCipherSuite.HashSize;
				}
				if ((SBSSLCommon.TSBDigestAlgorithm.daMD5 == DigestAlgorithm))
				{
					HF_MD5 = new SBHashFunction.TElHashFunction(
						SBConstants.Unit.SB_ALGORITHM_DGST_MD5,
						(SBCryptoProv.TElCustomCryptoProvider) null
					);
					try
					{
						if ((TSBRole.sClient == Side))
						{
							// The secret is hashed for HashSize bytes, so the write-MAC secrets
							// must be at least as long as the suite's MAC.
							HF_MD5.Update(FSSL3ClientWriteMACSecret, 0, HashSize);
						}
						else
						{
							HF_MD5.Update(FSSL3ServerWriteMACSecret, 0, HashSize);
						}
						// MD5 uses 48 bytes of 0x36 for pad1 and 48 bytes of 0x5C for pad2. The
						// SHA-1 branch uses 40 of each.
						for (i = 0; i <= 47; i++)
						{
							Pad_1[i] = (byte) (int) (0x36);
						}
						HF_MD5.Update(Pad_1, 0, 48);
						if ((TSBRole.sServer == Side))
						{
							LTemp = FSSL3ServerSeqNum;
						}
						else
						{
							LTemp = FSSL3ClientSeqNum;
						}
						// The 64-bit sequence number is hashed big-endian. Reversing the
						// BitConverter bytes gives that order on a little-endian host. The
						// incoming server counter or outgoing client counter is picked by Side.
						ArrTemp = System.BitConverter.GetBytes(LTemp);
						for (i = 0; i <= 7; i++)
						{
							seqnum[i] = ArrTemp[7 - i];
						}
						HF_MD5.Update(seqnum, 0, seqnum != null?((Array)seqnum).Length : (int)(0));
						// Content types map to the record-layer codes 20 to 24. Any other value
						// keeps the byte from the previous use of BTemp, which is zero on first
						// use.
						switch (ContentType)
						{
							case SBSSLCommon.TSSL3ContentType.ctChangeCipherSpec:
								BTemp[0] = (byte)(int)(0x14);
								break;
							case SBSSLCommon.TSSL3ContentType.ctAlert:
								BTemp[0] = (byte)(int)(0x15);
								break;
							case SBSSLCommon.TSSL3ContentType.ctHandshake:
								BTemp[0] = (byte)(int)(0x16);
								break;
							case SBSSLCommon.TSSL3ContentType.ctApplicationData:
								BTemp[0] = (byte)(int)(0x17);
								break;
							case SBSSLCommon.TSSL3ContentType.ctHeartbeat:
								BTemp[0] = (byte)(int)(0x18);
								break;
						}
						HF_MD5.Update(BTemp, 0, 1);
						// The data length is hashed as two big-endian bytes; for example, Len 300
						// gives 0x01 then 0x2C. Lengths above 65535 lose their high bits.
						BTemp[0] = (byte) ((Len >> 8) & 255);
						HF_MD5.Update(BTemp, 0, 1);
						BTemp[0] = (byte) (Len & 255);
						HF_MD5.Update(BTemp, 0, 1);
						HF_MD5.Update(Buffer, StartIndex, Len);
						MD5Digest = HF_MD5.Finish();
						// Reset reuses the same hash object for the outer pass after the inner
						// digest has been taken.
						HF_MD5.Reset();
						if ((TSBRole.sClient == Side))
						{
							HF_MD5.Update(FSSL3ClientWriteMACSecret, 0, HashSize);
						}
						else
						{
							HF_MD5.Update(FSSL3ServerWriteMACSecret, 0, HashSize);
						}
						for (i = 0; i <= 47; i++)
						{
							Pad_1[i] = (byte) (int) (0x5C);
						}
						HF_MD5.Update(Pad_1, 0, 48);
						HF_MD5.Update(MD5Digest, 0, MD5Digest != null?((Array)MD5Digest).Length : (int)(0));
						MD5Digest = HF_MD5.Finish();
					}
					finally
					{
						Object TempObj_ = HF_MD5;
						SBUtils.__Global.FreeAndNil(ref TempObj_);
						HF_MD5 = (SBHashFunction.TElHashFunction) TempObj_;
					}
					// The output is copied before MACSize is updated, so MacBuffer must have 16
					// free bytes from MacStartIndex; the size check at entry guarantees 20.
					SBUtils.__Global.SBMove(MD5Digest, 0, MacBuffer, MacStartIndex, MD5Digest != null?((Array)MD5Digest).Length : (int)(0));
					MACSize = MD5Digest != null?((Array)MD5Digest).Length : (int)(0);
				}
				else if ((SBSSLCommon.TSBDigestAlgorithm.daSHA1 == DigestAlgorithm))
				{
					HF_SHA1 = new SBHashFunction.TElHashFunction(
						SBConstants.Unit.SB_ALGORITHM_DGST_SHA1,
						(SBCryptoProv.TElCustomCryptoProvider) null
					);
					try
					{
						if ((TSBRole.sClient == Side))
						{
							HF_SHA1.Update(FSSL3ClientWriteMACSecret, 0, HashSize);
						}
						else
						{
							HF_SHA1.Update(FSSL3ServerWriteMACSecret, 0, HashSize);
						}
						for (i = 0; i <= 39; i++)
						{
							Pad_1[i] = (byte) (int) (0x36);
						}
						HF_SHA1.Update(Pad_1, 0, 40);
						if ((TSBRole.sServer == Side))
						{
							LTemp = FSSL3ServerSeqNum;
						}
						else
						{
							LTemp = FSSL3ClientSeqNum;
						}
						ArrTemp = System.BitConverter.GetBytes(LTemp);
						for (i = 0; i <= 7; i++)
						{
							seqnum[i] = ArrTemp[7 - i];
						}
						HF_SHA1.Update(seqnum, 0, seqnum != null?((Array)seqnum).Length : (int)(0));
						switch (ContentType)
						{
							case SBSSLCommon.TSSL3ContentType.ctChangeCipherSpec:
								BTemp[0] = (byte)(int)(0x14);
								break;
							case SBSSLCommon.TSSL3ContentType.ctAlert:
								BTemp[0] = (byte)(int)(0x15);
								break;
							case SBSSLCommon.TSSL3ContentType.ctHandshake:
								BTemp[0] = (byte)(int)(0x16);
								break;
							case SBSSLCommon.TSSL3ContentType.ctApplicationData:
								BTemp[0] = (byte)(int)(0x17);
								break;
							case SBSSLCommon.TSSL3ContentType.ctHeartbeat:
								BTemp[0] = (byte)(int)(0x18);
								break;
						}
						HF_SHA1.Update(BTemp, 0, 1);
						BTemp[0] = (byte) ((Len >> 8) & 255);
						HF_SHA1.Update(BTemp, 0, 1);
						BTemp[0] = (byte) (Len & 255);
						HF_SHA1.Update(BTemp, 0, 1);
						HF_SHA1.Update(Buffer, StartIndex, Len);
						SHA1Digest = HF_SHA1.Finish();
						HF_SHA1.Reset();
						if ((TSBRole.sClient == Side))
						{
							HF_SHA1.Update(FSSL3ClientWriteMACSecret, 0, HashSize);
						}
						else
						{
							HF_SHA1.Update(FSSL3ServerWriteMACSecret, 0, HashSize);
						}
						for (i = 0; i <= 39; i++)
						{
							Pad_1[i] = (byte) (int) (0x5C);
						}
						HF_SHA1.Update(Pad_1, 0, 40);
						HF_SHA1.Update(SHA1Digest, 0, SHA1Digest != null?((Array)SHA1Digest).Length : (int)(0));
						SHA1Digest = HF_SHA1.Finish();
						// Unlike the MD5 branch, the copy happens inside the try, before the hash
						// object is freed; the 20 bytes written match the minimum size checked at
						// entry.
						SBUtils.__Global.SBMove(SHA1Digest, 0, MacBuffer, MacStartIndex, SHA1Digest != null?((Array)SHA1Digest).Length : (int)(0));
					}
					finally
					{
						Object TempObj_ = HF_SHA1;
						SBUtils.__Global.FreeAndNil(ref TempObj_);
						HF_SHA1 = (SBHashFunction.TElHashFunction) TempObj_;
					}
					MACSize = SHA1Digest != null?((Array)SHA1Digest).Length : (int)(0);
				}
				else
				{
					// A digest algorithm other than MD5 or SHA-1 writes nothing, and MACSize 0
					// tells the caller no MAC was produced.
					MACSize = 0;
				}
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref MD5Digest);
				SBUtils.__Global.ReleaseArray(ref SHA1Digest);
				SBUtils.__Global.ReleaseArray(ref ArrTemp);
			}
		}
	}
}
