/*
 * Runs X.509 chain validation with a TElX509CertificateValidator for general use, for S/MIME, or
 * for a TLS server certificate, one certificate per call. Each public Validate method first calls
 * PrepareValidation, which copies the trusted, blocked and known certificates, CRLs and OCSP
 * responses from validationData into the validator and sets the revocation flags. It then runs the
 * validator and, in a finally block, calls FinishValidation, which copies back what was used and
 * stores the result codes. While the validator runs, the Handle... methods receive its events,
 * pass connection settings to retriever clients, publish the current certificates and result
 * codes, and forward the event to the owner, whose changes go back into the validator's ref
 * parameters. Named settings are read and written as strings through a7 and a8, mostly as thin
 * pass-throughs to the validator's own properties.
 */
using System;
using SBUtils;
using SBCertValidator;
using SBCustomCertStorage;
using SBCRLStorage;
using SBCRL;
using SBX509;
using SBX509Ext;
using SBHTTPSClient;
using SBHTTPCRL;
using SBLDAPCRL;
using SBHTTPCertRetriever;
using SBTypes;
using SBCertRetriever;
using SBLDAPCertRetriever;
using SBHTTPOCSPClient;
using SBOCSP;
using SBOCSPClient;
using SBBaseClasses;
using SBSimpleSSL;
using SBStrUtils;
namespace SBX200
{
	/// <summary>
	/// CertificateValidator component.
	/// </summary>
	[sbx200hn("CertificateValidator", 265, "")]
	public class sbx200a3 : sbx200hz
	{
		/// <summary>
		/// Set only when the constructor's owner argument is an sbx200a2. While it is null, every
		/// event handler skips its owner part and leaves the validator's ref arguments as the
		/// validator passed them.
		/// </summary>
		protected sbx200a2 owner;
		/// <summary>
		/// Holds both the configured input collections and the output collections and result codes,
		/// and lives across runs. PrepareValidation reads the inputs from it, and FinishValidation
		/// writes the outputs into it.
		/// </summary>
		protected sbx200jf validationData;
		protected TElX509CertificateValidator validator;
		/// <summary>
		/// Scratch storages filled from validationData on every run and handed to the validator.
		/// validationData stays the source, and these only mirror it for the validator.
		/// </summary>
		protected TElMemoryCertStorage trustedCertStorage;
		protected TElMemoryCertStorage blockedCertStorage;
		protected TElMemoryCertStorage knownCertStorage;
		protected TElMemoryCRLStorage knownCRLStorage;
		/// <summary>
		/// The certificate to validate, held as a separate sbx200v made by the setter. Each
		/// Validate method starts from it and calls sbx200hu.b when it is null.
		/// </summary>
		protected sbx200v certificate;
		/// <summary>
		/// Reused containers. SetCurrentCertificates loads the certificates of each event into
		/// these and points currentCertificate and currentCACertificate at them, so no object is
		/// allocated per event.
		/// </summary>
		protected sbx200v certificateHolder;
		protected sbx200v caCertificateHolder;
		protected sbx200v currentCertificate;
		protected sbx200v currentCACertificate;
		/// <summary>
		/// Validity and reason exchanged with the owner during After... events. PrepareValidation
		/// and FinishValidation reset them to 3 and 0 between runs.
		/// </summary>
		protected int chainValidity;
		protected int chainValidationResult;
		protected DateTime validationMoment;
		/// <summary>
		/// Set by ca() and by each After... handler from doContinue. The handlers return its
		/// negation as doContinue, which is how a termination request reaches the validator.
		/// </summary>
		protected bool terminated;
		/// <summary>
		/// The single certificate object that HandleCACertificateNeeded clones a found issuer into
		/// and returns, so each match overwrites the previous one.
		/// </summary>
		protected TElX509Certificate issuerBuffer;
		protected sbx200ad clientSettings;
		protected sbx200ae connectionSettings;
		protected sbx200af transportSettings;
		/// <summary>
		/// Cleared through c() at the start of every Validate method and filled afterwards only by
		/// UpdateTSLInfo.
		/// </summary>
		protected sbx200if tslHandler;
		
		/// <summary>
		/// Brings the validator to a known state before each run. It clears every collection the
		/// validator holds and its log, empties the three output collections, then copies the input
		/// collections through the memory storages into the validator. It must run after the caller
		/// has set the storages and RevocationCheck, because those are read only here.
		/// </summary>
		protected void PrepareValidation()
		{
			validator.ClearTrustedCertificates();
			validator.ClearBlockedCertificates();
			validator.ClearKnownCertificates();
			validator.ClearKnownCRLs();
			validator.ClearKnownOCSPResponses();
			validator.InternalLogger.Log.Clear();
			// The output collections are emptied because FinishValidation appends to them, so they
			// would otherwise mix this run's items with the previous run's.
			validationData.q().Clear();
			validationData.r().Clear();
			validationData.s().Clear();
			sbx200h3.a(validationData.i(), trustedCertStorage, false, false);
			sbx200h3.a(validationData.n(), blockedCertStorage, false, false);
			sbx200h3.a(validationData.m(), knownCertStorage, false, false);
			sbx200h3.a(validationData.o(), knownCRLStorage, false);
			validator.AddTrustedCertificates(trustedCertStorage);
			validator.AddBlockedCertificates(blockedCertStorage);
			validator.AddKnownCertificates(knownCertStorage);
			validator.AddKnownCRLs(knownCRLStorage);
			// The OCSP collection may be null, in which case no responses are added. Otherwise
			// each entry's m() is added one at a time, unlike the storages above, which are added
			// whole.
			if (validationData.p() != null)
			{
				for (int i = 0, stop = validationData.p().get_Count() - 1; i <= stop; i++)
				{
					validator.AddKnownOCSPResponses(validationData.p().b(i).m());
				}
			}
			// Both checks start off, so a RevocationCheck value with no case below, for example 0,
			// runs with no CRL and no OCSP checking at all.
			validator.CheckCRL = false;
			validator.CheckOCSP = false;
			switch (validationData.v())
			{
				// Values 1 and 8 set the same thing. Both methods are enabled and neither is
				// mandatory alone, but at least one revocation check must succeed, and OCSP is
				// tried first.
				case 1:  case 8: 
				{
					validator.CheckCRL = true;
					validator.CheckOCSP = true;
					validator.MandatoryCRLCheck = false;
					validator.MandatoryOCSPCheck = false;
					validator.MandatoryRevocationCheck = true;
					validator.RevocationCheckPreference = TSBX509RevocationCheckPreference.rcpPreferOCSP;
					break;
				}
				
				// 2 makes CRL the only source and requires it. OCSP stays off from the reset
				// above.
				case 2: 
				{
					validator.CheckCRL = true;
					validator.MandatoryCRLCheck = true;
					break;
				}
				
				// 3 mirrors 2 for OCSP: OCSP is the only source and is required.
				case 3: 
				{
					validator.CheckOCSP = true;
					validator.MandatoryOCSPCheck = true;
					break;
				}
				
				// 4 requires both a CRL check and an OCSP check to succeed.
				case 4: 
				{
					validator.CheckCRL = true;
					validator.CheckOCSP = true;
					validator.MandatoryCRLCheck = true;
					validator.MandatoryOCSPCheck = true;
					break;
				}
				
				// 5 enables only CRL, not mandatory by itself, while still requiring a revocation
				// check overall. 6 does the same for OCSP.
				case 5: 
				{
					validator.CheckCRL = true;
					validator.MandatoryCRLCheck = false;
					validator.MandatoryRevocationCheck = true;
					break;
				}
				
				case 6: 
				{
					validator.CheckOCSP = true;
					validator.MandatoryOCSPCheck = false;
					validator.MandatoryRevocationCheck = true;
					break;
				}
				
				// 7 matches case 1 except that CRL is preferred over OCSP.
				case 7: 
				{
					validator.CheckCRL = true;
					validator.CheckOCSP = true;
					validator.MandatoryCRLCheck = false;
					validator.MandatoryOCSPCheck = false;
					validator.MandatoryRevocationCheck = true;
					validator.RevocationCheckPreference = TSBX509RevocationCheckPreference.rcpPreferCRL;
					break;
				}
				
			}
			// Per-event state is reset so that readers see 3 and 0 and no current certificates
			// until the validator raises its first event. The codes in validationData get the same
			// starting values.
			currentCertificate = null;
			currentCACertificate = null;
			chainValidity = 3;
			chainValidationResult = 0;
			validationData.b(3);
			validationData.a(0);
			// Clears a termination request left from a previous run. Without this, the first
			// After... event of this run would report doContinue false and stop it.
			terminated = false;
		}
		
