/*
 * Holds the basic PDF value objects and the cross-reference table types. Each value object keeps
 * its serialized token bytes in the inherited FData and converts them to and from a typed value on
 * every property access: names, numbers, comments, strings and booleans. The SetData overrides
 * reparse the new bytes to set ftypeerr. TElPDFXRefs keeps TElPDFXrefEntry items in an order set
 * by Compare, using the same upper-middle binary search to insert and to find entries. The
 * IComparer classes near the end give other orders for entry lists: by offset, by generation then
 * object number, or by object number alone.
 */
using System;

namespace SBPDFCore
{
    public class TElPDFName : TElPDFObject
    {
        /// <summary>
        /// Decodes FData as a name token: a leading '/' followed by the name bytes. '#' followed by
        /// two hex digits becomes one byte, so "/A#20B" gives 'A', 0x20, 'B', that is "A B". It
        /// returns "" and leaves ftypeerr true when the data is shorter than 2 bytes, lacks the
        /// '/', contains a byte whose PDFCharProps entry has either of the low two bits set, or has
        /// an escape that is not hex.
        /// </summary>
        protected internal String rName()
        {
            byte[] arrBytes = null;
            int i, j, TmpInt;
            String result = "";
            // Starts out marked as a type error so that every early return reports a malformed
            // name; only a complete scan clears it.
            ftypeerr = true;
            if ((FData != null ? FData.Length : 0) < 2)
            {
                return result;
            }
            if (FData[0] != 47 /* '/' */)
            {
                return result;
            }
            i = 0;
            j = 1;
            // i counts the decoded bytes written into arrBytes; NormB gets that count when the
            // result is built.
            SBUtils.__Global.SetLength(ref arrBytes, 16);
            try
            {
                while (j < (FData != null ? FData.Length : 0))
                {
                    if ((__Global.PDFCharProps[FData[j]] & 3) > 0)
                    {
                        return result;
                    }
                    else
                    {
                        if (FData[j] == 35 /* '#' */)
                        {
                            if (j + 2 > FData.Length)
                            {
                                return result;
                            }
                            // The two bytes after '#' get a "$" prefix so that StrToIntDef reads
                            // them as hex; -1 marks a parse failure.
                            TmpInt = SBStrUtils.__Global.StrToIntDef("$" + SBUtils.__Global.StringOfBytes(SBStrUtils.__Global.Copy(FData, j + 1, 2)), -1);
                            if (TmpInt < 0)
                            {
                                return result;
                            }
                            __Global.AddB(ref arrBytes, ref i, (Byte)TmpInt);
                            // Together with the j++ at the end of the loop, this moves past the
                            // '#' and both hex digits.
                            j += 2;
                        }
                        else
                        {
                            __Global.AddB(ref arrBytes, ref i, FData[j]);
                        }
                    }
                    j++;
                }

                result = SBUtils.__Global.StringOfBytes(__Global.NormB(ref arrBytes, i));
                ftypeerr = false;
            }
            finally
            {
                // Runs on the early returns inside the loop too, so the scratch buffer is released
                // on every path.
                SBUtils.__Global.ReleaseArray(ref arrBytes);
            }
            return result;
        }

        protected internal void wName(String v)
        {
            // Replaces FData with the '/' prefix plus FormatName's rendering of v; ftypeerr is not
            // changed here.
            FData = SBUtils.__Global.BytesOfString("/" + __Global.FormatName(v));
        }

        /// <summary>
        /// rName is called only for its side effect of setting ftypeerr for the new bytes; its
        /// result is discarded.
        /// </summary>
        protected internal override void SetData(byte[] d)
        {
            TElPDFName o = this;
            base.SetData(d);
            o.rName();
        }

        public override TElPDFObject CreateCopy()
        {
            TElPDFName o = this;
            TElPDFObject result = new TElPDFName(FFile);
            o.CopyBaseProps(result);
            ((TElPDFName)result).Name = o.Name;
            return result;
        }

        public String Name
        {
            get
            {
                TElPDFName o = this;
                return o.rName();
            }

            set
            {
                TElPDFName o = this;
                o.wName(value);
            }
        }

        public TElPDFName(TElPDFFile Owner) : base(Owner)
        {
        }
    }

    public class TElPDFReal : TElPDFObject
    {
        /// <summary>
        /// Parses FData with '.' as the decimal separator; text that does not parse reads as 0.0. A
        /// fresh NumberFormatInfo has invariant defaults, so AllowThousands also accepts ',' group
        /// separators, as in "1,000.5".
        /// </summary>
        protected internal Double rReal()
        {
            System.Globalization.NumberFormatInfo numberFormat = new System.Globalization.NumberFormatInfo();
            numberFormat.NumberDecimalSeparator = ".";
            Double result;
            if (!Double.TryParse(SBUtils.__Global.StringOfBytes(FData), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, numberFormat, out result))
                result = 0.0;
            return result;
        }

