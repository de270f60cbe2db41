/*
 * Buffers diagnostic events in memory and writes them out later as text lines. WriteString,
 * WriteBinary and WriteException turn their content into bytes and pass it to RegisterEvent.
 * FilterEvent then accepts or rejects the event by level and by the include/exclude filter list.
 * An accepted event is created with the current Include* switches packed into flags and queued in
 * FEvents under the FCS lock, subject to the count cap and rotation mode. Flush moves the queued
 * events out, formats each with SaveToString and writes the lines to the chosen outputs under the
 * FFileCS lock. A shared instance lives in __Global.Dumper.
 */
using System;
using System.IO;
using SBBaseClasses;
using SBSharedResource;
using SBStringList;
using SBLists;

namespace SBDumper
{

    public class TElDumper : TSBDisposableBase
    {
        /// <summary>
        /// Threshold used by FilterEvent: an event passes the level check only when this is not
        /// ddlNone and the event's level is at or below it in enum order.
        /// </summary>
        protected TSBDumperDetailLevel FLevel;
        protected TSBDumperBeforeEventRegisteredEvent FOnBeforeEventRegistered;
        protected TSBDumperAfterEventRegisteredEvent FOnAfterEventRegistered;
        protected TSBDumperEventBouncedEvent FOnEventBounced;
        protected TSBDumperEventFilteredOutEvent FOnEventFilteredOut;
        protected TSBDumperFilterEventEvent FOnFilterEvent;
        protected string FDumpFile;
        /// <summary>
        /// FCS guards only the FEvents queue, while FFileCS serializes output in Flush, so
        /// formatting and writing run without blocking producers.
        /// </summary>
        protected SBSharedResource.TElSharedResource FCS;
        protected SBSharedResource.TElSharedResource FFileCS;
        protected ArrayList FEvents;
        /// <summary>
        /// Each entry is read as "key: value", split at the first colon, with both sides trimmed
        /// and lowercased before comparison.
        /// </summary>
        protected SBStringList.TElStringList FFilters;
        /// <summary>
        /// Queue cap applied by RegisterEvent: any negative value, such as the constructor default
        /// of -1, means no cap; 0 bounces every event; a positive value triggers rotation or
        /// bouncing once the queue holds that many events.
        /// </summary>
        protected int FMaxEventCount;
        protected TSBDumperRotationMode FRotationMode;
        protected TSBDumperFlushMode FFlushMode;
        /// <summary>
        /// These switches are read only when an event is created, through GetFlags, so changing
        /// them later does not alter events that are already queued.
        /// </summary>
        protected bool FIncludeTime;
        protected bool FIncludeLevel;
        protected bool FIncludePackage;
        protected bool FIncludeModule;
        protected bool FIncludeClass;
        protected bool FIncludeMethod;
        protected bool FIncludeThreadID;
        protected bool FIncludeContentType;
        protected bool FIncludeContent;
        protected bool FDumpToFile;
        protected bool FDumpToSystemLog;
        protected bool FDumpToConsole;

