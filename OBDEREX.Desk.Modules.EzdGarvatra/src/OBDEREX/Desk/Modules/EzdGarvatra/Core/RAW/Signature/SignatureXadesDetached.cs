/*
 * Builds a detached XAdES signature over a file that is identified only by its name and a
 * precomputed Base64 digest taken from the input data, so the file content itself is never read
 * here. Both MakeSignature overloads run the same base-class sequence: create the signer, add the
 * XAdES layer and role, add one reference carrying the supplied digest, generate, then assign IDs.
 * GetSignatureStream writes only the detached signature, as UTF-8 without a byte-order mark.
 */
using System;
using System.IO;
using SBX509;
using SBXMLCharsets;
using SBXMLSec;
using SBXMLSig;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Signature;

public class SignatureXadesDetached : SignatureXades
{
    public SignatureXadesDetached(ISignatureInputData inputData, bool includeTimestampFromTSA = false)
        : base(inputData, includeTimestampFromTSA) { }

    protected override void MakeSignature(TElX509Certificate certificate)
    {
        CreateSigner(certificate, 1);
        CreateXadesSigner();
        AddSignatureRole();
        var ref1 = new TElXMLReference { URI = InputData.NazwaPliku };
        // The 256 digest wins when it is present. SkrotPliku and method 1 are used only when
        // SkrotPliku256 is null or empty. Bad Base64 in either value throws FormatException.
        if (string.IsNullOrEmpty(InputData.SkrotPliku256))
        {
            ref1.DigestValue = Convert.FromBase64String(InputData.SkrotPliku);
            ref1.DigestMethod = 1;
        }
        else
        {
            ref1.DigestValue = Convert.FromBase64String(InputData.SkrotPliku256);
            ref1.DigestMethod = 3;
        }

        XmlComponent.AddComponent(ref1);
        XmlComponent.Signer.References.Add(ref1);
        UpdateGenerateSignature(false);
        SetUpIds();
    }

    protected override void MakeSignature()
    {
        CreateSigner(1);
        CreateXadesSigner();
        AddSignatureRole();
        // One GUID ties the reference ID "ID-<guid>" to the signature value ID "value_<guid>" set
        // after generation.
        var id = Guid.NewGuid().ToString();
        var ref1 = new TElXMLReference { URI = InputData.NazwaPliku, ID = $"ID-{id}" };
        if (string.IsNullOrEmpty(InputData.SkrotPliku256))
        {
            ref1.DigestValue = Convert.FromBase64String(InputData.SkrotPliku);
            ref1.DigestMethod = 1;
        }
        else
        {
            ref1.DigestValue = Convert.FromBase64String(InputData.SkrotPliku256);
            ref1.DigestMethod = 3;
        }

        XmlComponent.AddComponent(ref1);
        XmlComponent.Signer.References.Add(ref1);
        UpdateGenerateSignature(false);
        XmlComponent.Signer.Signature.SignatureValue.ID = $"value_{id}";
        SetUpIds();
    }

    protected override Stream GetSignatureStream(bool saveDocument)
    {
        // The stream position is not reset after writing, and the caller owns the returned stream.
        var memoryStream = new MemoryStream();
        using var response = XmlComponent.Signer.SaveDetached();
        TElXMLCodec tElXMLCodec = new TElXMLUTF8Codec();
        tElXMLCodec.WriteBOM = false;
        response.SaveToStream(memoryStream, 0, tElXMLCodec);
        return memoryStream;
    }
}
