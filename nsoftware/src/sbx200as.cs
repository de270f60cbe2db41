/*
 * Creates, countersigns, upgrades, timestamps and archives CAdES signatures inside CMS signed
 * messages, and splits signing into a begin stage that returns XML async state and an end stage
 * that completes the signature from a reply. Each operation except ExtractAsyncData checks that an
 * input source is set and that a file and a stream are not both set for input or for output. It
 * then opens or builds a TElSignedCMSMessage, works on one signature in it, mostly through a
 * TElCAdESSignatureProcessor prepared by SetupProcessor, and saves the message to outputFile,
 * outputStream or outputBytes. Timestamps are requested through tspClient, whose HTTPClient is
 * httpClient, so TLS checks on TSA connections pass through the handlers here; these fill tlsInfo
 * and tlsServerCertificates and may defer to the owner. All settings are fields set beforehand
 * through the accessors or by name through a8.
 */
using System;
using System.IO;

/// <summary>
/// Carries the sbx200hn tag CAdESSigner and extends sbx200at, overriding its a7, a8 and a9; public
/// operations are the methods tagged with sbx200hr, each a thin wrapper over DoSign, DoUpdate or
/// one of the async stages.
/// </summary>
[sbx200hn("CAdESSigner", 281, "")]
public class sbx200as : sbx200at
{
	/// <summary>
	/// The only value of wz that SetupProcessor tests: when wz equals it, PerformRevocationCheck is
	/// turned off, and any other value turns it on.
	/// </summary>
	private const int RevocationCheckNone = 0;

	/// <summary>
	/// Signature levels passed as the level argument. DoSign, DoUpdate and SignAsyncBegin switch on
	/// the literal numbers, so case 3 means LevelT, case 12 LevelBaselineLTA and case 21
	/// LevelExtendedA; renumbering a constant without changing those case labels would send a level
	/// to the wrong Create or Upgrade call.
	/// </summary>
	private const int LevelBES = 1;
	private const int LevelEPES = 2;
	private const int LevelT = 3;
	private const int LevelC = 4;
	private const int LevelXType1 = 5;
	private const int LevelXType2 = 6;
	private const int LevelXLType1 = 7;
	private const int LevelXLType2 = 8;
	private const int LevelBaselineB = 9;
	private const int LevelBaselineT = 10;
	private const int LevelBaselineLT = 11;
	private const int LevelBaselineLTA = 12;
	private const int LevelExtendedBES = 13;
	private const int LevelExtendedEPES = 14;
	private const int LevelExtendedT = 15;
	private const int LevelExtendedC = 16;
	private const int LevelExtendedXType1 = 17;
	private const int LevelExtendedXType2 = 18;
	private const int LevelExtendedXLType1 = 19;
	private const int LevelExtendedXLType2 = 20;
	private const int LevelExtendedA = 21;

	/// <summary>
	/// Values of externalCrypto.r() that SignAsyncBegin maps to asmPKCS1 and asmPKCS7; any other
	/// value is reported as an unsupported async sign method before any input is opened.
	/// </summary>
	private const int AsyncMethodPKCS1 = 0;
	private const int AsyncMethodPKCS7 = 1;

	/// <summary>
	/// Error codes passed with each validation message to sbx200hu.b, sbx200hu.a or the sbx200m
	/// constructor. Bad levels use two codes: DoUpdate reports ErrorUnsupportedValue, while DoSign
	/// and SignAsyncBegin report ErrorUnsupportedSignatureLevel.
	/// </summary>
	private const int ErrorUnsupportedValue = 1048577;
	private const int ErrorInvalidSetting = 1048578;
	private const int ErrorNoPrivateKey = 1048581;
	private const int ErrorFileNotFound = 28311553;
	private const int ErrorTimestampingFailed = 28311555;
	private const int ErrorInvalidSignatureIndex = 28311566;
	private const int ErrorUnsupportedSignatureLevel = 28311567;
	private const int ErrorCannotUpgrade = 28311568;
	private const int ErrorInvalidAsyncLevel = 28311569;
	private const int ErrorAsyncTimestamping = 28311570;

	/// <summary>
	/// Set by the constructor only when the owning component is an sbx200ar, otherwise null; both
	/// TLS handlers test it for null before firing TLSCertValidate.
	/// </summary>
	protected sbx200ar owner;

	/// <summary>
	/// Input message source. A file name here wins over inputBytes, and each operation reports an
	/// error when it is set together with inputStream.
	/// </summary>
	protected string inputFile;

	protected string outputFile;

	/// <summary>
	/// Detached content used when opening an existing message: file first, then dataStream, then
	/// non-empty dataBytes; with none of these, Open receives null for the detached data.
	/// </summary>
	protected string dataFile;

	protected System.IO.Stream inputStream;

	protected System.IO.Stream outputStream;

	protected System.IO.Stream dataStream;

	/// <summary>
	/// Read only when no input file name and no inputStream are given; null or empty in that case
	/// is reported as missing input.
	/// </summary>
	protected byte[] inputBytes;

	/// <summary>
	/// Reset at the start of each operation and filled only when neither an output file nor an
	/// output stream is set, from the MemoryStream the message was saved into.
	/// </summary>
	protected byte[] outputBytes;

	protected byte[] dataBytes;

	protected string tempPath;

	/// <summary>
	/// Held as a private clone made by a(sbx200v). DoSign requires it and, unless signing
	/// externally, a private key on its bj() certificate; SignAsyncBegin accepts it being null.
	/// </summary>
	protected sbx200v signingCertificate;

	/// <summary>
	/// Storage filled by the signing chain setter. signingChain either points at this same object
	/// or is null after clearing, so a9 releases only this field. SetupProcessor hands it to
	/// sbx200h3.a together with xo, and xo is the chain argument of every Create call in DoSign.
	/// </summary>
	protected sbx200t signingChainStorage;

	protected sbx200t signingChain;

	/// <summary>
	/// Converted by sbx200h2.d into the signature's DigestAlgorithm in every operation that uses a
	/// processor; the constructor sets SHA256.
	/// </summary>
	protected string hashAlgorithm;

	/// <summary>
	/// Written to SigningTime of each new or updated signature; starts as EmptyDateTime and crosses
	/// the public accessors o and h as a string.
	/// </summary>
	protected System.DateTime claimedSigningTime;

	/// <summary>
	/// TSA URL. DoSign requires it for timestamped levels except in countersign mode c, DoUpdate
	/// requires it for timestamped upgrades and for every archive and timestamp mode, and both
	/// async stages refuse to run while it is set.
	/// </summary>
	protected string timestampServer;

	/// <summary>
	/// Zero-based index of the signature to countersign, update or complete, checked against
	/// SignatureCount only after the message has been opened.
	/// </summary>
	protected int signatureIndex;

	protected string contentType;

	protected sbx200au signedAttributes;

	protected sbx200au unsignedAttributes;

	/// <summary>
	/// One timestamping client for every level beyond BES/EPES; the X, XL, BaselineLTA and
	/// ExtendedA calls receive it in both client arguments. Its HTTPClient is httpClient.
	/// </summary>
	protected SBHTTPTSPClient.TElHTTPTSPClient tspClient;

	/// <summary>
	/// Transport for TSA requests; the constructor wires its three certificate events to the TLS
	/// handlers below.
	/// </summary>
	protected SBHTTPSClient.TElHTTPSClient httpClient;

	protected sbx200t tlsClientChainStorage;

	protected sbx200t tlsClientChain;

	/// <summary>
	/// Collects the server certificates seen by the TLS handlers during TSA connections; a9
	/// releases it.
	/// </summary>
	protected sbx200t tlsServerCertificates;

	/// <summary>
	/// Memory store rebuilt from tlsClientChain, or cleared, whenever a server certificate is
	/// accepted, then assigned to the TLS client as ClientCertStorage.
	/// </summary>
	protected SBCustomCertStorage.TElMemoryCertStorage tlsClientCertStorage;

	/// <summary>
	/// TLS result record for the current operation: reset by SetupProcessor through tlsInfo.at(),
	/// appended to by the TLS handlers and read by a7 for the four TLS names.
	/// </summary>
	protected sbx200bi tlsInfo;

	/// <summary>
	/// Policy settings used only by the EPES and ExtendedEPES creators, sync and async; an
	/// identifier for which sbx200hu.u holds becomes an empty OID array.
	/// </summary>
	protected string policyIdentifier;

	/// <summary>
	/// Held as bytes; the accessors ao and n convert it to and from a string with sbx200hu.a and
	/// sbx200hu.e.
	/// </summary>
	protected byte[] policyHash;

	protected string policyHashAlgorithm;

	protected string policyUri;

	protected string policyNoticeOrganization;

	protected int[] policyNoticeNumbers;

	protected string policyExplicitText;

	protected byte[] reservedData;

	/// <summary>
	/// Settings for SignAsyncBegin: r() picks the async method, p() and q() supply KeyID and
	/// KeySecret, px an optional extra parameter, pt and pu the hash and public key algorithms, and
	/// s() the trailing UTF-8 argument of each Create*Async call.
	/// </summary>
	protected sbx200aa externalCrypto;

	protected string extraSetting;

	/// <summary>
	/// Points tspClient at url, then passes httpClient, which tspClient uses for transport, to
	/// sbx200ix.a with the values of cn, cm and co. DoSign and DoUpdate call it after copying
	/// attributes and before their BeforeSign/BeforeUpdate hooks, and only when timestampServer is
	/// non-empty, so otherwise the client keeps its earlier URL.
	/// </summary>
	protected void SetupTimestampServer(string url)
	{
		sbx200as self = this;
		tspClient.URL = url;
		sbx200ix.a(
		           (SBSimpleSSL.TElCustomSimpleSSLClient)httpClient,
		           self.cn(),
		           self.cm(),
		           self.co());
	}

