/*
 * Holds a MIME message header as two ordered collections: raw header fields and parsed mail
 * address lists. Parse clears both and reads fields from a byte buffer up to the blank CRLF line,
 * taking the charset from the first Content-Type field. PostProcessFields then moves address-list
 * fields into address lists and decodes or combines parameters in the rest. Assemble writes the
 * address lists first, then the remaining fields, into a temporary stream, lets an optional
 * handler intercept each stage, and appends the output to the caller's buffer. Lookups by name
 * compare with WideSameText and take a zero-based occurrence index among entries of that name.
 */
using System;
using System.Collections;

using SBConstants;
using SBMIMEStream;
using SBStrUtils;
using SBUtils;


namespace SBMIME
{

public class TElMessageHeader : SBBaseClasses.TSBDisposableBase {
    
    /// <summary>
    /// Copied into every field created by SetField, AddField and Parse, and passed to each address
    /// list's Assemble.
    /// </summary>
    protected internal bool fAllowLongHeaderLines;
    
    /// <summary>
    /// When true, PostProcessFields turns address-list fields into TElMailAddressList entries
    /// instead of keeping them as raw fields. The constructor sets it to true and Clone copies it.
    /// </summary>
    protected internal bool fParseAddresses;
    
    /// <summary>
    /// Starts at -1 from the constructor and is copied by Clone.
    /// </summary>
    protected internal int fStreamPosBegin;
    
    /// <summary>
    /// Fields in header order. Clear, DeleteField, PostProcessFields and GetMailAddressList free
    /// the entries they remove.
    /// </summary>
    protected internal SBLists.ArrayList fHeaderFields;
    
    /// <summary>
    /// Parsed address lists, which Assemble writes before the raw header fields. Clear frees every
    /// entry, including lists added through AddMailAddressList.
    /// </summary>
    protected internal SBLists.ArrayList fAddressList;
    
    /// <summary>
    /// Starts at -1 from the constructor and is copied by Clone.
    /// </summary>
    protected internal int fBodyLen;
    


    /// <summary>
    /// Returns a value to indicate whether long lines are allowed in the message's header.
    /// </summary>
    public bool AllowLongLines { 
        get { return fAllowLongHeaderLines; }
        set { fAllowLongHeaderLines = value; }
    }

    /// <summary>
    /// Size of the message's body.
    /// </summary>
    public int BodyLen { 
        get { return fBodyLen; }
        set { fBodyLen = value; }
    }
    
    /// <summary>
    /// Number of fields in the structure.
    /// </summary>
    public int FieldsCount { 
        get {
            return GetFieldsCount();
        }
    }

    /// <summary>
    /// List of header fields.
    /// </summary>
    public SBLists.ArrayList HeaderFields { 
        get { return fHeaderFields; }
    }
    
    /// <summary>
    /// Position in the stream, at which the message begins.
    /// </summary>
    public int StreamPosBegin { 
        get { return fStreamPosBegin; }
        set { fStreamPosBegin = value; }
    }
    
    /// <summary>
    /// When true, PostProcessFields calls CombineParameters on fields that are neither address-list
    /// nor unstructured. Otherwise it calls ConvertNonAsciiValues. It can only be changed through
    /// the write-only CombineParameters property.
    /// </summary>
    protected internal bool FCombineParameters;
    
    /// <summary>
    /// The ref reaches only the parameter copy. The method therefore returns what SBUtils
    /// FreeAndNil leaves in it, and callers assign that back to their own variable.
    /// </summary>
    private static object FreeAndNil(object Obj) {
        SBUtils.__Global.FreeAndNil(ref Obj);
        return Obj;
    }
    
    protected internal int GetFieldsCount() {
        var result = fHeaderFields.Count;
        return result;
    }


    /// <summary>
    /// Finds the Index-th field (counting from zero) whose name matches, sets its Value and
    /// optionally clears its parameters. If there are too few matches, it appends a new field
    /// whatever Index was. For example, with two "Received" fields, Index 2 appends a third rather
    /// than failing.
    /// </summary>
    public TElMessageHeaderField SetField(string Name, string Value, int Index = 0, bool ClearParams = false) {
	    TElMessageHeaderField result;
	    for (int I = 0, stop = fHeaderFields.Count - 1; I <= stop; I++) {
            var encField = fHeaderFields[I] as TElMessageHeaderField;
            if (__Global.WideSameText(encField.Name, Name)) {
                if (Index == 0) {
                    encField.Value = Value;
                    if (ClearParams) {
                        encField.ClearParams();
                    }

                    result = encField;
                    return result;
                } else {
                    Index--;
                }
            }
        }

        result = new TElMessageHeaderField(Name, Value);
        result.fAllowLongHeaderLines = fAllowLongHeaderLines;
        fHeaderFields.Add(result);
        return result;
    }


