/*
 * Defines the integer option and result enums used across this namespace. Many enums repeat one
 * member set under different type names with identical names and numbers. The revocation-check
 * sets run 0 to 8, chain-validation results 0 to 3, signature-validation results 0 to 4 and
 * qualified statuses 0 to 19. Because the numbers match, a value converts between such types
 * through an int cast and keeps its member name. Most enums declare a zero member, which is also
 * the value any unassigned field of that type holds.
 */
using SBConstants;
using SBUtils;
using SBAlgIDs;
using System.Security.Cryptography;
using SBX509;
using CAPICOM;
using SBChecksums;
using CertificateRevocationList=SBCRLCommon.CertificateRevocationList;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace nsoftware.ZalreNo
{
	/// <summary>
	/// This has the same names and values as AsicsignerSignatureTypes, and castUnknown 0 is what an
	/// unset field holds.
	/// </summary>
	public enum ASiCSignatureTypes
	{
		castUnknown = 0,
		castCAdES = 1,
		castXAdES = 2,
		castTimestamp = 3
	}

	/// <summary>
	/// Values run 0 to 5 without gaps, and default(Actions) is atAdd, so an unassigned action reads
	/// as add rather than skip.
	/// </summary>
	public enum Actions
	{
		atAdd = 0,
		atKeep = 1,
		atUpdate = 2,
		atDelete = 3,
		atExtract = 4,
		atSkip = 5
	}

	/// <summary>
	/// This enum and ArchivewriterArchiveTypes share eight members, 0 to 7, so casting through int
	/// maps aftTarGzip 5 to aftTarGzip 5.
	/// </summary>
	public enum ArchivereaderArchiveTypes
	{
		aftUnknown = 0,
		aftZip = 1,
		aftGzip = 2,
		aftBzip2 = 3,
		aftTar = 4,
		aftTarGzip = 5,
		aftTarBzip2 = 6,
		aftSFX = 7
	}

	/// <summary>
	/// svtValid is 0 here, so a result that was never assigned reads as svtValid, not svtUnknown 1.
	/// </summary>
	public enum ArchivereaderSignatureValidationResults
	{
		svtValid = 0,
		svtUnknown = 1,
		svtCorrupted = 2,
		svtSignerNotFound = 3,
		svtFailure = 4
	}

	public enum ArchivewriterArchiveTypes
	{
		aftUnknown = 0,
		aftZip = 1,
		aftGzip = 2,
		aftBzip2 = 3,
		aftTar = 4,
		aftTarGzip = 5,
		aftTarBzip2 = 6,
		aftSFX = 7
	}

	/// <summary>
	/// This matches EncryptionTypes. aetDefault 0 and aetNoEncryption 1 are separate values, so the
	/// default is distinct from no encryption.
	/// </summary>
	public enum ArchivewriterEncryptionTypes
	{
		aetDefault = 0,
		aetNoEncryption = 1,
		aetGeneric = 2,
		aetWinZip = 3,
		aetStrong = 4
	}

	/// <summary>
	/// cvtValid is 0, so an unset chain result reads as valid rather than cvtCantBeEstablished 3.
	/// </summary>
	public enum AsicsignerChainValidationResults
	{
		cvtValid = 0,
		cvtValidButUntrusted = 1,
		cvtInvalid = 2,
		cvtCantBeEstablished = 3
	}

	/// <summary>
	/// Values run 0 to 22 with aslA last. CadesverifierLevels stops at 21, so casting aslA 22 to
	/// that type gives a number with no named member.
	/// </summary>
	public enum AsicsignerLevels
	{
		aslUnknown = 0,
		aslBES = 1,
		aslEPES = 2,
		aslT = 3,
		aslC = 4,
		aslXType1 = 5,
		aslXType2 = 6,
		aslXLType1 = 7,
		aslXLType2 = 8,
		aslBaselineB = 9,
		aslBaselineT = 10,
		aslBaselineLT = 11,
		aslBaselineLTA = 12,
		aslExtendedBES = 13,
		aslExtendedEPES = 14,
		aslExtendedT = 15,
		aslExtendedC = 16,
		aslExtendedXType1 = 17,
		aslExtendedXType2 = 18,
		aslExtendedXLType1 = 19,
		aslExtendedXLType2 = 20,
		aslExtendedA = 21,
		aslA = 22
	}

	/// <summary>
	/// crcNone 0 is the default. crcAnyCRLOrOCSP 7 and crcAnyOCSPOrCRL 8 are separate values, not
	/// aliases.
	/// </summary>
	public enum AsicsignerRevocationChecks
	{
		crcNone = 0,
		crcAuto = 1,
		crcAllCRL = 2,
		crcAllOCSP = 3,
		crcAllCRLAndOCSP = 4,
		crcAnyCRL = 5,
		crcAnyOCSP = 6,
		crcAnyCRLOrOCSP = 7,
		crcAnyOCSPOrCRL = 8
	}

	public enum AsicsignerSignatureTypes
	{
		castUnknown = 0,
		castCAdES = 1,
		castXAdES = 2,
		castTimestamp = 3
	}

	public enum AsicverifierChainValidationResults
	{
		cvtValid = 0,
		cvtValidButUntrusted = 1,
		cvtInvalid = 2,
		cvtCantBeEstablished = 3
	}

	/// <summary>
	/// aemNone 0 is the default, so an unset mode reads as aemNone.
	/// </summary>
	public enum AsicverifierExtractionModes
	{
		aemNone = 0,
		aemAll = 1,
		aemSigned = 2,
		aemSignedAndValid = 3
	}

	public enum AsicverifierLevels
	{
		aslUnknown = 0,
		aslBES = 1,
		aslEPES = 2,
		aslT = 3,
		aslC = 4,
		aslXType1 = 5,
		aslXType2 = 6,
		aslXLType1 = 7,
		aslXLType2 = 8,
		aslBaselineB = 9,
		aslBaselineT = 10,
		aslBaselineLT = 11,
		aslBaselineLTA = 12,
		aslExtendedBES = 13,
		aslExtendedEPES = 14,
		aslExtendedT = 15,
		aslExtendedC = 16,
		aslExtendedXType1 = 17,
		aslExtendedXType2 = 18,
		aslExtendedXLType1 = 19,
		aslExtendedXLType2 = 20,
		aslExtendedA = 21,
		aslA = 22
	}

	/// <summary>
	/// There are twenty members, 0 to 19, with sqsUnknown 0 as the default; the Cadesverifier and
	/// Certificatevalidator enums repeat this list.
	/// </summary>
	public enum AsicverifierQualifieds
	{
		sqsUnknown = 0,
		sqsNone = 1,
		sqsGranted = 2,
		sqsWithdrawn = 3,
		sqsSetByNationalLaw = 4,
		sqsDeprecatedByNationalLaw = 5,
		sqsRecognizedAtNationalLevel = 6,
		sqsDeprecatedAtNationalLevel = 7,
		sqsUnderSupervision = 8,
		sqsSupervisionInCessation = 9,
		sqsSupervisionCeased = 10,
		sqsSupervisionRevoked = 11,
		sqsAccredited = 12,
		sqsAccreditationCeased = 13,
		sqsAccreditationRevoked = 14,
		sqsInAccordance = 15,
		sqsExpired = 16,
		sqsSuspended = 17,
		sqsRevoked = 18,
		sqsNotInAccordance = 19
	}

	public enum AsicverifierRevocationChecks
	{
		crcNone = 0,
		crcAuto = 1,
		crcAllCRL = 2,
		crcAllOCSP = 3,
		crcAllCRLAndOCSP = 4,
		crcAnyCRL = 5,
		crcAnyOCSP = 6,
		crcAnyCRLOrOCSP = 7,
		crcAnyOCSPOrCRL = 8
	}

	public enum AsicverifierSignatureValidationResults
	{
		svtValid = 0,
		svtUnknown = 1,
		svtCorrupted = 2,
		svtSignerNotFound = 3,
		svtFailure = 4
	}

	public enum AsyncSignMethods
	{
		asmdPKCS1 = 0,
		asmdPKCS7 = 1
	}

	public enum AuthenticodeStatementTypes
	{
		acsUnknown = 0,
		acsIndividual = 1,
		acsCommercial = 2
	}

	public enum AuthenticodesignerRevocationChecks
	{
		crcNone = 0,
		crcAuto = 1,
		crcAllCRL = 2,
		crcAllOCSP = 3,
		crcAllCRLAndOCSP = 4,
		crcAnyCRL = 5,
		crcAnyOCSP = 6,
		crcAnyCRLOrOCSP = 7,
		crcAnyOCSPOrCRL = 8
	}

	public enum AuthenticodesignerStatementTypes
	{
		acsUnknown = 0,
		acsIndividual = 1,
		acsCommercial = 2
	}

	public enum AuthenticodesignerTimestampTypes
	{
		actUnknown = 0,
		actLegacy = 1,
		actTrusted = 2
	}

	public enum AuthenticodeverifierChainValidationResults
	{
		cvtValid = 0,
		cvtValidButUntrusted = 1,
		cvtInvalid = 2,
		cvtCantBeEstablished = 3
	}

	public enum AuthenticodeverifierRevocationChecks
	{
		crcNone = 0,
		crcAuto = 1,
		crcAllCRL = 2,
		crcAllOCSP = 3,
		crcAllCRLAndOCSP = 4,
		crcAnyCRL = 5,
		crcAnyOCSP = 6,
		crcAnyCRLOrOCSP = 7,
		crcAnyOCSPOrCRL = 8
	}

	public enum AuthenticodeverifierSignatureValidationResults
	{
		svtValid = 0,
		svtUnknown = 1,
		svtCorrupted = 2,
		svtSignerNotFound = 3,
		svtFailure = 4
	}

	public enum CadessignerChainValidationResults
	{
		cvtValid = 0,
		cvtValidButUntrusted = 1,
		cvtInvalid = 2,
		cvtCantBeEstablished = 3
	}

	public enum CadessignerRevocationChecks
	{
		crcNone = 0,
		crcAuto = 1,
		crcAllCRL = 2,
		crcAllOCSP = 3,
		crcAllCRLAndOCSP = 4,
		crcAnyCRL = 5,
		crcAnyOCSP = 6,
		crcAnyCRLOrOCSP = 7,
		crcAnyOCSPOrCRL = 8
	}

	public enum CadesverifierChainValidationResults
	{
		cvtValid = 0,
		cvtValidButUntrusted = 1,
		cvtInvalid = 2,
		cvtCantBeEstablished = 3
	}

	/// <summary>
	/// This enum uses the csl prefix and ends at cslExtendedA 21, with no counterpart to aslA 22.
	/// </summary>
	public enum CadesverifierLevels
	{
		cslUnknown = 0,
		cslBES = 1,
		cslEPES = 2,
		cslT = 3,
		cslC = 4,
		cslXType1 = 5,
		cslXType2 = 6,
		cslXLType1 = 7,
		cslXLType2 = 8,
		cslBaselineB = 9,
		cslBaselineT = 10,
		cslBaselineLT = 11,
		cslBaselineLTA = 12,
		cslExtendedBES = 13,
		cslExtendedEPES = 14,
		cslExtendedT = 15,
		cslExtendedC = 16,
		cslExtendedXType1 = 17,
		cslExtendedXType2 = 18,
		cslExtendedXLType1 = 19,
		cslExtendedXLType2 = 20,
		cslExtendedA = 21
	}

	public enum CadesverifierQualifieds
	{
		sqsUnknown = 0,
		sqsNone = 1,
		sqsGranted = 2,
		sqsWithdrawn = 3,
		sqsSetByNationalLaw = 4,
		sqsDeprecatedByNationalLaw = 5,
		sqsRecognizedAtNationalLevel = 6,
		sqsDeprecatedAtNationalLevel = 7,
		sqsUnderSupervision = 8,
		sqsSupervisionInCessation = 9,
		sqsSupervisionCeased = 10,
		sqsSupervisionRevoked = 11,
		sqsAccredited = 12,
		sqsAccreditationCeased = 13,
		sqsAccreditationRevoked = 14,
		sqsInAccordance = 15,
		sqsExpired = 16,
		sqsSuspended = 17,
		sqsRevoked = 18,
		sqsNotInAccordance = 19
	}

	public enum CadesverifierRevocationChecks
	{
		crcNone = 0,
		crcAuto = 1,
		crcAllCRL = 2,
		crcAllOCSP = 3,
		crcAllCRLAndOCSP = 4,
		crcAnyCRL = 5,
		crcAnyOCSP = 6,
		crcAnyCRLOrOCSP = 7,
		crcAnyOCSPOrCRL = 8
	}

	public enum CadesverifierSignatureValidationResults
	{
		svtValid = 0,
		svtUnknown = 1,
		svtCorrupted = 2,
		svtSignerNotFound = 3,
		svtFailure = 4
	}

	/// <summary>
	/// csUnknown 0 is the default, so a status left unset reads as unknown rather than good.
	/// </summary>
	public enum CertStatuses
	{
		csUnknown = 0,
		csGood = 1,
		csRevoked = 2
	}

	public enum CertificatevalidatorChainValidationResults
	{
		cvtValid = 0,
		cvtValidButUntrusted = 1,
		cvtInvalid = 2,
		cvtCantBeEstablished = 3
	}

	/// <summary>
	/// The members and values are the same as CertificatevalidatorChainValidationResults and
	/// ChainValidities, so a cast through int converts between them.
	/// </summary>
	public enum CertificatevalidatorInterimValidationResults
	{
		cvtValid = 0,
		cvtValidButUntrusted = 1,
		cvtInvalid = 2,
		cvtCantBeEstablished = 3
	}

	public enum CertificatevalidatorQualifieds
	{
		sqsUnknown = 0,
		sqsNone = 1,
		sqsGranted = 2,
		sqsWithdrawn = 3,
		sqsSetByNationalLaw = 4,
		sqsDeprecatedByNationalLaw = 5,
		sqsRecognizedAtNationalLevel = 6,
		sqsDeprecatedAtNationalLevel = 7,
		sqsUnderSupervision = 8,
		sqsSupervisionInCessation = 9,
		sqsSupervisionCeased = 10,
		sqsSupervisionRevoked = 11,
		sqsAccredited = 12,
		sqsAccreditationCeased = 13,
		sqsAccreditationRevoked = 14,
		sqsInAccordance = 15,
		sqsExpired = 16,
		sqsSuspended = 17,
		sqsRevoked = 18,
		sqsNotInAccordance = 19
	}

	public enum CertificatevalidatorRevocationChecks
	{
		crcNone = 0,
		crcAuto = 1,
		crcAllCRL = 2,
		crcAllOCSP = 3,
		crcAllCRLAndOCSP = 4,
		crcAnyCRL = 5,
		crcAnyOCSP = 6,
		crcAnyCRLOrOCSP = 7,
		crcAnyOCSPOrCRL = 8
	}

	public enum ChainValidities
	{
		cvtValid = 0,
		cvtValidButUntrusted = 1,
		cvtInvalid = 2,
		cvtCantBeEstablished = 3
	}

	public enum DNSResolveModes
	{
		dmAuto = 0,
		dmPlatform = 1,
		dmOwn = 2,
		dmOwnSecure = 3
	}

	public enum DcauthInputEncodings
	{
		encNone = 0,
		encAuto = 1,
		encBase64 = 2
	}

	public enum DcauthOutputEncodings
	{
		encNone = 0,
		encAuto = 1,
		encBase64 = 2
	}

	public enum   EncryptionTypes
	{
		aetDefault = 0,
		aetNoEncryption = 1,
		aetGeneric = 2,
		aetWinZip = 3,
		aetStrong = 4
	}

	/// <summary>
	/// ecmDefault 0 and ecmDisabled 1 differ, so an unset field does not read as disabled.
	/// </summary>
	public enum ExternalCryptoModes
	{
		ecmDefault = 0,
		ecmDisabled = 1,
		ecmGeneric = 2
	}

	public enum FTPFileFormats
	{
		cfefUnknown = 0,
		cfefUnix = 1,
		cfefWindows = 2,
		cfefMLSD = 3
	}

	/// <summary>
	/// cfetCurrentDirectory 5 and cfetParentDirectory 6 are separate from cfetDirectory 1, so a
	/// test that compares only with 1 misses them.
	/// </summary>
	public enum FTPFileTypes
	{
		cfetUnknown = 0,
		cfetDirectory = 1,
		cfetFile = 2,
		cfetSymlink = 3,
		cfetSpecial = 4,
		cfetCurrentDirectory = 5,
		cfetParentDirectory = 6
	}

	public enum FileDataSources
	{
		fdsFile = 0,
		fdsStream = 1,
		fdsBuffer = 2
	}

	public enum FtpclientTransferTypes
	{
		cttText = 0,
		cttBinary = 1
	}

	/// <summary>
	/// chvHTTP10 is 0, so an unset version reads as chvHTTP10, not chvHTTP11.
	/// </summary>
	public enum HTTPVersions
	{
		chvHTTP10 = 0,
		chvHTTP11 = 1
	}

	/// <summary>
	/// cetDefault 0 is separate from cetBinary 1, so the default does not name a concrete encoding.
	/// </summary>
	public enum HashfunctionOutputEncodings
	{
		cetDefault = 0,
		cetBinary = 1,
		cetBase64 = 2,
		cetCompact = 3,
		cetJSON = 4
	}

	public enum HttpclientKeepAlivePolicies
	{
		ckapStandardDefined = 0,
		ckapPreferKeepAlive = 1,
		ckapRelyOnServer = 2,
		ckapKeepAlivesDisabled = 3
	}

	public enum HttpserverErrorOrigins
	{
		eoLocal = 0,
		eoRemote = 1
	}

	/// <summary>
	/// No member is 0, so default(HttpserverErrorSeverities) is an unnamed 0 and Enum.IsDefined
	/// returns false for it; the same holds for OcspserverErrorSeverities.
	/// </summary>
	public enum HttpserverErrorSeverities
	{
		esWarning = 1,
		esFatal = 2
	}

	/// <summary>
	/// The nonzero values 1, 2, 4 and 8 each use one bit, so they can be ORed into a mask. Without
	/// a Flags attribute, otPublicKey | otPrivateKey prints as 12 from ToString.
	/// </summary>
	public enum KMIPObjectTypes
	{
		otUnknown = 0,
		otCertificate = 1,
		otSymmetricKey = 2,
		otPublicKey = 4,
		otPrivateKey = 8
	}

	public enum KmipclientEncoderTypes
	{
		etTTLV = 0,
		etXML = 1,
		etJSON = 2
	}

	public enum KmipclientSignatureValidationResults
	{
		svtValid = 0,
		svtUnknown = 1,
		svtCorrupted = 2,
		svtSignerNotFound = 3,
		svtFailure = 4
	}

	public enum KmipserverEncoderTypes
	{
		etTTLV = 0,
		etXML = 1,
		etJSON = 2
	}

	/// <summary>
	/// Values rise by one from mpLowest 0 to mpHighest 4, so an unset priority reads as mpLowest
	/// rather than mpNormal 2.
	/// </summary>
	public enum MailPriorities
	{
		mpLowest = 0,
		mpLow = 1,
		mpNormal = 2,
		mpHigh = 3,
		mpHighest = 4
	}

	public enum MailSignatureFormats
	{
		msMultipartSigned = 0,
		msSignedData = 1
	}

	public enum MailreaderRevocationChecks
	{
		crcNone = 0,
		crcAuto = 1,
		crcAllCRL = 2,
		crcAllOCSP = 3,
		crcAllCRLAndOCSP = 4,
		crcAnyCRL = 5,
		crcAnyOCSP = 6,
		crcAnyCRLOrOCSP = 7,
		crcAnyOCSPOrCRL = 8
	}

	/// <summary>
	/// The three Mailwriter encoding enums share members meAuto 0 through meQuotedPrintable 3.
	/// </summary>
	public enum MailwriterAttachEncodings
	{
		meAuto = 0,
		me8bit = 1,
		meBase64 = 2,
		meQuotedPrintable = 3
	}

	public enum MailwriterHeaderEncodings
	{
		meAuto = 0,
		me8bit = 1,
		meBase64 = 2,
		meQuotedPrintable = 3
	}

	public enum MailwriterTextEncodings
	{
		meAuto = 0,
		me8bit = 1,
		meBase64 = 2,
		meQuotedPrintable = 3
	}

	public enum MessagesignerSignatureTypes
	{
		stUnknown = 0,
		stPKCS1Detached = 1,
		stPKCS7Detached = 2,
		stPKCS7Enveloping = 3
	}

	public enum MessagetimestampverifierSignatureValidationResults
	{
		svtValid = 0,
		svtUnknown = 1,
		svtCorrupted = 2,
		svtSignerNotFound = 3,
		svtFailure = 4
	}

	public enum MessageverifierSignatureValidationResults
	{
		svtValid = 0,
		svtUnknown = 1,
		svtCorrupted = 2,
		svtSignerNotFound = 3,
		svtFailure = 4
	}

	public enum OTPAlgorithms
	{
		oaNone = 0,
		oaHmac = 1,
		oaTime = 2
	}

	public enum OcspserverErrorOrigins
	{
		eoLocal = 0,
		eoRemote = 1
	}

	public enum OcspserverErrorSeverities
	{
		esWarning = 1,
		esFatal = 2
	}

	/// <summary>
	/// This has the same six members, ostDefault 0 to ostOpenDocument 5, as the Officequicksigner
	/// and Officesigner signature types.
	/// </summary>
	public enum OfficeSignatureTypes
	{
		ostDefault = 0,
		ostBinaryCryptoAPI = 1,
		ostBinaryXML = 2,
		ostOpenXML = 3,
		ostOpenXPS = 4,
		ostOpenDocument = 5
	}

	/// <summary>
	/// The four document format enums share odfUnknown 0 to odfOpenDocument 4. The signature types
	/// insert ostBinaryXML at 2, so the numbers do not line up: odfOpenXML is 2 but ostOpenXML is
	/// 3.
	/// </summary>
	public enum OfficedecryptorDocumentFormats
	{
		odfUnknown = 0,
		odfBinary = 1,
		odfOpenXML = 2,
		odfOpenXPS = 3,
		odfOpenDocument = 4
	}

	/// <summary>
	/// This matches OfficeencryptorEncryptionTypes value for value, 0 to 5.
	/// </summary>
	public enum OfficedecryptorEncryptionTypes
	{
		oetDefault = 0,
		oetBinaryRC4 = 1,
		oetBinaryRC4CryptoAPI = 2,
		oetOpenXMLStandard = 3,
		oetOpenXMLAgile = 4,
		oetOpenDocument = 5
	}

	public enum OfficeencryptorDocumentFormats
	{
		odfUnknown = 0,
		odfBinary = 1,
		odfOpenXML = 2,
		odfOpenXPS = 3,
		odfOpenDocument = 4
	}

	public enum OfficeencryptorEncryptionTypes
	{
		oetDefault = 0,
		oetBinaryRC4 = 1,
		oetBinaryRC4CryptoAPI = 2,
		oetOpenXMLStandard = 3,
		oetOpenXMLAgile = 4,
		oetOpenDocument = 5
	}

	public enum OfficequicksignerDocumentFormats
	{
		odfUnknown = 0,
		odfBinary = 1,
		odfOpenXML = 2,
		odfOpenXPS = 3,
		odfOpenDocument = 4
	}

	public enum OfficequicksignerSignatureTypes
	{
		ostDefault = 0,
		ostBinaryCryptoAPI = 1,
		ostBinaryXML = 2,
		ostOpenXML = 3,
		ostOpenXPS = 4,
		ostOpenDocument = 5
	}

	public enum OfficesignerChainValidationResults
	{
		cvtValid = 0,
		cvtValidButUntrusted = 1,
		cvtInvalid = 2,
		cvtCantBeEstablished = 3
	}

	public enum OfficesignerDocumentFormats
	{
		odfUnknown = 0,
		odfBinary = 1,
		odfOpenXML = 2,
		odfOpenXPS = 3,
		odfOpenDocument = 4
	}

	public enum OfficesignerRevocationChecks
	{
		crcNone = 0,
		crcAuto = 1,
		crcAllCRL = 2,
		crcAllOCSP = 3,
		crcAllCRLAndOCSP = 4,
		crcAnyCRL = 5,
		crcAnyOCSP = 6,
		crcAnyCRLOrOCSP = 7,
		crcAnyOCSPOrCRL = 8
	}

	public enum OfficesignerSignatureTypes
	{
		ostDefault = 0,
		ostBinaryCryptoAPI = 1,
		ostBinaryXML = 2,
		ostOpenXML = 3,
		ostOpenXPS = 4,
		ostOpenDocument = 5
	}

	/// <summary>
	/// Values run 0 to 16, and xafExtendedXLong 14 sits between xafExtendedX 13 and xafExtendedXL
	/// 15, so these numbers do not match AsicsignerLevels or CadesverifierLevels.
	/// </summary>
	public enum OfficesignerXAdESForms
	{
		xafUnknown = 0,
		xafBasic = 1,
		xafBES = 2,
		xafEPES = 3,
		xafT = 4,
		xafC = 5,
		xafX = 6,
		xafXL = 7,
		xafA = 8,
		xafExtendedBES = 9,
		xafExtendedEPES = 10,
		xafExtendedT = 11,
		xafExtendedC = 12,
		xafExtendedX = 13,
		xafExtendedXLong = 14,
		xafExtendedXL = 15,
		xafExtendedA = 16
	}

	/// <summary>
	/// xavUnknown 0 is the default, and the other values rise in declaration order.
	/// </summary>
	public enum OfficesignerXAdESVersions
	{
		xavUnknown = 0,
		xav111 = 1,
		xav122 = 2,
		xav132 = 3,
		xav141 = 4
	}
}
