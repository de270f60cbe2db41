/*
 * Signs PDF documents with a PAdES security handler in three ways: locally with a held
 * certificate, through an owner callback that signs a hash, or in two asynchronous steps that turn
 * a DC state into a string and later complete it from a reply. It also updates an existing
 * signature and can append a document timestamp. The public wrapper methods lead into SignDocument
 * or their own flows, which open the document into baf, configure a
 * TElPDFAdvancedPublicKeySecurityHandler, and always end in CloseDocument. Certificate, CRL and
 * OCSP lists set by the caller are copied into memory storages for one operation. Validator and
 * TLS events write logs and verdicts into signatureSettings and tlsConnectionInfo, and may let the
 * owner component decide acceptance. String-keyed properties are read and written through the a7
 * and a8 overrides.
 */
using System;
using System.IO;
using SBUtils;
using SBPDF;
using SBConstants;
using SBPAdES;
using SBDC;
using SBCustomCertStorage;
using SBX509;
using SBStreams;
using SBCertValidator;
using SBCMS;
using SBHTTPTSPClient;
using SBSimpleSSL;
using SBHTTPSClient;
using SBBaseClasses;


namespace SBPDFSigner
{
	/// <summary>
	/// Signer component built on sbx200ds; all configuration lives in protected fields that the
	/// signing, update and async methods read at call time, so setters have no effect until the
	/// next operation starts.
	/// </summary>
	[sbx200hn("PDFSigner", 2050, "")]
	public class sbx200dx : sbx200ds
	{
		/// <summary>
		/// Set only when the constructor's ownerObject is an sbx200dw; otherwise it stays null, and
		/// the event-forwarding methods aa, ab and the TLS handlers check it before calling into
		/// it.
		/// </summary>
		protected sbx200dw owner;
		protected SBHTTPTSPClient.TElHTTPTSPClient tspClient;
		protected SBHTTPSClient.TElHTTPSClient httpClient;
		protected sbx200v signingCert;
		/// <summary>
		/// Owned list that is always allocated; signingChain is the exposed reference, pointing at
		/// this list or null after a null assignment. The same owned/exposed pairing is used for
		/// the known, trusted, blocked, CRL, OCSP and TLS client lists below.
		/// </summary>
		protected sbx200t signingChainStorage;
		protected sbx200t signingChain;
		/// <summary>
		/// Rebuilt at each SignDocument from signingCert plus the chain and handed to the handler
		/// as its CertStorage; ClearStorages empties it when the operation ends.
		/// </summary>
		protected SBCustomCertStorage.TElMemoryCertStorage signingCertStorage;
		/// <summary>
		/// Shared with callers through o() and bt(); HandleCertValidatorFinished writes the
		/// validation log and result into it, and OpenDocument resets those values before each run.
		/// </summary>
		protected sbx200dy signatureSettings;
		protected string timestampServer;
		protected sbx200t tlsClientCertsStorage;
		protected sbx200t tlsClientCerts;
		protected sbx200t tlsServerCerts;
		protected bool includeRevocationInfo;
		protected bool deepValidation;
		protected bool autoCollectRevocationInfo;
		protected bool ignoreChainValidationErrors;
		protected bool forceCompleteChainValidation;
		protected bool includeRevocationInfoToAdbeAttribute;
		protected SBPAdES.TSBPAdESSignatureSizeEstimationStrategy signatureSizeEstimationStrategy;
		protected int predefinedSignatureSize;
		protected int extraSpace;
		protected bool ignoreTimestampFailure;
		protected byte[] reservedData;
		protected string customValue;
		/// <summary>
		/// Zero-based index of the existing signature that bs updates; bs raises an error when the
		/// document holds no signature at that index or above it.
		/// </summary>
		protected int signatureIndex;
		protected bool offlineMode;
		protected int gracePeriod;
		/// <summary>
		/// Besides the setter, SignDocument writes this field when emptyFieldName matches an empty
		/// field, so a match found in one run stays in effect for later runs.
		/// </summary>
		protected int emptyFieldIndex;
		protected string emptyFieldName;
		/// <summary>
		/// Handed through u() and bw() to the validator setup in HandleCertValidatorPrepared,
		/// together with offline mode, grace period and the storages.
		/// </summary>
		protected int revocationCheck;
		protected string policyUri;
		protected string policyUNOrganization;
		protected int[] policyUNNumbers;
		protected string policyExplicitText;
		protected sbx200t knownCertsStorage;
		protected sbx200t knownCerts;
		protected sbx200t trustedCertsStorage;
		protected sbx200t trustedCerts;
		protected sbx200t blockedCertsStorage;
		protected sbx200t blockedCerts;
		protected sbx200ab knownCrlsStorage;
		protected sbx200ab knownCrls;
		protected sbx200ac knownOcspsStorage;
		protected sbx200ac knownOcsps;
		/// <summary>
		/// These memory storages are refilled from the matching caller lists by PrepareHandler and
		/// then given to each certificate validator in HandleCertValidatorPrepared.
		/// </summary>
		protected SBCustomCertStorage.TElMemoryCertStorage knownCertStorage;
		protected SBCustomCertStorage.TElMemoryCertStorage trustedCertStorage;
		protected SBCustomCertStorage.TElMemoryCertStorage blockedCertStorage;
		protected SBCRLStorage.TElMemoryCRLStorage knownCrlStorage;
		protected SBOCSPStorage.TElOCSPResponseStorage knownOcspStorage;
		/// <summary>
		/// Receives the TLS client certificates only after the server's certificate has been
		/// accepted, and is then attached to the TLS client as its ClientCertStorage.
		/// </summary>
		protected SBCustomCertStorage.TElMemoryCertStorage tlsClientCertStorage;
		protected sbx200aa externalSignSettings;
		protected sbx200ad socketSettings;
		protected sbx200ae proxySettings;
		protected sbx200af tlsSettings;
		/// <summary>
		/// Built over the same proxy, socket and TLS settings objects that a8(), a7() and ba()
		/// return, so changes made through those getters reach it without rebuilding it.
		/// </summary>
		protected sbx200h8 validationHelper;
		/// <summary>
		/// Collects TLS validation state across handshakes: an appended log, the last chain result
		/// and details, and whether client authentication was requested; a7 exposes these under the
		/// TLS property names.
		/// </summary>
		protected sbx200bi tlsConnectionInfo;
		/// <summary>
		/// The transparency fields are changed only through a8, which keeps the colour and the X/Y
		/// pixel position consistent with each other.
		/// </summary>
		protected int transparentColor;
		protected int transparentColorX;
		protected int transparentColorY;
		protected int transparentColorDelta;
		
