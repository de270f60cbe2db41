/*
 * Handles client packets during and after SSH user authentication on the server side: it parses
 * userauth requests, runs keyboard-interactive prompt rounds, and processes channel open
 * confirmations, channel status replies and channel data. Each parser receives the packet payload
 * with the message type byte at offset 0 and reads length-prefixed fields through SBSSHUtils. On a
 * malformed field it reports an error and closes the connection, unless DefaultExceptionHandler
 * asks for a rethrow. Authentication decisions come from Do* callbacks and are answered with
 * success, failure, PK-OK, password-change or info-request messages. Keyboard-interactive state
 * lives in FKeyboardRequests, which the request parser fills and
 * SSH2ParseClientUserauthInfoResponse reads and refills across rounds.
 */
using System;

using SBUtils;
using SBStringList;
using SBSSHCommon;
using static SBUtils.__Global;
using static SBBaseClasses.__Global;
using static SBDumper.__Global;
using static SBSSHConstants.__Global;
using static SBSSHServer.__Global;

namespace SBSSHServer
{
    using SBUtils = global::SBUtils.__Global;
    using SBSSHUtils = global::SBSSHUtils.__Global;
    using SBStrUtils = global::SBStrUtils.__Global;

    public partial class TElSSHServer : TElSSHClass
    {
		// Methods
        protected internal void SSH2ParseClientUserauthRequest(byte[] Buffer, int Size)
        {
            // Parses a userauth request and answers it. The user, service and method strings are
            // read first, and the method code from LookupAuthMethod picks a branch that reads the
            // rest of the payload, asks the matching Do* callback and sends a reply, or closes the
            // connection on a malformed field. The byte buffers declared here are released in the
            // outer finally on every return path.
            byte[] user = null;
            byte[] service = null;
            byte[] method = null;
            byte[] olpw = null;
            byte[] newpw = null;
            byte[] langtag = null;
            byte[] submethods = null;
            byte[] signature = null;
            byte[] cliuser = null;
            byte[] clihost = null;
            byte[] namebuf = null;
            byte[] instrbuf = null;
            string oldpw = null;
            string title = null;
            string instruction = null;
            int idx;
            bool usepubkey;
            bool changepw;
            
            TElBits passm = null;
            TElStringList names = null;
            
            if ((Dumper != null) && (!(Dumper.Level == 0)))
            {
                DoDebug("Executing SSH2ParseClientUserauthRequest", 2);
                Dumper.WriteString("TElSSHServer.SSH2ParseClientUserauthRequest()");
            }
            try 
            {
                // Offset 0 holds the message type byte, so fields start at 1. Each string is a
                // 4-byte length followed by its bytes, so idx advances by 4 plus that length: for
                // user "bob", idx moves from 1 to 8, where the service name starts.
                idx = 1;
                try 
                {
                    user = SBSSHUtils.ReadBuffer(Buffer, idx, Size);
                    idx += 4 + ((user == null) ? 0 : user.Length);
                    service = SBSSHUtils.ReadBuffer(Buffer, idx, Size);
                    idx += 4 + ((service == null) ? 0 : service.Length);
                    method = SBSSHUtils.ReadBuffer(Buffer, idx, Size);
                    idx += 4 + ((method == null) ? 0 : method.Length);
                } 
                catch (Exception E) 
                {
                	// DefaultExceptionHandler decides whether the exception propagates; otherwise
                	// a truncated or malformed packet ends the whole connection rather than just
                	// this auth attempt.
                	if (DefaultExceptionHandler(E))
                		throw;
                    DoError(6);
                    CloseByError(2, "Invalid packet");
                    return;
                }
                // FUserName and FSSH2LastUserauthMethod are kept in fields, so later steps such as
                // the info-response parser and DoAuthSucceeded see the values of the most recent
                // request.
                FUserName = DecodeString(user);
                FSSH2LastUserauthMethod = LookupAuthMethod(method);
                // A request for any service other than the connection service gets a failure
                // listing the supported methods; the connection stays open so the client may
                // retry.
                if (!(CompareContent(service, SSH_CONST_BUF_SSH_CONNECTION)))
                {
                    SSH2SendUserauthFailure(SSH2FormatSupportedAuthTypes(), false);
                    return;
                }
                // DoAuthAttempt can veto the attempt before any method-specific data is read.
                // Method code 0, with the banner stage set to bssBeforeAuthFailure and a banner
                // handler attached, sends the banner ahead of the failure.
                if (!(DoAuthAttempt(FUserName, FSSH2LastUserauthMethod)))
                {
                    DoAuthFailed(FSSH2LastUserauthMethod);
                    if ((FSSH2LastUserauthMethod == 0) && (FBannerSendStage == TSBSSHBannerSendStage.bssBeforeAuthFailure) && (FOnAuthBanner != null))
                        SSH2SendUserauthBanner();
                    SSH2SendUserauthFailure(SSH2FormatSupportedAuthTypes(), false);
                    return;
                }
                // Branch 2 reads a flag byte, an algorithm name and a key blob. DoAuthPublicKey
                // vets the key before the flag is looked at, so a query without a signature (flag
                // false) gets PK-OK only for a key the callback accepts.
                if (FSSH2LastUserauthMethod == 2)
                {
                    try 
                    {
                        usepubkey = SBSSHUtils.ReadBoolean(Buffer, idx, Size);
                        idx++;
                        FSSH2UserauthAlgName = SBSSHUtils.ReadBuffer(Buffer, idx, Size);
                        idx += 4 + ((FSSH2UserauthAlgName == null) ? 0 : FSSH2UserauthAlgName.Length);
                        FSSH2UserauthKeyBlob = SBSSHUtils.ReadBuffer(Buffer, idx, Size);
                        idx += 4 + ((FSSH2UserauthKeyBlob == null) ? 0 : FSSH2UserauthKeyBlob.Length);
                    } 
                    catch (Exception E) 
                    {
                    	if (DefaultExceptionHandler(E))
                    		throw;
                        DoError(6);
                        CloseByError(2, "Invalid packet");
                        return;
                    }
                    if (!(DoAuthPublicKey(FUserName, FSSH2UserauthKeyBlob)))
                    {
                        SSH2SendUserauthFailure(SSH2FormatSupportedAuthTypes(), false);
                        return;
                    }
                    if (!(usepubkey))
                    {
                        SSH2SendUserauthPkOk();
                        return;
                    }
                    try 
                    {
                        // The signature is read only when the flag is true; it is the last field,
                        // so idx is not advanced past it.
                        signature = SBSSHUtils.ReadBuffer(Buffer, idx, Size);
                    } 
                    catch (Exception E) 
                    {
                    	if (DefaultExceptionHandler(E))
                    		throw;
                        DoError(6);
                        CloseByError(2, "Invalid packet");
                        return;
                    }
                    // This call passes empty client user and host buffers and true, while the
                    // branch-8 call passes the client user and host buffers and false.
                    if (!(SSH2ValidateUserauthSignature(user, service, FSSH2UserauthAlgName, FSSH2UserauthKeyBlob, signature, SBUtils.BytesOfString(""), SBUtils.BytesOfString(""), true)))
                    {
                        SSH2SendUserauthFailure(SSH2FormatSupportedAuthTypes(), false);
                        return;
                    }
                    // DoFurtherAuthNeeded is consulted only after every check has passed. It
                    // chooses between full success and a failure reply with true; true is passed
                    // only in these further-auth cases. On success the connection is opened and
                    // both key-exchange flags are cleared.
                    if (!(DoFurtherAuthNeeded(FUserName)))
                    {
                        DoAuthSucceeded(FSSH2LastUserauthMethod);
                        SSH2SendUserauthSuccess();
                        DoOpenConnection();
                        FKexInitSent = false;
                        FAfterSendKexInit = false;
                    }
                    else
                    {
                        SSH2SendUserauthFailure(SSH2FormatSupportedAuthTypes(), true);
                    }
                }
                else if (FSSH2LastUserauthMethod == 8)
                {
                    // Branch 8 reads the algorithm name, key blob, client host, client user and
                    // signature, in that order, inside one try block. Any short field therefore
                    // closes the connection before any callback runs.
                    try 
                    {
                        FSSH2UserauthAlgName = SBSSHUtils.ReadBuffer(Buffer, idx, Size);
                        idx += 4 + ((FSSH2UserauthAlgName == null) ? 0 : FSSH2UserauthAlgName.Length);
                        FSSH2UserauthKeyBlob = SBSSHUtils.ReadBuffer(Buffer, idx, Size);
                        idx += 4 + ((FSSH2UserauthKeyBlob == null) ? 0 : FSSH2UserauthKeyBlob.Length);
                        clihost = SBSSHUtils.ReadBuffer(Buffer, idx, Size);
                        idx += 4 + ((clihost == null) ? 0 : clihost.Length);
                        cliuser = SBSSHUtils.ReadBuffer(Buffer, idx, Size);
                        idx += 4 + ((cliuser == null) ? 0 : cliuser.Length);
                        signature = SBSSHUtils.ReadBuffer(Buffer, idx, Size);
                    } 
                    catch (Exception E) 
                    {
                    	if (DefaultExceptionHandler(E))
                    		throw;
                        DoError(6);
                        CloseByError(2, "Invalid packet");
                        return;
                    }
                    // The client user name goes through DecodeString, while the host name is
                    // converted with the default encoding. The raw buffers, not these strings, are
                    // passed on to the signature check.
                    FClientUserName = DecodeString(cliuser);
                    FClientHostName = SBStrUtils.DefEncodingToStr(clihost);
                    // DoAuthHostbased sees the key blob before the signature is checked, so a key
                    // the callback rejects never reaches signature verification.
                    if (!(DoAuthHostbased(FUserName, FClientUserName, FClientHostName, FSSH2UserauthKeyBlob)))
                    {
                        SSH2SendUserauthFailure(SSH2FormatSupportedAuthTypes(), false);
                        return;
                    }
                    if (!(SSH2ValidateUserauthSignature(user, service, FSSH2UserauthAlgName, FSSH2UserauthKeyBlob, signature, cliuser, clihost, false)))
                    {
                        SSH2SendUserauthFailure(SSH2FormatSupportedAuthTypes(), false);
                        return;
                    }
                    if (!(DoFurtherAuthNeeded(FUserName)))
                    {
                        DoAuthSucceeded(FSSH2LastUserauthMethod);
                        SSH2SendUserauthSuccess();
                        DoOpenConnection();
                        FKexInitSent = false;
                        FAfterSendKexInit = false;
                    }
                    else
                    {
                        SSH2SendUserauthFailure(SSH2FormatSupportedAuthTypes(), true);
                    }
                }
                else if (FSSH2LastUserauthMethod == 4)
                {
                    // Branch 4 reads a flag byte and a first password string. With the flag false,
                    // that string is the password; with it true, a second string holding the new
                    // password follows.
                    try 
                    {
                        changepw = SBSSHUtils.ReadBoolean(Buffer, idx, Size);
                        idx = idx + 1;
                        olpw = SBSSHUtils.ReadBuffer(Buffer, idx, Size);
                        idx = idx + 4 + ((olpw == null) ? 0 : olpw.Length);
                    } 
                    catch (Exception E) 
                    {
                    	if (DefaultExceptionHandler(E))
                    		throw;
                        DoError(6);
                        CloseByError(2, "Invalid packet");
                        return;
                    }
                    FPassword = DecodeString(olpw);
                    if (!(changepw))
                    {
                        // DoAuthPassword takes changepw by reference. Setting it to true on an
                        // accepted password makes the server send a password-change request
                        // instead of success.
                        if (DoAuthPassword(FUserName, FPassword, ref changepw))
                        {
                            if (changepw)
                            {
                                SSH2SendUserauthChangePwdReq();
                            }
                            else if (!(DoFurtherAuthNeeded(FUserName)))
                            {
                                DoAuthSucceeded(FSSH2LastUserauthMethod);
                                SSH2SendUserauthSuccess();
                                DoOpenConnection();
                                FKexInitSent = false;
                                FAfterSendKexInit = false;
                            }
                            else
                            {
                                SSH2SendUserauthFailure(SSH2FormatSupportedAuthTypes(), true);
                            }
                        }
                        else
                        {
                            SSH2SendUserauthFailure(SSH2FormatSupportedAuthTypes(), false);
                        }
                    }
                    else
                    {
                        try 
                        {
                            // The old password is kept in oldpw before FPassword is overwritten
                            // with the new one. DoAuthPasswordChange therefore gets both, and
                            // FPassword holds the new value afterwards.
                            oldpw = FPassword;
                            newpw = SBSSHUtils.ReadBuffer(Buffer, idx, Size);
                        } 
                        catch (Exception E) 
                        {
                        	if (DefaultExceptionHandler(E))
                        		throw;
                            DoError(6);
                            CloseByError(2, "Invalid packet");
                            return;
                        }
                        FPassword = DecodeString(newpw);
                        if (DoAuthPasswordChange(FUserName, oldpw, FPassword))
                        {
                            if (!(DoFurtherAuthNeeded(FUserName)))
                            {
                                DoAuthSucceeded(FSSH2LastUserauthMethod);
                                SSH2SendUserauthSuccess();
                                DoOpenConnection();
                                FKexInitSent = false;
                                FAfterSendKexInit = false;
                            }
                            else
                            {
                                SSH2SendUserauthFailure(SSH2FormatSupportedAuthTypes(), true);
                            }
                        }
                        else
                        {
                            SSH2SendUserauthFailure(SSH2FormatSupportedAuthTypes(), false);
                        }
                    }
                }
                else if (FSSH2LastUserauthMethod == 16)
                {
                    // Branch 16 fails at once when no keyboard handler is attached, before the
                    // language tag and submethods are read.
                    if (FOnAuthKeyboard == null)
                    {
                        SSH2SendUserauthFailure(SSH2FormatSupportedAuthTypes(), false);
                        return;
                    }
                    try 
                    {
                        langtag = SBSSHUtils.ReadBuffer(Buffer, idx, Size);
                        idx += 4 + ((langtag == null) ? 0 : langtag.Length);
                        submethods = SBSSHUtils.ReadBuffer(Buffer, idx, Size);
                    } 
                    catch (Exception E) 
                    {
                    	if (DefaultExceptionHandler(E))
                    		throw;
                        DoError(6);
                        CloseByError(2, "Invalid packet");
                        return;
                    }
                    // The submethods string is split on commas, with empty tokens dropped and
                    // spaces trimmed, so " a,,b " gives the list [a, b] that the handler receives
                    // as names.
                    TElStringTokenizer tokenizer = new TElStringTokenizer();
                    try 
                    { 
                    	tokenizer.Delimiters = ",";
                    	tokenizer.ReturnEmptyTokens = false;
                    	tokenizer.TrimSpaces = true;
                    	tokenizer.SourceString = SBUtils.StringOfBytes(submethods);
                        names = tokenizer.GetAll();
                    }
                    finally { object obj = tokenizer; FreeAndNil(ref obj); }
                    passm = new TElBits();
                    // FKeyboardRequests is cleared before the handler runs, so the prompts sent
                    // are only those the handler adds now. SSH2ParseClientUserauthInfoResponse
                    // later reads the same list.
                    FKeyboardRequests.Clear();
                    try 
                    {
                        if (FOnAuthKeyboard == null)
                        {
                            SSH2SendUserauthFailure(SSH2FormatSupportedAuthTypes(), false);
                            return;
                        }
                        FOnAuthKeyboard(this, FUserName, names, ref title, ref instruction, FKeyboardRequests, passm);
                        // passm is resized to the prompt count, and any bits beyond those the
                        // handler set are forced to false. For example, a handler that adds three
                        // prompts and sets one bit leaves size 1, which grows to 3 with bits 1 and
                        // 2 false. SSH2SendUserauthInfoRequest reads one bit per prompt.
                        idx = passm.Size;
                        passm.Size = FKeyboardRequests.Count;
                        for (; idx < passm.Size; idx++)
                        {
                            passm[idx] = false;
                        }
                        // With no prompts there is nothing to ask, so the request fails instead of
                        // sending an empty info request.
                        if (FKeyboardRequests.Count == 0)
                        {
                            SSH2SendUserauthFailure(SSH2FormatSupportedAuthTypes(), false);
                            return;
                        }
                        else
                        {
                            // Title and instruction are encoded with EncodeString, and the
                            // language tag is sent empty.
                            namebuf = EncodeString(title);
                            instrbuf = EncodeString(instruction);
                            SSH2SendUserauthInfoRequest(namebuf, instrbuf, new byte[] {}, FKeyboardRequests, passm);
                        }
                    }
                    finally { object obj = names; FreeAndNil(ref obj); obj = passm; FreeAndNil(ref obj); }
                }
                else
                    SSH2SendUserauthFailure(SSH2FormatSupportedAuthTypes(), false);
            }
            finally {ReleaseArray(ref langtag); ReleaseArray(ref submethods); ReleaseArray(ref signature); ReleaseArray(ref service);
                      ReleaseArray(ref method); ReleaseString(ref oldpw); ReleaseArray(ref user); ReleaseArray(ref cliuser); 
                      ReleaseArray(ref clihost); ReleaseArray(ref olpw); ReleaseArray(ref newpw); ReleaseArray(ref namebuf); 
                      ReleaseArray(ref instrbuf); }
        }
        
