/*
 * Abstract base for XAdES processors. It holds the signature's XML parts and qualifying
 * properties, builds the node set a timestamp covers, and appends unsigned signature properties
 * such as references, values, counter-signatures and timestamp validation data. Certificate checks
 * run through ValidateCertificateAndCollectRevocationInfo, which returns a validity and gathers
 * the certificates, CRLs and OCSP responses the validator used. The Add* methods write that
 * gathered data into the signature and also merge it into a per-instance PKI cache. LoadPKICache
 * fills that cache lazily from data already in the signature, and each DoRetrieve* and
 * DoCertificateNeeded lookup searches it before raising its event. The Add* methods append through
 * AppendUnsignedSignatureProperty and then call ReloadUnsignedSignatureProperties, which rereads
 * the DOM and recomputes FXAdESForm and FXAdESVersion for later form checks.
 */
using SBBaseClasses;
using SBDC;
using SBDCSec;
using SBOCSPClient;
using SBOCSPStorage;
using SBXMLAdES;
using SBXMLCore;
using SBCustomCertStorage;
using SBCertValidator;
using SBHTTPClient;
using SBCRLStorage;
using SBX509;
using SBCRL;
using SBXMLDefs;
using SBLists;
using SBOCSPCommon;
using SBTSPCommon;
using SBTSPClient;
using SBXMLSec;
using SBCryptoProv;
using SBXMLSig;
using SBXMLUtils;
using SBSharedResource;
using System;

