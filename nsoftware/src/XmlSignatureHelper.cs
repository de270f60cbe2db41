/*
 * Translates between the numeric codes this signing layer uses for signature methods, hash and
 * digest algorithms, canonicalization, signature types, XAdES versions and forms, key-info details
 * and object-identifier qualifiers, and binds signature references to nodes of an XML DOM
 * document. GetSignatureMethod chooses a certificate from a storage and combines its key type with
 * a hash code into a method code, which GetHashAlgorithm and IsPssSignatureMethod read back.
 * ApplyReferences resolves reference targets through FindElement, FindNode and CreateNamespaceMap,
 * and reads or assigns element IDs through GetElementId and SetElementId, which dispatch on the
 * same namespace rules. FindNode, SelectNodes and the signature lookups hand the namespace maps
 * they build to sbx200hu.a in a finally block once the query ends.
 */
using System;

public class XmlSignatureHelper
{
    /// <summary>
    /// Chooses the certificate, then branches on the type of its KeyMaterial. result starts at 0,
    /// and every path that only calls sbx200hu.b leaves it unchanged, so 0 comes back in that case
    /// if the call returns. A DSA key with hash 28929 also yields 0.
    /// </summary>
    public static short GetSignatureMethod(SBCustomCertStorage.TElCustomCertStorage storage, int hashAlgorithm,
        bool usePss, bool useFirstCertificate)
    {
        SBX509.TElX509Certificate certificate;
        int index;
        short result = 0;
        int last;
        // With useFirstCertificate the entry at index 0 is used even if it has no private key.
        // Otherwise the scan below takes the first entry whose PrivateKeyExists is true.
        if (useFirstCertificate)
        {
            certificate = storage[0];
        }
        else
        {
            certificate = null;
            // The loop bound is raised to Count after the guard, and the do-while stops when index
            // reaches it. With an empty storage, 0 <= -1 fails, so certificate stays null and
            // control ends at the "Unsupported key type" call.
            last = storage.Count - 1;
            index = 0;
            if (index <= last)
            {
                last++;
                do
                {
                    if (storage[index].PrivateKeyExists)
                    {
                        certificate = storage[index];
                        break;
                    }

                    index++;
                } while (index != last);
            }
        }

        // A null certificate fails every key-type test, as does a key material type not listed
        // here, and both reach the final else.
        if (certificate != null && certificate.KeyMaterial is SBPublicKeyCrypto.TElRSAKeyMaterial)
        {
            // PSS and non-PSS codes are kept in separate ranges so the method code alone tells
            // them apart. For example, 28932 gives 23 with usePss and 3 without,
            // IsPssSignatureMethod is true only for the first, and GetHashAlgorithm maps both back
            // to 28932.
            if (usePss)
            {
                switch (hashAlgorithm)
                {
                    case 28929:
                        result = 21;
                        break;
                    case 28930:
                        result = 20;
                        break;
                    case 28932:
                        result = 23;
                        break;
                    case 28933:
                        result = 24;
                        break;
                    case 28934:
                        result = 25;
                        break;
                    case 28935:
                        result = 22;
                        break;
                    case 28937:
                        result = 26;
                        break;
                    case 28941:
                        result = 27;
                        break;
                    // An unlisted hash code leaves result at 0 if sbx200hu.b returns.
                    default:
                        sbx200hu.b(
                            39845892,
                            "Unsupported hash algorithm");
                        break;
                }
            }
            else
            {
                switch (hashAlgorithm)
                {
                    case 28929:
                        result = 2;
                        break;
                    case 28930:
                        result = 1;
                        break;
                    case 28932:
                        result = 3;
                        break;
                    case 28933:
                        result = 4;
                        break;
                    case 28934:
                        result = 5;
                        break;
                    case 28935:
                        result = 10;
                        break;
                    case 28937:
                        result = 6;
                        break;
                    case 28941:
                        result = 11;
                        break;
                    default:
                        sbx200hu.b(
                            39845892,
                            "Unsupported hash algorithm");
                        break;
                }
            }
        }
        else if (certificate != null && certificate.KeyMaterial is SBPublicKeyCrypto.TElDSAKeyMaterial)
        {
            // Only two hash codes are accepted for DSA. 28932 gives 12, which maps straight back
            // to 28932. 28929 gives 0, and for 0 GetHashAlgorithm derives the hash from the key's
            // QBits rather than from the code: QBits 160 gives 28929 back, QBits 256 gives 28932.
            if (hashAlgorithm == 28932)
            {
                result = 12;
            }
            else if (hashAlgorithm == 28929)
            {
                result = 0;
            }
            else
            {
                sbx200hu.b(39845892, "Unsupported hash algorithm");
            }
        }
        else if (certificate != null && certificate.KeyMaterial is SBPublicKeyCrypto.TElECKeyMaterial)
        {
            // Unlike the RSA branches, EC has no case for 28930, so that hash reaches the default
            // here. Codes 7 and 13 to 18 each map back to the hash they came from in
            // GetHashAlgorithm.
            switch (hashAlgorithm)
            {
                case 28929:
                    result = 7;
                    break;
                case 28932:
                    result = 14;
                    break;
                case 28933:
                    result = 15;
                    break;
                case 28934:
                    result = 16;
                    break;
                case 28935:
                    result = 13;
                    break;
                case 28937:
                    result = 17;
                    break;
                case 28941:
                    result = 18;
                    break;
                default:
                    sbx200hu.b(39845892, "Unsupported hash algorithm");
                    break;
            }
        }
        else if (certificate != null && certificate.KeyMaterial is SBPublicKeyCrypto.TElGOST94KeyMaterial)
        {
            // Both GOST key materials ignore hashAlgorithm. Codes 8 and 9 both map back to 28940,
            // whatever hash was requested.
            result = 8;
        }
        else if (certificate != null && certificate.KeyMaterial is SBPublicKeyCrypto.TElGOST2001KeyMaterial)
        {
            result = 9;
        }
        else
        {
            sbx200hu.b(39845893, "Unsupported key type");
        }

        return result;
    }