        /// <summary>
        /// Returns whether an event should be queued. Filters are scanned in list order, and the
        /// first one whose value equals the matching event field decides: an exclude match stops
        /// with false, an include match stops with true. If nothing matched, the event passes only
        /// when no include-* entry was seen. Example: with filters "include-class: TFoo" and
        /// "exclude-method: run" and an event of class TBar and method Other, neither matches, but
        /// an include entry was seen, so the result is false. FOnFilterEvent sees that result last
        /// and may override it, even after a failed level check.
        /// </summary>
        protected bool FilterEvent(TSBDumperDetailLevel Level, string SourcePackage, string SourceModule, string SourceClass, string SourceMethod, byte[] Content, TSBDumperContentType ContentType)
        {
            int I = 0;
            int P = 0;
            string C = null;
            string D = null;
            bool B = false;
            bool C1 = false;
            bool Result = false;
            // When the level check fails, no filter is consulted and Result stays false unless the
            // handler changes it.
            if ((FLevel != TSBDumperDetailLevel.ddlNone)  && (Level <= FLevel) ) 
            {
                B = false;
                C1 = false;
                for (I = 0; I <= FFilters.Count - 1; I++)
                {
                    P = SBStrUtils.__Global.StringIndexOf(FFilters[I], ':');
                    // An entry without a colon is skipped and does not count as an include entry.
                    if (P < 0) 
                        continue;

                    C = SBStrUtils.__Global.StringToLower(SBStrUtils.__Global.StringTrim(SBStrUtils.__Global.StringSubstring(FFilters[I], 0, P - 0)));
                    D = SBStrUtils.__Global.StringToLower(SBStrUtils.__Global.StringTrim(SBStrUtils.__Global.StringSubstring(FFilters[I], 
                        P + 1)));
                    // Comparisons are case-insensitive because both the filter value and the event
                    // field are lowercased; a null or empty field never equals a non-empty value.
                    if (SBStrUtils.__Global.StringEquals(C, "exclude-package")) 
                    {
                        B = true;
                        if (SBStrUtils.__Global.StringEquals(D, SBStrUtils.__Global.StringToLower(SourcePackage)) ) 
                            break;
                    }
                    else if (SBStrUtils.__Global.StringEquals(C, "exclude-module")) 
                    {
                        B = true;
                        if (SBStrUtils.__Global.StringEquals(D, SBStrUtils.__Global.StringToLower(SourceModule)) ) 
                            break;
                    }
                    else if (SBStrUtils.__Global.StringEquals(C, "exclude-class")) 
                    {
                        B = true;
                        if (SBStrUtils.__Global.StringEquals(D, SBStrUtils.__Global.StringToLower(SourceClass)) ) 
                            break;
                    }
                    else if (SBStrUtils.__Global.StringEquals(C, "exclude-method")) 
                    {
                        B = true;
                        if (SBStrUtils.__Global.StringEquals(D, SBStrUtils.__Global.StringToLower(SourceMethod)) ) 
                            break;
                    }
                    else if (SBStrUtils.__Global.StringEquals(C, "include-package")) 
                    {
                        C1 = true;
                        if (SBStrUtils.__Global.StringEquals(D, SBStrUtils.__Global.StringToLower(SourcePackage)) ) 
                        {
                            Result = true;
                            break;
                        }
                    }
                    else if (SBStrUtils.__Global.StringEquals(C, "include-module")) 
                    {
                        C1 = true;
                        if (SBStrUtils.__Global.StringEquals(D, SBStrUtils.__Global.StringToLower(SourceModule)) ) 
                        {
                            Result = true;
                            break;
                        }
                    }
                    else if (SBStrUtils.__Global.StringEquals(C, "include-class")) 
                    {
                        C1 = true;
                        if (SBStrUtils.__Global.StringEquals(D, SBStrUtils.__Global.StringToLower(SourceClass)) ) 
                        {
                            Result = true;
                            break;
                        }
                    }
                    else if (SBStrUtils.__Global.StringEquals(C, "include-method")) 
                    {
                        C1 = true;
                        if (SBStrUtils.__Global.StringEquals(D, SBStrUtils.__Global.StringToLower(SourceMethod)) ) 
                        {
                            Result = true;
                            break;
                        }
                    }
                }
                if (!C1 && I == FFilters.Count) 
                    Result = true;
            }
            if (FOnFilterEvent != null) 
                FOnFilterEvent(this, Level, SourcePackage, SourceModule, SourceClass, 
                    SourceMethod, Content, ContentType, ref Result);
            return Result;
        }

