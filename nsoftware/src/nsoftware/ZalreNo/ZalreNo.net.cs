/*
 * Declares int-backed enumerations that name the option and result codes for the signing,
 * verification, encryption, transport and server components. Every member has an explicit number,
 * so the number, not the declaration order, fixes each value: reordering members changes nothing,
 * but renumbering changes the meaning of any int already stored or passed on. Many sets repeat the
 * same names and numbers under a per-component type name, so a cast through int maps a member to
 * its same-named twin only while the copies stay identical. Several enums have no member at zero,
 * so a default-initialized variable of those types holds an unnamed value.
 */
namespace nsoftware.ZalreNo {
	/// <summary>
	/// Four outcomes numbered 0 to 3, with the same layout as the Pdfverifier, Soapsigner,
	/// Soapverifier, Xadessigner and Xadesverifier chain result enums. Zero is cvtValid, so a field
	/// of this type that is never assigned reads as cvtValid, not as an unknown state.
	/// </summary>
	public enum OfficeverifierChainValidationResults : int {
		cvtValid = 0,
		cvtValidButUntrusted = 1,
		cvtInvalid = 2,
		cvtCantBeEstablished = 3,
	}
	/// <summary>
	/// Zero is odfUnknown, so a default-initialized value reads as an unknown format rather than as
	/// any concrete one.
	/// </summary>
	public enum OfficeverifierDocumentFormats : int {
		odfUnknown = 0,
		odfBinary = 1,
		odfOpenXML = 2,
		odfOpenXPS = 3,
		odfOpenDocument = 4,
	}
	/// <summary>
	/// Twenty contiguous members from 0 to 19. PdfverifierQualifieds, QualifiedStatuses,
	/// SoapverifierQualifieds and XadesverifierQualifieds repeat them name for name and number for
	/// number. A change here has to be mirrored in all four of those, or values converted between
	/// them through int will land on different names.
	/// </summary>
	public enum OfficeverifierQualifieds : int {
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
		sqsNotInAccordance = 19,
	}
	/// <summary>
	/// Nine members from 0 to 8, repeated exactly by the Pdfsigner, Pdfverifier, Soapsigner,
	/// Soapverifier, Xadessigner and Xadesverifier revocation enums and by RevocationCheckKinds.
	/// crcAnyCRLOrOCSP (7) and crcAnyOCSPOrCRL (8) are separate members with distinct numbers, so a
	/// switch over this type must handle them as two cases.
	/// </summary>
	public enum OfficeverifierRevocationChecks : int {
		crcNone = 0,
		crcAuto = 1,
		crcAllCRL = 2,
		crcAllOCSP = 3,
		crcAllCRLAndOCSP = 4,
		crcAnyCRL = 5,
		crcAnyOCSP = 6,
		crcAnyCRLOrOCSP = 7,
		crcAnyOCSPOrCRL = 8,
	}
	/// <summary>
	/// Zero is svtValid, so an unassigned result reads as valid. The Pdfverifier and
	/// Publickeycrypto result enums and SignatureValidities use the same five numbers.
	/// </summary>
	public enum OfficeverifierSignatureValidationResults : int {
		svtValid = 0,
		svtUnknown = 1,
		svtCorrupted = 2,
		svtSignerNotFound = 3,
		svtFailure = 4,
	}
	/// <summary>
	/// Seventeen members from 0 to 16, repeated by the Soapsigner, Soapverifier, Xadessigner and
	/// Xadesverifier form enums. The extended members are not a fixed offset from the plain ones.
	/// xafBES is 2 and xafExtendedBES is 9, an offset of 7. xafXL is 7 and xafExtendedXL is 15, an
	/// offset of 8, because xafExtendedXLong takes 14. Arithmetic between the two groups therefore
	/// goes wrong from that point on.
	/// </summary>
	public enum OfficeverifierXAdESForms : int {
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
		xafExtendedA = 16,
	}
	/// <summary>
	/// Five members from 0 to 4, with the same numbers in the Soapsigner, Soapverifier, Xadessigner
	/// and Xadesverifier version enums. Zero is xavUnknown.
	/// </summary>
	public enum OfficeverifierXAdESVersions : int {
		xavUnknown = 0,
		xav111 = 1,
		xav122 = 2,
		xav132 = 3,
		xav141 = 4,
	}
	/// <summary>
	/// The numbering starts at 1, so default(PDFSignatureAllowedChanges) is 0, which matches no
	/// member. Enum.IsDefined returns false for it and ToString yields "0".
	/// </summary>
	public enum PDFSignatureAllowedChanges : int {
		psacFillInForms = 1,
		psacComment = 2,
	}
	/// <summary>
	/// Zero is pslLegacy, so an unset level reads as the legacy level rather than as an unknown
	/// one.
	/// </summary>
	public enum PDFSignatureLevels : int {
		pslLegacy = 0,
		pslBES = 1,
		pslEPES = 2,
		pslLTV = 3,
		pslDocumentTimestamp = 4,
	}
	/// <summary>
	/// Zero is pwbsDefault. pwbsCustom is 2, after pwbsNoBackground.
	/// </summary>
	public enum PDFWidgetBackgroundStyles : int {
		pwbsDefault = 0,
		pwbsNoBackground = 1,
		pwbsCustom = 2,
	}
	/// <summary>
	/// Zero is pwitJPEG2000, so a default-initialized value selects that type rather than pwitJPEG
	/// or pwitCustom.
	/// </summary>
	public enum PDFWidgetImageTypes : int {
		pwitJPEG2000 = 0,
		pwitJPEG = 1,
		pwitCustom = 2,
	}
	/// <summary>
	/// Four members from 0 to 3, with pctGeneric at zero.
	/// </summary>
	public enum PGPCertificationTypes : int {
		pctGeneric = 0,
		pctPersona = 1,
		pctCasual = 2,
		pctPositive = 3,
	}
	/// <summary>
	/// Zero is pkvStrictlyValid, and pkvUnknown comes last at 4. An unassigned validity therefore
	/// reads as strictly valid, not as unknown.
	/// </summary>
	public enum PGPKeyValidities : int {
		pkvStrictlyValid = 0,
		pkvValid = 1,
		pkvInvalid = 2,
		pkvFailure = 3,
		pkvUnknown = 4,
	}
	/// <summary>
	/// Numbers 0 to 3, matched exactly by PgpwriterProtections, so the two convert through int one
	/// to one.
	/// </summary>
	public enum PGPProtectionTypes : int {
		pptNone = 0,
		pptLow = 1,
		pptNormal = 2,
		pptHigh = 3,
	}
	/// <summary>
	/// Sixteen members from 0 to 15. pscNotSpecified is 15, not zero, so a default-initialized
	/// value reads as pscDocument.
	/// </summary>
	public enum PGPSignatureClasses : int {
		pscDocument = 0,
		pscTextDocument = 1,
		pscStandalone = 2,
		pscUIDGeneric = 3,
		pscUIDPersona = 4,
		pscUIDCasual = 5,
		pscUIDPositive = 6,
		pscSubkeyBinding = 7,
		pscPublicKeyBinding = 8,
		pscDirectKey = 9,
		pscKeyRevocation = 10,
		pscSubkeyRevocation = 11,
		pscCertRevocation = 12,
		pscTimestamp = 13,
		pscThirdParty = 14,
		pscNotSpecified = 15,
	}
	/// <summary>
	/// Zero is psvValid and psvUnknown is 4, so an unset validity reads as valid.
	/// </summary>
	public enum PGPSignatureValidities : int {
		psvValid = 0,
		psvCorrupted = 1,
		psvUnknownAlgorithm = 2,
		psvNoKey = 3,
		psvUnknown = 4,
	}
	/// <summary>
	/// The numbering starts at 1, as in the Pdfencryptor, Pdfsigner and Pdfverifier encryption type
	/// enums. The default value 0 names no member in any of the four.
	/// </summary>
	public enum PdfdecryptorEncryptionTypes : int {
		petPassword = 1,
		petCertificate = 2,
	}
	public enum PdfencryptorEncryptionTypes : int {
		petPassword = 1,
		petCertificate = 2,
	}
	public enum PdfsignerEncryptionTypes : int {
		petPassword = 1,
		petCertificate = 2,
	}
	public enum PdfsignerRevocationChecks : int {
		crcNone = 0,
		crcAuto = 1,
		crcAllCRL = 2,
		crcAllOCSP = 3,
		crcAllCRLAndOCSP = 4,
		crcAnyCRL = 5,
		crcAnyOCSP = 6,
		crcAnyCRLOrOCSP = 7,
		crcAnyOCSPOrCRL = 8,
	}
	public enum PdfverifierChainValidationResults : int {
		cvtValid = 0,
		cvtValidButUntrusted = 1,
		cvtInvalid = 2,
		cvtCantBeEstablished = 3,
	}
	public enum PdfverifierEncryptionTypes : int {
		petPassword = 1,
		petCertificate = 2,
	}
	public enum PdfverifierQualifieds : int {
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
		sqsNotInAccordance = 19,
	}
	public enum PdfverifierRevocationChecks : int {
		crcNone = 0,
		crcAuto = 1,
		crcAllCRL = 2,
		crcAllOCSP = 3,
		crcAllCRLAndOCSP = 4,
		crcAnyCRL = 5,
		crcAnyOCSP = 6,
		crcAnyCRLOrOCSP = 7,
		crcAnyOCSPOrCRL = 8,
	}
	public enum PdfverifierSignatureValidationResults : int {
		svtValid = 0,
		svtUnknown = 1,
		svtCorrupted = 2,
		svtSignerNotFound = 3,
		svtFailure = 4,
	}
	public enum PgpwriterProtections : int {
		pptNone = 0,
		pptLow = 1,
		pptNormal = 2,
		pptHigh = 3,
	}
	/// <summary>
	/// Zero is patNoAuthentication. The numbers run from 0 to 3 in declaration order.
	/// </summary>
	public enum ProxyAuthTypes : int {
		patNoAuthentication = 0,
		patBasic = 1,
		patDigest = 2,
		patNTLM = 3,
	}
	/// <summary>
	/// Zero is cptNone, so a default-initialized value means no proxy. cptHTTP is 4, after
	/// cptWebTunnel.
	/// </summary>
	public enum ProxyTypes : int {
		cptNone = 0,
		cptSocks4 = 1,
		cptSocks5 = 2,
		cptWebTunnel = 3,
		cptHTTP = 4,
	}
	/// <summary>
	/// Five members from 0 to 4, repeated by PublickeycryptoOutputEncodings and by both
	/// Symmetriccrypto encoding enums. Any value of one maps through int to the same-named member
	/// of the others.
	/// </summary>
	public enum PublickeycryptoInputEncodings : int {
		cetDefault = 0,
		cetBinary = 1,
		cetBase64 = 2,
		cetCompact = 3,
		cetJSON = 4,
	}
	public enum PublickeycryptoOutputEncodings : int {
		cetDefault = 0,
		cetBinary = 1,
		cetBase64 = 2,
		cetCompact = 3,
		cetJSON = 4,
	}
	/// <summary>
	/// Same five numbers as the other svt result sets. It has no counterpart for the value 5 that
	/// the xsv sets use.
	/// </summary>
	public enum PublickeycryptoSignatureValidationResults : int {
		svtValid = 0,
		svtUnknown = 1,
		svtCorrupted = 2,
		svtSignerNotFound = 3,
		svtFailure = 4,
	}
	/// <summary>
	/// A third copy of the twenty 0 to 19 qualified status members. Keep it aligned with the other
	/// qualified enums.
	/// </summary>
	public enum QualifiedStatuses : int {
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
		sqsNotInAccordance = 19,
	}
	/// <summary>
	/// crapmAuto is 2 and follows crapmStrict, so the numbers do not rank the modes by strictness.
	/// </summary>
	public enum RenegotiationAttackPreventionModes : int {
		crapmCompatible = 0,
		crapmStrict = 1,
		crapmAuto = 2,
	}
	/// <summary>
	/// Four policies from 0 to 3, with ckapStandardDefined at zero as the default-initialized
	/// value.
	/// </summary>
	public enum RestclientKeepAlivePolicies : int {
		ckapStandardDefined = 0,
		ckapPreferKeepAlive = 1,
		ckapRelyOnServer = 2,
		ckapKeepAlivesDisabled = 3,
	}
	/// <summary>
	/// eoLocal is 0 and eoRemote is 1. The Samlidpserver, Samlspserver, Tlsclient, Tlsserver,
	/// Tspserver, Webdavserver and Websocketserver origin enums share this layout.
	/// </summary>
	public enum RestserverErrorOrigins : int {
		eoLocal = 0,
		eoRemote = 1,
	}
	/// <summary>
	/// The numbering starts at 1, as in every other severity enum here, so the default value 0 is
	/// neither esWarning nor esFatal.
	/// </summary>
	public enum RestserverErrorSeverities : int {
		esWarning = 1,
		esFatal = 2,
	}
	public enum RevocationCheckKinds : int {
		crcNone = 0,
		crcAuto = 1,
		crcAllCRL = 2,
		crcAllOCSP = 3,
		crcAllCRLAndOCSP = 4,
		crcAnyCRL = 5,
		crcAnyOCSP = 6,
		crcAnyCRLOrOCSP = 7,
		crcAnyOCSPOrCRL = 8,
	}
	/// <summary>
	/// cftUnknown is 4, sitting between cftSpecial and the socket, device and FIFO kinds at 5 to 8.
	/// A check such as value &gt;= cftUnknown therefore also catches those later concrete kinds.
	/// </summary>
	public enum SFTPFileTypes : int {
		cftFile = 0,
		cftDirectory = 1,
		cftSymblink = 2,
		cftSpecial = 3,
		cftUnknown = 4,
		cftSocket = 5,
		cftCharDevice = 6,
		cftBlockDevice = 7,
		cftFIFO = 8,
	}
	/// <summary>
	/// Nine formats from 0 to 8, with ckfOpenSSH at zero as the default-initialized value.
	/// </summary>
	public enum SSHKeyFormats : int {
		ckfOpenSSH = 0,
		ckfOpenSSH2 = 1,
		ckfIETF = 2,
		ckfPuTTY = 3,
		ckfX509 = 4,
		ckfBinary = 5,
		ckfSSH1 = 6,
		ckfPGP = 7,
		ckfPKCS8 = 8,
	}
	/// <summary>
	/// Zero is smDefault. The TLS choices are 1 to 3.
	/// </summary>
	public enum SSLModes : int {
		smDefault = 0,
		smNoTLS = 1,
		smExplicitTLS = 2,
		smImplicitTLS = 3,
	}
	public enum SamlidpserverErrorOrigins : int {
		eoLocal = 0,
		eoRemote = 1,
	}
	public enum SamlidpserverErrorSeverities : int {
		esWarning = 1,
		esFatal = 2,
	}
	/// <summary>
	/// Six bindings from 0 to 5, with csbtNone at zero. The other three SAML binding enums repeat
	/// them exactly.
	/// </summary>
	public enum SamlidpserverPreferredSingleLogoutResponseBindings : int {
		csbtNone = 0,
		csbtSOAP = 1,
		csbtPAOS = 2,
		csbtRedirect = 3,
		csbtPOST = 4,
		csbtArtifact = 5,
	}
	public enum SamlidpserverPreferredSingleSignOnResponseBindings : int {
		csbtNone = 0,
		csbtSOAP = 1,
		csbtPAOS = 2,
		csbtRedirect = 3,
		csbtPOST = 4,
		csbtArtifact = 5,
	}
	public enum SamlspserverErrorOrigins : int {
		eoLocal = 0,
		eoRemote = 1,
	}
	public enum SamlspserverErrorSeverities : int {
		esWarning = 1,
		esFatal = 2,
	}
	public enum SamlspserverPreferredIDPToSPBindings : int {
		csbtNone = 0,
		csbtSOAP = 1,
		csbtPAOS = 2,
		csbtRedirect = 3,
		csbtPOST = 4,
		csbtArtifact = 5,
	}
	public enum SamlspserverSPToIDPBindings : int {
		csbtNone = 0,
		csbtSOAP = 1,
		csbtPAOS = 2,
		csbtRedirect = 3,
		csbtPOST = 4,
		csbtArtifact = 5,
	}
	/// <summary>
	/// Zero is stpcDefault. The remaining configurations take 1 to 3.
	/// </summary>
	public enum SecureTransportPredefinedConfigurations : int {
		stpcDefault = 0,
		stpcCompatible = 1,
		stpcComprehensiveInsecure = 2,
		stpcHighlySecure = 3,
	}
	public enum SignatureValidities : int {
		svtValid = 0,
		svtUnknown = 1,
		svtCorrupted = 2,
		svtSignerNotFound = 3,
		svtFailure = 4,
	}
	/// <summary>
	/// Eight methods from 0 to 7, shared exactly with the Soapsigner, Soapverifier, Xadessigner,
	/// Xadesverifier, Xmlsigner and Xmlverifier canonicalization enums and with
	/// XMLCanonicalizationMethods. The _v1_1 variants take 6 and 7, after cxcmMinCanon.
	/// </summary>
	public enum SoapquicksignerCanonicalizationMethods : int {
		cxcmNone = 0,
		cxcmCanon = 1,
		cxcmCanonComment = 2,
		cxcmExclCanon = 3,
		cxcmExclCanonComment = 4,
		cxcmMinCanon = 5,
		cxcmCanon_v1_1 = 6,
		cxcmCanonComment_v1_1 = 7,
	}
	/// <summary>
	/// cwecNone is 4, not zero, so a default-initialized value reads as cwecInSignature.
	/// SoapsignerEmbedCertificateMethods uses the same numbers.
	/// </summary>
	public enum SoapquicksignerEmbedCertificateMethods : int {
		cwecInSignature = 0,
		cwecInBinarySecurityToken = 1,
		cwecInSignedBinarySecurityToken = 2,
		cwecInBinarySecurityTokenAndSignature = 3,
		cwecNone = 4,
	}
	/// <summary>
	/// Zero is sstUnknown. The two concrete signature types are 1 and 2, with the same layout in
	/// the Soapsigner and Soapverifier signature type enums.
	/// </summary>
	public enum SoapquicksignerSignatureTypes : int {
		sstUnknown = 0,
		sstWSSSignature = 1,
		sstSOAPSignature = 2,
	}
	public enum SoapsignerCanonicalizationMethods : int {
		cxcmNone = 0,
		cxcmCanon = 1,
		cxcmCanonComment = 2,
		cxcmExclCanon = 3,
		cxcmExclCanonComment = 4,
		cxcmMinCanon = 5,
		cxcmCanon_v1_1 = 6,
		cxcmCanonComment_v1_1 = 7,
	}
	public enum SoapsignerChainValidationResults : int {
		cvtValid = 0,
		cvtValidButUntrusted = 1,
		cvtInvalid = 2,
		cvtCantBeEstablished = 3,
	}
	public enum SoapsignerEmbedCertificateMethods : int {
		cwecInSignature = 0,
		cwecInBinarySecurityToken = 1,
		cwecInSignedBinarySecurityToken = 2,
		cwecInBinarySecurityTokenAndSignature = 3,
		cwecNone = 4,
	}
	public enum SoapsignerRevocationChecks : int {
		crcNone = 0,
		crcAuto = 1,
		crcAllCRL = 2,
		crcAllOCSP = 3,
		crcAllCRLAndOCSP = 4,
		crcAnyCRL = 5,
		crcAnyOCSP = 6,
		crcAnyCRLOrOCSP = 7,
		crcAnyOCSPOrCRL = 8,
	}
	public enum SoapsignerSignatureTypes : int {
		sstUnknown = 0,
		sstWSSSignature = 1,
		sstSOAPSignature = 2,
	}
	public enum SoapsignerXAdESForms : int {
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
		xafExtendedA = 16,
	}
	public enum SoapsignerXAdESVersions : int {
		xavUnknown = 0,
		xav111 = 1,
		xav122 = 2,
		xav132 = 3,
		xav141 = 4,
	}
	public enum SoapverifierCanonicalizationMethods : int {
		cxcmNone = 0,
		cxcmCanon = 1,
		cxcmCanonComment = 2,
		cxcmExclCanon = 3,
		cxcmExclCanonComment = 4,
		cxcmMinCanon = 5,
		cxcmCanon_v1_1 = 6,
		cxcmCanonComment_v1_1 = 7,
	}
	public enum SoapverifierChainValidationResults : int {
		cvtValid = 0,
		cvtValidButUntrusted = 1,
		cvtInvalid = 2,
		cvtCantBeEstablished = 3,
	}
	public enum SoapverifierQualifieds : int {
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
		sqsNotInAccordance = 19,
	}
	public enum SoapverifierRevocationChecks : int {
		crcNone = 0,
		crcAuto = 1,
		crcAllCRL = 2,
		crcAllOCSP = 3,
		crcAllCRLAndOCSP = 4,
		crcAnyCRL = 5,
		crcAnyOCSP = 6,
		crcAnyCRLOrOCSP = 7,
		crcAnyOCSPOrCRL = 8,
	}
	public enum SoapverifierSignatureTypes : int {
		sstUnknown = 0,
		sstWSSSignature = 1,
		sstSOAPSignature = 2,
	}
	/// <summary>
	/// Values 0 to 4 line up with the svt result sets by number, but xsvReferenceCorrupted at 5 has
	/// no svt counterpart. A cast from this type to an svt enum yields an unnamed value for that
	/// member.
	/// </summary>
	public enum SoapverifierSignatureValidationResults : int {
		xsvValid = 0,
		xsvUnknown = 1,
		xsvCorrupted = 2,
		xsvSignerNotFound = 3,
		xsvFailure = 4,
		xsvReferenceCorrupted = 5,
	}
	public enum SoapverifierXAdESForms : int {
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
		xafExtendedA = 16,
	}
	public enum SoapverifierXAdESVersions : int {
		xavUnknown = 0,
		xav111 = 1,
		xav122 = 2,
		xav132 = 3,
		xav141 = 4,
	}
	public enum SymmetriccryptoInputEncodings : int {
		cetDefault = 0,
		cetBinary = 1,
		cetBase64 = 2,
		cetCompact = 3,
		cetJSON = 4,
	}
	/// <summary>
	/// Eight modes from 0 to 7, with scmDefault at zero, so an unset mode selects the default
	/// rather than a concrete mode such as scmECB.
	/// </summary>
	public enum SymmetriccryptoModes : int {
		scmDefault = 0,
		scmECB = 1,
		scmCBC = 2,
		scmCTR = 3,
		scmCFB8 = 4,
		scmGCM = 5,
		scmCCM = 6,
		scmPoly1305 = 7,
	}
	public enum SymmetriccryptoOutputEncodings : int {
		cetDefault = 0,
		cetBinary = 1,
		cetBase64 = 2,
		cetCompact = 3,
		cetJSON = 4,
	}
	/// <summary>
	/// Zero is scpNone, so a default-initialized padding means no padding.
	/// </summary>
	public enum SymmetriccryptoPaddings : int {
		scpNone = 0,
		scpPKCS5 = 1,
		scpANSIX923 = 2,
	}
	/// <summary>
	/// Fifteen kinds from 0 to 14, with tstUnknown at zero. tstArchive, tstArchive2 and tstArchive3
	/// take the consecutive numbers 7 to 9.
	/// </summary>
	public enum TimestampTypes : int {
		tstUnknown = 0,
		tstLegacy = 1,
		tstTrusted = 2,
		tstGeneric = 3,
		tstESC = 4,
		tstContent = 5,
		tstCertsAndCRLs = 6,
		tstArchive = 7,
		tstArchive2 = 8,
		tstArchive3 = 9,
		tstIndividualDataObjects = 10,
		tstAllDataObjects = 11,
		tstSignature = 12,
		tstRefsOnly = 13,
		tstSigAndRefs = 14,
	}
	public enum TlsclientErrorOrigins : int {
		eoLocal = 0,
		eoRemote = 1,
	}
	public enum TlsclientErrorSeverities : int {
		esWarning = 1,
		esFatal = 2,
	}
	public enum TlsserverErrorOrigins : int {
		eoLocal = 0,
		eoRemote = 1,
	}
	public enum TlsserverErrorSeverities : int {
		esWarning = 1,
		esFatal = 2,
	}
	public enum TspserverErrorOrigins : int {
		eoLocal = 0,
		eoRemote = 1,
	}
	public enum TspserverErrorSeverities : int {
		esWarning = 1,
		esFatal = 2,
	}
	/// <summary>
	/// The numbers are not depths. cwddZero and cwddOne are 0 and 1, but cwddInfinity is 2, so the
	/// value cannot be used directly as a level count.
	/// </summary>
	public enum WebdavclientLockDepths : int {
		cwddZero = 0,
		cwddOne = 1,
		cwddInfinity = 2,
	}
	/// <summary>
	/// Zero is cwlsExclusive, so an unset scope reads as exclusive.
	/// </summary>
	public enum WebdavclientLockScopes : int {
		cwlsExclusive = 0,
		cwlsShared = 1,
	}
	public enum WebdavserverErrorOrigins : int {
		eoLocal = 0,
		eoRemote = 1,
	}
	public enum WebdavserverErrorSeverities : int {
		esWarning = 1,
		esFatal = 2,
	}
	public enum WebsocketserverErrorOrigins : int {
		eoLocal = 0,
		eoRemote = 1,
	}
	public enum WebsocketserverErrorSeverities : int {
		esWarning = 1,
		esFatal = 2,
	}
	public enum XMLCanonicalizationMethods : int {
		cxcmNone = 0,
		cxcmCanon = 1,
		cxcmCanonComment = 2,
		cxcmExclCanon = 3,
		cxcmExclCanonComment = 4,
		cxcmMinCanon = 5,
		cxcmCanon_v1_1 = 6,
		cxcmCanonComment_v1_1 = 7,
	}
	public enum XadessignerCanonicalizationMethods : int {
		cxcmNone = 0,
		cxcmCanon = 1,
		cxcmCanonComment = 2,
		cxcmExclCanon = 3,
		cxcmExclCanonComment = 4,
		cxcmMinCanon = 5,
		cxcmCanon_v1_1 = 6,
		cxcmCanonComment_v1_1 = 7,
	}
	public enum XadessignerChainValidationResults : int {
		cvtValid = 0,
		cvtValidButUntrusted = 1,
		cvtInvalid = 2,
		cvtCantBeEstablished = 3,
	}
	public enum XadessignerRevocationChecks : int {
		crcNone = 0,
		crcAuto = 1,
		crcAllCRL = 2,
		crcAllOCSP = 3,
		crcAllCRLAndOCSP = 4,
		crcAnyCRL = 5,
		crcAnyOCSP = 6,
		crcAnyCRLOrOCSP = 7,
		crcAnyOCSPOrCRL = 8,
	}
	/// <summary>
	/// The values are 1, 2 and 4, but the enum has no Flags attribute. OR-ing two members, such as
	/// cxstDetached with cxstEnveloped, gives 5, which names no member, and ToString returns "5".
	/// The default value 0 is unnamed too.
	/// </summary>
	public enum XadessignerSignatureTypes : int {
		cxstDetached = 1,
		cxstEnveloping = 2,
		cxstEnveloped = 4,
	}
	public enum XadessignerXAdESForms : int {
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
		xafExtendedA = 16,
	}
	public enum XadessignerXAdESVersions : int {
		xavUnknown = 0,
		xav111 = 1,
		xav122 = 2,
		xav132 = 3,
		xav141 = 4,
	}
	public enum XadesverifierCanonicalizationMethods : int {
		cxcmNone = 0,
		cxcmCanon = 1,
		cxcmCanonComment = 2,
		cxcmExclCanon = 3,
		cxcmExclCanonComment = 4,
		cxcmMinCanon = 5,
		cxcmCanon_v1_1 = 6,
		cxcmCanonComment_v1_1 = 7,
	}
	public enum XadesverifierChainValidationResults : int {
		cvtValid = 0,
		cvtValidButUntrusted = 1,
		cvtInvalid = 2,
		cvtCantBeEstablished = 3,
	}
	public enum XadesverifierQualifieds : int {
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
		sqsNotInAccordance = 19,
	}
	public enum XadesverifierRevocationChecks : int {
		crcNone = 0,
		crcAuto = 1,
		crcAllCRL = 2,
		crcAllOCSP = 3,
		crcAllCRLAndOCSP = 4,
		crcAnyCRL = 5,
		crcAnyOCSP = 6,
		crcAnyCRLOrOCSP = 7,
		crcAnyOCSPOrCRL = 8,
	}
	public enum XadesverifierSignatureValidationResults : int {
		xsvValid = 0,
		xsvUnknown = 1,
		xsvCorrupted = 2,
		xsvSignerNotFound = 3,
		xsvFailure = 4,
		xsvReferenceCorrupted = 5,
	}
	public enum XadesverifierXAdESForms : int {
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
		xafExtendedA = 16,
	}
	public enum XadesverifierXAdESVersions : int {
		xavUnknown = 0,
		xav111 = 1,
		xav122 = 2,
		xav132 = 3,
		xav141 = 4,
	}
	/// <summary>
	/// Zero is cxedtElement. XmlencryptorEncryptedDataTypes repeats the same three numbers.
	/// </summary>
	public enum XmldecryptorEncryptedDataTypes : int {
		cxedtElement = 0,
		cxedtContent = 1,
		cxedtExternal = 2,
	}
	/// <summary>
	/// Zero is cxetKeyTransport, with the same layout in XmlencryptorKeyEncryptionTypes.
	/// </summary>
	public enum XmldecryptorKeyEncryptionTypes : int {
		cxetKeyTransport = 0,
		cxetKeyWrap = 1,
	}
	/// <summary>
	/// Zero is cxktRSA15, so a default-initialized value selects it over cxktRSAOAEP.
	/// XmlencryptorKeyTransportMethods matches this numbering.
	/// </summary>
	public enum XmldecryptorKeyTransportMethods : int {
		cxktRSA15 = 0,
		cxktRSAOAEP = 1,
	}
	public enum XmlencryptorEncryptedDataTypes : int {
		cxedtElement = 0,
		cxedtContent = 1,
		cxedtExternal = 2,
	}
	public enum XmlencryptorKeyEncryptionTypes : int {
		cxetKeyTransport = 0,
		cxetKeyWrap = 1,
	}
	public enum XmlencryptorKeyTransportMethods : int {
		cxktRSA15 = 0,
		cxktRSAOAEP = 1,
	}
	public enum XmlsignerCanonicalizationMethods : int {
		cxcmNone = 0,
		cxcmCanon = 1,
		cxcmCanonComment = 2,
		cxcmExclCanon = 3,
		cxcmExclCanonComment = 4,
		cxcmMinCanon = 5,
		cxcmCanon_v1_1 = 6,
		cxcmCanonComment_v1_1 = 7,
	}
	/// <summary>
	/// The same powers of two as XadessignerSignatureTypes, without a Flags attribute, so combined
	/// or zero values name no member.
	/// </summary>
	public enum XmlsignerSignatureTypes : int {
		cxstDetached = 1,
		cxstEnveloping = 2,
		cxstEnveloped = 4,
	}
	public enum XmlverifierCanonicalizationMethods : int {
		cxcmNone = 0,
		cxcmCanon = 1,
		cxcmCanonComment = 2,
		cxcmExclCanon = 3,
		cxcmExclCanonComment = 4,
		cxcmMinCanon = 5,
		cxcmCanon_v1_1 = 6,
		cxcmCanonComment_v1_1 = 7,
	}
	/// <summary>
	/// The xsv layout again, 0 to 5, identical to the Soapverifier and Xadesverifier result enums.
	/// Only the first five numbers match the svt sets.
	/// </summary>
	public enum XmlverifierSignatureValidationResults : int {
		xsvValid = 0,
		xsvUnknown = 1,
		xsvCorrupted = 2,
		xsvSignerNotFound = 3,
		xsvFailure = 4,
		xsvReferenceCorrupted = 5,
	}
}
