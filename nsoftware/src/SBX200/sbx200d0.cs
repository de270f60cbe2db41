/*
 * Verifies the digital signatures of a PDF document. be opens the input held in bag into baf and
 * wraps every signature in an sbx200dy entry of signatures. For each signature handled by a PAdES
 * security handler it extracts the signer, the timestamp and the embedded revocation data,
 * validates the signature, and can then validate the timestamp certificate and the signer's chain
 * with one TElX509CertificateValidator that is shared across the loop. Results are stored both on
 * this object, for the current signature, and on each sbx200dy entry, and are reported through the
 * optional eventSink owner. Each public operation pairs OpenDocument with CloseDocument in a
 * finally block, and a9 releases everything the object owns.
 */
using SBX200;
using SBX200I;

using System;
using SBUtils;

namespace SBX200
{
	[sbx200hn("PDFVerifier", 2051, "")]
	public class sbx200d0 : sbx200ds
	{
		/// <summary>
		/// Set only when the owner passed to the constructor is an sbx200dz. Every event-firing
		/// path checks it for null and skips the event when there is no sink.
		/// </summary>
		protected sbx200dz eventSink;
		
		/// <summary>
		/// EmptyDateTime means unset. In that case PrepareValidation leaves the handler's own
		/// moment alone, and be falls back to the timestamp time, the signing time or the current
		/// UTC time.
		/// </summary>
		protected DateTime validationMoment;
		
		protected bool offlineMode;
		
		/// <summary>
		/// Written only through the GracePeriod config key in a8, and read by the validator setup
		/// through bg.
		/// </summary>
		protected int gracePeriod;
		
		/// <summary>
		/// Defaults to 1. be passes it to sbx200h2.a through bh, while CheckQualifiedStatus passes
		/// the field directly.
		/// </summary>
		protected int revocationCheck;
		
		protected bool forceCompleteChainValidation;
		
		protected bool ignoreChainValidationErrors;
		
		protected sbx200d1 signatures;
		
		protected sbx200dy currentSignature;
		
		/// <summary>
		/// Reset to 1 at the start of each signature. be sets 0 for a valid signature, 2 for an
		/// invalid one and 4 when Validate throws. It sets 3 when the listener declines
		/// verification and no signer certificate was found.
		/// </summary>
		protected int signatureResult;
		
		/// <summary>
		/// Set to true before the loop in be and cleared by any signature whose signatureResult is
		/// not 0.
		/// </summary>
		protected bool allSignaturesValid;
		
		protected sbx200v signingCertificate;
		
		protected sbx200t embeddedCertificates;
		
		protected sbx200ab embeddedCRLs;
		
		protected sbx200ac embeddedOCSPs;
		
		protected sbx200v tsaCertificate;
		
		/// <summary>
		/// Cleared by ExtractSignatureInfo through r() for every signature, and exposed by w.
		/// </summary>
		protected sbx200ak validationData;
		
		protected SBX509.TSBCertificateValidity chainValidationResult;
		
		protected int chainValidationDetails;
		
		/// <summary>
		/// Copied from the validator's InternalLogger after chain validation. It stays empty when
		/// the chain is not validated.
		/// </summary>
		protected string validationLog;
		
		/// <summary>
		/// Each own* collection is created in the constructor and released in a9. Its matching
		/// field (knownCertificates, trustedCertificates and so on) either points at it or is null
		/// after a setter received null. PrepareValidation reads the own* collections.
		/// </summary>
		protected sbx200t ownKnownCertificates;
		
		protected sbx200t knownCertificates;
		
		protected sbx200t ownTrustedCertificates;
		
		protected sbx200t trustedCertificates;
		
		protected sbx200t ownBlockedCertificates;
		
		protected sbx200t blockedCertificates;
		
		protected sbx200ab ownKnownCRLs;
		
		protected sbx200ab knownCRLs;
		
		protected sbx200ac ownKnownOCSPs;
		
		protected sbx200ac knownOCSPs;
		
		/// <summary>
		/// Memory storages that PrepareValidation fills from the own* collections and hands to the
		/// validator. After be finishes, ClearStorages empties the three certificate storages.
		/// </summary>
		protected SBCustomCertStorage.TElMemoryCertStorage knownCertStorage;
		
		protected SBCustomCertStorage.TElMemoryCertStorage trustedCertStorage;
		
		protected SBCustomCertStorage.TElMemoryCertStorage blockedCertStorage;
		
		protected SBCRLStorage.TElMemoryCRLStorage crlStorage;
		
		protected SBOCSPStorage.TElOCSPResponseStorage ocspStorage;
		
		/// <summary>
		/// Revocation transport settings. revocationClients is built from these three clients and
		/// is attached to a validator with a and detached with b.
		/// </summary>
		protected sbx200ad crlClient;
		
		protected sbx200ae httpClient;
		
		protected sbx200af ocspClient;
		
		protected sbx200h8 revocationClients;
		
		protected string customData;
		
		/// <summary>
		/// Reset with c at the start of every signature. Its result g is stored on each sbx200dy
		/// entry and exposed by ay, and TSL config keys are routed to it in a7 and a8.
		/// </summary>
		protected sbx200if qualifiedStatusChecker;
		
