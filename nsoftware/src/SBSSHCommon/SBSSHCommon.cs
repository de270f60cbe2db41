/*
 * Defines SSH tunnel components, the list that binds them to one SSH class object, and string and
 * memory helpers for the SSH code. A tunnel joins a TElSSHTunnelList through its TunnelList
 * property; SetTunnelList and the list's Add keep both sides pointing at each other. Open checks
 * that list and its SSH class, then calls InternalOpen while holding the SSH class's shared write
 * lock, and InternalOpen hands the tunnel to ConnectTunnel. Opened connections are kept in the
 * tunnel's connection list, and DoOpen, DoClose and DoError raise its events. Subclasses add a
 * subsystem name, commands, an environment list or terminal info, and interactive tunnels pass
 * terminal changes on as resize requests to each connection.
 */
using System;
using System.Runtime.CompilerServices;
using SBBaseClasses;
using SBChSConv;
using SBLists;
using SBSSHTerm;
using SBStringList;
using SBStrUtils;
using SBUtils;
namespace SBSSHCommon
{
    /// <summary>
    /// Base tunnel: holds the connections opened through it, its event handlers, and its membership
    /// in a TElSSHTunnelList whose FSSHClass does the connecting.
    /// </summary>
    public class TElCustomSSHTunnel : TSBControlBase
    {
        protected internal TTunnelEvent FOnOpen;
        
        protected internal TTunnelEvent FOnClose;
        
        protected internal TTunnelErrorEvent FOnError;
        
        /// <summary>
        /// Filled and emptied only through AddConnection and RemoveConnection here, and read by the
        /// Connections indexer and ConnectionCount.
        /// </summary>
        protected internal ArrayList FConnections;
        
        /// <summary>
        /// Set to true in the constructor; this file only stores and exposes it.
        /// </summary>
        protected internal bool FAutoOpen;
        
        protected internal TElSSHTunnelList FTunnelList;
        
        protected internal int GetConnectionCount()
        {
            int Result = FConnections.Count;
            return Result;
        }
        
        /// <summary>
        /// An index at or past Count gives null instead of throwing, and the as-cast also gives
        /// null for an element that is not a connection; a negative index is not checked.
        /// </summary>
        public TElSSHTunnelConnection GetConnectionsIntPrp(int Index)
        {
            TElSSHTunnelConnection Result;
            if (Index >= FConnections.Count)
                Result = null;
            else
                Result = FConnections[Index] as TElSSHTunnelConnection;
            return Result;
        }
        
        /// <summary>
        /// Keeps tunnel and list in step by leaving the old list before joining the new one;
        /// setting the list the tunnel already has returns early, so it is neither removed nor
        /// added twice.
        /// </summary>
        protected internal void SetTunnelList(TElSSHTunnelList Value)
        {
            if (Value == FTunnelList) 
                return;
            // Moving from list A to list B removes the tunnel from A, then B.Add sets FTunnelList
            // to B again, which matches the assignment just made.
            if ((Value != null) && (FTunnelList != null))
            {
                FTunnelList.Remove(this);
                FTunnelList = Value;
                Value.Add(this);
            }
            else if ((Value != null) && (!(FTunnelList != null)))
            {
                FTunnelList = Value;
                Value.Add(this);
            }
            else if ((Value == null) && (FTunnelList != null))
            {
                FTunnelList.Remove(this);
                FTunnelList = null;
            }
        }
        
        /// <summary>
        /// Relies on FTunnelList and its FSSHClass being non-null, which Open checks before calling
        /// it; subclasses can override it to pass their own parameters.
        /// </summary>
        protected internal virtual void InternalOpen(object Data, TElCustomSSHTunnelParams Params = null)
        {
            FTunnelList.FSSHClass.ConnectTunnel(this, Data, Params);
        }
        
        /// <summary>
        /// The SSH class is told about the connection before the user's OnOpen handler runs.
        /// </summary>
        public void DoOpen(TElSSHTunnelConnection Connection)
        {
            FTunnelList.FSSHClass.DoTunnelOpen(Connection);
            if (FOnOpen != null)
            {
                FOnOpen(this, Connection);
            }
        }
        
        public void DoClose(TElSSHTunnelConnection Connection)
        {
            if (FOnClose != null)
            {
                FOnClose(this, Connection);
            }
        }
        
        public void DoError(int Error, object Data)
        {
            if (FOnError != null)
            {
                FOnError(this, Error, Data);
            }
        }
        