    /// <summary>
    /// Reverses GetSignatureMethod for the hash part. The certificate is read only for method 0, so
    /// it may be null for every other code. 32767 is returned for unknown codes, and for method 0
    /// when the key is not DSA or its QBits is not 160, 256, 384 or 512.
    /// </summary>
    public static int GetHashAlgorithm(short signatureMethod, SBX509.TElX509Certificate certificate)
    {
        int result;
        short method = signatureMethod;
        switch (method)
        {
            case 0:
                if (certificate != null && certificate.KeyMaterial is
                        SBPublicKeyCrypto.TElDSAKeyMaterial)
                {
                    switch (((SBPublicKeyCrypto.TElDSAKeyMaterial)certificate.KeyMaterial).QBits)
                    {
                        case 160:
                            result = 28929;
                            break;
                        case 256:
                            result = 28932;
                            break;
                        case 384:
                            result = 28933;
                            break;
                        case 512:
                            result = 28934;
                            break;
                        default:
                            result = 32767;
                            break;
                    }
                }
                else
                {
                    result = 32767;
                }

                break;
            // Each group collects the codes that share one hash. For example, 3, 12, 14 and 23 are
            // the RSA, DSA, EC and RSA-PSS codes GetSignatureMethod produces for 28932, so all of
            // them return 28932 here. 19 is also accepted in that group.
            case 1:
            case 20:
                result = 28930;
                break;
            case 2:
            case 7:
            case 21:
                result = 28929;
                break;
            case 10:
            case 13:
            case 22:
                result = 28935;
                break;
            case 3:
            case 12:
            case 14:
            case 19:
            case 23:
                result = 28932;
                break;
            case 4:
            case 15:
            case 24:
                result = 28933;
                break;
            case 5:
            case 16:
            case 25:
                result = 28934;
                break;
            case 6:
            case 17:
            case 26:
                result = 28937;
                break;
            case 11:
            case 18:
            case 27:
                result = 28941;
                break;
            // GOST codes 8 and 9 share one hash code regardless of key size.
            case 8:
            case 9:
                result = 28940;
                break;
            default:
                result = 32767;
                break;
        }

        return result;
    }

    /// <summary>
    /// Returns true for 19 through 27. That covers the PSS codes 20 to 27 assigned by
    /// GetSignatureMethod, plus 19.
    /// </summary>
    public static bool IsPssSignatureMethod(short signatureMethod)
    {
        bool result;
        switch (signatureMethod)
        {
            case 19:
            case 20:
            case 21:
            case 22:
            case 23:
            case 24:
            case 25:
            case 26:
            case 27:
                result = true;
                break;
            default:
                result = false;
                break;
        }

        return result;
    }

    /// <summary>
    /// Maps digest method 0 to 7 onto an algorithm code, then asks sbx200h2.e for its name. Any
    /// value outside 0 to 7 takes the same code as method 3, so method 9 yields the same name as
    /// method 3.
    /// </summary>
    public static string GetDigestAlgorithmName(short digestMethod)
    {
        short method = digestMethod;
        int algorithm;
        switch (method)
        {
            case 0:
                algorithm = 28675;
                break;
            case 1:
                algorithm = 28677;
                break;
            case 2:
                algorithm = 28678;
                break;
            case 3:
                algorithm = 28679;
                break;
            case 4:
                algorithm = 28697;
                break;
            case 5:
                algorithm = 28698;
                break;
            case 6:
                algorithm = 28699;
                break;
            case 7:
                algorithm = 28704;
                break;
            default:
                algorithm = 28679;
                break;
        }

        string name = sbx200h2.e(algorithm);
        return name;
    }

    /// <summary>
    /// Each algorithm code returned by sbx200h2.f maps to the method whose case in
    /// GetDigestAlgorithmName uses that code. Any other code falls back to method 3, matching that
    /// method's fallback.
    /// </summary>
    public static short GetDigestMethod(string algorithmName)
    {
        int algorithm = sbx200h2.f(algorithmName);
        short method;
        switch (algorithm)
        {
            case 28675:
                method = 0;
                break;
            case 28677:
                method = 1;
                break;
            case 28678:
                method = 2;
                break;
            case 28679:
                method = 3;
                break;
            case 28697:
                method = 4;
                break;
            case 28698:
                method = 5;
                break;
            case 28699:
                method = 6;
                break;
            case 28704:
                method = 7;
                break;
            default:
                method = 3;
                break;
        }

        return method;
    }

    /// <summary>
    /// Passes 0 to 7 through unchanged. Any other value becomes 0, unlike GetDigestMethod, which
    /// falls back to 3.
    /// </summary>
    public static int DigestMethodToInt(short digestMethod)
    {
        int result;
        if (digestMethod >= 0 && digestMethod <= 7)
        {
            result = digestMethod;
        }
        else
        {
            result = 0;
        }

        return result;
    }

    /// <summary>
    /// Accepts 1 to 7 only, so 0 is rejected as well as negatives. When the error call returns, 0
    /// is returned. The same error code 1048580 is used by the XAdES conversions below.
    /// </summary>
    public static short CanonicalizationMethodFromInt(int value)
    {
        short result = 0;
        if (value >= 1 && value <= 7)
        {
            result = (short)value;
        }
        else
        {
            sbx200hu.b(
                1048580,
                "Unsupported canonicalization method");
        }

        return result;
    }