		/// <summary>
		/// Creates baf and opens bag into it. The decryption-info and temporary-stream callbacks
		/// are wired before Open so they are in place while the file loads. On a load failure, or
		/// when the opened document is not signed, baf and bae are released before the error is
		/// reported.
		/// </summary>
		protected void OpenDocument()
		{
			sbx200d0 self = this;
			self.ci();
			baf = new SBPDF.TElPDFDocument();
			try
			{
				baf.DecryptionMode = 2;
				baf.OwnActivatedSecurityHandlers = true;
				baf.OnDecryptionInfoNeeded += new SBPDFCore.TSBPDFDecryptionInfoNeededEvent(((sbx200ds) (self)).c);
				baf.OnCreateTemporaryStream += new SBPDFCore.TSBPDFCreateTemporaryStreamEvent(a);
				// The document and its underlying PDFFile each raise their own temporary-stream
				// event, so both are routed to the same handler a.
				baf.PDFFile.OnCreateTemporaryStream += new SBPDFCore.TSBPDFCreateTemporaryStreamEvent(a);
				// baf is handed to the base hook a under a named stage, once before Open and once
				// after it.
				self.a(0, "PDFVerifier.BeforeOpenDocument.PDFDocument", baf);
				baf.Open(bag);
				self.a(0, "PDFVerifier.AfterOpenDocument.PDFDocument", baf);
			}
			catch (Exception error)
			{
				Release(ref baf);
				Release(ref bae);
				sbx200h1.a(error, "Failed to load the file");
			}
			// Code 26214408 is passed to sbx200hu.b when the opened document carries no signature.
			if ((!baf.Signed))
			{
				Release(ref baf);
				Release(ref bae);
				sbx200hu.b(26214408, "The file is not signed");
			}
		}
		
		/// <summary>
		/// Closes baf with Close(false). The finally block releases baf and bae and runs ck and cl
		/// even if Close throws.
		/// </summary>
		protected void CloseDocument()
		{
			sbx200d0 self = this;
			try
			{
				baf.Close(false);
			}
			finally
			{
				Release(ref baf);
				Release(ref bae);
				self.ck();
				self.cl();
			}
		}
		
		/// <summary>
		/// Refreshes the per-signature output from a PAdES handler. It copies the signer
		/// certificate, the first timestamp's signer certificate, the embedded certificates, and
		/// the CRLs and OCSP responses from both the signature's revocation info and the DSS. It
		/// writes to currentSignature, so be must select the current signature before calling it.
		/// </summary>
		protected void ExtractSignatureInfo(SBPAdES.TElPDFAdvancedPublicKeySecurityHandler handler)
		{
			int index;
			sbx200a6 crlItem;
			sbx200c4 ocspItem;
			SBOCSPClient.TElOCSPResponse response;
			// The previous signature's certificate is released first, so a signature without a
			// signer certificate leaves signingCertificate null rather than stale.
			Release(ref signingCertificate);
			if ((handler.GetSignerCertificate( ) != null))
			{
				signingCertificate = new sbx200v();
				// The signer certificate is cloned into the sbx200v wrapper's certificate from
				// bj(), and its bg() value is stored on currentSignature.
				handler.GetSignerCertificate( ).Clone(signingCertificate.bj( ), true);
				currentSignature.bdd = signingCertificate.bg( );
			}
			// tsaCertificate is released for the same reason. It stays null when there is no CMS
			// signature, no timestamp or no timestamp signer, and be then skips TSA validation.
			Release(ref tsaCertificate);
			validationData.r( );
			if ((handler.CMS.SignatureCount > 0))
			{
				// Only the first CMS signature and its first timestamp are examined.
				if ((handler.CMS[0].TimestampCount > 0) && ((handler.CMS[0].get_Timestamps(0).Info.GetSignerCertificate( ) != null)))
				{
					tsaCertificate = new sbx200v();
					handler.CMS[0].get_Timestamps(0).Info.GetSignerCertificate( ).Clone(tsaCertificate.bj( ), true);
				}
				currentSignature.bdf = (handler.CMS[0].TimestampCount > 0);
			}
			else
			{
				currentSignature.bdf = false;
			}
			currentSignature.bdg = sbx200h2.d(handler.HashAlgorithm);
			sbx200h3.a(handler.Certificates, embeddedCertificates, true);
			// CRLs from the signature's own revocation info and from the DSS are appended to the
			// same list, in that order.
			embeddedCRLs.Clear();
			{
				// last is incremented so the do-while stops once index reaches CRLCount. For
				// example, CRLCount 3 makes last 2 and then 3, and indexes 0, 1 and 2 are visited.
				// With CRLCount 0, last is -1 and the body is skipped.
				int last = handler.RevocationInfo.CRLCount- 1;
				index = 0;
				if ((index <= last))
				{
					last++;
					do
					{
						crlItem = new sbx200a6();
						try
						{
							crlItem.r().Assign(handler.RevocationInfo[index]);
						}
						catch (Exception)
						{
							// If Assign throws, the new item is released before rethrowing. Items
							// already added stay in embeddedCRLs.
							Release(ref crlItem);
							throw;
						}
						embeddedCRLs.e(crlItem);
						index++;
					}
					while (index != last);
				}
			}
			{
				int last = handler.DSSRevocationInfo.CRLCount- 1;
				index = 0;
				if ((index <= last))
				{
					last++;
					do
					{
						crlItem = new sbx200a6();
						try
						{
							crlItem.r().Assign(handler.DSSRevocationInfo[index]);
						}
						catch (Exception)
						{
							Release(ref crlItem);
							throw;
						}
						embeddedCRLs.e(crlItem);
						index++;
					}
					while (index != last);
				}
			}
			embeddedOCSPs.Clear();
			// One TElOCSPResponse is reused as a parse buffer. Each raw response is loaded into it
			// and assigned into a new sbx200c4, and the buffer is released in the finally block.
			response = new SBOCSPClient.TElOCSPResponse();
			try
			{
				{
					int last = handler.RevocationInfo.OCSPResponseCount- 1;
					index = 0;
					if ((index <= last))
					{
						last++;
						do
						{
							// A null raw response is loaded with length 0.
							response.Load(handler.RevocationInfo.get_OCSPResponses(index), 0, ((handler.RevocationInfo.get_OCSPResponses(index) != null) ? (handler.RevocationInfo.get_OCSPResponses(index).Length) : (0)));
							ocspItem = new sbx200c4();
							try
							{
								ocspItem.m().Assign(response);
							}
							catch (Exception)
							{
								Release(ref ocspItem);
								throw;
							}
							embeddedOCSPs.e(ocspItem);
							index++;
						}
						while (index != last);
					}
				}
				{
					int last = handler.DSSRevocationInfo.OCSPResponseCount- 1;
					index = 0;
					if ((index <= last))
					{
						last++;
						do
						{
							response.Load(handler.DSSRevocationInfo.get_OCSPResponses(index), 0, ((handler.DSSRevocationInfo.get_OCSPResponses(index) != null) ? (handler.DSSRevocationInfo.get_OCSPResponses(index).Length) : (0)));
							ocspItem = new sbx200c4();
							try
							{
								ocspItem.m().Assign(response);
							}
							catch (Exception)
							{
								Release(ref ocspItem);
								throw;
							}
							embeddedOCSPs.e(ocspItem);
							index++;
						}
						while (index != last);
					}
				}
			}
			finally
			{
				Release(ref response);
			}
		}
		
