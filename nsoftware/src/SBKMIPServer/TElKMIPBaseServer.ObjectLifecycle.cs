/*
 * Each public method here builds one batch item of a server response, one for each of the Revoke,
 * Destroy, Archive, Recover and Validate operations, and appends it to the shared
 * FResponseMessage. Every method follows the same sequence. It logs its arguments when a dumper is
 * active, adds a batch item for its operation code and copies the arguments onto the typed
 * response item. It then checks the item with IsSet and, if the check fails, removes the item
 * again and throws. RecoverObject alone also touches other server state: on success it stores the
 * recovered identifier in FIDPlaceholder.
 */
using System;
using SBASN1;
using SBASN1Tree;
using SBKMIPOperations;
using SBPKCS10;
using SBUtils;
using SBKMIPConstants;
using SBKMIPUtils;
using SBBaseClasses;
using SBCustomCertStorage;
using SBMIMEUtils;
using SBKMIP;
using SBKMIPMessage;
namespace SBKMIPServer
{
	public abstract partial class TElKMIPBaseServer : TSBComponentBase
	{
		/// <summary>
		/// Operation codes passed to AddBatchItem to choose which kind of response item it creates.
		/// Each method then casts the new item to the matching response class, so a code and its
		/// cast must be changed together.
		/// </summary>
		private const int OpCodeRevoke = 19;
		private const int OpCodeDestroy = 20;
		private const int OpCodeArchive = 21;
		private const int OpCodeRecover = 22;
		private const int OpCodeValidate = 23;
		/// <summary>
		/// Result status value that RecoverObject compares against before it updates
		/// FIDPlaceholder; the other methods pass ResultStatus through without looking at it.
		/// </summary>
		private const int ResultStatusSuccess = 0;
		//--------------- Revoke response
		public void RevokeObject(int ResultStatus, string UniqueIdentifier, byte[] UniqueID = null, SBKMIPOperations.TElKMIPMessageExtension MessageExtension = null, byte[] AsynchronousCorrelationValue = null)
		{
			// Debug logging runs only when a global dumper exists and its level is nonzero. It has
			// no effect on the response, so the batch item is built the same way whether or not
			// anything is logged.
			if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != 0))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "RevokeObject", "Creating response message with result for Revoke request");
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "RevokeObject", "ResultStatus: " + Convert.ToString(ResultStatus));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "RevokeObject", "UniqueIdentifier: " + UniqueIdentifier);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "RevokeObject", "UniqueID:");
				// A null UniqueID is logged with length 0 instead of being dereferenced, so the
				// optional byte-array parameters can stay null here.
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "RevokeObject", UniqueID, 0, (UniqueID != null) ? UniqueID.Length : 0);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "RevokeObject", "Asynchronous Correlation Value:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "RevokeObject", AsynchronousCorrelationValue, 0, (AsynchronousCorrelationValue != null) ? AsynchronousCorrelationValue.Length : 0);
			}
			// The index returned by AddBatchItem is the only handle to the new item. Every later
			// assignment, and the removal on failure, goes through it.
			int ACIndex = FResponseMessage.AddBatchItem(OpCodeRevoke, ResultStatus);
			// UniqueID is assigned even when null, so the item always reflects exactly what the
			// caller passed.
			FResponseMessage[ACIndex].UniqueID = UniqueID;
			(FResponseMessage[ACIndex] as SBKMIPOperations.TElKMIPRevokeResponse).UniqueIdentifier = UniqueIdentifier;
			// MessageExtension is written only when one is supplied, so a null argument leaves the
			// item's own value untouched. AsynchronousCorrelationValue, by contrast, is written
			// unconditionally.
			if (MessageExtension != null)
				FResponseMessage[ACIndex].MessageExtension = MessageExtension;
			FResponseMessage[ACIndex].AsynchronousCorrelationValue = AsynchronousCorrelationValue;
			// IsSet runs only after all fields are assigned because it judges the finished item.
			// Moving this check earlier would reject items that are still being filled in.
			if (!FResponseMessage[ACIndex].IsSet())
			{
				// The half-built item is taken back out before the exception. A failed call
				// therefore leaves FResponseMessage with the same batch items it had before.
				FResponseMessage.RemoveBatchItem(ACIndex);
				throw new SBKMIPConstants.EElKMIPError("Required parameters are not specified");
			}
		}
		//--------------- Destroy response
		public void DestroyObject(int ResultStatus, string UniqueIdentifier, byte[] UniqueID = null, SBKMIPOperations.TElKMIPMessageExtension MessageExtension = null, byte[] AsynchronousCorrelationValue = null)
		{
			// Same construction as RevokeObject, but with the Destroy operation code. The new item
			// is treated as a TElKMIPDestroyResponse, and the `as` cast relies on AddBatchItem
			// having created that type.
			if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != 0))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "DestroyObject", "Creating response message with result for Destroy request");
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "DestroyObject", "ResultStatus: " + Convert.ToString(ResultStatus));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "DestroyObject", "UniqueIdentifier: " + UniqueIdentifier);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "DestroyObject", "UniqueID:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "DestroyObject", UniqueID, 0, (UniqueID != null) ? UniqueID.Length : 0);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "DestroyObject", "Asynchronous Correlation Value:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "DestroyObject", AsynchronousCorrelationValue, 0, (AsynchronousCorrelationValue != null) ? AsynchronousCorrelationValue.Length : 0);
			}
			int ACIndex = FResponseMessage.AddBatchItem(OpCodeDestroy, ResultStatus);
			FResponseMessage[ACIndex].UniqueID = UniqueID;
			(FResponseMessage[ACIndex] as SBKMIPOperations.TElKMIPDestroyResponse).UniqueIdentifier = UniqueIdentifier;
			// As in the other methods, a null extension is not written over the item.
			if (MessageExtension != null)
				FResponseMessage[ACIndex].MessageExtension = MessageExtension;
			FResponseMessage[ACIndex].AsynchronousCorrelationValue = AsynchronousCorrelationValue;
			// Validation and rollback work as in RevokeObject. A caller catching EElKMIPError can
			// call again with corrected arguments without leaving a duplicate item behind.
			if (!FResponseMessage[ACIndex].IsSet())
			{
				FResponseMessage.RemoveBatchItem(ACIndex);
				throw new SBKMIPConstants.EElKMIPError("Required parameters are not specified");
			}
		}
		//--------------- Archive response
		public void ArchiveObject(int ResultStatus, string UniqueIdentifier, byte[] UniqueID = null, SBKMIPOperations.TElKMIPMessageExtension MessageExtension = null, byte[] AsynchronousCorrelationValue = null)
		{
			// Archive variant of the same pattern. The only operation-specific field is
			// UniqueIdentifier on TElKMIPArchiveResponse.
			if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != 0))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "ArchiveObject", "Creating response message with result for Archive request");
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "ArchiveObject", "ResultStatus: " + Convert.ToString(ResultStatus));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "ArchiveObject", "UniqueIdentifier: " + UniqueIdentifier);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "ArchiveObject", "UniqueID:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "ArchiveObject", UniqueID, 0, (UniqueID != null) ? UniqueID.Length : 0);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "ArchiveObject", "Asynchronous Correlation Value:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "ArchiveObject", AsynchronousCorrelationValue, 0, (AsynchronousCorrelationValue != null) ? AsynchronousCorrelationValue.Length : 0);
			}
			int ACIndex = FResponseMessage.AddBatchItem(OpCodeArchive, ResultStatus);
			FResponseMessage[ACIndex].UniqueID = UniqueID;
			(FResponseMessage[ACIndex] as SBKMIPOperations.TElKMIPArchiveResponse).UniqueIdentifier = UniqueIdentifier;
			if (MessageExtension != null)
				FResponseMessage[ACIndex].MessageExtension = MessageExtension;
			FResponseMessage[ACIndex].AsynchronousCorrelationValue = AsynchronousCorrelationValue;
			// The item is removed again if required fields are missing, so no incomplete Archive
			// item remains in the response.
			if (!FResponseMessage[ACIndex].IsSet())
			{
				FResponseMessage.RemoveBatchItem(ACIndex);
				throw new SBKMIPConstants.EElKMIPError("Required parameters are not specified");
			}
		}
		//--------------- Recover response
		public void RecoverObject(int ResultStatus, string UniqueIdentifier, byte[] UniqueID = null, SBKMIPOperations.TElKMIPMessageExtension MessageExtension = null, byte[] AsynchronousCorrelationValue = null)
		{
			// Recover variant. Unlike its siblings, it also changes server state after the item
			// has been built successfully.
			if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != 0))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "RecoverObject", "Creating response message with result for Recover request");
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "RecoverObject", "ResultStatus: " + Convert.ToString(ResultStatus));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "RecoverObject", "UniqueIdentifier: " + UniqueIdentifier);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "RecoverObject", "UniqueID:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "RecoverObject", UniqueID, 0, (UniqueID != null) ? UniqueID.Length : 0);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "RecoverObject", "Asynchronous Correlation Value:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "RecoverObject", AsynchronousCorrelationValue, 0, (AsynchronousCorrelationValue != null) ? AsynchronousCorrelationValue.Length : 0);
			}
			int ACIndex = FResponseMessage.AddBatchItem(OpCodeRecover, ResultStatus);
			FResponseMessage[ACIndex].UniqueID = UniqueID;
			(FResponseMessage[ACIndex] as SBKMIPOperations.TElKMIPRecoverResponse).UniqueIdentifier = UniqueIdentifier;
			if (MessageExtension != null)
				FResponseMessage[ACIndex].MessageExtension = MessageExtension;
			FResponseMessage[ACIndex].AsynchronousCorrelationValue = AsynchronousCorrelationValue;
			// This check comes before the FIDPlaceholder update. A call that throws here leaves
			// FIDPlaceholder unchanged as well as the response message.
			if (!FResponseMessage[ACIndex].IsSet())
			{
				FResponseMessage.RemoveBatchItem(ACIndex);
				throw new SBKMIPConstants.EElKMIPError("Required parameters are not specified");
			}
			// FIDPlaceholder is updated only when ResultStatus equals 0. For example, a call with
			// status 0 and identifier "k1" sets it to "k1", while a call with any other status
			// leaves the previous value in place.
			if (ResultStatus == ResultStatusSuccess)
				FIDPlaceholder = UniqueIdentifier;
		}
		//--------------- Validate response
		public void Validate(int ResultStatus, int ValidityIndicator, byte[] UniqueID = null, SBKMIPOperations.TElKMIPMessageExtension MessageExtension = null, byte[] AsynchronousCorrelationValue = null)
		{
			// Validate follows the same pattern but carries an integer ValidityIndicator instead
			// of an object identifier. Its method name has no Object suffix.
			if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != 0))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Validate", "Creating response message with result for Validate request");
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Validate", "ResultStatus: " + Convert.ToString(ResultStatus));
				// ValidityIndicator is logged as a number, since it is an int and not a string
				// identifier.
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Validate", "ValidityIndicator: " + Convert.ToString(ValidityIndicator));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Validate", "UniqueID:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Validate", UniqueID, 0, (UniqueID != null) ? UniqueID.Length : 0);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Validate", "Asynchronous Correlation Value:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Validate", AsynchronousCorrelationValue, 0, (AsynchronousCorrelationValue != null) ? AsynchronousCorrelationValue.Length : 0);
			}
			// The new item is cast to TElKMIPValidateResponse, and ValidityIndicator is the only
			// operation-specific field set on it.
			int ACIndex = FResponseMessage.AddBatchItem(OpCodeValidate, ResultStatus);
			FResponseMessage[ACIndex].UniqueID = UniqueID;
			(FResponseMessage[ACIndex] as SBKMIPOperations.TElKMIPValidateResponse).ValidityIndicator = ValidityIndicator;
			if (MessageExtension != null)
				FResponseMessage[ACIndex].MessageExtension = MessageExtension;
			FResponseMessage[ACIndex].AsynchronousCorrelationValue = AsynchronousCorrelationValue;
			// This is the same validate-then-roll-back step as in the other methods, so an
			// incomplete Validate item never remains in FResponseMessage.
			if (!FResponseMessage[ACIndex].IsSet())
			{
				FResponseMessage.RemoveBatchItem(ACIndex);
				throw new SBKMIPConstants.EElKMIPError("Required parameters are not specified");
			}
		}
	}
}
