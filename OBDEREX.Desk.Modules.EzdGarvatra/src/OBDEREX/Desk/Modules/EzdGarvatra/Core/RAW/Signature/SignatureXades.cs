/*
 * Base class for XAdES signers over an XML document, with helpers that build a signature in steps.
 * LoadXmlDocument parses the input stream, a CreateSigner overload builds the XML signer with the
 * certificate as key data, and CreateXadesSigner attaches and generates the XAdES qualifying
 * properties. AddSignatureRole optionally adds a claimed role, and UpdateGenerateSignature
 * computes the signature. CreateXadesSigner and AddSignatureRole read Signer, X509KeyData or
 * XadesSigner, so they depend on the earlier steps having run. All created objects are registered
 * with one SignatureXML container, which Dispose releases.
 */
using Conditions;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Signature
{
    public abstract class SignatureXades : SignatureBase
    {
        protected SignatureXades(ISignatureInputData inputData, bool includeTimestampFromTSA) : base(inputData, includeTimestampFromTSA)
        {
            XmlComponent = new SignatureXML();
        }

        protected SignatureXML XmlComponent { get; private set; }

        protected void LoadXmlDocument()
        {
            XmlComponent.Document = new SBXMLCore.TElXMLDOMDocument();
            XmlComponent.Document.LoadFromStream(InputData.FileByteStream);
        }

        /// <summary>
        /// Resolves the certificate through GetSignCert and fails before creating a signer when
        /// none is found; signatureType is passed through unchanged.
        /// </summary>
        protected void CreateSigner(short signatureType = 4)
        {
            XmlComponent.X509KeyData = new SBXMLSec.TElXMLKeyInfoX509Data(false);

            SBX509.TElX509Certificate certificate = GetSignCert(InputData.CertyfikatUzytkownika);

            XmlComponent.X509KeyData.Certificate = certificate;
            XmlComponent.AddComponent(certificate);
             Condition.Ensures(XmlComponent.X509KeyData.Certificate).IsNotNull("Nie znaleziono certyfikatu użytkownika");

            XmlComponent.Signer = new SBXMLSig.TElXMLSigner
            {
                SignatureType = signatureType,
                CanonicalizationMethod = 1,
                SignatureMethodType = 0,
                MACMethod = 1,
                SignatureMethod = 3,
                KeyName = string.Empty,
                IncludeKey = true,
                KeyData = XmlComponent.X509KeyData
            };
        }

        /// <summary>
        /// Checks the caller's certificate against DataPodpisu, falling back to the current UTC
        /// time when the date does not parse. Both bounds are strict: a certificate whose ValidTo
        /// equals the signing time fails. It differs from the other overload in its MACMethod
        /// value.
        /// </summary>
        protected void CreateSigner(SBX509.TElX509Certificate cert, short signatureType = 4)
        {
            DateTime podpisTime = DateTime.UtcNow;
            if (!DateTime.TryParse(InputData.DataPodpisu, out podpisTime))
            {
                podpisTime = DateTime.UtcNow;
            }
            Conditions.ValidatorExtensions.IsTrue(Conditions.Condition.Ensures(cert.ValidFrom < podpisTime), "Certyfikat użytkownika nie jest jeszcze ważny");
            Conditions.ValidatorExtensions.IsTrue(Conditions.Condition.Ensures(cert.ValidTo > podpisTime), "Certyfikat użytkownika utracił ważność");

            XmlComponent.X509KeyData = new SBXMLSec.TElXMLKeyInfoX509Data(false);
            XmlComponent.X509KeyData.Certificate = cert;
            XmlComponent.AddComponent(cert);
            Condition.Ensures(XmlComponent.X509KeyData.Certificate).IsNotNull("Nie znaleziono certyfikatu użytkownika");


            XmlComponent.Signer = new SBXMLSig.TElXMLSigner
            {
                SignatureType = signatureType,
                CanonicalizationMethod = 1,
                SignatureMethodType = 0,
                SignatureMethod = 3,
                MACMethod = 3,
                KeyName = string.Empty,
                IncludeKey = true,
                KeyData = XmlComponent.X509KeyData
            };
        }

        /// <summary>
        /// Signer and X509KeyData must be set before this runs. Unlike the fallback in
        /// CreateSigner, DateTime.Parse here throws on an unparseable DataPodpisu.
        /// </summary>
        protected void CreateXadesSigner()
        {
            XmlComponent.XadesSigner = new SBXMLAdESIntf.TElXAdESSigner();
            XmlComponent.Signer.XAdESProcessor = XmlComponent.XadesSigner;

            XmlComponent.XadesSigner.XAdESVersion = 3;
            XmlComponent.XadesSigner.Included = 2;
            XmlComponent.XadesSigner.ProductionPlace.CountryName = "Polska";

            // OR-ing 1 into the 2 set above leaves Included at 3; AddSignatureRole ORs 1 again,
            // which keeps it at 3.
            XmlComponent.XadesSigner.Included |= 1;
            SBXMLAdES.TElXMLCommitmentTypeIndication CommitmentType = new SBXMLAdES.TElXMLCommitmentTypeIndication(3);
            CommitmentType.AllSignedDataObjects = true;
            XmlComponent.AddComponent(CommitmentType);
            CommitmentType.CommitmentTypeId.Identifier = "http://uri.etsi.org/01903/v1.2.2#ProofOfApproval";

            var defaultCertStorage = new SBCustomCertStorage.TElMemoryCertStorage();
            // The signing certificate store holds only the key-data certificate and is registered
            // with the container for release.
            defaultCertStorage.Add(XmlComponent.X509KeyData.Certificate, false);
            XmlComponent.AddComponent(defaultCertStorage);

            XmlComponent.XadesSigner.SigningCertificates = defaultCertStorage;

            DateTime podpisTime = DateTime.Parse(InputData.DataPodpisu).ToUniversalTime();
            XmlComponent.XadesSigner.SigningTime = podpisTime;
            XmlComponent.XadesSigner.SigningCertificatesDigestMethod = 3;
            XmlComponent.XadesSigner.SignedPropertiesReferenceDigestMethod = 3;

            // The commitment indication and data object format are added only after Generate, into
            // the QualifyingProperties reached from the signer.
            XmlComponent.XadesSigner.Generate(2);
            XmlComponent.XadesSigner.QualifyingProperties.SignedProperties.SignedDataObjectProperties.CommitmentTypeIndications.Add(CommitmentType);

            XmlComponent.XadesSigner.QualifyingProperties.XAdESPrefix = "xades"; // Brakujący ale ustawiony w nowszych wersjach czytników
            // The TSA client uses the same certificate as the key data and is only created when
            // the constructor flag is set.
            if (IncludeTimestampFromTsa)
            {
                XmlComponent.XadesSigner.TSPClient = CreateTSAClient(XmlComponent.X509KeyData.Certificate);
            }

            var objectFormat = new SBXMLAdES.TElXMLDataObjectFormat(XmlComponent.XadesSigner.XAdESVersion);
            objectFormat.MimeType = "application/octet-stream";
            XmlComponent.XadesSigner.QualifyingProperties.SignedProperties.SignedDataObjectProperties.DataObjectFormats.Add(objectFormat);
        }

        /// <summary>
        /// Here SignatureRoleXml is read as Base64, and Convert.FromBase64String throws
        /// FormatException on invalid text; the PAdES path instead stores the raw string as UTF-8.
        /// Both the wrapper and the DOM are registered for release.
        /// </summary>
        protected virtual void AddSignatureRole()
        {
            if (!string.IsNullOrEmpty(InputData.SignatureRoleXml))
            {
                var xml = new SBXMLCore.TElXMLDOMDocument();
                using (var ms = new MemoryStream(Convert.FromBase64String(InputData.SignatureRoleXml)))
                {
                    // LoadFromStream odrazu wczytywał stream bez zaburzeń, więc usługa serializacji nie jest używana
                    xml.LoadFromStream(ms);
                    var roleNode = new SBXMLAdES.TElXMLAnyType(XmlComponent.XadesSigner.XAdESVersion) { Value = xml };
                    XmlComponent.AddComponent(roleNode);
                    XmlComponent.AddComponent(xml);
                    XmlComponent.XadesSigner.QualifyingProperties.SignedProperties.SignedSignatureProperties.SignerRole.ClaimedRoles.Add(roleNode);
                    XmlComponent.XadesSigner.Included |= 1;
                }
            }
        }

        protected void SetUpIds()
        {
        }

        /// <summary>
        /// By default the reference digests are recomputed before the signature value is generated;
        /// false skips that step.
        /// </summary>
        protected void UpdateGenerateSignature(bool updateReferences = true)
        {
            if (updateReferences)
            {
                XmlComponent.Signer.UpdateReferencesDigest();
            }
            XmlComponent.Signer.GenerateSignature();
        }

        /// <summary>
        /// XmlComponent is disposed and set to null before base disposal, so a repeated Dispose
        /// skips it.
        /// </summary>
        public override void Dispose()
        {
            if (XmlComponent != null)
            {
                XmlComponent.Dispose();
                XmlComponent = null;
            }
            base.Dispose();
        }
    }
}