        /// <summary>
        /// Builds and sends an info request: name, instruction and language tag strings, then a
        /// 4-byte prompt count, then each prompt as a string followed by a boolean echo flag taken
        /// from Echoes at the same index. Echoes must have at least as many bits as newrequests has
        /// entries; both callers in this class pad it to the count first.
        /// </summary>
        protected internal void SSH2SendUserauthInfoRequest(byte[] Name, byte[] Instruction, byte[] LangTag, TElStringList newrequests, TElBits Echoes)
        {
            byte[] result = null;
            byte[] tmp0 = null;
            byte[] tmp1 = null;
            byte[] tmp3 = null;
            int len;
            int i;
            byte[][] FArray = null;
            if ((Dumper != null) && !(Dumper.Level == 0))
            {
                DoDebug("Executing SSH2SendUserauthInfoRequest", 2);
            }
            
            if ((Dumper != null) && (!(Dumper.Level == 0)))
            {
                Dumper.WriteString("TElSSHServer.SSH2SendUserauthInfoRequest()");
            }
            // A null or empty prompt list turns into a failure reply, so callers need not check
            // for it.
            if ((newrequests == null) || (newrequests.Count < 1))
            {
                SSH2SendUserauthFailure(SSH2FormatSupportedAuthTypes(), false);
                return;
            }
            // The message type sits at offset 5 and the payload is copied from offset 6, so the
            // length handed to SSH2SendOnTransportLayer is the payload length plus one type byte.
            FOutBuffer[5] = (byte)(SSH_MSG_USERAUTH_INFO_REQUEST);
            // Slots 0 to 3 hold the fixed fields and slot 4+i holds the i-th prompt. For two
            // prompts the array has 6 pieces, which are joined in order.
            SetLength(ref FArray, 4 + newrequests.Count);
            FArray[0] = SBSSHUtils.WriteString(Name, false);
            FArray[1] = SBSSHUtils.WriteString(Instruction, false);
            FArray[2] = SBSSHUtils.WriteString(LangTag, false);
            FArray[3] = SBUtils.GetBytes32((uint)(newrequests.Count));
            for (i = 0; i < newrequests.Count; i++)
            {
                tmp3 = EncodeString(newrequests[i]);
                tmp0 = SBSSHUtils.WriteString(tmp3, false);
                tmp1 = SBSSHUtils.WriteBoolean(Echoes[i]);
                result = SBUtils.SBConcatArrays(tmp0, tmp1);
                ReleaseArray(ref tmp0);
                ReleaseArray(ref tmp1);
                ReleaseArray(ref tmp3);
                FArray[4 + i] = result;
            }
            // The pieces are freed once they are concatenated; only the joined result is copied
            // into FOutBuffer.
            result = SBUtils.SBConcatMultipleArrays(FArray);
            if (FArray != null)
                for (i = 0; i < FArray.Length; i++)
                {
                    ReleaseArray(ref FArray[i]);
                }
            len = (result == null) ? 0 : result.Length;
            SBUtils.SBMove(result, 0, FOutBuffer, 6, len);
            SSH2SendOnTransportLayer(1 + len);
        }

