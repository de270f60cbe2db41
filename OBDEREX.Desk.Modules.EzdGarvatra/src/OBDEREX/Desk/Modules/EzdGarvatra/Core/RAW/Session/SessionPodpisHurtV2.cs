/*
 * Runs a bulk signing session: Start only sets the WYBOR_PIN state, and a later message starting
 * with "pin." launches Podpis with the rest of the message as the PIN. Podpis asks the server how
 * many documents there are. For each index it fetches that document's data, builds the signature
 * type its Tryb selects, signs with the card certificate the response names, and uploads the
 * result under the same index. Progress goes out through SetSyncState and OnMessage, and the
 * session closes when the loop ends or fails. Separate helpers build XML signers, find
 * Windows-store certificates, measure streams and list files.
 */
using Autofac;
using Conditions;
using SBPDFSecurity.Internals;
using SBUtils;
using SBWinCertStorage;
using SBX509;
using SBXMLAdES;
using SBXMLAdESIntf;
using SBXMLCore;
using SBXMLDSigCert;
using SBXMLSec;
using SBXMLSig;
using SBXMLTransform;
using ezd.AddIn.Core;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Data;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Enums;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Signature;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Utils;
using Serilog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using X509Certificate2 = System.Security.Cryptography.X509Certificates.X509Certificate2;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Session
{
    public class SessionPodpisHurtV2 : SessionBase
    {
        static SessionPodpisHurtV2()
        {
            // ZalreNo is licensed and its PDF units initialized once per process, before
            // any instance can sign, since PAdES signing depends on them.
            SBUtils.__Global.SetLicenseKey("YOUR-ZALRENO-LICENSE-KEY");
            SBPDF.__Global.Initialize();
            SBPDFSecurity.__Global.Initialize();
        }

        public SessionPodpisHurtV2(ILifetimeScope container, ILogger logger) : base(container, logger) { }

        public override Task Start()
        {
            Logger.Debug("start podpis session");

            SetSyncState(SyncState.WYBOR_PIN);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Signs every document the server reports, in order 0..ilosc-1; the same PIN unlocks the
        /// card for each one. SUKCES is set only when the loop runs to its end; the finally block
        /// always disposes the provider and closes the session.
        /// </summary>
        private async Task Podpis(string pin)
        {
            SignatureBase signature = null;
            int ilosc = 0;
            // One provider serves the whole batch; it is logged out after each document and
            // disposed only in the finally block.
            PKCS11CertProvider certProvider = new PKCS11CertProvider();

            try
            {
                Logger.Verbose("tworzenie klienta proxy");
                ProxyClient proxy = Container.Resolve<ProxyClient>();

                // An invalid proxy ends Podpis before the document count is even requested.
                if (!proxy.IsValid)
                {
                    Logger.Debug("proxy invalid");

                    OnError("Brak możliwości pobrania informacji o wydruku", false);
                    return;
                }

                Logger.Verbose("pobieranie informacji z EZD");
                // The count request is sent empty and the server answers with Ilosc; a count of
                // zero skips the loop and goes straight to SUKCES.
                garvatra.proxy.service.AddInPodpisDaneRequest iloscRequest = new garvatra.proxy.service.AddInPodpisDaneRequest();
                garvatra.proxy.service.AddinIloscDokumentowRes iloscResponse = null;
                iloscResponse = await proxy.AddInIloscPodpisow(iloscRequest);
                ilosc = iloscResponse.Ilosc;

                for (int iPodpis = 0; iPodpis < ilosc; iPodpis++)
                {
                    garvatra.proxy.service.AddInPodpisDaneResponse res = null;
                    // Resetting signature means a value left from the previous document can never
                    // reach the null check below.
                    signature = null;

                    try
                    {
                        Logger.Verbose("pobieranie informacji do podpisu");

                        garvatra.proxy.service.AddInPodpisHDaneRequest reqModel = new garvatra.proxy.service.AddInPodpisHDaneRequest();
                        // The loop index doubles as the document number, both for this fetch and
                        // for the upload below, so a batch of 3 asks for documents 0, 1 and 2.
                        reqModel.nrDokumentu = iPodpis;

                        res = await proxy.AddInPodpisHDane(reqModel);
                    }
                    catch (ThreadAbortException exTA)
                    {
                        Logger.Error(exTA, $"Przerwano wykonywanie podpisu");
                        continue;
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, $"Signature");
                        // No return follows this OnError, so execution reaches the res check below
                        // with res still null.
                        OnError("Pojawił się problem z pobraniem informacji o podpisie", false);
                    }

                    Utils.Check.Ensure(res != null, "Brak informacji o podpisie");
                    // A certificate that is missing or only whitespace ends the whole batch, not
                    // just this document, and SUKCES is not set.
                    if (string.IsNullOrEmpty(res.CertyfikatUzytkownika) || string.IsNullOrEmpty(res.CertyfikatUzytkownika.Trim()))
                    {
                        OnError("Brak wskazanego certyfikatu użytkownika", false);
                        return;
                    }

                    // PODPIS_PRZYGOTOWANIE, PODPIS_SKLADANIE and PODPIS_WYSLANIE are set again for
                    // every document, so the state cycles once per index.
                    SetSyncState(SyncState.PODPIS_PRZYGOTOWANIE);

                    // Wrapping res decodes its Base64 FileName in place, so later reads of the
                    // name through either signatureSourceData or res see the decoded text.
                    SignatureInputDataAddInResponse signatureSourceData = new SignatureInputDataAddInResponse(res);

                    // Certificates are fetched per document because each response names its own
                    // user certificate; the same PIN is passed every time.
                    var certsPkcs = certProvider.GetSignCertPKCS(signatureSourceData.CertyfikatUzytkownika, pin);

                    var timestampIncluded = res.IncludeTimestampFromTSA;

                    // Tryb picks the format: 1 is XAdES enveloped, 2 and 3 enveloping, 4 and 5
                    // detached, 6 PAdES, and 7 and 8 the ZIPX variants. For example, Tryb 4 with
                    // FileLength 0 builds SignatureXadesDetached, while FileLength 1024 builds the
                    // co-signature class.
                    if (res.Tryb == 1)
                    {
                        //XAdES enveloped
                        SignatureXmlInputData data = new SignatureXmlInputData(res);
                        // Only this mode wraps res in SignatureXmlInputData; every other mode
                        // builds from signatureSourceData.
                        var doc = data.XmlDocument;

                        Utils.Check.Ensure(doc?.DocumentElement != null, "Nieprawidłowe dane XML podpisu");

                        XmlNamespaceManager nsmgr =
                            new XmlNamespaceManager(new XmlDocument().NameTable);

                        nsmgr.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#");
                        nsmgr.AddNamespace("xades", "http://uri.etsi.org/01903/v1.3.2#");

                        XmlNodeList signatures =
                            doc.DocumentElement.SelectNodes("child::ds:Signature", nsmgr);
                        if (signatures != null)
                        {
                            int signaturesCount = signatures.Count;
                        }

                        signature = new SignatureXadesEnveloped(data, timestampIncluded);
                        Logger.Verbose("XAdES enveloped");
                    }
                    else
                    if (res.Tryb == 4 || res.Tryb == 5)
                    {
                        //XAdES detached
                        if (res.FileLength > 0)
                        {
                            signature = new SignatureXadesDetachedCoSig(signatureSourceData, timestampIncluded);
                            Logger.Verbose("XAdES detached cosig");
                        }
                        else
                        {
                            signature = new SignatureXadesDetached(signatureSourceData, timestampIncluded);
                            Logger.Verbose("XAdES detached");
                        }
                    }
                    else if (res.Tryb == 6)
                    {
                        //PDF
                        signature = new SignaturePades(signatureSourceData, timestampIncluded);
                        Logger.Verbose("PAdES");
                    }
                    else if (res.Tryb == 2 || res.Tryb == 3)
                    {
                        //XADES enveloping

                        if (res.Tryb == 3)
                        {
                            signature = new SignatureXadesEnvelopingCoSig(signatureSourceData, timestampIncluded);
                            Logger.Verbose("XAdES enveloping cosig");
                        }
                        else
                        {
                            signature = new SignatureXadesEnveloping(signatureSourceData, timestampIncluded);
                            Logger.Verbose("XAdES enveloping");
                        }
                    }
                    else if (res.Tryb == 7)
                    {
                        //ZIPX XAdES enveloped
                        signature = new SignatureZipxXadesEnveloped(signatureSourceData, timestampIncluded);
                        Logger.Verbose("ZIPX XAdES enveloped");
                    }
                    else if (res.Tryb == 8)
                    {
                        //ZIPX XAdES enveloping
                        signature = new SignatureZipxXadesEnveloping(signatureSourceData, timestampIncluded);
                        Logger.Verbose("ZIPX XAdES enveloping");
                    }

                    // An unknown Tryb leaves signature null for this document, which ends the batch
                    // here.
                    Condition.Ensures(signature).IsNotNull(String.Format("Moduł podpisu nie został utworzony {0}", res.Tryb));

                    SetSyncState(SyncState.PODPIS_SKLADANIE);

                    // The name shown here is the one already decoded by the
                    // SignatureInputDataAddInResponse constructor.
                    OnMessage($"Trwa podpisywanie dokumentu {Environment.NewLine}{signatureSourceData.NazwaPliku}");

                    Logger.Verbose("podpisywanie");
                    // A new signature object exists for each document, so the TSA settings from
                    // the session config are applied to every one before Sign.
                    signature.TimeStampAuthoritySettingsCollection = Config.TimeStampAuthoritySettingsCollection;
                    signature.Sign(certsPkcs);

                    Logger.Verbose("podpisano");

                    // Sign leaves the stream at its end; the upload reads it from the current
                    // position, so it is rewound first.
                    signature.SignatureStream?.Seek(0, SeekOrigin.Begin);

                    garvatra.proxy.service.AddInUploadFileResponse uploadRes = null;

                    try
                    {
                        SetSyncState(SyncState.PODPIS_WYSLANIE);

                        garvatra.proxy.service.AddInUploadFileHRequest reqModelUploadFile =
                            new garvatra.proxy.service.AddInUploadFileHRequest()
                            {
                                FileByteStream = signature.SignatureStream,
                                nrDokumentu = iPodpis
                            };

                        if (reqModelUploadFile.FileByteStream == null)
                        {
                            OnError("Wystąpił problem z odczytaniem danych do podpisu", false);
                        }

                        Logger.Verbose("wysylanie podpisu");

                        // The upload carries the same nrDokumentu as the fetch in this iteration.
                        uploadRes = await proxy.AddInPodpisHUpload(reqModelUploadFile);
                    }
                    catch (ThreadAbortException exTA)
                    {
                        Logger.Error(exTA, $"Przerwano wysyłanie danych podpisu do EZD");
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, $"Signature");
                        OnError("Pojawił się problem z wysłaniem danych podpisu do EZD", false);
                    }

                    // Upload outcomes are reported, but none of these branches returns, so the
                    // loop goes on to the next document whatever the result. Only Status 0 counts
                    // as success here.
                    if (uploadRes == null)
                    {
                        OnError("Wystąpił problem z otrzymaniem potwierdzenia wysłania podpisu", false);
                    }

                    else if (uploadRes.Status != 0)
                    {
                        OnError($"Wystąpił problem z wysłaniem podpisu do EZD:{Environment.NewLine}{uploadRes.Message}", false);
                    }

                    else
                    {
                        OnMessage($"{Environment.NewLine}{uploadRes.Message}");
                    }

                    // Logout runs after each document, and the next GetSignCertPKCS call receives
                    // the PIN again.
                    certProvider.Logout();
                    res = null;
                    uploadRes = null;
                }

                // Reached only when every index was processed without an early return or
                // exception, even if some uploads were reported as failed.
                SetSyncState(SyncState.SUKCES);
            }


            catch (ThreadAbortException exTA)
            {
                Logger.Error(exTA, $"Przerwano wykonywanie startu");
            }
            catch (Conditions.PostconditionException ex)
            {
                // Condition.Ensures failures, such as the one for an unknown Tryb, land here and
                // end the batch without SUKCES.
                OnError(ex.Message, false, ex);

            }
            catch (Utils.PostconditionException ex)
            {
                OnError(ex.Message, false, ex);
            }
            catch (Utils.PreconditionException ex)
            {
                OnError(ex.Message, false, ex);
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are reported and then rethrown; the finally block still
                // runs before the exception leaves Podpis.
                OnError(ex.Message, false, ex);
                throw;
            }
            finally
            {
                certProvider.Dispose();
                NotifyOnEndPodpis();
                CloseSession();
            }
        }

        /// <summary>
        /// Only logs the end of signing; the try/catch keeps a logging failure from escaping the
        /// finally block that calls it.
        /// </summary>
        private void NotifyOnEndPodpis()
        {
            try
            {
                Logger.Verbose("IP podpis end");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "IP podpis end");
            }
        }

        public override void Dispose()
        {
            Logger.Verbose("podpis dispose");
            base.Dispose();
        }

        #region props

        /// <summary>
        /// Scans the system store named MY and returns the first certificate whose serial matches.
        /// Each serial is turned into text with BinaryToString and BeautifyBinaryString, every
        /// space is removed, and the result must equal serial exactly. The comparison is ordinal,
        /// so serial must use the same letter case and no separators. Returns null when no
        /// certificate matches.
        /// </summary>
        protected TElX509Certificate GetSignCert(string serial)
        {
            TElWinCertStorage certStore = new TElWinCertStorage();
            certStore.SystemStores.Text = "MY";
            for (int i = 0; i < certStore.Count; i++)
            {
                TElX509Certificate cert = certStore.get_Certificates(i);

                string certSerial = SBUtils.__Global.BeautifyBinaryString(SBUtils.__Global.BinaryToString(cert.SerialNumber), ' ').Replace(" ", string.Empty);
                if (certSerial == serial)
                {
                    return cert;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the XAdES part that GetSigner attaches to the XML signer. Signing time is the
        /// current UTC time, timestamp failures are ignored, the production-place country is set,
        /// and a ProofOfApproval commitment covering all signed data objects is added. The
        /// qualifying properties are filled in after Generate. The unsigned property elements get
        /// IDs of the form "ID-" plus a new GUID, so each call yields new IDs.
        /// </summary>
        private static TElXAdESSigner getXAdESSigner(TElXMLDOMDocument doc, TElX509Certificate cert)
        {
            TElXAdESSigner xadesSigner = new TElXAdESSigner();

            xadesSigner.XAdESVersion = 3;
            xadesSigner.Included = 2;
            xadesSigner.ProductionPlace = new TElXMLSignatureProductionPlace(3);
            xadesSigner.ProductionPlace.CountryName = "Polska";
            xadesSigner.IgnoreTimestampFailure = true;
            xadesSigner.SigningTime = DateTime.Now.ToUniversalTime();

            xadesSigner.XAdESForm = 2;

            TElXMLCommitmentTypeIndication cti = new TElXMLCommitmentTypeIndication(3);
            cti.AllSignedDataObjects = true;
            cti.CommitmentTypeId.Identifier = "http://uri.etsi.org/01903/v1.2.2#ProofOfApproval";

            xadesSigner.Generate();
            xadesSigner.QualifyingProperties.XAdESPrefix = "xades";
            xadesSigner.QualifyingProperties.SignedProperties.SignedDataObjectProperties.CommitmentTypeIndications.Add(cti);
            xadesSigner.QualifyingProperties.UnsignedProperties.ID = "ID-" + Guid.NewGuid().ToString();
            xadesSigner.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.ID = "ID-" + Guid.NewGuid().ToString();

            return xadesSigner;
        }

        /// <summary>
        /// Builds an enveloped XMLDSig signer over the whole document. Its single reference has an
        /// empty URI, points at the root element and carries the enveloped-signature transform, so
        /// the digest covers the document without the signature added to it. The certificate goes
        /// into KeyInfo, and its common name becomes KeyName. Reference digests are updated before
        /// GenerateSignature; the "ds" prefix and a fresh SignatureValue ID are set on the
        /// generated signature afterwards.
        /// </summary>
        public static TElXMLSigner GetSigner(TElXMLDOMDocument doc, TElX509Certificate cert)
        {
            TElXMLSigner xmlSigner = new TElXMLSigner();
            xmlSigner.SignatureType = 4;
            xmlSigner.CanonicalizationMethod = 1;
            xmlSigner.MACMethod = 1;
            xmlSigner.KeyName = cert.SubjectName.CommonName;

            ((TElXMLSigProcessor)xmlSigner).KeyData = new TElXMLKeyInfoX509Data(false)
            {
                Certificate = cert
            };

            xmlSigner.IncludeKey = true;
            xmlSigner.SignatureMethodType = 0;
            xmlSigner.SignatureMethod = 2;

            TElXMLReferenceList refList1 = new TElXMLReferenceList();
            TElXMLReference reference1 = new TElXMLReference();
            TElXMLEnvelopedSignatureTransform signatureTransform = new TElXMLEnvelopedSignatureTransform();
            reference1.URI = "";
            reference1.TransformChain.Add(signatureTransform);
            reference1.DigestMethod = 1;
            reference1.URINode = doc.DocumentElement;

            refList1.Add(reference1);
            xmlSigner.References = refList1;
            xmlSigner.XAdESProcessor = getXAdESSigner(doc, cert);
            xmlSigner.UpdateReferencesDigest();

            xmlSigner.GenerateSignature();
            ((TElXMLSigProcessor)xmlSigner).Signature.SignaturePrefix = "ds";
            ((TElXMLSigProcessor)xmlSigner).Signature.SignatureValue.ID = "ID-" + Guid.NewGuid().ToString();

            return xmlSigner;
        }

        /// <summary>
        /// Counts bytes by reading the stream in 4096-byte blocks rather than trusting Length. A
        /// seekable stream is read from position 0 and put back where it was, so a 10000-byte
        /// stream at position 500 returns 10000 and stays at 500. A stream that cannot seek is
        /// counted only from its current position to its end and is left consumed.
        /// </summary>
        public static long GetStreamLength(Stream stream)
        {
            long currentStreamPosition = 0;
            long size = 0;

            if (stream.CanSeek)
            {
                currentStreamPosition = stream.Position;
                stream.Position = 0;
            }

            try
            {
                byte[] buf = new byte[4096];
                int readResult;

                while ((readResult = stream.Read(buf, 0, 4096)) > 0)
                    size += readResult;
            }
            finally
            {
                if (stream.CanSeek)
                {
                    stream.Position = currentStreamPosition;
                }
            }

            return size;
        }

        public override void OnMessage(string msg)
        {
            // A message such as "pin.1234" starts signing with everything after the first four
            // characters as the PIN; the match ignores case and needs the prefix at the start.
            if (msg.ToLower().StartsWith("pin."))
            {
                string pin = msg.Substring(4);

                SetSyncState(SyncState.PODPIS_POBIERANIE_DANYCH);

                // Podpis is started without await, so OnMessage returns as soon as Podpis reaches
                // its first await while signing continues.
                Podpis(pin);

                return;
            }
            else
            {
                //zmiana zdarzenia
                base.OnMessage(msg);
            }
        }

        /// <summary>
        /// Collects files matching pattern from path and, recursively, from every subdirectory. A
        /// directory that denies access stops its own listing at that point but keeps what was
        /// gathered before, so the caller gets a partial list instead of an exception. Other
        /// exceptions propagate.
        /// </summary>
        private List<string> GetFiles(string path, string pattern)
        {

            List<string> files = new List<string>();

            try
            {
                files.AddRange(Directory.GetFiles(path, pattern, SearchOption.TopDirectoryOnly));
                foreach (var d in Directory.GetDirectories(path))
                {
                    files.AddRange(GetFiles(d, pattern));
                }
            }
            catch (UnauthorizedAccessException)
            {

            }

            return files;
        }
        #endregion
    }
}