	/// <summary>
	/// Copies validation and referencing options and the certificate and CRL stores from this
	/// component onto a fresh processor before any Create, Upgrade or async call. Each operation
	/// builds a new processor, so the handlers added here are attached once per processor. With
	/// remoteSigning the processor routes signing of the hash to HandleRemoteSign. It ends by
	/// resetting xt, xu and tlsInfo, so TLS results from an earlier operation do not carry over.
	/// </summary>
	protected void SetupProcessor(SBCAdES.TElCAdESSignatureProcessor processor, bool remoteSigning)
	{
		processor.ForceCompleteChainValidation = wo;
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
		processor.PerformRevocationCheck =
		    !(wz == RevocationCheckNone);
		processor.OfflineMode = xa;
		processor.GracePeriod = xs;
		// Passes each configured collection with its target store to sbx200h3.a, always with true
		// as third argument; signingChainStorage goes with xo, and xl becomes TrustedCertificates
		// below.
		sbx200h3.a(xb, (SBCustomCertStorage.TElCustomCertStorage)xl, true);
		sbx200h3.a(xd, (SBCustomCertStorage.TElCustomCertStorage)xm, true);
		sbx200h3.a(xf, (SBCustomCertStorage.TElCustomCertStorage)xn, true);
		sbx200h3.a(
		           signingChainStorage,
		           (SBCustomCertStorage.TElCustomCertStorage)xo,
		           true);
		sbx200h3.a(
		           xh,
		           (SBCRLStorage.TElCustomCRLStorage)xp,
		           true);
		sbx200h3.a(xj, xq, true);
		processor.TrustedCertificates = xl;
		processor.OnCertValidatorPrepared +=
		    new SBCAdES.TSBCAdESCertValidatorPreparedEvent(b);
		processor.OnCertValidatorFinished +=
		    new SBCAdES.TSBCAdESCertValidatorFinishedEvent(a);

		if (remoteSigning) {
			processor.OnRemoteSign +=
			    new SBCAdES.TSBCAdESRemoteSignEvent(HandleRemoteSign);
			processor.RemoteSigningMode = true;
		}

		// Reset per operation, before any TSA connection made by this operation can update them.
		xt = "";
		xu = 3;
		tlsInfo.at();
	}

	/// <summary>
	/// Shared body of Sign, SignExternal, Countersign and CountersignExternal. Modes a and b build
	/// a new message over the input, b making it detached. Mode c adds a countersignature under the
	/// signature at signatureIndex of an existing message, and mode d adds another top-level
	/// signature to it. The level picks one Create call; external true skips the private key check
	/// and turns on remote signing.
	/// </summary>
	protected void DoSign(sbx200jb mode, int level, bool external)
	{
		sbx200as self = this;

		// Input must come from a file name, a stream or non-empty inputBytes; a file name plus a
		// stream is refused, and a missing file is reported before anything is opened.
		if (sbx200hu.u(inputFile) && inputStream == null &&
		        (inputBytes == null || inputBytes.Length == 0)) {
			sbx200hu.b(
			           ErrorInvalidSetting,
			           "Neither input filename nor an input stream have been provided");
		}

		if (!sbx200hu.u(inputFile) && inputStream != null) {
			sbx200hu.b(
			           ErrorInvalidSetting,
			           "Either input filename or input stream should be specified, but not both");
		}

		if (!sbx200hu.u(inputFile) && !System.IO.File.Exists(inputFile)) {
			sbx200hu.b(
			           ErrorFileNotFound,
			           "The input file does not exist");
		}

		// An output file and an output stream together are refused; having neither is allowed and
		// sends the result to outputBytes.
		if (!sbx200hu.u(outputFile) && outputStream != null) {
			sbx200hu.b(
			           ErrorInvalidSetting,
			           "Either output filename or output stream should be specified, but not both");
		}

		if (signingCertificate == null) {
			sbx200hu.b(
			           ErrorInvalidSetting,
			           "No signing certificate is provided");
		}

		// External signing skips this check, since the processor then obtains the signature value
		// through HandleRemoteSign.
		if (!external && !signingCertificate.bj().PrivateKeyExists) {
			sbx200hu.b(
			           ErrorNoPrivateKey,
			           "The certificate does not have an associated private key");
		}

		// A TSA is needed for every level except 1, 2, 9, 13 and 14 (the BES, EPES and BaselineB
		// family). The check is not made in countersign mode sbx200jb.c.
		if (sbx200hu.u(timestampServer) &&
		        mode != sbx200jb.c &&
		        (level == LevelT ||
		         level == LevelC ||
		         level == LevelXType1 ||
		         level == LevelXType2 ||
		         level == LevelXLType1 ||
		         level == LevelXLType2 ||
		         level == LevelBaselineT ||
		         level == LevelBaselineLT ||
		         level == LevelBaselineLTA ||
		         level == LevelExtendedT ||
		         level == LevelExtendedC ||
		         level == LevelExtendedXType1 ||
		         level == LevelExtendedXType2 ||
		         level == LevelExtendedXLType1 ||
		         level == LevelExtendedXLType2 ||
		         level == LevelExtendedA)) {
			sbx200hu.b(
			           ErrorInvalidSetting,
			           "No timestamp server specified");
		}

		// Cleared before any work, so a failed run leaves no result from the previous one in
		// outputBytes.
		outputBytes = sbx200hu.g();
		SBCMS.TElSignedCMSMessage message = null;
		SBCMS.TElCMSSignature signature = null;
		System.IO.Stream inputData = null;
		System.IO.Stream outputData = null;
		System.IO.Stream detachedData = null;

		// Input precedence: file, then inputBytes when no stream is set, else the caller's
		// inputStream; only streams created here are released in the outer finally.
		if (!sbx200hu.u(inputFile)) {
			inputData = sbx200h1.d(inputFile);
		} else if (inputStream == null) {
			inputData = sbx200h1.b(inputBytes);
		} else {
			inputData = inputStream;
		}

		int index;
		SBCAdES.TElCAdESSignatureProcessor processor = null;
		byte[] contentTypeOID;
		byte[] policyOID;
		int selectedLevel;
		object disposable;

		try {
			message = new SBCMS.TElSignedCMSMessage();

			try {
				// Called with the new empty message before any content or signature is added,
				// under the BeforeCreateSignature key.
				self.a(
				     0,
				     "CAdESSigner.BeforeCreateSignature.SignedCMSMessage",
				     message);

				if (mode == sbx200jb.a ||
				        mode == sbx200jb.b) {
					// create a new signed message
					message.CreateNew(inputData, 0, inputData.Length);
					message.Detached = (mode == sbx200jb.b);
					index = message.AddSignature();
					signature = message[index];
				} else {
					// open the existing signed message
					if (!sbx200hu.u(dataFile)) {
						detachedData = sbx200h1.d(dataFile);
					} else if (dataStream == null) {
						if (dataBytes != null && dataBytes.Length != 0) {
							detachedData =
							    sbx200h1.
							    b(dataBytes);
						} else {
							detachedData = null;
						}
					} else {
						detachedData = dataStream;
					}

					// Both trailing arguments are 0L; detachedData may be null here when no
					// detached source is configured.
					message.Open(inputData, detachedData, 0L, 0L);

					if (mode == sbx200jb.c) {
						// make sure that the signature index is within bounds
						if (signatureIndex < 0 ||
						        signatureIndex >= message.SignatureCount) {
							sbx200hu.b(
							           ErrorInvalidSignatureIndex,
							           "Signature index is out of bounds");
						}

						// AddCountersignature returns an index within that signature's
						// countersignatures, so the new one is read back as
						// message[signatureIndex][index], not message[index].
						index = message[signatureIndex].AddCountersignature();
						signature = message[signatureIndex][index];
					} else {
						// Mode d on an existing message adds a parallel top-level signature next
						// to the existing ones.
						index = message.AddSignature();
						signature = message[index];
					}
				}

				// create and configure the signature processor
				processor = new SBCAdES.TElCAdESSignatureProcessor(signature);

				try {
					// external doubles as remoteSigning, so SignExternal and CountersignExternal
					// attach HandleRemoteSign.
					self.SetupProcessor(processor, external);
					signature.DigestAlgorithm = sbx200h2.d(hashAlgorithm);
					signature.SigningTime = claimedSigningTime;
					// Hands signedAttributes and unsignedAttributes to self.a together with the
					// signature's custom attribute collections, so user attributes are in place
					// before the Create call builds the signature.
					self.a(signedAttributes, signature.CustomSignedAttributes, true);
					self.a(
					    unsignedAttributes,
					    signature.CustomUnsignedAttributes,
					    true);

					if (timestampServer != "") {
						self.SetupTimestampServer(timestampServer);
					}

					self.a(
					    0,
					    "CAdESSigner.BeforeSign.SignatureProcessor",
					    processor);
					self.a(
					    0,
					    "CAdESSigner.BeforeSign.CMSSignature",
					    signature);

					// An unset content type or policy becomes an empty OID array rather than null;
					// otherwise StrToOID converts the configured string.
					if (sbx200hu.u(contentType)) {
						contentTypeOID =
						    SBUtils.__Global.EmptyArray();
					} else {
						contentTypeOID =
						    SBStrUtils.__Global.StrToOID(
						        contentType);
					}

					if (sbx200hu.u(policyIdentifier)) {
						policyOID =
						    SBUtils.__Global.EmptyArray();
					} else {
						policyOID =
						    SBStrUtils.__Global.StrToOID(
						        policyIdentifier);
					}

					// Case labels equal the Level constants: level 10 (LevelBaselineT), for
					// example, calls CreateBaselineT with the certificate, xo, contentTypeOID and
					// tspClient. CreateBaselineLTA gets neither xo nor contentTypeOID,
					// CreateExtendedA gets no contentTypeOID, and only the EPES variants receive
					// the policy fields.
					selectedLevel = level;
					switch (selectedLevel) {
					case 1:
						processor.CreateBES(signingCertificate.bj(), xo, contentTypeOID);
						break;
					case 2:
						processor.CreateEPES(signingCertificate.bj(), xo, contentTypeOID, policyOID,
						              sbx200h2.d(
						                  policyHashAlgorithm), policyHash, policyUri,
						              policyNoticeOrganization, policyNoticeNumbers, policyExplicitText);
						break;
					case 3:
						processor.CreateT(signingCertificate.bj(), xo, contentTypeOID, tspClient);
						break;
					case 4:
						processor.CreateC(
						    signingCertificate.bj(),
						    xo,
						    contentTypeOID,
						    tspClient,
						    true);
						break;
					case 5:
						processor.CreateXType1(
						    signingCertificate.bj(),
						    xo,
						    contentTypeOID,
						    tspClient,
						    tspClient);
						break;
					case 6:
						processor.CreateXType2(
						    signingCertificate.bj(),
						    xo,
						    contentTypeOID,
						    tspClient,
						    tspClient);
						break;
					case 7:
						processor.CreateXLType1(
						    signingCertificate.bj(),
						    xo,
						    contentTypeOID,
						    tspClient,
						    tspClient);
						break;
					case 8:
						processor.CreateXLType2(
						    signingCertificate.bj(),
						    xo,
						    contentTypeOID,
						    tspClient,
						    tspClient);
						break;
					case 9:
						processor.CreateBaselineB(
						    signingCertificate.bj(),
						    xo,
						    contentTypeOID);
						break;
					case 10:
						processor.CreateBaselineT(
						    signingCertificate.bj(),
						    xo,
						    contentTypeOID,
						    tspClient);
						break;
					case 11:
						processor.CreateBaselineLT(
						    signingCertificate.bj(),
						    xo,
						    contentTypeOID,
						    tspClient);
						break;
					case 12:
						processor.CreateBaselineLTA(
						    signingCertificate.bj(),
						    tspClient,
						    tspClient);
						break;
					case 13:
						processor.CreateExtendedBES(
						    signingCertificate.bj(),
						    xo,
						    contentTypeOID);
						break;
					case 14:
						processor.CreateExtendedEPES(
						    signingCertificate.bj(),
						    xo,
						    contentTypeOID,
						    policyOID,
						    sbx200h2.
						    d(
						        policyHashAlgorithm),
						    policyHash,
						    policyUri,
						    policyNoticeOrganization,
						    policyNoticeNumbers,
						    policyExplicitText);
						break;
					case 15:
						processor.CreateExtendedT(
						    signingCertificate.bj(),
						    xo,
						    contentTypeOID,
						    tspClient);
						break;
					case 16:
						processor.CreateExtendedC(
						    signingCertificate.bj(),
						    xo,
						    contentTypeOID,
						    tspClient,
						    true);
						break;
					case 17:
						processor.CreateExtendedXType1(
						    signingCertificate.bj(),
						    xo,
						    contentTypeOID,
						    tspClient,
						    tspClient);
						break;
					case 18:
						processor.CreateExtendedXType2(
						    signingCertificate.bj(),
						    xo,
						    contentTypeOID,
						    tspClient,
						    tspClient);
						break;
					case 19:
						processor.CreateExtendedXLType1(
						    signingCertificate.bj(),
						    xo,
						    contentTypeOID,
						    tspClient,
						    tspClient);
						break;
					case 20:
						processor.CreateExtendedXLType2(
						    signingCertificate.bj(),
						    xo,
						    contentTypeOID,
						    tspClient,
						    tspClient);
						break;
					case 21:
						processor.CreateExtendedA(
						    signingCertificate.bj(),
						    xo,
						    tspClient,
						    tspClient);
						break;
					// Any level outside 1..21, such as 0 or 22, ends here with
					// ErrorUnsupportedSignatureLevel.
					default:
						sbx200hu.b(
						           ErrorUnsupportedSignatureLevel,
						           "Unsupported signature level");
						break;
					}
				} finally {
					// Passed through sbx200hu.a in finally, which runs even when a Create call
					// throws; the message the processor worked on lives on and is saved below.
					disposable = processor;
					sbx200hu.a(ref disposable);
					processor = (SBCAdES.TElCAdESSignatureProcessor)disposable;
				}

				// Output precedence: outputFile through sbx200h1.c, else the caller's
				// outputStream, else a fresh MemoryStream whose contents become outputBytes.
				if (!sbx200hu.u(outputFile)) {
					outputData = sbx200h1.c(outputFile);
				} else if (outputStream == null) {
					outputData = new System.IO.MemoryStream();
				} else {
					outputData = outputStream;
				}

				try {
					// Called with the finished message under the BeforeSaveCMSMessage key, the
					// last point before it is written.
					self.a(
					     0,
					     "CAdESSigner.BeforeSaveCMSMessage.SignedCMSMessage",
					     message);
					message.Save(outputData);
				} finally {
					// Runs in finally, so outputBytes is taken from the MemoryStream even if Save
					// throws partway; the caller's outputStream is never passed to sbx200hu.a.
					if (sbx200hu.u(outputFile) && outputStream == null) {
						outputBytes =
						    sbx200h1.b(outputData);
					}

					if (outputData != null && outputData != outputStream) {
						disposable = outputData;
						sbx200hu.a(
						    ref disposable);
						outputData = (System.IO.Stream)disposable;
					}
				}
			} finally {
				disposable = message;
				sbx200hu.a(ref disposable);
				message = (SBCMS.TElSignedCMSMessage)disposable;
			}
		} finally {
			// Only streams opened here are passed to sbx200hu.a; the caller's inputStream and
			// dataStream are left as they are.
			if (inputData != null && inputData != inputStream) {
				disposable = inputData;
				sbx200hu.a(ref disposable);
				inputData = (System.IO.Stream)disposable;
			}

			if (detachedData != null && detachedData != dataStream) {
				disposable = detachedData;
				sbx200hu.a(ref disposable);
				detachedData = (System.IO.Stream)disposable;
			}
		}
	}

