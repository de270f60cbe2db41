/*
 * Reads and writes line-based directory records such as vCards as a tree of TElDirInfo sections.
 * LoadFromStream reads UTF-8 lines, joins folded lines, splits each at its first colon and treats
 * BEGIN and END as section boundaries. Every other line becomes a TElDirInfoProperty with optional
 * ';'-separated attributes, filed by name in the current section's map under a
 * TElDirInfoPropertiesList. Save walks the tree back out as BEGIN, property lines, child sections
 * and END, filtered by the Include list. Subclasses such as TElVCard supply the header, footer and
 * version checks the loader calls, and each Destroy frees the objects its container holds.
 */
using System;

namespace SBVCard
{
    /// <summary>
    /// The loader raises this with code 2 for layout errors and code 1 when the VERSION property is
    /// missing, repeated or rejected.
    /// </summary>
    public class EElVCardCalError : SBBaseClasses.EZalreNoError
    {
        public EElVCardCalError(int AErrorCode, string AMessage) :
            base(AErrorCode, AMessage)
        {
        }
    }

    /// <summary>
    /// One parameter of a property, written as name=value, or as a bare name when Value is null.
    /// </summary>
    public class TElDirInfoAttribute : SBBaseClasses.TSBDisposableBase
    {
        protected string FName;
        protected string FValue;

        public TElDirInfoAttribute()
        {
            FName = SBStrUtils.__Global.EmptyString;
            FValue = SBStrUtils.__Global.EmptyString;
        }

        public override void Destroy()
        {
            SBUtils.__Global.ReleaseString(ref FName);
            SBUtils.__Global.ReleaseString(ref FValue);
            base.Destroy();
        }

        public string Name
        {
            get
            {
                return FName;
            }
            set
            {
                FName = value;
            }
        }

        public string Value
        {
            get
            {
                return FValue;
            }
            set
            {
                FValue = value;
            }
        }
    }

    /// <summary>
    /// One content line: a name, its attributes in input order, and the text after the first colon.
    /// </summary>
    public class TElDirInfoProperty : SBBaseClasses.TSBDisposableBase
    {
        protected string FName;
        protected SBLists.ArrayList FAttrs;
        protected string FValue;

        /// <summary>
        /// Rebuilds the part before the colon: the name followed by ';name=value' for each
        /// attribute, or ';name' when the attribute's value is null. Example: name TEL with
        /// attributes TYPE=work and PREF (null value) gives 'TEL;TYPE=work;PREF'.
        /// </summary>
        protected string GetFullName()
        {
            TElDirInfoAttribute Attr;
            int i;

            string result = FName;
            for (i = 0; i <= FAttrs.Count - 1; i++)
            {
                Attr = FAttrs[i] as TElDirInfoAttribute;
                result = result + ";" + Attr.Name + (Attr.Value == null ? "" : "=" + Attr.Value);
            }
            return result;
        }

        public TElDirInfoProperty()
        {
            FName = SBStrUtils.__Global.EmptyString;
            FValue = SBStrUtils.__Global.EmptyString;
            FAttrs = new SBLists.ArrayList();
        }

        /// <summary>
        /// The property frees each of its attributes before releasing the list that holds them.
        /// </summary>
        public override void Destroy()
        {
            int i;
            for (i = 0; i <= FAttrs.Count - 1; i++)
                (FAttrs[i] as TElDirInfoAttribute).Free();
            SBUtils.__Global.ReleaseString(ref FName);
            SBUtils.__Global.ReleaseString(ref FValue);
            object tmpObject0 = FAttrs;
            SBUtils.__Global.FreeAndNil(ref tmpObject0);            
            FAttrs = (SBLists.ArrayList)tmpObject0;
            base.Destroy();
        }

        public void AddAttribute(TElDirInfoAttribute Attr)
        {
            // Destroy frees every attribute added here, so callers must not free it themselves.
            FAttrs.Add(Attr);
        }