		/// <summary>
		/// Passes each owned helper object by reference to sbx200hu.a, writes the result back into
		/// the field, and calls base.a9 last. The alias fields (knownCerts, trustedCerts,
		/// signingChain and the others) are not passed, only the owning Storage fields.
		/// </summary>
		public override void a9()
		{
			object obj = externalSignSettings;
			sbx200hu.a(ref obj);
			externalSignSettings = (sbx200aa)obj;
			
			obj = tspClient;
			sbx200hu.a(ref obj);
			tspClient = (SBHTTPTSPClient.TElHTTPTSPClient)obj;
			
			obj = httpClient;
			sbx200hu.a(ref obj);
			httpClient = (SBHTTPSClient.TElHTTPSClient)obj;
			
			obj = signatureSettings;
			sbx200hu.a(ref obj);
			signatureSettings = (sbx200dy)obj;
			
			obj = knownCertsStorage;
			sbx200hu.a(ref obj);
			knownCertsStorage = (sbx200t)obj;
			
			obj = trustedCertsStorage;
			sbx200hu.a(ref obj);
			trustedCertsStorage = (sbx200t)obj;
			
			obj = blockedCertsStorage;
			sbx200hu.a(ref obj);
			blockedCertsStorage = (sbx200t)obj;
			
			obj = knownCrlsStorage;
			sbx200hu.a(ref obj);
			knownCrlsStorage = (sbx200ab)obj;
			
			obj = knownOcspsStorage;
			sbx200hu.a(ref obj);
			knownOcspsStorage = (sbx200ac)obj;
			
			obj = knownCertStorage;
			sbx200hu.a(ref obj);
			knownCertStorage = (SBCustomCertStorage.TElMemoryCertStorage)obj;
			
			obj = trustedCertStorage;
			sbx200hu.a(ref obj);
			trustedCertStorage = (SBCustomCertStorage.TElMemoryCertStorage)obj;
			
			obj = blockedCertStorage;
			sbx200hu.a(ref obj);
			blockedCertStorage = (SBCustomCertStorage.TElMemoryCertStorage)obj;
			
			obj = knownCrlStorage;
			sbx200hu.a(ref obj);
			knownCrlStorage = (SBCRLStorage.TElMemoryCRLStorage)obj;
			
			obj = knownOcspStorage;
			sbx200hu.a(ref obj);
			knownOcspStorage = (SBOCSPStorage.TElOCSPResponseStorage)obj;
			
			obj = signingCert;
			sbx200hu.a(ref obj);
			signingCert = (sbx200v)obj;
			
			obj = signingChainStorage;
			sbx200hu.a(ref obj);
			signingChainStorage = (sbx200t)obj;
			
			obj = signingCertStorage;
			sbx200hu.a(ref obj);
			signingCertStorage = (SBCustomCertStorage.TElMemoryCertStorage)obj;
			
			obj = tlsClientCertsStorage;
			sbx200hu.a(ref obj);
			tlsClientCertsStorage = (sbx200t)obj;
			
			obj = tlsServerCerts;
			sbx200hu.a(ref obj);
			tlsServerCerts = (sbx200t)obj;
			
			obj = tlsClientCertStorage;
			sbx200hu.a(ref obj);
			tlsClientCertStorage = (SBCustomCertStorage.TElMemoryCertStorage)obj;
			
			obj = socketSettings;
			sbx200hu.a(ref obj);
			socketSettings = (sbx200ad)obj;
			
			obj = proxySettings;
			sbx200hu.a(ref obj);
			proxySettings = (sbx200ae)obj;
			
			obj = tlsSettings;
			sbx200hu.a(ref obj);
			tlsSettings = (sbx200af)obj;
			
			obj = validationHelper;
			sbx200hu.a(ref obj);
			validationHelper = (sbx200h8)obj;
			
			obj = tlsConnectionInfo;
			sbx200hu.a(ref obj);
			tlsConnectionInfo = (sbx200bi)obj;
			
			base.a9();
		}
		
		
		// Client constructor
		public sbx200dx(object ownerObject, object context) : base(ownerObject, context)
		{
			
			// A non-sbx200dw owner object is still given to the base constructor, but owner then
			// stays null and every owner callback in this class is skipped.
			if (ownerObject is sbx200dw)
			{
				owner = (sbx200dw)ownerObject;
			}
			
			
			sbx200ip.b();
			signatureSettings = new sbx200dy();
			// Changes to signatureSettings are reported to HandleSettingsChanged, whose body is
			// empty, so settings are only read when an operation runs.
			signatureSettings.a(new sbx200io(HandleSettingsChanged));
			knownCertsStorage = new sbx200t();
			trustedCertsStorage = new sbx200t();
			blockedCertsStorage = new sbx200t();
			knownCrlsStorage = new sbx200ab();
			knownOcspsStorage = new sbx200ac();
			// The exposed list references start out pointing at their owned storages, so the
			// getters return empty lists, not null, until a caller assigns null.
			knownCerts = knownCertsStorage;
			trustedCerts = trustedCertsStorage;
			blockedCerts = blockedCertsStorage;
			knownCrls = knownCrlsStorage;
			knownOcsps = knownOcspsStorage;
			tlsClientCertsStorage = new sbx200t();
			tlsClientCerts = tlsClientCertsStorage;
			tlsServerCerts = new sbx200t();
			knownCertStorage = new SBCustomCertStorage.TElMemoryCertStorage(null);
			trustedCertStorage = new SBCustomCertStorage.TElMemoryCertStorage(null);
			blockedCertStorage = new SBCustomCertStorage.TElMemoryCertStorage(null);
			knownCrlStorage = new SBCRLStorage.TElMemoryCRLStorage();
			knownOcspStorage = new SBOCSPStorage.TElOCSPResponseStorage();
			tlsClientCertStorage = new SBCustomCertStorage.TElMemoryCertStorage(null);
			tspClient = new SBHTTPTSPClient.TElHTTPTSPClient();
			httpClient = new SBHTTPSClient.TElHTTPSClient();
			// Automatic validation makes the HTTP client raise the three TLS events wired next,
			// and tspClient reuses this client, so timestamp requests go through the same TLS
			// checks and owner callbacks.
			httpClient.AutoValidateCertificates = true;
			httpClient.OnCertificateValidate += new SBX509.TSBCertificateValidateEvent(HandleTLSCertificateValidate);
			httpClient.OnCertValidatorPrepared += new SBSSLClient.TSBSSLCertValidatorPreparedEvent(HandleTLSCertValidatorPrepared);
			httpClient.OnCertValidatorFinished += new SBSSLClient.TSBSSLCertValidatorFinishedEvent(HandleTLSCertValidatorFinished);
			tspClient.HTTPClient = httpClient;
			// The default timestamp hash algorithm; it is replaced by the signature's hash
			// algorithm when a timestamp server is used.
			tspClient.HashAlgorithm = 28932;
			// With no certificate, local synchronous signing at any level but 4 is rejected by
			// SignDocument's first check.
			signingCert = null;
			signingChainStorage = new sbx200t();
			signingChain = signingChainStorage;
			signingCertStorage = new SBCustomCertStorage.TElMemoryCertStorage(null);
			timestampServer = "";
			includeRevocationInfo = false;
			// Deep validation is on by default because level 3 (LTV) signing refuses to run
			// without it.
			deepValidation = true;
			autoCollectRevocationInfo = true;
			ignoreChainValidationErrors = false;
			forceCompleteChainValidation = false;
			includeRevocationInfoToAdbeAttribute = true;
			customValue = "";
			signatureSizeEstimationStrategy = SBPAdES.TSBPAdESSignatureSizeEstimationStrategy.psesSmart;
			predefinedSignatureSize = 0;
			extraSpace = 0;
			ignoreTimestampFailure = false;
			signatureIndex = 0;
			offlineMode = false;
			gracePeriod = 0;
			// -1 means "add a new signature field" unless a name selects an existing empty field.
			emptyFieldIndex = -1;
			emptyFieldName = "";
			// Revocation checking defaults to mode 1; the value is passed to the validator setup
			// through bw().
			revocationCheck = 1;
			reservedData = sbx200hu.g();
			policyUri = "";
			policyUNOrganization = "";
			policyUNNumbers = new int[]{};
			policyExplicitText = "";
			externalSignSettings = new sbx200aa();
			socketSettings = new sbx200ad();
			proxySettings = new sbx200ae();
			tlsSettings = new sbx200af();
			// The helper keeps references to the three settings objects created just above, so
			// they must exist before it is built.
			validationHelper = new sbx200h8(proxySettings, socketSettings, tlsSettings);
			tlsConnectionInfo = new sbx200bi();
			// -1 for colour and coordinates means no transparency is set; delta 0 means an exact
			// colour match.
			transparentColor = -1;
			transparentColorX = -1;
			transparentColorY = -1;
			transparentColorDelta = 0;
			sbx200id.a().h();
		}
		
		
		/// <summary>
		/// Rebuilds info from empty: certificates from the known and trusted lists are copied in
		/// (the blocked list is not), then each known CRL goes into its own new slot and each known
		/// OCSP response is written out as bytes. Callers use it only when includeRevocationInfo is
		/// on.
		/// </summary>
		protected void FillRevocationInfo(SBPDF.TElPDFPublicKeyRevocationInfo info)
		{
			int index;
			int size;
			byte[] response = null;
			
			info.Clear();
			sbx200h3.a(knownCertsStorage, info.Certificates, false, true);
			sbx200h3.a(trustedCertsStorage, info.Certificates, false, true);
			
			// AddCRL returns the slot the CRL is assigned into; since info was just cleared, two
			// known CRLs end up in slots 0 and 1.
			for (int i = 0; i < knownCrlsStorage.get_Count(); i++)
			{
				index = info.AddCRL();
				info[index].Assign(knownCrlsStorage.b(i).r());
			}
			
			for (int i = 0; i < knownOcspsStorage.get_Count(); i++)
			{
				index = info.AddOCSPResponse();
				// The response buffer is shared across loop passes, so size and length are reset
				// to zero before every response is measured.
				size = 0;
				SBUtils.__Global.SetLength(ref response, size);
				knownOcspsStorage.b(i).m().SaveBasic(ref response, 0, ref size);
				SBUtils.__Global.SetLength(ref response, size);
				// The first SaveBasic call passes an empty buffer so it reports the needed size in
				// size; the second call fills the buffer sized from that report, and the final
				// SetLength trims it to the bytes actually written.
				knownOcspsStorage.b(i).m().SaveBasic(ref response, 0, ref size);
				SBUtils.__Global.SetLength(ref response, size);
				// The trimmed byte array is stored at the index AddOCSPResponse returned, keeping
				// each response in its own slot.
				info.set_OCSPResponses(index, response);
			}
		}
		
		
		/// <summary>
		/// Creates a fresh TElPDFDocument in baf and opens it from bag. Each successful call must
		/// be followed by CloseDocument, which releases baf again. Both sign and update flows call
		/// it first.
		/// </summary>
		protected void OpenDocument()
		{
			// Validation results from a previous operation are reset so
			// HandleCertValidatorFinished starts a fresh log.
			signatureSettings.bdk = "";
			signatureSettings.bdi = SBX509.TSBCertificateValidity.cvChainUnvalidated;
			signatureSettings.bdj = 0;
			
			this.cj();
			
			baf = new SBPDF.TElPDFDocument();
			
			try
			{
				baf.DecryptionMode = 2;
				baf.OwnActivatedSecurityHandlers = true;
				baf.OnDecryptionInfoNeeded += new SBPDFCore.TSBPDFDecryptionInfoNeededEvent(base.c);
				// The same temporary-stream handler is attached to both the document and its
				// PDFFile, so every temporary stream is created through this class.
				baf.OnCreateTemporaryStream += new SBPDFCore.TSBPDFCreateTemporaryStreamEvent(a);
				baf.PDFFile.OnCreateTemporaryStream += new SBPDFCore.TSBPDFCreateTemporaryStreamEvent(a);
				
				this.a(0, "PDFSigner.BeforeOpenDocument.PDFDocument", baf);
				
				// Labelled calls before and after Open receive the document, so code reached
				// through them sees it both unopened and loaded.
				baf.Open(bag);
				
				this.a(0, "PDFSigner.AfterOpenDocument.PDFDocument", baf);
			}
			catch (Exception ex)
			{
				// On open failure the partly built document is disposed and storages reset before
				// the error is rethrown, so no half-opened state remains.
				object obj = baf;
				sbx200hu.a(ref obj);
				baf = (SBPDF.TElPDFDocument)obj;
				
				this.o(false);
				
				obj = bae;
				sbx200hu.a(ref obj);
				bae = (SBCustomCertStorage.TElCustomCertStorage)obj;
				
				sbx200h1.a(ex, "Failed to load the file");
			}
		}
		
		
		/// <summary>
		/// Ends the operation started by OpenDocument. In synchronous mode, or when success is
		/// false, it calls Close with success. In async mode with success it builds DC parameters
		/// and starts an async operation, returning its state. The finally block always releases
		/// baf, calls o(success), releases bae and calls cl, whatever happened earlier. Returns
		/// null except in the successful async branch.
		/// </summary>
		protected SBDC.TElDCAsyncState CloseDocument(bool success, bool async)
		{
			SBDCSec.TElDCParameters parameters;
			SBDCSec.TElDCClientPSKRequestSignatureHandler signatureHandler;
			SBDC.TSBDCAsyncSignMethod signMethod = default(SBDC.TSBDCAsyncSignMethod);
			SBDC.TElDCAsyncState asyncState = null;
			object obj;
			
			try
			{
				try
				{
					// Async mode saves nothing here: it starts a DC operation and returns its
					// state for completion by SignAsyncEnd.
					if (async && success)
					{
						// Only values 1 (PKCS#7) and 0 (PKCS#1) are accepted; any other value
						// raises an error before the handler is built.
						if (externalSignSettings.r() == 1)
						{
							signMethod = SBDC.TSBDCAsyncSignMethod.asmPKCS7;
						}
						else if (externalSignSettings.r() == 0)
						{
							signMethod = SBDC.TSBDCAsyncSignMethod.asmPKCS1;
						}
						else
						{
							sbx200hu.b(1048578, "Unsupported async sign method");
						}
						
						// The handler and parameters are released in the inner finally even when
						// InitiateAsyncOperation throws; the state it returned is owned by the
						// caller.
						signatureHandler = new SBDCSec.TElDCClientPSKRequestSignatureHandler();
						parameters = new SBDCSec.TElDCParameters();
						
						try
						{
							signatureHandler.KeyID = externalSignSettings.p();
							signatureHandler.KeySecret = externalSignSettings.q();
							
							// The extra parameter is added only when px is non-empty; both its
							// fixed key and the value are UTF-8 encoded before being added.
							if (!string.IsNullOrEmpty(externalSignSettings.px))
							{
								parameters.Parameters.Add(SBStrUtils.__Global.StrToUTF8("neocps"), SBStrUtils.__Global.StrToUTF8(externalSignSettings.px), 0);
							}
							
							parameters.AsyncSignMethod = signMethod;
							// The full certificate chain is requested from the remote side, and
							// requests are authenticated with the key ID and secret set above.
							parameters.RequestedCertificates = SBDC.TSBDCRequestedCertificatesOption.rcoChain;
							parameters.SecurityParameters.SignatureHandler = signatureHandler;
							parameters.SecurityParameters.UseAuthenticatedRequests = true;
							parameters.SecurityParameters.HashAlgorithm = externalSignSettings.pt;
							parameters.PublicKeyAlgorithm = externalSignSettings.pu;
							
							// The hash algorithm and public key algorithm come from
							// externalSignSettings, so they must be set there before
							// SignAsyncBegin.
							asyncState = baf.InitiateAsyncOperation(parameters, SBStrUtils.__Global.StrToUTF8(externalSignSettings.s()));
						}
						finally
						{
							obj = parameters;
							sbx200hu.a(ref obj);
							parameters = (SBDCSec.TElDCParameters)obj;
							
							obj = signatureHandler;
							sbx200hu.a(ref obj);
							signatureHandler = (SBDCSec.TElDCClientPSKRequestSignatureHandler)obj;
						}
					}
					else
					{
						baf.Close(success);
					}
				}
				catch (Exception ex)
				{
					// A failed save is recorded as failure so the finally block reports the
					// outcome as unsuccessful.
					success = false;
					sbx200h1.a(ex, "Failed to save the file");
				}
			}
			finally
			{
				// Releasing baf comes first in the finally block, so the document is gone before o
				// and cl run.
				obj = baf;
				sbx200hu.a(ref obj);
				baf = (SBPDF.TElPDFDocument)obj;
				
				// Disposal of the document comes before o(success) and disposal of bae, keeping
				// the order used in OpenDocument's error path.
				this.o(success);
				
				obj = bae;
				sbx200hu.a(ref obj);
				bae = (SBCustomCertStorage.TElCustomCertStorage)obj;
				
				this.cl();
			}
			
			// Null unless the async branch succeeded; SignDocument checks for null before turning
			// the state into a string.
			return asyncState;
		}
		
		
		/// <summary>
		/// Shared by Sign, SignExternal and SignAsyncBegin. Checks inputs, resets bam, opens the
		/// document, prepares the handler, chooses or adds the signature field, applies all
		/// settings, then closes through CloseDocument in a finally block and clears the storages.
		/// Returns the async state as a UTF-8 string in async mode, otherwise an empty string.
		/// </summary>
		protected string SignDocument(bool external, bool async)
		{
			// The certificate and private-key checks apply only to local synchronous signing;
			// external and async modes obtain the signature elsewhere, and level 4 produces a
			// document timestamp that needs no signing key.
			if (!external && !async && signatureSettings.cm() != 4)
			{
				if (signingCert == null)
				{
					sbx200hu.b(1048578, "No signing certificate is provided");
				}
				
				if (!signingCert.bj().PrivateKeyExists)
				{
					sbx200hu.b(1048581, "The certificate does not have an associated private key");
				}
			}
			
			// Level 4 (document timestamp) cannot be combined with external or async signing and
			// is rejected before the document is opened.
			if ((external || async) && signatureSettings.cm() == 4)
			{
				sbx200hu.b(26214410, "The signature type is not supported with DC");
			}
			
			// bam, which g() returns as the resulting document, is reset before the document is
			// opened so a failed run leaves no earlier output in place.
			bam = sbx200hu.g();
			
			// Stays false if any preparation step throws; CloseDocument then receives false and
			// the BeforeSign calls are skipped.
			bool prepared = false;
			int signatureNumber;
			SBPDF.TElPDFSignature signature = null;
			SBPAdES.TElPDFAdvancedPublicKeySecurityHandler handler;
			SBDC.TElDCAsyncState asyncState;
			System.IO.MemoryStream stateStream;
			object obj;
			string result;
			
			this.OpenDocument();
			
			try
			{
				handler = new SBPAdES.TElPDFAdvancedPublicKeySecurityHandler();
				
				try
				{
					try
					{
						this.by();
						
						// external decides remote signing, so only SignExternal sets
						// RemoteSigningMode and wires HandleRemoteSign; SignAsyncBegin passes
						// false here.
						this.PrepareHandler(handler, external);
						
						// A non-empty field name overrides emptyFieldIndex when a matching empty
						// field exists; if none matches, the previously set index, or -1, is used
						// unchanged.
						if (!sbx200hu.u(emptyFieldName))
						{
							// The first field whose full name is exactly equal wins; for fields
							// "Sig1" and "Sig2" with emptyFieldName "Sig2", emptyFieldIndex
							// becomes 1. The comparison uses ==, so it is case-sensitive.
							for (int i = 0; i < baf.EmptySignatureFieldCount; i++)
							{
								if (baf.get_EmptySignatureFields(i).FullFieldName == emptyFieldName)
								{
									emptyFieldIndex = i;
									break;
								}
							}
						}
						
						// A negative index adds a new signature field; otherwise the signature is
						// placed into the chosen empty field.
						if (emptyFieldIndex < 0)
						{
							signatureNumber = baf.AddSignature();
						}
						else
						{
							signatureNumber = baf.AddSignature(emptyFieldIndex);
						}
						
						// The new signature is fetched by the number AddSignature returned,
						// whether it was appended or placed into an empty field.
						signature = baf.get_Signatures(signatureNumber);
						signature.Handler = handler;
						
						signatureSettings.b(signature);
						
						// A custom name from the settings replaces the default handler name; an
						// empty or null name keeps the default.
						if (!string.IsNullOrEmpty(signatureSettings.ck()))
						{
							handler.CustomName = signatureSettings.ck();
						}
						else
						{
							handler.CustomName = "Adobe.PPKLite";
						}
						
						handler.OfflineMode = offlineMode;
						handler.HashAlgorithm = sbx200h2.d(signatureSettings.cx());
						// The flag bit is OR-ed in so any PAdES options already set on the handler
						// are kept.
						handler.PAdESOptions = handler.PAdESOptions | 1;
						
						// Cleared before filling, so certificates from a previous run do not stay
						// in the storage given to the handler.
						signingCertStorage.Clear();
						
						if (signingCert != null)
						{
							signingCertStorage.Add(signingCert.bj(), true);
						}
						
						// The chain is added after the signing certificate, so the signing
						// certificate is always the first entry in this storage.
						if (signingChainStorage != null)
						{
							sbx200h3.a(signingChainStorage, signingCertStorage, false);
						}
						
						handler.CertStorage = signingCertStorage;
						
						// Runs after CertStorage is set and before the timestamp and revocation
						// settings; its checks for levels 2 to 4 can therefore fail before any
						// network setup happens.
						this.ApplySignatureLevel(signatureSettings.cm(), ref handler);
						
						// With a server set, the timestamp uses the same hash as the signature
						// (both come from cx() of the signature settings), and the TLS state and
						// HTTP client are set up only in this case.
						if (!sbx200hu.u(timestampServer))
						{
							tspClient.URL = timestampServer;
							tspClient.HashAlgorithm = sbx200h2.d(this.bt().cx());
							handler.TSPClient = tspClient;
							tlsConnectionInfo.at();
							sbx200i1.a(httpClient, proxySettings, socketSettings, tlsSettings);
						}
						else
						{
							// Clearing TSPClient keeps a client from an earlier configuration off
							// this handler when no server is set.
							handler.TSPClient = null;
						}
						
						// Known certificates, CRLs and OCSP responses are embedded only on
						// request; otherwise CustomRevocationInfo is left as the handler created
						// it.
						if (includeRevocationInfo)
						{
							this.FillRevocationInfo(handler.CustomRevocationInfo);
						}
						
						handler.IncludeRevocationInfoToAdbeAttribute = includeRevocationInfoToAdbeAttribute;
						handler.AutoCollectRevocationInfo = autoCollectRevocationInfo;
						handler.IgnoreChainValidationErrors = ignoreChainValidationErrors;
						handler.DeepValidation = deepValidation;
						
						// LTV (level 3) always forces complete chain validation, whatever the
						// forceCompleteChainValidation setting holds.
						if (signatureSettings.cm() == 3)
						{
							handler.ForceCompleteChainValidation = true;
						}
						else
						{
							handler.ForceCompleteChainValidation = forceCompleteChainValidation;
						}
						
						handler.SignatureSizeEstimationStrategy = signatureSizeEstimationStrategy;
						handler.PredefinedSignatureSize = predefinedSignatureSize;
						// ExtraSpace belongs to the signature object, while the other size
						// settings go on the handler.
						signature.ExtraSpace = extraSpace;
						handler.IgnoreTimestampFailure = ignoreTimestampFailure;
						
						// prepared becomes true only when every step above succeeded;
						// CloseDocument then saves with success, and otherwise the document is
						// closed without saving.
						prepared = true;
					}
					catch (Exception ex)
					{
						sbx200h1.a(ex);
					}
				}
				finally
				{
					if (prepared)
					{
						// The three labelled calls run only after full preparation, so they never
						// receive a half-configured signature or handler.
						this.a(0, "PDFSigner.BeforeSign.PdfSignature", signature);
						this.a(0, "PDFSigner.BeforeSign.SecurityHandler", handler);
						this.a(0, "PDFSigner.BeforeSign.PDFDocument", baf);
					}
					
					// CloseDocument runs in finally so the document and its storages are released
					// even when preparation failed.
					asyncState = this.CloseDocument(prepared, async);
					
					// The handler is released only after CloseDocument, because closing the
					// document still uses the handler attached to the signature.
					obj = handler;
					sbx200hu.a(ref obj);
					handler = (SBPAdES.TElPDFAdvancedPublicKeySecurityHandler)obj;
					
					// In async mode the returned state is serialized to a UTF-8 string so the
					// caller can pass it to the remote signer and later to SignAsyncEnd.
					if (async && asyncState != null)
					{
						// The memory stream is released in its own finally block even when saving
						// or reading the state throws; the state object is released right after.
						stateStream = new System.IO.MemoryStream();
						try
						{
							asyncState.SaveToStream(stateStream, SBDCXMLEnc.__Global.DCXMLEncoding());
							result = SBStrUtils.__Global.UTF8ToStr(SBStreams.__Global.StreamReadAll(stateStream));
						}
						finally
						{
							obj = stateStream;
							sbx200hu.a(ref obj);
							stateStream = (System.IO.MemoryStream)obj;
						}
						
						obj = asyncState;
						sbx200hu.a(ref obj);
						asyncState = (SBDC.TElDCAsyncState)obj;
					}
					else
					{
						result = "";
					}
				}
			}
			finally
			{
				// Cleared on every exit so certificates copied for this operation do not carry
				// over into the next one.
				this.ClearStorages();
			}
			
			return result;
		}
		
		
		/// <summary>
		/// Copies the caller's certificate, CRL and OCSP lists into the memory storages that
		/// HandleCertValidatorPrepared later gives to each validator, then subscribes the validator
		/// events. It is used both for a new handler in SignDocument and for an existing
		/// signature's handler in bs.
		/// </summary>
		protected void PrepareHandler(SBPAdES.TElPDFAdvancedPublicKeySecurityHandler handler, bool remoteSigning)
		{
			sbx200h3.a(knownCertsStorage, knownCertStorage, true);
			sbx200h3.a(trustedCertsStorage, trustedCertStorage, true);
			sbx200h3.a(blockedCertsStorage, blockedCertStorage, true);
			sbx200h3.a(knownCrlsStorage, knownCrlStorage, true);
			sbx200h3.a(knownOcspsStorage, knownOcspStorage, true);
			
			// Validator events are subscribed on every call, so the storages filled above must be
			// in place before the handler validates anything.
			handler.OnCertValidatorPrepared += new SBPAdES.TSBPDFCertValidatorPreparedEvent(HandleCertValidatorPrepared);
			handler.OnCertValidatorFinished += new SBPAdES.TSBPDFCertValidatorFinishedEvent(HandleCertValidatorFinished);
			
			if (remoteSigning)
			{
				handler.OnRemoteSign += new SBPAdES.TSBPDFRemoteSignEvent(HandleRemoteSign);
				handler.RemoteSigningMode = true;
			}
		}
		
		
		/// <summary>
		/// Empties only the signing, known, trusted and blocked certificate storages; the CRL, OCSP
		/// and TLS client storages are left as they are.
		/// </summary>
		protected void ClearStorages()
		{
			signingCertStorage.Clear();
			knownCertStorage.Clear();
			trustedCertStorage.Clear();
			blockedCertStorage.Clear();
		}
		
		
		/// <summary>
		/// Level mapping: 1 BES, 2 EPES (needs policy ID, hash algorithm and hash), 3 LTV (needs
		/// deep validation and a timestamp server), 4 document timestamp (needs a timestamp
		/// server); any other value gives a basic signature.
		/// </summary>
		protected void ApplySignatureLevel(int level, ref SBPAdES.TElPDFAdvancedPublicKeySecurityHandler handler)
		{
			// Levels 1, 2 and 3 all produce an enhanced signature; they differ in the checks made
			// and in whether HandleBeforeSign is attached to add the policy.
			switch (level)
			{
				case 1:
				{
					handler.PAdESSignatureType = SBPAdES.TSBPAdESSignatureType.pastEnhanced;
					break;
				}
				case 2:
				{
					// All three policy values are checked before the signature type is set, so a
					// missing value stops level 2 before the handler is changed.
					if (string.IsNullOrEmpty(signatureSettings.ct()))
					{
						sbx200hu.b(1048578, "PolicyID is required to create an EPES signature");
					}
					
					if (string.IsNullOrEmpty(signatureSettings.cu()))
					{
						sbx200hu.b(1048578, "PolicyHashAlgorithm is required to create an EPES signature");
					}
					
					if (string.IsNullOrEmpty(signatureSettings.cv()))
					{
						sbx200hu.b(1048578, "PolicyHash is required to create an EPES signature");
					}
					
					handler.PAdESSignatureType = SBPAdES.TSBPAdESSignatureType.pastEnhanced;
					// HandleBeforeSign writes the policy into the CMS message just before signing
					// and returns without change when no policy ID is set.
					handler.OnBeforeSign += new SBPAdES.TSBPDFBeforeSignEvent(HandleBeforeSign);
					break;
				}
				case 3:
				{
					// Level 3 checks deep validation and the timestamp server here; SignDocument
					// also forces complete chain validation for this level.
					if (!deepValidation)
					{
						sbx200hu.b(1048578, "DeepValidation must be switched on when creating LTV signatures");
					}
					
					if (sbx200hu.u(timestampServer))
					{
						sbx200hu.b(1048578, "No timestamp server specified");
					}
					
					handler.PAdESSignatureType = SBPAdES.TSBPAdESSignatureType.pastEnhanced;
					// Level 3 attaches HandleBeforeSign as well, so a set policy ID is also
					// written into LTV signatures.
					handler.OnBeforeSign += new SBPAdES.TSBPDFBeforeSignEvent(HandleBeforeSign);
					break;
				}
				case 4:
				{
					if (sbx200hu.u(timestampServer))
					{
						sbx200hu.b(1048578, "No timestamp server specified");
					}
					
					handler.PAdESSignatureType = SBPAdES.TSBPAdESSignatureType.pastDocumentTimestamp;
					break;
				}
				default:
				{
					// Unknown levels, including 0 and negative values, give a basic signature
					// without any error.
					handler.PAdESSignatureType = SBPAdES.TSBPAdESSignatureType.pastBasic;
					break;
				}
			}
		}
		
		
		/// <summary>
		/// Receives change notices from signatureSettings; it does nothing, so changed settings
		/// take effect only when the next operation reads them.
		/// </summary>
		protected void HandleSettingsChanged(object sender)
		{
		}
		
		
		/// <summary>
		/// Configures each validator with revocationCheck (bw), offlineMode (bu),
		/// ignoreChainValidationErrors, gracePeriod (bv) and the known, trusted, CRL, OCSP and
		/// blocked storages, then hands it to validationHelper before the labelled calls see the
		/// validator and certificate.
		/// </summary>
		protected void HandleCertValidatorPrepared(object sender, ref SBCertValidator.TElX509CertificateValidator validator, SBX509.TElX509Certificate certificate)
		{
			sbx200h2.a(validator, this.bw(), this.bu(), ignoreChainValidationErrors, this.bv(), knownCertStorage, trustedCertStorage, knownCrlStorage, knownOcspStorage, blockedCertStorage);
			
			validationHelper.a(validator);
			
			this.a(0, "PDFSigner.AfterCertValidatorPrepared.CertValidator", validator);
			this.a(0, "PDFSigner.AfterCertValidatorPrepared.Certificate", certificate);
		}
		
		
		/// <summary>
		/// After the labelled calls, stores the validator's log and verdict in signatureSettings
		/// and hands the validator to validationHelper.b.
		/// </summary>
		protected void HandleCertValidatorFinished(object sender, SBCertValidator.TElX509CertificateValidator validator, SBX509.TElX509Certificate certificate, SBX509.TSBCertificateValidity validity, int reason)
		{
			this.a(0, "PDFSigner.BeforCertValidatorFinished.CertValidator", validator);
			this.a(0, "PDFSigner.BeforCertValidatorFinished.Certificate", certificate);
			
			// The log is appended rather than replaced because the validator may finish several
			// times per operation, once per certificate.
			signatureSettings.bdk = signatureSettings.bdk + validator.InternalLogger.Log.Text;
			// Validity and reason are replaced on each call, so after several certificates they
			// hold only the last verdict, while the log holds all of them.
			signatureSettings.bdi = validity;
			signatureSettings.bdj = reason;
			
			validationHelper.b(validator);
		}
		
		
		/// <summary>
		/// Adds the signature policy to the first signer; returns without change when no policy ID
		/// is set.
		/// </summary>
		protected void HandleBeforeSign(object sender, SBCMS.TElSignedCMSMessage message)
		{
			int qualifierIndex;
			int numberIndex;
			
			if (string.IsNullOrEmpty(signatureSettings.ct()))
			{
				return;
			}
			
			// Only the first signer of the message receives the policy; the policy is marked both
			// included and signed.
			message[0].SignaturePolicy.Included = true;
			message[0].SignaturePolicy.Signed = true;
			message[0].SignaturePolicy.PolicyIdentifier = SBStrUtils.__Global.StrToOID(signatureSettings.ct());
			message[0].SignaturePolicy.PolicyHash.HashAlgorithm = sbx200h2.d(signatureSettings.cu());
			// The hash algorithm and hash value are converted from the settings' strings, through
			// sbx200h2.d and sbx200hu.e, into the forms the policy object takes.
			message[0].SignaturePolicy.PolicyHash.HashValue = sbx200hu.e(signatureSettings.cv());
			
			if (!string.IsNullOrEmpty(policyUri))
			{
				// When both are present, the URI qualifier is added first and the user-notice
				// qualifier after it, so qualifier order is URI then notice.
				qualifierIndex = message[0].SignaturePolicy.AddQualifier();
				message[0].SignaturePolicy[qualifierIndex].QualifierType = SBCMS.TSBSigPolicyQualifierType.spqtURI;
				message[0].SignaturePolicy[qualifierIndex].URI = policyUri;
			}
			
			// A user-notice qualifier is added when either an organization or explicit text is
			// given; notice numbers are added only inside it.
			if (!string.IsNullOrEmpty(policyUNOrganization) || !string.IsNullOrEmpty(policyExplicitText))
			{
				qualifierIndex = message[0].SignaturePolicy.AddQualifier();
				message[0].SignaturePolicy[qualifierIndex].QualifierType = SBCMS.TSBSigPolicyQualifierType.spqtUserNotice;
				message[0].SignaturePolicy[qualifierIndex].ExplicitText = policyExplicitText;
				message[0].SignaturePolicy[qualifierIndex].Organization = policyUNOrganization;
				
				// A null number array is treated as empty; numbers {1, 3} add two notice numbers,
				// 1 and 3, in that order.
				int numberCount = (policyUNNumbers != null) ? policyUNNumbers.Length : 0;
				
				for (int i = 0; i < numberCount; i++)
				{
					numberIndex = message[0].SignaturePolicy[qualifierIndex].AddNoticeNumber();
					message[0].SignaturePolicy[qualifierIndex][numberIndex] = policyUNNumbers[i];
				}
			}
		}
		
		
		/// <summary>
		/// Called by the handler only in remote signing mode, which PrepareHandler enables for
		/// SignExternal; the returned bytes become the signed hash.
		/// </summary>
		protected void HandleRemoteSign(object sender, byte[] hash, ref byte[] signedHash)
		{
			signedHash = this.SignExternally(hash);
		}
		
		
		protected void HandleTLSCertificateValidate(object sender, SBX509.TElX509Certificate certificate, ref SBX509.TSBCertificateValidity validity, ref int reason)
		{
			// Events from senders that are not simple SSL clients leave validity and reason
			// unchanged.
			if (!(sender is SBSimpleSSL.TElCustomSimpleSSLClient))
			{
				return;
			}
			
			bool[] accept;
			SBSimpleSSL.TElCustomSimpleSSLClient client = sender as SBSimpleSSL.TElCustomSimpleSSLClient;
			
			// The client-authentication flag is recorded on every call, before the leaf check, so
			// it is also updated for intermediate certificates.
			tlsConnectionInfo.afp = client.ConnectionInfo.ClientAuthRequested;
			
			// Only the leaf certificate (no chain, or the first element of its chain) is offered
			// to the owner's TLS validation event; intermediate certificates further up the chain
			// are accepted here without asking.
			if (certificate.Chain == null || certificate.Chain[0].Equals(certificate))
			{
				// Only the leaf is recorded in tlsServerCerts here; HandleTLSCertValidatorFinished
				// records every certificate it is given.
				sbx200h3.a(certificate, tlsServerCerts, true);
				
				// The owner's handler receives the library's verdict as its default and may
				// overturn it through this one-element array.
				accept = sbx200hu.a(validity == SBX509.TSBCertificateValidity.cvOk);
				
				if (owner != null)
				{
					owner.FireTLSCertValidate(client.RemoteHost, client.RemoteIP, accept);
				}
				
				if (sbx200hu.a(accept))
				{
					validity = SBX509.TSBCertificateValidity.cvOk;
					
					// Client certificates are given to the TLS client only after the server
					// certificate is accepted; with a null list the storage is emptied, so no
					// client certificate is offered.
					if (tlsClientCerts != null)
					{
						sbx200h3.a(tlsClientCerts, tlsClientCertStorage, true);
					}
					else
					{
						tlsClientCertStorage.Clear();
					}
					
					client.ClientCertStorage = tlsClientCertStorage;
				}
				else
				{
					validity = SBX509.TSBCertificateValidity.cvInvalid;
				}
			}
			else
			{
				// Certificates that are not the chain's leaf are forced to valid so the owner's
				// decision on the leaf is the one that counts.
				validity = SBX509.TSBCertificateValidity.cvOk;
			}
		}
		
		
		protected void HandleTLSCertValidatorPrepared(object sender, ref SBCertValidator.TElX509CertificateValidator validator, SBX509.TElX509Certificate certificate)
		{
			validationHelper.a(validator);
		}
		
		
		/// <summary>
		/// Runs once the chain validator finishes. It records the log, result, details and
		/// client-auth flag in tlsConnectionInfo, keeps the certificate in tlsServerCerts,
		/// optionally lets the owner overturn the verdict, and hands the validator to
		/// validationHelper.b.
		/// </summary>
		protected virtual void HandleTLSCertValidatorFinished(object sender, SBCertValidator.TElX509CertificateValidator validator, SBX509.TElX509Certificate certificate, ref SBX509.TSBCertificateValidity validity, ref int reason)
		{
			if (!(sender is SBSimpleSSL.TElCustomSimpleSSLClient))
			{
				return;
			}
			
			bool[] accept;
			SBSimpleSSL.TElCustomSimpleSSLClient client = sender as SBSimpleSSL.TElCustomSimpleSSLClient;
			
			// The log is appended to what earlier handshakes left, so it grows over the
			// component's lifetime unless something else resets tlsConnectionInfo.
			tlsConnectionInfo.e(tlsConnectionInfo.bk() + validator.InternalLogger.Log.Text);
			// The validity and reason are stored in the forms sbx200h2.a and sbx200h2.q return,
			// which a7 later reads as TLSChainValidationResult and TLSChainValidationDetails.
			tlsConnectionInfo.l(sbx200h2.a(validity));
			tlsConnectionInfo.m(sbx200h2.q(reason));
			tlsConnectionInfo.afp = client.ConnectionInfo.ClientAuthRequested;
			
			sbx200h3.a(certificate, tlsServerCerts, true);
			
			// The owner is consulted again here only when the TLS settings enable it; otherwise
			// the validator's own verdict stands unchanged.
			if (this.bx().av() && owner != null)
			{
				// The owner receives the validator's verdict as its starting value: cvOk starts as
				// accept, anything else as reject.
				if (validity == SBX509.TSBCertificateValidity.cvOk)
				{
					accept = sbx200hu.a(true);
				}
				else
				{
					accept = sbx200hu.a(false);
				}
				
				owner.FireTLSCertValidate(client.RemoteHost, client.RemoteIP, accept);
				
				if (sbx200hu.a(accept))
				{
					validity = SBX509.TSBCertificateValidity.cvOk;
					
					if (tlsClientCerts != null)
					{
						sbx200h3.a(tlsClientCerts, tlsClientCertStorage, true);
					}
					else
					{
						tlsClientCertStorage.Clear();
					}
					
					// As in HandleTLSCertificateValidate, client certificates are attached only
					// after an accepted verdict.
					client.ClientCertStorage = tlsClientCertStorage;
				}
				else
				{
					validity = SBX509.TSBCertificateValidity.cvInvalid;
				}
			}
			
			// validationHelper.b runs on every path that passed the sender check, whether or not
			// the owner was consulted.
			validationHelper.b(validator);
		}
		
		
		/// <summary>
		/// Decryption details are requested from the owner through the result array; without an
		/// owner the array is left unchanged.
		/// </summary>
		protected override void aa(bool[] result)
		{
			if (owner == null)
			{
				return;
			}
			
			owner.FireDecryptionInfoNeeded(result);
		}
		
		
		/// <summary>
		/// Passes each recipient found during decryption to the owner, including whether a matching
		/// certificate was found; without an owner nothing happens.
		/// </summary>
		protected override void ab(string recipientInfo, byte[] issuer, byte[] serialNumber, bool certFound)
		{
			if (owner == null)
			{
				return;
			}
			
			owner.FireRecipientFound(recipientInfo, issuer, serialNumber, certFound);
		}
		
		
		/// <summary>
		/// Asks the owner to sign the hash and decodes its reply; an undecodable reply yields an
		/// empty result instead of an error. An owner is required here.
		/// </summary>
		protected byte[] SignExternally(byte[] hash)
		{
			// signedData is the reply slot the owner fills; sbx200hu.o("") creates it before the
			// owner is called.
			string[] signedData = sbx200hu.o("");
			sbx200dw ownerComponent = owner;
			// A null hash is treated as zero length, so the owner still gets a call, with an empty
			// hash.
			int hashLength = (hash != null) ? hash.Length : 0;
			
			ownerComponent.FireExternalSign("", "", "", sbx200hu.a(hash, 0, hashLength), signedData);
			
			try
			{
				// The reply is read from signedData and decoded by sbx200hu.e; any exception while
				// decoding gives the empty array from sbx200hu.g.
				return sbx200hu.e(sbx200hu.a(signedData));
			}
			catch (Exception)
			{
				return sbx200hu.g();
			}
		}
		