        /// <summary>
        /// Parses the client's answers to the last info request and decides the next step: success,
        /// another prompt round, or failure.
        /// </summary>
        protected internal void SSH2ParseClientUserauthInfoResponse(byte[] Buffer, int Size)
        {
            string tmp0;
            string tmp1;
            if ((Dumper != null) && (!(Dumper.Level == 0)))
            {
                DoDebug("Executing SSH2ParseClientUserauthInfoResponse", 2);
                Dumper.WriteString("TElSSHServer.SSH2ParseClientUserauthInfoResponse()");
            }
            tmp0 = null;
            tmp1 = null;
            TElStringList tmp = new TElStringList();
            try 
            {
                // A 4-byte answer count at offset 1 is followed by that many length-prefixed
                // strings starting at offset 5, and index grows by 4 plus the length of each
                // string read. A count of zero yields an empty answer list.
                int total = (int)(SBSSHUtils.ReadLength(Buffer, 1, Size));
                int index = 5;
                try 
                {
                    for (int count = 1; count <= total; count++)
                    {
                        tmp.Add(SBSSHUtils.ReadString(Buffer, index, Size));
                        index += 0x4 + ((tmp[tmp.Count - 1] == null) ? 0 : tmp[tmp.Count - 1].Length);
                    }
                } 
                catch (Exception E) 
                {
                	if (DefaultExceptionHandler(E))
                		throw;
                    DoError(6);
                    CloseByError(2, "Invalid packet");
                    return;
                }
                TElStringList cresponse = new TElStringList();
                try 
                {
                    // The previous round's prompts are copied into cresponse before
                    // FKeyboardRequests is cleared. DoAuthKeyboardResponse thus sees questions and
                    // answers side by side and can fill FKeyboardRequests and cresponsem with a
                    // new round.
                    cresponse.Assign(FKeyboardRequests);
                    TElBits cresponsem = new TElBits();
                    try 
                    {
                        FKeyboardRequests.Clear();
                        // A true result ends the exchange with success or, when more auth is
                        // needed, with a failure reply passing true. A false result with new
                        // prompts starts another round, and false with no prompts fails.
                        if (DoAuthKeyboardResponse(cresponse, tmp, ref tmp0, ref tmp1, FKeyboardRequests, cresponsem))
                        {
                            if (DoFurtherAuthNeeded(FUserName))
                            {
                                SSH2SendUserauthFailure(SSH2FormatSupportedAuthTypes(), true);
                            }
                            else
                            {
                                DoAuthSucceeded(FSSH2LastUserauthMethod);
                                SSH2SendUserauthSuccess();
                                DoOpenConnection();
                                FKexInitSent = false;
                                FAfterSendKexInit = false;
                            }
                            return;
                        }
                        else if (FKeyboardRequests.Count > 0)
                        {
                            // cresponsem is padded with false bits to the prompt count, as in the
                            // request parser, before the next info request is built. The name and
                            // instruction strings set by the callback are sent as UTF-8.
                            index = cresponsem.Size;
                            cresponsem.Size = FKeyboardRequests.Count;
                            for (; index < cresponsem.Size; index++)
                            {
                                cresponsem[index] = false;
                            }
                            SSH2SendUserauthInfoRequest(SBStrUtils.StrToUTF8(tmp0), SBStrUtils.StrToUTF8(tmp1), new byte[] {}, FKeyboardRequests, cresponsem);
                        }
                        else
                        {
                            SSH2SendUserauthFailure(SSH2FormatSupportedAuthTypes(), false);
                            return;
                        }
                    }
                    finally { object obj = cresponsem; FreeAndNil(ref obj); }
                }
                finally { object obj = cresponse; FreeAndNil(ref obj); }
            }
            finally { object obj = tmp; FreeAndNil(ref obj); ReleaseString(ref tmp0); ReleaseString(ref tmp1); }
        }
        
