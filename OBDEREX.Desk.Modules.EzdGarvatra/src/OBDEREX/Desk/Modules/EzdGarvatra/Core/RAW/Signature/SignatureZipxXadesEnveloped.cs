/*
 * Produces an enveloped XAdES signature over an XML document. The input is parsed with System.Xml,
 * its metryka data attribute is stamped with the current UTC time, any existing signature is
 * removed, and the root is reloaded into the signing component's DOM. A single reference then
 * signs the root through an XPath filter that leaves out the Signature, metryka and do-aktu
 * subtrees. The filtered stream is kept in a field until Dispose.
 */
using SBXMLCore;
using SBXMLSec;
using SBXMLTransform;
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Utils;
using OBDEREX.Desk.Models;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Signature
{
    public class SignatureZipxXadesEnveloped : SignatureXadesEnveloped
    {
        private MemoryStream _filteredStream;

        public SignatureZipxXadesEnveloped(ISignatureInputData inputData, bool includeTimestampFromTSA)
            : base(inputData, includeTimestampFromTSA)
        {
        }

        private void AddReferences()
        {
            TElXMLReferenceList referenceList = new TElXMLReferenceList();
            XmlComponent.AddComponent(referenceList);
            TElXMLReference reference = new TElXMLReference();
            XmlComponent.AddComponent(reference);
            TElXMLXPathTransform xPathTransform = new TElXMLXPathTransform()
            {
                XPath = "not(ancestor-or-self::*[local-name() = 'Signature']) and not(ancestor-or-self::*[local-name() = 'metryka']) and not(ancestor-or-self::*[local-name() = 'do-aktu'])"
            };
            XmlComponent.AddComponent(xPathTransform);
            // An empty URI selects the whole document; the XPath filter then drops the excluded
            // subtrees before digesting.
            reference.URI = "";
            reference.TransformChain.Add(xPathTransform);
            reference.DigestMethod = 3;
            reference.URINode = XmlComponent.Document.DocumentElement;
            referenceList.Add(reference);
            XmlComponent.Signer.References = referenceList;
        }

        private void LoadAndCheckXmlDocument()
        {
            XmlComponent.Document = new TElXMLDOMDocument();

            var xmlMemoryStream = InputData.FileByteStream;

            XmlDocument doc = new XmlDocument();
            doc.Load(xmlMemoryStream);
            // Only a data attribute on a direct metryka child of the root matches; when none
            // exists the document is signed without a time change.
            XmlNode metryka = doc.DocumentElement.SelectSingleNode("*[local-name()='metryka']/@*[local-name()='data']");
            if (metryka != null)
            {
                var currentDateTime = DateTime.UtcNow;

                // Produces a UTC stamp in the form yyyy-MM-ddTHH:mm:ssZ.
                metryka.Value = $"{currentDateTime.ToString("yyyy-MM-dd")}T{currentDateTime.ToString("HH:mm:ss")}Z";
            }

            SignatureHelper.RemoveSignature(ref doc);
            // Only the root's OuterXml is written, so the XML declaration and any nodes outside
            // the root are dropped.
            _filteredStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(doc.DocumentElement.OuterXml));
            XmlComponent.Document.LoadFromStream(_filteredStream);
        }

        protected override void MakeSignature()
        {
            // This must run first, because AddReferences reads
            // XmlComponent.Document.DocumentElement.
            LoadAndCheckXmlDocument();

            CreateSigner(4);
            XmlComponent.Signer.SignatureMethod = 3;
            XmlComponent.Signer.KeyName = XmlComponent.X509KeyData.Certificate.SubjectName.CommonName;
            AddReferences();
            CreateXadesSigner();
            AddSignatureRole();

            UpdateGenerateSignature(true);
            SetUpIds();
        }

        public override void Dispose()
        {

            if (_filteredStream != null)
            {
                _filteredStream.Dispose();
                _filteredStream = null;
            }

            base.Dispose();
        }
    }
}