    /// <summary>
    /// 1 and 2 pass through. Every other value, including 0, 3 and 4 itself, becomes 4, so 3 in
    /// gives 4 out.
    /// </summary>
    public static int SignatureTypeToInt(short signatureType)
    {
        int result;
        if (signatureType == 1)
        {
            result = 1;
        }
        else if (signatureType == 2)
        {
            result = 2;
        }
        else
        {
            result = 4;
        }

        return result;
    }

    /// <summary>
    /// Mirrors SignatureTypeToInt: 1 and 2 are kept and anything else becomes 4, so the pair
    /// round-trips 1, 2 and 4 only.
    /// </summary>
    public static short SignatureTypeFromInt(int value)
    {
        short result;
        if (value == 1)
        {
            result = 1;
        }
        else if (value == 2)
        {
            result = 2;
        }
        else
        {
            result = 4;
        }

        return result;
    }

    /// <summary>
    /// Versions 1 to 4 pass through, and any other version becomes 0. XAdESVersionFromInt does not
    /// mirror this: it rejects 0 with an error call instead of accepting it.
    /// </summary>
    public static int XAdESVersionToInt(short version)
    {
        int result;
        if (version >= 1 && version <= 4)
        {
            result = version;
        }
        else
        {
            result = 0;
        }

        return result;
    }

    /// <summary>
    /// Accepts 1 to 4. Other values go to sbx200hu.b with code 1048580, and 0 is returned if that
    /// call returns.
    /// </summary>
    public static short XAdESVersionFromInt(int value)
    {
        short result = 0;
        if (value >= 1 && value <= 4)
        {
            result = (short)value;
        }
        else
        {
            sbx200hu.b(
                1048580,
                "Unsupported XAdES version");
        }

        return result;
    }

    /// <summary>
    /// Forms 1 to 16 pass through unchanged, and anything else becomes 0.
    /// </summary>
    public static int XAdESFormToInt(short form)
    {
        int result;
        if (form >= 1 && form <= 16)
        {
            result = form;
        }
        else
        {
            result = 0;
        }

        return result;
    }

    /// <summary>
    /// Accepts 1 to 16, with the same error code and fallback to 0 as the version conversion.
    /// </summary>
    public static short XAdESFormFromInt(int value)
    {
        short result = 0;
        if (value >= 1 && value <= 16)
        {
            result = (short)value;
        }
        else
        {
            sbx200hu.b(
                1048580,
                "Unsupported XAdES form");
        }

        return result;
    }

    /// <summary>
    /// Inputs 1 to 5 are shifted up by 9 (3 gives 12), 6 gives 7, and every other input gives 0.
    /// </summary>
    public static int MapAsymmetricAlgorithm(int algorithm)
    {
        int result;
        int value = algorithm;
        switch (value)
        {
            case 1:
                result = 10;
                break;
            case 2:
                result = 11;
                break;
            case 3:
                result = 12;
                break;
            case 4:
                result = 13;
                break;
            case 5:
                result = 14;
                break;
            case 6:
                result = 7;
                break;
            default:
                result = 0;
                break;
        }

        return result;
    }

    /// <summary>
    /// Builds a bit set: 8 for certificate, 1 for issuerserial, 4 for subjectname, 2 for ski, 16
    /// for crl. defaultValue is used only when an exception escapes the parsing loop, not for empty
    /// or unknown input.
    /// </summary>
    public static short ParseKeyInfoDetails(string value, short defaultValue)
    {
        string rest = sbx200hu.f(sbx200hu.r(value));
        string part;
        int position;
        short flags;
        // Input that sbx200hu.u accepts yields 13, which is 8 | 4 | 1, the certificate,
        // subjectname and issuerserial bits.
        if (sbx200hu.u(rest))
        {
            flags = 13;
            return flags;
        }

        // Only the exact text none clears every bit. Compare KeyInfoDetailsToString, which returns
        // an empty string for 0, and that string parses back here as 13, not 0.
        if (rest == "none")
        {
            flags = 0;
            return flags;
        }

        flags = 0;
        try
        {
            while (!sbx200hu.u(rest))
            {
                // When the position found for "," is at least sbx200hu.j(), the text before it
                // becomes part and the remainder after it becomes rest. Otherwise the whole of
                // rest is the last part and rest is emptied, which ends the loop.
                position = sbx200hu.a(rest, ",");
                if (position >= sbx200hu.j())
                {
                    part = sbx200hu.r(sbx200hu.a(rest
                        , sbx200hu.j(), position - sbx200hu.j()));
                    rest = sbx200hu.r(sbx200hu.a(rest, position + 1));
                }
                else
                {
                    part = rest;
                    rest = "";
                }

                // Unrecognised parts are skipped without error. Because bits are OR-ed, repeated
                // parts do no harm: parts certificate, ski, certificate give 8 | 2 = 10.
                if (part == "certificate")
                {
                    flags |= 8;
                }
                else if (part == "issuerserial")
                {
                    flags |= 1;
                }
                else if (part == "subjectname")
                {
                    flags |= 4;
                }
                else if (part == "ski")
                {
                    flags |= 2;
                }
                else if (part == "crl")
                {
                    flags |= 16;
                }
            }
        }
        catch (Exception)
        {
            // An exception discards any bits already collected, and defaultValue is returned in
            // their place.
            flags = defaultValue;
        }

        return flags;
    }

