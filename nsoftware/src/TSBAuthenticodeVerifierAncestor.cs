/*
 * Verifies the Authenticode signatures of one file, given as a path, a stream or a byte buffer,
 * and exposes the results through getters. Callers set inputs and verification settings through
 * the setters, then call d(). d() checks the inputs, resets earlier results, opens the file with a
 * TElAuthenticodeManager and walks its signatures in order. For each signature it records a
 * SignatureInfo, checks the signature, its chain and any timestamp, and raises owner events that
 * may switch parts of that work off. The validator and its storages exist only inside d(): b()
 * builds them from the settings collections and c() frees them.
 */
using System;
using System.IO;

public class TSBAuthenticodeVerifierAncestor : sbx200hz
{
	/// <summary>
	/// Set only when the constructor's owner argument is an sbx200an; while null, every Fire*
	/// notification below is skipped.
	/// </summary>
	protected sbx200an owner;

	/// <summary>The checksum computed over the file.</summary>
	protected int actualChecksum;

	/// <summary>The certificates included in the signatures.</summary>
	protected sbx200t certificates;

	protected sbx200ab crls;

	protected sbx200ac ocspResponses;

	// Signature outputs
	protected int chainValidationDetails;

	protected int chainValidationResult;

	protected string validationLog;

	/// <summary>The file being processed, given as a buffer.</summary>
	protected byte[] inputBytes;

	/// <summary>The path and name of the file.</summary>
	protected string inputFile;

	/// <summary>The file being processed, given as a stream.</summary>
	protected Stream inputStream;

	/// <summary>The signature currently being processed.</summary>
	protected SignatureInfo currentSignature;

	protected int signatureValidationResult;

	/// <summary>The signatures in the file.</summary>
	protected SignatureInfoList signatures;

	protected bool opened;

	/// <summary>Overall validity.</summary>
	protected bool allSignaturesValid;

	/// <summary>The signing certificate.</summary>
	protected sbx200v signingCertificate;

	/// <summary>The checksum stored in the file.</summary>
	protected int specifiedChecksum;

	/// <summary>The timestamp certificate.</summary>
	protected sbx200v timestampCertificate;

	/// <summary>The timestamp of the current signature.</summary>
	protected sbx200ak timestampInfo;

	/// <summary>The certificates used during chain validation.</summary>
	protected sbx200t usedCertificates;

	protected DateTime validationMoment;

	protected int certValidationKind;

	protected bool certValidationFlag;

	protected int bufferSize;

	protected string tempPath;

	// Verification settings
	protected sbx200t trustedCertificates;

	protected sbx200t caCertificates;

	protected sbx200ab knownCrls;

	protected sbx200ac knownOcspResponses;

	protected sbx200t localCertificates;

	protected SBCustomCertStorage.TElMemoryCertStorage trustedStorage;

	protected SBCustomCertStorage.TElMemoryCertStorage caStorage;

	protected SBCRLStorage.TElMemoryCRLStorage crlStorage;

	protected SBOCSPStorage.TElOCSPResponseStorage ocspStorage;

	protected SBCustomCertStorage.TElMemoryCertStorage localStorage;

	/// <summary>A certificate validator component.</summary>
	protected SBCertValidator.TElX509CertificateValidator validator;

	protected sbx200ad secondSettings;

	protected sbx200ae firstSettings;

	protected sbx200af thirdSettings;

	protected sbx200h8 settingsLink;

	protected int gracePeriod;

	protected bool validatorOption;

	protected string customData;

	/// <summary>
	/// Passes the typed field through sbx200hu.a(ref object) and writes back whatever that call
	/// leaves in the reference, so any class-typed field can be released with Free(ref field).
	/// </summary>
	private static void Free<T>(ref T value) where T : class
	{
		object obj = value;
		sbx200hu.a(ref obj);
		value = (T)obj;
	}

