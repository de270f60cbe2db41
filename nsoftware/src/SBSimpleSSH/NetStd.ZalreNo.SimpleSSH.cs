/*
 * Wraps an SSH client in a blocking session that runs a shell, one or more commands, or a named
 * subsystem. Open chooses the kind of tunnel, starts the client and pumps DoMessageLoop until
 * OnTunnelOpen hands over the channel connection. The tunnel's data callbacks append standard
 * output and extended data to two growable buffers. ReceiveData and the text helpers drain those
 * buffers in arrival order. ExecuteCommand either opens a fresh connection for one command or adds
 * a command tunnel to an active one, then polls until the session ends, times out or goes idle.
 * Exit status, signal and message are copied from the connection when it closes, and are reset
 * when the next command request is sent.
 */
namespace SBSimpleSSH
{
using System;

using SBUtils;
using SBTypes;
using SBBaseClasses;
using SBStringList;
using SBSSHCommon;
using SBDumper;
using SBSSHBaseClient;
using SBSSHClient;
using SBSSHTerm;
using SBStrUtils;
using SBThreading;

/// <summary>
/// A client that exposes one SSH channel through blocking calls: send bytes, receive bytes, or run
/// a command and collect its output.
/// </summary>
[PopulateAsyncMethods(true)]
public class TElSimpleSSHClient : TElSSHBaseClient
{
    /// <summary>
    /// The open channel, set by OnTunnelOpen and cleared by OnTunnelClose. Open, PrepareTunnel and
    /// Close(true) loop on whether it is null, and GetActive reads it.
    /// </summary>
    protected internal TElSSHTunnelConnection FConnection;
    /// <summary>
    /// Zero means no tunnel error. HandleTunnelError sets it to a non-zero value, and Open and
    /// PrepareTunnel reset it before they start waiting.
    /// </summary>
    protected internal int FTunnelErrorCode;
    protected internal TElTerminalInfo FTerminalInfo;
    protected internal TElStringList FEnvironment;
    /// <summary>
    /// Holds extended (standard error) data that has not been read yet. Its capacity can exceed
    /// FExtDataLen, and only the first FExtDataLen bytes are valid.
    /// </summary>
    protected internal byte[] FExtDataBuf;
    protected internal int FExtDataLen;
    /// <summary>
    /// Starts at 1 and is overwritten by each extended-data packet, so it reflects only the most
    /// recent packet's type.
    /// </summary>
    protected internal int FExtDataType;
    /// <summary>
    /// Set to true when ReceiveData starts, and tested in ReceiveData's wait condition.
    /// </summary>
    protected internal bool FDataReceived;
    /// <summary>
    /// The command list. If it is empty and no subsystem is set, Open starts a shell. Otherwise
    /// Open copies every entry into the command tunnel.
    /// </summary>
    protected internal TElStringList FCommands;
    /// <summary>
    /// A non-empty value selects subsystem mode in Open and takes precedence over Commands.
    /// </summary>
    protected internal String FSubsystem;
    protected internal TSSHErrorEvent FOnTunnelError;
    protected internal TSSHCommandExecutionEvent FOnSendCommandRequest;
    protected internal TSSHCommandCompletedEvent FOnCommandCompleted;
    protected internal bool FRequestTerminal;
    protected internal int FExitStatus;
    protected internal String FExitSignal;
    protected internal String FExitMessage;
    /// <summary>
    /// When true, OnTunnelOpen closes the local side of a command or subsystem channel right away.
    /// </summary>
    protected internal bool FSendCommandEOF;
    /// <summary>
    /// Enables the stepped idle sleeps in InternalExecuteCommand's polling loop.
    /// </summary>
    protected internal bool FThrottleControl;
    protected internal bool FRaiseExceptionOnCommandTimeout;
    protected internal bool FRaiseExceptionOnTunnelFailure;
    protected internal bool FCheckForIncomingDataOnSend;
    
    
    /// <summary>
    /// Lets the base class and InternalExecuteCommand see unread bytes in either buffer. This keeps
    /// draining going after the session has become inactive.
    /// </summary>
    protected internal override bool DataAreInBuffers()
    {
        return (FDataLen > 0) || (FExtDataLen > 0);
    }
    
    /// <summary>
    /// Returns a fixed receive check wait of 1, while the send check below uses SocketTimeout.
    /// </summary>
    protected internal override int GetCheckWaitTimeForReceive()
    {
        int Result;
        Result = 1;
        return Result;
    }
    
    protected internal override int GetCheckWaitTimeForSend()
    {
        int Result;
        Result = SocketTimeout;
        return Result;
    }
    
    /// <summary>
    /// Handles the channel's close event. It records exit information first, so the completion
    /// handler and the ExitStatus property agree. For a command tunnel it names the active command
    /// while the index is in range; otherwise it falls back to the tunnel's single Command. For
    /// example, ActiveCommand 2 with two commands falls back to Command.
    /// </summary>
    protected internal void DoConnClosed(Object Sender, TSSHCloseType CloseType)
    {
        if (Sender is TElSSHTunnelConnection)
        {
            TElSSHTunnelConnection conn = Sender as TElSSHTunnelConnection;
            CopyExitInfo(conn);
            if (conn.Tunnel is TElCommandSSHTunnel)
            {
                String cmd;
                if ((conn.Tunnel as TElCommandSSHTunnel).ActiveCommand >= 0 && (conn.Tunnel as TElCommandSSHTunnel).ActiveCommand < (conn.Tunnel as TElCommandSSHTunnel).Commands.Count)
                    cmd = (conn.Tunnel as TElCommandSSHTunnel).Commands[(conn.Tunnel as TElCommandSSHTunnel).ActiveCommand];
                else
                    cmd = (conn.Tunnel as TElCommandSSHTunnel).Command;
                DoCommandCompleted(cmd, conn.ExitStatus, conn.ExitMessage, conn.ExitSignal);
            }
        }
    }
    