        protected internal void wReal(Double v)
        {
            System.Globalization.NumberFormatInfo numberFormat = new System.Globalization.NumberFormatInfo();
            numberFormat.NumberDecimalSeparator = ".";
            // The custom format writes no exponent and at most 15 fractional digits with trailing
            // zeros dropped, so 2.5 becomes "2.5" and 3.0 becomes "3"; the parent is then
            // refreshed so that it sees the new bytes.
            FData = SBUtils.__Global.BytesOfString(v.ToString("0.###############", numberFormat));
            if (FParent != null)
                FParent.Refresh();
        }

        /// <summary>
        /// Rounds RealValue to an integer with CorrectRound; because rReal maps unparsable data to
        /// 0.0, malformed data gives 0.
        /// </summary>
        protected internal Int64 e2i()
        {
            TElPDFReal o = this;
            Int64 result = __Global.CorrectRound(o.RealValue);
            return result;
        }

        protected internal void i2e(Int64 v)
        {
            // Writes plain decimal integer text, so the value later reads back as an integer
            // through fIsInt.
            FData = SBUtils.__Global.BytesOfString(SBStrUtils.__Global.IntToStr(v));
            if (FParent != null)
                FParent.Refresh();
        }

        protected internal override void SetData(byte[] d)
        {
            base.SetData(d);
            Double TmpReal;
            System.Globalization.NumberFormatInfo numberFormat = new System.Globalization.NumberFormatInfo();
            numberFormat.NumberDecimalSeparator = ".";
            // Only the success of the parse is kept, as ftypeerr; the number itself is parsed
            // again on each read.
            ftypeerr = !Double.TryParse(SBUtils.__Global.StringOfBytes(d), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, numberFormat, out TmpReal);
        }

        /// <summary>
        /// Tells whether FData is integer text. It skips leading bytes accepted by cndSps, allows
        /// at most one '+' or '-' (a second sign returns false), counts the digits, and then skips
        /// trailing cndSps bytes. Any other byte left over, no digits, or more than 20 digits gives
        /// false. Exactly 10 digits must also pass Convert.ToInt32, so "2147483648" gives false
        /// while "-12" gives true. "1.5" gives false because the '.' is left over.
        /// </summary>
        protected internal Boolean fIsInt()
        {
            int i;
            int l;
            bool hasSigns;
            Boolean result = false;
            hasSigns = false;
            i = 0;
            while (i < (FData != null ? FData.Length : 0))
            {
                if (!__Global.cndSps(FData[i]))
                {
                    if (FData[i] == 43 /* '+' */ || FData[i] == 45 /* '-' */)
                    {
                        if (hasSigns)
                        {
                            return result;
                        }
                        else
                        {
                            hasSigns = true;
                        }
                    }
                    else
                    {
                        // The first byte that is neither a separator nor a sign ends the prefix
                        // scan, leaving i on the first digit.
                        break;
                    }
                }

                i++;
            }

            l = 0;
            while (i < (FData != null ? FData.Length : 0) && __Global.isdigit(FData[i]))
            {
                l++;
                i++;
            }

            while (i < (FData != null ? FData.Length : 0) && __Global.cndSps(FData[i]))
                i++;
            if ((i < (FData != null ? FData.Length : 0)) || (l <= 0) || (l > 20))
                return result;
            else if (l == 10)
            {
                try
                {
                    Convert.ToInt32(SBUtils.__Global.StringOfBytes(FData));
                    result = true;
                }
                catch (Exception E)
                {
                    // DefaultExceptionHandler decides whether the conversion error propagates;
                    // otherwise the value is just treated as not an integer.
                    if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                        throw;
                    result = false;
                }
            }
            else
                result = true;
            return result;
        }

        public override TElPDFObject CreateCopy()
        {
            TElPDFReal o = this;
            TElPDFObject result = new TElPDFReal(FFile);
            o.CopyBaseProps(result);
            // Integer text is copied through IntValue so that the copy keeps its integer form;
            // other values go through wReal, so "0.50" is copied as "0.5".
            if (o.fIsInt())
            {
                ((TElPDFReal)result).IntValue = o.IntValue;
            }
            else
            {
                ((TElPDFReal)result).RealValue = o.RealValue;
            }
            return result;
        }