        /// <summary>
        /// Handles the client's confirmation of a channel the server opened. Four 4-byte fields sit
        /// at offsets 1, 5, 9 and 13: the number looked up as the local channel, the client's
        /// channel number, the initial window size and the maximum packet size.
        /// </summary>
        protected internal void SSH2ParseClientChannelOpenConfirmation(byte[] Buffer, int Size)
        {
            uint sender;
            uint recipient;
            uint wsize;
            uint psize;
            TElSSHServerTunnelConnection FTunnel;
            if ((Dumper != null) && (!(Dumper.Level == 0)))
            {
                DoDebug("Executing SSH2ParseClientChannelOpenConfirmation", 2);
                Dumper.WriteString("TElSSHServer.SSH2ParseClientChannelOpenConfirmation()");
            }
            try 
            {
                sender = SBSSHUtils.ReadLength(Buffer, 1, Size);
                recipient = SBSSHUtils.ReadLength(Buffer, 5, Size);
                wsize = SBSSHUtils.ReadLength(Buffer, 9, Size);
                psize = SBSSHUtils.ReadLength(Buffer, 13, Size);
            } 
            catch (Exception E) 
            {
            	if (DefaultExceptionHandler(E))
            		throw;
                DoError(6);
                CloseByError(2, "Invalid packet");
                return;
            }
            // Find tunnel connection with given local channel
            FTunnel = SSH2GetTunnelConnectionByLocalChannel(sender);
            // A tunnel whose RemoteChannel is no longer uint.MaxValue has already been confirmed.
            // A second confirmation for it closes the connection, just as one for an unknown
            // channel does.
            if ((FTunnel == null) || (!(FTunnel.RemoteChannel == uint.MaxValue)))
            {
                DoError(6);
                CloseByError(2, "Invalid packet");
                return;
            }
            // Once the remote side is recorded, a server-side forwarding tunnel raises
            // FOnOpenServerForwarding and an X11 tunnel raises FOnOpenX11Forwarding with its host
            // and port. Other tunnels raise no event here.
            FTunnel.RemoteChannel = recipient;
            FTunnel.WindowSize = wsize;
            FTunnel.MaxPacketSize = (int)psize;
            if (FTunnel.FServerPF)
            {
                if (FOnOpenServerForwarding != null)
                    FOnOpenServerForwarding(this, FTunnel);
            }
            else if (FTunnel.FX11F)
            {
                if (FOnOpenX11Forwarding != null)
                {
                    FOnOpenX11Forwarding(this, FTunnel, FTunnel.FX11Host, FTunnel.FX11Port);
                }
            }
        }