    /// <summary>
    /// Runs the user handler before clearing the exit fields, so the handler still sees the
    /// previous command's results. The next command then starts from status 0 with empty signal and
    /// message.
    /// </summary>
    protected internal void DoSendCommandRequest(Object Sender, String Command, int CommandIdx)
    {
        if (FOnSendCommandRequest != null)
            FOnSendCommandRequest((TSBComponentBase)(this), Command, CommandIdx);
        FExitStatus = 0;
        FExitSignal = "";
        FExitMessage = "";
    }
    
    protected internal void DoCommandCompleted(String Command, int ExitStatus, String ExitMessage, String ExitSignal)
    {
        if (FOnCommandCompleted != null)
            FOnCommandCompleted((TSBComponentBase)(this), Command, ExitStatus, ExitMessage, ExitSignal);
    }
    
    /// <summary>
    /// Stores the channel and attaches the data, extended-data and close handlers. OnTunnelClose
    /// detaches them again, and each Open or PrepareTunnel wait loop ends once this assignment is
    /// made.
    /// </summary>
    protected internal void OnTunnelOpen(Object Sender, TElSSHTunnelConnection Conn)
    {
        FConnection = Conn as TElSSHClientTunnelConnection;
        FConnection.OnData += new TSSHDataEvent(OnTunnelData);
        FConnection.OnExtendedData += new TSSHDataEvent(OnTunnelExtData);
        FConnection.OnClose += new TSSHChannelCloseEvent(DoConnClosed);
        // Closing only the local side with false signals end of input to a command or subsystem
        // that should not wait for stdin.
        if (((FConnection.Tunnel is TElCommandSSHTunnel) || (FConnection.Tunnel is TElSubsystemSSHTunnel)) && FSendCommandEOF)
            FConnection.CloseLocal(false);
    }
    
    /// <summary>
    /// Copies exit information before the handlers are detached. Removal with new delegate
    /// instances works because delegates with the same target and method compare equal. Clearing
    /// FConnection makes GetActive false for shell and subsystem tunnels.
    /// </summary>
    protected internal void OnTunnelClose(Object Sender, TElSSHTunnelConnection Conn)
    {
        if (Conn != null)
            CopyExitInfo(Conn);
        if (FConnection != null)
        {
            FConnection.OnData -= new TSSHDataEvent(OnTunnelData);
            FConnection.OnExtendedData -= new TSSHDataEvent(OnTunnelExtData);
            FConnection.OnClose -= new TSSHChannelCloseEvent(DoConnClosed);
        }
        FConnection = null;
    }
    
    /// <summary>
    /// Substitutes 705 when the reported code is zero, so FTunnelErrorCode becomes non-zero and the
    /// wait loops notice the failure. The user handler still receives the original Code.
    /// </summary>
    protected internal void HandleTunnelError(Object Sender, int Code, Object Data)
    {
        if (Code != 0)
            FTunnelErrorCode = Code;
        else
            FTunnelErrorCode = 705;
        if (FOnTunnelError != null)
            FOnTunnelError((TSBComponentBase)(this), Code);
    }
    
    /// <summary>
    /// Appends channel data to FDataBuf and grows it only to the exact size needed. For example,
    /// with FDataLen 10, capacity 10 and 5 new bytes, the buffer is resized to 15, the bytes are
    /// copied at offset 10 and FDataLen becomes 15. A null or empty buffer is logged and then
    /// ignored.
    /// </summary>
    protected internal void OnTunnelData(Object Sender, byte[] Buffer)
    {
        int Len;
        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
        {
            Len = (Buffer != null) ? Buffer.Length : 0;
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSHClient", "SBSimpleSSH", "TElSimpleSSHClient", "OnTunnelData", "Tunnel data received (" + SBStrUtils.__Global.IntToStr(Len) + " bytes)");
        }
        if (Buffer == null)
            return;
        Len = (Buffer != null) ? Buffer.Length : 0;
        if (Len == 0)
            return;
        Len = (Buffer != null) ? Buffer.Length : 0;
        if (((FDataBuf != null) ? FDataBuf.Length : 0) < FDataLen + Len)
            SBUtils.__Global.SetLength(ref FDataBuf, FDataLen + Len);
        SBUtils.__Global.SBMove(Buffer, 0, FDataBuf, FDataLen, Len);
        FDataLen = FDataLen + Len;
    }
    
