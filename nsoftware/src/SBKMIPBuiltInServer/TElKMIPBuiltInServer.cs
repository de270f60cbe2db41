/*
 * Manages KMIP objects (certificates, keys and other objects) held in one universal certificate
 * storage, and finds, filters, removes and updates them through their stored attributes. Each
 * attribute is stored under a name of the form "Name:Index", with a byte-array value: an integer
 * via GetBytes32, a date-time as Unix time via GetBytes64, a boolean as a single byte, a string as
 * its bytes, and any other attribute type as its TTLV encoding. The lookups search by "Unique
 * Identifier" or by matching attribute values, and hand back an index that only makes sense
 * together with the object kind that comes with it. GetObjectList narrows a kind's objects by
 * archive status, freshness and search parameters, and AutoStateChange moves objects between
 * states based on their activation and deactivation dates. FStorage must be assigned before any of
 * these helpers run.
 */
using System;

using SBKMIPServer;
using SBKMIPConstants;
using SBKMIPAttributes;
using SBKMIPEncodingCommon;
using SBKMIPMessageEncoding;
using SBCustomFSAdapter;
using SBUniversalCertStorage;
using SBCryptoProvBuiltIn;
using SBX509;
using SBX509Ex;
using SBStringList;
using SBLists;
using SBDumper;
using static SBUtils.__Global;
using static SBStrUtils.__Global;
using static SBDumper.__Global;
using static SBKMIPAttributes.__Global;
using static SBKMIPBuiltInServer.__Global;

namespace SBKMIPBuiltInServer
{
    public partial class TElKMIPBuiltInServer : TElKMIPBaseServer
    {
        /// <summary>
        /// Kind codes select which list of FStorage a helper works on. RemoveObject and ObjectCount
        /// treat any value other than 0 or 1 as ObjectKindObject.
        /// </summary>
        private const short ObjectKindCertificate = 0;
        private const short ObjectKindKey = 1;
        private const short ObjectKindObject = 2;

        /// <summary>
        /// Status filters for GetObjectList. An object counts as archived when its "Archive Date"
        /// attribute is non-empty.
        /// </summary>
        private const short ObjectStatusAny = 0;
        private const short ObjectStatusActive = 1;
        private const short ObjectStatusArchived = 2;

        /// <summary>
        /// Values stored in the "State" attribute, encoded through SetIntegerValue. AutoStateChange
        /// only moves objects forward from 1 to 2 to 3.
        /// </summary>
        private const int StatePreActive = 1;
        private const int StateActive = 2;
        private const int StateDeactivated = 3;

        protected internal long FConnectionId;
        protected internal string FFileName;
        /// <summary>
        /// Fallback adapter, returned by CurrentFSAdapter whenever FFileSystemAdapter is
        /// unassigned.
        /// </summary>
        protected internal TElCustomFileSystemAdapter FDefaultFSAdapter;
        protected internal TElCustomFileSystemAdapter FFileSystemAdapter;
        /// <summary>
        /// Holds all three kinds of object. Every index passed to the helpers below is a position
        /// in this storage's certificate, key or object list, chosen by the kind code.
        /// </summary>
        protected internal TElUniversalCertStorage FStorage;
        protected internal TElBuiltInCryptoProvider FCryptoProv;
        protected internal TElX509CertificateEx FCACertificate;
        protected internal TElKMIPSavingEncryptList FSavingEncryptList;
        protected internal TElKMIPSavingSignList FSavingSignList;
        protected internal TElKMIPSavingHashList FSavingHashList;
        protected internal TSBKMIPBuiltInAuthenticationValidateEvent FOnAuthenticationValidate;
        protected internal TSBKMIPBuiltInRequestEvent FOnRequest;
        protected internal TSBKMIPBuiltInDestroyActionEvent FOnDestroyAction;
        protected internal TSBKMIPBuiltInBeforeGenerateKeyEvent FOnBeforeGenerateKey;
        protected internal TSBKMIPBuiltInBeforeGenerateCertificateEvent FOnBeforeGenerateCertificate;
        protected internal TSBKMIPBuiltInAfterGenerateKeyEvent FOnAfterGenerateKey;
        protected internal TSBKMIPBuiltInAfterGenerateCertificateEvent FOnAfterGenerateCertificate;

