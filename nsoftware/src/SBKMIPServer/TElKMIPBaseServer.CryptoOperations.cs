/*
 * Turns the results of five cryptographic operations (encryption, decryption, signing, signature
 * verification and MAC) into response batch items in the shared FResponseMessage. Every public
 * method follows the same path: if a dumper is active it logs its arguments, then it appends a
 * batch item of a fixed kind with the given result status, fills the common fields and its own
 * operation-specific fields, and finally checks the item with IsSet. An item that fails that check
 * is taken back out of the message and an EElKMIPError is thrown, so a failed call does not leave
 * a half-filled item behind. Successful calls accumulate, each adding one more item to the same
 * FResponseMessage.
 */
using System;
using SBBaseClasses;
using SBConstants;
using SBDumper;
using SBStrUtils;
using SBKMIPOperations;
using SBKMIPAttributes;
using SBKMIPMessage;
using SBKMIPConstants;
using SBUtils;

namespace SBKMIPServer
{
	public abstract partial class TElKMIPBaseServer : TSBComponentBase
	{
		/// <summary>
		/// Appends one encrypt response item to FResponseMessage; UniqueIdentifier is the only
		/// required argument besides the status, and every byte array may be null, which simply
		/// leaves that field unset on the item. Throws EElKMIPError when the filled item does not
		/// pass IsSet.
		/// </summary>
		public void Encrypt(Int32 ResultStatus, string UniqueIdentifier, byte[] Data = null, byte[] IVCounterNonce = null, byte[] CorrelationValue = null,
				byte[] UniqueID = null, TElKMIPMessageExtension MessageExtension = null, byte[] AsynchronousCorrelationValue = null)
		{
            // All logging is skipped unless a global dumper exists and its level is non-zero, so
            // these calls cost nothing in normal operation and never affect the response that is
            // built below.
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Encrypt", "Creating response message with result of encryption operation");
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Encrypt", "ResultStatus: " + SBStrUtils.__Global.IntToStr(ResultStatus));
                // A null UniqueIdentifier does not throw here, because C# string concatenation
                // treats null as an empty string.
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Encrypt", "UniqueIdentifier: " + UniqueIdentifier);
                // The payload is written at ddlTrace while the surrounding values use ddlDebug, so
                // the operation data is logged at a different detail level from the metadata.
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Encrypt", "Data:");
                // The ternary passes a length of 0 for a null array so WriteBinary is never asked
                // to read the Length of a null reference; the same pattern guards every
                // WriteBinary call in this file.
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Encrypt", Data, 0, Data != null ? Data.Length : 0);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Encrypt", "IV/Counter/Nonce:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Encrypt", IVCounterNonce, 0, IVCounterNonce != null ? IVCounterNonce.Length : 0);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Encrypt", "CorrelationValue:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Encrypt", CorrelationValue, 0, CorrelationValue != null ? CorrelationValue.Length : 0);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Encrypt", "UniqueID:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Encrypt", UniqueID, 0, UniqueID != null ? UniqueID.Length : 0);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Encrypt", "Asynchronous Correlation Value:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Encrypt", AsynchronousCorrelationValue, 0, AsynchronousCorrelationValue != null ? AsynchronousCorrelationValue.Length : 0);
            }
			// AddBatchItem returns the index of the new item, and all later accesses go through
			// that index. The numeric kind must produce a TElKMIPEncryptResponse, since the
			// following lines cast with "as", and a mismatched item would become null and the
			// property assignments would throw a NullReferenceException.
			Int32 BatchItemID = FResponseMessage.AddBatchItem(31, ResultStatus);
			// UniqueID (a byte array) is set on the base item without a cast because every
			// response item carries it; it is distinct from the string UniqueIdentifier that is
			// set on the typed response.
			FResponseMessage[BatchItemID].UniqueID = UniqueID;
			((FResponseMessage[BatchItemID]) as TElKMIPEncryptResponse).UniqueIdentifier = UniqueIdentifier;
			((FResponseMessage[BatchItemID]) as TElKMIPEncryptResponse).Data = Data;
			((FResponseMessage[BatchItemID]) as TElKMIPEncryptResponse).IVCounterNonce = IVCounterNonce;
			((FResponseMessage[BatchItemID]) as TElKMIPEncryptResponse).CorrelationValue = CorrelationValue;
			// MessageExtension is only assigned when supplied, so passing null leaves whatever
			// value the item had when AddBatchItem created it.
			if (MessageExtension != null)
			{
				FResponseMessage[BatchItemID].MessageExtension = MessageExtension;
			}
			// Unlike MessageExtension, this is assigned unconditionally, so a null argument
			// explicitly stores null.
			FResponseMessage[BatchItemID].AsynchronousCorrelationValue = AsynchronousCorrelationValue;
			// The check has to come after every field is assigned; moving it earlier would
			// validate an item that has not yet been filled in.
			if (!(FResponseMessage[BatchItemID].IsSet()))
			{
				// Removing the item before throwing keeps FResponseMessage free of the incomplete
				// entry, so the caller can catch the error and call again without a leftover item
				// in the batch.
				FResponseMessage.RemoveBatchItem(BatchItemID);
				throw new EElKMIPError("Required parameters are not specified");
			}
		}


		/// <summary>
		/// Appends one decrypt response item to FResponseMessage, following the same steps as
		/// Encrypt but without an IV/counter/nonce field; it throws EElKMIPError and removes the
		/// item when IsSet fails.
		/// </summary>
		public void Decrypt(Int32 ResultStatus, string UniqueIdentifier, byte[] Data = null, byte[] CorrelationValue = null, byte[] UniqueID = null,
				TElKMIPMessageExtension MessageExtension = null, byte[] AsynchronousCorrelationValue = null)
		{
            // Logging is again gated on a present dumper with a non-zero level and has no effect
            // on the item that is built.
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0) {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Decrypt", "Creating response message with result of decryption operation");
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Decrypt", "ResultStatus: " + SBStrUtils.__Global.IntToStr(ResultStatus));
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Decrypt", "UniqueIdentifier: " + UniqueIdentifier);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Decrypt", "Data:");
                // Decrypted data goes to ddlTrace like the other payloads in this file, and a null
                // array is logged with length 0.
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Decrypt", Data, 0, Data != null ? Data.Length : 0);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Decrypt", "CorrelationValue:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Decrypt", CorrelationValue, 0, CorrelationValue != null ? CorrelationValue.Length : 0);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Decrypt", "UniqueID:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Decrypt", UniqueID, 0, UniqueID != null ? UniqueID.Length : 0);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Decrypt", "Asynchronous Correlation Value:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Decrypt", AsynchronousCorrelationValue, 0, AsynchronousCorrelationValue != null ? AsynchronousCorrelationValue.Length : 0);
            }
			// The kind passed here must yield a TElKMIPDecryptResponse for the "as" casts on the
			// next lines to be non-null.
			Int32 BatchItemID = FResponseMessage.AddBatchItem(32, ResultStatus);
			// UniqueID is the byte-array identifier shared by all response items, set through the
			// base item type.
			FResponseMessage[BatchItemID].UniqueID = UniqueID;
			((FResponseMessage[BatchItemID]) as TElKMIPDecryptResponse).UniqueIdentifier = UniqueIdentifier;
			((FResponseMessage[BatchItemID]) as TElKMIPDecryptResponse).Data = Data;
			((FResponseMessage[BatchItemID]) as TElKMIPDecryptResponse).CorrelationValue = CorrelationValue;
			// A null MessageExtension is skipped rather than stored, so the item keeps its initial
			// value.
			if (MessageExtension != null)
			{
				FResponseMessage[BatchItemID].MessageExtension = MessageExtension;
			}
			// Stored even when null, unlike the extension above.
			FResponseMessage[BatchItemID].AsynchronousCorrelationValue = AsynchronousCorrelationValue;
			// Validation runs only after all fields, including the asynchronous correlation value,
			// have been assigned.
			if (!(FResponseMessage[BatchItemID].IsSet()))
			{
				// The failed item is removed first so the thrown EElKMIPError leaves no partial
				// decrypt item in the response.
				FResponseMessage.RemoveBatchItem(BatchItemID);
				throw new EElKMIPError("Required parameters are not specified");
			}
		}


		/// <summary>
		/// Appends one sign response item carrying SignatureData instead of Data; the flow and the
		/// failure behaviour match Encrypt and Decrypt.
		/// </summary>
		public void Sign(Int32 ResultStatus, string UniqueIdentifier, byte[] SignatureData = null, byte[] CorrelationValue = null, byte[] UniqueID = null,
				TElKMIPMessageExtension MessageExtension = null, byte[] AsynchronousCorrelationValue = null)
		{
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Sign", "Creating response message with result of signing operation");
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Sign", "ResultStatus: " + SBStrUtils.__Global.IntToStr(ResultStatus));
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Sign", "UniqueIdentifier: " + UniqueIdentifier);
                // The signature bytes are logged at ddlTrace, the same level the other methods use
                // for their payloads.
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Sign", "Signature Data:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Sign", SignatureData, 0, SignatureData != null ? SignatureData.Length : 0);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Sign", "CorrelationValue:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Sign", CorrelationValue, 0, CorrelationValue != null ? CorrelationValue.Length : 0);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Sign", "UniqueID:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Sign", UniqueID, 0, UniqueID != null ? UniqueID.Length : 0);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Sign", "Asynchronous Correlation Value:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Sign", AsynchronousCorrelationValue, 0, AsynchronousCorrelationValue != null ? AsynchronousCorrelationValue.Length : 0);
            }
			// The kind must produce a TElKMIPSignResponse, because the item is cast with "as" and
			// its properties are set directly, with no null check.
			Int32 BatchItemID = FResponseMessage.AddBatchItem(33, ResultStatus);
			FResponseMessage[BatchItemID].UniqueID = UniqueID;
			((FResponseMessage[BatchItemID]) as TElKMIPSignResponse).UniqueIdentifier = UniqueIdentifier;
			((FResponseMessage[BatchItemID]) as TElKMIPSignResponse).SignatureData = SignatureData;
			((FResponseMessage[BatchItemID]) as TElKMIPSignResponse).CorrelationValue = CorrelationValue;
			// Only a non-null extension replaces the item's initial MessageExtension.
			if (MessageExtension != null)
			{
				FResponseMessage[BatchItemID].MessageExtension = MessageExtension;
			}
			// Always assigned, so a null argument clears the field on the item.
			FResponseMessage[BatchItemID].AsynchronousCorrelationValue = AsynchronousCorrelationValue;
			// If IsSet reports the item incomplete, it is removed from FResponseMessage before the
			// exception, so no half-built sign item remains.
			if (!(FResponseMessage[BatchItemID].IsSet()))
			{
				FResponseMessage.RemoveBatchItem(BatchItemID);
				throw new EElKMIPError("Required parameters are not specified");
			}
		}


		/// <summary>
		/// Appends one signature-verify response item. ValidityIndicator has no default and is
		/// always stored on the item, while Data and the other byte arrays are optional.
		/// </summary>
		public void SignatureVerify(Int32 ResultStatus, string UniqueIdentifier, Int32 ValidityIndicator, byte[] Data = null,
				byte[] CorrelationValue = null, byte[] UniqueID = null, TElKMIPMessageExtension MessageExtension = null, byte[] AsynchronousCorrelationValue = null)
		{
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "SignatureVerify", "Creating response message with result of signature verify operation");
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "SignatureVerify", "ResultStatus: " + SBStrUtils.__Global.IntToStr(ResultStatus));
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "SignatureVerify", "UniqueIdentifier: " + UniqueIdentifier);
                // ValidityIndicator is an integer, so it is logged as text through IntToStr, like
                // ResultStatus.
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "SignatureVerify", "Validity Indicator: " + SBStrUtils.__Global.IntToStr(ValidityIndicator));
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "SignatureVerify", "Data:");
                // Data is logged at ddlTrace with a zero length when null, matching the other
                // payload dumps.
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "SignatureVerify", Data, 0, Data != null ? Data.Length : 0);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "SignatureVerify", "CorrelationValue:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "SignatureVerify", CorrelationValue, 0, CorrelationValue != null ? CorrelationValue.Length : 0);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "SignatureVerify", "UniqueID:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "SignatureVerify", UniqueID, 0, UniqueID != null ? UniqueID.Length : 0);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "SignatureVerify", "Asynchronous Correlation Value:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "SignatureVerify", AsynchronousCorrelationValue, 0, AsynchronousCorrelationValue != null ? AsynchronousCorrelationValue.Length : 0);
            }
			// The kind must yield a TElKMIPSignatureVerifyResponse for the casts that follow; each
			// field, including ValidityIndicator, is set through that typed view of the same item.
			Int32 BatchItemID = FResponseMessage.AddBatchItem(34, ResultStatus);
			FResponseMessage[BatchItemID].UniqueID = UniqueID;
			((FResponseMessage[BatchItemID]) as TElKMIPSignatureVerifyResponse).UniqueIdentifier = UniqueIdentifier;
			((FResponseMessage[BatchItemID]) as TElKMIPSignatureVerifyResponse).ValidityIndicator = ValidityIndicator;
			((FResponseMessage[BatchItemID]) as TElKMIPSignatureVerifyResponse).Data = Data;
			((FResponseMessage[BatchItemID]) as TElKMIPSignatureVerifyResponse).CorrelationValue = CorrelationValue;
			// The extension is applied only when non-null, so omitting it keeps the item's initial
			// value.
			if (MessageExtension != null)
			{
				FResponseMessage[BatchItemID].MessageExtension = MessageExtension;
			}
			// Assigned unconditionally, null included.
			FResponseMessage[BatchItemID].AsynchronousCorrelationValue = AsynchronousCorrelationValue;
			// IsSet is evaluated after every field is set; a failure removes the item and throws,
			// so the batch never holds an incomplete verify result.
			if (!(FResponseMessage[BatchItemID].IsSet()))
			{
				FResponseMessage.RemoveBatchItem(BatchItemID);
				throw new EElKMIPError("Required parameters are not specified");
			}
		}


		/// <summary>
		/// Appends one MAC response item carrying MACData, built the same way as the other
		/// operations, with the same remove-then-throw behaviour when IsSet fails.
		/// </summary>
		public void MAC(Int32 ResultStatus, string UniqueIdentifier, byte[] MACData = null, byte[] CorrelationValue = null, byte[] UniqueID = null,
				TElKMIPMessageExtension MessageExtension = null, byte[] AsynchronousCorrelationValue = null)
		{
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
            {
                // The whole logging block runs only when a dumper is present with a non-zero
                // level.
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "MAC", "Creating response message with result of perform message authentication (MAC) code operation");
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "MAC", "ResultStatus: " + SBStrUtils.__Global.IntToStr(ResultStatus));
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "MAC", "UniqueIdentifier: " + UniqueIdentifier);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "MAC", "MAC Data:");
                // MACData is logged at ddlTrace, and a null array is logged with length 0.
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "MAC", MACData, 0, MACData != null ? MACData.Length : 0);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "MAC", "CorrelationValue:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "MAC", CorrelationValue, 0, CorrelationValue != null ? CorrelationValue.Length : 0);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "MAC", "UniqueID:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "MAC", UniqueID, 0, UniqueID != null ? UniqueID.Length : 0);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "MAC", "Asynchronous Correlation Value:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "MAC", AsynchronousCorrelationValue, 0, AsynchronousCorrelationValue != null ? AsynchronousCorrelationValue.Length : 0);
            }
			// The kind must produce a TElKMIPMACResponse, since the next lines cast with "as" and
			// assign properties without checking for null.
			Int32 BatchItemID = FResponseMessage.AddBatchItem(35, ResultStatus);
			FResponseMessage[BatchItemID].UniqueID = UniqueID;
			((FResponseMessage[BatchItemID]) as TElKMIPMACResponse).UniqueIdentifier = UniqueIdentifier;
			((FResponseMessage[BatchItemID]) as TElKMIPMACResponse).MACData = MACData;
			((FResponseMessage[BatchItemID]) as TElKMIPMACResponse).CorrelationValue = CorrelationValue;
			// A null MessageExtension leaves the item's initial value in place.
			if (MessageExtension != null)
			{
				FResponseMessage[BatchItemID].MessageExtension = MessageExtension;
			}
			// Stored even when null, so the field ends up exactly as passed.
			FResponseMessage[BatchItemID].AsynchronousCorrelationValue = AsynchronousCorrelationValue;
			// As in the other methods, validation comes last, and an incomplete item is removed
			// before the EElKMIPError is thrown.
			if (!(FResponseMessage[BatchItemID].IsSet()))
			{
				FResponseMessage.RemoveBatchItem(BatchItemID);
				throw new EElKMIPError("Required parameters are not specified");
			}
		}
	}
}
