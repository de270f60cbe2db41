/*
 * Provides the base machinery for table-driven charsets and the registry that lists them. Each
 * charset class has a MetaClass singleton, and RegisterCharset collects these singletons.
 * RegisterCharsetLibrary creates an instance of each class with InitOnCreate(2) to read its names,
 * while CreateCharset builds a working instance with InitOnCreate(0). A TPlTableCharset built that
 * way loads its conversion table once per resource ID into the shared ConversionTablesHashTable,
 * under monitors, so later instances with the same ID reuse it. ConvertFromUCS then writes the
 * bytes for a code point into the buffer given to SetBuffer, adding fShift to each byte.
 */
using System;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Resources;

using System.Collections;
using System.IO;
using SBConstants;
using System.Threading;
using SBLists;
using SBCharsetUtils;
using SBUtils;
using SBStrUtils;
using SBStringList;
using SBBaseClasses;

namespace SBChSConvBase
{
    public partial class TPlTableCharset : TPlCharset
    {
        /// <summary>
        /// Table read by CanConvert and ConvertFromUCS; InitOnCreate sets it for sources 0, 1 and 3
        /// and leaves it null for any other source.
        /// </summary>
        private TPlConversionTable fTable;

        /// <summary>
        /// As written this returns true, so GetConversionTable always goes to the resource loader.
        /// </summary>
        protected internal static bool TableAllowSerializationData(TPlCharset.MetaClass Self)
        {
            bool result = true;
            return result;
        }
        /// <summary>
        /// Compares the counts and MaxDirectMapped, and compares Pages and ToSingleByte with ==;
        /// InitOnCreate uses it to recognise a result equal to cNilConvTable.
        /// </summary>
        protected internal static bool TablesAreEqual(TPlTableCharset.MetaClass Self, TPlConversionTable Tab1, TPlConversionTable Tab2)
        {
            bool result = (Tab1.MaxDirectMapped == Tab2.MaxDirectMapped) && (Tab1.PagesCount == Tab2.PagesCount) && (Tab1.Pages == Tab2.Pages) && (Tab1.BackItemsCount == Tab2.BackItemsCount) && (Tab1.ToSingleByte == Tab2.ToSingleByte);
            return result;
        }

        /// <summary>
        /// Returns the table for GetResID and loads it at most once per ID: a lookup without a
        /// lock, then the same lookup again under a lock on the shared list, so two threads that
        /// both miss do not both load and add the table.
        /// </summary>
        protected TPlConversionTable GetConversionTableFromResource()
        {
            Assembly ass;
            ResourceManager res;
            System.IO.Stream resStream;
            object fConvTab_test;
            int i;
            string convID;
            TPlConversionTable cResult;
            var result = default(TPlConversionTable);
            cResult = result;
            // Makes sure the shared list exists before IndexOf is called on it.
            TPlTableCharset.MetaClass.Instance.GetConversionTablesHashTable();
            // The ID is both the cache key and the resource name, so each pair of charset name and
            // class string gets its own table.
            convID = GetResID();
            i = __Global.ConversionTablesHashTable.IndexOf(convID);
            if (i >= 0)
                fConvTab_test = (TPlConversionTable)__Global.ConversionTablesHashTable.get_Objects(i);
            else
                fConvTab_test = null;
            if (fConvTab_test == null)
            {
                // Second check under the lock, because another thread may have added the table
                // between the first lookup and here.
                Monitor.Enter(__Global.ConversionTablesHashTable);
                try
                {
                    i = __Global.ConversionTablesHashTable.IndexOf(convID);
                    if (i >= 0)
                        fConvTab_test = (TPlConversionTable)__Global.ConversionTablesHashTable.get_Objects(i);
                    else
                        fConvTab_test = null;
                    if (fConvTab_test == null)
                    {
                        ass = typeof(TPlTableCharset).GetTypeInfo().Assembly;


                        res = new ResourceManager("MivaZo.ZalreNo.Unicode", ass);
                        try
                        {
                            // A missing entry yields null here and is handled below; an exception
                            // from the resource manager goes to DefaultExceptionHandler, which
                            // decides whether it is rethrown unchanged or wrapped with the charset
                            // ID.
                            resStream = res.GetObject(convID) as System.IO.Stream;
                        }
                        catch (Exception E)
                        {
                            if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                            {
                                throw;
                            }
                            throw new EZalreNoError(145410, "Charset ID: \"" + convID + "\" not defined in resource", E);
                        }
                        if (resStream == null)
                        {
                            throw new EZalreNoError(145410, "Charset ID: \"" + convID + "\" not defined in resource");
                        }
                        resStream.Position = 0;

                        // An empty stream yields cNilConvTable, which is returned without being
                        // added to the list, so the resource is read again on the next call; the
                        // finally block still releases the lock on this early return.
                        if (resStream.Length == 0)
                        {
                            cResult = __Global.cNilConvTable;
                            return cResult;
                        }
                        // Parsing goes through the metaclass so a subclass metaclass can override
                        // it; the table is added to the list only after it is built, while the
                        // lock is still held.
                        cResult = TPlTableCharset.MetaClass.Instance.MakeConversionTableFromStream(resStream);
                        __Global.ConversionTablesHashTable.AddObject(convID, cResult);
                    }
                    else
                    {
                        cResult = (TPlConversionTable)fConvTab_test;
                    }
                }
                finally
                {
                    Monitor.Exit(__Global.ConversionTablesHashTable);
                }
            }
            else
            {
                cResult = (TPlConversionTable)fConvTab_test;
            }
            return cResult;
        }