        public Double RealValue
        {
            get
            {
                TElPDFReal o = this;
                return o.rReal();
            }

            set
            {
                TElPDFReal o = this;
                o.wReal(value);
            }
        }

        public Int64 IntValue
        {
            get
            {
                TElPDFReal o = this;
                return o.e2i();
            }

            set
            {
                TElPDFReal o = this;
                o.i2e(value);
            }
        }

        public Boolean IsInt
        {
            get
            {
                TElPDFReal o = this;
                return o.fIsInt();
            }
        }

        public TElPDFReal(TElPDFFile Owner) : base(Owner)
        {
        }
    }

    public class TElPDFComment : TElPDFObject
    {
        protected internal byte[] rCmt()
        {
            byte[] result = new byte[] { };
            ftypeerr = true;
            // ftypeerr stays true when the data is empty or does not begin with '%'. Otherwise
            // every byte after the '%' is returned, including any line ending that wCmt appended.
            if ((FData != null ? FData.Length : 0) < 1)
                return result;
            if (FData[0] != 37 /* '%' */)
                return result;
            result = SBStrUtils.__Global.Copy(FData, 1, (FData != null ? FData.Length : 0) - 1);
            ftypeerr = false;
            return result;
        }

        protected internal void wCmt(byte[] v)
        {
            // The buffer is laid out as '%', then the comment bytes, then the file's pdf_eol
            // bytes; a null v counts as empty.
            SBUtils.__Global.SetLength(ref FData, 1 + (v != null ? v.Length : 0) + (FFile.pdf_eol() != null ? FFile.pdf_eol().Length : 0));
            FData[0] = 37 /* '%' */;
            __Global.ArrCpy(v, 0, FData, 1, (v != null ? v.Length : 0));
            __Global.ArrCpy(FFile.pdf_eol(), 0, FData, 1 + (v != null ? v.Length : 0), (FFile.pdf_eol() != null ? FFile.pdf_eol().Length : 0));
        }

        protected internal override void SetData(byte[] d)
        {
            TElPDFComment o = this;
            base.SetData(d);
            // rCmt is called only to set ftypeerr for the new bytes.
            o.rCmt();
        }

        public TElPDFComment(TElPDFFile Owner) : base(Owner)
        {
            // For comments sp_after starts empty; the line ending that wCmt writes is part of
            // FData itself.
            SBUtils.__Global.SetLength(ref sp_after, 0);
        }

        public override TElPDFObject CreateCopy()
        {
            TElPDFComment o = this;
            TElPDFObject result = new TElPDFComment(FFile);
            o.CopyBaseProps(result);
            ((TElPDFComment)result).Comment = o.Comment;
            return result;
        }

        public byte[] Comment
        {
            get
            {
                TElPDFComment o = this;
                return o.rCmt();
            }

            set
            {
                TElPDFComment o = this;
                o.wCmt(value);
            }
        }
    }

    public class EElPDFSilentError : EElPDFError
    {
        /// <summary>
        /// Forwards to EElPDFError unchanged; code that catches exceptions can tell it apart only
        /// by its type.
        /// </summary>
        public EElPDFSilentError(int AErrorCode, String AMessage) : base(AErrorCode, AMessage)
        {
        }
    }

    public partial class TElPDFString : TElPDFObject
    {
        /// <summary>
        /// Chooses the output form in wStr: seUnicode writes a hex string, and any other value
        /// writes a literal string in parentheses. Changing it does not rewrite FData until Str is
        /// assigned again.
        /// </summary>
        protected internal TPDFStringEncoding FEncoding;
        /// <summary>
        /// Kept apart from FData; wStr and SetData in this part do not update it.
        /// </summary>
        protected internal String FOrigStr;