	/// <summary>
	/// Shared body of Upgrade (mode a with a level), Archive (mode b for baseline, c for extended)
	/// and Timestamp (mode d with a timestamp type). It always opens an existing message and works
	/// on the top-level signature at signatureIndex, with remote signing off.
	/// </summary>
	protected void DoUpdate(sbx200jc mode, int level, int timestampType)
	{
		sbx200as self = this;

		if (sbx200hu.u(inputFile) && inputStream == null &&
		        (inputBytes == null || inputBytes.Length == 0)) {
			sbx200hu.b(
			           ErrorInvalidSetting,
			           "Neither input filename nor an input stream have been provided");
		}

		if (!sbx200hu.u(inputFile) && inputStream != null) {
			sbx200hu.b(
			           ErrorInvalidSetting,
			           "Either input filename or input stream should be specified, but not both");
		}

		if (!sbx200hu.u(inputFile) && !System.IO.File.Exists(inputFile)) {
			sbx200hu.b(
			           ErrorFileNotFound,
			           "The input file does not exist");
		}

		if (!sbx200hu.u(outputFile) && outputStream != null) {
			sbx200hu.b(
			           ErrorInvalidSetting,
			           "Either output filename or output stream should be specified, but not both");
		}

		// Every archive and timestamp mode needs a TSA regardless of level, and an upgrade needs
		// one for the timestamped levels; for Timestamp, level is 0, so only the mode part of the
		// test decides.
		if ((timestampServer == null || timestampServer.Length == 0) &&
		        ((mode == sbx200jc.a &&
		          (level == LevelT ||
		           level == LevelC ||
		           level == LevelXType1 ||
		           level == LevelXType2 ||
		           level == LevelXLType1 ||
		           level == LevelXLType2 ||
		           level == LevelBaselineT ||
		           level == LevelBaselineLT ||
		           level == LevelBaselineLTA ||
		           level == LevelExtendedT ||
		           level == LevelExtendedC ||
		           level == LevelExtendedXType1 ||
		           level == LevelExtendedXType2 ||
		           level == LevelExtendedXLType1 ||
		           level == LevelExtendedXLType2 ||
		           level == LevelExtendedA)) ||
		         mode == sbx200jc.d ||
		         mode == sbx200jc.b ||
		         mode == sbx200jc.c)) {
			sbx200hu.b(
			           ErrorInvalidSetting,
			           "No timestamp server specified");
		}

		// Check that the signature level upgrade is possible
		if (mode == sbx200jc.a &&
		        level != LevelT &&
		        level != LevelC &&
		        level != LevelXType1 &&
		        level != LevelXType2 &&
		        level != LevelXLType1 &&
		        level != LevelXLType2 &&
		        level != LevelBaselineLTA &&
		        level != LevelExtendedA) {
			sbx200hu.b(
			           ErrorCannotUpgrade,
			           "Cannot upgrade to the specified signature level");
		}

		outputBytes = sbx200hu.g();
		SBCMS.TElSignedCMSMessage message = null;
		SBCMS.TElCMSSignature signature = null;
		System.IO.Stream inputData = null;
		System.IO.Stream outputData = null;
		System.IO.Stream detachedData = null;

		if (!sbx200hu.u(inputFile)) {
			inputData = sbx200h1.d(inputFile);
		} else if (inputStream == null) {
			inputData = sbx200h1.b(inputBytes);
		} else {
			inputData = inputStream;
		}

		SBCAdES.TElCAdESSignatureProcessor processor = null;
		int timestampResult;
		int selector;
		object disposable;

		try {
			message = new SBCMS.TElSignedCMSMessage();

			try {
				// Called with the empty message under the BeforeOpenCMSMessage key, before the
				// input is parsed into it.
				self.a(
				    0,
				    "CAdESSigner.BeforeOpenCMSMessage.SignedCMSMessage",
				    message);

				// Detached data is resolved with the same precedence as in DoSign.
				if (!sbx200hu.u(dataFile)) {
					detachedData = sbx200h1.d(dataFile);
				} else if (dataStream == null) {
					if (dataBytes != null && dataBytes.Length != 0) {
						detachedData =
						    sbx200h1.
						    b(dataBytes);
					} else {
						detachedData = null;
					}
				} else {
					detachedData = dataStream;
				}

				message.Open(inputData, detachedData, 0L, 0L);

				// make sure that the signature index is within bounds
				if (signatureIndex < 0 || signatureIndex >= message.SignatureCount) {
					sbx200hu.b(
					           ErrorInvalidSignatureIndex,
					           "Signature index is out of bounds");
				}

				// The signature to update is always top-level; countersignatures cannot be
				// selected by signatureIndex here.
				signature = message[signatureIndex];

				processor = new SBCAdES.TElCAdESSignatureProcessor(signature);

				try {
					// remoteSigning is always false here, so HandleRemoteSign is never attached
					// for updates.
					self.SetupProcessor(processor, false);
					// DigestAlgorithm and SigningTime are written onto the existing signature as
					// well, before any Upgrade or timestamp call.
					signature.DigestAlgorithm = sbx200h2.d(hashAlgorithm);
					signature.SigningTime = claimedSigningTime;
					self.a(signedAttributes, signature.CustomSignedAttributes, true);
					self.a(
					    unsignedAttributes,
					    signature.CustomUnsignedAttributes,
					    true);

					if (timestampServer != "") {
						self.SetupTimestampServer(timestampServer);
					}

					self.a(
					    0,
					    "CAdESSigner.BeforeUpdate.SignatureProcessor",
					    processor);
					self.a(
					    0,
					    "CAdESSigner.BeforeUpdate.CMSSignature",
					    signature);

					try {
						// timestamp/upgrade/archive the signature
						if (mode ==
						        sbx200jc.a) {
							selector = level;
							switch (selector) {
							case 3:
								processor.UpgradeToT(tspClient);
								break;
							case 4:
								processor.UpgradeToC(
								    tspClient,
								    true);
								break;
							case 5:
								processor.UpgradeToXType1(
								    tspClient,
								    tspClient);
								break;
							case 6:
								processor.UpgradeToXType2(
								    tspClient,
								    tspClient);
								break;
							case 7:
								processor.UpgradeToXLType1(
								    tspClient,
								    tspClient);
								break;
							case 8:
								processor.UpgradeToXLType2(
								    tspClient,
								    tspClient);
								break;
							case 12:
								processor.
								UpgradeToBaselineLTA(
								    tspClient,
								    tspClient);
								break;
							case 21:
								processor.
								UpgradeToExtendedA(
								    tspClient,
								    tspClient);
								break;
							default:
								sbx200hu.
								b(
								    ErrorUnsupportedValue,
								    "Unsupported signature level");
								break;
							}
						} else if (mode ==
						           sbx200jc.b) {
							processor.ArchiveBaseline(
							    tspClient);
						} else if (mode ==
						           sbx200jc.c) {
							processor.ArchiveExtended(
							    tspClient);
						} else if (mode ==
						           sbx200jc.d) {
							// Type 1 calls AddTimestamp, types 2 to 6 call AddValidationTimestamp
							// with cvtESC, cvtCertsAndCRLs, cvtArchive, cvtArchive2 and
							// cvtArchive3 in that order, and type 7 calls AddContentTimestamp; any
							// other type is reported as unsupported.
							timestampResult = 0;
							selector = timestampType;
							switch (selector) {
							case 1:
								timestampResult = signature.
								     AddTimestamp(
								         tspClient);
								break;
							case 2:
								timestampResult = signature.
								     AddValidationTimestamp(
								         tspClient,
								         SBCMS.
								         TSBCMSTimestampType.
								         cvtESC);
								break;
							case 3:
								timestampResult = signature.
								     AddValidationTimestamp(
								         tspClient,
								         SBCMS.
								         TSBCMSTimestampType.
								         cvtCertsAndCRLs);
								break;
							case 4:
								timestampResult = signature.
								     AddValidationTimestamp(
								         tspClient,
								         SBCMS.
								         TSBCMSTimestampType.
								         cvtArchive);
								break;
							case 5:
								timestampResult = signature.
								     AddValidationTimestamp(
								         tspClient,
								         SBCMS.
								         TSBCMSTimestampType.
								         cvtArchive2);
								break;
							case 6:
								timestampResult = signature.
								     AddValidationTimestamp(
								         tspClient,
								         SBCMS.
								         TSBCMSTimestampType.
								         cvtArchive3);
								break;
							case 7:
								timestampResult = signature.
								     AddContentTimestamp(
								         tspClient);
								break;
							default:
								sbx200hu.
								b(
								    ErrorUnsupportedValue,
								    "Unsupported timestamp type");
								break;
							}

							// Any non-zero return becomes ErrorTimestampingFailed, with the code
							// formatted by sbx200hu.a(timestampResult, 5) after the 0x prefix in
							// the message.
							if (timestampResult != 0) {
								sbx200hu.
								a(
								    ErrorTimestampingFailed,
								    "Timestamping failed: 0x{0}",
								    new object[] {
								        sbx200hu.
								        a(
								            timestampResult,
								            5)
								    });
							}
						}
					} catch (sbx200m) {
						// sbx200m errors, including those raised by the checks above, are rethrown
						// unchanged; any other exception from the update calls is handed to
						// sbx200h1.a, and the finally below still releases the processor.
						throw;
					} catch (System.Exception ex) {
						sbx200h1.a(ex);
					}
				} finally {
					disposable = processor;
					sbx200hu.a(ref disposable);
					processor = (SBCAdES.TElCAdESSignatureProcessor)disposable;
				}

				if (!sbx200hu.u(outputFile)) {
					outputData = sbx200h1.c(outputFile);
				} else if (outputStream == null) {
					outputData = new System.IO.MemoryStream();
				} else {
					outputData = outputStream;
				}

				try {
					self.a(
					    0,
					    "CAdESSigner.BeforeSaveCMSMessage.SignedCMSMessage",
					    message);
					message.Save(outputData);
				} finally {
					if (sbx200hu.u(outputFile) && outputStream == null) {
						outputBytes =
						    sbx200h1.b(outputData);
					}

					if (outputData != null && outputData != outputStream) {
						disposable = outputData;
						sbx200hu.a(
						    ref disposable);
						outputData = (System.IO.Stream)disposable;
					}
				}
			} finally {
				disposable = message;
				sbx200hu.a(ref disposable);
				message = (SBCMS.TElSignedCMSMessage)disposable;
			}
		} finally {
			if (inputData != null && inputData != inputStream) {
				disposable = inputData;
				sbx200hu.a(ref disposable);
				inputData = (System.IO.Stream)disposable;
			}

			if (detachedData != null && detachedData != dataStream) {
				disposable = detachedData;
				sbx200hu.a(ref disposable);
				detachedData = (System.IO.Stream)disposable;
			}
		}
	}