		/// <summary>
		/// Sets the handler flags and rebuilds the validator's certificate and revocation material
		/// for one signature. be calls it before signature.Validate.
		/// </summary>
		protected void PrepareValidation(SBPAdES.TElPDFAdvancedPublicKeySecurityHandler handler, SBCertValidator.TElX509CertificateValidator validator)
		{
			sbx200d0 self = this;
			handler.ForceCompleteChainValidation = forceCompleteChainValidation;
			handler.IgnoreChainValidationErrors = ignoreChainValidationErrors;
			handler.OfflineMode = offlineMode;
			handler.DeepValidation = false;
			// Only an explicitly set moment overrides the handler's validation moment.
			if ((validationMoment != SBUtils.__Global.EmptyDateTime()))
			{
				handler.ValidationMoment = validationMoment;
			}
			// Copies the own* collections into the memory storages, which sbx200h2.a then passes
			// to the validator.
			sbx200h3.a(ownKnownCertificates, knownCertStorage, true);
			sbx200h3.a(ownTrustedCertificates, trustedCertStorage, true);
			sbx200h3.a(ownBlockedCertificates, blockedCertStorage, true);
			sbx200h3.a(ownKnownCRLs, crlStorage, true);
			sbx200h3.a(ownKnownOCSPs, ocspStorage, true);
			// be reuses one validator for every signature, so its lists are cleared first to drop
			// the previous signature's material.
			validator.ClearTrustedCertificates();
			validator.ClearBlockedCertificates();
			validator.ClearKnownCertificates();
			validator.ClearKnownCRLs();
			validator.ClearKnownOCSPResponses();
			// Revocation check mode, offline flag and grace period are passed through bh, bf and
			// bg.
			sbx200h2.a(validator, self.bh( ), self.bf( ), ignoreChainValidationErrors, self.bg( ), knownCertStorage, trustedCertStorage, crlStorage, ocspStorage, blockedCertStorage);
			validator.AddKnownCertificates(handler.Certificates);
			int index;
			SBOCSPClient.TElOCSPResponse response;
			{
				int last = handler.RevocationInfo.CRLCount- 1;
				index = 0;
				if ((index <= last))
				{
					last++;
					do
					{
						// Embedded CRLs go into crlStorage itself, which is then added to the
						// validator as a whole.
						crlStorage.Add(handler.RevocationInfo[index]);
						index++;
					}
					while (index != last);
				}
			}
			{
				int last = handler.DSSRevocationInfo.CRLCount- 1;
				index = 0;
				if ((index <= last))
				{
					last++;
					do
					{
						crlStorage.Add(handler.DSSRevocationInfo[index]);
						index++;
					}
					while (index != last);
				}
			}
			validator.AddKnownCRLs(crlStorage);
			response = new SBOCSPClient.TElOCSPResponse();
			try
			{
				{
					int last = handler.RevocationInfo.OCSPResponseCount- 1;
					index = 0;
					if ((index <= last))
					{
						last++;
						do
						{
							response.Load(handler.RevocationInfo.get_OCSPResponses(index), 0, ((handler.RevocationInfo.get_OCSPResponses(index) != null) ? (handler.RevocationInfo.get_OCSPResponses(index).Length) : (0)));
							// OCSP responses are added to the validator one by one as each is
							// loaded into the reused buffer.
							validator.AddKnownOCSPResponses(response);
							index++;
						}
						while (index != last);
					}
				}
				{
					int last = handler.DSSRevocationInfo.OCSPResponseCount- 1;
					index = 0;
					if ((index <= last))
					{
						last++;
						do
						{
							response.Load(handler.DSSRevocationInfo.get_OCSPResponses(index), 0, ((handler.DSSRevocationInfo.get_OCSPResponses(index) != null) ? (handler.DSSRevocationInfo.get_OCSPResponses(index).Length) : (0)));
							validator.AddKnownOCSPResponses(response);
							index++;
						}
						while (index != last);
					}
				}
			}
			finally
			{
				Release(ref response);
			}
		}
		
