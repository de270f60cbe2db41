/*
 * Builds an enveloping XAdES signature. The input file's bytes become a text node inside an XML
 * Object element, and a same-document reference to that object's ID is signed. MakeSignature calls
 * the base-class helpers in a fixed order: signer, XAdES signer and role first, then generation
 * and IDs. GetSignatureStream afterwards writes the document returned by Signer.SaveDetached into
 * a new stream without a byte-order mark.
 */
using SBXMLCore;
using SBXMLSig;
using SBXMLCharsets;
using System;
using System.IO;
using System.Text;
using OBDEREX.Desk.Models;
using SBXMLSec;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Signature
{
    public class SignatureXadesEnveloping : SignatureXades
    {
        public SignatureXadesEnveloping(ISignatureInputData inputData, bool includeTimestampFromTSA = false)
            : base(inputData, includeTimestampFromTSA)
        {
        }


        protected override void MakeSignature(SBX509.TElX509Certificate certificate)
        {
        }

        /// <summary>
        /// Sygnowanie XADESem
        /// </summary>
        protected override void MakeSignature()
        {
            CreateSigner();
            CreateXadesSigner();
            AddSignatureRole();

            // One GUID feeds both the object ID (EZDPUW_<guid>) and the SignatureValue ID
            // (value_<guid>), so the two stay paired within one signature.
            var signId = Guid.NewGuid().ToString();
            var id = $"EZDPUW_{signId}";

            var objectDocument = new TElXMLDOMDocument();
            var inputBytes = InputData.FileByteStream.ToArray();
            var signedObjectTextNode = objectDocument.CreateTextNode(Encoding.UTF8.GetString(inputBytes));

            var signedObject = new TElXMLObject { ID = id, Encoding = "http://www.w3.org/2000/09/xmldsig#base64" };
            // Only these two names set a MIME type; any other name leaves MimeType unset on the
            // object.
            if (InputData.NazwaPliku == "notatka")
            {
                signedObject.MimeType = "text/plain";
            }
            else if (InputData.NazwaPliku == "opinia")
            {
                signedObject.MimeType = "application/json";
            }

            signedObject.DataList.Add(signedObjectTextNode);

            XmlComponent.AddComponent(signedObjectTextNode);
            XmlComponent.AddComponent(objectDocument);
            XmlComponent.AddComponent(signedObject);

            // The reference is added before UpdateGenerateSignature so it is in the signed set
            // when the signature is computed; the object it points to is attached to the signature
            // only afterwards.
            var reference = new TElXMLReference { URI = "#" + id, DigestMethod = 3 };
            XmlComponent.Signer.References.Add(reference);

            UpdateGenerateSignature();

            XmlComponent.Signer.Signature.Objects.Add(signedObject);
            XmlComponent.Signer.Signature.SignatureValue.ID = $"value_{signId}";
            SetUpIds();
        }



        protected override Stream GetSignatureStream(bool saveDocument)
        {
            var memoryStreamResult = new MemoryStream();
            using (var withoutBomDocument = XmlComponent.Signer.SaveDetached())
            {
                // The codec is told not to write a byte-order mark, so the stream begins directly
                // with the XML text; the returned MemoryStream is not disposed here, so the caller
                // owns it.
                var withoutBomCodec = new TElXMLUTF8Codec { WriteBOM = false };
                withoutBomDocument.SaveToStream(memoryStreamResult, 0, withoutBomCodec);
            }
            return memoryStreamResult;
        }

    }
}