		#region 'TElPDFSigner' wrapper


		/// <summary>
		/// <para>Signs the document.</para>
		/// </summary>
		[sbx200hr("Sign")]
		public void bp()
		{
			// Local synchronous signing; the signing certificate with its private key must be set
			// first, except for level 4.
			this.SignDocument(false, false);
		}
		
		
		
		/// <summary>
		/// <para>Signs the document, passing the hash to an external signer.</para>
		/// </summary>
		[sbx200hr("SignExternal")]
		public void bq()
		{
			// External signing: the handler runs in remote signing mode and the hash goes to the
			// owner through HandleRemoteSign and SignExternally.
			this.SignDocument(true, false);
		}
		
		
		/// <summary>
		/// <para>Prepares the document for a DC-based asynchronous signature.</para>
		/// </summary>
		[sbx200hr("SignAsyncBegin")]
		public string br()
		{
			// Returns the DC async state as a string; the document is closed without being saved
			// and must be finished by the async end method with the reply.
			string result = this.SignDocument(false, true);
			return result;

		}
		
		
		/// <summary>
		/// <para>Finishes the signature process started with SignAsyncBegin.</para>
		/// </summary>
		[sbx200hr("SignAsyncEnd")]
		public void g(string asyncReply)
		{
			SBPAdES.TElPDFAdvancedPublicKeySecurityHandler handler;
			bool success;
			SBDC.TElDCAsyncState asyncState;
			byte[] replyBytes;
			System.IO.MemoryStream replyStream;


			// bam is reset first, so g() never returns the output of an earlier operation when
			// completion fails.
			bam = sbx200hu.g();
			
			this.cj();
			
			asyncState = new SBDC.TElDCAsyncState();
			
			baf = new SBPDF.TElPDFDocument();
			
			handler = new SBPAdES.TElPDFAdvancedPublicKeySecurityHandler();
			
			replyStream = new System.IO.MemoryStream();
			
			success = false;
			
			try
			{
				try
				{
					// The reply is turned into UTF-8 bytes, written into a memory stream and
					// rewound to position 0, so LoadFromStream reads it from the start.
					replyBytes = SBStrUtils.__Global.StrToUTF8(asyncReply);
					
					SBStreams.__Global.StreamWrite(replyStream, replyBytes);
					SBStreams.__Global.SetStreamPosition(replyStream, 0L);
					
					asyncState.LoadFromStream(replyStream, SBDCXMLEnc.__Global.DCXMLEncoding());
				}
				catch (Exception loadError)
				{
					sbx200h1.a(loadError, "Failed to load the asynchronous reply");
				}
				
				try
				{
					// Unlike SignDocument, only the URL is set here; tspClient keeps the hash
					// algorithm from its last configuration, and the HTTP client setup and TLS
					// state reset are not repeated.
					if (!sbx200hu.u(timestampServer))
					{
						tspClient.URL = timestampServer;
						handler.TSPClient = tspClient;
					}
					else
					{
						handler.TSPClient = null;
					}
					
					this.a(0, "PDFSigner.BeforeCompleteAsync.SecurityHandler", handler);
					
					this.a(0, "PDFSigner.BeforeCompleteAsync.PDFDocument", baf);
					
					baf.CompleteAsyncOperation(bag, asyncState, handler);
					
					// success becomes true only after CompleteAsyncOperation returns, and that
					// value is what o receives in the finally block.
					success = true;
				}
				catch (Exception signError)
				{
					sbx200h1.a(signError, "Failed to sign the file");
				}
			}
			finally
			{
				object obj = replyStream;

				sbx200hu.a(ref obj);
				replyStream = (System.IO.MemoryStream)obj;
				
				obj = handler;
				sbx200hu.a(ref obj);
				handler = (SBPAdES.TElPDFAdvancedPublicKeySecurityHandler)obj;
				
				obj = asyncState;
				sbx200hu.a(ref obj);
				asyncState = (SBDC.TElDCAsyncState)obj;
				
				obj = baf;
				sbx200hu.a(ref obj);
				baf = (SBPDF.TElPDFDocument)obj;
				
				this.o(success);
			}
			
		}
		
		
		/// <summary>
		/// <para>Timestamps or revocation-updates an existing signature.</para>
		/// </summary>
		[sbx200hr("Update")]
		public void bs()
		{
			int newIndex;
			bool prepared;
			SBPDF.TElPDFSignature signature;
			SBPAdES.TElPDFAdvancedPublicKeySecurityHandler handler;



			prepared = false;
			bam = sbx200hu.g();
			
			this.OpenDocument();
			
			try
			{
				this.by();
				
				// signatureIndex is zero-based, so a document with N signatures accepts indexes 0
				// to N-1.
				if (baf.SignatureCount <= signatureIndex)
				{
					sbx200hu.b(26214408, "The file is not signed");
				}
				
				signature = baf.get_Signatures(signatureIndex);
				
				// Only signatures whose handler is a TElPDFAdvancedPublicKeySecurityHandler can be
				// updated; other handler types are rejected before any change.
				if (!(signature.Handler is SBPAdES.TElPDFAdvancedPublicKeySecurityHandler))
				{
					sbx200hu.b(26214409, "Cannot update this type of signature");
				}
				
				handler = signature.Handler as SBPAdES.TElPDFAdvancedPublicKeySecurityHandler;
				
				this.PrepareHandler(handler, false);
				
				// Only these two flags are copied onto the existing handler; deep validation,
				// chain forcing and size settings keep whatever values the handler already has.
				handler.AutoCollectRevocationInfo = autoCollectRevocationInfo;
				handler.IgnoreChainValidationErrors = ignoreChainValidationErrors;
				
				if (includeRevocationInfo)
				{
					this.FillRevocationInfo(handler.CustomRevocationInfo);
				}
				
				// Errors from Update are reported through sbx200h1 instead of leaving the method
				// directly, so the timestamp step below can still follow.
				try
				{
					this.a(0, "PDFSigner.BeforeUpdate.PdfSignature", signature);
					
					this.a(0, "PDFSigner.BeforeUpdate.SecurityHandler", handler);
					
					signature.Update();
				}
				catch (Exception ex)
				{
					sbx200h1.a(ex);
				}
				
				// With a timestamp server set, a new document-timestamp signature is appended that
				// reuses the same handler; signingTime below then applies to that new signature.
				if (!sbx200hu.u(timestampServer))
				{
					newIndex = baf.AddSignature();
					
					signature = baf.get_Signatures(newIndex);
					
					// The reused handler is switched to document timestamp before being attached
					// to the new signature, so the update above already ran with its original
					// type.
					handler.PAdESSignatureType = SBPAdES.TSBPAdESSignatureType.pastDocumentTimestamp;
					
					signature.Handler = handler;
					
					tspClient.URL = timestampServer;
					
					handler.TSPClient = tspClient;
				}
				
				// When a timestamp was added, signature now refers to the new timestamp signature,
				// so the original signature's time is not changed.
				signature.SigningTime = SBUtils.__Global.DateTimeUtcNow();
				
				this.a(0, "PDFSigner.BeforeSaveDocument.PdfSignature", signature);
				
				this.a(0, "PDFSigner.BeforeSaveDocument.SecurityHandler", handler);
				
				this.a(0, "PDFSigner.BeforeSaveDocument.PDFDocument", baf);
				
				prepared = true;
			}
			finally
			{
				// The document is saved only when prepared was reached; otherwise it is closed
				// without saving.
				this.CloseDocument(prepared, false);
			}
			
		}
		
		
		/// <summary>
		/// <para>Extracts the additional data from the SBDCAsyncState.AsyncState field.</para>
		/// </summary>
		[sbx200hr("ExtractAsyncData")]
		public string h(string asyncReply)
		{
			SBDC.TElDCAsyncState asyncState;
			System.IO.MemoryStream stateStream;
			byte[] data;
			SBPAdES.TElPDFAdvancedPublicKeySecurityHandler handler;

			asyncState = new SBDC.TElDCAsyncState();
			try
			{
				stateStream = new System.IO.MemoryStream();
				try
				{
					data = SBStrUtils.__Global.StrToUTF8(asyncReply);
					stateStream.Write(data, 0, (data == null) ? 0 : data.Length);
					stateStream.Position = 0L;
					asyncState.LoadFromStream(stateStream, SBDCXMLEnc.__Global.DCXMLEncoding());
				}
				finally
				{
					object streamObj = stateStream;
					sbx200hu.a(ref streamObj);
					stateStream = (System.IO.MemoryStream)streamObj;
				}

				this.a(0, "PDFSigner.BeforeExtractAsyncData.AsyncState", asyncState);

				handler = new SBPAdES.TElPDFAdvancedPublicKeySecurityHandler();
				try
				{
					this.a(0, "PDFSigner.BeforeExtractAsyncData.Handler", handler);
					data = SBPDF.TElPDFDocument.ExtractAdditionalDataFromAsyncState(handler, asyncState);
				}
				finally
				{
					object handlerObj = handler;
					sbx200hu.a(ref handlerObj);
					handler = (SBPAdES.TElPDFAdvancedPublicKeySecurityHandler)handlerObj;
				}

				// The return happens inside the try, so the finally below still releases the async
				// state after the result is built.
				return SBStrUtils.__Global.UTF8ToStr(data);
			}
			finally
			{
				object stateObj = asyncState;
				sbx200hu.a(ref stateObj);
				asyncState = (SBDC.TElDCAsyncState)stateObj;
			}
		}
		#endregion