		/// <summary>
		/// Empties only the certificate storages. crlStorage and ocspStorage keep what
		/// PrepareValidation added.
		/// </summary>
		protected void ClearStorages()
		{
			knownCertStorage.Clear();
			trustedCertStorage.Clear();
			blockedCertStorage.Clear();
		}
		
		/// <summary>
		/// Resets the checker, then records 1 and returns for a null certificate, or records 0 and
		/// runs the check. The HTTPS client and the validator are created only when the checker's d
		/// and e return true.
		/// </summary>
		protected void CheckQualifiedStatus(SBX509.TElX509Certificate certificate)
		{
			sbx200d0 self = this;
			qualifiedStatusChecker.c();
			if ((certificate == null))
			{
				qualifiedStatusChecker.a(1);
				return ;
			}
			qualifiedStatusChecker.a(0);
			SBHTTPSClient.TElHTTPSClient client = ((qualifiedStatusChecker.d( )) ? (new SBHTTPSClient.TElHTTPSClient()) : (null));
			SBCertValidator.TElX509CertificateValidator validator = ((qualifiedStatusChecker.e( )) ? (new SBCertValidator.TElX509CertificateValidator()) : (null));
			try
			{
				if ((client != null))
				{
					sbx200i1.a(client, httpClient, crlClient, ocspClient);
					client.AutoValidateCertificates = true;
				}
				if ((validator != null))
				{
					revocationClients.a(validator);
					// The validator gets the same settings and storages as chain validation in be,
					// with revocationCheck read from the field.
					sbx200h2.a(validator, revocationCheck, self.bf( ), ignoreChainValidationErrors, self.bg( ), knownCertStorage, trustedCertStorage, crlStorage, ocspStorage, blockedCertStorage);
					validator.LookupCRLByNameIfDPNotPresent = true;
				}
				qualifiedStatusChecker.a(certificate, client, validator, validationMoment);
			}
			finally
			{
				// Revocation clients are detached before the validator is released. The client is
				// released whether or not it was created.
				if ((validator != null))
				{
					revocationClients.b(validator);
					Release(ref validator);
				}
				Release(ref client);
			}
		}
		
		/// <summary>
		/// Forwards the decryption-info request to eventSink. Without a sink the needed array is
		/// left unchanged.
		/// </summary>
		protected override void aa(bool[] needed)
		{
			if ((eventSink == null))
			{
				return ;
			}
			eventSink.FireDecryptionInfoNeeded(needed);
		}
		
		/// <summary>
		/// Forwards the recipient details to eventSink, and does nothing when there is no sink.
		/// </summary>
		protected override void ab(string issuer, byte[] serialNumber, byte[] subjectKeyIdentifier, bool certFound)
		{
			if ((eventSink == null))
			{
				return ;
			}
			eventSink.FireRecipientFound(issuer, serialNumber, subjectKeyIdentifier, certFound);
		}
		
		/// <summary>
		/// Sets validity to cvOk for any certificate and does not change reason.
		/// </summary>
		protected void HandleCertificateValidate(object sender, SBX509.TElX509Certificate certificate, ref SBX509.TSBCertificateValidity validity, ref int reason)
		{
			validity = SBX509.TSBCertificateValidity.cvOk;
		}
		
		/// <summary>
		/// Converts validationMoment to a string through sbx200hu.b. The setter a parses it back
		/// through sbx200hu.s.
		/// </summary>
		public string e()
		{
			string result = sbx200hu.b(validationMoment);
			return result;
		}
		
		public void a(string value)
		{
			validationMoment = sbx200hu.s(value);
		}
		
		public bool g()
		{
			bool result = offlineMode;
			return result;
		}
		
		public void a(bool value)
		{
			offlineMode = value;
		}
		
		public int i()
		{
			int result = gracePeriod;
			return result;
		}
		
		public int m()
		{
			int result = revocationCheck;
			return result;
		}
		
		public void a(int value)
		{
			revocationCheck = value;
		}
		
		public bool n()
		{
			bool result = ignoreChainValidationErrors;
			return result;
		}
		
		public void b(bool value)
		{
			ignoreChainValidationErrors = value;
		}
		
		public sbx200t o()
		{
			sbx200t result = knownCertificates;
			return result;
		}
		
		/// <summary>
		/// Passing the current collection or the owned one does nothing. A non-null value is given
		/// to ownKnownCertificates.a and knownCertificates then points at the owned collection.
		/// Null clears the owned collection and sets knownCertificates to null. The trusted,
		/// blocked, CRL and OCSP setters below follow the same rule.
		/// </summary>
		public void a(sbx200t value)
		{
			if (((value != knownCertificates) && (value != ownKnownCertificates)))
			{
				if ((value != null))
				{
					ownKnownCertificates.a(value);
					knownCertificates = ownKnownCertificates;
				}
				else
				{
					ownKnownCertificates.Clear();
					knownCertificates = null;
				}
			}
		}
		
		public sbx200t p()
		{
			sbx200t result = trustedCertificates;
			return result;
		}
		
		public void b(sbx200t value)
		{
			if (((value != trustedCertificates) && (value != ownTrustedCertificates)))
			{
				if ((value != null))
				{
					ownTrustedCertificates.a(value);
					trustedCertificates = ownTrustedCertificates;
				}
				else
				{
					ownTrustedCertificates.Clear();
					trustedCertificates = null;
				}
			}
		}
		
		public sbx200t q()
		{
			sbx200t result = blockedCertificates;
			return result;
		}
		