    public TElMessageHeader() {
        fStreamPosBegin = -1;
        fBodyLen = -1;
        fHeaderFields = new SBLists.ArrayList();
        fAddressList = new SBLists.ArrayList();
        fAllowLongHeaderLines = false;
        fParseAddresses = true;
        FCombineParameters = true;
    }

    protected internal void PostProcessFields(string Charset, bool IgnoreEmbeddedCharset) {
        int I = 0;
        while (I < fHeaderFields.Count) {
            var fld = fHeaderFields[I] as TElMessageHeaderField;
            if (fParseAddresses && __Global.IsAddressListField(fld.Name, false)) {
                {
                    if (ParseAddressListField(fld, Charset, IgnoreEmbeddedCharset)) {
                        fHeaderFields.RemoveAt(I);
                        fld = (TElMessageHeaderField)FreeAndNil(fld);
                    } else {
                        I += 1;
                    }
                }
            } else {
                // Marks the field as being parsed only while its values are converted, and clears
                // the mark afterwards.
                fld.fParsing = true;
                // This address-list test matters when fParseAddresses is false. Such fields then
                // fall through to ConvertNonAsciiValues instead of having their parameters
                // combined.
                if (FCombineParameters && !__Global.IsAddressListField(fld.Name, false) && !__Global.IsUnstructuredField(fld.Name)) {
                    fld.CombineParameters(Charset, IgnoreEmbeddedCharset);
                    I += 1;
                } else {
                    fld.ConvertNonAsciiValues(Charset, IgnoreEmbeddedCharset);
                    I += 1;
                }

                fld.fParsing = false;
            }
        }
    }
    
    /// <summary>
    /// Returns true only when parsing succeeded and the list was stored. On an exception,
    /// DefaultExceptionHandler decides whether to rethrow. If it does not, the list is freed and
    /// false is returned, so the caller keeps the raw field.
    /// </summary>
    protected internal bool ParseAddressListField(TElMessageHeaderField Field, string Charset, bool IgnoreNativeCharset) {
        var result = false;
        TElMailAddressList tmpAddrList = null;
        {
            try {
                tmpAddrList = new TElMailAddressList();
                tmpAddrList.FieldName = Field.Name;
                tmpAddrList.Parse(Field.Value, Charset, IgnoreNativeCharset);
                fAddressList.Add(tmpAddrList);
                result = true;
            } catch (Exception E) {
                if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) {
                    throw;
                } else {
                    tmpAddrList = (TElMailAddressList)FreeAndNil(tmpAddrList);
                }
            }
        }

        return result;
    }

    public bool CombineParameters {
        set { FCombineParameters = value; }
    }

    /// <summary>
    /// Clear must run first so the contained fields and lists are freed before the collections
    /// themselves.
    /// </summary>
    public override void Destroy() {
        Clear();
        fHeaderFields = (SBLists.ArrayList)FreeAndNil(fHeaderFields);
        fAddressList = (SBLists.ArrayList)FreeAndNil(fAddressList);
        base.Destroy();
    }
    
    /// <summary>
    /// The null checks let Clear run after Destroy has freed the collections. Each slot is nulled
    /// before its object is freed, so the list never refers to a freed object.
    /// </summary>
    public void Clear() {
        TElMessageHeaderField field;
        TElMailAddressList addrList;
        if (fHeaderFields != null) {
            for (int I = 0, stop = fHeaderFields.Count - 1; I <= stop; I++) {
                field = fHeaderFields[I] as TElMessageHeaderField;
                fHeaderFields[I] = null;
                field = (TElMessageHeaderField)FreeAndNil(field);
            }

            fHeaderFields.Clear();
        }

        if (fAddressList != null) {
            for (int I = 0, stop = fAddressList.Count - 1; I <= stop; I++) {
                addrList = fAddressList[I] as TElMailAddressList;
                fAddressList[I] = null;
                addrList = (TElMailAddressList)FreeAndNil(addrList);
            }

            fAddressList.Clear();
        }
    }