        /// <summary>
        /// Lookup-only variant used for InitOnCreate source 3: it never loads, and it returns
        /// cNilConvTable when the list has not been created yet or has no entry for this ID.
        /// </summary>
        protected TPlConversionTable GetConversionTableFromCache()
        {
            int i;
            string convID;
            TPlConversionTable cResult;
            if (__Global.ConversionTablesHashTable == null)
            {
                cResult = __Global.cNilConvTable;
                return cResult;
            }
            convID = GetResID();
            i = __Global.ConversionTablesHashTable.IndexOf(convID);
            if (i >= 0)
                cResult = (TPlConversionTable)__Global.ConversionTablesHashTable.get_Objects(i);
            else
                cResult = __Global.cNilConvTable;
            return cResult;
        }

        //
        // Protected methods
        //

        protected internal virtual byte[] GetAdditionalFromUCS()
        {
            // Base tables have no extra Unicode mappings, so this returns an empty array; TPlASCII
            // overrides it.
            var result = default(byte[]);
            SBUtils.__Global.SetLength(ref result, 0);
            return result;
        }

        protected internal virtual TPlConversionTable GetConversionTable()
        {
            TPlConversionTable result;
            // Asks the TPlTableCharset metaclass singleton, not the metaclass of the actual
            // subclass.
            if (TPlTableCharset.MetaClass.Instance.AllowSerializationData())
                result = GetConversionTableFromResource();
            else
                result = __Global.cNilConvTable;
            return result;
        }

        //
        // Public methods
        //

        public override void InitOnCreate(int Source)
        {
            // Source 0 comes from CreateCharset and source 2 from RegisterCharsetLibrary, which
            // only reads names, so source 2 skips loading; source 1 loads like source 0, and
            // source 3 takes only a table that is already cached.
            base.InitOnCreate(Source);
            if (Source == 0 || Source == 1)
            {
                fTable = GetConversionTable();
                if (TPlTableCharset.MetaClass.Instance.IsEqualConversionTables(fTable, __Global.cNilConvTable))
                {
                    return;
                }
                // A table read with pages but no back items is passed to GenerateBackTable before
                // use; a nil table has already returned above and is left as it is.
                if (fTable.BackItemsCount == 0 && fTable.Pages != null)
                {
                    GenerateBackTable();
                }

            }
            else if (Source == 2)
            {
            }
            else
            {

                if (Source == 3)
                {
                    fTable = GetConversionTableFromCache();
                }
            }
        }

        public TPlTableCharset()
        {
        }