        /// <summary>
        /// Serializes v into FData. With seUnicode each byte becomes two HexChars entries, high
        /// nibble first, inside '&lt;' and '&gt;'. Otherwise the bytes go between '(' and ')', with
        /// '(', ')', '\' and BS, FF, LF, CR, HT written as backslash escapes. Under seTEXT, bytes
        /// outside 32..126 become '\' followed by tooct's output. Under other encodings those bytes
        /// are copied raw.
        /// </summary>
        protected internal void wStr(String v)
        {
            byte[] arrBytes = null;
            int i;
            int j;
            byte[] TheBytes;
            byte[] TmpArr = null;
            TheBytes = SBUtils.__Global.BytesOfString(v);
            SBUtils.__Global.SetLength(ref arrBytes, 128);
            i = 0;
            try
            {
                if (FEncoding == TPDFStringEncoding.seUnicode)
                {
                    __Global.AddB(ref arrBytes, ref i, 60 /* '<' */);
                    if (TheBytes != null)
                        for (j = 0; j < TheBytes.Length; j++)
                        {
                            __Global.AddB(ref arrBytes, ref i, (Byte)(SBConstants.__Global.HexChars[TheBytes[j] >> 4]));
                            __Global.AddB(ref arrBytes, ref i, (Byte)(SBConstants.__Global.HexChars[TheBytes[j] & 0xF]));
                        }

                    __Global.AddB(ref arrBytes, ref i, 62 /* '>' */);
                }
                else
                {
                    __Global.AddB(ref arrBytes, ref i, 40 /* '(' */);
                    if (TheBytes != null)
                        for (j = 0; j < TheBytes.Length; j++)
                        {
                            // Cleared for each byte so that an escape written for the previous
                            // byte is not appended again; the raw-byte paths leave it empty.
                            SBUtils.__Global.SetLength(ref TmpArr, 0);
                            switch ((byte)(TheBytes[j]))
                            {
                                case 40 /* '(' */:
                                    TmpArr = SBUtils.__Global.BytesOfString("\\(");
                                    break;

                                case 41 /* ')' */:
                                    TmpArr = SBUtils.__Global.BytesOfString("\\)");
                                    break;

                                case 92 /* '\' */:
                                    TmpArr = SBUtils.__Global.BytesOfString("\\\\");
                                    break;

                                case 8 /* BS */:
                                    TmpArr = SBUtils.__Global.BytesOfString("\\b");
                                    break;

                                case 12 /* FF */:
                                    TmpArr = SBUtils.__Global.BytesOfString("\\f");
                                    break;

                                case 10 /* LF */:
                                    TmpArr = SBUtils.__Global.BytesOfString("\\n");
                                    break;

                                case 13 /* CR */:
                                    TmpArr = SBUtils.__Global.BytesOfString("\\r");
                                    break;

                                case 9 /* HT */:
                                    TmpArr = SBUtils.__Global.BytesOfString("\\t");
                                    break;

                                default:
                                    // Only seTEXT escapes non-printable bytes; seBinary and other
                                    // non-Unicode encodings write them unchanged inside the
                                    // parentheses.
                                    if (FEncoding == TPDFStringEncoding.seTEXT)
                                    {
                                        if (TheBytes[j] >= 32 && TheBytes[j] <= 126)
                                        {
                                            __Global.AddB(ref arrBytes, ref i, TheBytes[j]);
                                        }
                                        else
                                        {
                                            __Global.AddB(ref arrBytes, ref i, 92 /* '\' */);
                                            TmpArr = __Global.tooct(TheBytes[j]);
                                        }
                                    }
                                    else
                                    {
                                        __Global.AddB(ref arrBytes, ref i, TheBytes[j]);
                                    }

                                    break;
                            }

                            if ((TmpArr != null ? TmpArr.Length : 0) > 0)
                            {
                                __Global.AddB(ref arrBytes, ref i, TmpArr);
                                SBUtils.__Global.ReleaseArray(ref TmpArr);
                            }
                        }

                    __Global.AddB(ref arrBytes, ref i, 41 /* ')' */);
                }

                // NormB is given the count i of bytes written, so FData gets only the filled part
                // of the 128-byte working buffer.
                FData = __Global.NormB(ref arrBytes, i);
            }
            finally
            {
                SBUtils.__Global.ReleaseArray(ref TheBytes);
                SBUtils.__Global.ReleaseArray(ref arrBytes);
            }
        }

        protected internal override void SetData(byte[] d)
        {
            TElPDFString o = this;
            base.SetData(d);
            // rStr is called for its side effects on the new bytes; its result is discarded.
            o.rStr();
        }

        public TElPDFString(TElPDFFile Owner) : base(Owner)
        {
            // New strings default to seBinary, so a Str assignment writes a literal string with
            // raw bytes apart from the escaped characters.
            FEncoding = TPDFStringEncoding.seBinary;
            FOrigStr = "";
        }

        public override void Destroy()
        {
            SBUtils.__Global.ReleaseString(ref FOrigStr);
            base.Destroy();
        }

        public override TElPDFObject CreateCopy()
        {
            TElPDFString o = this;
            TElPDFObject result = new TElPDFString(FFile);
            // The encoding must be copied before Str is assigned, because the Str setter
            // serializes again through wStr using the target's FEncoding.
            o.CopyBaseProps(result);
            ((TElPDFString)result).FEncoding = o.FEncoding;
            ((TElPDFString)result).FOrigStr = o.FOrigStr;
            ((TElPDFString)result).Str = o.Str;
            return result;
        }

