/*
 * Wraps a KMIP client, an HTTP transport and a message encoder into one component that generates,
 * registers, lists, removes and uses keys and certificates on a key management server. Every
 * public operation follows the same sequence: PrepareTransport checks the connection settings and
 * builds a fresh encoder, BeginRequest opens a request with the protocol version and a password
 * credential, client calls queue batch items, and SendRequest encodes and posts them. Responses
 * come back through the transport's OnGetResponse event, are decoded with the same encoder and
 * handed to the client, whose completion events are bound to the Handle* methods in the
 * constructor. Those handlers leave results in shared fields (lastError, resultIds, resultData,
 * correlationValue, verificationStatus, objectState, objects), which the calling operation reads
 * right after SendRequest returns.
 */
using System;

using SBBaseClasses;

using SBCryptoProv;

using SBKMIPAttributes;

using SBKMIPClient;

using SBKMIPCommon;

using SBKMIPEncodingCommon;

using SBKMIPMessage;

using SBKMIPMessageEncoding;

using SBKMIPMessageJSONEncoding;

using SBKMIPMessageXMLEncoding;

using SBKMIPOperations;

using SBKMIPTransports;

using SBPublicKeyCrypto;

using SBRDN;

using SBStreams;

using SBStrUtils;

using SBStringList;

using SBSymmetricCrypto;

using SBUtils;

using SBX509;

using System.IO;

namespace ssdotnet.SBSDKDemo


{
	/// <summary>
	/// Component for working with key management services using the KMIP protocol
	/// </summary>
	[sbx200hn("KMIPClient", 4866, "")]
	public class KMIPClient : sbx200hz
	{
		// Fields
		protected sbx200b7 owner;
		/// <summary>
		/// Builds the request batches and raises the completion events bound in the constructor;
		/// BeginRequest, the operation's own client calls and SendRequest must run on it in that
		/// order.
		/// </summary>
		protected TElKMIPClient client;
		/// <summary>
		/// Posts encoded requests; its Host and Port are copied from host and port on every
		/// PrepareTransport, so changes to those fields take effect on the next operation.
		/// </summary>
		protected TElKMIPHTTPTransport transport;
		/// <summary>
		/// Recreated by every PrepareTransport from encoderType and used both to encode requests in
		/// SendRequest and to decode responses in HandleGetResponse, so both directions of one
		/// operation share a single wire format.
		/// </summary>
		protected TElKMIPEncoder encoder;
		/// <summary>
		/// Server address, localhost by default, checked by PrepareTransport before each request.
		/// </summary>
		protected string host;
		/// <summary>
		/// Server port, 5696 by default, the registered KMIP port; PrepareTransport refuses values
		/// of zero or below.
		/// </summary>
		protected int port;
		/// <summary>
		/// userName and password go into every request as a password credential built by
		/// BeginRequest; PrepareTransport checks userName, not password.
		/// </summary>
		protected string userName;
		protected string password;
		/// <summary>
		/// Selects the encoder: 1 gives XML, 2 gives JSON and anything else, including the default
		/// 0, gives TTLV; SetEncoderType stores only values from 0 to 2.
		/// </summary>
		protected int encoderType;
		/// <summary>
		/// inputFile and inputStream are alternatives: every operation that reads input rejects the
		/// case where both or neither are given, and a named file must exist.
		/// </summary>
		protected string inputFile;
		/// <summary>
		/// Source of the signed data for Verify, under the same one-of-two rule against dataStream
		/// as the input pair.
		/// </summary>
		protected string dataFile;
		/// <summary>
		/// Destination of the Sign, Encrypt and Decrypt results, again with exactly one of
		/// outputFile and outputStream allowed.
		/// </summary>
		protected string outputFile;
		protected Stream inputStream;
		protected Stream dataStream;
		protected Stream outputStream;
		/// <summary>
		/// Copy of a certificate used by AddPinned and GenerateCertFromPinned; SetPinnedCertificate
		/// stores a new object rather than the caller's reference.
		/// </summary>
		protected sbx200v pinnedCertificate;
		/// <summary>
		/// Copy of a certificate request, required by GenerateCertFromRequest.
		/// </summary>
		protected sbx200az pinnedRequest;
		/// <summary>
		/// Shared error channel: SendRequest sets it to an empty string first, and SendRequest or
		/// any failed response handler then writes a message into it; every operation inspects it
		/// after each request.
		/// </summary>
		protected string lastError;
		/// <summary>
		/// Identifiers from the latest create, register, certify or locate response; after a key
		/// pair is created, index 0 holds the private key id and index 1 the public key id.
		/// </summary>
		protected string[] resultIds;
		/// <summary>
		/// Output bytes of the latest encrypt, decrypt or sign response; each response replaces it
		/// rather than adding to it.
		/// </summary>
		protected byte[] resultData;
		/// <summary>
		/// Value copied from each encrypt, decrypt or sign response and sent back with the next
		/// chunk, which links the parts of a chunked operation; emptied before the first chunk.
		/// </summary>
		protected byte[] correlationValue;
		/// <summary>
		/// Outcome of Verify: 0 after a response with validity indicator 1, 2 after indicator 2, 4
		/// for any other indicator or a failed response, and 1 while no verify response has been
		/// handled.
		/// </summary>
		protected int verificationStatus;
		/// <summary>
		/// Entries built by HandleGetAttributesCompleted during GetList; GetList clears it at the
		/// start of each call.
		/// </summary>
		protected sbx200b9 objects;
		/// <summary>
		/// objectState and hasDeactivationDate come from the latest GetAttributes response; Remove
		/// uses them to decide whether to set a deactivation date and whether to add or modify it.
		/// </summary>
		protected int objectState;
		protected bool hasDeactivationDate;
		/// <summary>
		/// True only while GetList sends its attribute batch, so GetAttributes responses from
		/// Remove never add entries to objects.
		/// </summary>
		protected bool collectingObjects;
		/// <summary>
		/// Protocol version written into every request header by BeginRequest; 1.3 by default.
		/// </summary>
		protected int majorProtocolVersion;
		protected int minorProtocolVersion;
		/// <summary>
		/// Paging values passed unchanged to every Locate call; both default to 0.
		/// </summary>
		protected int maximumItems;
		protected int offsetItems;
		/// <summary>
		/// Hash name used by Sign and Verify, SHA1 by default.
		/// </summary>
		protected string hashAlgorithm;
		/// <summary>
		/// Passed unchanged with every Encrypt or Decrypt chunk; SetIVCounterNonce stores a clone
		/// of the caller's array.
		/// </summary>
		protected byte[] ivCounterNonce;
		/// <summary>
		/// Optional symmetric cipher settings; Encrypt and Decrypt put each into the cryptographic
		/// parameters only behind its own guard, and tagLength only when it is above 0.
		/// </summary>
		protected string blockCipherMode;
		protected string paddingMethod;
		protected int tagLength;
		/// <summary>
		/// Records that SetRandomIV has been called, so RandomIV is sent by Encrypt and Decrypt
		/// only after an explicit setting, even when the chosen value is false.
		/// </summary>
		protected bool randomIVSet;
		protected bool randomIV;
		/// <summary>
		/// Curve name used for the domain parameters of generated keys and, in AddKey, applied to
		/// the EC key material before loading; ignored whenever sbx200i2.a returns -1 for it.
		/// </summary>
		protected string curve;
		/// <summary>
		/// Chunk size for Sign, Encrypt and Decrypt; 0 or less sends the whole input in one
		/// request.
		/// </summary>
		protected int blockSize;
		protected string tempPath;
		/// <summary>
		/// Network settings objects applied to the transport's HTTP client by PrepareTransport on
		/// each operation, so edits made through the Get*Settings accessors between operations are
		/// picked up.
		/// </summary>
		protected sbx200ad proxySettings;
		protected sbx200ae socketSettings;
		protected sbx200af tlsSettings;
		protected sbx200aa runtimeSettings;

		// Methods
		protected void PrepareTransport()
		{
			// Runs at the start of every public operation: it checks host, port and user name,
			// copies host, port and the socket, proxy and TLS settings to the transport, then
			// replaces the encoder so a change to encoderType applies to the next request.
			if (sbx200hu.u(host))
			{
				sbx200hu.b(0x100002, "No host name or address provided");
			}
			if (port <= 0)
			{
				sbx200hu.b(0x100002, "Invalid port");
			}
			if (sbx200hu.u(userName))
			{
				sbx200hu.b(0x100002, "The user name is empty");
			}
			transport.Host = host;
			transport.Port = port;
			sbx200i1.a(transport.HTTPClient, socketSettings, proxySettings, tlsSettings);
			// An encoder left from the previous operation goes through the same sbx200hu.a
			// ref-call pattern used for every temporary object in this class before a new one is
			// built.
			if (encoder != null)
			{
				object temp = encoder;
				sbx200hu.a(ref temp);
				encoder = (TElKMIPEncoder) temp;
			}
			// Example: encoderType 2 builds a JSON encoder, while the default 0 falls to the final
			// branch and builds a TTLV encoder.
			if (encoderType == 1)
			{
				encoder = new TElKMIPXMLEncoder();
			}
			else if (encoderType == 2)
			{
				encoder = new TElKMIPJSONEncoder();
			}
			else
			{
				encoder = new TElKMIPTTLVEncoder();
			}
		}

		protected void BeginRequest()
		{
			// Starts a new batch with the configured protocol version and attaches a credential
			// from userName and password; each request needs this call first, so the chunk loops
			// and multi-step operations call it once per request.
			client.InitRequest(majorProtocolVersion, minorProtocolVersion, false, false, 2, false);
			TElKMIPPasswordCredential auth = new TElKMIPPasswordCredential(userName, password);
			try
			{
				client.AddAuthentication(auth);
			}
			finally
			{
				// The credential object is passed through sbx200hu.a after AddAuthentication,
				// whether that call succeeds or not.
				object temp = auth;
				sbx200hu.a(ref temp);
				auth = (TElKMIPPasswordCredential) temp;
			}
		}

		protected void SendRequest()
		{
			// Turns the queued batch into a message, encodes it and posts it, with results
			// delivered through HandleGetResponse. lastError is set to an empty string first so a
			// message from an earlier request cannot be mistaken for a failure of this one.
			lastError = "";
			TElKMIPRequestMessage message = null;
			TElKMIPNode output = new TElKMIPNode();
			MemoryStream ms = new MemoryStream();
			try
			{
				int statusCode;
				message = new TElKMIPRequestMessage();
				try
				{
					// CompleteRequest fills the message from the items queued since BeginRequest;
					// SaveToNode copies it into the node tree the encoder works on.
					client.CompleteRequest(ref message);
					message.SaveToNode(output);
				}
				finally
				{
					object temp = message;
					sbx200hu.a(ref temp);
					message = (TElKMIPRequestMessage) temp;
				}
				// The encoded bytes land in ms, which the error text below also reads when the
				// status is not 200.
				encoder.Encode(output, ms);
				// Any HTTP status other than 200 counts as failure; the stored message includes
				// the code and the bytes read from ms.
				if ((statusCode = transport.PerformRequest(ms)) != 200)
				{
					lastError = "Invalid request message (StatusCode: " + sbx200hu.a(statusCode) + "): " + SBUtils.__Global.StringOfBytes(SBStreams.__Global.StreamReadAll(ms));
				}
			}
			catch (Exception exception)
			{
				// Exceptions from building, encoding or posting end up in lastError instead of
				// propagating, so callers learn of them only by checking lastError.
				lastError = exception.Message;
			}
			finally
			{
				// The node tree and the memory stream both go through sbx200hu.a on every path,
				// success or failure.
				object temp = output;
				sbx200hu.a(ref temp);
				output = (TElKMIPNode) temp;
				temp = ms;
				sbx200hu.a(ref temp);
				ms = (MemoryStream) temp;
			}
		}

		protected string GetResultMessage(TElKMIPResponseBatchItem item)
		{
			// Gives the text stored in lastError for a failed batch item: the server's
			// ResultMessage, or a value derived from ResultReason when the sbx200hu.u check on
			// that message holds.
			string resultMessage = item.ResultMessage;
			if (sbx200hu.u(resultMessage))
			{
				resultMessage = sbx200hu.a(item.ResultReason);
			}
			return resultMessage;
		}

		protected void LocateObjects(int objectType)
		{
			// Sends one Locate request for a single type flag passed by GetList; the matching ids
			// arrive in resultIds through HandleLocateCompleted. Flags 1 and 2 keep their value as
			// object type codes, flag 4 asks for type 3 and flag 8 for type 4.
			BeginRequest();
			TElKMIPAttributesList attrs = new TElKMIPAttributesList();
			try
			{
				// Example: GetList passing 8 reaches the case that adds object type 4, the same
				// code RegisterObject uses for private keys in this class.
				switch (objectType)
				{
					case 1:
					{
						attrs.AddObjectType(1);
						client.Locate(attrs, maximumItems, offsetItems, 1, 0, null);
						break;
					}
					case 2:
					{
						attrs.AddObjectType(2);
						client.Locate(attrs, maximumItems, offsetItems, 1, 0, null);
						break;
					}
					case 4:
					{
						attrs.AddObjectType(3);
						client.Locate(attrs, maximumItems, offsetItems, 1, 0, null);
						break;
					}
					case 8:
					{
						attrs.AddObjectType(4);
						client.Locate(attrs, maximumItems, offsetItems, 1, 0, null);
						break;
					}
					default:
					{
						// Any other value, including the 0 GetList passes when no flags are set,
						// locates without an attribute filter.
						client.Locate(null, maximumItems, offsetItems, 1, 0, null);
						break;
					}
				}
				SendRequest();
			}
			finally
			{
				object temp = attrs;
				sbx200hu.a(ref temp);
				attrs = (TElKMIPAttributesList) temp;
			}
		}