		#region Setter / Getter

		/// <summary>
		/// <para>A stream where the library will write the output document when the operation finishes.</para>
		/// </summary>
		public System.IO.Stream e()
		{
			// Returns the output stream stored in bak.
			System.IO.Stream result = bak;
			return result;

		}
		
		
		public void a(System.IO.Stream value)
		{
			bak = value;
		}
		
		/// <summary>
		/// <para>The resulting document after the operation finishes.</para>
		/// </summary>
		public byte[] g()
		{
			// Returns bam, the resulting document; each operation resets it to the value of
			// sbx200hu.g() before it starts.
			byte[] result = bam;
			return result;

		}
		
		/// <summary>
		/// <para>The certificate used when signing.</para>
		/// </summary>
		public sbx200v i()
		{
			sbx200v result = signingCert;
			return result;

		}
		
		
		/// <summary>
		/// The old certificate is disposed first; a non-null value is copied with its private key,
		/// so later changes to the caller's object do not affect the signer.
		/// </summary>
		public void a(sbx200v value)
		{
			// Assigning the current object is a no-op; otherwise the old certificate goes through
			// sbx200hu.a, and a null value leaves signingCert as that call left it.
			if ((object)value == (object)signingCert) return;
			object obj;


			obj = signingCert;
			
			sbx200hu.a(ref obj);
			signingCert = (sbx200v)obj;
			
			if (value != null)
			{
				signingCert = new sbx200v();
				// A fresh sbx200v receives a copy of the caller's certificate through Clone with
				// true.
				value.bj().Clone(signingCert.bj(), true);
			}
			
		}