	/// <summary>
	/// Attached only when SetupProcessor gets remoteSigning true; the processor passes the hash and
	/// receives whatever SignExternally returns, including its sbx200hu.g() fallback.
	/// </summary>
	protected void HandleRemoteSign(
	    object sender,
	    byte[] hash,
	    ref byte[] signedHash)
	{
		sbx200as self = this;
		signedHash = self.SignExternally(hash);
	}

	/// <summary>
	/// TLS check for TSA connections. Only a certificate without a chain, or the first one in its
	/// chain, is judged: it is added to tlsServerCertificates, and owner.FireTLSCertValidate may
	/// override the library's verdict. Other chain members are marked cvOk, so the first
	/// certificate decides. On acceptance, tlsClientCertStorage is rebuilt from tlsClientChain, or
	/// cleared when none is set, and assigned as the client's certificate store.
	/// </summary>
	protected void HandleTLSCertificateValidate(
	    object sender,
	    SBX509.TElX509Certificate certificate,
	    ref SBX509.TSBCertificateValidity validity,
	    ref int reason)
	{
		if (!(sender is SBSimpleSSL.TElCustomSimpleSSLClient)) {
			return;
		}

		bool isValid;
		bool[] accept;
		SBSimpleSSL.TElCustomSimpleSSLClient client =
		    sender as SBSimpleSSL.TElCustomSimpleSSLClient;
		tlsInfo.afp =
		    client.ConnectionInfo.ClientAuthRequested;

		// Chain[0] equal to the certificate marks it as the first entry; in a three-certificate
		// chain, only index 0 reaches the owner.
		if (certificate.Chain == null || certificate.Chain[0].Equals(certificate)) {
			sbx200h3.a(certificate, tlsServerCertificates, true);
			isValid =
			    (validity ==
			     SBX509.TSBCertificateValidity.cvOk);
			// The library's verdict is the default; the owner's handler receives accept and may
			// change it, and the value is read back after the event.
			accept = sbx200hu.a(isValid);

			if (owner != null) {
				owner.FireTLSCertValidate(client.RemoteHost, client.RemoteIP, accept);
			}

			if (sbx200hu.a(accept)) {
				validity = SBX509.TSBCertificateValidity.cvOk;

				if (tlsClientChain != null) {
					sbx200h3.a(
					           tlsClientChain,
					           (SBCustomCertStorage.TElCustomCertStorage)tlsClientCertStorage,
					           true);
				} else {
					tlsClientCertStorage.Clear();
				}

				client.ClientCertStorage = tlsClientCertStorage;
			} else {
				validity = SBX509.TSBCertificateValidity.cvInvalid;
			}
		} else {
			// Non-first chain members are accepted here without consulting the owner.
			validity = SBX509.TSBCertificateValidity.cvOk;
		}
	}

	/// <summary>
	/// Passes each TLS chain validator to xz.a before it runs; HandleTLSCertValidatorFinished
	/// passes the same validator to xz.b afterwards.
	/// </summary>
	protected void HandleTLSCertValidatorPrepared(
	    object sender,
	    ref SBCertValidator.TElX509CertificateValidator validator,
	    SBX509.TElX509Certificate certificate)
	{
		xz.a(validator);
	}

