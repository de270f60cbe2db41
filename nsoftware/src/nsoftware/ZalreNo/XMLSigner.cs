/*
 * Signs XML documents or raw data with an XML signature, producing a detached, enveloping or
 * enveloped result. Settings are kept in fields and are copied into a short-lived library signer
 * that CreateSigner builds at the start of each signing call and FreeSigner releases at its end.
 * SignInternal checks the input sources, loads the document or the raw bytes, chooses the target
 * nodes and references, attaches certificates as key info, and generates the signature.
 * SaveDocument then writes the shared _document to a file, a stream or _outputBytes. Asynchronous
 * signing takes two calls: SignAsyncBegin returns a request string, and SignAsyncEnd must later be
 * given the reply and the same input again.
 */
namespace Nsoftware.ZalreNo;

using System;

/// <summary>
/// Signs an XML document.
/// </summary>
[SBComponent("XMLSigner", 1794, "")]
public class XMLSigner : ZalreNo {
	/// <summary>
	/// Internal signature type codes, compared against _signatureType and _signer.SignatureType.
	/// The public getter and setter convert them through XMLHelper.
	/// </summary>
	private const short SignatureTypeDetached = 1;
	private const short SignatureTypeEnveloping = 2;
	private const short SignatureTypeEnveloped = 4;

	/// <summary>
	/// Set only when the owner passed to the constructor is a Config; while it is null, no events
	/// fire and ExternalSign returns an empty signature.
	/// </summary>
	protected Config _events;
	/// <summary>
	/// Document shared by load, sign and save. It is created in the constructor and replaced during
	/// signing for non-XML input and for detached output.
	/// </summary>
	protected SBXMLCore.TElXMLDOMDocument _document;
	/// <summary>
	/// Exists only during a signing call and is null otherwise, which HandleResolveReference checks
	/// for.
	/// </summary>
	protected SBXMLSig.TElXMLSigner _signer;
	protected string _inputFile;
	protected string _outputFile;
	protected System.IO.Stream _inputStream;
	protected System.IO.Stream _outputStream;
	/// <summary>
	/// Raw input buffer. SignInternal empties it afterwards when the input came from a file or
	/// stream, but keeps bytes that were set directly.
	/// </summary>
	protected byte[] _inputBytes;
	/// <summary>
	/// Filled only when neither an output file nor an output stream is set.
	/// </summary>
	protected byte[] _outputBytes;
	protected string _inputType;
	protected string _encoding;
	protected string _xmlElement;
	/// <summary>
	/// Each collection field is paired with a Value field. The owned collection keeps its identity,
	/// and the Value field either points to it or is null after the setter is given null. The
	/// getter returns the Value field.
	/// </summary>
	protected IDsigTransforms _namespaces;
	protected IDsigTransforms _namespacesValue;
	protected Certificate _signingCertificate;
	/// <summary>
	/// Owned chain and its public view, handled the same way as _namespaces and _namespacesValue.
	/// </summary>
	protected TrustedCerts _signingChain;
	protected TrustedCerts _signingChainValue;
	/// <summary>
	/// Owned reference settings and their public view. The index of an entry here matches the index
	/// of the library reference built from it.
	/// </summary>
	protected XMLReferences _references;
	protected XMLReferences _referencesValue;
	/// <summary>
	/// Internal code from XMLHelper.PublicToSignatureType, read when CreateSigner runs.
	/// </summary>
	protected short _signatureType;
	protected short _canonicalizationMethod;
	protected string _inclusiveNamespacesPrefixList;
	protected string _hashAlgorithm;
	protected bool _usePSS;
	protected bool _includeKey;
	protected bool _includeKeyValue;
	protected short _keyInfoDetails;
	protected string _keyName;
	protected string _envelopingObjectId;
	protected string _envelopingObjectEncoding;
	protected string _envelopingObjectMimeType;
	protected string _detachedResourceUri;
	/// <summary>
	/// Holds 0 to 4, mapped to names by GetSignatureCompliance.
	/// </summary>
	protected short _signatureCompliance;
	protected string _signatureId;
	protected string _signedInfoId;
	protected string _signatureValueId;
	protected string _keyInfoId;
	protected string _sigPropRefId;
	protected string _signaturePrefix;
	protected string _idAttributeName;
	protected string _idAttributeNamespaceUri;
	protected string _tempPath;
	protected AsyncParametersDC _asyncParameters;

	/// <summary>
	/// Events are routed only through a Config owner; other owner types leave _events null.
	/// </summary>
	protected virtual void AssignEvents(object owner) {
		if (owner is Config)
		{
			_events = (Config) (owner);
		}
	}

	/// <summary>
	/// Copies the current settings into a new library signer and wires the format and resolve
	/// handlers. The remote sign handler is wired separately in SignInternal, and only for external
	/// signing. Because the settings are read at this moment, later setter calls affect only the
	/// next signing call.
	/// </summary>
	protected virtual SBXMLSig.TElXMLSigner CreateSigner() {
		SBXMLSig.TElXMLSigner signer = new SBXMLSig.TElXMLSigner((SBBaseClasses.Component)null);
		signer.SignatureType = _signatureType;
		signer.CanonicalizationMethod = _canonicalizationMethod;
		// The inclusive prefix list is passed on only for methods 3 and 4, so for any other method
		// a configured list has no effect.
		if ((_canonicalizationMethod == 3) || (_canonicalizationMethod == 4))
		{
			signer.InclusiveNamespacesPrefixList = _inclusiveNamespacesPrefixList;
		}
		signer.IncludeKey = _includeKey;
		signer.KeyName = _keyName;
		signer.EnvelopingObjectID = _envelopingObjectId;
		signer.EnvelopingObjectEncoding = _envelopingObjectEncoding;
		signer.EnvelopingObjectMimeType = _envelopingObjectMimeType;
		signer.SignatureCompliance = _signatureCompliance;
		signer.OnFormatText += new SBXMLSec.TSBXMLFormatTextEvent(HandleFormatText);
		signer.OnFormatElement += new SBXMLSec.TSBXMLFormatElementEvent(HandleFormatElement);
		signer.OnResolveReference += new SBXMLSig.TSBXMLResolveReferenceEvent(HandleResolveReference);
		return signer;
	}

	/// <summary>
	/// Frees the signer and sets _signer back to null through the ref, so HandleResolveReference
	/// can tell that no signing is under way.
	/// </summary>
	protected virtual void FreeSigner() {
		object signer = _signer;
		Utils.FreeAndNil(ref signer);
		_signer = (SBXMLSig.TElXMLSigner)signer;
	}

	/// <summary>
	/// Fills _inputBytes for non-XML input. A file takes precedence over a stream. If neither is
	/// set, the bytes already given to SetInputBytes are left as they are.
	/// </summary>
	protected void LoadInputData() {
		try
		{
			System.IO.Stream stream;
			if (!Utils.IsEmpty(_inputFile))
			{
				stream = IOUtils.OpenFileRead(_inputFile);
				try
				{
					// A stream this method opened is freed in the finally block. A caller's stream
					// is only read and stays open.
					_inputBytes = IOUtils.ReadAllBytes(stream);
				}
				finally
				{
					object obj = stream;
					Utils.FreeAndNil(ref obj);
					stream = (System.IO.Stream)obj;
				}
			}
			else if (_inputStream != null)
			{
				stream = _inputStream;
				_inputBytes = IOUtils.ReadAllBytes(stream);
			}
		}
		catch (Exception ex)
		{
			// Any failure is rethrown through IOUtils.RaiseException with a load message.
			IOUtils.RaiseException(ex, "Failed to load the file");
		}
	}