    /// <summary>
    /// Makes a deep copy by cloning every field and address list. If any element clone returns
    /// null, the partial copy is freed and null is returned. On an exception it is freed and the
    /// exception rethrown.
    /// </summary>
    public TElMessageHeader Clone() {
        TElMessageHeader result;
        TElMessageHeaderField fld;
        TElMessageHeaderField clone;
        TElMailAddressList list;
        TElMailAddressList listClone;
        result = new TElMessageHeader();
        try {
            result.fAllowLongHeaderLines = fAllowLongHeaderLines;
            result.fStreamPosBegin = fStreamPosBegin;
            result.fBodyLen = fBodyLen;
            result.fParseAddresses = fParseAddresses;
            for (int I = 0, stop = fHeaderFields.Count - 1; I <= stop; I++) {
                fld = fHeaderFields[I] as TElMessageHeaderField;
                clone = fld.Clone();
                if (clone == null) {
                    result = (TElMessageHeader)FreeAndNil(result);
                    return result;
                }

                result.fHeaderFields.Add(clone);
            }

            for (int I = 0, stop = fAddressList.Count - 1; I <= stop; I++) {
                list = fAddressList[I] as TElMailAddressList;
                listClone = list.Clone();
                if (listClone == null) {
                    result = (TElMessageHeader)FreeAndNil(result);
                    return result;
                }

                result.fAddressList.Add(listClone);
            }
        } catch (Exception) {
            result = (TElMessageHeader)FreeAndNil(result);
            throw;
        }

        return result;
    }
    
    /// <summary>
    /// When bOverride is false, the method always appends, so duplicate names are allowed. When
    /// true, it reuses the first matching field: it clears it and sets the name to the new spelling
    /// and the value. If no field matches, it appends one.
    /// </summary>
    public TElMessageHeaderField AddField(string Name, string Value, bool bOverride = false) {
        TElMessageHeaderField result;
        if (!bOverride) {
            result = new TElMessageHeaderField(Name, Value);
            result.fAllowLongHeaderLines = fAllowLongHeaderLines;
            fHeaderFields.Add(result);
        } else {
            result = GetField(Name, 0);
            if (result == null) {
                result = AddField(Name, Value, false);
            } else {
                result.Clear();
                result.fName = Name;
                result.Value = Value;
            }
        }
        return result;
    }
    
    /// <summary>
    /// Does nothing for a null or empty Name, or when fewer than Index+1 fields match. The method
    /// returns right after RemoveAt, so the index shift caused by the removal never affects the
    /// loop.
    /// </summary>
    public void DeleteField(string Name, int Index = 0) {
        
        int[] tempArray1 = { Name  != null ? Name .Length : 0};
        if (tempArray1[0] == 0)
            return;
        TElMessageHeaderField fld;
        for (int I = 0; I < fHeaderFields.Count; I++) {
            fld = fHeaderFields[I] as TElMessageHeaderField;
            if (__Global.WideSameText(fld.Name, Name)) {
                if (Index == 0) {
                    fHeaderFields.RemoveAt(I);
                    fld = (TElMessageHeaderField)FreeAndNil(fld);
                    return;
                } else {
                    Index--;
                }
            }

        }
    }
    
    public TElMessageHeaderField GetField(int Index) {
        // Returns null when Index is at or beyond Count.
        var result = Index < fHeaderFields.Count ? fHeaderFields[Index] as TElMessageHeaderField : null;
        return result;
    }
    
    public TElMessageHeaderField GetField(string Name, int Index = 0) {
        TElMessageHeaderField result;
        for (int I = 0, stop = fHeaderFields.Count - 1; I <= stop; I++) {
            result = fHeaderFields[I] as TElMessageHeaderField;
            // Null entries are skipped instead of dereferenced.
            if (result != null && __Global.WideSameText(result.Name, Name)) {
                if (Index == 0) {
                    return result;
                } else {
                    Index--;
                }
            }

        }

        result = null;
        return result;
    }
    
    /// <summary>
    /// A null Value is ignored. A stored list is later freed by Clear or DeleteMailAddressList
    /// along with the others.
    /// </summary>
    public void AddMailAddressList(TElMailAddressList Value) {
        if (Value != null) {
            fAddressList.Add(Value);
        }
    }

    /// <summary>
    /// Removes and frees the Index-th list whose FieldName matches. Nothing happens if there are
    /// fewer matches.
    /// </summary>
    public void DeleteMailAddressList(string Name, int Index = 0) {
        TElMailAddressList list;
        for (int I = 0; I < fAddressList.Count; I++) {
            list = fAddressList[I] as TElMailAddressList;
            if (__Global.WideSameText(list.FieldName, Name)) {
                if (Index == 0) {
                    fAddressList.RemoveAt(I);
                    list = (TElMailAddressList)FreeAndNil(list);
                    return;
                } else {
                    Index--;
                }
            }
        }
    }
    