    /// <summary>
    /// Emits names in a fixed order regardless of bit order: certificate, issuerserial,
    /// subjectname, ski, crl. 13 therefore lists certificate, issuerserial and subjectname in that
    /// order. Bits other than 1, 2, 4, 8 and 16 are ignored, and 0 gives an empty string.
    /// </summary>
    public static string KeyInfoDetailsToString(short flags)
    {
        string result = "";
        if ((8 & flags) > 0)
        {
            result = "certificate";
        }

        if ((1 & flags) > 0)
        {
            if (!sbx200hu.u(result))
            {
                result += ",";
            }

            result += "issuerserial";
        }

        if ((4 & flags) > 0)
        {
            if (!sbx200hu.u(result))
            {
                result += ",";
            }

            result += "subjectname";
        }

        if ((2 & flags) > 0)
        {
            if (!sbx200hu.u(result))
            {
                result += ",";
            }

            result += "ski";
        }

        if ((16 & flags) > 0)
        {
            if (!sbx200hu.u(result))
            {
                result += ",";
            }

            result += "crl";
        }

        return result;
    }

    /// <summary>
    /// Clearing happens before the null check, so clear with a null list still empties target.
    /// </summary>
    public static void LoadReferences(SBXMLSec.TElXMLReferenceList references
        , sbx200e6 target, bool clear)
    {
        if (clear)
        {
            target.Clear();
        }

        if (references == null)
        {
            return;
        }

        sbx200hi item;
        int index;
        // Same loop form as elsewhere: the guard skips an empty list, the bound is raised to
        // Count, and the loop ends when index reaches it.
        int last = references.Count - 1;
        index = 0;
        if (index <= last)
        {
            last++;
            do
            {
                item = new sbx200hi();
                try
                {
                    // If loading a reference into the new item fails, the item is handed to
                    // sbx200hu.a and the exception is rethrown, so the failed item is never added
                    // to target and later references are not processed.
                    item.a(references[index]);
                }
                catch (Exception)
                {
                    object freed = item;
                    sbx200hu.a(ref freed);
                    item = (sbx200hi)freed;
                    throw;
                }

                target.e(item);
                index++;
            } while (index != last);
        }
    }

    /// <summary>
    /// Walks source in order and appends a clone of each item's reference to references. The index
    /// returned by Add is used to fetch the stored clone, so every later change lands on the list's
    /// copy, not on the object returned by item.@as().
    /// </summary>
    public static void ApplyReferences(sbx200e6 source, SBXMLSec.TElXMLReferenceList references
        , SBXMLCore.TElXMLDOMDocument document, byte[] data, sbx200e7 namespaces, string idAttributeName
        , string idNamespace, string uriPrefix)
    {
        if (source == null)
        {
            return;
        }

        sbx200hi item;
        SBXMLSec.TElXMLReference reference;
        SBXMLCore.TElXMLDOMElement element;
        string uri;
        string extractedId;
        int index;
        int added;
        int last = source.get_Count() - 1;
        index = 0;
        if (index <= last)
        {
            last++;
            do
            {
                item = source.a(index);
                // item.a receives namespaces before its reference is cloned, so the clone is taken
                // after that call.
                item.a(namespaces);
                added = references.Add(item.@as().Clone());
                reference = references[added];
                // First case: the reference has no URI yet but the item carries a path in
                // item.ao(). The element is located by that path and given a URI. The second case
                // handles references that already carry a URI but have no resolved content.
                if (sbx200hu.u(reference.URI) && !sbx200hu.u(item.ao()))
                {
                    element = FindElement(document, item.ao(), namespaces);
                    if (element == null)
                    {
                        sbx200hu.b(39845896,
                            "XML element not found: " + item.ao());
                    }

                    // The document's root element gets an empty fragment, so the URI becomes
                    // uriPrefix alone. The second branch below treats an empty URI as the document
                    // element.
                    if (element.ParentNode is SBXMLCore.TElXMLDOMDocument)
                    {
                        uri = "";
                    }
                    else
                    {
                        // The element's existing ID is looked up with the same attribute name and
                        // namespace rules that SetElementId applies below.
                        uri = GetElementId(element, idAttributeName, idNamespace);
                        if (string.IsNullOrEmpty(uri))
                        {
                            // With a non-empty uriPrefix, a missing ID goes straight to the error
                            // call. If that call returns, the ID is chosen below as usual.
                            if (!string.IsNullOrEmpty(uriPrefix))
                            {
                                sbx200hu.b(39845897, "XML element has no ID: " + item.ao());
                            }

                            // An ID from item.ap() takes precedence. Otherwise, when item.aq() is
                            // true, an ID is made from "id-" plus a random value up to
                            // int.MaxValue.
                            if (!sbx200hu.u(item.ap()))
                            {
                                uri = item.ap();
                            }
                            else if (item.aq())
                            {
                                uri = "id-"
                                      + sbx200hu.a(
                                          (long)SBRandom.__Global.SBRndGenerate(int.MaxValue));
                            }
                            else
                            {
                                sbx200hu.b(39845897, "XML element has no ID: " + item.ao());
                            }

                            // The chosen ID is written onto the element itself, so the "#" URI
                            // built next points at an attribute that exists in the document.
                            SetElementId(element, uri, idAttributeName, idNamespace);
                        }

                        uri = "#" + uri;
                    }

                    // For example, with uriPrefix "doc.xml" and an ID a1, URI becomes doc.xml#a1
                    // and URINode holds the element.
                    reference.URI = uriPrefix + uri;
                    reference.URINode = element;
                }
                else if (reference.URINode == null && reference.URIStream == null
                           && (reference.URIData == null || reference.URIData.Length == 0)
                           && reference.HasURI)
                {
                    // This branch applies only when the reference has a URI but no node, stream or
                    // non-empty data. A leading uriPrefix is stripped before resolving, so prefix
                    // doc.xml with URI doc.xml#a1 leaves #a1.
                    if (!sbx200hu.u(uriPrefix) && !sbx200hu.u(reference.URI)
                                         && SBStrUtils.__Global.StringStartsWith(reference.URI, uriPrefix))
                    {
                        uri = SBStrUtils.__Global.StringSubstring(reference.URI,
                            0 + uriPrefix.Length,
                            reference.URI.Length - uriPrefix.Length);
                    }
                    else
                    {
                        uri = reference.URI;
                    }

                    // An empty URI resolves to the document element. When the document has no
                    // root, a copy of data is used instead.
                    if (string.IsNullOrEmpty(uri))
                    {
                        if (document.DocumentElement != null)
                        {
                            reference.URINode = document.DocumentElement;
                        }
                        else
                        {
                            reference.URIData = SBUtils.__Global.CloneArray(data);
                        }
                    }
                    else if (SBXMLUtils.__Global.ExtractIdFromLocalURI(uri, out extractedId))
                    {
                        // Three lookups run in order: with the configured ID attribute and
                        // namespace, then with the library defaults, then with "*". The first
                        // lookup that finds an element wins. If none does, URINode stays null and
                        // no error is raised here.
                        reference.URINode = SBXMLUtils.__Global.FindElementById(
                            document.DocumentElement, extractedId
                            , idAttributeName, idNamespace);
                        if (reference.URINode == null)
                        {
                            reference.URINode = SBXMLUtils.__Global.FindElementById(
                                document.DocumentElement
                                , extractedId);
                            if (reference.URINode == null)
                            {
                                reference.URINode = SBXMLUtils.__Global.FindElementById(
                                    document.DocumentElement, extractedId, "*");
                            }
                        }
                    }
                }

                index++;
            } while (index != last);
        }
    }