        /// <summary>
        /// Returns the assigned adapter if there is one, otherwise the default. The result is null
        /// only when both fields are null.
        /// </summary>
        protected internal TElCustomFileSystemAdapter CurrentFSAdapter()
        {
            TElCustomFileSystemAdapter result;
            if (FFileSystemAdapter == null)
                result = FDefaultFSAdapter;
            else
                result = FFileSystemAdapter;

            return result;
        }

        /// <summary>
        /// Frees the current certificate and stores a clone of Value, so the caller keeps ownership
        /// of the instance it passed in. Passing null only clears the field.
        /// </summary>
        protected internal void SetCACertificate(TElX509CertificateEx Value)
        {
            // Without this identity check, setting the instance that is already held would free it
            // before it could be cloned.
            if (FCACertificate == Value)
                return;

            // FreeAndNil takes an object-typed ref, so the field goes through a temporary and is
            // then read back, ending up null.
            object FCACertificateTemp = FCACertificate;
            FreeAndNil(ref FCACertificateTemp);
            FCACertificate = (TElX509CertificateEx)FCACertificateTemp;

            
            if (Value != null)
            {
                FCACertificate = new TElX509CertificateEx(null);
                Value.Clone(FCACertificate, true);
            }
        }

        /// <summary>
        /// The unchecked cast keeps negative values as their bit pattern, so -1 becomes 4294967295
        /// before it is turned into bytes. AttributeValueAsByteArray uses this for integer
        /// attributes, so stored and searched values compare byte for byte.
        /// </summary>
        protected internal byte[] SetIntegerValue(int Value)
        {
            byte[] result = GetBytes32(unchecked((uint)Value));

            return result;
        }

        /// <summary>
        /// Converts to Unix time and writes it with GetBytes64. GetDateTimeValue reads back the
        /// same 8-byte form.
        /// </summary>
        protected internal byte[] SetDateTimeValue(DateTime Value)
        {
            byte[] result = GetBytes64(DateTimeToUnixTime(Value));

            return result;
        }

        /// <summary>
        /// Accepts only an 8-byte array, read as a big-endian Int64 Unix time. A null value, or one
        /// of any other length, raises EElKMIPError, which AutoStateChange catches and ignores.
        /// </summary>
        protected internal DateTime GetDateTimeValue(byte[] Value)
        {
            DateTime result;
            if ((Value != null ? Value.Length : 0) == 8)
                result = UnixTimeToDateTime(GetInt64BEFromByteArray(Value, 0));
            else
                throw new EElKMIPError("Invalid DateTime value");

            return result;
        }

        /// <summary>
        /// Booleans are stored as a single byte, 1 for true and 0 for false.
        /// </summary>
        protected internal byte[] SetBooleanValue(bool Value)
        {
            byte[] result;
            if (Value)
                result = BytesOfString("\x0001");
            else
                result = BytesOfString("\x0000");

            return result;
        }

        /// <summary>
        /// Returns true only for exactly the single byte 1. A null or empty array, a zero byte, or
        /// a longer array all give false, so an object without a "Fresh" attribute is treated as
        /// not fresh.
        /// </summary>
        protected internal bool GetBooleanValue(byte[] Value)
        {
            bool result;
            if (CompareContent(Value, BytesOfString("\x0001")))
                result = true;
            else
                result = false;

            return result;
        }

        /// <summary>
        /// Builds the storage key for one instance of an attribute. For example, ("Unique
        /// Identifier", 0) gives "Unique Identifier:0".
        /// </summary>
        protected internal string StorageAttributeName(string Name, int Index = 0)
        {
            string result = Name + ":" + IntToStr(Index);
            return result;
        }

        /// <summary>
        /// Reverses StorageAttributeName by splitting at the first colon. For example, "Name:2"
        /// gives "Name" with Index 2. A name without a colon, or one whose suffix is not a number,
        /// gets Index 0.
        /// </summary>
        protected internal string KMIPAttributeName(string Name, ref int Index)
        {
            int i = StringIndexOf(Name, ':');
            string result;
            if (i == -1)
            {
                result = Name;
                Index = 0;
            }
            else
            {
                result = StringSubstring(Name, 0, i - 0);
                // Strips everything up to and including the colon, leaving only the index digits
                // to parse.
                Index = StrToIntDef(StringRemove(Name, 0, i + 1), 0);
            }

            return result;
        }