		protected string RegisterCertificate(TElX509Certificate certificate, bool addPrivateKey, string objectId)
		{
			TElKMIPObject kmipObject;
			TElKMIPTemplateAttribute attrs;
			byte[] certData = null;
			// Registers a certificate and its key material as up to three linked objects: private
			// key, then public key linked to it, then certificate linked to the public key. Each
			// is its own request; when a later one fails, objects already registered are removed
			// with Remove before lastError goes to sbx200hu.b.
			PrepareTransport();
			int certSize;
			string privateKeyId = "";
			string publicKeyId = "";
			object temp;
			// Skipped when the caller does not ask for the private key or the key material does
			// not report a secret key, leaving privateKeyId as the empty string it starts with.
			if (addPrivateKey && certificate.KeyMaterial.SecretKey)
			{
				kmipObject = new TElKMIPPrivateKeyObject();
				try
				{
					TElKMIPPrivateKeyObject privateKey = (TElKMIPPrivateKeyObject) kmipObject;
					privateKey.KeyBlock.CryptographicAlgorithm = SBKMIPCommon.__Global.KMIPPublicKeyAlgorithm(certificate.KeyMaterial.Algorithm);
					privateKey.KeyBlock.CryptographicLength = certificate.KeyMaterial.Bits;
					// DSA and DH keys are sent as transparent values built from their numeric
					// parameters, each with its own format code; all other algorithms are sent as
					// the plaintext blob from SaveSecret.
					if (certificate.KeyMaterial is SBPublicKeyCrypto.TElDSAKeyMaterial)
					{
						SBPublicKeyCrypto.TElDSAKeyMaterial dsaKey = (SBPublicKeyCrypto.TElDSAKeyMaterial) certificate.KeyMaterial;
						privateKey.KeyBlock.KeyFormatType = 8;
						privateKey.KeyBlock.KeyValue = new TElKMIPTransparentDSAPrivateKeyValue(dsaKey.P, dsaKey.Q, dsaKey.G, dsaKey.X);
					}
					else if (certificate.KeyMaterial is SBPublicKeyCrypto.TElDHKeyMaterial)
					{
						SBPublicKeyCrypto.TElDHKeyMaterial dhKey = (SBPublicKeyCrypto.TElDHKeyMaterial) certificate.KeyMaterial;
						privateKey.KeyBlock.KeyFormatType = 12;
						privateKey.KeyBlock.KeyValue = new TElKMIPTransparentDHPrivateKeyValue(dhKey.P, dhKey.G, dhKey.X);
					}
					else
					{
						privateKey.KeyBlock.KeyFormatType = 1;
						privateKey.KeyBlock.KeyValue = new TElKMIPPlaintextKeyValue(certificate.KeyMaterial.SaveSecret());
					}
					// EC material is neither DSA nor DH, so it went through the plaintext branch
					// above and the cast to TElKMIPPlaintextKeyValue holds; the curve is attached
					// to that value as domain parameters.
					if (certificate.KeyMaterial is SBPublicKeyCrypto.TElECKeyMaterial)
					{
						((TElKMIPPlaintextKeyValue) privateKey.KeyBlock.KeyValue).Attributes.AddCryptographicDomainParameters(0, SBKMIPCommon.__Global.KMIPEllipticCurve(((SBPublicKeyCrypto.TElECKeyMaterial) certificate.KeyMaterial).Curve));
					}
					BeginRequest();
					attrs = new TElKMIPTemplateAttribute();
					try
					{
						// The same fixed usage mask as GenerateKey and AddKey; the ID attribute
						// carries objectId, the same attribute GetList later requests for each
						// object.
						attrs.AddCryptographicUsageMask(0x38f);
						attrs.AddCommonAttribute(SBUtils.__Global.StringOfBytes(SBCryptoProv.__Global.SB_OBJPROP_ID), objectId);
						// Object type 4 marks the private key; its new id comes back in
						// resultIds[0] through HandleRegisterCompleted.
						client.RegisterObject(4, kmipObject, attrs, null);
						SendRequest();
					}
					finally
					{
						temp = attrs;
						sbx200hu.a(ref temp);
						attrs = (TElKMIPTemplateAttribute) temp;
					}
				}
				finally
				{
					temp = kmipObject;
					sbx200hu.a(ref temp);
					kmipObject = (TElKMIPObject) temp;
				}
				// resultIds is read only on the branch where the lastError check holds; on the
				// other branch lastError goes to sbx200hu.b with the code this class uses for
				// every server-side failure.
				if (sbx200hu.u(lastError))
				{
					privateKeyId = resultIds[0];
				}
				else
				{
					sbx200hu.b(0x1400001, lastError);
				}
			}
			// Runs whenever the key material reports a public key, whether or not the private key
			// step ran.
			if (certificate.KeyMaterial.PublicKey)
			{
				kmipObject = new TElKMIPPublicKeyObject();
				try
				{
					TElKMIPPublicKeyObject publicKey = (TElKMIPPublicKeyObject) kmipObject;
					publicKey.KeyBlock.CryptographicAlgorithm = SBKMIPCommon.__Global.KMIPPublicKeyAlgorithm(certificate.KeyMaterial.Algorithm);
					publicKey.KeyBlock.CryptographicLength = certificate.KeyMaterial.Bits;
					if (certificate.KeyMaterial is SBPublicKeyCrypto.TElDSAKeyMaterial)
					{
						SBPublicKeyCrypto.TElDSAKeyMaterial dsaKey = (SBPublicKeyCrypto.TElDSAKeyMaterial) certificate.KeyMaterial;
						publicKey.KeyBlock.KeyFormatType = 9;
						publicKey.KeyBlock.KeyValue = new TElKMIPTransparentDSAPublicKeyValue(dsaKey.P, dsaKey.Q, dsaKey.G, dsaKey.Y);
					}
					else if (certificate.KeyMaterial is SBPublicKeyCrypto.TElDHKeyMaterial)
					{
						SBPublicKeyCrypto.TElDHKeyMaterial dhKey = (SBPublicKeyCrypto.TElDHKeyMaterial) certificate.KeyMaterial;
						publicKey.KeyBlock.KeyFormatType = 13;
						publicKey.KeyBlock.KeyValue = new TElKMIPTransparentDHPublicKeyValue(dhKey.P, dhKey.G, dhKey.Y);
					}
					else
					{
						publicKey.KeyBlock.KeyFormatType = 1;
						publicKey.KeyBlock.KeyValue = new TElKMIPPlaintextKeyValue(certificate.KeyMaterial.SavePublic());
					}
					if (certificate.KeyMaterial is SBPublicKeyCrypto.TElECKeyMaterial)
					{
						((TElKMIPPlaintextKeyValue) publicKey.KeyBlock.KeyValue).Attributes.AddCryptographicDomainParameters(0, SBKMIPCommon.__Global.KMIPEllipticCurve(((SBPublicKeyCrypto.TElECKeyMaterial) certificate.KeyMaterial).Curve));
					}
					BeginRequest();
					attrs = new TElKMIPTemplateAttribute();
					try
					{
						attrs.AddCryptographicUsageMask(0x38f);
						attrs.AddCommonAttribute(SBUtils.__Global.StringOfBytes(SBCryptoProv.__Global.SB_OBJPROP_ID), objectId);
						// The link to the private key is added only when the private key step
						// assigned privateKeyId, so a certificate registered without its private
						// key gets a public key with no link.
						if (!sbx200hu.u(privateKeyId))
						{
							attrs.AddLink(259, privateKeyId, 0);
						}
						// Object type 3 marks the public key.
						client.RegisterObject(3, kmipObject, attrs, null);
						SendRequest();
					}
					finally
					{
						temp = attrs;
						sbx200hu.a(ref temp);
						attrs = (TElKMIPTemplateAttribute) temp;
					}
				}
				finally
				{
					temp = kmipObject;
					sbx200hu.a(ref temp);
					kmipObject = (TElKMIPObject) temp;
				}
				if (sbx200hu.u(lastError))
				{
					publicKeyId = resultIds[0];
				}
				else
				{
					// On failure the private key registered just before is removed, so the server
					// is not left holding half of the pair.
					if (!sbx200hu.u(privateKeyId))
					{
						Remove(privateKeyId);
					}
					sbx200hu.b(0x1400001, lastError);
				}
			}
			// The certificate request is sent even when neither key step ran; in that case no
			// links are added.
			BeginRequest();
			certSize = 0;
			// SaveToBuffer is called twice with certSize carried over: the first call starts from
			// 0, the second reuses the size the first left there, and certData is replaced through
			// sbx200hu.a after each call.
			certificate.SaveToBuffer(ref certData, ref certSize);
			certData = sbx200hu.a(certData, certSize);
			certificate.SaveToBuffer(ref certData, ref certSize);
			certData = sbx200hu.a(certData, certSize);
			kmipObject = new TElKMIPCertificateObject(1, certData);
			string result = null;
			try
			{
				attrs = new TElKMIPTemplateAttribute();
				try
				{
					// Unlike the keys' fixed mask, the certificate's usage mask is derived from
					// the certificate itself.
					attrs.AddCryptographicUsageMask(SBKMIPCommon.__Global.GetCertificateKeyUsage(certificate));
					attrs.AddCommonAttribute(SBUtils.__Global.StringOfBytes(SBCryptoProv.__Global.SB_OBJPROP_ID), objectId);
					if (!sbx200hu.u(publicKeyId))
					{
						// Links the certificate to its public key; when a private key was
						// registered too, an AddAttribute item in the same batch links the private
						// key to the public key, so both items go out in one request.
						attrs.AddLink(258, publicKeyId, 0);
						if (!sbx200hu.u(privateKeyId))
						{
							client.AddAttribute(new TElKMIPLinkAttribute(258, publicKeyId, 0), privateKeyId, null);
						}
					}
					// Object type 1 marks the certificate; its id becomes the method's result.
					client.RegisterObject(1, kmipObject, attrs, null);
					SendRequest();
				}
				finally
				{
					temp = attrs;
					sbx200hu.a(ref temp);
					attrs = (TElKMIPTemplateAttribute) temp;
				}
				if (sbx200hu.u(lastError))
				{
					result = resultIds[0];
				}
				else
				{
					// Both keys registered above are removed on failure, the private key first,
					// then the public key.
					if (!sbx200hu.u(privateKeyId))
					{
						Remove(privateKeyId);
					}
					if (!sbx200hu.u(publicKeyId))
					{
						Remove(publicKeyId);
					}
					sbx200hu.b(0x1400001, lastError);
				}
			}
			finally
			{
				temp = kmipObject;
				sbx200hu.a(ref temp);
				kmipObject = (TElKMIPObject) temp;
			}
			return result;
		}