        public String Str
        {
            get
            {
                TElPDFString o = this;
                return o.rStr();
            }

            set
            {
                TElPDFString o = this;
                o.wStr(value);
            }
        }

        public String OrigStr
        {
            get
            {
                return FOrigStr;
            }

            set
            {
                FOrigStr = value;
            }
        }

        public TPDFStringEncoding Encoding
        {
            get
            {
                return FEncoding;
            }

            // Affects only later Str assignments; the bytes already in FData keep their old form.
            set
            {
                FEncoding = value;
            }
        }
    }

    /// <summary>
    /// One cross-reference entry with an object number, a generation number and an offset. For
    /// etObjStream entries it also holds the number of the containing stream object and the entry's
    /// index in it.
    /// </summary>
    public class TElPDFXrefEntry : SBBaseClasses.TSBDisposableBase
    {
        internal TElPDFFile FOwner;
        internal int ObjN;
        internal int GenN;
        internal long Ofs;
        internal TPDFXrefEntryType FEntryType;
        // object stream support
        internal int FStreamObj;
        internal int FStreamIndex;

        public TElPDFXrefEntry(TElPDFFile Owner)
        {
            FOwner = Owner;
            // The entry registers itself in the owner's FOwnedObjects as it is created.
            FOwner.FOwnedObjects.Add(this);
            // Starts as a generic entry; the stream-object overload of TElPDFXRefs.AddXRef
            // switches it to etObjStream.
            FEntryType = TPDFXrefEntryType.etGeneric;
            ObjN = 0;
            GenN = 0;
            Ofs = 0;
            FStreamObj = 0;
            FStreamIndex = 0;
        }

        public override void Destroy()
        {
            // Only the back reference is dropped; the entry is not removed from the owner's
            // FOwnedObjects here.
            FOwner = null;
            base.Destroy();
        }


        public TPDFXrefEntryType EntryType
        {
            get
            {
                return FEntryType;
            }
        }
    }

    public class TElPDFNull : TElPDFObject
    {
        public override TElPDFObject CreateCopy()
        {
            TElPDFNull o = this;
            TElPDFObject result = new TElPDFNull(FFile);
            o.CopyBaseProps(result);
            return result;
        }

        public TElPDFNull(TElPDFFile Owner) : base(Owner)
        {
        }
    }

    public class TElPDFBoolean : TElPDFObject
    {
        protected internal Boolean rBool()
        {
            // Only bytes matching "true" read as true; anything else, malformed data included,
            // reads as false.
            bool result = __Global.ArrCmp(FData, SBUtils.__Global.BytesOfString("true"));
            return result;
        }

        protected internal void wBool(Boolean v)
        {
            // BooleanStrings is indexed 1 for true and 0 for false.
            FData = SBUtils.__Global.BytesOfString(SBConstants.__Global.BooleanStrings[v ? 1 : 0]);
        }

        public override TElPDFObject CreateCopy()
        {
            TElPDFBoolean o = this;
            TElPDFObject result = new TElPDFBoolean(FFile);
            o.CopyBaseProps(result);
            ((TElPDFBoolean)result).Bool = o.Bool;
            return result;
        }

        public Boolean Bool
        {
            get
            {
                TElPDFBoolean o = this;
                return o.rBool();
            }

            set
            {
                TElPDFBoolean o = this;
                o.wBool(value);
            }
        }

        public TElPDFBoolean(TElPDFFile Owner) : base(Owner)
        {
        }
    }

    public partial class TElPDFXRefs : SBBaseClasses.TSBDisposableBase
    {
        /// <summary>
        /// Entries in the order that Compare defines; AddXRef and Find depend on that order for
        /// their binary searches.
        /// </summary>
        internal SBLists.ArrayList FEntries;
        internal TElPDFFile FOwner;

        internal TElPDFXrefEntry GetXRef(int Index)
        {
            TElPDFXrefEntry result;
            // The 'as' cast gives null for a list item that is not a TElPDFXrefEntry.
            result = FEntries[Index] as TElPDFXrefEntry;
            return result;
        }

        internal int GetCount()
        {
            int result;
            result = FEntries.Count;
            return result;
        }

        public TElPDFXRefs(TElPDFFile Owner)
        {
            FOwner = Owner;
            // The table registers itself in the owner's FOwnedObjects as it is created.
            Owner.FOwnedObjects.Add(this);
            FEntries = new SBLists.ArrayList();
        }

        public override void Destroy()
        {
            TElPDFXRefs o = this;
            o.Clear();
            // FreeAndNil takes a ref object, so the list goes through a local object variable and
            // the nulled value is written back.
            object entriesObj = FEntries;
            SBUtils.__Global.FreeAndNil(ref entriesObj);
            FEntries = (SBLists.ArrayList)entriesObj;
            FOwner = null;
            base.Destroy();
        }

