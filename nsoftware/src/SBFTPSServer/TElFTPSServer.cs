/*
 * Runs the server side of one FTP session with optional TLS, doing no network I/O itself: bytes
 * enter and leave through host events. Each DataAvailable call reads control bytes into
 * FCommandSpool (directly, or by pumping a TLS server whose callbacks fill it), runs each complete
 * line through a ProcessCommand* handler that consults host events and queues at most one reply,
 * flushes replies, then advances any transfer with PerformTransfer. Download data moves from
 * FTransferSpool through FDataBlock into FDataOutSpool, and through FDataSSLServer when encrypted;
 * uploads run the other way. Open must precede DataAvailable, and FReplySent limits each command
 * to one reply unless a method clears it on purpose.
 */
using System;
using SBSSLCommon;
using SBUtils;
using SBTypes;
using SBDumper;
using SBSSLServer;
using SBBaseClasses;
using static SBUtils.__Global;
using static SBStrUtils.__Global;
using static SBFTPSCommon.__Global;
using static SBRandom.__Global;
using static SBBaseClasses.__Global;
using static SBDumper.__Global;

namespace SBFTPSServer
{
    public partial class TElFTPSServer : TSBControlBase
    {
        /// <summary>
        /// Bit flags combined in FSecurityOptions. Each is a distinct power of two, so the code
        /// tests them with &amp;. The constructor sets all six (1+2+4+8+16+32 = 63). ENCRYPTION
        /// gates AUTH, PROT and implicit TLS. AUTH_TLS also gates AUTH, and it gates PBSZ and CCC.
        /// The ALLOW_* bits decide which AUTH variants and PROT levels succeed, whether CCC is
        /// allowed and whether USER works over a clear control channel.
        /// </summary>
        private const int SO_ALLOW_PLAIN_LOGIN = 1;
        private const int SO_ENCRYPTION = 2;
        private const int SO_AUTH_TLS = 4;
        private const int SO_ALLOW_CCC = 8;
        private const int SO_ALLOW_CLEAR_DATA = 16;
        private const int SO_ALLOW_ENCRYPTED_DATA = 32;

        /// <summary>
        /// Bits for TElFTPSServerFileInfo.IncludedAttributes. Before asking the host for facts, a
        /// caller sets the bits it wants. Afterwards AttributeIncluded is checked, and only facts
        /// still included are formatted, so a host can report that a fact is missing by clearing
        /// its bit. SIZE, MDTM, RETR and RNFR each request a single bit. MLST and STAT request the
        /// set held in FMLSDFileAttributes.
        /// </summary>
        private const int FA_SIZE = 1;
        private const int FA_TYPE = 4;
        private const int FA_MODIFY = 8;
        private const int FA_CREATE = 16;
        private const int FA_PERMISSIONS = 32;

        /// <summary>
        /// Status values exchanged with host handlers through ref parameters. Only 0 counts as
        /// success. Each request starts as VFS_STATUS_UNHANDLED, so a missing or silent handler
        /// reads as failure. That value is not among the cases in VFSCodeToFTPCode, so it becomes
        /// reply 450.
        /// </summary>
        private const int VFS_STATUS_OK = 0;
        private const int VFS_STATUS_UNHANDLED = 104448;

        /// <summary>
        /// SPOOL_BUFFER_SIZE is 263168 = 262144 + 1024 bytes, one BLOCK_SIZE plus 1 KB. It is the
        /// preallocated size of the data and transfer spools, and also the limit for an
        /// unterminated command line in ProcessCommandData. BLOCK_SIZE (256 KB) sizes FTmpBuffer
        /// and FDataBlock and is the initial FTransferBlockSize.
        /// </summary>
        private const int SPOOL_BUFFER_SIZE = 263168;
        private const int BLOCK_SIZE = 262144;

        protected internal bool FDisposed;
        protected internal  bool FActive;
        /// <summary>
        /// Control-channel plaintext waiting to be split into lines. The array length is the fill
        /// level. ReadCommandData (clear text) and HandleSSLServerData (TLS) append to it, and
        /// ProcessCommandData removes complete lines and keeps any unterminated tail at the front.
        /// </summary>
        protected internal  byte[] FCommandSpool;
        /// <summary>
        /// Bytes ready to go out through OnCmdSend. These are clear-text replies from SendReply or,
        /// while TLS is active, ciphertext appended by HandleSSLServerSend. SendReplyData flushes
        /// it once per DataAvailable call.
        /// </summary>
        protected internal  byte[] FReplySpool;
        /// <summary>
        /// Replies formatted while the control TLS server exists but is not yet Active, such as the
        /// 220 greeting under implicit TLS. HandleSSLServerOpenConnection passes them to the TLS
        /// server once the handshake completes.
        /// </summary>
        protected internal  byte[] FReplySSLSpool;
        /// <summary>
        /// Data-channel spools are preallocated arrays, each paired with an explicit fill length in
        /// the matching *Len field. Only the first Len bytes are valid, and the array length is
        /// just capacity. FDataInSpool holds received plaintext for uploads, FDataInSSLSpool holds
        /// ciphertext waiting for the data TLS server, FDataOutSpool holds outgoing plaintext and
        /// FDataOutSSLSpool holds outgoing ciphertext.
        /// </summary>
        protected internal  byte[] FDataInSpool;
        protected internal  int FDataInSpoolLen;
        protected internal  byte[] FDataInSSLSpool;
        protected internal  int FDataInSSLSpoolLen;
        protected internal  byte[] FDataOutSpool;
        protected internal  int FDataOutSpoolLen;
        protected internal byte[] FDataOutSSLSpool;
        protected internal  int FDataOutSSLSpoolLen;
        /// <summary>
        /// Host-side payload, filled up to FTransferSpoolLen. For downloads it holds bytes for the
        /// client that ProcessTransferData has not yet converted, starting with the LIST header.
        /// For uploads it gathers bytes from FDataInSpool before TransferDataAvailable hands them
        /// to OnTransferDataAvailable.
        /// </summary>
        protected internal  byte[] FTransferSpool;
        protected internal  int FTransferSpoolLen;
        protected internal  byte[] FTmpBuffer;
        /// <summary>
        /// Scratch output of ProcessTransferData. Converted or copied download bytes are built
        /// here, then appended to FDataOutSpool. It is grown when too small and never shrunk.
        /// </summary>
        protected internal  byte[] FDataBlock;
        /// <summary>
        /// Direction flags of the current transfer. TransferInProgress is true while either is set,
        /// which makes LIST, NLST, MLSD, MLST, RETR, STOR, APPE and ALLO answer 550.
        /// PrepareTransfer clears them before each transfer, and TransferCompleted or AbortTransfer
        /// clears them at the end. Listings set FDownloadInProgress together with FListInProgress.
        /// </summary>
        protected internal  bool FDownloadInProgress;
        protected internal  bool FUploadInProgress;
        protected internal  bool FTransferAborted;
        /// <summary>
        /// FTransferFinished means no more payload moves in this transfer. FTransferDataFinished
        /// means the data source has ended, either because the host called TransferDataFinished or
        /// because the channel closed during an upload. PerformTransfer completes only after
        /// FTransferFinished is set and the channel has reached Disconnected or finished its TLS
        /// shutdown.
        /// </summary>
        protected internal  bool FTransferFinished;
        protected internal  bool FTransferDataFinished;
        protected internal  bool FListInProgress;
        protected internal  bool FListCompleted;
        /// <summary>
        /// FTransferSize is the total reported with progress, 0 while unknown. FAllocateSize is the
        /// last accepted ALLO size and is cleared after every completed or aborted transfer.
        /// FTransferProgress counts host-side bytes moved, measured before any ASCII line-ending
        /// conversion.
        /// </summary>
        protected internal  bool FTransferSizeKnown;
        protected internal  long FTransferSize;
        protected internal  long FAllocateSize;
        protected internal  long FTransferProgress;
        /// <summary>
        /// Lets SendReply queue only one reply per command. ProcessCommand clears it before
        /// dispatch. Paths that send a preliminary and a final reply, or two replies for ABOR,
        /// clear it again in between.
        /// </summary>
        protected internal  bool FReplySent;
        /// <summary>
        /// FAuthenticated gates most commands with 530. It is set by USER without a password or by
        /// a successful PASS, and cleared by AUTH, REIN and Close. FUsername holds the name
        /// accepted by USER, and an empty value makes PASS answer 503.
        /// </summary>
        protected internal  bool FAuthenticated;
        protected internal  string FUsername;
        /// <summary>
        /// FSystemType is the first word of the SYST reply. FLastCommand is the upper-cased verb of
        /// the latest command and selects reply templates. FLastTransferCommand is the verb that
        /// opened the current data connection, and TransferCompleted uses it to pick the final
        /// reply.
        /// </summary>
        protected internal  string FSystemType;
        protected internal  string FLastCommand;
        protected internal  string FLastTransferCommand;
        /// <summary>
        /// FASCIIMode is the TYPE setting for future transfers. FCurrentASCIIMode is the copy taken
        /// by PrepareTransfer and used for the running transfer. MLSD forces the copy off, and a
        /// TYPE sent mid-transfer changes only FASCIIMode.
        /// </summary>
        protected internal  bool FASCIIMode;
        protected internal  bool FCurrentASCIIMode;
        protected internal  int FTransferBlockSize;
        protected internal  int FTransferListItems;
        /// <summary>
        /// FPassiveMode reflects the last successful PASV or EPSV (true) or EPRT (false).
        /// FExtPassiveOnly is set by EPSV ALL and makes PASV answer 421 and EPRT answer 550 until
        /// Open resets it.
        /// </summary>
        protected internal  bool FPassiveMode;
        protected internal  bool FExtPassiveOnly;
        /// <summary>
        /// Pending rename. A successful RNFR sets it with the source path, RNTO consumes it, and
        /// ProcessCommand drops it when any other verb arrives.
        /// </summary>
        protected internal  bool FWasRNFR;
        protected internal  string FRenameFrom;
        /// <summary>
        /// FImplicitSSL makes Open start the control TLS handshake immediately, but only if
        /// SO_ENCRYPTION is also set. FSecurityOptions holds the SO_* bits.
        /// </summary>
        protected internal  bool FImplicitSSL;
        protected internal  int FSecurityOptions;
        /// <summary>
        /// Control-channel TLS state. FControlChannelEncrypted routes replies through FCmdSSLServer
        /// and reads through its pump. FClearingControlChannel marks a CCC shutdown in progress.
        /// FControlChannelClosed is raised when the client closes TLS, and ReadCommandData then
        /// closes the whole session.
        /// </summary>
        protected internal  bool FControlChannelEncrypted;
        protected internal  bool FClearingControlChannel;
        /// <summary>
        /// FDataChannelEncrypted says the current data connection actually runs through
        /// FDataSSLServer. FEncryptDataChannel is the protection level chosen by PROT or by AUTH
        /// SSL/TLS-P/TLS-C, and it is applied when DoDataConnectionNeeded next reaches Connected.
        /// </summary>
        protected internal  bool FDataChannelEncrypted;
        protected internal  bool FEncryptDataChannel;
        protected internal  bool FControlChannelClosed;
        /// <summary>
        /// Data connection state. It moves from NotConnected to Pending or Connected
        /// (DoDataConnectionNeeded), to EstablishingSSL during a data TLS handshake, back to
        /// Connected in the open callback, to ShuttingDownSSL while a close alert is flushed, and
        /// to Disconnected when nothing more will flow. DataConnectionClosed returns it to
        /// NotConnected.
        /// </summary>
        protected internal  TSBFTPSInternalConnectionStatus FDataChannelStatus;
        /// <summary>
        /// FTplServer holds TLS settings copied into each new control or data TLS server.
        /// FCmdSSLServer and FDataSSLServer exist only while their channel is encrypted, and they
        /// are freed and set to null when it closes.
        /// </summary>
        protected internal  TElSSLServer FTplServer;
        protected internal  TElSSLServer FCmdSSLServer;
        protected internal  TElSSLServer FDataSSLServer;
        /// <summary>
        /// FA_* bit set chosen by OPTS MLST. MLST and STAT request it, and FEAT marks its facts
        /// with a star.
        /// </summary>
        protected internal  int FMLSDFileAttributes;
        /// <summary>
        /// One reusable info object shared by SIZE, MDTM, MLST, RETR, RNFR and STAT. Each caller
        /// sets IncludedAttributes before use, because the object is never recreated and its other
        /// fields keep whatever the previous request left in them.
        /// </summary>
        protected internal  TElFTPSServerFileInfo FTemporaryFileInfo;
        /// <summary>
        /// Chooses UTF-8 or the default encoding for decoding parameters and encoding replies. It
        /// defaults to true and is changed by OPTS UTF8 or the UseUTF8 property.
        /// </summary>
        protected internal  bool FUseUTF8;
        /// <summary>
        /// Reply texts looked up by code and command, with placeholders such as %cmd%, %param%,
        /// %dir%, %pos%, %path%, %address% and %status%. Open refuses to start without one.
        /// </summary>
        protected internal TElFTPSServerMessageTable FMessageTable;
        /// <summary>
        /// Host event handlers. Open requires six I/O handlers: command receive and send, data
        /// receive and send, transfer data needed and available. The others are optional, and most
        /// commands check them for null and answer with a refusal or an unhandled status when one
        /// is missing.
        /// </summary>
        protected internal  TNotifyEvent FOnOpen;
        protected internal  TSBReceiveEvent FOnCmdReceive;
        protected internal  TSBSendEvent FOnCmdSend;
        protected internal  TSBReceiveEvent FOnDataReceive;
        protected internal  TSBSendEvent FOnDataSend;
        protected internal  TSBReceiveEvent FOnTransferDataNeeded;
        protected internal  TSBSendEvent FOnTransferDataAvailable;
        protected internal  TSBFTPSServerTransferProgressEvent FOnTransferProgress;
        protected internal  TNotifyEvent FOnTransferCompleted;
        protected internal  TNotifyEvent FOnAbortTransfer;
        protected internal  TNotifyEvent FOnClose;
        protected internal  TSBFTPSServerUsernameReceivedEvent FOnUsernameReceived;
        protected internal  TSBFTPSServerCommandReceivedEvent FOnCommandReceived;
        protected internal  TSBFTPSServerCommandUnhandledEvent FOnCommandUnhandled;
        protected internal  TSBFTPSServerCommandProcessedEvent FOnCommandProcessed;
        protected internal  TSBFTPSServerPasswordAuthEvent FOnPasswordAuth;
        protected internal  TSBFTPSServerBeforeSendReplyEvent FOnBeforeSendReply;
        protected internal  TSBFTPSServerDirectoryRequestEvent FOnWorkingDirectoryRequest;
        protected internal  TSBFTPSServerDirectoryRequestEvent FOnMakeDirectoryRequest;
        protected internal  TSBFTPSServerDirectoryRequestEvent FOnRemoveDirectoryRequest;
        protected internal  TSBFTPSServerRestartTransferRequestEvent FOnRestartTransferRequest;
        protected internal  TSBFTPSServerDirectoryRequestEvent FOnChangeDirectoryRequest;
        protected internal  TSBFTPSServerDataPortChangeEvent FOnDataPortChange;
        protected internal  TSBFTPSServerPassiveModeRequestEvent FOnPassiveModeRequest;
        protected internal  TSBFTPSServerDataConnectionNeededEvent FOnDataConnectionNeeded;
        protected internal  TSBFTPSServerDataConnectionCloseEvent FOnDataConnectionClose;
        protected internal  TSBFTPSServerDirectoryRequestEvent FOnFileListRequest;
        protected internal  TSBFTPSServerFileListItemRequestEvent FOnFileListItemRequest;
        protected internal  TNotifyEvent FOnFileListCompleted;
        protected internal  TSBFTPSServerInformationRequestEvent FOnStatusRequest;
        protected internal  TSBFTPSServerFileRequestEvent FOnFileRetrieveRequest;
        protected internal  TSBFTPSServerFileAllocateEvent FOnFileAllocate;
        protected internal  TSBFTPSServerFileRequestEvent FOnFileStoreRequest;
        protected internal  TSBFTPSServerFileRequestEvent FOnFileAppendRequest;
        protected internal  TSBFTPSServerFileInfoNeededEvent FOnFileInfoNeeded;
        protected internal  TSBFTPSServerFileRequestEvent FOnFileRemoveRequest;
        protected internal  TSBFTPSServerFileRenameRequestEvent FOnFileRenameRequest;
        protected internal  TSBFTPSServerEstablishSecureConnectionEvent FOnEstablishSecureConnection;
        protected internal  TSBFTPSServerHostRequestEvent FOnHostRequest;
        protected internal  TSBFTPSServerExtPassiveModeRequestEvent FOnExtPassiveModeRequest;
        protected internal  TSBFTPSServerSiteCommandEvent FOnSiteCommand;

        /// <summary>
        /// Listings count as transfers too, since LIST, NLST and MLSD set FDownloadInProgress along
        /// with FListInProgress.
        /// </summary>
        protected internal  bool GetTransferInProgress()
        {
            bool result;
            result = FDownloadInProgress || FUploadInProgress;
            return result;
        }
        
        /// <summary>
        /// Encodes outgoing reply text. SendReply uses it, so replies follow the same UTF-8 or
        /// default-encoding choice that ProcessCommand uses when it decodes parameters.
        /// </summary>
        protected internal byte[] ConvertStringFromLocal(String St)
        {
            byte[] result;
            if (FUseUTF8)
            {
                result = StrToUTF8(St);
            }
            else
            {
                result = StrToDefEncoding(St);
            }
            return result;
        }

        /// <summary>
        /// Decodes a command parameter. Verbs never pass through here; they are turned into a
        /// string byte by byte, so verb matching does not depend on this setting.
        /// </summary>
        protected internal String ConvertStringToLocal(byte[] St)
        {
            String result;
            if (FUseUTF8)
            {
                result = UTF8ToStr(St);
            }
            else
            {
                result = DefEncodingToStr(St);
            }
            return result;
        }
        
        /// <summary>
        /// Builds one Unix-style "ls -l" line. Owner and group are fixed placeholders. A null info
        /// produces the "total 8" header used at the start of LIST output.
        /// </summary>
        protected internal String ListLineForFile(TElFTPSServerFileInfo FileInfo)
        {
            // Example: a 4096-byte file "a.txt" modified recently on 5 March at 9:05, with no
            // permissions fact, gives the 511 rendering, then "    1 user     group     ", the
            // size right-aligned in 12 columns, " Mar    5 09:05 a.txt" and CRLF.
            String result;
            String Tmp;
            String[] mons = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
            // ProcessCommandList passes null to get this header. The count 8 is fixed text and
            // does not depend on the entries that follow.
            if (FileInfo == null) result = "total 8\r\n";
            else
            {
                // Permissions come from the host when it left FA_PERMISSIONS included. Otherwise
                // fixed defaults are rendered: 1023 for directories and 511 for every other type.
                if (FileInfo.AttributeIncluded(FA_PERMISSIONS)) result = UnixPermissionsToStringRwx((uint)(FileInfo.UnixPermissions));
                else if (FileInfo.FileType == TBSFTPServerFileType.Directory) result = UnixPermissionsToStringRwx(1023);
                else result = UnixPermissionsToStringRwx(511);
                // The link count, owner and group columns are constant text, so every line has the
                // same column layout whatever the file.
                result = result + "    1";
                result = result + " user    ";
                result = result + " group     ";
                // The size is right-aligned in 12 characters, so 4096 becomes eight spaces
                // followed by 4096. Longer numbers are only padded, never cut, so a size over 12
                // digits just shifts the rest of the line right.
                Tmp = IntToStr(FileInfo.Size);
                while ((Tmp == null ? 0 : Tmp.Length) < 12) Tmp = " " + Tmp;
                result = result + Tmp + " ";
                // Month is 1 to 12 and the table is indexed from 0, so a ModificationDate in March
                // uses mons[2], "Mar".
                result = result + (mons[FileInfo.ModificationDate.Month - 1]) + " ";
                // The day is padded to 4 characters, so day 5 becomes three spaces then 5.
                // Together with the space after the month this gives "Mar    5".
                Tmp = IntToStr(FileInfo.ModificationDate.Day);
                while ((Tmp == null ? 0 : Tmp.Length) < 4) Tmp = " " + Tmp;
                result = result + Tmp;
                // Files modified more than 180 days ago show the year; newer ones show the time
                // HH:MM.
                if (DateTimeBefore(FileInfo.ModificationDate, DateTimeAddDays(DateTimeUtcNow(), -180))) result = result + " " + (IntToStr(FileInfo.ModificationDate.Year)) + " ";
                else
                {
                    // Hour and minute are each zero-padded to two digits, so 9:05 becomes "09:05".
                    Tmp = IntToStr(DateTimeGetHour(FileInfo.ModificationDate));
                    while ((Tmp == null ? 0 : Tmp.Length) < 2) Tmp = "0" + Tmp;
                    result = result + " " + Tmp;
                    Tmp = IntToStr(DateTimeGetMinute(FileInfo.ModificationDate));
                    while ((Tmp == null ? 0 : Tmp.Length) < 2) Tmp = "0" + Tmp;
                    result = result + ":" + Tmp + " ";
                }
                // The name is appended as given, and each line ends in CRLF whatever the transfer
                // type.
                result = result + (FileInfo.Name) + ("\r\n");
            }
            return result;
        }
        
        /// <summary>
        /// Builds a machine-readable listing line of semicolon-terminated facts, a space and the
        /// name. Only attributes the host marked as included are written.
        /// </summary>
        protected internal String MListLineForFile(TElFTPSServerFileInfo FileInfo)
        {
            // Facts always appear in the order type, size, modify, create, UNIX.mode, each ending
            // in ';'. Example: a 42-byte file named "a" with TYPE and SIZE included gives
            // "type=file;size=42; a" followed by CRLF.
            String result;
            result = "";
            if (FileInfo.AttributeIncluded(FA_TYPE))
            {
                // A file type other than these three writes no type fact, even when FA_TYPE is
                // included.
                if (FileInfo.FileType == TBSFTPServerFileType.Directory) result = result + ("type=dir;");
                else if (FileInfo.FileType == TBSFTPServerFileType.File) result = result + ("type=file;");
                else if (FileInfo.FileType == TBSFTPServerFileType.CurrentDirectory) result = result + ("type=cdir;");
            }
            // Size is left out for directories.
            if (FileInfo.AttributeIncluded(FA_SIZE) && FileInfo.FileType != TBSFTPServerFileType.Directory)
                result = result + "size=" + (IntToStr((long)FileInfo.Size)) + (";");
            // Dates use DateTimeToFTPTimeVal, the same helper MDTM uses, so MDTM and MLST/MLSD
            // report the same time format.
            if (FileInfo.AttributeIncluded(FA_MODIFY)) result = result + "modify=" + (DateTimeToFTPTimeVal(FileInfo.ModificationDate)) + (";");
            if (FileInfo.AttributeIncluded(FA_CREATE)) result = result + "create=" + (DateTimeToFTPTimeVal(FileInfo.CreationDate)) + (";");
            // Permissions are written in octal form here, unlike the rwx form used in LIST lines.
            if (FileInfo.AttributeIncluded(FA_PERMISSIONS)) result = result + "UNIX.mode=" + (UnixPermissionsToStringOct((uint)FileInfo.UnixPermissions)) + (";");
            // With no facts included the line still begins with the separating space, e.g. " a"
            // plus CRLF.
            result = result + (" ") + (FileInfo.Name) + ("\r\n");
            return result;
        }
        