		/// <summary>
		/// Runs in the finally block of each Validate method, so it executes whether the validator
		/// returned or threw. It copies what the validator used into validationData's output
		/// collections, resets the per-event state, stores the converted validity and reason, and
		/// returns validationData.u(). Example: if validator.Validate throws, this receives the
		/// initial cvStorageError and 0, records them, and the exception then continues past the
		/// caller's finally.
		/// </summary>
		protected int FinishValidation(TSBCertificateValidity validity, int reason)
		{
			ResultState state;
			state = new ResultState();
			state.Reason = reason;
			sbx200h3.a(validator.UsedCertificates, validationData.q(), false);
			sbx200h3.a(validator.UsedCRLs, validationData.r(), false);
			// Each OCSP response is copied into a new sbx200c4 through Assign and appended with
			// s().e. If Assign throws, the partly built wrapper goes through sbx200hu.a before the
			// exception is rethrown, and responses appended earlier stay in the collection.
			if (validator.UsedOCSPResponses.Count > 0)
			{
				for (int i = 0, stop = validator.UsedOCSPResponses.Count - 1; i <= stop; i++)
				{
					sbx200c4 response = new sbx200c4();
					try
					{
						response.m().Assign(validator.UsedOCSPResponses[i] as TElOCSPResponse);
					}
					catch (Exception)
					{
						object tempObject = response;
						sbx200hu.a(ref tempObject);
						response = (sbx200c4) tempObject;

						throw;
					}
					validationData.s().e(response);
				}
			}
			// The reset comes before the result is stored, so after any run bz() and b0() return
			// null.
			currentCertificate = null;
			currentCACertificate = null;
			chainValidity = 3;
			chainValidationResult = 0;
			// Validity and reason are converted through sbx200h2 before they are stored, and u()
			// is read only after both are set.
			validationData.b(sbx200h2.a(validity));
			validationData.a(sbx200h2.q(state.Reason));
			int result = validationData.u();
			return result;
		}
		
		/// <summary>
		/// Publishes the certificates of the current event, which the owner reads through bz() and
		/// b0(). A non-null certificate is loaded into its reused holder and the current reference
		/// points at that holder, while a null one clears the reference. Because the holders are
		/// shared, a reference the owner keeps from one event is the same object that the next
		/// event reloads.
		/// </summary>
		protected void SetCurrentCertificates(TElX509Certificate cert, TElX509Certificate caCert)
		{
			if (cert != null)
			{
				certificateHolder.a(cert);
				currentCertificate = certificateHolder;
			}
			else
			{
				currentCertificate = null;
			}
			if (caCert != null)
			{
				caCertificateHolder.a(caCert);
				currentCACertificate = caCertificateHolder;
			}
			else
			{
				currentCACertificate = null;
			}
		}
		
		/// <summary>
		/// Called only by b9, after a general validation has returned normally. It clears the TSL
		/// handler, and for a null certificate stores 1 through a(1) and stops. Otherwise it stores
		/// 0 and hands the certificate, an optional HTTPS client, an optional validator and
		/// validationMoment to tslHandler.a. tslHandler.d() and e() decide which of the optional
		/// objects are supplied.
		/// </summary>
		protected void UpdateTSLInfo(TElX509Certificate cert)
		{
			tslHandler.c();
			if (cert == null)
			{
				tslHandler.a(1);
				return;
			}
			tslHandler.a(0);
			TElHTTPSClient httpClient;
			bool useHttpClient;
			useHttpClient = tslHandler.d();
			if (useHttpClient)
			{
				httpClient = new TElHTTPSClient();
			}
			else
			{
				httpClient = null;
			}
			TElX509CertificateValidator chainValidator;
			bool useValidator;
			useValidator = tslHandler.e();
			if (useValidator)
			{
				chainValidator = validator;
			}
			else
			{
				chainValidator = null;
			}
			try
			{
				// The client gets the same connection, client and transport settings as the
				// validator's retrievers, and AutoValidateCertificates is turned on for it.
				if (httpClient != null)
				{
					sbx200i1.a(httpClient, connectionSettings, clientSettings, transportSettings);
					httpClient.AutoValidateCertificates = true;
				}
				tslHandler.a(cert, httpClient, chainValidator, validationMoment);
			}
			finally
			{
				// The client, or null when none was created, goes through sbx200hu.a even if
				// tslHandler.a throws.
				object tempObject = httpClient;
				sbx200hu.a(ref tempObject);
				httpClient = (TElHTTPSClient) tempObject;
			}
		}
		
		/// <summary>
		/// Raised when the validator wants CRLs for cert, issued by caCert. A null storage is
		/// replaced by an empty one, so the validator always gets an object back. The owner's event
		/// fires first and the known CRL collection is copied afterwards, so CRLs added to it
		/// during that event are included. Without an owner, nothing is copied even if the
		/// collection has entries.
		/// </summary>
		protected void HandleCRLNeeded(object sender, TElX509Certificate cert, TElX509Certificate caCert, ref TElCustomCRLStorage crls)
		{
			sbx200a3 self = this;
			// Each handler begins by passing each of its arguments to a(0, ...) under a dotted
			// name of the form CertificateValidator.Event.Argument.
			self.a(0, "CertificateValidator.CRLNeeded.Validator", validator);
			self.a(0, "CertificateValidator.CRLNeeded.Certificate", cert);
			self.a(0, "CertificateValidator.CRLNeeded.CACertificate", caCert);
			if (crls == null)
			{
				crls = new TElMemoryCRLStorage();
			}
			if (owner != null)
			{
				self.SetCurrentCertificates(cert, caCert);
				owner.FireCRLNeeded(sbx200h2.a(cert), sbx200h2.a(caCert));
				if ((validationData.o() != null) && (validationData.o().get_Count() > 0))
				{
					sbx200h3.a(validationData.o(), crls, false);
				}
			}
		}
		
		/// <summary>
		/// Before the validator downloads a CRL, this applies the component's connection, client
		/// and transport settings to the retriever's HTTP or LDAP client, when one exists. Other
		/// retriever types are left untouched. The owner hears of the download only when a
		/// retriever is present, and receives locationText rather than the parsed location.
		/// </summary>
		protected void HandleBeforeCRLRetrieverUse(object sender, TElX509Certificate cert, TElX509Certificate caCert, TSBGeneralName location, string locationText, ref TElCustomCRLRetriever retriever)
		{
			sbx200a3 self = this;
			
			if (retriever is TElHTTPCRLRetriever && (retriever as TElHTTPCRLRetriever).HTTPClient != null)
			{
				sbx200i1.a(((retriever as TElHTTPCRLRetriever)).HTTPClient, connectionSettings, clientSettings, transportSettings);
			}
			else if (retriever is TElLDAPCRLRetriever && ((retriever as TElLDAPCRLRetriever)).LDAPSClient != null)
			{
				sbx200ix.a(((retriever as TElLDAPCRLRetriever)).LDAPSClient, connectionSettings, clientSettings, transportSettings);
			}
			self.a(0, "CertificateValidator.BeforeCRLRetrieverUse.Validator", validator);
			self.a(0, "CertificateValidator.BeforeCRLRetrieverUse.Certificate", cert);
			self.a(0, "CertificateValidator.BeforeCRLRetrieverUse.CACertificate", caCert);
			self.a(0, "CertificateValidator.BeforeCRLRetrieverUse.Retriever", retriever);
			if (owner != null)
			{
				self.SetCurrentCertificates(cert, caCert);
				if (retriever != null)
				{
					owner.FireBeforeCRLDownload(sbx200h2.a(cert), sbx200h2.a(caCert), locationText);
				}
			}
		}
		
