/*
 * Handles a KMIP Certify request by issuing an X.509 certificate signed by the server's CA
 * certificate (FCACertificate) and recording it in FStorage. When the request carries a
 * certificate request, the CA signs that request. Otherwise the certificate is built around the
 * public key object named by UniqueIdentifier. The new certificate is stored first, because its
 * attributes are read back from the stored copy. Two attribute sets are then filled: attrstorage
 * for the certificate and attrlocal for the key object, and links between the two objects are
 * saved. Every exit frees the working certificate and both attribute sets, and only a fully saved
 * result sets Success and sends the Certify response.
 */
using SBConstants;
using SBCryptoProv;
using SBDumper;
using SBKMIPAttributes;
using SBKMIPCommon;
using SBKMIPCryptographicObjects;
using SBKMIPOperations;
using SBKMIPServer;
using SBKMIPUtils;
using SBPKCS10;
using SBPublicKeyCrypto;
using SBRandom;
using SBRDN;
using SBSSHCommon;
using SBSSHPublicKeyCrypto;
using SBStrUtils;
using SBStringList;
using SBUniversalCertStorage;
using SBUtils;
using SBX509;
using SBX509Ex;
using System;


namespace SBKMIPBuiltInServer
{
	public partial class TElKMIPBuiltInServer : TElKMIPBaseServer
	{
		/// <summary>
		/// Success is an out-style flag that only turns true after the certificate and its
		/// attributes have been saved and the response has been sent. Each failure path reports
		/// through FailureResponse and returns with Success still false.
		/// </summary>
		protected internal override void DoCertify(TElKMIPCertifyRequest RequestOperation, ref bool Success)
		{
			TElKMIPBuiltInServer bp = this;
			int i, nTemp1;
			bool HasObjectName, HasSubjectName, HasIssuerRDN, UseExistingKey, Res;
			byte[] ExistingKeyID;
			string UID, ObjectID;
			short obj_storage = 0;
			int obj_index, existing_obj_index, objType;
			DateTime CurrentDate;
			TElX509CertificateEx fcert = null;
			TElCertificateRequest request = null;
			TElKMIPAttribute attr;
			TElKMIPTemplateAttribute attrstorage = null;
			TElKMIPTemplateAttribute attrlocal = null;
			TElKMIPCryptographicParametersAttribute cp;
			TElStringList _AttrNames = null;
			int DumperAuxIntVar2;
			byte[] DumperAuxArray1 = null;
			object Obj;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoCertify", "Execution of the request to generate a Certificate object for a public key");
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoCertify", "UniqueIdentifier: " + RequestOperation.UniqueIdentifier);
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoCertify", "Certificate Request Type: " + SBStrUtils.__Global.IntToStr(RequestOperation.CertificateRequestType));
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoCertify", "Certificate Request:");
				SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDiags, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoCertify", RequestOperation.CertificateRequest, 0, ((DumperAuxArray1 = RequestOperation.CertificateRequest) != null) ? DumperAuxArray1.Length : 0);
				if (RequestOperation.TemplateAttribute.Count > 0)
				{
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoCertify", "Template Attributes:");
					DumperAuxIntVar2 = RequestOperation.TemplateAttribute.Count - 1;
					for (i = 0; i <= DumperAuxIntVar2; i++)
						SBKMIPAttributes.__Global.DumperKMIPAttribute(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoCertify", RequestOperation.TemplateAttribute[i]);
				}
				else
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoCertify", "Template Attributes: empty");
			}
			// Resetting Success first means every early return below reports failure to the
			// caller.
			Success = false;
			// The Name check runs before any generation, so a clashing name never leaves a
			// half-built certificate in storage.
			if (!bp.CheckObjectNames(RequestOperation.TemplateAttribute))
			{
				bp.FailureResponse(RequestOperation.Operation, 7, "Object with the same Name attribute value already exists", RequestOperation.UniqueID, null);
				return;
			}
			// Both branches sign with the CA certificate, so without one neither can proceed and
			// the request is rejected up front.
			if (FCACertificate == null)
			{
				bp.FailureResponse(RequestOperation.Operation, 5, "Operation not supported", RequestOperation.UniqueID, null);
				return;
			}
			try
			{
				// The usage mask is mandatory here. It is fetched again further down to set the
				// certificate key usage, and that later cast depends on this check having passed.
				attr = RequestOperation.TemplateAttribute.GetItemByName("Cryptographic Usage Mask", 0);
				if (attr == null)
				{
					bp.FailureResponse(RequestOperation.Operation, 1, "Cryptographic usage mask is not set", RequestOperation.UniqueID, null);
					return;
				}
				existing_obj_index = -1;
				ExistingKeyID = SBUtils.__Global.EmptyArray();
				fcert = new TElX509CertificateEx(null);
				// UID identifies the new certificate object. The key object keeps or receives
				// ObjectID, and the two are cross-linked near the end.
				UID = bp.GenerateUniqueIdentifier("");
				CurrentDate = SBUtils.__Global.DateTimeNow();
				HasObjectName = false;
				HasSubjectName = false;
				HasIssuerRDN = false;
				attr = RequestOperation.TemplateAttribute.GetItemByName("X.509 Certificate Identifier", 0);
				if (attr != null)
				{
					HasObjectName = true;
					fcert.SerialNumber = ((TElKMIPX509CertificateIdentifierAttribute)attr).CertificateSerialNumber;
				}
				attr = RequestOperation.TemplateAttribute.GetItemByName("X.509 Certificate Issuer", 0);
				if (attr != null)
					HasIssuerRDN = true;
				attr = RequestOperation.TemplateAttribute.GetItemByName("X.509 Certificate Subject", 0);
				if (attr != null)
				{
					HasSubjectName = true;
					// A null subject buffer is loaded with length 0. In the certificate request
					// branch this subject is later overwritten by the request's own subject.
					fcert.SubjectRDN.LoadFromBuffer(((TElKMIPX509CertificateSubjectAttribute)attr).SubjectDistinguishedName, 0, ((TElKMIPX509CertificateSubjectAttribute)attr).SubjectDistinguishedName != null ? ((TElKMIPX509CertificateSubjectAttribute)attr).SubjectDistinguishedName.Length : 0, false);
				}
				attr = RequestOperation.TemplateAttribute.GetItemByName("Cryptographic Parameters", 0);
				// The KMIP hashing algorithm is mapped to the library hash so that signing uses
				// the requested digest.
				if (attr != null)
					fcert.PreferredHashAlgorithm = SBKMIPCommon.__Global.HashAlgorithmFromKMIP(((TElKMIPCryptographicParametersAttribute)attr).HashingAlgorithm);
				attr = RequestOperation.TemplateAttribute.GetItemByName("Cryptographic Usage Mask", 0);
				SBKMIPCommon.__Global.SetCertificateKeyUsage(((TElKMIPCryptographicUsageMaskAttribute)attr).Value, fcert);
				fcert.ValidFrom = CurrentDate;
				// The validity period runs one year from now. For example, a request handled at
				// 10:00 on 1 March gets ValidTo at 10:00 on 1 March of the following year.
				fcert.ValidTo = SBUtils.__Global.DateTimeAddYears(fcert.ValidFrom, 1);
				// A non-empty CertificateRequest selects the request-signing branch. An empty or
				// null request falls back to certifying an existing stored public key.
				if (RequestOperation.CertificateRequest != null && RequestOperation.CertificateRequest.Length > 0)
				{
					UseExistingKey = true;
					DumperAuxIntVar2 = RequestOperation.TemplateAttribute.Count - 1;
					// The first template attribute named by either property ID supplies the key
					// ID. Later matches are ignored.
					for (i = 0; i <= DumperAuxIntVar2; i++)
					{
						if (RequestOperation.TemplateAttribute[i] is TElKMIPCommonAttribute && (SBStrUtils.__Global.StringEquals(((TElKMIPCommonAttribute)RequestOperation.TemplateAttribute[i]).Name, SBUtils.__Global.StringOfBytes(SBCryptoProv.__Global.SB_OBJPROP_ID)) || SBStrUtils.__Global.StringEquals(((TElKMIPCommonAttribute)RequestOperation.TemplateAttribute[i]).Name, SBUtils.__Global.StringOfBytes(SBCryptoProv.__Global.SB_KEYPROP_ID))))
						{
							ExistingKeyID = SBUtils.__Global.BytesOfString(((TElKMIPCommonAttribute)RequestOperation.TemplateAttribute[i]).Value);
							break;
						}
					}
					ObjectID = bp.GenerateUniqueIdentifier(UID);
					request = new TElCertificateRequest(null);
					try
					{
						// Type 2 is parsed as DER and type 3 as PEM. Types 1 and 4 are reported as
						// unsupported, and any other value is reported as invalid.
						switch (RequestOperation.CertificateRequestType)
						{
							case 0x2:
								{
									request.LoadFromBuffer(RequestOperation.CertificateRequest);
									break;
								}
							case 0x3:
								{
									request.LoadFromBufferPEM(RequestOperation.CertificateRequest);
									break;
								}
							case 0x1:
								{
									bp.FailureResponse(RequestOperation.Operation, 5, "Operation not supported", RequestOperation.UniqueID, null);
									return;
								}
							case 0x4:
								{
									bp.FailureResponse(RequestOperation.Operation, 5, "Operation not supported", RequestOperation.UniqueID, null);
									return;
								}
							default:
								{
									bp.FailureResponse(RequestOperation.Operation, 7, "Invalid certificate request type", RequestOperation.UniqueID, null);
									return;
								}
						}
						// Subject and extensions are copied from the parsed request, which
						// replaces any subject taken from the template attribute.
						fcert.SubjectRDN.Assign(request.Subject);
						fcert.Extensions.Assign(request.Extensions);
						// The before-generation hook sees the prepared certificate and the
						// request, so handlers can adjust fcert before the CA signs it.
						bp.DoBeforeGenerateCertificate(FConnectionId, fcert, request);
						// The CA signs the request into fcert. Any parse or signing exception
						// becomes a failure response carrying the exception message.
						FCACertificate.Generate(request, fcert, true);
					}
					catch (Exception E)
					{
						bp.FailureResponse(RequestOperation.Operation, 10, E.Message, RequestOperation.UniqueID, null);
						return;
					}
					finally
					{
						// This finally block also runs on the returns inside the switch, so the
						// request object is released on every outcome.
						Obj = request;
						SBUtils.__Global.FreeAndNil(ref Obj);
						request = null;
					}
				}
				else
				{
					UseExistingKey = false;
					ObjectID = RequestOperation.UniqueIdentifier;
					// An empty identifier falls back to the ID placeholder only when its use is
					// enabled. If it is still empty afterwards, the request fails.
					if (ObjectID == "" && FCanUseIDPlaceholder)
						ObjectID = FIDPlaceholder;
					if (ObjectID == "")
					{
						bp.FailureResponse(RequestOperation.Operation, 1, "UniqueIdentifier is empty", RequestOperation.UniqueID, null);
						return;
					}
					// FindObject reports which storage holds the object through obj_storage, and
					// that value is used for the attribute reads and writes below.
					existing_obj_index = bp.FindObject(ObjectID, ref obj_storage);
					if (existing_obj_index == -1)
					{
						bp.FailureResponse(RequestOperation.Operation, 1, "Object not found", RequestOperation.UniqueID, null);
						return;
					}
					try
					{
						// If the Object Type attribute is missing or unreadable, objType becomes
						// 0, which then fails the type check below.
						objType = bp.GetIntegerValue(bp.GetAttributeValue(obj_storage, existing_obj_index, "Object Type", 0));
					}
					catch (Exception)
					{
						objType = 0;
					}
					// Only objects whose type equals 3 are accepted, because the stored item is
					// later treated as TElPublicKeyMaterial.
					if (objType != 0x3)
					{
						bp.FailureResponse(RequestOperation.Operation, 12, "Object specified is not able to be certified", RequestOperation.UniqueID, null);
						return;
					}
					if (bp.ObjectIsArchived(obj_storage, existing_obj_index))
					{
						bp.FailureResponse(RequestOperation.Operation, 13, "Object is archived", RequestOperation.UniqueID, null);
						return;
					}
					// The key's existing ID is carried over so that the certificate is stored
					// under the same key ID.
					ExistingKeyID = FStorage.get_KeyIDs(existing_obj_index);
					// Without a subject from the template, a common-name RDN with the value KMIP
					// is added so the certificate is never generated with an empty subject.
					if (!HasSubjectName)
						fcert.SubjectRDN.Add(SBConstants.__Global.SB_CERT_OID_COMMON_NAME, SBStrUtils.__Global.StrToUTF8("KMIP"), 19);
					fcert.PreserveKeyMaterial = true;
					// PreserveKeyMaterial is set before SetKeyMaterial so the stored public key is
					// reused rather than regenerated.
					fcert.SetKeyMaterial((object)FStorage[existing_obj_index] as TElPublicKeyMaterial);
					bp.DoBeforeGenerateCertificate(FConnectionId, fcert, null);
					try
					{
						// The certificate is signed by the CA using the algorithm of the key it
						// carries. Exceptions are turned into failure responses.
						fcert.Generate(FCACertificate, fcert.PublicKeyAlgorithm, 0);
					}
					catch (Exception E3)
					{
						bp.FailureResponse(RequestOperation.Operation, 10, E3.Message, RequestOperation.UniqueID, null);
						return;
					}
				}
				// The after-generation hook runs in both branches, before anything is written to
				// storage.
				bp.DoAfterGenerateCertificate(FConnectionId, UID, fcert);
				// When no key ID was found, random 10-character IDs are drawn until one is unused
				// both as a key ID and as an object ID.
				if (ExistingKeyID == null || ExistingKeyID.Length == 0)
				{
					do
					{
						ExistingKeyID = SBUtils.__Global.BytesOfString(SBRandom.__Global.SBRndString(10));
						Res = FStorage.FindKey(ExistingKeyID) == -1 && FStorage.Find(ExistingKeyID) == -1;
					}
					while (!(Res));
				}
				attrstorage = new TElKMIPTemplateAttribute();
				attrlocal = new TElKMIPTemplateAttribute();
				// A return value of -1 means nothing was stored, so no attributes or links are
				// written.
				obj_index = FStorage.Add(fcert, UseExistingKey, false, ExistingKeyID);
				if (obj_index == -1)
				{
					bp.FailureResponse(RequestOperation.Operation, 10, "Error saving data", RequestOperation.UniqueID, null);
					return;
				}
				// From this point ExistingKeyID holds the stored certificate's ID, and that value
				// is what both attribute sets record below.
				ExistingKeyID = FStorage.get_CertificateIDs(obj_index);
				if (UseExistingKey)
				{
					// The loop scans key matches for that ID starting at index i, and stops at the
					// first public key it finds or when FindKey returns -1. For example, if
					// matches sit at 4 (not a public key) and 7 (a public key), existing_obj_index
					// becomes 7.
					i = 0;
					do
					{
						nTemp1 = FStorage.FindKey(ExistingKeyID, i);
						i = nTemp1 + 1;
						if (nTemp1 > -1 && (object)FStorage[nTemp1] is TElPublicKeyMaterial && ((TElPublicKeyMaterial)(object)FStorage[nTemp1]).PublicKey)
							existing_obj_index = nTemp1;
					}
					while (!(nTemp1 == -1 || existing_obj_index != -1));
				}
				// attrstorage describes the new certificate and attrlocal describes the key
				// object. Both start from the client's template.
				bp.CopyAttributes(RequestOperation.TemplateAttribute, attrstorage);
				bp.CopyAttributes(RequestOperation.TemplateAttribute, attrlocal);
				// The certificate's mask is recomputed from the stored certificate. The key object
				// receives the client's original mask attribute instead.
				attrstorage.AddCryptographicUsageMask(SBKMIPCommon.__Global.GetCertificateKeyUsage(FStorage[obj_index]));
				attr = RequestOperation.TemplateAttribute.GetItemByName("Cryptographic Usage Mask", 0);
				if (attr != null)
					attrlocal.Add(attr);
				attrstorage.AddUniqueIdentifier(UID);
				attrlocal.AddUniqueIdentifier(ObjectID);
				attrstorage.AddObjectType(1);
				attrlocal.AddObjectType(3);
				attrstorage.AddCryptographicAlgorithm(SBKMIPCommon.__Global.KMIPPublicKeyAlgorithm(FStorage[obj_index].KeyMaterial.Algorithm));
				// Algorithm and length for the key object are added only when a key object was
				// located.
				if (existing_obj_index != -1)
					attrlocal.AddCryptographicAlgorithm(SBKMIPCommon.__Global.KMIPPublicKeyAlgorithm(((object)FStorage[existing_obj_index] as TElPublicKeyMaterial).Algorithm));
				attrstorage.AddCryptographicLength(FStorage[obj_index].KeyMaterial.Bits);
				if (existing_obj_index != -1)
					attrlocal.AddCryptographicLength(((object)FStorage[existing_obj_index] as TElPublicKeyMaterial).Bits);
				attrstorage.AddDigitalSignatureAlgorithm(SBKMIPCommon.__Global.KMIPSignatureAlgorithm(FStorage[obj_index].SignatureAlgorithm), 0);
				attrstorage.AddCertificateLength(FStorage[obj_index].CertificateSize);
				attrstorage.AddCertificateType(1);
				attrstorage.AddInitialDate(CurrentDate);
				attrlocal.AddInitialDate(CurrentDate);
				attrstorage.AddLastChangeDate(CurrentDate);
				attrlocal.AddLastChangeDate(CurrentDate);
				attrstorage.AddOriginalCreationDate(CurrentDate);
				attrlocal.AddOriginalCreationDate(CurrentDate);
				attrstorage.AddFresh(true);
				attrlocal.AddFresh(true);
				// Activation and deactivation dates mirror the certificate's validity, and an
				// empty date is skipped.
				if (!SBUtils.__Global.IsEmptyDateTime(FStorage[obj_index].ValidFrom))
				{
					attrstorage.AddActivationDate(FStorage[obj_index].ValidFrom);
					attrlocal.AddActivationDate(FStorage[obj_index].ValidFrom);
				}
				if (!SBUtils.__Global.IsEmptyDateTime(FStorage[obj_index].ValidTo))
				{
					attrstorage.AddDeactivationDate(FStorage[obj_index].ValidTo);
					attrlocal.AddDeactivationDate(FStorage[obj_index].ValidTo);
					// State is chosen from the validity period. An end date that is not after now
					// gives state 3; otherwise a start date that is not after now gives 2;
					// otherwise 1. With ValidFrom equal to now and ValidTo a year ahead, the
					// result is 2.
					if (!SBUtils.__Global.DateTimeAfter(FStorage[obj_index].ValidTo, CurrentDate))
					{
						attrstorage.AddState(3);
						attrlocal.AddState(3);
					}
					else if (!SBUtils.__Global.DateTimeAfter(FStorage[obj_index].ValidFrom, CurrentDate))
					{
						attrstorage.AddState(2);
						attrlocal.AddState(2);
					}
					else
					{
						attrstorage.AddState(1);
						attrlocal.AddState(1);
					}
				}
				else if (!SBUtils.__Global.DateTimeAfter(FStorage[obj_index].ValidFrom, CurrentDate))
				{
					attrstorage.AddState(2);
					attrlocal.AddState(2);
				}
				else
				{
					attrstorage.AddState(1);
					attrlocal.AddState(1);
				}
				// An existing key-ID attribute in attrstorage has its value replaced. Only when
				// none is found is a new one appended, so the set never holds two such attributes.
				Res = false;
				DumperAuxIntVar2 = attrstorage.Count - 1;
				for (i = 0; i <= DumperAuxIntVar2; i++)
					if (attrstorage[i] is TElKMIPCommonAttribute && (SBStrUtils.__Global.StringEquals(((TElKMIPCommonAttribute)attrstorage[i]).Name, SBUtils.__Global.StringOfBytes(SBCryptoProv.__Global.SB_OBJPROP_ID)) || SBStrUtils.__Global.StringEquals(((TElKMIPCommonAttribute)attrstorage[i]).Name, SBUtils.__Global.StringOfBytes(SBCryptoProv.__Global.SB_KEYPROP_ID))))
					{
						((TElKMIPCommonAttribute)attrstorage[i]).Value = SBUtils.__Global.StringOfBytes(ExistingKeyID);
						Res = true;
						break;
					}
				if (!Res)
					attrstorage.AddCommonAttribute(SBUtils.__Global.StringOfBytes(SBCryptoProv.__Global.SB_OBJPROP_ID), SBUtils.__Global.StringOfBytes(ExistingKeyID));
				// The same replace-or-append step runs for the key object's attributes, but only
				// in the certificate request branch.
				if (UseExistingKey)
				{
					Res = false;
					DumperAuxIntVar2 = attrlocal.Count - 1;
					for (i = 0; i <= DumperAuxIntVar2; i++)
						if (attrlocal[i] is TElKMIPCommonAttribute && (SBStrUtils.__Global.StringEquals(((TElKMIPCommonAttribute)attrlocal[i]).Name, SBUtils.__Global.StringOfBytes(SBCryptoProv.__Global.SB_OBJPROP_ID)) || SBStrUtils.__Global.StringEquals(((TElKMIPCommonAttribute)attrlocal[i]).Name, SBUtils.__Global.StringOfBytes(SBCryptoProv.__Global.SB_KEYPROP_ID))))
						{
							((TElKMIPCommonAttribute)attrlocal[i]).Value = SBUtils.__Global.StringOfBytes(ExistingKeyID);
							Res = true;
							break;
						}
					if (!Res)
						attrlocal.AddCommonAttribute(SBUtils.__Global.StringOfBytes(SBCryptoProv.__Global.SB_OBJPROP_ID), SBUtils.__Global.StringOfBytes(ExistingKeyID));
				}
				// An existing Cryptographic Parameters attribute has its algorithm overwritten
				// with the certificate key's algorithm. Otherwise a new one is built and added to
				// both sets.
				attr = attrstorage.GetItemByName("Cryptographic Parameters", 0);
				if (attr != null)
				{
					((TElKMIPCryptographicParametersAttribute)attr).CryptographicAlgorithm = SBKMIPCommon.__Global.KMIPPublicKeyAlgorithm(FStorage[obj_index].KeyMaterial.Algorithm);
					if (existing_obj_index != -1)
					{
						attr = attrlocal.GetItemByName("Cryptographic Parameters", 0);
						((TElKMIPCryptographicParametersAttribute)attr).CryptographicAlgorithm = SBKMIPCommon.__Global.KMIPPublicKeyAlgorithm(((object)FStorage[existing_obj_index] as TElPublicKeyMaterial).Algorithm);
					}
				}
				else
				{
					cp = new TElKMIPCryptographicParametersAttribute();
					try
					{
						cp.CryptographicAlgorithm = SBKMIPCommon.__Global.KMIPPublicKeyAlgorithm(FStorage[obj_index].KeyMaterial.Algorithm);
						attrstorage.Add(cp);
						attrlocal.Add(cp);
					}
					finally
					{
						Obj = cp;
						SBUtils.__Global.FreeAndNil(ref Obj);
						cp = null;
					}
				}
				// The certificate identifier attribute needs both a non-empty issuer and a
				// non-empty serial number. Subject and issuer attributes are each added only when
				// their encoding is non-empty.
				if (FStorage[obj_index].IssuerRDN.SaveToBuffer() != null && FStorage[obj_index].IssuerRDN.SaveToBuffer().Length > 0 && FStorage[obj_index].SerialNumber != null && FStorage[obj_index].SerialNumber.Length > 0)
					attrstorage.AddX509CertificateIdentifier(FStorage[obj_index].IssuerRDN.SaveToBuffer(), FStorage[obj_index].SerialNumber);
				if (FStorage[obj_index].SubjectRDN.SaveToBuffer() != null && FStorage[obj_index].SubjectRDN.SaveToBuffer().Length > 0)
					attrstorage.AddX509CertificateSubject(FStorage[obj_index].SubjectRDN.SaveToBuffer(), new byte[0][]);
				if (FStorage[obj_index].IssuerRDN.SaveToBuffer() != null && FStorage[obj_index].IssuerRDN.SaveToBuffer().Length > 0)
					attrstorage.AddX509CertificateIssuer(FStorage[obj_index].IssuerRDN.SaveToBuffer(), new byte[0][]);
				// Links are added only when a key object is known. The certificate links to
				// ObjectID and the key object links back to UID.
				if (existing_obj_index != -1)
				{
					attrstorage.AddLink(0x102, ObjectID, 0);
					attrlocal.AddLink(0x101, UID, 0);
				}
				// The certificate's attributes are saved first. If that fails, nothing is written
				// for the key object.
				if (bp.SaveAtributes((short)0, obj_index, attrstorage))
				{
					if (UseExistingKey)
					{
						if (!bp.SaveAtributes((short)1, existing_obj_index, attrlocal))
						{
							bp.FailureResponse(RequestOperation.Operation, 256, "Error saving data", RequestOperation.UniqueID, null);
							return;
						}
					}
					else
					{
						// In the existing-key branch, the key object's attributes are not
						// replaced. Only a new Link entry is appended to its stored attribute
						// names.
						_AttrNames = bp.GetAttributeNames(obj_storage, existing_obj_index);
						try
						{
							i = 0;
							// The first free Link index is found by probing names in order. If
							// indices 0 and 1 already exist, the new link is stored at index 2.
							while (_AttrNames.IndexOf(bp.StorageAttributeName("Link", i)) > -1)
								i++;
							TElKMIPLinkAttribute LocalKMIPLinkAttribute1 = new TElKMIPLinkAttribute(0x101, UID, i);
							try
							{
								bp.SetAttributeValue(obj_storage, existing_obj_index, "Link", i, bp.AttributeValueAsByteArray(LocalKMIPLinkAttribute1));
								_AttrNames.Add(bp.StorageAttributeName("Link", i));
							}
							finally
							{
								Obj = LocalKMIPLinkAttribute1;
								SBUtils.__Global.FreeAndNil(ref Obj);
								LocalKMIPLinkAttribute1 = null;
							}
							// The updated name list is written back so the new Link entry can be
							// found by later attribute reads.
							bp.SaveAttributeNames(obj_storage, existing_obj_index, _AttrNames);
						}
						finally
						{
							Obj = _AttrNames;
							SBUtils.__Global.FreeAndNil(ref Obj);
							_AttrNames = null;
						}
					}
					// The Certify response returns the new certificate's UID and its attributes.
					// Success is set only after this call.
					bp.Certify(0, UID, attrstorage, RequestOperation.UniqueID, null, null);
					Success = true;
				}
				else
				{
					bp.FailureResponse(RequestOperation.Operation, 256, "Error saving data", RequestOperation.UniqueID, null);
					return;
				}
			}
			finally
			{
				// The working certificate and both attribute sets are freed on every path,
				// including each early return inside the try block.
				Obj = fcert;
				SBUtils.__Global.FreeAndNil(ref Obj);
				fcert = null;
				Obj = attrstorage;
				SBUtils.__Global.FreeAndNil(ref Obj);
				attrstorage = null;
				Obj = attrlocal;
				SBUtils.__Global.FreeAndNil(ref Obj);
				attrlocal = null;
			}
		}
	}
}
