/*
 * Adds an Authenticode signature to an input given as a file, a stream or a byte array, can
 * timestamp it through an HTTP or HTTPS server, and writes the result to a file, a stream or
 * outputBytes. Configuration sits in protected fields; the short-named setters write them and the
 * getters read them back. d runs the whole flow: it checks the inputs, opens a
 * TElAuthenticodeManager, raises the start event, can remove earlier signatures, adds the
 * signature and its chain, timestamps, then saves. For an HTTPS timestamp server, a certificate
 * validator is built from the trusted, known and extra lists for that request only. The TLS
 * callbacks record results in tlsState and let the event sink accept or refuse the server
 * certificate.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using SBAuthenticode;
using SBBaseClasses;
using SBCertificateGeneration;
using SBCertValidator;
using SBCRLStorage;
using SBCustomCertStorage;
using SBHTTPClient;
using SBHTTPSClient;
using SBHTTPTSPClient;
using SBOCSPStorage;
using SBSimpleSSL;
using SBSSLClient;
using SBStreams;
using SBStrUtils;
using SBX509;
using static SBAuthenticode.__Global;
using static SBStreams.__Global;
using static SBStrUtils.__Global;

namespace ZalreNo
{
	public partial class sbx200am : sbx200hz
	{
		/// <summary>
		/// Set only when the owner passed to the constructor is an sbx200al; otherwise it stays
		/// null, and every event raised here is skipped.
		/// </summary>
		protected sbx200al eventSink;

		protected DateTime signingTime;

		protected string hashAlgorithm;

		protected string inputFile;

		protected Stream inputStream;

		protected string outputFile;

		protected Stream outputStream;

		protected byte[] inputBytes;

		protected byte[] outputBytes;

		protected bool removeExistingSignatures;

		protected string signatureDescription;

		protected string signatureUrl;

		/// <summary>
		/// Only 1 or 2 get past the statement type setter; the constructor default is 1.
		/// </summary>
		protected int statementType;

		protected string timestampServer;

		/// <summary>
		/// Only 1 or 2 get past the timestamp type setter; 1 selects RequestLegacyTimestamp, and
		/// any other value, including the default 2, selects RequestTrustedTimestamp.
		/// </summary>
		protected int timestampType;

		/// <summary>
		/// Given to the Authenticode manager as its BufferSize; the default is 1048576 (1 MiB).
		/// </summary>
		protected int bufferSize;

		protected string tempPath;

		protected string additionalData;

		/// <summary>
		/// Holds the client chain's certificates; tlsClientChain refers either to this object or to
		/// null.
		/// </summary>
		protected sbx200t tlsClientChainStorage;

		protected sbx200t tlsClientChain;

		protected sbx200t tlsServerChain;

		/// <summary>
		/// Filled from tlsClientChain, or cleared, once the server certificate is accepted, and
		/// then set as the TLS client's ClientCertStorage.
		/// </summary>
		protected TElMemoryCertStorage tlsClientCertStorage;

		protected sbx200bi tlsState;

		protected sbx200v signingCertificate;

		/// <summary>
		/// Always the object behind signingChain; d copies from this storage, not from
		/// signingChain.
		/// </summary>
		protected sbx200t signingChainStorage;

		protected sbx200t signingChain;

		protected sbx200t extraCertificates;

		protected sbx200t knownCertificates;

		protected sbx200ab knownCrls;

		protected sbx200ac knownOcsps;

		protected sbx200t trustedCertificates;

		/// <summary>
		/// The storages from here down, together with validator, exist only between SetupValidator
		/// and CleanupValidator.
		/// </summary>
		protected TElMemoryCertStorage extraCertStorage;

		protected TElMemoryCertStorage knownCertStorage;

		protected TElMemoryCRLStorage knownCrlStorage;

		protected TElOCSPResponseStorage knownOcspStorage;

		protected TElMemoryCertStorage trustedCertStorage;

		protected TElX509CertificateValidator validator;

		protected sbx200aa auxiliarySettings;

		protected sbx200ad socketSettings;

		protected sbx200ae proxySettings;

		protected sbx200af tlsSettings;

		protected bool offlineMode;

		protected bool ignoreChainErrors;

		protected int revocationCheck;

		protected sbx200h8 validationHandler;

		/// <summary>
		/// Emptied at the start of each d call, and filled from the validator's log after an HTTPS
		/// timestamp request.
		/// </summary>
		protected string validationLog;

		protected int gracePeriod;

		/// <summary>
		/// TLS callback used by both timestamp clients. Only a TElCustomSimpleSSLClient sender is
		/// handled. The event sink gets the final say on a leaf certificate; every other
		/// certificate in the chain is marked valid here.
		/// </summary>
		protected void HandleCertificateValidate(object sender, TElX509Certificate certificate, ref TSBCertificateValidity validity, ref int reason)
		{
			if (!(sender is TElCustomSimpleSSLClient))
			{
				return;
			}
			bool valid;
			bool[] accept;
			TElCustomSimpleSSLClient client = sender as TElCustomSimpleSSLClient;
			tlsState.afp = client.ConnectionInfo.ClientAuthRequested;
			// True for a certificate with no chain or for the first certificate of its chain, so
			// only the server's leaf certificate goes to the sink.
			if (certificate.Chain != null ? certificate.Chain[0].Equals(certificate) : true)
			{
				sbx200h3.a(certificate, tlsServerChain, true);
				// The incoming validity compared against 0 seeds the accept flag that the sink
				// sees.
				valid = (int)validity == 0;
				accept = sbx200hu.a(valid);
				// accept is passed to the sink and read back afterwards, so whatever the sink
				// leaves in it decides the validity.
				if (eventSink != null)
				{
					eventSink.FireTLSCertValidate(client.RemoteHost, client.RemoteIP, accept);
				}
				if (sbx200hu.a(accept))
				{
					validity = TSBCertificateValidity.cvOk;
					// A client chain set to null through e(sbx200t) leaves the client storage
					// empty, and no client certificate is offered.
					if (tlsClientChain != null)
					{
						sbx200h3.a(tlsClientChain, tlsClientCertStorage, true);
					}
					else
					{
						tlsClientCertStorage.Clear();
					}
					client.ClientCertStorage = tlsClientCertStorage;
				}
				else
				{
					validity = TSBCertificateValidity.cvInvalid;
				}
			}
			else
			{
				validity = TSBCertificateValidity.cvOk;
			}
		}

		/// <summary>
		/// Hands each validator that the TLS client prepares to validationHandler;
		/// HandleCertValidatorFinished gives it back through validationHandler.b.
		/// </summary>
		protected void HandleCertValidatorPrepared(object sender, ref TElX509CertificateValidator certValidator, TElX509Certificate certificate)
		{
			validationHandler.a(certValidator);
		}

		/// <summary>
		/// Runs once the TLS client's validator has finished. It records the log, validity and
		/// reason in tlsState. Only when the TLS settings' av() is true and a sink exists does it
		/// let the sink override the validity.
		/// </summary>
		protected void HandleCertValidatorFinished(object sender, TElX509CertificateValidator certValidator, TElX509Certificate certificate, ref TSBCertificateValidity validity, ref int reason)
		{
			sbx200am self = this;
			if (!(sender is TElCustomSimpleSSLClient))
			{
				return;
			}
			bool[] accept;
			TElCustomSimpleSSLClient client = sender as TElCustomSimpleSSLClient;
			// Appends this validator's log text to the value that a7 reports as TLSValidationLog,
			// so logs from several validations build up until tlsState.at() is called again.
			tlsState.e(tlsState.bk() + certValidator.InternalLogger.Log.Text);
			tlsState.l(sbx200h2.a(validity));
			tlsState.m(sbx200h2.q(reason));
			tlsState.afp = client.ConnectionInfo.ClientAuthRequested;
			sbx200h3.a(certificate, tlsServerChain, true);
			if (!self.bd().av() ? false : !(eventSink == null))
			{
				if ((int)validity == 0)
				{
					accept = sbx200hu.a(true);
				}
				else
				{
					accept = sbx200hu.a(false);
				}
				eventSink.FireTLSCertValidate(client.RemoteHost, client.RemoteIP, accept);
				if (sbx200hu.a(accept))
				{
					validity = TSBCertificateValidity.cvOk;
					if (tlsClientChain != null)
					{
						sbx200h3.a(tlsClientChain, tlsClientCertStorage, true);
					}
					else
					{
						tlsClientCertStorage.Clear();
					}
					client.ClientCertStorage = tlsClientCertStorage;
				}
				else
				{
					validity = TSBCertificateValidity.cvInvalid;
				}
			}
			// Runs on every path past the sender check, matching the validationHandler.a call in
			// HandleCertValidatorPrepared.
			validationHandler.b(certValidator);
		}

		/// <summary>
		/// Returns true when there is no sink. Otherwise a cancel flag starting at false goes to
		/// FireStart, and the method returns its negation, so a sink that sets it stops d before
		/// any change is made.
		/// </summary>
		protected bool FireStartEvent(int specifiedChecksum, int actualChecksum, bool alreadySigned)
		{
			bool[] cancel;
			bool proceed;
			if (eventSink == null)
			{
				proceed = true;
			}
			else
			{
				cancel = sbx200hu.a(false);
				eventSink.FireStart(specifiedChecksum, actualChecksum, alreadySigned, cancel);
				proceed = !sbx200hu.a(cancel);
			}
			return proceed;
		}

		/// <summary>
		/// Fills in the signature's timestamp. StartTimestamp builds the request bytes for the
		/// chosen type, one of the two request methods sends them, and CompleteTimestamp takes the
		/// reply. A failure after StartTimestamp calls CancelTimestamp before the exception is
		/// rethrown.
		/// </summary>
		protected void TimestampSignature(TElAuthenticodeSignature signature)
		{
			sbx200am self = this;
			byte[] request = signature.StartTimestamp(sbx200ip.e(timestampType));
			try
			{
				if (StringStartsWith(timestampServer, "https://", true))
				{
					self.SetupValidator();
				}
				byte[] response;
				try
				{
					// Called before each request, ahead of the TLS callbacks that record into
					// tlsState.
					tlsState.at();
					if (timestampType == 1)
					{
						response = self.RequestLegacyTimestamp(request);
					}
					else
					{
						response = self.RequestTrustedTimestamp(request);
					}
				}
				finally
				{
					// Copies the log before CleanupValidator drops the validator. Cleanup also
					// runs when SetupValidator was skipped, so the fields may be null at that
					// point.
					if (validator != null)
					{
						validationLog = validator.InternalLogger.Log.Text;
					}
					self.CleanupValidator();
				}
				signature.CompleteTimestamp(response);
			}
			catch (Exception)
			{
				signature.CancelTimestamp();
				throw;
			}
		}

		/// <summary>
		/// Posts the raw timestamp request as application/octet-stream to timestampServer. The
		/// response body is collected in a memory stream that is attached as the client's
		/// OutputStream. Any status other than 200 leads to the error call with code 28311555,
		/// which carries the server's status code and reason phrase.
		/// </summary>
		protected byte[] RequestLegacyTimestamp(byte[] request)
		{
			sbx200am self = this;
			TElHTTPSClient httpClient = new TElHTTPSClient();
			MemoryStream responseStream;
			byte[] response;
			object obj;
			try
			{
				sbx200i1.a(httpClient, proxySettings, socketSettings, tlsSettings);
				// All three TLS handlers are attached, so server certificate checks during the
				// post pass through this class.
				httpClient.OnCertificateValidate += new TSBCertificateValidateEvent(HandleCertificateValidate);
				httpClient.OnCertValidatorPrepared += new TSBSSLCertValidatorPreparedEvent(HandleCertValidatorPrepared);
				httpClient.OnCertValidatorFinished += new TSBSSLCertValidatorFinishedEvent(HandleCertValidatorFinished);
				httpClient.RequestParameters.ContentType = "application/octet-stream";
				self.a(0, "AuthenticodeSigner.BeforeLegacyTimestamp.HttpClient", httpClient);
				if (validator != null)
				{
					self.a(0, "AuthenticodeSigner.BeforeLegacyTimestamp.Validator", validator);
				}
				responseStream = new MemoryStream();
				try
				{
					httpClient.OutputStream = responseStream;
					if (httpClient.Post(timestampServer, request) != 200)
					{
						sbx200hu.a(28311555, "Timestamping failed. Status: {0}. Reason: {1}", new object[] { httpClient.ServerStatusCode, httpClient.ServerReasonPhrase });
					}
					response = StreamReadAll(responseStream);
				}
				finally
				{
					// Detached before the stream goes through sbx200hu.a, so the client no longer
					// refers to it.
					httpClient.OutputStream = null;
					obj = responseStream;
					sbx200hu.a(ref obj);
					responseStream = (MemoryStream)obj;
				}
			}
			finally
			{
				obj = httpClient;
				sbx200hu.a(ref obj);
				httpClient = (TElHTTPSClient)obj;
			}
			return response;
		}

		/// <summary>
		/// Sends the request through an HTTP TSP client that uses an HTTPS client set up the same
		/// way as the legacy path. The TSP hash algorithm comes from hashAlgorithm, so it follows
		/// the signature digest. A nonzero result from Timestamp leads to error code 28311555, with
		/// the result formatted by sbx200hu.a(result, 5).
		/// </summary>
		protected byte[] RequestTrustedTimestamp(byte[] request)
		{
			sbx200am self = this;
			TElHTTPSClient httpClient;
			TElHTTPTSPClient tspClient;
			int result;
			int failureInfo = 0;
			int serverResult = 0;
			httpClient = new TElHTTPSClient();
			tspClient = new TElHTTPTSPClient();
			byte[] response = default(byte[]);
			try
			{
				sbx200i1.a(httpClient, proxySettings, socketSettings, tlsSettings);
				httpClient.OnCertificateValidate += new TSBCertificateValidateEvent(HandleCertificateValidate);
				httpClient.OnCertValidatorPrepared += new TSBSSLCertValidatorPreparedEvent(HandleCertValidatorPrepared);
				httpClient.OnCertValidatorFinished += new TSBSSLCertValidatorFinishedEvent(HandleCertValidatorFinished);
				tspClient.HTTPClient = httpClient;
				tspClient.HashAlgorithm = sbx200h2.d(hashAlgorithm);
				// RequestFormat 1 is passed to the TSP client as given.
				tspClient.RequestFormat = 1;
				tspClient.URL = timestampServer;
				self.a(0, "AuthenticodeSigner.BeforeTrustedTimestamp.HttpClient", httpClient);
				self.a(0, "AuthenticodeSigner.BeforeTrustedTimestamp.TspClient", tspClient);
				if (validator != null)
				{
					self.a(0, "AuthenticodeSigner.BeforeTrustedTimestamp.Validator", validator);
				}
				result = tspClient.Timestamp(request, ref serverResult, ref failureInfo, ref response);
				if (result != 0)
				{
					sbx200hu.a(28311555, "Timestamping failed: 0x{0}", new object[] { sbx200hu.a(result, 5) });
				}
			}
			finally
			{
				object obj = tspClient;
				sbx200hu.a(ref obj);
				tspClient = (TElHTTPTSPClient)obj;
			}
			return response;
		}

		/// <summary>
		/// Copies the extra, known, trusted, CRL and OCSP lists into fresh storages, then
		/// configures a new validator with the revocation check, ignore-chain-errors flag, offline
		/// mode and grace period. The validator is then registered with validationHandler. On any
		/// failure, whatever was built is passed to CleanupValidator before the exception is
		/// rethrown.
		/// </summary>
		protected void SetupValidator()
		{
			sbx200am self = this;
			try
			{
				extraCertStorage = new TElMemoryCertStorage((Component)null);
				sbx200h3.a(extraCertificates, extraCertStorage, true);
				knownCertStorage = new TElMemoryCertStorage((Component)null);
				sbx200h3.a(knownCertificates, knownCertStorage, true);
				knownCrlStorage = new TElMemoryCRLStorage();
				sbx200h3.a(knownCrls, knownCrlStorage, true);
				knownOcspStorage = new TElOCSPResponseStorage();
				sbx200h3.a(knownOcsps, knownOcspStorage, true);
				trustedCertStorage = new TElMemoryCertStorage((Component)null);
				sbx200h3.a(trustedCertificates, trustedCertStorage, true);
				validator = new TElX509CertificateValidator();
				// bg, bf and be return revocationCheck, ignoreChainErrors and offlineMode, in that
				// order.
				sbx200h2.a(validator, self.bg(), self.bf(), self.be(), gracePeriod, trustedCertStorage, knownCertStorage, knownCrlStorage, knownOcspStorage, extraCertStorage);
				validationHandler.a(validator);
			}
			catch (Exception)
			{
				self.CleanupValidator();
				throw;
			}
		}

		/// <summary>
		/// Unregisters the validator from validationHandler first, then passes the validator and
		/// each of the five storages through sbx200hu.a, storing back what the ref argument holds
		/// afterwards.
		/// </summary>
		protected void CleanupValidator()
		{
			validationHandler.b(validator);
			object obj = validator;
			sbx200hu.a(ref obj);
			validator = (TElX509CertificateValidator)obj;
			obj = extraCertStorage;
			sbx200hu.a(ref obj);
			extraCertStorage = (TElMemoryCertStorage)obj;
			obj = knownCertStorage;
			sbx200hu.a(ref obj);
			knownCertStorage = (TElMemoryCertStorage)obj;
			obj = knownCrlStorage;
			sbx200hu.a(ref obj);
			knownCrlStorage = (TElMemoryCRLStorage)obj;
			obj = knownOcspStorage;
			sbx200hu.a(ref obj);
			knownOcspStorage = (TElOCSPResponseStorage)obj;
			obj = trustedCertStorage;
			sbx200hu.a(ref obj);
			trustedCertStorage = (TElMemoryCertStorage)obj;
		}

		/// <summary>
		/// Reads named settings as strings. BufferSize, TempPath and GracePeriod come from fields
		/// here, and the four TLS names come from tlsState as recorded by the TLS callbacks. Any
		/// other name goes to the base class.
		/// </summary>
		protected override string a7(string name)
		{
			sbx200am self = this;
			string value;
			if (StringEqualsIgnoreCase(name, "BufferSize"))
			{
				value = self.f(bufferSize);
			}
			else if (StringEqualsIgnoreCase(name, "TempPath"))
			{
				value = self.bl(tempPath);
			}
			else if (StringEqualsIgnoreCase(name, "GracePeriod"))
			{
				value = self.f(gracePeriod);
			}
			else if (StringEquals(name, "TLSClientAuthRequested", true))
			{
				value = self.ai(tlsState.bh());
			}
			else if (StringEquals(name, "TLSValidationLog", true))
			{
				value = self.bl(tlsState.bk());
			}
			else if (StringEquals(name, "TLSChainValidationResult", true))
			{
				value = self.f(tlsState.bl());
			}
			else if (StringEquals(name, "TLSChainValidationDetails", true))
			{
				value = self.f(tlsState.bm());
			}
			else
			{
				value = base.a7(name);
			}
			return value;
		}

		/// <summary>
		/// Only BufferSize, TempPath and GracePeriod are written here. The TLS names, like any
		/// other name, go to base.a8. The second argument to self.a is the current buffer size for
		/// BufferSize and 0 for GracePeriod.
		/// </summary>
		protected override void a8(string name, string value)
		{
			sbx200am self = this;
			if (StringEqualsIgnoreCase(name, "BufferSize"))
			{
				bufferSize = (int)self.a(value, (long)bufferSize);
			}
			else if (StringEqualsIgnoreCase(name, "TempPath"))
			{
				tempPath = self.bm(value);
			}
			else if (StringEqualsIgnoreCase(name, "GracePeriod"))
			{
				gracePeriod = (int)self.a(value, 0L);
			}
			else
			{
				base.a8(name, value);
			}
		}

		/// <summary>
		/// Sets the defaults: SHA256 digest, statement type 1, timestamp type 2, a 1048576-byte
		/// buffer and revocation check 1. Both chain fields start out pointing at their own storage
		/// objects.
		/// </summary>
		public sbx200am(object owner, object state) : base(owner, state)
		{
			if (owner is sbx200al)
			{
				eventSink = (sbx200al)owner;
			}
			signingTime = sbx200hu.f();
			hashAlgorithm = "SHA256";
			inputFile = sbx200hu.h();
			inputStream = null;
			outputFile = sbx200hu.h();
			outputStream = null;
			removeExistingSignatures = false;
			signatureDescription = sbx200hu.h();
			signatureUrl = sbx200hu.h();
			statementType = 1;
			timestampServer = sbx200hu.h();
			timestampType = 2;
			bufferSize = 1048576;
			tempPath = "";
			additionalData = "";
			offlineMode = false;
			ignoreChainErrors = false;
			revocationCheck = 1;
			validationLog = "";
			gracePeriod = 0;
			tlsClientChainStorage = new sbx200t();
			tlsClientChain = tlsClientChainStorage;
			tlsServerChain = new sbx200t();
			tlsClientCertStorage = new TElMemoryCertStorage((Component)null);
			tlsState = new sbx200bi();
			signingCertificate = null;
			signingChainStorage = new sbx200t();
			signingChain = signingChainStorage;
			extraCertificates = new sbx200t();
			knownCertificates = new sbx200t();
			knownCrls = new sbx200ab();
			knownOcsps = new sbx200ac();
			trustedCertificates = new sbx200t();
			socketSettings = new sbx200ad();
			proxySettings = new sbx200ae();
			tlsSettings = new sbx200af();
			// validationHandler gets the same proxy, socket and TLS settings objects that the
			// timestamp clients use, so changes made through @as, at and au reach both.
			validationHandler = new sbx200h8(proxySettings, socketSettings, tlsSettings);
			auxiliarySettings = new sbx200aa();
			sbx200id.a().h();
		}

		/// <summary>
		/// Calls CleanupValidator first so the validator is unregistered, then passes each owned
		/// object through sbx200hu.a, and calls the base a9 last.
		/// </summary>
		public override void a9()
		{
			sbx200am self = this;
			self.CleanupValidator();
			object obj = signingCertificate;
			sbx200hu.a(ref obj);
			signingCertificate = (sbx200v)obj;
			obj = signingChainStorage;
			sbx200hu.a(ref obj);
			signingChainStorage = (sbx200t)obj;
			obj = tlsClientChainStorage;
			sbx200hu.a(ref obj);
			tlsClientChainStorage = (sbx200t)obj;
			obj = tlsServerChain;
			sbx200hu.a(ref obj);
			tlsServerChain = (sbx200t)obj;
			obj = tlsClientCertStorage;
			sbx200hu.a(ref obj);
			tlsClientCertStorage = (TElMemoryCertStorage)obj;
			obj = tlsState;
			sbx200hu.a(ref obj);
			tlsState = (sbx200bi)obj;
			obj = socketSettings;
			sbx200hu.a(ref obj);
			socketSettings = (sbx200ad)obj;
			obj = proxySettings;
			sbx200hu.a(ref obj);
			proxySettings = (sbx200ae)obj;
			obj = tlsSettings;
			sbx200hu.a(ref obj);
			tlsSettings = (sbx200af)obj;
			obj = validationHandler;
			sbx200hu.a(ref obj);
			validationHandler = (sbx200h8)obj;
			obj = auxiliarySettings;
			sbx200hu.a(ref obj);
			auxiliarySettings = (sbx200aa)obj;
			base.a9();
		}

		/// <summary>
		/// Signs the input. The checks run in order: some input is present; file and stream are not
		/// both set; the file exists; output file and stream are not both set; a signing
		/// certificate is set. With no output file or stream, the signed bytes end up in
		/// outputBytes.
		/// </summary>
		[sbx200hr("Sign")]
		public void d()
		{
			sbx200am self = this;
			bool noInput;
			// Example: when the u check on inputFile is true, inputStream is null and inputBytes
			// is null, length is 0 and noInput is true.
			if (!sbx200hu.u(inputFile) ? false : inputStream == null)
			{
				byte[] data = inputBytes;
				int length;
				if (data != null)
				{
					length = data.Length;
				}
				else
				{
					length = 0;
				}
				noInput = length == 0;
			}
			else
			{
				noInput = false;
			}
			if (noInput)
			{
				sbx200hu.b(1048578, "Neither input filename nor an input stream have been provided");
			}
			if (sbx200hu.u(inputFile) ? false : !(inputStream == null))
			{
				sbx200hu.b(1048578, "Either input filename or input stream should be specified, but not both");
			}
			if (sbx200hu.u(inputFile) ? false : !System.IO.File.Exists(inputFile))
			{
				sbx200hu.b(28311553, "The input file does not exist");
			}
			if (sbx200hu.u(outputFile) ? false : !(outputStream == null))
			{
				sbx200hu.b(1048578, "Either output filename or output stream should be specified, but not both");
			}
			if (signingCertificate == null)
			{
				sbx200hu.b(1048578, "No signing certificate is provided");
			}
			validationLog = "";
			TElAuthenticodeManager manager;
			bool alreadySigned;
			TElAuthenticodeSignature signature;
			Stream source = null;
			Stream target = null;
			// Reset before signing, so a cancelled start event or a failed run never leaves bytes
			// from an earlier call.
			outputBytes = sbx200hu.g();
			manager = new TElAuthenticodeManager();
			object obj;
			try
			{
				manager.BufferSize = bufferSize;
				// The input stream wins over inputBytes; the bytes are wrapped by sbx200h1.b only
				// when no stream is set.
				if (sbx200hu.u(inputFile))
				{
					if (inputStream == null)
					{
						source = sbx200h1.b(inputBytes);
					}
					else
					{
						source = inputStream;
					}
				}
				try
				{
					try
					{
						if (!sbx200hu.u(inputFile))
						{
							alreadySigned = manager.Open(inputFile);
						}
						else
						{
							alreadySigned = manager.Open(source);
						}
						self.a(0, "AuthenticodeSigner.AfterOpen.Manager", manager);
						// Returning here still runs both finally blocks, so the manager and any
						// wrapped source go through sbx200hu.a.
						if (!self.FireStartEvent((int)manager.SpecifiedChecksum, (int)manager.ActualChecksum, alreadySigned))
						{
							return;
						}
						// Earlier signatures are removed only when the file is already signed and
						// removeExistingSignatures is set; otherwise the new signature is added
						// next to them.
						if (!alreadySigned ? false : removeExistingSignatures)
						{
							manager.RemoveSignatures();
						}
						signature = manager.AddSignature(GetAuthenticodeDigestAlgorithm(sbx200h2.d(hashAlgorithm)), signingCertificate.bj(), sbx200ip.f(statementType), signatureDescription, signatureUrl, signingTime);
						// Copies the certificates from signingChainStorage into the signature;
						// after c(null) that storage has been cleared, so nothing is added.
						sbx200h3.a(signingChainStorage, signature.Certificates, false);
						self.a(0, "AuthenticodeSigner.AfterSign.Signature", signature);
						// A timestamp is requested only when the u check on timestampServer is
						// false.
						if (!sbx200hu.u(timestampServer))
						{
							self.TimestampSignature(signature);
							self.a(0, "AuthenticodeSigner.AfterTimestamp.Timestamp", signature.Timestamp);
						}
						self.a(0, "AuthenticodeSigner.BeforeSave.Manager", manager);
						if (!sbx200hu.u(outputFile))
						{
							manager.Save(outputFile);
						}
						else
						{
							if (outputStream == null)
							{
								// With no output file and no output stream, a memory stream is
								// used here, and its contents become outputBytes.
								target = new MemoryStream();
							}
							else
							{
								target = outputStream;
							}
							try
							{
								manager.Save(target);
								if (outputStream == null)
								{
									outputBytes = sbx200h1.b(target);
								}
							}
							finally
							{
								// Only a stream created here goes through sbx200hu.a; the caller's
								// outputStream is left alone.
								if (target != null ? !((object)target == (object)outputStream) : false)
								{
									obj = target;
									sbx200hu.a(ref obj);
									target = (Stream)obj;
								}
							}
						}
					}
					catch (Exception ex)
					{
						// Every exception from opening through saving goes to sbx200h1.a.
						sbx200h1.a(ex);
					}
				}
				finally
				{
					// The same rule as for target: a wrapper built from inputBytes goes through
					// sbx200hu.a, but the caller's inputStream does not.
					if (source != null ? !((object)source == (object)inputStream) : false)
					{
						obj = source;
						sbx200hu.a(ref obj);
						source = (Stream)obj;
						source = null;
					}
				}
			}
			finally
			{
				obj = manager;
				sbx200hu.a(ref obj);
				manager = (TElAuthenticodeManager)obj;
			}
		}

		[sbx200hr("SignExternal")]
		public void e()
		{
			sbx200hu.d();
		}

		/// <summary>
		/// Returns null, the default string, once sbx200hu.d returns.
		/// </summary>
		[sbx200hr("SignAsyncBegin")]
		public string g()
		{
			sbx200hu.d();
			string result = default(string);
			return result;
		}

		[sbx200hr("SignAsyncEnd")]
		public void a(string asyncReply)
		{
			sbx200hu.d();
		}

		/// <summary>
		/// Returns null, the default string, once sbx200hu.d returns.
		/// </summary>
		[sbx200hr("ExtractAsyncData")]
		public string b(string asyncReply)
		{
			sbx200hu.d();
			string result = default(string);
			return result;
		}

		public sbx200t i()
		{
			sbx200t result = extraCertificates;
			return result;
		}

		/// <summary>
		/// Formats signingTime through sbx200hu.b; c(string) does the reverse with sbx200hu.s.
		/// </summary>
		public string m()
		{
			string result = sbx200hu.b(signingTime);
			return result;
		}

		public string n()
		{
			string result = hashAlgorithm;
			return result;
		}

		public byte[] o()
		{
			byte[] result = inputBytes;
			return result;
		}

		public string p()
		{
			string result = inputFile;
			return result;
		}

		public Stream q()
		{
			Stream result = inputStream;
			return result;
		}

		public sbx200t r()
		{
			sbx200t result = knownCertificates;
			return result;
		}

		public sbx200ab s()
		{
			sbx200ab result = knownCrls;
			return result;
		}

		public sbx200ac t()
		{
			sbx200ac result = knownOcsps;
			return result;
		}

		public byte[] u()
		{
			byte[] result = outputBytes;
			return result;
		}

		public string v()
		{
			string result = outputFile;
			return result;
		}

		public Stream w()
		{
			Stream result = outputStream;
			return result;
		}

		public bool x()
		{
			bool result = removeExistingSignatures;
			return result;
		}

		public string aa()
		{
			string result = signatureDescription;
			return result;
		}

		public string ab()
		{
			string result = signatureUrl;
			return result;
		}

		public sbx200v ad()
		{
			sbx200v result = signingCertificate;
			return result;
		}

		/// <summary>
		/// Returns the storage object itself, which is never null, even when signingChain was set
		/// to null.
		/// </summary>
		public sbx200t ag()
		{
			sbx200t result = signingChainStorage;
			return result;
		}

		public int an()
		{
			int result = statementType;
			return result;
		}

		public string ao()
		{
			string result = timestampServer;
			return result;
		}

		public int ap()
		{
			int result = timestampType;
			return result;
		}

		public sbx200t aq()
		{
			sbx200t result = trustedCertificates;
			return result;
		}

		public sbx200ad @as()
		{
			sbx200ad result = socketSettings;
			return result;
		}

		public sbx200ae at()
		{
			sbx200ae result = proxySettings;
			return result;
		}

		public sbx200af au()
		{
			sbx200af result = tlsSettings;
			return result;
		}

		/// <summary>
		/// Can return null after e(null), unlike ag, which returns the signing chain's storage.
		/// </summary>
		public sbx200t av()
		{
			sbx200t result = tlsClientChain;
			return result;
		}

		public sbx200t ay()
		{
			sbx200t result = tlsServerChain;
			return result;
		}

		public bool a6()
		{
			bool result = offlineMode;
			return result;
		}

		public bool a7()
		{
			bool result = ignoreChainErrors;
			return result;
		}

		public int a8()
		{
			int result = revocationCheck;
			return result;
		}

		public string ba()
		{
			string result = validationLog;
			return result;
		}

		public sbx200aa bb()
		{
			sbx200aa result = auxiliarySettings;
			return result;
		}

		public string bc()
		{
			string result = additionalData;
			return result;
		}

		/// <summary>
		/// The same pattern as the other list setters. Passing the current object does nothing.
		/// Passing null sends the list through sbx200hu.a and keeps what the ref argument holds
		/// afterwards. Any other value is passed to the list's a method, and the list is recreated
		/// first if it has become null.
		/// </summary>
		public void a(sbx200t value)
		{
			if ((object)value == (object)extraCertificates)
			{
				return;
			}
			if (value == null)
			{
				object obj = extraCertificates;
				sbx200hu.a(ref obj);
				extraCertificates = (sbx200t)obj;
			}
			else
			{
				if (extraCertificates == null)
				{
					extraCertificates = new sbx200t();
				}
				extraCertificates.a(value);
			}
		}

		public void c(string value)
		{
			signingTime = sbx200hu.s(value);
		}

		/// <summary>
		/// A value for which sbx200hu.u is true restores SHA256. Any other name must map through
		/// sbx200h2.d to something other than 32767, and to a nonzero Authenticode digest
		/// algorithm, or it leads to error code 1048580. The name is then stored as given.
		/// </summary>
		public void d(string value)
		{
			if (sbx200hu.u(value))
			{
				hashAlgorithm = "SHA256";
				return;
			}
			int algorithm = sbx200h2.d(value);
			if (algorithm == 32767)
			{
				sbx200hu.b(1048580, "Unsupported hash algorithm");
			}
			if ((int)GetAuthenticodeDigestAlgorithm(algorithm) == 0)
			{
				sbx200hu.b(1048580, "Unsupported hash algorithm");
			}
			hashAlgorithm = value;
		}

		public void c(byte[] value)
		{
			inputBytes = sbx200hu.a(value);
		}

		public void e(string value)
		{
			inputFile = value;
		}

		public void a(Stream value)
		{
			inputStream = value;
		}

		public void b(sbx200t value)
		{
			if ((object)value == (object)knownCertificates)
			{
				return;
			}
			if (value == null)
			{
				object obj = knownCertificates;
				sbx200hu.a(ref obj);
				knownCertificates = (sbx200t)obj;
			}
			else
			{
				if (knownCertificates == null)
				{
					knownCertificates = new sbx200t();
				}
				knownCertificates.a(value);
			}
		}

		public void a(sbx200ab value)
		{
			if ((object)value == (object)knownCrls)
			{
				return;
			}
			if (value == null)
			{
				object obj = knownCrls;
				sbx200hu.a(ref obj);
				knownCrls = (sbx200ab)obj;
			}
			else
			{
				if (knownCrls == null)
				{
					knownCrls = new sbx200ab();
				}
				knownCrls.a(value);
			}
		}

		public void a(sbx200ac value)
		{
			if ((object)value == (object)knownOcsps)
			{
				return;
			}
			if (value == null)
			{
				object obj = knownOcsps;
				sbx200hu.a(ref obj);
				knownOcsps = (sbx200ac)obj;
			}
			else
			{
				if (knownOcsps == null)
				{
					knownOcsps = new sbx200ac();
				}
				knownOcsps.a(value);
			}
		}

		public void f(string value)
		{
			outputFile = value;
		}

		public void b(Stream value)
		{
			outputStream = value;
		}

		public void a(bool value)
		{
			removeExistingSignatures = value;
		}

		public void g(string value)
		{
			signatureDescription = value;
		}

		public void h(string value)
		{
			signatureUrl = value;
		}

		/// <summary>
		/// Stores a new sbx200v whose certificate is cloned from the argument's bj(), so later
		/// changes to the caller's object do not reach it. The previous certificate is passed
		/// through sbx200hu.a first, and null just leaves the field null.
		/// </summary>
		public void a(sbx200v value)
		{
			if ((object)signingCertificate == (object)value)
			{
				return;
			}
			object obj = signingCertificate;
			sbx200hu.a(ref obj);
			signingCertificate = (sbx200v)obj;
			if (value != null)
			{
				signingCertificate = new sbx200v();
				value.bj().Clone(signingCertificate.bj(), true);
			}
		}

		/// <summary>
		/// signingChainStorage is never replaced; a value is passed to its a method and
		/// signingChain then points at it, while null clears it and sets signingChain to null.
		/// </summary>
		public void c(sbx200t value)
		{
			if ((object)value != (object)signingChain)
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
		/// Values other than 1 or 2 lead to error code 1048580 before the field is set.
		/// </summary>
		public void a(int value)
		{
			if (value == 1 ? false : !(value == 2))
			{
				sbx200hu.b(1048580, "Cannot sign the binary with this statement type");
			}
			statementType = value;
		}

		public void i(string value)
		{
			timestampServer = value;
		}

		/// <summary>
		/// Values other than 1 or 2 lead to error code 1048580; 1 selects the legacy request path
		/// in TimestampSignature.
		/// </summary>
		public void b(int value)
		{
			if (value == 1 ? false : !(value == 2))
			{
				sbx200hu.b(1048580, "Cannot timestamp the binary with this timestamp type");
			}
			timestampType = value;
		}

		public void d(sbx200t value)
		{
			if ((object)value == (object)trustedCertificates)
			{
				return;
			}
			if (value == null)
			{
				object obj = trustedCertificates;
				sbx200hu.a(ref obj);
				trustedCertificates = (sbx200t)obj;
			}
			else
			{
				if (trustedCertificates == null)
				{
					trustedCertificates = new sbx200t();
				}
				trustedCertificates.a(value);
			}
		}

		public void b(bool value)
		{
			offlineMode = value;
		}

		public void c(bool value)
		{
			ignoreChainErrors = value;
		}

		public void c(int value)
		{
			revocationCheck = value;
		}

		/// <summary>
		/// Works like the signing chain setter. After null, HandleCertificateValidate clears the
		/// TLS client storage, so no client certificate is offered.
		/// </summary>
		public void e(sbx200t value)
		{
			if ((object)value != (object)tlsClientChain)
			{
				if (value != null)
				{
					tlsClientChainStorage.a(value);
					tlsClientChain = tlsClientChainStorage;
				}
				else
				{
					tlsClientChainStorage.Clear();
					tlsClientChain = null;
				}
			}
		}

		public void j(string value)
		{
			additionalData = value;
		}

		/// <summary>
		/// Returns tlsSettings; HandleCertValidatorFinished checks its av() before asking the event
		/// sink.
		/// </summary>
		[SpecialName]
		public sbx200af bd()
		{
			sbx200am self = this;
			return self.au();
		}

		[SpecialName]
		public bool be()
		{
			sbx200am self = this;
			return self.a6();
		}

		[SpecialName]
		public bool bf()
		{
			sbx200am self = this;
			return self.a7();
		}

		/// <summary>
		/// Returns revocationCheck; SetupValidator passes it to the validator setup first, ahead of
		/// bf and be.
		/// </summary>
		[SpecialName]
		public int bg()
		{
			sbx200am self = this;
			return self.a8();
		}
	}
}