    /// <summary>
    /// First searches the parsed lists. If none is found, the same Index, already reduced by each
    /// matching list passed, is used to look for a raw field. For example, with one parsed "To"
    /// list and Index 1, the loop brings Index to 0 and GetField("To", 0) picks the first raw "To"
    /// field.
    /// </summary>
    public TElMailAddressList GetMailAddressList(string Name, int Index = 0) {
        TElMailAddressList result;
        TElMessageHeaderField fld;
        for (int I = 0, stop = fAddressList.Count - 1; I <= stop; I++) {
            result = fAddressList[I] as TElMailAddressList;
            if (__Global.WideSameText(result.FieldName, Name)) {
                if (Index == 0) {
                    return result;
                } else {
                    Index--;
                }
            }
        }

        result = null;
        fld = GetField(Name, Index);
        if (fld != null) {
            result = new TElMailAddressList();
            try {
                // On success, the raw field's body is moved into a new list: the field is removed
                // and freed, and the list is stored under Name. A parse error is routed through
                // DefaultExceptionHandler, as in ParseAddressListField.
                result.Parse(fld.Body);
                fHeaderFields.Remove(fld);
                fld = (TElMessageHeaderField)FreeAndNil(fld);
                result.FieldName = Name;
                fAddressList.Add(result);
            } catch (Exception E) {
                if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) {
                    throw;
                } else {
                    result = (TElMailAddressList)FreeAndNil(result);
                }
            }
        }