    /// <summary>
    /// Mirrors OnTunnelData for extended data, then records the sender's extended data type.
    /// </summary>
    protected internal void OnTunnelExtData(Object Sender, byte[] Buffer)
    {
        int Len;
        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
        {
            Len = (Buffer != null) ? Buffer.Length : 0;
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSHClient", "SBSimpleSSH", "TElSimpleSSHClient", "OnTunnelExtData", "Tunnel extended data received (" + SBStrUtils.__Global.IntToStr(Len) + " bytes)");
        }
        Len = (Buffer != null) ? Buffer.Length : 0;
        if (((FExtDataBuf != null) ? FExtDataBuf.Length : 0) < FExtDataLen + Len)
            SBUtils.__Global.SetLength(ref FExtDataBuf, FExtDataLen + Len);
        SBUtils.__Global.SBMove(Buffer, 0, FExtDataBuf, FExtDataLen, Len);
        FExtDataLen = FExtDataLen + Len;
        if (Sender is TElSSHClientTunnelConnection)
            FExtDataType = (Sender as TElSSHClientTunnelConnection).ExtendedDataType;
    }
    
    protected internal void CopyExitInfo(TElSSHTunnelConnection Conn)
    {
        FExitStatus = Conn.ExitStatus;
        FExitSignal = Conn.ExitSignal;
        FExitMessage = Conn.ExitMessage;
    }
    
    /// <summary>
    /// Detaches the tunnel from the tunnel list before freeing it. The object temporary is needed
    /// because FreeAndNil takes an object by reference, and it leaves FTunnel null.
    /// </summary>
    protected internal void ReleaseTunnel()
    {
        if (FTunnel != null)
        {
            FTunnel.TunnelList = null;
            object __temp1 = FTunnel;
            SBUtils.__Global.FreeAndNil(ref __temp1);
            FTunnel = (TElCustomSSHTunnel)__temp1;
        }
    }
    
    /// <summary>
    /// Same release for a caller-held tunnel, such as the one InternalExecuteCommand gets from
    /// PrepareTunnel.
    /// </summary>
    protected internal void ReleaseTunnel(ref TElCustomSSHTunnel Tunnel)
    {
        if (Tunnel != null)
        {
            Tunnel.TunnelList = null;
            object __temp1 = Tunnel;
            SBUtils.__Global.FreeAndNil(ref __temp1);
            Tunnel = (TElCustomSSHTunnel)__temp1;
        }
    }
    
    /// <summary>
    /// Adds a command tunnel to a client that is already connected and waits for its channel. The
    /// loop stops on a channel, a connection error, or a tunnel error. A tunnel error ends the loop
    /// even when RaiseExceptionOnTunnelFailure is false, and in that case the tunnel is returned
    /// without an exception. The caller owns the result and must release it.
    /// </summary>
    protected internal TElCustomSSHTunnel PrepareTunnel(String Cmd)
    {
        TElCustomSSHTunnel Result;
        FTunnelErrorCode = 0;
        Result = new TElCommandSSHTunnel();
        (Result as TElCommandSSHTunnel).RequestTerminal = FRequestTerminal;
        (Result as TElCommandSSHTunnel).Environment.Assign(FEnvironment);
        (Result as TElCommandSSHTunnel).TerminalInfo = FTerminalInfo;
        (Result as TElCommandSSHTunnel).Command = Cmd;
        Result.AutoOpen = false;
        Result.TunnelList = FTunnelList;
        Result.OnOpen += new TTunnelEvent(OnTunnelOpen);
        Result.OnClose += new TTunnelEvent(OnTunnelClose);
        Result.OnError += new TTunnelErrorEvent(HandleTunnelError);
        // Open is called here because AutoOpen was switched off above, after all handlers were
        // attached so no event is missed.
        Result.Open(null);
        while ((FConnection == null) && (FErrorCode == 0) && (FTunnelErrorCode == 0))
        {
            if (!DoMessageLoop(false))
            {
                // A failing message loop is recorded as error 501, which ends the loop and leads
                // to the throw below.
                FErrorCode = 501;
                DoError(this, FErrorCode);
            }
            if ((FTunnelErrorCode != 0) && RaiseExceptionOnTunnelFailure)
                break;
        }
        if (FErrorCode != 0)
            throw new EElSimpleSSHClientError(FErrorCode, "Connection failed due to error %d", FErrorCode);
        if ((FTunnelErrorCode != 0) && RaiseExceptionOnTunnelFailure)
            throw new EElSimpleSSHClientError(FTunnelErrorCode, "Failed to open SSH tunnel due to error %d", FTunnelErrorCode);
        return Result;
    }
    
    /// <summary>
    /// For a command tunnel, the session counts as active while the client is up and either no
    /// channel exists yet or ActiveCommand is still within the list. For example, with two commands
    /// and ActiveCommand 2 it is inactive. Other tunnels also need an open channel.
    /// </summary>
    protected internal override bool GetActive()
    {
        bool Result;
        Result = false;
        if (FTunnel is TElCommandSSHTunnel)
            Result = FClient.Active && ((FConnection == null) || ((FTunnel as TElCommandSSHTunnel).Commands.Count > (FTunnel as TElCommandSSHTunnel).ActiveCommand));
        else
            Result = FClient.Active && (FConnection != null);
        return Result;
    }
    
    /// <summary>
    /// A non-empty value replaces only the first command or adds one. For example, ["a","b"] with
    /// "c" gives ["c","b"]. An empty or null value clears the whole list.
    /// </summary>
    protected internal void SetCommand(String Value)
    {
        if (((Value != null) ? Value.Length : 0) > 0)
        {
            if (FCommands.Count > 0)
                FCommands[0] = Value;
            else
                FCommands.Add(Value);
        }
        else
            FCommands.Clear();
    }
    
