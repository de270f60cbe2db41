/*
 * Verifies CMS and CAdES signed messages, either enveloping (the signed content is inside the
 * message) or detached (the content comes from a separate file, stream or byte array). Verify
 * opens the message, gathers its certificates, CRLs and OCSP responses, then walks each signature.
 * For each signature, ProcessSignatureFound resets and fills the per-signature fields and asks the
 * event owner what to validate, then the Report* methods store mapped results and fire events.
 * Because these fields are overwritten for every signature, after Verify returns they describe the
 * last signature processed, while allSignaturesValid summarises all of them. In enveloping mode
 * the embedded content is copied to the chosen output afterwards.
 */
using System;
using System.IO;

namespace nsoftware.ZalreNo {
	#region CAdESVerifier
	/// <summary>
	/// The CAdES Verifier class processes both CAdES and CMS signatures organised as CAdES objects.
	/// </summary>
	[sbx200hn("CAdESVerifier", 282, "")]
	public class sbx200aw : sbx200at
	{
		#region Fields

		/// <summary>
		/// Event sink, set only when the constructor's owner is an sbx200av. When it is null, every
		/// signature gets both signature and chain validation, and no events are fired.
		/// </summary>
		protected sbx200av events;
		/// <summary>
		/// Input sources. Verify accepts a file, a stream or a byte array. The file is preferred,
		/// then the bytes (only when the stream is null), then the stream. Giving both a file and a
		/// stream is rejected.
		/// </summary>
		protected byte[] inputData;
		protected byte[] outputData;
		protected byte[] dataBytes;
		/// <summary>
		/// File names default to "" rather than null, and sbx200hu.u is used to test them for
		/// emptiness before use.
		/// </summary>
		protected string inputFile;
		protected string outputFile;
		protected string dataFile;
		/// <summary>
		/// Caller-supplied streams are never disposed by Verify; only streams it opens itself are
		/// released.
		/// </summary>
		protected Stream inputStream;
		protected Stream outputStream;
		protected Stream dataStream;
		protected string tempPath;
		/// <summary>
		/// Filled by ExtractMessageElements on every Verify and searched first by
		/// FindSignerCertificate.
		/// </summary>
		protected SBCustomCertStorage.TElMemoryCertStorage messageCertificates;
		protected SBCRLStorage.TElMemoryCRLStorage messageCRLs;
		protected SBOCSPStorage.TElOCSPResponseStorage messageOCSPResponses;
		/// <summary>
		/// Collections exposed through ad(), ag() and an(), refilled from the opened message's own
		/// Certificates, CRLs and OCSPResponses.
		/// </summary>
		protected sbx200t certificates;
		protected sbx200ab crls;
		protected sbx200ac ocspResponses;
		protected string contentType;
		/// <summary>
		/// Certificate holders replaced for each signature, countersignature or timestamp. The old
		/// holder is released through sbx200hu.a before a new one is created, so callers should not
		/// keep references across calls.
		/// </summary>
		protected sbx200v signingCertificate;
		protected sbx200v timestampCertificate;
		protected sbx200v countersignatureCertificate;
		protected int publicKeyAlgorithm;
		protected string hashAlgorithm;
		protected bool hasCountersignatures;
		protected bool hasTimestamps;
		protected sbx200ak timestampInfo;
		protected string signingTime;
		protected string timestampTime;
		protected string archivalTime;
		protected string messageDigest;
		protected string policyId;
		protected byte[] policyHash;
		protected string policyHashAlgorithm;
		protected string policyUri;
		protected int[] policyNoticeNumbers;
		protected string policyNoticeOrganization;
		protected string policyExplicitText;
		/// <summary>
		/// Mapped result of the last signature.Validate call: 0 means valid. It is reset to 1 for
		/// each signature, so it stays 1 when signature validation is skipped.
		/// </summary>
		protected int signatureValidationResult;
		/// <summary>
		/// Set to true at the start of Verify and cleared when any signature ends with a non-zero
		/// result. With zero signatures it stays true; before any Verify it is false.
		/// </summary>
		protected bool allSignaturesValid;
		protected int qualifiedStatus;
		protected sbx200au signedAttributes;
		protected sbx200au unsignedAttributes;
		/// <summary>
		/// Numeric level picked by the ordered checks in ProcessSignatureFound, with 0 when no form
		/// matches.
		/// </summary>
		protected int level;
		/// <summary>
		/// Applied to the processor only when it differs from EmptyDateTime, and also passed to the
		/// trust-list check.
		/// </summary>
		protected DateTime validationMoment;
		protected string reservedValue;
		/// <summary>
		/// Trust-list checker, reset with c() before each use and queried through a7() and the TSL
		/// config names.
		/// </summary>
		protected sbx200if tslChecker;

		#endregion

		#region Public Methods

		/// <summary>
		/// Verifies a message that carries its own content and writes that content to the output.
		/// </summary>
		[sbx200hr("Verify")]
		public void bf()
		{
			Verify(false);
		}

