/*
 * Builds an enveloped XAdES signature covering the whole loaded XML document. Both MakeSignature
 * overloads load the document, create the signer, install one whole-document reference, add the
 * XAdES layer and role, generate, and assign IDs. The countersigning subclasses reuse its document
 * handling and output. GetSignatureStream can save the signature into the root element, then
 * writes the full document as UTF-8 without a byte-order mark.
 */
using System.IO;
using SBX509;
using SBXMLCharsets;
using SBXMLCore;
using SBXMLSec;
using SBXMLTransform;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Signature;

public class SignatureXadesEnveloped : SignatureXades
{
    public SignatureXadesEnveloped(ISignatureInputData inputData, bool includeTimestampFromTSA = false)
        : base(inputData, includeTimestampFromTSA) { }

    private void AddReferences()
    {
        var referenceList = new TElXMLReferenceList();
        XmlComponent.AddComponent(referenceList);

        var reference = new TElXMLReference();
        XmlComponent.AddComponent(reference);

        // The transform keeps only nodes with no ds:Signature ancestor or self. This keeps every
        // signature out of the digest, so the digest still matches after the signature is
        // inserted.
        var xPathTransform = new TElXMLXPathTransform();
        xPathTransform.NamespaceMap.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#");
        xPathTransform.XPath = "count(ancestor-or-self::ds:Signature) = 0";
        XmlComponent.AddComponent(xPathTransform);

        // An empty URI, together with URINode set to the root, references the whole document. It
        // requires Document to be loaded already.
        reference.URI = "";
        reference.TransformChain.Add(xPathTransform);
        reference.DigestMethod = 3;
        reference.URINode = XmlComponent.Document.DocumentElement;
        referenceList.Add(reference);
        // Replaces whatever reference list the signer had before.
        XmlComponent.Signer.References = referenceList;
    }

    protected override void MakeSignature(TElX509Certificate certificate)
    {
        LoadXmlDocument();
        CreateSigner(certificate, 4);
        AddReferences();
        CreateXadesSigner();
        AddSignatureRole();
        UpdateGenerateSignature(true);
        SetUpIds();
    }

    protected override void MakeSignature()
    {
        LoadXmlDocument();
        CreateSigner(4);
        AddReferences();
        CreateXadesSigner();
        AddSignatureRole();
        UpdateGenerateSignature(true);
        SetUpIds();
    }

    protected override Stream GetSignatureStream(bool saveDocument)
    {
        // Returns null when no document or root is loaded.
        if (XmlComponent?.Document?.DocumentElement == null) return null;
        TElXMLDOMNode signedNode = XmlComponent.Document.DocumentElement;
        // When saveDocument is false, the document is written as it stands, with no signature
        // inserted by this call.
        if (saveDocument)
            XmlComponent.Signer.Save(ref signedNode);


        MemoryStream result = new MemoryStream();
        TElXMLCodec tElXMLCodec = new TElXMLUTF8Codec();
        tElXMLCodec.WriteBOM = false;
        XmlComponent.Document.SaveToStream(result, 0, tElXMLCodec);
        return result;
    }
}