    /// <summary>
    /// A null element throws EElXMLError 725003. The first matching rule decides, so an element in
    /// the XML-DSig namespace always uses the library default, whatever idAttributeName says.
    /// </summary>
    public static string GetElementId(SBXMLCore.TElXMLDOMElement element, string idAttributeName, string idNamespace)
    {
        if (element == null)
        {
            throw new SBXMLDefs.EElXMLError(725003,
                "No XML element available.");
        }

        SBXMLCore.TElXMLDOMNode attribute;
        string localName;
        int index;
        string result;
        // With no attribute name and no namespace given, the library's default ID lookup is used.
        if ((sbx200hu.u(idAttributeName) && sbx200hu.u(idNamespace))
            || element.NamespaceURI == "http://www.w3.org/2000/09/xmldsig#")
        {
            result = SBXMLUtils.__Global.GetElementId(element);
            return result;
        }

        // The SOAP-SEC rule applies either when the element lies in that namespace, or when
        // idNamespace names it and idAttributeName is empty or matches Id. The WS-Security utility
        // rule below follows the same pattern.
        if (((sbx200hu.u(idAttributeName) || SBStrUtils.__Global.StringEquals(idAttributeName, "Id", true))
             && idNamespace == "http://schemas.xmlsoap.org/soap/security/2000-12")
            || element.NamespaceURI == "http://schemas.xmlsoap.org/soap/security/2000-12")
        {
            result = SBXMLSOAPCore.__Global.SOAPSecGetElementId(element);
            return result;
        }

        if (((sbx200hu.u(idAttributeName) || SBStrUtils.__Global.StringEquals(idAttributeName, "Id", true))
             && idNamespace ==
             "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd")
            || element.NamespaceURI ==
            "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd")
        {
            result = SBXMLWSSCore.__Global.WSUGetElementId(element);
            return result;
        }

        result = "";
        // Only the local part of idAttributeName is compared, so p:Ref matches an attribute whose
        // local name is Ref, provided its namespace equals idNamespace.
        localName = SBXMLCore.__Global.XMLGetLocalName(idAttributeName);
        int last = element.Attributes.Count - 1;
        index = 0;
        if (index <= last)
        {
            last++;
            do
            {
                attribute = element.Attributes.get_ItemDefault(index);
                // An attribute matches if it is an attribute node whose namespace equals
                // idNamespace and whose local name either equals the requested local name or, when
                // that name is empty or Id, is Id, ID or id. The namespace test is an exact string
                // comparison, so a null idNamespace and an empty one are not interchangeable. The
                // first match in attribute order is returned.
                if (attribute.NodeType == SBXMLCore.TXMLNodeTypes.ATTRIBUTE_NODE
                    && ((!SBStrUtils.__Global.StringIsEmpty(localName) && attribute.LocalName == localName)
                        || ((SBStrUtils.__Global.StringIsEmpty(localName)
                             || SBStrUtils.__Global.StringEquals(localName, "Id", true))
                            && (attribute.LocalName == "Id"
                                || attribute.LocalName == "ID" || attribute.LocalName == "id")))
                    && attribute.NamespaceURI == idNamespace)
                {
                    result = attribute.NodeValue;
                    return result;
                }

                index++;
            } while (index != last);
        }

        // When no attribute matches, the lookup falls back to the library default.
        result = SBXMLUtils.__Global.GetElementId(element);
        return result;
    }