        /// <summary>
        /// Code points up to MaxDirectMapped map to their own value plus fShift, and that sum must
        /// land in 0..255. Higher code points index ToSingleByte, with one byte per entry in
        /// single-page tables and a page-and-byte pair in multi-page ones. For example, with
        /// MaxDirectMapped 127 and fShift 0, code point 65 is convertible, while a code point at or
        /// above BackItemsCount and above MaxDirectMapped is not.
        /// </summary>
        public override bool CanConvert(uint Char)
        {
            bool result = Char < fTable.BackItemsCount || Char <= fTable.MaxDirectMapped;
            if (result)
            {
                if (Char <= fTable.MaxDirectMapped)
                {
                    result = ((int)Char + fShift >= 0) && ((int)Char + fShift <= 255);
                }
                else if (fTable.PagesCount < 2)
                {
                    result = fTable.ToSingleByte[(int)Char] != 0;
                }
                else
                {
                    // A nonzero page index or a nonzero byte marks the entry as mapped.
                    result = (fTable.ToSingleByte[(int)Char * 2 + 0] > 0) || (fTable.ToSingleByte[(int)Char * 2 + 1] != 0);
                }
            }
            return result;
        }
        /// <summary>
        /// Writes the byte sequence for Char to Buffer and returns its length, or returns -1 with
        /// nothing written when there is no mapping.
        /// </summary>
        public override int ConvertFromUCS(uint Char)
        {
            var Seq1 = default(byte[]);
            var Seq2 = default(byte[]);
            int pIndex;
            TPlConversionPage pPage;
            int Size = 0;
            SBUtils.__Global.SetLength(ref Seq1, 1);
            SBUtils.__Global.SetLength(ref Seq2, 32);
            // Zero and direct-mapped code points produce one byte: the code point plus fShift.
            if (Char == 0 || Char <= fTable.MaxDirectMapped)
            {
                Size = 1;
                Seq1[0] = (byte)((int)Char + fShift);
                Buffer.Put(Seq1, 0, 1);
            }
            else if (Char < fTable.BackItemsCount)
            {
                Size = -1;
                // Single-page table: a zero entry means unmapped and leaves Size at -1.
                if (fTable.PagesCount < 2)
                {
                    Seq1[0] = fTable.ToSingleByte[(int)Char];
                    if (Seq1[0] != 0)
                    {
                        Size = 1;
                        Seq1[0] = (byte)((uint)Seq1[0] + (byte)fShift);
                        Buffer.Put(Seq1, 0, 1);
                    }
                }
                else
                {
                    // Multi-page table: the entry holds the page index and the byte within that
                    // page. The loop follows PriorPageIndex and PriorPageChar back and fills Seq2
                    // from its end, so the bytes come out in forward order.
                    pIndex = fTable.ToSingleByte[(int)Char * 2 + 0];
                    Seq1[0] = fTable.ToSingleByte[(int)Char * 2 + 1];
                    Size = 0;

                    // For example, take an entry of page 3, byte 0x41, where page 3 records prior
                    // page 0 and prior byte 0x8E and page 0 records 0 and 0. The loop runs twice
                    // and writes 0x8E and then 0x41, each plus fShift, for a Size of 2.
                    while ((pIndex > 0) || (Seq1[0] != 0))
                    {
                        Size++;
                        Seq2[32 - Size] = (byte)(Seq1[0] + fShift);
                        pPage = fTable.Pages[pIndex];
                        Seq1[0] = pPage.PriorPageChar;
                        pIndex = pPage.PriorPageIndex;
                    }
                    // An all-zero entry never enters the loop and is reported as -1.
                    if (Size > 0)
                    {
                        Buffer.Put(Seq2, 32 - Size, Size);
                    }
                    else
                    {
                        Size = -1;
                    }
                }
            }
            else
            {
                Size = -1;
            }
            SBUtils.__Global.ReleaseArray(ref Seq1);
            SBUtils.__Global.ReleaseArray(ref Seq2);
            return Size;
        }

        public override string GetClassNameStr()
        {
            string result = "TPlTableCharset";
            return result;
        }

