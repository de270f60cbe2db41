/*
 * Builds the server's KMIP response batch items for attribute operations (get, list, add, modify,
 * delete), lease grants and object activation. Every method follows the same path. It writes its
 * arguments to the global dumper when debug output is on, then asks the shared FResponseMessage to
 * add a batch item for its operation and result status. It fills in the common fields and the
 * operation-specific fields, and finally checks the item with IsSet. Each call adds to the same
 * FResponseMessage, so several responses can be put into one message.
 */
using System;

using SBBaseClasses;
using SBDumper;
using SBStrUtils;
using SBUtils;

using SBKMIPServer;
using SBKMIPAttributes;
using SBKMIPConstants;
using SBKMIPMessage;
using SBKMIPOperations;

namespace SBKMIPServer
{
    /// <summary>
    /// Base class for KMIP (Key Management Interoperability Protocol) server components.</summary>
    public abstract partial class TElKMIPBaseServer : TSBComponentBase
    {
        /// <summary>
        /// Creates response for GetAttributes request with specified parameters.</summary>
        public void GetAttributes(int ResultStatus, string UniqueIdentifier, TElKMIPAttributesList Attributes = null,
            byte[] UniqueID = null, TElKMIPMessageExtension MessageExtension = null,
            byte[] AsynchronousCorrelationValue = null)
        {
            // Dumping runs only when a global dumper exists and its level is not silence;
            // otherwise the method goes straight to building the batch item.
            if ((SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlSilence))
            {
                // Every line is written at debug level under the same channel, unit, class and
                // method labels, so the output of this method can be filtered as one group.
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer",
                    "TElKMIPBaseServer", "GetAttributes", "Creating response message with information about attributes of requested object");
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer",
                    "TElKMIPBaseServer", "GetAttributes", "ResultStatus: " + SBStrUtils.__Global.IntToStr(ResultStatus));
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer",
                    "TElKMIPBaseServer", "GetAttributes", "UniqueIdentifier: " + UniqueIdentifier);
                // The attributes list is optional: a null list is logged as "NULL" rather than as
                // a count, which would throw on Attributes.Count.
                if (Attributes != null)
                    SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                        "GetAttributes", "Attributes Count: " + SBStrUtils.__Global.IntToStr(Attributes.Count));
                else
                    SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "GetAttributes",
                        "Attributes: NULL");
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "GetAttributes",
                    "UniqueID:");
                // A null UniqueID is dumped with length 0 instead of dereferencing it, so logging
                // never fails on the optional byte arrays.
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "GetAttributes", UniqueID, 0, UniqueID != null ? UniqueID.Length : 0);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "GetAttributes",
                    "Asynchronous Correlation Value:");
                // The same null-to-zero-length guard as for UniqueID applies to the correlation
                // value.
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "GetAttributes", AsynchronousCorrelationValue, 0,
                    AsynchronousCorrelationValue != null ? AsynchronousCorrelationValue.Length : 0);
            }
            int BatchItemIndex;
            // AddBatchItem returns the index of the new item, and every later field write goes
            // through that index. The item must be a TElKMIPGetAttributesResponse for the "as"
            // casts below to be non-null; a null cast result would make the property writes throw
            // NullReferenceException.
            BatchItemIndex = FResponseMessage.AddBatchItem(TElKMIPOperation.GetAttributes, ResultStatus);
            // UniqueID is set even when it is null, so the batch item always shows exactly what
            // the caller passed.
            FResponseMessage[BatchItemIndex].UniqueID = UniqueID;
            (FResponseMessage[BatchItemIndex] as TElKMIPGetAttributesResponse).UniqueIdentifier = UniqueIdentifier;
            // Attributes go into the response's existing Attributes list through Assign, rather
            // than replacing that list object; with a null argument the list is left as the batch
            // item was created.
            if (Attributes != null)
                (FResponseMessage[BatchItemIndex] as TElKMIPGetAttributesResponse).Attributes.Assign(Attributes);
            // The extension is assigned only when one is given, so a null argument leaves whatever
            // value the new item already holds.
            if (MessageExtension != null)
                FResponseMessage[BatchItemIndex].MessageExtension = MessageExtension;
            // Unlike MessageExtension, the correlation value is written unconditionally, null
            // included.
            FResponseMessage[BatchItemIndex].AsynchronousCorrelationValue = AsynchronousCorrelationValue;

            // IsSet is the completeness check for the filled item. It runs after all fields are
            // written, so reordering it earlier would judge a half-filled item.
            if (!FResponseMessage[BatchItemIndex].IsSet())
            {
                // The item just added is removed before throwing, so a rejected call leaves
                // FResponseMessage without a partly built entry at BatchItemIndex.
                FResponseMessage.RemoveBatchItem(BatchItemIndex);
                // The caller sees the failure as an EElKMIPError after the message has been
                // restored.
                throw new EElKMIPError("Required parameters are not specified");
            }
        }

        /// <summary>
        /// Creates response for GetAttributeList request with specified parameters.</summary>
        public void GetAttributeList(int ResultStatus, string UniqueIdentifier, string[] AttributeNames,
            byte[] UniqueID = null, TElKMIPMessageExtension MessageExtension = null,
            byte[] AsynchronousCorrelationValue = null)
        {
            // i is shared by the logging loop and the loop that adds names to the response.
            int i, BatchItemIndex;

            // As in the other methods, all dump output is skipped when no dumper is set or its
            // level is silence.
            if ((SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlSilence))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer",
                    "TElKMIPBaseServer", "GetAttributeList", "Creating response message with attribute names of requested object");
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer",
                    "TElKMIPBaseServer", "GetAttributeList", "ResultStatus: " + SBStrUtils.__Global.IntToStr(ResultStatus));
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer",
                    "TElKMIPBaseServer", "GetAttributeList", "UniqueIdentifier: " + UniqueIdentifier);
                // The null check and the length test fold into one comparison: a null or empty
                // array both give 0 and take the "empty" branch.
                if ((AttributeNames != null ? AttributeNames.Length : 0) > 0)
                {
                    // The names are joined into one dump line rather than logged one per line.
                    string str = "Attribute Names: ";
                    if (AttributeNames != null)
                    {
                        // The loop stops one short of the last element so that a separator follows
                        // every name except the last. For example, ["Name", "State"] runs only i =
                        // 0, giving "Attribute Names: Name, ".
                        for (i = 0; i < AttributeNames.Length - 1; i++)
                            str = str + AttributeNames[i] + ", ";
                    }
                    // The last element is appended without a trailing separator. The Length > 0
                    // guard above makes the index Length - 1 valid; for the example it appends
                    // "State", giving "Attribute Names: Name, State".
                    str = str + AttributeNames[((AttributeNames != null) ? AttributeNames.Length : 0) - 1];

                    SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer",
                        "TElKMIPBaseServer", "GetAttributeList", str);
                }
                else
                    SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer",
                        "TElKMIPBaseServer", "GetAttributeList", "Attribute Names: empty");

                // A label line precedes each binary dump so the hex output can be matched to its
                // field.
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer",
                    "TElKMIPBaseServer", "GetAttributeList", "UniqueID:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "GetAttributeList", UniqueID, 0, UniqueID != null ? UniqueID.Length : 0);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", 
                    "GetAttributeList", "Asynchronous Correlation Value:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "GetAttributeList", AsynchronousCorrelationValue, 0,
                    AsynchronousCorrelationValue != null ? AsynchronousCorrelationValue.Length : 0);
            }

            // The operation code picks the response type. The casts below expect a
            // TElKMIPGetAttributeListResponse at this index.
            BatchItemIndex = FResponseMessage.AddBatchItem(TElKMIPOperation.GetAttributeList, ResultStatus);
            // UniqueID is written as given, null included.
            FResponseMessage[BatchItemIndex].UniqueID = UniqueID;
            (FResponseMessage[BatchItemIndex] as TElKMIPGetAttributeListResponse).UniqueIdentifier = UniqueIdentifier;
            // A null AttributeNames adds no names and leaves the list on the response as the new
            // item had it.
            if (AttributeNames != null)
            {
                // Names are added one by one in array order, with no check for duplicates or empty
                // strings here.
                for (i = 0; i < AttributeNames.Length; i++)
                    (FResponseMessage[BatchItemIndex] as TElKMIPGetAttributeListResponse).AddAttributeName(AttributeNames[i]);
            }
            // A null extension is skipped rather than written, so the item keeps its prior value.
            if (MessageExtension != null)
                FResponseMessage[BatchItemIndex].MessageExtension = MessageExtension;
            // The correlation value is written even when null.
            FResponseMessage[BatchItemIndex].AsynchronousCorrelationValue = AsynchronousCorrelationValue;

            // Validation comes last, after every field has been filled.
            if (!FResponseMessage[BatchItemIndex].IsSet())
            {
                // On failure the new item is removed before the exception, so FResponseMessage
                // returns to its earlier contents.
                FResponseMessage.RemoveBatchItem(BatchItemIndex);
                throw new EElKMIPError("Required parameters are not specified");
            }
        }

        /// <summary>
        /// Creates response for AddAttribute request with specified parameters.</summary>
        public void AddAttribute(int ResultStatus, string UniqueIdentifier, TElKMIPAttribute Attribute,
            byte[] UniqueID = null, TElKMIPMessageExtension MessageExtension = null,
            byte[] AsynchronousCorrelationValue = null)
        {
            // Dumping is gated on a present, non-silent global dumper.
            if ((SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlSilence))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "AddAttribute", "Creating response message with information about added attribute to requested object");
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "AddAttribute", "ResultStatus: " + SBStrUtils.__Global.IntToStr(ResultStatus));
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "AddAttribute", "UniqueIdentifier: " + UniqueIdentifier);
                // The attribute is dumped through the attributes unit's own helper rather than a
                // plain string, under the same labels as the other lines.
                SBKMIPAttributes.__Global.DumperKMIPAttribute(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "AddAttribute", Attribute);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "AddAttribute", "UniqueID:");
                // A null UniqueID is dumped with length 0.
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "AddAttribute",
                    UniqueID, 0, UniqueID != null ? UniqueID.Length : 0);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "AddAttribute", "Asynchronous Correlation Value:");
                // The same null-to-zero-length guard is used for the correlation value.
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "AddAttribute", AsynchronousCorrelationValue, 0,
                    AsynchronousCorrelationValue != null ? AsynchronousCorrelationValue.Length : 0);
            }

            int BatchItemIndex;
            // The new item at this index must be a TElKMIPAddAttributeResponse for the casts
            // below.
            BatchItemIndex = FResponseMessage.AddBatchItem(TElKMIPOperation.AddAttribute, ResultStatus);
            // UniqueID is written unconditionally.
            FResponseMessage[BatchItemIndex].UniqueID = UniqueID;
            (FResponseMessage[BatchItemIndex] as TElKMIPAddAttributeResponse).UniqueIdentifier = UniqueIdentifier;
            (FResponseMessage[BatchItemIndex] as TElKMIPAddAttributeResponse).Attribute = Attribute;

            // The extension is set only when non-null.
            if (MessageExtension != null)
                FResponseMessage[BatchItemIndex].MessageExtension = MessageExtension;
            // The correlation value is set even when null.
            FResponseMessage[BatchItemIndex].AsynchronousCorrelationValue = AsynchronousCorrelationValue;

            // IsSet decides whether the item has what it needs. A null Attribute or
            // UniqueIdentifier is not rejected earlier, so this is the only check in the method.
            if (!FResponseMessage[BatchItemIndex].IsSet())
            {
                // The just-added item is removed so that a failed call does not leave an
                // incomplete entry in the message.
                FResponseMessage.RemoveBatchItem(BatchItemIndex);
                throw new EElKMIPError("Required parameters are not specified");
            }
        }

        /// <summary>
        /// Creates response for ModifyAttribute request with specified parameters.</summary>
        public void ModifyAttribute(int ResultStatus, string UniqueIdentifier, TElKMIPAttribute Attribute,
            byte[] UniqueID = null, TElKMIPMessageExtension MessageExtension = null,
            byte[] AsynchronousCorrelationValue = null)
        {
            // All logging is skipped when the dumper is absent or silent.
            if ((SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlSilence))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "ModifyAttribute",
                    "Creating response message with information about modified attribute of requested object");
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "ModifyAttribute", "ResultStatus: " + SBStrUtils.__Global.IntToStr(ResultStatus));
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "ModifyAttribute", "UniqueIdentifier: " + UniqueIdentifier);
                // The modified attribute is dumped with the attribute-specific helper, in the same
                // way as AddAttribute.
                SBKMIPAttributes.__Global.DumperKMIPAttribute(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "ModifyAttribute", Attribute);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "ModifyAttribute", "UniqueID:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "ModifyAttribute",
                    UniqueID, 0, UniqueID != null ? UniqueID.Length : 0);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "ModifyAttribute", "Asynchronous Correlation Value:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "ModifyAttribute", AsynchronousCorrelationValue, 0,
                    AsynchronousCorrelationValue != null ? AsynchronousCorrelationValue.Length : 0);
            }
            int BatchItemIndex;
            // This method follows the same steps as AddAttribute but uses the ModifyAttribute
            // operation, so the item is a TElKMIPModifyAttributeResponse.
            BatchItemIndex = FResponseMessage.AddBatchItem(TElKMIPOperation.ModifyAttribute, ResultStatus);
            // UniqueID is stored as given, including null.
            FResponseMessage[BatchItemIndex].UniqueID = UniqueID;
            (FResponseMessage[BatchItemIndex] as TElKMIPModifyAttributeResponse).UniqueIdentifier = UniqueIdentifier;
            (FResponseMessage[BatchItemIndex] as TElKMIPModifyAttributeResponse).Attribute = Attribute;
            // A null extension leaves the item's extension untouched.
            if (MessageExtension != null)
                FResponseMessage[BatchItemIndex].MessageExtension = MessageExtension;
            // The correlation value is always written.
            FResponseMessage[BatchItemIndex].AsynchronousCorrelationValue = AsynchronousCorrelationValue;

            // The check runs only after all fields are set.
            if (!FResponseMessage[BatchItemIndex].IsSet())
            {
                // A rejected item is taken back out of FResponseMessage before the throw.
                FResponseMessage.RemoveBatchItem(BatchItemIndex);
                throw new EElKMIPError("Required parameters are not specified");
            }
        }

        /// <summary>
        /// Creates response for DeleteAttribute request with specified parameters.</summary>
        public void DeleteAttribute(int ResultStatus, string UniqueIdentifier, TElKMIPAttribute Attribute,
            byte[] UniqueID = null, TElKMIPMessageExtension MessageExtension = null,
            byte[] AsynchronousCorrelationValue = null)
        {
            // Dump output is written only for a present, non-silent dumper.
            if ((SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlSilence))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "DeleteAttribute",
                    "Creating response message with information about deleted attribute of requested object");
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "DeleteAttribute", "ResultStatus: " + SBStrUtils.__Global.IntToStr(ResultStatus));
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "DeleteAttribute", "UniqueIdentifier: " + UniqueIdentifier);
                // The attribute is dumped through the attribute helper, as in AddAttribute and
                // ModifyAttribute.
                SBKMIPAttributes.__Global.DumperKMIPAttribute(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "DeleteAttribute", Attribute);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "DeleteAttribute", "UniqueID:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "DeleteAttribute",
                    UniqueID, 0, UniqueID != null ? UniqueID.Length : 0);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "DeleteAttribute", "Asynchronous Correlation Value:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "DeleteAttribute", AsynchronousCorrelationValue, 0,
                    AsynchronousCorrelationValue != null ? AsynchronousCorrelationValue.Length : 0);
            }
            int BatchItemIndex;
            // The DeleteAttribute operation yields a TElKMIPDeleteAttributeResponse, which the
            // casts below rely on.
            BatchItemIndex = FResponseMessage.AddBatchItem(TElKMIPOperation.DeleteAttribute, ResultStatus);
            // UniqueID is written unconditionally.
            FResponseMessage[BatchItemIndex].UniqueID = UniqueID;
            (FResponseMessage[BatchItemIndex] as TElKMIPDeleteAttributeResponse).UniqueIdentifier = UniqueIdentifier;
            (FResponseMessage[BatchItemIndex] as TElKMIPDeleteAttributeResponse).Attribute = Attribute;
            // The extension is set only when one is given.
            if (MessageExtension != null)
                FResponseMessage[BatchItemIndex].MessageExtension = MessageExtension;
            // The correlation value is set even when null.
            FResponseMessage[BatchItemIndex].AsynchronousCorrelationValue = AsynchronousCorrelationValue;

            // IsSet is the only completeness check for this item.
            if (!FResponseMessage[BatchItemIndex].IsSet())
            {
                // The item is removed first so the message stays as it was before the call.
                FResponseMessage.RemoveBatchItem(BatchItemIndex);
                throw new EElKMIPError("Required parameters are not specified");
            }
        }

        /// <summary>
        /// Creates response for ObtainLease request with specified parameters.</summary>
        public void ObtainLease(int ResultStatus, string UniqueIdentifier, int LeaseTime, DateTime LastChangeDate,
            byte[] UniqueID = null, TElKMIPMessageExtension MessageExtension = null,
            byte[] AsynchronousCorrelationValue = null)
        {
            // Logging runs only with an active, non-silent dumper.
            if ((SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlSilence))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "ObtainLease", "Creating response message with information about new Lease Time for requested object");
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "ObtainLease", "ResultStatus: " + SBStrUtils.__Global.IntToStr(ResultStatus));
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "ObtainLease", "UniqueIdentifier: " + UniqueIdentifier);
                // LeaseTime is an int and is logged as a plain number, with no range check in this
                // method.
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "ObtainLease", "LeaseTime: " + SBStrUtils.__Global.IntToStr(LeaseTime));
                // LastChangeDate is a value type, so it is always logged through DateTimeToString
                // and needs no null branch.
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "ObtainLease", "LastChangeDate: " + SBUtils.__Global.DateTimeToString(LastChangeDate));
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "ObtainLease", "UniqueID:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "ObtainLease",
                    UniqueID, 0, UniqueID != null ? UniqueID.Length : 0);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "ObtainLease",
                    "Asynchronous Correlation Value:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "ObtainLease",
                    AsynchronousCorrelationValue, 0,
                    AsynchronousCorrelationValue != null ? AsynchronousCorrelationValue.Length : 0);
            }
            int BatchItemIndex;
            // The ObtainLease operation yields a TElKMIPObtainLeaseResponse, whose lease fields
            // are written below.
            BatchItemIndex = FResponseMessage.AddBatchItem(TElKMIPOperation.ObtainLease, ResultStatus);
            // UniqueID is stored as given.
            FResponseMessage[BatchItemIndex].UniqueID = UniqueID;
            (FResponseMessage[BatchItemIndex] as TElKMIPObtainLeaseResponse).UniqueIdentifier = UniqueIdentifier;
            (FResponseMessage[BatchItemIndex] as TElKMIPObtainLeaseResponse).LeaseTime = LeaseTime;
            (FResponseMessage[BatchItemIndex] as TElKMIPObtainLeaseResponse).LastChangeDate = LastChangeDate;
            // A null extension is not written.
            if (MessageExtension != null)
                FResponseMessage[BatchItemIndex].MessageExtension = MessageExtension;
            // The correlation value is written even when null.
            FResponseMessage[BatchItemIndex].AsynchronousCorrelationValue = AsynchronousCorrelationValue;

            // Because LeaseTime and LastChangeDate are value types, only IsSet can judge whether
            // the item is complete.
            if (!FResponseMessage[BatchItemIndex].IsSet())
            {
                // A failed item is removed before the exception, as in the other methods.
                FResponseMessage.RemoveBatchItem(BatchItemIndex);
                throw new EElKMIPError("Required parameters are not specified");
            }
        }

        /// <summary>
        /// Creates response for Activate request with specified parameters.</summary>
        public void ActivateObject(int ResultStatus, string UniqueIdentifier, byte[] UniqueID = null,
            TElKMIPMessageExtension MessageExtension = null, byte[] AsynchronousCorrelationValue = null)
        {
            // As in the other methods, logging needs a dumper whose level is not silence.
            if ((SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlSilence))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer",
                    "TElKMIPBaseServer", "ActivateObject", "Creating response message with result for Activate request");
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer",
                    "TElKMIPBaseServer", "ActivateObject", "ResultStatus: " + SBStrUtils.__Global.IntToStr(ResultStatus));
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer",
                    "TElKMIPBaseServer", "ActivateObject", "UniqueIdentifier: " + UniqueIdentifier);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer",
                    "TElKMIPBaseServer", "ActivateObject", "UniqueID:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "ActivateObject", UniqueID, 0, UniqueID != null ? UniqueID.Length : 0);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer",
                    "TElKMIPBaseServer", "ActivateObject", "Asynchronous Correlation Value:");
                SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer",
                    "ActivateObject", AsynchronousCorrelationValue, 0,
                    AsynchronousCorrelationValue != null ? AsynchronousCorrelationValue.Length : 0);
            }

            // Activate carries no payload beyond the object identifier, so the item gets only the
            // common fields and UniqueIdentifier.
            int batchItemIndex = FResponseMessage.AddBatchItem(TElKMIPOperation.Activate, ResultStatus);
            // UniqueID is written unconditionally.
            FResponseMessage[batchItemIndex].UniqueID = UniqueID;
            (FResponseMessage[batchItemIndex] as TElKMIPActivateResponse).UniqueIdentifier = UniqueIdentifier;

            // The extension is set only when non-null.
            if (MessageExtension != null)
                FResponseMessage[batchItemIndex].MessageExtension = MessageExtension;
            // The correlation value is written even when null.
            FResponseMessage[batchItemIndex].AsynchronousCorrelationValue = AsynchronousCorrelationValue;

            // IsSet runs last, on the fully filled item.
            if (!FResponseMessage[batchItemIndex].IsSet())
            {
                // The new item is removed by its index so a rejected activation response leaves no
                // trace in FResponseMessage.
                FResponseMessage.RemoveBatchItem(batchItemIndex);
                // The caller receives an EElKMIPError with the message restored.
                throw new EElKMIPError("Required parameters are not specified");
            }
        }
    }
}