	/// <summary>
	/// Loads _document from the input file, else from the caller's stream, else from a memory
	/// stream over _inputBytes. Hooks run before and after the load.
	/// </summary>
	protected void LoadDocument() {
		try
		{
			CallHook(0, "XMLSigner.BeforeOpenDocument.XMLDocument", (object)_document);
			if (!Utils.IsEmpty(_inputFile))
			{
				_document.LoadFromFile(_inputFile, _encoding, true);
			}
			else
			{
				System.IO.Stream stream;
				if (_inputStream == null)
				{
					stream = IOUtils.CreateMemoryStream(_inputBytes);
				}
				else
				{
					stream = _inputStream;
				}
				try
				{
					_document.LoadFromStream(stream, _encoding, true);
				}
				finally
				{
					// Only the temporary memory stream is freed, so a stream the caller owns stays
					// open after loading.
					if ((object)stream != (object)_inputStream)
					{
						object obj = stream;
						Utils.FreeAndNil(ref obj);
						stream = (System.IO.Stream)obj;
					}
				}
			}
			CallHook(0, "XMLSigner.AfterLoadDocument.XMLDocument", (object)_document);
		}
		catch (Exception ex)
		{
			IOUtils.RaiseException(ex, "Failed to load the file");
		}
	}

	/// <summary>
	/// Writes _document to the output file, else to the caller's stream, else to a temporary memory
	/// stream whose contents become _outputBytes.
	/// </summary>
	protected void SaveDocument() {
		try
		{
			CallHook(0, "XMLSigner.BeforeSaveDocument.XMLDocument", (object)_document);
			if (!Utils.IsEmpty(_outputFile))
			{
				_document.SaveToFile(_outputFile, 0, _encoding);
			}
			else
			{
				System.IO.Stream stream;
				if (_outputStream == null)
				{
					stream = new System.IO.MemoryStream();
				}
				else
				{
					stream = _outputStream;
				}
				try
				{
					_document.SaveToStream(stream, (short)(0), _encoding);
					if (_outputStream == null)
					{
						// Writing leaves the position at the end, so the stream is rewound before
						// its contents are read back.
						stream.Position = 0L;
						_outputBytes = IOUtils.ReadAllBytes(stream);
					}
				}
				finally
				{
					// As with loading, only the temporary stream is freed, never the caller's.
					if ((object)stream != (object)_outputStream)
					{
						object obj = stream;
						Utils.FreeAndNil(ref obj);
						stream = (System.IO.Stream)obj;
					}
				}
			}
		}
		catch (Exception ex)
		{
			IOUtils.RaiseException(ex, "Failed to save the file");
		}
	}

	/// <summary>
	/// Adds one reference covering the whole input, using the configured hash. For an enveloped
	/// signature with no target element it returns without adding anything.
	/// </summary>
	protected void AddDefaultReference(SBXMLCore.TElXMLDOMElement element) {
		if ((_signer.SignatureType == SignatureTypeEnveloped) && element == null)
		{
			return;
		}
		SBXMLSec.TElXMLReference reference = new SBXMLSec.TElXMLReference();
		_signer.References.Add(reference);
		reference.DigestMethod = SBXMLSec.__Global.HashAlgorithmToDigestMethod(HashUtils.DigestNameToAlgorithm(_hashAlgorithm));
		if (_signer.SignatureType == SignatureTypeEnveloped)
		{
			string uri;
			// When the target is the root element, its parent is the document, and the empty URI
			// refers to the whole document, as XML-DSig defines.
			if (element.ParentNode is SBXMLCore.TElXMLDOMDocument)
			{
				uri = "";
			}
			else
			{
				// Otherwise an existing ID attribute is reused. If there is none, an ID such as
				// "id-123456" is generated from a random number below 2147483647 and written onto
				// the element, so the "#id-123456" reference can resolve.
				uri = XMLHelper.GetIDAttribute(element, _idAttributeName, _idAttributeNamespaceUri);
				if (string.IsNullOrEmpty(uri))
				{
					uri = "id-" + Utils.IntToStr((long)SBRandom.__Global.SBRndGenerate(2147483647u));
					XMLHelper.SetIDAttribute(element, uri, _idAttributeName, _idAttributeNamespaceUri);
				}
				uri = "#" + uri;
			}
			reference.URI = uri;
			reference.URINode = element;
			// The enveloped transform leaves the signature element itself out of the digest,
			// because it is placed inside the content it signs.
			reference.TransformChain.AddEnvelopedSignatureTransform();
		}
		else if (_signer.SignatureType == SignatureTypeEnveloping)
		{
			// Enveloping signatures point at the object ID. If none is set, a random "id-…" value
			// is generated and stored on the signer, where CreateDataObject and
			// CreateObjectFromNodes later read it.
			if (string.IsNullOrEmpty(_signer.EnvelopingObjectID))
			{
				_signer.EnvelopingObjectID = "id-" + Utils.IntToStr((long)SBRandom.__Global.SBRndGenerate(2147483647u));
			}
			reference.URI = "#" + _signer.EnvelopingObjectID;
		}
		else
		{
			// For detached signatures, XML input is hashed as the document element node, while
			// other input is hashed as a copy of the raw bytes.
			reference.URI = _detachedResourceUri;
			if (IsXmlInput())
			{
				reference.URINode = _document.DocumentElement;
			}
			else
			{
				reference.URIData = SBUtils.__Global.CloneArray(_inputBytes);
			}
		}
	}