	/// <summary>
	/// Records the chain validator's outcome in tlsInfo: its log text is appended to the existing
	/// log returned by tlsInfo.bk(), so several validations within one operation accumulate until
	/// SetupProcessor resets tlsInfo. Each certificate validated is added to tlsServerCertificates.
	/// The owner may override the verdict only when self.co().av() holds and owner is set;
	/// otherwise validity stays as the validator produced it.
	/// </summary>
	protected void HandleTLSCertValidatorFinished(
	    object sender,
	    SBCertValidator.TElX509CertificateValidator validator,
	    SBX509.TElX509Certificate certificate,
	    ref SBX509.TSBCertificateValidity validity,
	    ref int reason)
	{
		sbx200as self = this;

		if (!(sender is SBSimpleSSL.TElCustomSimpleSSLClient)) {
			return;
		}

		bool[] accept;
		SBSimpleSSL.TElCustomSimpleSSLClient client =
		    sender as SBSimpleSSL.TElCustomSimpleSSLClient;
		tlsInfo.e(tlsInfo.bk() + validator.InternalLogger.Log.Text);
		tlsInfo.l(sbx200h2.a(validity));
		tlsInfo.m(sbx200h2.q(reason));
		tlsInfo.afp =
		    client.ConnectionInfo.ClientAuthRequested;
		// Every certificate passing through this handler is added, unlike the other handler, which
		// adds only the first chain member.
		sbx200h3.a(certificate, tlsServerCertificates, true);

		if (self.co().av() && owner != null) {
			if (validity == SBX509.TSBCertificateValidity.cvOk) {
				accept = sbx200hu.a(true);
			} else {
				accept = sbx200hu.a(false);
			}

			owner.FireTLSCertValidate(
			    client.RemoteHost,
			    client.RemoteIP,
			    accept);

			if (sbx200hu.a(accept)) {
				validity = SBX509.TSBCertificateValidity.cvOk;

				// On acceptance, the client store is refreshed just as in
				// HandleTLSCertificateValidate, so client authentication uses the current
				// tlsClientChain.
				if (tlsClientChain != null) {
					sbx200h3.a(
					           tlsClientChain,
					           (SBCustomCertStorage.TElCustomCertStorage)
					           tlsClientCertStorage,
					           true);
				} else {
					tlsClientCertStorage.Clear();
				}

				client.ClientCertStorage = tlsClientCertStorage;
			} else {
				validity = SBX509.TSBCertificateValidity.cvInvalid;
			}
		}

		xz.b(validator);
	}

	/// <summary>
	/// Converts hash to a string with sbx200hu.a, the conversion ao uses for policyHash, and fires
	/// owner.FireExternalSign with three empty strings and the string array from sbx200hu.o(""). It
	/// then reads the array back through sbx200hu.a and turns it into bytes with sbx200hu.e, as n
	/// does for policyHash. If that conversion throws, sbx200hu.g() is returned instead of the
	/// error.
	/// </summary>
	protected byte[] SignExternally(byte[] hash)
	{
		string[] signedData = sbx200hu.o("");
		owner.FireExternalSign(
		    "",
		    "",
		    "",
		    sbx200hu.a(hash, 0, hash != null ? hash.Length : 0),
		    signedData);

		try {
			return
			    sbx200hu.
			    e(
			        sbx200hu.a(signedData));
		} catch (System.Exception) {
			return sbx200hu.g();
		}
	}

	// Accessor methods
	public string b()
	{
		string result = contentType;
		return result;
	}

	public void b(string value)
	{
		contentType = value;
	}

	public string c()
	{
		string result = tempPath;
		return result;
	}

	public void c(string value)
	{
		tempPath = value;
	}

	public string d()
	{
		string result = extraSetting;
		return result;
	}

	public void d(string value)
	{
		extraSetting = value;
	}

	/// <summary>
	/// Getter by setting name: each name is matched with StringEquals and the field converted
	/// through self.bl, self.a, self.ai or self.f, while unknown names go to base.a7. The four TLS
	/// names read tlsInfo, so they describe only the TSA connections made since SetupProcessor last
	/// reset it.
	/// </summary>
	protected override string a7(string name)
	{
		sbx200as self = this;
		string result;

		if (SBStrUtils.__Global.StringEquals(name, "ContentType", true)) {
			// ContentType and TempPath go through the Get*Value wrappers, which return the b() and
			// c() accessors.
			result = self.bl(self.GetContentTypeValue());
		} else if (SBStrUtils.__Global.StringEquals(name, "PolicyUNOrganization", true)) {
			result = self.bl(policyNoticeOrganization);
		} else if (SBStrUtils.__Global.StringEquals(name, "PolicyUNNumbers", true)) {
			result = self.a(policyNoticeNumbers);
		} else if (SBStrUtils.__Global.StringEquals(name, "PolicyExplicitText", true)) {
			result = self.bl(policyExplicitText);
		} else if (SBStrUtils.__Global.StringEquals(name, "TempPath", true)) {
			result = self.bl(self.GetTempPathValue());
		} else if (SBStrUtils.__Global.StringEquals(name, "TLSClientAuthRequested", true)) {
			result =
			    self.ai(
			        tlsInfo.bh());
		} else if (SBStrUtils.__Global.StringEquals(name, "TLSValidationLog", true)) {
			result =
			    self.bl(
			        tlsInfo.bk());
		} else if (SBStrUtils.__Global.StringEquals(name, "TLSChainValidationResult", true)) {
			result =
			    self.f(
			        tlsInfo.bl());
		} else if (SBStrUtils.__Global.StringEquals(name, "TLSChainValidationDetails", true)) {
			result =
			    self.f(
			        tlsInfo.bm());
		} else {
			result = base.a7(name);
		}

		return result;
	}

	/// <summary>
	/// Setter by name for five settings. The TLS names readable through a7 have no setter here and
	/// fall through to base.a8, and PolicyUNNumbers is parsed by self.a with an empty int array as
	/// second argument.
	/// </summary>
	protected override void a8(string name, string value)
	{
		sbx200as self = this;

		if (SBStrUtils.__Global.StringEquals(name, "ContentType", true)) {
			self.SetContentTypeValue(self.bm(value));
		} else if (SBStrUtils.__Global.StringEquals(name, "PolicyUNOrganization", true)) {
			policyNoticeOrganization = self.bm(
			         value);
		} else if (SBStrUtils.__Global.StringEquals(name, "PolicyUNNumbers", true)) {
			policyNoticeNumbers = self.a(
			         value, new int[0]);
		} else if (SBStrUtils.__Global.StringEquals(name, "PolicyExplicitText", true)) {
			policyExplicitText = self.bm(
			         value);
		} else if (SBStrUtils.__Global.StringEquals(name, "TempPath", true)) {
			self.SetTempPathValue(self.bm(value));
		} else {
			base.a8(name, value);
		}
	}