        /// <summary>
        /// Binary-searches for the entry's place and inserts it there, keeping FEntries ordered. A
        /// matching entry throws by default. With RaiseExceptionIfExists false, OverwriteIfExists
        /// updates only its Ofs and returns its index; otherwise nothing changes and -1 is
        /// returned. The new entry's index is returned.
        /// </summary>
        public int AddXRef(int ObjNumber, int GenNumber, long Offset, Boolean RaiseExceptionIfExists = true, Boolean OverwriteIfExists = false)
        {
            TElPDFXRefs o = this;
            int lo, hi, pos;
            int result = -1;
            if (o.Count == 0)
            {
                // An empty table needs no search: the entry goes in at index 0.
                result = o.dbs(ObjNumber, GenNumber, Offset, 0);
                return result;
            }

            lo = 0;
            hi = o.Count - 1;
            int cmp = 0;
            int prevMid = -1;
            while (true)
            {
                // Takes the upper middle of lo..hi, so with lo=0 and hi=1, pos is 1.
                pos = lo + ((hi - lo + 1) >> 1);
                // The range has stopped shrinking, so pos is where the search ends. A positive
                // last comparison puts the new entry after pos, otherwise at pos. Example with
                // three entries: pos is 1; a positive result makes lo 2 and pos 2. A negative
                // result there leaves hi clamped at 2, pos repeats, and the entry is inserted at
                // 2.
                if (prevMid == pos)
                {
                    if (cmp > 0)
                        result = o.dbs(ObjNumber, GenNumber, Offset, pos + 1);
                    else result = o.dbs(ObjNumber, GenNumber, Offset, pos);
                    break;
                }
                cmp = o.Compare(o[pos], ObjNumber, GenNumber);
                if (cmp == 0)
                {
                    if (RaiseExceptionIfExists)
                    {
                        throw new EElPDFError(720923, "Object [{0}, {1}] already exists", ObjNumber, GenNumber);
                    }
                    else if (OverwriteIfExists)
                    {
                        o[pos].Ofs = Offset;
                        result = pos;
                        break;
                    }
                    else
                    {
                        result = -1;
                        break;
                    }
                }
                if (cmp > 0)
                {
                    // The Min and Max clamps keep lo no greater than hi, so pos always stays
                    // inside the list.
                    lo = (int)SBUtils.__Global.Min((long)(pos + 1), (long)hi);
                }
                else
                {
                    hi = (int)SBUtils.__Global.Max(pos - 1, lo);
                }

                prevMid = pos;
            }

            return result;
        }

        /// <summary>
        /// Adds an entry for an object stored inside an object stream. The offset is passed as 0,
        /// and then the entry is marked etObjStream with the stream's object number and index. When
        /// the base AddXRef returns -1 nothing is marked. An overwritten entry is marked as well.
        /// </summary>
        public int AddXRef(int ObjNumber, int GenNumber, int StreamObjNumber, int StreamObjIndex, Boolean RaiseExceptionIfExists = true, Boolean OverwriteIfExists = false)
        {
            TElPDFXRefs o = this;
            int result = o.AddXRef(ObjNumber, GenNumber, 0L, RaiseExceptionIfExists, OverwriteIfExists);
            if (result >= 0)
            {
                o[result].FEntryType = TPDFXrefEntryType.etObjStream;
                o[result].FStreamObj = StreamObjNumber;
                o[result].FStreamIndex = StreamObjIndex;
            }
            return result;
        }

        /// <summary>
        /// Removes the entry from the list only; it stays in the owner's FOwnedObjects.
        /// </summary>
        public void RemoveXRef(int Index)
        {
            FEntries.RemoveAt(Index);
        }

        /// <summary>
        /// Empties the list only; the entries stay registered with the owner from their
        /// constructors.
        /// </summary>
        public void Clear()
        {
            FEntries.Clear();
        }

        /// <summary>
        /// Uses the same upper-middle search as AddXRef. It returns the index of the entry that
        /// Compare reports as equal, or -1 when the table is empty or the search stops on a
        /// repeated position without a match.
        /// </summary>
        public int Find(int ObjNumber, int GenNumber)
        {
            TElPDFXRefs o = this;
            int lo, hi, pos;
            int result = -1;
            lo = 0;
            hi = o.Count - 1;
            int prevTryPos = -1;
            if (lo <= hi)
            {
                while (true)
                {
                    pos = lo + ((hi - lo + 1) >> 1);
                    if (prevTryPos == pos)
                    {
                        result = -1;
                        break;
                    }
                    int TmpInt = o.Compare(o[pos], ObjNumber, GenNumber);
                    if (TmpInt == 0)
                    {
                        result = pos;
                        break;
                    }
                    if (TmpInt > 0)
                    {
                        lo = (int)SBUtils.__Global.Min((long)(pos + 1), (long)hi);
                    }
                    else
                    {
                        hi = (int)SBUtils.__Global.Max(pos - 1, lo);
                    }

                    prevTryPos = pos;
                }
            }

            return result;
        }

