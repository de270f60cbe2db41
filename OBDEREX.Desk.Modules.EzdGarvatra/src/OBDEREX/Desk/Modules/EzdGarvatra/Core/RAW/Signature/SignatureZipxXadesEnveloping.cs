/*
 * Builds an enveloping XAdES signature around a ZIP package. The raw bytes are Base64-encoded into
 * an Object element with a zip MIME type and referenced by '#'+ID. A DataObjectFormat in the
 * signed properties carries the file name and MIME type. The two MakeSignature overloads run the
 * same steps and differ only in whether CreateSigner receives a certificate, so changes must be
 * kept in step. GetSignatureStream writes the document from Signer.SaveDetached as UTF-8 without a
 * byte-order mark.
 */
using SBXMLCore;
using SBXMLSec;
using SBXMLSig;
using SBXMLAdES;
using SBXMLCharsets;
using System;
using System.IO;
using System.Text;
using OBDEREX.Desk.Models;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Signature
{
    public class SignatureZipxXadesEnveloping : SignatureXadesDetached
    {
        public SignatureZipxXadesEnveloping(ISignatureInputData inputData, bool includeTimestampFromTSA)
            : base(inputData, includeTimestampFromTSA)
        {
        }

        protected override void MakeSignature()
        {
            CreateSigner();
            XmlComponent.Signer.SignatureMethod = 3;
            // KeyName is read from the certificate that CreateSigner placed on X509KeyData, so it
            // must follow CreateSigner.
            XmlComponent.Signer.KeyName = XmlComponent.X509KeyData.Certificate.SubjectName.CommonName;
            CreateXadesSigner();
            AddSignatureRole();

            var signId = $"EZDPUW_{Guid.NewGuid()}";

            var objectDocument = new TElXMLDOMDocument();
            var inputBytes = InputData.FileByteStream.ToArray();
            // The ZIP bytes are Base64-encoded here, matching the object's base64 Encoding
            // attribute.
            var signedObjectTextNode = objectDocument.CreateTextNode(Convert.ToBase64String(inputBytes));

            var signedObject = new TElXMLObject
            { ID = signId, Encoding = "http://www.w3.org/2000/09/xmldsig#base64", MimeType = "application/x-zip-compressed" };
            signedObject.DataList.Add(signedObjectTextNode);

            XmlComponent.AddComponent(signedObjectTextNode);
            XmlComponent.AddComponent(objectDocument);
            XmlComponent.AddComponent(signedObject);

            // The reference gets its own GUID-based ID, separate from the object's, so the
            // DataObjectFormat below can point at it through ObjectReference.
            var reference = new TElXMLReference { URI = "#" + signId, DigestMethod = 1, ID = $"EZDPUW_{Guid.NewGuid()}"};
            XmlComponent.Signer.References.Add(reference);

            // The format is added before UpdateGenerateSignature so it is part of the signed
            // properties when the signature is computed.
            var format = new TElXMLDataObjectFormat(3) { Description = InputData.NazwaPliku, MimeType = signedObject.MimeType, ObjectReference = "#" + reference.ID };
            XmlComponent.XadesSigner.QualifyingProperties.SignedProperties.SignedDataObjectProperties.DataObjectFormats.Add(format);

            UpdateGenerateSignature();

            // The object is attached to the signature only after generation; its content is bound
            // through the reference's digest.
            XmlComponent.Signer.Signature.Objects.Add(signedObject);

            SetUpIds();
        }

        protected override void MakeSignature(SBX509.TElX509Certificate certificate)
        {
            // Same sequence as the parameterless overload, except that the signer is built from
            // the supplied certificate.
            CreateSigner(certificate);
            XmlComponent.Signer.SignatureMethod = 3;
            XmlComponent.Signer.KeyName = XmlComponent.X509KeyData.Certificate.SubjectName.CommonName;
            CreateXadesSigner();
            AddSignatureRole();

            var signId = $"EZDPUW_{Guid.NewGuid()}";

            var objectDocument = new TElXMLDOMDocument();
            var inputBytes = InputData.FileByteStream.ToArray();
            var signedObjectTextNode = objectDocument.CreateTextNode(Convert.ToBase64String(inputBytes));

            var signedObject = new TElXMLObject
            { ID = signId, Encoding = "http://www.w3.org/2000/09/xmldsig#base64", MimeType = "application/x-zip-compressed" };
            signedObject.DataList.Add(signedObjectTextNode);

            XmlComponent.AddComponent(signedObjectTextNode);
            XmlComponent.AddComponent(objectDocument);
            XmlComponent.AddComponent(signedObject);

            var reference = new TElXMLReference { URI = "#" + signId, DigestMethod = 1, ID = $"EZDPUW_{Guid.NewGuid()}" };
            XmlComponent.Signer.References.Add(reference);

            var format = new TElXMLDataObjectFormat(3) { Description = InputData.NazwaPliku, MimeType = signedObject.MimeType, ObjectReference = "#" + reference.ID };
            XmlComponent.XadesSigner.QualifyingProperties.SignedProperties.SignedDataObjectProperties.DataObjectFormats.Add(format);

            UpdateGenerateSignature();

            XmlComponent.Signer.Signature.Objects.Add(signedObject);

            SetUpIds();
        }

        protected override Stream GetSignatureStream(bool saveDocument)
        {
            var memoryStreamResult = new MemoryStream();
            using (var withoutBomDocument = XmlComponent.Signer.SaveDetached())
            {
                var withoutBomCodec = new TElXMLUTF8Codec { WriteBOM = false };
                withoutBomDocument.SaveToStream(memoryStreamResult, 0, withoutBomCodec);
            }
            return memoryStreamResult;
        }
    }
}
