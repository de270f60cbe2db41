/*
 * Flattens one Office document signature handler into a record of plain fields and exposes them
 * through getters; two typed list wrappers follow. PrepareValues first resets every field through
 * Clear and then fills only the fields that the concrete handler type offers, so any field a
 * handler lacks keeps Clear's default. The constructor also calls Clear, so a new record and a
 * reset one hold the same values. Time fields are kept as DateTime and turned into seconds-coded
 * strings only in the getters. The hash field holds a digest-method code, which HashAlgorithmGet
 * turns into a name on read.
 */
using System;
using System.Collections.Generic;
using SBSharedRuntime;

namespace SBOfficeSec
{
    [IDDataClassAttribute("OfficeSignature", 4353, "")]
    public class TOfficeSignatureClass : TObjectClass
    {
        /// <summary>
        /// PrepareValues sets this to 1 through 5 according to the handler's type, or leaves it at
        /// 0 when no branch matches.
        /// </summary>
        public int SignatureType;
        public DateTime SignatureTimeValue;
        /// <summary>
        /// Holds the handler's digest-method code, not a hash name; Clear sets it to 3 and
        /// HashAlgorithmGet converts it only when read.
        /// </summary>
        public short HashAlgorithm;
        public bool DocumentSigned;
        public bool SignatureOriginSigned;
        public bool CorePropertiesSigned;
        public bool SignatureInfoIncluded;
        public string SignatureText;
        public string SignatureComments;
        public DateTime ExpireTime;
        public DateTime SignTime;
        public string Subject;
        /// <summary>
        /// Clear sets this to 1 and ChainValidationResult to 3. PrepareValues changes
        /// ValidationResult only for the two invalid-handler types, where it sets 4. It never
        /// writes the chain fields, Subject or ValidationFlags, so those keep Clear's values unless
        /// Assign copies other values in.
        /// </summary>
        public int ValidationResult;
        public int ChainValidationResult;
        public int ChainValidationDetails;
        public string ErrorMessage;
        public int ValidationFlags;