        /// <summary>
        /// Returns the first attribute whose name matches, or null when none does; later duplicates
        /// are never reached.
        /// </summary>
        public TElDirInfoAttribute AttributeByName(string Name)
        {
            int i;

            TElDirInfoAttribute result = null;
            for (i = 0; i <= FAttrs.Count - 1; i++)
            {
                if (SBStrUtils.__Global.StringEquals((FAttrs[i] as TElDirInfoAttribute).Name, Name))
                {
                    result = FAttrs[i] as TElDirInfoAttribute;
                    return result;
                }
            }
            return result;
        }

        public string Name
        {
            get
            {
                return FName;
            }
            set
            {
                FName = value;
            }
        }

        public string Value
        {
            get
            {
                return FValue;
            }
            set
            {
                FValue = value;
            }
        }

        public string FullName
        {
            get
            {
                TElDirInfoProperty _this = this;
                return _this.GetFullName();
            }
        }
    }

    /// <summary>
    /// Holds every property that shares one name within a section, in the order added; the
    /// section's map stores one such list per name.
    /// </summary>
    public class TElDirInfoPropertiesList : SBBaseClasses.TSBDisposableBase
    {
        protected SBLists.ArrayList FList;

        protected TElDirInfoProperty GetSubProperty(int Index)
        {
            TElDirInfoProperty result;

            // Out-of-range indexes give null instead of throwing.
            if (Index >= 0 && Index < FList.Count)
                result = (FList[Index]) as TElDirInfoProperty;
            else
                result = null;
            return result;
        }

        protected int GetSubPropertyCount()
        {
            int result = FList.Count;
            return result;
        }

        protected bool GetIsSingle()
        {
            bool result = FList.Count == 1;
            return result;
        }

        /// <summary>
        /// Null when the list has zero or several entries, so callers must check IsSingle or test
        /// for null before using the result.
        /// </summary>
        protected TElDirInfoProperty GetSingleProperty()
        {
            TElDirInfoProperty result;

            if (FList.Count == 1)
                result = FList[0] as TElDirInfoProperty;
            else
                result = null;
            return result;
        }

        public TElDirInfoPropertiesList() :
            base()
        {
            FList = new SBLists.ArrayList();
        }

        /// <summary>
        /// Frees each property it holds, which in turn frees their attributes.
        /// </summary>
        public override void Destroy()
        {
            int i;
            for (i = 0; i <= FList.Count - 1; i++)
                (FList[i] as TElDirInfoProperty).Free();
            object tmpObject0 = FList;
            SBUtils.__Global.FreeAndNil(ref tmpObject0);
            FList = (SBLists.ArrayList)tmpObject0;
            base.Destroy();
        }

        public void Add(TElDirInfoProperty Prop)
        {
            FList.Add(Prop);
        }

        [System.Runtime.CompilerServices.IndexerName("SubProperties")]
        public TElDirInfoProperty this[int Index]
        {
            get
            {
                TElDirInfoPropertiesList _this = this;
                return _this.GetSubProperty(Index);
            }
        }

        public int SubPropertyCount
        {
            get
            {
                TElDirInfoPropertiesList _this = this;
                return _this.GetSubPropertyCount();
            }
        }
        
        public bool IsSingle
        {
            get
            {
                TElDirInfoPropertiesList _this = this;
                return _this.GetIsSingle();
            }
        }

        public TElDirInfoProperty SingleProperty
        {
            get
            {
                TElDirInfoPropertiesList _this = this;
                return _this.GetSingleProperty();
            }
        }
    }

    /// <summary>
    /// A section between BEGIN and END. FChildren holds nested sections, FMap maps property names
    /// to their TElDirInfoPropertiesList, FInclude filters what Save writes, and FGenerateUID (true
    /// by default) makes Save add a UID when none is set.
    /// </summary>
    public class TElDirInfo : SBBaseClasses.TSBDisposableBase
    {
        protected TElDirInfo FParent;
        protected SBLists.ArrayList FChildren;
        protected SBDictionary.TElDictionary FMap;
        protected string FName;
        protected SBStringList.TElStringList FInclude;
        protected bool FGenerateUID;