		public void c(sbx200t value)
		{
			if (((value != blockedCertificates) && (value != ownBlockedCertificates)))
			{
				if ((value != null))
				{
					ownBlockedCertificates.a(value);
					blockedCertificates = ownBlockedCertificates;
				}
				else
				{
					ownBlockedCertificates.Clear();
					blockedCertificates = null;
				}
			}
		}
		
		public sbx200ab r()
		{
			sbx200ab result = knownCRLs;
			return result;
		}
		
		public void a(sbx200ab value)
		{
			if (((value != knownCRLs) && (value != ownKnownCRLs)))
			{
				if ((value != null))
				{
					ownKnownCRLs.a(value);
					knownCRLs = ownKnownCRLs;
				}
				else
				{
					ownKnownCRLs.Clear();
					knownCRLs = null;
				}
			}
		}
		
		public sbx200ac s()
		{
			sbx200ac result = knownOCSPs;
			return result;
		}
		
		public void a(sbx200ac value)
		{
			if (((value != knownOCSPs) && (value != ownKnownOCSPs)))
			{
				if ((value != null))
				{
					ownKnownOCSPs.a(value);
					knownOCSPs = ownKnownOCSPs;
				}
				else
				{
					ownKnownOCSPs.Clear();
					knownOCSPs = null;
				}
			}
		}
		
		public sbx200d1 t()
		{
			sbx200d1 result = signatures;
			return result;
		}
		
		public sbx200dy u()
		{
			sbx200dy result = currentSignature;
			return result;
		}
		
		public sbx200v v()
		{
			sbx200v result = tsaCertificate;
			return result;
		}
		
		public sbx200ak w()
		{
			sbx200ak result = validationData;
			return result;
		}
		
		public int x()
		{
			int result = signatureResult;
			return result;
		}
		
		public bool aa()
		{
			bool result = allSignaturesValid;
			return result;
		}
		
		public string ab()
		{
			string result = validationLog;
			return result;
		}
		
		/// <summary>
		/// Returns an empty string while currentSignature is null, as before be has selected a
		/// signature.
		/// </summary>
		public string ad()
		{
			string result;
			if (currentSignature != null)
			{
				result = currentSignature.cw( );
			}
			else
			{
				result = "";
			}
			return result;
		}
		
		public string ag()
		{
			string result;
			if (currentSignature != null)
			{
				result = currentSignature.d9( );
			}
			else
			{
				result = "";
			}
			return result;
		}
		
		public bool an()
		{
			bool result;
			if (currentSignature != null)
			{
				result = currentSignature.ea( );
			}
			else
			{
				result = false;
			}
			return result;
		}
		
		/// <summary>
		/// Converts chainValidationResult to an int code through sbx200h2.a. ap converts the
		/// details through q.
		/// </summary>
		public int ao()
		{
			int result = sbx200h2.a(chainValidationResult);
			return result;
		}
		
		public int ap()
		{
			int result = sbx200h2.q(chainValidationDetails);
			return result;
		}
		
		public sbx200v aq()
		{
			sbx200v result = signingCertificate;
			return result;
		}
		
		public sbx200t @as()
		{
			sbx200t result = embeddedCertificates;
			return result;
		}
		
		public sbx200ab at()
		{
			sbx200ab result = embeddedCRLs;
			return result;
		}
		
		public sbx200ac au()
		{
			sbx200ac result = embeddedOCSPs;
			return result;
		}
		
		public bool av()
		{
			bool result = forceCompleteChainValidation;
			return result;
		}
		
		public void c(bool value)
		{
			forceCompleteChainValidation = value;
		}
		
		/// <summary>
		/// Result of the most recent qualified status check.
		/// </summary>
		public int ay()
		{
			int result = qualifiedStatusChecker.g( );
			return result;
		}
		
		public sbx200ad a6()
		{
			sbx200ad result = crlClient;
			return result;
		}
		
		public sbx200ae a7()
		{
			sbx200ae result = httpClient;
			return result;
		}
		
		public sbx200af a8()
		{
			sbx200af result = ocspClient;
			return result;
		}
		
		/// <summary>
		/// Returns null. The setter d ignores its argument, and bb also returns null.
		/// </summary>
		public sbx200t ba()
		{
			sbx200t result = default(sbx200t);
			return result;
		}
		
		public void d(sbx200t value)
		{
		}
		
		public sbx200t bb()
		{
			sbx200t result = default(sbx200t);
			return result;
		}
		
		public string bc()
		{
			string result = customData;
			return result;
		}
		
		public void b(string value)
		{
			customData = value;
		}
		
		/// <summary>
		/// Config getter. The four names listed here are handled by this class. Other names that
		/// sbx200ig.a accepts are answered by the qualified status checker, and the rest go to the
		/// base class.
		/// </summary>
		protected override string a7(string name)
		{
			sbx200d0 self = this;
			string result;
			if (SBStrUtils.__Global.StringEquals(name, "ForceCompleteChainValidation", true))
			{
				result = self.ai(self.GetForceCompleteChainValidation( ));
			}
			else
			{
				if (SBStrUtils.__Global.StringEquals(name, "GracePeriod", true))
				{
					result = self.f(gracePeriod);
				}
				else
				{
					if (SBStrUtils.__Global.StringEquals(name, "UseDefaultTSLs", true))
					{
						result = self.ai(qualifiedStatusChecker.i( ));
					}
					else
					{
						if (SBStrUtils.__Global.StringEquals(name, "CustomTSLs", true))
						{
							result = self.bl(qualifiedStatusChecker.m( ));
						}
						else
						{
							if (sbx200ig.a(name))
							{
								result = qualifiedStatusChecker.b(name);
							}
							else
							{
								result = base.a7(name);
							}
						}
					}
				}
			}
			return result;
		}
		