	/// <summary>
	/// Builds the per-run validation objects. Each storage is filled from its matching settings
	/// collection, the validator is configured from certValidationKind, certValidationFlag, bg()
	/// and gracePeriod together with those storages, and it is then registered with settingsLink.
	/// </summary>
	protected void b()
	{
		try
		{
			trustedStorage = new SBCustomCertStorage.TElMemoryCertStorage(null);
			sbx200h3.a(trustedCertificates, trustedStorage, true);
			caStorage = new SBCustomCertStorage.TElMemoryCertStorage(null);
			sbx200h3.a(caCertificates, caStorage, true);
			crlStorage = new SBCRLStorage.TElMemoryCRLStorage();
			sbx200h3.a(knownCrls, crlStorage, true);
			ocspStorage = new SBOCSPStorage.TElOCSPResponseStorage();
			sbx200h3.a(knownOcspResponses, ocspStorage, true);
			localStorage = new SBCustomCertStorage.TElMemoryCertStorage(null);
			sbx200h3.a(localCertificates, localStorage, true);
			validator = new SBCertValidator.TElX509CertificateValidator();
			sbx200h2.a(validator, certValidationKind, certValidationFlag, bg(), gracePeriod, localStorage, caStorage, crlStorage, ocspStorage, trustedStorage);
			settingsLink.a(validator);
		}
		catch (Exception)
		{
			// Tears down whatever was created before the failure, then rethrows, so a partial set
			// of storages is not left behind.
			c();
			throw;
		}
	}

	/// <summary>
	/// Undoes b(): the validator is unregistered from settingsLink first, and it is freed before
	/// the storages that were handed to it. Called from d()'s finally and from a9().
	/// </summary>
	protected void c()
	{
		settingsLink.b(validator);
		Free(ref validator);
		Free(ref trustedStorage);
		Free(ref caStorage);
		Free(ref crlStorage);
		Free(ref ocspStorage);
		Free(ref localStorage);
	}

	/// <summary>Notifies about a validated chain.</summary>
	protected void a(SBRDN.TElRelativeDistinguishedName subject, int validity, int details)
	{
		// Each notification helper returns without doing anything when no owner is set.
		if (owner == null)
			return;
		owner.FireChainValidated(subject.SaveToDNString(), validity, details);
	}

	/// <summary>Notifies about a validated signature.</summary>
	protected void a(SBPKCS7Utils.TElPKCS7Issuer signer, int validity)
	{
		if (owner == null)
			return;
		owner.FireSignatureValidated(signer.Issuer.SaveToDNString(), signer.SerialNumber, signer.SubjectKeyIdentifier, validity);
	}

	/// <summary>Notifies about a validated timestamp.</summary>
	protected void a(SBPKCS7Utils.TElPKCS7Issuer signer, DateTime time, int validity)
	{
		if (owner == null)
			return;
		owner.FireTimestampValidated(signer.Issuer.SaveToDNString(), signer.SerialNumber, signer.SubjectKeyIdentifier, sbx200hu.b(time), validity, 0, 0);
	}

	/// <summary>Notifies that a signature has been found.</summary>
	protected void a(SBPKCS7Utils.TElPKCS7Issuer signer, bool certFound, ref bool validateSignature, ref bool validateChain)
	{
		if (owner == null)
			return;
		// The flags are turned into bool arrays so the owner's handler can change them. They are
		// read back afterwards; with no owner, both keep their incoming values.
		bool[] signatureFlag = sbx200hu.a(validateSignature);
		bool[] chainFlag = sbx200hu.a(validateChain);
		owner.FireSignatureFound(signer.Issuer.SaveToDNString(), signer.SerialNumber, signer.SubjectKeyIdentifier, certFound, signatureFlag, chainFlag);
		validateSignature = sbx200hu.a(signatureFlag);
		validateChain = sbx200hu.a(chainFlag);
	}

	/// <summary>Notifies that a timestamp has been found.</summary>
	protected void b(SBPKCS7Utils.TElPKCS7Issuer signer, bool certFound, ref bool validateSignature, ref bool validateChain)
	{
		if (owner == null)
			return;
		bool[] signatureFlag = sbx200hu.a(validateSignature);
		bool[] chainFlag = sbx200hu.a(validateChain);
		owner.FireTimestampFound(signer.Issuer.SaveToDNString(), signer.SerialNumber, signer.SubjectKeyIdentifier, certFound, signatureFlag, chainFlag);
		validateSignature = sbx200hu.a(signatureFlag);
		validateChain = sbx200hu.a(chainFlag);
	}