		protected string CreateCertificate(string keyId, string keyAlgorithm, string hashAlgorithmName, int strength, byte[] subject, string objectId, int keyUsage)
		{
			string privateKeyId = null;
			string uniqueIdentifier = null;
			// Shared by GenerateCert and GenerateCertFromPinned: unless keyId is given, it has the
			// server create a key pair, then sends a Certify request for the public key with the
			// requested subject, hash and length. If certification fails and the pair was created
			// here, both new keys are removed.
			if (sbx200i2.f(keyAlgorithm) == -1)
			{
				sbx200hu.b(0x1400003, "Unsupported key algorithm");
			}
			// With keyId given, it is taken as the key to certify, and this method neither creates
			// nor removes any key.
			if (sbx200hu.u(keyId))
			{
				PrepareTransport();
				BeginRequest();
				TElKMIPTemplateAttribute attrs = new TElKMIPTemplateAttribute();
				try
				{
					attrs.AddCryptographicUsageMask(0x38f);
					attrs.AddCommonAttribute(SBUtils.__Global.StringOfBytes(SBCryptoProv.__Global.SB_OBJPROP_ID), objectId);
					if (sbx200i2.f(keyAlgorithm) != -1)
					{
						attrs.AddCryptographicAlgorithm(sbx200i2.f(keyAlgorithm));
					}
					else
					{
						attrs.AddCryptographicAlgorithm(sbx200i2.e(keyAlgorithm));
					}
					// The curve applies only when sbx200i2.a gives an id other than -1, and
					// strength is added only when positive, so 0 sends no length attribute.
					int curveId = sbx200i2.a(curve);
					if (curveId != -1)
					{
						attrs.AddCryptographicDomainParameters(0, curveId);
					}
					if (strength > 0)
					{
						attrs.AddCryptographicLength(strength);
					}
					client.CreateKeyPair(attrs, null, null, null);
					SendRequest();
				}
				finally
				{
					object temp = attrs;
					sbx200hu.a(ref temp);
					attrs = (TElKMIPTemplateAttribute) temp;
				}
				if (sbx200hu.u(lastError))
				{
					// HandleCreateKeyPairCompleted puts the private key id at index 0 and the
					// public key id at index 1; the public key is the one certified below.
					privateKeyId = resultIds[0];
					uniqueIdentifier = resultIds[1];
				}
				else
				{
					sbx200hu.b(0x1400001, lastError);
				}
			}
			else
			{
				uniqueIdentifier = keyId;
			}
			// PrepareTransport and BeginRequest run again because the certify step is a separate
			// request.
			PrepareTransport();
			BeginRequest();
			TElKMIPTemplateAttribute attrs2 = new TElKMIPTemplateAttribute();
			try
			{
				// keyUsage comes from the caller: GenerateCert passes the value obtained for a
				// null certificate, GenerateCertFromPinned the value derived from the pinned
				// certificate.
				attrs2.AddCryptographicUsageMask(keyUsage);
				attrs2.AddCryptographicAlgorithm(sbx200i2.f(keyAlgorithm));
				// A parameters attribute carrying the hashing algorithm is added only when
				// sbx200i2.d gives a value other than -1 for the hash name.
				if (sbx200i2.d(hashAlgorithmName) != -1)
				{
					TElKMIPCryptographicParametersAttribute attr = new TElKMIPCryptographicParametersAttribute();
					try
					{
						attr.HashingAlgorithm = sbx200i2.d(hashAlgorithmName);
						attrs2.Add(attr);
					}
					finally
					{
						object temp = attr;
						sbx200hu.a(ref temp);
						attr = (TElKMIPCryptographicParametersAttribute) temp;
					}
				}
				if (strength > 0)
				{
					attrs2.AddCryptographicLength(strength);
				}
				// subject holds the encoded distinguished name produced by the callers through
				// SaveToBuffer.
				attrs2.AddX509CertificateSubject(subject);
				client.Certify(uniqueIdentifier, attrs2, (TElKMIPMessageExtension) null);
				SendRequest();
			}
			finally
			{
				object temp = attrs2;
				sbx200hu.a(ref temp);
				attrs2 = (TElKMIPTemplateAttribute) temp;
			}
			string result = null;
			if (sbx200hu.u(lastError))
			{
				result = resultIds[0];
			}
			else
			{
				// lastError is copied before the removals, because each Remove sends requests of
				// its own and its SendRequest overwrites lastError.
				string error = lastError;
				// Removal happens only when this call created the key pair; a key supplied by the
				// caller is left on the server.
				if (sbx200hu.u(keyId))
				{
					Remove(privateKeyId);
					Remove(uniqueIdentifier);
				}
				sbx200hu.b(0x1400001, error);
			}
			return result;
		}

		protected void HandleGetResponse(object sender, Stream response)
		{
			// Handles the transport's response: decodes it with the encoder that encoded the
			// request, loads the response message and hands it to the client, whose batch item
			// results reach the completion events bound in the constructor. Decoding starts from
			// position 0 wherever the transport left the stream.
			SBStreams.__Global.SetStreamPosition(response, 0L);
			TElKMIPResponseMessage responseMessage = new TElKMIPResponseMessage();
			TElKMIPNode input = new TElKMIPNode();
			try
			{
				encoder.Decode(response, input);
				responseMessage.LoadFromNode(input, true);
				client.ProcessResponse(responseMessage);
			}
			finally
			{
				// The response message and node tree go through sbx200hu.a whether decoding and
				// processing succeed or not.
				object temp = responseMessage;
				sbx200hu.a(ref temp);
				responseMessage = (TElKMIPResponseMessage) temp;
				temp = input;
				sbx200hu.a(ref temp);
				input = (TElKMIPNode) temp;
			}
		}

		protected void HandleMessageFailed(object sender, TElKMIPMessageFailedResponse response)
		{
			// A whole-message failure stores its text in lastError, which every operation checks
			// after SendRequest.
			lastError = GetResultMessage(response);
		}

		protected void HandleCreateCompleted(object sender, TElKMIPCreateResponse response)
		{
			// ResultStatus 0 means success: the single new id becomes resultIds[0]. Any other
			// status leaves resultIds as it was and writes lastError.
			if (response.ResultStatus == 0)
			{
				resultIds = sbx200hu.a(resultIds, 1);
				resultIds[0] = response.UniqueIdentifier;
			}
			else
			{
				lastError = GetResultMessage(response);
			}
		}

		protected void HandleCreateKeyPairCompleted(object sender, TElKMIPCreateKeyPairResponse response)
		{
			// A key pair yields two ids, private at index 0 and public at index 1. GenerateKey
			// returns index 0, so a generated key pair is identified by its private key.
			if (response.ResultStatus == 0)
			{
				resultIds = sbx200hu.a(resultIds, 2);
				resultIds[0] = response.PrivateKeyUniqueIdentifier;
				resultIds[1] = response.PublicKeyUniqueIdentifier;
			}
			else
			{
				lastError = GetResultMessage(response);
			}
		}

		protected void HandleCertifyCompleted(object sender, TElKMIPCertifyResponse response)
		{
			// Same pattern as create: one id in resultIds[0] on status 0, lastError otherwise;
			// CreateCertificate and GenerateCertFromRequest return that id.
			if (response.ResultStatus == 0)
			{
				resultIds = sbx200hu.a(resultIds, 1);
				resultIds[0] = response.UniqueIdentifier;
			}
			else
			{
				lastError = GetResultMessage(response);
			}
		}

		protected void HandleRegisterCompleted(object sender, TElKMIPRegisterResponse response)
		{
			// Register responses follow the single-id pattern; RegisterCertificate and AddKey read
			// resultIds[0].
			if (response.ResultStatus == 0)
			{
				resultIds = sbx200hu.a(resultIds, 1);
				resultIds[0] = response.UniqueIdentifier;
			}
			else
			{
				lastError = GetResultMessage(response);
			}
		}

		protected void HandleLocateCompleted(object sender, TElKMIPLocateResponse response)
		{
			// resultIds is replaced by the result of sbx200hu.a for UniqueIdentifiersCount and
			// filled in response order from index 0; with zero matches the loop adds nothing and
			// GetList gathers no ids for this type.
			if (response.ResultStatus == 0)
			{
				resultIds = sbx200hu.a(resultIds, response.UniqueIdentifiersCount);
				for (int i = 0; i < response.UniqueIdentifiersCount; i++)
				{
					resultIds[i] = response[i];
				}
			}
			else
			{
				lastError = GetResultMessage(response);
			}
		}

		protected void HandleGetCompleted(object sender, TElKMIPGetResponse response)
		{
		}

		protected void HandleGetAttributesCompleted(object sender, TElKMIPGetAttributesResponse response)
		{
			// Serves both Remove and GetList. It resets objectState and hasDeactivationDate, then
			// scans the returned attributes, keeping the last value seen of each kind; when
			// collectingObjects is set and the object type is from 1 to 4, one entry is appended
			// to objects.
			string objectId = null;
			if (response.ResultStatus == 0)
			{
				objectState = 0;
				hasDeactivationDate = false;
				// -1 marks a type or algorithm the response did not include; cryptoLength starts
				// at 0 and objectId at null.
				int objectType = -1;
				int cryptoAlgorithm = -1;
				int signatureAlgorithm = -1;
				int cryptoLength = 0;
				int count = response.Attributes.Count;
				for (int i = 0; i < count; i++)
				{
					if (response.Attributes[i] is TElKMIPObjectTypeAttribute)
					{
						objectType = ((TElKMIPObjectTypeAttribute) response.Attributes[i]).Value;
					}
					else if ((response.Attributes[i] is TElKMIPCommonAttribute) && SBStrUtils.__Global.StringEquals(((TElKMIPCommonAttribute) response.Attributes[i]).Name, SBUtils.__Global.StringOfBytes(SBCryptoProv.__Global.SB_OBJPROP_ID)))
					{
						objectId = ((TElKMIPCommonAttribute) response.Attributes[i]).Value;
					}
					else if (response.Attributes[i] is TElKMIPCryptographicAlgorithmAttribute)
					{
						cryptoAlgorithm = ((TElKMIPCryptographicAlgorithmAttribute) response.Attributes[i]).Value;
					}
					else if (response.Attributes[i] is TElKMIPDigitalSignatureAlgorithmAttribute)
					{
						signatureAlgorithm = ((TElKMIPDigitalSignatureAlgorithmAttribute) response.Attributes[i]).Value;
					}
					else if (response.Attributes[i] is TElKMIPCryptographicLengthAttribute)
					{
						cryptoLength = ((TElKMIPCryptographicLengthAttribute) response.Attributes[i]).Value;
					}
					else if (response.Attributes[i] is TElKMIPStateAttribute)
					{
						objectState = ((TElKMIPStateAttribute) response.Attributes[i]).Value;
					}
					else if (response.Attributes[i] is TElKMIPDeactivationDateAttribute)
					{
						hasDeactivationDate = true;
					}
				}
				// Outside GetList, or for a type outside 1 to 4, nothing is appended; GetList's
				// batch triggers this handler once per id, adding one entry each time.
				if (collectingObjects && (objectType >= 1) && (objectType <= 4))
				{
					sbx200g4 item = new sbx200g4(response.UniqueIdentifier, sbx200i2.b(objectType), signatureAlgorithm, cryptoAlgorithm, cryptoLength, objectId);
					objects.e(item);
				}
			}
			else
			{
				lastError = GetResultMessage(response);
			}
		}

		protected void HandleDestroyCompleted(object sender, TElKMIPDestroyResponse response)
		{
			// Only failures are recorded; a successful destroy leaves every shared field
			// unchanged.
			if (response.ResultStatus != 0)
			{
				lastError = GetResultMessage(response);
			}
		}

		protected void HandleEncryptCompleted(object sender, TElKMIPEncryptResponse response)
		{
			// Both values are cloned from the response; the chunk loops send correlationValue back
			// with the next chunk, and resultData is replaced on every response.
			if (response.ResultStatus == 0)
			{
				correlationValue = SBUtils.__Global.CloneArray(response.CorrelationValue);
				resultData = SBUtils.__Global.CloneArray(response.Data);
			}
			else
			{
				lastError = GetResultMessage(response);
			}
		}

		protected void HandleDecryptCompleted(object sender, TElKMIPDecryptResponse response)
		{
			// Same handling as encryption: correlation value and output cloned on success,
			// lastError on failure.
			if (response.ResultStatus == 0)
			{
				correlationValue = SBUtils.__Global.CloneArray(response.CorrelationValue);
				resultData = SBUtils.__Global.CloneArray(response.Data);
			}
			else
			{
				lastError = GetResultMessage(response);
			}
		}

		protected void HandleSignCompleted(object sender, TElKMIPSignResponse response)
		{
			// For signing, SignatureData rather than Data becomes resultData.
			if (response.ResultStatus == 0)
			{
				correlationValue = SBUtils.__Global.CloneArray(response.CorrelationValue);
				resultData = SBUtils.__Global.CloneArray(response.SignatureData);
			}
			else
			{
				lastError = GetResultMessage(response);
			}
		}

		protected void HandleSignatureVerifyCompleted(object sender, TElKMIPSignatureVerifyResponse response)
		{
			// Maps the validity indicator to verificationStatus: indicator 1 gives 0, indicator 2
			// gives 2, anything else gives 4. A failed item also gives 4 and writes lastError.
			if (response.ResultStatus == 0)
			{
				switch (response.ValidityIndicator)
				{
					case 1:
					{
						verificationStatus = 0;
						break;
					}
					case 2:
					{
						verificationStatus = 2;
						break;
					}
					default:
					{
						verificationStatus = 4;
						break;
					}
				}
			}
			else
			{
				lastError = GetResultMessage(response);
				verificationStatus = 4;
			}
		}

		// Properties
		public string GetHost()
		{
			string host = this.host;
			return host;
		}

		public void SetHost(string value)
		{
			this.host = value;
		}

		public int GetPort()
		{
			int port = this.port;
			return port;
		}

		public void SetPort(int value)
		{
			this.port = value;
		}

		public string GetUserName()
		{
			string userName = this.userName;
			return userName;
		}

		public void SetUserName(string value)
		{
			this.userName = value;
		}

		public string GetPassword()
		{
			string password = this.password;
			return password;
		}

		public void SetPassword(string value)
		{
			this.password = value;
		}

		public int GetEncoderType()
		{
			int encoderType = this.encoderType;
			return encoderType;
		}

		public void SetEncoderType(int value)
		{
			// Only 0, 1 and 2 are stored; any other value leaves encoderType unchanged and goes to
			// sbx200hu.b with the unsupported message.
			if ((value >= 0) && (value <= 2))
			{
				this.encoderType = value;
			}
			else
			{
				sbx200hu.b(0x100004, "Unsupported encoder type");
			}
		}