        public TElCustomSSHTunnel(SBBaseClasses.Component AOwner)
        {
            FConnections = new ArrayList();
            FAutoOpen = true;
            cok = false;
        }
        
        /// <summary>
        /// Leaves the tunnel list first so it no longer holds this tunnel, then frees every
        /// remaining connection before freeing the connection list itself and calling the base
        /// Destroy.
        /// </summary>
        public override void Destroy()
        {
            TunnelList = null;
            TElSSHTunnelConnection Connection;
            // Each pass removes index 0, so Count drops by one per entry and the loop ends; null
            // entries are just dropped.
            while (FConnections.Count > 0)
            {
                Connection = FConnections[0] as TElSSHTunnelConnection;
                FConnections.RemoveAt(0);
                if (Connection != null)
                {
                    object TempObj;
                    TempObj = Connection;
                    // The reference goes through FreeAndNil by ref, and whatever it leaves is cast
                    // back into the local.
                    SBUtils.__Global.FreeAndNil(ref TempObj);
                    Connection = (TElSSHTunnelConnection)TempObj;
                }
            }
            object TempObj1;
            TempObj1 = FConnections;
            SBUtils.__Global.FreeAndNil(ref TempObj1);
            FConnections = (ArrayList)TempObj1;
            base.Destroy();
        }
        
        public void AddConnection(TElSSHTunnelConnection Conn)
        {
            FConnections.Add(Conn);
        }
        
        public void RemoveConnection(TElSSHTunnelConnection Conn)
        {
            FConnections.Remove(Conn);
        }
        
        /// <summary>
        /// Reports error 701 when no list or SSH class is attached and 702 when the SSH class
        /// exists but FActive is false; neither case throws, and only the third branch opens
        /// anything.
        /// </summary>
        public void Open(object Data = null)
        {
            if ((FTunnelList == null) || (FTunnelList.FSSHClass == null))
                DoError(701, Data);
            else if ((FTunnelList != null) && (FTunnelList.FSSHClass != null) && (!FTunnelList.FSSHClass.FActive))
                DoError(702, Data);
            else
            {
                // The write lock is held for the whole InternalOpen, and the finally block
                // releases it even if ConnectTunnel throws.
                FTunnelList.FSSHClass.FSharedResource.WaitToWrite();
                try
                {
                    InternalOpen(Data, null);
                }
                finally
                {
                    FTunnelList.FSSHClass.FSharedResource.Done();
                }
            }
        }
        
        [IndexerName("Connections")]
        public TElSSHTunnelConnection this[int Index]
        {
            get
            {
                return GetConnectionsIntPrp(Index);
            }
        }
        
        public int ConnectionCount
        {
            get
            {
                return GetConnectionCount();
            }
        }
        
        /// <summary>
        /// Returns the live internal list, so changes made by a caller change the tunnel's
        /// connections directly.
        /// </summary>
        public ArrayList ConnectionsList
        {
            get
            {
                return FConnections;
            }
        }
        
        public bool AutoOpen
        {
            get
            {
                return FAutoOpen;
            }
            set
            {
                FAutoOpen = value;
            }
        }
        
        public TElSSHTunnelList TunnelList
        {
            get
            {
                return FTunnelList;
            }
            set
            {
                SetTunnelList(value);
            }
        }
        
        /// <summary>
        /// Combine and Remove with an as-cast; removing the last handler leaves null, which DoOpen
        /// checks before invoking.
        /// </summary>
        public event TTunnelEvent OnOpen
        {
            add 
            {
                FOnOpen = Delegate.Combine(FOnOpen, value) as TTunnelEvent;
            }
            remove 
            {
                FOnOpen = Delegate.Remove(FOnOpen, value) as TTunnelEvent;
            }
        }
        
        public event TTunnelEvent OnClose
        {
            add 
            {
                FOnClose = Delegate.Combine(FOnClose, value) as TTunnelEvent;
            }
            remove 
            {
                FOnClose = Delegate.Remove(FOnClose, value) as TTunnelEvent;
            }
        }
        
        public event TTunnelErrorEvent OnError
        {
            add 
            {
                FOnError = Delegate.Combine(FOnError, value) as TTunnelErrorEvent;
            }
            remove 
            {
                FOnError = Delegate.Remove(FOnError, value) as TTunnelErrorEvent;
            }
        }
    }
    