        return result;
    }
    
    /// <summary>
    /// Each stage calls the handler first. Handled set by the handler skips the default output for
    /// that stage or item. Abort returns at once with the current result and leaves sResult
    /// untouched. The handler's return value overwrites result, while element Assemble codes only
    /// fill result when it is still 0.
    /// </summary>
    public int Assemble(ref byte[] sResult, string Charset, TElHeaderEncoding Encoding, TElMessagePartHandler MessagePartHandler = null) {
        var result = 0;
        byte[] S = null;
        int rslt;
        TElMailAddressList list;
        TElMessageHeaderField fld;
        bool Handled;
        bool Abort;
        TAnsiStringMIMEStream tmpStr;
        Abort = false;
        tmpStr = new TAnsiStringMIMEStream();
        try {
            Handled = false;
            if (MessagePartHandler != null)
                result = MessagePartHandler.OnAssemble(tmpStr, Charset, Encoding, "", "", TElOnAssembleState.astAddressFieldBefore, -1, "", ref Handled, ref Abort);

            if (Abort)
                return result;

            if (!Handled) {
                for (int I = 0, stop = fAddressList.Count - 1; I <= stop; I++) {
                    Handled = false;
                    if (MessagePartHandler != null)
                        result = MessagePartHandler.OnAssemble(tmpStr, Charset, Encoding, "", "", TElOnAssembleState.astAddressFieldItem, I, "", ref Handled, ref Abort);

                    if (Abort)
                        return result;

                    if (!Handled) {
                        list = fAddressList[I] as TElMailAddressList;
                        // Lists with no addresses and no groups produce no header line.
                        if (list.Count == 0 && list.GroupsCount == 0)
                            continue;

                        S = SBUtils.__Global.EmptyAnsiString();
                        rslt = list.Assemble(list.FieldName, ref S, Charset, Encoding, fAllowLongHeaderLines);
                        // Keeps the first non-zero code. For example, codes 0, 2 and 3 from
                        // successive lists leave result at 2.
                        if (result == 0)
                            result = rslt;

                        SBMIMEStream.__Global.WriteStringToStream(S, tmpStr, 0L, -1L);
                        SBUtils.__Global.ReleaseString(ref S);
                    }
                }
            }

            if (MessagePartHandler != null) {
                Handled = false;
                result = MessagePartHandler.OnAssemble(tmpStr, Charset, Encoding, "", "", TElOnAssembleState.astAddressFieldAfter, -1, "", ref Handled, ref Abort);
                if (Abort)
                    return result;
            }

            Handled = false;
            if (MessagePartHandler != null)
                result = MessagePartHandler.OnAssemble(tmpStr, Charset, Encoding, "", "", TElOnAssembleState.astHeaderFieldsBefore, -1, "", ref Handled, ref Abort);

            if (Abort)
                return result;

            if (!Handled) {
                for (int I = 0, stop = fHeaderFields.Count - 1; I <= stop; I++) {
                    Handled = false;
                    if (MessagePartHandler != null)
                        result = MessagePartHandler.OnAssemble(tmpStr, Charset, Encoding, "", "", TElOnAssembleState.astHeaderFieldItem, I, "", ref Handled, ref Abort);

                    if (Abort)
                        return result;

                    if (!Handled) {
                        fld = fHeaderFields[I] as TElMessageHeaderField;
                        // Null entries are skipped rather than assembled.
                        if (fld == null)
                            continue;

                        rslt = fld.Assemble(ref S, Charset, Encoding);
                        if (result == 0)
                            result = rslt;

                        SBMIMEStream.__Global.WriteStringToStream(S, tmpStr, 0L, -1L);
                        SBUtils.__Global.ReleaseString(ref S);
                    }
                }
            }

            if (MessagePartHandler != null) {
                Handled = false;
                result = MessagePartHandler.OnAssemble(tmpStr, Charset, Encoding, "", "", TElOnAssembleState.astHeaderFieldsAfter, -1, "", ref Handled, ref Abort);
                if (Abort)
                    return result;
            }

            // Output is appended to what sResult already holds, and only when something was
            // written.
            if (tmpStr.Size > 0) {
                S = sResult;
                sResult = SBStrUtils.__Global.SBConcatAnsiStrings(S, tmpStr.AnsiData);
                SBUtils.__Global.ReleaseString(ref S);
            }
        } finally {
            tmpStr = (TAnsiStringMIMEStream)FreeAndNil(tmpStr);
        }

        return result;
    }

    /// <summary>
    /// Clears the header first, so parsing replaces earlier content. The loop needs at least two
    /// bytes left, which is why a null or one-byte source adds no fields. Fields with an empty name
    /// are freed and dropped.
    /// </summary>
    public int Parse(byte[] ASource, ref string Charset, bool IgnoreNativeCharset = false) {
        var result = 0;
        TElMessageHeader _ = this;
        // remove if there were some stuff
        _.Clear();
        var initialCharset = Charset;
        var encCharsetFound = false;
        int i;
        TElMessageHeaderField field;
        int paramIndex;
        int parseResult = 0;
        i = 0;
        while (i < (ASource != null ? ASource.Length : 0) - 1) {
            // check for header end
            if (ASource[i] == '\r' && ASource[i + 1] == '\n') {
                i += 2;
                break;
            }

            // create new MIME field instance
            field = new TElMessageHeaderField();
            try {
                // copy header lines parsing options directly from parent (msg) header
                field.fAllowLongHeaderLines = _.AllowLongLines;
                // try to parse header field
                parseResult = field.Parse(ASource, ref i, initialCharset, IgnoreNativeCharset);
                // discard bad fields
                if (SBStrUtils.__Global.StringIsEmpty(field.Name)) {
                    field = (TElMessageHeaderField)FreeAndNil(field);
                    continue;
                }
            } catch (Exception) {
                field = (TElMessageHeaderField)FreeAndNil(field);
                throw;
            }

            fHeaderFields.Add(field);
            // Only the first Content-Type field counts. Its charset parameter becomes the charset
            // passed to the Parse calls of later fields.
            if (!encCharsetFound && __Global.WideSameText(field.Name, "Content-Type")) {
                encCharsetFound = true;
                paramIndex = field.GetParamIndexByName("charset");
                if (paramIndex >= 0)
                    initialCharset = field.GetParamValue(paramIndex);
            }

            // Combines the per-field codes. The first 1 sets result only while it is 0, and a code
            // above 1 replaces a result of 0 or 1. For example, codes 1, 2, 3 give 1, then 2, and
            // stay at 2.
            if (parseResult != 1 || result != 0) {
                if (parseResult > 1 && result <= 1)
                    result = parseResult;
            } else {
                result = 1;
            }
        }

        // Charset is written back only when a Content-Type field was seen and it carried a
        // non-empty charset.
        if (encCharsetFound && !SBStrUtils.__Global.StringIsEmpty(initialCharset))
            Charset = initialCharset;

        // Post-processing uses the final Charset, so address lists and parameters are decoded with
        // the charset found in Content-Type.
        _.PostProcessFields(Charset, IgnoreNativeCharset);
        return result;
    }
}
}