	/// <summary>
	/// These four SpecialName wrappers only forward to b and c; a7 and a8 use them for ContentType
	/// and TempPath.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	protected string GetContentTypeValue()
	{
		sbx200as self = this;
		return self.b();
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected void SetContentTypeValue(string value)
	{
		sbx200as self = this;
		self.b(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected string GetTempPathValue()
	{
		sbx200as self = this;
		return self.c();
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected void SetTempPathValue(string value)
	{
		sbx200as self = this;
		self.c(value);
	}

	public sbx200v i()
	{
		sbx200v result = signingCertificate;
		return result;
	}

	public void a(sbx200v value)
	{
		// Reassigning the instance already held returns here, before the current certificate is
		// passed to sbx200hu.a.
		if ((object)value == (object)signingCertificate) return;
		object disposable = signingCertificate;
		sbx200hu.a(ref disposable);
		signingCertificate = (sbx200v)disposable;

		// A non-null value is cloned into a new sbx200v, so signingCertificate never refers to the
		// caller's instance; with null, the field is left as sbx200hu.a returned it.
		if (value != null) {
			signingCertificate = new sbx200v();
			value.bj().Clone(
			    (SBX509.TElX509Certificate)
			    signingCertificate.bj(),
			    true);
		}
	}

	public sbx200t m()
	{
		sbx200t result = signingChain;
		return result;
	}

	public void a(sbx200t value)
	{
		// signingChain is either signingChainStorage or null: a chain is loaded into the existing
		// storage through signingChainStorage.a, and null clears it, so SetupProcessor always has
		// a storage object to pass on.
		if (value != signingChain) {
			if (value != null) {
				signingChainStorage.a(value);
				signingChain = signingChainStorage;
			} else {
				signingChainStorage.Clear();
				signingChain = null;
			}
		}
	}

	public string n()
	{
		string result = hashAlgorithm;
		return result;
	}

	public void g(string value)
	{
		hashAlgorithm = value;
	}

	public string o()
	{
		// The claimed signing time is formatted by sbx200hu.b here and parsed by sbx200hu.s in the
		// setter h.
		string result = sbx200hu.b(claimedSigningTime);
		return result;
	}

	public void h(string value)
	{
		claimedSigningTime = sbx200hu.s(value);
	}

	public string p()
	{
		string result = timestampServer;
		return result;
	}

	public void i(string value)
	{
		timestampServer = value;
	}

	public int q()
	{
		int result = signatureIndex;
		return result;
	}

	public void a(int value)
	{
		signatureIndex = value;
	}

	public string r()
	{
		string result = inputFile;
		return result;
	}

	public void j(string value)
	{
		inputFile = value;
	}

	public string s()
	{
		string result = outputFile;
		return result;
	}

	public void k(string value)
	{
		outputFile = value;
	}

	public string t()
	{
		string result = dataFile;
		return result;
	}

	public void l(string value)
	{
		dataFile = value;
	}

	public System.IO.Stream u()
	{
		System.IO.Stream result = inputStream;
		return result;
	}

	public void a(System.IO.Stream value)
	{
		inputStream = value;
	}

	public System.IO.Stream v()
	{
		System.IO.Stream result = outputStream;
		return result;
	}

	public void b(System.IO.Stream value)
	{
		outputStream = value;
	}

	public System.IO.Stream w()
	{
		System.IO.Stream result = dataStream;
		return result;
	}

	public void c(System.IO.Stream value)
	{
		dataStream = value;
	}

	public byte[] x()
	{
		byte[] result = inputBytes;
		return result;
	}

	public void b(byte[] value)
	{
		inputBytes = sbx200hu.a(value);
	}

	public byte[] aa()
	{
		byte[] result = outputBytes;
		return result;
	}

	public byte[] ab()
	{
		byte[] result = dataBytes;
		return result;
	}

	public void c(byte[] value)
	{
		dataBytes = sbx200hu.a(value);
	}

	public sbx200au ad()
	{
		sbx200au result = signedAttributes;
		return result;
	}

	public sbx200au ag()
	{
		sbx200au result = unsignedAttributes;
		return result;
	}

	public string an()
	{
		string result = policyIdentifier;
		return result;
	}

	public void m(string value)
	{
		policyIdentifier = value;
	}

	public string ao()
	{
		byte[] hash = policyHash;
		int offset = 0;
		// A null policyHash is treated as zero length instead of being dereferenced.
		int count = policyHash != null ? policyHash.Length : 0;
		string
		result = sbx200hu.a(hash, offset, count);
		return result;
	}

	public void n(string value)
	{
		policyHash = sbx200hu.e(value);
	}

	public string ap()
	{
		string result = policyHashAlgorithm;
		return result;
	}

	public void o(string value)
	{
		policyHashAlgorithm = value;
	}

	public string aq()
	{
		string result = policyUri;
		return result;
	}

	public void p(string value)
	{
		policyUri = value;
	}

	public sbx200aa @as()
	{
		sbx200aa result = externalCrypto;
		return result;
	}

	public sbx200t at()
	{
		sbx200t result = tlsClientChain;
		return result;
	}

	public void b(sbx200t value)
	{
		// Same pattern as the signing chain: tlsClientChain is tlsClientChainStorage or null, and
		// the TLS handlers copy from it only when it is non-null, clearing tlsClientCertStorage
		// otherwise.
		if (value != tlsClientChain) {
			if (value != null) {
				tlsClientChainStorage.a(value);
				tlsClientChain = tlsClientChainStorage;
			} else {
				tlsClientChainStorage.Clear();
				tlsClientChain = null;
			}
		}
	}

	public sbx200t au()
	{
		sbx200t result = tlsServerCertificates;
		return result;
	}

	// Constructors/destructors


	public sbx200as(object ownerComponent, object context) :
		base(ownerComponent, context)
	{
		// For any other owner type, owner stays null, which disables the owner callbacks in the
		// TLS handlers.
		if (ownerComponent is sbx200ar) {
			owner = (sbx200ar)ownerComponent;
		}

		signedAttributes = new sbx200au();
		unsignedAttributes = new sbx200au();
		inputFile = "";
		outputFile = "";
		dataFile = "";
		inputStream = null;
		outputStream = null;
		dataStream = null;
		tempPath = "";
		signingCertificate = null;
		signingChainStorage = new sbx200t();
		// signingChain and tlsClientChain start as aliases of their storages, so their getters
		// return a non-null collection until they are set to null.
		signingChain = signingChainStorage;
		hashAlgorithm = "SHA256";
		claimedSigningTime = SBUtils.__Global.EmptyDateTime();
		timestampServer = "";
		signatureIndex = 0;
		httpClient = new SBHTTPSClient.TElHTTPSClient();
		// All three certificate events route to this object's TLS handlers; since tspClient uses
		// this client below, TLS validation of TSA connections always goes through them.
		httpClient.AutoValidateCertificates = true;
		httpClient.OnCertificateValidate +=
		    new SBX509.TSBCertificateValidateEvent(HandleTLSCertificateValidate);
		httpClient.OnCertValidatorPrepared +=
		    new SBSSLClient.TSBSSLCertValidatorPreparedEvent(HandleTLSCertValidatorPrepared);
		httpClient.OnCertValidatorFinished +=
		    new SBSSLClient.TSBSSLCertValidatorFinishedEvent(
		    HandleTLSCertValidatorFinished);
		tspClient = new SBHTTPTSPClient.TElHTTPTSPClient();
		tspClient.HTTPClient = httpClient;
		policyIdentifier = "";
		policyHash = sbx200hu.g();
		policyHashAlgorithm = "SHA256";
		policyUri = "";
		policyNoticeOrganization = "";
		policyNoticeNumbers = new int[0];
		policyExplicitText = "";
		contentType = "";
		extraSetting = "";
		reservedData = sbx200hu.g();
		externalCrypto = new sbx200aa();
		tlsClientChainStorage = new sbx200t();
		tlsClientChain = tlsClientChainStorage;
		tlsServerCertificates = new sbx200t();
		tlsClientCertStorage =
		    new SBCustomCertStorage.TElMemoryCertStorage(
		    (SBBaseClasses.Component)null);
		tlsInfo = new sbx200bi();
	}

	// Cleanup method
	public override void a9()
	{
		// Passes each owned object to sbx200hu.a, then calls base.a9. signingChain and
		// tlsClientChain are not passed on their own because they alias storages passed here;
		// owner and the caller's streams are not passed at all.
		object disposable = externalCrypto;
		sbx200hu.a(ref disposable);
		externalCrypto = (sbx200aa)disposable;
		disposable = signedAttributes;
		sbx200hu.a(ref disposable);
		signedAttributes = (sbx200au)disposable;
		disposable = unsignedAttributes;
		sbx200hu.a(ref disposable);
		unsignedAttributes = (sbx200au)disposable;
		disposable = signingCertificate;
		sbx200hu.a(ref disposable);
		signingCertificate = (sbx200v)disposable;
		disposable = signingChainStorage;
		sbx200hu.a(ref disposable);
		signingChainStorage = (sbx200t)disposable;
		disposable = tspClient;
		sbx200hu.a(ref disposable);
		tspClient = (SBHTTPTSPClient.TElHTTPTSPClient)disposable;
		disposable = httpClient;
		sbx200hu.a(ref disposable);
		httpClient = (SBHTTPSClient.TElHTTPSClient)disposable;
		disposable = tlsClientChainStorage;
		sbx200hu.a(ref disposable);
		tlsClientChainStorage = (sbx200t)disposable;
		disposable = tlsServerCertificates;
		sbx200hu.a(ref disposable);
		tlsServerCertificates = (sbx200t)disposable;
		disposable = tlsClientCertStorage;
		sbx200hu.a(ref disposable);
		tlsClientCertStorage =
		    (SBCustomCertStorage.TElMemoryCertStorage)disposable;
		disposable = tlsInfo;
		sbx200hu.a(ref disposable);
		tlsInfo = (sbx200bi)disposable;
		base.a9();
	}

	/// <summary>
	/// Sign: new attached or detached signature at level, made with the private key of
	/// signingCertificate.
	/// </summary>
	[sbx200hr("Sign")]
	public void a(
	    [sbx200ht("CAdESSignatureLevel")]
	    int level,
	    bool detached)
	{
		sbx200as self = this;
		sbx200jb mode;

		if (detached) {
			mode = sbx200jb.b;
		} else {
			mode = sbx200jb.a;
		}

		self.DoSign(mode, level, false);
	}

	/// <summary>
	/// SignExternal: like Sign, but no private key is required, and the processor sends the hash
	/// through HandleRemoteSign to the owner's ExternalSign event.
	/// </summary>
	[sbx200hr("SignExternal")]
	public void b(
	    [sbx200ht("CAdESSignatureLevel")]
	    int
	    level,
	    bool detached)
	{
		sbx200as self = this;
		sbx200jb mode;

		if (detached) {
			mode = sbx200jb.b;
		} else {
			mode = sbx200jb.a;
		}

		self.DoSign(mode, level, true);
	}

	/// <summary>
	/// First asynchronous stage: builds the signed message with a pending signature, saves it to
	/// the output, and returns the processor's async state serialized as XML text. Only levels 1,
	/// 2, 9, 13 and 14 can be produced, and no TSA may be set. The reply to that state is later
	/// passed to SignAsyncEnd, which opens the saved message as its input.
	/// </summary>
	[sbx200hr("SignAsyncBegin")]
	public string c(
	    [sbx200ht("CAdESSignatureLevel")]
	    int
	    level,
	    bool detached)
	{
		sbx200as self = this;
		SBDC.TSBDCAsyncSignMethod asyncMethod = default(SBDC.TSBDCAsyncSignMethod);

		if (sbx200hu.u(inputFile) && inputStream == null &&
		        (inputBytes == null || inputBytes.Length == 0)) {
			sbx200hu.b(
			           ErrorInvalidSetting,
			           "Neither input filename nor an input stream have been provided");
		}

		if (!sbx200hu.u(inputFile) && inputStream != null) {
			sbx200hu.b(
			           ErrorInvalidSetting,
			           "Either input filename or input stream should be specified, but not both");
		}

		if (!sbx200hu.u(inputFile) && !System.IO.File.Exists(inputFile)) {
			sbx200hu.b(
			           ErrorFileNotFound,
			           "The input file does not exist");
		}

		if (!sbx200hu.u(outputFile) && outputStream != null) {
			sbx200hu.b(
			           ErrorInvalidSetting,
			           "Either output filename or output stream should be specified, but not both");
		}

		// A set TSA raises sbx200m directly instead of going through sbx200hu.b.
		if (timestampServer != null && timestampServer.Length > 0) {
			throw new sbx200m(
			    ErrorAsyncTimestamping,
			    "Asynchronous signing cannot apply timestamping on the pre-signing stage.");
		}

		// Example: level 3 (LevelT) fails here even when no TSA is set.
		if (level != LevelBES &&
		        level != LevelEPES &&
		        level != LevelBaselineB &&
		        level != LevelExtendedBES &&
		        level != LevelExtendedEPES) {
			sbx200hu.b(
			           ErrorInvalidAsyncLevel,
			           "Asynchronous pre-signing can only produce BES and EPES signatures");
		}

		if (externalCrypto.r() == AsyncMethodPKCS7) {
			asyncMethod = SBDC.TSBDCAsyncSignMethod.asmPKCS7;
		} else if (externalCrypto.r() == AsyncMethodPKCS1) {
			asyncMethod = SBDC.TSBDCAsyncSignMethod.asmPKCS1;
		} else {
			sbx200hu.b(
			           ErrorInvalidSetting,
			           "Unsupported async sign method");
		}

		outputBytes = sbx200hu.g();
		System.IO.Stream detachedData = null;
		System.IO.Stream inputData = null;

		if (!sbx200hu.u(inputFile)) {
			inputData = sbx200h1.d(inputFile);
		} else if (inputStream == null) {
			inputData = sbx200h1.b(inputBytes);
		} else {
			inputData = inputStream;
		}

		string asyncStateXml;
		object disposable;

		try {
			System.IO.Stream outputData = null;
			SBCMS.TElCMSSignature signature = null;
			SBCMS.TElSignedCMSMessage message = null;
			message = new SBCMS.TElSignedCMSMessage();

			try {
				self.a(
				    0,
				    "CAdESSigner.BeforeCreateSignature.SignedCMSMessage",
				    message);
				// The detached flag is applied directly; no detached data source is read, since
				// the content is the input itself.
				message.CreateNew(inputData, 0, inputData.Length);
				message.Detached = detached;
				int index = message.AddSignature();
				signature = message[index];
				// create and configure the signature processor
				SBCAdES.TElCAdESSignatureProcessor processor = new SBCAdES.TElCAdESSignatureProcessor(signature);

				try {
					// Remote signing stays off; CompleteAsyncSign in SignAsyncEnd later finishes
					// the signature from the reply.
					self.SetupProcessor(processor, false);
					signature.DigestAlgorithm = sbx200h2.d(hashAlgorithm);
					signature.SigningTime = claimedSigningTime;
					self.a(
					    signedAttributes,
					    signature.CustomSignedAttributes,
					    true);
					self.a(
					    unsignedAttributes,
					    signature.CustomUnsignedAttributes,
					    true);
					self.a(
					    0,
					    "CAdESSigner.BeforePreSign.SignatureProcessor",
					    processor);
					self.a(
					    0,
					    "CAdESSigner.BeforePreSign.CMSSignature",
					    signature);
					byte[] contentTypeOID;

					if (sbx200hu.u(contentType)) {
						contentTypeOID =
						    SBUtils.__Global.
						    EmptyArray();
					} else {
						contentTypeOID =
						    SBStrUtils.
						    __Global.
						    StrToOID(
						        contentType);
					}

					byte[] policyOID;

					if (sbx200hu.u(policyIdentifier)) {
						policyOID =
						    SBUtils.__Global.
						    EmptyArray();
					} else {
						policyOID =
						    SBStrUtils.
						    __Global.
						    StrToOID(
						        policyIdentifier);
					}

					SBDC.TElDCAsyncState asyncState = null;
					SBDCSec.TElDCClientPSKRequestSignatureHandler signatureHandler = new SBDCSec.TElDCClientPSKRequestSignatureHandler();
					SBDCSec.TElDCParameters parameters = new SBDCSec.TElDCParameters();

					try {
						// The neocps parameter is added only when externalCrypto.px is non-empty;
						// its name and value are passed as UTF-8 bytes.
						if (externalCrypto.px != null && externalCrypto.px.Length > 0) {
							parameters.Parameters.
							Add(SBStrUtils.__Global.
							    StrToUTF8(
							        "neocps"), SBStrUtils.__Global.
							    StrToUTF8(
							        externalCrypto.
							        px), 0);
						}

						// The PSK handler is keyed by KeyID and KeySecret and used with
						// authenticated requests; the request asks for the certificate chain
						// through rcoChain.
						signatureHandler.KeyID =
						    externalCrypto.p();
						signatureHandler.KeySecret =
						    externalCrypto.q();
						parameters.AsyncSignMethod =
						    asyncMethod;
						parameters.RequestedCertificates =
						    SBDC.TSBDCRequestedCertificatesOption.rcoChain;
						parameters.SecurityParameters.
						SignatureHandler = signatureHandler;
						parameters.SecurityParameters.
						UseAuthenticatedRequests =
						    true;
						parameters.SecurityParameters.
						HashAlgorithm =
						    externalCrypto.pt;
						parameters.PublicKeyAlgorithm =
						    externalCrypto.pu;
						SBX509.TElX509Certificate
						certificate;

						// Unlike DoSign, no signing certificate is required; null is passed on to
						// the Create*Async call.
						if (signingCertificate != null) {
							certificate =
							    signingCertificate.bj();
						} else {
							certificate = null;
						}

						// Same level numbers as DoSign; the EPES async calls take the policy
						// arguments before contentTypeOID, the reverse of CreateEPES.
						switch (
						    level) {
						case 1:
							asyncState =
							    processor.CreateBESAsync(
							        certificate,
							        xo,
							        contentTypeOID,
							        parameters,
							        SBStrUtils.
							        __Global.
							        StrToUTF8(
							            externalCrypto.
							            s()));
							break;
						case 2:
							asyncState =
							    processor.CreateEPESAsync(
							        certificate,
							        xo,
							        policyOID,
							        sbx200h2.
							        d(
							            policyHashAlgorithm),
							        policyHash,
							        policyUri,
							        policyNoticeOrganization,
							        policyNoticeNumbers,
							        policyExplicitText,
							        contentTypeOID,
							        parameters,
							        SBStrUtils.
							        __Global.
							        StrToUTF8(
							            externalCrypto.
							            s()));
							break;
						case 9:
							asyncState =
							    processor.CreateBaselineBAsync(
							        certificate,
							        xo,
							        contentTypeOID,
							        parameters,
							        SBStrUtils.
							        __Global.
							        StrToUTF8(
							            externalCrypto.
							            s()));
							break;
						case 13:
							asyncState =
							    processor.CreateExtendedBESAsync(
							        certificate,
							        xo,
							        contentTypeOID,
							        parameters,
							        SBStrUtils.
							        __Global.
							        StrToUTF8(
							            externalCrypto.
							            s()));
							break;
						case 14:
							asyncState =
							    processor.CreateExtendedEPESAsync(
							        certificate,
							        xo,
							        policyOID,
							        sbx200h2.
							        d(
							            policyHashAlgorithm),
							        policyHash,
							        policyUri,
							        policyNoticeOrganization,
							        policyNoticeNumbers,
							        policyExplicitText,
							        contentTypeOID,
							        parameters,
							        SBStrUtils.
							        __Global.
							        StrToUTF8(
							            externalCrypto.
							            s()));
							break;
						// After the level check above, only the five handled values arrive, so
						// this branch is not taken.
						default:
							sbx200hu.b(
							           ErrorUnsupportedSignatureLevel,
							           "Unsupported signature level");
							break;
						}
					} finally {
						// parameters and signatureHandler go through sbx200hu.a in finally once
						// the Create*Async call returns or throws; asyncState is saved below
						// before its own release.
						disposable = parameters;
						sbx200hu.a(ref disposable);
						parameters = (SBDCSec.TElDCParameters)
						     disposable;
						disposable = signatureHandler;
						sbx200hu.a(ref disposable);
						signatureHandler = (SBDCSec.TElDCClientPSKRequestSignatureHandler)
						     disposable;
					}

					// The state is written with DCXMLEncoding and read back through StreamReadAll
					// and UTF8ToStr; that text becomes the return value.
					System.IO.MemoryStream stateStream = new
					System.IO.MemoryStream();

					try {
						asyncState.SaveToStream(
						    stateStream,
						    SBDCXMLEnc.__Global.
						    DCXMLEncoding());
						asyncStateXml =
						    SBStrUtils.__Global.
						    UTF8ToStr(
						        SBStreams.__Global.
						        StreamReadAll(
						            stateStream));
					} finally {
						disposable = stateStream;
						sbx200hu.a(ref disposable);
						stateStream = (System.IO.MemoryStream)
						     disposable;
					}

					disposable = asyncState;
					sbx200hu.a(ref disposable);
					asyncState = (SBDC.TElDCAsyncState)disposable;
				} finally {
					disposable = processor;
					sbx200hu.a(ref disposable);
					processor = (SBCAdES.TElCAdESSignatureProcessor)
					     disposable;
				}

				// The message with the pending signature is saved like a finished one;
				// SignAsyncEnd later opens this output as its input.
				if (!sbx200hu.u(outputFile)) {
					outputData = sbx200h1.c(outputFile);
				} else if (outputStream == null) {
					outputData = new System.IO.MemoryStream();
				} else {
					outputData = outputStream;
				}

				try {
					self.a(
					    0,
					    "CAdESSigner.BeforeSaveCMSMessage.SignedCMSMessage",
					    message);
					message.Save(outputData);
				} finally {
					if (sbx200hu.u(outputFile) &&
					        outputStream == null) {
						outputBytes =
						    sbx200h1.b(outputData);
					}

					if (outputData != null &&
					        outputData != outputStream) {
						disposable = outputData;
						sbx200hu.a(
						    ref disposable);
						outputData = (System.IO.Stream)disposable;
					}
				}
			} finally {
				disposable = message;
				sbx200hu.a(ref disposable);
				message = (SBCMS.TElSignedCMSMessage)disposable;
			}
		} finally {
			if (inputData != null && inputData != inputStream) {
				disposable = inputData;
				sbx200hu.a(ref disposable);
				inputData = (System.IO.Stream)disposable;
			}

			if (detachedData != null && detachedData != dataStream) {
				disposable = detachedData;
				sbx200hu.a(ref disposable);
				detachedData = (System.IO.Stream)disposable;
			}
		}

		// asyncStateXml is reached only on the success path; any exception above propagates before
		// this line.
		return asyncStateXml;
	}

	/// <summary>
	/// Second asynchronous stage: opens the message saved by SignAsyncBegin, loads the reply XML
	/// into a TElDCAsyncState, completes the signature at signatureIndex with CompleteAsyncSign and
	/// saves the result like the other operations. Open always gets null for detached data, so
	/// dataFile, dataStream and dataBytes play no part here.
	/// </summary>
	[sbx200hr("SignAsyncEnd")]
	public void q(
	    [sbx200ht("XMLString")]
	    string
	    asyncReply)
	{
		sbx200as self = this;

		if (sbx200hu.u(inputFile) && inputStream == null &&
		        (inputBytes == null || inputBytes.Length == 0)) {
			sbx200hu.b(
			           ErrorInvalidSetting,
			           "Neither input filename nor an input stream have been provided");
		}

		if (!sbx200hu.u(inputFile) && inputStream != null) {
			sbx200hu.b(
			           ErrorInvalidSetting,
			           "Either input filename or input stream should be specified, but not both");
		}

		if (!sbx200hu.u(inputFile) && !System.IO.File.Exists(inputFile)) {
			sbx200hu.b(
			           ErrorFileNotFound,
			           "The input file does not exist");
		}

		if (!sbx200hu.u(outputFile) && outputStream != null) {
			sbx200hu.b(
			           ErrorInvalidSetting,
			           "Either output filename or output stream should be specified, but not both");
		}

		// Timestamping is refused at this stage too; the Timestamp operation, through DoUpdate,
		// can add one to the completed signature.
		if (timestampServer != null && timestampServer.Length > 0) {
			throw new sbx200m(
			    ErrorAsyncTimestamping,
			    "Asynchronous signing cannot apply timestamping on the completion stage.");
		}

		System.IO.Stream detachedData = null;
		System.IO.Stream inputData = null;

		if (!sbx200hu.u(inputFile)) {
			inputData = sbx200h1.d(inputFile);
		} else if (inputStream == null) {
			inputData = sbx200h1.b(inputBytes);
		} else {
			inputData = inputStream;
		}

		object disposable;

		try {
			System.IO.Stream outputData = null;
			SBCMS.TElCMSSignature signature = null;
			SBCMS.TElSignedCMSMessage message = null;
			message = new SBCMS.TElSignedCMSMessage();

			try {
				self.a(
				    0,
				    "CAdESSigner.BeforeOpen.SignedCMSMessage",
				    message);
				// No detached source is passed, whatever the data settings hold.
				message.Open(inputData, null, 0L, 0L);

				// make sure that the signature index is within bounds
				if (signatureIndex < 0 || signatureIndex >= message.SignatureCount) {
					sbx200hu.b(
					           ErrorInvalidSignatureIndex,
					           "Signature index is out of bounds");
				}

				int index = signatureIndex;
				signature = message[index];
				SBDC.TElDCAsyncState asyncState = new SBDC.TElDCAsyncState();

				try {
					System.IO.MemoryStream stateStream =
					    new System.IO.MemoryStream();

					try {
						byte[] replyBytes = SBStrUtils
						            .__Global.
						            StrToUTF8(
						                asyncReply);
						System.IO.MemoryStream target =
						    stateStream;
						byte[] buffer = replyBytes;
						int offset = 0;
						int count = replyBytes != null ? replyBytes.Length : 0;
						target.Write(buffer, offset, count);
						// Rewinds after writing; otherwise LoadFromStream would start at the end
						// of the MemoryStream and read nothing.
						stateStream.Position = 0;
						asyncState.
						LoadFromStream(
						    stateStream,
						    SBDCXMLEnc.__Global.
						    DCXMLEncoding());
					} finally {
						disposable = stateStream;
						sbx200hu.a(ref disposable);
						stateStream = (System.IO.MemoryStream)
						     disposable;
					}

					// Hooks are called with the message just before and just after
					// CompleteAsyncSign, under separate keys.
					self.a(
					    0,
					    "CAdESSigner.BeforeCompleteSign.SignedCMSMessage",
					    message);
					signature.CompleteAsyncSign(asyncState);
					self.a(
					    0,
					    "CAdESSigner.AfterCompleteSign.SignedCMSMessage",
					    message);
				} finally {
					disposable = asyncState;
					sbx200hu.a(ref disposable);
					asyncState = (SBDC.TElDCAsyncState)disposable;
				}

				if (!sbx200hu.u(outputFile)) {
					outputData = sbx200h1.c(outputFile);
				} else if (outputStream == null) {
					outputData = new System.IO.MemoryStream();
				} else {
					outputData = outputStream;
				}

				try {
					self.a(
					    0,
					    "CAdESSigner.BeforeSaveCMSMessage.SignedCMSMessage",
					    message);
					message.Save(outputData);
				} finally {
					if (sbx200hu.u(outputFile) &&
					        outputStream == null) {
						outputBytes =
						    sbx200h1.b(outputData);
					}

					if (outputData != null &&
					        outputData != outputStream) {
						disposable = outputData;
						sbx200hu.a(
						    ref disposable);
						outputData = (System.IO.Stream)disposable;
					}
				}
			} finally {
				disposable = message;
				sbx200hu.a(ref disposable);
				message = (SBCMS.TElSignedCMSMessage)disposable;
			}
		} finally {
			if (inputData != null && inputData != inputStream) {
				disposable = inputData;
				sbx200hu.a(ref disposable);
				inputData = (System.IO.Stream)disposable;
			}

			if (detachedData != null && detachedData != dataStream) {
				disposable = detachedData;
				sbx200hu.a(ref disposable);
				detachedData = (System.IO.Stream)disposable;
			}
		}
	}

	/// <summary>
	/// Timestamp: adds a timestamp of the given type, 1 to 7, to the signature at signatureIndex;
	/// level is passed as 0 because in mode d only the timestamp type matters.
	/// </summary>
	[sbx200hr("Timestamp")]
	public void b(
	    [
	        sbx200ht("CAdESTimestampType")
	    ]
	    int timestampType)
	{
		sbx200as self = this;
		self.DoUpdate(sbx200jc.d, 0, timestampType);
	}

	/// <summary>
	/// Countersign: with flag false, countersigns the signature at signatureIndex (mode c); with
	/// flag true, adds a new top-level signature to the existing message (mode d). Either way the
	/// input must already be a signed message.
	/// </summary>
	[sbx200hr("Countersign")]
	public void d(
	    [sbx200ht("CAdESSignatureLevel")]
	    int
	    level,
	    bool flag)
	{
		sbx200as self = this;
		sbx200jb mode;

		if (flag) {
			mode = sbx200jb.d;
		} else {
			mode = sbx200jb.c;
		}

		self.DoSign(mode, level, false);
	}

	/// <summary>
	/// CountersignExternal: same modes as Countersign, with no private key required and the hash
	/// sent through HandleRemoteSign.
	/// </summary>
	[sbx200hr("CountersignExternal")]
	public void e(
	    [sbx200ht("CAdESSignatureLevel")]
	    int
	    level,
	    bool flag)
	{
		sbx200as self = this;
		sbx200jb mode;

		if (flag) {
			mode = sbx200jb.d;
		} else {
			mode = sbx200jb.c;
		}

		self.DoSign(mode, level, true);
	}

	/// <summary>
	/// Upgrade: raises the signature at signatureIndex to level; only the eight targets accepted in
	/// DoUpdate pass.
	/// </summary>
	[sbx200hr("Upgrade")]
	public void c(
	    [sbx200ht("CAdESSignatureLevel")]
	    int
	    level)
	{
		sbx200as self = this;
		self.DoUpdate(sbx200jc.a, level, 0);
	}

	/// <summary>
	/// Archive: ArchiveBaseline when baseline is true, ArchiveExtended otherwise; both require a
	/// TSA.
	/// </summary>
	[sbx200hr("Archive")]
	public void a(bool baseline)
	{
		sbx200as self = this;

		if (baseline) {
			self.DoUpdate(sbx200jc.b, 0, 0);
		} else {
			self.DoUpdate(sbx200jc.c, 0, 0);
		}
	}

	/// <summary>
	/// Parses an async reply without any input message or other settings and returns the additional
	/// data found in it, decoded from UTF-8. It does not call SetupProcessor, so tlsInfo is not
	/// reset.
	/// </summary>
	[sbx200hr("ExtractAsyncData")]
	public string r(
	    [sbx200ht("XMLString")]
	    string
	    asyncReply)
	{
		sbx200as self = this;
		SBDC.TElDCAsyncState asyncState = new SBDC.TElDCAsyncState();

		try {
			System.IO.MemoryStream stateStream = null;
			byte[] data;

			try {
				stateStream = new System.IO.MemoryStream();
				data = SBStrUtils.__Global.StrToUTF8(asyncReply);
				System.IO.MemoryStream target = stateStream;
				byte[] buffer = data;
				int offset = 0;
				int count = data != null ? data.Length : 0;
				target.Write(buffer, offset, count);
				// Rewinds so LoadFromStream reads the reply from its first byte.
				stateStream.Position = 0;
				asyncState.LoadFromStream(
				    stateStream,
				    SBDCXMLEnc.__Global.DCXMLEncoding());
			} finally {
				object disposable = stateStream;
				sbx200hu.a(ref disposable);
				stateStream = (System.IO.MemoryStream)disposable;
			}

			self.a(
			    0,
			    "CAdESSigner.BeforeExtractAsyncData.AsyncState",
			    asyncState);
			// The hook above sees the loaded state before the data is extracted; the state still
			// goes through sbx200hu.a in the outer finally if extraction throws.
			data = SBCMS.TElCMSSignature.ExtractAdditionalDataFromAsyncState(asyncState);
			return SBStrUtils.__Global.UTF8ToStr(data);
		} finally {
			object disposable = asyncState;
			sbx200hu.a(ref disposable);
			asyncState = (SBDC.TElDCAsyncState)disposable;
		}
	}
}