	/// <summary>
	/// Reads the named configuration values BufferSize, TempPath and GracePeriod through the
	/// formatting helpers. Any other name is handled by the base class.
	/// </summary>
	protected override string a7(string name)
	{
		string value;
		if (SBStrUtils.__Global.StringEquals(name, "BufferSize", true))
			value = f(bufferSize);
		else if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
			value = bl(tempPath);
		else if (SBStrUtils.__Global.StringEquals(name, "GracePeriod", true))
			value = f(gracePeriod);
		else
			value = base.a7(name);
		return value;
	}

	protected override void a8(string name, string value)
	{
		// BufferSize is parsed with its current value as the second argument and GracePeriod with
		// 0. Other names go to the base class.
		if (SBStrUtils.__Global.StringEquals(name, "BufferSize", true))
			bufferSize = (int)a(value, (long)bufferSize);
		else if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
			tempPath = bm(value);
		else if (SBStrUtils.__Global.StringEquals(name, "GracePeriod", true))
			gracePeriod = (int)a(value, 0L);
		else
			base.a8(name, value);
		return;
	}

	/// <summary>Constructs the object.</summary>
	public TSBAuthenticodeVerifierAncestor(object owner, object data) : base(owner, data)
	{
		// An owner of any other type is ignored, so events are not raised.
		if (owner is sbx200an)
			this.owner = (sbx200an) owner;
		actualChecksum = 0;
		certificates = new sbx200t();
		crls = new sbx200ab();
		ocspResponses = new sbx200ac();
		inputFile = "";
		inputStream = null;
		certValidationKind = 1;
		currentSignature = null;
		signatures = new SignatureInfoList();
		signatureValidationResult = 1;
		opened = false;
		allSignaturesValid = false;
		signingCertificate = null;
		specifiedChecksum = 0;
		timestampCertificate = null;
		timestampInfo = new sbx200ak();
		usedCertificates = new sbx200t();
		validationMoment = sbx200hu.f();
		gracePeriod = 0;
		// This default is passed to manager.BufferSize in d() before the file is opened.
		bufferSize = 1048576;
		tempPath = "";
		trustedCertificates = new sbx200t();
		caCertificates = new sbx200t();
		localCertificates = new sbx200t();
		knownCrls = new sbx200ab();
		knownOcspResponses = new sbx200ac();
		secondSettings = new sbx200ad();
		firstSettings = new sbx200ae();
		thirdSettings = new sbx200af();
		// settingsLink joins the three settings objects, and b() later attaches each run's
		// validator to it.
		settingsLink = new sbx200h8(firstSettings, secondSettings, thirdSettings);
		customData = "";
		sbx200id.a().h();
	}

	/// <summary>Destroys the object.</summary>
	public override void a9()
	{
		// Runtime validation objects are released first through c(), then the owned collections
		// and settings; the base class is cleaned up last.
		c();
		Free(ref timestampInfo);
		Free(ref certificates);
		Free(ref crls);
		Free(ref ocspResponses);
		Free(ref signatures);
		Free(ref signingCertificate);
		Free(ref timestampCertificate);
		Free(ref usedCertificates);
		Free(ref localCertificates);
		Free(ref caCertificates);
		Free(ref trustedCertificates);
		Free(ref knownCrls);
		Free(ref knownOcspResponses);
		Free(ref secondSettings);
		Free(ref firstSettings);
		Free(ref thirdSettings);
		Free(ref settingsLink);
		base.a9();
	}