		public string GetInputFile()
		{
			string inputFile = this.inputFile;
			return inputFile;
		}

		public void SetInputFile(string value)
		{
			this.inputFile = value;
		}

		public string GetDataFile()
		{
			string dataFile = this.dataFile;
			return dataFile;
		}

		public void SetDataFile(string value)
		{
			this.dataFile = value;
		}

		public string GetOutputFile()
		{
			string outputFile = this.outputFile;
			return outputFile;
		}

		public void SetOutputFile(string value)
		{
			this.outputFile = value;
		}

		public Stream GetInputStream()
		{
			Stream inputStream = this.inputStream;
			return inputStream;
		}

		public void SetInputStream(Stream value)
		{
			this.inputStream = value;
		}

		public Stream GetDataStream()
		{
			Stream dataStream = this.dataStream;
			return dataStream;
		}

		public void SetDataStream(Stream value)
		{
			this.dataStream = value;
		}

		public Stream GetOutputStream()
		{
			Stream outputStream = this.outputStream;
			return outputStream;
		}

		public void SetOutputStream(Stream value)
		{
			this.outputStream = value;
		}

		public sbx200v GetPinnedCertificate()
		{
			sbx200v pinnedCertificate = this.pinnedCertificate;
			return pinnedCertificate;
		}

		public void SetPinnedCertificate(sbx200v value)
		{
			// Does nothing when value is the reference already held. Otherwise the held object
			// goes through sbx200hu.a and the field is set to null in a finally block, so it is
			// null even if that call fails; a non-null value is then given to a new sbx200v
			// through g, so the field never holds the caller's object.
			if ((object) value != (object) this.pinnedCertificate)
			{
				if (this.pinnedCertificate != null)
				{
					try
					{
						object temp = this.pinnedCertificate;
						sbx200hu.a(ref temp);
						this.pinnedCertificate = (sbx200v) temp;
					}
					finally
					{
						this.pinnedCertificate = null;
					}
				}
				if (value != null)
				{
					this.pinnedCertificate = new sbx200v();
					this.pinnedCertificate.g(value);
				}
			}
		}

		public sbx200az GetPinnedRequest()
		{
			sbx200az pinnedRequest = this.pinnedRequest;
			return pinnedRequest;
		}

		public void SetPinnedRequest(sbx200az value)
		{
			// Same replacement rules as SetPinnedCertificate, applied to the pinned request.
			if ((object) value != (object) this.pinnedRequest)
			{
				if (this.pinnedRequest != null)
				{
					try
					{
						object temp = this.pinnedRequest;
						sbx200hu.a(ref temp);
						this.pinnedRequest = (sbx200az) temp;
					}
					finally
					{
						this.pinnedRequest = null;
					}
				}
				if (value != null)
				{
					this.pinnedRequest = new sbx200az();
					this.pinnedRequest.g(value);
				}
			}
		}

		public sbx200b9 GetObjects()
		{
			sbx200b9 objects = this.objects;
			return objects;
		}

		public int GetVerificationStatus()
		{
			int verificationStatus = this.verificationStatus;
			return verificationStatus;
		}

		public int GetMajorProtocolVersion()
		{
			int majorProtocolVersion = this.majorProtocolVersion;
			return majorProtocolVersion;
		}

		public void SetMajorProtocolVersion(int value)
		{
			this.majorProtocolVersion = value;
		}

		public int GetMinorProtocolVersion()
		{
			int minorProtocolVersion = this.minorProtocolVersion;
			return minorProtocolVersion;
		}

		public void SetMinorProtocolVersion(int value)
		{
			this.minorProtocolVersion = value;
		}

		public int GetMaximumItems()
		{
			int maximumItems = this.maximumItems;
			return maximumItems;
		}

		public void SetMaximumItems(int value)
		{
			this.maximumItems = value;
		}

		public int GetOffsetItems()
		{
			int offsetItems = this.offsetItems;
			return offsetItems;
		}

		public void SetOffsetItems(int value)
		{
			this.offsetItems = value;
		}

		public string GetHashAlgorithm()
		{
			string hashAlgorithm = this.hashAlgorithm;
			return hashAlgorithm;
		}

		public void SetHashAlgorithm(string value)
		{
			this.hashAlgorithm = value;
		}

		public byte[] GetIVCounterNonce()
		{
			byte[] ivCounterNonce = this.ivCounterNonce;
			return ivCounterNonce;
		}

		public void SetIVCounterNonce(byte[] value)
		{
			// A clone is stored, so later changes to the caller's array do not reach the requests.
			this.ivCounterNonce = SBUtils.__Global.CloneArray(value);
		}

		public string GetBlockCipherMode()
		{
			string blockCipherMode = this.blockCipherMode;
			return blockCipherMode;
		}

		public void SetBlockCipherMode(string value)
		{
			this.blockCipherMode = value;
		}

		public string GetPaddingMethod()
		{
			string paddingMethod = this.paddingMethod;
			return paddingMethod;
		}

		public void SetPaddingMethod(string value)
		{
			this.paddingMethod = value;
		}

		public int GetTagLength()
		{
			int tagLength = this.tagLength;
			return tagLength;
		}

		public void SetTagLength(int value)
		{
			this.tagLength = value;
		}

		public bool GetRandomIV()
		{
			bool randomIV = this.randomIV;
			return randomIV;
		}

		public void SetRandomIV(bool value)
		{
			// Any value, false included, sets randomIVSet, so RandomIV is sent from then on.
			this.randomIVSet = true;
			this.randomIV = value;
		}

		public string GetCurve()
		{
			string curve = this.curve;
			return curve;
		}

		public void SetCurve(string value)
		{
			this.curve = value;
		}

		public int GetBlockSize()
		{
			int blockSize = this.blockSize;
			return blockSize;
		}

		public void SetBlockSize(int value)
		{
			this.blockSize = value;
		}

		public string GetTempPath()
		{
			string tempPath = this.tempPath;
			return tempPath;
		}

		public void SetTempPath(string value)
		{
			this.tempPath = value;
		}

		public sbx200ad GetProxySettings()
		{
			sbx200ad proxySettings = this.proxySettings;
			return proxySettings;
		}

		public sbx200ae GetSocketSettings()
		{
			sbx200ae socketSettings = this.socketSettings;
			return socketSettings;
		}

		public sbx200af GetTlsSettings()
		{
			sbx200af tlsSettings = this.tlsSettings;
			return tlsSettings;
		}

		public sbx200t GetExternalObject()
		{
			sbx200t returnValue = null;
			return returnValue;
		}

		public void SetExternalObject(sbx200t value)
		{
		}

		public sbx200t GetExternalResult()
		{
			sbx200t returnValue = null;
			return returnValue;
		}

		public sbx200aa GetRuntimeSettings()
		{
			sbx200aa runtimeSettings = this.runtimeSettings;
			return runtimeSettings;
		}