namespace SBXMLAdESIntf {
    public abstract class TElXAdESProcessor : TSBComponentBase {
        protected internal int FIncluded;
        /// <summary>
        /// Bit 1 of these options is passed as the boolean argument of CertRefs.AddCertificate when
        /// first-version certificate reference lists are built.
        /// </summary>
        protected internal int FXAdESOptions;
        protected internal TElXMLSignaturePolicyId FPolicyId;
        protected internal TElXMLSignatureProductionPlace FProductionPlace;
        protected internal TElXMLSignatureProductionPlaceV2 FProductionPlaceV2;
        protected internal TElXMLSignerRole FSignerRole;
        protected internal TElXMLSignerRoleV2 FSignerRoleV2;
        protected internal System.DateTime FSigningTime;
        protected internal TElCustomCertStorage FSigningCertificates;
        /// <summary>
        /// When true, Destroy frees FSigningCertificates; when false, Destroy only drops the
        /// reference.
        /// </summary>
        protected internal bool FOwnSigningCertificates;
        protected internal TElXMLQualifyingProperties FQualifyingProperties;
        protected internal TElXMLQualifyingPropertiesReferenceList FQualifyingPropertiesReferences;
        /// <summary>
        /// When true, Destroy frees FQualifyingProperties; when false, Destroy only drops the
        /// reference.
        /// </summary>
        protected internal bool FOwnQualifyingProperties;
        /// <summary>
        /// Both start at 1 in the constructor and are recomputed from the DOM by
        /// ReloadUnsignedSignatureProperties. AddTimestampValidationData can also raise the version
        /// from 3 to 4.
        /// </summary>
        protected internal short FXAdESForm;
        protected internal short FXAdESVersion;
        /// <summary>
        /// SignedInfo and SignatureValue are the leading nodes of timestamp node sets. The parent
        /// of SignatureValue is also where counter-signing searches for referenced IDs.
        /// </summary>
        protected internal TElXMLDOMElement FSignedInfoElement;
        protected internal TElXMLDOMElement FSignatureValueElement;
        protected internal TElXMLKeyInfo FKeyInfo;
        protected internal TElXMLReferenceList FReferences;
        /// <summary>
        /// Typed as object; it is read only when it holds a TElXMLObjectList.
        /// </summary>
        protected internal object FObjects;
        /// <summary>
        /// AllowGracePeriod multiplies this by 1000 before passing it to Sleep; zero means no
        /// pause.
        /// </summary>
        protected internal int FGracePeriod;
        protected internal bool FOfflineMode;
        protected internal short FTimestampCanonicalizationMethod;
        protected internal TElCustomCertStorage FTrustedCertificates;
        /// <summary>
        /// Memo of GetSignerCertificate. It points into FCachedCertificates, which is why
        /// ClearPKICache clears it together with the cache.
        /// </summary>
        protected internal TElX509Certificate FCachedSignerCertificate;
        /// <summary>
        /// PKI cache shared by validation and the retrieve helpers. The OCSP list holds response
        /// objects created by this class and freed by ClearPKICache.
        /// </summary>
        protected internal TElMemoryCertStorage FCachedCertificates;
        protected internal TElMemoryCRLStorage FCachedCRLs;
        protected internal ArrayList FCachedOCSPResponses;
        /// <summary>
        /// Set by LoadPKICache before extraction starts and reset by ClearPKICache.
        /// </summary>
        protected internal bool FCacheLoaded;
        /// <summary>
        /// MinValue means validation uses the current UTC time instead of a fixed moment.
        /// </summary>
        protected internal System.DateTime FValidationMoment;
        protected internal bool FForceCompleteChainValidation;
        protected internal bool FIgnoreChainValidationErrors;
        /// <summary>
        /// External validator set through CertificateValidator; this processor never frees it.
        /// </summary>
        protected internal TElX509CertificateValidator FCertificateValidator;
        /// <summary>
        /// Outcome and reason of the latest validation, exposed through the LastCertificateValidity
        /// properties.
        /// </summary>
        protected internal TSBCertificateValidity FLastCertificateValidity;
        protected internal int FLastCertificateValidityReason;
        /// <summary>
        /// Each handler is invoked only when assigned. The retrieve handlers also report an
        /// ExternallyOwned flag that decides whether the received object is freed after caching.
        /// </summary>
        protected internal TSBXAdESBeforeSaveUnsignedPropertyEvent FOnBeforeSaveUnsignedProperty;
        protected internal TSBXAdESBeforeCertificateValidateEvent FOnBeforeCertificateValidate;
        protected internal TSBXAdESAfterCertificateValidateEvent FOnAfterCertificateValidate;
        protected internal TSBXAdESCertificateNeededEvent FOnCertificateNeeded;
        protected internal TSBXAdESStoreCertificateEvent FOnStoreCertificate;
        protected internal TSBXAdESStoreCRLEvent FOnStoreCRL;
        protected internal TSBXAdESStoreOCSPResponseEvent FOnStoreOCSPResponse;
        protected internal TSBXAdESRetrieveCertificateEvent FOnRetrieveCertificate;
        protected internal TSBXAdESRetrieveCertificateV2Event FOnRetrieveCertificateV2;
        protected internal TSBXAdESRetrieveCRLEvent FOnRetrieveCRL;
        protected internal TSBXAdESRetrieveOCSPResponseEvent FOnRetrieveOCSPResponse;
        protected internal TElCustomCryptoProviderManager FCryptoProviderManager;
        /// <summary>
        /// Implemented by subclasses; the one-argument overloads further down pass a null
        /// formatter.
        /// </summary>
        public abstract int AddSignatureTimestamp(TElCustomTSPClient ATSPClient, TElXMLCustomFormatter Formatter);
        public abstract int AddRefsOnlyTimestamp(TElCustomTSPClient ATSPClient, TElXMLCustomFormatter Formatter);
        public abstract int AddSigAndRefsTimestamp(TElCustomTSPClient ATSPClient, TElXMLCustomFormatter Formatter);
        public abstract int AddArchiveTimestamp(TElCustomTSPClient ATSPClient, TElXMLCustomFormatter Formatter);
        /// <summary>
        /// Builds the node set a timestamp is computed over. Timestamp is an existing timestamp
        /// element, or null when a new one is about to be added. TimestampID is a bit set choosing
        /// which unsigned property groups are gathered. Only elements with a lower RelativeIndex
        /// than the timestamp are taken, so a timestamp never covers itself or anything after it.
        /// The gathered elements are sorted into document order, and the signature's own nodes are
        /// then put in front.
        /// </summary>
        protected internal TElXMLNodeSet GetUnsignedObjectsForTimestamping(TElXMLUnsignedSignatureProperties UnsignedSigProp, TElXMLGenericTimestamp Timestamp, int TimestampID) {
            int ind;
            int i;
            // Without a timestamp element the bound is Int32.MaxValue, so every present unsigned
            // element passes the RelativeIndex < ind tests below.
            if (Timestamp != null && Timestamp.XMLElement != null) {
                ind = Timestamp.XMLElement.RelativeIndex;
            } else {
                ind = System.Int32.MaxValue;
            }
            ArrayList ts = new ArrayList();
            // Signature timestamps are gathered only when bit 1 is set together with a higher bit.
            // TimestampID 1 gathers none, because 1 > 1 fails; 3 or 7 gathers every signature
            // timestamp before the bound.
            if (((TimestampID & 1) > 0) && (TimestampID > 1)) {
                for (i = 0; i <= UnsignedSigProp.SignatureTimestamps.Count - 1; ++i) {
                    TElXMLDOMElement xn = (TElXMLDOMElement)(UnsignedSigProp.SignatureTimestamps[i].XMLElement);
                    if (xn != null && xn.RelativeIndex < ind) {
                        ts.Add(xn);
                    }
                }
            }
            // Bit 2 gathers the certificate and revocation reference elements. Each one is skipped
            // when it has no XML element yet.
            if ((TimestampID & 2) > 0) {
                TElXMLDOMElement xn = (TElXMLDOMElement)(UnsignedSigProp.CompleteCertificateRefs.XMLElement);
                if (xn != null && xn.RelativeIndex < ind) {
                    ts.Add(xn);
                }
                xn = (TElXMLDOMElement)(UnsignedSigProp.CompleteRevocationRefs.XMLElement);
                if (xn != null && xn.RelativeIndex < ind) {
                    ts.Add(xn);
                }
                // The attribute reference elements are added for every version value except 1.
                if (FXAdESVersion != 1) {
                    xn = (TElXMLDOMElement)(UnsignedSigProp.AttributeCertificateRefs.XMLElement);
                    if (xn != null && xn.RelativeIndex < ind) {
                        ts.Add(xn);
                    }
                    xn = (TElXMLDOMElement)(UnsignedSigProp.AttributeRevocationRefs.XMLElement);
                    if (xn != null && xn.RelativeIndex < ind) {
                        ts.Add(xn);
                    }
                }
            }
            // Bit 64 gathers the V2 certificate reference elements together with the revocation
            // reference elements, using the same bound check.
            if ((TimestampID & 64) > 0) {
                TElXMLDOMElement xn = (TElXMLDOMElement)(UnsignedSigProp.CompleteCertificateRefsV2.XMLElement);
                if (xn != null && xn.RelativeIndex < ind) {
                    ts.Add(xn);
                }
                xn = (TElXMLDOMElement)(UnsignedSigProp.CompleteRevocationRefs.XMLElement);
                if (xn != null && xn.RelativeIndex < ind) {
                    ts.Add(xn);
                }
                xn = (TElXMLDOMElement)(UnsignedSigProp.AttributeCertificateRefsV2.XMLElement);
                if (xn != null && xn.RelativeIndex < ind) {
                    ts.Add(xn);
                }
                xn = (TElXMLDOMElement)(UnsignedSigProp.AttributeRevocationRefs.XMLElement);
                if (xn != null && xn.RelativeIndex < ind) {
                    ts.Add(xn);
                }
            }
            // Bit 4 gathers counter-signatures, the other timestamp kinds, the certificate and
            // revocation values and the archive timestamps. Some of these groups depend on the
            // version value, as checked below.
            if ((TimestampID & 4) > 0) {
                for (i = 0; i <= UnsignedSigProp.CounterSignatures.Count - 1; ++i) {
                    TElXMLDOMElement xn = (TElXMLDOMElement)(UnsignedSigProp.CounterSignatures[i].XMLElement);
                    if (xn != null && xn.RelativeIndex < ind) {
                        ts.Add(xn);
                    }
                }
                for (i = 0; i <= UnsignedSigProp.SigAndRefsTimestamps.Count - 1; ++i) {
                    TElXMLDOMElement xn = (TElXMLDOMElement)(UnsignedSigProp.SigAndRefsTimestamps[i].XMLElement);
                    if (xn != null && xn.RelativeIndex < ind) {
                        ts.Add(xn);
                    }
                }
                for (i = 0; i <= UnsignedSigProp.RefsOnlyTimestamps.Count - 1; ++i) {
                    TElXMLDOMElement xn = (TElXMLDOMElement)(UnsignedSigProp.RefsOnlyTimestamps[i].XMLElement);
                    if (xn != null && xn.RelativeIndex < ind) {
                        ts.Add(xn);
                    }
                }
                // The V2 timestamp lists are read only when FXAdESVersion is 4.
                if (FXAdESVersion == 4) {
                    for (i = 0; i <= UnsignedSigProp.SigAndRefsTimestampsV2.Count - 1; ++i) {
                        TElXMLDOMElement xn = (TElXMLDOMElement)(UnsignedSigProp.SigAndRefsTimestampsV2[i].XMLElement);
                        if (xn != null && xn.RelativeIndex < ind) {
                            ts.Add(xn);
                        }
                    }
                    for (i = 0; i <= UnsignedSigProp.RefsOnlyTimestampsV2.Count - 1; ++i) {
                        TElXMLDOMElement xn = (TElXMLDOMElement)(UnsignedSigProp.RefsOnlyTimestampsV2[i].XMLElement);
                        if (xn != null && xn.RelativeIndex < ind) {
                            ts.Add(xn);
                        }
                    }
                }
                {
                    // CertificateValues and RevocationValues are single elements, taken only when
                    // present and before the bound.
                    TElXMLDOMElement xn = (TElXMLDOMElement)(UnsignedSigProp.CertificateValues.XMLElement);
                    if (xn != null && xn.RelativeIndex < ind) {
                        ts.Add(xn);
                    }
                }
                {
                    TElXMLDOMElement xn = (TElXMLDOMElement)(UnsignedSigProp.RevocationValues.XMLElement);
                    if (xn != null && xn.RelativeIndex < ind) {
                        ts.Add(xn);
                    }
                }
                // Attribute authority certificate values and attribute revocation values are read
                // only for version values 3 and 4.
                if ((FXAdESVersion == 3) || (FXAdESVersion == 4)) {
                    TElXMLDOMElement xn = (TElXMLDOMElement)(UnsignedSigProp.AttrAuthoritiesCertValues.XMLElement);
                    if (xn != null && xn.RelativeIndex < ind) {
                        ts.Add(xn);
                    }
                    xn = (TElXMLDOMElement)(UnsignedSigProp.AttributeRevocationValues.XMLElement);
                    if (xn != null && xn.RelativeIndex < ind) {
                        ts.Add(xn);
                    }
                }
                for (i = 0; i <= UnsignedSigProp.ArchiveTimestamps.Count - 1; ++i) {
                    TElXMLDOMElement xn = (TElXMLDOMElement)(UnsignedSigProp.ArchiveTimestamps[i].XMLElement);
                    if (xn != null && xn.RelativeIndex < ind) {
                        ts.Add(xn);
                    }
                }
                // With version 4 and bit 32 also set, the timestamp validation data entries and
                // the V141 archive timestamps are gathered too.
                if ((FXAdESVersion == 4) && (TimestampID & 32) > 0) {
                    for (i = 0; i <= UnsignedSigProp.TimeStampValidationDataList.Count - 1; ++i) {
                        TElXMLDOMElement xn = (TElXMLDOMElement)(UnsignedSigProp.TimeStampValidationDataList[i].XMLElement);
                        if (xn != null && xn.RelativeIndex < ind) {
                            ts.Add(xn);
                        }
                    }
                    for (i = 0; i <= UnsignedSigProp.ArchiveTimestampsV141.Count - 1; ++i) {
                        TElXMLDOMElement xn = (TElXMLDOMElement)(UnsignedSigProp.ArchiveTimestampsV141[i].XMLElement);
                        if (xn != null && xn.RelativeIndex < ind) {
                            ts.Add(xn);
                        }
                    }
                }
            }
            // Elements were collected group by group, so sorting by RelativeIndex restores
            // document order before they are copied into the node set.
            ts.Sort(new TXMLElementSortByRelativeIndex());
            TElXMLNodeSet result = new TElXMLNodeSet(false);
            for (i = 0; i <= ts.Count - 1; ++i) {
                result.Add((TElXMLDOMElement)(ts[i]));
            }
            // The temporary list is released by FreeAndNil through an object local. The same
            // three-line pattern is used for every object this class frees.
            object TempObj = ts;
            SBUtils.__Global.FreeAndNil(ref TempObj);
            ts = (ArrayList)TempObj;
            // When bits 1, 2 and 4 are all set (TimestampID & 7 == 7), the signature's own nodes
            // go in front of the gathered elements. With bit 1 set but not all three, only
            // SignatureValue is put first.
            if ((TimestampID & 7) == 7) {
                result.Insert(0, FSignedInfoElement);
                // For version 1, each Insert(1, ...) pushes earlier inserts back. The final order
                // is SignedInfo, SignedSignatureProperties, SignedDataObjectProperties,
                // SignatureValue, then the sorted unsigned elements. A signed-properties element
                // with no XML element is skipped.
                if (FXAdESVersion == 1) {
                    result.Insert(1, FSignatureValueElement);
                    if (FQualifyingProperties.SignedProperties.SignedDataObjectProperties.XMLElement != null) {
                        result.Insert(1, FQualifyingProperties.SignedProperties.SignedDataObjectProperties.XMLElement);
                    }
                    if (FQualifyingProperties.SignedProperties.SignedSignatureProperties.XMLElement != null) {
                        result.Insert(1, FQualifyingProperties.SignedProperties.SignedSignatureProperties.XMLElement);
                    }
                } else {
                    // Other versions give SignedInfo, SignatureValue, KeyInfo when it has an
                    // element, the sorted unsigned elements, and finally the selected Object
                    // elements from FObjects appended at the end.
                    result.Insert(1, FSignatureValueElement);
                    if (FKeyInfo != null && FKeyInfo.XMLElement != null) {
                        result.Insert(2, FKeyInfo.XMLElement);
                    }
                    TElXMLObjectList objs = null;
                    if (FObjects is TElXMLObjectList) {
                        objs = FObjects as TElXMLObjectList;
                        for (i = 0; i <= objs.Count - 1; ++i) {
                            // The object whose element is the parent of QualifyingProperties is
                            // skipped; its gathered unsigned children are already in the set.
                            if ((object)(FQualifyingProperties.XMLElement.ParentNode) == (object)(objs.get_ObjectsDefault(i).XMLElement)) {
                                continue;
                            }
                            // With version 4 and bit 32, every other object is added. Otherwise an
                            // object is added only when no reference points at it, either through
                            // its resolved URINode or through a URI of "#" plus its non-empty ID.
                            // For example, an object with ID "o1" is left out when any reference
                            // has URI "#o1".
                            if ((FXAdESVersion == 4) && (TimestampID & 32) > 0) {
                                result.Add(objs.get_ObjectsDefault(i).XMLElement);
                            } else {
                                bool hasRef = false;
                                for (int i2 = 0; i2 <= FReferences.Count - 1; ++i2) {
                                    if (FReferences.get_ReferenceDefault(i2).URINode == objs.get_ObjectsDefault(i).XMLElement || 
                                        (objs.get_ObjectsDefault(i).ID != null && objs.get_ObjectsDefault(i).ID.Length > 0 && FReferences.get_ReferenceDefault(i2).URI == ("#" + objs.get_ObjectsDefault(i).ID))) {
                                        hasRef = true;
                                        break;
                                    }
                                }
                                if (!hasRef) {
                                    result.Add(objs.get_ObjectsDefault(i).XMLElement);
                                }
                            }
                        }
                    }
                }
            } else if ((TimestampID & 1) > 0) {
                result.Insert(0, FSignatureValueElement);
            }
            return result;
        }
        /// <summary>
        /// Fills the cache once from data already in the signature: KeyInfo, signing certificates,
        /// certified roles, values and references. The flag is set before extraction because
        /// resolving references calls the DoRetrieve* helpers, which call LoadPKICache again. The
        /// early return ends that recursion. ClearPKICache resets the flag, so a later call
        /// extracts again.
        /// </summary>
        protected internal virtual void LoadPKICache() {
            if (FCacheLoaded) {
                return;
            }
            FCacheLoaded = true;
            ExtractAllCertificates(FCachedCertificates);
            ExtractAllCRLs(FCachedCRLs);
            ExtractAllOCSPResponses(FCachedOCSPResponses);
        }
        /// <summary>
        /// Validates the signer certificate of every TSP info and writes the certificates, CRLs and
        /// OCSP responses gathered for them as one timestamp validation data property with the
        /// given URI. A null list returns xsvInvalid. A missing QualifyingProperties element
        /// throws. An empty list returns xsvValid and writes nothing, because the storage overload
        /// returns early when all inputs are empty.
        /// </summary>
        protected internal TSBXAdESValidity AddTimestampValidationData(ArrayList TSPInfos, string URI, TElXMLCustomFormatter Formatter) {
            // The last validity is reset so it reflects only this call; with a null list it stays
            // cvChainUnvalidated.
            FLastCertificateValidity = TSBCertificateValidity.cvChainUnvalidated;
            FLastCertificateValidityReason = 0;
            TElClientTSPInfo clInfo;
            TElMemoryCertStorage Certs = null;
            TElMemoryCRLStorage CRLs = null;
            ArrayList OCSPResponses = null;
            TSBXAdESValidity Validity;
            int j;
            object TempObj;
            if (TSPInfos == null) {
                return TSBXAdESValidity.xsvInvalid;
            }
            if (FQualifyingProperties == null || FQualifyingProperties.XMLElement == null) {
                throw new EElXMLAdESError(726285, "QualifyingProperties object not found (or signature is not calculated).");
            }
            TSBXAdESValidity result = TSBXAdESValidity.xsvValid;
            // The cache is loaded before the loop so data already embedded in the signature is
            // available to each validation.
            LoadPKICache();
            Certs = new TElMemoryCertStorage(null);
            CRLs = new TElMemoryCRLStorage();
            OCSPResponses = new ArrayList();
            try {
                for (int i = 0; i <= TSPInfos.Count - 1; ++i) {
                    clInfo = (TElClientTSPInfo)(TSPInfos[i]);
                    // Each TSP info's own certificates are added to Certs without duplicates. When
                    // the processor creates its own validator, Certs is passed to it as known
                    // certificates for chain building.
                    for (j = 0; j <= clInfo.Certificates.Count - 1; ++j) {
                        if (Certs.IndexOf(clInfo.Certificates[j]) < 0) {
                            Certs.Add(clInfo.Certificates[j], true);
                        }
                    }
                    Validity = ValidateCertificateAndCollectRevocationInfo(clInfo.GetSignerCertificate(), Certs, CRLs, OCSPResponses);
                    // Results combine so that xsvInvalid always wins and xsvIncomplete only
                    // replaces xsvValid. Valid then Incomplete gives Incomplete; Incomplete then
                    // Invalid gives Invalid; Invalid then Incomplete stays Invalid.
                    if (Validity == TSBXAdESValidity.xsvIncomplete && result == TSBXAdESValidity.xsvValid) {
                        result = TSBXAdESValidity.xsvIncomplete;
                    } else if (Validity == TSBXAdESValidity.xsvInvalid) {
                        result = TSBXAdESValidity.xsvInvalid;
                    }
                    // Unless chain errors are ignored, the first non-valid result ends the method
                    // before anything is written; the finally block still frees the collections.
                    if (result != TSBXAdESValidity.xsvValid && !FIgnoreChainValidationErrors) {
                        return result;
                    }
                    // The timestamp signer's own certificate is removed after its validation, so
                    // it is not written among the collected values; the rest of its chain stays.
                    j = (Certs.IndexOf(clInfo.GetSignerCertificate()));
                    if (j >= 0) {
                        Certs.Remove(j);
                    }
                }
                AddTimestampValidationData(Certs, CRLs, OCSPResponses, URI, Formatter);
            } finally {
                // The OCSP list holds response objects created during validation. Each is freed
                // here before the list and the two storages are released.
                for (int i = 0; i <= OCSPResponses.Count - 1; ++i) {
                    ((TElOCSPResponse)(OCSPResponses[i])).Free();
                    OCSPResponses[i] = null;
                }
                OCSPResponses.Clear();
                TempObj = OCSPResponses;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                OCSPResponses = (ArrayList)TempObj;
                TempObj = CRLs;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                CRLs = (TElMemoryCRLStorage)TempObj;
                TempObj = Certs;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                Certs = (TElMemoryCertStorage)TempObj;
            }
            return result;
        }
        /// <summary>
        /// Same as the formatter overload with a null formatter.
        /// </summary>
        public TSBXAdESValidity AddTimestampValidationData() {
            TSBXAdESValidity result = AddTimestampValidationData((TElXMLCustomFormatter)null);
            return result;
        }
        /// <summary>
        /// Collects the TSP infos of the signed data object timestamps and of every unsigned
        /// timestamp list, then passes them on with an empty URI, so no URI is set on the new
        /// property. The infos obtained from GetTimestampInfo are freed in the finally block,
        /// whether writing succeeded or threw.
        /// </summary>
        public virtual TSBXAdESValidity AddTimestampValidationData(TElXMLCustomFormatter Formatter) {
            TElXMLUnsignedSignatureProperties prop;
            ArrayList TSPInfos = new ArrayList();
            try {
                prop = FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties;
                TElXMLSignedProperties props = FQualifyingProperties.SignedProperties;
                LoadTimestampInfos(TSPInfos, props.SignedDataObjectProperties.IndividualDataObjectsTimestamps);
                LoadTimestampInfos(TSPInfos, props.SignedDataObjectProperties.AllDataObjectsTimestamps);
                LoadTimestampInfos(TSPInfos, prop.SignatureTimestamps);
                LoadTimestampInfos(TSPInfos, prop.RefsOnlyTimestamps);
                LoadTimestampInfos(TSPInfos, prop.RefsOnlyTimestampsV2);
                LoadTimestampInfos(TSPInfos, prop.SigAndRefsTimestamps);
                LoadTimestampInfos(TSPInfos, prop.SigAndRefsTimestampsV2);
                LoadTimestampInfos(TSPInfos, prop.ArchiveTimestamps);
                LoadTimestampInfos(TSPInfos, prop.ArchiveTimestampsV141);
                return AddTimestampValidationData(TSPInfos, "", Formatter);
            } finally {
                for (int i = 0; i <= TSPInfos.Count - 1; ++i) {
                    ((TElClientTSPInfo)(TSPInfos[i])).Free();
                    TSPInfos[i] = null;
                }
                object TempObj = TSPInfos;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                TSPInfos = (ArrayList)TempObj;
            }
        }
        /// <summary>
        /// Writes one timestamp validation data property. Nothing happens when all three inputs are
        /// null or empty. Version values below 3 throw. Version 3 is raised to 4 before the element
        /// is built, and ReloadUnsignedSignatureProperties keeps it at 4 because the validation
        /// data list is then non-empty.
        /// </summary>
        public void AddTimestampValidationData(TElCustomCertStorage Certs, TElCustomCRLStorage CRLs, ArrayList OCSPResponses, string URI, TElXMLCustomFormatter Formatter) {
            if ((Certs == null || Certs.Count == 0) && (CRLs == null || CRLs.Count == 0) && (OCSPResponses == null || OCSPResponses.Count == 0)) {
                return;
            }
            if (FXAdESVersion < 3) {
                throw new EElXMLAdESError(726273, "Invalid XAdES version");
            }
            if (FXAdESVersion == 3) {
                FXAdESVersion = 4;
            }
            EnsureUnsignedSignatureProperties(Formatter);
            TElXMLTimeStampValidationData prop = new TElXMLTimeStampValidationData(FXAdESVersion);
            // The property is registered in the list before it is filled; only
            // AppendUnsignedSignatureProperty inserts it into the DOM.
            FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.TimeStampValidationDataList.Add(prop);
            // A null or empty URI leaves the property's URI unset.
            if (URI != null ? URI.Length > 0 : false) {
                prop.URI = URI;
            }
            if (Certs != null) {
                TElXMLCertificateValues CertValues = prop.CertificateValues;
                for (int i = 0; i <= Certs.Count - 1; ++i) {
                    CertValues.EncapsulatedX509Certificates.AddCertificate(Certs[i], FXAdESVersion);
                }
            }
            TElXMLRevocationValues RevValues = prop.RevocationValues;
            if (CRLs != null) {
                for (int i = 0; i <= CRLs.Count - 1; ++i) {
                    RevValues.CRLValues.AddCRL(CRLs[i], FXAdESVersion);
                }
            }
            if (OCSPResponses != null) {
                for (int i = 0; i <= OCSPResponses.Count - 1; ++i) {
                    TElOCSPResponse OCSPResponse = (TElOCSPResponse)(OCSPResponses[i]);
                    RevValues.OCSPValues.AddOCSPResponse(OCSPResponse, FXAdESVersion);
                }
            }
            // Reloading rereads the lists from the DOM and recomputes the form and version with
            // the new element present.
            AppendUnsignedSignatureProperty(prop, Formatter);
            ReloadUnsignedSignatureProperties();
        }
        /// <summary>
        /// Appends the TSP infos found in Timestamps to TSPInfos; a null list adds nothing. A
        /// generic timestamp entry may carry several infos, read by index up to TimestampInfoCount,
        /// while other entries give one through GetTimestampInfo(). Null infos are skipped.
        /// AddTimestampValidationData frees every info added here.
        /// </summary>
        protected internal void LoadTimestampInfos(ArrayList TSPInfos, TElXMLCustomTimestampList Timestamps) {
            int i, j;
            if (Timestamps == null) {
                return;
            }
            for (i = 0; i <= Timestamps.Count - 1; ++i) {
                if (Timestamps is TElXMLGenericTimestampList) {
                    TElXMLGenericTimestampList TimestampList = Timestamps as TElXMLGenericTimestampList;
                    for (j = 0; j <= TimestampList[i].TimestampInfoCount - 1; ++j) {
                        TElClientTSPInfo Timestamp = TimestampList[i].GetTimestampInfo(j);
                        if (Timestamp != null) {
                            TSPInfos.Add(Timestamp);
                        }
                    }
                } else {
                    TElClientTSPInfo Timestamp = Timestamps[i].GetTimestampInfo();
                    if (Timestamp != null) {
                        TSPInfos.Add(Timestamp);
                    }
                }
            }
        }
        /// <summary>
        /// Makes sure UnsignedProperties and UnsignedSignatureProperties exist under
        /// QualifyingProperties. Each missing element is created through the formatter, and Push is
        /// called with its parent after the append. It throws when there is no QualifyingProperties
        /// element and does nothing once both elements exist, so repeated calls are harmless.
        /// </summary>
        protected internal void EnsureUnsignedSignatureProperties(TElXMLCustomFormatter Formatter) {
            if (FQualifyingProperties == null || FQualifyingProperties.XMLElement == null) {
                throw new EElXMLAdESError(726285, "QualifyingProperties object not found (or signature is not calculated).");
            }
            if (FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.XMLElement == null) {
                TElXMLDOMDocument Doc = FQualifyingProperties.XMLElement.OwnerDocument;
                if (FQualifyingProperties.UnsignedProperties.XMLElement == null) {
                    TElXMLCustomFormatter.AppendElement(Formatter, FQualifyingProperties.XMLElement, FQualifyingProperties.UnsignedProperties, Doc);
                    TElXMLCustomFormatter.Push(Formatter, FQualifyingProperties.XMLElement);
                }
                if (FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.XMLElement == null) {
                    TElXMLCustomFormatter.AppendElement(Formatter, FQualifyingProperties.UnsignedProperties.XMLElement, FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties, Doc);
                    TElXMLCustomFormatter.Push(Formatter, FQualifyingProperties.UnsignedProperties.XMLElement);
                }
            }
        }
        /// <summary>
        /// Rereads the unsigned signature properties from their DOM element. It then recomputes
        /// FXAdESForm and FXAdESVersion, which the form checks in the Add* methods and the branches
        /// of GetUnsignedObjectsForTimestamping depend on.
        /// </summary>
        protected internal virtual void ReloadUnsignedSignatureProperties() {
            FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.LoadFromXML(FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.XMLElement);
            TElXMLSignedSignatureProperties SgnProps = FQualifyingProperties.SignedProperties.SignedSignatureProperties;
            TElXMLUnsignedSignatureProperties usp = FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties;
            FXAdESForm = usp.XAdESForm;
            // The form is mapped with XAdESFormToExtendedForm only when signed signature
            // properties exist and a V2 signing certificate, production place or signer role is
            // non-empty. A mapped form of 15 becomes 14 when the V2 sig-and-refs and V2 refs-only
            // timestamp lists are both empty.
            if (!SgnProps.IsEmpty() && (!SgnProps.SigningCertificateV2.IsEmpty() || !FProductionPlaceV2.IsEmpty() || !FSignerRoleV2.IsEmpty())) {
                FXAdESForm = SBXMLAdES.__Global.XAdESFormToExtendedForm(FXAdESForm);
                if (FXAdESForm == 15 && FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.SigAndRefsTimestampsV2.Count == 0 && FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.RefsOnlyTimestampsV2.Count == 0) {
                    FXAdESForm = 14;
                }
            }
            // The version comes from QualifyingProperties. A value of 3 is raised to 4 when any
            // timestamp validation data, V2 refs-only, V2 sig-and-refs or V141 archive timestamp
            // is present.
            FXAdESVersion = FQualifyingProperties.XAdESVersion;
            if (FXAdESVersion == 3) {
                if ((usp.TimeStampValidationDataList != null && usp.TimeStampValidationDataList.Count > 0) || (usp.RefsOnlyTimestampsV2 != null && usp.RefsOnlyTimestampsV2.Count > 0) || (usp.SigAndRefsTimestampsV2 != null && usp.SigAndRefsTimestampsV2.Count > 0) || (usp.ArchiveTimestampsV141 != null && usp.ArchiveTimestampsV141.Count > 0)) {
                    FXAdESVersion = 4;
                }
            }
        }
        /// <summary>
        /// Signs with another signer processor and stores the result as a counter-signature inside
        /// the unsigned signature properties. Signer must be a TElXMLSigner whose XAdES processor
        /// is not this instance, and the current form must not be greater than 3. Async mode
        /// returns the state from InitiateAsyncSign; sync mode returns null.
        /// </summary>
        protected internal TElDCAsyncState InternalAddCounterSignature(TElXMLProcessor Signer, TElXMLCustomFormatter Formatter, bool AsyncMode, TElDCParameters AsyncParams, byte[] AdditionalData) {
            int i;
            TElXMLDOMNode Node = default(TElXMLDOMNode);
            if (!(Signer is TElXMLSigner)) {
                throw new EElXMLAdESError(726287, "Signer processor expected");
            }
            if (SBXMLAdES.__Global.XAdESFormGreaterThan(FXAdESForm, 3)) {
                throw new EElXMLAdESError(726291, "Failed to add unsigned signature property from a lower XAdES form to existent signature with a higher XAdES form.");
            }
            EnsureUnsignedSignatureProperties(Formatter);
            TElXMLSigner S = Signer as TElXMLSigner;
            if ((object)S.XAdESProcessor == (object)this) {
                throw new EElXMLAdESError(724996, "Invalid signer processor argument");
            }
            // A counter-signer reference that is unresolved and has no digest is pointed at the
            // element whose ID matches its local URI, searched from the parent of SignatureValue,
            // and its digest is then computed. References with a non-local URI or an ID that is
            // not found are left unchanged.
            for (i = 0; i <= S.References.Count - 1; ++i) {
                var Ref = S.References.get_ReferenceDefault(i);
                if (!Ref.IsURIResolved() && (Ref.DigestValue == null || Ref.DigestValue.Length == 0)) {
                    string Id;
                    if ((SBXMLUtils.__Global.ExtractIdFromLocalURI(Ref.URI, out Id)) && (Id != null ? Id.Length > 0 : false)) {
                        Node = SBXMLUtils.__Global.FindElementById(FSignatureValueElement.ParentNode as TElXMLDOMElement, Id);
                    } else {
                        Node = null;
                    }
                    if (Node != null) {
                        Ref.URINode = Node;
                        Ref.UpdateDigestValue();
                    }
                }
            }
            TElDCAsyncState result = null;
            // The counter-signature wrapper is appended first so that its XML element exists and
            // can be passed as the node the signer saves into.
            TElXMLCounterSignature CS = new TElXMLCounterSignature(FXAdESVersion);
            try {
                AppendUnsignedSignatureProperty(CS, Formatter);
                Node = CS.XMLElement;
                try {
                    // SignatureType is set to 4 first. GenerateSignature or GenerateSignatureAsync
                    // runs only when SignedInfo's CanonicalizationMethod is empty.
                    S.SignatureType = 4;
                    if (string.IsNullOrEmpty(S.Signature.SignedInfo.CanonicalizationMethod)) {
                        if (AsyncMode) {
                            S.GenerateSignatureAsync();
                        } else {
                            S.GenerateSignature();
                        }
                    }
                    if (AsyncMode) {
                        result = S.InitiateAsyncSign(AsyncParams, ref Node, AdditionalData);
                    } else {
                        S.Save(ref Node);
                    }
                } catch (System.Exception) {
                    // On any failure the partly written counter-signature element is removed from
                    // the unsigned signature properties before the exception propagates.
                    FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.XMLElement.RemoveChild(Node);
                    throw;
                }
            } finally {
                // The wrapper object is freed whether or not signing succeeded;
                // ReloadUnsignedSignatureProperties then rebuilds the lists from the DOM.
                object TempObj = CS;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                CS = (TElXMLCounterSignature)TempObj;
            }
            ReloadUnsignedSignatureProperties();
            return result;
        }
        /// <summary>
        /// Validates Cert without collecting output. With the three collections null, the merge
        /// loops update only the PKI cache.
        /// </summary>
        protected internal TSBXAdESValidity ValidateCertificate(TElX509Certificate Cert) {
            TSBXAdESValidity result = ValidateCertificateAndCollectRevocationInfo(Cert, null, null, null);
            return result;
        }
        /// <summary>
        /// Validates Cert and maps the outcome: cvOk gives xsvValid, cvInvalid gives xsvInvalid,
        /// anything else gives xsvIncomplete. The certificates, CRLs and OCSP responses the
        /// validator used are merged without duplicates into each non-null caller collection and
        /// into the PKI cache. A null Cert returns xsvInvalid without validation and resets the
        /// last validity.
        /// </summary>
        protected internal TSBXAdESValidity ValidateCertificateAndCollectRevocationInfo(TElX509Certificate Cert, TElCustomCertStorage Certs, TElCustomCRLStorage CRLs, ArrayList OCSPResponses) {
            int i, j;
            TElX509CertificateValidator CertValidator = default(TElX509CertificateValidator);
            TElOCSPResponse OCSPResponse;
            TSBCertificateValidity Validity;
            int Reason;
            System.DateTime T;
            if (Cert == null) {
                TSBXAdESValidity _result = TSBXAdESValidity.xsvInvalid;
                FLastCertificateValidity = TSBCertificateValidity.cvChainUnvalidated;
                FLastCertificateValidityReason = 0;
                return _result;
            }
            TSBXAdESValidity result = TSBXAdESValidity.xsvIncomplete;
            Validity = TSBCertificateValidity.cvChainUnvalidated;
            Reason = 0;
            LoadPKICache();
            // A validator set through CertificateValidator is used as given. Otherwise a new one
            // is created, configured below and freed in the finally block. The caller's known data
            // and the CA lookup handler are attached only to a validator created here.
            if (FCertificateValidator != null) {
                CertValidator = FCertificateValidator;
            } else {
                CertValidator = new TElX509CertificateValidator();
            }
            try {
                if (FCertificateValidator == null) {
                    CertValidator.UseSystemStorages = true;
                    CertValidator.IgnoreSystemTrust = true;
                    CertValidator.CheckCRL = true;
                    CertValidator.CheckOCSP = true;
                    CertValidator.OfflineMode = FOfflineMode;
                    // With chain errors ignored, the created validator makes CRL, OCSP and
                    // revocation checks optional. It also skips validity period checks on trusted
                    // certificates, ignores CA key usage and still validates invalid certificates.
                    // Complete chain validation for trusted certificates is turned off, and
                    // self-signed certificates are trusted implicitly.
                    if (FIgnoreChainValidationErrors) {
                        CertValidator.MandatoryCRLCheck = false;
                        CertValidator.MandatoryOCSPCheck = false;
                        CertValidator.MandatoryRevocationCheck = false;
                        CertValidator.CheckValidityPeriodForTrusted = false;
                        CertValidator.IgnoreCAKeyUsage = true;
                        CertValidator.ValidateInvalidCertificates = true;
                        CertValidator.ForceCompleteChainValidationForTrusted = false;
                        CertValidator.ImplicitlyTrustSelfSignedCertificates = true;
                    }
                    if (Certs != null && Certs.Count > 0) {
                        CertValidator.AddKnownCertificates(Certs);
                    }
                    if (CRLs != null && CRLs.Count > 0) {
                        CertValidator.AddKnownCRLs(CRLs);
                    }
                    if (OCSPResponses != null) {
                        for (i = 0; i <= OCSPResponses.Count - 1; ++i) {
                            CertValidator.AddKnownOCSPResponses((TElOCSPResponse)(OCSPResponses[i]));
                        }
                    }
                    // HandleCACertificateNeeded lets the created validator ask this processor's
                    // cache, and then OnCertificateNeeded, for missing issuer certificates.
                    CertValidator.OnCACertificateNeeded += new TSBCACertificateNeededEvent(HandleCACertificateNeeded);
                }
                // The PKI cache and the trusted certificates are added to every validator,
                // including one supplied from outside.
                CertValidator.AddKnownCertificates(FCachedCertificates);
                CertValidator.AddKnownCRLs(FCachedCRLs);
                for (i = 0; i <= FCachedOCSPResponses.Count - 1; ++i) {
                    CertValidator.AddKnownOCSPResponses((TElOCSPResponse)(FCachedOCSPResponses[i]));
                }
                if (FTrustedCertificates != null) {
                    CertValidator.AddTrustedCertificates(FTrustedCertificates);
                }
                // The before-event receives the fully configured validator, so a handler can still
                // change it before Validate runs.
                this.DoBeforeCertificateValidate(Cert, CertValidator);
                try {
                    CertValidator.CacheValidationResults = false;
                    if (!(SBUtils.__Global.DateTimeEquals(FValidationMoment, System.DateTime.MinValue))) {
                        T = FValidationMoment;
                    } else {
                        T = SBUtils.__Global.UTCNow();
                    }
                    CertValidator.Validate(Cert, null, FForceCompleteChainValidation, T, ref Validity, ref Reason);
                } catch (System.Exception E) {
                    // The exception is rethrown when DefaultExceptionHandler returns true or chain
                    // errors are not ignored. In that case the after-event reports cvInvalid with
                    // reason 1 first. Otherwise the exception is swallowed, Validity stays
                    // cvChainUnvalidated, and the method returns xsvIncomplete.
                    if (SBBaseClasses.__Global.DefaultExceptionHandler(E) || !FIgnoreChainValidationErrors) {
                        this.DoAfterCertificateValidate(Cert, CertValidator, TSBCertificateValidity.cvInvalid, 1);
                        FLastCertificateValidity = TSBCertificateValidity.cvInvalid;
                        FLastCertificateValidityReason = 1;
                        throw;
                    }
                }
                this.DoAfterCertificateValidate(Cert, CertValidator, Validity, Reason);
                FLastCertificateValidity = Validity;
                FLastCertificateValidityReason = Reason;
                if (Validity == TSBCertificateValidity.cvOk) {
                    result = TSBXAdESValidity.xsvValid;
                } else if (Validity == TSBCertificateValidity.cvInvalid) {
                    result = TSBXAdESValidity.xsvInvalid;
                }
                // Each certificate the validator used is added to Certs, when given, and to the
                // cache, skipping entries that IndexOf already finds.
                for (i = 0; i <= CertValidator.UsedCertificates.Count - 1; ++i) {
                    if (Certs != null && Certs.IndexOf(CertValidator.UsedCertificates[i]) < 0) {
                        Certs.Add(CertValidator.UsedCertificates[i], true);
                    }
                    if (FCachedCertificates.IndexOf(CertValidator.UsedCertificates[i]) < 0) {
                        FCachedCertificates.Add(CertValidator.UsedCertificates[i], true);
                    }
                }
                // CRLs are compared with SameCRL(..., true), both for the caller's storage and for
                // the cache.
                for (i = 0; i <= CertValidator.UsedCRLs.Count - 1; ++i) {
                    if (CRLs != null) {
                        // make sure it has not been included
                        bool found = false;
                        for (j = 0; j <= CRLs.Count - 1; ++j) {
                            if (((TElAbstractCRL)(CRLs[j])).SameCRL((TElAbstractCRL)(CertValidator.UsedCRLs[i]), true)) {
                                found = true;
                                break;
                            }
                        }
                        if (!found) {
                            CRLs.Add(CertValidator.UsedCRLs[i]);
                        }
                    }
                    // make sure it has not been included
                    {
                        bool found = false;
                        for (j = 0; j <= FCachedCRLs.Count - 1; ++j) {
                            if (FCachedCRLs[j].SameCRL(CertValidator.UsedCRLs[i], true)) {
                                found = true;
                                break;
                            }
                        }
                        if (!found) {
                            FCachedCRLs.Add(CertValidator.UsedCRLs[i]);
                        }
                    }
                }
                // OCSP responses are compared with EqualsTo. New ones are stored as new
                // TElOCSPResponse objects filled by Assign; the owners of the caller list and the
                // cache free those objects.
                for (i = 0; i <= CertValidator.UsedOCSPResponses.Count - 1; ++i) {
                    if (OCSPResponses != null) {
                        // make sure it has not been included
                        bool found = false;
                        for (j = 0; j <= OCSPResponses.Count - 1; ++j) {
                            if (((TElOCSPResponse)(CertValidator.UsedOCSPResponses[i])).EqualsTo((TElOCSPResponse)(OCSPResponses[j]))) {
                                found = true;
                                break;
                            }
                        }
                        if (!found) {
                            OCSPResponse = new TElOCSPResponse();
                            OCSPResponses.Add(OCSPResponse);
                            OCSPResponse.Assign((TElOCSPResponse)(CertValidator.UsedOCSPResponses[i]));
                        }
                    }
                    // make sure it has not been included
                    {
                        bool found = false;
                        for (j = 0; j <= FCachedOCSPResponses.Count - 1; ++j) {
                            if (((TElOCSPResponse)(CertValidator.UsedOCSPResponses[i])).EqualsTo((TElOCSPResponse)(FCachedOCSPResponses[j]))) {
                                found = true;
                                break;
                            }
                        }
                        if (!found) {
                            OCSPResponse = new TElOCSPResponse();
                            FCachedOCSPResponses.Add(OCSPResponse);
                            OCSPResponse.Assign((TElOCSPResponse)(CertValidator.UsedOCSPResponses[i]));
                        }
                    }
                }
            } finally {
                // Only a validator created in this call is freed; one set through
                // CertificateValidator stays with whoever set it.
                if (FCertificateValidator == null) {
                    object TempObj = CertValidator;
                    SBUtils.__Global.FreeAndNil(ref TempObj);
                    CertValidator = (TElX509CertificateValidator)TempObj;
                }
            }
            return result;
        }
        /// <summary>
        /// Pauses when a grace period is set. The value is multiplied by 1000 for Sleep, so 5
        /// passes 5000. Zero, the constructor default, returns at once.
        /// </summary>
        protected internal void AllowGracePeriod() {
            if (FGracePeriod != 0) {
                SBThreading.__Global.Sleep(FGracePeriod * 1000);
            }
        }
        /// <summary>
        /// Called after the validator is configured and just before Validate.
        /// </summary>
        protected internal void DoBeforeCertificateValidate(TElX509Certificate Cert, TElX509CertificateValidator CertValidator) {
            if (FOnBeforeCertificateValidate != null) {
                this.FOnBeforeCertificateValidate(this, Cert, CertValidator);
            }
        }
        /// <summary>
        /// Called with the outcome Validate reported, or with cvInvalid and reason 1 when its
        /// exception is about to be rethrown.
        /// </summary>
        protected internal void DoAfterCertificateValidate(TElX509Certificate Cert, TElX509CertificateValidator CertValidator, TSBCertificateValidity Validity, int Reason) {
            if (FOnAfterCertificateValidate != null) {
                this.FOnAfterCertificateValidate(this, Cert, CertValidator, Validity, Reason);
            }
        }
        /// <summary>
        /// AppendUnsignedSignatureProperty calls this before the element is inserted, so a handler
        /// sees it before it enters the DOM.
        /// </summary>
        protected internal void DoBeforeSaveUnsignedProperty(TElXMLAdESElement Element) {
            if (FOnBeforeSaveUnsignedProperty != null) {
                this.FOnBeforeSaveUnsignedProperty(this, Element);
            }
        }
        /// <summary>
        /// Resolves a certificate for Lookup. Cert is cleared, the cache is loaded and searched
        /// with FindFirst, and OnCertificateNeeded is raised only on a miss or a null Lookup. A
        /// certificate from the handler is added to the cache unless IndexOf finds it, and Cert is
        /// then replaced by the cache entry at that index. For a cache of 3 certificates, a new one
        /// gets idx 3, the count before adding.
        /// </summary>
        protected internal void DoCertificateNeeded(TElCertificateLookup Lookup, ref TElX509Certificate Cert) {
            Cert = null;
            // first, lookup in cache
            LoadPKICache();
            int idx;
            if (Lookup != null) {
                idx = FCachedCertificates.FindFirst(Lookup);
                if (idx >= 0) {
                    Cert = FCachedCertificates[idx];
                    return;
                }
            }
            if (FOnCertificateNeeded != null) {
                this.FOnCertificateNeeded(this, Lookup, ref Cert);
                if (Cert != null) {
                    idx = FCachedCertificates.IndexOf(Cert);
                    if (idx < 0) {
                        idx = FCachedCertificates.Count;
                        FCachedCertificates.Add(Cert, true);
                    }
                    Cert = FCachedCertificates[idx];
                }
            }
        }
        /// <summary>
        /// Answers the validator's request for the issuer of Certificate. The lookup uses the
        /// issuer RDN as subject RDN and, when bit 1 of Certificate.Extensions.Included is set,
        /// also adds 128 to Criteria and places the authority key identifier in
        /// SubjectKeyIdentifier. DoCertificateNeeded tries the cache before the event, and the
        /// lookup is freed afterwards.
        /// </summary>
        protected internal void HandleCACertificateNeeded(object Sender, TElX509Certificate Certificate, ref TElX509Certificate CACertificate) {
            TElCertificateLookup Lookup = new TElCertificateLookup(null);
            try {
                Lookup.Criteria = 2;
                Lookup.Options = 3;
                Lookup.SubjectRDN.Assign(Certificate.IssuerRDN);
                if ((1 & Certificate.Extensions.Included) == 1) {
                    Lookup.Criteria = Lookup.Criteria + 128;
                    Lookup.SubjectKeyIdentifier = Certificate.Extensions.AuthorityKeyIdentifier.KeyIdentifier;
                }
                DoCertificateNeeded(Lookup, ref CACertificate);
            } finally {
                object TempObj = Lookup;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                Lookup = (TElCertificateLookup)TempObj;
            }
        }
        /// <summary>
        /// URI starts as EmptyXMLString, so without a handler the reference-writing methods get
        /// that value for the certificate.
        /// </summary>
        protected internal void DoStoreCertificate(TElX509Certificate Cert, ref string URI) {
            URI = SBXMLDefs.__Global.EmptyXMLString;
            if (FOnStoreCertificate != null) {
                this.FOnStoreCertificate(this, Cert, ref URI);
            }
        }
        /// <summary>
        /// Same contract as DoStoreCertificate, for a CRL.
        /// </summary>
        protected internal void DoStoreCRL(TElAbstractCRL CRL, ref string URI) {
            URI = SBXMLDefs.__Global.EmptyXMLString;
            if (FOnStoreCRL != null) {
                this.FOnStoreCRL(this, CRL, ref URI);
            }
        }
        /// <summary>
        /// Same contract as DoStoreCertificate, for an OCSP response.
        /// </summary>
        protected internal void DoStoreOCSPResponse(TElOCSPResponse OCSPResponse, ref string URI) {
            URI = SBXMLDefs.__Global.EmptyXMLString;
            if (FOnStoreOCSPResponse != null) {
                this.FOnStoreOCSPResponse(this, OCSPResponse, ref URI);
            }
        }
        /// <summary>
        /// Resolves a CertID in three steps: the cache, searched with a lookup built from the
        /// CertID's digest, issuer and serial; then OnRetrieveCertificate; then
        /// DoCertificateNeeded. A received certificate must match the CertID or an error is thrown.
        /// It is cached unless already present, Cert becomes the cache entry, and the received
        /// object is freed when the handler sets ExternallyOwned.
        /// </summary>
        protected internal void DoRetrieveCertificate(string URI, TElXMLCertID CertID, ref TElX509Certificate Cert) {
            Cert = null;
            // first, lookup in cache
            LoadPKICache();
            TElCertificateLookup Lookup = new TElCertificateLookup(null);
            object TempObj;
            try {
                Lookup.Criteria = 5121;
                Lookup.Options = 7;
                Lookup.CertificateHash = CertID.CertDigest.DigestValue;
                Lookup.CertificateHashAlgorithm = SBXMLSec.__Global.DigestMethodToHashAlgorithm(SBXMLSec.__Global.URIToDigestMethod(CertID.CertDigest.DigestMethod));
                Lookup.IssuerRDN.Assign(CertID.IssuerSerial.IssuerRDN);
                Lookup.SerialNumber = CertID.IssuerSerial.SerialNumber;
                int idx = FCachedCertificates.FindFirst(Lookup);
                // A cache hit returns at once; the finally block still frees the lookup.
                if (idx >= 0) {
                    Cert = FCachedCertificates[idx];
                    return;
                }
                if (FOnRetrieveCertificate != null) {
                    TElX509Certificate ReceivedCert;
                    bool ExternallyOwned;
                    ReceivedCert = null;
                    ExternallyOwned = false;
                    FOnRetrieveCertificate(this, URI, CertID, ref ReceivedCert, ref ExternallyOwned);
                    if (ReceivedCert != null) {
                        if (!CertID.IsMatch(ReceivedCert)) {
                            throw new EElXMLAdESError(726288, "Retrieved certificate does not match specified CertID.");
                        }
                        idx = FCachedCertificates.IndexOf(ReceivedCert);
                        if (idx < 0) {
                            idx = FCachedCertificates.Count;
                            FCachedCertificates.Add(ReceivedCert, true);
                        }
                        Cert = FCachedCertificates[idx];
                        if (ExternallyOwned) {
                            TempObj = ReceivedCert;
                            SBUtils.__Global.FreeAndNil(ref TempObj);
                            ReceivedCert = (TElX509Certificate)TempObj;
                        }
                    }
                }
                // DoCertificateNeeded clears Cert and repeats the cache search with the same
                // lookup, so the result comes from that search or from OnCertificateNeeded.
                DoCertificateNeeded(Lookup, ref Cert);
            } finally {
                TempObj = Lookup;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                Lookup = (TElCertificateLookup)TempObj;
            }
        }
        /// <summary>
        /// Same sequence as DoRetrieveCertificate for a V2 CertID. The lookup uses only the
        /// certificate digest (Criteria 4096), and the event raised is OnRetrieveCertificateV2.
        /// </summary>
        protected internal void DoRetrieveCertificateV2(string URI, TElXMLCertIDV2 CertID, ref TElX509Certificate Cert) {
            Cert = null;
            // first, lookup in cache
            LoadPKICache();
            TElCertificateLookup Lookup = new TElCertificateLookup(null);
            object TempObj;
            try {
                Lookup.Criteria = 4096;
                Lookup.Options = 7;
                Lookup.CertificateHash = CertID.CertDigest.DigestValue;
                Lookup.CertificateHashAlgorithm = SBXMLSec.__Global.DigestMethodToHashAlgorithm(SBXMLSec.__Global.URIToDigestMethod(CertID.CertDigest.DigestMethod));
                int idx = FCachedCertificates.FindFirst(Lookup);
                if (idx >= 0) {
                    Cert = FCachedCertificates[idx];
                    return;
                }
                if (FOnRetrieveCertificateV2 != null) {
                    TElX509Certificate ReceivedCert;
                    bool ExternallyOwned;
                    ReceivedCert = null;
                    ExternallyOwned = false;
                    FOnRetrieveCertificateV2(this, URI, CertID, ref ReceivedCert, ref ExternallyOwned);
                    if (ReceivedCert != null) {
                        if (!CertID.IsMatch(ReceivedCert)) {
                            throw new EElXMLAdESError(726288, "Retrieved certificate does not match specified CertID.");
                        }
                        idx = FCachedCertificates.IndexOf(ReceivedCert);
                        if (idx < 0) {
                            idx = FCachedCertificates.Count;
                            FCachedCertificates.Add(ReceivedCert, true);
                        }
                        Cert = FCachedCertificates[idx];
                        if (ExternallyOwned) {
                            TempObj = ReceivedCert;
                            SBUtils.__Global.FreeAndNil(ref TempObj);
                            ReceivedCert = (TElX509Certificate)TempObj;
                        }
                    }
                }
                DoCertificateNeeded(Lookup, ref Cert);
            } finally {
                TempObj = Lookup;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                Lookup = (TElCertificateLookup)TempObj;
            }
        }
        /// <summary>
        /// Returns the first cached CRL that CRLRef matches; otherwise raises OnRetrieveCRL, whose
        /// CRL must match or an error is thrown. A received CRL is cached unless SameCRL finds an
        /// equal one, CRL is set to the cache entry, and the received object is freed when
        /// ExternallyOwned is set. With no handler or a null answer, CRL stays null.
        /// </summary>
        protected internal void DoRetrieveCRL(string URI, TElXMLCRLRef CRLRef, ref TElAbstractCRL CRL) {
            CRL = null;
            // first, lookup in cache
            LoadPKICache();
            int i;
            for (i = 0; i <= FCachedCRLs.Count - 1; ++i) {
                if (CRLRef.IsMatch(FCachedCRLs[i])) {
                    CRL = FCachedCRLs[i];
                    return;
                }
            }
            if (FOnRetrieveCRL != null) {
                TElAbstractCRL ReceivedCRL;
                bool ExternallyOwned;
                ReceivedCRL = null;
                ExternallyOwned = false;
                FOnRetrieveCRL(this, URI, CRLRef, ref ReceivedCRL, ref ExternallyOwned);
                if (ReceivedCRL != null) {
                    if (!CRLRef.IsMatch(ReceivedCRL)) {
                        throw new EElXMLAdESError(726289, "Retrieved CRL does not match specified CRLRef.");
                    }
                    int idx = -1;
                    for (i = 0; i <= FCachedCRLs.Count - 1; ++i) {
                        if (FCachedCRLs[i].SameCRL(ReceivedCRL, true)) {
                            idx = i;
                            break;
                        }
                    }
                    if (idx < 0) {
                        idx = FCachedCRLs.Count;
                        FCachedCRLs.Add(ReceivedCRL);
                    }
                    CRL = FCachedCRLs[idx];
                    if (ExternallyOwned) {
                        object TempObj = ReceivedCRL;
                        SBUtils.__Global.FreeAndNil(ref TempObj);
                        ReceivedCRL = (TElAbstractCRL)TempObj;
                    }
                }
            }
        }
        /// <summary>
        /// Same flow as DoRetrieveCRL, matched with OCSPRef.IsMatch and deduplicated with EqualsTo.
        /// A new response is cached as a new object filled by Assign, and OCSPResponse is set to
        /// that cached object rather than the received one.
        /// </summary>
        protected internal void DoRetrieveOCSPResponse(string URI, TElXMLOCSPRef OCSPRef, ref TElOCSPResponse OCSPResponse) {
            OCSPResponse = null;
            // first, lookup in cache
            LoadPKICache();
            int i;
            for (i = 0; i <= FCachedOCSPResponses.Count - 1; ++i) {
                if (OCSPRef.IsMatch((TElOCSPResponse)(FCachedOCSPResponses[i]))) {
                    OCSPResponse = (TElOCSPResponse)(FCachedOCSPResponses[i]);
                    return;
                }
            }
            if (FOnRetrieveOCSPResponse != null) {
                TElOCSPResponse ReceivedOCSPResponse;
                bool ExternallyOwned;
                ReceivedOCSPResponse = null;
                ExternallyOwned = false;
                FOnRetrieveOCSPResponse(this, URI, OCSPRef, ref ReceivedOCSPResponse, ref ExternallyOwned);
                if (ReceivedOCSPResponse != null) {
                    if (!OCSPRef.IsMatch(ReceivedOCSPResponse)) {
                        throw new EElXMLAdESError(726290, "Retrieved OCSP response does not match specified OCSPRef.");
                    }
                    int idx = -1;
                    for (i = 0; i <= FCachedOCSPResponses.Count - 1; ++i) {
                        if (ReceivedOCSPResponse.EqualsTo((TElOCSPResponse)(FCachedOCSPResponses[i]))) {
                            idx = i;
                            break;
                        }
                    }
                    if (idx < 0) {
                        OCSPResponse = new TElOCSPResponse();
                        FCachedOCSPResponses.Add(OCSPResponse);
                        OCSPResponse.Assign(ReceivedOCSPResponse);
                    } else {
                        OCSPResponse = (TElOCSPResponse)(FCachedOCSPResponses[idx]);
                    }
                    if (ExternallyOwned) {
                        object TempObj = ReceivedOCSPResponse;
                        SBUtils.__Global.FreeAndNil(ref TempObj);
                        ReceivedOCSPResponse = (TElOCSPResponse)TempObj;
                    }
                }
            }
        }
        /// <summary>
        /// Returns null when there are no qualifying properties.
        /// </summary>
        protected internal TElXMLTimeStampValidationDataList GetTimeStampValidationDataList() {
            TElXMLTimeStampValidationDataList result;
            if (FQualifyingProperties != null) {
                result = FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.TimeStampValidationDataList;
            } else {
                result = null;
            }
            return result;
        }
        /// <summary>
        /// Stores the validator without taking ownership. Validation uses it as configured by its
        /// owner, apart from the cache data and trusted certificates added on each run.
        /// </summary>
        protected internal void SetCertificateValidator(TElX509CertificateValidator Value) {
            FCertificateValidator = Value;
        }
        /// <summary>
        /// Creates the three empty cache containers, which Destroy frees. Defaults: chain
        /// validation forced, chain errors not ignored, online mode, no grace period, version and
        /// form 1, and a MinValue validation moment, which means the current time.
        /// </summary>
        public TElXAdESProcessor(Component AOwner) {
            FTrustedCertificates = null;
            FCachedSignerCertificate = null;
            FCachedCertificates = new TElMemoryCertStorage(null);
            FCachedCRLs = new TElMemoryCRLStorage();
            FCachedOCSPResponses = new ArrayList();
            FCacheLoaded = false;
            FValidationMoment = System.DateTime.MinValue;
            FForceCompleteChainValidation = true;
            FIgnoreChainValidationErrors = false;
            FOfflineMode = false;
            FGracePeriod = 0;
            FTimestampCanonicalizationMethod = 1;
            FIncluded = 0;
            FXAdESOptions = 0;
            FSigningTime = System.DateTime.MinValue;
            FXAdESVersion = 1;
            FXAdESForm = 1;
            FCertificateValidator = null;
            FPolicyId = null;
            FProductionPlace = null;
            FProductionPlaceV2 = null;
            FSignerRole = null;
            FSignerRoleV2 = null;
            FSigningCertificates = null;
            FOwnSigningCertificates = false;
            FQualifyingProperties = null;
            FOwnQualifyingProperties = false;
            FQualifyingPropertiesReferences = null;
            FSignedInfoElement = null;
            FSignatureValueElement = null;
            FKeyInfo = null;
            FReferences = null;
            FObjects = null;
            FLastCertificateValidity = TSBCertificateValidity.cvChainUnvalidated;
            FLastCertificateValidityReason = 0;
        }
        public TElXAdESProcessor() : this((Component)null) {
        }
        /// <summary>
        /// ClearPKICache frees the cached OCSP objects before the containers themselves are freed.
        /// Signing certificates and qualifying properties are freed only when their own flag is
        /// set.
        /// </summary>
        public override void Destroy() {
            object TempObj;
            ClearPKICache();
            TempObj = FCachedOCSPResponses;
            SBUtils.__Global.FreeAndNil(ref TempObj);
            FCachedOCSPResponses = (ArrayList)TempObj;
            TempObj = FCachedCRLs;
            SBUtils.__Global.FreeAndNil(ref TempObj);
            FCachedCRLs = (TElMemoryCRLStorage)TempObj;
            TempObj = FCachedCertificates;
            SBUtils.__Global.FreeAndNil(ref TempObj);
            FCachedCertificates = (TElMemoryCertStorage)TempObj;
            if (FOwnSigningCertificates) {
                TempObj = FSigningCertificates;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                FSigningCertificates = (TElCustomCertStorage)TempObj;
            } else {
                FSigningCertificates = null;
            }
            if (FOwnQualifyingProperties) {
                TempObj = FQualifyingProperties;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                FQualifyingProperties = (TElXMLQualifyingProperties)TempObj;
            } else {
                FQualifyingProperties = null;
            }
            base.Destroy();
        }
        /// <summary>
        /// Synchronous counter-signing with an empty additional data array; the returned async
        /// state, null here, is discarded.
        /// </summary>
        public virtual void AddCounterSignature(TElXMLProcessor Signer, TElXMLCustomFormatter Formatter) {
            this.InternalAddCounterSignature(Signer, Formatter, false, null, SBUtils.__Global.EmptyArray());
        }
        /// <summary>
        /// One-argument overloads pass a null formatter to the abstract timestamp methods.
        /// </summary>
        public int AddSignatureTimestamp(TElCustomTSPClient ATSPClient) {
            int result = AddSignatureTimestamp(ATSPClient, null);
            return result;
        }
        public int AddRefsOnlyTimestamp(TElCustomTSPClient ATSPClient) {
            int result = AddRefsOnlyTimestamp(ATSPClient, null);
            return result;
        }
        public int AddSigAndRefsTimestamp(TElCustomTSPClient ATSPClient) {
            int result = AddSigAndRefsTimestamp(ATSPClient, null);
            return result;
        }
        public int AddArchiveTimestamp(TElCustomTSPClient ATSPClient) {
            int result = AddArchiveTimestamp(ATSPClient, null);
            return result;
        }
        /// <summary>
        /// Writes one attribute certificate references property for Certs; null or empty input does
        /// nothing. Extended forms use the V2 list, other forms the first-version list. An error is
        /// thrown when the chosen property already has an element, so it is written at most once
        /// per signature. Forms above 5 are rejected.
        /// </summary>
        public virtual void AddAttributeCertificateRefs(TElCustomCertStorage Certs, short DigestMethod, TElXMLCustomFormatter Formatter) {
            int i, j;
            TElXMLCompleteCertificateRefs CertRefs;
            TElXMLCertIDListV2 CertRefsV2;
            string URI = null;
            if (Certs == null || Certs.Count == 0) {
                return;
            }
            if (SBXMLAdES.__Global.XAdESFormGreaterThan(FXAdESForm, 5)) {
                throw new EElXMLAdESError(726291, "Failed to add unsigned signature property from a lower XAdES form to existent signature with a higher XAdES form.");
            }
            EnsureUnsignedSignatureProperties(Formatter);
            if (SBXMLAdES.__Global.IsExtendedXAdESForm(FXAdESForm)) {
                CertRefs = null;
                CertRefsV2 = FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.AttributeCertificateRefsV2;
                if (CertRefsV2.XMLElement != null) {
                    throw new EElXMLAdESError(726292, "Unsigned signature property already exists.");
                }
            } else {
                CertRefs = FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.AttributeCertificateRefs;
                CertRefsV2 = null;
                if (CertRefs.XMLElement != null) {
                    throw new EElXMLAdESError(726292, "Unsigned signature property already exists.");
                }
            }
            for (i = 0; i <= Certs.Count - 1; ++i) {
                URI = "";
                // Each certificate first goes through DoStoreCertificate, and the URI a handler
                // returns is written on that certificate's reference.
                DoStoreCertificate(Certs[i], ref URI);
                if (SBXMLAdES.__Global.IsExtendedXAdESForm(FXAdESForm)) {
                    j = CertRefsV2.AddCertificate(Certs[i], DigestMethod, FXAdESVersion);
                    CertRefsV2[j].URI = URI;
                } else {
                    // For the first-version list, bit 1 of FXAdESOptions is passed as the boolean
                    // argument.
                    j = CertRefs.CertRefs.AddCertificate(Certs[i], DigestMethod, ((1 & FXAdESOptions) == 1), FXAdESVersion);
                    CertRefs.CertRefs[j].URI = URI;
                }
            }
            if (URI != null) {
                URI = null;
            }
            // The same form test picks which list is appended; the reload then refreshes the lists
            // and the form.
            if (SBXMLAdES.__Global.IsExtendedXAdESForm(FXAdESForm)) {
                AppendUnsignedSignatureProperty(CertRefsV2, Formatter);
            } else {
                AppendUnsignedSignatureProperty(CertRefs, Formatter);
            }
            ReloadUnsignedSignatureProperties();
        }
        /// <summary>
        /// Same flow as AddAttributeCertificateRefs for the complete certificate references. Here
        /// reference URIs are written only when FXAdESVersion is not 1, although the store event
        /// still runs for every certificate.
        /// </summary>
        public virtual void AddCompleteCertificateRefs(TElCustomCertStorage Certs, short DigestMethod, TElXMLCustomFormatter Formatter) {
            int i, j;
            TElXMLCompleteCertificateRefs CompleteRefs;
            TElXMLCertIDListV2 CompleteRefsV2;
            string URI = null;
            if (Certs == null || Certs.Count == 0) {
                return;
            }
            if (SBXMLAdES.__Global.XAdESFormGreaterThan(FXAdESForm, 5)) {
                throw new EElXMLAdESError(726291, "Failed to add unsigned signature property from a lower XAdES form to existent signature with a higher XAdES form.");
            }
            EnsureUnsignedSignatureProperties(Formatter);
            if (SBXMLAdES.__Global.IsExtendedXAdESForm(FXAdESForm)) {
                CompleteRefs = null;
                CompleteRefsV2 = FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CompleteCertificateRefsV2;
                if (CompleteRefsV2.XMLElement != null) {
                    throw new EElXMLAdESError(726292, "Unsigned signature property already exists.");
                }
            } else {
                CompleteRefs = FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CompleteCertificateRefs;
                CompleteRefsV2 = null;
                if (CompleteRefs.XMLElement != null) {
                    throw new EElXMLAdESError(726292, "Unsigned signature property already exists.");
                }
            }
            for (i = 0; i <= Certs.Count - 1; ++i) {
                URI = "";
                DoStoreCertificate(Certs[i], ref URI);
                if (SBXMLAdES.__Global.IsExtendedXAdESForm(FXAdESForm)) {
                    j = CompleteRefsV2.AddCertificate(Certs[i], DigestMethod, FXAdESVersion);
                    if (FXAdESVersion != 1) {
                        CompleteRefsV2[j].URI = URI;
                    }
                } else {
                    j = CompleteRefs.CertRefs.AddCertificate(Certs[i], DigestMethod, ((1 & FXAdESOptions) == 1), FXAdESVersion);
                    if (FXAdESVersion != 1) {
                        CompleteRefs.CertRefs[j].URI = URI;
                    }
                }
            }
            if (URI != null) {
                URI = null;
            }
            if (SBXMLAdES.__Global.IsExtendedXAdESForm(FXAdESForm)) {
                AppendUnsignedSignatureProperty(CompleteRefsV2, Formatter);
            } else {
                AppendUnsignedSignatureProperty(CompleteRefs, Formatter);
            }
            ReloadUnsignedSignatureProperties();
        }
        /// <summary>
        /// Writes attribute revocation references for CRLs and OCSP responses. It returns when both
        /// inputs are null or empty, and throws for forms above 5 or when the property already
        /// exists. Each item passes through its store event, and the returned URI goes on its
        /// identifier. DigestMethod and ResponderIdByKey are passed to AddOCSP.
        /// </summary>
        public void AddAttributeRevocationRefs(TElCustomCRLStorage CRLs, ArrayList OCSPResponses, short DigestMethod, bool ResponderIdByKey, TElXMLCustomFormatter Formatter) {
            int i, j;
            TElXMLCompleteRevocationRefs RevRefs;
            TElOCSPResponse OCSPResponse;
            string URI = null;
            if ((CRLs == null || CRLs.Count == 0) && (OCSPResponses == null || OCSPResponses.Count == 0)) {
                return;
            }
            if (SBXMLAdES.__Global.XAdESFormGreaterThan(FXAdESForm, 5)) {
                throw new EElXMLAdESError(726291, "Failed to add unsigned signature property from a lower XAdES form to existent signature with a higher XAdES form.");
            }
            EnsureUnsignedSignatureProperties(Formatter);
            RevRefs = FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.AttributeRevocationRefs;
            if (RevRefs.XMLElement != null) {
                throw new EElXMLAdESError(726292, "Unsigned signature property already exists.");
            }
            if (CRLs != null) {
                for (i = 0; i <= CRLs.Count - 1; ++i) {
                    URI = "";
                    DoStoreCRL(CRLs[i], ref URI);
                    j = RevRefs.CRLRefs.AddCRL(CRLs[i], DigestMethod, FXAdESVersion);
                    RevRefs.CRLRefs[j].CRLIdentifier.URI = URI;
                }
            }
            if (OCSPResponses != null) {
                for (i = 0; i <= OCSPResponses.Count - 1; ++i) {
                    URI = "";
                    OCSPResponse = (TElOCSPResponse)(OCSPResponses[i]);
                    DoStoreOCSPResponse(OCSPResponse, ref URI);
                    j = RevRefs.OCSPRefs.AddOCSP(OCSPResponse, ResponderIdByKey, DigestMethod, FXAdESVersion);
                    RevRefs.OCSPRefs[j].OCSPIdentifier.URI = URI;
                }
            }
            if (URI != null) {
                URI = null;
            }
            AppendUnsignedSignatureProperty(RevRefs, Formatter);
            ReloadUnsignedSignatureProperties();
        }
        /// <summary>
        /// Same flow as AddAttributeRevocationRefs, writing the complete revocation references
        /// property instead.
        /// </summary>
        public void AddCompleteRevocationRefs(TElCustomCRLStorage CRLs, ArrayList OCSPResponses, short DigestMethod, bool ResponderIdByKey, TElXMLCustomFormatter Formatter) {
            int i, j;
            TElXMLCompleteRevocationRefs RevRefs;
            TElOCSPResponse OCSPResponse;
            string URI = null;
            if ((CRLs == null || CRLs.Count == 0) && (OCSPResponses == null || OCSPResponses.Count == 0)) {
                return;
            }
            if (SBXMLAdES.__Global.XAdESFormGreaterThan(FXAdESForm, 5)) {
                throw new EElXMLAdESError(726291, "Failed to add unsigned signature property from a lower XAdES form to existent signature with a higher XAdES form.");
            }
            EnsureUnsignedSignatureProperties(Formatter);
            RevRefs = FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CompleteRevocationRefs;
            if (RevRefs.XMLElement != null) {
                throw new EElXMLAdESError(726292, "Unsigned signature property already exists.");
            }
            if (CRLs != null) {
                for (i = 0; i <= CRLs.Count - 1; ++i) {
                    URI = "";
                    DoStoreCRL(CRLs[i], ref URI);
                    j = RevRefs.CRLRefs.AddCRL(CRLs[i], DigestMethod, FXAdESVersion);
                    RevRefs.CRLRefs[j].CRLIdentifier.URI = URI;
                }
            }
            if (OCSPResponses != null) {
                for (i = 0; i <= OCSPResponses.Count - 1; ++i) {
                    URI = "";
                    OCSPResponse = (TElOCSPResponse)(OCSPResponses[i]);
                    DoStoreOCSPResponse(OCSPResponse, ref URI);
                    j = RevRefs.OCSPRefs.AddOCSP(OCSPResponse, ResponderIdByKey, DigestMethod, FXAdESVersion);
                    RevRefs.OCSPRefs[j].OCSPIdentifier.URI = URI;
                }
            }
            if (URI != null) {
                URI = null;
            }
            AppendUnsignedSignatureProperty(RevRefs, Formatter);
            ReloadUnsignedSignatureProperties();
        }
        /// <summary>
        /// Defaults: signer certificate from GetSignerCertificate, both CRLs and OCSP responses
        /// collected, digest method value 1, responder identified by key, and no formatter.
        /// </summary>
        public TSBXAdESValidity AddValidationDataRefs() {
            TSBXAdESValidity result = AddValidationDataRefs(null, true, true, (short)1, true, null);
            return result;
        }
        /// <summary>
        /// Validates the signing certificate and writes references to its chain and revocation
        /// data. When certified roles exist, it does the same for the role certificates as
        /// attribute references. Returns the combined validity; unless chain errors are ignored, a
        /// non-valid result returns before anything further is written. Forms above 5 and a missing
        /// QualifyingProperties element throw.
        /// </summary>
        public virtual TSBXAdESValidity AddValidationDataRefs(TElX509Certificate SigningCertificate, bool IncludeCRL, bool IncludeOCSP, short DigestMethod, bool ResponderIdByKey, TElXMLCustomFormatter Formatter) {
            int i, j;
            TElCustomCertStorage Certs;
            TElCustomCRLStorage CRLs;
            ArrayList OCSPResponses;
            TSBXAdESValidity Validity;
            object TempObj;
            FLastCertificateValidity = TSBCertificateValidity.cvChainUnvalidated;
            FLastCertificateValidityReason = 0;
            if (SBXMLAdES.__Global.XAdESFormGreaterThan(FXAdESForm, 5)) {
                throw new EElXMLAdESError(726291, "Failed to add unsigned signature property from a lower XAdES form to existent signature with a higher XAdES form.");
            }
            if (FQualifyingProperties == null || FQualifyingProperties.XMLElement == null) {
                throw new EElXMLAdESError(726285, "QualifyingProperties object not found (or signature is not calculated).");
            }
            LoadPKICache();
            // A null SigningCertificate is replaced by GetSignerCertificate; if that also yields
            // nothing, the method throws.
            if (SigningCertificate == null) {
                SigningCertificate = this.GetSignerCertificate();
                if (SigningCertificate == null) {
                    throw new EElXMLAdESError(726284, "Signing certificate not found");
                }
            }
            // CRL and OCSP collections exist only when requested. A null collection collects
            // nothing of that kind, and the revocation writer then skips it.
            Certs = new TElMemoryCertStorage(null);
            CRLs = null;
            if (IncludeCRL) {
                CRLs = new TElMemoryCRLStorage();
            }
            OCSPResponses = null;
            if (IncludeOCSP) {
                OCSPResponses = new ArrayList();
            }
            TSBXAdESValidity result;
            try {
                result = ValidateCertificateAndCollectRevocationInfo(SigningCertificate, Certs, CRLs, OCSPResponses);
                if (result != TSBXAdESValidity.xsvValid && !FIgnoreChainValidationErrors) {
                    return result;
                }
                // The signing certificate itself is removed, so the references cover only the
                // other certificates collected for its chain.
                i = Certs.IndexOf(SigningCertificate);
                if (i >= 0) {
                    Certs.Remove(i);
                }
                // Each writer returns early on empty input, so an empty chain or a lack of
                // revocation data writes nothing for that part.
                AddCompleteCertificateRefs(Certs, DigestMethod, Formatter);
                AddCompleteRevocationRefs(CRLs, OCSPResponses, DigestMethod, ResponderIdByKey, Formatter);
                // Attribute references are written only when the version value is not 1 and the
                // signer role has certified roles. The collections are emptied first, and OCSP
                // objects are freed one by one because the list holds instances created during
                // validation.
                if (FXAdESVersion != 1 && !FSignerRole.IsEmpty() && FSignerRole.CertifiedRoles.Count > 0) {
                    Certs.Clear();
                    if (CRLs != null) {
                        CRLs.Clear();
                    }
                    if (OCSPResponses != null) {
                        for (i = 0; i <= OCSPResponses.Count - 1; ++i) {
                            ((TElOCSPResponse)(OCSPResponses[i])).Free();
                            OCSPResponses[i] = null;
                        }
                        OCSPResponses.Clear();
                    }
                    for (i = 0; i <= FSignerRole.CertifiedRoles.Count - 1; ++i) {
                        Validity = ValidateCertificateAndCollectRevocationInfo(FSignerRole.CertifiedRoles[i], Certs, CRLs, OCSPResponses);
                        // Combined as for the signing certificate: xsvInvalid overrides, and
                        // xsvIncomplete only replaces xsvValid.
                        if (Validity == TSBXAdESValidity.xsvIncomplete && result == TSBXAdESValidity.xsvValid) {
                            result = TSBXAdESValidity.xsvIncomplete;
                        } else if (Validity == TSBXAdESValidity.xsvInvalid) {
                            result = TSBXAdESValidity.xsvInvalid;
                        }
                        if (result != TSBXAdESValidity.xsvValid && !FIgnoreChainValidationErrors) {
                            return result;
                        }

                        // Each role certificate is removed after its validation, so only the
                        // certificates supporting it are referenced.
                        j = Certs.IndexOf(FSignerRole.CertifiedRoles[i]);
                        if (j >= 0) {
                            Certs.Remove(j);
                        }
                    }
                    AddAttributeCertificateRefs(Certs, DigestMethod, Formatter);
                    AddAttributeRevocationRefs(CRLs, OCSPResponses, DigestMethod, ResponderIdByKey, Formatter);
                }
            } finally {
                // Runs on early returns and on exceptions alike, freeing the OCSP objects and the
                // three collections created above.
                if (OCSPResponses != null) {
                    for (i = 0; i <= OCSPResponses.Count - 1; ++i) {
                        ((TElOCSPResponse)(OCSPResponses[i])).Free();
                        OCSPResponses[i] = null;
                    }
                    OCSPResponses.Clear();
                }
                TempObj = OCSPResponses;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                OCSPResponses = (ArrayList)TempObj;
                TempObj = CRLs;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                CRLs = (TElCustomCRLStorage)TempObj;
                TempObj = Certs;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                Certs = (TElCustomCertStorage)TempObj;
            }
            return result;
        }
        /// <summary>
        /// Encapsulates Certs into the attribute authorities certificate values. Null or empty
        /// input does nothing; forms above 7 and an existing property throw.
        /// </summary>
        public void AddAttrAuthoritiesCertValues(TElCustomCertStorage Certs, TElXMLCustomFormatter Formatter) {
            int i;
            if (Certs == null || Certs.Count == 0) {
                return;
            }
            if (SBXMLAdES.__Global.XAdESFormGreaterThan(FXAdESForm, 7)) {
                throw new EElXMLAdESError(726291, "Failed to add unsigned signature property from a lower XAdES form to existent signature with a higher XAdES form.");
            }
            EnsureUnsignedSignatureProperties(Formatter);
            TElXMLCertificateValues CertValues = FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.AttrAuthoritiesCertValues;
            if (CertValues.XMLElement != null) {
                throw new EElXMLAdESError(726292, "Unsigned signature property already exists.");
            }
            for (i = 0; i <= Certs.Count - 1; ++i) {
                CertValues.EncapsulatedX509Certificates.AddCertificate(Certs[i], FXAdESVersion);
            }
            AppendUnsignedSignatureProperty(CertValues, Formatter);
            ReloadUnsignedSignatureProperties();
        }
        /// <summary>
        /// Same as AddAttrAuthoritiesCertValues, for the CertificateValues property.
        /// </summary>
        public void AddCertificateValues(TElCustomCertStorage Certs, TElXMLCustomFormatter Formatter) {
            int i;
            if (Certs == null || Certs.Count == 0) {
                return;
            }
            if (SBXMLAdES.__Global.XAdESFormGreaterThan(FXAdESForm, 7)) {
                throw new EElXMLAdESError(726291, "Failed to add unsigned signature property from a lower XAdES form to existent signature with a higher XAdES form.");
            }
            EnsureUnsignedSignatureProperties(Formatter);
            TElXMLCertificateValues CertValues = FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CertificateValues;
            if (CertValues.XMLElement != null) {
                throw new EElXMLAdESError(726292, "Unsigned signature property already exists.");
            }
            for (i = 0; i <= Certs.Count - 1; ++i) {
                CertValues.EncapsulatedX509Certificates.AddCertificate(Certs[i], FXAdESVersion);
            }
            AppendUnsignedSignatureProperty(CertValues, Formatter);
            ReloadUnsignedSignatureProperties();
        }
        /// <summary>
        /// Embeds CRLs and OCSP responses as attribute revocation values. It returns when both
        /// inputs are null or empty, and throws for forms above 7 or an existing property.
        /// </summary>
        public void AddAttributeRevocationValues(TElCustomCRLStorage CRLs, ArrayList OCSPResponses, TElXMLCustomFormatter Formatter) {
            int i;
            if ((CRLs == null || CRLs.Count == 0) && (OCSPResponses == null || OCSPResponses.Count == 0)) {
                return;
            }
            if (SBXMLAdES.__Global.XAdESFormGreaterThan(FXAdESForm, 7)) {
                throw new EElXMLAdESError(726291, "Failed to add unsigned signature property from a lower XAdES form to existent signature with a higher XAdES form.");
            }
            EnsureUnsignedSignatureProperties(Formatter);
            TElXMLRevocationValues RevValues = FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.AttributeRevocationValues;
            if (RevValues.XMLElement != null) {
                throw new EElXMLAdESError(726292, "Unsigned signature property already exists.");
            }
            if (CRLs != null) {
                for (i = 0; i <= CRLs.Count - 1; ++i) {
                    RevValues.CRLValues.AddCRL(CRLs[i], FXAdESVersion);
                }
            }
            if (OCSPResponses != null) {
                for (i = 0; i <= OCSPResponses.Count - 1; ++i) {
                    TElOCSPResponse OCSPResponse = (TElOCSPResponse)(OCSPResponses[i]);
                    RevValues.OCSPValues.AddOCSPResponse(OCSPResponse, FXAdESVersion);
                }
            }
            AppendUnsignedSignatureProperty(RevValues, Formatter);
            ReloadUnsignedSignatureProperties();
        }
        /// <summary>
        /// Same as AddAttributeRevocationValues, for the RevocationValues property.
        /// </summary>
        public void AddRevocationValues(TElCustomCRLStorage CRLs, ArrayList OCSPResponses, TElXMLCustomFormatter Formatter) {
            int i;
            if ((CRLs == null || CRLs.Count == 0) && (OCSPResponses == null || OCSPResponses.Count == 0)) {
                return;
            }
            if (SBXMLAdES.__Global.XAdESFormGreaterThan(FXAdESForm, 7)) {
                throw new EElXMLAdESError(726291, "Failed to add unsigned signature property from a lower XAdES form to existent signature with a higher XAdES form.");
            }
            EnsureUnsignedSignatureProperties(Formatter);
            TElXMLRevocationValues RevValues = FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.RevocationValues;
            if (RevValues.XMLElement != null) {
                throw new EElXMLAdESError(726292, "Unsigned signature property already exists.");
            }
            if (CRLs != null) {
                for (i = 0; i <= CRLs.Count - 1; ++i) {
                    RevValues.CRLValues.AddCRL(CRLs[i], FXAdESVersion);
                }
            }
            if (OCSPResponses != null) {
                for (i = 0; i <= OCSPResponses.Count - 1; ++i) {
                    TElOCSPResponse OCSPResponse = (TElOCSPResponse)(OCSPResponses[i]);
                    RevValues.OCSPValues.AddOCSPResponse(OCSPResponse, FXAdESVersion);
                }
            }
            AppendUnsignedSignatureProperty(RevValues, Formatter);
            ReloadUnsignedSignatureProperties();
        }
        /// <summary>
        /// Defaults: signer certificate from GetSignerCertificate, CRLs and OCSP responses both
        /// collected, and no formatter.
        /// </summary>
        public TSBXAdESValidity AddValidationDataValues() {
            TSBXAdESValidity result = AddValidationDataValues(null, true, true, null);
            return result;
        }
        /// <summary>
        /// Counterpart of AddValidationDataRefs that embeds the collected certificates and
        /// revocation data as values. The signing certificate is not removed from Certs, so it is
        /// written among the certificate values. Role data is added only when FXAdESVersion is at
        /// least 3, and forms above 7 throw.
        /// </summary>
        public virtual TSBXAdESValidity AddValidationDataValues(TElX509Certificate SigningCertificate, bool IncludeCRL, bool IncludeOCSP, TElXMLCustomFormatter Formatter) {
            int i, j;
            TElCustomCertStorage Certs;
            TElCustomCRLStorage CRLs;
            ArrayList OCSPResponses;
            TSBXAdESValidity Validity;
            object TempObj;
            FLastCertificateValidity = TSBCertificateValidity.cvChainUnvalidated;
            FLastCertificateValidityReason = 0;
            if (SBXMLAdES.__Global.XAdESFormGreaterThan(FXAdESForm, 7)) {
                throw new EElXMLAdESError(726291, "Failed to add unsigned signature property from a lower XAdES form to existent signature with a higher XAdES form.");
            }
            if (FQualifyingProperties == null || FQualifyingProperties.XMLElement == null) {
                throw new EElXMLAdESError(726285, "QualifyingProperties object not found (or signature is not calculated).");
            }
            LoadPKICache();
            if (SigningCertificate == null) {
                SigningCertificate = this.GetSignerCertificate();
                if (SigningCertificate == null) {
                    throw new EElXMLAdESError(726284, "Signing certificate not found");
                }
            }
            Certs = new TElMemoryCertStorage(null);
            CRLs = null;
            if (IncludeCRL) {
                CRLs = new TElMemoryCRLStorage();
            }
            OCSPResponses = null;
            if (IncludeOCSP) {
                OCSPResponses = new ArrayList();
            }
            TSBXAdESValidity result;
            try {
                result = ValidateCertificateAndCollectRevocationInfo(SigningCertificate, Certs, CRLs, OCSPResponses);
                if (result != TSBXAdESValidity.xsvValid && !FIgnoreChainValidationErrors) {
                    return result;
                }
                AddCertificateValues(Certs, Formatter);
                AddRevocationValues(CRLs, OCSPResponses, Formatter);
                // Same role handling as in AddValidationDataRefs: collections are emptied, each
                // certified role certificate is validated and then removed, and the results are
                // combined with the same rule.
                if (FXAdESVersion >= 3 && !FSignerRole.IsEmpty() && FSignerRole.CertifiedRoles.Count > 0) {
                    Certs.Clear();
                    if (CRLs != null) {
                        CRLs.Clear();
                    }
                    if (OCSPResponses != null) {
                        for (i = 0; i <= OCSPResponses.Count - 1; ++i) {
                            ((TElOCSPResponse)(OCSPResponses[i])).Free();
                            OCSPResponses[i] = null;
                        }
                        OCSPResponses.Clear();
                    }
                    for (i = 0; i <= FSignerRole.CertifiedRoles.Count - 1; ++i) {
                        Validity = ValidateCertificateAndCollectRevocationInfo(FSignerRole.CertifiedRoles[i], Certs, CRLs, OCSPResponses);
                        if (Validity == TSBXAdESValidity.xsvIncomplete && result == TSBXAdESValidity.xsvValid) {
                            result = TSBXAdESValidity.xsvIncomplete;
                        } else if (Validity == TSBXAdESValidity.xsvInvalid) {
                            result = TSBXAdESValidity.xsvInvalid;
                        }
                        if (result != TSBXAdESValidity.xsvValid && !FIgnoreChainValidationErrors) {
                            return result;
                        }
                        j = Certs.IndexOf(FSignerRole.CertifiedRoles[i]);
                        if (j >= 0) {
                            Certs.Remove(j);
                        }
                    }
                    AddAttrAuthoritiesCertValues(Certs, Formatter);
                    AddAttributeRevocationValues(CRLs, OCSPResponses, Formatter);
                }
            } finally {
                if (OCSPResponses != null) {
                    for (i = 0; i <= OCSPResponses.Count - 1; ++i) {
                        ((TElOCSPResponse)(OCSPResponses[i])).Free();
                        OCSPResponses[i] = null;
                    }
                    OCSPResponses.Clear();
                }
                TempObj = OCSPResponses;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                OCSPResponses = (ArrayList)TempObj;
                TempObj = CRLs;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                CRLs = (TElCustomCRLStorage)TempObj;
                TempObj = Certs;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                Certs = (TElCustomCertStorage)TempObj;
            }
            return result;
        }
        /// <summary>
        /// Finds the signing certificate in this order: the memo; the certificate at the first
        /// chain of FSigningCertificates; certificates resolved from the signed SigningCertificate
        /// and SigningCertificateV2 CertIDs; and, when the signature has neither kind of CertID,
        /// the verifier's signer certificate and the KeyInfo certificates. The chosen candidate is
        /// returned as the cached instance with the same SHA-1 hash.
        /// </summary>
        public TElX509Certificate GetSignerCertificate() {
            TElX509Certificate result = null;
            object TempObj;
            if (FCachedSignerCertificate != null) {
                result = FCachedSignerCertificate;
                return result;
            }
            // This path returns the storage's certificate directly and does not set the memo.
            if (FSigningCertificates != null && FSigningCertificates.Count > 0 && FSigningCertificates.ChainCount > 0) {
                result = FSigningCertificates[FSigningCertificates.get_Chains(0)];
                return result;
            }
            if (FQualifyingProperties == null) {
                return result;
            }
            TElX509Certificate Cert = null;
            TElXMLCertIDList SigningCertificates = FQualifyingProperties.SignedProperties.SignedSignatureProperties.SigningCertificate;
            TElXMLCertIDListV2 SigningCertificatesEx = FQualifyingProperties.SignedProperties.SignedSignatureProperties.SigningCertificateV2;
            TElMemoryCertStorage Certs = new TElMemoryCertStorage(null);
            try {
                int i;
                for (i = 0; i <= SigningCertificates.Count - 1; ++i) {
                    try {
                        TElCertificateLookup Lookup = new TElCertificateLookup(null);
                        try {
                            Lookup.Criteria = 5121;
                            Lookup.Options = 7;
                            Lookup.CertificateHash = SigningCertificates[i].CertDigest.DigestValue;
                            Lookup.CertificateHashAlgorithm = SBXMLSec.__Global.DigestMethodToHashAlgorithm(SBXMLSec.__Global.URIToDigestMethod(SigningCertificates[i].CertDigest.DigestMethod));
                            Lookup.IssuerRDN.Assign(SigningCertificates[i].IssuerSerial.IssuerRDN);
                            Lookup.SerialNumber = SigningCertificates[i].IssuerSerial.SerialNumber;
                            // The full lookup is tried first, and on a miss it is retried with
                            // Criteria 4096, the digest-only lookup used for V2 CertIDs.
                            // DoCertificateNeeded clears Cert at its start, so a certificate from
                            // an earlier iteration is not added again.
                            DoCertificateNeeded(Lookup, ref Cert);
                            if (Cert == null) {
                                Lookup.Criteria = 4096;
                                DoCertificateNeeded(Lookup, ref Cert);
                            }
                            if (Cert != null) {
                                Certs.Add(Cert, true);
                            }
                        } finally {
                            TempObj = Lookup;
                            SBUtils.__Global.FreeAndNil(ref TempObj);
                            Lookup = (TElCertificateLookup)TempObj;
                        }
                    } catch (System.Exception E) {
                        if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) {
                            throw;
                        }
                    }
                }
                for (i = 0; i <= SigningCertificatesEx.Count - 1; ++i) {
                    try {
                        TElCertificateLookup Lookup = new TElCertificateLookup(null);
                        try {
                            Lookup.Criteria = 4096;
                            Lookup.Options = 7;
                            Lookup.CertificateHash = SigningCertificatesEx[i].CertDigest.DigestValue;
                            Lookup.CertificateHashAlgorithm = SBXMLSec.__Global.DigestMethodToHashAlgorithm(SBXMLSec.__Global.URIToDigestMethod(SigningCertificatesEx[i].CertDigest.DigestMethod));
                            DoCertificateNeeded(Lookup, ref Cert);
                            if (Cert != null) {
                                Certs.Add(Cert, true);
                            }
                        } finally {
                            TempObj = Lookup;
                            SBUtils.__Global.FreeAndNil(ref TempObj);
                            Lookup = (TElCertificateLookup)TempObj;
                        }
                    } catch (System.Exception E) {
                        if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) {
                            throw;
                        }
                    }
                }
                // The fallback runs only when the signature names no signing certificate at all
                // and no usable chain was collected.
                if (SigningCertificates.Count == 0 && SigningCertificatesEx.Count == 0 && (Certs.Count == 0 || Certs.ChainCount == 0)) {
                    Certs.Clear();
                    // The verifier's signer certificate is added, and put into the cache when it
                    // is not already there.
                    if ((this is TElXAdESVerifier) && ((this as TElXAdESVerifier).FVerifier != null) && (this as TElXAdESVerifier).FVerifier is TElXMLVerifier) {
                        TElXMLVerifier Verifier = (this as TElXAdESVerifier).FVerifier as TElXMLVerifier;
                        if (Verifier.SignerCertificate != null) {
                            if (!FCachedCertificates.Contains(Verifier.SignerCertificate)) {
                                FCachedCertificates.Add(Verifier.SignerCertificate, true);
                            }
                            Certs.Add(Verifier.SignerCertificate, true);
                        }
                    }
                    if (FKeyInfo != null) {
                        FKeyInfo.ExtractAllCertificates(Certs);
                    }
                }
                // The candidate is the certificate at the first chain's index. When the cache
                // holds no certificate with its SHA-1 hash, null is returned and nothing is
                // memoized.
                if (Certs.Count > 0 && Certs.ChainCount > 0) {
                    Cert = Certs[Certs.get_Chains(0)];
                    int idx = FCachedCertificates.FindByHashSHA1(Cert.GetHashSHA1());
                    if (idx >= 0) {
                        result = FCachedCertificates[idx];
                        FCachedSignerCertificate = result;
                        return result;
                    }
                }
            } finally {
                // Certs is a temporary storage freed on every path; a returned certificate comes
                // from the cache, not from this storage.
                TempObj = Certs;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                Certs = (TElMemoryCertStorage)TempObj;
            }
            return result;
        }
        /// <summary>
        /// Raises the before-save event, makes sure the unsigned containers exist, then adds
        /// Element as the last child element of UnsignedSignatureProperties. The Add* methods here
        /// follow it with ReloadUnsignedSignatureProperties.
        /// </summary>
        public void AppendUnsignedSignatureProperty(TElXMLAdESElement Element, TElXMLCustomFormatter Formatter) {
            DoBeforeSaveUnsignedProperty(Element);
            EnsureUnsignedSignatureProperties(Formatter);
            TElXMLUnsignedSignatureProperties U = FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties;
            TElXMLDOMDocument Doc = FQualifyingProperties.XMLElement.OwnerDocument;
            TElXMLDOMNode Node = U.XMLElement.LastChild;
            // When the current last child has node type 3, the element is inserted before that
            // node instead of after it, so that node stays last.
            if (Node != null && Node.NodeType == 3) {
                TElXMLCustomFormatter.InsertBefore(Formatter, U.XMLElement, Node, Element, Doc);
            } else {
                TElXMLCustomFormatter.AppendElement(Formatter, U.XMLElement, Element, Doc);
            }
        }
        /// <summary>
        /// Frees each cached OCSP object, all of which this class created, and empties the
        /// certificate and CRL storages. Resetting FCacheLoaded makes the next LoadPKICache extract
        /// from the signature again. Clearing FCachedSignerCertificate makes GetSignerCertificate
        /// search again, since its memo pointed into the cache.
        /// </summary>
        public void ClearPKICache() {
            if (FCachedOCSPResponses != null) {
                for (int i = 0; i <= FCachedOCSPResponses.Count - 1; ++i) {
                    ((TElOCSPResponse)(FCachedOCSPResponses[i])).Free();
                    FCachedOCSPResponses[i] = null;
                }
            }
            FCachedOCSPResponses.Clear();
            FCachedCRLs.Clear();
            FCachedCertificates.Clear();
            FCachedSignerCertificate = null;
            FCacheLoaded = false;
        }
        /// <summary>
        /// Adds every certificate the signature carries or refers to: KeyInfo certificates, signing
        /// certificates and certified role certificates. Then, by form, come certificate values
        /// (form 7 or higher) and certificates resolved from complete and attribute references
        /// (form 5 or higher). For version 4 or higher it adds those in each timestamp validation
        /// data entry. Resolving references goes through DoRetrieveCertificate or its V2
        /// counterpart, so the retrieve and certificate-needed events may be raised.
        /// </summary>
        public virtual void ExtractAllCertificates(TElCustomCertStorage Certs) {
            int i;
            if (FKeyInfo != null) {
                FKeyInfo.ExtractAllCertificates(Certs);
            }
            if (FSigningCertificates != null) {
                FSigningCertificates.ExportTo(Certs);
            }
            TElX509Certificate Cert;
            if (FSignerRole != null && !FSignerRole.IsEmpty()) {
                // Errors while reading certified roles are swallowed unless
                // DefaultExceptionHandler returns true; certificates already added stay in Certs.
                try {
                    for (i = 0; i <= FSignerRole.CertifiedRoles.Count - 1; ++i) {
                        Cert = FSignerRole.CertifiedRoles[i];
                        if (Certs.IndexOf(Cert) < 0) {
                            Certs.Add(Cert, true);
                        }
                    }
                } catch (System.Exception E) {
                    if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) {
                        throw;
                    }
                }
            }
            // no signing cert info
            if (FQualifyingProperties == null) {
                return;
            }
            if (SBXMLAdES.__Global.XAdESFormGreaterOrEqual(FXAdESForm, 7)) {
                // add all certificates stored in all CertificateValues properties present
                LoadCertsFromValues(ref Certs, FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CertificateValues);
                if (FXAdESVersion >= 3) {
                    LoadCertsFromValues(ref Certs, FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.AttrAuthoritiesCertValues);
                }
            }
            if (SBXMLAdES.__Global.XAdESFormGreaterOrEqual(FXAdESForm, 5)) {
                // Extended forms resolve the V2 reference lists, other forms the first-version
                // lists; attribute references are skipped for version value 1.
                if (SBXMLAdES.__Global.IsExtendedXAdESForm(FXAdESForm)) {
                    LoadCertsFromCompleteRefsEx(ref Certs, FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CompleteCertificateRefsV2);
                } else {
                    LoadCertsFromCompleteRefs(ref Certs, FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CompleteCertificateRefs);
                }
                if (FXAdESVersion != 1) {
                    if (SBXMLAdES.__Global.IsExtendedXAdESForm(FXAdESForm)) {
                        LoadCertsFromCompleteRefsEx(ref Certs, FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.AttributeCertificateRefsV2);
                    } else {
                        LoadCertsFromCompleteRefs(ref Certs, FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.AttributeCertificateRefs);
                    }
                }
            }
            if (FXAdESVersion >= 4) {
                TElXMLTimeStampValidationDataList dataList = this.GetTimeStampValidationDataList();
                for (i = 0; i <= dataList.Count - 1; ++i) {
                    LoadCertsFromValues(ref Certs, dataList[i].CertificateValues);
                }
            }
        }
        /// <summary>
        /// Mirrors ExtractAllCertificates for CRLs: revocation values from form 7, references
        /// resolved through DoRetrieveCRL from form 5, and timestamp validation data for version 4
        /// or higher. Duplicates found by SameCRL are skipped, and a signature without qualifying
        /// properties adds nothing.
        /// </summary>
        public void ExtractAllCRLs(TElCustomCRLStorage CRLs) {
            int i;
            // no signing cert info
            if (FQualifyingProperties == null) {
                return;
            }
            if (SBXMLAdES.__Global.XAdESFormGreaterOrEqual(FXAdESForm, 7)) {
                // add all CRL's stored in all CRLValues properties present
                LoadCRLsFromValues(ref CRLs, FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.RevocationValues);
                if (FXAdESVersion >= 3) {
                    LoadCRLsFromValues(ref CRLs, FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.AttributeRevocationValues);
                }
            }
            if (SBXMLAdES.__Global.XAdESFormGreaterOrEqual(FXAdESForm, 5)) {
                LoadCRLsFromRevRefs(ref CRLs, FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CompleteRevocationRefs);
                if (FXAdESVersion != 1) {
                    LoadCRLsFromRevRefs(ref CRLs, FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.AttributeRevocationRefs);
                }
            }
            if (FXAdESVersion >= 4) {
                for (i = 0; i <= this.GetTimeStampValidationDataList().Count - 1; ++i) {
                    LoadCRLsFromValues(ref CRLs, this.GetTimeStampValidationDataList()[i].RevocationValues);
                }
            }
        }
        /// <summary>
        /// Same sources as ExtractAllCRLs, for OCSP responses into a list. Every response added is
        /// a new object filled by Assign, which the list's owner must free, as ClearPKICache does
        /// for the cache.
        /// </summary>
        public void ExtractAllOCSPResponses(ArrayList OCSPResponses) {
            int i;
            // no signing cert info
            if (FQualifyingProperties == null) {
                return;
            }
            if (SBXMLAdES.__Global.XAdESFormGreaterOrEqual(FXAdESForm, 7)) {
                // add all OCSPResponse's stored in all OCSPValues properties present
                LoadOCSPsFromValues(ref OCSPResponses, FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.RevocationValues);
                if (FXAdESVersion >= 3) {
                    LoadOCSPsFromValues(ref OCSPResponses, FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.AttributeRevocationValues);
                }
            }
            if (SBXMLAdES.__Global.XAdESFormGreaterOrEqual(FXAdESForm, 5)) {
                LoadOCSPsFromRevRefs(ref OCSPResponses, FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CompleteRevocationRefs);
                if (FXAdESVersion != 1) {
                    LoadOCSPsFromRevRefs(ref OCSPResponses, FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.AttributeRevocationRefs);
                }
            }
            if (FXAdESVersion >= 4) {
                for (i = 0; i <= this.GetTimeStampValidationDataList().Count - 1; ++i) {
                    LoadOCSPsFromValues(ref OCSPResponses, this.GetTimeStampValidationDataList()[i].RevocationValues);
                }
            }
        }
        /// <summary>
        /// Same sources, into an OCSP storage. No new objects are created here; each response found
        /// is passed to Add unless IndexOf finds it.
        /// </summary>
        public void ExtractAllOCSPResponses(TElOCSPResponseStorage OCSPResponses) {
            int i;
            // no signing cert info
            if (FQualifyingProperties == null) {
                return;
            }
            if (SBXMLAdES.__Global.XAdESFormGreaterOrEqual(FXAdESForm, 7)) {
                // add all OCSPResponse's stored in all OCSPValues properties present
                LoadOCSPsFromValues(ref OCSPResponses, FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.RevocationValues);
                if (FXAdESVersion >= 3) {
                    LoadOCSPsFromValues(ref OCSPResponses, FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.AttributeRevocationValues);
                }
            }
            if (SBXMLAdES.__Global.XAdESFormGreaterOrEqual(FXAdESForm, 5)) {
                LoadOCSPsFromRevRefs(ref OCSPResponses, FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CompleteRevocationRefs);
                if (FXAdESVersion != 1) {
                    LoadOCSPsFromRevRefs(ref OCSPResponses, FQualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.AttributeRevocationRefs);
                }
            }
            if (FXAdESVersion >= 4) {
                for (i = 0; i <= this.GetTimeStampValidationDataList().Count - 1; ++i) {
                    LoadOCSPsFromValues(ref OCSPResponses, this.GetTimeStampValidationDataList()[i].RevocationValues);
                }
            }
        }
        /// <summary>
        /// Resolves each first-version CertID through DoRetrieveCertificate and adds results not
        /// yet present. DoRetrieveCertificate clears Cert on every call, so an unresolved CertID
        /// adds nothing instead of repeating the previous certificate.
        /// </summary>
        private void LoadCertsFromCompleteRefs(ref TElCustomCertStorage Certs, TElXMLCompleteCertificateRefs CertRefs) {
            TElXMLCertID CertRef;
            TElX509Certificate Cert = null;
            if (!CertRefs.IsEmpty()) {
                int i;
                for (i = 0; i <= CertRefs.CertRefs.Count - 1; ++i) {
                    CertRef = CertRefs.CertRefs[i];
                    DoRetrieveCertificate(CertRef.URI, CertRef, ref Cert);
                    if (Cert != null && Certs.IndexOf(Cert) < 0) {
                        Certs.Add(Cert, true);
                    }
                }
            }
        }
        /// <summary>
        /// Same as LoadCertsFromCompleteRefs for V2 CertIDs, resolved through
        /// DoRetrieveCertificateV2.
        /// </summary>
        private void LoadCertsFromCompleteRefsEx(ref TElCustomCertStorage Certs, TElXMLCertIDListV2 CertRefs) {
            TElXMLCertIDV2 CertRef;
            TElX509Certificate Cert = null;
            if (!CertRefs.IsEmpty()) {
                int i;
                for (i = 0; i <= CertRefs.Count - 1; ++i) {
                    CertRef = CertRefs[i];
                    DoRetrieveCertificateV2(CertRef.URI, CertRef, ref Cert);
                    if (Cert != null && Certs.IndexOf(Cert) < 0) {
                        Certs.Add(Cert, true);
                    }
                }
            }
        }
        /// <summary>
        /// Adds each encapsulated certificate that IndexOf does not find; an empty property adds
        /// nothing.
        /// </summary>
        private static void LoadCertsFromValues(ref TElCustomCertStorage Certs, TElXMLCertificateValues CertValues) {
            TElX509Certificate Cert;
            if (!CertValues.IsEmpty()) {
                int i;
                for (i = 0; i <= CertValues.EncapsulatedX509Certificates.Count - 1; ++i) {
                    Cert = CertValues.EncapsulatedX509Certificates[i];
                    if (Certs.IndexOf(Cert) < 0) {
                        Certs.Add(Cert, true);
                    }
                }
            }
        }
        /// <summary>
        /// Linear search with SameCRL(..., true). Loading n new CRLs one by one costs about n²/2
        /// comparisons; 10 CRLs take 45.
        /// </summary>
        private static bool HasCRL(TElCustomCRLStorage CRLs, TElAbstractCRL CRL) {
            int i;
            bool result = false;
            for (i = 0; i <= CRLs.Count - 1; ++i) {
                if (CRLs[i].SameCRL(CRL, true)) {
                    result = true;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Resolves each CRL reference through DoRetrieveCRL, which clears CRL first, and adds
        /// results HasCRL does not find.
        /// </summary>
        private void LoadCRLsFromRevRefs(ref TElCustomCRLStorage CRLs, TElXMLCompleteRevocationRefs RevRefs) {
            TElAbstractCRL CRL = null;
            if (!RevRefs.IsEmpty()) {
                int i;
                for (i = 0; i <= RevRefs.CRLRefs.Count - 1; ++i) {
                    DoRetrieveCRL(RevRefs.CRLRefs[i].CRLIdentifier.URI, RevRefs.CRLRefs[i], ref CRL);
                    if (CRL != null && !HasCRL(CRLs, CRL)) {
                        CRLs.Add(CRL);
                    }
                }
            }
        }
        /// <summary>
        /// Adds each embedded CRL that HasCRL does not find; an empty property adds nothing.
        /// </summary>
        private static void LoadCRLsFromValues(ref TElCustomCRLStorage CRLs, TElXMLRevocationValues RevValues) {
            if (!RevValues.IsEmpty()) {
                int i;
                TElAbstractCRL CRL;
                for (i = 0; i <= RevValues.CRLValues.Count - 1; ++i) {
                    CRL = RevValues.CRLValues[i];
                    if (!HasCRL(CRLs, CRL)) {
                        CRLs.Add(CRL);
                    }
                }
            }
        }
        /// <summary>
        /// Linear search comparing with EqualsTo; true on the first equal response.
        /// </summary>
        private static bool HasOCSP(ArrayList OCSPResponses, TElOCSPResponse OCSPResponse) {
            int i;
            bool result = false;
            for (i = 0; i <= OCSPResponses.Count - 1; ++i) {
                if (OCSPResponse.EqualsTo((TElOCSPResponse)(OCSPResponses[i]))) {
                    result = true;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Each resolved response not already present is copied into a new object, so the list's
        /// objects are separate from the cache entries that DoRetrieveOCSPResponse returns.
        /// </summary>
        private void LoadOCSPsFromRevRefs(ref ArrayList OCSPResponses, TElXMLCompleteRevocationRefs RevRefs) {
            TElOCSPResponse OCSPResponse = null;
            if (!RevRefs.IsEmpty()) {
                int i;
                for (i = 0; i <= RevRefs.OCSPRefs.Count - 1; ++i) {
                    DoRetrieveOCSPResponse(RevRefs.OCSPRefs[i].OCSPIdentifier.URI, RevRefs.OCSPRefs[i], ref OCSPResponse);
                    if (OCSPResponse != null && !HasOCSP(OCSPResponses, OCSPResponse)) {
                        TElOCSPResponse CopyOCSP = new TElOCSPResponse();
                        OCSPResponses.Add(CopyOCSP);
                        CopyOCSP.Assign(OCSPResponse);
                    }
                }
            }
        }
        /// <summary>
        /// The storage variant adds the object DoRetrieveOCSPResponse returned, which is the cache
        /// entry, unless IndexOf finds it.
        /// </summary>
        private void LoadOCSPsFromRevRefs(ref TElOCSPResponseStorage OCSPResponses, TElXMLCompleteRevocationRefs RevRefs) {
            TElOCSPResponse OCSPResponse = null;
            if (RevRefs.IsEmpty()) {
                return;
            }
            int i;
            for (i = 0; i <= RevRefs.OCSPRefs.Count - 1; ++i) {
                DoRetrieveOCSPResponse(RevRefs.OCSPRefs[i].OCSPIdentifier.URI, RevRefs.OCSPRefs[i], ref OCSPResponse);
                if (OCSPResponse != null && OCSPResponses.IndexOf(OCSPResponse) < 0) {
                    OCSPResponses.Add(OCSPResponse);
                }
            }
        }
        /// <summary>
        /// Each embedded response not found by HasOCSP is added as a new object filled by Assign.
        /// </summary>
        private static void LoadOCSPsFromValues(ref ArrayList OCSPResponses, TElXMLRevocationValues RevValues) {
            if (!RevValues.IsEmpty()) {
                int i;
                for (i = 0; i <= RevValues.OCSPValues.Count - 1; ++i) {
                    if (!HasOCSP(OCSPResponses, RevValues.OCSPValues[i])) {
                        TElOCSPResponse OCSPResponse = new TElOCSPResponse();
                        OCSPResponses.Add(OCSPResponse);
                        OCSPResponse.Assign(RevValues.OCSPValues[i]);
                    }
                }
            }
        }
        /// <summary>
        /// The storage variant adds the embedded response objects themselves, deduplicated only by
        /// IndexOf.
        /// </summary>
        private static void LoadOCSPsFromValues(ref TElOCSPResponseStorage OCSPResponses, TElXMLRevocationValues RevValues) {
            if (RevValues.IsEmpty()) {
                return;
            }
            int i;
            TElOCSPResponse CopyOCSP;
            for (i = 0; i <= RevValues.OCSPValues.Count - 1; ++i) {
                CopyOCSP = RevValues.OCSPValues[i];
                if (OCSPResponses.IndexOf(CopyOCSP) < 0) {
                    OCSPResponses.Add(CopyOCSP);
                }
            }
        }
        /// <summary>
        /// Outcome of the most recent validation. AddTimestampValidationData and both
        /// AddValidationData* methods reset it to cvChainUnvalidated at their start.
        /// </summary>
        public TSBCertificateValidity LastCertificateValidity {
            get {
                return FLastCertificateValidity;
            }
        }
        /// <summary>
        /// Reason reported with the last validity; it is set to 1 when Validate throws and the
        /// exception is rethrown.
        /// </summary>
        public int LastCertificateValidityReason {
            get {
                return FLastCertificateValidityReason;
            }
        }
        /// <summary>
        /// Write-only; read by AllowGracePeriod, which multiplies it by 1000.
        /// </summary>
        public int GracePeriod {
            set {
                FGracePeriod = value;
            }
        }
        /// <summary>
        /// Applied only to a validator the processor creates; an external validator keeps its own
        /// setting.
        /// </summary>
        public bool OfflineMode {
            set {
                FOfflineMode = value;
            }
        }
        /// <summary>
        /// MinValue, the default, makes each validation use the current UTC time.
        /// </summary>
        public System.DateTime ValidationMoment {
            set {
                FValidationMoment = value;
            }
        }
        /// <summary>
        /// Passed to Validate on every run, including with an external validator.
        /// </summary>
        public bool ForceCompleteChainValidation {
            set {
                FForceCompleteChainValidation = value;
            }
        }
        /// <summary>
        /// Besides relaxing a created validator, this lets the Add* methods continue past non-valid
        /// results. It also lets exceptions from Validate be swallowed unless
        /// DefaultExceptionHandler returns true.
        /// </summary>
        public bool IgnoreChainValidationErrors {
            set {
                FIgnoreChainValidationErrors = value;
            }
        }
        /// <summary>
        /// Must be set before validation to take effect; this processor never frees the validator
        /// assigned here.
        /// </summary>
        public TElX509CertificateValidator CertificateValidator {
            set {
                SetCertificateValidator(value);
            }
        }
        /// <summary>
        /// Handlers are combined with Delegate.Combine, so several can be attached; each receives
        /// the processor, the certificate and the validator.
        /// </summary>
        public event TSBXAdESBeforeCertificateValidateEvent OnBeforeCertificateValidate {
            add {
                FOnBeforeCertificateValidate = (TSBXAdESBeforeCertificateValidateEvent)System.Delegate.Combine(FOnBeforeCertificateValidate, value);
            }
            remove {
                FOnBeforeCertificateValidate = (TSBXAdESBeforeCertificateValidateEvent)System.Delegate.Remove(FOnBeforeCertificateValidate, value);
            }
        }
        /// <summary>
        /// Handlers receive the validity and reason, including cvInvalid with reason 1 when
        /// Validate throws and the exception is rethrown.
        /// </summary>
        public event TSBXAdESAfterCertificateValidateEvent OnAfterCertificateValidate {
            add {
                FOnAfterCertificateValidate = (TSBXAdESAfterCertificateValidateEvent)System.Delegate.Combine(FOnAfterCertificateValidate, value);
            }
            remove {
                FOnAfterCertificateValidate = (TSBXAdESAfterCertificateValidateEvent)System.Delegate.Remove(FOnAfterCertificateValidate, value);
            }
        }
        /// <summary>
        /// The URI a handler sets is written on the certificate reference; without a handler the
        /// reference gets EmptyXMLString.
        /// </summary>
        public event TSBXAdESStoreCertificateEvent OnStoreCertificate {
            add {
                FOnStoreCertificate = (TSBXAdESStoreCertificateEvent)System.Delegate.Combine(FOnStoreCertificate, value);
            }
            remove {
                FOnStoreCertificate = (TSBXAdESStoreCertificateEvent)System.Delegate.Remove(FOnStoreCertificate, value);
            }
        }
        /// <summary>
        /// The URI a handler sets is written on the CRL identifier of the new reference.
        /// </summary>
        public event TSBXAdESStoreCRLEvent OnStoreCRL {
            add {
                FOnStoreCRL = (TSBXAdESStoreCRLEvent)System.Delegate.Combine(FOnStoreCRL, value);
            }
            remove {
                FOnStoreCRL = (TSBXAdESStoreCRLEvent)System.Delegate.Remove(FOnStoreCRL, value);
            }
        }
        /// <summary>
        /// The URI a handler sets is written on the OCSP identifier of the new reference.
        /// </summary>
        public event TSBXAdESStoreOCSPResponseEvent OnStoreOCSPResponse {
            add {
                FOnStoreOCSPResponse = (TSBXAdESStoreOCSPResponseEvent)System.Delegate.Combine(FOnStoreOCSPResponse, value);
            }
            remove {
                FOnStoreOCSPResponse = (TSBXAdESStoreOCSPResponseEvent)System.Delegate.Remove(FOnStoreOCSPResponse, value);
            }
        }
    }
}