	/// <summary>Main entry point to the component.</summary>
	public void d()
	{
		bool noInput;
		// When sbx200hu.u(inputFile) holds and no stream is set, input exists only if inputBytes
		// is non-null and non-empty; a null buffer counts as length 0.
		if (sbx200hu.u(inputFile) ? inputStream == null : false)
		{
			byte[] buffer = inputBytes;
			int length;
			if (buffer != null)
				length = buffer.Length;
			else
				length = 0;
			noInput = length == 0;
		}
		else
			noInput = false;
		if (noInput)
			sbx200hu.b(1048578, "Neither input filename nor an input stream have been provided");
		// A file name together with a stream is reported with the same code as missing input.
		if (sbx200hu.u(inputFile) ? false : inputStream != null)
			sbx200hu.b(1048578, "Either input filename or input stream should be specified, but not both");
		if (sbx200hu.u(inputFile) ? false : !File.Exists(inputFile))
			sbx200hu.b(28311553, "The input file does not exist");
		// Results from any earlier call are cleared here. allSignaturesValid starts true and is
		// only cleared by a skipped or failed signature check.
		allSignaturesValid = true;
		actualChecksum = 0;
		certificates.Clear();
		crls.Clear();
		ocspResponses.Clear();
		signatures.Clear();
		currentSignature = null;
		opened = false;
		specifiedChecksum = 0;
		usedCertificates.Clear();
		SBAuthenticode.TElAuthenticodeManager manager = null;
		int index;
		SBAuthenticode.TElAuthenticodeSignature signature;
		bool validateSignature, validateChain;
		SignatureInfo info;
		DateTime validationTime;
		Stream stream;
		SBX509.TSBCertificateValidity validity;
		int reason;
		Free(ref signingCertificate);
		Free(ref timestampCertificate);
		timestampInfo.r();
		stream = null;
		// Without a file name the source is the caller's stream, or else a stream that sbx200h1.b
		// builds over inputBytes. The finally at the end frees only the latter.
		if (sbx200hu.u(inputFile))
		{
			if (inputStream == null)
				stream = sbx200h1.b(inputBytes);
			else
				stream = inputStream;
		}
		try
		{
			manager = new SBAuthenticode.TElAuthenticodeManager();
			try
			{
				manager.BufferSize = bufferSize;
				try
				{
					// An exception from Open goes to sbx200h1.a. If that call returns, opened is
					// still false, and the checksums below are read before the early return.
					if (!sbx200hu.u(inputFile))
						opened = manager.Open(inputFile);
					else
						opened = manager.Open(stream);
				}
				catch (Exception ex)
				{
					sbx200h1.a(ex);
				}
				try
				{
					actualChecksum = (int) manager.ActualChecksum;
					specifiedChecksum = (int) manager.SpecifiedChecksum;
					// Hands the opened manager to a(int, string, object) under this name before
					// any signature is processed.
					a(0, "AuthenticodeVerifier.Manager", (object) manager);
					// Returning here still runs the outer finally blocks, so the manager is closed
					// and freed and any stream built over inputBytes is released.
					if (!opened)
						return;
					// The validator is built only once the file is open, and c() in the matching
					// finally frees it even if a signature throws.
					b();
					try
					{
						// The bounds give indices 0 to SignatureCount-1. For a count of 3: count
						// becomes 2, then 3 after the increment, so indices 0, 1 and 2 are
						// visited. For a count of 0, count is -1, so the body never runs.
						int count = manager.SignatureCount - 1;
						index = 0;
						if (index <= count)
						{
							count++;
							do
							{
								// Per-signature outputs are reset so an event raised for this
								// signature never sees the previous signature's certificates,
								// chain result or log.
								Free(ref signingCertificate);
								Free(ref timestampCertificate);
								timestampInfo.r();
								chainValidationDetails = 0;
								chainValidationResult = 3;
								validationLog = "";
								currentSignature = null;
								signatureValidationResult = 1;
								signature = manager[index];
								a(0, "AuthenticodeVerifier.Signature", (object) signature);
								// Certificates from every signature accumulate in the certificates
								// collection for the whole run.
								sbx200h3.a(signature.Certificates, certificates, false);
								validateSignature = true;
								validateChain = true;
								// The handler is told whether a signing certificate was found and
								// may clear validateSignature or validateChain for this signature.
								a(signature.Signer, !(signature.SigningCertificate == null), ref validateSignature, ref validateChain);
								info = new SignatureInfo();
								try
								{
									// If filling the record fails, it is freed before the
									// exception propagates, so only fully filled records reach the
									// list.
									info.a(signature);
								}
								catch (Exception)
								{
									Free(ref info);
									throw;
								}
								signatures.e((object) info);
								// currentSignature refers to the entry just added, so the chain
								// and timestamp values written through it later are stored in the
								// list item.
								currentSignature = signatures.a(signatures.get_Count() - 1);
								// A signature the handler chose not to validate still counts
								// against overall validity.
								if (!validateSignature)
									allSignaturesValid = false;
								else
								{
									// A result of 0 is the only value that leaves
									// allSignaturesValid set.
									signatureValidationResult = sbx200ip.a(signature.Validity);
									if (signature.SigningCertificate != null)
									{
										signingCertificate = new sbx200v();
										// The signing certificate is cloned into a new sbx200v
										// owned by this component; it is freed at the next
										// signature or run.
										signature.SigningCertificate.Clone((SBX509.TElX509Certificate) signingCertificate.bj(), false);
									}
									a(signature.Signer, signatureValidationResult);
									if (signatureValidationResult != 0)
										allSignaturesValid = false;
									// The chain is checked only when the handler left
									// validateChain set and the signature carries a signing
									// certificate.
									if (validateChain ? signature.SigningCertificate != null : false)
									{
										a(0, "AuthenticodeVerifier.BeforeSignatureChainValidate.Validator", (object) validator);
										// The validation time is chosen in this order:
										// validationMoment, unless sbx200hu.c reports it; else the
										// timestamp's signing time when the timestamp's Validity
										// is 1; else the current UTC time. With no moment set and
										// no timestamp, the chain is checked as of now.
										if (!sbx200hu.c(validationMoment))
											validationTime = validationMoment;
										else if (signature.Timestamp != null ? (int) signature.Timestamp.Validity == 1 : false)
											validationTime = signature.Timestamp.SigningTime;
										else
											validationTime = SBUtils.__Global.UTCNow();
										// validity and reason are preset before Validate, which
										// returns its results through them by reference.
										validity = SBX509.TSBCertificateValidity.cvChainUnvalidated;
										reason = 0;
										validator.Validate(signature.SigningCertificate, signature.Certificates, false, validationTime, ref validity, ref reason);
										// The converted results and the validator log are kept
										// both on the component and on the current SignatureInfo,
										// so they survive after the loop moves on.
										chainValidationResult = sbx200h2.a(validity);
										chainValidationDetails = sbx200h2.q(reason);
										validationLog = validator.InternalLogger.Log.Text;
										currentSignature.chainValidationResult = chainValidationResult;
										currentSignature.chainValidationDetails = chainValidationDetails;
										currentSignature.validationLog = validationLog;
										// Certificates the validator used are merged across all
										// signatures of the run.
										sbx200h3.a(validator.UsedCertificates, usedCertificates, false);
										a(signature.SigningCertificate.SubjectRDN, chainValidationResult, chainValidationDetails);
									}
									if (signature.Timestamp != null)
									{
										a(0, "AuthenticodeVerifier.Timestamp", (object) signature.Timestamp);
										// The flags are reset to true so the timestamp-found
										// handler decides afresh, independent of its choice for
										// the signature.
										validateSignature = true;
										validateChain = true;
										b(signature.Timestamp.Signer, !(signature.Timestamp.SigningCertificate == null), ref validateSignature, ref validateChain);
										if (validateSignature)
										{
											timestampInfo.c(sbx200h2.d(signature.Timestamp.SignatureDigestAlgorithm));
											timestampInfo.a(signature.Timestamp.SigningTime);
											// The timestamp type is stored with an offset of one,
											// so a TimestampType of 0 is stored as 1.
											timestampInfo.f((int) signature.Timestamp.TimestampType + 1);
											timestampInfo.g(sbx200ip.a(signature.Timestamp.Validity));
											timestampInfo.g(sbx200ip.a(signature.Timestamp.Validity));
											// The record's timestampTime is set only when Validity
											// is 1, the same test used for choosing the chain
											// validation time.
											if ((int) signature.Timestamp.Validity == 1)
												currentSignature.timestampTime = signature.Timestamp.SigningTime;
											if (signature.Timestamp.SigningCertificate != null)
											{
												timestampCertificate = new sbx200v();
												signature.Timestamp.SigningCertificate.Clone((SBX509.TElX509Certificate) timestampCertificate.bj(), false);
											}
											a(signature.Timestamp.Signer, signature.Timestamp.SigningTime, timestampInfo.t());
											// The timestamp certificate is validated as of the
											// timestamp's own signing time, using the signature's
											// certificate collection as extra certificates.
											if (validateChain ? signature.Timestamp.SigningCertificate != null : false)
											{
												a(0, "AuthenticodeVerifier.BeforeTimestampChainValidate.Validator", (object) validator);
												validity = SBX509.TSBCertificateValidity.cvChainUnvalidated;
												reason = 0;
												validator.Validate(signature.Timestamp.SigningCertificate, signature.Certificates, false, signature.Timestamp.SigningTime, ref validity, ref reason);
											}
										}
									}
								}
								index++;
							}
							while (index != count);
						}
					}
					finally
					{
						c();
					}
				}
				finally
				{
					manager.Close();
				}
			}
			finally
			{
				Free(ref manager);
			}
		}
		finally
		{
			// The caller's inputStream is never freed here; only a stream created from inputBytes
			// is released.
			if (stream != null ? (object) stream != (object) inputStream : false)
			{
				Free(ref stream);
				stream = null;
			}
		}
	}