        /// <summary>
        /// Only checks that the channel number at offset 1 names a known tunnel. An unknown number
        /// closes the connection, and a known one needs no further action here.
        /// </summary>
        protected internal void SSH2ParseClientChannelSuccess(byte[] Buffer, int Size)
        {
            uint dchannel;
            TElSSHServerTunnelConnection FChannel;
            if ((Dumper != null) && (!(Dumper.Level == 0)))
            {
                DoDebug("Executing SSH2ParseClientChannelSuccess", 2);
                Dumper.WriteString("TElSSHServer.SSH2ParseClientChannelSuccess()");
            }
            try 
            {
                dchannel = SBSSHUtils.ReadLength(Buffer, 1, Size);
            } 
            catch (Exception E) 
            {
            	if (DefaultExceptionHandler(E))
            		throw;
                DoError(6);
                CloseByError(2, "Invalid packet");
                return;
            }
            FChannel = SSH2GetTunnelConnectionByLocalChannel(dchannel);
            if (FChannel == null)
            {
                DoError(6);
                CloseByError(2, "Invalid packet");
                return;
            }
        }

        /// <summary>
        /// Reads the channel number at offset 1 only to catch a truncated packet. No tunnel lookup
        /// is made, and the method ends after the error handling either way.
        /// </summary>
        protected internal void SSH2ParseClientChannelFailure(byte[] Buffer, int Size)
        {
            if ((Dumper != null) && (!(Dumper.Level == 0)))
            {
                DoDebug("Executing SSH2ParseClientChannelFailure", 2);
                Dumper.WriteString("TElSSHServer.SSH2ParseClientChannelFailure()");
            }
            try 
            {
                SBSSHUtils.ReadLength(Buffer, 1, Size);
            } 
            catch (Exception E) 
            {
            	if (DefaultExceptionHandler(E))
            		throw;
                DoError(6);
                CloseByError(2, "Invalid packet");
            }
        }  
        