        [System.Runtime.CompilerServices.IndexerName("XRefs")]
        public TElPDFXrefEntry this[int Index]
        {
            get
            {
                TElPDFXRefs o = this;
                return o.GetXRef(Index);
            }
        }

        public int Count
        {
            get
            {
                TElPDFXRefs o = this;
                return o.GetCount();
            }
        }

        /// <summary>
        /// Creates an entry registered with the owner and inserts it at Index without checking the
        /// order, so a direct caller must pass the position that keeps FEntries sorted for Find and
        /// AddXRef. It returns Index.
        /// </summary>
        public int dbs(int EntryObjN, int EntryGenN, long EntryOffset, int Index)
        {
            TElPDFXrefEntry Entry;
            Entry = new TElPDFXrefEntry(FOwner);
            Entry.ObjN = EntryObjN;
            Entry.GenN = EntryGenN;
            Entry.Ofs = EntryOffset;
            FEntries.Insert(Index, Entry);
            int result = Index;
            return result;
        }
    }

    public class EElPDFParseError : EElPDFError
    {
        /// <summary>
        /// The constructors forward to EElPDFError; catch code can tell parse failures apart by
        /// this type.
        /// </summary>
        public EElPDFParseError(int AErrorCode, String AMessage) : base(AErrorCode, AMessage)
        {
        }

        public EElPDFParseError(int AErrorCode, int ASupplErrorCode, String AMessage) : base(AErrorCode, ASupplErrorCode, AMessage)
        {
        }

        public EElPDFParseError(int AErrorCode, String AMessageFormat, int Param1, int Param2, int Param3, int Param4) : base(AErrorCode, AMessageFormat, Param1, Param2, Param3, Param4)
        {
        }
    }

    internal class TPDFEndA : TElPDFObject
    {
        /// <summary>
        /// Carries no data or behavior beyond TElPDFObject; only its type sets it apart.
        /// </summary>
        public TPDFEndA(TElPDFFile Owner) : base(Owner)
        {
        }
    }

    internal class TPDFEndD : TElPDFObject
    {
        /// <summary>
        /// Carries no data or behavior beyond TElPDFObject; only its type sets it apart.
        /// </summary>
        public TPDFEndD(TElPDFFile Owner) : base(Owner)
        {
        }
    }

    internal class TPDFEndObj : TElPDFObject
    {
        /// <summary>
        /// Carries no data or behavior beyond TElPDFObject; only its type sets it apart.
        /// </summary>
        public TPDFEndObj(TElPDFFile Owner) : base(Owner)
        {
        }
    }

    public class TElPDFXRef : TElPDFCpxObj
    {
        protected internal TElPDFDictionary fTrailer;
        protected internal Boolean FStreamUsed;
        protected internal TElPDFStream FStream;

        /// <summary>
        /// Besides storing the dictionary, makes this object its parent; a null value just clears
        /// the reference.
        /// </summary>
        protected internal void SetTrailer(TElPDFDictionary Value)
        {
            fTrailer = Value;
            if (Value != null)
                Value.FParent = this;
        }

        public TElPDFXRef(TElPDFFile Owner) : base(Owner)
        {
            fTrailer = null;
            FStream = null;
            FStreamUsed = false;
        }

        /// <summary>
        /// The trailer and stream references are only cleared here; nothing in this method destroys
        /// those objects.
        /// </summary>
        public override void Destroy()
        {
            fTrailer = null;
            FStream = null;
            base.Destroy();
        }

        public TElPDFDictionary Trailer
        {
            // Write-only property: assignment goes through SetTrailer so that the parent link is
            // set.
            set
            {
                TElPDFXRef o = this;
                o.SetTrailer(value);
            }
        }
    }

    internal partial class TElPDFRefSortedArray : TElPDFArray
    {
        /// <summary>
        /// A second list of the added references, searched by InternalFind; Add, Remove and Clear
        /// keep it alongside the base array contents.
        /// </summary>
        protected internal SBLists.ArrayList FSortedList;
        protected internal long FMaxValue;