	/// <summary>The checksum computed over the file.</summary>
	public int e()
	{
		int value = actualChecksum;
		return value;
	}

	public sbx200t g()
	{
		sbx200t value = trustedCertificates;
		return value;
	}

	/// <summary>The certificates included in the signatures.</summary>
	public sbx200t i()
	{
		sbx200t value = certificates;
		return value;
	}

	public int m()
	{
		int value = chainValidationDetails;
		return value;
	}

	public int n()
	{
		int value = chainValidationResult;
		return value;
	}

	public string o()
	{
		string value = validationLog;
		return value;
	}

	/// <summary>The file being processed, given as a buffer.</summary>
	public byte[] p()
	{
		byte[] value = inputBytes;
		return value;
	}

	/// <summary>The path and name of the file.</summary>
	public string q()
	{
		string value = inputFile;
		return value;
	}

	/// <summary>The file being processed, given as a stream.</summary>
	public Stream r()
	{
		Stream value = inputStream;
		return value;
	}

	public sbx200t s()
	{
		sbx200t value = caCertificates;
		return value;
	}

	public sbx200ab t()
	{
		sbx200ab value = knownCrls;
		return value;
	}

	public sbx200ac u()
	{
		sbx200ac value = knownOcspResponses;
		return value;
	}

	/// <summary>The signature currently being processed.</summary>
	public SignatureInfo v()
	{
		SignatureInfo value = currentSignature;
		return value;
	}