        /// <summary>
        /// Builds the event and then, under the FCS write lock, lets the before-handler veto it,
        /// enforces the cap, queues it and may flush. B marks a bounced event, which happens on a
        /// veto, on a cap of 0, or on a full queue with any rotation mode other than the two drop
        /// modes. Example: with a cap of 3, drmRotateDropOld and 3 queued events, index 0 is
        /// disposed and removed and the new event is appended, leaving the count at 3.
        /// </summary>
        protected void RegisterEvent(TSBDumperDetailLevel Level, string SourcePackage, string SourceModule, 
            string SourceClass, string SourceMethod, byte[] Content, TSBDumperContentType ContentType, string ThreadID)
        {
            bool B = false;
            TElDumperEvent Evt = null;
            if (FilterEvent(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, Content, ContentType)) 
            {
                Evt = new TElDumperEvent(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, 
                    Content, ContentType, ThreadID, GetFlags());
                FCS.WaitToWrite();
                try
                {
                    B = false;
                    if (DoBeforeEventRegistered(Evt)) 
                    {
                        if (FMaxEventCount > 0 && FEvents.Count >= FMaxEventCount)
                        {
                            if (FRotationMode == TSBDumperRotationMode.drmRotateDropOld) 
                            {
                                // The removal sits in a finally so the slot is freed even if
                                // Dispose throws.
                                try
                                {
                                    ((TElDumperEvent)(FEvents[0])).Dispose();
                                }
                                finally
                                {
                                    FEvents.RemoveAt(0);
                                }
                            }
                            else if (FRotationMode == TSBDumperRotationMode.drmRotateDropNew) 
                            {
                                // This drops the most recently queued event, not the incoming one,
                                // so the new event still takes the last slot.
                                try
                                {
                                    ((TElDumperEvent)(FEvents[FEvents.Count - 1])).Dispose();
                                }
                                finally
                                {
                                    FEvents.RemoveAt(FEvents.Count - 1);
                                }
                            }
                            else
                                B = true;
                        }
                        else if (FMaxEventCount == 0)
                            B = true;
                        if (!B) 
                        {
                            FEvents.Add(Evt);
                            DoAfterEventRegistered(Evt);
                        }
                        // dfmOnSize flushes once the queue reaches the cap after adding; without a
                        // positive cap this mode never flushes here. Flush is called while this
                        // method still holds FCS.
                        if (FFlushMode == TSBDumperFlushMode.dfmImmediate || 
                            (FFlushMode == TSBDumperFlushMode.dfmOnSize && FMaxEventCount > 0 && 
                            FEvents.Count >= FMaxEventCount)) 
                            Flush();
                    }
                    else
                        B = true;
                    // A bounced event is freed right after OnEventBounced returns, so a handler
                    // must not keep the reference.
                    if (B) 
                    {
                        DoEventBounced(Evt);
                        object O = Evt;
                        SBUtils.__Global.FreeAndNil(ref O);
                        Evt = O as TElDumperEvent;
                    }
                }
                finally
                {
                    FCS.Done();
                }
            }
            else
                DoEventFilteredOut(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, 
                    Content, ContentType, ThreadID);
        }

        /// <summary>
        /// Returns false only when the handler sets Skip, which makes RegisterEvent bounce the
        /// event.
        /// </summary>
        protected bool DoBeforeEventRegistered(TElDumperEvent Evt)
        {
            bool Skip = false;
            if (FOnBeforeEventRegistered != null) 
                FOnBeforeEventRegistered(this, Evt, ref Skip);
            return !Skip;
        }

        protected void DoAfterEventRegistered(TElDumperEvent Evt)
        {
            if (FOnAfterEventRegistered != null) 
                FOnAfterEventRegistered(this, Evt);
        }

        protected void DoEventBounced(TElDumperEvent Evt)
        {
            if (FOnEventBounced != null) 
                FOnEventBounced(this, Evt);
        }

        protected void DoEventFilteredOut(TSBDumperDetailLevel Level, string SourcePackage, string SourceModule, 
            string SourceClass, string SourceMethod, byte[] Content, TSBDumperContentType ContentType, string ThreadID)
        {
            if (FOnEventFilteredOut != null) 
                FOnEventFilteredOut(this, Level, SourcePackage, SourceModule, SourceClass, SourceMethod, 
                    Content, ContentType, ThreadID);
        }

        /// <summary>
        /// Formats the current thread ID as 8 hex digits; for example, thread 26 gives 0000001A.
        /// </summary>
        protected string GetThreadID()
        {
            string Result = SBUtils.__Global.IntToHex((int)SBUtils.__Global.GetCurrentThreadID(), 8);
            return Result;
        }