    /// <summary>
    /// Module-level defaults and helpers shared by the SSH code.
    /// </summary>
    public class __Global
    {
        public static TSSHStandardAlgorithmPriorityTemplate G_DefaultAlgorithmPriorityTemplate = TSSHStandardAlgorithmPriorityTemplate.sapDefault;
        
        internal static TElByteArrayManager G_SSHMemoryManager = null;
        
        /// <summary>
        /// Chooses one encoding by fixed priority: CustomEncoding, then Converter, then the UTF-8
        /// flag, then the default encoding. A null or empty string gives an empty array without
        /// consulting any of them.
        /// </summary>
        public static byte[] SSHEncodeString(string S, bool UseUTF8, System.Text.Encoding CustomEncoding, TPlConverter Converter)
        {
            byte[] Data;
            byte[] Temp;
            byte[] Result;
            if ((S == null ? 0 : S.Length) == 0)
            {
                Result = SBUtils.__Global.EmptyArray();
                return Result;
            }
            if (CustomEncoding != null)
            {
                Result = CustomEncoding.GetBytes(S);
            }
            else if (Converter != null)
            {
                // The converter path turns the string into UTF-16 little-endian bytes, converts
                // them, and passes the output through BytesOfAnsiString.
                Data = System.Text.Encoding.Unicode.GetBytes(S);
                Converter.Convert(Data, out Temp, 0);
                Result = SBUtils.__Global.BytesOfAnsiString(Temp);
            }
            else if (UseUTF8)
            {
                Result = SBStrUtils.__Global.StrToUTF8(S);
            }
            else
            {
                Result = SBStrUtils.__Global.StrToDefEncoding(S);
            }
            return Result;
        }
        
        /// <summary>
        /// Mirrors SSHEncodeString with the same priority order; a null or empty buffer returns an
        /// empty string before any encoding is chosen.
        /// </summary>
        public static string SSHDecodeString(byte[] Buf, bool UseUTF8, System.Text.Encoding CustomEncoding, TPlConverter Converter)
        {
            byte[] Data;
            byte[] Temp;
            string Result;
            if ((Buf == null ? 0 : Buf.Length) == 0)
            {
                Result = "";
                return Result;
            }
            if (CustomEncoding != null)
            {
                Result = CustomEncoding.GetString(Buf, 0, Buf == null ? 0 : Buf.Length);
            }
            else if (Converter != null)
            {
                // Runs the encode path backwards: bytes go through AnsiStringOfBytes and the
                // converter, and the output is read as UTF-16 little-endian.
                Data = SBUtils.__Global.AnsiStringOfBytes(Buf);
                Converter.Convert(Data, out Temp, 0);
                Result = System.Text.Encoding.Unicode.GetString(Temp, 0, Temp == null ? 0 : Temp.Length);
            }
            else if (UseUTF8)
            {
                Result = SBStrUtils.__Global.UTF8ToStr(Buf);
            }
            else
            {
                Result = SBStrUtils.__Global.DefEncodingToStr(Buf);
            }
            return Result;
        }
        
        /// <summary>
        /// Creates the shared manager lazily and registers it with RegisterGlobalObject. The
        /// unlocked test skips the lock once it exists; the second test, under the global lock,
        /// stops two threads that both saw null from each creating one.
        /// </summary>
        public static TElByteArrayManager SSHMemoryManager()
        {
            if (G_SSHMemoryManager == null)
            {
                SBUtils.__Global.AcquireGlobalLock();
                try
                {
                    if (G_SSHMemoryManager == null)
                    {
                        G_SSHMemoryManager = new TElByteArrayManager();
                        SBUtils.__Global.RegisterGlobalObject(G_SSHMemoryManager);
                    }
                }
                finally
                {
                    SBUtils.__Global.ReleaseGlobalLock();
                }
            }
            TElByteArrayManager Result = G_SSHMemoryManager;
            return Result;
        }
    }
    
    /// <summary>
    /// List of tunnels tied to one SSH class object; each tunnel's Open and DoOpen reach that
    /// object through FSSHClass, which is only read in this file.
    /// </summary>
    public class TElSSHTunnelList : TSBControlBase
    {
        protected internal ArrayList FList;
        
        protected internal TElSSHClass FSSHClass;
        
        protected internal int GetCount()
        {
            int Result = FList.Count;
            return Result;
        }
        
