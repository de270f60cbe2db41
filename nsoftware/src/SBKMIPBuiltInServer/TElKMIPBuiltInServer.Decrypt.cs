/*
 * Handles a KMIP Decrypt request in the built-in server. It resolves the target object, checks its
 * usage mask, builds a cipher from the request's and the object's cryptographic parameters, and
 * decrypts the supplied data. Symmetric keys support both one-shot and multi-part decryption. In
 * multi-part use, an InitIndicator part parks a cipher in FSavingEncryptList under a random
 * correlation value, later parts find it by that value and append their plaintext to its saved
 * data, and a FinalIndicator part returns everything and removes the entry. RSA private keys and
 * certificates decrypt only in one shot, and every outcome is reported through either
 * FailureResponse or Decrypt.
 */
using System;

using System.Collections.Generic;
using System.Net.Sockets;
using System.Security;
using System.Runtime.InteropServices;

using SBUtils;
using SBBlockCipher;
using SBCryptoProv;
using SBASN1;
using SBX509;
using SBKMIPConstants;
using SBConstants;
using SBKMIPOperations;
using SBSymmetricCrypto;
using SBKMIP;
using SBKMIPCommon;
using SBUniversalCertStorage;
using SBAsyncCore;
using SBTCPSocket;
using SBSSLServer;
using SBTCPServer;
using SBSSLCommon;
using SBSMIMEUtils;
using SBPublicKeyCrypto;
using SBMD;
using SBSHA;
using SBRandom;
using SBHMAC;
using SBPKCS5;
using SBPKCS11;
using SBCustomCrypto;
using SBKMIPConnection;
using SBKMIPServer;
using SBKMIPValues;
using SBPKCS8;
using SBKMIPAttributes;
using SBCryptoProvUtils;
using SBTimValues;
using SBHTTPConst;
using SBKMIPOperationsServer;
using SBHTTPConnection;
using SBHTTPServer;
using SBHTTPSCommon;
using SBHTTPSServer;
using SBWinHTTPConst;
using SBKMIPConnectionTCPSocket;
using SBKMIPConnectionHTTP;
using SBDumper;
using SBCrypto;
using SBRijndael;
using SBDSAUtils;
using SBKMIPProtocolBase;

#region
using SBX509Ext;
using SBHTTPSConnection;
using SBHTTPClient;
using SBTimDate;
using SBExtendedCertValidator;

#endregion