        public void PrepareValues(SBOffice.TElOfficeCustomSignatureHandler signature)
        {
            TOfficeSignatureClass res = this;
            // The reset comes first because a record may be filled again for a different handler;
            // without it, values such as ErrorMessage or SignTime from the previous handler would
            // survive into the new one.
            res.Clear();
            // The tests run in order and a handler gets only the values of the first test it
            // passes, so the invalid-handler types are decided before any of the security handler
            // types.
            if (signature is SBOffice.TElOfficeOpenXMLInvalidSignatureHandler)
            {
                SignatureType = 3;
                ValidationResult = 4;
                ErrorMessage = (signature as SBOffice.TElOfficeOpenXMLInvalidSignatureHandler).ErrorMessage;
            }
            else if (signature is SBOffice.TElOfficeBinaryInvalidSignatureHandler)
            {
                SignatureType = 1;
                ValidationResult = 4;
                ErrorMessage = (signature as SBOffice.TElOfficeBinaryInvalidSignatureHandler).ErrorMessage;
            }
            else if (signature is SBOfficeSecurity.TElOfficeOpenXMLBaseSignatureHandler)
            {
                // Any OpenXML-based handler gets its UTC signature time here, even when it is
                // neither of the two subtypes below; such a handler keeps SignatureType 0 and
                // Clear's defaults for every other field.
                SignatureTimeValue = (signature as SBOfficeSecurity.TElOfficeOpenXMLBaseSignatureHandler).SignatureTime.ValueUTC;
                if (signature is SBOfficeSecurity.TElOfficeOpenXMLSignatureHandler)
                {
                    // OpenXML signatures report SignatureInfoV1 data. The XPS branch below reports
                    // signature-origin signing instead and leaves the SignatureInfo fields at
                    // their empty defaults.
                    SignatureType = 3;
                    HashAlgorithm = (signature as SBOfficeSecurity.TElOfficeOpenXMLSignatureHandler).DigestMethod;
                    SignatureInfoIncluded = (signature as SBOfficeSecurity.TElOfficeOpenXMLSignatureHandler).SignatureInfoV1.Included;
                    SignatureText = (signature as SBOfficeSecurity.TElOfficeOpenXMLSignatureHandler).SignatureInfoV1.SignatureText;
                    SignatureComments = (signature as SBOfficeSecurity.TElOfficeOpenXMLSignatureHandler).SignatureInfoV1.SignatureComments;
                    DocumentSigned = (signature as SBOfficeSecurity.TElOfficeOpenXMLSignatureHandler).IsDocumentSigned();
                    CorePropertiesSigned = (signature as SBOfficeSecurity.TElOfficeOpenXMLSignatureHandler).IsCorePropertiesSigned();
                }
                else if (signature is SBOfficeSecurity.TElOfficeOpenXPSSignatureHandler)
                {
                    SignatureType = 4;
                    HashAlgorithm = (signature as SBOfficeSecurity.TElOfficeOpenXPSSignatureHandler).DigestMethod;
                    CorePropertiesSigned = (signature as SBOfficeSecurity.TElOfficeOpenXPSSignatureHandler).IsCorePropertiesSigned();
                    DocumentSigned = (signature as SBOfficeSecurity.TElOfficeOpenXPSSignatureHandler).IsDocumentSigned();
                    SignatureOriginSigned = (signature as SBOfficeSecurity.TElOfficeOpenXPSSignatureHandler).IsSignatureOriginSigned();
                }
            }
            else if (signature is SBOfficeSecurity.TElOfficeBinaryCryptoAPISignatureHandler)
            {
                // Binary CryptoAPI handlers offer no SignatureTime; they fill SignTime and
                // ExpireTime instead, so SignatureTimeValue stays at the empty date set by Clear.
                SignatureType = 1;
                SignTime = (signature as SBOfficeSecurity.TElOfficeBinaryCryptoAPISignatureHandler).SignTime;
                ExpireTime = (signature as SBOfficeSecurity.TElOfficeBinaryCryptoAPISignatureHandler).ExpireTime;
            }
            else if (signature is SBOfficeSecurity.TElOfficeBinaryXMLSignatureHandler)
            {
                // Binary XML handlers get type 2. Unlike the OpenXML branch, they report
                // SignatureInfoV1 but none of the DocumentSigned or CorePropertiesSigned flags.
                SignatureType = 2;
                SignatureTimeValue = (signature as SBOfficeSecurity.TElOfficeBinaryXMLSignatureHandler).SignatureTime.ValueUTC;
                HashAlgorithm = (signature as SBOfficeSecurity.TElOfficeBinaryXMLSignatureHandler).DigestMethod;
                SignatureInfoIncluded = (signature as SBOfficeSecurity.TElOfficeBinaryXMLSignatureHandler).SignatureInfoV1.Included;
                SignatureText = (signature as SBOfficeSecurity.TElOfficeBinaryXMLSignatureHandler).SignatureInfoV1.SignatureText;
                SignatureComments = (signature as SBOfficeSecurity.TElOfficeBinaryXMLSignatureHandler).SignatureInfoV1.SignatureComments;
            }
            else if (signature is SBOfficeSecurity.TElOpenOfficeSignatureHandler)
            {
                // OpenOffice handlers set only the type, the signature time, the digest method and
                // DocumentSigned.
                SignatureType = 5;
                SignatureTimeValue = (signature as SBOfficeSecurity.TElOpenOfficeSignatureHandler).SignatureTime.ValueUTC;
                HashAlgorithm = (signature as SBOfficeSecurity.TElOpenOfficeSignatureHandler).DigestMethod;
                DocumentSigned = (signature as SBOfficeSecurity.TElOpenOfficeSignatureHandler).IsDocumentSigned();
            }
        }
        
        /// <summary>
        /// Restores every field to its default: empty strings, the library's empty date for all
        /// three time fields, and fixed non-zero codes for HashAlgorithm, ValidationResult and
        /// ChainValidationResult.
        /// </summary>
        public void Clear()
        {
            SignatureType = 0;
            SignatureTimeValue = SBUtils.__Global.EmptyDateTime();
            HashAlgorithm = 3;
            DocumentSigned = false;
            SignatureOriginSigned = false;
            CorePropertiesSigned = false;
            SignatureInfoIncluded = false;
            SignatureText = "";
            SignatureComments = "";
            ExpireTime = SBUtils.__Global.EmptyDateTime();
            SignTime = SBUtils.__Global.EmptyDateTime();
            Subject = "";
            ValidationResult = 1;
            ChainValidationResult = 3;
            ChainValidationDetails = 0;
            ErrorMessage = "";
            ValidationFlags = 0;
        }

        public override TObjectClass CreateInstance()
        {
            TObjectClass result = new TOfficeSignatureClass();
            return result;
        }

        public override void Assign(TObjectClass source)
        {
            // The type check comes before any field is copied, and RaiseAssignError is called for
            // any other source class, including null, because a null source fails the is test.
            if (!(source is TOfficeSignatureClass))
            {
                TIDAPIUtils.RaiseAssignError();
            }
            // Every field is copied, including the validation fields that PrepareValues never
            // sets, so a copy also keeps values that were written to them directly.
            SignatureType = (source as TOfficeSignatureClass).SignatureType;
            SignatureTimeValue = (source as TOfficeSignatureClass).SignatureTimeValue;
            HashAlgorithm = (source as TOfficeSignatureClass).HashAlgorithm;
            DocumentSigned = (source as TOfficeSignatureClass).DocumentSigned;
            SignatureOriginSigned = (source as TOfficeSignatureClass).SignatureOriginSigned;
            CorePropertiesSigned = (source as TOfficeSignatureClass).CorePropertiesSigned;
            SignatureInfoIncluded = (source as TOfficeSignatureClass).SignatureInfoIncluded;
            SignatureText = (source as TOfficeSignatureClass).SignatureText;
            SignatureComments = (source as TOfficeSignatureClass).SignatureComments;
            ExpireTime = (source as TOfficeSignatureClass).ExpireTime;
            SignTime = (source as TOfficeSignatureClass).SignTime;
            Subject = (source as TOfficeSignatureClass).Subject;
            ValidationResult = (source as TOfficeSignatureClass).ValidationResult;
            ChainValidationResult = (source as TOfficeSignatureClass).ChainValidationResult;
            ChainValidationDetails = (source as TOfficeSignatureClass).ChainValidationDetails;
            ErrorMessage = (source as TOfficeSignatureClass).ErrorMessage;
            ValidationFlags = (source as TOfficeSignatureClass).ValidationFlags;
        }