		/// <summary>
		/// <para>Additional certificates added to the signing certificate storage.</para>
		/// </summary>
		public sbx200t m()
		{
			sbx200t result = signingChain;
			return result;

		}
		
		
		/// <summary>
		/// The chain is copied into the internal storage; assigning the current list is a no-op,
		/// and null clears it and makes the getter return null.
		/// </summary>
		public void a(sbx200t value)
		{
			// Example: assigning a list copies its entries into signingChainStorage and makes the
			// getter return that storage again; assigning null then clears it and the getter
			// returns null until a list is assigned.
			if (value != signingChain && value != signingChainStorage)
			{
				if (value != null)
				{
					signingChainStorage.a(value);
					signingChain = signingChainStorage;
				}
				else
				{
					signingChainStorage.Clear();
					signingChain = null;
				}
			}
			
		}

		/// <summary>
		/// <para>The URL of the timestamp server.</para>
		/// </summary>
		public string n()
		{
			string result = timestampServer;
			return result;

		}
		
		
		public void b(string value)
		{
			timestampServer = value;
		}

		#endregion


		#region Additional User Functions

		public string d()
		{
			string result = bai;
			return result;

		}
		
		
		public void a(string value)
		{
			bai = value;
		}
		
		
		public sbx200dy o()
		{
			sbx200dy result = signatureSettings;
			return result;

		}
		
		
		/// <summary>
		/// Copies the values into the existing settings object instead of replacing it, so the
		/// constructor's change handler and any reference returned earlier by o() stay valid.
		/// </summary>
		public void a(sbx200dy value)
		{
			signatureSettings.g(value);
		}
		
		
		public int p()
		{
			int result = signatureIndex;
			return result;

		}
		
		
		public void a(int value)
		{
			// No range check is made here; bs checks the index against the signature count when it
			// runs.
			signatureIndex = value;
		}
		
		
		public bool q()
		{
			bool result = offlineMode;
			return result;

		}
		
		
		public void a(bool value)
		{
			offlineMode = value;
		}
		
		
		public int r()
		{
			// Grace period has no typed setter; it is changed only through the GracePeriod key in
			// a8 and reaches the validators through bv().
			int result = gracePeriod;
			return result;

		}
		
		
		public int s()
		{
			int result = emptyFieldIndex;
			return result;

		}
		
		
		public void b(int value)
		{
			// A name set with c(string) can override this index at signing time when a matching
			// empty field exists.
			emptyFieldIndex = value;
		}
		
		
		public string t()
		{
			string result = emptyFieldName;
			return result;

		}
		
		
		public void c(string value)
		{
			emptyFieldName = value;
		}
		
		
		public int u()
		{
			int result = revocationCheck;
			return result;

		}
		
		
		public void c(int value)
		{
			// The value is not checked here; it is passed on as is through bw() to the validator
			// setup.
			revocationCheck = value;
		}
		