    /// <summary>
    /// Uses the same dispatch as GetElementId, so an ID written here is found again by GetElementId
    /// with the same arguments. A null element throws EElXMLError 725003.
    /// </summary>
    public static void SetElementId(SBXMLCore.TElXMLDOMElement element, string id, string idAttributeName,
        string idNamespace)
    {
        if (element == null)
        {
            throw new SBXMLDefs.EElXMLError(725003,
                "No XML element available.");
        }

        if ((sbx200hu.u(idAttributeName) && sbx200hu.u(idNamespace))
            || element.NamespaceURI == "http://www.w3.org/2000/09/xmldsig#")
        {
            SBXMLUtils.__Global.SetElementId(element, id);
            return;
        }

        if (((sbx200hu.u(idAttributeName) || SBStrUtils.__Global.StringEquals(idAttributeName, "Id", true))
             && idNamespace == "http://schemas.xmlsoap.org/soap/security/2000-12")
            || element.NamespaceURI == "http://schemas.xmlsoap.org/soap/security/2000-12")
        {
            SBXMLSOAPCore.__Global.SOAPSecSetElementId(element, id);
            return;
        }

        if (((sbx200hu.u(idAttributeName) || SBStrUtils.__Global.StringEquals(idAttributeName, "Id", true))
             && idNamespace ==
             "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd")
            || element.NamespaceURI ==
            "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd")
        {
            SBXMLWSSCore.__Global.WSUSetElementId(element, id);
            return;
        }

        SBXMLCore.TElXMLDOMNode attribute;
        string localName = SBXMLCore.__Global.XMLGetLocalName(idAttributeName);
        int index;
        int last = element.Attributes.Count - 1;
        index = 0;
        if (index <= last)
        {
            last++;
            do
            {
                attribute = element.Attributes.get_ItemDefault(index);
                if (attribute.NodeType == SBXMLCore.TXMLNodeTypes.ATTRIBUTE_NODE
                    && ((!SBStrUtils.__Global.StringIsEmpty(localName) && attribute.LocalName == localName)
                        || ((SBStrUtils.__Global.StringIsEmpty(localName)
                             || SBStrUtils.__Global.StringEquals(localName, "Id", true))
                            && (attribute.LocalName == "Id"
                                || attribute.LocalName == "ID" || attribute.LocalName == "id")))
                    && attribute.NamespaceURI == idNamespace)
                {
                    // An existing matching attribute is overwritten in place, so the element never
                    // ends up with two ID attributes under this rule.
                    attribute.NodeValue = id;
                    return;
                }

                index++;
            } while (index != last);
        }

        // New attribute naming: an empty local part writes x:Id in idNamespace, and an empty
        // idNamespace writes idAttributeName unchanged with no namespace. An unprefixed name in a
        // namespace gets the prefix x, so Ref in urn:a becomes x:Ref, while a prefixed name such
        // as p:Ref is kept as given.
        if (SBStrUtils.__Global.StringIsEmpty(localName))
        {
            element.SetAttributeNS(idNamespace, "x:Id", id);
        }
        else if (SBStrUtils.__Global.StringIsEmpty(idNamespace))
        {
            element.SetAttributeNS("", idAttributeName, id);
        }
        else if (SBStrUtils.__Global.StringIsEmpty(
                     SBXMLCore.__Global.XMLGetPrefix(idAttributeName)))
        {
            element.SetAttributeNS(idNamespace, "x:" + localName, id);
        }
        else
        {
            element.SetAttributeNS(idNamespace, idAttributeName, id);
        }
    }

    /// <summary>
    /// The returned map belongs to the caller, which is expected to pass it to sbx200hu.a when
    /// done, as FindNode and SelectNodes do. If any AddNamespace call throws, the map is handed to
    /// sbx200hu.a and the exception is rethrown.
    /// </summary>
    public static SBXMLCore.TElXMLNamespaceMap CreateNamespaceMap(sbx200e7 namespaces)
    {
        sbx200hj entry;
        int index;
        SBXMLCore.TElXMLNamespaceMap map = new SBXMLCore.TElXMLNamespaceMap();
        try
        {
            // Caller entries are added first with the two-argument AddNamespace. The built-in
            // prefixes that follow use the overload with false, so how a caller's prefix that
            // collides with a built-in one is treated depends on that flag.
            if (namespaces != null)
            {
                int last = namespaces.get_Count() - 1;
                index = 0;
                if (index <= last)
                {
                    last++;
                    do
                    {
                        entry = (sbx200hj)namespaces.get_Item(index);
                        map.AddNamespace(entry.d(), entry.e());
                        index++;
                    } while (index != last);
                }
            }

            // The built-in prefixes cover XML Schema, XML-DSig, XML Encryption, four XAdES
            // versions, EBICS H003 to H005, SOAP 1.1 and 1.2, SOAP-SEC and WS-Security utility, so
            // paths may use these prefixes without the caller declaring them.
            map.AddNamespace("xs", "http://www.w3.org/2001/XMLSchema", false);
            map.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance", false);
            map.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#", false);
            map.AddNamespace("xenc", "http://www.w3.org/2001/04/xmlenc#", false);
            map.AddNamespace("xenc11", "http://www.w3.org/2009/xmlenc11#", false);
            map.AddNamespace("xadesv111", "http://uri.etsi.org/01903/v1.1.1#", false);
            map.AddNamespace("xadesv122", "http://uri.etsi.org/01903/v1.2.2#", false);
            map.AddNamespace("xadesv132", "http://uri.etsi.org/01903/v1.3.2#", false);
            map.AddNamespace("xadesv141", "http://uri.etsi.org/01903/v1.4.1#", false);
            map.AddNamespace("h3", "http://www.ebics.org/H003", false);
            map.AddNamespace("h4", "urn:org:ebics:H004", false);
            map.AddNamespace("h5", "urn:org:ebics:H005", false);
            map.AddNamespace("SOAP-ENV", "http://schemas.xmlsoap.org/soap/envelope/", false);
            map.AddNamespace("env", SBXMLDefs.__Global.xmlSOAPEnvelopeNamespace_v1_2.DefaultVersion, false);
            map.AddNamespace("SOAP-SEC", "http://schemas.xmlsoap.org/soap/security/2000-12", false);
            map.AddNamespace("wsu",
                "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd", false);
        }
        catch (Exception)
        {
            object freed = map;
            sbx200hu.a(ref freed);
            map = (SBXMLCore.TElXMLNamespaceMap)freed;
            throw;
        }

        return map;
    }