        /// <summary>
        /// Packs the Include* switches into the mask that SaveToString tests: 0x01 time, 0x02
        /// level, 0x04 package, 0x08 module, 0x10 class, 0x20 method, 0x40 thread, 0x80 content
        /// type, 0x100 content. With every switch on the mask is 0x1FF.
        /// </summary>
        protected uint GetFlags()
        {
            uint Result = 0;
            if (FIncludeTime) 
                Result |= 0x00000001;
            if (FIncludeLevel) 
                Result |= 0x00000002;
            if (FIncludePackage) 
                Result |= 0x00000004;
            if (FIncludeModule) 
                Result |= 0x00000008;
            if (FIncludeClass) 
                Result |= 0x00000010;
            if (FIncludeMethod) 
                Result |= 0x00000020;
            if (FIncludeThreadID) 
                Result |= 0x00000040;
            if (FIncludeContentType) 
                Result |= 0x00000080;
            if (FIncludeContent) 
                Result |= 0x00000100;
            return Result;
        }

        /// <summary>
        /// Starts with no cap, no rotation, manual flushing, every field included and file output
        /// only. When a path is given and either ClearOnStart is set or the file is missing, the
        /// file is created empty, which truncates an existing one. An error here is rethrown only
        /// when DefaultExceptionHandler returns true; otherwise construction continues.
        /// </summary>
        public TElDumper(string DumpFile, bool ClearOnStart = false)
        {
            FCS = new TElSharedResource();
            FFileCS = new TElSharedResource();
            FEvents = new ArrayList();
            FFilters = new TElStringList();
            FMaxEventCount = -1;
            FRotationMode = TSBDumperRotationMode.drmNoRotation;
            FFlushMode = TSBDumperFlushMode.dfmManual;
            FIncludeTime = true;
            FIncludeLevel = true;
            FIncludePackage = true;
            FIncludeModule = true;
            FIncludeClass = true;
            FIncludeMethod = true;
            FIncludeThreadID = true;
            FIncludeContentType = true;
            FIncludeContent = true;
            FDumpFile = DumpFile;
            FDumpToFile = true;
            FDumpToSystemLog = false;
            FDumpToConsole = false;
            if ((FDumpFile ?? "").Length > 0) 
            {
                if (ClearOnStart || !File.Exists(DumpFile))
                {
                    try
                    {
                        FileStream T = new FileStream(DumpFile, FileMode.Create);
                        object O = T;
                        SBUtils.__Global.FreeAndNil(ref O);
                    }
                    catch(Exception E)
                    {
                        if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                            throw;
                    }                    
                }
            }
        }

        /// <summary>
        /// Reset runs first so queued events are disposed while FCS still exists; the lists and
        /// locks are freed afterwards.
        /// </summary>
        public override void Destroy()
        {
            Reset();
            object O = FEvents;
            SBUtils.__Global.FreeAndNil(ref O);
            FEvents = O as ArrayList;
            O = FCS;
            SBUtils.__Global.FreeAndNil(ref O);
            FCS = O as TElSharedResource;
            O = FFileCS;
            SBUtils.__Global.FreeAndNil(ref O);
            FFileCS = O as TElSharedResource;
            O = FFilters;
            SBUtils.__Global.FreeAndNil(ref O);
            FFilters = O as TElStringList;
            base.Destroy();
        }

        /// <summary>
        /// Discards queued events without writing them. The finally clears the list even if a
        /// Dispose throws partway through.
        /// </summary>
        public void Reset()
        {
            int I = 0;
            FCS.WaitToWrite();
            try
            {
                try
                {
                    for (I = 0; I <= FEvents.Count - 1; I++)
                        ((TElDumperEvent)FEvents[I]).Dispose();
                }
                finally
                {
                    FEvents.Clear();
                }
            }
            finally
            {
                FCS.Done();
            }
        }