        public int SignatureTypeGet()
        {
            int result = SignatureType;
            return result;
        }

        public string SignatureTimeValueGet()
        {
            // Dates reach callers only as seconds-coded strings from CodedDateInSeconds; the empty
            // date from Clear is passed through the same call rather than being handled separately
            // here.
            string result = TIDAPIUtils.CodedDateInSeconds(SignatureTimeValue);
            return result;
        }

        public string HashAlgorithmGet()
        {
            // The mapping takes two steps: the XML security helper turns the stored digest-method
            // code into a hash algorithm, and that algorithm is then turned into its name.
            string result = TIDAPIHashUtils.HashAlgorithmToName(SBXMLSec.__Global.DigestMethodToHashAlgorithm(HashAlgorithm));
            return result;
        }

        public bool DocumentSignedGet()
        {
            bool result = DocumentSigned;
            return result;
        }

        public bool SignatureOriginSignedGet()
        {
            bool result = SignatureOriginSigned;
            return result;
        }

        public bool CorePropertiesSignedGet()
        {
            bool result = CorePropertiesSigned;
            return result;
        }

        public bool SignatureInfoIncludedGet()
        {
            bool result = SignatureInfoIncluded;
            return result;
        }

        public string SignatureTextGet()
        {
            string result = SignatureText;
            return result;
        }

        public string SignatureCommentsGet()
        {
            string result = SignatureComments;
            return result;
        }

        public string SignTimeGet()
        {
            string result = TIDAPIUtils.CodedDateInSeconds(SignTime);
            return result;
        }

        public string ExpireTimeGet()
        {
            string result = TIDAPIUtils.CodedDateInSeconds(ExpireTime);
            return result;
        }

        public string SubjectGet()
        {
            string result = Subject;
            return result;
        }

        public int ValidationResultGet()
        {
            int result = ValidationResult;
            return result;
        }

        public int ChainValidationResultGet()
        {
            int result = ChainValidationResult;
            return result;
        }

        public int ChainValidationDetailsGet()
        {
            int result = ChainValidationDetails;
            return result;
        }

        public string ErrorMessageGet()
        {
            string result = ErrorMessage;
            return result;
        }

        public int ValidationFlagsGet()
        {
            int result = ValidationFlags;
            return result;
        }

        public TOfficeSignatureClass() : base()
        {
            TOfficeSignatureClass res = this;
            // The constructor calls Clear so the defaults hold from creation, before PrepareValues
            // or Assign is ever called.
            res.Clear();
        }

        public override void _Destroy()
        {
            base._Destroy();
        }
    }

    /// <summary>
    /// A typed list of signature records; Items casts the untyped stored item to
    /// TOfficeSignatureClass.
    /// </summary>
    [IDListClassAttribute("OfficeSignatureList", "OfficeSignature")]
    public class TOfficeSignatureListClass : TObjectListClass, System.Collections.IList
    {
        public new TOfficeSignatureClass Items(int Index)
        {
            TOfficeSignatureListClass result = this;
            // The direct cast throws InvalidCastException if the list holds an item of another
            // class, instead of returning null.
            TOfficeSignatureClass res = (TOfficeSignatureClass)result.GetItem(Index);
            return res;
        }

        public TOfficeSignatureListClass() : base()
        {
        }

        public override void _Destroy()
        {
            base._Destroy();
        }
    }

    /// <summary>
    /// Follows the same pattern as the signature list, for signed-part items.
    /// </summary>
    [IDListClassAttribute("OfficeSignedPartList", "OfficeSignedPart")]
    public class TOfficeSignedPartListClass : TObjectListClass, System.Collections.IList
    {
        public new TOfficeSignedPartClass Items(int Index)
        {
            TOfficeSignedPartListClass result = this;
            TOfficeSignedPartClass res = (TOfficeSignedPartClass)result.GetItem(Index);
            return res;
        }

        public TOfficeSignedPartListClass() : base()
        {
        }

        public override void _Destroy()
        {
            base._Destroy();
        }
    }
}
