/*
 * Declares Office signature validation statuses for binary and OpenXML documents, the places a
 * certificate can be embedded, and XML signer events before, after and while preparing a
 * signature.
 */
using System;
using System.Net.Sockets;
using SBUtils;

using SBOfficeSecurity;
using SBOfficePackage;
using SBOfficeCommon;
using SBSHA512;
using SBHashFunction;
using SBHashCommon;
using SBConstants;
using SBOfficeCommon;
using SBStrUtils;
using System.Xml.XPath;
using System.Xml.Xsl;
using SBOfficeCommon;
using SBOfficePackage;
using SBPKCS7;
using SBCustomCrypto;
using SBX509;
using SBCryptoProv;
using SBX509Ex;
using SBXMLSecurity;
using SBXMLSig;
using SBUtilConstants;


namespace SBOfficeSecurity
{
	public enum TSBOfficeBinaryEntryValidationStatus
	{
		Unknown = 0,
		Valid,
		InvalidSignature,
		InvalidDigest,
		EntryIsMissing,
		EntryNotSigned
	}
	/// <summary>
	/// ValidButNotEntries, like ValidButNotParts below, keeps an overall signature result apart
	/// from the per-entry or per-part statuses in the neighbouring enums.
	/// </summary>
	public enum TSBOfficeBinarySignatureValidationStatus
	{
		Unknown = 0,
		Valid,
		ValidButNotEntries,
		InvalidSignature,
		NoCertificate,
		InvalidPackageObjectReferenceDigest,
		InvalidApplicationObjectReferenceDigest,
		InvalidReferenceDigest
	}
	/// <summary>
	/// Has no explicit values: InSignature is 0 and the default, None is 3.
	/// </summary>
	public enum TSBOfficeOpenXMLEmbedCertificate
	{
		InSignature,
		InCertificatePart,
		InSignedCertificatePart,
		None
	}
	public enum TSBOfficeOpenXMLPartValidationStatus
	{
		Unknown = 0,
		Valid,
		InvalidSignature,
		InvalidDigest,
		InvalidContentType,
		PartIsMissing
	}
	public enum TSBOfficeOpenXMLSignatureValidationStatus
	{
		Unknown = 0,
		Valid,
		ValidButNotParts,
		InvalidSignature,
		NoCertificate,
		InvalidPackageObjectReferenceDigest,
		InvalidApplicationObjectReferenceDigest,
		InvalidReferenceDigest
	}
	/// <summary>
	/// The three signer events share one signature, so one handler method can serve all three.
	/// </summary>
	public delegate void TSBOfficeXMLAfterSignEvent(System.Object Sender, SBXMLSig.TElXMLSigner Signer);
	public delegate void TSBOfficeXMLBeforeSignEvent(System.Object Sender, SBXMLSig.TElXMLSigner Signer);
	public delegate void TSBOfficeXMLPrepareSignatureEvent(System.Object Sender, SBXMLSig.TElXMLSigner Signer);
}