        /// <summary>
        /// Returns -1 and leaves the list unchanged when the tunnel is already in it; otherwise it
        /// sets the tunnel's back-reference and returns the new index.
        /// </summary>
        protected internal int Add(TElCustomSSHTunnel Tunnel)
        {
            int Result;
            if (FList.IndexOf(Tunnel) >= 0)
            {
                Result = -1;
                return Result;
            }
            if (Tunnel != null)
                Tunnel.FTunnelList = this;
            Result = FList.Add(Tunnel);
            return Result;
        }
        
        protected internal void Remove(TElCustomSSHTunnel Tunnel)
        {
            FList.Remove(Tunnel);
        }
        
        /// <summary>
        /// Same bounds handling as the tunnel's connection lookup: an index at or past Count gives
        /// null.
        /// </summary>
        public TElCustomSSHTunnel GetTunnels(int Index)
        {
            TElCustomSSHTunnel Result;
            if (Index >= FList.Count)
                Result = null;
            else
                Result = FList[Index] as TElCustomSSHTunnel;
            return Result;
        }
        
        public TElSSHTunnelList(SBBaseClasses.Component AOwner)
        {
            FList = new ArrayList();
            cok = false;
        }
        
        public override void Destroy()
        {
            
            // Walks from last to first because clearing TunnelList calls Remove, which shrinks
            // FList; with three tunnels, i runs 2, 1, 0, and each step removes the element it just
            // read.
            for (int i = FList.Count - 1; i >= 0; i--)
            {
                (FList[i] as TElCustomSSHTunnel).TunnelList = null;
            }
            base.Destroy();
            object TempObj;
            TempObj = FList;
            SBUtils.__Global.FreeAndNil(ref TempObj);
            FList = (ArrayList)TempObj;
        }
        
        public TElSSHClass SSHClass
        {
            get
            {
                return FSSHClass;
            }
        }
        
        [IndexerName("Tunnels")]
        public TElCustomSSHTunnel this[int Index]
        {
            get
            {
                return GetTunnels(Index);
            }
        }
        
        public int Count
        {
            get
            {
                return GetCount();
            }
        }
    }
    
    /// <summary>
    /// Tunnel that carries a subsystem name and an environment list; this class only stores them.
    /// </summary>
    public class TElSubsystemSSHTunnel : TElCustomSSHTunnel
    {
        /// <summary>
        /// The name is kept as bytes, and StringOfBytes and BytesOfString convert it on each get
        /// and set of Subsystem.
        /// </summary>
        private byte[] FSubsystem;
        
        private TElStringList FEnvironment;
        
        private string GetSubsystem()
        {
            string Result = SBUtils.__Global.StringOfBytes(FSubsystem);
            return Result;
        }
        
        private void SetSubsystem(string AValue)
        {
            FSubsystem = SBUtils.__Global.BytesOfString(AValue);
        }
        
        public TElSubsystemSSHTunnel(SBBaseClasses.Component AOwner) : base(AOwner)
        {
            FEnvironment = new TElStringList();
            // Starts as a zero-length array rather than null.
            SBUtils.__Global.SetLength(ref FSubsystem, 0);
            cok = false;
        }
        
        public override void Destroy()
        {
            object TempObj;
            TempObj = FEnvironment;
            SBUtils.__Global.FreeAndNil(ref TempObj);
            FEnvironment = (TElStringList)TempObj;
            base.Destroy();
        }
        
        public string Subsystem
        {
            get
            {
                return GetSubsystem();
            }
            set
            {
                SetSubsystem(value);
            }
        }
        
        public TElStringList Environment
        {
            get
            {
                return FEnvironment;
            }
        }
    }
    
    /// <summary>
    /// Tunnel with a list of commands: Command reads and writes entry 0, and ActiveCommand holds an
    /// index into the list.
    /// </summary>
    public class TElCommandSSHTunnel : TElInteractiveSSHTunnel
    {
        private TElStringList FCommands;
        
        private int FActiveCommand;
        
        /// <summary>
        /// Values out of range are ignored without error; with two commands, setting 2 or -1 keeps
        /// the old value, and with no commands it stays 0.
        /// </summary>
        protected void SetActiveCommand(int Value)
        {
            if (Value >= 0 && Value < FCommands.Count)
            {
                FActiveCommand = Value;
            }
        }
        
        /// <summary>
        /// Returns an empty string when there are no commands.
        /// </summary>
        protected string GetCommand()
        {
            string Result;
            if (FCommands.Count > 0)
            {
                Result = FCommands[0];
            }
            else
            {
                Result = "";
            }
            return Result;
        }
        
