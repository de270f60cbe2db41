/*
 * Client-side TLS 1.x and DTLS record and handshake helpers, all sharing the connection state of
 * the partial class. The code sends alerts, handles DTLS ChangeCipherSpec and HelloVerifyRequest
 * messages, and assembles buffered DTLS handshake fragments into whole messages for the handshake
 * parser. It also runs zlib compression and decompression into growing result buffers, builds AEAD
 * nonces, and prepares and serializes ClientHello extensions. DTLS output is framed by
 * DTLSInitFlight before messages are queued, then DTLSCompleteFlight and DTLSFlushFlight
 * afterwards. TLS1PrepareExtensions sets the PSK mode and early-data flags that
 * TLS1WriteExtensions later reads, so it has to run first for them to take effect.
 */
using System;
using SBUtils;
using SBSSLCommon;
using SBSSLConstants;
using SBZlib;
using SBDumper;
using SBRandom;
using SBBaseClasses;

namespace SBSSLClient
{
	public partial class TElSSLClient : SBSSLCommon.TElSSLClass
	{
		// PARSING HANDLERS
		protected internal void TLS1SendAlert(TSBAlertLevel AlertLevel, TSBAlertDescription AlertDescription)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperMessageLevel.mlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSLClient", "SBSSLClient", "TElSSLClient", "TLS1SendAlert", "Start");
			}

			// Warning becomes 1 and every other level becomes 2, so any level that is not a
			// warning is sent as fatal.
			if (AlertLevel == TSBAlertLevel.alWarning)
			{
				FOutBuffer[5] = (byte)1;
			}
			else
			{
				FOutBuffer[5] = (byte)2;
			}

			// Maps each description enum to its TLS wire code, for example adHandshakeFailure
			// becomes 40 and adInappropriateFallback becomes 86.
			switch (AlertDescription)
			{
				case TSBAlertDescription.adCloseNotify:
					FOutBuffer[6] = (byte)0;
					break;
				case TSBAlertDescription.adUnexpectedMessage:
					FOutBuffer[6] = (byte)10;
					break;
				case TSBAlertDescription.adBadRecordMac:
					FOutBuffer[6] = (byte)20;
					break;
				case TSBAlertDescription.adDecryptionFailed:
					FOutBuffer[6] = (byte)21;
					break;
				case TSBAlertDescription.adRecordOverflow:
					FOutBuffer[6] = (byte)22;
					break;
				case TSBAlertDescription.adDecompressionFailure:
					FOutBuffer[6] = (byte)30;
					break;
				case TSBAlertDescription.adHandshakeFailure:
					FOutBuffer[6] = (byte)40;
					break;
				case TSBAlertDescription.adNoCertificate:
					FOutBuffer[6] = (byte)41;
					break;
				case TSBAlertDescription.adBadCertificate:
					FOutBuffer[6] = (byte)42;
					break;
				case TSBAlertDescription.adUnsupportedCertificate:
					FOutBuffer[6] = (byte)43;
					break;
				case TSBAlertDescription.adCertificateRevoked:
					FOutBuffer[6] = (byte)44;
					break;
				case TSBAlertDescription.adCertificateExpired:
					FOutBuffer[6] = (byte)45;
					break;
				case TSBAlertDescription.adCertificateUnknown:
					FOutBuffer[6] = (byte)46;
					break;
				case TSBAlertDescription.adIllegalParameter:
					FOutBuffer[6] = (byte)47;
					break;
				case TSBAlertDescription.adUnknownCa:
					FOutBuffer[6] = (byte)48;
					break;
				case TSBAlertDescription.adAccessDenied:
					FOutBuffer[6] = (byte)49;
					break;
				case TSBAlertDescription.adDecodeError:
					FOutBuffer[6] = (byte)50;
					break;
				case TSBAlertDescription.adDecryptError:
					FOutBuffer[6] = (byte)51;
					break;
				case TSBAlertDescription.adExportRestriction:
					FOutBuffer[6] = (byte)60;
					break;
				case TSBAlertDescription.adProtocolVersion:
					FOutBuffer[6] = (byte)70;
					break;
				case TSBAlertDescription.adInsufficientSecurity:
					FOutBuffer[6] = (byte)71;
					break;
				case TSBAlertDescription.adInternalError:
					FOutBuffer[6] = (byte)80;
					break;
				case TSBAlertDescription.adUserCanceled:
					FOutBuffer[6] = (byte)90;
					break;
				case TSBAlertDescription.adNoRenegotiation:
					FOutBuffer[6] = (byte)100;
					break;
				case TSBAlertDescription.adUnsupportedExtension:
					FOutBuffer[6] = (byte)110;
					break;
				case TSBAlertDescription.adInappropriateFallback:
					FOutBuffer[6] = (byte)86;
					break;
				// Descriptions not listed above go out with the same code as adInternalError (80).
				default:
					FOutBuffer[6] = (byte)80;
					break;
			}