    /// <summary>
    /// Returns only element nodes. Any other node kind from FindNode, such as an attribute or text
    /// node, gives null.
    /// </summary>
    public static SBXMLCore.TElXMLDOMElement FindElement(SBXMLCore.TElXMLDOMDocument document, string path
        , sbx200e7 namespaces)
    {
        SBXMLCore.TElXMLDOMNode node = FindNode(document, path, namespaces);
        SBXMLCore.TElXMLDOMElement element;
        if (node != null && node.NodeType == SBXMLCore.TXMLNodeTypes.ELEMENT_NODE)
        {
            element = node as SBXMLCore.TElXMLDOMElement;
        }
        else
        {
            element = null;
        }

        return element;
    }

    /// <summary>
    /// Tries three strategies in order: the document element for an empty path, an ID lookup for a
    /// local fragment URI, then an XPath query with fallback to document.FindNode.
    /// </summary>
    public static SBXMLCore.TElXMLDOMNode FindNode(SBXMLCore.TElXMLDOMDocument document, string path
        , sbx200e7 namespaces)
    {
        SBXMLCore.TElXMLNamespaceMap map;
        string id;
        SBXMLCore.TElXMLDOMNode node;
        if (sbx200hu.u(path))
        {
            node = document.DocumentElement;
            return node;
        }

        // When the path yields an ID, the result of the two lookups is returned directly, even if
        // it is null. The XPath and FindNode fallbacks are not tried for such paths.
        if (SBXMLUtils.__Global.ExtractIdFromLocalURI(path, out id))
        {
            node = SBXMLUtils.__Global.FindElementById(document.DocumentElement, id);
            if (node == null)
            {
                node = SBXMLUtils.__Global.FindElementById(document.DocumentElement, id, "*");
            }

            return node;
        }

        // Any exception, whether from building the map or from the XPath query, is swallowed so
        // that the plain FindNode fallback still runs. A query that returns null also falls
        // through to that fallback.
        try
        {
            map = CreateNamespaceMap(namespaces);
            try
            {
                node = document.SelectFirstNode(path, map);
                if (node != null)
                {
                    return node;
                }
            }
            finally
            {
                // The finally block also runs on the early return above, so the map is released on
                // every path.
                object freed = map;
                sbx200hu.a(ref freed);
                map = (SBXMLCore.TElXMLNamespaceMap)freed;
            }
        }
        catch (Exception)
        {
        }

        node = document.FindNode(path, true);
        return node;
    }

    /// <summary>
    /// Follows the same order as FindNode, but returns a node set. The set is empty rather than
    /// null when nothing is found, except on paths where document.SelectNodes itself returns its
    /// own result.
    /// </summary>
    public static SBXMLCore.TElXMLNodeSet SelectNodes(SBXMLCore.TElXMLDOMDocument document
        , string path, sbx200e7 namespaces)
    {
        SBXMLCore.TElXMLNamespaceMap map;
        SBXMLCore.TElXMLDOMElement element;
        SBXMLCore.TElXMLDOMNode node;
        string id;
        SBXMLCore.TElXMLNodeSet nodes = null;
        // An empty path gives a set holding just the document element, or an empty set if there is
        // no root.
        if (sbx200hu.u(path))
        {
            nodes = new SBXMLCore.TElXMLNodeSet(false);
            element = document.DocumentElement;
            if (element != null)
            {
                nodes.Add(element);
            }

            return nodes;
        }

        if (SBXMLUtils.__Global.ExtractIdFromLocalURI(path, out id))
        {
            nodes = new SBXMLCore.TElXMLNodeSet(false);
            element = SBXMLUtils.__Global.FindElementById(document.DocumentElement, id);
            if (element == null)
            {
                element = SBXMLUtils.__Global.FindElementById(document.DocumentElement, id, "*");
            }

            if (element != null)
            {
                nodes.Add(element);
            }

            return nodes;
        }

        try
        {
            map = CreateNamespaceMap(namespaces);
            try
            {
                // A non-empty XPath result is returned as is. An empty result is kept in nodes,
                // and the FindNode fallback below adds to that same set.
                nodes = document.SelectNodes(path, map);
                if (nodes.Count > 0)
                {
                    return nodes;
                }
            }
            finally
            {
                object freed = map;
                sbx200hu.a(ref freed);
                map = (SBXMLCore.TElXMLNamespaceMap)freed;
            }
        }
        catch (Exception)
        {
        }

        node = document.FindNode(path, true);
        // nodes is still null only if the query threw before returning a set.
        if (nodes == null)
        {
            nodes = new SBXMLCore.TElXMLNodeSet(false);
        }

        if (node != null)
        {
            nodes.Add(node);
        }

        return nodes;
    }

    /// <summary>
    /// Collects every XML-DSig Signature element and every EBICS H003, H004 or H005 AuthSignature
    /// element anywhere in the document.
    /// </summary>
    public static SBXMLCore.TElXMLNodeSet FindSignatureNodes(SBXMLCore.TElXMLDOMDocument document)
    {
        SBXMLCore.TElXMLNamespaceMap map = new SBXMLCore.TElXMLNamespaceMap();
        try
        {
            map.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#");
            map.AddNamespace("h3", "http://www.ebics.org/H003");
            map.AddNamespace("h4", "urn:org:ebics:H004");
            map.AddNamespace("h5", "urn:org:ebics:H005");
            // The result is computed before the finally block hands the map to sbx200hu.a, so the
            // caller receives it only after the map has been handed off.
            return document.SelectNodes("//ds:Signature | //h3:AuthSignature"
                                        + " | //h4:AuthSignature | //h5:AuthSignature",
                map);
        }
        finally
        {
            object freed = map;
            sbx200hu.a(ref freed);
            map = (SBXMLCore.TElXMLNamespaceMap)freed;
        }
    }