        //
        // Public class
        //
        public
            class MetaClass : TPlCharset.MetaClass
        {
            public static readonly MetaClass Instance;
            protected MetaClass() { }
            static MetaClass()
            {
                Instance = new MetaClass();
            }
            /// <summary>
            /// These metaclass methods route to the static helpers, so a subclass metaclass can
            /// change how tables are allowed, built and compared by overriding them.
            /// </summary>
            protected internal override bool AllowSerializationData()
            {
                return TPlTableCharset.TableAllowSerializationData(this);
            }

            protected internal virtual TPlConversionTable MakeConversionTableFromStream(Stream Stream)
            {
                return TPlTableCharset.dhk(this, Stream);
            }

            protected internal virtual bool IsEqualConversionTables(TPlConversionTable Tab1, TPlConversionTable Tab2)
            {
                return TPlTableCharset.TablesAreEqual(this, Tab1, Tab2);
            }
            public override object @new() { return new TPlTableCharset(); }
        }

    }

    public class __Global
    {
        public static readonly byte[] cNilHiBytes = new byte[0];
        public static readonly BitArray cNilPrefixes = new BitArray(256, false);
        /// <summary>
        /// Sentinel for a missing or empty table; it is returned in place of null and recognised
        /// with IsEqualConversionTables.
        /// </summary>
        public static readonly TPlConversionTable cNilConvTable = new TPlConversionTable(0, 0, null, 0, null);
        public static TCriticalSection BackGeneratorLock = new TCriticalSection();
        /// <summary>
        /// Cache of loaded tables keyed by resource ID; GetOrCreateConversionTablesHashTable
        /// creates it on first use, and it is locked on itself while tables are added.
        /// </summary>
        internal static TElStringList ConversionTablesHashTable;
        /// <summary>
        /// Registered charset metaclasses in registration order; RegisterCharsetLibrary walks this
        /// list.
        /// </summary>
        internal static SBLists.ArrayList CharsetsList = new SBLists.ArrayList();

        /// <summary>
        /// A metaclass that is already in the list is not added again, so registering from both a
        /// static constructor and an Initialize method adds it once.
        /// </summary>
        public static void RegisterCharset(TPlCharset.MetaClass CharsetClass)
        {
            if (CharsetsList == null)
            {
                // Runs this class's static initializers, which create the list.
                Initialize();
            }
            if (CharsetsList.IndexOf(CharsetClass) >= 0)
                return;
            CharsetsList.Add(CharsetClass);
        }

        /// <summary>
        /// Creates a temporary instance of each registered class with source 2, which skips table
        /// loading. It hands the instance's category, description and aliases, the metaclass and
        /// CreateCharset to the callback.
        /// </summary>
        public static void RegisterCharsetLibrary(TCharsetLibraryRegProc RegistrationProc)
        {
            int i;
            TPlCharset charset_temp;
            int stop = CharsetsList.Count - 1;
            i = 0;
            if (i <= stop)
            {
                stop++;
                do
                {
                    charset_temp = ((TPlCharset.MetaClass)CharsetsList[i]).@new() as TPlCharset;
                    charset_temp.InitOnCreate(2);
                    try
                    {
                        // An exception from the name getters or from the callback is swallowed, so
                        // the loop goes on with the next class.
                        RegistrationProc(charset_temp.GetCategory(), charset_temp.GetDescription(), charset_temp.GetAliases(), (TPlCharset.MetaClass)CharsetsList[i], new TCharsetCreateProc(CreateCharset));
                    }
                    catch (Exception)
                    {
                    }
                    i++;
                } while (i != stop);
            }

        }