			// Version 32 takes the TLS 1.3 path, which is given the buffer, offset 5 and length 2
			// directly; older versions pass only the length of 2.
			if (FVersion == 32)
			{
				// TLS 1.3
				TLS13SendEncrypted(TSSL3ContentType.ctAlert, FOutBuffer, 5, 2);
			}
			else
			{
				TLS1SendEncrypted(TSSL3ContentType.ctAlert, 2, 0);
			}

			// The connection closes without waiting for the peer's reply only when bit 1 of
			// Options is clear and this is a warning close_notify; any other alert leaves the
			// connection open here.
			if (((Options & 1) == 0) && (AlertLevel == TSBAlertLevel.alWarning) && (AlertDescription == TSBAlertDescription.adCloseNotify))
			{
				// we don't have to wait for the close_notify reply from the server,
				// so simply close the connection.
				DoCloseConnection(TSBCloseReason.crClose);
			}
		}

		/// <summary>
		/// Handles an incoming DTLS ChangeCipherSpec: moves to the next server epoch, restarts the
		/// packet window for it, records the message in the incoming flight and switches the read
		/// keys.
		/// </summary>
		protected internal void DTLSParseOnChangeCipherSpecLayer(byte[] Buffer, int StartIndex, int Len)
		{
			// Advances the epoch before the window is saved and reset, so records after the
			// ChangeCipherSpec are tracked apart from those of the old epoch.
			FTLS1ServerEpoch++;

			DTLSSavePacketWindow();
			DTLSResetPacketWindow();

			FDTLSIncomingFlight.Add(new TElDTLSFlightItem(TSSL3ContentType.ctChangeCipherSpec));

			FTLS1State = TSSL3State.st3ServerChangeCipherSpecReceived;
			// On a first handshake the input keys are installed only when FSecureHandshake is set;
			// during renegotiation the keys are recalculated instead. Both paths reset the server
			// sequence number to -1.
			if (!FRenegotiating)
			{
				if (FSecureHandshake)
				{
					TLS1SetInputKeys();
				}

				FTLS1ServerSeqNum = -1;
			}
			else
			{
				TLS1CalculateKeys();
				FTLS1ServerSeqNum = -1;
			}
		}

		protected internal void DTLSParseOnHeartbeatLayer(byte[] Buffer, int StartIndex, int Len)
		{
			TLS1ParseOnHeartbeatLayer(Buffer, StartIndex, Len);
		}

		/// <summary>
		/// Expected layout is version major, version minor, a one-byte cookie length, then the
		/// cookie. For Len 7 with length byte 4, bytes 3 to 6 become FDTLSCookie; with length byte
		/// 5 the check 5 &lt;= 4 fails and the handshake is aborted.
		/// </summary>
		protected internal void DTLSParseHelloVerifyRequest(byte[] Buffer, int StartIndex, int Len)
		{
			// The flag is set before any validation, so it stays true even when the message is
			// rejected below.
			FDTLSHelloVerifyRequestReceived = true;

			int cookieSize = 0;
			bool decode_error = false;

			// The version must match FSSLVersion exactly. Bytes after the cookie are ignored
			// because only cookieSize <= Len - 3 is checked.
			if ((Len >= 3) && (Buffer[0+StartIndex] == FSSLVersion.Major) && (Buffer[1+StartIndex] == FSSLVersion.Minor))
			{
				cookieSize = Buffer[2+StartIndex];
				if (cookieSize <= Len - 3)
				{
					SBUtils.__Global.SetLength(ref FDTLSCookie, cookieSize);
					SBUtils.__Global.SBMove(Buffer, StartIndex + 3, FDTLSCookie, 0, cookieSize);
				}
				else
					decode_error = true;
			}
			else
				decode_error = true;

			// A malformed message marks the negotiation as failed, reports it as an
			// unexpected-message error and closes the connection with crError.
			if (decode_error)
			{
				FNegotiationFailed = true;
				DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(TSBAlertDescription.adUnexpectedMessage), true, false);
				DoCloseConnection(TSBCloseReason.crError);
				return;
			}

			// Resends the ClientHello as a new outgoing flight; the true argument requests the
			// second-hello form that follows a HelloVerifyRequest.
			DTLSInitFlight();

			// attempt the second hello
			TLS1SendClientHello(true);

			DTLSFlushFlight();

		}

		/// <summary>
		/// Checks the buffered incoming handshake fragments and processes at most one message group
		/// per call, in priority order: HelloVerifyRequest, HelloRequest, ServerHello, then
		/// Finished. If the group is still incomplete, nothing is parsed and the call waits for
		/// more fragments.
		/// </summary>
		protected internal void DTLSAttemptProcessFlight()
		{
			byte[] LPacket = null;
			try
			{
				SBUtils.__Global.SetLength(ref LPacket, 0);

				// HelloVerifyRequest
				if (DTLSHandshakePacketPresent(3))
				{
					if (DTLSHandshakePacketCompleted(3))
					{
						// The cached ClientHello is dropped because a HelloVerifyRequest or
						// HelloRequest starts a new hello exchange and the old one will not be
						// hashed.
						SBUtils.__Global.SetLength(ref FClientHelloCache, 0);
						LPacket = DTLSAssembleCanonicalPacket(3);
						TLS1ParseOnHandshakeLayer(LPacket, 0, (LPacket != null) ? LPacket.Length : 0);
						DTLSCompleteFlight();
					}
				}
				else if (DTLSHandshakePacketPresent(0)) // HelloRequest
				{
					if (DTLSHandshakePacketCompleted(0))
					{
						SBUtils.__Global.SetLength(ref FClientHelloCache, 0);
						LPacket = DTLSAssembleCanonicalPacket(0);
						TLS1ParseOnHandshakeLayer(LPacket, 0, (LPacket != null) ? LPacket.Length : 0);
						DTLSCompleteFlight();
					}
				}
				else if (DTLSHandshakePacketPresent(2))
				{// ServerHello
					// During renegotiation the ServerHello is first checked on its own. If that
					// check fails, FRenegotiating is cleared, so the ServerHelloDone branch just
					// below can still run in this same call.
					if ((FRenegotiating) && (DTLSHandshakePacketCompleted(2)))
					{
						LPacket = DTLSAssembleCanonicalPacket(2);
						if (!TLS1ParseRenegoServerHello(LPacket, 0, (LPacket != null) ? LPacket.Length : 0))
						{
							FRenegotiating = false;
							FKeyAvailable = false;
						}
						else
						{
							TLS1ProcessRenegoServerHello(LPacket, 0, (LPacket != null) ? LPacket.Length : 0);
						}
					}

					// Outside renegotiation, the whole group from ServerHello through
					// ServerHelloDone has to be complete before any of it is parsed.
					if ((!FRenegotiating) && (DTLSHandshakePacketPresent(14))) // ServerHelloDone
					{
						int serverHelloSeq = DTLSGetHandshakePacketSeq(2);
						int serverHelloDoneSeq = DTLSGetHandshakePacketSeq(14); // last packet in the hello message group

						if (DTLSHandshakePacketRangeCompleted(serverHelloSeq, serverHelloDoneSeq, false))
						{
							// The cached ClientHello is hashed ahead of the server messages,
							// keeping the transcript in order; it is skipped when bit 2 of Options
							// is set.
							if ((Options & 2) == 0)
								TLS1AddToHash(FClientHelloCache, 0, (FClientHelloCache != null) ? FClientHelloCache.Length : 0);

							// The nested finally blocks make sure the outgoing flight is completed
							// and flushed even if parsing a message throws.
							DTLSInitFlight();
							try
							{
								try
								{
									// Messages are parsed in sequence order. For example, with
									// ServerHello at seq 1 and ServerHelloDone at seq 4, seqs 1 to
									// 4 are each looked up, reassembled and parsed.
									for (int seq = serverHelloSeq; seq <= serverHelloDoneSeq; seq++)
									{
										int packetIndex = DTLSGetHandshakePacketBySeq(seq);
										LPacket = DTLSAssembleCanonicalPacket(packetIndex);
										TLS1ParseOnHandshakeLayer(LPacket, 0, (LPacket != null) ? LPacket.Length : 0);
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
					}
					else if ((FRenegotiating) && (DTLSHandshakePacketPresent(20))) // Finished
					{
						int serverHelloSeq = DTLSGetHandshakePacketSeq(2);
						int finishedSeq = DTLSGetHandshakePacketSeq(20);

						if (DTLSHandshakePacketRangeCompleted(serverHelloSeq, finishedSeq, true))
						{
							if ((Options & 2) == 0)
								TLS1AddToHash(FClientHelloCache, 0, (FClientHelloCache != null) ? FClientHelloCache.Length : 0);

							DTLSInitFlight();
							try
							{
								try
								{
									for (int seq = serverHelloSeq; seq <= finishedSeq; seq++)
									{
										int packetIndex = DTLSGetHandshakePacketBySeq(seq);
										LPacket = DTLSAssembleCanonicalPacket(packetIndex);
										TLS1ParseOnHandshakeLayer(LPacket, 0, (LPacket != null) ? LPacket.Length : 0);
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
							// Resetting the expected incoming message sequence to -1 after
							// Finished prepares it for the next handshake.
							FDTLSIncomingHandshakeMessageSeq = -1;
						}
					}
				}
				else if (DTLSHandshakePacketPresent(20)) // Finished
				{ 
					int finishedSeq = DTLSGetHandshakePacketSeq(20);
					// lastSeq equals finishedSeq, so the loop below parses exactly one message.
					int lastSeq = finishedSeq;

					if (DTLSHandshakePacketRangeCompleted(finishedSeq, lastSeq, true))
					{
						DTLSInitFlight();
						try
						{
							try
							{
								for (int seq = finishedSeq; seq <= lastSeq; seq++)
								{
									int packetIndex = DTLSGetHandshakePacketBySeq(seq);
									LPacket = DTLSAssembleCanonicalPacket(packetIndex);
									TLS1ParseOnHandshakeLayer(LPacket, 0, (LPacket != null) ? LPacket.Length : 0);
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
						FDTLSIncomingHandshakeMessageSeq = -1;
					}
				}
			}
			finally
			{
				// The reassembled packet buffer is released on every path, including when parsing
				// throws.
				SBUtils.__Global.ReleaseArray(ref LPacket);
			}
		}

		/// <summary>
		/// Compresses one input block and appends the output to FCompressionResult, reusing the
		/// same zlib output context so compression state carries across calls.
		/// </summary>
		protected internal bool TLS1Compress(byte[] InBuffer, int InStartIndex, int InSize)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperMessageLevel.mlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSLClient", "SBSSLClient", "TElSSLClient", "TLS1Compress", "Start");
			}

			int destInd = FCompressionResult != null ? FCompressionResult.Length : 0;
			// Reserves roughly the input size plus 12 bytes. For InSize 1000, Math.Round(1000.1)
			// is 1000, so 1012 bytes are reserved after the existing data.
			uint destLen = (uint)Math.Round(InSize * 1.0001) + 12;
			SBUtils.__Global.SetLength(ref FCompressionResult, destInd + (int)(destLen));
			bool result = true;
			try
			{
				SBZlib.__Global.Compress(ref FTLS1ZlibOutputCtx, InBuffer, InStartIndex, (uint)InSize, ref FCompressionResult, destInd, ref destLen);
				// Trims the buffer back to the existing data plus the destLen actually produced by
				// the compressor.
				SBUtils.__Global.SetLength(ref FCompressionResult, destInd + (int)destLen);
			}
			catch (Exception E)
			{
				// DefaultExceptionHandler decides whether the exception is rethrown; otherwise the
				// failure is reported by returning false.
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;

				result = false;
			}
			return result;
		}

		
		/// <summary>
		/// Decompresses through the persistent zlib input context, with each output chunk delivered
		/// to ZlibOutputFunc, which appends it to FDecompressionResult.
		/// </summary>
		protected internal bool TLS1Decompress(byte[] InBuffer, int InStartIndex, int InSize)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperMessageLevel.mlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSLClient", "SBSSLClient", "TElSSLClient", "TLS1Decompress", "Start");
			}

			bool _result = true;
			try
			{
				SBZlib.__Global.DecompressEx(ref FTLS1ZlibInputCtx, InBuffer, InStartIndex, (uint)InSize, new TSBZLibOutputFunc(this.ZlibOutputFunc), null);
			}
			catch (Exception E)
			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;

				_result = false;
			}
			return _result;
		}

		/// <summary>
		/// Appends Size bytes from the callback buffer to the end of FDecompressionResult and
		/// returns true so decompression keeps going.
		/// </summary>
		protected internal bool ZlibOutputFunc(byte[] Buffer, int Size, object Param)
		{
			int destInd = FDecompressionResult != null ? FDecompressionResult.Length : 0;
			SBUtils.__Global.SetLength(ref FDecompressionResult, destInd + Size);
			
			SBUtils.__Global.SBMove(Buffer, 0, FDecompressionResult, destInd, Size);
			
			bool _result = true;
			return _result;
		}

		// generates nonce to send to server and returns the resulting nonce
		protected internal byte[] TLS1GenerateAEADNonce(ref byte[] ExpNonce)
		{
			SBUtils.__Global.SetLength(ref ExpNonce, 8);
			SBRandom.__Global.SBRndGenerate(ExpNonce, 0, ExpNonce != null ? ExpNonce.Length : 0);
			var result = new byte[0];
			SBUtils.__Global.SetLength(ref result, 12);
			// The IV prefix is copied only when the IV holds at least four bytes.
			if ((FTLS1ClientWriteIV != null ? FTLS1ClientWriteIV.Length : 0) >= 4)
				SBUtils.__Global.SBMove(FTLS1ClientWriteIV, 0, result, 0, 4);
			SBUtils.__Global.SBMove(ExpNonce, 0, result, 4, 8);
			return result;
		}
		
		/// <summary>
		/// Builds the peer's nonce as the first 4 bytes of FInputGCMNonce followed by the explicit
		/// part taken from the record; an 8-byte explicit part gives a 12-byte nonce.
		/// </summary>
		protected internal byte[] TLS1BuildRemoteAEADNonce(byte[] ExpNonce, int ExpNonceIndex, int ExpNonceLen)
		{
			var result = new byte[0];
			SBUtils.__Global.SetLength(ref result, 4 + ExpNonceLen);
			if ((FInputGCMNonce != null ? FInputGCMNonce.Length : 0) >= 4)
				SBUtils.__Global.SBMove(FInputGCMNonce, 0, result, 0, 4);
			SBUtils.__Global.SBMove(ExpNonce, ExpNonceIndex, result, 4, ExpNonceLen);
			return result;
		}

		/// <summary>
		/// Prepares every extension for the current FVersion and clears EarlyData, so early data is
		/// never carried over from a previous call.
		/// </summary>
		protected internal void TLS1PrepareExtensions()
		{
			PrepareExtension(FExtensions.CertificateStatus, FVersion);
			PrepareExtension(FExtensions.ClientCertURLs, FVersion);
			PrepareExtension(FExtensions.MaxFragmentLength, FVersion);
			PrepareExtension(FExtensions.ServerName, FVersion);
			PrepareExtension(FExtensions.TruncatedHMAC, FVersion);
			PrepareExtension(FExtensions.TrustedCAs, FVersion);
			PrepareExtension(FExtensions.UserName, FVersion);
			PrepareExtension(FExtensions.ECCurves, FVersion);
			PrepareExtension(FExtensions.ECPoints, FVersion);
			PrepareExtension(FExtensions.CertHashTypes, FVersion);
			PrepareExtension(FExtensions.RenegotiationInfo, FVersion);
			PrepareExtension(FExtensions.Heartbeat, FVersion);
			PrepareExtension(FExtensions.SignatureAlgorithms, FVersion);
			PrepareExtension(FExtensions.SRP, FVersion);
			PrepareExtension(FExtensions.ExtendedMasterSecret, FVersion);
			PrepareExtension(FExtensions.SupportedVersions, FVersion);
			PrepareExtension(FExtensions.Cookie, FVersion);
			PrepareExtension(FExtensions.KeyShare, FVersion);
			PrepareExtension(FExtensions.PreSharedKey, FVersion);
			FExtensions.EarlyData = false;

			if (FVersion == 32) // TLS 1.3-specific
			{
				// Key shares are generated before the KeyShare extension is prepared from them.
				// Both PSK exchange modes are then enabled.
				TLS13GenerateKeyShares();
				TLS13PrepareKeyShareExtension();
				FExtensions.PSKExchangeModes.Enabled = true;
				FExtensions.PSKExchangeModes.PSKOnly = true;
				FExtensions.PSKExchangeModes.PSKWithDHE = true;

				TLS13PreparePSKs();

				// EarlyData is checked after TLS13PreparePSKs, so it depends on the PreSharedKey
				// state that call leaves behind.
				if (FEarlyData != null && FExtensions.PreSharedKey.Enabled) // for now, early data can be transmitted along with a PSK only
				{
					FExtensions.EarlyData = true;
				}
			}
		}

		/// <summary>
		/// Serializes every enabled extension into a block that starts with a two-byte big-endian
		/// total length, then copies up to Size bytes of it into Buffer at StartIndex. On return,
		/// Size holds the number of bytes copied, or 0 if no extension was added.
		/// </summary>
		protected internal void TLS1WriteExtensions(ref byte[] Buffer, int StartIndex, ref int Size, TSBSSLExtensionDisposition Disposition)
		{
			WorkingExtensionSet _local = new WorkingExtensionSet();
			try
			{
				// The first two bytes are reserved for the length prefix, which is filled in once
				// all extensions have been appended.
				SBUtils.__Global.SetLength(ref _local.Extensions, 2);
			
				// ServerName is written only when it has at least one entry.
				if (FExtensions.ServerName.Enabled && (FExtensions.ServerName.Count > 0))
					AddWorkingExtension(ref _local, SerializeExtension(ref _local, FExtensions.ServerName));

				if (FExtensions.MaxFragmentLength.Enabled)
					AddWorkingExtension(ref _local, SerializeExtension(ref _local, FExtensions.MaxFragmentLength));

				if (FExtensions.TrustedCAs.Enabled)
					AddWorkingExtension(ref _local, SerializeExtension(ref _local, FExtensions.TrustedCAs));

				if (FExtensions.TruncatedHMAC.Enabled)
					AddWorkingExtension(ref _local, SerializeExtension(ref _local, FExtensions.TruncatedHMAC));

				if (FExtensions.ClientCertURLs.Enabled)
					AddWorkingExtension(ref _local, SerializeExtension(ref _local, FExtensions.ClientCertURLs));

				if (FExtensions.CertificateStatus.Enabled)
					AddWorkingExtension(ref _local, SerializeExtension(ref _local, FExtensions.CertificateStatus));

				if (FExtensions.UserName.Enabled)
					AddWorkingExtension(ref _local, SerializeExtension(ref _local, FExtensions.UserName));

				if (FExtensions.CertHashTypes.Enabled)
					AddWorkingExtension(ref _local, SerializeExtension(ref _local, FExtensions.CertHashTypes));

				if (FExtensions.ECCurves.Enabled)
					AddWorkingExtension(ref _local, SerializeExtension(ref _local, FExtensions.ECCurves));

				if (FExtensions.ECPoints.Enabled)
					AddWorkingExtension(ref _local, SerializeExtension(ref _local, FExtensions.ECPoints));

				if (FExtensions.ServerCertificateType.Enabled)
				{
					// An empty type list, or a list holding only X509, disables and clears the
					// extension in FExtensions itself, so it also stays off on later calls.
					if ((FExtensions.ServerCertificateType.GetCertTypesCount() == 0) ||
						((FExtensions.ServerCertificateType.GetCertTypesCount() == 1) &&
						 (FExtensions.ServerCertificateType.CheckCertType(TElSSLCertificateType.ctX509))))
					{
						// unmarking extension
						FExtensions.ServerCertificateType.Enabled = false;
						FExtensions.ServerCertificateType.ClearCertTypes();
					}
					else
					{
						// cteOld writes type 9 and cteNew writes 20; cteAuto picks 20 only when
						// RawKey is among the acceptable types and 9 otherwise.
						switch (FUsedCertificateTypeExtension)
						{
							case TSBCertificateTypeExtension.cteOld:
								FExtensions.ServerCertificateType.ExtensionType = 9;
								break;
							case TSBCertificateTypeExtension.cteNew:
								FExtensions.ServerCertificateType.ExtensionType = 20;
								break;
							case TSBCertificateTypeExtension.cteAuto:
								if (FExtensions.ServerCertificateType.CheckCertType(TElSSLCertificateType.ctRawKey)) // have RawKey type among acceptable types, relying on new extension type usage
									FExtensions.ServerCertificateType.ExtensionType = 20;
								else
									FExtensions.ServerCertificateType.ExtensionType = 9;
								break;
						}
						AddWorkingExtension(ref _local, SerializeExtension(ref _local, FExtensions.ServerCertificateType));
					}
				}

				if (FExtensions.ClientCertificateType.Enabled)
				{
					if ((FExtensions.ClientCertificateType.GetCertTypesCount() == 0) ||
						((FExtensions.ClientCertificateType.GetCertTypesCount() == 1) &&
						 (FExtensions.ClientCertificateType.CheckCertType(TElSSLCertificateType.ctX509))))
					{
						// unmarking extension
						FExtensions.ClientCertificateType.Enabled = false;
						FExtensions.ClientCertificateType.ClearCertTypes();
					}
					else
					{
						FExtensions.ClientCertificateType.ExtensionType = (ushort)19;
						AddWorkingExtension(ref _local, SerializeExtension(ref _local, FExtensions.ClientCertificateType));
					}
				}

				// The session ticket extension is built from a temporary object holding
				// FSessionTicket, which is freed in the finally block after serialization.
				if (FExtensions.StatelessTLS)
				{
					TElSessionTicketSSLExtension __sessionTicket = new TElSessionTicketSSLExtension();
					try
					{
						__sessionTicket.Ticket = FSessionTicket;
						AddWorkingExtension(ref _local, SerializeExtension(ref _local, __sessionTicket));
					}
					finally
					{
						object __oanonymous___sessionTicket = __sessionTicket;
						SBUtils.__Global.FreeAndNil(ref __oanonymous___sessionTicket);
						__sessionTicket = (TElSessionTicketSSLExtension)__oanonymous___sessionTicket;
					}
				}

				if (FExtensions.RenegotiationInfo.Enabled)
					AddWorkingExtension(ref _local, SerializeExtension(ref _local, FExtensions.RenegotiationInfo));

				if (FExtensions.Heartbeat.Enabled)
					AddWorkingExtension(ref _local, SerializeExtension(ref _local, FExtensions.Heartbeat));

				if (FExtensions.SignatureAlgorithms.Enabled)
					AddWorkingExtension(ref _local, SerializeExtension(ref _local, FExtensions.SignatureAlgorithms));

				if (FExtensions.SRP.Enabled)
					AddWorkingExtension(ref _local, SerializeExtension(ref _local, FExtensions.SRP));

				if (FExtensions.ExtendedMasterSecret.Enabled)
					AddWorkingExtension(ref _local, SerializeExtension(ref _local, FExtensions.ExtendedMasterSecret));

				if (FExtensions.AppLayerProtocolNegotiation.Enabled)
					AddWorkingExtension(ref _local, SerializeExtension(ref _local, FExtensions.AppLayerProtocolNegotiation));

				// These extensions are written only for a version 32 ClientHello.
				if (FVersion == 32 && Disposition == TSBSSLExtensionDisposition.eaClientHello) // TLS 1.3 has version negotiated via extension, and extensions defined for that version exist
				{
					if (FExtensions.SupportedVersions.Enabled)
						AddWorkingExtension(ref _local, SerializeExtension(ref _local, FExtensions.SupportedVersions));
					if (FExtensions.Cookie.Enabled)
						AddWorkingExtension(ref _local, SerializeExtension(ref _local, FExtensions.Cookie));
					if (FExtensions.KeyShare.Enabled)
						AddWorkingExtension(ref _local, SerializeExtension(ref _local, FExtensions.KeyShare));
					if (FExtensions.PSKExchangeModes.Enabled)
						AddWorkingExtension(ref _local, SerializeExtension(ref _local, FExtensions.PSKExchangeModes));
					if (FExtensions.EarlyData)
						AddWorkingExtension(ref _local, GenerateEmptyExtension(ref _local, 42));
					if (FExtensions.CertificateAuthorities.Enabled)
						AddWorkingExtension(ref _local, SerializeExtension(ref _local, FExtensions.CertificateAuthorities));
				}

				// Additional extensions held by index in FExtensions follow the built-in ones.
				for (int i = 0; i <= FExtensions.OtherCount - 1; i++)
					if (FExtensions[i].Enabled)
						AddWorkingExtension(ref _local, SerializeExtension(ref _local, FExtensions[i]));
			
				// PreSharedKey is appended after everything else so that it is always the last
				// extension in the block.
				if (FExtensions.PreSharedKey.Enabled) // needs to be the last extension
					AddWorkingExtension(ref _local, SerializeExtension(ref _local, FExtensions.PreSharedKey));

				// The two prefix bytes are excluded from the total. For example, 300 bytes of
				// extensions give a prefix of 0x01 0x2C.
				int ExtensionsSize = (_local.Extensions != null ? _local.Extensions.Length : 0) - 2;
				if (ExtensionsSize > 0)
				{
					_local.Extensions[0] = (byte)((ExtensionsSize >> 8) & 0xFF);
					_local.Extensions[1] = (byte)(ExtensionsSize & 0xFF);
				
					// Output is cut to the smaller of the caller's Size and the full block length,
					// prefix included.
					Size = (int)SBUtils.__Global.Min((long)Size, (_local.Extensions != null ? _local.Extensions.Length : 0));
					SBUtils.__Global.SBMove(_local.Extensions, 0, Buffer, StartIndex, (int)(Size));
				}
				else
					Size = 0;
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref _local.Extensions);
			}
		}

		/// <summary>
		/// Queues an outgoing ChangeCipherSpec tagged with the current epoch, then moves to the
		/// next epoch and resets the client sequence number. The ChangeCipherSpec therefore goes
		/// out under the old epoch and the records after it under the new one.
		/// </summary>
		protected internal void DTLSScheduleChangeCipherSpecMessage(byte[] Buffer, int StartIndex, int Size)
		{
			FDTLSFlight.Add(new TElDTLSFlightItem(TSSL3ContentType.ctChangeCipherSpec, SBUtils.__Global.EmptyArray(), 0, 0, Buffer, StartIndex, Size, FTLS1ClientEpoch));
			FTLS1ClientEpoch++;

			DTLSResetSequenceNumber(true);
		}

		/// <summary>
		/// For the client's own side, the old sequence number is saved in FTLS1PrevClientSeqNum
		/// before it is zeroed; for the server side it is simply set to 0.
		/// </summary>
		protected internal override void DTLSResetSequenceNumber(bool Own)
		{
			if (Own)
			{
				FTLS1PrevClientSeqNum = FTLS1ClientSeqNum;
				FTLS1ClientSeqNum = 0;
			}
			else
			{
				FTLS1ServerSeqNum = 0;
			}
		}
	}
}