        /// <summary>
        /// Reads newly arrived control-channel bytes into FCommandSpool. In plain mode it reads
        /// directly from OnCmdReceive. In TLS mode it pumps the TLS server, whose data callback
        /// fills the spool.
        /// </summary>
        protected internal void ReadCommandData()
        {
            TElFTPSServer self = this;
            int PostSize;
            int PrevSize;
            byte[] TmpBuffer = null;
            
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ReadCommandData",
                  "ControlChannelEncrypted: " + (SBBoolToStr(FControlChannelEncrypted)));
            
            // In TLS mode the TLS server pulls ciphertext itself through HandleSSLServerReceive
            // and delivers plaintext through HandleSSLServerData. This branch never writes
            // FCommandSpool directly.
            if (FControlChannelEncrypted)
            {
                // if we in the middle of SSL Shutdown, process only this
                if (FClearingControlChannel && !FCmdSSLServer.Active)
                {
                    // CCC has completed once the TLS server reports inactive. The server is freed
                    // and later reads use the clear-text branch. The early return skips the
                    // closed-channel check at the end for this pass.
                    object SSLServerObj = FCmdSSLServer;
                    FreeAndNil(ref SSLServerObj);
                    FCmdSSLServer = (TElSSLServer)SSLServerObj;
                    FControlChannelEncrypted = false;
                    FClearingControlChannel = false;
                    return;
                }
                else
                {
                    // One pump of the TLS engine. It may read through OnCmdReceive, decrypt into
                    // FCommandSpool, or raise the close callback that sets FControlChannelClosed.
                    FCmdSSLServer.DataAvailable();
                    if (FControlChannelClosed)
                    {
                        // The peer closed the TLS session, so the server is torn down here. The
                        // FControlChannelClosed check below then closes the whole session.
                        FCmdSSLServer.Close(true);
                        object SSLServerObj = FCmdSSLServer;
                        FreeAndNil(ref SSLServerObj);
                        FCmdSSLServer = (TElSSLServer)SSLServerObj;
                        FControlChannelEncrypted = false;
                    }
                }
            }
            else
            {
                // At most 256 bytes are read per call. The spool grows by exactly what was
                // received.
                PostSize = 256;
                // PrevSize is read before the receive, so new bytes are appended after any
                // unterminated tail that ProcessCommandData left in the spool.
                PrevSize = (FCommandSpool == null) ? 0 : ((System.Array)FCommandSpool).Length;
                SetLength(ref TmpBuffer, PostSize);
                // OnCmdReceive fills TmpBuffer and reports the byte count in PostSize. A count of
                // 0 or less leaves the spool unchanged.
                FOnCmdReceive(this, ref TmpBuffer, PostSize, out PostSize);
                if (PostSize > 0)
                {
                    SetLength(ref FCommandSpool, PrevSize + PostSize);
                    SBMove(TmpBuffer, 0, FCommandSpool, PrevSize, PostSize);
                }
                if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping && PostSize > 0)
                {
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ReadCommandData",
                      "FTPSServer: received raw (non-SSL) CMD data: " + IntToStr(PostSize) + " bytes");
                    // Raw bytes are not dumped while the spool holds a PASS line.
                    if (StringOfBytes(FCommandSpool).IndexOf("PASS", StringComparison.OrdinalIgnoreCase) < 0)
                        Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ReadCommandData",
                          FCommandSpool, PrevSize, PostSize);
                }
            }
            // This check runs after both branches, so a peer TLS close seen during the pump ends
            // the session in the same call. Close throws when the server is not active.
            if (FControlChannelClosed)
                self.Close();
        }

        /// <summary>
        /// Splits the command spool at LF and runs each complete line. Any unterminated tail stays
        /// in the spool for the next read.
        /// </summary>
        protected internal void ProcessCommandData()
        {
            int CommandStart;
            int ScanPos;
            int PostSize;
            CommandStart = 0;
            ScanPos = 0;
            // Example: a spool holding "NOOP\r\nUSE" runs NOOP, then leaves the 3 bytes "USE" at
            // the front of the spool for the next read to complete.
            PostSize = (FCommandSpool == null) ? 0 : ((System.Array)FCommandSpool).Length;
            
            while (ScanPos < PostSize)
            {
                if (FCommandSpool[ScanPos] == 0x0a)
                {
                    // CommandEnd starts on the LF and moves left. It stops at CommandStart - 1 at
                    // the lowest, which gives a size of 0 rather than a negative one.
                    int CommandEnd = ScanPos;
                    // Trailing CR and LF bytes are trimmed. A line made only of "\r\n" gives a
                    // size of 0, which ProcessCommand handles as an empty command.
                    while (CommandEnd >= CommandStart && (FCommandSpool[CommandEnd] == 0x0a || FCommandSpool[CommandEnd] == 0x0d))
                        CommandEnd--;
                    // The command is passed as an offset and length into the spool, so nothing is
                    // copied at this step.
                    ProcessCommand(FCommandSpool, CommandStart, CommandEnd - CommandStart + 1);
                    // Whitespace after the LF, including extra blank lines, is skipped so that the
                    // next command starts at its first real byte.
                    while (ScanPos < PostSize && IsWhitespace(FCommandSpool[ScanPos]))
                        ScanPos++;
                    CommandStart = ScanPos;
                }
                else
                    ScanPos++;
            }
            // The unconsumed tail is moved to offset 0 before the array is cut to its length, so
            // the next append continues the same partial line.
            if (CommandStart < PostSize)
                SBMove(FCommandSpool, CommandStart, FCommandSpool, 0, PostSize - CommandStart);
            SetLength(ref FCommandSpool, PostSize - CommandStart);
            // If more than SPOOL_BUFFER_SIZE bytes stay without a line ending, they are dropped.
            // The session is answered with 500 and closed, so the spool cannot grow without limit.
            if (PostSize - CommandStart > SPOOL_BUFFER_SIZE)
            {
                // an unterminated command line must not grow beyond the spool size
                SetLength(ref FCommandSpool, 0);
                // FActive is checked because a command in this same pass, such as QUIT, may
                // already have closed the session, and Close throws when called on a closed
                // server.
                if (FActive)
                {
                    // FReplySent is cleared so the 500 is sent even if a reply already went out
                    // for the last command.
                    FReplySent = false;
                    SendCommandReply(FLastCommand, "", 500);
                    Close();
                }
            }
        }

        /// <summary>
        /// Hands the whole reply spool to OnCmdSend in one call, then empties it. In TLS mode the
        /// spool holds ciphertext from HandleSSLServerSend, so the same flush serves both modes.
        /// Open guarantees OnCmdSend is set.
        /// </summary>
        protected internal void SendReplyData()
        {
            int A;
            A = (FReplySpool == null) ? 0 : ((System.Array)FReplySpool).Length;
            if (A > 0)
            {
                FOnCmdSend(this, FReplySpool);
                SetLength(ref FReplySpool, 0);
            }
        }

        /// <summary>
        /// Parses one command line: the verb is the bytes up to the first whitespace, upper-cased,
        /// and the parameter is the rest minus one separator byte and trailing whitespace. A host
        /// hook may take over the command, and the verb is then dispatched.
        /// </summary>
        protected internal virtual void ProcessCommand(byte[] Command, int Index, int Size)
        {
            TElFTPSServer self = this;
            byte[] DecodedCommand = null;
            String Tmp;
            String Data;
            int DecodedCommandSize = 0;
            
            // The dump uses its own copy of the whole line, taken before Telnet bytes are
            // stripped, so parsing below is unaffected.
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
            {
                SetLength(ref DecodedCommand, Size);
                SBMove(Command, Index, DecodedCommand, 0, Size);
                Tmp = StringOfBytes(DecodedCommand);
                // Passwords never reach the debug log; the PASS line is masked before it is
                // written.
                if (Tmp != null && Tmp.StartsWith("PASS", StringComparison.OrdinalIgnoreCase))
                    Tmp = "PASS ***";
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommand",
                  "Command: " + Tmp);
            }

            // Leading bytes at or above 0xF0 (Telnet command bytes) are stripped before the verb
            // is read.
            while (Size > 0 && Command[Index] >= '\xf0') // Remove Telnet EOF/IAC's
            {
                Index++;
                Size--;
            }
            
            while (DecodedCommandSize < Size && !IsWhitespace(Command[Index + DecodedCommandSize])) DecodedCommandSize++;
            // DecodedCommandSize now counts the verb bytes. For "RETR a.txt" it is 4.
            SetLength(ref DecodedCommand, DecodedCommandSize);
            SBMove(Command, Index, DecodedCommand, 0, DecodedCommandSize);
            Tmp = StringOfBytes(DecodedCommand);
            // Upper-casing makes verbs case-insensitive: "retr" dispatches as RETR. The
            // comparisons below are all against upper-case names.
            Tmp = Tmp.ToUpper();
            // Example: "RETR a.txt " has Size 11 and a verb of 4 bytes. The parameter copy starts
            // at offset 5 and takes 6 bytes, "a.txt ", and the trailing space is then trimmed
            // away, leaving "a.txt".
            if (Size > DecodedCommandSize)
            {
                // Exactly one separator byte after the verb is skipped. With more than one space,
                // the extra spaces become leading spaces of the parameter.
                SetLength(ref DecodedCommand, Size - DecodedCommandSize - 1);
                SBMove(Command, Index + DecodedCommandSize + 1, DecodedCommand, 0, Size - DecodedCommandSize - 1);
                
                DecodedCommandSize = (DecodedCommand == null) ? 0 : ((System.Array)DecodedCommand).Length;
                
                while (DecodedCommandSize > 0 && IsWhitespace(DecodedCommand[DecodedCommandSize - 1]))
                    DecodedCommandSize--;
                SetLength(ref DecodedCommand, DecodedCommandSize);
                // Only the parameter is decoded with the session's UTF-8/default setting. The verb
                // is plain bytes.
                Data = self.ConvertStringToLocal(DecodedCommand);
            }
            else
                Data = "";
            // Every command starts with FReplySent cleared. SendReply sends only the first reply,
            // so a handler that replies twice sends just one.
            FReplySent = false;
            // FLastCommand is set before the host hook and the dispatch, so replies sent from
            // OnCommandReceived and from the handlers look up their templates under this verb.
            FLastCommand = Tmp;
            if (FOnCommandReceived != null)
            {
                bool Ignored = false;
                // The host sees the upper-cased verb and the decoded parameter. It can send its
                // own reply through SendCustomReply before marking the command ignored.
                FOnCommandReceived(this, Tmp, Data, ref Ignored);
                // When the host marks the command ignored, no reply is sent and the rename state
                // is left as it was.
                if (Ignored) return;
            }
            // A pending RNFR is dropped by any command other than RNTO, so RNTO must come right
            // after RNFR.
            if (FWasRNFR && CompareStr(Tmp, ("RNTO")) != 0) { FWasRNFR = false; FRenameFrom = ""; }
            // Dispatch is a chain of exact string comparisons with no table. A new verb needs its
            // own branch here or must be handled through OnCommandUnhandled.
            if (0 == CompareStr(Tmp, ("CWD"))) 
                self.ProcessCommandCwd(Data);
            else if (0 == CompareStr(Tmp, ("PWD"))) 
                self.ProcessCommandPwd(Data);
            else if (0 == CompareStr(Tmp, ("LIST"))) 
                self.ProcessCommandList(Data);
            else if (0 == CompareStr(Tmp, ("DELE"))) 
                self.ProcessCommandDele(Data);
            else if (0 == CompareStr(Tmp, ("ABOR"))) 
                self.ProcessCommandAbor(Data);
            else if (0 == CompareStr(Tmp, ("MDTM"))) 
                self.ProcessCommandMdtm(Data);
            else if (0 == CompareStr(Tmp, ("MKD"))) 
                self.ProcessCommandMkd(Data);
            else if (0 == CompareStr(Tmp, ("NLST"))) 
                self.ProcessCommandNlst(Data);
            else if (0 == CompareStr(Tmp, ("MLST"))) 
                self.ProcessCommandMlst(Data);
            else if (0 == CompareStr(Tmp, ("MLSD"))) 
                self.ProcessCommandMlsd(Data);
            else if (0 == CompareStr(Tmp, ("PASS"))) 
                self.ProcessCommandPass(Data);
            else if (0 == CompareStr(Tmp, ("PASV"))) 
                self.ProcessCommandPasv(Data);
            else if (0 == CompareStr(Tmp, ("PORT"))) 
                self.ProcessCommandPort(Data);
            else if (0 == CompareStr(Tmp, ("QUIT"))) 
                self.ProcessCommandQuit(Data);
            else if (0 == CompareStr(Tmp, ("RETR"))) 
                self.ProcessCommandRetr(Data);
            else if (0 == CompareStr(Tmp, ("RMD"))) 
                self.ProcessCommandRmd(Data);
            else if (0 == CompareStr(Tmp, ("RNFR"))) 
                self.ProcessCommandRnfr(Data);
            else if (0 == CompareStr(Tmp, ("RNTO"))) 
                self.ProcessCommandRnto(Data);
            else if (0 == CompareStr(Tmp, ("SIZE"))) 
                self.ProcessCommandSize(Data);
            else if (0 == CompareStr(Tmp, ("ALLO"))) 
                self.ProcessCommandAllo(Data);
            else if (0 == CompareStr(Tmp, ("STOR"))) 
                self.ProcessCommandStor(Data);
            else if (0 == CompareStr(Tmp, ("APPE"))) 
                self.ProcessCommandAppe(Data);
            else if (0 == CompareStr(Tmp, ("TYPE"))) 
                self.ProcessCommandType(Data);
            else if (0 == CompareStr(Tmp, ("USER"))) 
                self.ProcessCommandUser(Data);
            else if (0 == CompareStr(Tmp, ("HELP"))) 
                self.ProcessCommandHelp(Data);
            else if (0 == CompareStr(Tmp, ("NOOP"))) 
                self.ProcessCommandNoop(Data);
            else if (0 == CompareStr(Tmp, ("CDUP")))     
                self.ProcessCommandCdup(Data);
            else if (0 == CompareStr(Tmp, ("STAT"))) 
                self.ProcessCommandStat(Data);
            else if (0 == CompareStr(Tmp, ("SYST")))      
                self.ProcessCommandSyst(Data);
            else if (0 == CompareStr(Tmp, ("REST")))    
                self.ProcessCommandRest(Data);
            else if (0 == CompareStr(Tmp, ("FEAT")))     
                self.ProcessCommandFeat(Data);
            else if (0 == CompareStr(Tmp, ("HOST"))) 
                self.ProcessCommandHost(Data);
            else if (0 == CompareStr(Tmp, ("OPTS")))  
                self.ProcessCommandOpts(Data);
            else if (0 == CompareStr(Tmp, ("AUTH")))    
                self.ProcessCommandAuth(Data);
            else if (0 == CompareStr(Tmp, ("PBSZ")))     
                self.ProcessCommandPbsz(Data);
            else if (0 == CompareStr(Tmp, ("PROT")))    
                self.ProcessCommandProt(Data);
            else if (0 == CompareStr(Tmp, ("CCC")))      
                self.ProcessCommandCcc(Data);
            else if (0 == CompareStr(Tmp, ("REIN")))     
                self.ProcessCommandRein(Data);
            else if (0 == CompareStr(Tmp, ("MODE")))     
                self.ProcessCommandMode(Data);
            else if (0 == CompareStr(Tmp, ("EPRT")))     
                self.ProcessCommandEPrt(Data);
            else if (0 == CompareStr(Tmp, ("EPSV")))     
                self.ProcessCommandEPsv(Data);
            else if (0 == CompareStr(Tmp, ("SITE")))
                self.ProcessCommandSite(Data);
            else
            {
                // A host that sets Processed must send its own reply, for example with
                // SendCustomReply. Otherwise the client gets no answer for this command.
                var Processed = false;
                if (FOnCommandUnhandled != null)
                    FOnCommandUnhandled(this, FLastCommand, Data, ref Processed);
                // Unknown verbs get 502 unless the host handled them in OnCommandUnhandled.
                if (!Processed)
                    self.SendCommandReply(Tmp, Data, 502);
            }
        }

        /// <summary>
        /// Answers 200 without checking login, so NOOP works before USER and PASS. Any parameter is
        /// accepted and passed to the 200 template.
        /// </summary>
        protected internal virtual void ProcessCommandNoop(string Param)
        {
            TElFTPSServer self = this;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandNoop",
                  "Param: " + Param);
            self.SendCommandReply("NOOP", Param, 200);
        }

        protected internal virtual void ProcessCommandUser(string Param)
        {
            TElFTPSServer self = this;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandUser",
                  "Param: " + Param);
            // An empty name gets 332 before the TLS and host checks.
            if (String.IsNullOrEmpty(Param))
            {
                self.SendCommandReply("USER", Param, 332);
                return;
            }
            // Without TLS on the control channel, USER is refused with 534 unless plain login is
            // allowed.
            if (!FControlChannelEncrypted && ((FSecurityOptions & SO_ALLOW_PLAIN_LOGIN) == 0))
            {
                self.SendCommandReply("USER", Param, 534);
                return;
            }

            // With no OnUsernameReceived handler Allow stays false, so every name is refused while
            // still getting 331. NeedsPassword defaults to true, so a handler that only sets Allow
            // leads to a password prompt.
            bool Allow = false, NeedsPassword = true;
            if (FOnUsernameReceived != null)
                FOnUsernameReceived(this, Param, ref Allow, ref NeedsPassword);
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandUser",
                  "Allow: " + (SBBoolToStr(Allow)));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandUser",
                  "NeedsPassword: " + (SBBoolToStr(NeedsPassword)));
            }
            if (Allow)
            {
                // An allowed user who needs no password is logged in at once with 230.
                if (!NeedsPassword) { self.SendCommandReply("USER", Param, 230); FAuthenticated = true; }
                else self.SendCommandReply("USER", Param, 331);
                // The name is kept for both the 230 and 331 outcomes, and PASS later passes it to
                // OnPasswordAuth.
                FUsername = Param;
            }
            else
            {
                // send 331 regardless of whether the username's allowed
                self.SendCommandReply("USER", Param, 331);
                // The name is cleared for a refused user, so the following PASS is answered with
                // 503 without consulting the host.
                FUsername = "";
            }
        }

        protected internal virtual void ProcessCommandPass(string Param)
        {
            TElFTPSServer self = this;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandPass",
                  "Param: ***");
            // PASS is accepted only after a USER that the host allowed.
            if (String.IsNullOrEmpty(FUsername))
            {
                self.SendCommandReply("PASS", "", 503);
                return;
            }
            // Only the password handler decides. With no OnPasswordAuth, Allow stays false and
            // every PASS gets 530, which also clears the user name.
            bool Allow = false;
            if (FOnPasswordAuth != null)
                FOnPasswordAuth(this, FUsername, Param, ref Allow);
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandPass",
                  "Allow: " + (SBBoolToStr(Allow)));
            if (Allow)
            {
                FAuthenticated = true;
                self.SendCommandReply("PASS", "", 230);
            }
            else
            {
                // On a failed password the user must send USER again before retrying.
                FUsername = "";
                self.SendCommandReply("PASS", "", 530);
            }
        }

        protected internal virtual void ProcessCommandSyst(string Param)
        {
            TElFTPSServer self = this;
            String St;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandSyst",
                  "Param: " + Param);
            if (!FAuthenticated)
            {
                self.SendCommandReply("SYST", "", 530);
                return;
            }
            if (!String.IsNullOrEmpty(Param))
            {
                self.SendCommandReply("SYST", "", 501);
                return;
            }
            // The reply states the configured system type (WINDOWS by default) followed by " Type:
            // L8".
            St = FSystemType + " Type: L8";
            // The text bypasses the message table and goes straight to SendReply, so the reply
            // line is "215 " followed by St and CRLF.
            self.SendReply(215, St, "SYST", false);
        }

        protected internal virtual void ProcessCommandPwd(string Param)
        {
            TElFTPSServer self = this;
            String WorkingDir;
            String Tmp;
            int ErrorCode;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandPwd",
                  "Param: " + Param);
            if (!FAuthenticated)
            {
                self.SendCommandReply("PWD", "", 530);
                return;
            }
            if (!String.IsNullOrEmpty(Param))
            {
                self.SendCommandReply("PWD", "", 501);
                return;
            }
            // The host reports the directory through OnWorkingDirectoryRequest. With no handler
            // the status stays unhandled and the client gets 450.
            WorkingDir = "";
            ErrorCode = VFS_STATUS_UNHANDLED;
            if (FOnWorkingDirectoryRequest != null)
                FOnWorkingDirectoryRequest(this, ref WorkingDir, ref ErrorCode);
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandPwd",
                  "ErrorCode: " + IntToStr(ErrorCode));
            if (ErrorCode != VFS_STATUS_OK)
                self.SendCommandReply("PWD", "", self.VFSCodeToFTPCode(ErrorCode));
            else
            {
                if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandPwd",
                      "LastCommand: " + FLastCommand);
                // The 257 template is looked up under FLastCommand (PWD here), so PWD and MKD can
                // use different texts for the same code.
                Tmp = FMessageTable.GetMessage(257, FLastCommand);
                if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandPwd",
                      "Msg: " + Tmp);
                // The %dir% placeholder in the 257 template is replaced with the directory the
                // host returned.
                if (StringIndexOf(Tmp, ("%dir%")) >= 0) Tmp = Tmp.Replace(("%dir%"), WorkingDir);
                self.SendReply(257, Tmp, FLastCommand, false);
            }
        }

        protected internal virtual void ProcessCommandType(string Param)
        {
            TElFTPSServer self = this;
            char Ch;
            String TypeParams = null;
        
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandType",
                  "Param: " + Param);
        
            if (!FAuthenticated)
            {
                self.SendCommandReply("TYPE", "", 530);
                return;
            }
            if (String.IsNullOrEmpty(Param))
            {
                self.SendCommandReply("TYPE", "", 501);
                return;
            }
            // Only the first character selects the type. A second parameter must follow a single
            // space, so "A N" is accepted but "AN" is rejected with 501.
            Ch = Char.ToUpper(Param[0]);
            // A parameter longer than one character must have a space second and at least one more
            // character, so "AN" and "A " are both rejected with 501.
            if (Param.Length > 1)
            {
                if (Param.Length < 3 || Param[1] != ' ')
                {
                    self.SendCommandReply("TYPE", Param, 501);
                    return;
                }
                // TypeParams is everything after the letter and space, e.g. "N" for "A N". It
                // stays null when Param is a single letter.
                TypeParams = StringSubstring(Param, 2, Param.Length - 2);
            }
            if (Ch == ('A'))
            {
                // ASCII accepts only the non-print format N, or no format at all.
                if (TypeParams != null && TypeParams.Length != 0 && CompareStr(TypeParams, ("N")) != 0)
                {
                    self.SendCommandReply("TYPE", Param, 501);
                    return;
                }
                else
                    FASCIIMode = true;
            }
            else
                if (Ch == ('I'))
                {
                    // Binary type. No second parameter is checked for I.
                    FASCIIMode = false;
                }
                else
                    if (Ch == ('L'))
                    {
                        // Local byte type is accepted only as L 8, and the current mode is not
                        // changed. A bare "L" has a null TypeParams and is rejected with 504.
                        if (CompareStr(TypeParams, ("8")) != 0)
                        {
                            self.SendCommandReply("TYPE", Param, 504);
                            return;
                        }
                    }
                    else
                    {
                        self.SendCommandReply("TYPE", Param, 504);
                        return;
                    }
            self.SendCommandReply("TYPE", Param, 200);
        }

        /// <summary>
        /// REST takes a byte offset. It is validated here, but the position itself is passed to
        /// OnRestartTransferRequest and not stored by the server.
        /// </summary>
        protected internal virtual void ProcessCommandRest(string Param)
        {
            TElFTPSServer self = this;
            int i;
            String St;
            Int64 Pos;
        
            bool Success;
            
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandRest",
                  "Param: " + Param);
        
            if (!FAuthenticated)
            {
                self.SendCommandReply("REST", "", 530);
                return;
            }
            if (String.IsNullOrEmpty(Param))
            {
                self.SendCommandReply("REST", "", 501);
                return;
            }
            // Only digits 0-9 are allowed, which rules out signs and spaces before the 64-bit
            // parse.
            for (i = 0; i <= Param.Length - 1; i++) // Can only accept whole numbers.
            {
                if (Param[i] < '\x30' || Param[i] > '\x39')
                {
                    self.SendCommandReply("REST", "", 501);
                    return;
                }
            }
            // A digit string that does not fit in Int64 parses to -1 and is rejected.
            Pos = StrToInt64Def(Param, -1);
            if (Pos == -1)
            {
                self.SendCommandReply("REST", "", 501);
                return;
            }
            // Pos is not kept anywhere in this method, so only the host's handler can act on it,
            // for example for the next RETR.
            Success = false;
            // With no restart handler, Success stays false and REST is refused with 550.
            if (FOnRestartTransferRequest != null)
                FOnRestartTransferRequest(this, Pos, ref Success);

            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandRest",
                  "Success: " + SBBoolToStr(Success));

            if (!Success)
            {
                self.SendCommandReply("REST", "", 550);
                return;
            }
            else
            {
                // On success the 350 template receives the offset through %pos%, e.g. "350
                // Restarting at 100" for a template written that way.
                St = FMessageTable.GetMessage(350, FLastCommand);
                // The %pos% placeholder echoes the parameter as the client sent it.
                if (StringIndexOf(St, ("%pos%")) >= 0) St = St.Replace(("%pos%"), Param);
                self.SendReply(350, St, FLastCommand, false);
            }
        }

        protected internal virtual void ProcessCommandQuit(string Param)
        {
            TElFTPSServer self = this;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandQuit",
                  "Param: " + Param);
            // Any parameter makes QUIT fail with 500 and keeps the session open.
            if (!String.IsNullOrEmpty(Param))
                self.SendCommandReply("QUIT", Param, 500);
            else
            {
                self.SendCommandReply("QUIT", Param, 221);
                // The 221 is queued before Close, and Close does not empty FReplySpool. In
                // clear-text mode SendReplyData in DataAvailable therefore still sends it after
                // this command returns.
                self.Close();
            }
        }
        
        protected internal virtual void ProcessCommandCwd(string Param)
        {
            TElFTPSServer self = this;
            String Tmp;
            int ErrorCode;
            
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandCwd",
                  "Param: " + Param);
        
            if (!FAuthenticated)
            {
                self.SendCommandReply("CWD", "", 530);
                return;
            }
            if (String.IsNullOrEmpty(Param))
            {
                self.SendCommandReply("CWD", "", 501);
                return;
            }
            // Tmp is passed by reference so the host may change it, but the reply echoes the
            // original Param, not any rewritten path.
            Tmp = Param;
            ErrorCode = VFS_STATUS_UNHANDLED;
            if (FOnChangeDirectoryRequest != null)
                FOnChangeDirectoryRequest(this, ref Tmp, ref ErrorCode);
            if (ErrorCode != VFS_STATUS_OK)
                self.SendCommandReply("CWD", Param, self.VFSCodeToFTPCode(ErrorCode));
            else
                self.SendCommandReply("CWD", Param, 250); // CWD Success 
        }
        
        /// <summary>
        /// Answers PASV with the host's passive address in the reply form (h1,h2,h3,h4,p1,p2). The
        /// host supplies the dotted IPv4 address and port through OnPassiveModeRequest.
        /// </summary>
        protected internal virtual void ProcessCommandPasv(string Param)
        {
            // The client must be logged in, must not have sent EPSV ALL and must give no
            // parameter. The host then supplies a dotted IPv4 address and a port.
            TElFTPSServer self = this;
            bool Success;
            int DataPort = 0;
            int[] Nums = new int[6]; // nums[5] - low byte of DataPort
            int i;
            String SReply;
            String HostName = null;
        
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandPasv",
                  "Param: " + Param);
        
            if (!FAuthenticated)
            {
                self.SendCommandReply("PASV", "", 530);
                return;
            }
            // After EPSV ALL, PASV is refused for the rest of the session.
            if (FExtPassiveOnly)
            {
                self.SendCommandReply("PASV", "", 421);
                return;
            }
            if (!String.IsNullOrEmpty(Param))
            {
                self.SendCommandReply("PASV", "", 501);
                return;
            }
            if (GetTimeLen() != 1 && !__Global.TickCounter())
            {
                self.SendCommandReply("PASV", "", 421);
                return;
            }
            // With no OnPassiveModeRequest handler, Success stays false and the client gets 421.
            Success = false;
            if (FOnPassiveModeRequest != null)
                FOnPassiveModeRequest(this, ref HostName, ref DataPort, ref Success);
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandPasv",
                  "Address: " + HostName);
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandPasv",
                  "Port: " + IntToStr(DataPort));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandPasv",
                  "Success: " + SBBoolToStr(Success));
            }
            if (!Success)
            {
                self.SendCommandReply("PASV", Param, 421);
                return;
            }
            // Convert the ip address into digits that can go in the reply.
            int PartStart = 0;
            int PartCount = 0;
            int HostLen = (HostName == null) ? 0 : HostName.Length;
            for (i = 0; i < HostLen; i++)
            {
                if (!((HostName[i] >= '\x30' && HostName[i] <= '\x39') || HostName[i] == '.'))
                {
                    self.SendCommandReply("PASV", Param, 421);
                    return;
                }
                if (HostName[i] == '.' || i >= HostLen - 1)
                {
                    PartCount++;
                    // A fifth part is refused, including one created by a trailing dot. Fewer than
                    // four parts are not refused, and the numbers for the missing parts keep their
                    // initial 0.
                    if (PartCount > 4)
                    {
                        self.SendCommandReply("PASV", Param, 421);
                        return;
                    }
                    // The value is rebuilt from scratch for each part, so a digit run like "010"
                    // simply gives 10.
                    Nums[PartCount - 1] = 0;
                    for (int k = PartStart; k <= i - 1; k++)
                        Nums[PartCount - 1] = Nums[PartCount - 1] * 10 + HostName[k] - '\x30';
                    if (HostName[i] != '.')
                    {
                        Nums[PartCount - 1] = Nums[PartCount - 1] * 10 + HostName[i] - '\x30';
                    }
                    PartStart = i + 1;
                }
            }
            // The port is split into high and low bytes. For example, port 50000 is sent as 195,80
            // (195*256 + 80).
            Nums[4] = DataPort >> 8;
            // Nums[4] is the high byte and Nums[5] the low byte of the port, matching the last two
            // numbers of the PASV reply.
            Nums[5] = DataPort & 0xff;
            HostName = "(" + IntToStr(Nums[0]) + "," + IntToStr(Nums[1]) + "," + IntToStr(Nums[2]) + "," +
              IntToStr(Nums[3]) + "," + IntToStr(Nums[4]) + "," + IntToStr(Nums[5]) + ")";
            SReply = FMessageTable.GetMessage(227, "PASV");
            if (StringIndexOf(SReply, ("%address%")) >= 0) SReply = SReply.Replace(("%address%"), HostName);
            self.SendReply(227, SReply, "PASV", false);
            // Passive mode is recorded only after the 227 reply has been queued.
            FPassiveMode = true;
        }

        /// <summary>
        /// Flow shared by LIST, NLST and MLSD: login check, refusal while a transfer runs, host
        /// list request, data connection, then PrepareTransfer and the direction flags. Items are
        /// produced later, during PerformTransfer.
        /// </summary>
        protected internal virtual void ProcessCommandList(string Param)
        {
            TElFTPSServer self = this;
            bool Success;
            int ErrorCode;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandList",
                  "Param: " + Param);
            Success = false;
        
            if (!FAuthenticated)
            {
                self.SendCommandReply("LIST", "", 530);
                return;
            }
            // Only one transfer or listing runs at a time. A second one is refused with 550.
            if (self.TransferInProgress)
            {
                self.SendCommandReply("LIST", Param, 550);
                return;
            }
            // Listing needs both the list-start and per-item handlers. Without either, the data
            // channel is never opened.
            if (FOnFileListRequest == null || FOnFileListItemRequest == null)
            {
                self.SendCommandReply("LIST", Param, 550);
                return;
            }

            ErrorCode = VFS_STATUS_UNHANDLED;
            // Param is passed by reference, so the host may rewrite the path it lists.
            FOnFileListRequest(this, ref Param, ref ErrorCode);

            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandList",
                  "ErrorCode: " + IntToStr(ErrorCode));

            if (ErrorCode != VFS_STATUS_OK)
            {
                self.SendCommandReply("LIST", Param, self.VFSCodeToFTPCode(ErrorCode));
                return;
            }
            // DoDataConnectionNeeded sends 125 or 150 on success, or 425 or 451 on failure. Once
            // the connection is Connected it records the verb in FLastTransferCommand.
            self.DoDataConnectionNeeded(ref Success);

            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandList",
                  "Success: " + SBBoolToStr(Success));

            if (Success)
            {
                // The 125/150 reply has already been sent; clearing the flag lets the final 226 go
                // out.
                FReplySent = false;
                Success = false;
                PrepareTransfer();
                // LIST starts its data with the "total 8" header line, copied into the transfer
                // spool only if it fits.
                byte[] Header = BytesOfString(self.ListLineForFile(null));
                int HeaderLen = (Header == null) ? 0 : Header.Length;
                // The header must be shorter than the spool's capacity. With the preallocated
                // 263168-byte spool the 9-byte "total 8\r\n" fits, and PrepareTransfer has just
                // reset the fill length, so the header is the first data sent.
                if (HeaderLen > 0 && HeaderLen < ((FTransferSpool == null) ? 0 : FTransferSpool.Length))
                {
                    self.FTransferSpoolLen = HeaderLen;
                    SBMove(Header, 0, FTransferSpool, 0, FTransferSpoolLen);
                }
                else FTransferSpoolLen = 0;
                // The direction flags are set last, after PrepareTransfer cleared them, so the
                // next PerformTransfer call from DataAvailable treats this as a download.
                FDownloadInProgress = true;
                FListInProgress = true;
            }
        }

        /// <summary>
        /// Same flow as LIST, but without the "total" header line in the data.
        /// </summary>
        protected internal virtual void ProcessCommandNlst(string Param)
        {
            TElFTPSServer self = this;
            bool Success;
            int ErrorCode;
            
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandNlst",
                  "Param: " + Param);
            Success = false;
            if (!FAuthenticated)
            {
                self.SendCommandReply("NLST", "", 530);
                return;
            }
            if (self.TransferInProgress)
            {
                self.SendCommandReply("NLST", Param, 550);
                return;
            }
            if (FOnFileListRequest == null || FOnFileListItemRequest == null)
            {
                self.SendCommandReply("NLST", Param, 550);
                return;
            }
            ErrorCode = VFS_STATUS_UNHANDLED;
            FOnFileListRequest(this, ref Param, ref ErrorCode);

            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandNlst",
                  "ErrorCode: " + IntToStr(ErrorCode));

            if (ErrorCode != VFS_STATUS_OK)
            {
                self.SendCommandReply("NLST", Param, self.VFSCodeToFTPCode(ErrorCode));
                return;
            }
            self.DoDataConnectionNeeded(ref Success);

            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandNlst",
                  "Success: " + SBBoolToStr(Success));
            if (Success)
            {
                FReplySent = false;
                Success = false;
                // No header is placed in the transfer spool, so the data stream starts with the
                // first item.
                PrepareTransfer();
                FDownloadInProgress = true;
                FListInProgress = true;
            }
        }

        /// <summary>
        /// MLST answers on the control channel, so unlike MLSD it needs no data connection. It uses
        /// only the file-info handler, and it is still refused while a transfer runs.
        /// </summary>
        protected internal virtual void ProcessCommandMlst(string Param)
        {
            TElFTPSServer self = this;
            String List;
            String Tmp;
            int ErrorCode;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandMlst",
                  "Param: " + Param);
            if (!FAuthenticated)
            {
                self.SendCommandReply("MLST", "", 530);
                return;
            }
            if (self.TransferInProgress)
            {
                self.SendCommandReply("MLST", Param, 550);
                return;
            }
            if (FOnFileInfoNeeded == null)
            {
                self.SendCommandReply("MLST", Param, 550);
                return;
            }

            ErrorCode = VFS_STATUS_UNHANDLED;
            // MLST reports the facts chosen by OPTS MLST. The set is written before the host fills
            // the info, so the host knows which facts to supply.
            FTemporaryFileInfo.IncludedAttributes = FMLSDFileAttributes;

            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandMlst",
                  "TemporaryFileInfo Name: " + FTemporaryFileInfo.Name);
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandMlst",
                  "TemporaryFileInfo Size: " + IntToStr((long)FTemporaryFileInfo.Size));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandMlst",
                  "TemporaryFileInfo UnixPermissions: " + IntToStr((int)FTemporaryFileInfo.UnixPermissions));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandMlst",
                  "TemporaryFileInfo FileType: " + IntToStr((int)FTemporaryFileInfo.FileType));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandMlst",
                  "TemporaryFileInfo CreationDate: " + DateTimeToString(FTemporaryFileInfo.CreationDate));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandMlst",
                  "TemporaryFileInfo ModificationDate: " + DateTimeToString(FTemporaryFileInfo.ModificationDate));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandMlst",
                  "TemporaryFileInfo Owner: " + FTemporaryFileInfo.Owner);
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandMlst",
                  "TemporaryFileInfo Group: " + FTemporaryFileInfo.Group);
            }

            // DoFileInfoNeeded resets the status to unhandled itself, so the value set above is
            // what the host sees, whatever ErrorCode held before.
            self.DoFileInfoNeeded(Param, FTemporaryFileInfo, ref ErrorCode);

            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandMlst",
                  "ErrorCode: " + IntToStr(ErrorCode));

            if (ErrorCode != VFS_STATUS_OK)
            {
                self.SendCommandReply("MLST", Param, self.VFSCodeToFTPCode(ErrorCode));
                return;
            }
            // Only the facts still included after the host call are written. The line is placed
            // after the 250- header with one leading space.
            List = self.MListLineForFile(FTemporaryFileInfo);
            Tmp = FMessageTable.GetMessage(250, "MLST");

            if (StringIndexOf(Tmp, ("%path%")) >= 0) Tmp = Tmp.Replace(("%path%"), Param);
            // MLST is a multi-line reply: the 250- header, the fact line indented by one space,
            // then "250 End". It is sent raw so SendReply does not add codes again.
            Tmp = IntToStr((250)) + ("-") + (Tmp) + ("\r\n");
            Tmp = Tmp + (" ") + (List);
            Tmp = Tmp + (IntToStr(250)) + (" End\r\n");

            self.SendReply(250, Tmp, "MLST", true);
        }

        /// <summary>
        /// Same checks and flow as LIST, without the header line. Because the binary flag is forced
        /// for this transfer, item text reaches the client without CRLF conversion.
        /// </summary>
        protected internal virtual void ProcessCommandMlsd(string Param)
        {
            TElFTPSServer self = this;
            bool Success;
            int ErrorCode;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandMlsd",
                  "Param: " + Param);
            Success = false;
            if (!FAuthenticated)
            {
                self.SendCommandReply("MLSD", "", 530);
                return;
            }
            if (self.TransferInProgress)
            {
                self.SendCommandReply("MLSD", Param, 550);
                return;
            }
            if (FOnFileListRequest == null || FOnFileListItemRequest == null)
            {
                self.SendCommandReply("MLSD", Param, 550);
                return;
            }

            ErrorCode = VFS_STATUS_UNHANDLED;
            FOnFileListRequest(this, ref Param, ref ErrorCode);

            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandMlsd",
                  "ErrorCode: " + IntToStr(ErrorCode));

            if (ErrorCode != VFS_STATUS_OK)
            {
                self.SendCommandReply("MLSD", Param, self.VFSCodeToFTPCode(ErrorCode));
                return;
            }
            self.DoDataConnectionNeeded(ref Success);
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandMlsd",
                  "Success: " + SBBoolToStr(Success));
            if (Success)
            {
                FReplySent = false;
                Success = false;
                // PrepareTransfer copies FASCIIMode first, so the override must come after it to
                // take effect.
                PrepareTransfer();
                // MLSD output is always binary, whatever TYPE is in effect.
                FCurrentASCIIMode = false; // MLSD uses binary channel
                FDownloadInProgress = true;
                FListInProgress = true;
            }
        }

        /// <summary>
        /// RETR needs the host to accept the file before any data connection is opened. The file
        /// size from OnFileInfoNeeded only feeds progress reporting.
        /// </summary>
        protected internal virtual void ProcessCommandRetr(string Param)
        {
            TElFTPSServer self = this;
            int ErrorCode = 0;
            bool Success;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandRetr",
                  "Param: " + Param);
            Success = false;
            if (!FAuthenticated)
            {
                self.SendCommandReply("RETR", "", 530);
                return;
            }
            if (self.TransferInProgress)
            {
                self.SendCommandReply("RETR", Param, 550);
                return;
            }
            // RETR asks only for the size, which becomes the transfer total for progress
            // reporting.
            FTemporaryFileInfo.IncludedAttributes = FA_SIZE;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandRetr",
                  "TemporaryFileInfo Name: " + FTemporaryFileInfo.Name);
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandRetr",
                  "TemporaryFileInfo Size: " + IntToStr((long)FTemporaryFileInfo.Size));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandRetr",
                  "TemporaryFileInfo UnixPermissions: " + IntToStr((int)FTemporaryFileInfo.UnixPermissions));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandRetr",
                  "TemporaryFileInfo FileType: " + IntToStr((int)FTemporaryFileInfo.FileType));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandRetr",
                  "TemporaryFileInfo CreationDate: " + DateTimeToString(FTemporaryFileInfo.CreationDate));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandRetr",
                  "TemporaryFileInfo ModificationDate: " + DateTimeToString(FTemporaryFileInfo.ModificationDate));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandRetr",
                  "TemporaryFileInfo Owner: " + FTemporaryFileInfo.Owner);
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandRetr",
                  "TemporaryFileInfo Group: " + FTemporaryFileInfo.Group);
            }

            self.DoFileInfoNeeded(Param, FTemporaryFileInfo, ref ErrorCode);
            // The result of the info lookup is discarded. Only the retrieve request decides
            // whether RETR goes ahead.
            ErrorCode = VFS_STATUS_UNHANDLED;
            if (FOnFileRetrieveRequest != null)
                FOnFileRetrieveRequest(this, Param, ref ErrorCode);

            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandRetr",
                  "ErrorCode: " + IntToStr(ErrorCode));

            if (ErrorCode != VFS_STATUS_OK)
            {
                self.SendCommandReply("RETR", Param, self.VFSCodeToFTPCode(ErrorCode));
                return;
            }

            // The data connection is requested only after the host accepted the retrieve request,
            // so a refused file never opens one.
            self.DoDataConnectionNeeded(ref Success);
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandRetr",
                  "Success: " + SBBoolToStr(Success));

            if (Success)
            {
                FReplySent = false;
                PrepareTransfer();
                // A negative size from the host means the size is unknown, so progress is reported
                // with a total of 0.
                FTransferSizeKnown = FTemporaryFileInfo.Size >= 0;
                if (FTransferSizeKnown)
                    FTransferSize = FTemporaryFileInfo.Size;
                else
                    FTransferSize = 0;
                FDownloadInProgress = true;
            }
            else
            {
                // When the connection fails, DoDataConnectionNeeded has already replied with 425
                // or 451. AbortTransfer only resets buffers and raises OnAbortTransfer, and
                // PrepareTransfer has not run for this attempt.
                self.AbortTransfer();
            }
        }

        protected internal virtual void ProcessCommandAbor(string Param)
        {
            TElFTPSServer self = this;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandAbor",
                  "Param: " + Param);
            if (!FAuthenticated)
            {
                self.SendCommandReply("ABOR", "", 530);
                return;
            }
            // A parameter gives 500 rather than 501 here.
            if (!String.IsNullOrEmpty(Param))
            {
                self.SendCommandReply("ABOR", Param, 500);
                return;
            }
            // An aborted transfer gets a 426 and then a 226. FReplySent is cleared between them so
            // both replies go out.
            if (self.TransferInProgress)
            {
                self.AbortTransfer();
                self.DataConnectionClosed(true);
                self.SendCommandReply("ABOR", Param, 426);
                FReplySent = false;
                self.SendCommandReply("ABOR", Param, 226);
            }
            else
                self.SendCommandReply("ABOR", Param, 226);
        }

        /// <summary>
        /// ALLO records an expected upload size. A host handler can refuse it with 452, and the
        /// value is used as the progress total of the next STOR or APPE.
        /// </summary>
        protected internal virtual void ProcessCommandAllo(string Param)
        {
            TElFTPSServer self = this;
            Int64 ErrorCode;
            
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandAllo",
                  "Param: " + Param);
            
            if (!FAuthenticated)
            {
                self.SendCommandReply("ALLO", "", 530);
                return;
            }
            if (self.TransferInProgress)
            {
                self.SendCommandReply("ALLO", Param, 550);
                return;
            }
            // The ALLO size must parse as a 64-bit integer. -1 is the parse-failure marker, so an
            // explicit "-1" is also rejected.
            ErrorCode = StrToInt64Def(Param, -1);
            if (ErrorCode == -1)
            {
                self.SendCommandReply("ALLO", Param, 501);
                return;
            }
            // The name is misleading: this flag means the allocation is accepted, and it starts
            // true so ALLO succeeds when no handler is set.
            Boolean isErrorCode = true;
            if (FOnFileAllocate != null) FOnFileAllocate(this, ErrorCode, ref isErrorCode);
            
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandAllo",
                  "Success: " + SBBoolToStr(isErrorCode));
            
            if (!isErrorCode)
            {
                self.SendCommandReply("ALLO", Param, 452);
                return;
            }
            // The size is stored only on success. A negative value such as "-5" parses and is
            // stored too, but STOR and APPE use the stored value only when it is above 0.
            FAllocateSize = ErrorCode;
            self.SendCommandReply("ALLO", Param, 200);
        }

        protected internal virtual void ProcessCommandStor(string Param)
        {
            TElFTPSServer self = this;
            bool Success;
            int ErrorCode;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandStor",
                  "Param: " + Param);
            if (!FAuthenticated)
            {
                self.SendCommandReply("STOR", "", 530);
                return;
            }
            if (self.TransferInProgress)
            {
                self.SendCommandReply("STOR", Param, 550);
                return;
            }
            // ErrorCode starts unhandled, so without OnFileStoreRequest every upload is refused
            // with 450 before any data connection is opened.
            Success = false;
            ErrorCode = VFS_STATUS_UNHANDLED;
            if (FOnFileStoreRequest != null)
                FOnFileStoreRequest(this, Param, ref ErrorCode);

            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandStor",
                  "ErrorCode: " + IntToStr(ErrorCode));

            if (ErrorCode != VFS_STATUS_OK)
            {
                self.SendCommandReply("STOR", Param, self.VFSCodeToFTPCode(ErrorCode));
                return;
            }
            // Only after the host accepted the store request is the data connection requested. On
            // success the preliminary reply has been sent and FReplySent cleared again.
            self.DoDataConnectionNeeded(ref Success);
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandStor",
                  "Success: " + SBBoolToStr(Success));
            if (Success)
            {
                FReplySent = false;
                PrepareTransfer();
                // A size given by ALLO becomes the expected upload total for progress reporting.
                if (FAllocateSize > 0)
                    FTransferSize = FAllocateSize;
                // Without an ALLO size the total stays 0, as set by PrepareTransfer, until
                // TransferDataAvailable replaces it with the received count at the end.
                FUploadInProgress = true;
            }
            else
                self.AbortTransfer();
        }

        /// <summary>
        /// Same flow as STOR, except that OnFileAppendRequest is raised. TransferCompleted has no
        /// APPE branch, so its final reply comes from the generic 250 branch.
        /// </summary>
        protected internal virtual void ProcessCommandAppe(string Param)
        {
            TElFTPSServer self = this;
            bool Success;
            int ErrorCode;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandAppe",
                  "Param: " + Param);
            if (!FAuthenticated)
            {
                self.SendCommandReply("APPE", "", 530);
                return;
            }
            if (self.TransferInProgress)
            {
                self.SendCommandReply("APPE", Param, 550);
                return;
            }
            Success = false;
            ErrorCode = VFS_STATUS_UNHANDLED;
            if (FOnFileAppendRequest != null)
                FOnFileAppendRequest(this, Param, ref ErrorCode);

            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandAppe",
                  "ErrorCode: " + IntToStr(ErrorCode));

            if (ErrorCode != VFS_STATUS_OK)
            {
                self.SendCommandReply("APPE", Param, self.VFSCodeToFTPCode(ErrorCode));
                return;
            }
            self.DoDataConnectionNeeded(ref Success);
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandAppe",
                  "Success: " + SBBoolToStr(Success));
            if (Success)
            {
                FReplySent = false;
                PrepareTransfer();
                if (FAllocateSize > 0)
                    FTransferSize = FAllocateSize;
                // An ALLO size applies to an append as it does to STOR.
                FUploadInProgress = true;
            }
            else
                self.AbortTransfer();
        }

        /// <summary>
        /// No parameter is allowed. The host receives ".." through the same handler as CWD, so
        /// directory logic stays in one handler.
        /// </summary>
        protected internal virtual void ProcessCommandCdup(string Param)
        {
            TElFTPSServer self = this;
            int ErrorCode;
            String Path;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandCdup",
                  "Param: " + Param);
            if (!FAuthenticated)
            {
                self.SendCommandReply("CDUP", "", 530);
                return;
            }
            if (!String.IsNullOrEmpty(Param))
            {
                self.SendCommandReply("CDUP", "", 501);
                return;
            }
            ErrorCode = VFS_STATUS_UNHANDLED;
            // CDUP is sent to the host as a directory change to "..".
            Path = "..";
            if (FOnChangeDirectoryRequest != null)
                FOnChangeDirectoryRequest(this, ref Path, ref ErrorCode);
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandCdup",
                  "ErrorCode: " + IntToStr(ErrorCode));
            // Success replies 250 like CWD. The host may rewrite Path, but the reply does not use
            // it.
            if (ErrorCode != VFS_STATUS_OK)
                self.SendCommandReply("CDUP", Param, self.VFSCodeToFTPCode(ErrorCode));
            else
                self.SendCommandReply("CDUP", Param, 250);
        }
        
        protected internal virtual void ProcessCommandSize(string Param)
        {
            TElFTPSServer self = this;
            int ErrorCode;
            String St;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandSize",
                  "Param: " + Param);
            if (!FAuthenticated)
            {
                self.SendCommandReply("SIZE", "", 530);
                return;
            }
            if (String.IsNullOrEmpty(Param))
            {
                self.SendCommandReply("SIZE", "", 501);
                return;
            }
            ErrorCode = VFS_STATUS_UNHANDLED;
            // In ASCII mode SIZE is not asked of the host. The size would differ after CRLF
            // conversion, so the reply is the VFS error for the unhandled status.
            if (!FASCIIMode)
            {
                FTemporaryFileInfo.IncludedAttributes = FA_SIZE;
                self.DoFileInfoNeeded(Param, FTemporaryFileInfo, ref ErrorCode);
            }
            else
                FTemporaryFileInfo.IncludedAttributes = 0;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandSize",
                  "ErrorCode: " + IntToStr(ErrorCode));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandSize",
                  "TemporaryFileInfo included Size attribute: " + SBBoolToStr(FTemporaryFileInfo.AttributeIncluded(FA_SIZE)));
            }
            // Three outcomes: a host error is mapped through VFSCodeToFTPCode, a host that left
            // FA_SIZE out gets 550, and otherwise the reply is "213 <size>". In ASCII mode
            // ErrorCode is still unhandled, so the client gets 450.
            if (ErrorCode != VFS_STATUS_OK)
                self.SendCommandReply("SIZE", Param, self.VFSCodeToFTPCode(ErrorCode));
            else if (!FTemporaryFileInfo.AttributeIncluded(FA_SIZE))
                self.SendCommandReply("SIZE", Param, 550);
            else
            {
                // The size string is the whole reply text, so the line is, for example, "213 1024"
                // with no template involved.
                St = IntToStr((long)FTemporaryFileInfo.Size);
                self.SendReply(213, St, "SIZE", false);
            }
        }
        
        protected internal virtual void ProcessCommandMdtm(string Param)
        {
            TElFTPSServer self = this;
            int ErrorCode;
            String St;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandMdtm",
                  "Param: " + Param);
            if (!FAuthenticated)
            {
                self.SendCommandReply("MDTM", "", 530);
                return;
            }
            if (String.IsNullOrEmpty(Param))
            {
                self.SendCommandReply("MDTM", "", 501);
                return;
            }
            ErrorCode = VFS_STATUS_UNHANDLED;
            // Only the modification date is requested. The host must keep FA_MODIFY included, or
            // the reply is 550 even when the status is OK.
            FTemporaryFileInfo.IncludedAttributes = FA_MODIFY;
            self.DoFileInfoNeeded(Param, FTemporaryFileInfo, ref ErrorCode);
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandMdtm",
                  "ErrorCode: " + IntToStr(ErrorCode));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandMdtm",
                  "TemporaryFileInfo included Modification Date attribute: " + SBBoolToStr(FTemporaryFileInfo.AttributeIncluded(FA_MODIFY)));
            }
            if (ErrorCode != VFS_STATUS_OK)
                self.SendCommandReply("MDTM", Param, self.VFSCodeToFTPCode(ErrorCode));
            else if (!FTemporaryFileInfo.AttributeIncluded(FA_MODIFY))
                self.SendCommandReply("MDTM", Param, 550);
            else
            {
                // This is the same formatter as the MLST/MLSD modify fact, so MDTM and MLST report
                // identical timestamps.
                St = DateTimeToFTPTimeVal(FTemporaryFileInfo.ModificationDate);
                self.SendReply(213, St, "MDTM", false);
            }
        }
        
        protected internal virtual void ProcessCommandMkd(string Param)
        {
            TElFTPSServer self = this;
            int ErrorCode;
            String Path = null;
            String Tmp;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandMkd",
                  "Param: " + Param);
            if (!FAuthenticated)
            {
                self.SendCommandReply("MKD", "", 530);
                return;
            }
            if (String.IsNullOrEmpty(Param))
            {
                self.SendCommandReply("MKD", "", 501);
                return;
            }
            // The status starts as unhandled, so without OnMakeDirectoryRequest MKD answers 450.
            // Path is passed by reference so the host can hand back the name it actually created.
            ErrorCode = VFS_STATUS_UNHANDLED;
            Path = Param;
            if (FOnMakeDirectoryRequest != null)
                FOnMakeDirectoryRequest(this, ref Path, ref ErrorCode);
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandMkd",
                  "ErrorCode: " + IntToStr(ErrorCode));
            if (ErrorCode != VFS_STATUS_OK)
                self.SendCommandReply("MKD", Param, self.VFSCodeToFTPCode(ErrorCode));
            else
            {
                if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandMkd",
                      "LastCommand: " + FLastCommand);
                // The 257 template is looked up under FLastCommand, normally MKD, so it can differ
                // from the PWD text for the same code.
                Tmp = FMessageTable.GetMessage(257, FLastCommand);
                if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandMkd",
                      "Msg: " + Tmp);
                // The 257 reply names the path as the host left it, which may differ from the
                // parameter.
                if (StringIndexOf(Tmp, ("%dir%")) >= 0) Tmp = Tmp.Replace(("%dir%"), Path);
                self.SendReply(257, Tmp, FLastCommand, false);
            }
        }
        
        protected internal virtual void ProcessCommandRmd(string Param)
        {
            TElFTPSServer self = this;
            int ErrorCode;
            String Path;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandRmd",
                  "Param: " + Param);
            if (!FAuthenticated)
            {
                self.SendCommandReply("RMD", "", 530);
                return;
            }
            if (String.IsNullOrEmpty(Param))
            {
                self.SendCommandReply("RMD", "", 501);
                return;
            }
            // Same pattern as MKD, but the reply is a plain 250. The host may rewrite Path, but
            // the reply does not echo it.
            ErrorCode = VFS_STATUS_UNHANDLED;
            Path = Param;
            if (FOnRemoveDirectoryRequest != null)
                FOnRemoveDirectoryRequest(this, ref Path, ref ErrorCode);
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandRmd",
                  "ErrorCode: " + IntToStr(ErrorCode));
            if (ErrorCode != VFS_STATUS_OK)
                self.SendCommandReply("RMD", Param, self.VFSCodeToFTPCode(ErrorCode));
            else
                self.SendCommandReply("RMD", Param, 250);
        }
        
        protected internal virtual void ProcessCommandDele(string Param)
        {
            TElFTPSServer self = this;
            int ErrorCode;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandDele",
                  "Param: " + Param);
            if (!FAuthenticated)
            {
                self.SendCommandReply("DELE", "", 530);
                return;
            }
            if (String.IsNullOrEmpty(Param))
            {
                self.SendCommandReply("DELE", "", 501);
                return;
            }
            // Deletion is entirely up to OnFileRemoveRequest. With no handler the status stays
            // unhandled and the client gets 450.
            ErrorCode = VFS_STATUS_UNHANDLED;
            if (FOnFileRemoveRequest != null)
                FOnFileRemoveRequest(this, Param, ref ErrorCode);
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandDele",
                  "ErrorCode: " + IntToStr(ErrorCode));
            if (ErrorCode != VFS_STATUS_OK)
                self.SendCommandReply("DELE", Param, self.VFSCodeToFTPCode(ErrorCode));
            else
                self.SendCommandReply("DELE", Param, 250);
        }
        
        protected internal virtual void ProcessCommandRnfr(string Param)
        {
            TElFTPSServer self = this;
            int ErrorCode;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandRnfr",
                  "Param: " + Param);
            if (!FAuthenticated)
            {
                self.SendCommandReply("RNFR", "", 530);
                return;
            }
            if (String.IsNullOrEmpty(Param))
            {
                self.SendCommandReply("RNFR", "", 501);
                return;
            }
            ErrorCode = VFS_STATUS_UNHANDLED;
            // RNFR checks that the source exists through the file-info handler. With no handler,
            // the status stays unhandled and RNFR fails.
            if (FOnFileInfoNeeded != null)
            {
                // Only the type fact is requested, and afterwards only the status is checked; the
                // filled info is not inspected.
                FTemporaryFileInfo.IncludedAttributes = FA_TYPE;
                FOnFileInfoNeeded(this, Param, FTemporaryFileInfo, ref ErrorCode);
            }
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandRnfr",
                  "ErrorCode: " + IntToStr(ErrorCode));
            if (ErrorCode != VFS_STATUS_OK)
                self.SendCommandReply("RNFR", Param, self.VFSCodeToFTPCode(ErrorCode));
            else
            {
                FWasRNFR = true;
                // The path stored is the parameter as sent, not anything the host may have written
                // into the info object.
                FRenameFrom = Param;
                self.SendCommandReply("RNFR", Param, 350);
            }
        }
        
        protected internal virtual void ProcessCommandRnto(string Param)
        {
            TElFTPSServer self = this;
            int ErrorCode;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandRnto",
                  "Param: " + Param);
            if (!FAuthenticated)
            {
                self.SendCommandReply("RNTO", "", 530);
                return;
            }
            if (String.IsNullOrEmpty(Param))
            {
                self.SendCommandReply("RNTO", "", 501);
                return;
            }
            // Because ProcessCommand clears the pending rename for every other verb, only an RNTO
            // that arrives immediately after a successful RNFR finds the flag set.
            if (!FWasRNFR)
            {
                self.SendCommandReply("RNTO", "", 503);
                return;
            }
            ErrorCode = VFS_STATUS_UNHANDLED;
            // The handler receives both the source and target paths. Without it the rename fails
            // with 450.
            if (FOnFileRenameRequest != null)
                FOnFileRenameRequest(this, FRenameFrom, Param, ref ErrorCode);
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandRnto",
                  "ErrorCode: " + IntToStr(ErrorCode));
            if (ErrorCode != VFS_STATUS_OK)
                self.SendCommandReply("RNTO", Param, self.VFSCodeToFTPCode(ErrorCode));
            else
                self.SendCommandReply("RNTO", Param, 250);
            // The rename state is cleared after RNTO whether or not the rename succeeded.
            FWasRNFR = false;
            FRenameFrom = "";
        }
        
        protected internal virtual void ProcessCommandFeat(string Param)
        {
            TElFTPSServer self = this;
            String Tmp;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandFeat",
                  "Param: " + Param);
            if (!FAuthenticated)
            {
                self.SendCommandReply("FEAT", "", 530);
                return;
            }
            if (!String.IsNullOrEmpty(Param))
            {
                self.SendCommandReply("FEAT", "", 501);
                return;
            }
            // FEAT advertises only the features that have handlers set or options enabled. Starred
            // MLST facts are the ones currently selected.
            Tmp = FMessageTable.GetMessage(211, "FEAT");
            Tmp = IntToStr(211) + ("-") + (Tmp) + ("\r\n");
            
            // UTF8 is always listed, since OPTS UTF8 is always handled.
            Tmp = Tmp + (" UTF8\r\n");
            if (FOnHostRequest != null)
                Tmp = Tmp + (" HOST\r\n");
            if (FOnFileInfoNeeded != null)
                Tmp = Tmp + (" SIZE\r\n MDTM\r\n");
            if (FOnRestartTransferRequest != null)
                Tmp = Tmp + (" REST STREAM\r\n");
            // MLST is always listed with its four facts, and a star marks each fact present in
            // FMLSDFileAttributes. With the default 31 the line reads " MLST
            // Type*,Size*,Modify*,Create*".
            Tmp = Tmp + (" MLST ");
            if ((FMLSDFileAttributes & FA_TYPE) != 0) Tmp = Tmp + ("Type*,");
            else Tmp = Tmp + ("Type,");
            if ((FMLSDFileAttributes & FA_SIZE) != 0) Tmp = Tmp + ("Size*,");
            else Tmp = Tmp + ("Size,");
            if ((FMLSDFileAttributes & FA_MODIFY) != 0) Tmp = Tmp + ("Modify*,");
            else Tmp = Tmp + ("Modify,");
            if ((FMLSDFileAttributes & FA_CREATE) != 0) Tmp = Tmp + ("Create*");
            else Tmp = Tmp + ("Create");
            Tmp = Tmp + ("\r\n MLSD\r\n");
            // AUTH and PBSZ are advertised only when both TLS negotiation and encryption are
            // enabled, matching the checks in ProcessCommandAuth.
            if (((FSecurityOptions & SO_AUTH_TLS) != 0) && ((FSecurityOptions & SO_ENCRYPTION) != 0))
            {
                Tmp = Tmp + (" PBSZ\r\n");
                Tmp = Tmp + (" AUTH TLS"); // TLS is a must
                // With the constructor's default options (all six bits) the output contains " AUTH
                // TLS;SSL;TLS-C;TLS-P", then " CCC", and below " PROT C;P;".
                if ((FSecurityOptions & SO_ALLOW_CLEAR_DATA) != 0)
                    Tmp = Tmp + (";SSL;TLS-C");
                if ((FSecurityOptions & SO_ALLOW_ENCRYPTED_DATA) != 0)
                    Tmp = Tmp + (";TLS-P");
                Tmp = Tmp + ("\r\n");
                if ((FSecurityOptions & SO_ALLOW_CCC) != 0)
                    Tmp = Tmp + (" CCC\r\n");
            }
            // PROT is advertised when encryption is enabled, listing the levels that
            // ProcessCommandProt would accept.
            if ((FSecurityOptions & SO_ENCRYPTION) != 0)
            {
                if (((FSecurityOptions & SO_ALLOW_CLEAR_DATA) != 0) && ((FSecurityOptions & SO_ALLOW_ENCRYPTED_DATA) != 0))
                    Tmp = Tmp + (" PROT C;P;\r\n");
                else if ((FSecurityOptions & SO_ALLOW_CLEAR_DATA) != 0)
                    Tmp = Tmp + (" PROT C\r\n");
                else if ((FSecurityOptions & SO_ALLOW_ENCRYPTED_DATA) != 0)
                    Tmp = Tmp + (" PROT P\r\n");
            }
            Tmp = Tmp + (IntToStr(211)) + (" END\r\n");
            // Raw mode is used because Tmp already carries the 211 codes and line breaks on each
            // line.
            self.SendReply(211, Tmp, "FEAT", true);
        }
        
        protected internal virtual void ProcessCommandOpts(string Param)
        {
            TElFTPSServer self = this;
            bool Success;
            String Opt = null, Value = null, Ans = null;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandOpts",
                  "Param: " + Param);
            if (!FAuthenticated)
            {
                self.SendCommandReply("OPTS", "", 530);
                return;
            }
            if (String.IsNullOrEmpty(Param))
            {
                self.SendCommandReply("OPTS", "", 501);
                return;
            }
            // The option name ends at the first space. Without a space the whole parameter is the
            // name and the value is empty.
            for (int I = 0; I <= Param.Length - 1; I++)
                if (Param[I] == ' ')
                {
                    Opt = Param.Substring(0, I - 0);
                    Value = Param.Substring(I + 1, Param.Length - I - 1);
                    break;
                }
            if ((Opt == null ? 0 : Opt.Length) == 0)
            {
                Opt = Param;
                Value = "";
            }
            // Both halves are upper-cased, so "opts utf8 on" works and fact names match whatever
            // case the client sends.
            Opt = Opt.ToUpper();
            Value = Value.ToUpper();
            Success = false;
            if (CompareStr(Opt, ("MLST")) == 0)
            {
                // OPTS MLST replaces the whole fact set. Each fact must end with ';', so an
                // unterminated last fact is ignored. For example, "type;size" selects only Type.
                FMLSDFileAttributes = 0;
                int LastStart = 0;
                for (int I = 0; I <= (Value == null ? 0 : Value.Length) - 1; I++)
                    if (Value[I] == ';')
                    {
                        // Opt is reused here to hold one fact name. Unknown names such as "PERM"
                        // are skipped without error, so they neither fail the command nor select
                        // anything.
                        Opt = Value.Substring(LastStart, I - LastStart);
                        if (CompareStr(Opt, ("TYPE")) == 0) FMLSDFileAttributes |= FA_TYPE;
                        else if (CompareStr(Opt, ("SIZE")) == 0) FMLSDFileAttributes |= FA_SIZE;
                        else if (CompareStr(Opt, ("MODIFY")) == 0) FMLSDFileAttributes |= FA_MODIFY;
                        else if (CompareStr(Opt, ("CREATE")) == 0) FMLSDFileAttributes |= FA_CREATE;
                        else if (CompareStr(Opt, ("UNIX.MODE")) == 0) FMLSDFileAttributes |= FA_PERMISSIONS;
                        LastStart = I + 1;
                    }
                // The reply lists the facts actually selected, in fixed order. "OPTS MLST
                // size;type;" selects 5 (FA_TYPE | FA_SIZE) and answers "MLST OPTS Type;Size;".
                Ans = "MLST OPTS ";
                if ((FMLSDFileAttributes & FA_TYPE) != 0)
                    Ans = Ans + ("Type;");
                if ((FMLSDFileAttributes & FA_SIZE) != 0)
                    Ans = Ans + ("Size;");
                if ((FMLSDFileAttributes & FA_MODIFY) != 0)
                    Ans = Ans + ("Modify;");
                if ((FMLSDFileAttributes & FA_CREATE) != 0)
                    Ans = Ans + ("Create;");
                if ((FMLSDFileAttributes & FA_PERMISSIONS) != 0)
                    Ans = Ans + ("UNIX.mode;");
                Success = true;
            }
            else
                if (CompareStr(Opt, ("UTF8")) == 0)
            {
                // OPTS UTF8 switches the encoding used for every later parameter and reply. Any
                // value other than ON or OFF gets 501.
                if (0 == CompareStr(Value, ("ON")))
                {
                    FUseUTF8 = true;
                    Success = true;
                    Ans = "OPTS UTF8 " + FMessageTable.GetMessage(200, "");
                }
                else if (0 == CompareStr(Value, ("OFF")))
                {
                    FUseUTF8 = false;
                    Success = true;
                    Ans = "OPTS UTF8 " + FMessageTable.GetMessage(200, "");
                }
            }
            // Any other option name, or UTF8 with a value other than ON or OFF, falls through with
            // Success false and gets 501.
            if (Success) self.SendReply(200, Ans, "OPTS", false);
            else self.SendCommandReply("OPTS", Param, 501);
        }
        
        /// <summary>
        /// HELP needs no login and takes an optional topic.
        /// </summary>
        protected internal virtual void ProcessCommandHelp(string Param)
        {
            TElFTPSServer self = this;
            String Tmp;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandHelp",
                  "Param: " + Param);
            
            // A help topic looks up the "HELP <TOPIC>" message. If the table has no entry, the
            // general HELP text is used.
            if (!String.IsNullOrEmpty(Param))
                Tmp = FMessageTable.GetMessage(214, "HELP " + Param.ToUpper());
            else
                Tmp = "";
            if (String.IsNullOrEmpty(Tmp))
                Tmp = FMessageTable.GetMessage(214, "HELP");
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandHelp",
                  "HelpMessage: " + Tmp);
            // The text is prefixed with "214-" and sent raw, so the message table must supply its
            // own line breaks and final "214 " line, using %code%.
            Tmp = IntToStr((214)) + ("-") + (Tmp);
            // %code% inside the text is replaced with 214, so a template can write its own closing
            // "%code% ..." line without hard-coding the number.
            if (StringIndexOf(Tmp, ("%code%")) >= 0) Tmp = Tmp.Replace(("%code%"), IntToStr(214));
            
            self.SendReply(214, Tmp, "HELP", true);
        }

        protected internal virtual void ProcessCommandStat(string Param)
        {
            TElFTPSServer self = this;
            String St;
            String Tmp;
            int ErrorCode = 0;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandStat",
                  "Param: " + Param);
            if (!FAuthenticated)
            {
                self.SendCommandReply("STAT", "", 530);
                return;
            }
            // With no parameter STAT reports the server status. With a parameter it describes a
            // path, either as a directory listing or as a single file line, all on the control
            // channel.
            if (String.IsNullOrEmpty(Param))
            {
                St = "";
                if (FOnStatusRequest != null)
                    FOnStatusRequest(this, ref St);
                if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandStat",
                      "Status: " + St);
                if ((St == null ? 0 : St.Length) > 0)
                {
                    // The status reply uses code 200 and the template stored under 200/STAT.
                    // %param% is replaced with the empty parameter.
                    Tmp = FMessageTable.GetMessage(200, "STAT");
                    if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                        Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandStat",
                          "Msg: " + Tmp);
                    // STAT with no parameter reports the host's status text. An empty status gives
                    // 450.
                    Tmp = Tmp.Replace(("%param%"), Param);
                    Tmp = Tmp.Replace(("%status%"), St);
                    self.SendReply(200, Tmp, "STAT", false);
                }
                else
                    self.SendCommandReply("STAT", Param, 450);
            }
            else
            {
                // The reported type selects the branch, so the host must keep FA_TYPE included or
                // the reply is 450.
                FTemporaryFileInfo.IncludedAttributes = FMLSDFileAttributes;
                self.DoFileInfoNeeded(Param, FTemporaryFileInfo, ref ErrorCode);
                if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                {
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandStat",
                      "ErrorCode: " + IntToStr(ErrorCode));
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandStat",
                      "TemporaryFileInfo included FileType attribute: " + SBBoolToStr(FTemporaryFileInfo.AttributeIncluded(FA_TYPE)));
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandStat",
                      "TemporaryFileInfo FileType: " + IntToStr((int)FTemporaryFileInfo.FileType));
                }
                if (ErrorCode != VFS_STATUS_OK)
                    self.SendCommandReply("STAT", Param, self.VFSCodeToFTPCode(ErrorCode));
                else if (!FTemporaryFileInfo.AttributeIncluded(FA_TYPE))
                    self.SendCommandReply("STAT", Param, 450);
                else if (FTemporaryFileInfo.FileType == TBSFTPServerFileType.Directory)
                {
                    if (FOnFileListRequest == null || FOnFileListItemRequest == null)
                        self.SendCommandReply("STAT", Param, 450);
                    else
                    {
                        // The host may rewrite St through its ref parameter, but the reply text
                        // below still uses Param.
                        St = Param;
                        ErrorCode = VFS_STATUS_UNHANDLED;
                        FOnFileListRequest(this, ref St, ref ErrorCode);

                        if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                            Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandStat",
                              "ErrorCode: " + IntToStr(ErrorCode));

                        if (ErrorCode != VFS_STATUS_OK)
                            self.SendCommandReply("STAT", Param, self.VFSCodeToFTPCode(ErrorCode));
                        else
                        {
                            St = "";
                            // The listing is built in the control reply by asking for items until
                            // the host returns a non-OK status, which marks the end of the list.
                            do
                            {
                                // IncludedAttributes is set again for every item, because the same
                                // object is reused and the host may have cleared bits while
                                // filling the previous one.
                                FTemporaryFileInfo.IncludedAttributes = FMLSDFileAttributes;
                                FOnFileListItemRequest(this, FTemporaryFileInfo, ref ErrorCode);
                                if (ErrorCode == VFS_STATUS_OK)
                                    St = St + (self.ListLineForFile(FTemporaryFileInfo));
                            } while (ErrorCode == VFS_STATUS_OK);
                            Tmp = FMessageTable.GetMessage(212, "STAT");
                            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandStat",
                                  "Msg: " + Tmp);
                            // %status% receives the whole concatenated listing, so a large
                            // directory becomes one large reply. SendReply splits it at each LF
                            // into "212-" lines and ends with a "212 " line.
                            Tmp = Tmp.Replace(("%param%"), Param);
                            Tmp = Tmp.Replace(("%status%"), St);
                            self.SendReply(212, Tmp, "STAT", false);
                        }
                    }
                }
                else
                {
                    // For a single file, STAT returns one LIST-style line.
                    St = self.ListLineForFile(FTemporaryFileInfo);
                    // A file gets code 213 with the 213/STAT template, and the LIST-style line
                    // replaces %status%.
                    Tmp = FMessageTable.GetMessage(213, "STAT");
                    if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                    {
                        Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandStat",
                          "Status: " + St);
                        Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandStat",
                          "Msg: " + Tmp);
                    }
                    Tmp = Tmp.Replace(("%param%"), Param);
                    Tmp = Tmp.Replace(("%status%"), St);
                    self.SendReply(213, Tmp, "STAT", false);
                }
            }
        }
        
        /// <summary>
        /// AUTH is accepted before login. A parameter is required, and the options must allow TLS.
        /// </summary>
        protected internal virtual void ProcessCommandAuth(string Param)
        {
            TElFTPSServer self = this;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandAuth",
                  "Param: " + Param);
            if (String.IsNullOrEmpty(Param))
            {
                self.SendCommandReply("AUTH", "", 501);
                return;
            }
            // AUTH is refused unless both TLS negotiation and encryption are enabled.
            if (((FSecurityOptions & SO_AUTH_TLS) == 0) || ((FSecurityOptions & SO_ENCRYPTION) == 0))
            {
                self.SendCommandReply("AUTH", Param, 534);
                return;
            }
            // The mechanism name is upper-cased, so "auth tls" is accepted.
            String tmp_str = Param.ToUpper();
            if (CompareStr(tmp_str, ("TLS")) == 0)
            {
                // The 234 reply is queued before the TLS server is created. Because
                // FControlChannelEncrypted is still false, it goes out in clear text, which the
                // client needs before it starts the handshake.
                self.SendCommandReply("AUTH", Param, 234);
                // EstablishCommandSSLSession sets FControlChannelEncrypted, so every reply after
                // this one waits in FReplySSLSpool until the handshake completes.
                self.EstablishCommandSSLSession();
                // Starting TLS resets the login state, so the client must log in again over the
                // secured channel.
                FAuthenticated = false;
            }
            else
                if (CompareStr(tmp_str, ("TLS-C")) == 0)
            {
                if ((FSecurityOptions & SO_ALLOW_CLEAR_DATA) == 0)
                {
                    self.SendCommandReply("AUTH", Param, 534);
                    return;
                }
                self.SendCommandReply("AUTH", Param, 234);
                self.EstablishCommandSSLSession();
                FAuthenticated = false;
                // TLS-C keeps the data channel in clear text. Plain TLS above leaves the current
                // data protection as it was.
                FEncryptDataChannel = false;
            }
            else
                    if (CompareStr(tmp_str, ("SSL")) == 0 || CompareStr(tmp_str, ("TLS-P")) == 0)
            {
                if ((FSecurityOptions & SO_ALLOW_ENCRYPTED_DATA) == 0)
                {
                    self.SendCommandReply("AUTH", Param, 534);
                    return;
                }
                self.SendCommandReply("AUTH", Param, 234);
                self.EstablishCommandSSLSession();
                FAuthenticated = false;
                // SSL and TLS-P select an encrypted data channel without a separate PROT command.
                FEncryptDataChannel = true;
            }
            else
            {
                // Unknown mechanisms get 504, and only after the option checks have passed.
                self.SendCommandReply("AUTH", Param, 504);
            }
        }
        
        /// <summary>
        /// Only SO_AUTH_TLS is checked. PBSZ is accepted before login and whether or not the
        /// control channel is encrypted.
        /// </summary>
        protected internal virtual void ProcessCommandPbsz(string Param)
        {
            TElFTPSServer self = this;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandPbsz",
                  "Param: " + Param);
            if ((FSecurityOptions & SO_AUTH_TLS) == 0)
            {
                self.SendCommandReply("PBSZ", Param, 534);
                return;
            }
            if (String.IsNullOrEmpty(Param))
            {
                self.SendCommandReply("PBSZ", Param, 501);
                return;
            }
            // Only a buffer size of 0 is accepted.
            if (CompareStr(Param, ("0")) != 0)
                self.SendCommandReply("PBSZ", Param, 501);
            else
                self.SendCommandReply("PBSZ", Param, 200);
        }
        
        /// <summary>
        /// PROT only stores the choice in FEncryptDataChannel. It takes effect when
        /// DoDataConnectionNeeded next reaches Connected. It needs neither login nor an encrypted
        /// control channel here.
        /// </summary>
        protected internal virtual void ProcessCommandProt(string Param)
        {
            TElFTPSServer self = this;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandProt",
                  "Param: " + Param);
            if ((FSecurityOptions & SO_ENCRYPTION) == 0)
            {
                self.SendCommandReply("PROT", Param, 534);
                return;
            }
            if (String.IsNullOrEmpty(Param))
            {
                self.SendCommandReply("PROT", Param, 501);
                return;
            }
            // PROT compares the level case-sensitively, so "c" or "p" gets 504.
            if (CompareStr(Param, ("C")) == 0)
            {
                if ((FSecurityOptions & SO_ALLOW_CLEAR_DATA) != 0)
                {
                    FEncryptDataChannel = false;
                    self.SendCommandReply("PROT", Param, 200);
                }
                else
                    self.SendCommandReply("PROT", Param, 534);
            }
            else if (CompareStr(Param, ("P")) == 0)
            {
                if ((FSecurityOptions & SO_ALLOW_ENCRYPTED_DATA) != 0)
                {
                    FEncryptDataChannel = true;
                    self.SendCommandReply("PROT", Param, 200);
                }
                else
                    self.SendCommandReply("PROT", Param, 534);
            }
            else
            {
                self.SendCommandReply("PROT", Param, 504);
            }
        }

        /// <summary>
        /// Returns the control channel to clear text. It requires login, both SO_AUTH_TLS and
        /// SO_ALLOW_CCC, no parameter, and an encrypted control channel (533 otherwise).
        /// </summary>
        protected internal virtual void ProcessCommandCcc(string Param)
        {
            TElFTPSServer self = this;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandCcc",
                  "Param: " + Param);
            if (!FAuthenticated)
            {
                self.SendCommandReply("OPTS", "", 530);
                return;
            }
            if (((FSecurityOptions & SO_AUTH_TLS) == 0) || ((FSecurityOptions & SO_ALLOW_CCC) == 0))
            {
                self.SendCommandReply("AUTH", Param, 534);
                return;
            }
            if (!String.IsNullOrEmpty(Param))
            {
                self.SendCommandReply("CCC", "", 501);
                return;
            }
            if (!FControlChannelEncrypted)
            {
                self.SendCommandReply("CCC", Param, 533);
                return;
            }
            // The 200 is sent over TLS before the shutdown starts, so the client receives it
            // encrypted.
            self.SendCommandReply("CCC", Param, 200);
            // This only starts the TLS close. FControlChannelEncrypted stays true until
            // ReadCommandData sees the server inactive and frees it.
            self.ClearCommandSSLSession();
            
        }
        
        protected internal virtual void ProcessCommandRein(string Param)
        {
            TElFTPSServer self = this;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandRein",
                  "Param: " + Param);
            if (!String.IsNullOrEmpty(Param))
            {
                self.SendCommandReply("REIN", Param, 501);
                return;
            }
            // REIN resets the login, ASCII mode and rename state, aborts any transfer, and leaves
            // TLS and data-port settings unchanged.
            FAuthenticated = false;
            FASCIIMode = true;
            FUsername = "";
            FWasRNFR = false;
            if (self.TransferInProgress)
            {
                self.AbortTransfer();
                self.DataConnectionClosed(true);
            }
            // FUseUTF8 and FMLSDFileAttributes are also left as they were. The 220 reply uses the
            // REIN template, not the greeting from Open.
            self.SendCommandReply("REIN", Param, 220);
        }
        
        protected internal virtual void ProcessCommandHost(string Param)
        {
            TElFTPSServer self = this;
            int Code;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandHost",
                  "Param: " + Param);
            if (String.IsNullOrEmpty(Param))
            {
                self.SendCommandReply("HOST", "", 501);
                return;
            }
            // Without a host handler, HOST is accepted with 250.
            Code = 250;
            // HOST needs no login. The host may set any reply code, and that code is used directly
            // with the HOST template.
            if (FOnHostRequest != null)
                FOnHostRequest(this, Param, ref Code);
            self.SendCommandReply("HOST", Param, Code);
        }
        
        protected internal virtual void ProcessCommandMode(string Param)
        {
            TElFTPSServer self = this;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandMode",
                  "Param: " + Param);
            // Only stream mode is supported: "S" or "s" gets 200, any other or empty parameter
            // gets 501. No state changes in either case.
            if (String.IsNullOrEmpty(Param) || Param.ToUpper() != "S")
                self.SendCommandReply("MODE", Param, 501);
            else
                self.SendCommandReply("MODE", Param, 200);
        }

        protected internal virtual void ProcessCommandEPrt(string Param)
        {
            TElFTPSServer self = this;
            int port;
            String[] addrArr;
            String addr;
            bool success;
            int i;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandEPrt",
                  "Param: " + Param);
            if (!FAuthenticated)
            {
                self.SendCommandReply("EPRT", "", 530);
                return;
            }
            // After EPSV ALL, EPRT is refused with 550 for the rest of the session.
            if (FExtPassiveOnly)
            {
                self.SendCommandReply("EPRT", "", 550);
                return;
            }
            if (String.IsNullOrEmpty(Param))
            {
                self.SendCommandReply("EPRT", "", 501);
                return;
            }
            if (GetTimeLen() != 1 && !__Global.TickCounter())
            {
                self.SendCommandReply("EPRT", "", 421);
                self.Close();
                return;
            }

            // Exactly three fields are required: protocol, address and port, used as indexes 0 to
            // 2 below.
            addrArr = StringSplit(Param, '|', true);
            if ((addrArr == null ? 0 : addrArr.Length) != 3)
            {
                self.SendCommandReply("EPRT", "", 501);
                return;
            }

            // Protocol 1 is IPv4 (digits and dots only); protocol 2 is IPv6 (hex digits and colons
            // only). Other protocols get 522, listing the supported ones.
            if (addrArr[0] == "1")
            {
                // IPv4
                addr = addrArr[1];
                // Only the character set is checked here. OnDataPortChange later receives the
                // address text unchanged and must judge it.
                for (i = 0; i < (addr == null ? 0 : addr.Length); i++)
                {
                    if (addr[i] != '.' && (addr[i] < '\x30' || addr[i] > '\x39'))
                    {
                        self.SendCommandReply("EPRT", "", 501);
                        return;
                    }
                }
            }
            else if (addrArr[0] == "2")
            {
                // IPv6
                addr = addrArr[1];
                for (i = 0; i < (addr == null ? 0 : addr.Length); i++)
                {
                    if (addr[i] != ':' && !Uri.IsHexDigit(addr[i]))
                    {
                        self.SendCommandReply("EPRT", "", 501);
                        return;
                    }
                }
            }
            else
            {
                self.SendCommandReply("EPRT", "1,2", 522);
                return;
            }

            // The port must be a decimal number from 1 to 65535.
            if (!TryStrToInt(addrArr[2], out port)
                || (port < 1) || (port > 65535))
            {
                self.SendCommandReply("EPRT", "", 501);
                return;
            }
            
            success = false;
            // The host validates and records the address and port. With no handler, success stays
            // false and the reply is 425.
            if (FOnDataPortChange != null)
                FOnDataPortChange(this, addrArr[1], port, ref success);

            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandEPrt",
                  "Success: " + SBBoolToStr(success));

            if (!success)
            {
                self.SendCommandReply("EPRT", "", 425);
                return;
            }
            
            // Active mode is set only after the host accepted the address.
            FPassiveMode = false;
            // The 200 reply is sent only after FPassiveMode has been updated.
            self.SendCommandReply("EPRT", "", 200);
        }

        protected internal virtual void ProcessCommandEPsv(string Param)
        {
            TElFTPSServer self = this;
            bool success;
            int port = 0;

            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandEPsv",
                  "Param: " + Param);

            if (!FAuthenticated)
            {
                self.SendCommandReply("EPSV", "", 530);
                return;
            }
            // EPSV ALL locks the session into extended passive mode. Later PASV and EPRT are
            // refused.
            if (StringEquals(Param, ("ALL"), true))
            {
                FExtPassiveOnly = true;
                self.SendCommandReply("EPSV", "", 200);
                return;
            }
            // Accepted parameters are empty, "1" or "2", apart from ALL above. Anything else gets
            // 501.
            if (!StringIsEmpty(Param) && Param != ("1") && Param != ("2"))
            {
                self.SendCommandReply("EPSV", "", 501);
                return;
            }
            if (GetTimeLen() != 1 && !__Global.TickCounter())
            {
                self.SendCommandReply("EPSV", "", 421);
                self.Close();
                return;
            }

            // The host chooses the port and returns it by reference. No address is returned, and
            // the reply carries only the port.
            success = false;
            if (FOnExtPassiveModeRequest != null)
                FOnExtPassiveModeRequest(this, Param, ref port, ref success);

            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandEPsv",
                  "Port: " + IntToStr(port));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandEPsv",
                  "Success: " + SBBoolToStr(success));
            }

            // With no OnExtPassiveModeRequest handler success stays false, so EPSV fails. An empty
            // parameter then gets 550, while "1" or "2" get 522.
            if (!success)
            {
                // On failure, the 522 reply names the other protocol family as the supported one.
                if (StringIsEmpty(Param)) 
                    self.SendCommandReply("EPSV", Param, 550);
                else if (Param == ("1")) 
                    self.SendCommandReply("EPSV", "2", 522);
                else if (Param == ("2")) 
                    self.SendCommandReply("EPSV", "1", 522);
                else 
                    self.SendCommandReply("EPSV", "1,2", 522);
                return;
            }

            // The 229 reply carries only the port, in the form "|||port|".
            self.SendCommandReply("EPSV", "|||" + IntToStr(port) + "|", 229);
            // Passive mode is recorded only after the 229 reply has been queued.
            FPassiveMode = true;
        }

        protected internal virtual void ProcessCommandSite(string Param)
        {
            TElFTPSServer self = this;
            int code;
            String response;

            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandSite",
                  "Param: " + Param);

            // SITE is allowed after the authentication only
            if (!FAuthenticated)
            {
                self.SendCommandReply("SITE", "", 530);
                return;
            }

            // Defaults are code 502 and an empty response, so with no handler SITE is answered
            // with the 502 template for SITE.
            code = 502;
            response = EmptyString;
            if (FOnSiteCommand != null)
                FOnSiteCommand(this, Param, ref code, ref response);

            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandSite",
                  "ErrorCode: " + IntToStr(code));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessCommandSite",
                  "Response: " + response);
            }

            // A host-supplied SITE text is sent as is with the host's code. Otherwise the standard
            // message for that code is used.
            if ((response == null ? 0 : response.Length) > 0)
                self.SendCustomReply(code, response);
            else
                self.SendCommandReply("SITE", Param, code);
        }
        
        /// <summary>
        /// Formats and queues one reply. Only the first reply per command is sent; later calls are
        /// ignored until FReplySent is cleared. A non-raw text is split at LF, and each line gets
        /// the code, with "-" on every line but the last, which gets a space.
        /// </summary>
        protected internal void SendReply(int Code, String Reply, String Command, bool Raw)
        {
            // The order inside this method is: one-reply check, host hooks, line formatting,
            // encoding, then spooling or TLS.
            TElFTPSServer self = this;
            byte[] ReplyData = EmptyArray();
            String Full, Part;
            int ParamStart, i, PostSize;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "SendReply",
                  "Code: " + IntToStr(Code));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "SendReply",
                  "Reply: " + Reply);
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "SendReply",
                  "Command: " + Command);
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "SendReply",
                  "Raw: " + SBBoolToStr(Raw));
            }
            // The check comes before the host hooks, so a suppressed reply raises neither
            // OnBeforeSendReply nor OnCommandProcessed.
            if (FReplySent) return;
            String tReply = Reply;
            // OnBeforeSendReply can change both the code and the text before formatting. The
            // changed code is the one that appears on every line.
            if (FOnBeforeSendReply != null)
                FOnBeforeSendReply(this, ref Code, ref tReply, Command);
            if (FOnCommandProcessed != null)
            {
                // While a transfer runs, the processed event for the transfer command itself is
                // held back, so only the final reply reports it.
                if (!self.TransferInProgress || CompareStr(Command, FLastTransferCommand) != 0)
                    FOnCommandProcessed(this, Command, Code);
            }
            // Single-line example: code 200 with "OK" gives "200 OK" plus CRLF. A null or empty
            // non-raw text produces no bytes at all, yet FReplySent is still set below.
            ParamStart = 0;
            Full = "";
            if (!Raw)
            {
                if (tReply != null)
                    for (i = 0; i < tReply.Length; i++)
                        if (tReply[i] == '\x0a' || i == tReply.Length - 1)
                        {
                            int ParamEnd;
                            ParamEnd = i;
                            while (ParamEnd >= ParamStart && IsWhitespace((byte)(tReply[ParamEnd]))) ParamEnd--;
                            Part = StringSubstring(tReply, ParamStart, ParamEnd - ParamStart + 1);
                            // Each part has trailing whitespace trimmed before the code is added,
                            // and every line is ended with CRLF, whatever line ending the input
                            // used.
                            Full = Full + IntToStr(Code) + (new string(i == tReply.Length - 1 ? ' ' : '-', 1)) + Part + "\r\n";
                            ParamStart = i + 1;
                        }
            }
            else
                Full = tReply;
            // Encoding happens after formatting. The codes and separators are plain digits and
            // punctuation, while the text follows the UTF-8 setting.
            ReplyData = self.ConvertStringFromLocal(Full);
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "SendReply",
                  "ReplyData: " + StringOfBytes(ReplyData));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "SendReply",
                  "ControlChannelEncrypted: " + SBBoolToStr(FControlChannelEncrypted));
            }
            
            if (FControlChannelEncrypted)
            {
                // When the TLS session is up, the reply is encrypted at once. Until the handshake
                // completes, it waits in FReplySSLSpool and is sent from the open-connection
                // callback.
                if (FCmdSSLServer.Active) FCmdSSLServer.SendData(ReplyData);
                else
                {
                    // Replies waiting for the handshake are appended in order, so under implicit
                    // TLS the 220 greeting and any later replies go out together once the session
                    // opens.
                    PostSize = (FReplySSLSpool == null) ? 0 : ((System.Array)FReplySSLSpool).Length;
                    SetLength(ref FReplySSLSpool, PostSize + ((ReplyData) == null ? 0 : ((System.Array)ReplyData).Length));
                    SBMove(ReplyData, 0, FReplySSLSpool, PostSize, (ReplyData) == null ? 0 : ((System.Array)ReplyData).Length);
                }
            }
            else
            {
                // In clear text the reply only waits in FReplySpool. Nothing reaches the network
                // until SendReplyData runs.
                PostSize = (FReplySpool == null) ? 0 : ((System.Array)FReplySpool).Length;
                SetLength(ref FReplySpool, PostSize + ((ReplyData) == null ? 0 : ((System.Array)ReplyData).Length));
                SBMove(ReplyData, 0, FReplySpool, PostSize, (ReplyData) == null ? 0 : ((System.Array)ReplyData).Length);
            }
            FReplySent = true;
        }
        
        /// <summary>
        /// Many callers pass "" as Parameters, and %param% then becomes empty in the reply.
        /// </summary>
        protected internal void SendCommandReply(String Command, String Parameters, int Reply)
        {
            TElFTPSServer self = this;
            String St;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "SendCommandReply",
                  "Command: " + Command);
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "SendCommandReply",
                  "Parameters: " + Parameters);
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "SendCommandReply",
                  "Reply: " + IntToStr(Reply));
            }
            // Example: a template "%cmd% command successful" with Command CWD and code 250 gives
            // "250 CWD command successful".
            St = FMessageTable.GetMessage(Reply, Command);
            
            if (StringIndexOf(St, ("%cmd%")) >= 0) St = St.Replace(("%cmd%"), Command);
            if (StringIndexOf(St, ("%param%")) >= 0) St = St.Replace(("%param%"), Parameters);
            
            self.SendReply(Reply, St, Command, false);
        }

        /// <summary>
        /// The status is always reset to unhandled first, so a missing handler reads as failure,
        /// not as a stale success.
        /// </summary>
        protected internal void DoFileInfoNeeded(String Path, TElFTPSServerFileInfo Info, ref int ErrorCode)
        {
            ErrorCode = VFS_STATUS_UNHANDLED;
            // The Info object is filled in place, and callers read its fields and
            // AttributeIncluded afterwards.
            if (FOnFileInfoNeeded != null)
                FOnFileInfoNeeded(this, Path, Info, ref ErrorCode);
        }

        protected internal void DoDataConnectionNeeded(ref bool Success)
        {
            TElFTPSServer self = this;
            TSBFTPSInternalConnectionStatus PrevStatus;
            TSBFTPSConnectionStatus NewStatus = default(TSBFTPSConnectionStatus);
            // Success starts false, so every early return below, including the branch with no
            // data-connection handler, reports failure to the caller. Callers such as RETR, STOR
            // and APPE then abort the prepared transfer.
            Success = false;
            if (FOnDataConnectionNeeded != null)
            {
                // The previous status is captured before the handler runs. It decides whether a
                // preliminary 125/150 reply is due, and that reply is sent only on the first
                // transition out of NotConnected. Repeated calls from CheckDataConnection
                // therefore never send it twice.
                PrevStatus = FDataChannelStatus;
                FOnDataConnectionNeeded(this, ref NewStatus);
                // The public status maps one-to-one onto the internal NotConnected, Pending and
                // Connected. Any value other than the first two is treated as Connected.
                if (NewStatus == TSBFTPSConnectionStatus.fcsNotConnected) FDataChannelStatus = TSBFTPSInternalConnectionStatus.fcisNotConnected;
                else if (NewStatus == TSBFTPSConnectionStatus.fcsPending) FDataChannelStatus = TSBFTPSInternalConnectionStatus.fcisPending;
                else FDataChannelStatus = TSBFTPSInternalConnectionStatus.fcisConnected;
                
                if (FDataChannelStatus != TSBFTPSInternalConnectionStatus.fcisNotConnected)
                {
                    Success = true;
                    if (FDataChannelStatus == TSBFTPSInternalConnectionStatus.fcisConnected)
                    {
                        if (PrevStatus == TSBFTPSInternalConnectionStatus.fcisNotConnected)
                        {
                            self.SendCommandReply(FLastCommand, "", 125);
                            // The 125 is a preliminary reply. FReplySent is cleared so the final
                            // reply for the same command can still be sent later. Without this,
                            // SendReply would silently drop the completion code.
                            FReplySent = false;
                        }
                        // The transfer command is remembered here, not when the command arrives.
                        // TransferCompleted uses it to choose its 226 reply, and SendReply uses it
                        // to hold back OnCommandProcessed while the transfer runs.
                        FLastTransferCommand = FLastCommand;
                        // With PROT P (or AUTH SSL/TLS-P) a fresh TLS server is created per data
                        // connection from the template. The status moves to EstablishingSSL, and
                        // PerformTransfer moves no payload until the handshake raises
                        // OnOpenConnection and sets Connected.
                        if (FEncryptDataChannel)
                        {
                            FDataSSLServer = new TElSSLServer((Component)null);
                            FDataSSLServer.AssignFromTemplate(FTplServer);
                            FDataSSLServer.OnReceive += HandleSSLServerReceive;
                            FDataSSLServer.OnSend += HandleSSLServerSend;
                            FDataSSLServer.OnData += HandleSSLServerData;
                            FDataSSLServer.OnOpenConnection += HandleSSLServerOpenConnection;
                            FDataSSLServer.OnCloseConnection += HandleSSLServerCloseConnection;
                            if (FOnEstablishSecureConnection != null)
                                FOnEstablishSecureConnection(this, FDataSSLServer);
                            FDataSSLServer.Open();
                            // The SSL spool counters are reset so that bytes left from an earlier
                            // data connection are never fed into the new handshake.
                            FDataInSSLSpoolLen = 0;
                            FDataOutSSLSpoolLen = 0;
                            FDataChannelStatus = TSBFTPSInternalConnectionStatus.fcisEstablishingSSL;
                            FDataChannelEncrypted = true;
                        }
                    }
                    else if (PrevStatus == TSBFTPSInternalConnectionStatus.fcisNotConnected)
                    {
                        // 150 is used when the host reports Pending, and 125 when it is Connected
                        // at once. A later poll that moves from Pending to Connected sends
                        // neither, because PrevStatus is then Pending.
                        self.SendCommandReply(FLastCommand, "", 150);
                        FReplySent = false;
                    }
                }
                else
                    if (PrevStatus == TSBFTPSInternalConnectionStatus.fcisConnected)
                {
                    self.SendCommandReply(FLastCommand, "", 226);
                }
                else
                {
                    self.SendCommandReply(FLastCommand, "", 425);
                }
            }
            else
                self.SendCommandReply(FLastCommand, "", 451);
        }

        protected internal void CheckDataConnection()
        {
            TElFTPSServer self = this;
            bool Dummy = false;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "CheckDataConnection",
                  "DataChannelStatus: " + IntToStr((int)FDataChannelStatus));

            // A pending connection is polled again through the same handler. Its result is ignored
            // because the status field alone drives PerformTransfer.
            if (FDataChannelStatus == TSBFTPSInternalConnectionStatus.fcisPending)
                self.DoDataConnectionNeeded(ref Dummy);
            // During the data TLS handshake, ciphertext is read in and fed to the TLS server until
            // its input spool is empty, and handshake output is then flushed.
            // HandleSSLServerOpenConnection sets Connected when the handshake is done.
            if (FDataChannelStatus == TSBFTPSInternalConnectionStatus.fcisEstablishingSSL)
            {
                self.ReceiveData();
                while (FDataInSSLSpoolLen > 0) FDataSSLServer.DataAvailable();
                self.SendData();
            }
        }

        /// <summary>
        /// Moves payload between the transfer spool and the data spools. For a download, it takes
        /// host data from FTransferSpool, converts it if needed and appends it to FDataOutSpool.
        /// For an upload, it moves FDataInSpool into FTransferSpool for the host. Last flushes any
        /// tail that has no line ending.
        /// </summary>
        protected internal void ProcessTransferData(bool Last)
        {
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessTransferData",
                  "Last: " + SBBoolToStr(Last));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessTransferData",
                  "DownloadInProgress: " + SBBoolToStr(FDownloadInProgress));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessTransferData",
                  "UploadInProgress: " + SBBoolToStr(FUploadInProgress));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessTransferData",
                  "TransferSpool:");
                Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessTransferData",
                  FTransferSpool, 0, FTransferSpoolLen);
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessTransferData",
                  "FDataInSpool:");
                Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "ProcessTransferData",
                  FDataInSpool, 0, FDataInSpoolLen);
            }
            
            // EndPos counts the bytes built in FDataBlock during this call only. It starts at 0 on
            // every call, because FDataBlock is overwritten from offset 0 each time.
            int X, i, PrevSize, EndOffset;
            int EndPos = 0;
            if (FDownloadInProgress && FTransferSpoolLen > 0)
            {
                // In ASCII mode each LF-terminated line is rewritten to end in exactly CRLF. Any
                // run of CRs before the LF is collapsed. For example, the 5 bytes "ab\r\r\n"
                // become the 4 bytes "ab\r\n", and "ab\n" becomes "ab\r\n".
                if (FCurrentASCIIMode)
                {
                    i = 0;
                    for (X = 0; X < FTransferSpoolLen; X++)
                    {
                        if (FTransferSpool[X] == 0x0a)
                        {
                            // j walks back over trailing CRs but never past the start of the
                            // current line (i). An empty line or a line of only CRs still yields a
                            // bare CRLF.
                            int j = X - 1;
                            while (j >= i && FTransferSpool[j] == 0x0d)
                                j--;
                            PrevSize = EndPos;
                            // Each line adds its content (j - i + 1 bytes) plus 2 bytes for CRLF.
                            // For the line "ab" with i=0 and j=1 that is 0 + 1 + 3 - 0 = 4 bytes.
                            EndOffset = PrevSize + j + 3 - i;
                            
                            // The block grows by at least 16 KB at a time, so a long series of
                            // short lines does not reallocate on every line.
                            if (FDataBlock == null || ((System.Array)FDataBlock).Length < EndOffset)
                                SetLength(ref FDataBlock, (int)Max(EndOffset, (FDataBlock == null ? 0 : FDataBlock.Length) + 16 * 1024));
                            EndPos = EndOffset;
                            // j < i means the line had nothing before its CRs, so only the CRLF is
                            // written.
                            if (j >= i)
                                SBMove(FTransferSpool, i, FDataBlock, PrevSize, j - i + 1);
                            FDataBlock[EndOffset - 2] = 0x0d;
                            FDataBlock[EndOffset - 1] = 0x0a;
                            
                            // The next line starts right after this LF.
                            i = X + 1;
                        }
                    }
                    // Only fully terminated lines are consumed. The partial last line is moved to
                    // the front of the spool and waits for more data or for Last. Progress counts
                    // the source bytes consumed, not the CRLF-expanded output.
                    if (i > 0)
                    {
                        PrevSize = FTransferSpoolLen - i;
                        if (PrevSize > 0)
                            SBMove(FTransferSpool, i, FTransferSpool, 0, PrevSize);
                        FTransferSpoolLen = PrevSize;
                        FTransferProgress = FTransferProgress + i;
                    }
                    // At the end of data the remaining partial line is copied unchanged. No CRLF
                    // is added to a final line that had no terminator.
                    if (Last || FTransferDataFinished)
                    {
                        PrevSize = EndPos;
                        if (FDataBlock == null || ((System.Array)FDataBlock).Length < PrevSize + FTransferSpoolLen)
                            SetLength(ref FDataBlock, (int)Max(PrevSize + FTransferSpoolLen, (FDataBlock == null ? 0 : FDataBlock.Length) + 16 * 1024));
                        EndPos = PrevSize + FTransferSpoolLen;
                        SBMove(FTransferSpool, 0, FDataBlock, PrevSize, FTransferSpoolLen);
                        FTransferProgress = FTransferProgress + (FTransferSpoolLen);
                        FTransferSpoolLen = 0;
                    }
                }
                else
                {
                    // In binary mode the whole spool is copied unchanged. The block only grows
                    // here and is never shrunk.
                    if (((FDataBlock) == null ? 0 : ((System.Array)FDataBlock).Length) < FTransferSpoolLen)
                        SetLength(ref FDataBlock, FTransferSpoolLen);
                    EndPos = FTransferSpoolLen;
                    SBMove(FTransferSpool, 0, FDataBlock, 0, FTransferSpoolLen);
                    FTransferProgress = FTransferProgress + (FTransferSpoolLen);
                    FTransferSpoolLen = 0;
                }
                // Converted bytes are appended after any output not yet sent, so data left from an
                // earlier round keeps its order on the wire.
                if (EndPos > 0)
                {
                    PrevSize = FDataOutSpoolLen;
                    int OutLen = (FDataOutSpool == null) ? 0 : FDataOutSpool.Length;
                    if (OutLen < PrevSize + EndPos)
                        SetLength(ref FDataOutSpool, (int)Max(PrevSize + EndPos, OutLen + 16 * 1024));
                    FDataOutSpoolLen = PrevSize + EndPos;
                    SBMove(FDataBlock, 0, FDataOutSpool, PrevSize, EndPos);
                }
            }
            else if (FUploadInProgress && FDataInSpoolLen > 0)
            {
                // Upload data is moved without any line-ending conversion. FCurrentASCIIMode only
                // affects downloads in this method.
                PrevSize = FTransferSpoolLen;
                if (((FTransferSpool == null) ? 0 : FTransferSpool.Length) < PrevSize + FDataInSpoolLen)
                    SetLength(ref FTransferSpool, PrevSize + FDataInSpoolLen);
                // The transfer spool grows to exactly the size needed when it is too small, unlike
                // the 16 KB steps used for the other spools.
                FTransferSpoolLen = PrevSize + FDataInSpoolLen;
                SBMove(FDataInSpool, 0, FTransferSpool, PrevSize, FDataInSpoolLen);
                FTransferProgress = (FTransferProgress + FDataInSpoolLen);
                FDataInSpoolLen = 0;
            }
        }

        /// <summary>
        /// Upload delivery step: it moves received bytes to the host, detects the end of data, and
        /// reports progress, which is also where the host may request an abort.
        /// </summary>
        protected internal void TransferDataAvailable()
        {
            TElFTPSServer self = this;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "TransferDataAvailable",
                  "DataChannelStatus: " + IntToStr((int)FDataChannelStatus));

            // Once the data channel has closed or is shutting down TLS, no more payload can
            // arrive. The pass is treated as the last one, and the size becomes final.
            bool Last = FDataChannelStatus == TSBFTPSInternalConnectionStatus.fcisDisconnected || FDataChannelStatus == TSBFTPSInternalConnectionStatus.fcisShuttingDownSSL;
            self.ProcessTransferData(Last);
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "TransferDataAvailable",
                  "TransferSpool: ");
                Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "TransferDataAvailable",
                  FTransferSpool, 0, FTransferSpoolLen);
            }

            if (FTransferSpoolLen > 0)
            {
                // The host gets a copy of exactly the filled part of the spool. The spool itself
                // is reused for the next round.
                FOnTransferDataAvailable(this, CloneArray(FTransferSpool, 0, FTransferSpoolLen));
                FTransferSpoolLen = 0;
            }

            if (Last)
            {
                // At the end of an upload the size is set to the bytes actually received, so the
                // final progress event reports progress equal to the total.
                FTransferSize = FTransferProgress;
                FTransferSizeKnown = true;
                // After the delivery above the spool is empty, so a last pass marks the data as
                // finished, and PerformTransfer then finishes the upload.
                if (FTransferSpoolLen == 0) FTransferDataFinished = true;
            }

            // Progress is reported with the host-side byte count and FTransferSize, which is 0
            // while unknown.
            if (FOnTransferProgress != null)
            {
                bool Abort = false;
                FOnTransferProgress(this, FTransferProgress, FTransferSize, ref Abort);
                if (Abort)
                {
                    // The abort is only flagged here. PerformTransfer notices it after the current
                    // step, tears the channel down and replies 426.
                    FTransferAborted = true;
                }
            }
        }

        /// <summary>
        /// Clear-text data goes straight to OnDataSend. On an encrypted channel, plaintext goes
        /// into FDataSSLServer first, and the ciphertext it produces is sent afterwards.
        /// </summary>
        protected internal void SendData()
        {
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "SendData", "DataOutSpool:");
                Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "SendData",
                  FDataOutSpool, 0, FDataOutSpoolLen);
            }

            // data output
            if (!FDataChannelEncrypted)
            {
                if (FDataOutSpoolLen > 0)
                {
                    FOnDataSend(this, CloneArray(FDataOutSpool, 0, FDataOutSpoolLen));
                    FDataOutSpoolLen = 0;
                }
            }
            else
            {
                if (FDataOutSpoolLen > 0)
                {
                    // Ciphertext produced through HandleSSLServerSend accumulates in
                    // FDataOutSSLSpool, and whatever is there is flushed right after.
                    FDataSSLServer.SendData(FDataOutSpool, 0, FDataOutSpoolLen);
                    FDataOutSpoolLen = 0;
                }
                if (FDataOutSSLSpoolLen > 0)
                {
                    FOnDataSend(this, CloneArray(FDataOutSSLSpool, 0, FDataOutSSLSpoolLen));
                    FDataOutSSLSpoolLen = 0;
                }
            }
        }

        /// <summary>
        /// Resets all transfer buffers and flags before a new transfer. It also takes a snapshot of
        /// the ASCII mode, so a TYPE sent during the transfer does not affect it.
        /// </summary>
        protected internal virtual void PrepareTransfer()
        {
            // Only fill counters and flags are reset. The arrays keep their capacity and old
            // bytes, which are ignored past each length.
            FTransferSpoolLen = 0;
            FDataInSpoolLen = 0;
            FDataInSSLSpoolLen = 0;
            FDataOutSpoolLen = 0;
            FDataOutSSLSpoolLen = 0;
            FDownloadInProgress = false;
            FUploadInProgress = false;
            FListInProgress = false;
            FListCompleted = false;
            FTransferAborted = false;
            FTransferFinished = false;
            FTransferDataFinished = false;
            FTransferSizeKnown = false;
            FTransferSize = 0;
            FTransferProgress = 0;
            FCurrentASCIIMode = FASCIIMode;
        }
        
        /// <summary>
        /// Drives one step of the active transfer. It first makes sure the data channel is
        /// Connected (including the TLS handshake), then moves data in the current direction. Last,
        /// it finishes, aborts or completes, depending on the flags set along the way.
        /// </summary>
        protected internal void PerformTransfer()
        {
            TElFTPSServer self = this;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "PerformTransfer",
                  "DataChannelStatus: " + IntToStr((int)FDataChannelStatus));

            try
            {
                // While the channel is not ready, the step only advances the connection and
                // returns. No payload moves until the status is Connected.
                if ((FDataChannelStatus == TSBFTPSInternalConnectionStatus.fcisNotConnected) || (FDataChannelStatus == TSBFTPSInternalConnectionStatus.fcisPending) ||
                  (FDataChannelStatus == TSBFTPSInternalConnectionStatus.fcisEstablishingSSL))
                {
                    // CheckDataConnection may move the status from Pending to Connected, or from
                    // EstablishingSSL to Connected through the TLS open callback. Any other result
                    // ends this step without moving payload.
                    self.CheckDataConnection();
                    if (FDataChannelStatus != TSBFTPSInternalConnectionStatus.fcisConnected)
                        return;
                }
                if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                {
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "PerformTransfer",
                      "TransferFinished: " + SBBoolToStr(FTransferFinished));
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "PerformTransfer",
                      "DownloadInProgress: " + SBBoolToStr(FDownloadInProgress));
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "PerformTransfer",
                      "TransferDataFinished: " + SBBoolToStr(FTransferDataFinished));
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "PerformTransfer",
                      "UploadInProgress: " + SBBoolToStr(FUploadInProgress));
                }

                if (!FTransferFinished)
                {
                    if (FDownloadInProgress)
                    {
                        // Host data is requested only until the host has signalled the end through
                        // TransferDataFinished.
                        if (!FTransferDataFinished) self.TransferDataNeeded();
                        // On an encrypted channel, buffered ciphertext is fed to the TLS server,
                        // output is sent, and incoming records are also read during a download.
                        if (FDataChannelEncrypted)
                        {
                            while (FDataInSSLSpoolLen > 0) FDataSSLServer.DataAvailable();
                            self.SendData();
                            self.ReceiveData();
                        }
                        else
                            self.SendData();
                        
                        // A download counts as finished only when the host has no more data and
                        // the output spool is empty. Finishing earlier would drop bytes still
                        // buffered.
                        if (FTransferDataFinished && FDataOutSpoolLen == 0)
                        {
                            FTransferFinished = true;
                            if (FDataChannelEncrypted)
                            {
                                // For a TLS channel a graceful close is started, not a hard
                                // disconnect. The ShuttingDownSSL branch below keeps pumping
                                // records until the close has gone out.
                                FDataSSLServer.Close(false);
                                FDataChannelStatus = TSBFTPSInternalConnectionStatus.fcisShuttingDownSSL;
                            }
                            else
                                FDataChannelStatus = TSBFTPSInternalConnectionStatus.fcisDisconnected;
                        }
                    }
                    else if (FUploadInProgress)
                    {
                        // Order for encrypted uploads: read ciphertext, decrypt all of it into
                        // FDataInSpool through HandleSSLServerData, then flush any TLS output.
                        if (FDataChannelEncrypted)
                        {
                            self.ReceiveData();
                            while (FDataInSSLSpoolLen > 0)
                                FDataSSLServer.DataAvailable();
                            self.SendData();
                        }
                        else
                            self.ReceiveData();
                        // Received data is delivered to the host only while the transfer is open.
                        // The channel closing makes TransferDataAvailable set
                        // FTransferDataFinished, which finishes the upload.
                        if (!FTransferDataFinished) self.TransferDataAvailable();
                        if (FTransferDataFinished) FTransferFinished = true;
                    }
                }

                if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                {
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "PerformTransfer",
                      "DataChannelStatus: " + IntToStr((int)FDataChannelStatus));
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "PerformTransfer",
                      "TransferAborted: " + SBBoolToStr(FTransferAborted));
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "PerformTransfer",
                      "TransferFinished: " + SBBoolToStr(FTransferFinished));
                }

                // During TLS shutdown the close alert must be flushed before completing.
                // Completion waits until the TLS server is inactive and its output spool is empty,
                // so the client sees a clean close before the 226.
                if (FDataChannelStatus == TSBFTPSInternalConnectionStatus.fcisShuttingDownSSL)
                {
                    self.ReceiveData();
                    if (FDataSSLServer.Active) FDataSSLServer.DataAvailable();
                    self.SendData();
                    if (!FDataSSLServer.Active && FDataOutSSLSpoolLen == 0)
                    {
                        // TransferCompleted sends the final reply first. DataConnectionClosed then
                        // frees the TLS server and resets the status to NotConnected for the next
                        // transfer.
                        self.TransferCompleted();
                        self.DataConnectionClosed(true);
                    }
                }
                else if (FTransferAborted)
                {
                    self.AbortTransfer();
                    self.DataConnectionClosed(true);
                    self.SendCommandReply(FLastCommand, "", 426);
                }
                else if (FTransferFinished && FDataChannelStatus == TSBFTPSInternalConnectionStatus.fcisDisconnected)
                {
                    // A clear-text channel reaches Disconnected either when the download finished
                    // above or when the host called CloseDataConnection.
                    self.TransferCompleted();
                    self.DataConnectionClosed(true);
                }
            }
            catch (Exception E)
            {
                // DefaultExceptionHandler decides whether the exception propagates. When it
                // returns false, the transfer is aborted and answered with 426.
                if (DefaultExceptionHandler(E))
                    throw;
                self.AbortTransfer();
                self.DataConnectionClosed(true);
                self.SendCommandReply(FLastCommand, "", 426);
            }
        }

        /// <summary>
        /// Sends the final reply for the finished transfer. The reply is chosen by the command that
        /// opened the data connection, not by the last command received, because other commands may
        /// arrive while the transfer runs.
        /// </summary>
        protected internal void TransferCompleted()
        {
            TElFTPSServer self = this;
            
            // OnTransferCompleted fires before any flag is cleared, so the host still sees the
            // transfer as in progress.
            if (FOnTransferCompleted != null)
                FOnTransferCompleted(this);
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "TransferCompleted",
                  "LastTransferCommand: " + FLastTransferCommand);
            // Each branch clears the flag for its own direction, so TransferInProgress becomes
            // false and a new transfer command can be accepted.
            if (CompareStr(FLastTransferCommand, ("LIST")) == 0)
            {
                FDownloadInProgress = false;
                FListInProgress = false;
                self.SendCommandReply("LIST", "", 226);
                if (FOnFileListCompleted != null)
                    FOnFileListCompleted(this);
            }
            else if (CompareStr(FLastTransferCommand, ("NLST")) == 0)
            {
                FDownloadInProgress = false;
                FListInProgress = false;
                self.SendCommandReply("NLST", "", 226);
                if (FOnFileListCompleted != null)
                    FOnFileListCompleted(this);
            }
            else if (CompareStr(FLastTransferCommand, ("MLSD")) == 0)
            {
                FDownloadInProgress = false;
                FListInProgress = false;
                self.SendCommandReply("MLSD", "", 226);
                if (FOnFileListCompleted != null)
                    FOnFileListCompleted(this);
            }
            else if (CompareStr(FLastTransferCommand, ("RETR")) == 0)
            {
                FDownloadInProgress = false;
                self.SendCommandReply("RETR", "", 226);
            }
            else if (CompareStr(FLastTransferCommand, ("STOR")) == 0)
            {
                FUploadInProgress = false;
                self.SendCommandReply("STOR", "", 226);
            }
            else
            {
                FUploadInProgress = false;
                FDownloadInProgress = false;
                FListInProgress = false;
                // APPE and any other transfer verb end here with 250 under FLastCommand, which may
                // be a command received while the transfer ran.
                self.SendCommandReply(FLastCommand, "", 250);
            }
            // The ALLO size applies to one upload only and is cleared here.
            FAllocateSize = 0;
        }
        
        /// <summary>
        /// Drops all buffered transfer data and clears the in-progress flags. It does not close the
        /// data channel or send a reply; callers pair it with DataConnectionClosed and, where
        /// needed, a 426.
        /// </summary>
        protected internal void AbortTransfer()
        {
            // OnAbortTransfer fires first, while the flags still show which transfer is being
            // aborted.
            if (FOnAbortTransfer != null)
                FOnAbortTransfer(this);
            // FTransferAborted itself is not cleared here; PrepareTransfer resets it when the next
            // transfer starts.
            FTransferSpoolLen = 0;
            FDataInSpoolLen = 0;
            FDataInSSLSpoolLen = 0;
            FDataOutSpoolLen = 0;
            FDataOutSSLSpoolLen = 0;
            FDownloadInProgress = false;
            FUploadInProgress = false;
            FListInProgress = false;
            FTransferSizeKnown = false;
            FTransferSize = 0;
            FAllocateSize = 0;
            FTransferProgress = 0;
        }
        
        protected internal void DataConnectionClosed(bool Forced)
        {
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "DataConnectionClosed",
                  "encrypted = " + IntToStr(FDataChannelEncrypted ? 1 : 0));
            // The TLS server is closed and freed here, so FDataSSLServer is null afterwards, and
            // the next encrypted transfer creates a new one.
            if (FDataChannelEncrypted)
            {
                // Forced is inverted: a forced close asks the TLS server not to wait for a
                // graceful shutdown.
                FDataSSLServer.Close(!Forced);
                FDataChannelEncrypted = false;
                // The status returns to NotConnected, so the next DoDataConnectionNeeded call
                // announces 125 or 150 again.
                FDataChannelStatus = TSBFTPSInternalConnectionStatus.fcisNotConnected;
                object SSLServerObj = FDataSSLServer;
                FreeAndNil(ref SSLServerObj);
                FDataSSLServer = (TElSSLServer)SSLServerObj;
                if (FOnDataConnectionClose != null)
                    FOnDataConnectionClose(this);
            }
            else
            {
                FDataChannelStatus = TSBFTPSInternalConnectionStatus.fcisNotConnected;
                // OnDataConnectionClose is raised in both branches, after the state has been
                // reset.
                if (FOnDataConnectionClose != null)
                    FOnDataConnectionClose(this);
            }
        }

        /// <summary>
        /// Same wiring as the implicit-TLS setup in Open. Settings come from FTplServer, the shared
        /// callbacks are attached, and OnEstablishSecureConnection lets the host adjust the server
        /// before Open starts the handshake.
        /// </summary>
        protected internal void EstablishCommandSSLSession()
        {
            FCmdSSLServer = new TElSSLServer((Component)null);
            FCmdSSLServer.AssignFromTemplate(FTplServer);
            FCmdSSLServer.OnReceive += HandleSSLServerReceive;
            FCmdSSLServer.OnSend += HandleSSLServerSend;
            FCmdSSLServer.OnData += HandleSSLServerData;
            FCmdSSLServer.OnOpenConnection += HandleSSLServerOpenConnection;
            FCmdSSLServer.OnCloseConnection += HandleSSLServerCloseConnection;
            if (FOnEstablishSecureConnection != null)
                FOnEstablishSecureConnection(this, FCmdSSLServer);
            FCmdSSLServer.Open();
            // From here SendReply routes replies through FCmdSSLServer, or through FReplySSLSpool
            // until the handshake completes.
            FControlChannelEncrypted = true;
        }
        
        /// <summary>
        /// Starts the CCC downgrade. The flag keeps the TLS close callback from treating the close
        /// as the client hanging up. ReadCommandData later frees the TLS server once it is inactive
        /// and returns to plain text.
        /// </summary>
        protected internal void ClearCommandSSLSession()
        {
            FClearingControlChannel = true; // this would prevent CloseConnection from setting FControlChannelClosed := true
            // AUTH, CCC and implicit TLS all create FCmdSSLServer, so this must only run while it
            // exists, which CCC guarantees by checking FControlChannelEncrypted.
            FCmdSSLServer.Close(false);
        }
        
        /// <summary>
        /// Decrypted plaintext from a TLS server. Command bytes are appended to the command spool
        /// for line parsing. Data bytes are appended to the data input spool for the upload path.
        /// </summary>
        protected internal void HandleSSLServerData(object Sender, byte[] Buffer)
        {
            int PrevLen;
            int NewLen = (Buffer == null) ? 0 : ((System.Array)Buffer).Length;
            // Both TLS servers share this handler, and Sender tells which channel the plaintext
            // belongs to.
            if (Sender == FCmdSSLServer)
            {
                if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                {
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "HandleSSLServerData",
                      "Buffer:");
                    // Raw bytes are not dumped while the spool holds a PASS line.
                    if (StringOfBytes(SBConcatArrays(FCommandSpool, Buffer)).IndexOf("PASS", StringComparison.OrdinalIgnoreCase) < 0)
                        Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "HandleSSLServerData",
                          Buffer, 0, (Buffer == null) ? 0 : ((System.Array)Buffer).Length);
                }
                PrevLen = (FCommandSpool == null) ? 0 : ((System.Array)FCommandSpool).Length;
                SetLength(ref FCommandSpool, PrevLen + NewLen);
                // The target offset PrevLen + NewLen - NewLen is just PrevLen, the old end of the
                // spool.
                SBMove(Buffer, 0, FCommandSpool, PrevLen + NewLen - NewLen, NewLen);
            }
            else if (Sender == FDataSSLServer)
            {
                if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                {
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "HandleSSLServerData",
                      "Buffer:");
                    Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "HandleSSLServerData",
                      Buffer, 0, (Buffer == null) ? 0 : ((System.Array)Buffer).Length);
                }
                // PrevLen here is the new fill length. With 100 bytes buffered and 50 new ones it
                // is 150, and the copy starts at offset 100.
                PrevLen = FDataInSpoolLen + NewLen;

                int SpoolLen = (FDataInSpool == null) ? 0 : FDataInSpool.Length;
                // Capacity grows by at least 16 KB at a time, so a series of small records does
                // not reallocate on each one.
                if (SpoolLen < PrevLen)
                    SetLength(ref FDataInSpool, (int)Max(PrevLen, SpoolLen + 16 * 1024));
                FDataInSpoolLen = PrevLen;
                SBMove(Buffer, 0, FDataInSpool, PrevLen - NewLen, NewLen);
            }
            
        }

        /// <summary>
        /// Supplies raw ciphertext to a TLS server. The command channel reads straight from the
        /// host's OnCmdReceive. The data channel serves bytes already buffered in FDataInSSLSpool
        /// and shifts the rest to the front.
        /// </summary>
        protected internal void HandleSSLServerReceive(object Sender, ref byte[] Buffer, int MaxSize, out int Written)
        {
            int PostSize;
            // The command TLS server reads ciphertext directly from the host, up to MaxSize bytes
            // per call, with Written reporting the count.
            if (Sender == FCmdSSLServer)
            {
                PostSize = MaxSize;
                FOnCmdReceive(this, ref Buffer, PostSize, out Written);
                if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping && PostSize > 0)
                {
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "HandleSSLServerReceive",
                      "Received raw (SSL) CMD data: " + IntToStr(PostSize) + " bytes");
                    Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "HandleSSLServerReceive",
                      Buffer, 0, PostSize);
                }
            }
            else if (Sender == FDataSSLServer)
            {
                // At most MaxSize bytes are handed over. With 10 buffered and MaxSize 4, 4 are
                // copied and 6 remain, moved to offset 0.
                if (MaxSize > FDataInSSLSpoolLen) PostSize = FDataInSSLSpoolLen;
                else PostSize = MaxSize;
                SBMove(FDataInSSLSpool, 0, Buffer, 0, PostSize);
                if (PostSize < FDataInSSLSpoolLen)
                    SBMove(FDataInSSLSpool, PostSize, FDataInSSLSpool, 0, FDataInSSLSpoolLen - PostSize);
                FDataInSSLSpoolLen = FDataInSSLSpoolLen - PostSize;
                Written = PostSize;
            }
            else
                Written = 0;
        }

        protected internal void HandleSSLServerSend(object Sender, byte[] Buffer)
        {
            int PrevLen;
            int NewLen = (Buffer == null) ? 0 : ((System.Array)Buffer).Length;
            if (Sender == FCmdSSLServer)
            {
                if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                {
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "HandleSSLServerSend",
                      "Buffer:");
                    Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "HandleSSLServerSend",
                      Buffer, 0, (Buffer == null) ? 0 : ((System.Array)Buffer).Length);
                }
                // Command-channel ciphertext goes into the same reply spool as plain replies, so
                // SendReplyData sends it through OnCmdSend.
                PrevLen = (FReplySpool == null) ? 0 : ((System.Array)FReplySpool).Length;
                SetLength(ref FReplySpool, PrevLen + NewLen);
                SBMove(Buffer, 0, FReplySpool, PrevLen + NewLen - NewLen, NewLen);
            }
            else if (Sender == FDataSSLServer)
            {
                if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                {
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "HandleSSLServerSend",
                      "Buffer:");
                    Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "HandleSSLServerSend",
                      Buffer, 0, (Buffer == null) ? 0 : ((System.Array)Buffer).Length);
                }
                // PrevLen is the new fill length after the append. The copy target PrevLen -
                // NewLen is the old fill length.
                PrevLen = FDataOutSSLSpoolLen + NewLen;
                
                int SpoolLen = (FDataOutSSLSpool == null) ? 0 : FDataOutSSLSpool.Length;
                // This spool is flushed through OnDataSend by SendData, which resets its fill
                // length.
                if (SpoolLen < PrevLen)
                    SetLength(ref FDataOutSSLSpool, (int)Max(PrevLen, SpoolLen + 16 * 1024));
                SBMove(Buffer, 0, FDataOutSSLSpool, PrevLen - NewLen, NewLen);
                FDataOutSSLSpoolLen = PrevLen;
            }
        }

        /// <summary>
        /// Replies produced before the command TLS handshake completed (held in FReplySSLSpool) are
        /// encrypted and sent once the handshake finishes. For the data channel, handshake
        /// completion is what sets Connected.
        /// </summary>
        protected internal void HandleSSLServerOpenConnection(object Sender)
        {
            // The first branch runs only for the command server with spooled replies. A command
            // handshake with nothing spooled does nothing here.
            if (Sender == FCmdSSLServer && (FReplySSLSpool == null ? 0 : ((System.Array)FReplySSLSpool).Length) > 0)
            {
                if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "HandleSSLServerOpenConnection",
                      "SSL connection for CMD established, spooled data " + IntToStr(FReplySSLSpool == null ? 0 : ((System.Array)FReplySSLSpool).Length));
                FCmdSSLServer.SendData(FReplySSLSpool);
                SetLength(ref FReplySSLSpool, 0);
            }
            else if (Sender == FDataSSLServer)
            {
                if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "HandleSSLServerOpenConnection",
                      "SSL connection for CMD established");
                // Here the data channel moves from EstablishingSSL to Connected, which lets
                // PerformTransfer start moving payload.
                FDataChannelStatus = TSBFTPSInternalConnectionStatus.fcisConnected;
            }
        }

        protected internal void HandleSSLServerCloseConnection(object Sender, TSBCloseReason CloseReason)
        {
            if (Sender == FCmdSSLServer)
            {
                if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "HandleSSLServerCloseConnection",
                      "SSL connection for CMD closed");
                // During CCC the close is expected and must not close the whole session.
                if (!FClearingControlChannel)
                    FControlChannelClosed = true;
            }
            else if (Sender == FDataSSLServer && FDataOutSSLSpoolLen > 0)
            {
                if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "HandleSSLServerCloseConnection",
                      "SSL connection for Data closed");
                // The close counts for the data channel only while ciphertext is still waiting.
                // The status then becomes ShuttingDownSSL, so PerformTransfer flushes it before
                // completing.
                FDataChannelStatus = TSBFTPSInternalConnectionStatus.fcisShuttingDownSSL;
            }
        }

        /// <summary>
        /// Maps a host status code to an FTP reply code. Any code not listed becomes 450, a
        /// transient failure.
        /// </summary>
        protected internal int VFSCodeToFTPCode(int Code)
        {
            int result;
            // OK maps to 250. Three listed host codes map to 550 and one maps to 504.
            // VFS_STATUS_UNHANDLED (104448) is not listed, so a missing handler gives 450.
            switch (Code)
            {
                case VFS_STATUS_OK:
                    result = 250;
                    break;
                case 103426:
                case 103427:
                case 103429:
                    result = 550;
                    break;
                case 103511:
                    result = 504;
                    break;
                default:
                    result = 450;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Closes an open session before the temporary file info and the TLS template are freed.
        /// </summary>
        protected override void Dispose(bool Disposing)
        {
            TElFTPSServer self = this;
            // FDisposed makes every Dispose call after the first do nothing.
            if (!FDisposed)
            {
                try
                {
                    if (Disposing)
                    {
                        // Close throws when the server is not active, hence the check. Closing
                        // first aborts a transfer and frees both TLS servers before the template
                        // is freed.
                        if (FActive)
                            self.Close();
                        object Obj = FTemporaryFileInfo;
                        FreeAndNil(ref Obj);
                        FTemporaryFileInfo = (TElFTPSServerFileInfo)Obj;
                        Obj = FTplServer;
                        FreeAndNil(ref Obj);
                        FTplServer = (TElSSLServer)Obj;
                        GC.SuppressFinalize(this);
                    }
                    // FDisposed is set even when Disposing is false, and base.Dispose runs in the
                    // finally block whatever happens above.
                    FDisposed = true;
                }
                finally
                {
                    base.Dispose(Disposing);
                }
            }
        }

        public TElSSLConnectionInfo GetControlChannelSSLConnectionInfo()
        {
            TElSSLConnectionInfo result;
            // Null when the control channel is not encrypted, because FCmdSSLServer is freed and
            // set to null whenever TLS ends.
            if (FCmdSSLServer != null)
                result = FCmdSSLServer.ConnectionInfo;
            else result = null;
            return result;
        }
        
        /// <summary>
        /// Data spools are allocated at full size up front and tracked by separate length fields.
        /// The command and reply spools start empty and grow as needed.
        /// </summary>
        public TElFTPSServer(TSBComponentBase AOwner)
        {
            FDisposed = false;
            FActive = false;
            FPassiveMode = false;
            FExtPassiveOnly = false;
            SetLength(ref FCommandSpool, 0);
            SetLength(ref FReplySpool, 0);
            SetLength(ref FDataInSpool, SPOOL_BUFFER_SIZE);
            FDataInSpoolLen = 0;
            SetLength(ref FDataOutSpool, SPOOL_BUFFER_SIZE);
            FDataOutSpoolLen = 0;
            SetLength(ref FDataInSSLSpool, SPOOL_BUFFER_SIZE);
            FDataInSSLSpoolLen = 0;
            SetLength(ref FDataOutSSLSpool, SPOOL_BUFFER_SIZE);
            FDataOutSSLSpoolLen = 0;
            SetLength(ref FTransferSpool, SPOOL_BUFFER_SIZE);
            FTransferSpoolLen = 0;
            SetLength(ref FTmpBuffer, BLOCK_SIZE);
            SetLength(ref FDataBlock, BLOCK_SIZE);
            FUsername = "";
            // Session defaults: SYST reports WINDOWS, TYPE starts as ASCII, rename and transfer
            // state are clear, and UTF-8 is on.
            FSystemType = "WINDOWS";
            FLastCommand = "";
            FLastTransferCommand = "";
            FRenameFrom = "";
            FASCIIMode = true;
            FDownloadInProgress = false;
            FUploadInProgress = false;
            FTransferBlockSize = BLOCK_SIZE;
            FTransferListItems = 64;
            FWasRNFR = false;
            FImplicitSSL = false;
            // All six options are enabled (63), so plain login, AUTH in every variant, CCC and
            // both PROT levels are allowed until SecurityOptions is set.
            FSecurityOptions = SO_ALLOW_PLAIN_LOGIN | SO_ENCRYPTION | 
              SO_AUTH_TLS | SO_ALLOW_CCC | 
              SO_ALLOW_CLEAR_DATA | SO_ALLOW_ENCRYPTED_DATA;
            FControlChannelEncrypted = false;
            FClearingControlChannel = false;
            FDataChannelEncrypted = false;
            FEncryptDataChannel = false;
            FControlChannelClosed = false;
            FDataChannelStatus = TSBFTPSInternalConnectionStatus.fcisNotConnected;
            FCmdSSLServer = null;
            FDataSSLServer = null;
            // 31 has the SIZE (1), TYPE (4), MODIFY (8) and CREATE (16) bits set, and not
            // PERMISSIONS (32).
            FMLSDFileAttributes = 31;
            FTemporaryFileInfo = new TElFTPSServerFileInfo();
            FTemporaryFileInfo.IncludedAttributes = FMLSDFileAttributes;
            FUseUTF8 = true;
            FOnOpen = null;
            FOnCmdReceive = null;
            FOnCmdSend = null;
            FOnDataReceive = null;
            FOnDataSend = null;
            FOnTransferDataNeeded = null;
            FOnTransferDataAvailable = null;
            FOnTransferProgress = null;
            FOnAbortTransfer = null;
            FOnClose = null;
            FOnCommandReceived = null;
            FOnCommandUnhandled = null;
            FOnCommandProcessed = null;
            FOnUsernameReceived =  null;
            FOnBeforeSendReply = null;
            FOnWorkingDirectoryRequest = null;
            FOnMakeDirectoryRequest = null;
            FOnRemoveDirectoryRequest = null;
            FOnRestartTransferRequest = null;
            FOnChangeDirectoryRequest = null;
            FOnDataPortChange = null;
            FOnPassiveModeRequest = null;
            FOnDataConnectionNeeded = null;
            FOnDataConnectionClose = null;
            FOnFileListRequest = null;
            FOnFileListItemRequest = null;
            FOnFileListCompleted = null;
            FOnFileRetrieveRequest = null;
            FOnFileStoreRequest = null;
            FOnFileAppendRequest =null;
            FOnFileInfoNeeded = null;
            FOnFileRemoveRequest = null;
            FOnFileRenameRequest = null;
            FOnTransferCompleted = null;
            FOnStatusRequest = null;
            FOnEstablishSecureConnection = null;
            // The message table must be assigned through MessageTable before Open, which throws
            // without it.
            FMessageTable = null;
            FAllocateSize = 0;
            // The template's settings are changed through AssignTLSParamsFromTemplate and copied
            // into every TLS server created later.
            FTplServer = new TElSSLServer();
        }
        
        public void Open()
        {
            TElFTPSServer self = this;
            // The license checks run first and throw before any session state is touched.
            CheckLicenseKey();
            if (SwSLicenseKeySet() && (!SwSPackageIncluded(10)))
                throw new EElLicenseError("Your ZalreNo license key doesn't enable the requested functionality. Please check if you have a license for the components that you are trying to use.");

            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "Open",
                  "Opening connection");
            // All six I/O handlers and a message table are required, because the engine calls them
            // without checking for null.
            if (FOnCmdReceive == null || FOnCmdSend == null)
                throw new EElFTPSServerError("Receive or send handler not set");
            if (FOnDataReceive == null || FOnDataSend == null)
                throw new EElFTPSServerError("Receive or send handler not set");
            if (FOnTransferDataNeeded == null || FOnTransferDataAvailable == null)
                throw new EElFTPSServerError("Receive or send handler not set");
            if (FMessageTable == null)
                throw new EElFTPSServerError("No message table assigned");
            // Calling Open on an open server throws, so Close must come first.
            if (FActive)
                throw new EElFTPSServerError("Server is already open");
            SBRndSeed(EmptyArray());
            // Session flags, spools and the data-channel state are reset, so a reopened instance
            // carries over no TLS, passive-mode, reply or pending-rename state from a previous
            // session.
            FControlChannelEncrypted = false;
            FClearingControlChannel = false;
            FDataChannelEncrypted = false;
            FEncryptDataChannel = false;
            FControlChannelClosed = false;
            FDataChannelStatus = TSBFTPSInternalConnectionStatus.fcisNotConnected;
            FPassiveMode = false;
            FExtPassiveOnly = false;
            SetLength(ref FCommandSpool, 0);
            SetLength(ref FReplySpool, 0);
            SetLength(ref FReplySSLSpool, 0);
            FDataInSpoolLen = 0;
            FDataOutSpoolLen = 0;
            FReplySent = false;
            FWasRNFR = false;
            FActive = true;
            
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
            {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "Open",
                  "ImplicitSSL: " + SBBoolToStr(FImplicitSSL));
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "Open",
                  "Encryption in SecurityOptions: " + SBBoolToStr((FSecurityOptions & SO_ENCRYPTION) != 0));
            }
            // With implicit TLS the handshake starts at once. The 220 greeting is held in
            // FReplySSLSpool until the handshake completes.
            if (FImplicitSSL && ((FSecurityOptions & SO_ENCRYPTION) != 0))
            {
                FCmdSSLServer = new TElSSLServer((Component)null);
                FCmdSSLServer.AssignFromTemplate(FTplServer);
                FCmdSSLServer.OnReceive += HandleSSLServerReceive;
                FCmdSSLServer.OnSend += HandleSSLServerSend;
                FCmdSSLServer.OnData += HandleSSLServerData;
                FCmdSSLServer.OnOpenConnection += HandleSSLServerOpenConnection;
                FCmdSSLServer.OnCloseConnection += HandleSSLServerCloseConnection;
                if (FOnEstablishSecureConnection != null)
                    FOnEstablishSecureConnection(this, FCmdSSLServer);
                FCmdSSLServer.Open();
                FControlChannelEncrypted = true;
            }
            // When GetTimeLen() is not 1, the greeting text in the message table is replaced with
            // a fixed notice that includes GetRemainingDays().
            if (GetTimeLen() != 1)
                FMessageTable.Greeting = String.Format("Welcome to ZalreNo FTP server (this is a TIME-LIMITED version that will expire in {0} days)", 
                    GetRemainingDays());
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "Open",
                  "Calling SendReply");
            // The 220 greeting is queued with an empty command, and it sets FReplySent, which the
            // first command clears. It waits in FReplySpool, or for the handshake under implicit
            // TLS, until the host calls DataAvailable.
            self.SendReply(220, FMessageTable.Greeting, "", false);
        }
        
        /// <summary>
        /// Throws when not open. Any transfer is aborted and both TLS servers are freed before
        /// OnClose is raised.
        /// </summary>
        public void Close()
        {
            TElFTPSServer self = this;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.NoDumping)
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBFTPSServer", "TElFTPSServer", "Close",
                  "Closing connection");

            if (!FActive)
                throw new EElFTPSServerError("Server is not opened");

            // A running transfer is aborted and its data connection closed first, so
            // OnAbortTransfer and OnDataConnectionClose fire before OnClose.
            if (self.TransferInProgress)
            {
                self.AbortTransfer();
                self.DataConnectionClosed(true);
            }
            // After this DataAvailable throws until Open is called again.
            FActive = false;
            FAuthenticated = false;
            object SSLServerObj;
            if (FCmdSSLServer != null) {
                SSLServerObj = FCmdSSLServer;
                FreeAndNil(ref SSLServerObj);
                FCmdSSLServer = (TElSSLServer)SSLServerObj;
            }
            if (FDataSSLServer != null) {
                SSLServerObj = FDataSSLServer;
                FreeAndNil(ref SSLServerObj);
                FDataSSLServer = (TElSSLServer)SSLServerObj;
            }
            if (FOnClose != null)
                FOnClose(this);
        }

        /// <summary>
        /// Lets the host report that the data connection dropped. PerformTransfer then completes
        /// the transfer.
        /// </summary>
        public void CloseDataConnection()
        {
            // A channel that never connected stays NotConnected; otherwise it becomes
            // Disconnected. FTransferFinished is set in both cases, so the next PerformTransfer
            // step can complete.
            if (FDataChannelStatus != TSBFTPSInternalConnectionStatus.fcisNotConnected)
                FDataChannelStatus = TSBFTPSInternalConnectionStatus.fcisDisconnected;
            FTransferFinished = true;
        }

        /// <summary>
        /// The host calls this when it has no more download data. Buffered data is flushed with
        /// Last, so a final unterminated ASCII line is still sent.
        /// </summary>
        public void TransferDataFinished()
        {
            TElFTPSServer self = this;
            self.ProcessTransferData(true);
            // FTransferSize becomes the consumed count, so the download size is known at the end
            // even when RETR got a negative size from the host.
            FTransferSize = FTransferProgress;
            FTransferSizeKnown = true;
            FTransferDataFinished = true;
        }

        /// <summary>
        /// The main entry point per network event: it reads, parses and runs commands, flushes
        /// replies, then advances any active transfer.
        /// </summary>
        public void DataAvailable()
        {
            TElFTPSServer self = this;
            if (!FActive)
                throw new EElFTPSServerError("Server is not opened");

            // Commands are parsed before replies are flushed, so a 125 or 150 reaches OnCmdSend
            // before the first payload reaches OnDataSend in the same call.
            self.ReadCommandData();
            self.ProcessCommandData();
            self.SendReplyData();
            // Transfers are advanced from here, so the host must keep calling DataAvailable while
            // data flows, not only when command bytes arrive.
            if (FUploadInProgress || FDownloadInProgress)
                self.PerformTransfer();
        }

        /// <summary>
        /// Clears FReplySent so a host-initiated reply is always sent, even after the command has
        /// been answered.
        /// </summary>
        public void SendCustomReply(int Code, String Reply)
        {
            TElFTPSServer self = this;
            // FLastCommand is passed as the command, so OnBeforeSendReply and OnCommandProcessed
            // see the verb currently being handled.
            if (FReplySent)
                FReplySent = false;
            self.SendReply(Code, Reply, FLastCommand, false);
        }
        
        public void AssignTLSParamsFromTemplate(TElSSLServer Tpl)
        {
            // Only the template changes. TLS servers that already exist keep their settings,
            // because they copy from the template only when created.
            FTplServer.AssignFromTemplate(Tpl);
        }

        public bool Active
        {
            get
            {
                return FActive;
            }
        }

        public bool PassiveMode
        {
            get
            {
                return FPassiveMode;
            }
        }

        /// <summary>
        /// Write-only. Open requires a table, and all reply texts come from it.
        /// </summary>
        public TElFTPSServerMessageTable MessageTable
        {
            set
            {
                FMessageTable = value;
            }
        }

        /// <summary>
        /// Empty until a data connection first reaches Connected. It keeps the last transfer verb
        /// after the transfer ends.
        /// </summary>
        public string LastTransferCommand
        {
            get
            {
                return FLastTransferCommand;
            }
        }

        public bool TransferInProgress
        {
            get
            {
                TElFTPSServer self = this;
                return self.GetTransferInProgress();
            }
        }
        
        public TElSSLConnectionInfo ControlChannelSSLConnectionInfo
        {
            get
            {
                TElFTPSServer self = this;
                return self.GetControlChannelSSLConnectionInfo();
            }
        }

        /// <summary>
        /// Read only by Open, so a change takes effect at the next Open.
        /// </summary>
        public bool ImplicitSSL
        {
            set
            {
                FImplicitSSL = value;
            }
        }

        /// <summary>
        /// Read when each command runs, so a change affects later commands, while an existing TLS
        /// session stays up.
        /// </summary>
        public int SecurityOptions
        {
            set
            {
                FSecurityOptions = value;
            }
        }

        /// <summary>
        /// The same flag that OPTS UTF8 changes, so whichever writes last decides the encoding.
        /// </summary>
        public bool UseUTF8
        {
            set
            {
                FUseUTF8 = value;
            }
        }
        
        public event TNotifyEvent OnOpen
        {
            add
            {
                FOnOpen = (TNotifyEvent)Delegate.Combine(FOnOpen, value);
            }
            remove
            {
                FOnOpen = (TNotifyEvent)Delegate.Remove(FOnOpen, value);
            }
        }
        
        /// <summary>
        /// Handlers are combined, so several may be attached. For delegates with ref or out
        /// parameters each handler sees the value left by the previous one, and the last handler's
        /// result is used. This handler serves both clear-text reads and TLS ciphertext reads.
        /// </summary>
        public event TSBReceiveEvent OnCmdReceive
        {
            add
            {
                FOnCmdReceive = (TSBReceiveEvent)Delegate.Combine(FOnCmdReceive, value);
            }
            remove
            {
                FOnCmdReceive = (TSBReceiveEvent)Delegate.Remove(FOnCmdReceive, value);
            }
        }
        
        /// <summary>
        /// Receives replies and, in TLS mode, control-channel ciphertext, both flushed by
        /// SendReplyData.
        /// </summary>
        public event TSBSendEvent OnCmdSend
        {
            add
            {
                FOnCmdSend = (TSBSendEvent)Delegate.Combine(FOnCmdSend, value);
            }
            remove
            {
                FOnCmdSend = (TSBSendEvent)Delegate.Remove(FOnCmdSend, value);
            }
        }
        
        public event TSBReceiveEvent OnDataReceive
        {
            add
            {
                FOnDataReceive = (TSBReceiveEvent)Delegate.Combine(FOnDataReceive, value);
            }
            remove
            {
                FOnDataReceive = (TSBReceiveEvent)Delegate.Remove(FOnDataReceive, value);
            }
        }
        
        /// <summary>
        /// Receives outgoing data from SendData. The data is ciphertext when the data channel is
        /// encrypted.
        /// </summary>
        public event TSBSendEvent OnDataSend
        {
            add
            {
                FOnDataSend = (TSBSendEvent)Delegate.Combine(FOnDataSend, value);
            }
            remove
            {
                FOnDataSend = (TSBSendEvent)Delegate.Remove(FOnDataSend, value);
            }
        }
        
        /// <summary>
        /// Required by Open together with OnTransferDataAvailable, even for sessions that only
        /// download or only upload.
        /// </summary>
        public event TSBReceiveEvent OnTransferDataNeeded
        {
            add
            {
                FOnTransferDataNeeded = (TSBReceiveEvent)Delegate.Combine(FOnTransferDataNeeded, value);
            }
            remove
            {
                FOnTransferDataNeeded = (TSBReceiveEvent)Delegate.Remove(FOnTransferDataNeeded, value);
            }
        }
        
        /// <summary>
        /// Receives uploaded bytes from TransferDataAvailable, one batch per transfer step.
        /// </summary>
        public event TSBSendEvent OnTransferDataAvailable
        {
            add
            {
                FOnTransferDataAvailable = (TSBSendEvent)Delegate.Combine(FOnTransferDataAvailable, value);
            }
            remove
            {
                FOnTransferDataAvailable = (TSBSendEvent)Delegate.Remove(FOnTransferDataAvailable, value);
            }
        }

        /// <summary>
        /// Handlers get progress and the total, which is 0 while unknown. Setting Abort flags the
        /// transfer for PerformTransfer.
        /// </summary>
        public event TSBFTPSServerTransferProgressEvent OnTransferProgress
        {
            add
            {
                FOnTransferProgress = (TSBFTPSServerTransferProgressEvent)Delegate.Combine(FOnTransferProgress, value);
            }
            remove
            {
                FOnTransferProgress = (TSBFTPSServerTransferProgressEvent)Delegate.Remove(FOnTransferProgress, value);
            }
        }
        
        public event TNotifyEvent OnTransferCompleted
        {
            add
            {
                FOnTransferCompleted = (TNotifyEvent)Delegate.Combine(FOnTransferCompleted, value);
            }
            remove
            {
                FOnTransferCompleted = (TNotifyEvent)Delegate.Remove(FOnTransferCompleted, value);
            }
        }
        
        public event TNotifyEvent OnAbortTransfer
        {
            add
            {
                FOnAbortTransfer = (TNotifyEvent)Delegate.Combine(FOnAbortTransfer, value);
            }
            remove
            {
                FOnAbortTransfer = (TNotifyEvent)Delegate.Remove(FOnAbortTransfer, value);
            }
        }
        
        public event TNotifyEvent OnClose
        {
            add
            {
                FOnClose = (TNotifyEvent)Delegate.Combine(FOnClose, value);
            }
            remove
            {
                FOnClose = (TNotifyEvent)Delegate.Remove(FOnClose, value);
            }
        }

        /// <summary>
        /// Runs before dispatch for every command line. Setting Ignored skips the built-in handling
        /// and leaves the rename state as it was.
        /// </summary>
        public event TSBFTPSServerCommandReceivedEvent OnCommandReceived
        {
            add
            {
                FOnCommandReceived = (TSBFTPSServerCommandReceivedEvent)Delegate.Combine(FOnCommandReceived, value);
            }
            remove
            {
                FOnCommandReceived = (TSBFTPSServerCommandReceivedEvent)Delegate.Remove(FOnCommandReceived, value);
            }
        }

        /// <summary>
        /// Receives verbs that are not in the built-in chain, as the same upper-cased string used
        /// for dispatch.
        /// </summary>
        public event TSBFTPSServerCommandUnhandledEvent OnCommandUnhandled
        {
            add
            {
                FOnCommandUnhandled = (TSBFTPSServerCommandUnhandledEvent)Delegate.Combine(FOnCommandUnhandled, value);
            }
            remove
            {
                FOnCommandUnhandled = (TSBFTPSServerCommandUnhandledEvent)Delegate.Remove(FOnCommandUnhandled, value);
            }
        }

        /// <summary>
        /// Raised from SendReply with the final code, after OnBeforeSendReply and only for replies
        /// that are actually queued.
        /// </summary>
        public event TSBFTPSServerCommandProcessedEvent OnCommandProcessed
        {
            add
            {
                FOnCommandProcessed = (TSBFTPSServerCommandProcessedEvent)Delegate.Combine(FOnCommandProcessed, value);
            }
            remove
            {
                FOnCommandProcessed = (TSBFTPSServerCommandProcessedEvent)Delegate.Remove(FOnCommandProcessed, value);
            }
        }

        /// <summary>
        /// Runs once per queued reply, after the one-reply check, and can change the code and the
        /// text.
        /// </summary>
        public event TSBFTPSServerBeforeSendReplyEvent OnBeforeSendReply
        {
            add
            {
                FOnBeforeSendReply = (TSBFTPSServerBeforeSendReplyEvent)Delegate.Combine(FOnBeforeSendReply, value);
            }
            remove
            {
                FOnBeforeSendReply = (TSBFTPSServerBeforeSendReplyEvent)Delegate.Remove(FOnBeforeSendReply, value);
            }
        }

        /// <summary>
        /// With several handlers, a later one can overwrite the Allow and NeedsPassword values set
        /// by an earlier one.
        /// </summary>
        public event TSBFTPSServerUsernameReceivedEvent OnUsernameReceived
        {
            add
            {
                FOnUsernameReceived = (TSBFTPSServerUsernameReceivedEvent)Delegate.Combine(FOnUsernameReceived, value);
            }
            remove
            {
                FOnUsernameReceived = (TSBFTPSServerUsernameReceivedEvent)Delegate.Remove(FOnUsernameReceived, value);
            }
        }

        /// <summary>
        /// Without a handler every password is rejected with 530.
        /// </summary>
        public event TSBFTPSServerPasswordAuthEvent OnPasswordAuth
        {
            add
            {
                FOnPasswordAuth = (TSBFTPSServerPasswordAuthEvent)Delegate.Combine(FOnPasswordAuth, value);
            }
            remove
            {
                FOnPasswordAuth = (TSBFTPSServerPasswordAuthEvent)Delegate.Remove(FOnPasswordAuth, value);
            }
        }

        public event TSBFTPSServerDirectoryRequestEvent OnWorkingDirectoryRequest
        {
            add
            {
                FOnWorkingDirectoryRequest = (TSBFTPSServerDirectoryRequestEvent)Delegate.Combine(FOnWorkingDirectoryRequest, value);
            }
            remove
            {
                FOnWorkingDirectoryRequest = (TSBFTPSServerDirectoryRequestEvent)Delegate.Remove(FOnWorkingDirectoryRequest, value);
            }
        }

        public event TSBFTPSServerDirectoryRequestEvent OnMakeDirectoryRequest
        {
            add
            {
                FOnMakeDirectoryRequest = (TSBFTPSServerDirectoryRequestEvent)Delegate.Combine(FOnMakeDirectoryRequest, value);
            }
            remove
            {
                FOnMakeDirectoryRequest = (TSBFTPSServerDirectoryRequestEvent)Delegate.Remove(FOnMakeDirectoryRequest, value);
            }
        }

        public event TSBFTPSServerDirectoryRequestEvent OnRemoveDirectoryRequest
        {
            add
            {
                FOnRemoveDirectoryRequest = (TSBFTPSServerDirectoryRequestEvent)Delegate.Combine(FOnRemoveDirectoryRequest, value);
            }
            remove
            {
                FOnRemoveDirectoryRequest = (TSBFTPSServerDirectoryRequestEvent)Delegate.Remove(FOnRemoveDirectoryRequest, value);
            }
        }

        /// <summary>
        /// Receives the REST offset as a 64-bit number. Its presence also makes FEAT list REST
        /// STREAM.
        /// </summary>
        public event TSBFTPSServerRestartTransferRequestEvent OnRestartTransferRequest
        {
            add
            {
                FOnRestartTransferRequest = (TSBFTPSServerRestartTransferRequestEvent)Delegate.Combine(FOnRestartTransferRequest, value);
            }
            remove
            {
                FOnRestartTransferRequest = (TSBFTPSServerRestartTransferRequestEvent)Delegate.Remove(FOnRestartTransferRequest, value);
            }
        }

        public event TSBFTPSServerDirectoryRequestEvent OnChangeDirectoryRequest
        {
            add
            {
                FOnChangeDirectoryRequest = (TSBFTPSServerDirectoryRequestEvent)Delegate.Combine(FOnChangeDirectoryRequest, value);
            }
            remove
            {
                FOnChangeDirectoryRequest = (TSBFTPSServerDirectoryRequestEvent)Delegate.Remove(FOnChangeDirectoryRequest, value);
            }
        }

        public event TSBFTPSServerDataPortChangeEvent OnDataPortChange
        {
            add
            {
                FOnDataPortChange = (TSBFTPSServerDataPortChangeEvent)Delegate.Combine(FOnDataPortChange, value);
            }
            remove
            {
                FOnDataPortChange = (TSBFTPSServerDataPortChangeEvent)Delegate.Remove(FOnDataPortChange, value);
            }
        }

        public event TSBFTPSServerPassiveModeRequestEvent OnPassiveModeRequest
        {
            add
            {
                FOnPassiveModeRequest = (TSBFTPSServerPassiveModeRequestEvent)Delegate.Combine(FOnPassiveModeRequest, value);
            }
            remove
            {
                FOnPassiveModeRequest = (TSBFTPSServerPassiveModeRequestEvent)Delegate.Remove(FOnPassiveModeRequest, value);
            }
        }

        /// <summary>
        /// Without it every transfer command fails with 451. Its status answers drive the
        /// preliminary replies and the data-channel state.
        /// </summary>
        public event TSBFTPSServerDataConnectionNeededEvent OnDataConnectionNeeded
        {
            add
            {
                FOnDataConnectionNeeded = (TSBFTPSServerDataConnectionNeededEvent)Delegate.Combine(FOnDataConnectionNeeded, value);
            }
            remove
            {
                FOnDataConnectionNeeded = (TSBFTPSServerDataConnectionNeededEvent)Delegate.Remove(FOnDataConnectionNeeded, value);
            }
        }

        /// <summary>
        /// Raised by DataConnectionClosed after each finished or aborted transfer, encrypted or
        /// not.
        /// </summary>
        public event TSBFTPSServerDataConnectionCloseEvent OnDataConnectionClose
        {
            add
            {
                FOnDataConnectionClose = (TSBFTPSServerDataConnectionCloseEvent)Delegate.Combine(FOnDataConnectionClose, value);
            }
            remove
            {
                FOnDataConnectionClose = (TSBFTPSServerDataConnectionCloseEvent)Delegate.Remove(FOnDataConnectionClose, value);
            }
        }

        /// <summary>
        /// LIST, NLST, MLSD and directory STAT all require both this handler and
        /// OnFileListItemRequest.
        /// </summary>
        public event TSBFTPSServerDirectoryRequestEvent OnFileListRequest
        {
            add
            {
                FOnFileListRequest = (TSBFTPSServerDirectoryRequestEvent)Delegate.Combine(FOnFileListRequest, value);
            }
            remove
            {
                FOnFileListRequest = (TSBFTPSServerDirectoryRequestEvent)Delegate.Remove(FOnFileListRequest, value);
            }
        }

        /// <summary>
        /// STAT asks this handler for items until it returns a non-OK status, which ends the list.
        /// </summary>
        public event TSBFTPSServerFileListItemRequestEvent OnFileListItemRequest
        {
            add
            {
                FOnFileListItemRequest = (TSBFTPSServerFileListItemRequestEvent)Delegate.Combine(FOnFileListItemRequest, value);
            }
            remove
            {
                FOnFileListItemRequest = (TSBFTPSServerFileListItemRequestEvent)Delegate.Remove(FOnFileListItemRequest, value);
            }
        }

        public event TNotifyEvent OnFileListCompleted
        {
            add
            {
                FOnFileListCompleted = (TNotifyEvent)Delegate.Combine(FOnFileListCompleted, value);
            }
            remove
            {
                FOnFileListCompleted = (TNotifyEvent)Delegate.Remove(FOnFileListCompleted, value);
            }
        }

        /// <summary>
        /// Decides whether RETR may start. The status must be set to 0 for success.
        /// </summary>
        public event TSBFTPSServerFileRequestEvent OnFileRetrieveRequest
        {
            add
            {
                FOnFileRetrieveRequest = (TSBFTPSServerFileRequestEvent)Delegate.Combine(FOnFileRetrieveRequest, value);
            }
            remove
            {
                FOnFileRetrieveRequest = (TSBFTPSServerFileRequestEvent)Delegate.Remove(FOnFileRetrieveRequest, value);
            }
        }

        /// <summary>
        /// A handler that sets the flag to false makes ALLO answer 452. Leaving it unchanged
        /// accepts the size.
        /// </summary>
        public event TSBFTPSServerFileAllocateEvent OnFileAllocate
        {
            add
            {
                FOnFileAllocate = (TSBFTPSServerFileAllocateEvent)Delegate.Combine(FOnFileAllocate, value);
            }
            remove
            {
                FOnFileAllocate = (TSBFTPSServerFileAllocateEvent)Delegate.Remove(FOnFileAllocate, value);
            }
        }

        public event TSBFTPSServerFileRequestEvent OnFileStoreRequest
        {
            add
            {
                FOnFileStoreRequest = (TSBFTPSServerFileRequestEvent)Delegate.Combine(FOnFileStoreRequest, value);
            }
            remove
            {
                FOnFileStoreRequest = (TSBFTPSServerFileRequestEvent)Delegate.Remove(FOnFileStoreRequest, value);
            }
        }

        public event TSBFTPSServerFileRequestEvent OnFileAppendRequest
        {
            add
            {
                FOnFileAppendRequest = (TSBFTPSServerFileRequestEvent)Delegate.Combine(FOnFileAppendRequest, value);
            }
            remove
            {
                FOnFileAppendRequest = (TSBFTPSServerFileRequestEvent)Delegate.Remove(FOnFileAppendRequest, value);
            }
        }

        /// <summary>
        /// Its presence decides whether FEAT lists SIZE and MDTM, and whether MLST and RNFR can
        /// succeed at all.
        /// </summary>
        public event TSBFTPSServerFileInfoNeededEvent OnFileInfoNeeded
        {
            add
            {
                FOnFileInfoNeeded = (TSBFTPSServerFileInfoNeededEvent)Delegate.Combine(FOnFileInfoNeeded, value);
            }
            remove
            {
                FOnFileInfoNeeded = (TSBFTPSServerFileInfoNeededEvent)Delegate.Remove(FOnFileInfoNeeded, value);
            }
        }

        public event TSBFTPSServerFileRequestEvent OnFileRemoveRequest
        {
            add
            {
                FOnFileRemoveRequest = (TSBFTPSServerFileRequestEvent)Delegate.Combine(FOnFileRemoveRequest, value);
            }
            remove
            {
                FOnFileRemoveRequest = (TSBFTPSServerFileRequestEvent)Delegate.Remove(FOnFileRemoveRequest, value);
            }
        }

        public event TSBFTPSServerFileRenameRequestEvent OnFileRenameRequest
        {
            add
            {
                FOnFileRenameRequest = (TSBFTPSServerFileRenameRequestEvent)Delegate.Combine(FOnFileRenameRequest, value);
            }
            remove
            {
                FOnFileRenameRequest = (TSBFTPSServerFileRenameRequestEvent)Delegate.Remove(FOnFileRenameRequest, value);
            }
        }

        /// <summary>
        /// Supplies the status text for STAT without a parameter. An empty text gives 450.
        /// </summary>
        public event TSBFTPSServerInformationRequestEvent OnStatusRequest
        {
            add
            {
                FOnStatusRequest = (TSBFTPSServerInformationRequestEvent)Delegate.Combine(FOnStatusRequest, value);
            }
            remove
            {
                FOnStatusRequest = (TSBFTPSServerInformationRequestEvent)Delegate.Remove(FOnStatusRequest, value);
            }
        }

        /// <summary>
        /// Receives the protocol parameter ("", "1" or "2") and returns the port and success.
        /// </summary>
        public event TSBFTPSServerExtPassiveModeRequestEvent OnExtPassiveModeRequest
        {
            add
            {
                FOnExtPassiveModeRequest = (TSBFTPSServerExtPassiveModeRequestEvent)Delegate.Combine(FOnExtPassiveModeRequest, value);
            }
            remove
            {
                FOnExtPassiveModeRequest = (TSBFTPSServerExtPassiveModeRequestEvent)Delegate.Remove(FOnExtPassiveModeRequest, value);
            }
        }

        /// <summary>
        /// Without a handler SITE answers 502.
        /// </summary>
        public event TSBFTPSServerSiteCommandEvent OnSiteCommand
        {
            add
            {
                FOnSiteCommand = (TSBFTPSServerSiteCommandEvent)Delegate.Combine(FOnSiteCommand, value);
            }
            remove
            {
                FOnSiteCommand = (TSBFTPSServerSiteCommandEvent)Delegate.Remove(FOnSiteCommand, value);
            }
        }
    }
}