		/// <summary>
		/// Config setter. GracePeriod is parsed with 0 as the second argument and cast from long to
		/// int. The two boolean keys pass the current value or true as the second argument to b.
		/// </summary>
		protected override void a8(string name, string value)
		{
			sbx200d0 self = this;
			if (SBStrUtils.__Global.StringEquals(name, "ForceCompleteChainValidation", true))
			{
				self.SetForceCompleteChainValidation(self.b(value, self.GetForceCompleteChainValidation( )));
			}
			else
			{
				if (SBStrUtils.__Global.StringEquals(name, "GracePeriod", true))
				{
					gracePeriod = (int)(self.a(value, 0L));
				}
				else
				{
					if (SBStrUtils.__Global.StringEquals(name, "UseDefaultTSLs", true))
					{
						qualifiedStatusChecker.a(self.b(value, true));
					}
					else
					{
						if (SBStrUtils.__Global.StringEquals(name, "CustomTSLs", true))
						{
							qualifiedStatusChecker.c(self.bm(value));
						}
						else
						{
							base.a8(name, value);
						}
					}
				}
			}
		}
		
		protected bool GetForceCompleteChainValidation()
		{
			sbx200d0 self = this;
			return self.av( );
		}
		
		protected void SetForceCompleteChainValidation(bool value)
		{
			sbx200d0 self = this;
			self.c(value);
		}
		
		/// <summary>
		/// Defaults are: no validation moment, online, complete chain validation forced,
		/// revocationCheck 1, signatureResult 1 and chain unvalidated. Each public collection field
		/// starts out pointing at its owned counterpart.
		/// </summary>
		public sbx200d0(object owner, object options) : base(owner, options)
		{
			if ((owner is sbx200dz))
			{
				eventSink = (sbx200dz) owner;
			}
			sbx200ip.b();
			validationMoment = SBUtils.__Global.EmptyDateTime();
			offlineMode = false;
			gracePeriod = 0;
			forceCompleteChainValidation = true;
			ignoreChainValidationErrors = false;
			revocationCheck = 1;
			signatures = new sbx200d1();
			signatureResult = 1;
			allSignaturesValid = false;
			currentSignature = null;
			signingCertificate = null;
			embeddedCertificates = new sbx200t();
			embeddedCRLs = new sbx200ab();
			embeddedOCSPs = new sbx200ac();
			tsaCertificate = null;
			validationData = new sbx200ak();
			validationLog = "";
			chainValidationResult = SBX509.TSBCertificateValidity.cvChainUnvalidated;
			chainValidationDetails = 0;
			customData = "";
			ownKnownCertificates = new sbx200t();
			ownTrustedCertificates = new sbx200t();
			ownBlockedCertificates = new sbx200t();
			ownKnownCRLs = new sbx200ab();
			ownKnownOCSPs = new sbx200ac();
			knownCertificates = ownKnownCertificates;
			trustedCertificates = ownTrustedCertificates;
			blockedCertificates = ownBlockedCertificates;
			knownCRLs = ownKnownCRLs;
			knownOCSPs = ownKnownOCSPs;
			knownCertStorage = new SBCustomCertStorage.TElMemoryCertStorage(null);
			trustedCertStorage = new SBCustomCertStorage.TElMemoryCertStorage(null);
			blockedCertStorage = new SBCustomCertStorage.TElMemoryCertStorage(null);
			crlStorage = new SBCRLStorage.TElMemoryCRLStorage();
			ocspStorage = new SBOCSPStorage.TElOCSPResponseStorage();
			crlClient = new sbx200ad();
			httpClient = new sbx200ae();
			ocspClient = new sbx200af();
			// Must follow the creation of the three clients it is built from.
			revocationClients = new sbx200h8(httpClient, crlClient, ocspClient);
			qualifiedStatusChecker = new sbx200if();
			sbx200id.a().h();
		}
		
		/// <summary>
		/// Releases every owned object and then calls the base a9. The public collection fields are
		/// not released separately because each either points at its owned collection or is null.
		/// </summary>
		public override void a9()
		{
			Release(ref validationData);
			Release(ref signatures);
			Release(ref signingCertificate);
			Release(ref embeddedCertificates);
			Release(ref embeddedCRLs);
			Release(ref embeddedOCSPs);
			Release(ref tsaCertificate);
			Release(ref ownKnownCertificates);
			Release(ref ownTrustedCertificates);
			Release(ref ownBlockedCertificates);
			Release(ref ownKnownCRLs);
			Release(ref ownKnownOCSPs);
			Release(ref knownCertStorage);
			Release(ref trustedCertStorage);
			Release(ref blockedCertStorage);
			Release(ref crlStorage);
			Release(ref ocspStorage);
			Release(ref crlClient);
			Release(ref httpClient);
			Release(ref ocspClient);
			Release(ref revocationClients);
			Release(ref qualifiedStatusChecker);
			base.a9();
		}
		