	/// <summary>
	/// Shared core of Sign, SignExternal and SignAsyncBegin. External signing sends the hash
	/// through the remote sign event. Asynchronous signing returns a state for the caller to
	/// serialize, while the other modes return null. The document is saved only when no exception
	/// escapes.
	/// </summary>
	protected SBDC.TElDCAsyncState SignInternal(bool external, bool asynchronous) {
		SBXMLSec.TElXMLKeyInfoX509Data keyData;
		SBCustomCertStorage.TElMemoryCertStorage certStorage;
		SBXMLCore.TElXMLDOMDocument oldDocument;
		SBXMLCore.TElXMLDOMElement targetElement;
		SBXMLCore.TElXMLNodeSet nodes;
		string baseUri;
		SBXMLSig.TElXMLObject dataObject;
		SBDCSec.TElDCParameters dcParameters;
		SBDCSec.TElDCClientPSKRequestSignatureHandler signatureHandler;
		SBDC.TSBDCAsyncSignMethod asyncSignMethod = default(SBDC.TSBDCAsyncSignMethod);
		SBXMLCore.TElXMLDOMNode targetNode;
		SBDC.TElDCAsyncState result = null;
		object obj;
		// Non-XML input cannot host an enveloped signature, so that pairing is rejected at the
		// outset.
		if (!IsXmlInput() && (_signatureType == SignatureTypeEnveloped))
		{
			Utils.RaiseError(1048578, "Neither input filename nor an input stream have been provided");
		}
		// XML input needs some source unless the signature is detached.
		if (IsXmlInput() && (_signatureType != SignatureTypeDetached) && Utils.IsEmpty(_inputFile) && _inputStream == null && (_inputBytes == null || _inputBytes.Length == 0))
		{
			Utils.RaiseError(1048578, "Neither input filename nor an input stream have been provided");
		}
		if (!Utils.IsEmpty(_inputFile) && _inputStream != null)
		{
			Utils.RaiseError(1048578, "Either input filename or input stream should be specified, but not both");
		}
		if (!Utils.IsEmpty(_inputFile) && !System.IO.File.Exists(_inputFile))
		{
			Utils.RaiseError(39845889, "The input file does not exist");
		}
		if (!Utils.IsEmpty(_outputFile) && _outputStream != null)
		{
			Utils.RaiseError(1048578, "Either output filename or output stream should be specified, but not both");
		}
		// The local private key is needed only for plain signing. External and asynchronous
		// signing get the signature value elsewhere.
		if (!external && !asynchronous)
		{
			if (_signingCertificate == null || _signingCertificate.GetCertificate() == null)
			{
				Utils.RaiseError(1048578, "No signing certificate is provided");
			}
			if (!_signingCertificate.GetCertificate().PrivateKeyExists)
			{
				Utils.RaiseError(1048581, "The certificate does not have an associated private key");
			}
		}
		// XML input is parsed into _document only when a source exists. Non-XML input gets a fresh
		// empty document that will hold the signature output, and its raw bytes are read
		// separately.
		if (IsXmlInput())
		{
			if (!Utils.IsEmpty(_inputFile) || _inputStream != null || (_inputBytes != null && _inputBytes.Length > 0))
			{
				LoadDocument();
			}
		}
		else
		{
			obj = _document;
			Utils.FreeAndNil(ref obj);
			_document = (SBXMLCore.TElXMLDOMDocument)obj;
			_document = new SBXMLCore.TElXMLDOMDocument();
			if (!Utils.IsEmpty(_inputFile) || _inputStream != null)
			{
				LoadInputData();
			}
		}
		targetElement = null;
		targetNode = null;
		keyData = null;
		oldDocument = null;
		dataObject = null;
		// Cleared so that bytes from an earlier call do not remain when this call writes to a file
		// or stream.
		_outputBytes = Utils.EmptyBytes();
		_signer = CreateSigner();
		if (external)
		{
			_signer.OnRemoteSign += new SBXMLSig.TSBXMLRemoteSignEvent(HandleRemoteSign);
		}
		// Holds the signing certificate and chain used for key info and for choosing the signature
		// method. It is freed in the finally block.
		certStorage = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component)null);
		try
		{
			baseUri = "";
			if (_signer.SignatureType == SignatureTypeEnveloped)
			{
				// An enveloped signature is inserted into the element that _xmlElement selects, so
				// a missing element is an error.
				targetElement = XMLHelper.FindElement(_document, _xmlElement, _namespaces);
				if (targetElement == null)
				{
					Utils.RaiseError(39845896, ("XML element not found: " + _xmlElement));
				}
			}
			else if (_signer.SignatureType == SignatureTypeEnveloping)
			{
				if (IsXmlInput())
				{
					// With exactly one match, that node is wrapped through SaveEnveloping. With
					// several matches, they are moved into an object and the signature becomes
					// enveloped inside the parent of the first match.
					nodes = XMLHelper.FindElements(_document, _xmlElement, _namespaces);
					try
					{
						if ((nodes == null) || (nodes.Count == 0))
						{
							Utils.RaiseError(39845896, ("XML element not found: " + _xmlElement));
						}
						if (nodes.Count == 1)
						{
							targetNode = nodes[0];
						}
						else
						{
							// The default reference is added while the type is still enveloping,
							// so it points at the object ID before the type is switched to
							// enveloped.
							if (_references.Count == 0)
							{
								AddDefaultReference((SBXMLCore.TElXMLDOMElement) (null));
							}
							_signer.SignatureType = SignatureTypeEnveloped;
							targetElement = (SBXMLCore.TElXMLDOMElement)(object)nodes[0].ParentNode;
							dataObject = CreateObjectFromNodes(nodes);
						}
					}
					finally
					{
						obj = nodes;
						Utils.FreeAndNil(ref obj);
						nodes = (SBXMLCore.TElXMLNodeSet)obj;
					}
				}
				else
				{
					// Non-XML data is placed in an object that the default reference points to,
					// and the type is switched to detached. SaveDetached then produces a new
					// document that holds the signature and the object.
					if (_references.Count == 0)
					{
						AddDefaultReference((SBXMLCore.TElXMLDOMElement) (null));
					}
					_signer.SignatureType = SignatureTypeDetached;
					dataObject = CreateDataObject();
				}
			}
			else
			{
				// A detached signature uses the detached resource URI as the base for resolving
				// user references.
				baseUri = _detachedResourceUri;
			}
			// User-defined references take priority. The default reference is added only when no
			// user references exist and none were added above.
			if (_references.Count > 0)
			{
				XMLHelper.ConvertReferences(_references, _signer.References, _document, _inputBytes, _namespaces, _idAttributeName, _idAttributeNamespaceUri, SBXMLUtils.__Global.StringToXMLString(baseUri));
			}
			else if (_signer.References.Count == 0)
			{
				AddDefaultReference(targetElement);
			}
			// The signing certificate goes in first, then the chain. Key data is attached only
			// when at least one certificate is present.
			if (_signingCertificate != null && _signingCertificate.GetCertificate() != null)
			{
				certStorage.Add((SBX509.TElX509Certificate)(_signingCertificate.GetCertificate()), true);
			}
			CertUtils.AddCertificates(_signingChain, (SBCustomCertStorage.TElCustomCertStorage)certStorage, false);
			if (certStorage.Count > 0)
			{
				keyData = new SBXMLSec.TElXMLKeyInfoX509Data(false);
				keyData.IncludeKeyValue = _includeKeyValue;
				keyData.IncludeDataParams = _keyInfoDetails;
				keyData.CertStorage = certStorage;
				_signer.KeyData = keyData;
			}
			// The signature method is derived from the stored certificates, the hash name and the
			// PSS flag.
			_signer.SignatureMethod = XMLHelper.GetSignatureMethod((SBCustomCertStorage.TElCustomCertStorage)(certStorage), HashUtils.DigestNameToAlgorithm(_hashAlgorithm), _usePSS, true);
			CallHook(0, "XMLSigner.BeforeSign.XMLSigner", (object)_signer);
			if (asynchronous)
			{
				_signer.GenerateSignatureAsync();
			}
			else
			{
				_signer.GenerateSignature();
			}
			// The prefix and IDs are applied to the signature object produced by generation. An
			// empty setting keeps the library's default.
			_signer.Signature.SignaturePrefix = _signaturePrefix;
			if (!Utils.IsEmpty(_signatureId))
			{
				_signer.Signature.ID = _signatureId;
				// When a signature ID is set and qualifying properties exist, their Target is
				// repointed to "#" plus the new ID so the two stay linked.
				if ((_signer.XAdESProcessor != null) && _signer.XAdESProcessor.QualifyingProperties != null)
				{
					_signer.XAdESProcessor.QualifyingProperties.Target = "#" + _signatureId;
				}
			}
			if (!Utils.IsEmpty(_signedInfoId))
			{
				_signer.Signature.SignedInfo.ID = _signedInfoId;
			}
			if (!Utils.IsEmpty(_signatureValueId))
			{
				_signer.Signature.SignatureValue.ID = _signatureValueId;
			}
			if (!Utils.IsEmpty(_keyInfoId))
			{
				_signer.Signature.KeyInfo.ID = _keyInfoId;
			}
			if (!Utils.IsEmpty(_sigPropRefId))
			{
				_signer.Signature.SignedInfo.SigPropRef.ID = _sigPropRefId;
			}
			// Ownership passes to the signature, and the local variable is cleared so the finally
			// block does not free the object.
			if (dataObject != null)
			{
				_signer.Signature.Objects.Add(dataObject);
				dataObject = null;
			}
			try
			{
				if (!asynchronous)
				{
					if (_signer.SignatureType == SignatureTypeDetached)
					{
						// SaveDetached returns a new document, which replaces _document. The
						// previous document is freed here, and SaveDocument writes the new one.
						oldDocument = _document;
						_document = _signer.SaveDetached();
						obj = oldDocument;
						Utils.FreeAndNil(ref obj);
						oldDocument = (SBXMLCore.TElXMLDOMDocument)obj;
					}
					else if (_signer.SignatureType == SignatureTypeEnveloping)
					{
						_signer.SaveEnveloping(targetNode);
					}
					else
					{
						_signer.SaveEnveloped(targetElement);
					}
				}
				else
				{
					if (_signer.SignatureType == SignatureTypeDetached)
					{
						// For asynchronous detached signing, the signature is built in a new empty
						// document. The old document is freed in the finally block.
						oldDocument = _document;
						_document = new SBXMLCore.TElXMLDOMDocument();
						targetNode = _document;
					}
					else if (targetElement != null)
					{
						targetNode = targetElement;
					}
					// Sign method 1 maps to PKCS#7 and 0 to PKCS#1. Any other value is rejected.
					if (_asyncParameters.GetSignMethod() == 1)
					{
						asyncSignMethod = SBDC.TSBDCAsyncSignMethod.asmPKCS7;
					}
					else if (_asyncParameters.GetSignMethod() == 0)
					{
						asyncSignMethod = SBDC.TSBDCAsyncSignMethod.asmPKCS1;
					}
					else
					{
						Utils.RaiseError(1048578, "Unsupported async sign method");
					}
					signatureHandler = new SBDCSec.TElDCClientPSKRequestSignatureHandler();
					dcParameters = new SBDCSec.TElDCParameters();
					try
					{
						if (!string.IsNullOrEmpty(_asyncParameters.CustomParams))
						{
							// Custom parameters are passed as UTF-8 under a fixed parameter name,
							// only when they are non-empty.
							dcParameters.Parameters.Add(SBStrUtils.__Global.StrToUTF8("neocps"), SBStrUtils.__Global.StrToUTF8(_asyncParameters.CustomParams), 0);
						}
						signatureHandler.KeyID = _asyncParameters.GetKeyId();
						signatureHandler.KeySecret = _asyncParameters.GetKeySecret();
						dcParameters.AsyncSignMethod = asyncSignMethod;
						dcParameters.RequestedCertificates = SBDC.TSBDCRequestedCertificatesOption.rcoChain;
						dcParameters.SecurityParameters.SignatureHandler = signatureHandler;
						dcParameters.SecurityParameters.UseAuthenticatedRequests = true;
						dcParameters.SecurityParameters.HashAlgorithm = _asyncParameters.HashAlgorithm;
						dcParameters.PublicKeyAlgorithm = _asyncParameters.PublicKeyAlgorithm;
						// targetNode is passed by reference, and the returned state is what
						// SignAsyncBegin serializes into the request.
						result = _signer.InitiateAsyncSign(dcParameters, ref targetNode, SBStrUtils.__Global.StrToUTF8(_asyncParameters.GetData()));
					}
					finally
					{
						obj = dcParameters;
						Utils.FreeAndNil(ref obj);
						dcParameters = (SBDCSec.TElDCParameters)obj;
						obj = signatureHandler;
						Utils.FreeAndNil(ref obj);
						signatureHandler = (SBDCSec.TElDCClientPSKRequestSignatureHandler)obj;
					}
				}
			}
			catch (Exception ex)
			{
				IOUtils.RaiseException(ex, "Failed to sign data");
			}
		}
		finally
		{
			obj = keyData;
			Utils.FreeAndNil(ref obj);
			keyData = (SBXMLSec.TElXMLKeyInfoX509Data)obj;
			obj = certStorage;
			Utils.FreeAndNil(ref obj);
			certStorage = (SBCustomCertStorage.TElMemoryCertStorage)obj;
			obj = oldDocument;
			Utils.FreeAndNil(ref obj);
			oldDocument = (SBXMLCore.TElXMLDOMDocument)obj;
			FreeSigner();
			// Bytes that came from a file or stream are discarded. Bytes set directly are kept, so
			// SignAsyncEnd can be given the same input.
			if (!Utils.IsEmpty(_inputFile) || _inputStream != null)
			{
				_inputBytes = Utils.EmptyBytes();
			}
			obj = dataObject;
			Utils.FreeAndNil(ref obj);
			dataObject = (SBXMLSig.TElXMLObject)obj;
		}
		// This runs in asynchronous mode too, writing the document as it stands after
		// InitiateAsyncSign.
		SaveDocument();
		return result;
	}

	/// <summary>
	/// The match is case-insensitive, so "xml" and "XML" both count. "data" and "base64" are
	/// treated as raw input.
	/// </summary>
	protected bool IsXmlInput() {
		return string.Equals(_inputType, "xml", StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// Wraps the raw input in a signature object that carries the configured ID, MIME type and
	/// encoding. For input type base64 the bytes are stored as base64 text. Otherwise they are
	/// decoded as UTF-8 and added as a text node.
	/// </summary>
	protected SBXMLSig.TElXMLObject CreateDataObject() {
		SBXMLSig.TElXMLObject dataObject = new SBXMLSig.TElXMLObject();
		dataObject.ID = _signer.EnvelopingObjectID;
		dataObject.MimeType = _signer.EnvelopingObjectMimeType;
		dataObject.Encoding = _signer.EnvelopingObjectEncoding;
		byte[] data = _inputBytes;
		if (string.Equals(_inputType, "base64", StringComparison.OrdinalIgnoreCase))
		{
			dataObject.DataList.Add(_document.CreateTextNode(SBXMLUtils.__Global.ConvertToBase64String(data)));
		}
		else
		{
			dataObject.DataList.Add(_document.CreateTextNode(SBStrUtils.__Global.UTF8ToStr(data), true));
		}
		SBUtils.__Global.ReleaseArray(ref data);
		return dataObject;
	}

	/// <summary>
	/// Each node is deep-cloned into the object and then removed from its parent, so the content
	/// appears only inside the signature object.
	/// </summary>
	protected SBXMLSig.TElXMLObject CreateObjectFromNodes(SBXMLCore.TElXMLNodeSet nodes) {
		SBXMLSig.TElXMLObject dataObject = new SBXMLSig.TElXMLObject();
		dataObject.ID = _signer.EnvelopingObjectID;
		dataObject.MimeType = _signer.EnvelopingObjectMimeType;
		dataObject.Encoding = _signer.EnvelopingObjectEncoding;
		int count = nodes.Count;
		for (int i = 0; i < count; i++)
		{
			SBXMLCore.TElXMLDOMNode node = nodes[i];
			dataObject.DataList.Add(node.CloneNode(true));
			node.ParentNode.RemoveChild(node);
		}
		return dataObject;
	}

	/// <summary>
	/// Called by the library during external signing. The bytes returned become the signature
	/// value.
	/// </summary>
	protected void HandleRemoteSign(object sender, byte[] hash, ref byte[] signedData) {
		signedData = ExternalSign(hash);
	}

	/// <summary>
	/// The text goes through a one-element array so the event handler can replace it. Without a
	/// Config owner, the text is left unchanged.
	/// </summary>
	protected void HandleFormatText(object sender, ref string text, short textType, int level, string path) {
		if (_events != null)
		{
			string[] textRef = Utils.ToRefArray(text);
			_events.FireFormatText(textRef, textType, level, path);
			text = Utils.FromRefArray(textRef);
		}
	}

	/// <summary>
	/// Element children (DOM node type 1) are looked for, so handlers can tell elements with child
	/// elements apart from text-only or empty ones.
	/// </summary>
	protected void HandleFormatElement(object sender, SBXMLCore.TElXMLDOMElement element, int level, string path, ref string startTagWhitespace, ref string endTagWhitespace) {
		if (_events != null)
		{
			string[] startRef;
			string[] endRef;
			SBXMLCore.TElXMLDOMNode child;
			bool hasChildElements = false;
			if (element.FirstChild != null)
			{
				for (child = element.FirstChild; (child != null); child = child.NextSibling)
				{
					if (child.NodeType == 1)
					{
						hasChildElements = true;
						break;
					}
				}
			}
			startRef = Utils.ToRefArray(startTagWhitespace);
			endRef = Utils.ToRefArray(endTagWhitespace);
			_events.FireFormatElement(startRef, endRef, level, path, hasChildElements);
			startTagWhitespace = Utils.FromRefArray(startRef);
			endTagWhitespace = Utils.FromRefArray(endRef);
		}
	}

	/// <summary>
	/// Maps the library reference to the user setting with the same index, found by object
	/// identity. References with no user setting, such as the default one, are ignored.
	/// </summary>
	protected void HandleResolveReference(object sender, string uri, SBXMLSec.TElXMLReference reference) {
		if (_signer == null)
		{
			return;
		}
		ReferenceSetting setting;
		SBXMLCore.TElXMLDOMElement element;
		int index = -1;
		int count = _signer.References.Count;
		for (int i = 0; i < count; i++)
		{
			if ((object)_signer.References[i] == (object)reference)
			{
				index = i;
				break;
			}
		}
		if ((index < 0) || (index >= _references.Count))
		{
			return;
		}
		if (_events != null)
		{
			_events.FireResolveReference(uri, index);
		}
		// The bound is checked again after the event, so an index that no longer fits the
		// collection is not used.
		if (index >= _references.Count)
		{
			return;
		}
		setting = _references.GetItem(index);
		if (!Utils.IsEmpty(setting.GetTargetXMLElement()))
		{
			element = XMLHelper.FindElement(_document, setting.GetTargetXMLElement(), _namespaces);
			if (element == null)
			{
				Utils.RaiseError(39845896, ("XML element not found: " + setting.GetTargetXMLElement()));
			}
			reference.URINode = element;
			// A custom ID is written only when the element has no ID attribute yet, so existing
			// IDs are kept.
			if (!Utils.IsEmpty(setting.GetCustomElementId()) && Utils.IsEmpty(XMLHelper.GetIDAttribute(element, _idAttributeName, _idAttributeNamespaceUri)))
			{
				XMLHelper.SetIDAttribute(element, setting.GetCustomElementId(), _idAttributeName, _idAttributeNamespaceUri);
			}
		}
		else
		{
			// Without a target element, explicit data to hash takes precedence. Otherwise the
			// empty-URI-data flag is copied over only when it is set.
			if (setting.GetDataToHash() != null && setting.GetDataToHash().Length > 0)
			{
				reference.URIData = SBUtils.__Global.CloneArray(setting.GetDataToHash());
			}
			else if (setting.GetReference().EmptyURIData)
			{
				reference.EmptyURIData = setting.GetReference().EmptyURIData;
			}
		}
	}

	/// <summary>
	/// Sends the encoded hash through the external sign event, with the other three arguments
	/// empty. The handler writes the encoded signature into the array. A value that cannot be
	/// decoded, or having no event target, yields empty bytes.
	/// </summary>
	protected byte[] ExternalSign(byte[] hash) {
		byte[] signature;
		if (_events != null)
		{
			string[] signatureRef = Utils.ToRefArray("");
			_events.FireExternalSign("", "", "", Utils.EncodeBytes(hash, 0, (hash != null) ? hash.Length : 0), signatureRef);
			try
			{
				signature = Utils.DecodeBytes(Utils.FromRefArray(signatureRef));
			}
			catch (Exception)
			{
				signature = Utils.EmptyBytes();
			}
		}
		else
		{
			signature = Utils.EmptyBytes();
		}
		return signature;
	}

	public string GetInputFile() {
		return _inputFile;
	}

	public void SetInputFile(string value) {
		_inputFile = value;
	}

	public string GetOutputFile() {
		return _outputFile;
	}

	public void SetOutputFile(string value) {
		_outputFile = value;
	}

	public System.IO.Stream GetInputStream() {
		return _inputStream;
	}

	public void SetInputStream(System.IO.Stream value) {
		_inputStream = value;
	}

	public System.IO.Stream GetOutputStream() {
		return _outputStream;
	}

	public void SetOutputStream(System.IO.Stream value) {
		_outputStream = value;
	}

	public byte[] GetInputBytes() {
		return _inputBytes;
	}

	public void SetInputBytes(byte[] value) {
		// The bytes are cloned, so changes the caller makes to its array afterwards do not affect
		// signing.
		_inputBytes = Utils.CloneBytes(value);
	}

	public byte[] GetOutputBytes() {
		// Empty unless the last signing call had no output file and no output stream.
		return _outputBytes;
	}

	public string GetEncoding() {
		return _encoding;
	}

	public void SetEncoding(string value) {
		_encoding = value;
	}

	public string GetXMLElement() {
		return _xmlElement;
	}

	public void SetXMLElement(string value) {
		_xmlElement = value;
	}

	public IDsigTransforms GetNamespaces() {
		return _namespacesValue;
	}

	/// <summary>
	/// Contents are copied into the owned collection. Passing the object the getter currently
	/// returns does nothing, and passing null clears the collection.
	/// </summary>
	public void SetNamespaces(IDsigTransforms value) {
		if ((object)value != (object)_namespacesValue)
		{
			if (value != null)
			{
				_namespaces.Assign(value);
				_namespacesValue = _namespaces;
			}
			else
			{
				_namespaces.Clear();
				_namespacesValue = null;
			}
		}
	}

	public int GetSignatureType() {
		return XMLHelper.SignatureTypeToPublic(_signatureType);
	}

	public void SetSignatureType([SBEnum("XMLSignatureType")] int value) {
		_signatureType = XMLHelper.PublicToSignatureType(value);
	}

	public Certificate GetSigningCertificate() {
		return _signingCertificate;
	}

	/// <summary>
	/// The previous certificate is freed first. A non-null value is stored as a clone, so the
	/// caller's object stays separate, and null leaves no certificate.
	/// </summary>
	public void SetSigningCertificate(Certificate value) {
		object oldCertificate = _signingCertificate;
		Utils.FreeAndNil(ref oldCertificate);
		_signingCertificate = (Certificate)oldCertificate;
		if (value != null)
		{
			_signingCertificate = new Certificate();
			value.GetCertificate().Clone((SBX509.TElX509Certificate)(_signingCertificate.GetCertificate()), true);
		}
	}

	public TrustedCerts GetSigningChain() {
		return _signingChainValue;
	}

	/// <summary>
	/// Follows the same copy-or-clear pattern as SetNamespaces.
	/// </summary>
	public void SetSigningChain(TrustedCerts value) {
		if ((object)value != (object)_signingChainValue)
		{
			if (value != null)
			{
				_signingChain.Assign(value);
				_signingChainValue = _signingChain;
			}
			else
			{
				_signingChain.Clear();
				_signingChainValue = null;
			}
		}
	}

	public int GetCanonicalizationMethod() {
		return XMLHelper.CanonicalizationToPublic(_canonicalizationMethod);
	}

	/// <summary>
	/// Zero is rejected, so a concrete method must always be chosen.
	/// </summary>
	public void SetCanonicalizationMethod([SBEnum("XMLCanonicalizationMethod")] int value) {
		if (value == 0)
		{
			Utils.RaiseError(1048580, "Requires an explicit canonicalization method");
		}
		else
		{
			_canonicalizationMethod = XMLHelper.PublicToCanonicalization(value);
		}
	}

	public string GetHashAlgorithm() {
		return _hashAlgorithm;
	}

	/// <summary>
	/// The name is validated by a trial conversion to a digest method. An unsupported name raises
	/// an error and keeps the previous value.
	/// </summary>
	public void SetHashAlgorithm(string value) {
		try
		{
			SBXMLSec.__Global.HashAlgorithmToDigestMethod(HashUtils.DigestNameToAlgorithm(value));
			_hashAlgorithm = value;
		}
		catch (Exception)
		{
			Utils.RaiseError(1048580, "Unsupported hash algorithm");
		}
	}

	public bool GetUsePSS() {
		return _usePSS;
	}

	public void SetUsePSS(bool value) {
		_usePSS = value;
	}

	public XMLReferences GetReferences() {
		return _referencesValue;
	}

	/// <summary>
	/// Follows the same copy-or-clear pattern. Indexes in the owned collection are the ones
	/// HandleResolveReference matches against.
	/// </summary>
	public void SetReferences(XMLReferences value) {
		if ((object)value != (object)_referencesValue)
		{
			if (value != null)
			{
				_references.Assign(value);
				_referencesValue = _references;
			}
			else
			{
				_references.Clear();
				_referencesValue = null;
			}
		}
	}

	public bool GetIncludeKey() {
		return _includeKey;
	}

	public void SetIncludeKey(bool value) {
		_includeKey = value;
	}

	public bool GetIncludeKeyValue() {
		return _includeKeyValue;
	}

	public void SetIncludeKeyValue(bool value) {
		_includeKeyValue = value;
	}

	public string GetKeyInfoDetails() {
		return XMLHelper.KeyInfoDetailsToString(_keyInfoDetails);
	}

	public void SetKeyInfoDetails(string value) {
		_keyInfoDetails = XMLHelper.StringToKeyInfoDetails(value, _keyInfoDetails);
	}

	public string GetKeyName() {
		return _keyName;
	}

	public void SetKeyName(string value) {
		_keyName = value;
	}

	public string GetEnvelopingObjectID() {
		return _envelopingObjectId;
	}

	public void SetEnvelopingObjectID(string value) {
		_envelopingObjectId = value;
	}

	public string GetEnvelopingObjectEncoding() {
		return _envelopingObjectEncoding;
	}

	public void SetEnvelopingObjectEncoding(string value) {
		_envelopingObjectEncoding = value;
	}

	public string GetEnvelopingObjectMimeType() {
		return _envelopingObjectMimeType;
	}

	public void SetEnvelopingObjectMimeType(string value) {
		_envelopingObjectMimeType = value;
	}

	public string GetDetachedResourceURI() {
		return _detachedResourceUri;
	}

	public void SetDetachedResourceURI(string value) {
		_detachedResourceUri = value;
	}

	/// <summary>
	/// Codes 1 to 4 map to the EBICS names. Any other code reports "XML-DSig".
	/// </summary>
	public string GetSignatureCompliance() {
		string compliance;
		switch (_signatureCompliance)
		{
		case 1:
			compliance = "EBICS";
			break;
		case 2:
			compliance = "EBICS_H3";
			break;
		case 3:
			compliance = "EBICS_H4";
			break;
		case 4:
			compliance = "EBICS_H5";
			break;
		default:
			compliance = "XML-DSig";
			break;
		}
		return compliance;
	}

	/// <summary>
	/// Names are compared case-insensitively. The EBICS variants always clear the signature prefix,
	/// while XML-DSig restores "ds" only when the prefix is empty. Setting "EBICS" after a custom
	/// prefix therefore loses it, so set the prefix after the compliance.
	/// </summary>
	public void SetSignatureCompliance(string value) {
		if ((string.IsNullOrEmpty(value)) || (string.Equals(value, "XML-DSig", StringComparison.OrdinalIgnoreCase)))
		{
			_signatureCompliance = 0;
			if ((_signaturePrefix == null || _signaturePrefix.Length == 0))
			{
				_signaturePrefix = "ds";
			}
		}
		else if (string.Equals(value, "EBICS", StringComparison.OrdinalIgnoreCase))
		{
			_signatureCompliance = 1;
			_signaturePrefix = "";
		}
		else if (string.Equals(value, "EBICS_H3", StringComparison.OrdinalIgnoreCase))
		{
			_signatureCompliance = 2;
			_signaturePrefix = "";
		}
		else if (string.Equals(value, "EBICS_H4", StringComparison.OrdinalIgnoreCase))
		{
			_signatureCompliance = 3;
			_signaturePrefix = "";
		}
		else if (string.Equals(value, "EBICS_H5", StringComparison.OrdinalIgnoreCase))
		{
			_signatureCompliance = 4;
			_signaturePrefix = "";
		}
		else
		{
			Utils.RaiseError(1048580, "Unsupported signature compliance");
		}
	}

	public string GetSignatureID() {
		return _signatureId;
	}

	public void SetSignatureID(string value) {
		_signatureId = value;
	}

	public string GetSignedInfoID() {
		return _signedInfoId;
	}

	public void SetSignedInfoID(string value) {
		_signedInfoId = value;
	}

	public string GetSignatureValueID() {
		return _signatureValueId;
	}

	public void SetSignatureValueID(string value) {
		_signatureValueId = value;
	}

	public string GetKeyInfoID() {
		return _keyInfoId;
	}

	public void SetKeyInfoID(string value) {
		_keyInfoId = value;
	}

	public string GetSignaturePrefix() {
		return _signaturePrefix;
	}

	public void SetSignaturePrefix(string value) {
		_signaturePrefix = value;
	}

	public string GetInclusiveNamespacesPrefixList() {
		return _inclusiveNamespacesPrefixList;
	}

	public void SetInclusiveNamespacesPrefixList(string value) {
		_inclusiveNamespacesPrefixList = value;
	}

	public string GetIDAttributeName() {
		return _idAttributeName;
	}

	public void SetIDAttributeName(string value) {
		_idAttributeName = value;
	}

	public string GetIDAttributeNamespaceURI() {
		return _idAttributeNamespaceUri;
	}

	public void SetIDAttributeNamespaceURI(string value) {
		_idAttributeNamespaceUri = value;
	}

	public string GetInputType() {
		return _inputType;
	}

	/// <summary>
	/// Known values keep the casing they were given. Any other value, including null, falls back to
	/// "XML".
	/// </summary>
	public void SetInputType(string value) {
		if (string.Equals(value, "xml", StringComparison.OrdinalIgnoreCase))
		{
			_inputType = value;
		}
		else if (string.Equals(value, "data", StringComparison.OrdinalIgnoreCase))
		{
			_inputType = value;
		}
		else if (string.Equals(value, "base64", StringComparison.OrdinalIgnoreCase))
		{
			_inputType = value;
		}
		else
		{
			_inputType = "XML";
		}
	}

	/// <summary>
	/// The flag is stored on the current document object, so it follows whichever document
	/// _document holds. True is reported when there is none.
	/// </summary>
	public bool GetWriteBOM() {
		bool writeBom;
		if (_document != null)
		{
			writeBom = _document.WriteBOM;
		}
		else
		{
			writeBom = true;
		}
		return writeBom;
	}

	public void SetWriteBOM(bool value) {
		if (_document != null)
		{
			_document.WriteBOM = value;
		}
	}

	public string GetTempPath() {
		return _tempPath;
	}

	public void SetTempPath(string value) {
		_tempPath = value;
	}

	public AsyncParametersDC GetExternalCrypto() {
		return _asyncParameters;
	}

	/// <summary>
	/// Property names are matched case-insensitively. Unknown names go to the base class.
	/// </summary>
	protected override string GetConfigProperty(string name) {
		string value;
		if (string.Equals(name, "IncludeKey", StringComparison.OrdinalIgnoreCase))
		{
			value = FormatBool(IncludeKey);
		}
		else if (string.Equals(name, "IncludeKeyValue", StringComparison.OrdinalIgnoreCase))
		{
			value = FormatBool(IncludeKeyValue);
		}
		else if (string.Equals(name, "KeyInfoDetails", StringComparison.OrdinalIgnoreCase))
		{
			value = FormatString(KeyInfoDetails);
		}
		else if (string.Equals(name, "KeyName", StringComparison.OrdinalIgnoreCase))
		{
			value = FormatString(KeyName);
		}
		else if (string.Equals(name, "EnvelopingObjectID", StringComparison.OrdinalIgnoreCase))
		{
			value = FormatString(EnvelopingObjectID);
		}
		else if (string.Equals(name, "EnvelopingObjectEncoding", StringComparison.OrdinalIgnoreCase))
		{
			value = FormatString(EnvelopingObjectEncoding);
		}
		else if (string.Equals(name, "EnvelopingObjectMimeType", StringComparison.OrdinalIgnoreCase))
		{
			value = FormatString(EnvelopingObjectMimeType);
		}
		else if (string.Equals(name, "SignatureCompliance", StringComparison.OrdinalIgnoreCase))
		{
			value = FormatString(SignatureCompliance);
		}
		else if (string.Equals(name, "SignatureID", StringComparison.OrdinalIgnoreCase))
		{
			value = FormatString(SignatureID);
		}
		else if (string.Equals(name, "SignedInfoID", StringComparison.OrdinalIgnoreCase))
		{
			value = FormatString(SignedInfoID);
		}
		else if (string.Equals(name, "SignatureValueID", StringComparison.OrdinalIgnoreCase))
		{
			value = FormatString(SignatureValueID);
		}
		else if (string.Equals(name, "KeyInfoID", StringComparison.OrdinalIgnoreCase))
		{
			value = FormatString(KeyInfoID);
		}
		else if (string.Equals(name, "SignaturePrefix", StringComparison.OrdinalIgnoreCase))
		{
			value = FormatString(SignaturePrefix);
		}
		else if (string.Equals(name, "InclusiveNamespacesPrefixList", StringComparison.OrdinalIgnoreCase))
		{
			value = FormatString(InclusiveNamespacesPrefixList);
		}
		else if (string.Equals(name, "IDAttributeName", StringComparison.OrdinalIgnoreCase))
		{
			value = FormatString(IDAttributeName);
		}
		else if (string.Equals(name, "IDAttributeNamespaceURI", StringComparison.OrdinalIgnoreCase))
		{
			value = FormatString(IDAttributeNamespaceURI);
		}
		else if (string.Equals(name, "DetachedResourceURI", StringComparison.OrdinalIgnoreCase))
		{
			value = FormatString(DetachedResourceURI);
		}
		else if (string.Equals(name, "InputType", StringComparison.OrdinalIgnoreCase))
		{
			value = FormatString(InputType);
		}
		else if (string.Equals(name, "WriteBOM", StringComparison.OrdinalIgnoreCase))
		{
			value = FormatBool(WriteBOM);
		}
		else if (string.Equals(name, "TempPath", StringComparison.OrdinalIgnoreCase))
		{
			value = FormatString(TempPath);
		}
		else if (string.Equals(name, "UsePSS", StringComparison.OrdinalIgnoreCase))
		{
			value = FormatBool(UsePSS);
		}
		else
		{
			value = base.GetConfigProperty(name);
		}
		return value;
	}

	/// <summary>
	/// Boolean values fall back to their current setting when they do not parse, except UsePSS,
	/// which falls back to false.
	/// </summary>
	protected override void SetConfigProperty(string name, string value) {
		if (string.Equals(name, "IncludeKey", StringComparison.OrdinalIgnoreCase))
		{
			IncludeKey = ParseBool(value, IncludeKey);
		}
		else if (string.Equals(name, "IncludeKeyValue", StringComparison.OrdinalIgnoreCase))
		{
			IncludeKeyValue = ParseBool(value, IncludeKeyValue);
		}
		else if (string.Equals(name, "KeyInfoDetails", StringComparison.OrdinalIgnoreCase))
		{
			KeyInfoDetails = ParseString(value);
		}
		else if (string.Equals(name, "KeyName", StringComparison.OrdinalIgnoreCase))
		{
			KeyName = ParseString(value);
		}
		else if (string.Equals(name, "EnvelopingObjectID", StringComparison.OrdinalIgnoreCase))
		{
			EnvelopingObjectID = ParseString(value);
		}
		else if (string.Equals(name, "EnvelopingObjectEncoding", StringComparison.OrdinalIgnoreCase))
		{
			EnvelopingObjectEncoding = ParseString(value);
		}
		else if (string.Equals(name, "EnvelopingObjectMimeType", StringComparison.OrdinalIgnoreCase))
		{
			EnvelopingObjectMimeType = ParseString(value);
		}
		else if (string.Equals(name, "SignatureCompliance", StringComparison.OrdinalIgnoreCase))
		{
			SignatureCompliance = ParseString(value);
		}
		else if (string.Equals(name, "SignatureID", StringComparison.OrdinalIgnoreCase))
		{
			SignatureID = ParseString(value);
		}
		else if (string.Equals(name, "SignedInfoID", StringComparison.OrdinalIgnoreCase))
		{
			SignedInfoID = ParseString(value);
		}
		else if (string.Equals(name, "SignatureValueID", StringComparison.OrdinalIgnoreCase))
		{
			SignatureValueID = ParseString(value);
		}
		else if (string.Equals(name, "KeyInfoID", StringComparison.OrdinalIgnoreCase))
		{
			KeyInfoID = ParseString(value);
		}
		else if (string.Equals(name, "SignaturePrefix", StringComparison.OrdinalIgnoreCase))
		{
			SignaturePrefix = ParseString(value);
		}
		else if (string.Equals(name, "InclusiveNamespacesPrefixList", StringComparison.OrdinalIgnoreCase))
		{
			InclusiveNamespacesPrefixList = ParseString(value);
		}
		else if (string.Equals(name, "IDAttributeName", StringComparison.OrdinalIgnoreCase))
		{
			IDAttributeName = ParseString(value);
		}
		else if (string.Equals(name, "IDAttributeNamespaceURI", StringComparison.OrdinalIgnoreCase))
		{
			IDAttributeNamespaceURI = ParseString(value);
		}
		else if (string.Equals(name, "DetachedResourceURI", StringComparison.OrdinalIgnoreCase))
		{
			DetachedResourceURI = ParseString(value);
		}
		else if (string.Equals(name, "InputType", StringComparison.OrdinalIgnoreCase))
		{
			InputType = ParseString(value);
		}
		else if (string.Equals(name, "WriteBOM", StringComparison.OrdinalIgnoreCase))
		{
			WriteBOM = ParseBool(value, WriteBOM);
		}
		else if (string.Equals(name, "TempPath", StringComparison.OrdinalIgnoreCase))
		{
			TempPath = ParseString(value);
		}
		else if (string.Equals(name, "UsePSS", StringComparison.OrdinalIgnoreCase))
		{
			UsePSS = ParseBool(value, false);
		}
		else
		{
			base.SetConfigProperty(name, value);
		}
	}

	/// <summary>
	/// These protected properties wrap the getters and setters so the config code can use property
	/// syntax.
	/// </summary>
	protected bool IncludeKey {
		get { return GetIncludeKey(); }
		set { SetIncludeKey(value); }
	}

	protected bool IncludeKeyValue {
		get { return GetIncludeKeyValue(); }
		set { SetIncludeKeyValue(value); }
	}

	protected string KeyInfoDetails {
		get { return GetKeyInfoDetails(); }
		set { SetKeyInfoDetails(value); }
	}

	protected string KeyName {
		get { return GetKeyName(); }
		set { SetKeyName(value); }
	}

	protected string EnvelopingObjectID {
		get { return GetEnvelopingObjectID(); }
		set { SetEnvelopingObjectID(value); }
	}

	protected string EnvelopingObjectEncoding {
		get { return GetEnvelopingObjectEncoding(); }
		set { SetEnvelopingObjectEncoding(value); }
	}

	protected string EnvelopingObjectMimeType {
		get { return GetEnvelopingObjectMimeType(); }
		set { SetEnvelopingObjectMimeType(value); }
	}

	protected string DetachedResourceURI {
		get { return GetDetachedResourceURI(); }
		set { SetDetachedResourceURI(value); }
	}

	protected string SignatureCompliance {
		get { return GetSignatureCompliance(); }
		set { SetSignatureCompliance(value); }
	}

	protected string SignatureID {
		get { return GetSignatureID(); }
		set { SetSignatureID(value); }
	}

	protected string SignedInfoID {
		get { return GetSignedInfoID(); }
		set { SetSignedInfoID(value); }
	}

	protected string SignatureValueID {
		get { return GetSignatureValueID(); }
		set { SetSignatureValueID(value); }
	}

	protected string KeyInfoID {
		get { return GetKeyInfoID(); }
		set { SetKeyInfoID(value); }
	}

	protected string SignaturePrefix {
		get { return GetSignaturePrefix(); }
		set { SetSignaturePrefix(value); }
	}

	protected string InclusiveNamespacesPrefixList {
		get { return GetInclusiveNamespacesPrefixList(); }
		set { SetInclusiveNamespacesPrefixList(value); }
	}

	protected string IDAttributeName {
		get { return GetIDAttributeName(); }
		set { SetIDAttributeName(value); }
	}

	protected string IDAttributeNamespaceURI {
		get { return GetIDAttributeNamespaceURI(); }
		set { SetIDAttributeNamespaceURI(value); }
	}

	protected string InputType {
		get { return GetInputType(); }
		set { SetInputType(value); }
	}

	protected bool WriteBOM {
		get { return GetWriteBOM(); }
		set { SetWriteBOM(value); }
	}

	protected string TempPath {
		get { return GetTempPath(); }
		set { SetTempPath(value); }
	}

	/// <summary>
	/// Defaults to an enveloped signature, canonicalization code 1, SHA256, included key and key
	/// value, and the "ds" prefix. Each collection's Value field starts out pointing at the owned
	/// collection.
	/// </summary>
	public XMLSigner(object owner, object parent) : base(owner, parent) {
		AssignEvents(owner);
		_inputFile = "";
		_outputFile = "";
		_inputStream = null;
		_outputStream = null;
		_inputType = "XML";
		_inputBytes = Utils.EmptyBytes();
		_outputBytes = Utils.EmptyBytes();
		_encoding = "";
		_tempPath = "";
		_signingCertificate = null;
		_signingChain = new TrustedCerts();
		_signingChainValue = _signingChain;
		_references = new XMLReferences();
		_referencesValue = _references;
		_xmlElement = "";
		_namespaces = new IDsigTransforms();
		_namespacesValue = _namespaces;
		_signatureType = SignatureTypeEnveloped;
		_canonicalizationMethod = 1;
		_inclusiveNamespacesPrefixList = Utils.EmptyString();
		_hashAlgorithm = "SHA256";
		_usePSS = false;
		_includeKey = true;
		_includeKeyValue = true;
		_keyInfoDetails = 13;
		_keyName = "";
		_signatureCompliance = 0;
		_envelopingObjectId = "";
		_envelopingObjectEncoding = "";
		_envelopingObjectMimeType = "";
		_detachedResourceUri = "";
		_signatureId = "";
		_signedInfoId = "";
		_signatureValueId = "";
		_keyInfoId = "";
		_sigPropRefId = "";
		_signaturePrefix = "ds";
		_idAttributeName = "";
		_idAttributeNamespaceUri = "";
		_document = new SBXMLCore.TElXMLDOMDocument();
		_asyncParameters = new AsyncParametersDC();
		_signer = null;
		LibraryState.Instance().Initialize();
	}

	/// <summary>
	/// Frees the objects this instance owns before the base class releases.
	/// </summary>
	public override void Release() {
		object obj = _asyncParameters;
		Utils.FreeAndNil(ref obj);
		_asyncParameters = (AsyncParametersDC)obj;
		obj = _signingChain;
		Utils.FreeAndNil(ref obj);
		_signingChain = (TrustedCerts)obj;
		obj = _signingCertificate;
		Utils.FreeAndNil(ref obj);
		_signingCertificate = (Certificate)obj;
		obj = _document;
		Utils.FreeAndNil(ref obj);
		_document = (SBXMLCore.TElXMLDOMDocument)obj;
		obj = _namespaces;
		Utils.FreeAndNil(ref obj);
		_namespaces = (IDsigTransforms)obj;
		obj = _references;
		Utils.FreeAndNil(ref obj);
		_references = (XMLReferences)obj;
		base.Release();
	}

	[SBProps("AddReference")]
	public int AddReference(string targetXmlElement, string customId, bool autoGenerateId) {
		ReferenceSetting setting = new ReferenceSetting();
		setting.SetHashAlgorithm(_hashAlgorithm);
		setting.SetCanonicalizationMethod(CanonicalizationMethod);
		setting.SetTargetXMLElement(targetXmlElement);
		setting.SetCustomElementId(customId);
		setting.SetAutoGenerateId(autoGenerateId);
		int index = _references.Add((object)setting);
		return index;
	}

	[SBProps("AddDataReference")]
	public int AddDataReference(string uri, byte[] data) {
		ReferenceSetting setting = new ReferenceSetting();
		setting.SetHashAlgorithm(_hashAlgorithm);
		setting.SetURI(uri);
		setting.SetDataToHash(data);
		int index = _references.Add((object)setting);
		return index;
	}

	[SBProps("Sign")]
	public void Sign() {
		SignInternal(false, false);
	}

	[SBProps("SignExternal")]
	public void SignExternal() {
		SignInternal(true, false);
	}

	[SBProps("SignAsyncBegin")]
	public string SignAsyncBegin() {
		SBDC.TElDCAsyncState state = null;
		System.IO.MemoryStream stream;
		string request;
		object obj;
		try
		{
			state = SignInternal(false, true);
			stream = new System.IO.MemoryStream();
			try
			{
				state.SaveToStream(stream, SBDCXMLEnc.__Global.DCXMLEncoding());
				request = SBStrUtils.__Global.UTF8ToStr(SBStreams.__Global.StreamReadAll(stream));
			}
			finally
			{
				obj = stream;
				Utils.FreeAndNil(ref obj);
				stream = (System.IO.MemoryStream)obj;
			}
		}
		finally
		{
			obj = state;
			Utils.FreeAndNil(ref obj);
			state = (SBDC.TElDCAsyncState)obj;
		}
		return request;
	}

	[SBProps("SignAsyncEnd")]
	public void SignAsyncEnd(string asyncReply) {
		if (Utils.IsEmpty(_inputFile) && _inputStream == null && (_inputBytes == null || _inputBytes.Length == 0))
		{
			Utils.RaiseError(1048578, "Neither input filename nor an input stream have been provided");
		}
		if (!Utils.IsEmpty(_inputFile) && _inputStream != null)
		{
			Utils.RaiseError(1048578, "Either input filename or input stream should be specified, but not both");
		}
		if (!string.Equals(_inputType, "xml", StringComparison.OrdinalIgnoreCase))
		{
			Utils.RaiseError(1048578, "Either input filename or input stream should be specified, but not both");
		}
		if (!Utils.IsEmpty(_inputFile) && !System.IO.File.Exists(_inputFile))
		{
			Utils.RaiseError(39845889, "The input file does not exist");
		}
		if (!Utils.IsEmpty(_outputFile) && _outputStream != null)
		{
			Utils.RaiseError(1048578, "Either output filename or output stream should be specified, but not both");
		}
		LoadDocument();
		_signer = CreateSigner();
		SBDC.TElDCAsyncState state = new SBDC.TElDCAsyncState();
		SBCustomCertStorage.TElMemoryCertStorage certStorage = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component)null);
		SBXMLSec.TElXMLKeyInfoX509Data keyData = null;
		System.IO.MemoryStream stream;
		byte[] reply;
		object obj;
		try
		{
			stream = new System.IO.MemoryStream();
			try
			{
				reply = SBStrUtils.__Global.StrToUTF8(asyncReply);
				SBStreams.__Global.StreamWrite((System.IO.Stream)stream, reply);
				// Rewound so that the state is read from the first byte that was written.
				SBStreams.__Global.SetStreamPosition(stream, 0L);
				state.LoadFromStream(stream, SBDCXMLEnc.__Global.DCXMLEncoding());
			}
			catch (Exception ex)
			{
				IOUtils.RaiseException(ex, "Failed to load the asynchronous reply");
			}
			finally
			{
				obj = stream;
				Utils.FreeAndNil(ref obj);
				stream = (System.IO.MemoryStream)obj;
			}
			if (_signingCertificate != null && _signingCertificate.GetCertificate() != null)
			{
				certStorage.Add((SBX509.TElX509Certificate)(_signingCertificate.GetCertificate()), true);
			}
			CertUtils.AddCertificates(_signingChain, (SBCustomCertStorage.TElCustomCertStorage)certStorage, false);
			if (certStorage.Count > 0)
			{
				keyData = new SBXMLSec.TElXMLKeyInfoX509Data(false);
				keyData.IncludeKeyValue = _includeKeyValue;
				keyData.IncludeDataParams = _keyInfoDetails;
				keyData.CertStorage = certStorage;
				_signer.KeyData = keyData;
			}
			// The hook runs before the library places the completed signature into _document, and
			// the result is then saved.
			CallHook(0, "XMLSigner.BeforeCompleteAsyncSign.XMLSigner", (object)_signer);
			_signer.CompleteAsyncSign(_document, state);
			SaveDocument();
		}
		finally
		{
			obj = state;
			Utils.FreeAndNil(ref obj);
			state = (SBDC.TElDCAsyncState)obj;
			obj = certStorage;
			Utils.FreeAndNil(ref obj);
			certStorage = (SBCustomCertStorage.TElMemoryCertStorage)obj;
			obj = keyData;
			Utils.FreeAndNil(ref obj);
			keyData = (SBXMLSec.TElXMLKeyInfoX509Data)obj;
			// The signer is freed even when completion fails, restoring the null _signer state.
			FreeSigner();
		}
	}

	[SBProps("ExtractAsyncData")]
	public string ExtractAsyncData(string asyncReply) {
		SBDC.TElDCAsyncState state = new SBDC.TElDCAsyncState();
		System.IO.MemoryStream stream;
		byte[] data;
		object obj;
		try
		{
			stream = new System.IO.MemoryStream();
			try
			{
				data = SBStrUtils.__Global.StrToUTF8(asyncReply);
				stream.Write(data, 0, (data != null) ? data.Length : 0);
				stream.Position = 0L;
				state.LoadFromStream(stream, SBDCXMLEnc.__Global.DCXMLEncoding());
			}
			finally
			{
				obj = stream;
				Utils.FreeAndNil(ref obj);
				stream = (System.IO.MemoryStream)obj;
			}
			CallHook(0, "XMLSigner.BeforeExtractAsyncData.AsyncState", (object)state);
			data = SBMessages.TElMessageSigner.ExtractAdditionalDataFromAsyncState(state);
			return SBStrUtils.__Global.UTF8ToStr(data);
		}
		finally
		{
			obj = state;
			Utils.FreeAndNil(ref obj);
			state = (SBDC.TElDCAsyncState)obj;
		}
	}

	/// <summary>
	/// A read-only public view. Changes go through SetCanonicalizationMethod, which rejects zero.
	/// </summary>
	public int CanonicalizationMethod {
		get { return GetCanonicalizationMethod(); }
	}

	public bool UsePSS {
		get { return GetUsePSS(); }
		set { SetUsePSS(value); }
	}
}