        /// <summary>
        /// Moves every queued event into a local list under FCS, so producers wait only for the
        /// copy. The events are then formatted and written outside FCS, with FFileCS keeping
        /// concurrent flushes from interleaving their lines. The taken events are freed in the
        /// outer finally even when an output throws, so they are not put back into the queue.
        /// </summary>
        public void Flush()
        {
            int I = 0;
            ArrayList L = null;
            TElStringList SL = null;
            object O = null;
            // This is checked before any event is taken, so a missing path leaves the queue
            // intact.
            if (FDumpToFile && 
                (FDumpFile ?? "").Length == 0) 
                throw new SBBaseClasses.EZalreNoError(208897, "No dump file path was provided");
            L = new ArrayList();
            try
            {
                FCS.WaitToWrite();
                try
                {
                    for (I = 0; I <= FEvents.Count - 1; I++)
                        L.Add(FEvents[I]);
                    FEvents.Clear();
                }
                finally
                {
                    FCS.Done();
                }
                SL = new TElStringList();
                try
                {
                    for (I = 0; I <= L.Count - 1; I++)
                        SL.Add(((TElDumperEvent)L[I]).SaveToString());
                    FFileCS.WaitToWrite();
                    try
                    {
                        // Outputs run in this order: console, file, system log. An exception from
                        // one output skips the outputs after it.
                        if (FDumpToConsole)
                            __Global.WriteStringsToConsole(SL);
                        if (FDumpToFile) 
                            __Global.WriteStringsToFile(SL, FDumpFile);
                        if (FDumpToSystemLog) 
                            __Global.WriteStringsToSystemLog(SL);
                    }
                    finally
                    {
                        FFileCS.Done();
                    }
                }
                finally
                {
                    O = SL;
                    SBUtils.__Global.FreeAndNil(ref O);
                    SL = O as TElStringList;
                }
            }
            finally
            {
                for (I = 0; I <= L.Count - 1; I++)
                    ((TElDumperEvent)L[I]).Free();
                O = L;
                SBUtils.__Global.FreeAndNil(ref O);
                L = O as ArrayList;
            }
        }

        /// <summary>
        /// Shorthand at ddlTrace with empty source fields, which SaveToString prints as
        /// &lt;null&gt;.
        /// </summary>
        public void WriteString(string S)
        {
            this.WriteString(TSBDumperDetailLevel.ddlTrace, "", "", "", "", S);
        }

        public void WriteString(TSBDumperDetailLevel Level, string SourcePackage, string SourceModule, string SourceClass, string SourceMethod, string Content)
        {
            // The text is stored as UTF-8 bytes and tagged dctString, so SaveToString decodes it
            // back to text.
            this.RegisterEvent(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, SBStrUtils.__Global.StrToUTF8(Content), 
                TSBDumperContentType.dctString, GetThreadID());
        }

        public void WriteBinary(byte[] Arr, int StartIndex, int Count)
        {
            this.WriteBinary(TSBDumperDetailLevel.ddlTrace, "", "", "", "", Arr, StartIndex, Count);
        }

        /// <summary>
        /// The stream position is saved and restored around the read, so the caller's stream is
        /// left where it was.
        /// </summary>
        public void WriteBinary(TSBDumperDetailLevel Level, string SourcePackage, string SourceModule, string SourceClass, string SourceMethod, Stream Content)
        {
            byte[] B = null;
            int I = (int)SBStreams.__Global.StreamPosition(Content);
            B = SBStreams.__Global.StreamReadAll(Content);
            SBStreams.__Global.SetStreamPosition(Content, I);
            this.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, B, 0, B != null ? B.Length : 0);
        }