		// Configuration by name
		protected override string a7(string name)
		{
			string returnValue;
			// Reads a configuration entry by name for the properties listed here, each passed
			// through a helper matching its type: f for integers, bl for strings, g for the byte
			// array, ai for the flag.
			if (SBStrUtils.__Global.StringEquals(name, "MajorProtocolVersion", true))
			{
				returnValue = f(ReadMajorProtocolVersion());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "MinorProtocolVersion", true))
			{
				returnValue = f(ReadMinorProtocolVersion());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "MaximumItems", true))
			{
				returnValue = f(ReadMaximumItems());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "OffsetItems", true))
			{
				returnValue = f(ReadOffsetItems());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "HashAlgorithm", true))
			{
				returnValue = bl(ReadHashAlgorithm());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "IVCounterNonce", true))
			{
				returnValue = g(ReadIVCounterNonce());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "BlockCipherMode", true))
			{
				returnValue = bl(ReadBlockCipherMode());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "TagLength", true))
			{
				returnValue = f(ReadTagLength());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "PaddingMethod", true))
			{
				returnValue = bl(ReadPaddingMethod());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "RandomIV", true))
			{
				returnValue = ai(ReadRandomIV());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "Curve", true))
			{
				returnValue = bl(ReadCurve());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "BlockSize", true))
			{
				returnValue = f(ReadBlockSize());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
			{
				returnValue = bl(ReadTempPath());
			}
			else
			{
				// Names not listed here go to the base class.
				returnValue = base.a7(name);
			}
			return returnValue;
		}

		protected override void a8(string name, string value)
		{
			// Writes a configuration entry by name through the Write* accessors, which call the
			// public setters, so each setter's own rules apply. Integer and flag entries pass the
			// current value along with the text.
			if (SBStrUtils.__Global.StringEquals(name, "MajorProtocolVersion", true))
			{
				WriteMajorProtocolVersion((int) a(value, (long) ReadMajorProtocolVersion()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "MinorProtocolVersion", true))
			{
				WriteMinorProtocolVersion((int) a(value, (long) ReadMinorProtocolVersion()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "MaximumItems", true))
			{
				WriteMaximumItems((int) a(value, (long) ReadMaximumItems()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "OffsetItems", true))
			{
				WriteOffsetItems((int) a(value, (long) ReadOffsetItems()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "HashAlgorithm", true))
			{
				WriteHashAlgorithm(bm(value));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "IVCounterNonce", true))
			{
				// The IV entry also receives the current array, and WriteIVCounterNonce ends in
				// SetIVCounterNonce, which stores a clone.
				WriteIVCounterNonce(c(value, ReadIVCounterNonce()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "BlockCipherMode", true))
			{
				WriteBlockCipherMode(bm(value));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "TagLength", true))
			{
				WriteTagLength((int) a(value, (long) ReadTagLength()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "PaddingMethod", true))
			{
				WritePaddingMethod(bm(value));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "RandomIV", true))
			{
				WriteRandomIV(b(value, ReadRandomIV()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "Curve", true))
			{
				WriteCurve(bm(value));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "BlockSize", true))
			{
				WriteBlockSize((int) a(value, (long) ReadBlockSize()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
			{
				WriteTempPath(bm(value));
			}
			else
			{
				base.a8(name, value);
			}
		}

		// Configuration accessors
		protected int ReadMajorProtocolVersion()
		{
			return GetMajorProtocolVersion();
		}

		protected void WriteMajorProtocolVersion(int value)
		{
			SetMajorProtocolVersion(value);
		}

		protected int ReadMinorProtocolVersion()
		{
			return GetMinorProtocolVersion();
		}

		protected void WriteMinorProtocolVersion(int value)
		{
			SetMinorProtocolVersion(value);
		}

		protected int ReadMaximumItems()
		{
			return GetMaximumItems();
		}

		protected void WriteMaximumItems(int value)
		{
			SetMaximumItems(value);
		}

		protected int ReadOffsetItems()
		{
			return GetOffsetItems();
		}

		protected void WriteOffsetItems(int value)
		{
			SetOffsetItems(value);
		}

		protected string ReadHashAlgorithm()
		{
			return GetHashAlgorithm();
		}

		protected void WriteHashAlgorithm(string value)
		{
			SetHashAlgorithm(value);
		}

		protected byte[] ReadIVCounterNonce()
		{
			return GetIVCounterNonce();
		}

		protected void WriteIVCounterNonce(byte[] value)
		{
			SetIVCounterNonce(value);
		}

		protected string ReadBlockCipherMode()
		{
			return GetBlockCipherMode();
		}

		protected void WriteBlockCipherMode(string value)
		{
			SetBlockCipherMode(value);
		}

		protected int ReadTagLength()
		{
			return GetTagLength();
		}

		protected void WriteTagLength(int value)
		{
			SetTagLength(value);
		}

		protected string ReadPaddingMethod()
		{
			return GetPaddingMethod();
		}

		protected void WritePaddingMethod(string value)
		{
			SetPaddingMethod(value);
		}

		protected bool ReadRandomIV()
		{
			return GetRandomIV();
		}

		protected void WriteRandomIV(bool value)
		{
			SetRandomIV(value);
		}

		protected string ReadCurve()
		{
			return GetCurve();
		}

		protected void WriteCurve(string value)
		{
			SetCurve(value);
		}

		protected int ReadBlockSize()
		{
			return GetBlockSize();
		}

		protected void WriteBlockSize(int value)
		{
			SetBlockSize(value);
		}

		protected string ReadTempPath()
		{
			return GetTempPath();
		}

		protected void WriteTempPath(string value)
		{
			SetTempPath(value);
		}

		// Publics
		public KMIPClient(object owner, object context)
			: base(owner, context)
		{
			// The owner is kept in the field only when it is a sbx200b7; any owner is still given
			// to the base constructor.
			if (owner is sbx200b7)
			{
				this.owner = (sbx200b7) owner;
			}
			this.transport = new TElKMIPHTTPTransport();
			// Binding the transport's response event to HandleGetResponse and the client's
			// completion events to the Handle* methods is what puts results into the shared fields
			// that each operation reads after SendRequest.
			this.transport.OnGetResponse += new TSBKMIPGetResponseEvent(this.HandleGetResponse);
			this.client = new TElKMIPClient();
			this.client.OnMessageFailed += new TSBKMIPMessageFailedEvent(this.HandleMessageFailed);
			this.client.OnCreateObjectCompleted += new TSBKMIPCreateObjectCompletedEvent(this.HandleCreateCompleted);
			this.client.OnCreateKeyPairCompleted += new TSBKMIPCreateKeyPairCompletedEvent(this.HandleCreateKeyPairCompleted);
			this.client.OnCertifyCompleted += new TSBKMIPCertifyCompletedEvent(this.HandleCertifyCompleted);
			this.client.OnRegisterObjectCompleted += new TSBKMIPRegisterObjectCompletedEvent(this.HandleRegisterCompleted);
			this.client.OnLocateCompleted += new TSBKMIPLocateCompletedEvent(this.HandleLocateCompleted);
			this.client.OnGetObjectCompleted += new TSBKMIPGetObjectCompletedEvent(this.HandleGetCompleted);
			this.client.OnGetAttributesCompleted += new TSBKMIPGetAttributesCompletedEvent(this.HandleGetAttributesCompleted);
			this.client.OnEncryptCompleted += new TSBKMIPEncryptCompletedEvent(this.HandleEncryptCompleted);
			this.client.OnDecryptCompleted += new TSBKMIPDecryptCompletedEvent(this.HandleDecryptCompleted);
			this.client.OnSignCompleted += new TSBKMIPSignCompletedEvent(this.HandleSignCompleted);
			this.client.OnSignatureVerifyCompleted += new TSBKMIPSignatureVerifyCompletedEvent(this.HandleSignatureVerifyCompleted);
			this.client.OnDestroyObjectCompleted += new TSBKMIPDestroyObjectCompletedEvent(this.HandleDestroyCompleted);
			// Defaults: localhost on port 5696, TTLV encoding, user anonymous with an empty
			// password, protocol 1.3, SHA1 hashing and no chunking.
			this.host = "localhost";
			this.port = 5696;
			this.encoderType = 0;
			this.userName = "anonymous";
			this.password = "";
			this.inputFile = "";
			this.dataFile = "";
			this.outputFile = "";
			this.inputStream = null;
			this.dataStream = null;
			this.outputStream = null;
			this.pinnedCertificate = null;
			this.pinnedRequest = null;
			this.lastError = "";
			// resultIds starts null; GetList treats a null resultIds as zero ids.
			this.resultIds = null;
			this.resultData = SBUtils.__Global.EmptyArray();
			this.correlationValue = SBUtils.__Global.EmptyArray();
			// 1 is the verification status before any Verify result has been handled.
			this.verificationStatus = 1;
			this.objects = new sbx200b9();
			this.collectingObjects = false;
			this.majorProtocolVersion = 1;
			this.minorProtocolVersion = 3;
			this.maximumItems = 0;
			this.offsetItems = 0;
			this.hashAlgorithm = "SHA1";
			this.ivCounterNonce = SBUtils.__Global.EmptyArray();
			this.blockCipherMode = "";
			this.tagLength = 0;
			this.paddingMethod = "";
			this.randomIVSet = false;
			this.randomIV = false;
			this.curve = "";
			this.blockSize = 0;
			this.tempPath = "";
			this.proxySettings = new sbx200ad();
			this.socketSettings = new sbx200ae();
			this.tlsSettings = new sbx200af();
			this.runtimeSettings = new sbx200aa();
			sbx200id.a().h();
		}

		public override void a9()
		{
			// Passes each object this instance created, plus the encoder and pinned objects when
			// present, through sbx200hu.a, then calls base.a9.
			object temp = this.transport;
			sbx200hu.a(ref temp);
			this.transport = (TElKMIPHTTPTransport) temp;
			temp = this.client;
			sbx200hu.a(ref temp);
			this.client = (TElKMIPClient) temp;
			temp = this.objects;
			sbx200hu.a(ref temp);
			this.objects = (sbx200b9) temp;
			temp = this.proxySettings;
			sbx200hu.a(ref temp);
			this.proxySettings = (sbx200ad) temp;
			temp = this.socketSettings;
			sbx200hu.a(ref temp);
			this.socketSettings = (sbx200ae) temp;
			temp = this.tlsSettings;
			sbx200hu.a(ref temp);
			this.tlsSettings = (sbx200af) temp;
			temp = this.runtimeSettings;
			sbx200hu.a(ref temp);
			this.runtimeSettings = (sbx200aa) temp;
			if (this.encoder != null)
			{
				temp = this.encoder;
				sbx200hu.a(ref temp);
				this.encoder = (TElKMIPEncoder) temp;
			}
			if (this.pinnedCertificate != null)
			{
				temp = this.pinnedCertificate;
				sbx200hu.a(ref temp);
				this.pinnedCertificate = (sbx200v) temp;
			}
			if (this.pinnedRequest != null)
			{
				temp = this.pinnedRequest;
				sbx200hu.a(ref temp);
				this.pinnedRequest = (sbx200az) temp;
			}
			base.a9();
		}

		/// <summary>
		/// Creates a key pair on the KMIP server (unless a key is given) and has the server certify it
		/// </summary>
		/// <param name="keyId">Unique identifier of an existing key; if empty, a new key pair is created</param>
		/// <param name="keyAlgorithm">Public key algorithm</param>
		/// <param name="hashAlgorithmName">Hash algorithm used for the certificate</param>
		/// <param name="strength">Key length in bits</param>
		/// <param name="subject">Subject distinguished name of the certificate</param>
		/// <param name="objectId">Value stored in the objects' ID attribute</param>
		/// <returns>The unique certificate identifier</returns>
		[sbx200hr("GenerateCert")]
		public string GenerateCert(string keyId, string keyAlgorithm, string hashAlgorithmName, int strength, string subject, string objectId)
		{
			// Parses the subject text into a distinguished name, hands its encoded form to
			// CreateCertificate, and uses the key usage value that GetCertificateKeyUsage gives
			// for a null certificate.
			TElRelativeDistinguishedName subjectRDN = new TElRelativeDistinguishedName();
			try
			{
				subjectRDN.LoadFromDNString(subject, true);
				return CreateCertificate(keyId, keyAlgorithm, hashAlgorithmName, strength, subjectRDN.SaveToBuffer(), objectId, SBKMIPCommon.__Global.GetCertificateKeyUsage(null));
			}
			finally
			{
				object temp = subjectRDN;
				sbx200hu.a(ref temp);
				subjectRDN = (TElRelativeDistinguishedName) temp;
			}
		}

		/// <summary>
		/// Has the KMIP server certify the pinned certificate request
		/// </summary>
		/// <param name="objectId">Value stored in the certificate's ID attribute</param>
		/// <returns>The unique certificate identifier</returns>
		[sbx200hr("GenerateCertFromRequest")]
		public string GenerateCertFromRequest(string objectId)
		{
			// A pinned request is required; the values from pinnedRequest.u() and
			// pinnedRequest.t() feed the usage mask and the Certify call.
			if (pinnedRequest == null)
			{
				sbx200hu.b(0x100002, "This operation requires a certificate request to be pinned");
			}
			PrepareTransport();
			BeginRequest();
			TElKMIPTemplateAttribute attrs = new TElKMIPTemplateAttribute();
			try
			{
				attrs.AddCryptographicUsageMask(SBKMIPCommon.__Global.GetCertificateRequesKeyUsage(pinnedRequest.u()));
				attrs.AddCommonAttribute(SBUtils.__Global.StringOfBytes(SBCryptoProv.__Global.SB_OBJPROP_ID), objectId);
				// Certify is called with an empty identifier and the pinned request's data, so no
				// server-side key is named; the new certificate's id comes back through
				// HandleCertifyCompleted.
				client.Certify("", 2, pinnedRequest.t(), attrs, (TElKMIPMessageExtension) null);
				SendRequest();
			}
			finally
			{
				object temp = attrs;
				sbx200hu.a(ref temp);
				attrs = (TElKMIPTemplateAttribute) temp;
			}
			string result = null;
			if (sbx200hu.u(lastError))
			{
				result = resultIds[0];
			}
			else
			{
				sbx200hu.b(0x1400001, lastError);
			}
			return result;
		}

		/// <summary>
		/// Has the KMIP server certify a key using the key settings and subject of the pinned certificate
		/// </summary>
		/// <param name="keyId">Unique identifier of an existing key; if empty, a new key pair is created</param>
		/// <param name="objectId">Value stored in the objects' ID attribute</param>
		/// <returns>The unique certificate identifier</returns>
		[sbx200hr("GenerateCertFromPinned")]
		public string GenerateCertFromPinned(string keyId, string objectId)
		{
			// Requires a pinned certificate, whose a6, a7 and a8 results fill the key algorithm,
			// hash and strength parameters, while bj() supplies the subject and key usage; keyId
			// chooses between certifying an existing key and creating a new pair.
			if (pinnedCertificate == null)
			{
				sbx200hu.b(0x100002, "The locked certificate is not assigned");
			}
			string result = CreateCertificate(keyId, pinnedCertificate.a6(), pinnedCertificate.a7(), pinnedCertificate.a8(), pinnedCertificate.bj().SubjectRDN.SaveToBuffer(), objectId, SBKMIPCommon.__Global.GetCertificateKeyUsage(pinnedCertificate.bj()));
			return result;
		}

		/// <summary>
		/// Creates a symmetric key or a key pair on the KMIP server
		/// </summary>
		/// <param name="keyAlgorithm">Key algorithm name</param>
		/// <param name="strength">Key length in bits</param>
		/// <param name="objectId">Value stored in the key's ID attribute</param>
		/// <returns>The unique key identifier</returns>
		[sbx200hr("GenerateKey")]
		public string GenerateKey(string keyAlgorithm, int strength, string objectId)
		{
			// Accepted when sbx200i2.f or sbx200i2.e gives a value other than -1. An algorithm
			// with an f value leads to a key pair; one with only an e value leads to a single
			// object of type 2, the symmetric key type AddKey also uses.
			if ((sbx200i2.f(keyAlgorithm) == -1) && (sbx200i2.e(keyAlgorithm) == -1))
			{
				sbx200hu.b(0x1400003, "Unsupported key algorithm");
			}
			PrepareTransport();
			BeginRequest();
			TElKMIPTemplateAttribute attrs = new TElKMIPTemplateAttribute();
			try
			{
				attrs.AddCryptographicUsageMask(0x38f);
				attrs.AddCommonAttribute(SBUtils.__Global.StringOfBytes(SBCryptoProv.__Global.SB_OBJPROP_ID), objectId);
				if (sbx200i2.f(keyAlgorithm) != -1)
				{
					attrs.AddCryptographicAlgorithm(sbx200i2.f(keyAlgorithm));
				}
				else
				{
					attrs.AddCryptographicAlgorithm(sbx200i2.e(keyAlgorithm));
				}
				// Curve and length follow the same rules as in CreateCertificate: the curve only
				// when its id is not -1, the length only when positive.
				int curveId = sbx200i2.a(curve);
				if (curveId != -1)
				{
					attrs.AddCryptographicDomainParameters(0, curveId);
				}
				if (strength > 0)
				{
					attrs.AddCryptographicLength(strength);
				}
				if (sbx200i2.f(keyAlgorithm) != -1)
				{
					client.CreateKeyPair(attrs, null, null, null);
				}
				else
				{
					client.CreateObject(2, attrs, null);
				}
				SendRequest();
			}
			finally
			{
				object temp = attrs;
				sbx200hu.a(ref temp);
				attrs = (TElKMIPTemplateAttribute) temp;
			}
			string result = null;
			if (sbx200hu.u(lastError))
			{
				// For a key pair this is the private key id, since HandleCreateKeyPairCompleted
				// stores it at index 0; for a symmetric key it is the only id.
				result = resultIds[0];
			}
			else
			{
				sbx200hu.b(0x1400001, lastError);
			}
			return result;
		}

		/// <summary>
		/// Registers a certificate with a KMIP server
		/// </summary>
		/// <param name="certPassword">Password of the certificate file or stream</param>
		/// <param name="addPrivateKey">Whether the certificate's private key is registered as well</param>
		/// <param name="objectId">Value stored in the objects' ID attribute</param>
		/// <returns>The unique certificate identifier</returns>
		[sbx200hr("AddCertificate")]
		public string AddCertificate(string certPassword, bool addPrivateKey, string objectId)
		{
			// Exactly one of inputFile and inputStream must be given, and a named file must exist,
			// before the certificate is loaded.
			if (sbx200hu.u(inputFile) && (inputStream == null))
			{
				sbx200hu.b(0x100002, "Neither input filename nor an input stream have been provided");
			}
			if (!sbx200hu.u(inputFile) && (inputStream != null))
			{
				sbx200hu.b(0x100002, "Either input filename or input stream should be specified, but not both");
			}
			if (!sbx200hu.u(inputFile) && !File.Exists(inputFile))
			{
				sbx200hu.b(0x1400002, "The input file does not exist");
			}
			// The Auto loaders use certPassword and return 0 on success; any other result is
			// passed on as the error code with a load failure message.
			TElX509Certificate certificate = new TElX509Certificate((TSBComponentBase) null);
			try
			{
				int loadResult;
				if (!sbx200hu.u(inputFile))
				{
					loadResult = certificate.LoadFromFileAuto(inputFile, certPassword);
				}
				else
				{
					loadResult = certificate.LoadFromStreamAuto(inputStream, certPassword, 0);
				}
				if (loadResult != 0)
				{
					sbx200hu.b(loadResult, "Failed to load the certificate");
				}
				// Registration runs inside the try, so the loaded certificate goes through
				// sbx200hu.a whether RegisterCertificate returns or fails.
				return RegisterCertificate(certificate, addPrivateKey, objectId);
			}
			finally
			{
				object temp = certificate;
				sbx200hu.a(ref temp);
				certificate = (TElX509Certificate) temp;
			}
		}

		/// <summary>
		/// Registers the pinned certificate with a KMIP server
		/// </summary>
		/// <param name="addPrivateKey">Whether the certificate's private key is registered as well</param>
		/// <param name="objectId">Value stored in the objects' ID attribute</param>
		/// <returns>The unique certificate identifier</returns>
		[sbx200hr("AddPinned")]
		public string AddPinned(bool addPrivateKey, string objectId)
		{
			if (pinnedCertificate == null)
			{
				sbx200hu.b(0x100002, "This operation requires a certificate to be pinned");
			}
			// Uses the certificate returned by pinnedCertificate.bj() for RegisterCertificate.
			string result = RegisterCertificate(pinnedCertificate.bj(), addPrivateKey, objectId);
			return result;
		}

		/// <summary>
		/// Registers a symmetric key, a private key or a public key read from the input file or stream with a KMIP server
		/// </summary>
		/// <param name="objectId">Value stored in the key's ID attribute</param>
		/// <returns>The unique key identifier</returns>
		[sbx200hr("AddKey")]
		public string AddKey(string objectId)
		{
			// Reads the whole input, then tries to load it in a fixed order: symmetric key, RSA
			// private, RSA public, DSA private, DSA public, EC private, EC public. The first
			// attempt that loads without an exception sets the object type, format and value;
			// exceptions from failed attempts are swallowed. One Register request follows with the
			// usual mask and ID attribute.
			Stream stream;
			byte[] buffer;
			SBSymmetricCrypto.TElSymmetricKeyMaterial symm;
			SBPublicKeyCrypto.TElPublicKeyMaterial pub;
			TElKMIPObject obj = null;
			TElKMIPTemplateAttribute attrs;
			int objectType = 0;
			if (sbx200hu.u(inputFile) && (inputStream == null))
			{
				sbx200hu.b(0x100002, "Neither input filename nor an input stream have been provided");
			}
			if (!sbx200hu.u(inputFile) && (inputStream != null))
			{
				sbx200hu.b(0x100002, "Either input filename or input stream should be specified, but not both");
			}
			if (!sbx200hu.u(inputFile) && !File.Exists(inputFile))
			{
				sbx200hu.b(0x1400002, "The input file does not exist");
			}
			PrepareTransport();
			if (!sbx200hu.u(inputFile))
			{
				// A named file is read in full and its stream goes through sbx200hu.a; a stream
				// supplied by the caller is read without being passed through sbx200hu.a.
				stream = sbx200h1.d(inputFile);
				try
				{
					buffer = SBStreams.__Global.StreamReadAll(stream);
				}
				finally
				{
					object temp = stream;
					sbx200hu.a(ref temp);
					stream = (Stream) temp;
				}
			}
			else
			{
				stream = inputStream;
				buffer = SBStreams.__Global.StreamReadAll(stream);
			}
			bool loaded = false;
			symm = new SBSymmetricCrypto.TElSymmetricKeyMaterial((TElCustomCryptoProvider) null);
			try
			{
				try
				{
					// When buffer is null the loaders receive a count of 0.
					symm.Load(buffer, 0, (buffer != null) ? buffer.Length : 0);
					objectType = 2;
					// A symmetric key is sent as plaintext from symm.Key, with algorithm and bit
					// length from the loaded material.
					obj = new TElKMIPSymmetricKeyObject();
					((TElKMIPSymmetricKeyObject) obj).KeyBlock.KeyFormatType = 1;
					((TElKMIPSymmetricKeyObject) obj).KeyBlock.CryptographicAlgorithm = SBKMIPCommon.__Global.KMIPSymmetricKeyAlgorithm(symm.Algorithm);
					((TElKMIPSymmetricKeyObject) obj).KeyBlock.CryptographicLength = symm.Bits;
					((TElKMIPSymmetricKeyObject) obj).KeyBlock.KeyValue = new TElKMIPPlaintextKeyValue(symm.Key);
					loaded = true;
				}
				catch (Exception)
				{
				}
			}
			finally
			{
				object temp = symm;
				sbx200hu.a(ref temp);
				symm = (SBSymmetricCrypto.TElSymmetricKeyMaterial) temp;
			}
			if (!loaded)
			{
				// RSA material is tried first as a private key, then as a public key; either way
				// the original buffer, not a re-encoded form, becomes the plaintext key value.
				pub = new SBPublicKeyCrypto.TElRSAKeyMaterial();
				try
				{
					try
					{
						pub.LoadSecret(buffer, 0, (buffer != null) ? buffer.Length : 0);
						objectType = 4;
						obj = new TElKMIPPrivateKeyObject();
						((TElKMIPPrivateKeyObject) obj).KeyBlock.KeyFormatType = 3;
						((TElKMIPPrivateKeyObject) obj).KeyBlock.CryptographicAlgorithm = SBKMIPCommon.__Global.KMIPPublicKeyAlgorithm(pub.Algorithm);
						((TElKMIPPrivateKeyObject) obj).KeyBlock.CryptographicLength = pub.Bits;
						((TElKMIPPrivateKeyObject) obj).KeyBlock.KeyValue = new TElKMIPPlaintextKeyValue(buffer);
						loaded = true;
					}
					catch (Exception)
					{
					}
					if (!loaded)
					{
						try
						{
							pub.LoadPublic(buffer, 0, (buffer != null) ? buffer.Length : 0);
							objectType = 3;
							obj = new TElKMIPPublicKeyObject();
							((TElKMIPPublicKeyObject) obj).KeyBlock.KeyFormatType = 3;
							((TElKMIPPublicKeyObject) obj).KeyBlock.CryptographicAlgorithm = SBKMIPCommon.__Global.KMIPPublicKeyAlgorithm(pub.Algorithm);
							((TElKMIPPublicKeyObject) obj).KeyBlock.CryptographicLength = pub.Bits;
							((TElKMIPPublicKeyObject) obj).KeyBlock.KeyValue = new TElKMIPPlaintextKeyValue(buffer);
							loaded = true;
						}
						catch (Exception)
						{
						}
					}
				}
				finally
				{
					object temp = pub;
					sbx200hu.a(ref temp);
					pub = (SBPublicKeyCrypto.TElPublicKeyMaterial) temp;
				}
			}
			if (!loaded)
			{
				// DSA keys are sent as transparent values built from P, Q and G plus X for the
				// private form or Y for the public form.
				pub = new SBPublicKeyCrypto.TElDSAKeyMaterial();
				try
				{
					try
					{
						pub.LoadSecret(buffer, 0, (buffer != null) ? buffer.Length : 0);
						objectType = 4;
						obj = new TElKMIPPrivateKeyObject();
						((TElKMIPPrivateKeyObject) obj).KeyBlock.KeyFormatType = 8;
						((TElKMIPPrivateKeyObject) obj).KeyBlock.CryptographicAlgorithm = SBKMIPCommon.__Global.KMIPPublicKeyAlgorithm(pub.Algorithm);
						((TElKMIPPrivateKeyObject) obj).KeyBlock.CryptographicLength = pub.Bits;
						((TElKMIPPrivateKeyObject) obj).KeyBlock.KeyValue = new TElKMIPTransparentDSAPrivateKeyValue(((SBPublicKeyCrypto.TElDSAKeyMaterial) pub).P, ((SBPublicKeyCrypto.TElDSAKeyMaterial) pub).Q, ((SBPublicKeyCrypto.TElDSAKeyMaterial) pub).G, ((SBPublicKeyCrypto.TElDSAKeyMaterial) pub).X);
						loaded = true;
					}
					catch (Exception)
					{
					}
					if (!loaded)
					{
						try
						{
							pub.LoadPublic(buffer, 0, (buffer != null) ? buffer.Length : 0);
							objectType = 3;
							obj = new TElKMIPPublicKeyObject();
							((TElKMIPPublicKeyObject) obj).KeyBlock.KeyFormatType = 9;
							((TElKMIPPublicKeyObject) obj).KeyBlock.CryptographicAlgorithm = SBKMIPCommon.__Global.KMIPPublicKeyAlgorithm(pub.Algorithm);
							((TElKMIPPublicKeyObject) obj).KeyBlock.CryptographicLength = pub.Bits;
							((TElKMIPPublicKeyObject) obj).KeyBlock.KeyValue = new TElKMIPTransparentDSAPublicKeyValue(((SBPublicKeyCrypto.TElDSAKeyMaterial) pub).P, ((SBPublicKeyCrypto.TElDSAKeyMaterial) pub).Q, ((SBPublicKeyCrypto.TElDSAKeyMaterial) pub).G, ((SBPublicKeyCrypto.TElDSAKeyMaterial) pub).Y);
							loaded = true;
						}
						catch (Exception)
						{
						}
					}
				}
				finally
				{
					object temp = pub;
					sbx200hu.a(ref temp);
					pub = (SBPublicKeyCrypto.TElPublicKeyMaterial) temp;
				}
			}
			if (!loaded)
			{
				pub = new SBPublicKeyCrypto.TElECKeyMaterial();
				try
				{
					// A configured curve is set on the EC material before loading; when sbx200i2.a
					// gives -1 the material's curve is left as created.
					int curveId = sbx200i2.a(curve);
					if (curveId != -1)
					{
						((SBPublicKeyCrypto.TElECKeyMaterial) pub).Curve = SBKMIPCommon.__Global.EllipticCurveFromKMIP(curveId);
					}
					try
					{
						// EC keys are sent as transparent values holding the curve id and D for
						// the private form or Q for the public form.
						pub.LoadSecret(buffer, 0, (buffer != null) ? buffer.Length : 0);
						objectType = 4;
						obj = new TElKMIPPrivateKeyObject();
						((TElKMIPPrivateKeyObject) obj).KeyBlock.KeyFormatType = 20;
						((TElKMIPPrivateKeyObject) obj).KeyBlock.CryptographicAlgorithm = SBKMIPCommon.__Global.KMIPPublicKeyAlgorithm(pub.Algorithm);
						((TElKMIPPrivateKeyObject) obj).KeyBlock.CryptographicLength = pub.Bits;
						((TElKMIPPrivateKeyObject) obj).KeyBlock.KeyValue = new TElKMIPTransparentECPrivateKeyValue(SBKMIPCommon.__Global.KMIPEllipticCurve(((SBPublicKeyCrypto.TElECKeyMaterial) pub).Curve), ((SBPublicKeyCrypto.TElECKeyMaterial) pub).D);
						loaded = true;
					}
					catch (Exception)
					{
					}
					if (!loaded)
					{
						try
						{
							pub.LoadPublic(buffer, 0, (buffer != null) ? buffer.Length : 0);
							objectType = 3;
							obj = new TElKMIPPublicKeyObject();
							((TElKMIPPublicKeyObject) obj).KeyBlock.KeyFormatType = 0x15;
							((TElKMIPPublicKeyObject) obj).KeyBlock.CryptographicAlgorithm = SBKMIPCommon.__Global.KMIPPublicKeyAlgorithm(pub.Algorithm);
							((TElKMIPPublicKeyObject) obj).KeyBlock.CryptographicLength = pub.Bits;
							((TElKMIPPublicKeyObject) obj).KeyBlock.KeyValue = new TElKMIPTransparentECPublicKeyValue(SBKMIPCommon.__Global.KMIPEllipticCurve(((SBPublicKeyCrypto.TElECKeyMaterial) pub).Curve), ((SBPublicKeyCrypto.TElECKeyMaterial) pub).Q);
							loaded = true;
						}
						catch (Exception)
						{
						}
					}
				}
				finally
				{
					object temp = pub;
					sbx200hu.a(ref temp);
					pub = (SBPublicKeyCrypto.TElPublicKeyMaterial) temp;
				}
			}
			string result = null;
			// objectType was set by the attempt that succeeded: 2 for a symmetric key, 4 for a
			// private key, 3 for a public key.
			if (loaded)
			{
				BeginRequest();
				attrs = new TElKMIPTemplateAttribute();
				try
				{
					attrs.AddCryptographicUsageMask(0x38f);
					attrs.AddCommonAttribute(SBUtils.__Global.StringOfBytes(SBCryptoProv.__Global.SB_OBJPROP_ID), objectId);
					client.RegisterObject(objectType, obj, attrs, null);
					SendRequest();
				}
				finally
				{
					object temp = attrs;
					sbx200hu.a(ref temp);
					attrs = (TElKMIPTemplateAttribute) temp;
				}
				if (sbx200hu.u(lastError))
				{
					result = resultIds[0];
				}
				else
				{
					sbx200hu.b(0x1400001, lastError);
				}
			}
			else
			{
				// Input that no attempt could load goes to sbx200hu.b with the invalid key
				// message, and no request is sent.
				sbx200hu.b(0x1400004, "Invalid key");
			}
			return result;
		}

		/// <summary>
		/// Deactivates an active object and then destroys it
		/// </summary>
		/// <param name="uid">Object Unique Identifier</param>
		[sbx200hr("Remove")]
		public void Remove(string uid)
		{
			string[] msgAttribs = null;
			// Removes an object in up to three requests: read its State and Deactivation Date
			// attributes, set a deactivation date when the state is 2, then destroy it. After each
			// request, a failing lastError check sends lastError to sbx200hu.b.
			if (sbx200hu.u(uid))
			{
				sbx200hu.b(0x100001, "No unique identified specified");
			}
			PrepareTransport();
			BeginRequest();
			SBUtils.__Global.SetLength(ref msgAttribs, 2);
			msgAttribs[0] = "State";
			msgAttribs[1] = "Deactivation Date";
			// HandleGetAttributesCompleted stores the returned state in objectState and whether a
			// deactivation date exists in hasDeactivationDate; collectingObjects is false here, so
			// objects is not touched.
			client.GetAttributes(uid, msgAttribs, null);
			SendRequest();
			if (!sbx200hu.u(lastError))
			{
				sbx200hu.b(0x1400001, lastError);
			}
			// Only objects in state 2 get a deactivation date; objects in any other state go
			// straight to DestroyObject.
			if (objectState == 2)
			{
				PrepareTransport();
				BeginRequest();
				// The date is the current UTC time minus one minute, so it already lies in the
				// past when the request is sent.
				TElKMIPAttribute attrib = new TElKMIPDeactivationDateAttribute(SBUtils.__Global.DateTimeAddMinutes(SBUtils.__Global.DateTimeUtcNow(), -1));
				try
				{
					// An existing deactivation date is modified and a missing one is added, as
					// reported by the attribute read above.
					if (hasDeactivationDate)
					{
						client.ModifyAttribute(attrib, uid, null);
					}
					else
					{
						client.AddAttribute(attrib, uid, null);
					}
					SendRequest();
				}
				finally
				{
					object temp = attrib;
					sbx200hu.a(ref temp);
					attrib = (TElKMIPAttribute) temp;
				}
				if (!sbx200hu.u(lastError))
				{
					sbx200hu.b(0x1400001, lastError);
				}
			}
			// The destroy step is its own request with a fresh PrepareTransport and BeginRequest.
			PrepareTransport();
			BeginRequest();
			client.DestroyObject(uid, null);
			SendRequest();
			if (!sbx200hu.u(lastError))
			{
				sbx200hu.b(0x1400001, lastError);
			}
		}

		/// <summary>
		/// Locates objects on the KMIP server using a mask to filter the results
		/// </summary>
		/// <param name="objectTypes">filters the search by the object type - 1 for certificates, 2 - for symmetric keys, 4 - for public keys, 8 - for private keys. Multiple values are permitted</param>
		[sbx200hr("GetList")]
		public void GetList(int objectTypes)
		{
			string[] msgAttribs = null;
			// Fills objects with the server objects matching the type flags: one Locate request
			// per flag set in objectTypes, or one unfiltered Locate when objectTypes is 0 or less,
			// with all ids gathered into list. Then a single batch of GetAttributes items, one per
			// id, is sent while collectingObjects is true.
			objects.Clear();
			PrepareTransport();
			TElStringList list = new TElStringList();
			try
			{
				// Example: objectTypes 9 (1 | 8) sends two Locate requests, one for certificates
				// and one for private keys, and gathers the ids of both before reading attributes.
				if (objectTypes > 0)
				{
					if ((objectTypes & 1) != 0)
					{
						LocateObjects(1);
						if (sbx200hu.u(lastError))
						{
							// resultIds holds only the ids of the Locate request just sent, and a
							// null resultIds counts as zero ids.
							int count = (resultIds != null) ? resultIds.Length : 0;
							for (int i = 0; i < count; i++)
							{
								list.Add(resultIds[i]);
							}
						}
						else
						{
							sbx200hu.b(0x1400001, lastError);
						}
					}
					if ((objectTypes & 2) != 0)
					{
						LocateObjects(2);
						if (sbx200hu.u(lastError))
						{
							int count = (resultIds != null) ? resultIds.Length : 0;
							for (int i = 0; i < count; i++)
							{
								list.Add(resultIds[i]);
							}
						}
						else
						{
							sbx200hu.b(0x1400001, lastError);
						}
					}
					if ((objectTypes & 4) != 0)
					{
						LocateObjects(4);
						if (sbx200hu.u(lastError))
						{
							int count = (resultIds != null) ? resultIds.Length : 0;
							for (int i = 0; i < count; i++)
							{
								list.Add(resultIds[i]);
							}
						}
						else
						{
							sbx200hu.b(0x1400001, lastError);
						}
					}
					if ((objectTypes & 8) != 0)
					{
						LocateObjects(8);
						if (sbx200hu.u(lastError))
						{
							int count = (resultIds != null) ? resultIds.Length : 0;
							for (int i = 0; i < count; i++)
							{
								list.Add(resultIds[i]);
							}
						}
						else
						{
							sbx200hu.b(0x1400001, lastError);
						}
					}
				}
				else
				{
					LocateObjects(0);
					if (sbx200hu.u(lastError))
					{
						int count = (resultIds != null) ? resultIds.Length : 0;
						for (int i = 0; i < count; i++)
						{
							list.Add(resultIds[i]);
						}
					}
					else
					{
						sbx200hu.b(0x1400001, lastError);
					}
				}
				// No attribute request is sent when nothing was found, so objects stays empty.
				if (list.Count > 0)
				{
					collectingObjects = true;
					try
					{
						msgAttribs = sbx200hu.a(msgAttribs, 5);
						msgAttribs[0] = "Object Type";
						msgAttribs[1] = "Digital Signature Algorithm";
						msgAttribs[2] = "Cryptographic Algorithm";
						msgAttribs[3] = "Cryptographic Length";
						// The ID attribute is requested too, so each entry carries the objectId
						// given when the object was created or registered.
						msgAttribs[4] = SBUtils.__Global.StringOfBytes(SBCryptoProv.__Global.SB_OBJPROP_ID);
						// All GetAttributes items share one BeginRequest and SendRequest, so the
						// server is contacted once however many ids were found.
						BeginRequest();
						for (int i = 0; i < list.Count; i++)
						{
							client.GetAttributes(list[i], msgAttribs, null);
						}
						SendRequest();
						if (!sbx200hu.u(lastError))
						{
							sbx200hu.b(0x1400001, lastError);
						}
					}
					finally
					{
						// Reset in a finally block so later GetAttributes responses, such as those
						// from Remove, never add to objects.
						collectingObjects = false;
					}
				}
			}
			finally
			{
				object temp = list;
				sbx200hu.a(ref temp);
				list = (TElStringList) temp;
			}
		}

		/// <summary>
		/// Signs data with a KMIP server's private key. The signature is written to the output file or stream.
		/// </summary>
		/// <param name="keyId">Object Unique Identifier</param>
		[sbx200hr("Sign")]
		public void Sign(string keyId)
		{
			// Signs the input with the server key keyId and writes the signature to the output.
			// With blockSize above 0 the data goes in chunks, one request each, with
			// correlationValue carried between them and indicators marking the first and last
			// chunk; otherwise one request carries all of it.
			if (sbx200hu.u(keyId))
			{
				sbx200hu.b(0x100001, "No unique identified specified");
			}
			if (sbx200hu.u(inputFile) && (inputStream == null))
			{
				sbx200hu.b(0x100002, "Neither input filename nor an input stream have been provided");
			}
			if (!sbx200hu.u(inputFile) && (inputStream != null))
			{
				sbx200hu.b(0x100002, "Either input filename or input stream should be specified, but not both");
			}
			if (!sbx200hu.u(inputFile) && !File.Exists(inputFile))
			{
				sbx200hu.b(0x1400002, "The input file does not exist");
			}
			if (sbx200hu.u(outputFile) && (outputStream == null))
			{
				sbx200hu.b(0x100002, "Neither output filename nor output stream have been provided");
			}
			if (!sbx200hu.u(outputFile) && (outputStream != null))
			{
				sbx200hu.b(0x100002, "Either output filename or output stream should be specified, but not both");
			}
			Stream stream = null;
			byte[] buffer;
			if (!sbx200hu.u(inputFile))
			{
				stream = sbx200h1.d(inputFile);
				try
				{
					buffer = SBStreams.__Global.StreamReadAll(stream);
				}
				finally
				{
					object temp = stream;
					sbx200hu.a(ref temp);
					stream = (Stream) temp;
				}
			}
			else
			{
				stream = inputStream;
				buffer = SBStreams.__Global.StreamReadAll(stream);
			}
			PrepareTransport();
			// Both are emptied so the first chunk carries no correlation value and nothing from an
			// earlier operation is written out.
			resultData = SBUtils.__Global.EmptyArray();
			correlationValue = SBUtils.__Global.EmptyArray();
			int offset = 0;
			do
			{
				bool initIndicator = false;
				bool finalIndicator = false;
				// Example, 10 bytes with blockSize 4: offset 0 sets init since 4 < 10 and sends
				// bytes 0 to 3; offset 4 sets neither flag since 8 < 10 and sends bytes 4 to 7;
				// offset 8 sets final since 12 >= 10 and sends min(4, 2) = 2 bytes; offset reaches
				// 10 and the loop ends.
				int count = (buffer != null) ? buffer.Length : 0;
				// When blockSize is at least the input length, neither flag is set and one chunk
				// covers everything, as with blockSize 0; an empty input still sends one request
				// with no data.
				if (((blockSize > 0) && (offset == 0)) && (blockSize < count))
				{
					initIndicator = true;
				}
				if (((blockSize > 0) && (offset != 0)) && ((offset + blockSize) >= count))
				{
					finalIndicator = true;
				}
				BeginRequest();
				TElKMIPCryptographicParameters crypto = new TElKMIPCryptographicParameters();
				try
				{
					try
					{
						// hashAlgorithm passes through sbx200h2.d and then KMIPHashAlgorithm to
						// give the hashing algorithm sent with each chunk.
						crypto.HashingAlgorithm = SBKMIPCommon.__Global.KMIPHashAlgorithm(sbx200h2.d(hashAlgorithm));
						if (blockSize > 0)
						{
							count = (int) SBUtils.__Global.Min((long) blockSize, (long) (((buffer != null) ? buffer.Length : 0) - offset));
							client.Sign(keyId, crypto, SBUtils.__Global.CloneArray(buffer, offset, count), correlationValue, initIndicator, finalIndicator, null);
						}
						else
						{
							// Without chunking the whole buffer is sent and count keeps the full
							// length, so offset jumps to the end and the loop runs once.
							client.Sign(keyId, crypto, buffer, correlationValue, initIndicator, finalIndicator, null);
						}
						offset += count;
						SendRequest();
					}
					catch (Exception exception)
					{
						// An exception while queueing a chunk becomes lastError and leaves the
						// loop; the finally block below still passes crypto through sbx200hu.a.
						lastError = exception.Message;
						break;
					}
				}
				finally
				{
					object temp = crypto;
					sbx200hu.a(ref temp);
					crypto = (TElKMIPCryptographicParameters) temp;
				}
			}
			while ((offset < ((buffer != null) ? buffer.Length : 0)) && sbx200hu.u(lastError));
			// Output is written only when the lastError check holds after all chunks; since each
			// sign response replaces resultData, what is written is the data of the last response.
			if (sbx200hu.u(lastError))
			{
				if (!sbx200hu.u(outputFile))
				{
					// A named output file is opened through sbx200h1.c, written and passed through
					// sbx200hu.a; an output stream from the caller is only written to.
					stream = sbx200h1.c(outputFile);
					try
					{
						SBStreams.__Global.StreamWrite(stream, resultData);
					}
					finally
					{
						object temp = stream;
						sbx200hu.a(ref temp);
						stream = (Stream) temp;
					}
				}
				else
				{
					stream = outputStream;
					SBStreams.__Global.StreamWrite(stream, resultData);
				}
			}
			else
			{
				sbx200hu.b(0x1400001, lastError);
			}
		}

		/// <summary>
		/// Verifies a signature with a KMIP server's public key or certificate. The result is available as the verification status.
		/// </summary>
		/// <param name="keyId">Object Unique Identifier</param>
		[sbx200hr("Verify")]
		public void Verify(string keyId)
		{
			// Verifies the signature read from the input against the data read from the data file
			// or stream in one request with no chunking. The outcome is left in
			// verificationStatus, and lastError goes to sbx200hu.b only when the server or
			// transport reports a failure.
			if (sbx200hu.u(keyId))
			{
				sbx200hu.b(0x100001, "No unique identified specified");
			}
			if (sbx200hu.u(inputFile) && (inputStream == null))
			{
				sbx200hu.b(0x100002, "Neither input filename nor an input stream have been provided");
			}
			if (!sbx200hu.u(inputFile) && (inputStream != null))
			{
				sbx200hu.b(0x100002, "Either input filename or input stream should be specified, but not both");
			}
			if (!sbx200hu.u(inputFile) && !File.Exists(inputFile))
			{
				sbx200hu.b(0x1400002, "The input file does not exist");
			}
			if (sbx200hu.u(dataFile) && (dataStream == null))
			{
				sbx200hu.b(0x100002, "Neither data filename nor a data stream have been provided");
			}
			if (!sbx200hu.u(dataFile) && (dataStream != null))
			{
				sbx200hu.b(0x100002, "Either data filename or data stream should be specified, but not both");
			}
			if (!sbx200hu.u(dataFile) && !File.Exists(dataFile))
			{
				sbx200hu.b(0x1400002, "Data file does not exist");
			}
			// Reset to 1 so a result from an earlier Verify is not read if no verify response is
			// handled.
			verificationStatus = 1;
			resultData = SBUtils.__Global.EmptyArray();
			correlationValue = SBUtils.__Global.EmptyArray();
			Stream stream;
			Stream dataSource;
			byte[] data;
			byte[] signature;
			if (!sbx200hu.u(inputFile))
			{
				stream = sbx200h1.d(inputFile);
				try
				{
					signature = SBStreams.__Global.StreamReadAll(stream);
				}
				finally
				{
					object temp = stream;
					sbx200hu.a(ref temp);
					stream = (Stream) temp;
				}
			}
			else
			{
				stream = inputStream;
				signature = SBStreams.__Global.StreamReadAll(stream);
			}
			if (!sbx200hu.u(dataFile))
			{
				dataSource = sbx200h1.d(dataFile);
				try
				{
					data = SBStreams.__Global.StreamReadAll(dataSource);
				}
				finally
				{
					object temp = dataSource;
					sbx200hu.a(ref temp);
					dataSource = (Stream) temp;
				}
			}
			else
			{
				dataSource = dataStream;
				data = SBStreams.__Global.StreamReadAll(dataSource);
			}
			PrepareTransport();
			BeginRequest();
			TElKMIPCryptographicParameters crypto = new TElKMIPCryptographicParameters();
			try
			{
				crypto.HashingAlgorithm = SBKMIPCommon.__Global.KMIPHashAlgorithm(sbx200h2.d(hashAlgorithm));
				// No correlation value is passed and both indicators are false, so the data and
				// signature are verified in a single request.
				client.SignatureVerify(keyId, crypto, data, signature, null, false, false, null);
				SendRequest();
			}
			finally
			{
				object temp = crypto;
				sbx200hu.a(ref temp);
				crypto = (TElKMIPCryptographicParameters) temp;
			}
			if (!sbx200hu.u(lastError))
			{
				sbx200hu.b(0x1400001, lastError);
			}
		}

		/// <summary>
		/// Encrypts a message with a KMIP server's key
		/// </summary>
		/// <param name="keyId">Object's Unique Identifier</param>
		[sbx200hr("Encrypt")]
		public void Encrypt(string keyId)
		{
			// Encrypts the input with the server key keyId and writes the result to the output,
			// using the same validation, chunking, correlation and output rules as Sign, plus
			// optional block cipher mode, padding, tag length, random IV flag and the IV, counter
			// or nonce.
			if (sbx200hu.u(keyId))
			{
				sbx200hu.b(0x100001, "No unique identified specified");
			}
			if (sbx200hu.u(inputFile) && (inputStream == null))
			{
				sbx200hu.b(0x100002, "Neither input filename nor an input stream have been provided");
			}
			if (!sbx200hu.u(inputFile) && (inputStream != null))
			{
				sbx200hu.b(0x100002, "Either input filename or input stream should be specified, but not both");
			}
			if (!sbx200hu.u(inputFile) && !File.Exists(inputFile))
			{
				sbx200hu.b(0x1400002, "The input file does not exist");
			}
			if (sbx200hu.u(outputFile) && (outputStream == null))
			{
				sbx200hu.b(0x100002, "Neither output filename nor output stream have been provided");
			}
			if (!sbx200hu.u(outputFile) && (outputStream != null))
			{
				sbx200hu.b(0x100002, "Either output filename or output stream should be specified, but not both");
			}
			Stream stream = null;
			byte[] buffer;
			if (!sbx200hu.u(inputFile))
			{
				stream = sbx200h1.d(inputFile);
				try
				{
					buffer = SBStreams.__Global.StreamReadAll(stream);
				}
				finally
				{
					object temp = stream;
					sbx200hu.a(ref temp);
					stream = (Stream) temp;
				}
			}
			else
			{
				stream = inputStream;
				buffer = SBStreams.__Global.StreamReadAll(stream);
			}
			PrepareTransport();
			resultData = SBUtils.__Global.EmptyArray();
			correlationValue = SBUtils.__Global.EmptyArray();
			int offset = 0;
			do
			{
				bool initIndicator = false;
				bool finalIndicator = false;
				int count = (buffer != null) ? buffer.Length : 0;
				if (((blockSize > 0) && (offset == 0)) && (blockSize < count))
				{
					initIndicator = true;
				}
				if (((blockSize > 0) && (offset != 0)) && ((offset + blockSize) >= count))
				{
					finalIndicator = true;
				}
				BeginRequest();
				TElKMIPCryptographicParameters crypto = new TElKMIPCryptographicParameters();
				try
				{
					try
					{
						// Each optional parameter is set only behind its guard; block cipher mode
						// and padding names go through sbx200i2.c and sbx200i2.b respectively.
						if (!sbx200hu.u(blockCipherMode))
						{
							crypto.BlockCipherMode = sbx200i2.c(blockCipherMode);
						}
						if (!sbx200hu.u(paddingMethod))
						{
							crypto.PaddingMethod = sbx200i2.b(paddingMethod);
						}
						if (tagLength > 0)
						{
							crypto.TagLength = tagLength;
						}
						// RandomIV is sent only after SetRandomIV has been called, whatever its
						// value.
						if (randomIVSet)
						{
							crypto.RandomIV = randomIV;
						}
						if (blockSize > 0)
						{
							count = (int) SBUtils.__Global.Min((long) blockSize, (long) (((buffer != null) ? buffer.Length : 0) - offset));
							// A chunk is a clone of count bytes starting at offset; ivCounterNonce
							// is the same for every chunk, while correlationValue is what the
							// previous chunk's response left, empty for the first.
							client.Encrypt(keyId, crypto, SBUtils.__Global.CloneArray(buffer, offset, count), ivCounterNonce, correlationValue, initIndicator, finalIndicator, null);
						}
						else
						{
							client.Encrypt(keyId, crypto, buffer, ivCounterNonce, correlationValue, initIndicator, finalIndicator, null);
						}
						offset += count;
						SendRequest();
					}
					catch (Exception exception)
					{
						lastError = exception.Message;
						break;
					}
				}
				finally
				{
					object temp = crypto;
					sbx200hu.a(ref temp);
					crypto = (TElKMIPCryptographicParameters) temp;
				}
			}
			while ((offset < ((buffer != null) ? buffer.Length : 0)) && sbx200hu.u(lastError));
			// As in Sign, output is written only after the loop ends without an error, and it
			// holds resultData from the last response.
			if (sbx200hu.u(lastError))
			{
				if (!sbx200hu.u(outputFile))
				{
					stream = sbx200h1.c(outputFile);
					try
					{
						SBStreams.__Global.StreamWrite(stream, resultData);
					}
					finally
					{
						object temp = stream;
						sbx200hu.a(ref temp);
						stream = (Stream) temp;
					}
				}
				else
				{
					stream = outputStream;
					SBStreams.__Global.StreamWrite(stream, resultData);
				}
			}
			else
			{
				sbx200hu.b(0x1400001, lastError);
			}
		}

		/// <summary>
		/// Decrypts a message with a KMIP server's key
		/// </summary>
		/// <param name="keyId">Object's Unique Identifier</param>
		[sbx200hr("Decrypt")]
		public void Decrypt(string keyId)
		{
			// Mirrors Encrypt for decryption: the same input and output validation, chunking with
			// init and final indicators, optional cipher parameters and correlation value
			// chaining, with the decrypted bytes of the last response written to the output.
			if (sbx200hu.u(keyId))
			{
				sbx200hu.b(0x100001, "No unique identified specified");
			}
			if (sbx200hu.u(inputFile) && (inputStream == null))
			{
				sbx200hu.b(0x100002, "Neither input filename nor an input stream have been provided");
			}
			if (!sbx200hu.u(inputFile) && (inputStream != null))
			{
				sbx200hu.b(0x100002, "Either input filename or input stream should be specified, but not both");
			}
			if (!sbx200hu.u(inputFile) && !File.Exists(inputFile))
			{
				sbx200hu.b(0x1400002, "The input file does not exist");
			}
			if (sbx200hu.u(outputFile) && (outputStream == null))
			{
				sbx200hu.b(0x100002, "Neither output filename nor output stream have been provided");
			}
			if (!sbx200hu.u(outputFile) && (outputStream != null))
			{
				sbx200hu.b(0x100002, "Either output filename or output stream should be specified, but not both");
			}
			Stream stream = null;
			byte[] buffer;
			if (!sbx200hu.u(inputFile))
			{
				stream = sbx200h1.d(inputFile);
				try
				{
					buffer = SBStreams.__Global.StreamReadAll(stream);
				}
				finally
				{
					object temp = stream;
					sbx200hu.a(ref temp);
					stream = (Stream) temp;
				}
			}
			else
			{
				stream = inputStream;
				buffer = SBStreams.__Global.StreamReadAll(stream);
			}
			PrepareTransport();
			resultData = SBUtils.__Global.EmptyArray();
			correlationValue = SBUtils.__Global.EmptyArray();
			int offset = 0;
			do
			{
				bool initIndicator = false;
				bool finalIndicator = false;
				// Example with blockSize 0: no flags are set, count stays the full length, one
				// request is sent, and the loop exits because offset then equals the length.
				int count = (buffer != null) ? buffer.Length : 0;
				if (((blockSize > 0) && (offset == 0)) && (blockSize < count))
				{
					initIndicator = true;
				}
				if (((blockSize > 0) && (offset != 0)) && ((offset + blockSize) >= count))
				{
					finalIndicator = true;
				}
				BeginRequest();
				TElKMIPCryptographicParameters crypto = new TElKMIPCryptographicParameters();
				try
				{
					try
					{
						if (!sbx200hu.u(blockCipherMode))
						{
							crypto.BlockCipherMode = sbx200i2.c(blockCipherMode);
						}
						if (!sbx200hu.u(paddingMethod))
						{
							crypto.PaddingMethod = sbx200i2.b(paddingMethod);
						}
						if (tagLength > 0)
						{
							crypto.TagLength = tagLength;
						}
						if (randomIVSet)
						{
							crypto.RandomIV = randomIV;
						}
						if (blockSize > 0)
						{
							count = (int) SBUtils.__Global.Min((long) blockSize, (long) (((buffer != null) ? buffer.Length : 0) - offset));
							// The chunk is a clone, so buffer itself is never changed by the
							// request.
							client.Decrypt(keyId, crypto, SBUtils.__Global.CloneArray(buffer, offset, count), ivCounterNonce, correlationValue, initIndicator, finalIndicator, null);
						}
						else
						{
							client.Decrypt(keyId, crypto, buffer, ivCounterNonce, correlationValue, initIndicator, finalIndicator, null);
						}
						offset += count;
						SendRequest();
					}
					catch (Exception exception)
					{
						lastError = exception.Message;
						break;
					}
				}
				finally
				{
					object temp = crypto;
					sbx200hu.a(ref temp);
					crypto = (TElKMIPCryptographicParameters) temp;
				}
			}
			while ((offset < ((buffer != null) ? buffer.Length : 0)) && sbx200hu.u(lastError));
			// Output is written only when the lastError check holds; otherwise lastError goes to
			// sbx200hu.b and the output file or stream is left untouched.
			if (sbx200hu.u(lastError))
			{
				if (!sbx200hu.u(outputFile))
				{
					stream = sbx200h1.c(outputFile);
					try
					{
						SBStreams.__Global.StreamWrite(stream, resultData);
					}
					finally
					{
						object temp = stream;
						sbx200hu.a(ref temp);
						stream = (Stream) temp;
					}
				}
				else
				{
					stream = outputStream;
					SBStreams.__Global.StreamWrite(stream, resultData);
				}
			}
			else
			{
				sbx200hu.b(0x1400001, lastError);
			}
		}
	}
}