        /// <summary>
        /// Sends the removal to the storage list that matches the kind. Index must be valid for
        /// that list.
        /// </summary>
        protected internal void RemoveObject(short ObjectKind, int Index)
        {
            if ((Dumper != null) && (Dumper.Level != TSBDumperLevel.dlNone))
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                    "RemoveObject", "Object Kind: " + IntToStr(ObjectKind));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                    "RemoveObject", "Index: " + IntToStr(Index));
            }

            // Any unknown kind code falls through to the generic object list.
            switch (ObjectKind)
            {
                case ObjectKindCertificate:
                    {
                        FStorage.Remove(Index);
                        break;
                    }
                case ObjectKindKey:
                    {
                        FStorage.RemoveKey(Index);
                        break;
                    }
                default:
                    {
                        FStorage.RemoveObject(Index);
                        break;
                    }
            }
        }

        /// <summary>
        /// Looks for "Unique Identifier:0" equal to the string's bytes, first among keys, then
        /// certificates, then other objects, and sets ObjectKind to the list where it was found. If
        /// nothing matches, the result is -1 and ObjectKind is still set to ObjectKindObject, so
        /// callers must check the result before relying on the kind.
        /// </summary>
        protected internal int FindObject(string UniqueIdentifier, ref short ObjectKind)
        {
            TElKMIPBuiltInServer self = this;

            if ((Dumper != null) && (Dumper.Level != TSBDumperLevel.dlNone))
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                    "FindObject", "UniqueIdentifier: " + UniqueIdentifier);

            // Only instance 0 of the identifier is looked up, matching the single identifier that
            // each object carries.
            byte[] attrName = BytesOfString(self.StorageAttributeName("Unique Identifier", 0));

            int result = FStorage.FindKeyByAttribute(attrName, BytesOfString(UniqueIdentifier), 0);

            if (result == -1)
            {
                result = FStorage.FindCertByAttribute(attrName, BytesOfString(UniqueIdentifier), 0);
                if (result == -1)
                {
                    result = FStorage.FindObjectByAttribute(attrName, BytesOfString(UniqueIdentifier), 0);
                    ObjectKind = ObjectKindObject;
                }
                else
                    ObjectKind = ObjectKindCertificate;

            }
            else
            {
                ObjectKind = ObjectKindKey;
            }

            if ((Dumper != null) && (Dumper.Level != TSBDumperLevel.dlNone))
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                    "FindObject", "Object Kind: " + IntToStr(ObjectKind));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                    "FindObject", "Result: " + IntToStr(result));
            }

            return result;
        }

        /// <summary>
        /// Scans every object of each kind, in the order key, certificate, object. It returns the
        /// index of the first object that has an attribute instance with the same name and a
        /// byte-equal value, and reports that object's kind and the matching instance index. On a
        /// miss the result is -1, ObjectKind ends as ObjectKindObject, and AttributeIndex only
        /// holds whatever was parsed last.
        /// </summary>
        protected internal int FindObjectByMultipleAttribute(TElKMIPAttribute Attribute, ref short ObjectKind, ref int AttributeIndex)
        {
            TElKMIPBuiltInServer self = this;

            if ((Dumper != null) && (Dumper.Level != TSBDumperLevel.dlNone))
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                    "FindObjectByMultipleAttribute", "Input attribute:");
                DumperKMIPAttribute(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                    "FindObjectByMultipleAttribute", Attribute);
            }

            int result = -1;

            int I; int J;
            TElStringList AttributeNames;
            string Name;
            AttributeNames = new TElStringList();
            try
            {
                // Starting at ObjectKindObject makes the rotation below pick keys on the first
                // pass, and the loop ends after the pass over ObjectKindObject.
                ObjectKind = ObjectKindObject;
                do
                {
                    switch (ObjectKind)
                    {
                        case ObjectKindObject:
                            {
                                ObjectKind = ObjectKindKey;
                                break;
                            }
                        case ObjectKindKey:
                            {
                                ObjectKind = ObjectKindCertificate;
                                break;
                            }
                        case ObjectKindCertificate:
                            {
                                ObjectKind = ObjectKindObject;
                                break;
                            }
                    }

                    var _to = self.ObjectCount(ObjectKind) - 1;

                    for (I = 0; I <= _to; I++)
                    {
                        // One name list is reused for every object and freed once, in the finally
                        // block.
                        self.GetAttributeNames(ObjectKind, I, AttributeNames);
                        var _to1 = AttributeNames.Count - 1;
                        for (J = 0; J <= _to1; J++)
                        {
                            Name = self.KMIPAttributeName(AttributeNames[J], ref AttributeIndex);
                            // The search value is encoded the same way stored values are, so a
                            // plain byte comparison decides the match. The value is encoded again
                            // for each candidate name.
                            if (StringEquals(Name, Attribute.Name) &&
                                CompareContent(self.GetAttributeValue(ObjectKind, I, Name, AttributeIndex),
                                self.AttributeValueAsByteArray(Attribute)))
                            {
                                result = I;
                                break;
                            }
                        }
                        // Leaves the object loop as soon as the inner loop records a match, and
                        // the do-while condition then stops the kind rotation too.
                        if (result != -1)
                            break;
                    }

                } while (!((result != -1) || (ObjectKind == ObjectKindObject)));
            }
            finally
            {
                // Frees the name list even if reading an attribute throws.
                object AttributeNamesTemp = AttributeNames;
                FreeAndNil(ref AttributeNamesTemp);
                AttributeNames = (TElStringList)AttributeNamesTemp;
            }

            if ((Dumper != null) && (Dumper.Level != TSBDumperLevel.dlNone))
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                    "FindObjectByMultipleAttribute", "Object Kind: " + IntToStr(ObjectKind));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                    "FindObjectByMultipleAttribute", "Attribute Index: " + IntToStr(AttributeIndex));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                    "FindObjectByMultipleAttribute", "Result: " + IntToStr(result));

            }

            return result;
        }

        /// <summary>
        /// Name is looked up as a multi-instance attribute, so every indexed Name of every object
        /// is checked.
        /// </summary>
        protected internal int FindObjectByName(TElKMIPNameAttribute NameAttribute, ref short ObjectKind, ref int AttributeIndex)
        {
            TElKMIPBuiltInServer self = this;

            int result = self.FindObjectByMultipleAttribute(NameAttribute, ref ObjectKind, ref AttributeIndex);

            return result;
        }

        /// <summary>
        /// Discards the kind and instance index. Callers can test for -1, but cannot tell which
        /// list the returned index belongs to.
        /// </summary>
        protected internal int FindObjectByName(TElKMIPNameAttribute NameAttribute)
        {
            TElKMIPBuiltInServer self = this;

            short ObjectKind = default;
            int AttributeIndex = default;
            int result = self.FindObjectByMultipleAttribute(NameAttribute, ref ObjectKind, ref AttributeIndex);

            return result;
        }

        /// <summary>
        /// Returns true when none of the "Name" attributes in the list already belongs to a stored
        /// object, and stops at the first clash. A list with no Name attributes gives true.
        /// </summary>
        protected internal bool CheckObjectNames(TElKMIPAttributesList Attributes)
        {
            TElKMIPBuiltInServer self = this;

            if ((Dumper != null) && (Dumper.Level != TSBDumperLevel.dlNone))
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                    "CheckObjectNames", "Input attributes:");
                int _to1 = Attributes.Count - 1;
                for (int I = 0; I <= _to1; I++)
                    DumperKMIPAttribute(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                        "CheckObjectNames", Attributes[I]);
            }

            bool Result = true;
            // The search goes on from J + 1 each time, so every Name entry is visited once, and
            // the loop ends when GetItemIndexByName returns -1.
            int J = Attributes.GetItemIndexByName("Name", 0);
            while (J > -1 && Result)
            {
                if (self.FindObjectByName(Attributes[J] as TElKMIPNameAttribute) != -1)
                {
                    Result = false;
                }
                else
                    J = Attributes.GetItemIndexByName("Name", J + 1);
            }

            if ((Dumper != null) && (Dumper.Level != TSBDumperLevel.dlNone))
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                    "CheckObjectNames", "Result: " + SBBoolToStr(Result));
            }

            return Result;
        }

        /// <summary>
        /// Builds a keep-or-drop flag for each index of the given kind and clears it stage by
        /// stage: status, keys without an identifier, freshness (if requested), then every search
        /// parameter, all of which must match. Returns the number of survivors, and ResList holds
        /// their indexes in ascending order. For example, with four objects and flags [true, false,
        /// true, true], ResList becomes [0, 2, 3] and the result is 3.
        /// </summary>
        protected internal int GetObjectList(short ObjectKind, short ObjectStatus, bool OnlyFreshObject, ArrayList SearchParams, ref int[] ResList)
        {
            TElKMIPBuiltInServer self = this;

            int I; int J; int K;

            if ((Dumper != null) && (Dumper.Level != TSBDumperLevel.dlNone))
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                    "GetObjectList", "Input parameters: ");
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                    "GetObjectList", "Object Kind: " + IntToStr(ObjectKind));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                    "GetObjectList", "Object Status: " + IntToStr(ObjectStatus));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                    "GetObjectList", "Only Fresh Object: " + SBBoolToStr(OnlyFreshObject));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                    "GetObjectList", "Search Params:");
                int _to1 = SearchParams.Count - 1;
                for (I = 0; I <= _to1; I++)
                    DumperKMIPSearchParam(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                        "GetObjectList", SearchParams[I] as TElKMIPSearchParam);
            }

            // Every flag starts as false, so a status code other than the three known ones keeps
            // no objects at all.
            bool[] List = null;
            int Count = self.ObjectCount(ObjectKind);
            SetLength(ref List, Count);

            TElStringList AttributeNames;
            string OurAttributeName;
            int AttributeIndex = 0;
            var _to = Count - 1;
            for (I = 0; I <= _to; I++)
            {
                switch (ObjectStatus)
                {
                    case ObjectStatusAny:
                        List[I] = true;
                        break;
                    case ObjectStatusActive:
                        if (self.ObjectIsArchived(ObjectKind, I))
                            List[I] = false;
                        else
                            List[I] = true;
                        break;
                    case ObjectStatusArchived:
                        if (self.ObjectIsArchived(ObjectKind, I))
                            List[I] = true;
                        else
                            List[I] = false;
                        break;
                }
            }
            // Keys without a non-empty "Unique Identifier" are never listed.
            if (ObjectKind == ObjectKindKey)
            {
                var _to1 = Count - 1;
                for (I = 0; I <= _to1; I++)
                    List[I] = List[I] && (GetAttributeValue(ObjectKind, I, "Unique Identifier", 0)?.Length ?? 0) > 0;
            }
            if (OnlyFreshObject)
            {
                var _to1 = Count - 1;
                for (I = 0; I <= _to1; I++)
                    List[I] = List[I] && GetBooleanValue(GetAttributeValue(ObjectKind, I, "Fresh", 0));
            }
            var _to2 = Count - 1;
            for (I = 0; I <= _to2; I++)
            {
                try
                {
                    // Objects already dropped skip the parameter checks.
                    if (!List[I])
                        continue;
                    var _to3 = SearchParams.Count - 1;
                    for (J = 0; J <= _to3; J++)
                    {
                        // Once one parameter fails, the object is out and the remaining parameters
                        // are not checked.
                        if (!List[I])
                            break;
                        TElKMIPSearchParam Param = SearchParams[J] as TElKMIPSearchParam;
                        if (Param.Multiple)
                        {
                            // This overload returns a new list for each object, which is freed in
                            // the finally block below.
                            AttributeNames = GetAttributeNames(ObjectKind, I);
                            try
                            {
                                // A multi-instance parameter matches if any instance of that name
                                // matches. An object with no instance of the name is dropped.
                                List[I] = false;
                                var _to4 = AttributeNames.Count - 1;
                                for (K = 0; K <= _to4; K++)
                                {
                                    OurAttributeName = self.KMIPAttributeName(AttributeNames[K], ref AttributeIndex);
                                    if (StringEquals(OurAttributeName, Param.Name))
                                    {
                                        List[I] = SearchAttributeKMIP(Param, self.GetAttributeValue(ObjectKind, I,
                                            OurAttributeName, AttributeIndex));
                                        if (List[I])
                                            break;
                                    }
                                }
                            }
                            finally
                            {
                                object AttributeNamesTemp = AttributeNames;
                                FreeAndNil(ref AttributeNamesTemp);
                                AttributeNames = (TElStringList)AttributeNamesTemp;
                            }
                        }
                        else
                        {
                            // Single-instance parameters are compared only against instance 0.
                            List[I] = SearchAttributeKMIP(Param, self.GetAttributeValue(ObjectKind, I, Param.Name, 0));
                        }
                    }
                }
                catch (Exception)
                {
                    // Any error while reading or comparing an attribute drops just that object
                    // instead of aborting the whole search.
                    List[I] = false;
                }
            }
            // The array is sized for the worst case, filled in order, then cut down to the number
            // of matches.
            SetLength(ref ResList, Count);
            int Result = 0;
            var _to5 = Count - 1;
            for (I = 0; I <= _to5; I++)
            {
                if (List[I])
                {
                    ResList[Result] = I;
                    Result++;
                }
            }
            SetLength(ref ResList, Result);

            if ((Dumper != null) && (Dumper.Level != TSBDumperLevel.dlNone))
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                    "GetObjectList", "Result: " + IntToStr(Result));
                int _to1;
                string S;
                // Joins the indexes with commas for the debug dump. The last one is appended
                // separately so no trailing separator is left.
                if (Result > 0)
                {
                    S = "ResList: ";
                    _to1 = ResList.Length - 2;
                    for (I = 0; I <= _to1; I++)
                        S = S + IntToStr(ResList[I]) + ", ";
                    S = S + IntToStr(ResList[(ResList != null ? ResList.Length : 0) - 1]);
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                        "GetObjectList", S);
                }
            }

            return Result;
        }

        /// <summary>
        /// Certificates are counted by the storage's Count, keys by KeyCount, and every other kind
        /// code by ObjectCount.
        /// </summary>
        protected internal int ObjectCount(short ObjectKind)
        {
            if ((Dumper != null) && (Dumper.Level != TSBDumperLevel.dlNone))
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                    "ObjectCount", "Object Kind: " + IntToStr(ObjectKind));

            int result;
            switch (ObjectKind)
            {
                case ObjectKindCertificate:
                    {
                        result = FStorage.Count;
                        break;
                    }
                case ObjectKindKey:
                    {
                        result = FStorage.KeyCount;
                        break;
                    }
                default:
                    {
                        result = FStorage.ObjectCount;
                        break;
                    }
            }

            if ((Dumper != null) && (Dumper.Level != TSBDumperLevel.dlNone))
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                    "ObjectCount", "Result: " + IntToStr(result));

            return result;
        }

        /// <summary>
        /// Any error while reading the attribute, such as a bad index, is reported as not archived.
        /// </summary>
        protected internal bool ObjectIsArchived(short ObjectKind, int Index)
        {
            TElKMIPBuiltInServer self = this;

            if ((Dumper != null) && (Dumper.Level != TSBDumperLevel.dlNone))
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                                "ObjectIsArchived", "Object Kind: " + IntToStr(ObjectKind));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                                "ObjectIsArchived", "Index: " + IntToStr(Index));
            }

            bool result;
            try
            {
                result = (self.GetAttributeValue(ObjectKind, Index,
                    "Archive Date", 0)?.Length ?? 0) > 0;
            }
            catch (Exception)
            {
                result = false;
            }

            if ((Dumper != null) && (Dumper.Level != TSBDumperLevel.dlNone))
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                    "ObjectIsArchived", "Result: " + SBBoolToStr(result));

            return result;
        }

        /// <summary>
        /// For each object of the kind, reads its State. A state that can't be read is treated as 0
        /// and left alone. A pre-active object whose "Activation Date" is not after now becomes
        /// active, and an active object whose "Deactivation Date" is not after now becomes
        /// deactivated.
        /// </summary>
        protected internal void AutoStateChange(short ObjectKind)
        {
            TElKMIPBuiltInServer self = this;

            if ((Dumper != null) && (Dumper.Level != TSBDumperLevel.dlNone))
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "AutoStateChange", "Change state of objects with specified kind in storage");
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "AutoStateChange", "Object Kind: " + IntToStr(ObjectKind));
            }

            int I;
            int State;
            byte[] Date;
            DateTime TempDate;
            var _to = self.ObjectCount(ObjectKind) - 1;
            for (I = 0; I <= _to; I++)
            {
                try
                {
                    State = self.GetIntegerValue(self.GetAttributeValue(ObjectKind, I, "State", 0));
                }
                catch (Exception)
                {
                    State = 0;
                }

                // Missing, empty or badly formed dates leave the state unchanged, because the
                // exceptions are caught and ignored.
                if (State == StatePreActive)
                {
                    Date = self.GetAttributeValue(ObjectKind, I, "Activation Date", 0);
                    if ((Date?.Length ?? 0) > 0)
                    {
                        try
                        {
                            TempDate = self.GetDateTimeValue(Date);
                            if (!DateTimeAfter(TempDate, DateTimeNow()))
                            {
                                self.SetAttributeValue(ObjectKind, I, "State", self.SetIntegerValue(StateActive));
                                // Updating the local State lets the deactivation check below run
                                // in the same pass. For example, a pre-active object activated
                                // yesterday and deactivated an hour ago ends up deactivated after
                                // a single call.
                                State = StateActive;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                if (State == StateActive)
                {
                    Date = self.GetAttributeValue(ObjectKind, I, "Deactivation Date", 0);
                    if ((Date?.Length ?? 0) > 0)
                    {
                        try
                        {
                            TempDate = self.GetDateTimeValue(Date);
                            // "Not after" means a date equal to the current time already counts as
                            // reached.
                            if (!DateTimeAfter(TempDate, DateTimeNow()))
                            {
                                self.SetAttributeValue(ObjectKind, I, "State", self.SetIntegerValue(StateDeactivated));
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            } 
        }

        /// <summary>
        /// Applies the date-driven state changes to keys, then certificates, then other objects.
        /// </summary>
        protected internal void AutoStateChange()
        {
            TElKMIPBuiltInServer self = this;
            self.AutoStateChange(ObjectKindKey);
            self.AutoStateChange(ObjectKindCertificate);
            self.AutoStateChange(ObjectKindObject);
        }

        /// <summary>
        /// Produces the same byte form that stored attribute values use, so search values can be
        /// compared directly. The type checks run in this order and the first match decides the
        /// encoding. Any type not listed is saved into a TTLV node and encoded in full.
        /// </summary>
        protected internal byte[] AttributeValueAsByteArray(TElKMIPAttribute Attribute)
        {
            TElKMIPBuiltInServer self = this;

            if ((Dumper != null) && (Dumper.Level != TSBDumperLevel.dlNone))
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                    "AttributeValueAsByteArray", "Input attribute:");
                DumperKMIPAttribute(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                    "AttributeValueAsByteArray", Attribute);
            }

            byte[] Value = null;
            TElKMIPTTLVEncoder Enc;
            TElKMIPNode Storage;
            if (Attribute is TElKMIPStringAttribute)
            {
                // String and common attributes are both stored as the bytes of their string value.
                Value = BytesOfString((Attribute as TElKMIPStringAttribute).Value);
            }
            else if (Attribute is TElKMIPIntegerAttribute)
            {
                Value = self.SetIntegerValue((Attribute as TElKMIPIntegerAttribute).Value);
            }
            else if (Attribute is TElKMIPDateTimeAttribute)
            {
                Value = self.SetDateTimeValue((Attribute as TElKMIPDateTimeAttribute).Value);
            }
            else if (Attribute is TElKMIPBooleanAttribute)
            {
                Value = self.SetBooleanValue((Attribute as TElKMIPBooleanAttribute).Value);
            }
            else if (Attribute is TElKMIPCommonAttribute)
            {
                Value = BytesOfString((Attribute as TElKMIPCommonAttribute).Value);
            }
            else
            {
                // The node and the encoder are each freed in their own finally block, so neither
                // is left behind if saving or encoding throws.
                Storage = new TElKMIPNode();
                try
                {
                    Enc = new TElKMIPTTLVEncoder();
                    try
                    {
                        Attribute.SaveToNode(Storage, false);
                        Enc.Encode(Storage, ref Value);
                    }
                    finally
                    {
                        object EncTemp = Enc;
                        FreeAndNil(ref EncTemp);
                        Enc = (TElKMIPTTLVEncoder)EncTemp;
                    }
                }
                finally
                {
                    object StorageTemp = Storage;
                    FreeAndNil(ref StorageTemp);
                    Storage = (TElKMIPNode)StorageTemp;
                }
            }

            if ((Dumper != null) && (Dumper.Level != TSBDumperLevel.dlNone))
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                    "AttributeValueAsByteArray", "Result:");
                Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer",
                    "AttributeValueAsByteArray", Value, 0, Value != null ? Value.Length : 0);
            }

            return Value;
        }
    }
}