    /// <summary>
    /// Also pushes the value into a live shell or command tunnel. A subsystem tunnel is left
    /// unchanged.
    /// </summary>
    protected internal void SetTerminalInfo(TElTerminalInfo Value)
    {
        FTerminalInfo = Value;
        if (FTunnel != null)
        {
            if (FTunnel is TElShellSSHTunnel)
                (FTunnel as TElShellSSHTunnel).TerminalInfo = Value;
            else
                if (FTunnel is TElCommandSSHTunnel)
                    (FTunnel as TElCommandSSHTunnel).TerminalInfo = Value;
        }
    }
    
    /// <summary>
    /// Runs Cmd and returns its standard output. Extended data is either appended to the result or
    /// collected into StdErrData. The method polls ReceiveData until the session ends and the
    /// buffers are empty, the idle exit applies, or FCommandTimeout elapses.
    /// </summary>
    protected byte[] InternalExecuteCommand(String Cmd, ref byte[] StdErrData, bool RedirectStdErr, bool KeepConnectionOpen)
    {
        byte[] Result;
        uint TickCount;
        byte[] Buf = null;
        byte[] ExtBuf = null;
        int Len;
        int ExtLen;
        int PassedEmptyIterCount;
        int SleepTimeout;
        byte[] TmpBuf;
        byte[] TmpSerBuf;
        bool WasActive;
        TElCustomSSHTunnel Tunnel = null;
        // Scratch buffers of 64 KB each bound how much a single ReceiveData call can return per
        // stream.
        SBUtils.__Global.SetLength(ref Buf, 65536);
        SBUtils.__Global.SetLength(ref ExtBuf, 65536);
        bool Timeout;
        Result = SBUtils.__Global.EmptyArray();
        StdErrData = SBUtils.__Global.EmptyArray();
        WasActive = this.Active;
        Timeout = false;
        // An active session gets an extra command tunnel. Otherwise a fresh connection is opened
        // whose only command is Cmd.
        if (WasActive)
            Tunnel = PrepareTunnel(Cmd);
        else
        {
            FCommands.Clear();
            Command = Cmd;
            Open();
            // Set after Open, because Open resets CloseIfNoActiveTunnels to true.
            if (KeepConnectionOpen)
                FClient.CloseIfNoActiveTunnels = false;
        }
        try
        {
            try
            {
                PassedEmptyIterCount = 0;
                TickCount = SBUtils.__Global.GetTickCount();
                for (;;)
                {
                    // The timeout counts from the start of the command, not from the last data
                    // received.
                    if (SBUtils.__Global.TickDiff(TickCount, SBUtils.__Global.GetTickCount()) > FCommandTimeout)
                    {
                        Timeout = true;
                        break;
                    }
                    // Once the session is inactive the loop reads without waiting, so buffered
                    // bytes are still drained. Otherwise it waits up to 500 for data.
                    if (!(this.Active) || CanReceive(500))
                    {
                        Len = 65536;
                        ExtLen = 65536;
                        ReceiveData(ref Buf, ref Len, ref ExtBuf, ref ExtLen);
                        if (Len > 0)
                        {
                            TmpBuf = Result;
                            TmpSerBuf = SBUtils.__Global.CloneArray(Buf, 0, Len);
                            Result = SBUtils.__Global.SBConcatArrays(TmpBuf, TmpSerBuf);
                            SBUtils.__Global.ReleaseArray(ref TmpBuf);
                            SBUtils.__Global.ReleaseArray(ref TmpSerBuf);
                        }
                        if (ExtLen > 0)
                        {
                            // With RedirectStdErr, extended data is interleaved into the result in
                            // the order the reads return it.
                            if (RedirectStdErr)
                            {
                                TmpBuf = Result;
                                TmpSerBuf = SBUtils.__Global.CloneArray(ExtBuf, 0, ExtLen);
                                Result = SBUtils.__Global.SBConcatArrays(TmpBuf, TmpSerBuf);
                                SBUtils.__Global.ReleaseArray(ref TmpBuf);
                                SBUtils.__Global.ReleaseArray(ref TmpSerBuf);
                            }
                            else
                            {
                                TmpSerBuf = StdErrData;
                                TmpBuf = SBUtils.__Global.CloneArray(ExtBuf, 0, ExtLen);
                                StdErrData = SBUtils.__Global.SBConcatArrays(TmpSerBuf, TmpBuf);
                                SBUtils.__Global.ReleaseArray(ref TmpBuf);
                                SBUtils.__Global.ReleaseArray(ref TmpSerBuf);
                            }
                        }
                        // Counts consecutive reads that returned nothing. Any data resets the
                        // count to 0.
                        if ((Len + ExtLen) > 0)
                            PassedEmptyIterCount = 0;
                        else
                            PassedEmptyIterCount++;
                        SleepTimeout = 0;
                        // Stepped back-off. Reads 1 to 20 with no data do not sleep, reads 21 to
                        // 120 sleep 50, and from read 121 the loop sleeps 500.
                        if (FThrottleControl)
                        {
                            if (PassedEmptyIterCount > 120)
                                SleepTimeout = 500;
                            else
                                if (PassedEmptyIterCount > 20)
                                SleepTimeout = 50;
                            else
                                SleepTimeout = 0;
                        }
                    }
                    else
                        SleepTimeout = 0;
                    // The loop only finishes normally after the session ends and both buffers are
                    // empty.
                    if (!(this.Active) && !DataAreInBuffers())
                        break;
                    // Keeps polling while the client will close itself, the last read had data, or
                    // a channel is still open. With the connection kept open and no channel, one
                    // idle read ends the loop.
                    if (FClient.CloseIfNoActiveTunnels || (PassedEmptyIterCount == 0) || (FConnection != null))
                    {
                        SBThreading.__Global.Sleep(SleepTimeout);
                        continue;
                    }
                    break;
                }
            }
            finally
            {
                // Cleanup runs even on an exception. The extra tunnel is released, and the
                // connection is closed after flushing unless it was asked to stay open.
                if (WasActive)
                    ReleaseTunnel(ref Tunnel);
                if (!KeepConnectionOpen)
                    Close(true);
                SBUtils.__Global.ReleaseArray(ref Buf);
                SBUtils.__Global.ReleaseArray(ref ExtBuf);
            }
        }
        catch (Exception E)
        {
            // When the default handler returns false, the exception is swallowed and whatever
            // output has been collected is returned.
            if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                throw;
        }
        // Raised only after cleanup, and only when the option is enabled. Otherwise the partial
        // output is returned.
        if (Timeout && FRaiseExceptionOnCommandTimeout)
            throw new EElSimpleSSHClientError("Command execution timeout exceeded");
        return Result;
    }
    