	/// <summary>The signatures in the file.</summary>
	public SignatureInfoList w()
	{
		SignatureInfoList value = signatures;
		return value;
	}

	public int x()
	{
		int value = signatureValidationResult;
		return value;
	}

	public bool aa()
	{
		bool value = opened;
		return value;
	}

	/// <summary>Overall validity.</summary>
	public bool ab()
	{
		bool value = allSignaturesValid;
		return value;
	}

	/// <summary>The signing certificate.</summary>
	public sbx200v ad()
	{
		sbx200v value = signingCertificate;
		return value;
	}

	/// <summary>The checksum stored in the file.</summary>
	public int ag()
	{
		int value = specifiedChecksum;
		return value;
	}

	public sbx200t an()
	{
		sbx200t value = localCertificates;
		return value;
	}

	/// <summary>The timestamp certificate.</summary>
	public sbx200v ao()
	{
		sbx200v value = timestampCertificate;
		return value;
	}

	/// <summary>A timestamp certificate is present if true.</summary>
	public bool ap()
	{
		bool value = timestampCertificate != null;
		return value;
	}

	/// <summary>The timestamp of the current signature.</summary>
	public sbx200ak aq()
	{
		sbx200ak value = timestampInfo;
		return value;
	}

	public string @as()
	{
		string value = sbx200hu.b(validationMoment);
		return value;
	}

	public sbx200ad at()
	{
		sbx200ad value = secondSettings;
		return value;
	}

	public sbx200ae au()
	{
		sbx200ae value = firstSettings;
		return value;
	}