		public bool v()
		{
			bool result = ignoreChainValidationErrors;
			return result;

		}
		
		
		public void b(bool value)
		{
			ignoreChainValidationErrors = value;
		}
		
		
		public string w()
		{
			string result = signatureSettings.cw();
			return result;

		}
		
		
		/// <summary>
		/// Forwards to signatureSettings.ab; w() reads the value back through cw().
		/// </summary>
		public void d(string value)
		{
			signatureSettings.ab(value);
		}
		
		
		public sbx200t x()
		{
			sbx200t result = knownCerts;
			return result;

		}
		
		
		public void b(sbx200t value)
		{
			// Same pattern as the signing chain setter: a list is copied into knownCertsStorage,
			// null clears it and makes the getter return null, and the current list is ignored.
			if (value != knownCerts && value != knownCertsStorage)
			{
				if (value != null)
				{
					knownCertsStorage.a(value);
					knownCerts = knownCertsStorage;
				}
				else
				{
					knownCertsStorage.Clear();
					knownCerts = null;
				}
			}
			
		}
		
		
		public sbx200t aa()
		{
			sbx200t result = trustedCerts;
			return result;

		}
		
		
		public void c(sbx200t value)
		{
			// Trusted certificates are copied into FillRevocationInfo output as well as into the
			// validator's trusted storage.
			if (value != trustedCerts && value != trustedCertsStorage)
			{
				if (value != null)
				{
					trustedCertsStorage.a(value);
					trustedCerts = trustedCertsStorage;
				}
				else
				{
					trustedCertsStorage.Clear();
					trustedCerts = null;
				}
			}
			
		}
		
		
		public sbx200t ab()
		{
			sbx200t result = blockedCerts;
			return result;

		}
		
		
		public void d(sbx200t value)
		{
			// Blocked certificates go only to the validator's blocked storage; FillRevocationInfo
			// does not embed them.
			if (value != blockedCerts && value != blockedCertsStorage)
			{
				if (value != null)
				{
					blockedCertsStorage.a(value);
					blockedCerts = blockedCertsStorage;
				}
				else
				{
					blockedCertsStorage.Clear();
					blockedCerts = null;
				}
			}
			
		}
		
		
		public sbx200ab ad()
		{
			sbx200ab result = knownCrls;
			return result;

		}
		
		
		public void a(sbx200ab value)
		{
			// CRLs set here feed both the validator's CRL storage and, when includeRevocationInfo
			// is on, the embedded revocation info.
			if (value != knownCrls && value != knownCrlsStorage)
			{
				if (value != null)
				{
					knownCrlsStorage.a(value);
					knownCrls = knownCrlsStorage;
				}
				else
				{
					knownCrlsStorage.Clear();
					knownCrls = null;
				}
			}
			
		}
		
		
		public sbx200ac ag()
		{
			sbx200ac result = knownOcsps;
			return result;

		}
		
		
		public void a(sbx200ac value)
		{
			// OCSP responses set here are written out as bytes by FillRevocationInfo and copied
			// into the validator's OCSP storage by PrepareHandler.
			if (value != knownOcsps && value != knownOcspsStorage)
			{
				if (value != null)
				{
					knownOcspsStorage.a(value);
					knownOcsps = knownOcspsStorage;
				}
				else
				{
					knownOcspsStorage.Clear();
					knownOcsps = null;
				}
			}
			
		}
		
		
		public bool an()
		{
			bool result = includeRevocationInfo;
			return result;

		}
		
		
		public void c(bool value)
		{
			includeRevocationInfo = value;
		}
		
		
		public bool ao()
		{
			bool result = deepValidation;
			return result;

		}
		
		
		public void d(bool value)
		{
			deepValidation = value;
		}
		
		
		public bool ap()
		{
			bool result = autoCollectRevocationInfo;
			return result;

		}
		
		
		public void e(bool value)
		{
			autoCollectRevocationInfo = value;
		}
		
		
		public bool aq()
		{
			bool result = forceCompleteChainValidation;
			return result;

		}
		
		
		public void f(bool value)
		{
			forceCompleteChainValidation = value;
		}
		
		
		public bool @as()
		{
			bool result = includeRevocationInfoToAdbeAttribute;
			return result;

		}
		
		
		public void g(bool value)
		{
			includeRevocationInfoToAdbeAttribute = value;
		}
		
		
		public int at()
		{
			int result;
			// Maps the stored enum back to the integers d(int) accepts; an unknown enum value
			// reads as 0, the same as basic.
			switch (signatureSizeEstimationStrategy)
			{
				case SBPAdES.TSBPAdESSignatureSizeEstimationStrategy.psesBasic:
				{
					result = 0;
					break;
				}
				case SBPAdES.TSBPAdESSignatureSizeEstimationStrategy.psesSmart:
				{
					result = 1;
					break;
				}
				case SBPAdES.TSBPAdESSignatureSizeEstimationStrategy.psesSmartAndTrialTimestamp:
				{
					result = 2;
					break;
				}
				case SBPAdES.TSBPAdESSignatureSizeEstimationStrategy.psesPredefinedSize:
				{
					result = 3;
					break;
				}
				default:
				{
					result = 0;
					break;
				}
			}
			
			return result;

		}
		
		
		/// <summary>
		/// Accepted values are 0 basic, 1 smart, 2 smart with trial timestamp, 3 predefined size;
		/// at() maps back the same way.
		/// </summary>
		public void d([sbx200ht("PDFSignatureSizeEstimationStrategy")] int value)
		{
			switch (value)
			{
				case 0:
				{
					signatureSizeEstimationStrategy = SBPAdES.TSBPAdESSignatureSizeEstimationStrategy.psesBasic;
					break;
				}
				case 1:
				{
					signatureSizeEstimationStrategy = SBPAdES.TSBPAdESSignatureSizeEstimationStrategy.psesSmart;
					break;
				}
				case 2:
				{
					signatureSizeEstimationStrategy = SBPAdES.TSBPAdESSignatureSizeEstimationStrategy.psesSmartAndTrialTimestamp;
					break;
				}
				case 3:
				{
					signatureSizeEstimationStrategy = SBPAdES.TSBPAdESSignatureSizeEstimationStrategy.psesPredefinedSize;
					break;
				}
				default:
				{
					sbx200hu.b(1048580, "Unsupported signature size estimation strategy");
					break;
				}
			}
			
		}
		
		
		public int au()
		{
			int result = predefinedSignatureSize;
			return result;

		}
		
		
		public void f(int value)
		{
			predefinedSignatureSize = value;
		}
		
		
		public int av()
		{
			int result = extraSpace;
			return result;

		}
		
		
		public void g(int value)
		{
			// The value is applied to the signature's ExtraSpace at signing time, not to the
			// handler.
			extraSpace = value;
		}
		
		
		public bool ay()
		{
			bool result = ignoreTimestampFailure;
			return result;

		}
		
		
		public void h(bool value)
		{
			ignoreTimestampFailure = value;
		}
		