        /// <summary>
        /// Passes channel data to its tunnel. The local channel number is at offset 1, the data
        /// length at 5 and the data from offset 9, so the length may be at most Size − 9: with Size
        /// 109, a length of 100 is accepted and 101 closes the connection.
        /// </summary>
        protected internal void SSH2ParseClientChannelData(byte[] Buffer, int Size)
        {
            uint index;
            uint psize;
            TElSSHServerTunnelConnection Channel;
            byte[] tmp = null;
            if ((Dumper != null) && (!(Dumper.Level == 0)))
            {
                DoDebug("Executing SSH2ParseClientChannelData", 2);
                Dumper.WriteString("TElSSHServer.SSH2ParseClientChannelData()");
            }
            try 
            {
                index = SBSSHUtils.ReadLength(Buffer, 1, Size);
            } 
            catch (Exception E) 
            {
            	if (DefaultExceptionHandler(E))
            		throw;
                DoError(6);
                CloseByError(2, "Invalid packet");
                return;
            }
            // The length check runs even when no tunnel matches. Data for an unknown channel is
            // then dropped without an error.
            Channel = SSH2GetTunnelConnectionByLocalChannel(index);
            try 
            {
                psize = SBSSHUtils.ReadLength(Buffer, 5, Size);
            } 
            catch (Exception E) 
            {
            	if (DefaultExceptionHandler(E))
            		throw;
                DoError(6);
                CloseByError(2, "Invalid packet");
                return;
            }
            if ((long)psize > (long)Size - 9)
            {
                DoError(6);
                CloseByError(2, "Invalid packet");
                return;
            }
            if (Channel != null)
            {
                // The local window shrinks by each data length. As soon as it falls below
                // FMinWindowSize, it is topped up by FDefaultWindowSize and a matching window
                // adjust is sent. For example, with a window of 1000, a minimum of 500 and a
                // default of 2000, receiving 600 bytes leaves 400, which is raised to 2400.
                Channel.LocalWindowSize -= (int)psize;
                if (Channel.LocalWindowSize < FMinWindowSize)
                {
                    Channel.LocalWindowSize += FDefaultWindowSize;
                    SSH2SendChannelWindowAdjust(Channel.RemoteChannel, (uint)FDefaultWindowSize);
                }
                // The data is copied into its own array for DoData and released right after the
                // call.
                SetLength(ref tmp, (int)(psize));
                SBUtils.SBMove(Buffer, 9, tmp, 0, (int)(psize));
                Channel.DoData(tmp);
                ReleaseArray(ref tmp);
            }
        }
    