namespace SBKMIPBuiltInServer
{
    public partial class TElKMIPBuiltInServer : TElKMIPBaseServer
    {
        /// <summary>
        /// Overrides the base server's Decrypt handler. Success starts false and is set true only
        /// at the very end, after Decrypt has produced the reply. Every failure path sends
        /// FailureResponse and returns early with Success still false.
        /// </summary>
        protected internal override void DoDecrypt(TElKMIPDecryptRequest RequestOperation, ref bool Success)
        {
            TElKMIPBuiltInServer e = this;
            string UniqueID;
            Int16 Status = 0;
            int Index;
            int ObjectType;
            int Mask;
            int BlockCipherMode;
            int TagLength;
            int PaddingMethod;
            bool IsSetRandomIV;
            bool MACEnabled;
            TElKMIPAttribute Attribute;
            int Algorithm;
            // Correlation stays null unless the request continues a saved operation or an
            // InitIndicator part creates a new one. When set, it is the correlation value sent
            // back for non-final parts.
            byte[] Correlation = null;
            byte[] IV;
            int BlockSize = 0;
            int KeyLength = 0;
            TElSymmetricCryptoFactory cryptoFactory;
            TElCustomCrypto Crypto;
            // InBuf ends up holding the plaintext that goes into the response. OutBuf is passed
            // only to the first, size-finding call of each call pair below.
            byte[] InBuf = null;
            byte[] OutBuf = null;
            int OutLength;
            // SavingIndex is the slot in FSavingEncryptList for a multi-part operation, or -1 for
            // a one-shot decryption. It decides both whether Crypto is freed at the end and which
            // kind of response is sent.
            int SavingIndex;

            // Diagnostic logging runs only when a dumper is installed and its level is not none.
            // The ciphertext is written at trace level; the other fields are written at debug
            // level.
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoDecrypt", 
                    "Execution of the request to perform a decryption operation on the provided data using a Managed Cryptographic Object as the key for the decryption operation");
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoDecrypt", 
                    "UniqueIdentifier: " + RequestOperation.UniqueIdentifier);
                SBKMIPAttributes.__Global.DumperKMIPCryptographicParameters(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoDecrypt", RequestOperation.CryptographicParameters);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoDecrypt", "Data:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoDecrypt", RequestOperation.Data, 0, (RequestOperation.Data != null ? RequestOperation.Data.Length : 0));
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoDecrypt", "IV/Counter/Nonce:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoDecrypt", RequestOperation.IVCounterNonce, 0, (RequestOperation.IVCounterNonce != null ? RequestOperation.IVCounterNonce.Length : 0));
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoDecrypt", "Correlation Value:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoDecrypt", RequestOperation.CorrelationValue, 0, (RequestOperation.CorrelationValue != null ? RequestOperation.CorrelationValue.Length : 0));
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoDecrypt", 
                    "Init Indicator: " + SBUtils.__Global.SBBoolToStr(RequestOperation.InitIndicator));
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoDecrypt", 
                    "Final Indicator: " + SBUtils.__Global.SBBoolToStr(RequestOperation.FinalIndicator));

            }
            // Cleared up front so that every early return below reports failure to the caller.
            Success = false;
            UniqueID = RequestOperation.UniqueIdentifier;
            // An empty identifier falls back to FIDPlaceholder only when FCanUseIDPlaceholder
            // allows it. If the placeholder is also empty, the next check still rejects the
            // request.
            if ((UniqueID == "") && FCanUseIDPlaceholder)
            {
                UniqueID = FIDPlaceholder;
            }
            if (UniqueID == "")
            {
                e.FailureResponse(RequestOperation.Operation, (int)TSBKMIPResultReason.rrItemNotFound, "UniqueIdentifier is empty",
                    RequestOperation.UniqueID, null);
                return;
            }
            // FindObject returns the storage index, or -1, and fills Status through the ref
            // parameter. Status and Index are then passed together to every later lookup on this
            // object.
            Index = e.FindObject(UniqueID, ref Status);
            
            if (Index == -1)
            {
                e.FailureResponse(RequestOperation.Operation, (int)TSBKMIPResultReason.rrItemNotFound, "Object not found",
                    RequestOperation.UniqueID, null);
                return;
            }
            
            // Archived objects are refused before any of their attributes are read.
            if (e.ObjectIsArchived(Status, Index))
            {
                e.FailureResponse(RequestOperation.Operation, (int)TSBKMIPResultReason.rrObjectArchived, "Object is archived",
                    RequestOperation.UniqueID, null);
                return;
            }

            // A missing or unreadable Object Type attribute becomes 0. That value matches no case
            // in the switches below and ends in a permission-denied failure.
            try
            {
                ObjectType = e.GetIntegerValue(e.GetAttributeValue(Status, Index, "Object Type", 0));
            }
            catch (Exception _)
            {
                ObjectType = 0;
            }

            // Likewise, a missing usage mask becomes 0, so the decrypt bit test below fails and
            // the object is treated as unusable for decryption.
            try
            {
                Mask = e.GetIntegerValue(e.GetAttributeValue(Status, Index, "Cryptographic Usage Mask", 0));
            }
            catch (Exception _)
            {
                Mask = 0;
            }

            // Only the umDecrypt bit matters here; any other usage bits set on the object are
            // ignored.
            if ((Mask & (int)TSBKMIPUsageMask.umDecrypt) == 0)
            {
                e.FailureResponse(RequestOperation.Operation, (int)TSBKMIPResultReason.rrPermissionDenied, "Object specified is not able to be used for decryption",
                    RequestOperation.UniqueID, null);
                return;
            }

            // Rejects an InitIndicator part that already carries a correlation value, and a
            // FinalIndicator part that carries none. The accepted shapes are: a plain one-shot
            // request, an InitIndicator part without correlation, a continuation part with
            // correlation, and a FinalIndicator part with correlation. This guarantees a saved
            // entry exists whenever FinalIndicator is handled later.
            if ((RequestOperation.CorrelationValue != null && RequestOperation.CorrelationValue.Length > 0 && RequestOperation.InitIndicator) ||
                (((RequestOperation.CorrelationValue == null || RequestOperation.CorrelationValue.Length == 0) && RequestOperation.FinalIndicator)))
            {
                e.FailureResponse(RequestOperation.Operation, (int)TSBKMIPResultReason.rrInvalidMessage, "Incorrect parameters",
                    RequestOperation.UniqueID, null);
                return;
            }

            // IV starts empty and stays empty on the CCM, GCM and RSA paths. As a result, the
            // later assignment of IV to the key material is skipped for them.
            IV = SBUtils.__Global.EmptyArray();
            SavingIndex = -1;
            
            // A correlation value means this part continues a saved multi-part operation. The
            // cipher object and IV stored with it are reused, and the whole parameter-building
            // branch is skipped.
            if (RequestOperation.CorrelationValue != null && RequestOperation.CorrelationValue.Length > 0)
            {
                // Find returns -1 when no saved operation matches this value, and that is reported
                // as item-not-found.
                SavingIndex = FSavingEncryptList.Find(RequestOperation.CorrelationValue);
                if (SavingIndex == -1)
                {
                    e.FailureResponse(RequestOperation.Operation, (int)TSBKMIPResultReason.rrItemNotFound, "No outstanding operation with the specified Correlation Value exists",
                        RequestOperation.UniqueID, null);
                    return;
                }
                Correlation = RequestOperation.CorrelationValue;
                IV = FSavingEncryptList.IVs[SavingIndex];
                Crypto = FSavingEncryptList[SavingIndex];
            }
            else
            {
                // -1 marks a parameter as not given. The merge below treats any value of 0 or less
                // as absent, so the stored attribute can fill it in.
                BlockCipherMode = -1;
                TagLength = -1;
                PaddingMethod = -1;
                IsSetRandomIV = false;
                MACEnabled = false;
                // Request parameters take priority; the object's own Cryptographic Parameters
                // attribute only fills fields the request left at 0 or less. For example, a
                // request with CBC and no padding method, on an object whose attribute says ECB
                // with PKCS5, ends up with CBC and PKCS5.
                if (RequestOperation.CryptographicParameters != null)
                {
                    BlockCipherMode = RequestOperation.CryptographicParameters.BlockCipherMode;
                    TagLength = RequestOperation.CryptographicParameters.TagLength;
                    PaddingMethod = RequestOperation.CryptographicParameters.PaddingMethod;
                    IsSetRandomIV = RequestOperation.CryptographicParameters.IsSetRandomIV;
                    // The request's RandomIV is used only when it was explicitly set. Otherwise
                    // the stored attribute's RandomIV is taken below.
                    if (IsSetRandomIV)
                        MACEnabled = RequestOperation.CryptographicParameters.RandomIV;
                    // The attribute returned by AttributeWithMinIndex is freed in the finally
                    // block after its fields are copied. A null result leaves the request's values
                    // unchanged.
                    Attribute = e.AttributeWithMinIndex(Status, Index, "Cryptographic Parameters");
                    if (Attribute != null)
                    {
                        try
                        {
                            if (BlockCipherMode <= 0)
                                BlockCipherMode = ((TElKMIPCryptographicParametersAttribute)(Attribute)).BlockCipherMode;
                            if (TagLength <= 0)
                                TagLength = ((TElKMIPCryptographicParametersAttribute)(Attribute)).TagLength;
                            if (PaddingMethod <= 0)
                                PaddingMethod = ((TElKMIPCryptographicParametersAttribute)(Attribute)).PaddingMethod;
                            if (!IsSetRandomIV)
                                MACEnabled = ((TElKMIPCryptographicParametersAttribute)(Attribute)).RandomIV;
                        }
                        finally
                        {
                            // FreeAndNil takes an object by ref, so the attribute passes through a
                            // temporary and the nulled value is copied back.
                            object _temp_Attribute = Attribute;
                            SBUtils.__Global.FreeAndNil(ref _temp_Attribute);
                            Attribute = (TElKMIPAttribute)_temp_Attribute;
                        }
                    }
                }
                else
                {
                    // Without request parameters, the stored attribute is the only source. If the
                    // object has no such attribute, the request fails with an invalid-field
                    // reason.
                    Attribute = e.AttributeWithMinIndex(Status, Index, "Cryptographic Parameters");
                    if (Attribute != null)
                    {
                        try
                        {
                            BlockCipherMode = ((TElKMIPCryptographicParametersAttribute)(Attribute)).BlockCipherMode;
                            TagLength = ((TElKMIPCryptographicParametersAttribute)(Attribute)).TagLength;
                            PaddingMethod = ((TElKMIPCryptographicParametersAttribute)(Attribute)).PaddingMethod;
                            MACEnabled = ((TElKMIPCryptographicParametersAttribute)(Attribute)).RandomIV;
                        }
                        finally
                        {
                            object _temp_Attribute = Attribute;
                            SBUtils.__Global.FreeAndNil(ref _temp_Attribute);
                            Attribute = (TElKMIPAttribute)_temp_Attribute;
                        }
                    }
                    else
                    {
                        e.FailureResponse(RequestOperation.Operation, (int)TSBKMIPResultReason.rrInvalidField, "Cryptographic parameters not set",
                            RequestOperation.UniqueID, null);
                        return;
                    }
                }
                
                // Only symmetric keys use the merged mode, tag, padding and IV settings; the RSA
                // cases ignore them.
                switch (ObjectType)
                {
                    case (int)TSBKMIPBuiltInObjectTypes.otSymmetricKey:
                        {
                            // The factory is needed only to create the cipher and to look up
                            // default lengths. It is freed in the finally block on both success
                            // and failure.
                            cryptoFactory = new TElSymmetricCryptoFactory();
                            try
                            {
                                // Maps the KMIP block cipher mode to the library mode for the
                                // key's stored algorithm. KMIP CFB maps to the 8-bit CFB variant,
                                // and an unset or unrecognised mode, including -1, falls to
                                // cmDefault.
                                switch (BlockCipherMode)
                                {
                                    case (int)TSBKMIPBuiltInBlockCipherModes.bcmCBC:
                                        Crypto = cryptoFactory.CreateInstance(FStorage[Index].Algorithm, TSBSymmetricCryptoMode.cmCBC);
                                        break;
                                    case (int)TSBKMIPBuiltInBlockCipherModes.bcmECB:
                                        Crypto = cryptoFactory.CreateInstance(FStorage[Index].Algorithm, TSBSymmetricCryptoMode.cmECB);
                                        break;
                                    case (int)TSBKMIPBuiltInBlockCipherModes.bcmCFB:
                                        Crypto = cryptoFactory.CreateInstance(FStorage[Index].Algorithm, TSBSymmetricCryptoMode.cmCFB8);
                                        break;
                                    case (int)TSBKMIPBuiltInBlockCipherModes.bcmCTR:
                                        Crypto = cryptoFactory.CreateInstance(FStorage[Index].Algorithm, TSBSymmetricCryptoMode.cmCTR);
                                        break;
                                    case (int)TSBKMIPBuiltInBlockCipherModes.bcmCCM:
                                        Crypto = cryptoFactory.CreateInstance(FStorage[Index].Algorithm, TSBSymmetricCryptoMode.cmCCM);
                                        break;
                                    case (int)TSBKMIPBuiltInBlockCipherModes.bcmGCM:
                                        Crypto = cryptoFactory.CreateInstance(FStorage[Index].Algorithm, TSBSymmetricCryptoMode.cmGCM);
                                        break;
                                    default:
                                        Crypto = cryptoFactory.CreateInstance(FStorage[Index].Algorithm, TSBSymmetricCryptoMode.cmDefault);
                                        break;
                                }

                                // Switches on the mode the created cipher reports rather than the
                                // requested one, so a cmDefault choice is handled according to
                                // whatever mode the factory produced.
                                switch ((((TElSymmetricCrypto)(Crypto)).Mode))
                                {
                                    case TSBSymmetricCryptoMode.cmCCM:
                                    case TSBSymmetricCryptoMode.cmGCM:
                                        {
                                            // AEAD modes take the request's IV/Counter/Nonce as
                                            // the nonce, the merged TagLength as the tag size, and
                                            // no associated data. The IV variable is left empty on
                                            // this path.
                                            if ((RequestOperation.IVCounterNonce != null && RequestOperation.IVCounterNonce.Length > 0))
                                                ((TElSymmetricCrypto)(Crypto)).Nonce = RequestOperation.IVCounterNonce;
                                            ((TElSymmetricCrypto)(Crypto)).TagSize = TagLength;
                                            ((TElSymmetricCrypto)(Crypto)).AssociatedData = false;
                                            // CCM needs the payload size before decrypting, taken
                                            // as the ciphertext length minus the tag. For example,
                                            // 40 bytes of Data with TagLength 16 gives a
                                            // PayloadSize of 24.
                                            if (((TElSymmetricCrypto)(Crypto)).Mode == TSBSymmetricCryptoMode.cmCCM)
                                                ((TElSymmetricCrypto)(Crypto)).PayloadSize = (RequestOperation.Data != null ? RequestOperation.Data.Length : 0) - TagLength;
                                            break;
                                        }
                                        default:
                                        {
                                            // The remaining modes take a one-block IV. The
                                            // algorithm's default block size is looked up so that
                                            // a missing IV can be built to that size.
                                            BlockSize = 0;
                                            KeyLength = 0;
                                            cryptoFactory.GetDefaultKeyAndBlockLengths(FStorage[Index].Algorithm, ref KeyLength, ref BlockSize);
                                            // A supplied IV/Counter/Nonce is used directly as the
                                            // IV.
                                            if (RequestOperation.IVCounterNonce != null && RequestOperation.IVCounterNonce.Length > 0)
                                                IV = RequestOperation.IVCounterNonce;
                                            else
                                            {
                                                // With no IV supplied, a block-sized IV is built. It
                                                // is random when the RandomIV flag held in
                                                // MACEnabled is true and all zeros otherwise; a
                                                // block size of 16 gives 16 zero bytes.
                                                SBUtils.__Global.SetLength(ref IV, BlockSize);
                                                if (MACEnabled)
                                                    SBRandom.__Global.SBRndGenerate(IV, 0, BlockSize);
                                                else
                                                    SBUtils.__Global.FillChar(IV, BlockSize, (byte)0, 0);

                                            }

                                            break;
                                        }
                                }

                                // Only PKCS5 and ANSI X9.23 padding are set here. Any other or
                                // unset padding method leaves the cipher's own default padding in
                                // place.
                                switch (PaddingMethod)
                                {
                                    case (int)TSBKMIPBuiltInPaddingMethods.pmPKCS5:
                                        ((TElSymmetricCrypto)(Crypto)).Padding = TSBSymmetricCipherPadding.cpPKCS5;
                                        break;
                                    case (int)TSBKMIPBuiltInPaddingMethods.pmANSIX923:
                                        ((TElSymmetricCrypto)(Crypto)).Padding = TSBSymmetricCipherPadding.cpANSIX923;
                                        break;
                                }
                            }
                            catch (Exception _E)
                            {
                                // Any exception during cipher creation or setup becomes a
                                // cryptographic-failure response carrying the exception message.
                                e.FailureResponse(RequestOperation.Operation, (int)TSBKMIPResultReason.rrCryptographicFailure, _E.Message,
                                    RequestOperation.UniqueID, null);
                                return;
                            }
                            finally
                            {
                                object _temp_cryptoFactory = cryptoFactory;
                                SBUtils.__Global.FreeAndNil(ref _temp_cryptoFactory);
                                cryptoFactory = (TElSymmetricCryptoFactory)_temp_cryptoFactory;
                            }
                            break;
                        }
                    // A private key can decrypt only if its Cryptographic Algorithm attribute is
                    // RSA. A missing attribute reads as 0 and is refused.
                    case (int)TSBKMIPBuiltInObjectTypes.otPrivateKey:
                        {
                            try
                            {
                                Algorithm = e.GetIntegerValue(e.GetAttributeValue(Status, Index, "Cryptographic Algorithm", 0));
                            }
                            catch (Exception )
                            {
                                Algorithm = 0;
                            }
                            if (Algorithm != (int)TSBKMIPBuiltInCryptoAlgorithms.caRSA)
                            {
                                e.FailureResponse(RequestOperation.Operation, (int)TSBKMIPResultReason.rrPermissionDenied, "Object specified is not able to be used for decryption",
                                    RequestOperation.UniqueID, null);
                                return;
                            }
                            // The RSA crypto object receives its key material later, in the
                            // decryption switch.
                            Crypto = new TElRSAPublicKeyCrypto();
                            break;
                        }
                    // Certificates follow the same RSA-only rule. Their key comes from the stored
                    // object's KeyMaterial in the decryption switch.
                    case (int)TSBKMIPBuiltInObjectTypes.otCertificate:
                        {
                            try
                            {
                                Algorithm = e.GetIntegerValue(e.GetAttributeValue(Status, Index, "Cryptographic Algorithm", 0));
                            }
                            catch (Exception )
                            {
                                Algorithm = 0;
                            }

                            if (Algorithm != (int)TSBKMIPBuiltInCryptoAlgorithms.caRSA)
                            {
                                e.FailureResponse(RequestOperation.Operation, (int)TSBKMIPResultReason.rrPermissionDenied, "Object specified is not able to be used for decryption",
                                    RequestOperation.UniqueID, null);
                                return;
                            }
                            Crypto = new TElRSAPublicKeyCrypto();
                            break;
                        }
                    // Any other object type, including 0 from an unreadable Object Type, cannot be
                    // used to decrypt.
                    default:
                        {
                            e.FailureResponse(RequestOperation.Operation, (int)TSBKMIPResultReason.rrPermissionDenied, "Object specified is not able to be used for decryption",
                                RequestOperation.UniqueID, null);
                            return;
                        }
                }
            }
            // This switch runs for both new and continued operations. Its finally block frees
            // Crypto only for one-shot requests, because a saved cipher must survive for later
            // parts.
            try
            {
                switch (ObjectType)
                {
                    case (int)TSBKMIPBuiltInObjectTypes.otSymmetricKey:
                        {
                            // The stored object must be symmetric key material before it is
                            // assigned to the cipher.
                            if (!(FStorage[Index] is TElSymmetricKeyMaterial))
                            {
                                e.FailureResponse(RequestOperation.Operation, (int)TSBKMIPResultReason.rrCryptographicFailure, "Object type does not match type of cryptographic object provided",
                                    RequestOperation.UniqueID, null);
                                return;
                            }
                            try
                            {
                                ((TElSymmetricCrypto)(Crypto)).KeyMaterial = (TElSymmetricKeyMaterial)(FStorage[Index]);
                                // An IV is pushed into the key material only when one was built or
                                // restored. CCM and GCM carry theirs in Nonce instead.
                                if ((IV != null && IV.Length > 0))
                                    ((TElSymmetricCrypto)(Crypto)).KeyMaterial.IV = IV;
                                // InitIndicator starts a multi-part operation. A correlation value
                                // is made from 10 random characters, the cipher and IV are saved
                                // under it, and decryption is initialised. The new saved index
                                // also makes the finally block keep Crypto alive.
                                if (RequestOperation.InitIndicator)
                                {
                                    // CCM is refused for multi-part use before anything is saved.
                                    // SavingIndex is therefore still -1, and the cipher is freed.
                                    if (((TElSymmetricCrypto)(Crypto)).Mode == TSBSymmetricCryptoMode.cmCCM)
                                    {
                                        e.FailureResponse(RequestOperation.Operation, (int)TSBKMIPResultReason.rrFeatureNotSupported, "Multi-part decryption in CCM mode not supported",
                                            RequestOperation.UniqueID, null);
                                        return;
                                    }
                                    Correlation = SBUtils.__Global.BytesOfString(SBRandom.__Global.SBRndString(10));
                                    SavingIndex = FSavingEncryptList.Add(Correlation, IV, Crypto);
                                    ((TElSymmetricCrypto)(Crypto)).InitializeDecryption();
                                }
                                // Empty Data skips decryption and yields an empty plaintext. This
                                // also lets an InitIndicator or FinalIndicator part carry no data.
                                if ((RequestOperation.Data != null ? RequestOperation.Data.Length : 0) > 0)
                                {
                                    // One-shot path: the first Decrypt call only produces the
                                    // output length, InBuf is sized to it, and the second call
                                    // writes into InBuf. OutLength then trims InBuf to the bytes
                                    // actually produced, or to empty when none were.
                                    if (SavingIndex == -1)
                                    {
                                        OutLength = 0;
                                        ((TElSymmetricCrypto)(Crypto)).Decrypt(RequestOperation.Data, 0, (RequestOperation.Data != null ? RequestOperation.Data.Length : 0), ref OutBuf, 0, ref OutLength);
                                        SBUtils.__Global.SetLength(ref InBuf, OutLength);
                                        ((TElSymmetricCrypto)(Crypto)).Decrypt(RequestOperation.Data, 0, (RequestOperation.Data != null ? RequestOperation.Data.Length : 0), ref InBuf, 0, ref OutLength);
                                        if (OutLength > 0)
                                            SBUtils.__Global.SetLength(ref InBuf, OutLength);
                                        else
                                            SBUtils.__Global.SetLength(ref InBuf, 0);
                                    }
                                    else
                                    {
                                        // Multi-part path: the same size-then-fill pair uses
                                        // DecryptUpdate. This part's plaintext is appended to the
                                        // data saved with the operation instead of being returned
                                        // now.
                                        OutLength = 0;
                                        ((TElSymmetricCrypto)(Crypto)).DecryptUpdate(RequestOperation.Data, 0, (RequestOperation.Data != null ? RequestOperation.Data.Length : 0), ref OutBuf, 0, ref OutLength);
                                        SBUtils.__Global.SetLength(ref InBuf, OutLength);
                                        ((TElSymmetricCrypto)(Crypto)).DecryptUpdate(RequestOperation.Data, 0, (RequestOperation.Data != null ? RequestOperation.Data.Length : 0), ref InBuf, 0, ref OutLength);
                                        SBUtils.__Global.SetLength(ref InBuf, OutLength);
                                        FSavingEncryptList.Datas[SavingIndex] = SBUtils.__Global.SBConcatArrays(FSavingEncryptList.Datas[SavingIndex], InBuf);
                                    }
                                }
                                else
                                    InBuf = SBUtils.__Global.EmptyArray();
                                
                                // The earlier indicator check ensures a correlation value was
                                // given, so SavingIndex points at a saved entry here. Finalising
                                // uses another size query: any last bytes are appended to the
                                // saved plaintext, otherwise the saved plaintext is copied. In
                                // both cases the entry is then removed.
                                if (RequestOperation.FinalIndicator)
                                {
                                    OutLength = 0;
                                    ((TElSymmetricCrypto)(Crypto)).FinalizeDecryption(ref OutBuf, 0, ref OutLength);
                                    if (OutLength > 0)
                                    {
                                        SBUtils.__Global.SetLength(ref InBuf, OutLength);
                                        ((TElSymmetricCrypto)(Crypto)).FinalizeDecryption(ref InBuf, 0, ref OutLength);
                                        SBUtils.__Global.SetLength(ref InBuf, OutLength);
                                        InBuf = SBUtils.__Global.SBConcatArrays(FSavingEncryptList.Datas[SavingIndex], InBuf);
                                    }
                                    else
                                        InBuf = SBUtils.__Global.CloneArray(FSavingEncryptList.Datas[SavingIndex]);
                                    FSavingEncryptList.Remove(SavingIndex);

                                }
                            }
                            catch (Exception _E)
                            {
                                e.FailureResponse(RequestOperation.Operation, (int)TSBKMIPResultReason.rrCryptographicFailure, _E.Message,
                                    RequestOperation.UniqueID, null);
                                return;
                            }

                            break;
                        }
                    case (int)TSBKMIPBuiltInObjectTypes.otPrivateKey:
                        {
                            // The private key must be stored as public-key material, which is the
                            // type the RSA crypto object takes.
                            if (!(FStorage[Index] is TElPublicKeyMaterial))
                            {
                                e.FailureResponse(RequestOperation.Operation, (int)TSBKMIPResultReason.rrCryptographicFailure, "Object type does not match type of cryptographic object provided",
                                    RequestOperation.UniqueID, null);
                                return;
                            }
                            try
                            {
                                ((TElRSAPublicKeyCrypto)(Crypto)).KeyMaterial = (TElPublicKeyMaterial)(FStorage[Index]);
                                // RSA decryption is single-part only, so an InitIndicator part is
                                // refused. Nothing was saved, so Crypto is freed afterwards.
                                if (RequestOperation.InitIndicator)
                                {
                                    e.FailureResponse(RequestOperation.Operation, (int)TSBKMIPResultReason.rrFeatureNotSupported, "Multi-part decryption with private key not supported",
                                        RequestOperation.UniqueID, null);
                                    return;
                                }
                                // Same size-then-fill pair as the symmetric path: the first call
                                // yields OutLength, InBuf is sized, the second call decrypts, and
                                // the result is trimmed to OutLength.
                                OutLength = 0;
                                ((TElRSAPublicKeyCrypto)(Crypto)).Decrypt(RequestOperation.Data, 0, (RequestOperation.Data != null ? RequestOperation.Data.Length : 0), ref InBuf, 0, ref OutLength);
                                SBUtils.__Global.SetLength(ref InBuf, OutLength);
                                ((TElRSAPublicKeyCrypto)(Crypto)).Decrypt(RequestOperation.Data, 0, (RequestOperation.Data != null ? RequestOperation.Data.Length : 0), ref InBuf, 0, ref OutLength);
                                SBUtils.__Global.SetLength(ref InBuf, OutLength);
                            }
                            catch (Exception _E)
                            {
                                e.FailureResponse(RequestOperation.Operation, (int)TSBKMIPResultReason.rrCryptographicFailure, _E.Message,
                                    RequestOperation.UniqueID, null);
                                return;
                            }

                            break;
                        }
                    case (int)TSBKMIPBuiltInObjectTypes.otCertificate:
                        {
                            // The RSA key is taken from the certificate's own KeyMaterial property
                            // rather than from the stored object itself.
                            try
                            {
                                ((TElRSAPublicKeyCrypto)(Crypto)).KeyMaterial = FStorage[Index].KeyMaterial;
                                if (RequestOperation.InitIndicator)
                                {
                                    e.FailureResponse(RequestOperation.Operation, (int)TSBKMIPResultReason.rrFeatureNotSupported, "Multi-part decryption with private key not supported",
                                        RequestOperation.UniqueID, null);
                                    return;
                                }
                                // As with private keys, the first call only sizes InBuf, and the
                                // second call produces the plaintext that is then trimmed.
                                OutLength = 0;
                                ((TElRSAPublicKeyCrypto)(Crypto)).Decrypt(RequestOperation.Data, 0, (RequestOperation.Data != null ? RequestOperation.Data.Length : 0), ref InBuf, 0, ref OutLength);
                                SBUtils.__Global.SetLength(ref InBuf, OutLength);
                                ((TElRSAPublicKeyCrypto)(Crypto)).Decrypt(RequestOperation.Data, 0, (RequestOperation.Data != null ? RequestOperation.Data.Length : 0), ref InBuf, 0, ref OutLength);
                                SBUtils.__Global.SetLength(ref InBuf, OutLength);
                            }
                            catch (Exception _E)
                            {
                                e.FailureResponse(RequestOperation.Operation, (int)TSBKMIPResultReason.rrCryptographicFailure, _E.Message,
                                    RequestOperation.UniqueID, null);
                                return;
                            }

                            break;
                        }
                    default:
                        {
                            // Any other object type is refused here too. For continued operations,
                            // where the first switch was skipped, this is the only check on the
                            // type.
                            e.FailureResponse(RequestOperation.Operation, (int)TSBKMIPResultReason.rrPermissionDenied, "Object specified is not able to be used for decryption",
                                RequestOperation.UniqueID, null);
                            return;
                        }
                }
            }
            finally
            {
                // A saved cipher is owned by FSavingEncryptList and must stay alive for later
                // parts; only a one-shot cipher is released.
                if (SavingIndex == -1)
                {
                    object _temp_Crypto = Crypto;
                    SBUtils.__Global.FreeAndNil(ref _temp_Crypto);
                    Crypto = (TElCustomCrypto)_temp_Crypto;
                }
            }
            // One-shot and final parts reply with the plaintext and an empty correlation value.
            // InitIndicator and intermediate parts reply with empty data and the correlation value
            // that the client sends with its next part.
            if ((SavingIndex == -1) || RequestOperation.FinalIndicator)
                e.Decrypt(0, UniqueID, InBuf, SBUtils.__Global.EmptyArray(), RequestOperation.UniqueID, null, null);
            else
                e.Decrypt(0, UniqueID, SBUtils.__Global.EmptyArray(), Correlation, RequestOperation.UniqueID, null, null);
            // Reached only after a reply has been produced by Decrypt.
            Success = true;
        }
    }
}