		/// <summary>
		/// Verifies a detached signature against the data file, stream or bytes; no output is
		/// written in this mode.
		/// </summary>
		[sbx200hr("VerifyDetached")]
		public void bg()
		{
			Verify(true);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Runs the whole verification. It checks the input sources, opens the input and the
		/// optional data, then validates signatures one by one. In enveloping mode it then copies
		/// the content out. Nested try/finally blocks release the processor, the output, the
		/// message and any self-opened input and data streams in reverse order of creation,
		/// including when validation throws.
		/// </summary>
		protected void Verify(bool detached)
		{
			SBCMS.TElSignedCMSMessage message;
			Stream input, data;
			byte[] buffer = null;
			object disposable;

			// Fails through sbx200hu.b when there is no input file, no stream and no non-empty
			// byte array. An empty array counts as no input.
			if (sbx200hu.u(inputFile) && inputStream == null && (inputData == null || inputData.Length == 0))
			{
				sbx200hu.b(1048578, "Neither input filename nor an input stream have been provided");
			}
			if (!sbx200hu.u(inputFile) && inputStream != null)
			{
				sbx200hu.b(1048578, "Either input filename or input stream should be specified, but not both");
			}
			// The file is checked here so that a missing file gets its own error code before any
			// stream is opened.
			if (!sbx200hu.u(inputFile) && !File.Exists(inputFile))
			{
				sbx200hu.b(28311553, "The input file does not exist");
			}
			// Data-source rules mirror the input rules but apply only to detached mode. The output
			// file/stream conflict is checked only for enveloping mode, since detached mode never
			// writes output.
			if (detached)
			{
				if (sbx200hu.u(dataFile) && dataStream == null && (dataBytes == null || dataBytes.Length == 0))
				{
					sbx200hu.b(1048578, "Neither data filename nor a data stream have been provided");
				}
				if (!sbx200hu.u(dataFile) && dataStream != null)
				{
					sbx200hu.b(1048578, "Either data filename or data stream should be specified, but not both");
				}
				if (!sbx200hu.u(dataFile) && !File.Exists(dataFile))
				{
					sbx200hu.b(28311554, "Data file does not exist");
				}
			}
			else if (!sbx200hu.u(outputFile) && outputStream != null)
			{
				sbx200hu.b(1048578, "Either output filename or output stream should be specified, but not both");
			}

			// The flag starts true so that only a signature with a non-zero result can clear it.
			allSignaturesValid = true;
			data = null;
			if (!sbx200hu.u(inputFile))
			{
				input = sbx200h1.d(inputFile);
			}
			else if (inputStream == null)
			{
				input = sbx200h1.b(inputData);
			}
			else
			{
				input = inputStream;
			}
			try
			{
				message = new SBCMS.TElSignedCMSMessage();
				try
				{
					// Hook through a with a named point, giving code outside this method the
					// message before it is opened; the same pattern recurs before signature and
					// chain validation.
					a(0, "CAdESVerifier.BeforeOpenCMSMessage.SignedCMSMessage", (object)message);
					// The data stream is opened inside the outer try so that the outer finally
					// releases it when Open or any later step throws.
					if (detached)
					{
						if (!sbx200hu.u(dataFile))
						{
							data = sbx200h1.d(dataFile);
						}
						else if (dataStream == null)
						{
							data = sbx200h1.b(dataBytes);
						}
						else
						{
							data = dataStream;
						}
					}
					// data stays null in enveloping mode, so Open reads the content from the
					// message itself.
					message.Open(input, data, 0L, 0L);
					// Extraction must run before the signature loop, since FindSignerCertificate
					// searches messageCertificates.
					ExtractMessageElements(message);
					int signatureCount = message.SignatureCount;
					for (int i = 0; i < signatureCount; i++)
					{
						SBCMS.TElCMSSignature signature = message[i];
						SBCAdES.TElCAdESSignatureProcessor processor = new SBCAdES.TElCAdESSignatureProcessor(signature);
						try
						{
							// PrepareProcessor runs before ProcessSignatureFound so that the
							// processor's trusted certificates are set before the level checks
							// query it.
							PrepareProcessor(processor);
							sbx200jd action = ProcessSignatureFound(signature, processor);
							// Example: a handler that leaves validateSignature true but sets
							// validateChain false yields sbx200jd.b. Then only signature.Validate
							// runs, unless bs() or bt() still forces the chain block.
							bool validateSignature = action == sbx200jd.b || action == sbx200jd.d;
							bool validateChain = action == sbx200jd.c || action == sbx200jd.d;
							// EmptyDateTime marks "no valid timestamp seen yet"; timestampTime is
							// written only if this changes.
							DateTime earliestTimestamp = SBUtils.__Global.EmptyDateTime();
							if (validateSignature || validateChain)
							{
								if (validateSignature)
								{
									a(0, "CAdESVerifier.BeforeSignatureValidate.CMSSignature", (object)signature);
									a(0, "CAdESVerifier.BeforeSignatureValidate.SignatureProcessor", (object)processor);
									SBPKICommon.TSBCMSSignatureValidity signatureValidity = signature.Validate();
									ReportSignatureValidated(signature, signatureValidity);
								}
								// The chain block also runs when bs() or bt() is set, because
								// timestamp and countersignature results are only available after
								// processor.Validate. In that case ConfigureProcessor gets
								// validateChain false, so a complete chain is not forced.
								if (validateChain || bs() || bt())
								{
									ConfigureProcessor(processor, signature, validateChain);
									a(0, "CAdESVerifier.BeforeChainValidate.CMSSignature", (object)signature);
									a(0, "CAdESVerifier.BeforeChainValidate.SignatureProcessor", (object)processor);
									SBCAdES.TSBCAdESSignatureValidity chainValidity = processor.Validate();
									if (bt())
									{
										int countersignatureCount = signature.CountersignatureCount;
										for (int j = 0; j < countersignatureCount; j++)
										{
											ReportCountersignatureValidated(signature, signature[j]);
										}
									}
									if (bs())
									{
										int timestampCount = signature.TimestampCount;
										for (int j = 0; j < timestampCount; j++)
										{
											SBCMS.TElCMSTimestamp timestamp = signature.get_Timestamps(j);
											// Only timestamps that validate, have a signature and
											// whose first signature maps to 0 take part. Example:
											// valid timestamps at 10:00 and 09:00 leave
											// earliestTimestamp at 09:00. Each timestamp is
											// reported whether or not it qualifies.
											if (timestamp.Validate() && timestamp.SignatureCount > 0 && MapValidity(timestamp[0].LastValidationResult) == 0)
											{
												if (earliestTimestamp == SBUtils.__Global.EmptyDateTime() || SBUtils.__Global.DateTimeCompare(timestamp.Info.Time, earliestTimestamp) < 0)
												{
													earliestTimestamp = timestamp.Info.Time;
												}
											}
											ReportTimestampValidated(signature, timestamp);
										}
										// Validation and content timestamps are reported after the
										// signature timestamps but never affect earliestTimestamp.
										// Because each report replaces timestampInfo and
										// timestampCertificate, the last one reported is what
										// remains.
										int validationTimestampCount = signature.ValidationTimestampCount;
										for (int j = 0; j < validationTimestampCount; j++)
										{
											ReportTimestampValidated(signature, signature.get_ValidationTimestamps(j));
										}
										int contentTimestampCount = signature.ContentTimestampCount;
										for (int j = 0; j < contentTimestampCount; j++)
										{
											ReportTimestampValidated(signature, signature.get_ContentTimestamps(j));
										}
									}
									if (earliestTimestamp != SBUtils.__Global.EmptyDateTime())
									{
										timestampTime = sbx200hu.b(earliestTimestamp);
									}
									// The archival time is read from the processor after Validate,
									// so it reflects this validation run.
									archivalTime = sbx200hu.b(processor.LastArchivalTime);
									// The qualified-status check runs only inside the chain block
									// and only when a signer certificate was found.
									if (signingCertificate != null)
									{
										CheckQualifiedStatus((SBX509.TElX509Certificate)signingCertificate.bj());
									}
									ReportChainValidated(signature, chainValidity);
								}
							}
							// A signature whose validation was skipped keeps the reset value 1 and
							// so also clears allSignaturesValid.
							if (signatureValidationResult != 0)
							{
								allSignaturesValid = false;
							}
						}
						finally
						{
							disposable = processor;
							// The processor is released for every signature, even when validation
							// throws, before the next one is created.
							sbx200hu.a(ref disposable);
						}
					}
					// The content copy runs after all signatures are processed, so a failure
					// during validation means no output is produced.
					if (!detached)
					{
						Stream output;
						if (!sbx200hu.u(outputFile))
						{
							output = sbx200h1.c(outputFile);
						}
						else if (outputStream == null)
						{
							// With neither an output file nor a stream, the content is gathered in
							// memory and exposed through n().
							output = new MemoryStream();
						}
						else
						{
							output = outputStream;
						}
						try
						{
							long position = 0L;
							// The buffer is sized to 65536 bytes through sbx200hu.a before the
							// copy loop.
							buffer = sbx200hu.a(buffer, 65536);
							// Reads the content in chunks at an explicit position. Example: with
							// Size 150000 and full reads, chunks of 65536, 65536 and 18928 bytes
							// are written.
							while (position < message.Content.Size)
							{
								SBCMS.TElCMSContent content = message.Content;
								int read = content.Read(ref buffer, 0, buffer != null ? buffer.Length : 0, position);
								output.Write(buffer, 0, read);
								position += read;
							}
							// Only the MemoryStream created above is converted; file and caller
							// streams are left as written.
							if (sbx200hu.u(outputFile) && outputStream == null)
							{
								outputData = ((MemoryStream)output).ToArray();
							}
						}
						finally
						{
							// A caller-supplied output stream is left open; only the file stream
							// or the MemoryStream created here is released.
							if (output != null && !ReferenceEquals(output, outputStream))
							{
								disposable = output;
								sbx200hu.a(ref disposable);
							}
						}
					}
				}
				finally
				{
					disposable = message;
					sbx200hu.a(ref disposable);
				}
			}
			finally
			{
				// Input and data are released only when opened here from a file or bytes, never
				// when they are the caller's streams.
				if (input != null && !ReferenceEquals(input, inputStream))
				{
					disposable = input;
					sbx200hu.a(ref disposable);
				}
				if (data != null && !ReferenceEquals(data, dataStream))
				{
					disposable = data;
					sbx200hu.a(ref disposable);
				}
			}
		}

		/// <summary>
		/// Resets every per-signature field, fills the fields that can be read without validation,
		/// classifies the signature level and asks the event owner what to validate. The sbx200jd
		/// value it returns drives Verify: b means signature only, c means chain only, d means both
		/// and a means neither.
		/// </summary>
		protected sbx200jd ProcessSignatureFound(SBCMS.TElCMSSignature signature, SBCAdES.TElCAdESSignatureProcessor processor)
		{
			// The previous signature's certificate holders are released first so that no stale
			// certificate survives when this signature's signer is not found.
			object item = signingCertificate;
			sbx200hu.a(ref item);
			signingCertificate = (sbx200v)item;
			item = timestampCertificate;
			sbx200hu.a(ref item);
			timestampCertificate = (sbx200v)item;
			item = countersignatureCertificate;
			sbx200hu.a(ref item);
			countersignatureCertificate = (sbx200v)item;
			timestampInfo.r();

			SBX509.TElX509Certificate certificate = FindSignerCertificate(signature.Signer);
			if (certificate != null)
			{
				signingCertificate = new sbx200v();
				// The found certificate is cloned into a new holder, so the holder does not depend
				// on the message's storage after the message is released.
				certificate.Clone((SBX509.TElX509Certificate)signingCertificate.bj(), false);
			}
			bool certificateFound = signingCertificate != null;
			publicKeyAlgorithm = signature.PublicKeyAlgorithm;
			hashAlgorithm = sbx200h2.d(signature.DigestAlgorithm);
			hasCountersignatures = signature.CountersignatureCount > 0;
			hasTimestamps = signature.TimestampCount > 0;
			signingTime = sbx200hu.b(signature.SigningTime);
			byte[] digest = signature.MessageDigest;
			messageDigest = sbx200hu.a(digest, 0, digest != null ? digest.Length : 0);
			try
			{
				// An unreadable content-type OID is stored as "" instead of aborting verification.
				contentType = SBStrUtils.__Global.OIDToStr(signature.ContentType);
			}
			catch (Exception)
			{
				contentType = "";
			}

			// Policy fields are reset each time, so a signature without a policy does not inherit
			// the previous signature's values.
			policyId = "";
			policyHash = sbx200hu.g();
			policyHashAlgorithm = "Unknown";
			policyUri = "";
			policyNoticeNumbers = sbx200hu.a(policyNoticeNumbers, 0);
			policyNoticeOrganization = "";
			policyExplicitText = "";
			if (signature.SignaturePolicy.Included)
			{
				policyId = SBStrUtils.__Global.OIDToStr(signature.SignaturePolicy.PolicyIdentifier);
				policyHash = signature.SignaturePolicy.PolicyHash.HashValue;
				policyHashAlgorithm = sbx200h2.d(signature.SignaturePolicy.PolicyHash.HashAlgorithm);
				int qualifierCount = signature.SignaturePolicy.QualifierCount;
				// A later URI qualifier overwrites an earlier one. For a user notice, the numbers
				// array is resized to that notice's count and refilled. Example: a URI qualifier
				// followed by a notice with 3 numbers sets policyUri and leaves a 3-element array.
				for (int q = 0; q < qualifierCount; q++)
				{
					if (signature.SignaturePolicy[q].QualifierType == SBCMS.TSBSPQualifierType.spqtURI)
					{
						policyUri = signature.SignaturePolicy[q].URI;
					}
					else if (signature.SignaturePolicy[q].QualifierType == SBCMS.TSBSPQualifierType.spqtUserNotice)
					{
						policyNoticeNumbers = sbx200hu.a(policyNoticeNumbers, signature.SignaturePolicy[q].NoticeNumberCount);
						int noticeCount = signature.SignaturePolicy[q].NoticeNumberCount;
						for (int n = 0; n < noticeCount; n++)
						{
							policyNoticeNumbers[n] = signature.SignaturePolicy[q][n];
						}
						policyNoticeOrganization = signature.SignaturePolicy[q].Organization;
						policyExplicitText = signature.SignaturePolicy[q].ExplicitText;
					}
				}
			}

			// Result fields start as "not yet validated", so skipped steps leave predictable
			// values: 1 for the signature, 0 for qualified status, and empty times.
			signatureValidationResult = 1;
			qualifiedStatus = 0;
			xu = 3;
			xv = 0;
			timestampTime = "";
			archivalTime = "";
			tslChecker.c();
			a(signature.CustomSignedAttributes, signedAttributes, true);
			a(signature.CustomUnsignedAttributes, unsignedAttributes, true);

			// Checks run from the most complete form down to the simplest, so the first match
			// wins. Example: a signature that passes both IsBaselineLTA and IsBES gets 12, not 1.
			// Reordering these branches changes the reported level.
			if (processor.IsBaselineLTA(false))
			{
				level = 12;
			}
			else if (processor.IsExtendedA(false))
			{
				level = 21;
			}
			else if (processor.IsBaselineLT(false))
			{
				level = 11;
			}
			else if (processor.IsExtendedXLType2(false))
			{
				level = 20;
			}
			else if (processor.IsExtendedXLType1(false))
			{
				level = 19;
			}
			else if (processor.IsXLType2(false))
			{
				level = 8;
			}
			else if (processor.IsXLType1(false))
			{
				level = 7;
			}
			else if (processor.IsExtendedXType2(false))
			{
				level = 18;
			}
			else if (processor.IsExtendedXType1(false))
			{
				level = 17;
			}
			else if (processor.IsXType2(false))
			{
				level = 6;
			}
			else if (processor.IsXType1(false))
			{
				level = 5;
			}
			else if (processor.IsExtendedC(false))
			{
				level = 16;
			}
			else if (processor.IsC(false))
			{
				level = 4;
			}
			else if (processor.IsBaselineT())
			{
				level = 10;
			}
			else if (processor.IsExtendedT())
			{
				level = 15;
			}
			else if (processor.IsT())
			{
				level = 3;
			}
			else if (processor.IsExtendedEPES())
			{
				level = 14;
			}
			else if (processor.IsEPES())
			{
				level = 2;
			}
			else if (processor.IsBaselineB())
			{
				level = 9;
			}
			else if (processor.IsExtendedBES())
			{
				level = 13;
			}
			else if (processor.IsBES())
			{
				level = 1;
			}
			else
			{
				level = 0;
			}

			sbx200jd action;
			if (events != null)
			{
				// Both choices default to true and travel as one-element boxes, so an event
				// handler that does nothing still gets full validation.
				bool[] validateSignatureBox = sbx200hu.a(true);
				bool[] validateChainBox = sbx200hu.a(true);
				events.FireSignatureFound(signature.Signer.Issuer.SaveToDNString(), signature.Signer.SerialNumber, signature.Signer.SubjectKeyIdentifier, certificateFound, validateSignatureBox, validateChainBox);
				bool validateSignature = sbx200hu.a(validateSignatureBox);
				bool validateChain = sbx200hu.a(validateChainBox);
				if (validateSignature)
				{
					action = validateChain ? sbx200jd.d : sbx200jd.b;
				}
				else
				{
					action = validateChain ? sbx200jd.c : sbx200jd.a;
				}
			}
			else
			{
				// Without an event sink, both signature and chain validation are requested.
				action = sbx200jd.d;
			}
			return action;
		}

		/// <summary>
		/// Stores the mapped result, which Verify later uses to clear allSignaturesValid, then
		/// reports it together with the signer's issuer, serial number and key identifier.
		/// </summary>
		protected void ReportSignatureValidated(SBCMS.TElCMSSignature signature, SBPKICommon.TSBCMSSignatureValidity validity)
		{
			signatureValidationResult = MapValidity(validity);
			if (events != null)
			{
				events.FireSignatureValidated(signature.Signer.Issuer.SaveToDNString(), signature.Signer.SerialNumber, signature.Signer.SubjectKeyIdentifier, signatureValidationResult);
			}
		}

		/// <summary>
		/// Stores the mapped chain result in xu. The event gets a null certificate id when no
		/// signer certificate was found.
		/// </summary>
		protected void ReportChainValidated(SBCMS.TElCMSSignature signature, SBCAdES.TSBCAdESSignatureValidity validity)
		{
			string certificateId = null;
			xu = MapValidity(validity);
			if (events != null)
			{
				if (signingCertificate != null)
				{
					certificateId = signingCertificate.bg();
				}
				events.FireChainValidated(certificateId, xu, 0);
			}
		}

		/// <summary>
		/// Replaces countersignatureCertificate with this countersigner's certificate, so after the
		/// loop it holds the last countersigner found. The countersignature's own
		/// LastValidationResult is what gets reported.
		/// </summary>
		protected void ReportCountersignatureValidated(SBCMS.TElCMSSignature signature, SBCMS.TElCMSSignature countersignature)
		{
			object item = countersignatureCertificate;
			sbx200hu.a(ref item);
			countersignatureCertificate = (sbx200v)item;
			SBX509.TElX509Certificate certificate = FindSignerCertificate(countersignature.Signer);
			if (certificate != null)
			{
				countersignatureCertificate = new sbx200v();
				certificate.Clone((SBX509.TElX509Certificate)countersignatureCertificate.bj(), false);
			}
			if (events != null)
			{
				events.FireCountersignatureValidated(countersignature.Signer.Issuer.SaveToDNString(), countersignature.Signer.SerialNumber, countersignature.Signer.SubjectKeyIdentifier, MapValidity(countersignature.LastValidationResult));
			}
		}

		/// <summary>
		/// A timestamp without signatures is ignored entirely, leaving timestampInfo and
		/// timestampCertificate unchanged. Otherwise only its first signature supplies the result,
		/// the validator details and the certificate.
		/// </summary>
		protected void ReportTimestampValidated(SBCMS.TElCMSSignature signature, SBCMS.TElCMSTimestamp timestamp)
		{
			if (timestamp.SignatureCount > 0)
			{
				object item = timestampCertificate;
				sbx200hu.a(ref item);
				timestampCertificate = (sbx200v)item;
				timestampInfo.r();
				timestampInfo.a(timestamp.Info);
				timestampInfo.g(MapValidity(timestamp[0].LastValidationResult));
				timestampInfo.h(sbx200h2.a(timestamp[0].LastValidatorValidity));
				timestampInfo.i(sbx200h2.q(timestamp[0].LastValidatorReason));
				SBX509.TElX509Certificate certificate = FindSignerCertificate(timestamp[0].Signer);
				if (certificate != null)
				{
					timestampCertificate = new sbx200v();
					certificate.Clone((SBX509.TElX509Certificate)timestampCertificate.bj(), false);
				}
				if (events != null)
				{
					events.FireTimestampValidated(timestamp[0].Signer.Issuer.SaveToDNString(), timestamp[0].Signer.SerialNumber, timestamp[0].Signer.SubjectKeyIdentifier, sbx200hu.b(timestamp.Info.Time), timestampInfo.t(), timestampInfo.u(), timestampInfo.v());
				}
			}
		}

		/// <summary>
		/// Maps a basic CMS result to an integer: 0 valid, 2 invalid, 3 signer not found, 4
		/// anything else.
		/// </summary>
		protected int MapValidity(SBPKICommon.TSBCMSSignatureValidity validity)
		{
			switch (validity)
			{
				case SBPKICommon.TSBCMSSignatureValidity.csvValid:
					return 0;
				case SBPKICommon.TSBCMSSignatureValidity.csvInvalid:
					return 2;
				case SBPKICommon.TSBCMSSignatureValidity.csvSignerNotFound:
					return 3;
				default:
					return 4;
			}
		}

		/// <summary>
		/// Maps an advanced result by severity. Problems that prove the signature bad (corruption,
		/// a failed chain, or an expired, revoked or malformed certificate) give 2. Missing or
		/// unverifiable information (incomplete chain, untrusted CA, no revocation or timestamp
		/// info, unknown) gives 1. Signer not found gives 3. Example: casvRevInfoNotFound maps to
		/// 1.
		/// </summary>
		protected int MapValidity(SBPKICommon.TSBCMSAdvancedSignatureValidity validity)
		{
			switch (validity)
			{
				case SBPKICommon.TSBCMSAdvancedSignatureValidity.casvValid:
					return 0;
				case SBPKICommon.TSBCMSAdvancedSignatureValidity.casvSignatureCorrupted:
					return 2;
				case SBPKICommon.TSBCMSAdvancedSignatureValidity.casvSignerNotFound:
					return 3;
				case SBPKICommon.TSBCMSAdvancedSignatureValidity.casvIncompleteChain:
					return 1;
				case SBPKICommon.TSBCMSAdvancedSignatureValidity.casvChainValidationFailed:
				case SBPKICommon.TSBCMSAdvancedSignatureValidity.casvCertificateExpired:
				case SBPKICommon.TSBCMSAdvancedSignatureValidity.casvCertificateRevoked:
				case SBPKICommon.TSBCMSAdvancedSignatureValidity.casvCertificateMalformed:
				case SBPKICommon.TSBCMSAdvancedSignatureValidity.casvCertificateCorrupted:
					return 2;
				case SBPKICommon.TSBCMSAdvancedSignatureValidity.casvUntrustedCA:
				case SBPKICommon.TSBCMSAdvancedSignatureValidity.casvRevInfoNotFound:
				case SBPKICommon.TSBCMSAdvancedSignatureValidity.casvTimestampInfoNotFound:
				case SBPKICommon.TSBCMSAdvancedSignatureValidity.casvUnknown:
					return 1;
				default:
					return 4;
			}
		}

		/// <summary>
		/// Maps a CAdES processor result: 0 valid, 2 invalid, and 3 for every other value.
		/// </summary>
		protected int MapValidity(SBCAdES.TSBCAdESSignatureValidity validity)
		{
			switch (validity)
			{
				case SBCAdES.TSBCAdESSignatureValidity.asvValid:
					return 0;
				case SBCAdES.TSBCAdESSignatureValidity.asvInvalid:
					return 2;
				default:
					return 3;
			}
		}

		/// <summary>
		/// Clears the message-level storages before extracting, so elements from an earlier Verify
		/// do not leak into signer lookup.
		/// </summary>
		protected void ExtractMessageElements(SBCMS.TElSignedCMSMessage message)
		{
			messageCertificates.Clear();
			messageCRLs.Clear();
			messageOCSPResponses.Clear();
			// OCSP responses come back in a plain list and are moved into the typed storage one by
			// one; the list is released in the finally block even when extraction throws.
			SBLists.ArrayList responses = new SBLists.ArrayList();
			try
			{
				message.ExtractAllValidationElements(messageCertificates, messageCRLs, responses);
				int count = responses.Count;
				for (int i = 0; i < count; i++)
				{
					messageOCSPResponses.Add(responses[i] as SBOCSPClient.TElOCSPResponse);
				}
			}
			finally
			{
				object item = responses;
				sbx200hu.a(ref item);
			}
			sbx200h3.a(message.Certificates, certificates, true);
			sbx200h3.a((SBCRLStorage.TElCustomCRLStorage)message.CRLs, crls, true);
			sbx200h3.a(message.OCSPResponses, ocspResponses, true);
		}

		/// <summary>
		/// Runs for every signature before its level is checked. It repeats the five sbx200h3.a
		/// calls also made in ConfigureProcessor, assigns xl as the trusted certificates, and
		/// resets xt, xu and the TSL checker.
		/// </summary>
		protected void PrepareProcessor(SBCAdES.TElCAdESSignatureProcessor processor)
		{
			sbx200h3.a(xb, (SBCustomCertStorage.TElCustomCertStorage)xl, true);
			sbx200h3.a(xd, (SBCustomCertStorage.TElCustomCertStorage)xm, true);
			sbx200h3.a(xf, (SBCustomCertStorage.TElCustomCertStorage)xn, true);
			sbx200h3.a(xh, (SBCRLStorage.TElCustomCRLStorage)xp, true);
			sbx200h3.a(xj, xq, true);
			processor.TrustedCertificates = xl;
			xt = "";
			xu = 3;
			tslChecker.c();
		}

		/// <summary>
		/// Applies the configuration to the processor just before chain validation. It rebuilds the
		/// certificate, CRL and OCSP collections, then adds the validation elements found in the
		/// signature's own message to xm, xp and xq.
		/// </summary>
		protected void ConfigureProcessor(SBCAdES.TElCAdESSignatureProcessor processor, SBCMS.TElCMSSignature signature, bool completeChain)
		{
			// A complete chain is forced only when wo is set and the caller asked for chain
			// validation; when the chain block runs only because of bs() or bt(), this stays
			// false.
			processor.ForceCompleteChainValidation = wo && completeChain;
			processor.IgnoreChainValidationErrors = wp;
			processor.DeepTimestampValidation = wq;
			processor.DeepCountersignatureValidation = wr;
			processor.AllowPartialValidationInfo = ws;
			processor.SkipValidationTimestampedSignatures = wt;
			processor.ReportInvalidTimestamps = wu;
			processor.AddReferenceToSigningCert = wv;
			processor.AddReferencesToIrrevocableCerts = ww;
			processor.AddReferencesToAllUsedCertsAndRevInfo = wx;
			processor.UseArchivalTimestampV3 = wy;
			// wz is an integer here, and any non-zero value turns revocation checking on.
			processor.PerformRevocationCheck = wz != 0;
			processor.OfflineMode = xa;
			processor.GracePeriod = xs;
			if (validationMoment != SBUtils.__Global.EmptyDateTime())
			{
				processor.ValidationMoment = validationMoment;
			}
			sbx200h3.a(xb, (SBCustomCertStorage.TElCustomCertStorage)xl, true);
			sbx200h3.a(xd, (SBCustomCertStorage.TElCustomCertStorage)xm, true);
			sbx200h3.a(xf, (SBCustomCertStorage.TElCustomCertStorage)xn, true);
			sbx200h3.a(xh, (SBCRLStorage.TElCustomCRLStorage)xp, true);
			sbx200h3.a(xj, xq, true);
			SBLists.ArrayList responses = new SBLists.ArrayList();
			try
			{
				// Extraction comes after the sbx200h3.a calls, so the elements added here are not
				// replaced by those calls.
				signature.GetSignedCMSMessage().ExtractAllValidationElements(xm, xp, responses);
				int count = responses.Count;
				for (int i = 0; i < count; i++)
				{
					xq.Add(responses[i] as SBOCSPClient.TElOCSPResponse);
				}
			}
			finally
			{
				object item = responses;
				sbx200hu.a(ref item);
			}
			processor.TrustedCertificates = xl;
			// The handlers are attached to a processor that is created and released per signature
			// in Verify, so each processor gets one attachment.
			processor.OnCertValidatorPrepared += new SBCAdES.TSBCAdESCertValidatorPreparedEvent(b);
			processor.OnCertValidatorFinished += new SBCAdES.TSBCAdESCertValidatorFinishedEvent(a);
			xt = "";
			xu = 3;
			tslChecker.c();
		}

		/// <summary>
		/// Looks up a signer's certificate by the identifier form its issuer record uses: issuer
		/// name and serial number with criteria 1|1024, or subject key identifier with criteria
		/// 128. messageCertificates is searched first; xd is tried only when that finds nothing and
		/// xd is not null. The certificate is returned uncloned, and callers clone it.
		/// </summary>
		protected SBX509.TElX509Certificate FindSignerCertificate(SBPKCS7Utils.TElPKCS7Issuer issuer)
		{
			SBX509.TElX509Certificate certificate = null;
			SBCustomCertStorage.TElCertificateLookup lookup = new SBCustomCertStorage.TElCertificateLookup((SBBaseClasses.Component)null);
			try
			{
				if (issuer.IssuerType == SBPKCS7Utils.TSBPKCS7IssuerType.itIssuerAndSerialNumber)
				{
					lookup.SerialNumber = issuer.SerialNumber;
					lookup.IssuerRDN.Assign(issuer.Issuer);
					lookup.Criteria = (1 | 1024);
				}
				else
				{
					lookup.SubjectKeyIdentifier = issuer.SubjectKeyIdentifier;
					lookup.Criteria = 128;
				}
				int index = messageCertificates.FindFirst(lookup);
				if (index >= 0)
				{
					certificate = messageCertificates[index];
				}
				if (certificate == null && xd != null)
				{
					index = xd.a(issuer);
					if (index >= 0)
					{
						certificate = xd.a(index).bj();
					}
				}
			}
			finally
			{
				object item = lookup;
				sbx200hu.a(ref item);
			}
			return certificate;
		}

		/// <summary>
		/// Resets the TSL checker and records 1 for a missing certificate or 0 otherwise before
		/// checking.
		/// </summary>
		protected void CheckQualifiedStatus(SBX509.TElX509Certificate certificate)
		{
			tslChecker.c();
			if (certificate == null)
			{
				tslChecker.a(1);
				return;
			}
			tslChecker.a(0);
			SBHTTPSClient.TElHTTPSClient client;
			// An HTTPS client is created only when tslChecker.d() is true, and a validator only
			// when tslChecker.e() is true. Either may be null when passed to tslChecker.a.
			if (tslChecker.d())
			{
				client = new SBHTTPSClient.TElHTTPSClient();
			}
			else
			{
				client = null;
			}
			SBCertValidator.TElX509CertificateValidator validator;
			if (tslChecker.e())
			{
				validator = new SBCertValidator.TElX509CertificateValidator();
			}
			else
			{
				validator = null;
			}
			try
			{
				if (client != null)
				{
					sbx200i1.a(client, xx, xw, xy);
					client.AutoValidateCertificates = true;
				}
				if (validator != null)
				{
					// xz.a registers the validator here and xz.b in the finally block undoes it,
					// so the two calls must stay paired around the check.
					xz.a(validator);
					sbx200h2.a(validator, wz, ck(), wp, cl(), (SBCustomCertStorage.TElCustomCertStorage)xl, (SBCustomCertStorage.TElCustomCertStorage)xm, (SBCRLStorage.TElCustomCRLStorage)xp, xq, (SBCustomCertStorage.TElCustomCertStorage)xn);
					validator.LookupCRLByNameIfDPNotPresent = true;
				}
				tslChecker.a(certificate, client, validator, validationMoment);
			}
			finally
			{
				object item;
				if (validator != null)
				{
					xz.b(validator);
					item = validator;
					sbx200hu.a(ref item);
				}
				item = client;
				sbx200hu.a(ref item);
			}
		}

		#endregion

		#region Accessors

		public string b()
		{
			return inputFile;
		}

		public void a(string value)
		{
			inputFile = value;
		}

		public string c()
		{
			return outputFile;
		}

		public void b(string value)
		{
			outputFile = value;
		}

		public string d()
		{
			return dataFile;
		}

		public void c(string value)
		{
			dataFile = value;
		}

		public Stream e()
		{
			return inputStream;
		}

		public void a(Stream value)
		{
			inputStream = value;
		}

		public Stream g()
		{
			return outputStream;
		}

		public void b(Stream value)
		{
			outputStream = value;
		}

		public Stream i()
		{
			return dataStream;
		}

		public void c(Stream value)
		{
			dataStream = value;
		}

		public byte[] m()
		{
			return inputData;
		}

		public void a(byte[] value)
		{
			// The setter passes the array through sbx200hu.a before storing it; the detached-data
			// setter b(byte[]) does the same.
			inputData = sbx200hu.a(value);
		}

		public byte[] n()
		{
			return outputData;
		}

		public byte[] o()
		{
			return dataBytes;
		}

		public void b(byte[] value)
		{
			dataBytes = sbx200hu.a(value);
		}

		/// <summary>
		/// Returns the stored numeric algorithm converted to a name through sbx200h2.b.
		/// </summary>
		public string p()
		{
			return sbx200h2.b(publicKeyAlgorithm);
		}

		public bool q()
		{
			return hasTimestamps;
		}

		public sbx200ak r()
		{
			return timestampInfo;
		}

		public bool s()
		{
			return hasCountersignatures;
		}

		public string t()
		{
			return contentType;
		}

		public int u()
		{
			return signatureValidationResult;
		}

		public bool v()
		{
			return allSignaturesValid;
		}

		public string w()
		{
			return signingTime;
		}

		public string x()
		{
			return timestampTime;
		}

		public string aa()
		{
			return messageDigest;
		}

		public string ab()
		{
			return hashAlgorithm;
		}

		public sbx200t ad()
		{
			return certificates;
		}

		public sbx200ab ag()
		{
			return crls;
		}

		public sbx200ac an()
		{
			return ocspResponses;
		}

		public sbx200v ao()
		{
			return signingCertificate;
		}

		public sbx200v ap()
		{
			return timestampCertificate;
		}

		public sbx200v aq()
		{
			return countersignatureCertificate;
		}

		public sbx200au @as()
		{
			return signedAttributes;
		}

		public sbx200au at()
		{
			return unsignedAttributes;
		}

		public int au()
		{
			return level;
		}

		public string av()
		{
			// The moment is stored as a DateTime and converted to and from a string by sbx200hu.b
			// and sbx200hu.s on each access.
			return sbx200hu.b(validationMoment);
		}

		public void d(string value)
		{
			validationMoment = sbx200hu.s(value);
		}

		public int ay()
		{
			return qualifiedStatus;
		}

		public string a6()
		{
			return archivalTime;
		}

		/// <summary>
		/// Returns the TSL checker's result, which is separate from the qualifiedStatus field
		/// returned by ay().
		/// </summary>
		public int a7()
		{
			return tslChecker.g();
		}

		public string a8()
		{
			return policyId;
		}

		public string ba()
		{
			// The policy hash is returned as a string built by sbx200hu.a over the whole array; a
			// null hash gives a length of 0.
			return sbx200hu.a(policyHash, 0, policyHash != null ? policyHash.Length : 0);
		}

		public string bb()
		{
			return policyUri;
		}

		public string bc()
		{
			return tempPath;
		}

		public void e(string value)
		{
			tempPath = value;
		}

		public string bd()
		{
			return reservedValue;
		}

		public void f(string value)
		{
			reservedValue = value;
		}

		/// <summary>
		/// Wraps bc() and e() so that the config getter and setter go through the same accessors as
		/// the public API.
		/// </summary>
		protected string TempPathValue
		{
			get { return bc(); }
			set { e(value); }
		}

		#endregion

		#region Config

		/// <summary>
		/// Reads named config values. "ContentType" is handled only by the setter, so reading it
		/// falls through to base.a7. The UseDefaultTSLs and CustomTSLs branches come before the
		/// sbx200ig.a test, so those two names are answered here even if sbx200ig.a would also
		/// accept them.
		/// </summary>
		protected override string a7(string name)
		{
			string result;
			if (SBStrUtils.__Global.StringEquals(name, "PolicyUNOrganization", true))
			{
				result = bl(policyNoticeOrganization);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "PolicyUNNumbers", true))
			{
				// Notice numbers are turned into one string by a, after ProcessSignatureFound or
				// the setter has filled them.
				result = a(policyNoticeNumbers);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "PolicyExplicitText", true))
			{
				result = bl(policyExplicitText);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "UseDefaultTSLs", true))
			{
				result = ai(tslChecker.i());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "CustomTSLs", true))
			{
				result = bl(tslChecker.m());
			}
			else if (sbx200ig.a(name))
			{
				result = tslChecker.b(name);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
			{
				result = bl(TempPathValue);
			}
			else
			{
				result = base.a7(name);
			}
			return result;
		}

		/// <summary>
		/// Writes named config values, and names not matched here go to base.a8. A value written to
		/// ContentType is overwritten by the next signature that ProcessSignatureFound handles.
		/// </summary>
		protected override void a8(string name, string value)
		{
			if (SBStrUtils.__Global.StringEquals(name, "ContentType", true))
			{
				contentType = bm(value);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "PolicyUNOrganization", true))
			{
				policyNoticeOrganization = bm(value);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "PolicyUNNumbers", true))
			{
				// An unparsable value is handled by a, which is given an empty array as the
				// fallback.
				policyNoticeNumbers = a(value, new int[0]);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "PolicyExplicitText", true))
			{
				policyExplicitText = bm(value);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "UseDefaultTSLs", true))
			{
				tslChecker.a(b(value, true));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "CustomTSLs", true))
			{
				tslChecker.c(bm(value));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
			{
				TempPathValue = bm(value);
			}
			else
			{
				base.a8(name, value);
			}
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Starts with empty names, null streams and empty result fields, and creates the storages,
		/// result collections and TSL checker it owns. allSignaturesValid starts false, so reading
		/// it before any Verify does not report success. policyHashAlgorithm starts as "" here but
		/// becomes "Unknown" once a signature is processed.
		/// </summary>
		public sbx200aw(object owner, object context) : base(owner, context)
		{
			if (owner is sbx200av)
			{
				events = (sbx200av)owner;
			}
			inputFile = "";
			outputFile = "";
			dataFile = "";
			inputStream = null;
			outputStream = null;
			dataStream = null;
			tempPath = "";
			messageCertificates = new SBCustomCertStorage.TElMemoryCertStorage();
			messageCRLs = new SBCRLStorage.TElMemoryCRLStorage();
			messageOCSPResponses = new SBOCSPStorage.TElOCSPResponseStorage();
			certificates = new sbx200t();
			crls = new sbx200ab();
			ocspResponses = new sbx200ac();
			signingCertificate = null;
			timestampCertificate = null;
			countersignatureCertificate = null;
			// Initial algorithm value shown until the first signature sets publicKeyAlgorithm.
			publicKeyAlgorithm = 0x7fff;
			hashAlgorithm = "Unknown";
			hasCountersignatures = false;
			hasTimestamps = false;
			timestampInfo = new sbx200ak();
			signingTime = "";
			messageDigest = "";
			signatureValidationResult = 1;
			allSignaturesValid = false;
			qualifiedStatus = 0;
			signedAttributes = new sbx200au();
			unsignedAttributes = new sbx200au();
			level = 0;
			contentType = "";
			policyId = "";
			policyHashAlgorithm = "";
			policyUri = "";
			policyNoticeOrganization = "";
			policyExplicitText = "";
			reservedValue = "";
			tslChecker = new sbx200if();
			sbx200id.a().h();
		}

		/// <summary>
		/// Releases everything the constructor and ProcessSignatureFound created, writing each
		/// released reference back to its field, and calls base.a9 last so that the base class is
		/// cleaned up after these members.
		/// </summary>
		public override void a9()
		{
			object item = timestampInfo;
			sbx200hu.a(ref item);
			timestampInfo = (sbx200ak)item;
			item = messageCertificates;
			sbx200hu.a(ref item);
			messageCertificates = (SBCustomCertStorage.TElMemoryCertStorage)item;
			item = messageCRLs;
			sbx200hu.a(ref item);
			messageCRLs = (SBCRLStorage.TElMemoryCRLStorage)item;
			item = messageOCSPResponses;
			sbx200hu.a(ref item);
			messageOCSPResponses = (SBOCSPStorage.TElOCSPResponseStorage)item;
			item = certificates;
			sbx200hu.a(ref item);
			certificates = (sbx200t)item;
			item = crls;
			sbx200hu.a(ref item);
			crls = (sbx200ab)item;
			item = ocspResponses;
			sbx200hu.a(ref item);
			ocspResponses = (sbx200ac)item;
			item = signingCertificate;
			sbx200hu.a(ref item);
			signingCertificate = (sbx200v)item;
			item = timestampCertificate;
			sbx200hu.a(ref item);
			timestampCertificate = (sbx200v)item;
			item = countersignatureCertificate;
			sbx200hu.a(ref item);
			countersignatureCertificate = (sbx200v)item;
			item = signedAttributes;
			sbx200hu.a(ref item);
			signedAttributes = (sbx200au)item;
			item = unsignedAttributes;
			sbx200hu.a(ref item);
			unsignedAttributes = (sbx200au)item;
			item = tslChecker;
			sbx200hu.a(ref item);
			tslChecker = (sbx200if)item;
			base.a9();
		}

		#endregion
	}
	#endregion
}