        /// <summary>
        /// Uses the same layout as channel data, with an extra 4-byte data type at offset 5. The
        /// length therefore sits at 9 and the data starts at 13, allowing at most Size − 13 bytes
        /// of data.
        /// </summary>
        protected internal void SSH2ParseClientChannelExtendedData(byte[] Buffer, int Size)
        {
            uint index;
            uint distype;
            uint psize;
            TElSSHServerTunnelConnection Channel;
            byte[] tmp = null;
            if ((Dumper != null) && (!(Dumper.Level == 0)))
            {
                Dumper.WriteString("TElSSHServer.SSH2ParseClientChannelExtendedData()");
            }
            try 
            {
                index = SBSSHUtils.ReadLength(Buffer, 1, Size);
            } 
            catch (Exception E) 
            {
            	if (DefaultExceptionHandler(E))
            		throw;
                DoError(6);
                CloseByError(2, "Invalid packet");
                return;
            }
            Channel = SSH2GetTunnelConnectionByLocalChannel(index);
            try 
            {
                distype = SBSSHUtils.ReadLength(Buffer, 5, Size);
                psize = SBSSHUtils.ReadLength(Buffer, 9, Size);
            } 
            catch (Exception E) 
            {
            	if (DefaultExceptionHandler(E))
            		throw;
                DoError(6);
                CloseByError(2, "Invalid packet");
                return;
            }
            if ((long)psize > (long)Size - 13)
            {
                DoError(6);
                CloseByError(2, "Invalid packet");
                return;
            }
            // As with plain data, bytes for an unknown channel are dropped after the length check;
            // a known channel receives a separate copy through DoExtendedData, released after the
            // call.
            if (Channel != null)
            {
                SetLength(ref tmp, (int)(psize));
                SBUtils.SBMove(Buffer, 13, tmp, 0, (int)(psize));
                Channel.DoExtendedData(tmp);
                ReleaseArray(ref tmp);
            }
        }
    }
}