    protected bool GetUseUTF8()
    {
        bool Result;
        Result = FClient.UseUTF8;
        return Result;
    }
    
    protected long GetTotalBytesSent()
    {
        long Result;
        Result = FClient.TotalBytesSent;
        return Result;
    }
    
    protected long GetTotalBytesReceived()
    {
        long Result;
        Result = FClient.TotalBytesReceived;
        return Result;
    }
    
    /// <summary>
    /// Sets defaults: a terminal is requested, throttling and the send-side receive check are on,
    /// and both exception options are off. Subscribing to FClient's command request event resets
    /// the exit information for each new command.
    /// </summary>
    public TElSimpleSSHClient(TSBComponentBase AOwner)
    {
        FEnvironment = new TElStringList();
        FCommands = new TElStringList();
        FRequestTerminal = true;
        FExitStatus = 0;
        FExitSignal = "";
        FExitMessage = "";
        FExtDataType = 1;
        FSendCommandEOF = false;
        FThrottleControl = true;
        FRaiseExceptionOnCommandTimeout = false;
        FRaiseExceptionOnTunnelFailure = false;
        FCheckForIncomingDataOnSend = true;
        FClient.OnSendCommandRequest += new TSSHCommandExecutionEvent(DoSendCommandRequest);
    }
    
    public TElSimpleSSHClient() : 
            this(null)
    {
    }
    
    /// <summary>
    /// Frees the owned lists and the tunnel before the base class tears down the rest.
    /// </summary>
    public override void Destroy()
    {
        object __temp1 = FEnvironment;
        SBUtils.__Global.FreeAndNil(ref __temp1);
        FEnvironment = (TElStringList)__temp1;
        __temp1 = FTunnel;
        SBUtils.__Global.FreeAndNil(ref __temp1);
        FTunnel = (TElCustomSSHTunnel)__temp1;
        __temp1 = FCommands;
        SBUtils.__Global.FreeAndNil(ref __temp1);
        FCommands = (TElStringList)__temp1;
        SBUtils.__Global.ReleaseArray(ref FExtDataBuf);
        SBUtils.__Global.ReleaseString(ref FSubsystem);
        base.Destroy();
    }
    
    /// <summary>
    /// Closes silently when the session is not active. Both receive buffers are then emptied, so
    /// any unread data is lost.
    /// </summary>
    public void Close()
    {
        FSocketSilentClose = !(Active);
        try
        {
            FClient.Close(FSocketSilentClose);
        }
        finally
        {
            FSocketSilentClose = false;
        }
        ReleaseTunnel();
        FDataLen = 0;
        SBUtils.__Global.SetLength(ref FDataBuf, 0);
        FExtDataLen = 0;
        SBUtils.__Global.SetLength(ref FExtDataBuf, 0);
    }
    
    /// <summary>
    /// Pumps the message loop until the channel has flushed its unsent data. The loop stops early
    /// if the client drops or the message loop fails, which is recorded as 501.
    /// </summary>
    public void Close(bool FlushPendingData)
    {
        if (FlushPendingData)
        {
            while (((FConnection != null) && FConnection.HasUnsentData && FClient.Active) && (FErrorCode == 0))
            {
                if (!DoMessageLoop(false))
                {
                    FErrorCode = 501;
                    DoError(this, FErrorCode);
                }
            }
            Close();
        }
        else
            Close();
    }
    
