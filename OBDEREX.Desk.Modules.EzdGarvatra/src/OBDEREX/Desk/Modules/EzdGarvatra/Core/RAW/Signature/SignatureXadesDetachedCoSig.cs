/*
 * Adds a countersignature to the last signature of an already signed XML document whose root is a
 * Signature element or a Signatures wrapper. CreateCoXades finds that target, loads it into a pair
 * of verifiers, and requires its SignatureValue to carry a non-empty ID. Each MakeSignature
 * overload then builds a signer whose only reference points at that ID with the
 * countersigned-signature type. It hands the signer to the XAdES verifier, which attaches it to
 * the loaded signature. The verifiers live in fields between these steps and are released in
 * Dispose.
 */
using System;
using System.IO;
using System.Reflection;
using Conditions;
using SBUtils;
using SBX509;
using SBXMLAdESIntf;
using SBXMLCore;
using SBXMLSec;
using SBXMLSig;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Signature;

public class SignatureXadesDetachedCoSig : SignatureXadesEnveloped
{
    /// <summary>
    /// Set by CreateCoXades and used by MakeSignature to attach the countersignature, so
    /// CreateCoXades must run first.
    /// </summary>
    private TElXAdESVerifier _xadesVerifier;
    private TElXMLVerifier _xmlVerifier;

    public SignatureXadesDetachedCoSig(
        ISignatureInputData inputData,
        bool includeTimestampFromTSA = false
    )
        : base(inputData, includeTimestampFromTSA) { }

    /// <summary>
    /// Requires LoadXmlDocument to have run. A missing document is only logged, and both verifier
    /// fields then stay unset.
    /// </summary>
    private void CreateCoXades()
    {
        if (XmlComponent.Document == null)
        {
            Logger.Warning("XmlComponent.Document is null");
            return;
        }

        // The root is compared by local name, so any namespace prefix passes. Any other root fails
        // the Ensures check.
        var node = XmlComponent.Document?.DocumentElement?.LocalName;
        (node == "Signature" || node == "Signatures")
            .Ensures()
            .IsTrue("Nie znaleziono elementu signature lub signatures");

        TElXMLDOMNode signedNode = XmlComponent.Document?.DocumentElement;
        TElXMLNodeSet nodes = null;
        if (XmlComponent.Document?.DocumentElement?.LocalName == "Signature")
        {
            nodes = signedNode.SelectNodes("/*[local-name()='Signature']");
            Logger.Debug("DocumentElement.LocalName Signature");
        }
        else if (XmlComponent.Document?.DocumentElement?.LocalName == "Signatures")
        {
            nodes = signedNode.SelectNodes(
                "/*[local-name()='Signatures']/*[local-name()='Signature']"
            );
            Logger.Debug("DocumentElement.LocalName Signatures");
        }

        // With three Signature children under Signatures, index Count - 1 picks the third, so the
        // newest signature in document order is countersigned.
        if (nodes != null && nodes.Count > 0)
        {
            signedNode = nodes.NodeDefault[nodes.Count - 1];
        }

        TElXMLDOMElement signature = signedNode as TElXMLDOMElement;
        _xmlVerifier = new TElXMLVerifier();
        _xadesVerifier = new TElXAdESVerifier();
        _xmlVerifier.XAdESProcessor = _xadesVerifier;
        _xmlVerifier.Load(signature);
        // A form value above 3 is forced back to 3 by writing the private FXAdESForm field through
        // reflection. If that field name is not found, GetField returns null and SetValue throws
        // NullReferenceException.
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
        // The ID is mandatory because the countersignature reference addresses the target as "#"
        // plus this ID.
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
        // Clearing after UpdateGenerateSignature leaves the reference added below as the signer's
        // only reference.
        XmlComponent.Signer.References.Clear();

        var id = Guid.NewGuid().ToString();
        // For a target value ID of "v1", URI becomes "#v1".
        var ref1 = new TElXMLReference
        {
            ID = $"ID-{id}",
            RefType = "http://uri.etsi.org/01903#CountersignedSignature",
            URI = $"#{_xmlVerifier.Signature.SignatureValue.ID}",
            DigestMethod = 3
        };
        XmlComponent.AddComponent(ref1);
        XmlComponent.Signer.References.Add(ref1);

        XmlComponent.Signer.Signature.SignatureValue.ID = $"value_{id}";
        SetUpIds();
        // Runs last, after the reference and IDs are in place on the signer.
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
        XmlComponent.AddComponent(ref1);
        XmlComponent.Signer.References.Add(ref1);

        SetUpIds();
        _xadesVerifier.AddCounterSignature(XmlComponent.Signer);
    }

    /// <summary>
    /// Each field is nulled after disposal, so a repeated Dispose skips it.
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

    /// <summary>
    /// saveDocument is ignored. The document is written without Signer.Save, because the
    /// countersignature was attached through the verifier.
    /// </summary>
    protected override Stream GetSignatureStream(bool saveDocument)
    {
        return base.GetSignatureStream(false);
    }
}