        /// <summary>
        /// A null value is ignored and a value that is not a TElPDFRef throws EElPDFTypeError. A
        /// reference that is not found in FSortedList is skipped without error.
        /// </summary>
        protected internal void RemoveRef(TElPDFObject v)
        {
            TElPDFRefSortedArray o = this;
            if (v == null)
                return;
            if (!(v is TElPDFRef))
                throw new EElPDFTypeError(720905, "Invalid type {0} in Root object list", v.GetType().Name);
            TElPDFRef r = (TElPDFRef)v;
            int pos = o.InternalFind(r.ObjNumber, r.GenNumber);
            if (pos >= 0)
                FSortedList.RemoveAt(pos);
        }

        public TElPDFRefSortedArray(TElPDFFile Owner) : base(Owner)
        {
            FSortedList = new SBLists.ArrayList();
            FMaxValue = 0;
            fRender = false;
        }

        public override void Destroy()
        {
            object sortedListObj = FSortedList;
            SBUtils.__Global.FreeAndNil(ref sortedListObj);
            FSortedList = (SBLists.ArrayList)sortedListObj;
            base.Destroy();
        }

        public override TElPDFObject CreateCopy()
        {
            // Cloning is not supported for this type: every call throws.
            throw new EElPDFError(720897, "Failed to clone object");
        }

        public override void Add(TElPDFObject v)
        {
            TElPDFRefSortedArray o = this;
            // The lookup list is updated before the base array, so a rejected value never reaches
            // the base array.
            o.AddRef(v);
            base.Add(v);
        }

        public override void Remove(TElPDFObject v)
        {
            TElPDFRefSortedArray o = this;
            o.RemoveRef(v);
            base.Remove(v);
        }

        public override void Clear()
        {
            base.Clear();
            FSortedList.Clear();
        }

        /// <summary>
        /// Returns the reference with these numbers from FSortedList, or null when InternalFind
        /// reports no match.
        /// </summary>
        public TElPDFRef Find(int ObjNumber, int GenNumber)
        {
            TElPDFRefSortedArray o = this;
            int pos = o.InternalFind(ObjNumber, GenNumber);
            TElPDFRef result;
            if (pos >= 0)
            {
                result = FSortedList[pos] as TElPDFRef;
            }
            else
            {
                result = null;
            }

            return result;
        }
    }

    internal class TXrefSortByOfs : System.Collections.IComparer
    {
        internal int Compare(object X, object Y)
        {
            // Orders entries by Ofs through the difference of the two offsets, cast to int.
            int result = (int)(((TElPDFXrefEntry)X).Ofs - ((TElPDFXrefEntry)Y).Ofs);
            return result;
        }
        /// <summary>
        /// Explicit interface members forward to the internal Compare so that these classes can be
        /// passed wherever an IComparer is expected.
        /// </summary>
        int System.Collections.IComparer.Compare(object X, object Y)
        {
            return this.Compare(X, Y);
        }
    }

    internal class TXrefSortByGen : System.Collections.IComparer
    {
        /// <summary>
        /// Orders by generation first, then by object number: (object 5, generation 0) sorts before
        /// (object 2, generation 1).
        /// </summary>
        internal int Compare(object X, object Y)
        {
            TElPDFXrefEntry Xa = (TElPDFXrefEntry)X;
            TElPDFXrefEntry Xb = (TElPDFXrefEntry)Y;
            int result;
            if (Xa.GenN == Xb.GenN)
            {
                result = Xa.ObjN - Xb.ObjN;
            }
            else
            {
                result = Xa.GenN - Xb.GenN;
            }
            return result;
        }
        int System.Collections.IComparer.Compare(object X, object Y)
        {
            return this.Compare(X, Y);
        }
    }

    internal class TXrefSortByObj : System.Collections.IComparer
    {
        internal int Compare(object X, object Y)
        {
            // Compares object numbers only, so entries that differ only in generation compare as
            // equal.
            int result = ((TElPDFXrefEntry)X).ObjN - ((TElPDFXrefEntry)Y).ObjN;
            return result;
        }
        int System.Collections.IComparer.Compare(object X, object Y)
        {
            return this.Compare(X, Y);
        }
    }

    public class EElPDFTypeError : EElPDFError
    {
        public EElPDFTypeError(int AErrorCode, String AMessage) : base(AErrorCode, AMessage)
        {
        }

        /// <summary>
        /// Takes one string argument for the format; RemoveRef passes the offending object's type
        /// name through it.
        /// </summary>
        public EElPDFTypeError(int AErrorCode, String AMessageFormat, String Param1) : base(AErrorCode, AMessageFormat, Param1)
        {
        }
    }

}