        /// <summary>
        /// Splits at the first colon only, so values keep any further colons: 'NOTE:a:b' gives
        /// ['NOTE','a:b']. A line with no colon, or with the colon at index 0, gives an empty
        /// array, which the loader rejects.
        /// </summary>
        protected string[] Split(string S)
        {
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable)
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVCommon", "SBVCard", 
                    "TElDirInfo", "Split", "S: " + S);
            int p = SBStrUtils.__Global.StringIndexOf(S, ':');

            string[] result = null;
            if (p > 0)
            {
                SBUtils.__Global.SetLength(ref result, 2);
                result[0] = SBStrUtils.__Global.StringSubstring(S, 0, p-0);
                result[1] = SBStrUtils.__Global.StringSubstring(S, p+1);
            }
            else
                SBUtils.__Global.SetLength(ref result, 0);

            return result;
        }

        protected void Save(TElDirInfo Di, SBStringList.TElStringList SL)
        {
            TElDirInfo _this = this;

            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable)
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVCommon", "SBVCard", 
                    "TElDirInfo", "Save", "Di Name: " + Di.Name);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVCommon", "SBVCard", 
                    "TElDirInfo", "Save", "Di FullPath: " + Di.FullPath);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVCommon", "SBVCard", 
                    "TElDirInfo", "Save", "Di FullPathEx: " + Di.FullPathEx);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVCommon", "SBVCard", 
                    "TElDirInfo", "Save", "Di PropertyCount: " + SBStrUtils.__Global.IntToStr(Di.PropertyCount));
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVCommon", "SBVCard", 
                    "TElDirInfo", "Save", "Di SectionCount: " + SBStrUtils.__Global.IntToStr(Di.SectionCount));
            }

            // The UID is read and set on this object rather than on Di, so recursive calls for
            // child sections check the root again. GetPropertyValue also returns empty when
            // several UID entries exist; in that case SetPropertyValue replaces them all with one
            // new GUID.
            if (FGenerateUID && SBStrUtils.__Global.StringEquals(_this.GetPropertyValue("UID"), SBStrUtils.__Global.EmptyString))
                    _this.SetPropertyValue("UID", SBUtils.__Global.GenerateGUID());

            SL.Add("BEGIN:" + Di.Name);
            TElDirInfoPropertiesList PropList;
            TElDirInfoProperty Prop;
            string[] Props = Di.GetPropertyNames();
            // PropsEx lines up with Props index by index because both walk the FMap keys in the
            // same order, so both calls must see the same map.
            string[] PropsEx = Di.GetPropertyNamesEx();
            int i, j;
            string Path = Di.FullPath;
            // PathEx is the prefix that property entries for this section carry in Include, e.g.
            // 'P:/VCARD/' for a root named VCARD.
            string PathEx = "P:" + Di.FullPathEx+"/";
            // cont is true when the section's 'C:' path is listed in Include and AnyStartsWith
            // finds no Include entry for this section's property prefix; in that case every
            // property of the section is written.
            bool cont = (FInclude.IndexOf(Path) >= 0 && !AnyStartsWith(PathEx, FInclude));
            if (Props != null)
            {
                // With an empty Include list every property is saved. Otherwise a property is
                // saved when its 'P:' path is listed, or when cont allows the whole section.
                for (i = 0; i < Props.Length; i++)
                    if (FInclude.Count == 0 || FInclude.IndexOf(PropsEx[i]) >= 0 || cont)
                    {
                        // calculating required properties
                        PropList = Di[Props[i]];
                        // saving property
                        for (j = 0; j <= PropList.SubPropertyCount - 1; j++)
                        {
                            Prop = PropList[j];
                            // Each entry becomes one line with no folding, so long values are
                            // written on a single line.
                            SL.Add(Prop.FullName + ":" + Prop.Value);
                        }
                    }
            }
            // saving subdirs
            for (i = 0; i <= Di.SectionCount - 1; i++)
            {
                Path = Di.get_Sections(i).FullPath;
                // A child section is written only when Include is empty or lists its 'C:' path; a
                // skipped child also drops its own children.
                if (FInclude.Count == 0 || FInclude.IndexOf(Path) >= 0)
                    _this.Save(Di.get_Sections(i), SL);
            }
            SL.Add("END:" + Di.Name);
        }

        /// <summary>
        /// Returns true at the first entry of SL for which StringStartsWith(SL[i], S) holds, and
        /// false for an empty list.
        /// </summary>
        static bool AnyStartsWith(string S, SBStringList.TElStringList SL)
        {
            bool result = false;
            for (int i = 0; i <= SL.Count - 1; i++)
            {
                if (SBStrUtils.__Global.StringStartsWith(SL[i], S))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
	
        /// <summary>
        /// The 'C:' prefix marks section paths in Include; for a root VCARD with a child X, the
        /// child's path is 'C:/VCARD/X'.
        /// </summary>
        protected string GetFullPath()
        {
            TElDirInfo _this=this;
            string result = "C:"+_this.GetFullPathEx();
            return result;
        }

        /// <summary>
        /// Walks up through Parent, prefixing '/' and each non-empty name, so unnamed sections add
        /// no empty segment; a root named VCARD gives '/VCARD'.
        /// </summary>
        protected string GetFullPathEx()
        {
            TElDirInfo Curr;
            Curr = this;
  
            string result = SBStrUtils.__Global.EmptyString;
            while (Curr != null)
            {
                string tmpStr0 = Curr.Name;
                int tmpStrLen0;
                if (tmpStr0 != null)
                    tmpStrLen0 = tmpStr0.Length;
                else
                    tmpStrLen0 = 0;
                if (tmpStrLen0 > 0)
                    result = "/" + Curr.Name + result;
                Curr = Curr.Parent;
            }
            return result;
        }

        /// <summary>
        /// Builds the 'P:' entries that Include uses for properties: a property N in root VCARD
        /// gives 'P:/VCARD/N'.
        /// </summary>
        protected string[] GetPropertyNamesEx()
        {
            TElDirInfo _this=this;
            string[] result = null;
            string Path;
            int i;

            SBUtils.__Global.SetLength(ref result, FMap.Count);
            Path = _this.GetFullPathEx();
            for (i = 0; i <= FMap.Count - 1; i++)
                result[i] = "P:" + Path + "/" + FMap.get_StringKeys(i);
            SBUtils.__Global.ReleaseString(ref Path);
            return result;
        }

        /// <summary>
        /// The base versions reject everything, so loading into a plain TElDirInfo always fails
        /// with a format error; subclasses override these two checks to accept their own header,
        /// footer and versions.
        /// </summary>
        protected virtual bool DoCheckHeaderAndFooter(string Header, string Footer)
        {
            bool result = false;
            return result;
        }
        
        protected virtual bool DoCheckVersion(string Version)
        {
            bool result = false;
            return result;
        }
        
        /// <summary>
        /// Callers in this class treat null as meaning there is no property of that name.
        /// </summary>
        protected TElDirInfoPropertiesList GetProperty(string Index)
        {
            TElDirInfoPropertiesList result = FMap.GetItem(Index) as TElDirInfoPropertiesList;
            return result;
        }

        protected int GetPropertyCount()
        {
            int result = FMap.Count;
            return result;
        }

        protected TElDirInfo GetSection(int Index)
        {
            TElDirInfo result;

            if (Index >= 0 && Index < FChildren.Count)
                result = FChildren[Index] as TElDirInfo;
            else
                result = null;
            return result;
        }
        
        protected int GetSectionCount()
        {
            int result = FChildren.Count;
            return result;
        }

        public TElDirInfo() :
            base()
        {
            FChildren = new SBLists.ArrayList();
            FMap = new SBDictionary.TElDictionary();
            FInclude = new SBStringList.TElStringList();
            FName = SBStrUtils.__Global.EmptyString;
            FParent = null;
            FGenerateUID = true;
        }

        /// <summary>
        /// Frees the child sections first, then the include list, the child list and the property
        /// map.
        /// </summary>
        public override void Destroy()
        {
            int i;
            for (i = 0; i <= FChildren.Count - 1; i++)
                (FChildren[i] as TElDirInfo).Free();
            object tmpObject0 = FInclude;
            SBUtils.__Global.FreeAndNil(ref tmpObject0);
            FInclude = (SBStringList.TElStringList)tmpObject0;
            tmpObject0 = FChildren;
            SBUtils.__Global.FreeAndNil(ref tmpObject0);
            FChildren = (SBLists.ArrayList)tmpObject0;
            tmpObject0 = FMap;
            SBUtils.__Global.FreeAndNil(ref tmpObject0);
            FMap = (SBDictionary.TElDictionary)tmpObject0;
            base.Destroy();
        }

        /// <summary>
        /// Encodes the text as UTF-8 into a memory stream and rewinds it so LoadFromStream parses
        /// from the start; the stream is freed even when parsing throws.
        /// </summary>
        public void LoadFromString(string S)
        {
            TElDirInfo _this = this;
            System.IO.MemoryStream MS = new System.IO.MemoryStream();
            try
            {
                byte[] BA = SBStrUtils.__Global.StrToUTF8(S);
                MS.Write(BA, 0, BA == null ? 0 : BA.Length);
                MS.Position = 0;
                SBUtils.__Global.ReleaseArray(ref BA);
                _this.LoadFromStream(MS);
            }
            finally
            {
                object tmpObject0 = MS;
                SBUtils.__Global.FreeAndNil(ref tmpObject0);
                MS = (System.IO.MemoryStream)tmpObject0;
            }
        }

        /// <summary>
        /// Serializes through SaveToStream into memory, reads the whole buffer back and decodes it
        /// as UTF-8; ToString does the same.
        /// </summary>
        public string SaveToString()
        {
            TElDirInfo _this = this;
            System.IO.MemoryStream MS;
            byte[] BA = null;
            MS = new System.IO.MemoryStream();
            try
            {
                _this.SaveToStream(MS);
                MS.Position = 0;
                SBUtils.__Global.SetLength(ref BA, (int)MS.Length);
                MS.Read(BA, 0, BA == null ? 0 : BA.Length);
                return SBStrUtils.__Global.UTF8ToStr(BA);
            }
            finally
            {
                object tmpObject0 = MS;
                SBUtils.__Global.FreeAndNil(ref tmpObject0);
                MS = (System.IO.MemoryStream)tmpObject0;
            }
        }

        /// <summary>
        /// Parses the input into this object, which becomes the root section. Lines are unfolded,
        /// split at the first colon and dispatched as BEGIN, END or a property. Any bad line raises
        /// EElVCardCalError code 2, and a missing, repeated or rejected VERSION on the root raises
        /// code 1. Existing content is not cleared first, and properties added before an exception
        /// stay in the tree.
        /// </summary>
        public void LoadFromStream(System.IO.Stream Stream)
        {
            TElDirInfo _this=this;

            SBStringList.TElStringList Lines;
            string CurrStr;
            string[] Arr, Arr1, Arr2;
            TElDirInfoProperty Prop;
            TElDirInfoAttribute Attr;
            TElDirInfoPropertiesList PL;
            int i, j;
            TElDirInfo Parent = null, Cur = null;
            bool Root = true;
            Lines = new SBStringList.TElStringList();
            try
            {
                Lines.LoadFromStream(Stream, System.Text.Encoding.UTF8);

                // The header and footer are checked on the raw first and last lines, before
                // unfolding, and at least two lines are required.
                if (!(Lines.Count >= 2 && DoCheckHeaderAndFooter(Lines[0], Lines[Lines.Count - 1])))
                    throw new EElVCardCalError(2, "Wrong vCard format");

                i = 0;
                while (i <= Lines.Count - 1)
                {
                    CurrStr = Lines[i];
                    i++;
                    // Unfolding: a line that starts with a space or tab continues the previous
                    // line, and the leading space or tab is dropped.
                    while (i <= Lines.Count - 1 && Lines[i] != null && (Lines[i].Length > 0) && (Lines[i][0] == ' ' || Lines[i][0] == '\t'))
                    {
                        CurrStr += SBStrUtils.__Global.StringSubstring(Lines[i], 1);
                        i++;
                    }
                    Arr = _this.Split(CurrStr);
                    // Every logical line, including BEGIN and END, must have the 'name:value'
                    // form.
                    if (Arr == null || (int)Arr.Length != 2)
                        throw new EElVCardCalError(2, "Wrong vCard format");

                    if (SBStrUtils.__Global.StringEquals(Arr[0], "BEGIN"))
                    {
                        // The first BEGIN names this object and makes it current. Each later BEGIN
                        // creates a new section, adds it as a child of this object and makes it
                        // current.
                        if (Root)
                        {
                            _this.Parent = null;
                            _this.Name = Arr[1];
                            Root = false;
                            Cur = _this;
                            Parent = null;
                        }
                        else
                        {
                            Parent = _this;
                            Cur = new TElDirInfo();
                            Cur.Parent = _this;
                            Cur.Name = Arr[1];
                            Parent.FChildren.Add(Cur);
                        }
                    }
                    else if (SBStrUtils.__Global.StringEquals(Arr[0], "END"))
                    {
                        // END steps back to Parent: after a child's END, Cur is this object again;
                        // after the root's END, Cur becomes null.
                        Cur = Parent;
                        if (Cur != null)
                            Parent = Cur.Parent;
                    }
                    else
                    {
                        Prop = new TElDirInfoProperty();
                        try
                        {
                            Prop.Value = Arr[1];
                            // The index must be greater than 0, so a leading ';' is not treated as
                            // an attribute separator and the whole text becomes the name.
                            if (SBStrUtils.__Global.StringIndexOf(Arr[0], ';') > 0)
                            {
                                // Attribute pieces contain at most one '='; a bare piece is kept
                                // as a name with no value. Values that contain '=' are rejected
                                // as a format error.
                                Arr1 = SBStrUtils.__Global.StringSplit(Arr[0], ';');
                                Prop.Name = Arr1[0];
                                for (j = 1; j <= (Arr1 != null ? Arr1.Length : 0) - 1; j++)
                                {
                                    Arr2 = SBStrUtils.__Global.StringSplit(Arr1[j], '=');
                                    if (Arr2 == null || (int)Arr2.Length < 1 || (int)Arr2.Length > 2)
                                        throw new EElVCardCalError(2, "Wrong vCard format");

                                    Attr = new TElDirInfoAttribute();
                                    Attr.Name = Arr2[0];
                                    Attr.Value = (int)Arr2.Length == 2 ? Arr2[1] : null;
                                    Prop.AddAttribute(Attr);
                                }
                            }
                            else
                                Prop.Name = Arr[0];
                            // Properties with the same name collect in one list, so repeated lines
                            // such as several TEL entries stay in input order under one key.
                            PL = Cur.FMap.GetItem(Prop.Name) as TElDirInfoPropertiesList;
                            if (PL != null)
                                PL.Add(Prop);
                            else
                            {
                                PL = new TElDirInfoPropertiesList();
                                PL.Add(Prop);
                                Cur.FMap.Add(Prop.Name, PL);
                            }
                        }
                        catch
                        {
                            // Only the property built for this line is freed before rethrowing;
                            // the partly loaded tree is left as it is.
                            object tmpObject0 = Prop;
                            SBUtils.__Global.FreeAndNil(ref tmpObject0);
                            Prop = (TElDirInfoProperty)tmpObject0;
                            throw;
                        }
                    }
                }
                // VERSION is checked only on the root section, after the whole input has been
                // read.
                PL = _this["VERSION"];
                if (PL == null)
                    throw new EElVCardCalError(1, "Wrong vCard version");

                if (!(PL.SubPropertyCount == 1 && DoCheckVersion(PL[0].Value)))
                    throw new EElVCardCalError(1, "Wrong vCard version");
             }
            finally
            {
                object tmpObject1 = Lines;
                SBUtils.__Global.FreeAndNil(ref tmpObject1);
                Lines = (SBStringList.TElStringList)tmpObject1;
            }
        }

        /// <summary>
        /// Writes the whole tree, starting at this object, through Save, then emits the lines as
        /// UTF-8.
        /// </summary>
        public void SaveToStream(System.IO.Stream Stream)
        {
            TElDirInfo _this = this;
            SBStringList.TElStringList Lines;
            Lines = new SBStringList.TElStringList();
            try
            {
                _this.Save(this, Lines);
                Lines.SaveToStream(Stream, System.Text.Encoding.UTF8);
            }
            finally
            {
                object tmpObject0 = Lines;
                SBUtils.__Global.FreeAndNil(ref tmpObject0);
                Lines = (SBStringList.TElStringList)tmpObject0;
            }
        }

        public override string ToString()
        {
            TElDirInfo _this = this;
            System.IO.MemoryStream MS;
            byte[] BA = null;
            MS = new System.IO.MemoryStream();
            try
            {
                _this.SaveToStream(MS);
                MS.Position = 0;
                SBUtils.__Global.SetLength(ref BA, (int)MS.Length);
                MS.Read(BA, 0, BA == null ? 0 : BA.Length);
                return SBStrUtils.__Global.UTF8ToStr(BA);
            }
            finally
            {
                object tmpObject0 = MS;
                SBUtils.__Global.FreeAndNil(ref tmpObject0);
                MS = (System.IO.MemoryStream)tmpObject0;
            }
        }

        /// <summary>
        /// Appends to the existing list for the name, or creates and registers a new list; the
        /// section keeps the property for later saving.
        /// </summary>
        public void AddProperty(TElDirInfoProperty Prop)
        {
            TElDirInfoPropertiesList PL = FMap.GetItem(Prop.Name) as TElDirInfoPropertiesList;
            if (PL != null)
                PL.Add(Prop);
            else
            {
                PL = new TElDirInfoPropertiesList();
                PL.Add(Prop);
                FMap.Add(Prop.Name, PL);
            }
        }

        /// <summary>
        /// Drops the whole list for that name, so every entry with that name goes at once.
        /// </summary>
        public void RemoveProperty(string Name)
        {
            FMap.Remove(Name);
        }

        /// <summary>
        /// Replaces all entries that share Prop's name with Prop alone.
        /// </summary>
        public void RemoveAndAddProperty(TElDirInfoProperty Prop)
        {
            TElDirInfo _this = this;
            _this.RemoveProperty(Prop.Name);
            _this.AddProperty(Prop);
        }

        /// <summary>
        /// Names come back in FMap's key order, one per distinct name however many entries share
        /// it.
        /// </summary>
        public string[] GetPropertyNames()
        {
            int i;
            string[] result = null;

            SBUtils.__Global.SetLength(ref result, FMap.Count);
            for (i = 0; i <= FMap.Count - 1; i++)
                result[i] = FMap.get_StringKeys(i);
            return result;
        }

        /// <summary>
        /// Searches only direct children and returns the first match, or null.
        /// </summary>
        public TElDirInfo SectionByName(string Name)
        {
            int i;
            TElDirInfo result = null;
            for (i = 0; i <= FChildren.Count - 1; i++)
            {
                if (SBStrUtils.__Global.StringEquals((FChildren[i] as TElDirInfo).Name, Name))
                {
                    result = FChildren[i] as TElDirInfo;
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the value only when exactly one entry has the name; none or several give an
        /// empty string, so a missing property cannot be told apart from an empty one.
        /// </summary>
        public string GetPropertyValue(string Name)
        {
            TElDirInfo _this = this;
            TElDirInfoPropertiesList PL = _this[Name];
            string result;

            if (PL != null && PL.IsSingle)
                result = PL.SingleProperty.Value;
            else
                result = SBStrUtils.__Global.EmptyString;
            return result;
        }

        /// <summary>
        /// The new property has no attributes and replaces every existing entry of that name.
        /// </summary>
        public void SetPropertyValue(string Name, string Value)
        {
            TElDirInfo _this = this;
            TElDirInfoProperty Prop = new TElDirInfoProperty();
            Prop.Name = Name;
            Prop.Value = Value;
            _this.RemoveAndAddProperty(Prop);
        }

        //Props
        public TElDirInfo Parent
        {
            get
            {
                return FParent;
            }
            set
            {
                FParent = value;
            }
        }

        public string Name
        {
            get
            {
                return FName;
            }
            set
            {
                FName = value;
            }
        }

        /// <summary>
        /// Entries are 'C:' section paths and 'P:' property paths as built by GetFullPath and
        /// GetPropertyNamesEx; an empty list saves everything.
        /// </summary>
        public SBStringList.TElStringList Include
        {
            get
            {
                return FInclude;
            }
        }

        public string FullPath
        {
            get
            {
                TElDirInfo _this = this;
                return _this.GetFullPath();
            }
        }
        
        
        public string FullPathEx
        {
            get
            {
                TElDirInfo _this = this;
                return _this.GetFullPathEx();
            }
        }

        /// <summary>
        /// Index is the property name, and the result holds every entry with that name; the loader
        /// relies on null meaning the name is absent.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("Properties")]
        public TElDirInfoPropertiesList this[string Index]
        {
            get
            {
                TElDirInfo _this = this;
                return _this.GetProperty(Index);
            }
        }
        
        public int PropertyCount
        {
            get
            {
                TElDirInfo _this = this;
                return _this.GetPropertyCount();
            }
        }

        /// <summary>
        /// Method form of an indexed Sections property; out-of-range indexes return null.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public TElDirInfo get_Sections(int Index)
        {
            TElDirInfo _this = this;
            return _this.GetSection(Index);
        }

        public int SectionCount
        {
            get
            {
                TElDirInfo _this = this;
                return _this.GetSectionCount();
            }
        }
    }

    /// <summary>
    /// vCard form of TElDirInfo: the root is named VCARD, so a new card saves as BEGIN:VCARD ...
    /// END:VCARD. Loading accepts only that header and footer and a VERSION of 2.1, 3.0 or 4.0.
    /// </summary>
    public class TElVCard : TElDirInfo
    {
        protected override bool DoCheckHeaderAndFooter(string Header, string Footer)
        {
            // Logging runs only when a dumper is installed and its level is not disabled.
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable)
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVCommon", "SBVCard", 
                    "TElVCard", "DoCheckHeaderAndFooter", "Header: " + Header);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVCommon", "SBVCard", 
                    "TElVCard", "DoCheckHeaderAndFooter", "Footer: " + Footer);
            }
            bool result = SBStrUtils.__Global.StringEquals(Header, "BEGIN:VCARD") &&
                SBStrUtils.__Global.StringEquals(Footer, "END:VCARD");
            return result;
        }

        /// <summary>
        /// Receives the value of the single VERSION property on the root; any other value makes the
        /// loader raise code 1.
        /// </summary>
        protected override bool DoCheckVersion(string Version)
        {
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable)
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVCommon", "SBVCard", 
                    "TElVCard", "DoCheckVersion", "Version: " + Version);
            }
            bool result = (SBStrUtils.__Global.StringEquals(Version, "2.1") || 
                SBStrUtils.__Global.StringEquals(Version, "3.0") || 
                SBStrUtils.__Global.StringEquals(Version, "4.0"));
            return result;
        }

        public TElVCard() :
            base()
        {
            FName = "VCARD";
        }

        public override void Destroy()
        {
            base.Destroy();
        }
    }
}