	public sbx200af av()
	{
		sbx200af value = thirdSettings;
		return value;
	}

	public sbx200t ay()
	{
		sbx200t value = null;
		return value;
	}

	public sbx200t a6()
	{
		sbx200t value = null;
		return value;
	}

	public int a7()
	{
		int value = certValidationKind;
		return value;
	}

	public bool a8()
	{
		bool value = certValidationFlag;
		return value;
	}

	public bool ba()
	{
		bool value = validatorOption;
		return value;
	}

	/// <summary>The signing time of the current signature.</summary>
	public string bb()
	{
		string value;
		if (currentSignature != null)
			value = sbx200hu.b(currentSignature.signingTime);
		else
			value = "";
		return value;
	}

	/// <summary>The timestamp time of the current signature.</summary>
	public string bc()
	{
		string value;
		if (currentSignature != null)
			value = sbx200hu.b(currentSignature.timestampTime);
		else
			value = "";
		return value;
	}

	public sbx200ab bd()
	{
		sbx200ab value = crls;
		return value;
	}

	public sbx200ac be()
	{
		sbx200ac value = ocspResponses;
		return value;
	}

	public string bf()
	{
		string value = customData;
		return value;
	}

	/// <summary>
	/// Assigning the collection the field already holds does nothing, and null frees the field.
	/// Otherwise the field is created if needed and filled through a(value), so the field never
	/// holds the caller's object itself. The CA, CRL, OCSP and local setters below follow the same
	/// pattern.
	/// </summary>
	public void a(sbx200t value)
	{
		if (value == trustedCertificates)
			return;
		if (value == null)
		{
			Free(ref trustedCertificates);
		}
		else
		{
			if (trustedCertificates == null)
				trustedCertificates = new sbx200t();
			trustedCertificates.a(value);
		}

		return;
	}
	public void a(byte[] value)
	{
		// The buffer passes through sbx200hu.a before it is stored, and d() reads it only when no
		// file name or stream is given.
		inputBytes = sbx200hu.a(value);
		return;
	}
	public void a(string value)
	{
		inputFile = value;
		return;
	}
	public void a(Stream value)
	{
		inputStream = value;
		return;
	}
	public void b(sbx200t value)
	{
		if (value == caCertificates)
			return;
		if (value == null)
		{
			Free(ref caCertificates);
		}
		else
		{
			if (caCertificates == null)
				caCertificates = new sbx200t();
			caCertificates.a(value);
		}

		return;
	}
	public void a(sbx200ab value)
	{
		if (value == knownCrls)
			return;
		if (value == null)
		{
			Free(ref knownCrls);
		}
		else
		{
			if (knownCrls == null)
				knownCrls = new sbx200ab();
			knownCrls.a(value);
		}

		return;
	}
	public void a(sbx200ac value)
	{
		if (value == knownOcspResponses)
			return;
		if (value == null)
		{
			Free(ref knownOcspResponses);
		}
		else
		{
			if (knownOcspResponses == null)
				knownOcspResponses = new sbx200ac();
			knownOcspResponses.a(value);
		}

		return;
	}
	public void c(sbx200t value)
	{
		if (value == localCertificates)
			return;
		if (value == null)
		{
			Free(ref localCertificates);
		}
		else
		{
			if (localCertificates == null)
				localCertificates = new sbx200t();
			localCertificates.a(value);
		}

		return;
	}
	public void b(string value)
	{
		// Parsed with sbx200hu.s. When set, d() uses it as the chain validation time in place of
		// the timestamp time or the current time.
		validationMoment = sbx200hu.s(value);
		return;
	}
	public void a(int value)
	{
		// Read by b() when it configures the validator; changes take effect at the next d() call.
		certValidationKind = value;
		return;
	}
	public void a(bool value)
	{
		certValidationFlag = value;
		return;
	}
	public void b(bool value)
	{
		// Exposed through ba() and bg(); b() passes bg() to the validator configuration.
		validatorOption = value;
	}
	public void d(sbx200t value)
	{
	}
	public void c(string value)
	{
		customData = value;
		return;
	}

	public bool bg()
	{
		return ba();
	}
}