        /// <summary>
        /// Adds the first entry when the list is empty, otherwise replaces entry 0; later commands
        /// are left as they are.
        /// </summary>
        protected void SetCommand(string ACommand)
        {
            if (FCommands.Count == 0)
            {
                FCommands.Add(ACommand);
            }
            else
            {
                FCommands[0] = ACommand;
            }
        }
        
        public TElCommandSSHTunnel(SBBaseClasses.Component AOwner) : base(AOwner)
        {
            FCommands = new TElStringList();
            FActiveCommand = 0;
        }
        
        /// <summary>
        /// Chains to the owner constructor with a null owner.
        /// </summary>
        public TElCommandSSHTunnel() : this(null)
        {
        }
        
        public override void Destroy()
        {
            object TempObj;
            TempObj = FCommands;
            SBUtils.__Global.FreeAndNil(ref TempObj);
            FCommands = (TElStringList)TempObj;
            base.Destroy();
        }
        
        public string Command
        {
            get
            {
                return GetCommand();
            }
            set
            {
                SetCommand(value);
            }
        }
        
        public TElStringList Commands
        {
            get
            {
                return FCommands;
            }
        }
        
        public int ActiveCommand
        {
            get
            {
                return FActiveCommand;
            }
            set
            {
                SetActiveCommand(value);
            }
        }
    }
    
    /// <summary>
    /// Tunnel that may request a terminal, carries an environment list and optional terminal info,
    /// and passes terminal size changes on to every open connection.
    /// </summary>
    public class TElInteractiveSSHTunnel : TElCustomSSHTunnel
    {
        private TElTerminalInfo FTerminalInfo;
        
        private TElStringList FEnvironment;
        
        private bool FRequestTerminal;
        
        /// <summary>
        /// Built once in the constructor and reused, so the same delegate goes to
        /// AddChangeNotification and RemoveChangeNotification.
        /// </summary>
        private TSBTerminalChangeNotificationEvent TerminalChangeHandler;

        protected TElTerminalInfo GetTerminalInfo()
        {
            TElTerminalInfo Result = FTerminalInfo;
            return Result;
        }

        /// <summary>
        /// Unsubscribes from the previous info object when a different one replaces it, then
        /// subscribes to the new one; assigning null leaves no subscription on a new object.
        /// </summary>
        protected void SetTerminalInfo(TElTerminalInfo Info)
        {
            if ((Info != FTerminalInfo) && (FTerminalInfo != null))
            {
                FTerminalInfo.RemoveChangeNotification(TerminalChangeHandler);
            }

            FTerminalInfo = Info;

            if (FTerminalInfo != null)
            {
                FTerminalInfo.AddChangeNotification(TerminalChangeHandler);
            }
        }

        /// <summary>
        /// Called when the terminal info changes: for each connection it sends the columns, rows,
        /// width and height over that connection's remote channel through its FParent. It does
        /// nothing unless the tunnel is in a list with an SSH class and has terminal info.
        /// </summary>
        protected void TerminalChange(object Sender)
        {
            if ((FTunnelList != null) && (FTunnelList.SSHClass != null) && (FTerminalInfo != null))
            {
                for (int i = 0, loopTo = ConnectionCount - 1; i <= loopTo; i++)
                {
                    this[i].FParent.SendTerminalResize(this[i].FRemoteChannel, FTerminalInfo.Cols, FTerminalInfo.Rows, FTerminalInfo.Width, FTerminalInfo.Height);
                }
            }
        }

        public TElInteractiveSSHTunnel(SBBaseClasses.Component AOwner) : base(AOwner)
        {
            FTerminalInfo = null;
            FEnvironment = new TElStringList();
            TerminalChangeHandler = TerminalChange;
            // A terminal is requested by default, while FTerminalInfo stays null until it is set.
            FRequestTerminal = true;
            cok = false;
        }

        public override void Destroy()
        {
            object TempObj;
            TempObj = FEnvironment;
            SBUtils.__Global.FreeAndNil(ref TempObj);
            FEnvironment = (TElStringList)TempObj;
            base.Destroy();
        }

        public TElTerminalInfo TerminalInfo
        {
            get
            {
                return GetTerminalInfo();
            }
            set
            {
                SetTerminalInfo(value);
            }
        }
        
        public TElStringList Environment
        {
            get
            {
                return FEnvironment;
            }
        }
        
        public bool RequestTerminal
        {
            get
            {
                return FRequestTerminal;
            }
            set
            {
                FRequestTerminal = value;
            }
        }
    }
}
