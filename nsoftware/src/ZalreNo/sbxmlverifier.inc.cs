/*
 * Verifies the XML signatures in a signed document, either against that document alone or against
 * separately supplied detached data. Verify and VerifyDetached both run InternalVerify. It checks
 * the input settings, loads the signed document from a file, stream or byte array, and optionally
 * loads the data as XML or as raw bytes. It then passes each signature element it finds to
 * ProcessSignature. ProcessSignature rebuilds FVerifier, picks the signer from the KeyInfo, fires
 * bridge events that can stop verification, binds each reference to data, and validates the
 * signature and its references into FSignatureStatus. Getters that read FVerifier describe the
 * last signature processed, and FCAStorage is refilled from the credentials on each lookup and
 * cleared when verification ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using SBUtils;
using SBConstants;
using SBSSHCommon;
using SBSSHConstants;
using SBSSHKeyStorage;
using SBSSHFileCommon;
using SBTypes;
using SBTypeInfo;
using SBHTTPTypes;
using SBHTTPConstants;
using SBAccessCredentialStorage;
using SBHTTPCommon;

using SBCustomCertStorage;
using SBX509;
using SBXMLDefs;
using SBXMLEnc;
using SBXMLSig;
using SBXMLSec;
using SBXMLUtils;
using SBXMLCore;
using SBXMLConsts;
using SBHTTP;

namespace ZalreNo
{
[SBUnmanagedClass("XMLVerifier", 1796, "")]
public class XMLVerifier : SBXWrapper
{
    /// <summary>
    /// Event sink taken from the constructor's Owner by ApplyConfiguration; when it is null no
    /// events fire, so Continue stays true and Ffiringeventrequired stays false for every
    /// signature.
    /// </summary>
    protected TUnmanagedBridge Fbridge;
    /// <summary>
    /// Signed document; empty-URI references that are not bound to detached data point at its root,
    /// and VerifierResolveReference searches it by URI.
    /// </summary>
    protected SBXMLCore.TElXMLDOMDocument FXMLDocument;
    /// <summary>
    /// Detached data as a DOM; for a non-XML data type it is replaced by an empty document, whose
    /// missing root makes empty-URI references fall back to FDataBytes.
    /// </summary>
    protected SBXMLCore.TElXMLDOMDocument FDataDocument;
    /// <summary>
    /// Replaced by CreateVerifier for each signature, so members that read it describe only the
    /// most recently processed signature.
    /// </summary>
    protected SBXMLSig.TElXMLVerifier FVerifier;
    protected string FInputFile;
    protected string FDataFile;
    protected Stream FInputStream;
    protected Stream FDataStream;
    /// <summary>
    /// Read only when FInputFile is empty and FInputStream is null; SetInputBytes stores a copy.
    /// </summary>
    protected byte[] FInputBytes;
    /// <summary>
    /// Raw detached data; after verification it is emptied if it was read from FDataFile or
    /// FDataStream, and kept otherwise.
    /// </summary>
    protected byte[] FDataBytes;
    /// <summary>
    /// Holds "xml" or "data" in whatever case SetDataType received, or else "XML"; only a
    /// case-insensitive "xml" makes the data load as a DOM.
    /// </summary>
    protected string FDataType;
    protected string FPassword;
    /// <summary>
    /// Either points at the owned Fcredentials object or is null; Fcredentials is what
    /// GetCertStorage copies into FCAStorage.
    /// </summary>
    protected TAccessCredentials FAccessCredentialsStorage;
    protected TAccessCredentials Fcredentials;
    /// <summary>
    /// Refilled from Fcredentials on every GetCertStorage call and cleared in InternalVerify's
    /// final cleanup, so it holds certificates only during a verification.
    /// </summary>
    protected SBCustomCertStorage.TElMemoryCertStorage FCAStorage;
    protected TElX509CertificateExtended FSignerCertificate;
    /// <summary>
    /// Reference descriptions for the current signature: cleared in CreateVerifier, filled from
    /// FVerifier's references once they are bound, and read by index in VerifierResolveReference.
    /// </summary>
    protected TElXmlReferences FReferences;
    protected string FTempPath;
    /// <summary>
    /// Like FAccessCredentialsStorage, either aliases the owned Fdecryptionparams or is null;
    /// signature search and FindNode use Fdecryptionparams.
    /// </summary>
    protected TXMLDecryptionParams FDecryptionParams;
    protected TXMLDecryptionParams Fdecryptionparams;
    /// <summary>
    /// Result code of the last signature processed; ProcessSignature sets 1 at the start, 3 when a
    /// handler declines a certificate not judged valid, 0 or 2 from signature validation, 4 when
    /// validation throws and 5 when a reference fails.
    /// </summary>
    protected int FSignatureStatus;
    /// <summary>
    /// Set true at the start of a run and cleared if any signature ends with a non-zero status; it
    /// stays true when the document contains no signatures.
    /// </summary>
    protected bool FCertSignatureChainValid;
    /// <summary>
    /// Prefix of the reference URIs that point into the detached data; when it is empty, every
    /// reference in the detached pass may be bound to the data.
    /// </summary>
    protected string FDetachedResourceURI;
    /// <summary>
    /// Preferred ID attribute for "#id" lookups, tried before the default and wildcard searches.
    /// </summary>
    protected string FIDAttributeName;
    protected string FIDAttributeNamespaceURI;
    protected string FTempFile;
    /// <summary>
    /// Reset for each signature and possibly set by the SignatureFound handler; when true,
    /// InternalCheckCertificateStatus raises an error after a successful signature.
    /// </summary>
    protected bool Ffiringeventrequired;
    /// <summary>
    /// True only while InternalVerify runs, from just after the signed document loads until its
    /// final cleanup.
    /// </summary>
    protected bool FVerifying;
    /// <summary>
    /// Only a TUnmanagedBridge source is accepted; any other object leaves Fbridge unchanged.
    /// </summary>
    protected virtual void ApplyConfiguration(object Source)
    {
        if (Source is TUnmanagedBridge)
        {
            Fbridge = (TUnmanagedBridge)Source;
        }
    }

    /// <summary>
    /// Gives each signature a new verifier, a cleared reference list and no leftover signer
    /// certificate; the resolve handler must be attached again because the verifier object is new.
    /// </summary>
    protected virtual void CreateVerifier()
    {
        Ffiringeventrequired = false;
        object Obj = FVerifier;
        ExtMethods.Free(ref Obj);
        FVerifier = (SBXMLSig.TElXMLVerifier)Obj;
        FVerifier = new SBXMLSig.TElXMLVerifier(null);
        if (FSignerCertificate != null)
        {
            Obj = FSignerCertificate;
            ExtMethods.Free(ref Obj);
            FSignerCertificate = (TElX509CertificateExtended)Obj;
        }
        FReferences.Clear();
        FVerifier.OnResolveReference += new SBXMLSig.TSBXMLResolveReferenceEvent(VerifierResolveReference); 
    }

    /// <summary>
    /// Extra check that runs after the signature and all references pass; here it returns true, and
    /// an override that returns false turns status 0 into 2.
    /// </summary>
    protected virtual bool Validate()
    {
        bool result = true;
        return result;
    }

    /// <summary>
    /// Runs only for a signature that ended with status 0, and raises an error when the
    /// SignatureFound handler set Ffiringeventrequired.
    /// </summary>
    protected virtual void InternalCheckCertificateStatus()
    {
        if (Ffiringeventrequired)
        {
            ExtMethods.RaiseError(0x100002, "Certificate chain validation is not supported");
        }
    }

    /// <summary>
    /// Copies the current credentials into FCAStorage before returning it, so certificate lookups
    /// and ValidateSignature both see the credentials as they are at the time of the call.
    /// </summary>
    protected virtual SBCustomCertStorage.TElCustomCertStorage GetCertStorage()
    {
        CertStorageUtils.ApplyCertStorage(Fcredentials, FCAStorage, true);
        SBCustomCertStorage.TElCustomCertStorage result = FCAStorage;
        return result;
    }

    /// <summary>
    /// Source precedence is a non-empty FInputFile, then FInputStream, then FInputBytes wrapped in
    /// a stream; InternalVerify has already rejected a file and a stream set together.
    /// </summary>
    protected virtual void LoadDocument()
    {
        XMLVerifier self = this;
        try
        {
            // The Config hooks let the host adjust the document just before and just after
            // loading.
            self.Config(0, "XMLVerifier.BeforeOpenDocument.XMLDocument", FXMLDocument);
            if (ExtMethods.IsEmpty(FInputFile))
            {
                Stream InputStream;
                if (FInputStream == null)
                {
                    InputStream = SBXUtils.ByteArrayToStream(FInputBytes);
                }
                else
                {
                    InputStream = FInputStream;
                }
                try
                {
                    FXMLDocument.LoadFromStream(InputStream, FPassword, true);
                }
                finally
                {
                    // Only the temporary stream wrapped around FInputBytes is freed; a stream the
                    // caller supplied is left open for the caller.
                    if (!Object.ReferenceEquals(InputStream, FInputStream))
                    {
                        object Obj = InputStream;
                        ExtMethods.Free(ref Obj);
                        InputStream = (Stream)Obj;
                    }
                }
            }
            else
            {
                FXMLDocument.LoadFromFile(FInputFile, FPassword, true);
            }

            self.Config(0, "XMLVerifier.AfterLoadDocument.XMLDocument", FXMLDocument);
        }
        catch (Exception E)
        {
            // Any loading error, including a wrong password, is passed to HandleException with
            // this message.
            SBXUtils.HandleException(E, "Failed to load the file");
        }
    }

    /// <summary>
    /// Mirrors LoadDocument for the detached data, using the same password and the same file, then
    /// stream, then bytes precedence.
    /// </summary>
    protected void LoadDataDocument()
    {
        XMLVerifier self = this;
        try
        {
            self.Config(0, "XMLVerifier.BeforeLoadDocument.DataDocument", FDataDocument);
            if (ExtMethods.IsEmpty(FDataFile))
            {
                Stream DataStream;
                if (FDataStream == null)
                {
                    DataStream = SBXUtils.ByteArrayToStream(FDataBytes);
                }
                else
                {
                    DataStream = FDataStream;
                }
                try
                {
                    FDataDocument.LoadFromStream(DataStream, FPassword, true);
                }
                finally
                {
                    // As with the input, only a stream built from FDataBytes is freed here.
                    if (!Object.ReferenceEquals(DataStream, FDataStream))
                    {
                        object Obj = DataStream;
                        ExtMethods.Free(ref Obj);
                        DataStream = (Stream)Obj;
                    }
                }
            }
            else
            {
                FDataDocument.LoadFromFile(FDataFile, FPassword, true);
            }

            self.Config(0, "XMLVerifier.AfterLoadDocument.DataDocument", FDataDocument);
        }
        catch (Exception E)
        {
            SBXUtils.HandleException(E, "Failed to load data");
        }
    }

    /// <summary>
    /// Reads raw detached data either from FDataFile, through a stream opened and freed here, or
    /// from FDataStream, which is left open; with neither set, FDataBytes keeps its current value.
    /// </summary>
    protected void LoadDataBytes()
    {
        try
        {
            Stream InputStream;
            if (!ExtMethods.IsEmpty(FDataFile))
            {
                InputStream = SBXUtils.CreateReadOnlyFileStream(FDataFile);
                try
                {
                    FDataBytes = SBXUtils.StreamToByteArray(InputStream);
                }
                finally
                {
                    object Obj = InputStream;
                    ExtMethods.Free(ref Obj);
                    InputStream = (Stream)Obj;
                }
            }
            else if (FDataStream != null)
            {
                InputStream = FDataStream;
                FDataBytes = SBXUtils.StreamToByteArray(InputStream);
            }
        }
        catch (Exception E)
        {
            SBXUtils.HandleException(E, "Failed to load the file");
        }
    }

    /// <summary>
    /// Hook that runs once after all signatures in the document are processed; it does nothing
    /// here.
    /// </summary>
    protected virtual void SpecificDocumentProcessing()
    {
    }

    /// <summary>
    /// The comparison ignores case, so "XML", "xml" and "Xml" all select DOM loading of the data.
    /// </summary>
    protected bool IsXMLDataType()
    {
        bool result = SBStrUtils.__Global.StringEquals(FDataType, "xml", true);
        return result;
    }

    /// <summary>
    /// Verifies one signature element; DataDocumentLoaded is true only for VerifyDetached, and it
    /// enables binding references to the detached data before the signed document is tried.
    /// </summary>
    protected void ProcessSignature(SBXMLCore.TElXMLDOMElement SignatureElement, bool DataDocumentLoaded)
    {
        XMLVerifier self = this;
        // Starting at 1 means a signature that a handler stops, or that never reaches validation,
        // reports 1.
        FSignatureStatus = 1;
        CreateVerifier();
        try
        {
            FVerifier.Load(SignatureElement);
        }
        catch (Exception E)
        {
            SBXUtils.HandleException(E, "Failed to load signature data");
        }

        // Only the first X509Data entry in KeyInfo is considered; other key info types do not
        // supply a signer here.
        SBXMLSec.TElXMLKeyInfoX509Data X509KeyInfo = null;
        TElX509Certificate SigningCert = null;
        for (int i = 0; i < FVerifier.Signature.KeyInfo.Count; i++)
        {
            if (FVerifier.Signature.KeyInfo[i] is SBXMLSec.TElXMLKeyInfoX509Data)
            {
                X509KeyInfo = FVerifier.Signature.KeyInfo[i] as SBXMLSec.TElXMLKeyInfoX509Data;
                break;
            }
        }

        bool CertLooksValid = false;
        if (X509KeyInfo != null)
        {
            if (X509KeyInfo.Certificate != null)
            {
                SigningCert = X509KeyInfo.Certificate;
            }
            else if (X509KeyInfo.CertStorage != null && X509KeyInfo.CertStorage.Count > 0)
            {
                // When the embedded storage has chains, the certificate is taken at the index
                // returned for the first chain; otherwise the first stored certificate is used.
                if (X509KeyInfo.CertStorage.ChainCount > 0)
                {
                    SigningCert = X509KeyInfo.CertStorage[X509KeyInfo.CertStorage.get_Chains(0)];
                }
                else
                {
                    SigningCert = X509KeyInfo.CertStorage[0];
                }
            }

            // A certificate whose public key algorithm is one of the listed codes counts as
            // usable directly; for other codes, or with no certificate, the signer is looked
            // up in the CA storage instead.
            if (SigningCert != null && (SigningCert.PublicKeyAlgorithm == 0 || SigningCert.PublicKeyAlgorithm == 12 || SigningCert.PublicKeyAlgorithm == 11 || SigningCert.PublicKeyAlgorithm == 4 || SigningCert.PublicKeyAlgorithm == 23 || SigningCert.PublicKeyAlgorithm == 25 || SigningCert.PublicKeyAlgorithm == 24 || SigningCert.PublicKeyAlgorithm == 26 || SigningCert.PublicKeyAlgorithm == 21))
            {
                CertLooksValid = true;
            }
            else
            {
                // The CA storage lookup uses the first issuer-and-serial pair, or else the first
                // SKI; when neither is present, CertLooksValid stays false.
                SBCustomCertStorage.TElCertificateLookup Lookup = new SBCustomCertStorage.TElCertificateLookup(null);
                try
                {
                    if (X509KeyInfo.IssuerSerialCount > 0)
                    {
                        Lookup.Criteria = 0x0401;
                        Lookup.IssuerRDN.Assign(X509KeyInfo[0]);
                        Lookup.SerialNumber = SBUtils.__Global.CloneArray(X509KeyInfo.get_SerialNumbers(0));
                        Lookup.Options = 0x03;
                        // FindFirst returns an index, so any result of 0 or above counts as a
                        // match.
                        CertLooksValid = GetCertStorage().FindFirst(Lookup) >= 0;
                    }
                    else if (X509KeyInfo.SKICount > 0)
                    {
                        Lookup.Criteria = 0x80;
                        Lookup.SubjectKeyIdentifier = SBUtils.__Global.CloneArray(X509KeyInfo.get_SKIs(0));
                        Lookup.Options = 0x03;
                        CertLooksValid = GetCertStorage().FindFirst(Lookup) >= 0;
                    }
                }
                finally
                {
                    object Obj = Lookup;
                    ExtMethods.Free(ref Obj);
                    Lookup = (SBCustomCertStorage.TElCertificateLookup)Obj;
                }
            }
        }

        bool Continue = true;
        if (Fbridge != null)
        {
            // The values are passed in one-element arrays so the SignatureFound handler can change
            // Continue and Ffiringeventrequired; both are read back after the call.
            bool[] Continue1 = ExtMethods.CreateArrayAndSetValue(Continue);
            bool[] FFiringEventRequired1 = ExtMethods.CreateArrayAndSetValue(Ffiringeventrequired);
            // The event identifies the signer from, in order: the first issuer-and-serial pair,
            // the first SKI, or the chosen certificate itself; otherwise it receives empty values.
            if (X509KeyInfo == null)
            {
                Fbridge.FireSignatureFound("", SBUtils.__Global.EmptyArray(), SBUtils.__Global.EmptyArray(), CertLooksValid, Continue1, FFiringEventRequired1);
            }
            else if (X509KeyInfo.IssuerSerialCount > 0)
            {
                Fbridge.FireSignatureFound(X509KeyInfo[0].SaveToDNString(), X509KeyInfo.get_SerialNumbers(0), SBUtils.__Global.EmptyArray(), CertLooksValid, Continue1, FFiringEventRequired1);
            }
            else if (X509KeyInfo.SKICount > 0)
            {
                Fbridge.FireSignatureFound("", SBUtils.__Global.EmptyArray(), X509KeyInfo.get_SKIs(0), CertLooksValid, Continue1, FFiringEventRequired1);
            }
            else if (SigningCert != null)
            {
                byte[] SKI;
                // The SKI is read only when the bit value 2 is set in Extensions.Included;
                // otherwise an empty array is passed.
                if ((2 & SigningCert.Extensions.Included) == 2)
                {
                    SKI = SigningCert.Extensions.SubjectKeyIdentifier.KeyIdentifier;
                }
                else
                {
                    SKI = ExtMethods.EmptyByteArray();
                }

                Fbridge.FireSignatureFound(SigningCert.IssuerRDN.SaveToDNString(), SigningCert.SerialNumber, SKI, CertLooksValid, Continue1, FFiringEventRequired1);
            }
            else
            {
                Fbridge.FireSignatureFound("", SBUtils.__Global.EmptyArray(), SBUtils.__Global.EmptyArray(), CertLooksValid, Continue1, FFiringEventRequired1);
            }

            Continue = ExtMethods.GetBoolValue(Continue1);
            Ffiringeventrequired = ExtMethods.GetBoolValue(FFiringEventRequired1);
            // A handler that stops verification of a certificate that was not judged valid sets
            // status 3.
            if (!Continue && !CertLooksValid)
            {
                FSignatureStatus = 3;
            }
        }

        bool SigValidated, RefValidated;
        // Detached pass: binds references to FDataDocument or FDataBytes before the signed
        // document is searched.
        if (DataDocumentLoaded)
        {
            for (int i = 0; i < FVerifier.References.Count; i++)
            {
                SBXMLSec.TElXMLReference Ref = FVerifier.References[i];
                // References that are already bound are skipped, except an empty-URI reference
                // when the signature is the signed document's root and no detached prefix is set;
                // that reference is re-pointed at the data.
                if (Ref.IsURIResolved() && !(FVerifier.Signature.XMLElement.ParentNode is SBXMLCore.TElXMLDOMDocument && ExtMethods.IsEmpty(FDetachedResourceURI) && ExtMethods.IsEmpty(Ref.URI)))
                {
                    continue;
                }

                // With no prefix, every remaining reference is treated as detached; with a prefix,
                // only URIs that start with it are.
                if (ExtMethods.IsEmpty(FDetachedResourceURI) || SBStrUtils.__Global.StringStartsWith(Ref.URI, FDetachedResourceURI))
                {
                    string t;
                    if (!ExtMethods.IsEmpty(FDetachedResourceURI))
                    {
                        // Strips the prefix. For example, prefix "doc.xml" (7 characters) and
                        // Ref.URI "doc.xml#a1" (10 characters) take 3 characters from index 7,
                        // giving "#a1"; Ref.URI "doc.xml" gives an empty t.
                        t = SBStrUtils.__Global.StringSubstring(Ref.URI, 0 + (FDetachedResourceURI == null ? 0 : FDetachedResourceURI.Length), (Ref.URI == null ? 0 : Ref.URI.Length) - (FDetachedResourceURI == null ? 0 : FDetachedResourceURI.Length));
                    }
                    else
                    {
                        t = Ref.URI;
                    }

                    // An empty remainder binds the whole data set: its root element for XML data,
                    // or else a copy of FDataBytes, because non-XML data leaves FDataDocument
                    // without a root.
                    if (SBStrUtils.__Global.StringIsEmpty(t))
                    {
                        if (FDataDocument.DocumentElement != null)
                        {
                            Ref.URINode = FDataDocument.DocumentElement;
                        }
                        else
                        {
                            Ref.URIData = SBUtils.__Global.CloneArray(FDataBytes);
                        }
                    }
                    else
                    {
                        string IDAttr;
                        // A remainder that ExtractIdFromLocalURI does not accept leaves the
                        // reference unbound in this pass.
                        if (SBXMLUtils.__Global.ExtractIdFromLocalURI(t, out IDAttr))
                        {
                            // The search first uses the configured attribute name and namespace,
                            // then the default lookup, then the "*" form; the first non-null
                            // result wins.
                            Ref.URINode = SBXMLUtils.__Global.FindElementById(FDataDocument.DocumentElement, IDAttr, FIDAttributeName, FIDAttributeNamespaceURI);
                            if (Ref.URINode == null)
                            {
                                Ref.URINode = SBXMLUtils.__Global.FindElementById(FDataDocument.DocumentElement, IDAttr);
                                if (Ref.URINode == null)
                                {
                                    Ref.URINode = SBXMLUtils.__Global.FindElementById(FDataDocument.DocumentElement, IDAttr, "*");
                                }
                            }
                        }
                    }
                }
            }
        }

        // Signed-document pass: any reference still unbound is searched for in FXMLDocument.
        for (int i = 0; i < FVerifier.References.Count; i++)
        {
            SBXMLSec.TElXMLReference Ref = FVerifier.References[i];
            if (!Ref.IsURIResolved())
            {
                // In detached mode, prefixed references that are still unbound are left for
                // VerifierResolveReference instead of being searched in the signed document.
                if (DataDocumentLoaded && !ExtMethods.IsEmpty(FDetachedResourceURI) && SBStrUtils.__Global.StringStartsWith(Ref.URI, FDetachedResourceURI))
                {
                    continue;
                }

                string URI = Ref.URI;
                if (SBStrUtils.__Global.StringIsEmpty(URI))
                {
                    // An empty URI refers to the whole signed document, bound through its root
                    // element.
                    Ref.URINode = FXMLDocument.DocumentElement;
                }
                else
                {
                    string IDAttr;
                    if (SBXMLUtils.__Global.ExtractIdFromLocalURI(URI, out IDAttr))
                    {
                        Ref.URINode = SBXMLUtils.__Global.FindElementById(FXMLDocument.DocumentElement, IDAttr, FIDAttributeName, FIDAttributeNamespaceURI);
                        if (Ref.URINode == null)
                        {
                            Ref.URINode = SBXMLUtils.__Global.FindElementById(FXMLDocument.DocumentElement, IDAttr);
                            if (Ref.URINode == null)
                            {
                                Ref.URINode = SBXMLUtils.__Global.FindElementById(FXMLDocument.DocumentElement, IDAttr, "*");
                            }
                        }
                    }
                }
            }
        }

        // Copies the bound references into FReferences, which VerifierResolveReference indexes
        // during validation.
        XMLSigUtils.ApplyReferenceDescriptions(FVerifier.References, FReferences, true);

        // When the handler stopped verification, any status set above, including 3, becomes 1, and
        // no validation runs.
        if (!Continue)
        {
            FSignatureStatus = 1;
            return;
        }

        // A signature method of type 1 is rejected with an error before any validation.
        if (FVerifier.SignatureMethodType == 1)
        {
            ExtMethods.RaiseError(0x2600003, "Unsupported signature method type");
        }

        try
        {
            self.Config(0, "XMLVerifier.BeforeValidateSignature.XMLVerifier", FVerifier);
            // ValidateSignature receives the CA storage filled from the credentials; any exception
            // it throws is recorded as status 4 instead of being passed on.
            SigValidated = FVerifier.ValidateSignature(GetCertStorage());
            if (SigValidated)
            {
                FSignatureStatus = 0;
            }
            else
            {
                FSignatureStatus = 2;
            }
        }
        catch (Exception)
        {
            FSignatureStatus = 4;
        }

        if (FVerifier.SignerCertificate != null)
        {
            // The signer is cloned into a separate certificate object so it outlives the verifier,
            // which the next CreateVerifier or Dispose frees.
            FSignerCertificate = new TElX509CertificateExtended();
            FVerifier.SignerCertificate.Clone((TElX509Certificate)FSignerCertificate.GetInstance(), true);
        }

        // References are checked only after the signature passes; each one is checked and reported
        // even after an earlier one fails, and any failure leaves status 5.
        if (FSignatureStatus == 0)
        {
            self.Config(0, "XMLVerifier.BeforeValidateReference.XMLVerifier", FVerifier);
            for (int i = 0; i < FVerifier.References.Count; i++)
            {
                if (FVerifier.References[i] != null)
                {
                    RefValidated = FVerifier.ValidateReference(FVerifier.References[i]);
                    if (Fbridge != null)
                    {
                        Fbridge.FireReferenceValidated(FVerifier.References[i].ID, FVerifier.References[i].URI, FVerifier.References[i].RefType, i, RefValidated);
                    }

                    if (!RefValidated)
                    {
                        FSignatureStatus = 5;
                    }
                }
            }
        }

        if (FSignatureStatus == 0 && !Validate())
        {
            FSignatureStatus = 2;
        }

        // The validation event takes the signer from the cloned certificate, or else from the X509
        // key data's first issuer-and-serial pair or SKI; X509 key data that has neither fires no
        // event.
        if (Fbridge != null)
        {
            if (FSignerCertificate != null)
            {
                Fbridge.FireSignatureValidated(FSignerCertificate.GetIssuerRDN(), FSignerCertificate.GetSerialNumber(), FSignerCertificate.GetSubjectKeyID(), FSignatureStatus);
            }
            else if (FVerifier.SignerKeyData == null || !(FVerifier.SignerKeyData is SBXMLSec.TElXMLKeyInfoX509Data))
            {
                Fbridge.FireSignatureValidated("", SBUtils.__Global.EmptyArray(), SBUtils.__Global.EmptyArray(), FSignatureStatus);
            }
            else
            {
                SBXMLSec.TElXMLKeyInfoX509Data SignerKeyInfo = FVerifier.SignerKeyData as SBXMLSec.TElXMLKeyInfoX509Data;
                if (SignerKeyInfo.IssuerSerialCount > 0)
                {
                    Fbridge.FireSignatureValidated(SignerKeyInfo[0].SaveToDNString(), SignerKeyInfo.get_SerialNumbers(0), SBUtils.__Global.EmptyArray(), FSignatureStatus);
                }
                else if (SignerKeyInfo.SKICount > 0)
                {
                    Fbridge.FireSignatureValidated("", SBUtils.__Global.EmptyArray(), SignerKeyInfo.get_SKIs(0), FSignatureStatus);
                }
            }
        }

        // The certificate status check runs only for a signature that is still at status 0.
        if (FSignatureStatus == 0)
        {
            InternalCheckCertificateStatus();
        }
    }

    /// <summary>
    /// Runs a whole verification; DataDocumentLoaded selects detached mode, in which the data
    /// source is validated and loaded before signatures are searched.
    /// </summary>
    protected void InternalVerify(bool DataDocumentLoaded)
    {
        XMLVerifier self = this;
        FCertSignatureChainValid = true;
        FSignatureStatus = 1;
        // The input must come from exactly one source. For example, an empty file name, no stream
        // and empty bytes raise an error, and a file plus a stream raise another; bytes plus a
        // file pass, and the file wins.
        if (ExtMethods.IsEmpty(FInputFile) && FInputStream == null && (FInputBytes == null || FInputBytes.Length == 0))
        {
            ExtMethods.RaiseError(0x100002, "Neither input filename nor an input stream have been provided");
        }

        if (!ExtMethods.IsEmpty(FInputFile) && FInputStream != null)
        {
            ExtMethods.RaiseError(0x100002, "Either input filename or input stream should be specified, but not both");
        }

        if (!ExtMethods.IsEmpty(FInputFile) && !File.Exists(FInputFile))
        {
            ExtMethods.RaiseError(0x2600001, "The input file does not exist");
        }

        // The same rules are applied to the data source, but only in detached mode.
        if (DataDocumentLoaded)
        {
            if (ExtMethods.IsEmpty(FDataFile) && FDataStream == null && (FDataBytes == null || FDataBytes.Length == 0))
            {
                ExtMethods.RaiseError(0x100002, "Neither data filename nor a data stream have been provided");
            }

            if (!ExtMethods.IsEmpty(FDataFile) && FDataStream != null)
            {
                ExtMethods.RaiseError(0x100002, "Either data filename or data stream should be specified, but not both");
            }

            if (!ExtMethods.IsEmpty(FDataFile) && !File.Exists(FDataFile))
            {
                ExtMethods.RaiseError(0x2600002, "Data file does not exist");
            }
        }

        // The signed document is loaded before FVerifying is set, so load errors occur before the
        // cleanup block is entered.
        LoadDocument();
        try
        {
            FVerifying = true;
            object Obj;
            if (DataDocumentLoaded)
            {
                if (self.IsXMLDataType())
                {
                    self.LoadDataDocument();
                }
                else
                {
                    // For non-XML data, the data document is replaced with an empty one, and raw
                    // bytes are read only when a data file or stream is set; bytes set directly
                    // stay as they are.
                    Obj = FDataDocument;
                    ExtMethods.Free(ref Obj);
                    FDataDocument = (SBXMLCore.TElXMLDOMDocument)Obj;
                    FDataDocument = new SBXMLCore.TElXMLDOMDocument();
                    if (!ExtMethods.IsEmpty(FDataFile) || FDataStream != null)
                    {
                        self.LoadDataBytes();
                    }
                }
            }

            SBXMLCore.TElXMLNodeSet List = null;
            try
            {
                // With a temp path set, signature search also receives that path and the
                // decryption parameters.
                if (ExtMethods.IsEmpty(FTempPath))
                {
                    List = XMLSigUtils.GetSignatures(FXMLDocument);
                }
                else
                {
                    List = XMLSigUtils.GetSignatures(FXMLDocument, FTempPath, Fdecryptionparams);
                }

                if (List != null)
                {
                    // Only element nodes are processed; each non-zero result clears
                    // FCertSignatureChainValid, while FSignatureStatus ends with the last
                    // signature's result, or stays 1 when there is none.
                    for (int i = 0; i < List.Count; i++)
                    {
                        SBXMLCore.TElXMLDOMNode Node = List[i];
                        if (Node is SBXMLCore.TElXMLDOMElement)
                        {
                            self.ProcessSignature(Node as SBXMLCore.TElXMLDOMElement, DataDocumentLoaded);
                            if (FSignatureStatus != 0)
                            {
                                FCertSignatureChainValid = false;
                            }
                        }
                    }
                }
            }
            finally
            {
                Obj = List;
                ExtMethods.Free(ref Obj);
                List = (SBXMLCore.TElXMLNodeSet)Obj;
            }

            self.SpecificDocumentProcessing();
        }
        finally
        {
            // Runs even when a signature raises an error: the verifying flag is reset and the CA
            // certificates gathered from the credentials are dropped.
            FVerifying = false;
            FCAStorage.Clear();
            if (!ExtMethods.IsEmpty(FDataFile) || FDataStream != null)
            {
                // Bytes read from a data file or stream are discarded so the next run reads them
                // again; bytes supplied directly are kept.
                FDataBytes = ExtMethods.EmptyByteArray();
            }
        }
    }

    /// <summary>
    /// Called by FVerifier when it needs data for a reference. It finds the reference's position by
    /// identity, requires that position to exist in FReferences, fires ResolveReference so the host
    /// can fill in that entry, then binds a node found by URI in the signed document or a copy of
    /// the entry's bytes.
    /// </summary>
    protected void VerifierResolveReference(object Sender, string URI, SBXMLSec.TElXMLReference Ref)
    {
        if (FVerifier == null)
        {
            return;
        }

        int Index = -1;
        for (int i = 0; i < FVerifier.References.Count; i++)
        {
            if (Object.ReferenceEquals(FVerifier.References[i], Ref))
            {
                Index = i;
                break;
            }
        }

        // A reference that is not in the verifier's list, or that has no matching description, is
        // left unbound.
        if (Index < 0 || Index >= FReferences.Count)
        {
            return;
        }

        if (Fbridge != null)
        {
            Fbridge.FireResolveReference(URI, Index);
        }

        if (Index >= FReferences.Count)
        {
            return;
        }

        TXMLReferenceInfo Reference_ = FReferences.GetReference(Index);
        // A URI takes precedence over bytes; a URI that FindNode cannot match leaves Ref
        // unchanged, and with no URI and empty bytes nothing is bound.
        if (!ExtMethods.IsEmpty(Reference_.GetURI()))
        {
            SBXMLCore.TElXMLDOMElement RefElement = XMLSigUtils.FindNode(FXMLDocument, Reference_.GetURI(), Fdecryptionparams);
            if (RefElement != null)
            {
                Ref.URINode = RefElement;
            }
        }
        else
        {
            byte[] URIBytes = Reference_.GetURIBytes();
            if (URIBytes != null && URIBytes.Length > 0)
            {
                Ref.URIData = SBUtils.__Global.CloneArray(Reference_.GetURIBytes());
            }
        }

    }

    public string GetInputFile()
    {
        string result = FInputFile;
        return result;
    }

    public void SetInputFile(string Value)
    {
        FInputFile = Value;
    }

    public string GetDataFile()
    {
        string result = FDataFile;
        return result;
    }

    public void SetDataFile(string Value)
    {
        FDataFile = Value;
    }

    public Stream GetInputStream()
    {
        Stream result = FInputStream;
        return result;
    }

    public void SetInputStream(Stream Value)
    {
        FInputStream = Value;
    }

    public Stream GetDataStream()
    {
        Stream result = FDataStream;
        return result;
    }

    public void SetDataStream(Stream Value)
    {
        FDataStream = Value;
    }

    public byte[] GetInputBytes()
    {
        byte[] result = FInputBytes;
        return result;
    }

    /// <summary>
    /// A copy is stored, so later changes to the caller's array do not affect verification.
    /// </summary>
    public void SetInputBytes(byte[] Value)
    {
        FInputBytes = ExtMethods.CloneArray(Value);
    }

    public string GetPassword()
    {
        string result = FPassword;
        return result;
    }

    public void SetPassword(string Value)
    {
        FPassword = Value;
    }

    public virtual TAccessCredentials GetAccessCredentialsStorage()
    {
        TAccessCredentials result = FAccessCredentialsStorage;
        return result;
    }

    /// <summary>
    /// Copies the given credentials into the owned Fcredentials instead of keeping the caller's
    /// object; passing the current value does nothing, and null clears the owned copy.
    /// </summary>
    public virtual void SetAccessCredentialsStorage(TAccessCredentials Value)
    {
        if (!Object.ReferenceEquals(Value, FAccessCredentialsStorage))
        {
            if (Value != null)
            {
                Fcredentials.Assign(Value);
                FAccessCredentialsStorage = Fcredentials;
            }
            else
            {
                Fcredentials.Clear();
                FAccessCredentialsStorage = null;
            }
        }
    }

    public TElX509CertificateExtended GetSignerCertificate()
    {
        TElX509CertificateExtended result = FSignerCertificate;
        return result;
    }

    public string GetTempPath()
    {
        string result = FTempPath;
        return result;
    }

    public void SetTempPath(string Value)
    {
        FTempPath = Value;
    }

    public TXMLDecryptionParams GetDecryptionParams()
    {
        TXMLDecryptionParams result = FDecryptionParams;
        return result;
    }

    /// <summary>
    /// Same copy-or-clear rule as SetAccessCredentialsStorage, applied to the owned
    /// Fdecryptionparams.
    /// </summary>
    public void SetDecryptionParams(TXMLDecryptionParams Value)
    {
        if (!Object.ReferenceEquals(Value, FDecryptionParams))
        {
            if (Value != null)
            {
                Fdecryptionparams.Assign(Value);
                FDecryptionParams = Fdecryptionparams;
            }
            else
            {
                Fdecryptionparams.Clear();
                FDecryptionParams = null;
            }
        }
    }

    /// <summary>
    /// These FVerifier-based getters report the last signature processed, or the defaults of the
    /// verifier created in the constructor before any verification.
    /// </summary>
    public int GetC14NAlgorithm()
    {
        int result = XMLSigUtils.CanonicalizationMethodToC14NAlgorithm(FVerifier.CanonicalizationMethod);
        return result;
    }

    public string GetInclusiveNamespacesPrefixList()
    {
        string result = FVerifier.InclusiveNamespacesPrefixList;
        return result;
    }

    public string GetSignatureMethod()
    {
        // The method name comes from the signature method and the signer certificate together, not
        // from the signature method alone.
        string result = XMLStrUtils.XMLSignatureMethodToString(XMLSigUtils.GetSignatureMethod(FVerifier.SignatureMethod, FVerifier.SignerCertificate));
        return result;
    }

    public bool GetPSSUsed()
    {
        bool result = XMLSigUtils.IsPssMethod(FVerifier.SignatureMethod);
        return result;
    }

    public TElXmlReferences GetReferences()
    {
        TElXmlReferences result = FReferences;
        return result;
    }

    public int GetSignatureStatus()
    {
        int result = FSignatureStatus;
        return result;
    }

    public bool GetCertSignatureChainValid()
    {
        bool result = FCertSignatureChainValid;
        return result;
    }

    public string GetKeyName()
    {
        string result = FVerifier.KeyName;
        return result;
    }

    /// <summary>
    /// Codes 0 to 4 map to named modes; any other code falls back to "XML-DSig".
    /// </summary>
    public string GetSignatureCompliance()
    {
        string result;
        switch (FVerifier.SignatureCompliance)
        {
            case 0:
                result = "XML-DSig";
            break;
            case 1:
                result = "EBICS";
            break;
            case 2:
                result = "EBICS_H3";
            break;
            case 3:
                result = "EBICS_H4";
            break;
            case 4:
                result = "EBICS_H5";
            break;
            default:
                result = "XML-DSig";
            break;
        }

        return result;
    }

    /// <summary>
    /// Returns an empty string when the verifier has no loaded signature.
    /// </summary>
    public string GetSignatureID()
    {
        string result;
        if (FVerifier.Signature != null)
        {
            result = FVerifier.Signature.ID;
        }
        else
        {
            result = "";
        }

        return result;
    }

    public string GetDetachedResourceURI()
    {
        string result = FDetachedResourceURI;
        return result;
    }

    public void SetDetachedResourceURI(string Value)
    {
        FDetachedResourceURI = Value;
    }

    public string GetIDAttributeName()
    {
        string result = FIDAttributeName;
        return result;
    }

    public void SetIDAttributeName(string Value)
    {
        FIDAttributeName = Value;
    }

    public string GetIDAttributeNamespaceURI()
    {
        string result = FIDAttributeNamespaceURI;
        return result;
    }

    public void SetIDAttributeNamespaceURI(string Value)
    {
        FIDAttributeNamespaceURI = Value;
    }

    public string GetDataType()
    {
        string result = FDataType;
        return result;
    }

    /// <summary>
    /// The names match regardless of case and are stored as given. For example, "Data" is kept as
    /// "Data", while "binary" or an empty value becomes "XML".
    /// </summary>
    public void SetDataType(string Value)
    {
        if (SBStrUtils.__Global.StringEquals(Value, "xml", true))
        {
            FDataType = Value;
        }
        else if (SBStrUtils.__Global.StringEquals(Value, "data", true))
        {
            FDataType = Value;
        }
        else
        {
            FDataType = "XML";
        }
    }

    public string GetTempFile()
    {
        string result = FTempFile;
        return result;
    }

    public void SetTempFile(string Value)
    {
        FTempFile = Value;
    }

    /// <summary>
    /// Property names match regardless of case; string values pass through ArrayToHexString,
    /// PSSUsed through FormatBooleanProperty, and any other name goes to the base class.
    /// </summary>
    protected override string InternalGetProp(string PropName)
    {
        XMLVerifier self = this;
        string result;
        if (SBStrUtils.__Global.StringEquals(PropName, "KeyName", true))
        {
            result = self.ArrayToHexString(self.CallprotectedMethod_XMLVerifier_GetKeyName());
        }
        else if (SBStrUtils.__Global.StringEquals(PropName, "SignatureID", true))
        {
            result = self.ArrayToHexString(self.CallprotectedMethod_XMLVerifier_GetSignatureID());
        }
        else if (SBStrUtils.__Global.StringEquals(PropName, "SignatureCompliance", true))
        {
            result = self.ArrayToHexString(self.CallprotectedMethod_XMLVerifier_GetSignatureCompliance());
        }
        else if (SBStrUtils.__Global.StringEquals(PropName, "InclusiveNamespacesPrefixList", true))
        {
            result = self.ArrayToHexString(self.CallprotectedMethod_XMLVerifier_GetInclusiveNamespacesPrefixList());
        }
        else if (SBStrUtils.__Global.StringEquals(PropName, "IDAttributeName", true))
        {
            result = self.ArrayToHexString(self.CallprotectedMethod_XMLVerifier_GetIDAttributeName());
        }
        else if (SBStrUtils.__Global.StringEquals(PropName, "IDAttributeNamespaceURI", true))
        {
            result = self.ArrayToHexString(self.CallprotectedMethod_XMLVerifier_GetIDAttributeNamespaceURI());
        }
        else if (SBStrUtils.__Global.StringEquals(PropName, "DetachedResourceURI", true))
        {
            result = self.ArrayToHexString(self.CallprotectedMethod_XMLVerifier_GetDetachedResourceURI());
        }
        else if (SBStrUtils.__Global.StringEquals(PropName, "TempPath", true))
        {
            result = self.ArrayToHexString(self.CallprotectedMethod_XMLVerifier_GetTempPath());
        }
        else if (SBStrUtils.__Global.StringEquals(PropName, "DataType", true))
        {
            result = self.ArrayToHexString(self.CallprotectedMethod_XMLVerifier_GetDataType());
        }
        else if (SBStrUtils.__Global.StringEquals(PropName, "PSSUsed", true))
        {
            result = self.FormatBooleanProperty(self.CallprotectedMethod_XMLVerifier_GetPSSUsed());
        }
        else
        {
            result = base.InternalGetProp(PropName);
        }

        return result;
    }

    /// <summary>
    /// Incoming values are converted by HexStringToArray before they reach the setters; names not
    /// listed here go to the base class.
    /// </summary>
    protected override void InternalSetProp(string PropName, string PropValue)
    {
        XMLVerifier self = this;
        if (SBStrUtils.__Global.StringEquals(PropName, "TempPath", true))
        {
            self.CallprotectedMethod_XMLVerifier_SetTempPath(self.HexStringToArray(PropValue));
        }
        else if (SBStrUtils.__Global.StringEquals(PropName, "IDAttributeName", true))
        {
            self.CallprotectedMethod_XMLVerifier_SetIDAttributeName(self.HexStringToArray(PropValue));
        }
        else if (SBStrUtils.__Global.StringEquals(PropName, "IDAttributeNamespaceURI", true))
        {
            self.CallprotectedMethod_XMLVerifier_SetIDAttributeNamespaceURI(self.HexStringToArray(PropValue));
        }
        else if (SBStrUtils.__Global.StringEquals(PropName, "DetachedResourceURI", true))
        {
            self.CallprotectedMethod_XMLVerifier_SetDetachedResourceURI(self.HexStringToArray(PropValue));
        }
        else if (SBStrUtils.__Global.StringEquals(PropName, "DataType", true))
        {
            self.CallprotectedMethod_XMLVerifier_SetDataType(self.HexStringToArray(PropValue));
        }
        else
        {
            base.InternalSetProp(PropName, PropValue);
        }
    }

    /// <summary>
    /// Each CallprotectedMethod wrapper forwards to one accessor for the property dispatch in
    /// InternalGetProp and InternalSetProp.
    /// </summary>
    [SpecialName]
    protected string CallprotectedMethod_XMLVerifier_GetKeyName()
    {
        XMLVerifier self = this;
        return self.GetKeyName();
    }

    [SpecialName]
    protected string CallprotectedMethod_XMLVerifier_GetSignatureCompliance()
    {
        XMLVerifier self = this;
        return self.GetSignatureCompliance();
    }

    [SpecialName]
    protected string CallprotectedMethod_XMLVerifier_GetInclusiveNamespacesPrefixList()
    {
        XMLVerifier self = this;
        return self.GetInclusiveNamespacesPrefixList();
    }

    [SpecialName]
    protected string CallprotectedMethod_XMLVerifier_GetDetachedResourceURI()
    {
        XMLVerifier self = this;
        return self.GetDetachedResourceURI();
    }

    [SpecialName]
    protected void CallprotectedMethod_XMLVerifier_SetDetachedResourceURI(string Value)
    {
        XMLVerifier self = this;
        self.SetDetachedResourceURI(Value);
    }

    [SpecialName]
    protected string CallprotectedMethod_XMLVerifier_GetSignatureID()
    {
        XMLVerifier self = this;
        return self.GetSignatureID();
    }

    [SpecialName]
    protected string CallprotectedMethod_XMLVerifier_GetIDAttributeName()
    {
        XMLVerifier self = this;
        return self.GetIDAttributeName();
    }

    [SpecialName]
    protected void CallprotectedMethod_XMLVerifier_SetIDAttributeName(string Value)
    {
        XMLVerifier self = this;
        self.SetIDAttributeName(Value);
    }

    [SpecialName]
    protected string CallprotectedMethod_XMLVerifier_GetIDAttributeNamespaceURI()
    {
        XMLVerifier self = this;
        return self.GetIDAttributeNamespaceURI();
    }

    [SpecialName]
    protected void CallprotectedMethod_XMLVerifier_SetIDAttributeNamespaceURI(string Value)
    {
        XMLVerifier self = this;
        self.SetIDAttributeNamespaceURI(Value);
    }

    [SpecialName]
    protected string CallprotectedMethod_XMLVerifier_GetDataType()
    {
        XMLVerifier self = this;
        return self.GetDataType();
    }

    [SpecialName]
    protected void CallprotectedMethod_XMLVerifier_SetDataType(string Value)
    {
        XMLVerifier self = this;
        self.SetDataType(Value);
    }

    [SpecialName]
    protected string CallprotectedMethod_XMLVerifier_GetTempPath()
    {
        XMLVerifier self = this;
        return self.GetTempFile();
    }

    [SpecialName]
    protected void CallprotectedMethod_XMLVerifier_SetTempPath(string Value)
    {
        XMLVerifier self = this;
        self.SetTempFile(Value);
    }

    /// <summary>
    /// Owner supplies the event bridge and Source goes to the base class; the public credential and
    /// decryption fields start as aliases of the owned objects, the status starts at 1, and the
    /// chain flag starts false until a run.
    /// </summary>
    public XMLVerifier(object Owner, object Source) : base(Owner, Source)
    { 
        ApplyConfiguration(Owner);
        FVerifier = new SBXMLSig.TElXMLVerifier(null);
        FInputFile = "";
        FDataFile = "";
        FInputStream = null;
        FDataStream = null;
        FInputBytes = ExtMethods.EmptyByteArray();
        FDataBytes = ExtMethods.EmptyByteArray();
        FDataType = "XML";
        FPassword = "";
        FTempFile = "";
        Fcredentials = new TAccessCredentials();
        FAccessCredentialsStorage = Fcredentials;
        FCAStorage = new SBCustomCertStorage.TElMemoryCertStorage(null);
        FSignerCertificate = null;
        FReferences = new TElXmlReferences();
        FTempPath = "";
        Fdecryptionparams = new TXMLDecryptionParams();
        FDecryptionParams = Fdecryptionparams;
        FSignatureStatus = 1;
        FCertSignatureChainValid = false;
        Ffiringeventrequired = false;
        FXMLDocument = new SBXMLCore.TElXMLDOMDocument();
        FDataDocument = new SBXMLCore.TElXMLDOMDocument();
        FIDAttributeName = "";
        FIDAttributeNamespaceURI = "";
        FDetachedResourceURI = "";
        FVerifying = false;
        // The licence check runs only after every field has been initialised.
        LicenceHelper.GetInstance().Validate();
    }

    /// <summary>
    /// Frees the objects this class owns; FAccessCredentialsStorage and FDecryptionParams are not
    /// freed separately because they alias Fcredentials and Fdecryptionparams or are null, and
    /// caller streams are left alone.
    /// </summary>
    public override void Dispose()
    {
        object Obj;
        Obj = FXMLDocument;
        ExtMethods.Free(ref Obj);
        FXMLDocument = (SBXMLCore.TElXMLDOMDocument)Obj;
        Obj = FDataDocument;
        ExtMethods.Free(ref Obj);
        FDataDocument = (SBXMLCore.TElXMLDOMDocument)Obj;
        Obj = Fcredentials;
        ExtMethods.Free(ref Obj);
        Fcredentials = (TAccessCredentials)Obj;
        if (FSignerCertificate != null)
        {
            Obj = FSignerCertificate;
            ExtMethods.Free(ref Obj);
            FSignerCertificate = (TElX509CertificateExtended)Obj;
        }

        Obj = FCAStorage;
        ExtMethods.Free(ref Obj);
        FCAStorage = (SBCustomCertStorage.TElMemoryCertStorage)Obj;
        Obj = Fdecryptionparams;
        ExtMethods.Free(ref Obj);
        Fdecryptionparams = (TXMLDecryptionParams)Obj;
        Obj = FVerifier;
        ExtMethods.Free(ref Obj);
        FVerifier = (SBXMLSig.TElXMLVerifier)Obj;
        Obj = FReferences;
        ExtMethods.Free(ref Obj);
        FReferences = (TElXmlReferences)Obj;
        base.Dispose();
    }

    /// <summary>
    /// Enveloped mode: no data document is loaded, so references are bound only within the signed
    /// document or through the resolve event.
    /// </summary>
    [SBUnmanagedMethod("Verify")]
    public void Verify()
    {
        XMLVerifier self = this;
        self.InternalVerify(false);
    }

    /// <summary>
    /// Detached mode: the data source must be set, and prefixed or empty-URI references are bound
    /// to it before the signed document is tried.
    /// </summary>
    [SBUnmanagedMethod("VerifyDetached")]
    public void VerifyDetached()
    {
        XMLVerifier self = this;
        self.InternalVerify(true);
    }

    [SpecialName]
    public bool CallprotectedMethod_XMLVerifier_GetPSSUsed()
    {
        XMLVerifier self = this;
        return self.GetPSSUsed();
    }
} // XMLVerifier
} // namespace ZalreNo