    /// <summary>
    /// Resets per-session state, connects, and blocks until the channel is open. It throws on a
    /// connection error, and on a tunnel error only when RaiseExceptionOnTunnelFailure is set.
    /// </summary>
    public override void Open()
    {
        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
        {
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSHClient", "SBSimpleSSH", "TElSimpleSSHClient", "Open", "Establishing new connection");
        }
        FTunnelErrorCode = 0;
        FConnection = null;
        FExitStatus = 0;
        FExitSignal = "";
        FExitMessage = "";
        FKbdIntName = "";
        FKbdIntInstruction = "";
        ReleaseTunnel();
        base.Open();
        // Makes the client close once its last tunnel closes. InternalExecuteCommand overrides
        // this afterwards when the connection should stay open.
        FClient.CloseIfNoActiveTunnels = true;
        // The mode is chosen in order: subsystem if one is named, otherwise shell when Commands is
        // empty, otherwise command.
        if (((FSubsystem != null) ? FSubsystem.Length : 0) > 0)
        {
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSHClient", "SBSimpleSSH", "TElSimpleSSHClient", "Open", "Mode: subsystem");
            }
            FTunnel = new TElSubsystemSSHTunnel(null);
            (FTunnel as TElSubsystemSSHTunnel).Subsystem = FSubsystem;
            (FTunnel as TElSubsystemSSHTunnel).Environment.Assign(FEnvironment);
        }
        else
        {
            if (Commands.Count == 0)
            {
                if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
                {
                    SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSHClient", "SBSimpleSSH", "TElSimpleSSHClient", "Open", "Mode: shell");
                }
                FTunnel = new TElShellSSHTunnel(null);
            }
            else
            {
                if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
                {
                    SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSHClient", "SBSimpleSSH", "TElSimpleSSHClient", "Open", "Mode: command (" + Commands[0] + ")");
                }
                FTunnel = new TElCommandSSHTunnel();
                for (int i = 0; i <= Commands.Count - 1; i++)
                    (FTunnel as TElCommandSSHTunnel).Commands.Add(Commands[i]);
            }
            (FTunnel as TElInteractiveSSHTunnel).Environment.Assign(FEnvironment);
            (FTunnel as TElInteractiveSSHTunnel).TerminalInfo = FTerminalInfo;
            (FTunnel as TElInteractiveSSHTunnel).RequestTerminal = RequestTerminal;
        }
        // Handlers are attached before FClient.Open so the tunnel's open and error events are not
        // missed.
        FTunnel.TunnelList = FTunnelList;
        FTunnel.OnOpen += new TTunnelEvent(OnTunnelOpen);
        FTunnel.OnClose += new TTunnelEvent(OnTunnelClose);
        FTunnel.OnError += new TTunnelErrorEvent(HandleTunnelError);
        FClient.Open();
        // The first phase waits for the SSH connection itself, and the loop below then waits for
        // the channel.
        while ((FClient.Active == false) && (FErrorCode == 0))
        {
            if (!DoMessageLoop(false))
            {
                FErrorCode = 501;
                DoError(this, FErrorCode);
            }
            if ((FTunnelErrorCode != 0) && RaiseExceptionOnTunnelFailure)
                break;
        }
        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
        {
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSHClient", "SBSimpleSSH", "TElSimpleSSHClient", "Open", "SSH connection established. Waiting for shell connection to be opened.");
        }
        while ((FConnection == null) && (FErrorCode == 0))
        {
            if (!DoMessageLoop(false))
            {
                FErrorCode = 501;
                DoError(this, FErrorCode);
            }
            if ((FTunnelErrorCode != 0) && RaiseExceptionOnTunnelFailure)
                break;
        }
        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
        {
            if (FErrorCode == 0)
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSHClient", "SBSimpleSSH", "TElSimpleSSHClient", "Open", "Shell connection opened.");
            else
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSHClient", "SBSimpleSSH", "TElSimpleSSHClient", "Open", "Shell connection is not opened");
        }
        if (FErrorCode != 0)
            throw new EElSimpleSSHClientError(FErrorCode, "Connection failed due to error %d", FErrorCode);
        if ((FTunnelErrorCode != 0) && RaiseExceptionOnTunnelFailure)
            throw new EElSimpleSSHClientError(FTunnelErrorCode, "Failed to open SSH tunnel due to error %d", FTunnelErrorCode);
    }
    
    /// <summary>
    /// Buffered data answers true at once. A timeout of -2 checks only the buffers and never waits
    /// on the socket.
    /// </summary>
    public override bool CanReceive(int Timeout)
    {
        bool Result;
        if ((FDataLen > 0) || (FExtDataLen > 0))
            Result = true;
        else
            if (Timeout == -2)
            Result = false;
        else
            Result = base.CanReceive(Timeout);
        return Result;
    }
    
    /// <summary>
    /// A null buffer is sent as zero bytes.
    /// </summary>
    public void SendData(byte[] Buffer)
    {
        SendData(Buffer, 0, (Buffer != null) ? Buffer.Length : 0);
    }
    
    /// <summary>
    /// When no channel is open the bytes are not sent and no error is raised. Afterwards, readable
    /// input on the internal socket is processed, so incoming data and window updates are handled
    /// during long sends.
    /// </summary>
    public void SendData(byte[] Buffer, int StartIndex, int Count)
    {
        FLastOpTick = SBUtils.__Global.GetTickCount();
        if (FConnection != null)
            FConnection.SendData(Buffer, StartIndex, Count);
        if (FCheckForIncomingDataOnSend && FDoUseInternalSocket)
        {
            while (FSocket.CanReceive(0))
                FClient.DataAvailable();
        }
    }
    