    /// <summary>
    /// Runs the same union query as FindSignatureNodes but returns only the first element.
    /// </summary>
    public static SBXMLCore.TElXMLDOMElement FindSignatureElement(SBXMLCore.TElXMLDOMDocument document)
    {
        SBXMLCore.TElXMLNamespaceMap map = new SBXMLCore.TElXMLNamespaceMap();
        try
        {
            map.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#");
            map.AddNamespace("h3", "http://www.ebics.org/H003");
            map.AddNamespace("h4", "urn:org:ebics:H004");
            map.AddNamespace("h5", "urn:org:ebics:H005");
            return document.SelectFirstElement("//ds:Signature | //h3:AuthSignature"
                                               + " | //h4:AuthSignature | //h5:AuthSignature"
              , map);
        }
        finally
        {
            object freed = map;
            sbx200hu.a(ref freed);
            map = (SBXMLCore.TElXMLNamespaceMap)freed;
        }
    }

    /// <summary>
    /// 2 and 3 have names. Every other qualifier, including 1, gives an empty string.
    /// </summary>
    public static string ObjectIdentifierQualifierToString(short qualifier)
    {
        string result;
        if (qualifier == 2)
        {
            result = "OIDAsURN";
        }
        else if (qualifier == 3)
        {
            result = "OIDAsURI";
        }
        else
        {
            result = "";
        }

        return result;
    }

    /// <summary>
    /// Anything other than the two names, including an empty string, gives 1. So 1 round-trips
    /// through ObjectIdentifierQualifierToString, while 0 comes back as 1.
    /// </summary>
    public static short ObjectIdentifierQualifierFromString(string value)
    {
        short result;
        if (SBStrUtils.__Global.StringEquals(value, "OIDAsURN", true))
        {
            result = 2;
        }
        else if (SBStrUtils.__Global.StringEquals(value, "OIDAsURI", true))
        {
            result = 3;
        }
        else
        {
            result = 1;
        }

        return result;
    }

    /// <summary>
    /// Only the DataObjectFormat prefix is checked. A name that passes may still match no property
    /// in the getter or setter below.
    /// </summary>
    public static bool IsDataObjectFormatProperty(string name)
    {
        bool result = SBStrUtils.__Global.StringStartsWith(name,
            "DataObjectFormat", true);
        return result;
    }

    /// <summary>
    /// Unknown names yield an empty string. The four ObjectIdentifier names read through
    /// format.ObjectIdentifier, and the qualifier is rendered via
    /// ObjectIdentifierQualifierToString.
    /// </summary>
    public static string GetDataObjectFormatProperty(SBXMLAdES.TElXMLDataObjectFormat format, string name)
    {
        string result;
        if (SBStrUtils.__Global.StringEquals(name,
                "DataObjectFormatObjectReference", true))
        {
            result = format.ObjectReference;
        }
        else if (SBStrUtils.__Global.StringEquals(name,
                     "DataObjectFormatMimeType", true))
        {
            result = format.MimeType;
        }
        else if (SBStrUtils.__Global.StringEquals(name, "DataObjectFormatEncoding",
                    true))
        {
            result = format.Encoding;
        }
        else if (SBStrUtils.__Global.StringEquals(name,
                     "DataObjectFormatDescription", true))
        {
            result = format.Description;
        }
        else if (SBStrUtils.__Global.StringEquals(name,
                     "DataObjectFormatObjectIdentifier", true))
        {
            result = format.ObjectIdentifier.Identifier;
        }
        else if (SBStrUtils.__Global.StringEquals(name,
                     "DataObjectFormatObjectIdentifierDescription", true))
        {
            result = format.ObjectIdentifier.Description;
        }
        else if (SBStrUtils.__Global.StringEquals(name,
                     "DataObjectFormatObjectIdentifierDocumentationReferences", true))
        {
            result = format.ObjectIdentifier.DocumentationReferences.Text;
        }
        else if (SBStrUtils.__Global.StringEquals(name,
                     "DataObjectFormatObjectIdentifierQualifier", true))
        {
            result = ObjectIdentifierQualifierToString(format.ObjectIdentifier.IdentifierQualifier);
        }
        else
        {
            result = "";
        }

        return result;
    }

    /// <summary>
    /// Unknown names are silently ignored. A qualifier value that is not one of the two known names
    /// is stored as 1 by ObjectIdentifierQualifierFromString.
    /// </summary>
    public static void SetDataObjectFormatProperty(SBXMLAdES.TElXMLDataObjectFormat format, string name,
        string value)
    {
        if (SBStrUtils.__Global.StringEquals(name,
                "DataObjectFormatObjectReference", true))
        {
            format.ObjectReference = value;
        }
        else if (SBStrUtils.__Global.StringEquals(name,
                     "DataObjectFormatMimeType", true))
        {
            format.MimeType = value;
        }
        else if (SBStrUtils.__Global.StringEquals(name, "DataObjectFormatEncoding",
                    true))
        {
            format.Encoding = value;
        }
        else if (SBStrUtils.__Global.StringEquals(name,
                     "DataObjectFormatDescription", true))
        {
            format.Description = value;
        }
        else if (SBStrUtils.__Global.StringEquals(name,
                     "DataObjectFormatObjectIdentifier", true))
        {
            format.ObjectIdentifier.Identifier = value;
        }
        else if (SBStrUtils.__Global.StringEquals(name,
                     "DataObjectFormatObjectIdentifierDescription", true))
        {
            format.ObjectIdentifier.Description = value;
        }
        else if (SBStrUtils.__Global.StringEquals(name,
                     "DataObjectFormatObjectIdentifierDocumentationReferences", true))
        {
            format.ObjectIdentifier.DocumentationReferences.Text = value;
        }
        else if (SBStrUtils.__Global.StringEquals(name,
                     "DataObjectFormatObjectIdentifierQualifier", true))
        {
            format.ObjectIdentifier.IdentifierQualifier = ObjectIdentifierQualifierFromString(value);
        }
    }
}