        /// <summary>
        /// Extra Unicode-to-byte data returned by TPlASCII.GetAdditionalFromUCS.
        /// </summary>
        internal static readonly SBConstants.TByteArrayConst ASCIIAdditionalFromUCS = (SBConstants.TByteArrayConst)"\u00A0\0 ¡\0!¢\0c¤\0$¥\0Y¦\0|©\0Cª\0a«\0<\u00AD\0-®\0R²\02³\03·\0.¸\0,¹\01º\0o»\0>À\0AÁ\0AÂ\0AÃ\0AÄ\0AÅ\0AÆ\0AÇ\0CÈ\0EÉ\0EÊ\0EË\0EÌ\0IÍ\0IÎ\0IÏ\0IÐ\0DÑ\0NÒ\0OÓ\0OÔ\0OÕ\0OÖ\0OØ\0OÙ\0UÚ\0UÛ\0UÜ\0UÝ\0Yà\0aá\0aâ\0aã\0aä\0aå\0aæ\0aç\0cè\0eé\0eê\0eë\0eì\0ií\0iî\0iï\0iñ\0nò\0oó\0oô\0oõ\0oö\0oø\0où\0uú\0uû\0uü\0uý\0yÿ\0y\0\u0001A\u0001\u0001a\u0002\u0001A\u0003\u0001a\u0004\u0001A\u0005\u0001a\u0006\u0001C\u0007\u0001c\u0008\u0001C\t\u0001c\n\u0001C\u000B\u0001c\u000C\u0001C\r\u0001c\u000E\u0001D\u000F\u0001d\u0010\u0001D\u0011\u0001d\u0012\u0001E\u0013\u0001e\u0014\u0001E\u0015\u0001e\u0016\u0001E\u0017\u0001e\u0018\u0001E\u0019\u0001e\u001A\u0001E\u001B\u0001e\u001C\u0001G\u001D\u0001g\u001E\u0001G\u001F\u0001g \u0001G!\u0001g\"\u0001G#\u0001g$\u0001H%\u0001h&\u0001H'\u0001h(\u0001I)\u0001i*\u0001I+\u0001i,\u0001I-\u0001i.\u0001I/\u0001i0\u0001I1\u0001i4\u0001J5\u0001j6\u0001K7\u0001k9\u0001L:\u0001l;\u0001L<\u0001l=\u0001L>\u0001lA\u0001LB\u0001lC\u0001ND\u0001nE\u0001NF\u0001nG\u0001NH\u0001nL\u0001OM\u0001oN\u0001OO\u0001oP\u0001OQ\u0001oR\u0001OS\u0001oT\u0001RU\u0001rV\u0001RW\u0001rX\u0001RY\u0001rZ\u0001S[\u0001s\\\u0001S]\u0001s^\u0001S_\u0001s`\u0001Sa\u0001sb\u0001Tc\u0001td\u0001Te\u0001tf\u0001Tg\u0001th\u0001Ui\u0001uj\u0001Uk\u0001ul\u0001Um\u0001un\u0001Uo\u0001up\u0001Uq\u0001ur\u0001Us\u0001ut\u0001Wu\u0001wv\u0001Yw\u0001yx\u0001Yy\u0001Zz\u0001z{\u0001Z|\u0001z}\u0001Z~\u0001z\u0080\u0001b\u0089\u0001D\u0091\u0001F\u0092\u0001f\u0097\u0001I\u009A\u0001l\u009F\u0001O\u00A0\u0001O¡\u0001o«\u0001t®\u0001T¯\u0001U°\u0001u¶\u0001zÍ\u0001AÎ\u0001aÏ\u0001IÐ\u0001iÑ\u0001OÒ\u0001oÓ\u0001UÔ\u0001uÕ\u0001UÖ\u0001u×\u0001UØ\u0001uÙ\u0001UÚ\u0001uÛ\u0001UÜ\u0001uÞ\u0001Aß\u0001aä\u0001Gå\u0001gæ\u0001Gç\u0001gè\u0001Ké\u0001kê\u0001Oë\u0001oì\u0001Oí\u0001oð\u0001ja\u0002g¹\u0002'º\u0002\"¼\u0002'Ä\u0002^Æ\u0002^È\u0002'Ë\u0002`Í\u0002_Ü\u0002~\0\u0003`\u0002\u0003^\u0003\u0003~\u000E\u0003\"1\u0003_2\u0003_\0  \u0001  \u0002  \u0003  \u0004  \u0005  \u0006  \u0010 -\u0011 -\u0013 -\u0014 -\u0018 '\u0019 '\u001A ,\u001C \"\u001D \"\u001E \"\" .& .2 '5 `9 <: >\"!T\u0001ÿ!\u0002ÿ\"\u0003ÿ#\u0004ÿ$\u0005ÿ%\u0006ÿ&\u0007ÿ'\u0008ÿ(\tÿ)\nÿ*\u000Bÿ+\u000Cÿ,\rÿ-\u000Eÿ.\u000Fÿ/\u0010ÿ0\u0011ÿ1\u0012ÿ2\u0013ÿ3\u0014ÿ4\u0015ÿ5\u0016ÿ6\u0017ÿ7\u0018ÿ8\u0019ÿ9\u001Aÿ:\u001Bÿ;\u001Cÿ<\u001Dÿ=\u001Eÿ> ÿ@!ÿA\"ÿB#ÿC$ÿD%ÿE&ÿF'ÿG(ÿH)ÿI*ÿJ+ÿK,ÿL-ÿM.ÿN/ÿO0ÿP1ÿQ2ÿR3ÿS4ÿT5ÿU6ÿV7ÿW8ÿX9ÿY:ÿZ;ÿ[<ÿ\\=ÿ]>ÿ^?ÿ_@ÿ`AÿaBÿbCÿcDÿdEÿeFÿfGÿgHÿhIÿiJÿjKÿkLÿlMÿmNÿnOÿoPÿpQÿqRÿrSÿsTÿtUÿuVÿvWÿwXÿxYÿyZÿz[ÿ{\\ÿ|]ÿ}^ÿ~";