		/// <summary>
		/// Same pattern when a missing CA certificate is fetched. Only cert is known at this point,
		/// so the current CA certificate is cleared.
		/// </summary>
		protected void HandleBeforeCertificateRetrieverUse(object sender, TElX509Certificate cert, TSBGeneralName location, string locationText, ref TElCustomCertificateRetriever retriever)
		{
			sbx200a3 self = this;
			
			if (retriever is TElHTTPCertificateRetriever && (retriever as TElHTTPCertificateRetriever).HTTPClient != null)
			{
				sbx200i1.a(((retriever as TElHTTPCertificateRetriever)).HTTPClient, connectionSettings, clientSettings, transportSettings);
			}
			else if (retriever is TElLDAPCertificateRetriever && ((retriever as TElLDAPCertificateRetriever)).LDAPSClient != null)
			{
				sbx200ix.a(((retriever as TElLDAPCertificateRetriever)).LDAPSClient, connectionSettings, clientSettings, transportSettings);
			}
			self.a(0, "CertificateValidator.BeforeCertificateRetrieverUse.Validator", validator);
			self.a(0, "CertificateValidator.BeforeCertificateRetrieverUse.Certificate", cert);
			self.a(0, "CertificateValidator.BeforeCertificateRetrieverUse.Retriever", retriever);
			if (owner != null)
			{
				self.SetCurrentCertificates(cert, null);
				if (retriever != null)
				{
					owner.FireBeforeCACertificateDownload(sbx200h2.a(cert), locationText);
				}
			}
		}
		
		/// <summary>
		/// Same pattern for OCSP. Only HTTP OCSP clients receive the settings, since this handler
		/// has no LDAP branch.
		/// </summary>
		protected void HandleBeforeOCSPClientUse(object sender, TElX509Certificate cert, TElX509Certificate caCert, string location, ref TElOCSPClient ocspClient)
		{
			sbx200a3 self = this;
			
			if (ocspClient is TElHTTPOCSPClient && (ocspClient as TElHTTPOCSPClient).HTTPClient != null)
			{
				sbx200i1.a(((ocspClient as TElHTTPOCSPClient)).HTTPClient, connectionSettings, clientSettings, transportSettings);
			}
			self.a(0, "CertificateValidator.BeforeOCSPClientUse.Validator", validator);
			self.a(0, "CertificateValidator.BeforeOCSPClientUse.Certificate", cert);
			self.a(0, "CertificateValidator.BeforeOCSPClientUse.CACertificate", caCert);
			self.a(0, "CertificateValidator.BeforeOCSPClientUse.OCSPClient", ocspClient);
			if (owner != null)
			{
				self.SetCurrentCertificates(cert, caCert);
				if (ocspClient != null)
				{
					owner.FireBeforeOCSPDownload(sbx200h2.a(cert), sbx200h2.a(caCert), location);
				}
			}
		}
		
		/// <summary>
		/// Lets the owner read and change the outcome for one certificate. The validator's values
		/// are converted into the shared fields and the owner's event fires. The fields, possibly
		/// changed through m(int), n(int) or ca(), are then converted back into the ref parameters.
		/// Example: the validator passes doContinue true, the owner calls ca() during the event,
		/// terminated becomes true, and doContinue false is returned. Without an owner, the ref
		/// parameters keep the validator's values.
		/// </summary>
		protected void HandleAfterCertificateProcessing(object sender, TElX509Certificate cert, ref TSBCertificateValidity validity, ref int reason, ref bool doContinue)
		{
			sbx200a3 self = this;
			self.a(0, "CertificateValidator.AfterCertificateProcessing.Validator", validator);
			self.a(0, "CertificateValidator.AfterCertificateProcessing.Certificate", cert);
			if (owner != null)
			{
				terminated = !doContinue;
				chainValidity = sbx200h2.a(validity);
				chainValidationResult = sbx200h2.q(reason);
				self.SetCurrentCertificates(cert, null);
				// Unlike the other events, the certificate is passed to the owner as its subject
				// distinguished-name string rather than through sbx200h2.a.
				owner.FireAfterCertificateProcessing(cert.SubjectRDN.SaveToDNString(), chainValidity, chainValidationResult);
				validity = sbx200h2.r(chainValidity);
				reason = sbx200h2.p(chainValidationResult);
				doContinue = !terminated;
			}
		}
		
		/// <summary>
		/// Same round trip as HandleAfterCertificateProcessing, for the check of cert against its
		/// issuer caCert. The owner sees both certificates.
		/// </summary>
		protected void HandleAfterCertificateValidation(object sender, TElX509Certificate cert, TElX509Certificate caCert, ref TSBCertificateValidity validity, ref int reason, ref bool doContinue)
		{
			sbx200a3 self = this;
			self.a(0, "CertificateValidator.AfterCertificateValidation.Validator", validator);
			self.a(0, "CertificateValidator.AfterCertificateValidation.Certificate", cert);
			self.a(0, "CertificateValidator.AfterCertificateValidation.CACertificate", caCert);
			if (owner != null)
			{
				terminated = !doContinue;
				chainValidity = sbx200h2.a(validity);
				chainValidationResult = sbx200h2.q(reason);
				self.SetCurrentCertificates(cert, caCert);
				owner.FireAfterCertificateValidation(sbx200h2.a(cert), sbx200h2.a(caCert), chainValidity, chainValidationResult);
				validity = sbx200h2.r(chainValidity);
				reason = sbx200h2.p(chainValidationResult);
				doContinue = !terminated;
			}
		}
		