        /// <summary>
        /// Converts the whole array to bytes in machine byte order and then scales the range by 4:
        /// StartIndex 2 and Count 3 select bytes 8 through 19.
        /// </summary>
        public void WriteBinary(TSBDumperDetailLevel Level, string SourcePackage, string SourceModule, string SourceClass, string SourceMethod, uint[] Arr, int StartIndex, int Count)
        {
            byte[] A = new byte[Arr.Length * 4];
            System.Buffer.BlockCopy(Arr, 0, A, 0, Arr.Length * 4);
            this.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, A, StartIndex * 4, Count * 4);
        }

        public void WriteBinary(TSBDumperDetailLevel Level, string SourcePackage, string SourceModule, string SourceClass, string SourceMethod, byte[] Data, int StartIndex, int Count)
        {
            // The selected range goes through CloneArray and is tagged dctBinary, so SaveToString
            // renders it with BinaryToString.
            this.RegisterEvent(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, 
                SBUtils.__Global.CloneArray(Data, StartIndex, Count), TSBDumperContentType.dctBinary, GetThreadID());
        }

        /// <summary>
        /// Writes up to three separate events: the error code, only for EZalreNoError, then
        /// the message, then the stack trace. Each event passes the filters on its own.
        /// </summary>
        public void WriteException(TSBDumperDetailLevel Level, string SourcePackage, string SourceModule, string SourceClass, string SourceMethod, Exception Ex)
        {
            if (Ex is SBBaseClasses.EZalreNoError) 
                this.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, 
                    "Error Code: " + SBStrUtils.__Global.IntToStr((Ex as SBBaseClasses.EZalreNoError).ErrorCode));
            this.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Error Message: " + Ex.Message);
            this.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Error Stack Trace: " + Ex.StackTrace);
        }

        /// <summary>
        /// Read-only here; FilterEvent compares incoming levels against it.
        /// </summary>
        public TSBDumperDetailLevel Level
        {
            get
            {
                return FLevel;
            }
        }
    }

    public class __Global
    {

        /// <summary>
        /// Appends each string as UTF-8 followed by CRLF, and creates the file if it is missing.
        /// FileShare.Read lets other readers open the file during the write.
        /// </summary>
        public static void WriteStringsToFile(SBStringList.TElStringList Strings, string Filename)
        {
            FileStream FS = null;
            int I = 0;
            byte[] Arr = null;
            if (File.Exists(Filename)) 
            {
                FS = new FileStream(Filename, FileMode.Open, FileAccess.Write, FileShare.Read);
                // Seeking to the end makes the write an append instead of an overwrite.
                FS.Position = FS.Length;
            }
            else
                FS = new FileStream(Filename, FileMode.Create, FileAccess.Write, FileShare.Read);
            try
            {
                for (I = 0; I <= Strings.Count - 1; I++)
                {
                    Arr = SBStrUtils.__Global.StrToUTF8(Strings[I]);
                    FS.Write(Arr, 0, Arr != null ? Arr.Length : 0);
                    FS.Write(SBConstants.__Global.CRLFByteArray, 0, 2);
                }
            }
            finally
            {
                FS.Dispose();
            }
        }

        public static void WriteStringToConsole(string S)
        {
            throw new SBBaseClasses.EZalreNoError("Not implemented");
        }

        public static void WriteStringsToConsole(SBStringList.TElStringList Strings)
        {
            int I = 0;
            for (I = 0; I <= Strings.Count - 1; I++)
                WriteStringToConsole(Strings[I]);
        }

        public static void WriteStringToSystemLog(string S)
        {
            throw new SBBaseClasses.EZalreNoError("Not implemented");
        }

        public static void WriteStringsToSystemLog(SBStringList.TElStringList Strings)
        {
            int I = 0;
            for (I = 0; I <= Strings.Count - 1; I++)
                WriteStringToSystemLog(Strings[I]);
        }

        /// <summary>
        /// Built when __Global is first used, with the path from GetDumperFilename and the
        /// constructor defaults.
        /// </summary>
        public static TElDumper Dumper = new TElDumper(SBUtils.__Global.GetDumperFilename());
    }


    /// <summary>
    /// Holds one captured event and renders it as a single text line using the flags snapshot it
    /// was created with.
    /// </summary>
    public class TElDumperEvent : TSBDisposableBase
    {
        protected TSBDumperDetailLevel FLevel;
        protected string FSourcePackage;
        protected string FSourceModule;
        protected string FSourceClass;
        protected string FSourceMethod;
        protected TSBDumperContentType FContentType;
        protected byte[] FContent;
        protected string FThreadID;
        protected DateTime FTime;
        protected uint FFlags;

        public TElDumperEvent(TSBDumperDetailLevel Level, string SourcePackage, string SourceModule, 
            string SourceClass, string SourceMethod, byte[] Content, TSBDumperContentType ContentType, string ThreadID, 
            uint Flags)
        {
            FLevel = Level;
            FSourcePackage = SourcePackage;
            FSourceModule = SourceModule;
            FSourceClass = SourceClass;
            FSourceMethod = SourceMethod;
            FContent = Content;
            FContentType = ContentType;
            FThreadID = ThreadID;
            // The timestamp is taken in UTC at construction, so it reflects registration time, not
            // flush time.
            FTime = SBUtils.__Global.UTCNow();
            FFlags = Flags;
        }

        public override void Destroy()
        {
            FContent = SBUtils.__Global.EmptyArray();
            FSourcePackage = "";
            FSourceModule = "";
            FSourceClass = "";
            FSourceMethod = "";
            FThreadID = "";
            base.Destroy();
        }

        /// <summary>
        /// Builds one line in a fixed order: [time] (thread) (level) source, content type, content,
        /// with each part present only when its flag bit is set. Source parts are joined with
        /// colons and one trailing colon is dropped. Example: with package "Net", an empty module,
        /// class "TFoo" and the method bit off, E is "Net:&lt;null&gt;:TFoo:", which becomes
        /// "Net:&lt;null&gt;:TFoo".
        /// </summary>
        public string SaveToString()
        {
            string Result = "";
            string E = null;
            if ((FFlags & 0x00000001) == 0x00000001) 
            {
                E = SBUtils.__Global.DateTimeToString(FTime);
                Result = Result + "[" + E + "] ";
            }
            if ((FFlags & 0x00000040) == 0x00000040) 
                Result = Result + "(" + FThreadID + ") ";
            if ((FFlags & 0x00000002) == 0x00000002) 
                Result = Result + "(" + EventElement(FLevel) + ") ";
            if ((FFlags & 0x00000004) == 0x00000004 || (FFlags & 0x00000008) == 0x00000008 || 
                (FFlags & 0x00000010) == 0x00000010 || (FFlags & 0x00000020) == 0x00000020) 
            {
                E = "";
                if ((FFlags & 0x00000004) == 0x00000004) 
                    E = E + EventElement(FSourcePackage) + ":";
                if ((FFlags & 0x00000008) == 0x00000008) 
                    E = E + EventElement(FSourceModule) + ":";
                if ((FFlags & 0x00000010) == 0x00000010) 
                    E = E + EventElement(FSourceClass) + ":";
                if ((FFlags & 0x00000020) == 0x00000020) 
                    E = E + EventElement(FSourceMethod);
                if (SBStrUtils.__Global.StringEndsWith(E, ":")) 
                    E = SBStrUtils.__Global.StringSubstring(E, 0, E.Length - 1);
                Result = Result + E + " ";
            }
            if ((FFlags & 0x00000080) == 0x00000080) 
            {
                // "(b)" marks binary content; any other content type prints "(s)".
                if (FContentType == TSBDumperContentType.dctBinary) 
                    Result += "(b) ";
                else
                    Result += "(s) ";
            }
            if ((FFlags & 0x00000100) == 0x00000100) 
            {
                // String content is decoded from UTF-8; any other type goes through
                // BinaryToString.
                if (FContentType == TSBDumperContentType.dctString) 
                    Result += SBStrUtils.__Global.UTF8ToStr(FContent);
                else
                    Result += SBUtils.__Global.BinaryToString(FContent);
            }
            return Result;
        }

        /// <summary>
        /// Maps null or empty source fields to "&lt;null&gt;" so the colon-separated source path
        /// keeps its positions.
        /// </summary>
        private static string EventElement(string Element)
        {
            string Result = null;
            if ((Element ?? "").Length == 0) 
                Result = "<null>";
            else
                Result = Element;
            return Result;
        }

        /// <summary>
        /// Gives the lowercase level name, or "unknown" for a value outside the listed cases.
        /// </summary>
        private static string EventElement(TSBDumperDetailLevel Level)
        {
            string Result = null;
            switch (Level) 
            {
                case TSBDumperDetailLevel.ddlNone: 
                    Result = "none";
                 break;
                case TSBDumperDetailLevel.ddlFatal: 
                    Result = "fatal";
                 break;
                case TSBDumperDetailLevel.ddlError: 
                    Result = "error";
                 break;
                case TSBDumperDetailLevel.ddlWarning: 
                    Result = "warning";
                 break;
                case TSBDumperDetailLevel.ddlInfo: 
                    Result = "info";
                 break;
                case TSBDumperDetailLevel.ddlDebug: 
                    Result = "debug";
                 break;
                case TSBDumperDetailLevel.ddlTrace: 
                    Result = "trace";
                 break;
                default:
                    Result = "unknown";
                 break;
            }
            return Result;
        }
    }

}