        /// <summary>
        /// Factory given to registration callbacks: a null handle gives null, and any other handle
        /// gives a new instance initialised with source 0, which for table charsets loads the
        /// conversion table.
        /// </summary>
        internal static IPlCharset CreateCharset(TPlCharset.MetaClass Handle)
        {
            TPlCharset chs;
            IPlCharset result;
            if (Handle != null)
            {
                chs = Handle.@new() as TPlCharset;
                chs.InitOnCreate(0);
                result = chs;
            }
            else
            {
                result = null;
            }
            return result;
        }
        /// <summary>
        /// Always throws; the base TPlCharset methods call it where a subclass is expected to
        /// supply the code.
        /// </summary>
        public static void AbstractError(string ClassName, string Method)
        {
            throw new EZalreNoError("Abstract Error: method \"" + ClassName + "." + Method + "\" not implemented");
        }

        public static void Initialize()
        {
            // Forces the static field initializers to run, including the one that creates
            // CharsetsList.
            RuntimeHelpers.RunClassConstructor(typeof(__Global).TypeHandle);
        }
    }
    public partial class TPlCharset : IPlCharset
    {
        /// <summary>
        /// Output target of ConvertFromUCS and WriteString, read through the Buffer property; it
        /// holds whatever SetBuffer last received.
        /// </summary>
        internal IPlConvBuffer fBuffer;
        /// <summary>
        /// Offset added to each output byte in ConvertFromUCS and WriteString, and included in
        /// CanConvert's range check for direct-mapped code points.
        /// </summary>
        internal int fShift;
        protected internal virtual void SetBuffer(IPlConvBuffer Value)
        {
            fBuffer = Value;
        }

        void IPlCharset.SetBuffer(IPlConvBuffer Value)
        {
            this.SetBuffer(Value);
        }


        //
        // Protected methods
        //

        protected internal virtual string GetAliases()
        {
            string result = "";
            return result;
        }

        protected internal virtual uint GetDefaultChar()
        {
            // 63 is the code point of '?'; WriteDefaultChar encodes it through ConvertFromUCS.
            uint result = 63;
            return result;
        }

        protected internal virtual void Reset()
        {
            if (Buffer != null)
            {
                Buffer.Clear(false);
            }
        }
        void IPlCharset.Reset()
        {
            this.Reset();
        }


