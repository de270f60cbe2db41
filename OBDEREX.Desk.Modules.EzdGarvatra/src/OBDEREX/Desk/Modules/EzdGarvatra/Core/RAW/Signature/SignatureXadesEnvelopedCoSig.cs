/*
 * Countersigns a signature embedded somewhere in an XML document, not necessarily at its root.
 * GetSignNode finds a starting ds:Signature element by namespace. CreateCoXades then takes the
 * last Signature element found, loads it into a verifier pair, and requires a non-empty
 * SignatureValue ID. Each MakeSignature overload builds a signer whose single reference points at
 * that ID and passes it to the XAdES verifier to attach. GetSignatureStream then writes the
 * document without saving the signer into it. Subclasses can override GetSignNode.
 */
using System;
using System.IO;
using System.Reflection;
using Conditions;
using SBX509;
using SBXMLAdESIntf;
using SBXMLCore;
using SBXMLSec;
using SBXMLSig;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Signature;

public class SignatureXadesEnvelopedCoSig : SignatureXadesEnveloped
{
    const string Signature = "Signature";
    const string XmlnsDSig = "http://www.w3.org/2000/09/xmldsig#";
    private TElXAdESVerifier _xadesVerifier;
    private TElXMLVerifier _xmlVerifier;
    
    public SignatureXadesEnvelopedCoSig(
        ISignatureInputData inputData,
        bool includeTimestampFromTSA = false
    )
        : base(inputData, includeTimestampFromTSA) { }
    
    /// <summary>
    /// Returns null when there is no document, no root, or no Signature element in the XML-DSig
    /// namespace; otherwise it returns the match at index 0.
    /// </summary>
    protected virtual TElXMLDOMNode GetSignNode()
    {
        var nodes = XmlComponent.Document?.DocumentElement?.GetElementsByTagNameNS(XmlnsDSig, Signature);
        TElXMLDOMNode signedNode =
            nodes is not null && nodes.Length > 0 ? nodes[0] : null;
        if (signedNode == null)
            return null;
        return signedNode;
    }

    private void CreateCoXades()
    {
        if (XmlComponent.Document == null)
        {
            Logger.Warning("XmlComponent.Document is null");
            return;
        }

        var signedNode = GetSignNode();
        // A missing signature is only logged, and both verifier fields then stay unset.
        if (signedNode == null)
        {
            Logger.Warning("Brak elementu podpisu");
            return;
        }

        // The leading "//" searches the whole document, not just below signedNode, and matches any
        // namespace. The last match in the list becomes the target.
        var nodes = signedNode.SelectNodes("//*[local-name()='Signature']");

        if (nodes != null && nodes.Count > 0)
        {
            signedNode = nodes.NodeDefault[nodes.Count - 1];
        }

        TElXMLDOMElement signature = signedNode as TElXMLDOMElement;
        _xmlVerifier = new TElXMLVerifier();
        _xadesVerifier = new TElXAdESVerifier();
        _xmlVerifier.XAdESProcessor = _xadesVerifier;
        _xmlVerifier.Load(signature);
        // A form value above 3 is forced to 3 through the private FXAdESForm field. This throws
        // NullReferenceException if the field is not found.
        if (_xadesVerifier.XAdESForm > 3)
        {
            _xadesVerifier
                .GetType()
                .GetField("FXAdESForm", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(_xadesVerifier, (short)3);
        }

        _xmlVerifier.Ensures().IsNotNull("Brak walidatora XML");
        _xmlVerifier.Signature.Ensures().IsNotNull("Nie znaleziono elementu podpisu");
        _xmlVerifier
            .Signature.SignatureValue.Ensures()
            .IsNotNull("Nie znaleziono wartości podpisu");
        // The countersignature reference addresses the target by this ID, so an empty value stops
        // here.
        _xmlVerifier
            .Signature.SignatureValue.ID.Ensures()
            .IsNotNull("Nie znaleziono wartości podpisu")
            .IsNotNullOrEmpty("Wartość podpisu jest pusta");
    }

    protected override void MakeSignature()
    {
        LoadXmlDocument();
        CreateCoXades();
        CreateSigner(4);
        CreateXadesSigner();
        AddSignatureRole();
        UpdateGenerateSignature(true);
        // Leaves the reference added below as the signer's only reference.
        XmlComponent.Signer.References.Clear();

        var id = Guid.NewGuid().ToString();
        // For a target value ID of "v1", URI becomes "#v1", and the value ID becomes
        // "value_<guid>" with the same GUID.
        var ref1 = new TElXMLReference
        {
            ID = $"ID-{id}",
            RefType = "http://uri.etsi.org/01903#CountersignedSignature",
            URI = $"#{_xmlVerifier.Signature.SignatureValue.ID}",
            DigestMethod = 3
        };
        XmlComponent.Signer.References.Add(ref1);
        XmlComponent.Signer.Signature.SignatureValue.ID = $"value_{id}";
        SetUpIds();
        
        // Runs after references and IDs are final.
        _xadesVerifier.AddCounterSignature(XmlComponent.Signer);
    }

    protected override void MakeSignature(TElX509Certificate certificate)
    {
        LoadXmlDocument();
        CreateCoXades();
        CreateSigner(certificate, 4);
        CreateXadesSigner();
        AddSignatureRole();
        UpdateGenerateSignature(true);
        XmlComponent.Signer.References.Clear();

        var id = Guid.NewGuid().ToString();
        var ref1 = new TElXMLReference
        {
            ID = $"ID-{id}",
            RefType = "http://uri.etsi.org/01903#CountersignedSignature",
            URI = $"#{_xmlVerifier.Signature.SignatureValue.ID}",
            DigestMethod = 3
        };
        XmlComponent.Signer.References.Add(ref1);
        XmlComponent.Signer.Signature.SignatureValue.ID = $"value_{id}";
        SetUpIds();

        _xadesVerifier.AddCounterSignature(XmlComponent.Signer);
    }

    /// <summary>
    /// saveDocument is ignored, because the countersignature was attached through the verifier.
    /// </summary>
    protected override Stream GetSignatureStream(bool saveDocument)
    {
        return base.GetSignatureStream(false);
    }
    
    /// <summary>
    /// Verifiers are nulled after disposal, so calling Dispose again skips them.
    /// </summary>
    public override void Dispose()
    {
        if (_xmlVerifier != null)
        {
            _xmlVerifier.Dispose();
            _xmlVerifier = null;
        }

        if (_xadesVerifier != null)
        {
            _xadesVerifier.Dispose();
            _xadesVerifier = null;
        }

        base.Dispose();
    }
}