		/// <summary>
		/// Supplies an issuer for cert from the known certificate collection. caCert is set to null
		/// first, so without an owner or without a match the validator gets null. The owner's event
		/// fires before the search, so certificates it adds to that collection are searched too.
		/// The first candidate that IsIssuerCertificate accepts is used.
		/// </summary>
		protected void HandleCACertificateNeeded(object sender, TElX509Certificate cert, ref TElX509Certificate caCert)
		{
			sbx200a3 self = this;
			self.a(0, "CertificateValidator.CACertificateNeeded.Validator", validator);
			self.a(0, "CertificateValidator.CACertificateNeeded.Certificate", cert);
			caCert = null;
			if (owner != null)
			{
				self.SetCurrentCertificates(cert, null);
				owner.FireCACertificateNeeded(sbx200h2.a(cert));
				if (validationData.m() != null)
				{
					for (int i = 0, stop = validationData.m().get_Count() - 1; i <= stop; i++)
					{
						
						if (SBCustomCertStorage.__Global.IsIssuerCertificate(cert, validationData.m().b(i).bj(), true))
						{
							// The clone goes into the one reused issuerBuffer, so the validator
							// receives the same object each time this succeeds, holding the latest
							// match.
							validationData.m().b(i).bj().Clone(issuerBuffer, false);
							caCert = issuerBuffer;
							break;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Notifies the owner after a CRL download for cert. The CRL object itself reaches only
		/// a(0, ...).
		/// </summary>
		protected void HandleCRLRetrieved(object sender, TElX509Certificate cert, TElX509Certificate caCert, TSBGeneralName location, string locationText, TElAbstractCRL crl)
		{
			sbx200a3 self = this;
			self.a(0, "CertificateValidator.CRLRetrieved.Validator", validator);
			self.a(0, "CertificateValidator.CRLRetrieved.Certificate", cert);
			self.a(0, "CertificateValidator.CRLRetrieved.CACertificate", caCert);
			self.a(0, "CertificateValidator.CRLRetrieved.CRL", crl);
			if (owner != null)
			{
				self.SetCurrentCertificates(cert, caCert);
				owner.FireCRLDownloaded(sbx200h2.a(cert), sbx200h2.a(caCert), locationText);
			}
		}
		
		/// <summary>
		/// Notifies the owner that a CA certificate was downloaded. caCert is published as current,
		/// but the owner event receives only cert and locationText.
		/// </summary>
		protected void HandleCACertificateRetrieved(object sender, TElX509Certificate cert, TSBGeneralName location, string locationText, TElX509Certificate caCert)
		{
			sbx200a3 self = this;
			self.a(0, "CertificateValidator.CACertificateRetrieved.Validator", validator);
			self.a(0, "CertificateValidator.CACertificateRetrieved.Certificate", cert);
			self.a(0, "CertificateValidator.CACertificateRetrieved.CACertificate", caCert);
			if (owner != null)
			{
				self.SetCurrentCertificates(cert, caCert);
				owner.FireCACertificateDownloaded(sbx200h2.a(cert), locationText);
			}
		}
		
		/// <summary>
		/// Forwards the validator's starting validity and reason for cert, converted through
		/// sbx200h2. Nothing is written back, unlike in the After... events.
		/// </summary>
		protected void HandleBeforeCertificateProcessing(object sender, TElX509Certificate cert, TSBCertificateValidity validity, int reason)
		{
			sbx200a3 self = this;
			self.a(0, "CertificateValidator.BeforeCertificateProcessing.Validator", validator);
			self.a(0, "CertificateValidator.BeforeCertificateProcessing.Certificate", cert);
			if (owner != null)
			{
				self.SetCurrentCertificates(cert, null);
				owner.FireBeforeCertificateProcessing(sbx200h2.a(cert), sbx200h2.a(validity), sbx200h2.q(reason));
			}
		}
		
		protected void HandleBeforeCertificateValidation(object sender, TElX509Certificate cert, TElX509Certificate caCert)
		{
			sbx200a3 self = this;
			self.a(0, "CertificateValidator.BeforeCertificateValidation.Validator", validator);
			self.a(0, "CertificateValidator.BeforeCertificateValidation.Certificate", cert);
			self.a(0, "CertificateValidator.BeforeCertificateValidation.CACertificate", caCert);
			if (owner != null)
			{
				self.SetCurrentCertificates(cert, caCert);
				owner.FireBeforeCertificateValidation(sbx200h2.a(cert), sbx200h2.a(caCert));
			}
		}
		
		/// <summary>
		/// Every CA certificate the validator finds is accepted, whether or not it came from
		/// storage. fromStorage is not consulted.
		/// </summary>
		protected void HandleCACertificateFound(object sender, TElX509Certificate cert, TElX509Certificate caCert, bool fromStorage, ref bool accept)
		{
			sbx200a3 self = this;
			self.a(0, "CertificateValidator.CACertificateFound.Validator", validator);
			self.a(0, "CertificateValidator.CACertificateFound.Certificate", cert);
			self.a(0, "CertificateValidator.CACertificateFound.CACertificate", caCert);
			accept = true;
		}
		
		/// <summary>
		/// Reports the CRL only through a(0, ...). The owner is not called.
		/// </summary>
		protected void HandleAfterCRLUse(object sender, TElX509Certificate cert, TElX509Certificate caCert, TElAbstractCRL crl)
		{
			sbx200a3 self = this;
			self.a(0, "CertificateValidator.AfterCRLUse.Validator", validator);
			self.a(0, "CertificateValidator.AfterCRLUse.Certificate", cert);
			self.a(0, "CertificateValidator.AfterCRLUse.CACertificate", caCert);
			self.a(0, "CertificateValidator.AfterCRLUse.CRL", crl);
		}
		
		/// <summary>
		/// Reports the OCSP response only through a(0, ...). The owner is not called.
		/// </summary>
		protected void HandleAfterOCSPResponseUse(object sender, TElX509Certificate cert, TElX509Certificate caCert, TElOCSPResponse response)
		{
			sbx200a3 self = this;
			self.a(0, "CertificateValidator.AfterOCSPResponseUse.Validator", validator);
			self.a(0, "CertificateValidator.AfterOCSPResponseUse.Certificate", cert);
			self.a(0, "CertificateValidator.AfterOCSPResponseUse.CACertificate", caCert);
			self.a(0, "CertificateValidator.AfterOCSPResponseUse.OCSPResponse", response);
		}
		
		/// <summary>
		/// The answer given to the validator is the IgnoreBadOCSPChains setting as read at this
		/// moment, not a result computed from signerCert.
		/// </summary>
		protected void HandleOCSPResponseSignerValid(object sender, TElX509Certificate cert, TElX509Certificate caCert, TElOCSPResponse response, TElX509Certificate signerCert, ref bool signerValid)
		{
			sbx200a3 self = this;
			self.a(0, "CertificateValidator.OCSPResponseSignerValid.Validator", validator);
			self.a(0, "CertificateValidator.OCSPResponseSignerValid.Certificate", cert);
			self.a(0, "CertificateValidator.OCSPResponseSignerValid.CACertificate", caCert);
			self.a(0, "CertificateValidator.OCSPResponseSignerValid.SignerCertificate", signerCert);
			self.a(0, "CertificateValidator.OCSPResponseSignerValid.OCSPResponse", response);
			signerValid = self.GetIgnoreBadOCSPChains();
		}
		
		/// <summary>
		/// Turns a CRL failure into an owner error with its own fixed code. Example: errorCode 5 at
		/// location L gives the text "CRL error 5 (location: L)". This handler has no ref
		/// parameters, so it cannot change the validation outcome.
		/// </summary>
		protected void HandleCRLError(object sender, TElX509Certificate cert, string location, TElCustomCRLRetriever retriever, int errorCode)
		{
			sbx200a3 self = this;
			self.a(0, "CertificateValidator.CRLError.Validator", validator);
			self.a(0, "CertificateValidator.CRLError.Certificate", cert);
			self.a(0, "CertificateValidator.CRLError.Retriever", retriever);
			if (owner != null)
			{
				self.SetCurrentCertificates(cert, null);
				owner.FireError(28311556, ("CRL error " + SBStrUtils.__Global.IntToStr(errorCode) + " (location: " + location + ")"));
			}
		}
		
		/// <summary>
		/// OCSP counterpart of HandleCRLError, with a separate fixed error code and an "OCSP error"
		/// prefix.
		/// </summary>
		protected void HandleOCSPError(object sender, TElX509Certificate cert, string location, TElOCSPClient ocspClient, int errorCode)
		{
			sbx200a3 self = this;
			self.a(0, "CertificateValidator.OCSPError.Validator", validator);
			self.a(0, "CertificateValidator.OCSPError.Certificate", cert);
			self.a(0, "CertificateValidator.OCSPError.OCSPClient", ocspClient);
			if (owner != null)
			{
				self.SetCurrentCertificates(cert, null);
				owner.FireError(28311557, ("OCSP error " + SBStrUtils.__Global.IntToStr(errorCode) + " (location: " + location + ")"));
			}
		}
		
		protected void HandleTSLCertificateValidate(object sender, TElX509Certificate cert, ref TSBCertificateValidity validity, ref int reason)
		{
		}
		
		// get UseSystemStorages
		public new bool c()
		{
			// This accessor and most that follow read or write one validator property directly.
			// The value lives only in the validator and applies from its next Validate call.
			bool result = validator.UseSystemStorages;
			return result;
		}
		
		// set UseSystemStorages
		public new void a(bool value)
		{
			validator.UseSystemStorages = value;
		}
		
		// get ValidationMoment
		public string d()
		{
			// ValidationMoment is kept as a DateTime and converted to and from a string by
			// sbx200hu.b and sbx200hu.s. The Validate methods replace it with the current UTC time
			// when sbx200hu.c(validationMoment) returns true.
			string result = sbx200hu.b(validationMoment);
			return result;
		}
		
		// set ValidationMoment
		public void a(string value)
		{
			validationMoment = sbx200hu.s(value);
		}
		
		// get RevocationCheck
		public int e()
		{
			// RevocationCheck is stored in validationData rather than in the validator. It is read
			// only by PrepareValidation, so a change applies from the next validation.
			int result = validationData.v();
			return result;
		}
		
		// set RevocationCheck
		public void a(int value)
		{
			validationData.c(value);
		}
		
		// get OfflineMode
		public new bool g()
		{
			bool result = validator.OfflineMode;
			return result;
		}
		
		// set OfflineMode
		public new void b(bool value)
		{
			validator.OfflineMode = value;
		}
		
		// get MaxValidationTime
		public new int i()
		{
			int result = validator.MaxValidationTime;
			return result;
		}
		
		// set MaxValidationTime
		public new void b(int value)
		{
			validator.MaxValidationTime = value;
		}
		
		// get CacheValidationResults
		public new bool m()
		{
			bool result = validator.CacheValidationResults;
			return result;
		}
		
		// set CacheValidationResults
		public new void c(bool value)
		{
			validator.CacheValidationResults = value;
		}
		
		// get IgnoreSystemTrust
		public new bool n()
		{
			bool result = validator.IgnoreSystemTrust;
			return result;
		}
		
		// set IgnoreSystemTrust
		public new void d(bool value)
		{
			validator.IgnoreSystemTrust = value;
		}
		
		// get CheckStrongAlgorithmForTrusted
		public new bool o()
		{
			bool result = validator.CheckStrongAlgorithmForTrusted;
			return result;
		}
		
		// set CheckStrongAlgorithmForTrusted
		public new void e(bool value)
		{
			validator.CheckStrongAlgorithmForTrusted = value;
		}
		
		// get CheckValidityPeriodForTrusted
		public new bool p()
		{
			bool result = validator.CheckValidityPeriodForTrusted;
			return result;
		}
		
		// set CheckValidityPeriodForTrusted
		public new void f(bool value)
		{
			validator.CheckValidityPeriodForTrusted = value;
		}
		
		// get IgnoreCAKeyUsage
		public new bool q()
		{
			bool result = validator.IgnoreCAKeyUsage;
			return result;
		}
		
		// set IgnoreCAKeyUsage
		public new void g(bool value)
		{
			validator.IgnoreCAKeyUsage = value;
		}
		
		// get IgnoreRevocationKeyUsage
		public new bool r()
		{
			bool result = validator.IgnoreRevocationKeyUsage;
			return result;
		}
		
		// set IgnoreRevocationKeyUsage
		public new void h(bool value)
		{
			validator.IgnoreRevocationKeyUsage = value;
		}
		
		// get IgnoreSSLKeyUsage
		public new bool s()
		{
			bool result = validator.IgnoreSSLKeyUsage;
			return result;
		}
		
		// set IgnoreSSLKeyUsage
		public new void i(bool value)
		{
			validator.IgnoreSSLKeyUsage = value;
		}
		
		// get IgnoreBadOCSPChains
		public new bool t()
		{
			bool result = validator.IgnoreBadOCSPChains;
			return result;
		}
		
		// set IgnoreBadOCSPChains
		public new void j(bool value)
		{
			validator.IgnoreBadOCSPChains = value;
		}
		
		// get IgnoreCABasicConstraints
		public new bool u()
		{
			bool result = validator.IgnoreCABasicConstraints;
			return result;
		}
		
		// set IgnoreCABasicConstraints
		public new void k(bool value)
		{
			validator.IgnoreCABasicConstraints = value;
		}
		
		// get IgnoreCANameConstraints
		public new bool v()
		{
			bool result = validator.IgnoreCANameConstraints;
			return result;
		}
		
		// set IgnoreCANameConstraints
		public new void l(bool value)
		{
			validator.IgnoreCANameConstraints = value;
		}
		
		// get ValidateInvalidCertificates
		public new bool w()
		{
			bool result = validator.ValidateInvalidCertificates;
			return result;
		}
		
		// set ValidateInvalidCertificates
		public new void m(bool value)
		{
			validator.ValidateInvalidCertificates = value;
		}
		
		// get ForceCompleteChainValidationForTrusted
		public new bool x()
		{
			bool result = validator.ForceCompleteChainValidationForTrusted;
			return result;
		}
		
		// set ForceCompleteChainValidationForTrusted
		public new void n(bool value)
		{
			validator.ForceCompleteChainValidationForTrusted = value;
		}
		
		// get ForceRevocationCheckForRoot
		public bool aa()
		{
			bool result = validator.ForceRevocationCheckForRoot;
			return result;
		}
		
		// set ForceRevocationCheckForRoot
		public void o(bool value)
		{
			validator.ForceRevocationCheckForRoot = value;
		}
		
		// get RevocationMomentGracePeriod
		public new int ab()
		{
			int result = validator.RevocationMomentGracePeriod;
			return result;
		}
		
		// set RevocationMomentGracePeriod
		public new void c(int value)
		{
			validator.RevocationMomentGracePeriod = value;
		}
		
		// get ImplicitlyTrustSelfSignedCertificates
		public new bool ad()
		{
			bool result = validator.ImplicitlyTrustSelfSignedCertificates;
			return result;
		}
		
		// set ImplicitlyTrustSelfSignedCertificates
		public new void p(bool value)
		{
			validator.ImplicitlyTrustSelfSignedCertificates = value;
		}
		
		// get LookupCRLByNameIfDPNotPresent
		public bool ag()
		{
			bool result = validator.LookupCRLByNameIfDPNotPresent;
			return result;
		}
		
		// set LookupCRLByNameIfDPNotPresent
		public void q(bool value)
		{
			validator.LookupCRLByNameIfDPNotPresent = value;
		}
		
		// get SkipSubjectNameIfAltNameExists
		public bool an()
		{
			bool result = validator.SkipSubjectNameIfAltNameExists;
			return result;
		}
		
		// set SkipSubjectNameIfAltNameExists
		public void r(bool value)
		{
			validator.SkipSubjectNameIfAltNameExists = value;
		}
		
		// get WeakAlgorithmHandlingMode
		public new int ao()
		{
			// The validator's enum is converted to and from int through sbx200h2, with a different
			// sbx200h2 overload in each direction (a and g).
			int result = sbx200h2.a(validator.WeakAlgorithmHandlingMode);
			return result;
		}
		
		// set WeakAlgorithmHandlingMode
		public new void d(int value)
		{
			validator.WeakAlgorithmHandlingMode = sbx200h2.g(value);
		}
		
		// get CrossCertificationValidationStrategy
		public new int ap()
		{
			// Same int mapping as WeakAlgorithmHandlingMode, through sbx200h2.a and sbx200h2.h.
			int result = sbx200h2.a(validator.CrossCertificationValidationStrategy);
			return result;
		}
		
		// set CrossCertificationValidationStrategy
		public new void f(int value)
		{
			validator.CrossCertificationValidationStrategy = sbx200h2.h(value);
		}
		
		// get CacheValidityTime
		public new int aq()
		{
			int result = validator.CacheValidityTime;
			return result;
		}
		
		// set CacheValidityTime
		public new void g(int value)
		{
			validator.CacheValidityTime = value;
		}
		
		// get RevocationMomentGracePeriod
		public int @as()
		{
			// @as() and h(int) read and write the same validator property as ab() and c(int).
			int result = validator.RevocationMomentGracePeriod;
			return result;
		}
		
		// set RevocationMomentGracePeriod
		public void h(int value)
		{
			validator.RevocationMomentGracePeriod = value;
		}
		
		public int at()
		{
			// at, au and s pass straight through to tslHandler and keep no state here.
			int result = tslHandler.g();
			return result;
		}
		
		public bool au()
		{
			bool result = tslHandler.i();
			return result;
		}
		
		public void s(bool value)
		{
			tslHandler.a(value);
		}
		
		/// <summary>
		/// Returns a named setting as a string. Booleans are formatted through ai and integers
		/// through base.f, each reading its value through the protected Get accessor. CustomTSLs is
		/// formatted through bl, names that sbx200ig.a accepts are answered by tslHandler.b, and
		/// any other name goes to the base class. The explicit names are tested first, so a name
		/// matching both an explicit branch and sbx200ig.a takes the explicit branch.
		/// </summary>
		protected override string a7(string name)
		{
			sbx200a3 self = this;
			string result;
			if (SBStrUtils.__Global.StringEquals(name, "IgnoreSystemTrust", true))
			{
				result = self.ai(self.GetIgnoreSystemTrust());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "CheckStrongAlgorithmForTrusted", true))
			{
				result = self.ai(self.GetCheckStrongAlgorithmForTrusted());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "CheckValidityPeriodForTrusted", true))
			{
				result = self.ai(self.GetCheckValidityPeriodForTrusted());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "IgnoreCAKeyUsage", true))
			{
				result = self.ai(self.GetIgnoreCAKeyUsage());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "IgnoreRevocationKeyUsage", true))
			{
				result = self.ai(self.GetIgnoreRevocationKeyUsage());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "IgnoreSSLKeyUsage", true))
			{
				result = self.ai(self.GetIgnoreSSLKeyUsage());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "IgnoreBadOCSPChains", true))
			{
				result = self.ai(self.GetIgnoreBadOCSPChains());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "IgnoreCABasicConstraints", true))
			{
				result = self.ai(self.GetIgnoreCABasicConstraints());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "IgnoreCANameConstraints", true))
			{
				result = self.ai(self.GetIgnoreCANameConstraints());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "ValidateInvalidCertificates", true))
			{
				result = self.ai(self.GetValidateInvalidCertificates());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "ForceCompleteChainValidationForTrusted", true))
			{
				result = self.ai(self.GetForceCompleteChainValidationForTrusted());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "ForceRevocationCheckForRoot", true))
			{
				result = self.ai(self.GetForceRevocationCheckForRoot());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "RevocationMomentGracePeriod", true))
			{
				result = base.f(self.GetRevocationMomentGracePeriod());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "ImplicitlyTrustSelfSignedCertificates", true))
			{
				result = self.ai(self.GetImplicitlyTrustSelfSignedCertificates());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "LookupCRLByNameIfDPNotPresent", true))
			{
				result = self.ai(self.GetLookupCRLByNameIfDPNotPresent());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "SkipSubjectNameIfAltNameExists", true))
			{
				result = self.ai(self.GetSkipSubjectNameIfAltNameExists());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "WeakAlgorithmHandlingMode", true))
			{
				result = base.f(self.GetWeakAlgorithmHandlingMode());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "CrossCertificationValidationStrategy", true))
			{
				result = base.f(self.GetCrossCertificationValidationStrategy());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "CacheValidityTime", true))
			{
				result = base.f(self.GetCacheValidityTime());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "CustomTSLs", true))
			{
				result = self.bl(tslHandler.m());
			}
			else if (sbx200ig.a(name))
			{
				result = tslHandler.b(name);
			}
			else
			{
				result = base.a7(name);
			}
			return result;
		}
		
		/// <summary>
		/// Parses and stores a named setting. Each parser also receives the current value, read
		/// through the Get accessor, as its second argument. Integer settings are parsed as long
		/// and cast to int, which in the default unchecked context keeps only the low 32 bits, so
		/// 4294967297 becomes 1. This method has no sbx200ig.a branch, so a name that a7 answers
		/// through tslHandler goes to base.a8 when written.
		/// </summary>
		protected override void a8(string name, string value)
		{
			sbx200a3 self = this;
			if (SBStrUtils.__Global.StringEquals(name, "IgnoreSystemTrust", true))
			{
				self.SetIgnoreSystemTrust(self.b(value, self.GetIgnoreSystemTrust()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "CheckStrongAlgorithmForTrusted", true))
			{
				self.SetCheckStrongAlgorithmForTrusted(self.b(value, self.GetCheckStrongAlgorithmForTrusted()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "CheckValidityPeriodForTrusted", true))
			{
				self.SetCheckValidityPeriodForTrusted(self.b(value, self.GetCheckValidityPeriodForTrusted()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "IgnoreCAKeyUsage", true))
			{
				self.SetIgnoreCAKeyUsage(self.b(value, self.GetIgnoreCAKeyUsage()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "IgnoreRevocationKeyUsage", true))
			{
				self.SetIgnoreRevocationKeyUsage(self.b(value, self.GetIgnoreRevocationKeyUsage()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "IgnoreSSLKeyUsage", true))
			{
				self.SetIgnoreSSLKeyUsage(self.b(value, self.GetIgnoreSSLKeyUsage()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "IgnoreBadOCSPChains", true))
			{
				self.SetIgnoreBadOCSPChains(self.b(value, self.GetIgnoreBadOCSPChains()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "IgnoreCABasicConstraints", true))
			{
				self.SetIgnoreCABasicConstraints(self.b(value, self.GetIgnoreCABasicConstraints()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "IgnoreCANameConstraints", true))
			{
				self.SetIgnoreCANameConstraints(self.b(value, self.GetIgnoreCANameConstraints()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "ValidateInvalidCertificates", true))
			{
				self.SetValidateInvalidCertificates(self.b(value, self.GetValidateInvalidCertificates()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "ForceCompleteChainValidationForTrusted", true))
			{
				self.SetForceCompleteChainValidationForTrusted(self.b(value, self.GetForceCompleteChainValidationForTrusted()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "ForceRevocationCheckForRoot", true))
			{
				self.SetForceRevocationCheckForRoot(self.b(value, self.GetForceRevocationCheckForRoot()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "RevocationMomentGracePeriod", true))
			{
				self.SetRevocationMomentGracePeriod((int)self.a(value, (long)self.GetRevocationMomentGracePeriod()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "ImplicitlyTrustSelfSignedCertificates", true))
			{
				self.SetImplicitlyTrustSelfSignedCertificates(self.b(value, self.GetImplicitlyTrustSelfSignedCertificates()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "LookupCRLByNameIfDPNotPresent", true))
			{
				self.SetLookupCRLByNameIfDPNotPresent(self.b(value, self.GetLookupCRLByNameIfDPNotPresent()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "SkipSubjectNameIfAltNameExists", true))
			{
				self.SetSkipSubjectNameIfAltNameExists(self.b(value, self.GetSkipSubjectNameIfAltNameExists()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "WeakAlgorithmHandlingMode", true))
			{
				self.SetWeakAlgorithmHandlingMode((int)self.a(value, (long)self.GetWeakAlgorithmHandlingMode()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "CrossCertificationValidationStrategy", true))
			{
				self.SetCrossCertificationValidationStrategy((int)self.a(value, (long)self.GetCrossCertificationValidationStrategy()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "CacheValidityTime", true))
			{
				self.SetCacheValidityTime((int)self.a(value, (long)self.GetCacheValidityTime()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "CustomTSLs", true))
			{
				// The CustomTSLs text is converted by bm and stored in tslHandler.
				tslHandler.c(self.bm(value));
			}
			else
			{
				base.a8(name, value);
			}
		}
		
		/// <summary>
		/// These protected Get and Set pairs route a7 and a8 to the public accessors above, so the
		/// string path and the typed path reach the same validator property.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		protected bool GetIgnoreSystemTrust()
		{
			sbx200a3 self = this;
			return self.n();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetIgnoreSystemTrust(bool value)
		{
			sbx200a3 self = this;
			self.d(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool GetCheckStrongAlgorithmForTrusted()
		{
			sbx200a3 self = this;
			return self.o();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetCheckStrongAlgorithmForTrusted(bool value)
		{
			sbx200a3 self = this;
			self.e(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool GetCheckValidityPeriodForTrusted()
		{
			sbx200a3 self = this;
			return self.p();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetCheckValidityPeriodForTrusted(bool value)
		{
			sbx200a3 self = this;
			self.f(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool GetIgnoreCAKeyUsage()
		{
			sbx200a3 self = this;
			return self.q();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetIgnoreCAKeyUsage(bool value)
		{
			sbx200a3 self = this;
			self.g(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool GetIgnoreRevocationKeyUsage()
		{
			sbx200a3 self = this;
			return self.r();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetIgnoreRevocationKeyUsage(bool value)
		{
			sbx200a3 self = this;
			self.h(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool GetIgnoreSSLKeyUsage()
		{
			sbx200a3 self = this;
			return self.s();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetIgnoreSSLKeyUsage(bool value)
		{
			sbx200a3 self = this;
			self.i(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool GetIgnoreBadOCSPChains()
		{
			sbx200a3 self = this;
			return self.t();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetIgnoreBadOCSPChains(bool value)
		{
			sbx200a3 self = this;
			self.j(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool GetIgnoreCABasicConstraints()
		{
			sbx200a3 self = this;
			return self.u();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetIgnoreCABasicConstraints(bool value)
		{
			sbx200a3 self = this;
			self.k(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool GetIgnoreCANameConstraints()
		{
			sbx200a3 self = this;
			return self.v();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetIgnoreCANameConstraints(bool value)
		{
			sbx200a3 self = this;
			self.l(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool GetValidateInvalidCertificates()
		{
			sbx200a3 self = this;
			return self.w();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetValidateInvalidCertificates(bool value)
		{
			sbx200a3 self = this;
			self.m(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool GetForceCompleteChainValidationForTrusted()
		{
			sbx200a3 self = this;
			return self.x();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetForceCompleteChainValidationForTrusted(bool value)
		{
			sbx200a3 self = this;
			self.n(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool GetForceRevocationCheckForRoot()
		{
			sbx200a3 self = this;
			return self.aa();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetForceRevocationCheckForRoot(bool value)
		{
			sbx200a3 self = this;
			self.o(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected int GetRevocationMomentGracePeriod()
		{
			sbx200a3 self = this;
			return self.ab();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetRevocationMomentGracePeriod(int value)
		{
			sbx200a3 self = this;
			self.c(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool GetImplicitlyTrustSelfSignedCertificates()
		{
			sbx200a3 self = this;
			return self.ad();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetImplicitlyTrustSelfSignedCertificates(bool value)
		{
			sbx200a3 self = this;
			self.p(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool GetLookupCRLByNameIfDPNotPresent()
		{
			sbx200a3 self = this;
			return self.ag();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetLookupCRLByNameIfDPNotPresent(bool value)
		{
			sbx200a3 self = this;
			self.q(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool GetSkipSubjectNameIfAltNameExists()
		{
			sbx200a3 self = this;
			return self.an();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetSkipSubjectNameIfAltNameExists(bool value)
		{
			sbx200a3 self = this;
			self.r(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected int GetWeakAlgorithmHandlingMode()
		{
			sbx200a3 self = this;
			return self.ao();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetWeakAlgorithmHandlingMode(int value)
		{
			sbx200a3 self = this;
			self.d(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected int GetCrossCertificationValidationStrategy()
		{
			sbx200a3 self = this;
			return self.ap();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetCrossCertificationValidationStrategy(int value)
		{
			sbx200a3 self = this;
			self.f(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected int GetCacheValidityTime()
		{
			sbx200a3 self = this;
			return self.aq();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetCacheValidityTime(int value)
		{
			sbx200a3 self = this;
			self.g(value);
		}
		
		/// <summary>
		/// Returns the component's own sbx200v made by the setter, not the object the caller passed
		/// in.
		/// </summary>
		public sbx200v bo()
		{
			sbx200v result = certificate;
			return result;
		}
		
		/// <summary>
		/// Assigning the object already held returns at once. Otherwise the old holder goes through
		/// sbx200hu.a, and for a non-null value a fresh sbx200v is created and value.bj() is cloned
		/// into it. The component therefore never stores the caller's object.
		/// </summary>
		public void a(sbx200v value)
		{
			if ((object)value == (object)certificate) return;
			object tempObject;
			tempObject = certificate;
			sbx200hu.a(ref tempObject);
			certificate = (sbx200v) tempObject;
			if (value != null)
			{
				certificate = new sbx200v();
				value.bj().Clone(certificate.bj(), true);
			}
		}
		
		// get KnownCertificates
		public sbx200t bp()
		{
			// These storage accessors pass collections to and from validationData. Nothing reaches
			// the validator until PrepareValidation copies them.
			sbx200t result = validationData.m();
			return result;
		}
		
		// set KnownCertificates
		public void a(sbx200t value)
		{
			validationData.e(value);
		}
		
		// get TrustedCertificates
		public sbx200t bq()
		{
			sbx200t result = validationData.i();
			return result;
		}
		
		// set TrustedCertificates
		public void b(sbx200t value)
		{
			validationData.d(value);
		}
		
		// get BlockedCertStorage
		public sbx200t br()
		{
			sbx200t result = validationData.n();
			return result;
		}
		
		// set BlockedCertStorage
		public void c(sbx200t value)
		{
			validationData.f(value);
		}
		
		// get KnownCRLStorage
		public sbx200ab bs()
		{
			sbx200ab result = validationData.o();
			return result;
		}
		
		// set KnownCRLStorage
		public void a(sbx200ab value)
		{
			validationData.b(value);
		}
		
		// get KnownOCSPStorage
		public sbx200ac bt()
		{
			sbx200ac result = validationData.p();
			return result;
		}
		
		// set KnownOCSPStorage
		public void a(sbx200ac value)
		{
			validationData.b(value);
		}
		
		public int bu()
		{
			int result = validationData.t();
			return result;
		}
		
		public int bv()
		{
			// bv returns the same validationData.u() that FinishValidation returns from each
			// Validate method.
			int result = validationData.u();
			return result;
		}
		
		// get UsedCertStorage
		public sbx200t bw()
		{
			// The used collections are emptied by PrepareValidation and filled by
			// FinishValidation, so they describe only the latest run.
			sbx200t result = validationData.q();
			return result;
		}
		
		// get UsedCRLStorage
		public sbx200ab bx()
		{
			sbx200ab result = validationData.r();
			return result;
		}
		
		// get UsedOCSPStorage
		public sbx200ac by()
		{
			sbx200ac result = validationData.s();
			return result;
		}
		
		// get Certificate
		public sbx200v bz()
		{
			// Non-null only while an event from the validator is being handled. PrepareValidation
			// and FinishValidation clear it on both sides of a run.
			sbx200v result = currentCertificate;
			return result;
		}
		
		// get CACertificate
		public sbx200v b0()
		{
			sbx200v result = currentCACertificate;
			return result;
		}
		
		// get ChainValidity
		public int b1()
		{
			// chainValidity and chainValidationResult are writable so the owner can change the
			// outcome inside HandleAfterCertificateProcessing or HandleAfterCertificateValidation,
			// which write them back to the validator.
			int result = chainValidity;
			return result;
		}
		
		// set ChainValidity
		public void m(int value)
		{
			chainValidity = value;
		}
		
		// get ChainValidationResult
		public int b2()
		{
			int result = chainValidationResult;
			return result;
		}
		
		// set ChainValidationResult
		public void n(int value)
		{
			chainValidationResult = value;
		}
		
		// get ValidationLog
		public string b3()
		{
			// The validator's log text. PrepareValidation clears it, so it covers only the latest
			// run.
			string result = validator.InternalLogger.Log.Text;
			return result;
		}
		
		public sbx200ad b4()
		{
			// The settings objects are returned as the same instances used here. Their state is
			// applied to each HTTP, LDAP and TSL client just before that client is used, so
			// changes made between runs take effect.
			sbx200ad result = clientSettings;
			return result;
		}
		
		public sbx200ae b5()
		{
			sbx200ae result = connectionSettings;
			return result;
		}
		
		public sbx200af b6()
		{
			sbx200af result = transportSettings;
			return result;
		}
		
		public sbx200t b7()
		{
			sbx200t result = null;
			return result;
		}
		
		public void d(sbx200t value)
		{
		}
		
		public sbx200t b8()
		{
			sbx200t result = null;
			return result;
		}
		
		/// <summary>
		/// Any owner that is not an sbx200a2 is passed to the base constructor only, and the owner
		/// field stays null.
		/// </summary>
		public sbx200a3(object owner, object parameter) : base(owner, parameter)
		{
			if (owner is sbx200a2)
			{
				this.owner = (sbx200a2) owner;
			}
			validator = new TElX509CertificateValidator();
			// Every handler reads the fields created below. The validator raises events only
			// inside a Validate call, so all of these exist before the handlers first run.
			validator.OnCRLNeeded += HandleCRLNeeded;
			validator.OnCRLRetrieved += HandleCRLRetrieved;
			validator.OnBeforeCRLRetrieverUse += HandleBeforeCRLRetrieverUse;
			validator.OnBeforeCertificateRetrieverUse += HandleBeforeCertificateRetrieverUse;
			validator.OnCACertificateRetrieved += HandleCACertificateRetrieved;
			validator.OnBeforeOCSPClientUse += HandleBeforeOCSPClientUse;
			validator.OnBeforeCertificateProcessing += HandleBeforeCertificateProcessing;
			validator.OnAfterCertificateProcessing += HandleAfterCertificateProcessing;
			validator.OnBeforeCertificateValidation += HandleBeforeCertificateValidation;
			validator.OnAfterCertificateValidation += HandleAfterCertificateValidation;
			validator.OnCACertificateNeeded += HandleCACertificateNeeded;
			validator.OnCACertificateFound += HandleCACertificateFound;
			validator.OnAfterCRLUse += HandleAfterCRLUse;
			validator.OnAfterOCSPResponseUse += HandleAfterOCSPResponseUse;
			validator.OnOCSPResponseSignerValid += HandleOCSPResponseSignerValid;
			validator.OnCRLError += HandleCRLError;
			validator.OnOCSPError += HandleOCSPError;
			certificate = null;
			certificateHolder = new sbx200v();
			currentCertificate = null;
			caCertificateHolder = new sbx200v();
			currentCACertificate = null;
			trustedCertStorage = new TElMemoryCertStorage((Component)null);
			blockedCertStorage = new TElMemoryCertStorage((Component)null);
			knownCertStorage = new TElMemoryCertStorage((Component)null);
			knownCRLStorage = new TElMemoryCRLStorage();
			issuerBuffer = new TElX509Certificate((TSBComponentBase)null);
			clientSettings = new sbx200ad();
			connectionSettings = new sbx200ae();
			transportSettings = new sbx200af();
			validationData = new sbx200jf();
			// The validation moment defaults to the construction time in UTC. It changes later
			// only through the string setter or when sbx200hu.c flags it in a Validate method.
			validationMoment = SBUtils.__Global.DateTimeUtcNow();
			tslHandler = new sbx200if();
			sbx200id.a().h();
		}
		
		/// <summary>
		/// Passes each object this class created, starting with the validator, through sbx200hu.a
		/// and stores whatever that leaves in the field. base.a9 is called last. owner,
		/// currentCertificate and currentCACertificate are not passed through; the two current
		/// references point at the holders handled here.
		/// </summary>
		public override void a9()
		{
			object tempObject;
			tempObject = validator;
			sbx200hu.a(ref tempObject);
			validator = (TElX509CertificateValidator) tempObject;
			tempObject = trustedCertStorage;
			sbx200hu.a(ref tempObject);
			trustedCertStorage = (TElMemoryCertStorage) tempObject;
			tempObject = blockedCertStorage;
			sbx200hu.a(ref tempObject);
			blockedCertStorage = (TElMemoryCertStorage) tempObject;
			tempObject = knownCertStorage;
			sbx200hu.a(ref tempObject);
			knownCertStorage = (TElMemoryCertStorage) tempObject;
			tempObject = knownCRLStorage;
			sbx200hu.a(ref tempObject);
			knownCRLStorage = (TElMemoryCRLStorage) tempObject;
			tempObject = issuerBuffer;
			sbx200hu.a(ref tempObject);
			issuerBuffer = (TElX509Certificate) tempObject;
			tempObject = certificate;
			sbx200hu.a(ref tempObject);
			certificate = (sbx200v) tempObject;
			tempObject = certificateHolder;
			sbx200hu.a(ref tempObject);
			certificateHolder = (sbx200v) tempObject;
			tempObject = caCertificateHolder;
			sbx200hu.a(ref tempObject);
			caCertificateHolder = (sbx200v) tempObject;
			tempObject = validationData;
			sbx200hu.a(ref tempObject);
			validationData = (sbx200jf) tempObject;
			tempObject = clientSettings;
			sbx200hu.a(ref tempObject);
			clientSettings = (sbx200ad) tempObject;
			tempObject = connectionSettings;
			sbx200hu.a(ref tempObject);
			connectionSettings = (sbx200ae) tempObject;
			tempObject = transportSettings;
			sbx200hu.a(ref tempObject);
			transportSettings = (sbx200af) tempObject;
			tempObject = tslHandler;
			sbx200hu.a(ref tempObject);
			tslHandler = (sbx200if) tempObject;
			base.a9();
		}
		
		/// <summary>
		/// Validates certificate for general use. The TSL handler is cleared and PrepareValidation
		/// loads the inputs before the validator runs, and FinishValidation in the finally block
		/// records the outcome even if the validator throws. validity starts as cvStorageError and
		/// reason as 0; these are the values recorded if Validate throws before setting them.
		/// UpdateTSLInfo runs only after a normal return.
		/// </summary>
		[sbx200hr("Validate")]
		[return: sbx200ht("ChainValidity")]
		public int b9()
		{
			sbx200a3 self = this;
			if (certificate == null)
			{
				sbx200hu.b(1048578, "No certificate provided");
			}
			TSBCertificateValidity validity = TSBCertificateValidity.cvStorageError;
			int reason = 0;
			tslHandler.c();
			self.PrepareValidation();
			int result;
			try
			{
				self.a(0, "CertificateValidator.BeforeValidate.Validator", validator);
				if (sbx200hu.c(validationMoment))
				{
					validationMoment = SBUtils.__Global.DateTimeUtcNow();
				}
				// The chain is built from the storages loaded by PrepareValidation and from
				// whatever the event handlers supply during this call.
				validator.Validate(certificate.bj(), null, true, validationMoment, ref validity, ref reason);
				self.a(0, "CertificateValidator.AfterValidate.Validator", validator);
			}
			finally
			{
				result = self.FinishValidation(validity, reason);
			}
			// Only this general Validate updates TSL info. The S/MIME and SSL variants leave
			// tslHandler as it was cleared at their start.
			self.UpdateTSLInfo(certificate.bj());
			return result;
		}
		
		[sbx200hr("Terminate")]
		public void ca()
		{
			// Only sets the flag. The validator sees it as doContinue false on the next After...
			// event, so the run stops at that point rather than immediately.
			terminated = true;
		}
		
		/// <summary>
		/// Same sequence as b9, with ValidateForSMIME also checking emailAddress, and without the
		/// UpdateTSLInfo step.
		/// </summary>
		[sbx200hr("ValidateForSMIME")]
		[return: sbx200ht("ChainValidity")]
		public int b(string emailAddress)
		{
			sbx200a3 self = this;
			if (certificate == null)
			{
				sbx200hu.b(1048578, "No certificate provided");
			}
			TSBCertificateValidity validity = TSBCertificateValidity.cvStorageError;
			int reason = 0;
			tslHandler.c();
			self.PrepareValidation();
			int result;
			try
			{
				self.a(0, "CertificateValidator.BeforeValidate.Validator", validator);
				if (sbx200hu.c(validationMoment))
				{
					validationMoment = SBUtils.__Global.DateTimeUtcNow();
				}
				validator.ValidateForSMIME(certificate.bj(), emailAddress, null, true, validationMoment, ref validity, ref reason);
				self.a(0, "CertificateValidator.AfterValidate.Validator", validator);
			}
			finally
			{
				result = self.FinishValidation(validity, reason);
			}
			return result;
		}
		
		/// <summary>
		/// Same sequence as b9, checking the certificate as a TLS server certificate for domainName
		/// and ipAddress. The host role is always hrServer, and there is no UpdateTSLInfo step.
		/// </summary>
		[sbx200hr("ValidateForSSL")]
		[return: sbx200ht("ChainValidity")]
		public int a(string domainName, string ipAddress)
		{
			sbx200a3 self = this;
			if (certificate == null)
			{
				sbx200hu.b(1048578, "No certificate provided");
			}
			TSBCertificateValidity validity = TSBCertificateValidity.cvStorageError;
			int reason = 0;
			tslHandler.c();
			self.PrepareValidation();
			int result;
			try
			{
				self.a(0, "CertificateValidator.BeforeValidate.Validator", validator);
				if (sbx200hu.c(validationMoment))
				{
					validationMoment = SBUtils.__Global.DateTimeUtcNow();
				}
				validator.ValidateForSSL(certificate.bj(), domainName, ipAddress, TSBHostRole.hrServer, null, true, validationMoment, ref validity, ref reason);
				self.a(0, "CertificateValidator.AfterValidate.Validator", validator);
			}
			finally
			{
				result = self.FinishValidation(validity, reason);
			}
			return result;
		}
		
		[sbx200hr("ResetCache")]
		public void cb()
		{
			sbx200a3 self = this;
			self.a(0, "CertificateValidator.BeforeResetCache.Validator", validator);
			// ResetCertificateCache is a static call on TElX509CertificateValidator, so it is not
			// tied to this component's validator instance.
			TElX509CertificateValidator.ResetCertificateCache();
		}
		
		[sbx200hr("RefreshCache")]
		public void cc()
		{
			sbx200a3 self = this;
			self.a(0, "CertificateValidator.BeforeRefreshCache.Validator", validator);
			// Passes the current UTC time and this validator's CacheValidityTime to the static
			// ClearOutdatedCacheRecords, so the validity time set through g(int) governs which
			// records it removes.
			TElX509CertificateValidator.ClearOutdatedCacheRecords(SBUtils.__Global.UTCNow(), validator.CacheValidityTime);
		}
		
		/// <summary>
		/// Carries only the reason code inside FinishValidation.
		/// </summary>
		private struct ResultState
		{
			public int Reason;
		}
	}
}