        /// <summary>
        /// Builds the table ID as the name, a colon and the class string, e.g.
        /// "armscii-8:TPlARMSCII_8"; a null or empty name gives "@:" followed by the class string.
        /// </summary>
        protected internal string GetResID()
        {
            string result;
            string tempString = GetName();
            string nameValue = tempString;
            int nameLength;
            if (nameValue != null)
            {
                nameLength = nameValue.Length;
            }
            else
            {
                nameLength = 0;
            }
            if (nameLength > 0)
            {
                result = tempString + ":" + GetClassNameStr();
            }
            else
            {
                result = "@:" + GetClassNameStr();
            }
            return result;
        }

        protected internal virtual uint WriteDefaultChar()
        {
            uint result = (uint)ConvertFromUCS(GetDefaultChar());
            return result;
        }
        uint IPlCharset.WriteDefaultChar()
        {
            return this.WriteDefaultChar();
        }

        protected internal virtual uint WriteFileHeader()
        {
            uint result = 0;
            return result;
        }
        uint IPlCharset.WriteFileHeader()
        {
            return this.WriteFileHeader();
        }

        protected internal virtual uint WriteLineBegin()
        {
            uint result = 0;
            return result;
        }
        uint IPlCharset.WriteLineBegin()
        {
            return this.WriteLineBegin();
        }

        protected internal virtual uint WriteLineEnd()
        {
            uint result = 0;
            return result;
        }
        uint IPlCharset.WriteLineEnd()
        {
            return this.WriteLineEnd();
        }

        /// <summary>
        /// Emits each byte of Str shifted by fShift, with no table lookup, and returns the byte
        /// count; a null or empty array writes nothing and returns 0.
        /// </summary>
        protected internal uint WriteString(byte[] Str)
        {
            int i;
            var Seq = new byte[1];
            uint Size = (uint)(Str != null ? ((System.Array)Str).Length : 0);
            if (Size > 0)
            {
                int stop = (int)(Size - 1);
                i = 0;
                if (i <= stop) /* ascending */
                {
                    stop++;
                    do
                    {
                        Seq[0] = (byte)(Str[i + 0] + fShift);
                        Buffer.Put(Seq, 0, 1);
                    }
                    while (++i != stop);
                }
            }
            return Size;
        }

        protected internal IPlConvBuffer Buffer
        {
            get
            {
                return fBuffer;
            }
        }

        //
        // Public methods
        //

        public TPlCharset()
        {
        }

        public virtual void InitOnCreate(int Source)
        {
        }

        /// <summary>
        /// The base charset reports every code point as convertible.
        /// </summary>
        public virtual bool CanConvert(uint Char)
        {
            bool result = true;
            return result;
        }

        public virtual int ConvertFromUCS(uint Char)
        {
            __Global.AbstractError(((object)this).GetType().Name, "ConvertFromUCS");
            int result = 0;
            return result;
        }

        public virtual int ConvertToUCS(System.IO.Stream Stream, out uint Char)
        {
            Char = 65533;
            __Global.AbstractError(((object)this).GetType().Name, "ConvertToUCS");
            int result = 0;
            return result;
        }

        public virtual int ConvertBufferToUCS(byte[] Buffer, int Offset, int Count, bool IsLastChunk, out uint Char)
        {
            Char = 65533;
            __Global.AbstractError(((object)this).GetType().Name, "ConvertBufferToUCS");
            int result = 0;
            return result;
        }