		public sbx200aa a6()
		{
			sbx200aa result = externalSignSettings;
			return result;

		}
		
		
		public sbx200ad a7()
		{
			sbx200ad result = socketSettings;
			return result;

		}
		
		
		public sbx200ae a8()
		{
			sbx200ae result = proxySettings;
			return result;

		}
		
		
		public sbx200af ba()
		{
			sbx200af result = tlsSettings;
			return result;

		}

		/// <summary>
		/// Unlike the other list setters, this compares only with tlsClientCerts, so passing the
		/// internal storage while the getter returns null copies the storage into itself.
		/// </summary>
		public void e(sbx200t value)
		{
			// Client certificates copied here are used only after a TLS server certificate is
			// accepted in one of the TLS handlers.
			if (value != tlsClientCerts)
			{
				if (value != null)
				{
					tlsClientCertsStorage.a(value);
					tlsClientCerts = tlsClientCertsStorage;
				}
				else
				{
					tlsClientCertsStorage.Clear();
					tlsClientCerts = null;
				}
			}
			
		}
		
		
		public sbx200t bb()
		{
			sbx200t result = tlsClientCerts;
			return result;

		}
		
		
		public sbx200t bc()
		{
			// Filled by the TLS handlers during timestamp connections; leaf certificates are added
			// on validation and every finished certificate afterwards.
			sbx200t result = tlsServerCerts;
			return result;

		}
		
		
		public string bd()
		{
			// Read from signatureSettings.eb; this class never writes it.
			string result = signatureSettings.eb();
			return result;

		}
		
		
		public string be()
		{
			string result = customValue;
			return result;

		}
		
		
		public void e(string value)
		{
			customValue = value;
		}