		/// <summary>
		/// Runs the full verification pass. A first loop creates one sbx200dy per signature, and a
		/// second loop validates each one, updating the per-signature fields and events. The
		/// finally block clears the storages, detaches and releases the validator, and closes the
		/// document even if a step throws.
		/// </summary>
		[sbx200hr("Verify")]
		public void be()
		{
			sbx200d0 self = this;
			int index, certIndex;
			bool verify, validateChain, signatureValid;
			bool[] verifyRef, validateChainRef;
			SBCertValidator.TElX509CertificateValidator validator;
			sbx200dy info;
			SBPDF.TElPDFSignature signature;
			SBPAdES.TElPDFAdvancedPublicKeySecurityHandler handler;
			SBCustomCertStorage.TElCertificateLookup lookup;
			DateTime validationTime;
			SBX509.TSBCertificateValidity tsaValidity;
			int tsaReason;
			tsaValidity = default(SBX509.TSBCertificateValidity);
			tsaReason = 0;
			bam = sbx200hu.g();
			self.OpenDocument();
			allSignaturesValid = true;
			validator = new SBCertValidator.TElX509CertificateValidator();
			try
			{
				// Revocation clients stay attached for the whole run and are detached in the
				// finally block.
				revocationClients.a(validator);
				self.by();
				currentSignature = null;
				signatures.Clear();
				{
					int last = baf.SignatureCount- 1;
					index = 0;
					if ((index <= last))
					{
						last++;
						do
						{
							info = new sbx200dy();
							try
							{
								info.a(baf.get_Signatures(index));
							}
							catch (Exception)
							{
								Release(ref info);
								throw;
							}
							signatures.e(info);
							index++;
						}
						while (index != last);
					}
				}
				{
					int last = baf.SignatureCount- 1;
					index = 0;
					if ((index <= last))
					{
						last++;
						do
						{
							// Per-signature output is reset, so the getters reflect only the
							// signature being processed.
							signatureResult = 1;
							chainValidationResult = SBX509.TSBCertificateValidity.cvChainUnvalidated;
							chainValidationDetails = 0;
							validationLog = "";
							qualifiedStatusChecker.c();
							signature = baf.get_Signatures(index);
							currentSignature = signatures.a(index);
							// A signature with a handler of any other type keeps result 1 and so
							// clears allSignaturesValid.
							if ((signature.Handler is SBPAdES.TElPDFAdvancedPublicKeySecurityHandler))
							{
								handler = signature.Handler as SBPAdES.TElPDFAdvancedPublicKeySecurityHandler;
								self.ExtractSignatureInfo(handler);
								verify = true;
								validateChain = true;
								if ((eventSink != null))
								{
									// verify and validateChain are passed to FireSignatureFound as
									// bool arrays so the listener can change them, and they are
									// read back afterwards.
									verifyRef = sbx200hu.a(verify);
									validateChainRef = sbx200hu.a(validateChain);
									if ((handler.CMS.SignatureCount > 0))
									{
										eventSink.FireSignatureFound(handler.CMS[0].Signer.Issuer.SaveToDNString(), handler.CMS[0].Signer.SerialNumber, handler.CMS[0].Signer.SubjectKeyIdentifier, (signingCertificate != null), verifyRef, validateChainRef);
									}
									else
									{
										eventSink.FireSignatureFound("", SBUtils.__Global.EmptyArray(), SBUtils.__Global.EmptyArray(), (signingCertificate != null), verifyRef, validateChainRef);
									}
									verify = sbx200hu.a(verifyRef);
									validateChain = sbx200hu.a(validateChainRef);
								}
								// When the listener declines verification, the result changes to 3
								// only if no signer certificate was found. Otherwise it stays 1.
								if (verify)
								{
									self.PrepareValidation(handler, validator);
									try
									{
										self.a(0, "PDFVerifier.BeforeValidateSignature.PdfSignature", signature);
										self.a(0, "PDFVerifier.BeforeValidateSignature.SecurityHandler", handler);
										signatureValid = signature.Validate(true);
										if (signatureValid)
										{
											signatureResult = 0;
										}
										else
										{
											signatureResult = 2;
										}
									}
									catch (Exception)
									{
										signatureValid = false;
										signatureResult = 4;
									}
									currentSignature.bdh = signatureResult;
									if ((eventSink != null))
									{
										if ((handler.CertIDCount > 0))
										{
											eventSink.FireSignatureValidated(handler.get_CertIDs(0).Issuer.SaveToDNString(), handler.get_CertIDs(0).SerialNumber, handler.get_CertIDs(0).SubjectKeyIdentifier, signatureResult);
										}
										else
										{
											eventSink.FireSignatureValidated("", SBUtils.__Global.EmptyArray(), SBUtils.__Global.EmptyArray(), signatureResult);
										}
									}
									// The timestamp and chain checks run only when the listener
									// kept validateChain, the signature is valid and
									// IsDocumentSigned returns true.
									if (((validateChain && signatureValid)) && signature.IsDocumentSigned())
									{
										// A timestamp whose TSA certificate validates as cvOk
										// supplies its time, which is also stored on
										// currentSignature. An explicit validationMoment overrides
										// that. Without either, the signing time is used, and
										// failing that the current UTC time. For example, with no
										// moment set and a cvOk timestamp at time T, the chain is
										// validated at T.
										validationTime = SBUtils.__Global.EmptyDateTime();
										if ((tsaCertificate != null))
										{
											self.a(0, "PDFVerifier.BeforeValidateTSACertificate.Validator", validator);
											// The TSA certificate is validated with the
											// timestamp's own certificates at the timestamp's
											// time.
											validator.Validate(tsaCertificate.bj( ), handler.get_Timestamps(0).Certificates, false, handler.get_Timestamps(0).Time, ref tsaValidity, ref tsaReason);
											if ((eventSink != null))
											{
												eventSink.FireTimestampValidated(tsaCertificate.bf( ), tsaCertificate.ba( ), tsaCertificate.bh( ), sbx200hu.b(handler.get_Timestamps(0).Time), 0, sbx200h2.a(tsaValidity), sbx200h2.q(tsaReason));
											}
											if ((tsaValidity == SBX509.TSBCertificateValidity.cvOk))
											{
												validationTime = handler.get_Timestamps(0).Time;
											}
										}
										if ((validationTime != SBUtils.__Global.EmptyDateTime()))
										{
											currentSignature.bde = validationTime;
										}
										if (( !SBUtils.__Global.IsEmptyDateTime(validationMoment)))
										{
											validationTime = validationMoment;
										}
										else if (SBUtils.__Global.IsEmptyDateTime(validationTime))
										{
											if ( !SBUtils.__Global.IsEmptyDateTime(currentSignature.bcv.SigningTime))
											{
												validationTime = currentSignature.bcv.SigningTime;
											}
											else
											{
												validationTime = SBUtils.__Global.DateTimeUtcNow();
											}
										}
										// certIndex stays -1 when no signer certificate is
										// located, and then chain validation is skipped.
										certIndex = -1;
										// For pstPKCS7SHA1 the first chain entry is used. Other
										// types search for the first CertID, either by subject key
										// identifier or by issuer and serial number.
										if ((handler.SignatureType == SBPDFSecurity.TSBPDFPublicKeySignatureType.pstPKCS7SHA1))
										{
											if (handler.Certificates.ChainCount > 0)
											{
												certIndex = handler.Certificates.get_Chains(0);
											}
										}
										else
										{
											lookup = new SBCustomCertStorage.TElCertificateLookup(null);
											try
											{
												lookup.Criteria = 0;
												lookup.Options = 2;
												if ((handler.get_CertIDs(0).IssuerType == SBPKCS7.TSBPKCS7IssuerType.itSubjectKeyIdentifier))
												{
													lookup.SubjectKeyIdentifier = handler.get_CertIDs(0).SubjectKeyIdentifier;
													lookup.Criteria = 128;
												}
												else
												{
													lookup.IssuerRDN.Assign(handler.get_CertIDs(0).Issuer);
													lookup.SerialNumber = handler.get_CertIDs(0).SerialNumber;
													lookup.Criteria = 1025;
												}
												certIndex = handler.Certificates.FindFirst(lookup);
											}
											finally
											{
												Release(ref lookup);
											}
										}
										if ((certIndex > -1))
										{
											self.a(0, "PDFVerifier.BeforeValidateChain.SecurityHandler", handler);
											self.a(0, "PDFVerifier.BeforeValidateChain.Validator", validator);
											// No extra certificates are passed, so the chain is
											// built from what PrepareValidation loaded. Result,
											// details and log go both to the fields and onto
											// currentSignature.
											validator.Validate(handler.Certificates[certIndex], null, false, validationTime, ref chainValidationResult, ref chainValidationDetails);
											validationLog = validator.InternalLogger.Log.Text;
											currentSignature.bdi = chainValidationResult;
											currentSignature.bdj = chainValidationDetails;
											currentSignature.bdk = validationLog;
											if ((eventSink != null))
											{
												eventSink.FireChainValidated(handler.Certificates[certIndex].SubjectRDN.SaveToDNString(), sbx200h2.a(chainValidationResult), sbx200h2.q(chainValidationDetails));
											}
										}
									}
									// Runs for every verified signature that has a signer
									// certificate, even when signature or chain validation failed.
									// Otherwise the checker keeps the state set by c at the start
									// of the iteration.
									if ((signingCertificate != null))
									{
										self.CheckQualifiedStatus(signingCertificate.bj( ));
									}
									currentSignature.bdl = qualifiedStatusChecker.g( );
								}
								else if ((signingCertificate == null))
								{
									signatureResult = 3;
									currentSignature.bdh = signatureResult;
								}
							}
							if ((signatureResult != 0))
							{
								allSignaturesValid = false;
							}
							index++;
						}
						while (index != last);
					}
				}
			}
			finally
			{
				self.ClearStorages();
				revocationClients.b(validator);
				Release(ref validator);
				self.CloseDocument();
			}
		}
		
