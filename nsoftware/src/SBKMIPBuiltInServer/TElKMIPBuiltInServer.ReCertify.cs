/*
 * Handles a ReCertify request by issuing a new certificate for the key pair behind an existing
 * stored certificate, signed by the server's CA certificate FCACertificate. It finds the old
 * certificate by the request identifier or the ID placeholder, then follows its public-key link to
 * the stored key. It builds the new certificate either from a supplied PKCS#10 request, whose key
 * must match the stored key, or from the stored public key itself. Validity comes from the old
 * object's Activation and Deactivation Date, shifted when Offset is positive. It stores the new
 * certificate with a fresh identifier and an attribute template, adds a replacement link to the
 * old certificate, and points the key's certificate link at the new identifier.
 */
namespace SBKMIPBuiltInServer
{
  using System;

  using SBUtils;
  using SBKMIPServer;
  using SBKMIPCommon;
  using SBKMIPAttributes;
  using SBKMIPOperations;
  using SBPublicKeyCrypto;
  using SBPKCS10;
  using SBX509;
  using SBX509Ex;
  using SBStringList;
  using SBDumper;
  using static SBStrUtils.__Global;

  public partial class TElKMIPBuiltInServer : TElKMIPBaseServer
  { 
    /// <summary>
    /// Executes one request; the caller reads Success, and every early return leaves it false after
    /// sending a FailureResponse.
    /// </summary>
    protected internal override void DoReCertify(TElKMIPReCertifyRequest RequestOperation, ref bool Success)
    {
      // Named local codes for result reasons, object types, states and link types; these exact
      // values are written into responses and stored attributes.
      const int ReasonItemNotFound = 1;
      const int ReasonOperationNotSupported = 5;
      const int ReasonInvalidField = 7;
      const int ReasonCryptographicFailure = 10;
      const int ReasonIllegalOperation = 11;
      const int ReasonPermissionDenied = 12;
      const int ReasonObjectArchived = 13;
      const int ReasonGeneralFailure = 256;
      const int ObjectTypeCertificate = 1;
      const int CertificateTypeX509 = 1;
      const int StatePreActive = 1;
      const int StateActive = 2;
      const int StateDeactivated = 3;
      // The public-key link on the old certificate leads to the key pair, and a replacement link
      // there marks it as already replaced; the replaced-object link goes on the new certificate.
      const int LinkCertificate = 257;
      const int LinkPublicKey = 258;
      const int LinkReplacementObject = 262;
      const int LinkReplacedObject = 263;
      const int Asn1PrintableString = 19;

      string uid;
      string identifier;
      string keyidentifier;
      DateTime now, activationdate, deactivationdate;
      // otid and atid receive the table identifiers that FindObject reports for the certificate
      // and the linked key; index and certindex are their positions, so certindex belongs to the
      // key object, not a certificate.
      short otid = 0;
      short atid = 0;
      int index, newcertindex, certindex, objtype;
      TElStringList al;
      TElKMIPAttribute attr;
      TElKMIPTemplateAttribute tatt;
      string spn;
      int attrlen = 0;
      int i;
      TElX509CertificateEx cert = null;
      TElCertificateRequest csr = null;
      bool subjectrdndefined;
      byte[] ski;
      object freed;

      // Debug output of the request fields only; it runs only when a dumper exists with a level
      // other than none, and it has no effect on processing.
      if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone))
      {
        SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoReCertify", "Execution of the request to renew an existing certificate for the same key pair");
        SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoReCertify", "UniqueIdentifier: " + RequestOperation.UniqueIdentifier);
        SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoReCertify", "Certificate Request Type: " + IntToStr(RequestOperation.CertificateRequestType));
        SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoReCertify", "Certificate Request:");
        SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoReCertify", RequestOperation.CertificateRequest, 0, RequestOperation.CertificateRequest == null ? 0 : RequestOperation.CertificateRequest.Length);
        SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoReCertify", "Offset: " + IntToStr(RequestOperation.Offset));
        if (RequestOperation.TemplateAttribute.Count > 0)
        {
          SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoReCertify", "Template Attributes:");
          for (i = 0; i <= RequestOperation.TemplateAttribute.Count - 1; i++)
            SBKMIPAttributes.__Global.DumperKMIPAttribute(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoReCertify", RequestOperation.TemplateAttribute[i]);
        }
        else
          SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoReCertify", "Template Attributes: empty");
      }
      // Cleared first so that every return before the final save reports failure.
      Success = false;	  
      
      // Error no CA
      if (FCACertificate == null)
      {
        // Without a CA certificate there is nothing to sign the new certificate with, so the whole
        // operation is reported as unsupported.
        FailureResponse(RequestOperation.Operation, ReasonOperationNotSupported, 
          "Operation not supported", RequestOperation.UniqueID, null);
        return;
      }      

      // Generate new certificate using stored public key
      certindex = -1;

      // Get uid of certificate
      keyidentifier = "";
      uid = RequestOperation.UniqueIdentifier;
      // An empty identifier falls back to FIDPlaceholder only when FCanUseIDPlaceholder is set; if
      // it is still empty, the request fails with item-not-found.
      if ((uid == "") && (FCanUseIDPlaceholder))
        uid = FIDPlaceholder;
      if (uid == "")
      {
        FailureResponse(RequestOperation.Operation, ReasonItemNotFound, 
          "UniqueIdentifier is empty", RequestOperation.UniqueID, null);
        return;
      }

      // Find certificate
      index = FindObject(uid, ref otid);
      if (index == -1)
      {
        FailureResponse(RequestOperation.Operation, ReasonItemNotFound, 
          "Object not found", RequestOperation.UniqueID, null);
        return;
      }
      // A missing or unreadable Object Type becomes 0, so such objects take the rejection branch
      // below instead of raising an exception.
      try // Check the type of the object
      {
        objtype = GetIntegerValue(GetAttributeValue(otid, index, "Object Type", 0));
      }
      catch (Exception)
      {
        objtype = 0;
      }
      if (objtype != ObjectTypeCertificate)
      {
        FailureResponse(RequestOperation.Operation, ReasonPermissionDenied, 
          "Object specified is not able to be re-keyed", RequestOperation.UniqueID, null);
        return;
      }
      // Archived certificates are refused before any of their links are read.
      if (ObjectIsArchived(otid, index))
      {
        FailureResponse(RequestOperation.Operation, ReasonObjectArchived,
          "Object is archived", RequestOperation.UniqueID, null);
        return;
      }
      // Find linked public key
      al = GetAttributeNames(otid, index);
      // Stored attribute names carry a position; KMIPAttributeName returns the bare name and sets
      // attrlen, which is then passed with the name to read that particular value.
      try
      {
        for (i = 0; i <= al.Count - 1; i++)
        {
          spn = KMIPAttributeName(al[i], ref attrlen);
          if (StringEquals(spn, "Link"))
          {
            attr = AttributeFromByteArray("Link", GetAttributeValue(otid, index, spn, attrlen), attrlen);
            if (attr != null)
            {
              try
              {
                // An existing replacement link means this certificate was already re-certified;
                // the return still runs both finally blocks, so attr and al are freed.
                if ((attr as TElKMIPLinkAttribute).LinkType == LinkReplacementObject) // Already replaced
                {
                  FailureResponse(RequestOperation.Operation, ReasonPermissionDenied, 
                    "Object specified is not able to be re-keyed", RequestOperation.UniqueID, null);
                  return;
                }
                // Public key link
                if ((attr as TElKMIPLinkAttribute).LinkType == LinkPublicKey)
                {
                  keyidentifier = (attr as TElKMIPLinkAttribute).ObjectIdentifier;
                  certindex = FindObject(keyidentifier, ref atid);
                }
              }
              finally
              {
                freed = attr;
                SBUtils.__Global.FreeAndNil(ref freed);
              }
            }
          }
        }
      }
      finally
      {
        freed = al;
        SBUtils.__Global.FreeAndNil(ref freed);
      }
      // Still -1 when the certificate has no public-key link or the linked object cannot be found.
      if (certindex == -1)
      {
        FailureResponse(RequestOperation.Operation, ReasonItemNotFound, 
          "Object not found", RequestOperation.UniqueID, null);
        return;
      }

      // Check operation attributes
      attr = RequestOperation.TemplateAttribute.GetItemByName("Cryptographic Usage Mask", 0);
      if (attr == null)
      {
        FailureResponse(RequestOperation.Operation, ReasonItemNotFound, 
          "Cryptographic usage mask is not set", RequestOperation.UniqueID, null);
        return;
      }

      // The outer finally frees cert on every path, including the returns inside the nested
      // blocks.
      cert = new TElX509CertificateEx(null);
      try
      {
        // Generate new identifier and get parameters from operation
        identifier = GenerateUniqueIdentifier("");
        now = SBUtils.__Global.DateTimeNow();
        // IDs of the key object; when empty, a random ID is generated after signing.
        ski = FStorage.get_KeyIDs(certindex);

        subjectrdndefined = false;

        // Serial number
        attr = RequestOperation.TemplateAttribute.GetItemByName("X.509 Certificate Identifier", 0);
        // Without this template attribute the serial number is not set here.
        if (attr != null)
        {
          cert.SerialNumber = (attr as TElKMIPX509CertificateIdentifierAttribute).CertificateSerialNumber;
        }

        // Subject
        attr = RequestOperation.TemplateAttribute.GetItemByName("X.509 Certificate Subject", 0);
        if (attr != null)
        {
          // Remembered so the stored-key path adds no default common name; the CSR path replaces
          // this subject anyway.
          subjectrdndefined = true;
          cert.SubjectRDN.LoadFromBuffer((attr as TElKMIPX509CertificateSubjectAttribute).SubjectDistinguishedName,
            0, (attr as TElKMIPX509CertificateSubjectAttribute).SubjectDistinguishedName == null ? 0 : (attr as TElKMIPX509CertificateSubjectAttribute).SubjectDistinguishedName.Length, false);
        }

        // Hash algorithm
        attr = RequestOperation.TemplateAttribute.GetItemByName("Cryptographic Parameters", 0);
        if (attr != null)
        {
          cert.PreferredHashAlgorithm = SBKMIPCommon.__Global.HashAlgorithmFromKMIP((attr as TElKMIPCryptographicParametersAttribute).HashingAlgorithm);
        }

        // Key usage
        attr = RequestOperation.TemplateAttribute.GetItemByName("Cryptographic Usage Mask", 0);
        SBKMIPCommon.__Global.SetCertificateKeyUsage((attr as TElKMIPCryptographicUsageMaskAttribute).Value, cert);
        // Positive offset: the new validity starts Offset seconds after now and keeps the old
        // lifetime. For example, activation at day 0, deactivation at day 365, now at day 400 and
        // Offset 86400 give ValidFrom day 401 and ValidTo 365 + 401 = day 766.
        if (RequestOperation.Offset > 0)
        {
          try
          {
            activationdate = GetDateTimeValue(GetAttributeValue(otid, index, "Activation Date", 0));
          }
          catch (Exception)
          {
            // The offset calculation needs the old Activation Date, so its absence is an illegal
            // operation; the return still frees cert through the outer finally.
            FailureResponse(RequestOperation.Operation, ReasonIllegalOperation, 
              "An offset cannot be used to specify new Process Start, Protect Stop and/or " +
              "Deactivation Date attribute values since no Activation Date has been specified for the existing key", RequestOperation.UniqueID, null);
            return;
          }
          cert.ValidFrom = SBUtils.__Global.DateTimeAddSeconds(now, RequestOperation.Offset);
          try
          {
            deactivationdate = GetDateTimeValue(GetAttributeValue(otid, index, "Deactivation Date", 0));
            cert.ValidTo = deactivationdate + (cert.ValidFrom - activationdate);
          }
          catch (Exception)
          {
            // No Deactivation Date: the certificate is valid for one year from ValidFrom.
            cert.ValidTo = SBUtils.__Global.DateTimeAddYears(cert.ValidFrom, 1);
          }
        }
        else
        {
          // Zero or negative offset: the old dates are copied, falling back to now and to
          // ValidFrom plus one year.
          try
          {
            cert.ValidFrom = GetDateTimeValue(GetAttributeValue(otid, index, "Activation Date", 0));
          }
          catch (Exception)
          {
            cert.ValidFrom = now;
          }
          try
          {
            cert.ValidTo = GetDateTimeValue(GetAttributeValue(otid, index, "Deactivation Date", 0));
          }
          catch (Exception)
          {
            cert.ValidTo = SBUtils.__Global.DateTimeAddYears(cert.ValidFrom, 1);
          }
        }

        // CSR
        if (RequestOperation.CertificateRequest?.Length > 0)
        {
          csr = new TElCertificateRequest(null);
          try
          {
            try
            {
              // Only PKCS#10 in DER (2) or PEM (3) is parsed; CRMF and PGP are reported as
              // unsupported, and any other value as an invalid field.
              switch (RequestOperation.CertificateRequestType)
              {
                case 2: // PKCS#10
                  csr.LoadFromBuffer(RequestOperation.CertificateRequest);
                  break;
                case 3: // PKCS#10 in PEM
                  csr.LoadFromBufferPEM(RequestOperation.CertificateRequest);
                  break;
                case 1: // CRMF
                case 4: // PGP
                  FailureResponse(RequestOperation.Operation, ReasonOperationNotSupported, 
                    "Operation not supported", RequestOperation.UniqueID, null);
                  return;
                default:
                  FailureResponse(RequestOperation.Operation, ReasonInvalidField, 
                    "Invalid certificate request type", RequestOperation.UniqueID, null);
                  return;
              }
              // The CSR must carry the same key as the stored key object, so re-certification
              // cannot move to a different key pair.
              if (!FStorage[certindex].Equals(csr.KeyMaterial, true))
              {
                FailureResponse(RequestOperation.Operation, ReasonInvalidField,
                  "Invalid certificate request key", RequestOperation.UniqueID, null);                
                return;
              }
              // The CSR's subject replaces any subject loaded from the template, and its
              // extensions are assigned onto the certificate before the hook and signing.
              cert.SubjectRDN.Assign(csr.Subject);
              cert.Extensions.Assign(csr.Extensions);
              // Hook for adjusting the certificate before the CA signs it; exceptions from
              // parsing, the key check, the hook or generation all become a cryptographic-failure
              // response with the exception's message.
              DoBeforeGenerateCertificate(FConnectionId, cert, csr);
              FCACertificate.Generate(csr, cert, true);
            }
            catch (Exception E)
            {
              FailureResponse(RequestOperation.Operation, ReasonCryptographicFailure, 
                E.Message, RequestOperation.UniqueID, null);
              return;
            }
          }
          finally
          {
            freed = csr;
            SBUtils.__Global.FreeAndNil(ref freed);
          }
        }
        else
        {
          if (!subjectrdndefined)
            cert.SubjectRDN.Add((byte[])SBConstants.__Global.SB_CERT_OID_COMMON_NAME, StrToUTF8("KMIP"), Asn1PrintableString);
          cert.PreserveKeyMaterial = true; // Needed to see this key in a resulting certificate
          // The stored key is cast to public key material; the certificate is then signed by
          // FCACertificate using that key's algorithm.
          cert.SetKeyMaterial(FStorage[certindex] as TElPublicKeyMaterial);
          DoBeforeGenerateCertificate(FConnectionId, cert, null);
          try
          {
            cert.Generate(FCACertificate, cert.PublicKeyAlgorithm, 0);
          }
          catch (Exception E)
          {
            FailureResponse(RequestOperation.Operation, ReasonCryptographicFailure, 
              E.Message, RequestOperation.UniqueID, null);
            return;
          }
        }

        // Runs after either signing path, with the new identifier.
        DoAfterGenerateCertificate(FConnectionId, identifier, cert);

        // Generate ID if not defined
        if ((ski == null) || (ski.Length == 0))
        {
          // Random 10-character IDs are drawn until one matches neither a stored key nor a stored
          // certificate.
          do
          {
            ski = SBUtils.__Global.BytesOfString(SBRandom.__Global.SBRndString(10));
          } while ((FStorage.FindKey(ski) != -1) || (FStorage.Find(ski) != -1));
        }

        // Save certificate in table
        tatt = new TElKMIPTemplateAttribute();
        try
        {
          // Add returns -1 on failure; on success the ID is read back from storage, since storage
          // owns the stored value.
          newcertindex = FStorage.Add(cert, false, false, ski);
          if (newcertindex == -1)
          {
            FailureResponse(RequestOperation.Operation, ReasonCryptographicFailure, 
              "Error saving data", RequestOperation.UniqueID, null);
            return;
          }
          ski = FStorage.get_CertificateIDs(newcertindex);

          // Save user-defined atributes
          CopyAttributes(RequestOperation.TemplateAttribute, tatt);

          // Save internal attributes
          tatt.AddCryptographicUsageMask(SBKMIPCommon.__Global.GetCertificateKeyUsage(FStorage[newcertindex]));
          tatt.AddUniqueIdentifier(identifier);
          tatt.AddObjectType(ObjectTypeCertificate);
          tatt.AddCryptographicLength(FStorage[newcertindex].KeyMaterial.Bits);
          tatt.AddDigitalSignatureAlgorithm(SBKMIPCommon.__Global.KMIPSignatureAlgorithm(FStorage[newcertindex].SignatureAlgorithm), 0);
          tatt.AddCertificateLength(FStorage[newcertindex].CertificateSize);
          tatt.AddCertificateType(CertificateTypeX509);
          tatt.AddInitialDate(now);
          tatt.AddLastChangeDate(now);
          tatt.AddOriginalCreationDate(now);
          // State follows validity: an expired ValidTo gives Deactivated, otherwise a ValidFrom
          // not later than now gives Active, else Pre-Active. With no ValidTo, only the ValidFrom
          // test applies.
          if (!SBUtils.__Global.IsEmptyDateTime(FStorage[newcertindex].ValidTo))
          {
            tatt.AddDeactivationDate(FStorage[newcertindex].ValidTo);
            if (!SBUtils.__Global.DateTimeAfter(FStorage[newcertindex].ValidTo, now))
              tatt.AddState(StateDeactivated);
            else if (!SBUtils.__Global.DateTimeAfter(FStorage[newcertindex].ValidFrom, now))
              tatt.AddState(StateActive);
            else
              tatt.AddState(StatePreActive);
          }
          else if (!SBUtils.__Global.DateTimeAfter(FStorage[newcertindex].ValidFrom, now))
            tatt.AddState(StateActive);
          else
            tatt.AddState(StatePreActive);
          // The new certificate links back to the old uid at position 0 and to the key at position
          // 1.
          tatt.AddLink(LinkReplacedObject, uid, 0); // Replaced certificate
          tatt.AddLink(LinkPublicKey, keyidentifier, 1); // Public key

          // Certificate ids
          if ((FStorage[newcertindex].IssuerRDN.SaveToBuffer() != null)
            && (FStorage[newcertindex].IssuerRDN.SaveToBuffer().Length > 0)
            && (FStorage[newcertindex].SerialNumber != null)
            && (FStorage[newcertindex].SerialNumber.Length > 0))
            tatt.AddX509CertificateIdentifier(FStorage[newcertindex].IssuerRDN.SaveToBuffer(), FStorage[newcertindex].SerialNumber);
          if ((FStorage[newcertindex].SubjectRDN.SaveToBuffer() != null) && (FStorage[newcertindex].SubjectRDN.SaveToBuffer().Length > 0))
            tatt.AddX509CertificateSubject(FStorage[newcertindex].SubjectRDN.SaveToBuffer());
          if ((FStorage[newcertindex].IssuerRDN.SaveToBuffer() != null) && (FStorage[newcertindex].IssuerRDN.SaveToBuffer().Length > 0))
            tatt.AddX509CertificateIssuer(FStorage[newcertindex].IssuerRDN.SaveToBuffer());

          // Copy attributes of the source certificate and link it to the new one
          al = GetAttributeNames(otid, index);
          try
          {
            for (i = 0; i < al.Count; i++)
            {
              spn = KMIPAttributeName(al[i], ref attrlen);
              // Skip attributes which cannot be copied
              if (
                !StringEquals(spn, "Unique Identifier") &&
                !StringEquals(spn, "Initial Date") &&
                !StringEquals(spn, "Original Creation Date") &&
                !StringEquals(spn, "Revocation Reason") &&
                !StringEquals(spn, "Activation Date") &&
                !StringEquals(spn, "Deactivation Date") &&
                !StringEquals(spn, "Destroy Date") &&
                !StringEquals(spn, "Compromise Occurrence Date") &&
                !StringEquals(spn, "Compromise Date") &&
                !StringEquals(spn, "Revocation Reason") &&
                !StringEquals(spn, "Digest") &&
                !StringEquals(spn, "State") &&
                !StringEquals(spn, "Link") &&
                !StringEquals(spn, "Last Change Date") &&
                !StringEquals(spn, "Object Type") &&
                !StringEquals(spn, "Cryptographic Length") &&
                !StringEquals(spn, "Digital Signature Algorithm") &&
                !StringEquals(spn, "Certificate Length") &&
                !StringEquals(spn, "Certificate Type") &&
                !StringEquals(spn, "Certificate Identifier") &&
                !StringEquals(spn, "Certificate Issuer") &&
                !StringEquals(spn, "Certificate Subject") &&
                !StringEquals(spn, "Random Number Generator"))
              {
                attr = AttributeFromByteArray(spn, GetAttributeValue(otid, index, spn, attrlen), attrlen);
                if (attr != null)
                {
                  try
                  {
                    // Move name to the new certificate
                    if (StringEquals(spn, "Name"))
                    {
                      // Name moves rather than copies: the entry is removed from the old
                      // certificate's name list and its value blanked, and i is decremented so
                      // that the entry shifted into slot i after RemoveAt is not skipped.
                      tatt.Add(attr);
                      al.RemoveAt(i);
                      SetAttributeValue(otid, index, spn, attrlen, SBUtils.__Global.EmptyArray());
                      i--;
                    }
                    else
                      // Usage limits
                    if (StringEquals(spn, "Usage Limits"))
                    {
                      (attr as TElKMIPUsageLimitsAttribute).ULCount = (attr as TElKMIPUsageLimitsAttribute).ULTotal; // Reset count
                      // The copied usage limits start over, with the count reset to the total.
                      tatt.Add(attr);
                    }
                    else
                    {
                      tatt.Add(attr);                          
                    }
                  }
                  finally
                  {
                    freed = attr;
                    SBUtils.__Global.FreeAndNil(ref freed);
                  }
                }
              }
            }

            // Link to replacement certificate
            i = 0;
            // Finds the first unused Link position on the old certificate; with Link entries at
            // positions 0 and 1, i becomes 2.
            while (al.IndexOf(StorageAttributeName("Link", i)) > -1)
              i++;

            attr = new TElKMIPLinkAttribute(LinkReplacementObject, identifier, i);
            try
            {
              // The replacement link and its name are written to the old certificate, and
              // SaveAttributeNames then stores the updated name list, which also drops any moved
              // Name entries.
              SetAttributeValue(otid, index, "Link", i, AttributeValueAsByteArray(attr));
              al.Add(StorageAttributeName("Link", i));
            }
            finally
            {
              freed = attr;
              SBUtils.__Global.FreeAndNil(ref freed);
            }
            SaveAttributeNames(otid, index, al);
          }
          finally
          {
            freed = al;
            SBUtils.__Global.FreeAndNil(ref freed);
          }

          // Retargets the key object's first certificate link to the new identifier and stops
          // there; if it has none, nothing changes.
          al = GetAttributeNames(atid, certindex);
          try
          {
            for (i = 0; i <= al.Count - 1; i++)
            {
              spn = KMIPAttributeName(al[i], ref attrlen);
              if (StringEquals(spn, "Link"))
              {
                attr = AttributeFromByteArray(spn, GetAttributeValue(atid, certindex, spn, attrlen), attrlen);
                if (attr != null)
                {
                  try
                  {
                    if ((attr as TElKMIPLinkAttribute).LinkType == LinkCertificate) // Certificate link of the public key
                    {
                      (attr as TElKMIPLinkAttribute).ObjectIdentifier = identifier;
                      SetAttributeValue(atid, certindex, spn, attrlen, AttributeValueAsByteArray(attr));
                      break;
                    }
                  }
                  finally
                  {
                    freed = attr;
                    SBUtils.__Global.FreeAndNil(ref freed);
                  }
                }
              }
            }
          }
          finally
          {
            freed = al;
            SBUtils.__Global.FreeAndNil(ref freed);
          }

          // The template is stored against table 0 at the new position; only then are the
          // ReCertify response sent and Success set. By this point the old certificate and the key
          // links have already been updated.
          if (SaveAtributes(0, newcertindex, tatt))
          {
            ReCertify(0, identifier, tatt, RequestOperation.UniqueID, null, null);
            Success = true;
          }
          else
          {
            FailureResponse(RequestOperation.Operation, ReasonGeneralFailure, 
              "Error saving data", RequestOperation.UniqueID, null);
          }
        }
        finally
        {
          // tatt is freed on every path after it is created, including the early save failure.
          freed = tatt;
          SBUtils.__Global.FreeAndNil(ref freed);
        }
      }
      finally
      {
        freed = cert;
        SBUtils.__Global.FreeAndNil(ref freed);
      }
    }
  }
}