    /// <summary>
    /// Size and StdErrSize give the capacity on entry and the bytes copied on return. The call
    /// blocks until either buffer holds data, the client stops, or DataAvailable raises the client
    /// error, which only ends the wait. A failing message loop throws.
    /// </summary>
    public void ReceiveData(ref byte[] Buffer, ref int Size, ref byte[] StdErrBuffer, ref int StdErrSize)
    {
        int i;
        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
        {
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSHClient", "SBSimpleSSH", "TElSimpleSSHClient", "ReceiveData", "Start");
        }
        FLastOpTick = SBUtils.__Global.GetTickCount();
        FDataReceived = true;
        while ((FDataLen == 0) && (FExtDataLen == 0) && FDataReceived && FClient.Active)
        {
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSHClient", "SBSimpleSSH", "TElSimpleSSHClient", "ReceiveData", "Size is greater than FDataLen. Calling DoMessageLoop.");
            }
            if (DoMessageLoop(true))
            {
                try
                {
                    FClient.DataAvailable();
                }
                catch (EElSimpleSSHClientError E)
                {
                    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
                    {
                        SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "SSHClient", "SBSimpleSSH", "TElSimpleSSHClient", "ReceiveData", E);
                    }
                    break;
                }
            }
            else
            {
                throw new EElSimpleSSHClientError(94209, "Connection error %d", 501);
            }
        }
        // Copies from the front and shifts the rest down. For example, 100 buffered bytes with
        // Size 40 leave 60 buffered, while 30 buffered with Size 100 set Size to 30. A null buffer
        // or a Size of 0 returns 0 and consumes nothing.
        if (FDataLen > 0)
        {
            i = (int)(SBUtils.__Global.Min(Size, FDataLen));
            if ((i > 0) && (Buffer != null))
            {
                SBUtils.__Global.SBMove(FDataBuf, 0, Buffer, 0, i);
                if (Size < FDataLen)
                {
                    SBUtils.__Global.SBMove(FDataBuf, Size, FDataBuf, 0, FDataLen - Size);
                    FDataLen -= Size;
                }
                else
                {
                    Size = FDataLen;
                    FDataLen = 0;
                }
                // Shrinks storage once less than half of it is in use. With capacity 100, 60 bytes
                // left are kept as is, but 30 bytes left shrink the buffer to 30.
                if (FDataLen < ((((FDataBuf != null) ? FDataBuf.Length : 0)) >> 1))
                    SBUtils.__Global.SetLength(ref FDataBuf, FDataLen);
            }
            else
                Size = 0;
        }
        else
            Size = 0;
        // Same draining for extended data, bounded by StdErrSize.
        if (FExtDataLen > 0)
        {
            i = (int)(SBUtils.__Global.Min(StdErrSize, FExtDataLen));
            if ((i > 0) && (StdErrBuffer != null))
            {
                SBUtils.__Global.SBMove(FExtDataBuf, 0, StdErrBuffer, 0, i);
                if (StdErrSize < FExtDataLen)
                {
                    SBUtils.__Global.SBMove(FExtDataBuf, StdErrSize, FExtDataBuf, 0, FExtDataLen - StdErrSize);
                    FExtDataLen -= StdErrSize;
                }
                else
                {
                    StdErrSize = FExtDataLen;
                    FExtDataLen = 0;
                }
                if (FExtDataLen < ((((FExtDataBuf != null) ? FExtDataBuf.Length : 0)) >> 1))
                    SBUtils.__Global.SetLength(ref FExtDataBuf, FExtDataLen);
            }
            else
                StdErrSize = 0;
        }
        else
            StdErrSize = 0;
    }
    
    /// <summary>
    /// Encodes with UseUTF8 and CustomEncoding, the same settings the receive helpers decode with.
    /// </summary>
    public void SendText(String S)
    {
        byte[] B;
        B = SBSSHCommon.__Global.SSHEncodeString(S, UseUTF8, CustomEncoding, null);
        SendData(B);
    }
    
    /// <summary>
    /// Reads at most 32768 bytes of standard output. A StdErrSize of 0 leaves extended data in its
    /// buffer for ReceiveExtendedText.
    /// </summary>
    public String ReceiveText()
    {
        String Result;
        byte[] Buf = null;
        byte[] StdErr = null;
        int BufSize;
        int StdErrSize;
        BufSize = 32768;
        StdErrSize = 0;
        SBUtils.__Global.SetLength(ref Buf, BufSize);
        try
        {
            ReceiveData(ref Buf, ref BufSize, ref StdErr, ref StdErrSize);
            // Trims the buffer to the bytes actually returned before decoding.
            SBUtils.__Global.SetLength(ref Buf, BufSize);
            Result = SBSSHCommon.__Global.SSHDecodeString(Buf, UseUTF8, CustomEncoding, null);
        }
        finally
        {
            SBUtils.__Global.ReleaseArray(ref Buf);
            SBUtils.__Global.ReleaseArray(ref StdErr);
        }
        return Result;
    }
    
    /// <summary>
    /// The mirror of ReceiveText: a BufSize of 0 leaves standard output untouched.
    /// </summary>
    public String ReceiveExtendedText()
    {
        String Result;
        byte[] Buf = null;
        byte[] StdErr = null;
        int BufSize;
        int StdErrSize;
        BufSize = 0;
        StdErrSize = 32768;
        SBUtils.__Global.SetLength(ref StdErr, StdErrSize);
        try
        {
            ReceiveData(ref Buf, ref BufSize, ref StdErr, ref StdErrSize);
            SBUtils.__Global.SetLength(ref StdErr, StdErrSize);
            Result = SBSSHCommon.__Global.SSHDecodeString(StdErr, UseUTF8, CustomEncoding, null);
        }
        finally
        {
            SBUtils.__Global.ReleaseArray(ref Buf);
            SBUtils.__Global.ReleaseArray(ref StdErr);
        }
        return Result;
    }
    
    /// <summary>
    /// Does nothing when the client or channel is not open.
    /// </summary>
    public void SendKeepAlive()
    {
        if (FClient.Active && (FConnection != null))
            FClient.SendKeepAlive(FConnection);
    }
    
    /// <summary>
    /// The connection is closed afterwards, and extended data is either merged into the result or
    /// discarded.
    /// </summary>
    public byte[] ExecuteCommand(String Cmd, bool RedirectStdErr)
    {
        byte[] Result;
        byte[] StdErr = null;
        Result = InternalExecuteCommand(Cmd, ref StdErr, RedirectStdErr, false);
        SBUtils.__Global.ReleaseArray(ref StdErr);
        return Result;
    }
    
    /// <summary>
    /// Returns standard output and extended data separately, and closes the connection afterwards.
    /// </summary>
    public byte[] ExecuteCommand(String Cmd, ref byte[] StdErrData)
    {
        byte[] Result;
        Result = InternalExecuteCommand(Cmd, ref StdErrData, false, false);
        return Result;
    }
    
    /// <summary>
    /// Signals end of input on the channel while keeping the session open to receive the remaining
    /// output.
    /// </summary>
    public void SendEOF()
    {
        if (!FClient.Active)
            throw new EElSimpleSSHClientError("SSH component not connected");
        FLastOpTick = SBUtils.__Global.GetTickCount();
        if (FConnection != null)
            FConnection.CloseLocal(true);
    }
    
    public TElTerminalInfo TerminalInfo
    {
        get
        {
            TElTerminalInfo Result;
            Result = FTerminalInfo;
            return Result;
        }
        set
        {
            SetTerminalInfo(value);
        }
    }
    
    public int ExitStatus
    {
        get
        {
            int Result;
            Result = FExitStatus;
            return Result;
        }
    }
    
    public String ExitSignal
    {
        get
        {
            String Result;
            Result = FExitSignal;
            return Result;
        }
    }
    
    public String ExitMessage
    {
        get
        {
            String Result;
            Result = FExitMessage;
            return Result;
        }
    }
    
    public long TotalBytesSent
    {
        get
        {
            long Result;
            Result = GetTotalBytesSent();
            return Result;
        }
    }
    
    public long TotalBytesReceived
    {
        get
        {
            long Result;
            Result = GetTotalBytesReceived();
            return Result;
        }
    }
    
    /// <summary>
    /// Write-only. See SetCommand for how it edits Commands.
    /// </summary>
    public String Command
    {
        set
        {
            SetCommand(value);
        }
    }
    
    public TElStringList Commands
    {
        get
        {
            TElStringList Result;
            Result = FCommands;
            return Result;
        }
    }
    
    /// <summary>
    /// Read by Open, so a change takes effect on the next connection.
    /// </summary>
    public String Subsystem
    {
        get
        {
            String Result;
            Result = FSubsystem;
            return Result;
        }
        set
        {
            FSubsystem = value;
        }
    }
    
    /// <summary>
    /// Applied in OnTunnelOpen, so it must be set before the tunnel opens.
    /// </summary>
    public bool SendCommandEOF
    {
        get
        {
            bool Result;
            Result = FSendCommandEOF;
            return Result;
        }
        set
        {
            FSendCommandEOF = value;
        }
    }
    
    /// <summary>
    /// Assigned into each new tunnel at Open and PrepareTunnel.
    /// </summary>
    public TElStringList Environment
    {
        get
        {
            TElStringList Result;
            Result = FEnvironment;
            return Result;
        }
    }
    
    public bool RequestTerminal
    {
        get
        {
            bool Result;
            Result = FRequestTerminal;
            return Result;
        }
        set
        {
            FRequestTerminal = value;
        }
    }
    
    public bool ThrottleControl
    {
        get
        {
            bool Result;
            Result = FThrottleControl;
            return Result;
        }
        set
        {
            FThrottleControl = value;
        }
    }
    
    /// <summary>
    /// There is no setter here, so the value stays at the false set in the constructor unless the
    /// field is changed directly.
    /// </summary>
    public bool RaiseExceptionOnTunnelFailure
    {
        get
        {
            bool Result;
            Result = FRaiseExceptionOnTunnelFailure;
            return Result;
        }
    }
    
    public event TSSHCommandExecutionEvent OnSendCommandRequest
    {
        add
        {
            FOnSendCommandRequest = (TSSHCommandExecutionEvent) Delegate.Combine(FOnSendCommandRequest, value);
        }
        remove
        {
            FOnSendCommandRequest = (TSSHCommandExecutionEvent) Delegate.Remove(FOnSendCommandRequest, value);
        }
    }
    
    public event TSSHCommandCompletedEvent OnCommandCompleted
    {
        add
        {
            FOnCommandCompleted = (TSSHCommandCompletedEvent) Delegate.Combine(FOnCommandCompleted, value);
        }
        remove
        {
            FOnCommandCompleted = (TSSHCommandCompletedEvent) Delegate.Remove(FOnCommandCompleted, value);
        }
    }

    /// <summary>
    /// Read live from the underlying client, and used by SendText and both receive-text helpers.
    /// </summary>
    public bool UseUTF8
    {
        get
        {
            bool Result;
            Result = GetUseUTF8();
            return Result;
        }
    }

    public override String Address
    {
        get
        {
            String Result;
            Result = FAddress;
            return Result;
        }
        set
        {
            SetAddress(value);
        }
    }

    public override int Port
    {
        get
        {
            int Result;
            Result = FPort;
            return Result;
        }
        set
        {
            SetPortValue(value);
        }
    }
}
}
