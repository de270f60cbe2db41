/*
 * Produces XAdES signatures with an XML signer and its XAdES processor. SignAsync either
 * countersigns the last signature of an existing XML file or, depending on the signature type,
 * builds a detached, enveloped or enveloping signature. Every path runs AddXades first, then adds
 * references and generates the signature value. An optional timestamp is requested afterwards, and
 * the result is saved to bytes. Enveloped signing and countersigning change the loaded input
 * document, while the detached and enveloping paths return a new document from SaveDetached.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Signers
{
	using BRIVOTEC.Desktop.Common;
	using FileMonitor.Module.Signatures;
	using OBDEREX.Desk.Modules.BrivoTecModule.Podpis.CustomException;
	using SBHTTPSClient;
	using SBHTTPTSPClient;
	using SBTSPClient;
	using SBX509Ex;
	using SBXMLAdESIntf;
	using SBXMLCore;
	using SBXMLSec;
	using SBXMLSig;
	using SBXMLTransform;
	using System;
	using System.IO;
	using System.Security.Cryptography;
	using System.Threading.Tasks;

	/// <summary>
	/// Builds an XAdES signature with the older ZalreNo object model; the output is the
	/// whole resulting XML document serialized to bytes.
	/// </summary>
	public class XadesSb16Signer : ISigner<TElX509CertificateEx>
	{
		public async Task<byte[]> SignAsync(byte[] file, string fileName, TElX509CertificateEx certificate,
			DanePodpisu danePodpisu)
		{
			using var xmlDocument = new TElXMLDOMDocument();

			using var signer = new TElXMLSigner
			{
				SignatureType = Helpers.MapToXadesTypeSb16(danePodpisu.Type),
				XAdESProcessor = new TElXAdESSigner()
			};

			using var httpClient = new TElHTTPSClient();
			using var tspClient = new TElHTTPTSPClient();

			// The countersign flag takes precedence over the type; the type still sets the
			// signer's SignatureType above.
			var outXmlDocument =
				danePodpisu.CzyKontrasygnata
					? await AddCounterSignature(file, certificate, signer, xmlDocument)
					: await SignWithProperMethod(file, fileName, certificate, danePodpisu, signer, xmlDocument);

			// The timestamp is requested once the signature has been generated, so it covers the
			// signature value.
			bool czyZnacznikCzasu = Helpers.CzyZnacznikCzasu(danePodpisu);
			if (czyZnacznikCzasu)
			{
				AddTimestamp(signer.XAdESProcessor, httpClient, tspClient, danePodpisu);
			}

			await using var ms = new MemoryStream();
			outXmlDocument.SaveToStream(ms);
			outXmlDocument.Dispose();
			return await Task.FromResult(ms.ToArray());
		}

		/// <summary>
		/// Requests a SHA-256 timestamp through the TSP client over the given HTTP client. Any
		/// nonzero result code aborts signing with an AddTimestampException that carries the server
		/// URL and the code.
		/// </summary>
		private void AddTimestamp(TElXAdESProcessor signerXAdEsProcessor, TElHTTPSClient httpClient,
			TElHTTPTSPClient tspClient,
			DanePodpisu danePodpisu)
		{
			tspClient.HTTPClient = httpClient;
			tspClient.URL = danePodpisu.ZancznikCzasu.UrlSerweraTSA;
			tspClient.HashAlgorithm = SBConstants.Unit.SB_ALGORITHM_DGST_SHA256;
			httpClient.SocketTimeout = 20000;

			var result = signerXAdEsProcessor.AddSignatureTimestamp(tspClient);
			if (result != 0)
				throw new AddTimestampException("Pobieranie znacznika czasu z zewnętrznego serwera (" +
				                                danePodpisu.ZancznikCzasu.UrlSerweraTSA + ") nie powiodło się. " +
				                                result.ToString());
		}

		/// <summary>
		/// Any type other than detached, enveloped or enveloping throws NotSupportedException
		/// before anything is signed.
		/// </summary>
		private async Task<TElXMLDOMDocument> SignWithProperMethod(byte[] file, string fileName,
			TElX509CertificateEx certificate, DanePodpisu danePodpisu, TElXMLSigner signer,
			TElXMLDOMDocument xmlDocument)
		{
			return danePodpisu.Type switch
			{
				SignatureType.Detached => await GenerateDetachedSignature(file, certificate, signer, fileName),
				SignatureType.Enveloped => await GenerateEnvelopedSignature(file, certificate, xmlDocument, signer),
				SignatureType.Enveloping => await GenerateEnvelopingSignature(file, certificate, xmlDocument, signer),
				_ => throw new NotSupportedException(string.Format(Errors.InvalidXadesTypeMessage, danePodpisu.Type)),
			};
		}

		/// <summary>
		/// Sets the key info, algorithms and XAdES properties, then calls Generate on the
		/// processor. Callers add their references only after this.
		/// </summary>
		private void AddXades(TElXMLSigner xmlSigner, TElX509CertificateEx certificate)
		{
			InitXmlSigner(xmlSigner, certificate);
			InitXadesProcessor(xmlSigner.XAdESProcessor, certificate);

			xmlSigner.XAdESProcessor
				.Generate(2);
		}

		private static void InitXmlSigner(TElXMLSigner xmlSigner, TElX509CertificateEx certificate)
		{
			// The certificate is embedded as key info, and the helper picks the signature
			// algorithm from that certificate.
			xmlSigner.KeyData = new TElXMLKeyInfoX509Data(false) { Certificate = certificate };
			xmlSigner.SignatureMethod = Helpers.PobierzAlgorytmPodpisuDlaXmlSignera(certificate);
			xmlSigner.CanonicalizationMethod = 1;
			xmlSigner.IncludeKey = true;
		}

		private static void InitXadesProcessor(TElXAdESSigner xadesProcessor, TElX509CertificateEx certificate)
		{
			xadesProcessor.XAdESVersion = 4;
			xadesProcessor.Included = 2;
			xadesProcessor.ProductionPlace.CountryName = "Polska";
			// The signing certificate goes into the XAdES properties, and the signing time is
			// taken in UTC at the moment of signing.
			xadesProcessor.SigningCertificates = Helpers.WygenerujCertStorage(certificate);
			xadesProcessor.SigningCertificatesDigestMethod = 3;
			xadesProcessor.SignedPropertiesReferenceDigestMethod = 3;
			xadesProcessor.SigningTime = DateTime.Now.ToUniversalTime();
		}

		/// <summary>
		/// Loads the XML and targets the last ds:Signature element in document order. The new
		/// signature references that element's SignatureValue by Id.
		/// </summary>
		private async Task<TElXMLDOMDocument> AddCounterSignature(byte[] file, TElX509CertificateEx certificate,
			TElXMLSigner signer, TElXMLDOMDocument xmlDocument)
		{
			await using (var ms = new MemoryStream(file))
			{
				xmlDocument.LoadFromStream(ms);
			}

			AddXades(signer, certificate);

			// Nodes are matched by qualified name, so only elements written with the ds prefix are
			// found; finding none throws SignatureElementForCountersignNotFoundException.
			var lastSignatureNode = FindLastSignatureElement(xmlDocument);

			using var xmlVerifier = new TElXMLVerifier();

			using var xadesVerifier = new TElXAdESVerifier();

			xmlVerifier.XAdESProcessor = xadesVerifier;
			xmlVerifier.Load(lastSignatureNode);

			/* Gdyby z jakiegoś powodu element ds:SignatureValue nie posiadał atrybutu Id
			 * należałoby go dodać
			 */
			AddMissingIdToSignatureValueElement(xmlVerifier, lastSignatureNode);

			// The reference type marks a countersignature, and the URI points at the existing
			// SignatureValue Id, which is guaranteed by the call above.
			TElXMLReference xmlReference = new()
			{
				ID = "ID-" + Guid.NewGuid().ToString(),
				RefType = "http://uri.etsi.org/01903#CountersignedSignature",
				URI = "#" + xmlVerifier.Signature.SignatureValue.ID,
				DigestMethod = 3
			};
			signer.References.Add(xmlReference);

			// The new signature's own SignatureValue also gets a unique Id, so it can be
			// referenced the same way.
			signer.Signature.SignatureValue.ID = "ID-" + Guid.NewGuid().ToString();

			xadesVerifier.AddCounterSignature(signer);

			signer.UpdateReferencesDigest();
			signer.GenerateSignature();

			return xmlDocument;
		}

		/// <summary>
		/// Sets the Id both in the verifier's model and as an attribute on the DOM element, so a
		/// #Id reference resolves in the saved document.
		/// </summary>
		private static void AddMissingIdToSignatureValueElement(TElXMLVerifier xmlVerifier,
			TElXMLDOMElement lastSignatureNode)
		{
			if (string.IsNullOrWhiteSpace(xmlVerifier.Signature.SignatureValue.ID))
			{
				xmlVerifier.Signature.SignatureValue.ID = "ID-" + Guid.NewGuid();
				((TElXMLDOMElement)lastSignatureNode.FindNode("ds:SignatureValue")).SetAttribute("Id", xmlVerifier.Signature.SignatureValue.ID);
			}
		}

		private TElXMLDOMElement FindLastSignatureElement(TElXMLDOMDocument xmlDocument)
		{
			var signatures = GetAllSignatureNodes(xmlDocument);

			return (TElXMLDOMElement)signatures[signatures.Count - 1];
		}

		private static TElXMLNodeSet GetAllSignatureNodes(TElXMLDOMNode xmlDocument)
		{
			var signatures = xmlDocument.SelectNodes("//*[name()='ds:Signature']");

			if (signatures.Count < 1)
				throw new Exceptions.SignatureElementForCountersignNotFoundException();

			return signatures;
		}

		private string GetSignatureId(TElXMLDOMNode signature)
		{
			return signature.Attributes.GetNamedItem("Id").NodeValue;
		}

		private async Task<TElXMLDOMDocument> GenerateEnvelopedSignature(byte[] file, TElX509CertificateEx certificate,
			TElXMLDOMDocument xmlDocument, TElXMLSigner signer)
		{
			await using (var ms = new MemoryStream(file))
			{
				xmlDocument.LoadFromStream(ms);
			}

			AddXades(signer, certificate);

			// The enveloped-signature transform leaves the signature out of the digest of the root
			// it is inserted into; without it, inserting the signature would change the digested
			// content.
			TElXMLReference xmlReference = new();
			xmlReference.TransformChain.Add(new TElXMLEnvelopedSignatureTransform());
			xmlReference.URI = string.Empty; // should be empty
			xmlReference.URINode = xmlDocument.DocumentElement;
			xmlReference.DigestMethod = 3;
			signer.References.Add(xmlReference);

			signer.UpdateReferencesDigest();
			signer.GenerateSignature();

			// Inserts the signature into the root of the loaded document, and that same document
			// is returned.
			signer.SaveEnveloped(xmlDocument.DocumentElement);
			return xmlDocument;
		}

		private async Task<TElXMLDOMDocument> GenerateDetachedSignature(byte[] file, TElX509CertificateEx certificate,
			TElXMLSigner signer,
			string fileName)
		{
			AddXades(signer, certificate);

			// The file bytes never enter the XML, so their SHA-256 digest is set directly and the
			// file name serves as the reference URI.
			using var sha256 = new SHA256Managed();
			var xmlReference = new TElXMLReference
			{
				URI = fileName,
				DigestMethod = 3,
				DigestValue = sha256.ComputeHash(file)
			};

			signer.References.Add(xmlReference);
			signer.GenerateSignature();

			return await Task.FromResult(signer.SaveDetached());
		}

		private async Task<TElXMLDOMDocument> GenerateEnvelopingSignature(byte[] file, TElX509CertificateEx certificate,
			TElXMLDOMDocument xmlDocument, TElXMLSigner signer)
		{
			AddXades(signer, certificate);

			// The file is carried Base64-encoded in a ds:Object, whose random Id the reference
			// targets as #Id.
			var refUri = "ID-" + Guid.NewGuid();
			var xmlText = xmlDocument.CreateTextNode(Convert.ToBase64String(file));

			TElXMLObject xmlObject = new()
			{
				ID = refUri,
				Encoding = "http://www.w3.org/2000/09/xmldsig#base64"
			};
			xmlObject.DataList.Add(xmlText);

			TElXMLReference xmlReference = new()
			{
				URI = "#" + refUri,
				DigestMethod = 3
			};

			signer.References.Add(xmlReference);
			signer.UpdateReferencesDigest();
			signer.GenerateSignature();
			// The object is attached after the signature value is generated. SaveDetached then
			// returns the signature as its own document, not inside the input.
			signer.Signature.Objects.Add(xmlObject);

			return await Task.FromResult(signer.SaveDetached());
		}
	}
}
