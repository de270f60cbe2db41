/*
 * Stores and reloads KMIP attributes for the server's certificates, keys and other objects through
 * FStorage, then hooks the server's events into the request flow. Each attribute value sits in
 * storage as raw bytes under a key built by StorageAttributeName from the attribute name and its
 * index. A separate "Attribute List" value holds all such keys joined by semicolons, and
 * GetAttributeNames, SaveAttributeNames, AddAttributeNameIfNotExist and DeleteAttributeName read
 * and rewrite it. AttributeFromByteArray turns stored bytes back into typed attribute objects, and
 * AttributeWithMinIndex uses it together with the key list. The remaining methods call event
 * handlers for authentication, requests and destruction, and rewrite statuses in a response batch.
 */
using System;
using System.Collections.Generic;
using SBUtils;
using SBStringList;
using SBKMIPServer;
using SBKMIPCommon;
using SBKMIPConstants;
using SBKMIPAttributes;
using SBKMIPMessage;
using SBKMIPEncodingCommon;
using SBKMIPMessageEncoding;
using SBDumper;
using static SBUtils.__Global;
using static SBDumper.__Global;
using static SBKMIPAttributes.__Global;
using static SBRandom.__Global;
using StrUtils = SBStrUtils.__Global;

namespace SBKMIPBuiltInServer
{
    public partial class TElKMIPBuiltInServer : TElKMIPBaseServer
    {
        /// <summary>
        /// Builds a typed attribute object from stored bytes: the factory creates an instance for
        /// Name, the bytes fill its value, and Index is copied onto it. The caller owns the
        /// returned object, and the result is null when there are no bytes or filling the value
        /// fails.
        /// </summary>
        protected internal TElKMIPAttribute AttributeFromByteArray(string Name, byte[] Value, int Index = 0)
        {
            // Tracing runs only when a dumper is attached and its level is not ddlNone, and every
            // dump in this class is wrapped in the same guard. The dumps write to the log and have
            // no effect on the result.
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.ddlNone)
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "AttributeFromByteArray", "Name: " + Name);
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "AttributeFromByteArray", "Index: " + StrUtils.IntToStr(Index));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "AttributeFromByteArray", "Value:");
                Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "AttributeFromByteArray", Value, 0, (Value != null) ? Value.Length : 0);
            }

            TElKMIPAttribute result = null;
            // A null array and a zero-length array are handled alike and give a null attribute, so
            // a missing stored value never reaches the factory.
            if ((Value != null ? Value.Length : 0) == 0)
                return result;

            TElKMIPAttributeFactory attributeFactory = new TElKMIPAttributeFactory();
            try
            {
                // CreateInstance runs outside the inner try, so an exception from it skips the
                // cleanup that sets the result to null. It reaches the caller only after the
                // finally block below has freed the factory.
                result = attributeFactory.CreateInstance(Name);
                try
                {
                    // The type checks run in this order and the first match wins. String and
                    // common attributes take the bytes as a string, and integer, date-time and
                    // boolean attributes are converted by their helpers.
                    if (result is TElKMIPStringAttribute)
                    {
                        ((TElKMIPStringAttribute)result).Value = StringOfBytes(Value);
                    }
                    else if (result is TElKMIPIntegerAttribute)
                    {
                        ((TElKMIPIntegerAttribute)result).Value = GetIntegerValue(Value);
                    }
                    else if (result is TElKMIPDateTimeAttribute)
                    {
                        ((TElKMIPDateTimeAttribute)result).Value = GetDateTimeValue(Value);
                    }
                    else if (result is TElKMIPBooleanAttribute)
                    {
                        ((TElKMIPBooleanAttribute)result).Value = GetBooleanValue(Value);
                    }
                    else if (result is TElKMIPCommonAttribute)
                    {
                        ((TElKMIPCommonAttribute)result).Value = StringOfBytes(Value);
                    }
                    else
                    {
                        // Any other attribute type is treated as a TTLV-encoded structure: the
                        // bytes are decoded into a node tree and the attribute loads itself from
                        // that tree.
                        TElKMIPNode node = new TElKMIPNode();
                        TElKMIPTTLVEncoder decoder = new TElKMIPTTLVEncoder();
                        try
                        {
                            decoder.Decode(Value, node);
                            result.LoadFromNode(node);
                        }
                        finally
                        {
                            // The temporary node and decoder are freed even if decoding or loading
                            // throws, and the exception then goes on to the outer handler.
                            object nodeObj = node;
                            FreeAndNil(ref nodeObj);
                            object decoderObj = decoder;
                            FreeAndNil(ref decoderObj);
                        }
                    }
                    // Index is set after the value so that the value-setting steps cannot
                    // overwrite it. AttributeWithMinIndex depends on this to return the slot it
                    // picked.
                    result.Index = Index;
                }
                catch (Exception)
                {
                    // Any failure while filling the attribute frees the half-built object and does
                    // not rethrow. FreeAndNil sets the local reference to null, so the cast back
                    // leaves result null and the caller receives null.
                    object resultObj = result;
                    FreeAndNil(ref resultObj);
                    result = (TElKMIPAttribute)resultObj;
                }
            }
            finally
            {
                object factoryObj = attributeFactory;
                FreeAndNil(ref factoryObj);
            }

            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.ddlNone)
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "AttributeFromByteArray", "Result:");
                DumperKMIPAttribute(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "AttributeFromByteArray", result);
            }

            return result;
        }

        /// <summary>
        /// Reads the raw bytes of one attribute slot from storage. The lookup key comes from
        /// StorageAttributeName(AttributeName, AttributeIndex), and ObjectKind decides which
        /// storage table is searched.
        /// </summary>
        protected internal byte[] GetAttributeValue(short ObjectKind, int Index, string AttributeName, int AttributeIndex = 0)
        {
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.ddlNone)
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "GetAttributeValue", "Object Kind: " + StrUtils.IntToStr((int)ObjectKind));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "GetAttributeValue", "Index: " + StrUtils.IntToStr(Index));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "GetAttributeValue", "Attribute Name: " + AttributeName);
            }

            bool AttributeNotFound = false;
            byte[] result;
            // ObjectKind 0 goes to the certificate table and 1 to the key table. Every other
            // value, negative ones included, falls through to the general object table;
            // SetAttributeValue uses the same routing.
            switch (ObjectKind)
            {
                case 0:
                    result = FStorage.GetCertAttribute(Index, BytesOfString(StorageAttributeName(AttributeName, AttributeIndex)), ref AttributeNotFound, EmptyArray());
                    break;
                case 1:
                    result = FStorage.GetKeyAttribute(Index, BytesOfString(StorageAttributeName(AttributeName, AttributeIndex)), ref AttributeNotFound, EmptyArray());
                    break;
                default:
                    result = FStorage.GetObjectAttribute(Index, BytesOfString(StorageAttributeName(AttributeName, AttributeIndex)), ref AttributeNotFound, EmptyArray());
                    break;
            }

            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.ddlNone)
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "GetAttributeValue", "Result:");
                Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "GetAttributeValue", result, 0, (result != null) ? result.Length : 0);
            }

            return result;
        }

        /// <summary>
        /// Writes the raw bytes of one attribute slot, using the same key scheme and ObjectKind
        /// routing as GetAttributeValue. It does not touch the "Attribute List" entry, so a new
        /// slot is only listed if the caller also records its key there.
        /// </summary>
        protected internal void SetAttributeValue(short ObjectKind, int Index, string AttributeName, int AttributeIndex, byte[] AttributeValue)
        {
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.ddlNone)
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "SetAttributeValue", "Object Kind: " + StrUtils.IntToStr((int)ObjectKind));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "SetAttributeValue", "Index: " + StrUtils.IntToStr(Index));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "SetAttributeValue", "Attribute Name: " + AttributeName);
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "SetAttributeValue", "Attribute Value:");
                Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "SetAttributeValue", AttributeValue, 0, (AttributeValue != null) ? AttributeValue.Length : 0);
            }

            switch (ObjectKind)
            {
                case 0:
                    FStorage.SetCertAttribute(Index, BytesOfString(StorageAttributeName(AttributeName, AttributeIndex)), AttributeValue, false);
                    break;
                case 1:
                    FStorage.SetKeyAttribute(Index, BytesOfString(StorageAttributeName(AttributeName, AttributeIndex)), AttributeValue, false);
                    break;
                default:
                    FStorage.SetObjectAttribute(Index, BytesOfString(StorageAttributeName(AttributeName, AttributeIndex)), AttributeValue, false);
                    break;
            }
        }

        /// <summary>
        /// Shorthand for writing slot 0. It is used for the "Attribute List" entry itself, which
        /// always lives at index 0.
        /// </summary>
        protected internal void SetAttributeValue(short ObjectKind, int Index, string AttributeName, byte[] AttributeValue)
        {
            SetAttributeValue(ObjectKind, Index, AttributeName, 0, AttributeValue);
        }

        /// <summary>
        /// Writes every attribute in AttributesList to the object at Index and adds any new keys to
        /// the stored key list. It returns false if any write throws and true otherwise.
        /// </summary>
        protected internal bool SaveAtributes(short ObjectKind, int Index, TElKMIPAttributesList AttributesList)
        {
            bool result = true;
            // A negative Index means there is no stored object, so nothing is written and the
            // method still returns true.
            if (Index > -1)
            {
                TElStringList AttributeNames = GetAttributeNames(ObjectKind, Index);
                try
                {
                    int i;
                    try
                    {
                        for (i = 0; i < AttributesList.Count; i++)
                        {
                            // A key is appended only if it is not already in the list, so saving
                            // the same name and index twice leaves one list entry while the value
                            // is overwritten.
                            if (AttributeNames.IndexOf(StorageAttributeName(AttributesList[i].Name, AttributesList[i].Index)) == -1)
                                AttributeNames.Add(StorageAttributeName(AttributesList[i].Name, AttributesList[i].Index));

                            SetAttributeValue(ObjectKind, Index, AttributesList[i].Name, AttributesList[i].Index, AttributeValueAsByteArray(AttributesList[i]));
                        }

                        // The key list is written only after all values. If a value write throws
                        // partway, the values already written stay in storage, but their new keys
                        // are never listed.
                        SaveAttributeNames(ObjectKind, Index, AttributeNames);
                    }
                    catch (Exception)
                    {
                        // The exception is swallowed here; the caller only sees the false result
                        // and cannot tell which attribute failed.
                        result = false;
                    }
                }
                finally
                {
                    object namesObj = AttributeNames;
                    FreeAndNil(ref namesObj);
                }
            }

            return result;
        }

        /// <summary>
        /// Merges client-supplied attributes into Dest. Read-only attributes are skipped,
        /// multi-valued ones are appended under the next free index, and single-valued ones are
        /// added only when Dest has none of that name yet.
        /// </summary>
        protected internal void CopyAttributes(TElKMIPAttributesList Source, TElKMIPAttributesList Dest)
        {
            // A null Source copies nothing. Dest is used without a null check, so it must be a
            // valid list.
            if (Source == null)
                return;

            int i, j, k;

            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.ddlNone)
            {
                if (Source.Count > 0)
                {
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "CopyAttributes", "Source attributes:");
                    for (i = 0; i < Source.Count; i++)
                        DumperKMIPAttribute(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "CopyAttributes", Source[i]);
                }
                else
                {
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "CopyAttributes", "Source attributes: empty");
                }

                if (Dest.Count > 0)
                {
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "CopyAttributes", "Input Destination attributes:");
                    for (i = 0; i < Dest.Count; i++)
                        DumperKMIPAttribute(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "CopyAttributes", Dest[i]);
                }
                else
                {
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "CopyAttributes", "Input Destination attributes: empty");
                }
            }

            TElKMIPAttributeFactory attributeFactory = new TElKMIPAttributeFactory();
            try
            {
                try
                {
                    for (i = 0; i < Source.Count; i++)
                    {
                        // Read-only attributes are never copied, whether or not Dest already holds
                        // them.
                        if (!Source[i].ReadOnly)
                        {
                            if (Source[i].Multiple)
                            {
                                // k is the lowest index that Dest has no item for under this name.
                                // For example, if Dest holds Name at indices 0 and 1, k becomes 2
                                // and the copy is stored there, whatever index it had in Source.
                                k = 0;
                                while (Dest.GetItemIndexByNameIndex(Source[i].Name, k) > -1) k += 1;
                                j = Dest.Add(attributeFactory.CreateInstance(Source[i]));
                                Dest[j].Assign(Source[i]);
                                Dest[j].Index = k;
                            }
                            else
                            {
                                // Only index 0 is checked for a single-valued name. An existing
                                // item in Dest is kept, and the Source value for it is dropped.
                                if (Dest.GetItemByName(Source[i].Name, 0) == null)
                                {
                                    j = Dest.Add(attributeFactory.CreateInstance(Source[i]));
                                    Dest[j].Assign(Source[i]);
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // The exception is rethrown unchanged; the finally block below still frees the
                    // factory before it leaves this method.
                    throw;
                }
            }
            finally
            {
                object factoryObj = attributeFactory;
                FreeAndNil(ref factoryObj);
            }

            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.ddlNone)
            {
                if (Dest.Count > 0)
                {
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "CopyAttributes", "Result Destination attributes:");
                    for (i = 0; i < Dest.Count; i++)
                        DumperKMIPAttribute(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "CopyAttributes", Dest[i]);
                }
                else
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "CopyAttributes", "Result Destination attributes: empty");
            }
        }

        /// <summary>
        /// Loads the instance of attribute Name that has the smallest index on the given object.
        /// The index is found by scanning the stored key list, and the method returns null when no
        /// key matches.
        /// </summary>
        protected internal TElKMIPAttribute AttributeWithMinIndex(short ObjectKind, int Index, string Name)
        {
            int AttributeIndex = 0;
            string AttributeName;

            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.ddlNone)
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "AttributeWithMinIndex", "Object Kind: " + StrUtils.IntToStr((int)ObjectKind));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "AttributeWithMinIndex", "Index: " + StrUtils.IntToStr(Index));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "AttributeWithMinIndex", "Name: " + Name);
            }

            int MinIndexAttribute = -1;
            TElStringList AttributeNames = GetAttributeNames(ObjectKind, Index);
            try
            {
                for (int i = 0; i < AttributeNames.Count; i++)
                {
                    // KMIPAttributeName splits a stored key back into the attribute name it
                    // returns and the index it writes into AttributeIndex.
                    AttributeName = KMIPAttributeName(AttributeNames[i], ref AttributeIndex);
                    // Keeps the smallest matching index seen so far, with -1 meaning none yet. For
                    // keys that decode to (Name, 2) and (Name, 0), the scan ends with
                    // MinIndexAttribute = 0.
                    if (StrUtils.StringEquals(AttributeName, Name) && ((MinIndexAttribute == -1) || (MinIndexAttribute > AttributeIndex)))
                    {
                        MinIndexAttribute = AttributeIndex;
                    }
                }
            }
            finally
            {
                object namesObj = AttributeNames;
                FreeAndNil(ref namesObj);
            }

            TElKMIPAttribute result;
            if (MinIndexAttribute > -1)
            {
                // The result can still be null if the key is listed but its stored value is empty,
                // or if it fails to decode; AttributeFromByteArray returns null in both cases.
                result = AttributeFromByteArray(Name, GetAttributeValue(ObjectKind, Index, Name, MinIndexAttribute), MinIndexAttribute);
            }
            else
            {
                result = null;
            }

            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.ddlNone)
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "AttributeWithMinIndex", "Result:");
                DumperKMIPAttribute(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "AttributeWithMinIndex", result);
            }

            return result;
        }

        /// <summary>
        /// Joins Names with ";" and stores the result as the "Attribute List" value at slot 0. For
        /// example, ["A", "B"] is stored as "A;B".
        /// </summary>
        protected internal void SaveAttributeNames(short ObjectKind, int Index, TElStringList Names)
        {
            // An empty list writes nothing, so the previously stored key list stays as it was.
            // DeleteAttributeName writes an empty string itself to clear the list.
            if (Names.Count > 0)
            {
                int j;
                string s = Names[0];
                for (j = 1; j < Names.Count; j++)
                {
                    s = s + ";" + Names[j];
                }
                SetAttributeValue(ObjectKind, Index, "Attribute List", BytesOfString(s));
            }
        }

        /// <summary>
        /// Returns a new list holding the object's stored attribute keys. The caller owns it, and
        /// every caller in this class frees it in a finally block.
        /// </summary>
        protected internal TElStringList GetAttributeNames(short ObjectKind, int Index)
        {
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.ddlNone)
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "GetAttributeNames", "Object Kind: " + StrUtils.IntToStr((int)ObjectKind));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "GetAttributeNames", "Index: " + StrUtils.IntToStr(Index));
            }

            TElStringTokenizer Tokenizer = new TElStringTokenizer();
            try
            {
                // Empty tokens are dropped, so a stored value of "A;;B;" yields ["A", "B"], and a
                // missing or empty value yields an empty list.
                Tokenizer.ReturnEmptyTokens = false;
                Tokenizer.Delimiters = ";";
                Tokenizer.SourceString = StringOfBytes(GetAttributeValue(ObjectKind, Index, "Attribute List", 0));

                if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.ddlNone)
                {
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "GetAttributeNames", "Result: " + Tokenizer.SourceString);
                }

                return Tokenizer.GetAll();
            }
            finally
            {
                object tokenizerObj = Tokenizer;
                FreeAndNil(ref tokenizerObj);
            }
        }

        /// <summary>
        /// Same parsing as the overload above, but fills a list the caller supplies instead of
        /// allocating one.
        /// </summary>
        protected internal void GetAttributeNames(short ObjectKind, int Index, TElStringList ResultList)
        {
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.ddlNone)
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "GetAttributeNames", "Object Kind: " + StrUtils.IntToStr((int)ObjectKind));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "GetAttributeNames", "Index: " + StrUtils.IntToStr(Index));
            }

            TElStringTokenizer Tokenizer = new TElStringTokenizer();
            try
            {
                Tokenizer.ReturnEmptyTokens = false;
                Tokenizer.Delimiters = ";";
                Tokenizer.SourceString = StringOfBytes(GetAttributeValue(ObjectKind, Index, "Attribute List", 0));

                if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.ddlNone)
                {
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "GetAttributeNames", "ResultList: " + Tokenizer.SourceString);
                }

                // ResultList is cleared first, so its earlier contents never mix with the keys
                // read from storage.
                ResultList.Clear();
                Tokenizer.GetAll(ResultList);
            }
            finally
            {
                object tokenizerObj = Tokenizer;
                FreeAndNil(ref tokenizerObj);
            }
        }

        /// <summary>
        /// Returns the position of FullAttributeName in the stored key list, or -1 if it is absent.
        /// FullAttributeName must be a storage key in the form StorageAttributeName builds, not a
        /// bare attribute name.
        /// </summary>
        protected internal int GetAttributeNameIndex(short ObjectKind, int Index, string FullAttributeName)
        {
            TElStringList AttributeNames = GetAttributeNames(ObjectKind, Index);
            try
            {
                return AttributeNames.IndexOf(FullAttributeName);
            }
            finally
            {
                object namesObj = AttributeNames;
                FreeAndNil(ref namesObj);
            }
        }

        /// <summary>
        /// Appends FullAttributeName to the stored key list if it is not already there, and returns
        /// its existing position or -1.
        /// </summary>
        protected internal int AddAttributeNameIfNotExist(short ObjectKind, int Index, string FullAttributeName)
        {
            TElStringList AttributeNames = GetAttributeNames(ObjectKind, Index);
            int result;
            try
            {
                result = AttributeNames.IndexOf(FullAttributeName);
                // When the key is new, the result stays -1 instead of the position it was appended
                // at. For example, adding "C" to ["A", "B"] stores "A;B;C" and returns -1.
                if (result == -1)
                {
                    AttributeNames.Add(FullAttributeName);

                    int j;
                    // The list is non-empty here because an entry was just added, so reading item
                    // 0 is in range.
                    string s = AttributeNames[0];
                    for (j = 1; j < AttributeNames.Count; j++)
                    {
                        s = s + ";" + AttributeNames[j];
                    }
                    SetAttributeValue(ObjectKind, Index, "Attribute List", BytesOfString(s));
                }
            }
            finally
            {
                object namesObj = AttributeNames;
                FreeAndNil(ref namesObj);
            }

            return result;
        }

        /// <summary>
        /// Removes FullAttributeName from the stored key list and rewrites the list. The
        /// attribute's value is not deleted from storage; only its listing is removed.
        /// </summary>
        protected internal void DeleteAttributeName(short ObjectKind, int Index, string FullAttributeName)
        {
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.ddlNone)
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DeleteAttributeName", "Object Kind: " + StrUtils.IntToStr((int)ObjectKind));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DeleteAttributeName", "Index: " + StrUtils.IntToStr(Index));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DeleteAttributeName", "Full Attribute Name: " + FullAttributeName);
            }

            TElStringList AttributeNames = GetAttributeNames(ObjectKind, Index);
            try
            {
                // IndexOf finds the first match, so if a key appears twice only that first entry
                // is removed.
                int i = AttributeNames.IndexOf(FullAttributeName);
                if (i > -1)
                {
                    AttributeNames.RemoveAt(i);

                    int j;
                    // When the last key is removed, an empty string is stored, which
                    // GetAttributeNames then reads as an empty list.
                    string s = AttributeNames.Count > 0 ? AttributeNames[0] : "";
                    for (j = 1; j < AttributeNames.Count; j++)
                    {
                        s = s + ";" + AttributeNames[j];
                    }
                    SetAttributeValue(ObjectKind, Index, "Attribute List", BytesOfString(s));
                }
            }
            finally
            {
                object namesObj = AttributeNames;
                FreeAndNil(ref namesObj);
            }
        }

        /// <summary>
        /// Makes a 10-character random identifier that no stored object uses and that differs from
        /// InadmissibleUniqueIdentifier. It keeps drawing new ones until a draw passes both checks.
        /// </summary>
        protected internal string GenerateUniqueIdentifier(string InadmissibleUniqueIdentifier = "")
        {
            short Kind = 0;
            string result;
            bool Found;

            do
            {
                result = SBRndString(10);
                // FindObject returning -1 means no object has this identifier; the kind it writes
                // into Kind is not used here.
                Found = (FindObject(result, ref Kind) == -1) && (result != InadmissibleUniqueIdentifier);
            } while (!Found);

            return result;
        }

        /// <summary>
        /// Returns true for every object type; the ObjectType argument is not read.
        /// </summary>
        protected internal bool CanBeActivated(int ObjectType)
        {
            bool result = true;
            return result;
        }

        /// <summary>
        /// Returns true for every object type; the ObjectType argument is not read.
        /// </summary>
        protected internal bool CanBeRevoked(int ObjectType)
        {
            bool result = true;
            return result;
        }

        /// <summary>
        /// Asks the OnAuthenticationValidate handler whether the credentials sent with the current
        /// connection's request are accepted.
        /// </summary>
        protected internal override void DoAuthenticationValidate(TElKMIPCredentialList Authentications, ref bool Validate)
        {
            // Validate is reset before the handler runs, so a handler that leaves it untouched
            // rejects the credentials.
            Validate = false;
            if (FOnAuthenticationValidate != null)
            {
                FOnAuthenticationValidate(this, FConnectionId, Authentications, ref Validate);
            }
            else
            {
                // With no handler assigned, no request can be validated: the method throws instead
                // of returning a result.
                throw new EElKMIPError("Authentication validation handler is not assigned. Please handle the OnAuthenticationValidate event and implement proper authentication validation code there.");
            }

            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.ddlNone)
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoAuthenticationValidate", "Validate result: " + SBBoolToStr(Validate));
            }
        }

        /// <summary>
        /// Lets the OnRequest handler veto an operation for the current connection. With no
        /// handler, Reject keeps whatever value the caller passed in.
        /// </summary>
        protected internal override void DoRequest(int Operation, TElKMIPCredentialList Authentications, ref bool Reject)
        {
            if (FOnRequest != null)
            {
                FOnRequest(this, FConnectionId, Operation, Authentications, ref Reject);
            }
        }

        /// <summary>
        /// Asks the OnDestroyAction handler whether the object about to be destroyed should be
        /// removed, and returns the answer through Remove.
        /// </summary>
        protected internal void DoDestroyAction(string UniqueIdentifier, int ObjectType, int ObjectState, ref bool Remove)
        {
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.ddlNone)
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoDestroyAction", "UniqueIdentifier: " + UniqueIdentifier);
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoDestroyAction", "Object Type: " + StrUtils.IntToStr(ObjectType));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoDestroyAction", "Object State: " + StrUtils.IntToStr(ObjectState));
            }

            // Removal is the default, so when no handler is assigned, or the handler leaves Remove
            // as it is, the object is removed.
            Remove = true;
            if (FOnDestroyAction != null)
            {
                FOnDestroyAction(this, FConnectionId, UniqueIdentifier, ObjectType, ObjectState, ref Remove);
            }

            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.ddlNone)
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoDestroyAction", "Remove: " + SBBoolToStr(Remove));
            }
        }

        /// <summary>
        /// Goes through every batch item in the response and changes the result status of each item
        /// whose status is 0 to 3.
        /// </summary>
        protected internal override void DoUndoResponeses(TElKMIPResponseMessage ResponseMessage)
        {
            int i;

            for (i = 0; i < ResponseMessage.BatchCount; i++)
            {
                // Items whose status is anything other than 0 keep their status and are not
                // changed.
                if (ResponseMessage[i].ResultStatus == 0)
                {
                    ResponseMessage[i].ResultStatus = 3;
                }
            }
        }
    }
}