		/// <summary>
		/// Reads a property by name: booleans go through ai, integers through base.f and strings
		/// through bl before being returned. CustomText entries are addressed by index and
		/// sub-property, and unknown names fall through to base.a7.
		/// </summary>
		protected override string a7(string name)
		{
			int index = 0;
			string subProperty = null;
			string suffix;
			
			string result = null;
			
			if (SBStrUtils.__Global.StringEquals(name, "IncludeRevocationInfo", true))
			{
				result = this.ai(GetIncludeRevocationInfo());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "DeepValidation", true))
			{
				result = this.ai(GetDeepValidation());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "AutoCollectRevocationInfo", true))
			{
				result = this.ai(GetAutoCollectRevocationInfo());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "ForceCompleteChainValidation", true))
			{
				result = this.ai(GetForceCompleteChainValidation());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "IncludeRevocationInfoToAdbeAttribute", true))
			{
				result = this.ai(GetIncludeRevocationInfoToAdbeAttribute());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "SignatureSizeEstimationStrategy", true))
			{
				result = base.f(GetSignatureSizeEstimationStrategy());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "PredefinedSignatureSize", true))
			{
				result = base.f(GetPredefinedSignatureSize());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "ExtraSpace", true))
			{
				result = base.f(GetExtraSpace());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "IgnoreTimestampFailure", true))
			{
				result = this.ai(GetIgnoreTimestampFailure());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "GracePeriod", true))
			{
				result = base.f(gracePeriod);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "EmptyFullFieldName", true))
			{
				// EmptyFullFieldName reads emptyFieldName, the value SignDocument matches against
				// empty signature fields.
				result = this.bl(GetEmptyFullFieldName());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "PolicyURI", true))
			{
				result = this.bl(policyUri);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "PolicyUNOrganization", true))
			{
				result = this.bl(policyUNOrganization);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "PolicyUNNumbers", true))
			{
				// The policy notice numbers are turned into one string by base.a; a8 parses the
				// same key back into an array.
				result = base.a(policyUNNumbers);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "PolicyExplicitText", true))
			{
				result = this.bl(policyExplicitText);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "TLSClientAuthRequested", true))
			{
				// The TLS values reflect the latest handshake events and are empty until a
				// timestamp connection has been made.
				result = this.ai(tlsConnectionInfo.bh());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "TLSValidationLog", true))
			{
				result = this.bl(tlsConnectionInfo.bk());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "TLSChainValidationResult", true))
			{
				result = base.f(tlsConnectionInfo.bl());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "TLSChainValidationDetails", true))
			{
				result = base.f(tlsConnectionInfo.bm());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "CustomTextCount", true))
			{
				result = base.f(signatureSettings.ec().WidgetProps.CustomText.Count);
			}
			else if (SBStrUtils.__Global.StringStartsWith(name, "CustomText", true))
			{
				// The prefix "CustomText" is ten characters long, so removing ten leaves the index
				// and sub-property part, e.g. "CustomText[2].X" becomes "[2].X".
				suffix = SBStrUtils.__Global.StringRemove(name, 0, 10);
				
				// sbx200ip.a splits the suffix into index and subProperty, receiving the current
				// Count; index and subProperty start as 0 and null before the call.
				sbx200ip.a(suffix, signatureSettings.ec().WidgetProps.CustomText.Count, ref index, ref subProperty);
				
				// An empty sub-property means the bare "CustomText[i]" form and reads the text
				// itself.
				if (SBStrUtils.__Global.StringEqualsIgnoreCase(subProperty, "Text") || SBStrUtils.__Global.StringIsEmpty(subProperty))
				{
					result = this.bl(signatureSettings.ec().WidgetProps.CustomText[index].Text);
				}
				else if (SBStrUtils.__Global.StringEqualsIgnoreCase(subProperty, "FontSizeX") || SBStrUtils.__Global.StringEqualsIgnoreCase(subProperty, "FontX"))
				{
					// Coordinates and font sizes are rounded to whole numbers for the string form,
					// e.g. 12.6 reads as "13".
					result = base.f((int)Math.Round(signatureSettings.ec().WidgetProps.CustomText[index].FontSizeX));
				}
				else if (SBStrUtils.__Global.StringEqualsIgnoreCase(subProperty, "FontSizeY") || SBStrUtils.__Global.StringEqualsIgnoreCase(subProperty, "FontY"))
				{
					result = base.f((int)Math.Round(signatureSettings.ec().WidgetProps.CustomText[index].FontSizeY));
				}
				else if (SBStrUtils.__Global.StringEqualsIgnoreCase(subProperty, "X"))
				{
					result = base.f((int)Math.Round(signatureSettings.ec().WidgetProps.CustomText[index].X));
				}
				else if (SBStrUtils.__Global.StringEqualsIgnoreCase(subProperty, "Y"))
				{
					result = base.f((int)Math.Round(signatureSettings.ec().WidgetProps.CustomText[index].Y));
				}
				else if (SBStrUtils.__Global.StringEqualsIgnoreCase(subProperty, "FontResourceName") || SBStrUtils.__Global.StringEqualsIgnoreCase(subProperty, "ResourceName"))
				{
					result = this.bl(signatureSettings.ec().WidgetProps.CustomText[index].FontResourceName);
				}
				else if (SBStrUtils.__Global.StringEqualsIgnoreCase(subProperty, "CustomData") || SBStrUtils.__Global.StringEqualsIgnoreCase(subProperty, "Data"))
				{
					result = this.bl(signatureSettings.ec().WidgetProps.CustomText[index].CustomData);
				}
				else
				{
					sbx200hu.b(1048580, "Invalid property name");
				}
				
			}
			else if (SBStrUtils.__Global.StringEquals(name, "TransparentColor", true))
			{
				result = base.f(transparentColor);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "TransparentColorX", true))
			{
				result = base.f(transparentColorX);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "TransparentColorY", true))
			{
				result = base.f(transparentColorY);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "TransparentColorDelta", true))
			{
				result = base.f(transparentColorDelta);
			}
			else
			{						
				// Names not handled here are passed to the base class unchanged, so a new key must
				// be added before this else.
				result = base.a7(name);
			}
			
			return result;

		}
		
		/// <summary>
		/// Writes a property by name, mirroring a7: most keys go through the typed setters, the
		/// policy, grace period and transparency keys write fields directly, and unknown names fall
		/// through to base.a8.
		/// </summary>
		protected override void a8(string name, string value)
		{
			int count;
			string suffix;



			int index = 0;
			string subProperty = null;
			
			
			if (SBStrUtils.__Global.StringEquals(name, "IncludeRevocationInfo", true))
			{
				// The current value is passed to b together with the new text, as for every
				// boolean key here.
				this.SetIncludeRevocationInfo(this.b(value, GetIncludeRevocationInfo()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "DeepValidation", true))
			{
				this.SetDeepValidation(this.b(value, GetDeepValidation()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "AutoCollectRevocationInfo", true))
			{
				this.SetAutoCollectRevocationInfo(this.b(value, GetAutoCollectRevocationInfo()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "ForceCompleteChainValidation", true))
			{
				this.SetForceCompleteChainValidation(this.b(value, GetForceCompleteChainValidation()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "IncludeRevocationInfoToAdbeAttribute", true))
			{
				this.SetIncludeRevocationInfoToAdbeAttribute(this.b(value, GetIncludeRevocationInfoToAdbeAttribute()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "SignatureSizeEstimationStrategy", true))
			{
				// The parsed number goes through d(int), so values other than 0 to 3 raise the
				// unsupported-strategy error.
				this.SetSignatureSizeEstimationStrategy((int)this.a(value, GetSignatureSizeEstimationStrategy()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "PredefinedSignatureSize", true))
			{
				this.SetPredefinedSignatureSize((int)this.a(value, GetPredefinedSignatureSize()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "ExtraSpace", true))
			{
				this.SetExtraSpace((int)this.a(value, GetExtraSpace()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "IgnoreTimestampFailure", true))
			{
				this.SetIgnoreTimestampFailure(this.b(value, GetIgnoreTimestampFailure()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "GracePeriod", true))
			{
				// Parsed with a default of 0 and cast to int; this is the only place gracePeriod
				// is set after construction.
				gracePeriod = (int)this.a(value, 0L);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "EmptyFullFieldName", true))
			{
				this.SetEmptyFullFieldName(this.bm(value));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "PolicyURI", true))
			{
				policyUri = this.bm(value);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "PolicyUNOrganization", true))
			{
				policyUNOrganization = this.bm(value);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "PolicyUNNumbers", true))
			{
				// An empty array is the default when parsing; a notice qualifier is added in
				// HandleBeforeSign only when an organization or explicit text is also set.
				policyUNNumbers = base.a(value, new int[]{});
			}
			else if (SBStrUtils.__Global.StringEquals(name, "PolicyExplicitText", true))
			{
				policyExplicitText = this.bm(value);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "CustomTextCount", true))
			{
				// Example: with three entries and value 1, the second loop deletes index 2 and
				// then index 1, leaving only the first entry.
				count = (int)this.a(value, 0L);
				
				// The list grows or shrinks at its end to reach the requested count, so existing
				// entries before that point are kept.
				while (count > signatureSettings.ec().WidgetProps.CustomText.Count)
				{
					signatureSettings.ec().WidgetProps.CustomText.Add();
				}
				
				while (count < signatureSettings.ec().WidgetProps.CustomText.Count)
				{
					signatureSettings.ec().WidgetProps.CustomText.Delete(signatureSettings.ec().WidgetProps.CustomText.Count - 1);
				}
				
			}
			else if (SBStrUtils.__Global.StringStartsWith(name, "CustomText", true))
			{
				// Uses the same ten-character prefix removal and index parsing as a7, so read and
				// write keys are addressed the same way.
				suffix = SBStrUtils.__Global.StringRemove(name, 0, 10);
				
				sbx200ip.a(suffix, signatureSettings.ec().WidgetProps.CustomText.Count, ref index, ref subProperty);
				
				if (SBStrUtils.__Global.StringEqualsIgnoreCase(subProperty, "Text") || SBStrUtils.__Global.StringIsEmpty(subProperty))
				{
					signatureSettings.ec().WidgetProps.CustomText[index].Text = this.bm(value);
				}
				else if (SBStrUtils.__Global.StringEqualsIgnoreCase(subProperty, "FontSizeX") || SBStrUtils.__Global.StringEqualsIgnoreCase(subProperty, "FontX"))
				{
					signatureSettings.ec().WidgetProps.CustomText[index].FontSizeX = this.a(value, 0L);
				}
				else if (SBStrUtils.__Global.StringEqualsIgnoreCase(subProperty, "FontSizeY") || SBStrUtils.__Global.StringEqualsIgnoreCase(subProperty, "FontY"))
				{
					signatureSettings.ec().WidgetProps.CustomText[index].FontSizeY = this.a(value, 0L);
				}
				else if (SBStrUtils.__Global.StringEqualsIgnoreCase(subProperty, "X"))
				{
					signatureSettings.ec().WidgetProps.CustomText[index].X = this.a(value, 0L);
				}
				else if (SBStrUtils.__Global.StringEqualsIgnoreCase(subProperty, "Y"))
				{
					signatureSettings.ec().WidgetProps.CustomText[index].Y = this.a(value, 0L);
				}
				else if (SBStrUtils.__Global.StringEqualsIgnoreCase(subProperty, "FontResourceName") || SBStrUtils.__Global.StringEqualsIgnoreCase(subProperty, "ResourceName"))
				{
					signatureSettings.ec().WidgetProps.CustomText[index].FontResourceName = this.bm(value);
				}
				else if (SBStrUtils.__Global.StringEqualsIgnoreCase(subProperty, "CustomData") || SBStrUtils.__Global.StringEqualsIgnoreCase(subProperty, "Data"))
				{
					signatureSettings.ec().WidgetProps.CustomText[index].CustomData = this.bm(value);
				}
				else
				{
					sbx200hu.b(1048580, "Invalid property name");
				}
			}
			else if (SBStrUtils.__Global.StringEquals(name, "TransparentColor", true))
			{
				// Parsed with -1 as the default, so an unreadable value leaves no colour set.
				transparentColor = (int)this.a(value, -1L);
				
				// A specific transparent colour disables the pixel-based choice: X and Y go back
				// to -1.
				if (transparentColor != -1)
				{
					transparentColorX = -1;
					transparentColorY = -1;
				}
				
			}
			else if (SBStrUtils.__Global.StringEquals(name, "TransparentColorX", true))
			{
				// Example: setting X to 5 while Y is -1 gives X=5, Y=0; setting X to -3 resets
				// both to -1.
				transparentColorX = (int)this.a(value, -1L);
				
				// Setting one coordinate turns the other from -1 into 0 so both are valid
				// together; a negative value resets both to -1.
				if (transparentColorX > -1)
				{
					if (transparentColorY == -1)
					{
						transparentColorY = 0;
					}
				}
				else
				{
					transparentColorX = -1;
					transparentColorY = -1;
				}
				
			}
			else if (SBStrUtils.__Global.StringEquals(name, "TransparentColorY", true))
			{
				// Mirrors the X case: a valid Y turns X from -1 into 0, and a negative Y resets
				// both coordinates.
				transparentColorY = (int)this.a(value, -1L);
				
				if (transparentColorY > -1)
				{
					if (transparentColorX == -1)
					{
						transparentColorX = 0;
					}
				}
				else
				{
					transparentColorX = -1;
					transparentColorY = -1;
				}
				
			}
			else if (SBStrUtils.__Global.StringEquals(name, "TransparentColorDelta", true))
			{
				// Example: -5 becomes 0, meaning an exact colour match; positive values are kept
				// as given.
				transparentColorDelta = (int)this.a(value, 0L);
				
				// Negative deltas are clamped to 0.
				if (transparentColorDelta < 0)
				{
					transparentColorDelta = 0;
				}
				
			}
			else
			{
				base.a8(name, value);
			}
			
		}

		/// <summary>
		/// These Get/Set pairs let a7 and a8 reach the public accessors, so string-based and typed
		/// access share one stored value.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		protected bool GetIncludeRevocationInfo()
		{
			bool result = this.an();
			return result;

		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetIncludeRevocationInfo(bool value)
		{
			this.c(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool GetDeepValidation()
		{
			bool result = this.ao();
			return result;

		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetDeepValidation(bool value)
		{
			this.d(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool GetAutoCollectRevocationInfo()
		{
			bool result = this.ap();
			return result;

		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetAutoCollectRevocationInfo(bool value)
		{
			this.e(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool GetIncludeRevocationInfoToAdbeAttribute()
		{
			bool result = this.@as();
			return result;

		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetIncludeRevocationInfoToAdbeAttribute(bool value)
		{
			this.g(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool GetForceCompleteChainValidation()
		{
			bool result = this.aq();
			return result;

		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetForceCompleteChainValidation(bool value)
		{
			this.f(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected int GetSignatureSizeEstimationStrategy()
		{
			int result = this.at();
			return result;

		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetSignatureSizeEstimationStrategy(int value)
		{
			this.d(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected int GetPredefinedSignatureSize()
		{
			int result = this.au();
			return result;

		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetPredefinedSignatureSize(int value)
		{
			this.f(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected int GetExtraSpace()
		{
			int result = this.av();
			return result;

		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetExtraSpace(int value)
		{
			this.g(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool GetIgnoreTimestampFailure()
		{
			bool result = this.ay();
			return result;

		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetIgnoreTimestampFailure(bool value)
		{
			this.h(value);
		}
		[System.Runtime.CompilerServices.SpecialName]
		protected string GetEmptyFullFieldName()
		{
			string result = this.t();
			return result;

		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetEmptyFullFieldName(string value)
		{
			this.c(value);
		}
		
		/// <summary>
		/// bt, bu, bv, bw and bx give the event handlers signatureSettings, offlineMode,
		/// gracePeriod, revocationCheck and tlsSettings through the matching getters.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public sbx200dy bt()
		{
			return this.o();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public bool bu()
		{
			return this.q();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public int bv()
		{
			return this.r();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public int bw()
		{
			return this.u();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public sbx200af bx()
		{
			return this.ba();
		}
		#endregion

	}
}