		/// <summary>
		/// Writes the revision covered by the signature at signatureIndex to fileName. The stream
		/// is released even if GetSignedVersion throws, and the document is always closed.
		/// </summary>
		[sbx200hr("GetSignedVersion")]
		public void a(int signatureIndex, string fileName)
		{
			sbx200d0 self = this;
			self.OpenDocument();
			try
			{
				self.by();
				System.IO.Stream stream = sbx200h1.c(fileName);
				try
				{
					SBPDF.TElPDFSignature signature = baf.get_Signatures(signatureIndex);
					self.a(0, "PDFVerifier.BeforeGetSignedVersion.PdfSignature", signature);
					signature.GetSignedVersion(stream);
				}
				finally
				{
					Release(ref stream);
				}
			}
			finally
			{
				self.CloseDocument();
			}
		}
		
		/// <summary>
		/// bf, bg and bh return offlineMode, gracePeriod and revocationCheck through g, i and m.
		/// They supply the settings passed to sbx200h2.a.
		/// </summary>
		public bool bf()
		{
			bool result = g();
			return result;
		}
		
		public int bg()
		{
			int result = i();
			return result;
		}
		
		public int bh()
		{
			int result = m();
			return result;
		}
		
		/// <summary>
		/// Stores the reference in an object local so the single sbx200hu.a(ref object) overload
		/// works for any class type. Whatever it leaves is then cast back into the caller's
		/// variable.
		/// </summary>
		private static void Release<T>(ref T value) where T : class
		{
			object temp = value;
			sbx200hu.a(ref temp);
			value = (T) temp;
		}
	}
}