        /// <summary>
        /// Decodes bytes into UTF-16 through ConvertBufferToUCS. DstCount holds the free room on
        /// entry and the number of chars written on return, and the result is the number of source
        /// bytes consumed.
        /// </summary>
        public int ConvertBufferToUTF16(byte[] SrcBuffer, int SrcOffset, int SrcCount, bool IsLastChunk, ref char[] DstBuffer, int DstOffset, ref int DstCount)
        {
            uint Char;
            int Eaten;
            int DstPos;
            int result = 0;
            if (SrcCount <= 0)
            {
                DstCount = 0;
                return result;
            }

            DstPos = 0;

            while (SrcCount > 0)
            {
                Eaten = ConvertBufferToUCS(SrcBuffer, SrcOffset, SrcCount, IsLastChunk, out Char);
                // A non-positive count ends decoding and leaves the remaining bytes unconsumed.
                if (Eaten <= 0)
                {
                    break;
                }
                // 65535 produces no output: its bytes are consumed, but nothing is written.
                if (Char != 65535)
                {
                    // Values above 1114111, the last Unicode code point, become '?' (63).
                    if (Char > 1114111)
                    {
                        Char = 63;
                    }
                    if (Char > 65535)
                    {
                        // A surrogate pair needs two free slots; when only one is left the loop
                        // stops, and the source bytes of this character are not counted as
                        // consumed, so the next call decodes it again.
                        if (DstPos + 2 > DstCount)
                        {
                            break;
                        }
                        // For example, 0x1F600 minus 0x10000 is 0xF600; its top ten bits, 0x3D,
                        // give 0xD83D, and its low ten bits, 0x200, give 0xDE00.
                        Char = Char - 65536;
                        DstBuffer[DstOffset] = (char)(short)(((Char >> 10) & 1023) | 55296);
                        DstBuffer[DstOffset + 1] = (char)(short)((Char & 1023) | 56320);
                        DstOffset = DstOffset + 2;
                        DstPos = DstPos + 2;
                    }
                    else
                    {
                        if (DstPos + 1 > DstCount)
                        {
                            break;
                        }
                        DstBuffer[DstOffset] = (char)(short)Char;
                        DstOffset++;
                        DstPos++;
                    }
                }
                // The source bytes count as consumed only once their character is written.
                result = result + Eaten;
                SrcOffset = SrcOffset + Eaten; SrcCount = SrcCount - Eaten;
            }

            DstCount = DstPos;
            return result;
        }

        public virtual string GetCategory()
        {
            __Global.AbstractError(((object)this).GetType().Name, "GetCategory");
            string result = "";
            return result;
        }

        public virtual string GetDescription()
        {
            string result = "";
            return result;
        }

        /// <summary>
        /// Takes the text before the first comma of GetAliases, or the whole string when there is
        /// no comma; TPlASCII gives "us-ascii".
        /// </summary>
        public virtual string GetName()
        {
            int i;
            string result = GetAliases();
            i = SBStrUtils.__Global.StringIndexOf(result, ',');
            if (i >= 0)
            {
                result = SBStrUtils.__Global.StringSubstring(result, 0, i - 0);
            }
            return result;
        }
        public virtual string GetClassNameStr()
        {
            string result = "TPlCharset";
            return result;
        }


        public class MetaClass
        {
            public static readonly MetaClass Instance;
            protected MetaClass() { }
            static MetaClass()
            {
                Instance = new MetaClass();
            }
            protected internal virtual TElStringList GetConversionTablesHashTable()
            {
                return TPlCharset.GetOrCreateConversionTablesHashTable(this);
            }

            protected internal virtual bool AllowSerializationData()
            {
                return TPlCharset.DefaultAllowSerializationData(this);
            }

            protected internal virtual int IntegerFromBytes(byte[] B, int iOffset)
            {
                return TPlCharset.dho(this, B, iOffset);
            }
            public virtual object @new() { return new TPlCharset(); }
        }

        /// <summary>
        /// Creates the shared cache lazily, checking again under a lock on the TPlTableCharset
        /// metaclass singleton, so concurrent first calls create only one list.
        /// </summary>
        protected internal static TElStringList GetOrCreateConversionTablesHashTable(TPlCharset.MetaClass Self)
        {
            if (__Global.ConversionTablesHashTable == null)
            {
                Monitor.Enter(TPlTableCharset.MetaClass.Instance);
                try
                {
                    if (__Global.ConversionTablesHashTable == null)
                    {
                        __Global.ConversionTablesHashTable = new TElStringList();
                    }
                }
                finally
                {
                    Monitor.Exit(TPlTableCharset.MetaClass.Instance);
                }
            }
            TElStringList result = __Global.ConversionTablesHashTable;
            return result;
        }

        /// <summary>
        /// The base default is false; TPlTableCharset's metaclass overrides it with
        /// TableAllowSerializationData.
        /// </summary>
        protected internal static bool DefaultAllowSerializationData(TPlCharset.MetaClass Self)
        {
            bool result = false;
            return result;
        }


    }
}
