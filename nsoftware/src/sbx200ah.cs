/*
 * Verifies the signatures in an ASiC container, given either as a file name or as a stream, and
 * can extract the container's files afterwards. The Verify method (bz) opens the container and
 * builds one sbx200ai record per CAdES or XAdES signature entry and per timestamp. It then walks
 * the signatures a second time in the same order, validates each one and writes the result codes
 * into the matching record. The per-entry methods share state through fields such as
 * signingCertificate, level and signatureValidationResult, and through the validation helper,
 * which also holds the settings behind most accessors. Progress goes to an optional sbx200ag owner
 * through its Fire methods, and the array flags in those calls let the handler skip the signature
 * or chain check.
 */
using SBASiCContainer;
using SBArcZip;
using SBBaseClasses;
using SBCAdES;
using SBCertValidator;
using SBCMS;
using SBCRLStorage;
using SBCustomCertStorage;
using SBLists;
using SBOCSPClient;
using SBOCSPStorage;
using SBPKCS7Utils;
using SBPKICommon;
using SBStrUtils;
using SBStringList;
using SBTSPClient;
using SBUtils;
using SBX509;
using SBXMLSec;
using System;
using System.IO;

using ArrayList = SBLists.ArrayList;

/// <summary>
/// Usage order: set exactly one of the container file name (d(String)) or the container stream
/// (a(Stream)), adjust settings, call bz, then read results through getters such as w, p, s and u.
/// bz clears the signature list at the start of every call.
/// </summary>
[sbx200hn("ASiCVerifier", 8194, "")]
public class sbx200ah : sbx200hz 
   {
   /// <summary>
   /// Internal codes for extractionMode. o and a(Int32) translate between these and the public
   /// values 0 to 3, which are numerically equal to them.
   /// </summary>
   private const Int32 ModeNone = 0;
   private const Int32 ModeExtractAll = 1;
   private const Int32 ModeExtractSigned = 2;
   private const Int32 ModeExtractValid = 3;
   /// <summary>
   /// Criteria values for TElCertificateLookup. a(TElPKCS7Issuer) picks one according to how the
   /// CMS signer identifies its certificate.
   /// </summary>
   private const Int32 LookupByIssuerAndSerialNumber = 1025;
   private const Int32 LookupBySubjectKeyIdentifier = 128;

   /// <summary>
   /// Set only when the owner passed to the constructor is an sbx200ag. Every Fire call checks it
   /// for null, so with no such owner all notifications are skipped and the default flags apply:
   /// both the signature and the chain get validated.
   /// </summary>
   protected sbx200ag events;

   protected String containerFileName;
   protected String outputDirectory;
   protected String tempPath;
   protected byte[] signature;
   /// <summary>
   /// Bytes of the most recently extracted entry when memory extraction was chosen for it. The
   /// extraction-finished handler empties it for every entry, and m exposes it.
   /// </summary>
   protected byte[] signedData;
   /// <summary>
   /// Cleared before each FileExtractionStart event. The handler sets it through d(Boolean) to have
   /// that one entry extracted into a MemoryStream, so memory extraction must be requested again
   /// for every entry.
   /// </summary>
   protected Boolean extractToMemory;
   protected System.IO.Stream containerStream;
   /// <summary>
   /// Holds one of the Mode constants. ModeNone makes bz skip the extraction loop entirely.
   /// </summary>
   protected Int32 extractionMode;
   /// <summary>
   /// True except while bz runs its extraction loop. While it is true, both zip callbacks leave
   /// entries alone: extraction keeps its default target and signedData stays empty.
   /// </summary>
   protected Boolean extractionInactive;
   /// <summary>
   /// A caller-supplied extraction target. The start handler uses it when the event gives back no
   /// path, and the finished handler never releases it.
   /// </summary>
   protected System.IO.Stream inputStream;
   /// <summary>
   /// Numeric signature-form code of the last CAdES or XAdES entry processed. It is 0 when no form
   /// check matched; timestamps do not change it.
   /// </summary>
   protected Int32 level;
   protected String digestAlgorithm;
   protected String contentType;
   /// <summary>
   /// Helper that holds most verifier settings and stores and collects the per-signature results.
   /// It is created in the constructor and released in a9.
   /// </summary>
   protected sbx200ie validation;
   /// <summary>
   /// Certificates, CRLs and OCSP responses taken from the current CAdES message.
   /// a(TElSignedCMSMessage) clears and refills them, and the signer lookup searches
   /// knownCertificates first.
   /// </summary>
   protected TElMemoryCertStorage knownCertificates;
   protected TElMemoryCRLStorage knownCrls;
   protected TElOCSPResponseStorage knownOcspResponses;
   /// <summary>
   /// One sbx200ai record per signature entry or timestamp, in container order. currentSignature
   /// points at the record being validated.
   /// </summary>
   protected sbx200aj signatures;
   protected sbx200ai currentSignature;
   /// <summary>
   /// Result code of the last validated entry: 0 means valid, 2 invalid, 3 signer not found and 4
   /// failure. Each validation starts at 1, and the value stays 1 when validation is skipped. Any
   /// value other than 0 clears verificationSucceeded.
   /// </summary>
   protected Int32 signatureValidationResult;
   /// <summary>
   /// Copy of the current entry's signer certificate, or null when none was found. Each entry
   /// method releases the previous copy before it looks for a new one.
   /// </summary>
   protected sbx200v signingCertificate;
   protected Boolean verificationSucceeded;
   protected String productionPlace;

   /// <summary>
   /// Creates the container for a single bz call with both zip extraction callbacks attached. It
   /// also makes the validation calls s, bg().c and bv, which also start each CAdES entry. bz owns
   /// the returned container and releases it in its finally block.
   /// </summary>
   protected TElASiCContainer b()
      {
      TElASiCContainer container = new TElASiCContainer(null);
      container.OnExtractionStart += new TSBZipExtractionStartEvent(a);
      container.OnExtractionFinished += new TSBZipExtractionFinishedEvent(a);
      validation.s();
      validation.bg().c();
      validation.bv();
      return container;
      }

   /// <summary>
   /// Maps a container-level validity to a result code. Only asvValidSignatureAndHash gives 0.
   /// asvValidSignature is grouped with the two invalid values and gives 2, and any other value
   /// gives 1. For example, a timestamp reported as asvInvalidHash gets 2, which clears
   /// verificationSucceeded.
   /// </summary>
   protected Int32 a(TSBASiCSignatureValidity validity)
      {
      Int32 result = default(Int32);
      switch (validity)
         {
         case TSBASiCSignatureValidity.asvValidSignatureAndHash:
            {
            result = 0;
            break;
            }
         case TSBASiCSignatureValidity.asvInvalidSignature:
         case TSBASiCSignatureValidity.asvInvalidHash:
         case TSBASiCSignatureValidity.asvValidSignature:
            {
            result = 2;
            break;
            }
         default:
            {
            result = 1;
            break;
            }
         }
      return result;
      }

   /// <summary>
   /// Maps a CMS validity to a result code: csvValid gives 0, csvInvalid 2 and csvSignerNotFound 3.
   /// csvGeneralFailure and any unlisted value both give 4.
   /// </summary>
   protected Int32 a(TSBCMSSignatureValidity validity)
      {
      Int32 result = default(Int32);
      switch (validity)
         {
         case TSBCMSSignatureValidity.csvValid:
            {
            result = 0;
            break;
            }
         case TSBCMSSignatureValidity.csvInvalid:
            {
            result = 2;
            break;
            }
         case TSBCMSSignatureValidity.csvSignerNotFound:
            {
            result = 3;
            break;
            }
         case TSBCMSSignatureValidity.csvGeneralFailure:
            {
            result = 4;
            break;
            }
         default:
            {
            result = 4;
            break;
            }
         }
      return result;
      }

   /// <summary>
   /// Refreshes knownCertificates, knownCrls and knownOcspResponses from one signed CMS message. bz
   /// calls it once per CAdES signature, before that signature's entries, so the signer lookup
   /// searches the right message's certificates.
   /// </summary>
   protected void a(TElSignedCMSMessage message)
      {
      knownCertificates.Clear();
      knownCrls.Clear();
      knownOcspResponses.Clear();
      ArrayList responses = new ArrayList();
      try
         {
         // OCSP responses come back as a plain list and are copied one at a time into the typed
         // OCSP storage. The list is handed to sbx200hu.a in the finally block even if extraction
         // fails.
         message.ExtractAllValidationElements(knownCertificates, knownCrls, responses);
         Int32 index = default(Int32);
         for (
            index = 0; 
            index <= responses.Count - 1; 
            ++ index)
            {
            knownOcspResponses.Add(responses[index] as TElOCSPResponse);
            }
         }
      finally
         {
         Object released = responses;
         sbx200hu.a(ref released);
         responses = (ArrayList)released;
         }
      // The message's own certificates, CRLs and OCSP responses also go to sbx200h3.a, together
      // with the stores from validation.an, ao and ap. Those stores are what bb, bc and bd return
      // to callers.
      sbx200h3.a(message.Certificates, validation.an(), true);
      sbx200h3.a((TElCustomCRLStorage)message.CRLs, validation.ao(), true);
      sbx200h3.a(message.OCSPResponses, validation.ap(), true);
      }

   /// <summary>
   /// Finds the signer certificate named by a PKCS#7 issuer. The lookup uses issuer name plus
   /// serial number when the signer is identified that way, and the subject key identifier
   /// otherwise. knownCertificates is searched first, then the collection from validation.b8. The
   /// result is null when neither has a match.
   /// </summary>
   protected TElX509Certificate a(TElPKCS7Issuer issuer)
      {
      TElX509Certificate certificate = null;
      TElCertificateLookup lookup = new TElCertificateLookup((SBBaseClasses.Component)null);
      try
         {
         if (issuer.IssuerType == TSBPKCS7IssuerType.itIssuerAndSerialNumber)
            {
            lookup.SerialNumber = issuer.SerialNumber;
            lookup.IssuerRDN.Assign(issuer.Issuer);
            lookup.Criteria = LookupByIssuerAndSerialNumber;
            }
         else
            {
            lookup.SubjectKeyIdentifier = issuer.SubjectKeyIdentifier;
            lookup.Criteria = LookupBySubjectKeyIdentifier;
            }
         Int32 index;
         index = knownCertificates.FindFirst(lookup);
         if (index >= 0)
            {
            certificate = knownCertificates[index];
            }
         // Fallback when the message does not carry the signer. The store from validation.b8,
         // which aq and b(sbx200t) get and set, is searched by issuer, and the matching entry's
         // certificate (bj) is used.
         if (certificate == null && validation.b8() != null)
            {
            index = validation.b8().a(issuer);
            if (index >= 0)
               {
               certificate = validation.b8().a(index).bj();
               }
            }
         }
      finally
         {
         Object released = lookup;
         sbx200hu.a(ref released);
         lookup = (TElCertificateLookup)released;
         }
      return certificate;
      }

   /// <summary>
   /// Returns whatever certificate the timestamp info holds for its signer. When this is null, bz
   /// tries validation.b2 instead, but only if validation.b8 is set.
   /// </summary>
   protected TElX509Certificate a(TElClientTSPInfo info)
      {
      TElX509Certificate certificate = info.GetSignerCertificate();
      return certificate;
      }

   /// <summary>
   /// Validates one CAdES signature entry. It resets state and finds the signer certificate, then
   /// records the digest algorithm, content type, signing time and policy details, and classifies
   /// the signature form into level. Next it asks the event handler whether to validate, checks the
   /// CMS signature and then the chain. The chain check runs only when the signature check ran, so
   /// a handler that declines the signature also skips the chain.
   /// </summary>
   protected void a(TElASiCCAdESSignatureEntry entry)
      {
      // Starts at 1 so that an entry whose validation is skipped does not report success.
      signatureValidationResult = 1;
      validation.q();
      validation.r();
      validation.s();
      validation.bg().c();
      validation.bv();
      Int32 qualifierIndex = default(Int32);
      Int32 numberIndex = default(Int32);
      TElCMSSignature cmsSignature = default(TElCMSSignature);
      TElCAdESSignatureProcessor processor = default(TElCAdESSignatureProcessor);
      TElX509Certificate signerCertificate = default(TElX509Certificate);
      Boolean validateSignature = default(Boolean);
      Boolean validateChain = default(Boolean);
      Boolean[] validateSignatureFlag = default(Boolean[]);
      Boolean[] validateChainFlag = default(Boolean[]);
      TSBCMSSignatureValidity cmsValidity = default(TSBCMSSignatureValidity);
      String subject = default(String);
      ArrayList responses = default(ArrayList);
      Int32[] noticeNumbers = default(Int32[]);
      Object released = signingCertificate;
      sbx200hu.a(ref released);
      signingCertificate = (sbx200v)released;
      cmsSignature = entry.Signature;
      processor = new TElCAdESSignatureProcessor(cmsSignature);
      try
         {
         processor.TrustedCertificates = validation.b0();
         released = signingCertificate;
         sbx200hu.a(ref released);
         signingCertificate = (sbx200v)released;
         // The certificate found by the lookup is cloned into a new sbx200v, so signingCertificate
         // stays independent of the stores it came from. When no signer is found,
         // signingCertificate stays null.
         signerCertificate = a(cmsSignature.Signer);
         if (signerCertificate != null)
            {
            signingCertificate = new sbx200v();
            signerCertificate.Clone(signingCertificate.bj(), false);
            }
         // The digest algorithm is kept as a name and the content type as text. bz leaves both at
         // the last CAdES entry's values; q and r return them.
         digestAlgorithm = sbx200h2.d(cmsSignature.DigestAlgorithm);
         contentType = SBStrUtils.__Global.OIDToStr(cmsSignature.ContentType);
         validation.d(true);
         // Records whether the CMS signature carries at least one timestamp. The signing time is
         // converted once and passed to two separate setters.
         validation.c(cmsSignature.TimestampCount > 0);
         validation.c(sbx200hu.b(cmsSignature.SigningTime));
         validation.b(sbx200hu.b(cmsSignature.SigningTime));
         // Policy data is recorded only when the signature includes a policy: its identifier, hash
         // and hash algorithm, plus every qualifier.
         if (cmsSignature.SignaturePolicy.Included)
            {
            validation.f(SBStrUtils.__Global.OIDToStr(cmsSignature.SignaturePolicy.PolicyIdentifier));
            validation.b(cmsSignature.SignaturePolicy.PolicyHash.HashValue);
            validation.g(sbx200h2.d(cmsSignature.SignaturePolicy.PolicyHash.HashAlgorithm));
            for (
               qualifierIndex = 0; 
               qualifierIndex <= cmsSignature.SignaturePolicy.QualifierCount - 1; 
               ++ qualifierIndex)
               {
               // Each URI qualifier is passed to validation.h in order, so with several URI
               // qualifiers the last one is passed last.
               if (cmsSignature.SignaturePolicy[qualifierIndex].QualifierType == TSBSigPolicyQualifierType.sbspqt_URI)
                  {
                  validation.h(cmsSignature.SignaturePolicy[qualifierIndex].URI);
                  }
               else if (cmsSignature.SignaturePolicy[qualifierIndex].QualifierType == TSBSigPolicyQualifierType.sbspqt_UserNotice)
                  {
                  // The array from validation.bn is resized to this qualifier's notice-number
                  // count and fully refilled, so the numbers stored belong to this qualifier only.
                  // For example, with numbers 1 and 3 the stored array is {1, 3}.
                  noticeNumbers = validation.bn();
                  noticeNumbers = sbx200hu.a(noticeNumbers, cmsSignature.SignaturePolicy[qualifierIndex].NoticeNumberCount);
                  for (
                     numberIndex = 0; 
                     numberIndex <= cmsSignature.SignaturePolicy[qualifierIndex].NoticeNumberCount - 1; 
                     ++ numberIndex)
                     {
                     noticeNumbers[numberIndex] = cmsSignature.SignaturePolicy[qualifierIndex][numberIndex];
                     }
                  validation.a(noticeNumbers);
                  validation.j(cmsSignature.SignaturePolicy[qualifierIndex].Organization);
                  validation.i(cmsSignature.SignaturePolicy[qualifierIndex].ExplicitText);
                  }
               }
            }
         // The first check that holds decides the level, so order matters. For example, if both
         // IsBaselineLTA and IsBaselineLT hold, level becomes 12, not 11. If no check holds, level
         // is 0.
         if (processor.IsBaselineLTA(false))
            {
            level = 12;
            }
         else if (processor.IsExtendedA(false))
            {
            level = 21;
            }
         else if (processor.IsBaselineLT(false))
            {
            level = 11;
            }
         else if (processor.IsExtendedXLType2(false))
            {
            level = 20;
            }
         else if (processor.IsExtendedXLType1(false))
            {
            level = 19;
            }
         else if (processor.IsXLType2(false))
            {
            level = 8;
            }
         else if (processor.IsXLType1(false))
            {
            level = 7;
            }
         else if (processor.IsExtendedXType2(false))
            {
            level = 18;
            }
         else if (processor.IsExtendedXType1(false))
            {
            level = 17;
            }
         else if (processor.IsXType2(false))
            {
            level = 6;
            }
         else if (processor.IsXType1(false))
            {
            level = 5;
            }
         else if (processor.IsExtendedC(false))
            {
            level = 16;
            }
         else if (processor.IsC(false))
            {
            level = 4;
            }
         else if (processor.IsBaselineT())
            {
            level = 10;
            }
         else if (processor.IsExtendedT())
            {
            level = 15;
            }
         else if (processor.IsT())
            {
            level = 3;
            }
         else if (processor.IsExtendedEPES())
            {
            level = 14;
            }
         else if (processor.IsEPES())
            {
            level = 2;
            }
         else if (processor.IsBaselineB())
            {
            level = 9;
            }
         else if (processor.IsExtendedBES())
            {
            level = 13;
            }
         else if (processor.IsBES())
            {
            level = 1;
            }
         else
            {
            level = 0;
            }
         // Both checks run by default. With an event owner, the flags are passed as arrays so the
         // handler can switch either one off, and the values read back after the event decide what
         // runs.
         validateSignature = true;
         validateChain = true;
         if (events != null)
            {
            validateSignatureFlag = sbx200hu.a(true);
            validateChainFlag = sbx200hu.a(true);
            events.FireSignatureFound(currentSignature.u(), currentSignature.v(), currentSignature.w(), signingCertificate != null, validateSignatureFlag, validateChainFlag);
            validateSignature = sbx200hu.a(validateSignatureFlag);
            validateChain = sbx200hu.a(validateChainFlag);
            }
         // Before the CMS signature is validated, the signature and its processor are passed to
         // a(0, ...) under fixed names.
         if (validateSignature)
            {
            a(0 , "CASiCVerifier.BeforeSignatureValidate.CMSSignature" , cmsSignature );
            a(0 , "CASiCVerifier.BeforeSignatureValidate.SignatureProcessor" , processor );
            // The CMS validity becomes the entry's result code, and the result is reported to the
            // handler before any chain work starts.
            cmsValidity = cmsSignature.Validate();
            signatureValidationResult = a(cmsValidity);
            if (events != null)
               {
               events.FireSignatureValidated(currentSignature.u(), currentSignature.v(), currentSignature.w(), signatureValidationResult);
               }
            if (validateChain)
               {
               // Chain options come from this verifier's settings: bx gives
               // ForceCompleteChainValidation and b1 gives IgnoreChainValidationErrors. b3 is the
               // revocation option, and any nonzero value turns checking on. b0 gives OfflineMode
               // and bw the grace period.
               processor.ForceCompleteChainValidation = bx();
               processor.IgnoreChainValidationErrors = b1();
               processor.PerformRevocationCheck = b3() != 0;
               processor.OfflineMode = b0();
               processor.GracePeriod = bw();
               // The validation moment is set only when validation.bb holds a non-empty date;
               // otherwise the processor keeps its own setting.
               if (!SBUtils.__Global.IsEmptyDateTime(validation.bb()))
                  {
                  processor.ValidationMoment = validation.bb();
                  }
               validation.bv();
               responses = new ArrayList();
               try
                  {
                  // Validation material from this signature's message is added to validation's
                  // stores (b2, b3, b4). The validator-prepared handler passes those stores to
                  // every chain validator the processor creates.
                  cmsSignature.GetSignedCMSMessage().ExtractAllValidationElements(validation.b2(), validation.b3(), responses);
                  for (
                     qualifierIndex = 0; 
                     qualifierIndex <= responses.Count - 1; 
                     ++ qualifierIndex)
                     {
                     validation.b4().Add(responses[qualifierIndex] as TElOCSPResponse);
                     }
                  }
               finally
                  {
                  released = responses;
                  sbx200hu.a(ref released);
                  responses = (ArrayList)released;
                  }
               processor.TrustedCertificates = validation.b0();
               // With these handlers attached, processor.Validate calls back into this class once
               // a validator is prepared and again when it finishes. The finished handler records
               // results only for the signer's own certificate.
               processor.OnCertValidatorPrepared += new TSBCAdESCertValidatorPreparedEvent(a);
               processor.OnCertValidatorFinished += new TSBCAdESCertValidatorFinishedEvent(a);
               a(0 , "CAdESVerifier.BeforeChainValidate.CMSSignature" , cmsSignature );
               a(0 , "CAdESVerifier.BeforeChainValidate.SignatureProcessor" , processor );
               processor.Validate();
               // The event gets the signer's subject (empty when no signer was found), the chain
               // result from validation.bd and details fixed at 0. The detailed value still
               // reaches the record through validation.be in bz.
               if (events != null)
                  {
                  if (signingCertificate != null)
                     {
                     subject = signingCertificate.bg();
                     }
                  else
                     {
                     subject = "";
                     }
                  events.FireChainValidated(subject, validation.bd(), 0);
                  }
               if (signingCertificate != null)
                  {
                  validation.a(signingCertificate.bj());
                  }
               // The record's si field receives validation.bg().g(), the same value that ba
               // returns.
               currentSignature.si = validation.bg().g();
               }
            }
         else if (signingCertificate == null)
            {
            signatureValidationResult = 3;
            }
         }
      finally
         {
         released = processor;
         sbx200hu.a(ref released);
         processor = (TElCAdESSignatureProcessor)released;
         }
      }

   /// <summary>
   /// Validates one XAdES signature entry. It prepares validation with the entry's XAdES processor
   /// and takes level from the XAdES form. The signer certificate comes from the first X509Data
   /// item in KeyInfo that yields a certificate. After the event, the result comes from the entry's
   /// own validity. That result can be lowered by a second check, and chain validation runs only
   /// when the result is 0.
   /// </summary>
   protected void a(TElASiCXAdESSignatureEntry entry)
      {
      signatureValidationResult = 1;
      validation.u();
      TElXMLKeyInfoX509Data keyData = default(TElXMLKeyInfoX509Data);
      TElX509Certificate certificate = default(TElX509Certificate);
      Boolean[] validateSignatureFlag = default(Boolean[]);
      Boolean[] validateChainFlag = default(Boolean[]);
      Int32 index = default(Int32);
      Boolean validateSignature = default(Boolean);
      Boolean validateChain = default(Boolean);
      Object released = signingCertificate;
      sbx200hu.a(ref released);
      signingCertificate = (sbx200v)released;
      validation.a(entry.XAdESProcessor);
      validation.v();
      validation.bv();
      // The XAdES form is translated by sbx200h7.a into the same numeric level scale that the
      // CAdES path uses.
      level = sbx200h7.a(validation.ad().XAdESForm);
      a(0 , "CASiCVerifier.BeforeValidateSignature.XMLVerifier" , entry.Verifier );
      a(0 , "CASiCVerifier.BeforeValidateSignature.XAdESVerifier" , entry.XAdESProcessor );
      // Only X509Data items are inspected, and the loop stops at the first one that yields a
      // certificate. keyData therefore names the item that supplied the signer whenever
      // signingCertificate is set.
      keyData = null;
      for (
         index = 0; 
         index <= entry.Verifier.Signature.KeyInfo.Count - 1; 
         ++ index)
         {
         if (entry.Verifier.Signature.KeyInfo[index] is TElXMLKeyInfoX509Data)
            {
            keyData = entry.Verifier.Signature.KeyInfo[index] as TElXMLKeyInfoX509Data;
            certificate = null;
            // A directly attached certificate wins. Otherwise a non-empty storage is used: if it
            // has chains, the certificate at the index returned by get_Chains(0) is taken, and if
            // not, its first certificate.
            if (keyData.Certificate != null)
               {
               certificate = keyData.Certificate;
               }
            else if (keyData.CertStorage != null && keyData.CertStorage.Count > 0)
               {
               if (keyData.CertStorage.ChainCount > 0)
                  {
                  certificate = keyData.CertStorage[keyData.CertStorage.get_Chains(0)];
                  }
               else
                  {
                  certificate = keyData.CertStorage[0];
                  }
               }
            if (certificate != null)
               {
               signingCertificate = new sbx200v();
               certificate.Clone(signingCertificate.bj(), true);
               break;
               }
            }
         }
      validateSignature = true;
      validateChain = true;
      if (events != null)
         {
         validateSignatureFlag = sbx200hu.a(true);
         validateChainFlag = sbx200hu.a(true);
         events.FireSignatureFound(currentSignature.u(), currentSignature.v(), currentSignature.w(), signingCertificate != null, validateSignatureFlag, validateChainFlag);
         validateSignature = sbx200hu.a(validateSignatureFlag);
         validateChain = sbx200hu.a(validateChainFlag);
         }
      // When the handler declines signature validation, the method returns at once with 3 (no
      // signer found) or 1. The chain check is skipped and the record's j, k, l and si fields are
      // not set here.
      if (!validateSignature)
         {
         if (signingCertificate == null)
            {
            signatureValidationResult = 3;
            }
         else
            {
            signatureValidationResult = 1;
            }
         return;
         }
      // The entry's Validity comes from the XAdES verification already done by the container, and
      // it is mapped with the ASiC table above.
      signatureValidationResult = a(entry.Validity);
      if (validation.ad() != null)
         {
         a(0 , "ASiCVerifier.AfterPrepareVerifier.XAdESVerifier" , validation.ad() );
         // When validation.au() holds, a signature that is valid so far is checked again through
         // validation.a(false, false). A false return lowers the result to 2, so the handler sees
         // the lowered value.
         if (signatureValidationResult == 0 && validation.au())
            {
            validation.v();
            if (!validation.a(false, false))
               {
               signatureValidationResult = 2;
               }
            }
         }
      if (events != null)
         {
         events.FireSignatureValidated(currentSignature.u(), currentSignature.v(), currentSignature.w(), signatureValidationResult);
         }
      // Chain results are gathered only for a valid signature. When au() holds, the helper's own
      // check runs with the chain flag from the event. Otherwise the chain is validated from the
      // signer certificate, using the certificates of the KeyInfo storage that supplied it when
      // there is one.
      if (signatureValidationResult == 0)
         {
         if (validation.au())
            {
            a(0 , "ASiCVerifier.BeforeVerifyXAdES.XAdESVerifier" , validation.ad() );
            validation.bv();
            validation.a(validateChain, true);
            }
         else if (validateChain && signingCertificate != null)
            {
            validation.bv();
            if (keyData != null)
               {
               validation.a(signingCertificate.bj(), keyData.CertStorage);
               }
            else
               {
               validation.a(signingCertificate.bj(), (TElCustomCertStorage)null);
               }
            }
         // The chain result, details and log are copied into the record here, because this path
         // does not use the validator-finished handler.
         currentSignature.j = validation.bd();
         currentSignature.k = validation.be();
         currentSignature.l = validation.bf();
         // Reached only with result 0; the signer is recorded when one was found.
         if (signingCertificate != null)
            {
            validation.a(signingCertificate.bj());
            }
         currentSignature.si = validation.bg().g();
         }
      }

   /// <summary>
   /// Appends every string of source to target in order, duplicates included. bz uses it to collect
   /// the file names each signature covers.
   /// </summary>
   protected void a(TElStringList source, TElStringList target)
      {
      Int32 index = default(Int32);
      for (
         index = 0; 
         index <= source.Count - 1; 
         ++ index)
         {
         target.Add(source[index]);
         }
      }

   /// <summary>
   /// Runs when the CAdES processor has prepared a chain validator. The validator gets the same
   /// configuration the timestamp path uses: the revocation, offline, error and grace-period
   /// settings plus validation's certificate, CRL, OCSP and blocked stores. It is then registered
   /// with validation.b5.
   /// </summary>
   protected void a(Object sender, ref TElX509CertificateValidator validator, TElX509Certificate certificate)
      {
      sbx200h2.a(validator, b3(), b0(), b1(), bw(), validation.b0(), validation.b2(), validation.b3(), validation.b4(), validation.b1());
      validation.b5().a(validator);
      }

   /// <summary>
   /// Records the chain result and log only for the signer's own certificate; results for
   /// intermediate certificates are ignored. Nothing is recorded when no signer certificate was
   /// found.
   /// </summary>
   protected void a(Object sender, TElX509CertificateValidator validator, TElX509Certificate certificate, TSBCertificateValidity validity, Int32 reason)
      {
      if (signingCertificate != null && certificate.SameCertificate(signingCertificate.bj()))
         {
         // The validator's log is appended to the text already held by validation.bf rather than
         // replacing it, so several runs for the same signer accumulate.
         validation.e(validation.bf() + validator.InternalLogger.Log.Text);
         validation.c(sbx200h2.a(validity));
         validation.d(sbx200h2.q(reason));
         validation.b5().b(validator);
         }
      }

   /// <summary>
   /// Decides how each zip entry is extracted during bz's extraction loop. extract starts true, so
   /// entries outside that loop, or with no event owner, go to the default target that
   /// container.Extract is given. With an owner, the FileExtractionStart event can redirect the
   /// entry.
   /// </summary>
   protected void a(Object sender, TElZipArchiveDirectoryEntry entry, ref Boolean extract)
      {
      extract = true;
      if (extractionInactive)
         {
         return;
         }
      if (events != null)
         {
         String path = default(String);
         // The event gets the current extraction path in a holder array. A non-empty path written
         // back by the handler becomes the entry's extraction path.
         String[] pathHolder = sbx200hu.o(entry.ExtractionPath);
         extractToMemory = false;
         events.FireFileExtractionStart(entry.FileName, (Int64)entry.FileSize, sbx200hu.b(entry.FileDateModified), pathHolder);
         path = sbx200hu.a(pathHolder);
         if (!SBStrUtils.__Global.StringIsEmpty(path))
            {
            entry.ExtractionPath = path;
            }
         else if (inputStream != null)
            {
            entry.ExtractionStream = inputStream;
            }
         else if (extractToMemory)
            {
            System.IO.Stream memory = new MemoryStream();
            entry.ExtractionStream = memory;
            }
         else
            {
            extract = false;
            }
         }
      }

   /// <summary>
   /// Clears signedData before each entry, then fills it from the memory stream when memory
   /// extraction was chosen. The stream is released afterwards, except a stream the caller gave
   /// as input.
   /// </summary>
   protected void a(Object sender, TElZipArchiveDirectoryEntry entry)
      {
      signedData = sbx200hu.a(signedData, 0);
      System.IO.Stream stream = default(System.IO.Stream);
      if (!extractionInactive && entry.ExtractionStream is System.IO.Stream)
         {
         try
            {
            stream = entry.ExtractionStream;
            if (extractToMemory)
               {
               // signedData is sized to the whole stream and filled by a single Read from position
               // 0. For a 1,000-byte entry, that is a 1,000-byte array and one Read of up to 1,000
               // bytes.
               signedData = sbx200hu.a(signedData, (Int32)stream.Length);
               stream.Position = 0L;
               stream.Read(signedData , 0 , signedData != null ? ((Array)signedData).Length : 0 );
               }
            }
         finally
            {
            if (stream != inputStream)
               {
               Object released = stream;
               sbx200hu.a(ref released);
               stream = (System.IO.Stream)released;
               }
            }
         }
      }

   /// <summary>
   /// Forwarders that the constructor registers with validation. Each one passes its arguments to
   /// the matching Fire method of the owner and does nothing when there is no sbx200ag owner. This
   /// one reports a chain result.
   /// </summary>
   protected void a(String subject, Int32 result, Int32 details)
      {
      if (events != null)
         {
         events.FireChainValidated(subject, result, details);
         }
      }

   /// <summary>
   /// Forwards a timestamp-found notice. The flag arrays let the owner's handler switch off
   /// timestamp signature or chain validation.
   /// </summary>
   protected void a(String issuerRdn, byte[] serialNumber, byte[] subjectKeyId, Boolean certificateFound, Boolean[] validateSignature, Boolean[] validateChain)
      {
      if (events != null)
         {
         events.FireTimestampFound(issuerRdn, serialNumber, subjectKeyId, certificateFound, validateSignature, validateChain);
         }
      }

   /// <summary>
   /// Forwards the outcome of a timestamp check, with its time as text and its signature and chain
   /// result codes.
   /// </summary>
   protected void a(String issuerRdn, byte[] serialNumber, byte[] subjectKeyId, String time, Int32 validationResult, Int32 chainResult, Int32 chainDetails)
      {
      if (events != null)
         {
         events.FireTimestampValidated(issuerRdn, serialNumber, subjectKeyId, time, validationResult, chainResult, chainDetails);
         }
      }

   /// <summary>
   /// The Store forwarders pass encoded data and a location holder array, and the Retrieve
   /// forwarders below pass only a location; both go straight to the owner.
   /// </summary>
   protected void a(byte[] data, String[] location)
      {
      if (events != null)
         {
         events.FireStoreCertificate(data, location);
         }
      }

   protected void b(byte[] data, String[] location)
      {
      if (events != null)
         {
         events.FireStoreCRL(data, location);
         }
      }

   protected void c(byte[] data, String[] location)
      {
      if (events != null)
         {
         events.FireStoreOCSPResponse(data, location);
         }
      }

   protected void a(String location)
      {
      if (events != null)
         {
         events.FireRetrieveCertificate(location);
         }
      }

   protected void b(String location)
      {
      if (events != null)
         {
         events.FireRetrieveCRL(location);
         }
      }

   protected void c(String location)
      {
      if (events != null)
         {
         events.FireRetrieveOCSPResponse(location);
         }
      }

   /// <summary>
   /// The file name and the stream are mutually exclusive inputs: bz rejects a call where both are
   /// set or neither is.
   /// </summary>
   public String c()
      {
      return containerFileName;
      }
   public void d(String value)
      {
      containerFileName = value;
      }
   public System.IO.Stream d()
      {
      return containerStream;
      }
   public void a(System.IO.Stream value)
      {
      containerStream = value;
      }
   public System.IO.Stream e()
      {
      return inputStream;
      }
   public void b(System.IO.Stream value)
      {
      inputStream = value;
      }
   public String g()
      {
      return outputDirectory;
      }
   public void e(String value)
      {
      outputDirectory = value;
      }
   public byte[] i()
      {
      return signature;
      }
   public void a(byte[] value)
      {
      signature = sbx200hu.a(value);
      }
   /// <summary>
   /// Holds data only when the last extracted entry went to memory; otherwise it is empty.
   /// </summary>
   public byte[] m()
      {
      return signedData;
      }
   public String n()
      {
      return tempPath;
      }
   public void f(String value)
      {
      tempPath = value;
      }
   /// <summary>
   /// Translates the internal mode to the public value. Because the constants equal the public
   /// numbers, o returns what a(Int32) was given, for example 2 for ModeExtractSigned.
   /// </summary>
   public Int32 o()
      {
      Int32 mode = default(Int32);
      switch (extractionMode)
         {
         case ModeExtractAll:
            {
            mode = 1;
            break;
            }
         case ModeExtractSigned:
            {
            mode = 2;
            break;
            }
         case ModeExtractValid:
            {
            mode = 3;
            break;
            }
         default:
            {
            mode = 0;
            break;
            }
         }
      return mode;
      }
   /// <summary>
   /// Accepts only 0 to 3. Any other value, for example 4, goes to sbx200hu.b with an error code
   /// and message and does not change extractionMode.
   /// </summary>
   public void a([sbx200ht("ASiCExtractionMode")] Int32 mode)
      {
      switch (mode)
         {
         case 1:
            {
            extractionMode = ModeExtractAll;
            break;
            }
         case 2:
            {
            extractionMode = ModeExtractSigned;
            break;
            }
         case 3:
            {
            extractionMode = ModeExtractValid;
            break;
            }
         case 0:
            {
            extractionMode = ModeNone;
            break;
            }
         default:
            {
            sbx200hu.b(16777220, "Unsupported extraction mode");
            break;
            }
         }
      }
   /// <summary>
   /// Reflects the last CAdES or XAdES entry bz processed, not all signatures together.
   /// Per-signature details live in the records returned by s.
   /// </summary>
   public Int32 p()
      {
      return level;
      }
   public String q()
      {
      return digestAlgorithm;
      }
   public String r()
      {
      return contentType;
      }
   public sbx200aj s()
      {
      return signatures;
      }
   public sbx200ai t()
      {
      return currentSignature;
      }
   /// <summary>
   /// Result of the last entry or timestamp validated. Each record's sh field keeps its own result.
   /// </summary>
   public Int32 u()
      {
      return signatureValidationResult;
      }
   public sbx200v v()
      {
      return signingCertificate;
      }
   /// <summary>
   /// True only if bz found every validated signature and timestamp valid, the final result was 0
   /// and no exception was caught.
   /// </summary>
   public Boolean w()
      {
      return verificationSucceeded;
      }
   /// <summary>
   /// From here on, most accessors keep no state of their own: they read and write settings and
   /// results held by validation.
   /// </summary>
   public String x()
      {
      return validation.ba();
      }
   public void g(String value)
      {
      validation.d(value);
      }
   public Boolean aa()
      {
      return validation.cd();
      }
   public void a(Boolean value)
      {
      validation.f(value);
      }
   public Int32 ab()
      {
      return validation.cb();
      }
   public void b(Int32 value)
      {
      validation.h(value);
      }
   public Boolean ad()
      {
      return validation.bc();
      }
   public void b(Boolean value)
      {
      validation.e(value);
      }
   public Int32 ag()
      {
      return validation.cc();
      }
   public void c([sbx200ht("RevocationCheckOption")] Int32 value)
      {
      validation.i(value);
      }
   public Boolean an()
      {
      return validation.ce();
      }
   public void c(Boolean value)
      {
      validation.g(value);
      }
   public Boolean ao()
      {
      return extractToMemory;
      }
   public void d(Boolean value)
      {
      extractToMemory = value;
      }
   public sbx200t ap()
      {
      return validation.b6();
      }
   public void a(sbx200t value)
      {
      validation.f(value);
      }
   public sbx200t aq()
      {
      return validation.b8();
      }
   public void b(sbx200t value)
      {
      validation.h(value);
      }
   public sbx200t @as()
      {
      return validation.b7();
      }
   public void c(sbx200t value)
      {
      validation.g(value);
      }
   public sbx200ab at()
      {
      return validation.b9();
      }
   public void a(sbx200ab value)
      {
      ((sbx200h5)validation).b(value);
      }
   public sbx200ac au()
      {
      return validation.ca();
      }
   public void a(sbx200ac value)
      {
      ((sbx200h5)validation).b(value);
      }
   public String av()
      {
      return validation.a7();
      }
   public String ay()
      {
      return validation.a6();
      }
   public String a6()
      {
      return validation.bf();
      }
   public Int32 a7()
      {
      return validation.bd();
      }
   public Int32 a8()
      {
      return validation.be();
      }
   /// <summary>
   /// Same value that each entry writes into its record's si field, taken from validation.bg().
   /// </summary>
   public Int32 ba()
      {
      return validation.bg().g();
      }
   public sbx200t bb()
      {
      return validation.an();
      }
   public sbx200ab bc()
      {
      return validation.ao();
      }
   public sbx200ac bd()
      {
      return validation.ap();
      }
   public sbx200v be()
      {
      return validation.aq();
      }
   public Boolean bf()
      {
      return validation.at();
      }
   public sbx200ak bg()
      {
      return validation.@as();
      }
   public String bh()
      {
      return validation.bh();
      }
   public String bi()
      {
      return validation.bi();
      }
   /// <summary>
   /// Converts the bytes from validation.bj to text with sbx200hu.a over their full length. A null
   /// array is passed with length 0.
   /// </summary>
   public String bj()
      {
      byte[] data = validation.bj();
      String text = sbx200hu.a(data, 0, data != null ? ((Array)data).Length : 0);
      return text;
      }
   public String bk()
      {
      return validation.bk();
      }
   public String bl()
      {
      return validation.bl();
      }
   public String bm()
      {
      return validation.bm();
      }
   public String bn()
      {
      return validation.bo();
      }
   public sbx200ae bo()
      {
      return validation.cg();
      }
   public sbx200af bp()
      {
      return validation.ch();
      }
   public sbx200t bq()
      {
      return validation.bs();
      }
   public void d(sbx200t value)
      {
      validation.b(value);
      }
   public sbx200t br()
      {
      return validation.bt();
      }
   public String bs()
      {
      return productionPlace;
      }
   public void h(String value)
      {
      productionPlace = value;
      }
   /// <summary>
   /// Answers settings requested by name and passes every name not handled here to base.a7.
   /// Booleans are turned into text by ai, integers by f and strings by bl. PolicyUNNumbers is
   /// built from validation.bn.
   /// </summary>
   protected override String a7(String name)
      {
      String value;
      if (SBStrUtils.__Global.StringEquals(name, "ProductionPlace", true))
         {
         value = bl(bt());
         }
      else if (SBStrUtils.__Global.StringEquals(name, "PolicyUNOrganization", true))
         {
         value = bl(bu());
         }
      else if (SBStrUtils.__Global.StringEquals(name, "PolicyUNNumbers", true))
         {
         value = a(validation.bn());
         }
      else if (SBStrUtils.__Global.StringEquals(name, "PolicyExplicitText", true))
         {
         value = bl(bv());
         }
      else if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
         {
         value = bl(by());
         }
      else if (SBStrUtils.__Global.StringEquals(name, "GracePeriod", true))
         {
         value = f(bw());
         }
      else if (SBStrUtils.__Global.StringEquals(name, "ForceCompleteChainValidation", true))
         {
         value = ai(bx());
         }
      else if (SBStrUtils.__Global.StringEquals(name, "IgnoreChainValidationErrors", true))
         {
         value = ai(b1());
         }
      else if (SBStrUtils.__Global.StringEquals(name, "ExtractToMemory", true))
         {
         value = ai(b2());
         }
      else if (SBStrUtils.__Global.StringEquals(name, "UseDefaultTSLs", true))
         {
         value = ai(validation.bg().i());
         }
      else if (SBStrUtils.__Global.StringEquals(name, "CustomTSLs", true))
         {
         value = bl(validation.bg().m());
         }
      else if (sbx200ig.a(name))
         {
         value = validation.bg().b(name);
         }
      else if (SBStrUtils.__Global.StringEquals(name, "TLSClientAuthRequested", true))
         {
         value = ai(validation.bu().bh());
         }
      else if (SBStrUtils.__Global.StringEquals(name, "TLSValidationLog", true))
         {
         value = bl(validation.bu().bk());
         }
      else if (SBStrUtils.__Global.StringEquals(name, "TLSChainValidationResult", true))
         {
         value = f(validation.bu().bl());
         }
      else if (SBStrUtils.__Global.StringEquals(name, "TLSChainValidationDetails", true))
         {
         value = f(validation.bu().bm());
         }
      else
         {
         value = base.a7(name);
         }
      return value;
      }
   /// <summary>
   /// Stores settings given by name and passes unknown names to base.a8. The value handed to the
   /// parser along with the text is 0 for GracePeriod, the current value for the three verifier
   /// flags and true for UseDefaultTSLs.
   /// </summary>
   protected override void a8(String name, String value)
      {
      if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
         {
         i(bm(value));
         }
      else if (SBStrUtils.__Global.StringEquals(name, "GracePeriod", true))
         {
         d((Int32)a(value, 0L));
         }
      else if (SBStrUtils.__Global.StringEquals(name, "ForceCompleteChainValidation", true))
         {
         e(b(value, bx()));
         }
      else if (SBStrUtils.__Global.StringEquals(name, "IgnoreChainValidationErrors", true))
         {
         f(b(value, b1()));
         }
      else if (SBStrUtils.__Global.StringEquals(name, "ExtractToMemory", true))
         {
         g(b(value, b2()));
         }
      else if (SBStrUtils.__Global.StringEquals(name, "UseDefaultTSLs", true))
         {
         validation.bg().a(b(value, true));
         }
      else if (SBStrUtils.__Global.StringEquals(name, "CustomTSLs", true))
         {
         validation.bg().c(bm(value));
         }
      else
         {
         base.a8(name, value);
         }
      }
   /// <summary>
   /// Thin wrappers used by a7 and a8 to reach the public settings. bt reads validation.bh through
   /// bh, bu reads validation.bo through bn, and bv reads validation.bm.
   /// </summary>
   protected String bt()
      {
      return bh();
      }
   protected String bu()
      {
      return bn();
      }
   protected String bv()
      {
      return bm();
      }
   protected Int32 bw()
      {
      return ab();
      }
   protected void d(Int32 value)
      {
      b(value);
      }
   protected Boolean bx()
      {
      return ad();
      }
   protected void e(Boolean value)
      {
      b(value);
      }
   protected String by()
      {
      return n();
      }
   protected void i(String value)
      {
      f(value);
      }
   /// <summary>
   /// Sets defaults: no input, extraction off and inactive, level 0, digest algorithm "Unknown",
   /// result 1 and verification not succeeded. It then creates the validation helper and connects
   /// its callbacks to this class.
   /// </summary>
   public sbx200ah(Object owner, Object parameter) : base(owner, parameter)
      {
      if (owner is sbx200ag)
         {
         events = (sbx200ag)owner;
         }
      containerFileName = "";
      containerStream = null;
      extractionMode = ModeNone;
      extractionInactive = true;
      knownCertificates = new TElMemoryCertStorage();
      knownCrls = new TElMemoryCRLStorage();
      knownOcspResponses = new TElOCSPResponseStorage();
      level = 0;
      digestAlgorithm = "Unknown";
      contentType = "";
      signatures = new sbx200aj();
      currentSignature = null;
      signatureValidationResult = 1;
      verificationSucceeded = false;
      signingCertificate = null;
      tempPath = "";
      outputDirectory = "";
      productionPlace = "";
      validation = new sbx200ie();
      // Registers nine delegates with validation, pointing at this class's chain, timestamp, store
      // and retrieve forwarders. Without them, events raised inside validation would not reach the
      // owner.
      validation.a(new sbx200ih(a));
      validation.a(new sbx200ii(a));
      validation.a(new sbx200ij(a));
      validation.a(new sbx200h9(a));
      validation.a(new sbx200ia(b));
      validation.a(new sbx200ib(c));
      validation.a(new sbx200ik(a));
      validation.a(new sbx200il(b));
      validation.a(new sbx200im(c));
      sbx200id.a().h();
      }
   /// <summary>
   /// Releases the signature list, the three known stores, the last signer copy and validation,
   /// then calls base.a9.
   /// </summary>
   public override void a9()
      {
      Object released = signatures;
      sbx200hu.a(ref released);
      signatures = (sbx200aj)released;
      released = knownCertificates;
      sbx200hu.a(ref released);
      knownCertificates = (TElMemoryCertStorage)released;
      released = knownCrls;
      sbx200hu.a(ref released);
      knownCrls = (TElMemoryCRLStorage)released;
      released = knownOcspResponses;
      sbx200hu.a(ref released);
      knownOcspResponses = (TElOCSPResponseStorage)released;
      released = signingCertificate;
      sbx200hu.a(ref released);
      signingCertificate = (sbx200v)released;
      released = validation;
      sbx200hu.a(ref released);
      validation = (sbx200ie)released;
      base.a9();
      }
   [sbx200hr("Verify")]
   public void bz()
      {
      // Verify. It checks the inputs and opens the container, builds the signature records,
      // validates every signature in container order, optionally extracts files, and always closes
      // and releases the container. Errors inside the main block are caught, clear
      // verificationSucceeded and go to sbx200h1.a.
      Int32 index = default(Int32);
      Int32 entryIndex = default(Int32);
      Int32 signatureIndex = default(Int32);
      sbx200ai info = default(sbx200ai);
      TElASiCContainer container = default(TElASiCContainer);
      String signedEntryName = default(String);
      TElASiCSignature asicSignature = default(TElASiCSignature);
      TElASiCCAdESSignature cadesSignature = default(TElASiCCAdESSignature);
      TElASiCXAdESSignature xadesSignature = default(TElASiCXAdESSignature);
      TElASiCTimestamp timestamp = default(TElASiCTimestamp);
      TSBASiCSignatureValidity timestampValidity = default(TSBASiCSignatureValidity);
      TElZipArchiveDirectoryEntry zipEntry = default(TElZipArchiveDirectoryEntry);
      TElStringList signedFiles = default(TElStringList);
      TElStringList validFiles = default(TElStringList);
      TElX509Certificate tsaCertificate = default(TElX509Certificate);
      Boolean validateSignature = default(Boolean);
      Boolean validateChain = default(Boolean);
      Boolean[] validateSignatureFlag = default(Boolean[]);
      Boolean[] validateChainFlag = default(Boolean[]);
      TElX509CertificateValidator validator = default(TElX509CertificateValidator);
      TSBCertificateValidity certificateValidity = default(TSBCertificateValidity);
      Int32 validityReason = 0;
      Object released;
      // Input checks run before anything is opened. Exactly one of file name and stream must be
      // set, and a given file name must name an existing file; each case that fails goes to
      // sbx200hu.b with an error code and message.
      if (SBStrUtils.__Global.StringIsEmpty(containerFileName) && containerStream == null)
         {
         sbx200hu.b(1048578, "Neither input filename nor an input stream have been provided");
         }
      if (!SBStrUtils.__Global.StringIsEmpty(containerFileName) && containerStream != null)
         {
         sbx200hu.b(1048578, "Either input filename or input stream should be specified, but not both");
         }
      if (!SBStrUtils.__Global.StringIsEmpty(containerFileName) && !File.Exists(containerFileName))
         {
         sbx200hu.b(16777221, "The input file does not exist");
         }
      // verificationSucceeded starts true and is cleared by any nonzero entry result, a nonzero
      // final result or a caught exception.
      verificationSucceeded = true;
      container = b();
      signedFiles = new TElStringList();
      validFiles = new TElStringList();
      try
         {
         try
            {
            a(0 , "CASiCVerifier.BeforeOpenContainer.ASiCContainer" , container );
            if (SBStrUtils.__Global.StringIsEmpty(containerFileName))
               {
               container.Open(containerStream);
               }
            else
               {
               container.Open(containerFileName, true);
               }
            // Only an ASiC-S container with a signature names a single signed entry. That name is
            // given to every record, and it is empty for other forms.
            if (container.SignatureForm == TSBASiCSignatureForm.aasfASiCSWithSignature)
               {
               signedEntryName = container.ASiCSSignedEntry().FileName;
               }
            else
               {
               signedEntryName = "";
               }
            // First pass: one record per CAdES or XAdES entry and one per timestamp, appended in
            // container order.
            currentSignature = null;
            signatures.Clear();
            for (
               index = 0; 
               index <= container.ASiCSignatureCount - 1; 
               ++ index)
               {
               asicSignature = container.get_ASiCSignatures(index);
               if (asicSignature is TElASiCCAdESSignature)
                  {
                  cadesSignature = asicSignature as TElASiCCAdESSignature;
                  for (
                     entryIndex = 0; 
                     entryIndex <= cadesSignature.SignatureEntryCount - 1; 
                     ++ entryIndex)
                     {
                     info = new sbx200ai();
                     // If filling a record fails, the record is released and the exception
                     // rethrown, so the outer catch marks the verification as failed.
                     try
                        {
                        info.a(cadesSignature, cadesSignature[entryIndex], signedEntryName);
                        }
                     catch (Exception)
                        {
                        released = info;
                        sbx200hu.a(ref released);
                        info = (sbx200ai)released;
                        throw;
                        }
                     signatures.e(info);
                     }
                  }
               else if (asicSignature is TElASiCXAdESSignature)
                  {
                  xadesSignature = asicSignature as TElASiCXAdESSignature;
                  for (
                     entryIndex = 0; 
                     entryIndex <= xadesSignature.SignatureEntryCount - 1; 
                     ++ entryIndex)
                     {
                     info = new sbx200ai();
                     try
                        {
                        info.a(xadesSignature, xadesSignature[entryIndex], signedEntryName);
                        }
                     catch (Exception)
                        {
                        released = info;
                        sbx200hu.a(ref released);
                        info = (sbx200ai)released;
                        throw;
                        }
                     signatures.e(info);
                     }
                  }
               else if (asicSignature is TElASiCTimestamp)
                  {
                  timestamp = asicSignature as TElASiCTimestamp;
                  info = new sbx200ai();
                  try
                     {
                     info.a(timestamp, signedEntryName);
                     }
                  catch (Exception)
                     {
                     released = info;
                     sbx200hu.a(ref released);
                     info = (sbx200ai)released;
                     throw;
                     }
                  signatures.e(info);
                  }
               }
            // Second pass: the walk must follow the first pass's order and counts exactly, because
            // signatureIndex is advanced once per entry or timestamp to pick the matching record.
            // For example, a CAdES signature with two entries followed by a timestamp uses indexes
            // 0, 1 and 2.
            signatureIndex = -1;
            for (
               index = 0; 
               index <= container.ASiCSignatureCount - 1; 
               ++ index)
               {
               asicSignature = container.get_ASiCSignatures(index);
               if (asicSignature is TElASiCCAdESSignature)
                  {
                  cadesSignature = asicSignature as TElASiCCAdESSignature;
                  // An exception from container.Validate is caught and ignored, and the entries
                  // are still processed one by one below.
                  try
                     {
                     container.Validate(cadesSignature);
                     }
                  catch (Exception)
                     {
                     }
                  // The known stores are refreshed from this signature's CMS message before its
                  // entries, so the signer lookup uses this message's certificates.
                  a(cadesSignature.CMSMessage);
                  for (
                     entryIndex = 0; 
                     entryIndex <= cadesSignature.SignatureEntryCount - 1; 
                     ++ entryIndex)
                     {
                     signatureIndex ++;
                     currentSignature = signatures.a(signatureIndex);
                     a(cadesSignature[entryIndex]);
                     // After each entry, its result, chain result and details are copied into the
                     // record. The file names it covers go to signedFiles, and to validFiles only
                     // when the result is 0.
                     currentSignature.sh = signatureValidationResult;
                     if (currentSignature.sh != 0)
                        {
                        verificationSucceeded = false;
                        }
                     currentSignature.j = validation.bd();
                     currentSignature.k = validation.be();
                     a(currentSignature.sd, signedFiles);
                     if (currentSignature.sh == 0)
                        {
                        a(currentSignature.sd, validFiles);
                        }
                     }
                  }
               else if (asicSignature is TElASiCXAdESSignature)
                  {
                  xadesSignature = asicSignature as TElASiCXAdESSignature;
                  // XAdES signatures skip the CMS store refresh, because
                  // a(TElASiCXAdESSignatureEntry) finds the signer from KeyInfo instead.
                  try
                     {
                     container.Validate(xadesSignature);
                     }
                  catch (Exception)
                     {
                     }
                  for (
                     entryIndex = 0; 
                     entryIndex <= xadesSignature.SignatureEntryCount - 1; 
                     ++ entryIndex)
                     {
                     signatureIndex ++;
                     currentSignature = signatures.a(signatureIndex);
                     a(xadesSignature[entryIndex]);
                     currentSignature.sh = signatureValidationResult;
                     if (currentSignature.sh != 0)
                        {
                        verificationSucceeded = false;
                        }
                     currentSignature.j = validation.bd();
                     currentSignature.k = validation.be();
                     a(currentSignature.sd, signedFiles);
                     if (currentSignature.sh == 0)
                        {
                        a(currentSignature.sd, validFiles);
                        }
                     }
                  }
               else if (asicSignature is TElASiCTimestamp)
                  {
                  // Timestamps are handled inline. The state is reset and the previous signer copy
                  // released, then the TSA certificate from the timestamp info is cloned when
                  // there is one.
                  signatureValidationResult = 1;
                  validation.s();
                  validation.bg().c();
                  released = signingCertificate;
                  sbx200hu.a(ref released);
                  signingCertificate = (sbx200v)released;
                  signatureIndex ++;
                  currentSignature = signatures.a(signatureIndex);
                  timestamp = asicSignature as TElASiCTimestamp;
                  tsaCertificate = a(timestamp.TSPInfo);
                  if (tsaCertificate != null)
                     {
                     signingCertificate = new sbx200v();
                     tsaCertificate.Clone(signingCertificate.bj(), true);
                     }
                  validateSignature = true;
                  validateChain = true;
                  if (events != null)
                     {
                     validateSignatureFlag = sbx200hu.a(true);
                     validateChainFlag = sbx200hu.a(true);
                     events.FireSignatureFound(timestamp.TSPInfo.GetSignerIssuerRDN(), timestamp.TSPInfo.GetSignerSerialNumber(), timestamp.TSPInfo.GetSignerSubjectKeyIdentifier(), signingCertificate != null, validateSignatureFlag, validateChainFlag);
                     validateSignature = sbx200hu.a(validateSignatureFlag);
                     validateChain = sbx200hu.a(validateChainFlag);
                     }
                  // If the handler declines signature validation, the result stays 1, which still
                  // counts as a failure. An exception from container.Validate gives 4.
                  if (validateSignature)
                     {
                     try
                        {
                        timestampValidity = container.Validate(timestamp);
                        signatureValidationResult = a(timestampValidity);
                        }
                     catch (Exception)
                        {
                        signatureValidationResult = 4;
                        }
                     }
                  // The timestamp's chain check runs even when the signature check was declined.
                  // It uses a validator configured the same way as in the prepared handler, plus
                  // the timestamp's own certificates and the blocked certificates.
                  if (validateChain)
                     {
                     validator = new TElX509CertificateValidator();
                     try
                        {
                        validation.bv();
                        sbx200h2.a(validator, b3(), b0(), b1(), bw(), validation.b0(), validation.b2(), validation.b3(), validation.b4(), validation.b1());
                        validation.b5().a(validator);
                        validator.AddKnownCertificates(timestamp.TSPInfo.Certificates);
                        validator.AddBlockedCertificates(validation.b1());
                        a(0 , "ASiCVerifier.BeforeValidateTimestamp.Validator" , validator );
                        if (signingCertificate != null)
                           {
                           // The chain is validated as of the time stated in the timestamp.
                           validator.Validate(signingCertificate.bj(), null, false, timestamp.TSPInfo.Time, ref certificateValidity, ref validityReason);
                           }
                        else if (validation.b8() != null)
                           {
                           tsaCertificate = timestamp.TSPInfo.GetSignerCertificate(validation.b2());
                           if (tsaCertificate != null)
                              {
                              validator.Validate(tsaCertificate, null, false, timestamp.TSPInfo.Time, ref certificateValidity, ref validityReason);
                              }
                           }
                        validation.c(sbx200h2.a(certificateValidity));
                        validation.d(sbx200h2.q(validityReason));
                        validation.e(validator.InternalLogger.Log.Text);
                        }
                     finally
                        {
                        // The validator is removed from validation.b5 and released even if
                        // validation throws.
                        validation.b5().b(validator);
                        released = validator;
                        sbx200hu.a(ref released);
                        validator = (TElX509CertificateValidator)released;
                        }
                     if (signingCertificate != null)
                        {
                        validation.a(signingCertificate.bj());
                        }
                     }
                  currentSignature.sh = signatureValidationResult;
                  if (currentSignature.sh != 0)
                     {
                     verificationSucceeded = false;
                     }
                  currentSignature.j = validation.bd();
                  currentSignature.k = validation.be();
                  currentSignature.l = validation.bf();
                  currentSignature.si = validation.bg().g();
                  if (events != null)
                     {
                     events.FireTimestampValidated(timestamp.TSPInfo.GetSignerIssuerRDN(), timestamp.TSPInfo.GetSignerSerialNumber(), timestamp.TSPInfo.GetSignerSubjectKeyIdentifier(), sbx200hu.b(timestamp.TSPInfo.Time), signatureValidationResult, validation.bd(), validation.be());
                     }
                  }
               }
            // This checks the last processed result, not all of them. With no signatures at all,
            // the result keeps its previous value, which is 1 on the first call, so verification
            // reports failure.
            if (signatureValidationResult != 0)
               {
               verificationSucceeded = false;
               }
            // Extraction runs only after every signature has been processed, so signedFiles and
            // validFiles are complete when membership is checked.
            if (extractionMode != ModeNone)
               {
               extractionInactive = false;
               try
                  {
                  for (
                     index = 0; 
                     index <= container.Directory.EntriesCount - 1; 
                     ++ index)
                     {
                     zipEntry = container.Directory[index];
                     // Directories and the entry named exactly mimetype are never extracted.
                     if (!zipEntry.IsDirectory && !SBStrUtils.__Global.StringEquals(zipEntry.FileName, "mimetype"))
                        {
                        // && binds tighter than ||, so an entry is extracted in ModeExtractAll, or
                        // in ModeExtractSigned when some signature covers its name, or in
                        // ModeExtractValid when some record with result 0 covers it.
                        if (extractionMode == ModeExtractAll || extractionMode == ModeExtractSigned && signedFiles.IndexOf(zipEntry.FileName) >= 0 || extractionMode == ModeExtractValid && validFiles.IndexOf(zipEntry.FileName) >= 0)
                           {
                           container.Extract(zipEntry, outputDirectory);
                           }
                        }
                     }
                  }
               finally
                  {
                  // extractionInactive is restored even if an extraction throws, so later
                  // callbacks go back to their default behaviour.
                  extractionInactive = true;
                  }
               }
            }
         catch (Exception error)
            {
            verificationSucceeded = false;
            sbx200h1.a(error);
            }
         }
      finally
         {
         // Runs whether or not verification succeeded: the container is closed and released,
         // validation.bw is called and both file-name lists are released.
         container.Close();
         released = container;
         sbx200hu.a(ref released);
         container = (TElASiCContainer)released;
         validation.bw();
         released = signedFiles;
         sbx200hu.a(ref released);
         signedFiles = (TElStringList)released;
         released = validFiles;
         sbx200hu.a(ref released);
         validFiles = (TElStringList)released;
         }
      }
   /// <summary>
   /// Forwarders that the chain and timestamp code use to read settings: b0 and b1 read the two
   /// validation flags behind aa and an, b2 reads extractToMemory, and b3 reads the revocation
   /// option.
   /// </summary>
   public Boolean b0()
      {
      return aa();
      }
   public Boolean b1()
      {
      return an();
      }
   public void f(Boolean value)
      {
      c(value);
      }
   public Boolean b2()
      {
      return ao();
      }
   public void g(Boolean value)
      {
      d(value);
      }
   public Int32 b3()
      {
      return ag();
      }
   }
