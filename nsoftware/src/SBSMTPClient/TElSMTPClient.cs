/*
 * Drives an SMTP client session over a command connection that runs in plain text, starts with
 * TLS, or upgrades through STARTTLS. Open reads the 220 greeting and sends EHLO, falling back to
 * HELO, and the reply sets the FExt* capability flags that later steps read. Login then
 * authenticates by SASL, AUTH PLAIN or AUTH LOGIN, in that order of preference. Send issues MAIL
 * FROM and RCPT TO, then streams the message either through DATA with dot-stuffing via the
 * FSendBuffer cache or, when binary chunking is allowed, as BDAT chunks. Both send paths share
 * optional Bcc removal, DSN parameters, progress callbacks with cancellation, and RSET on command
 * errors.
 */
namespace SBSMTPClient {
using System;
using System.IO;
using System.Text;
using SBTypes;
using SBUtils;
using SBCmdSSLClient;
using SBMIME;
using SBBaseClasses;
using SBStrUtils;
using SBRandom;
using SBStreams;
using SBEncoding;
using SBStringList;
using SBDumper;
using SBSSLCommon;
using SBSASL;

[PopulateAsyncMethods(true)]
public class TElSMTPClient : SBCmdSSLClient.TElCommandSSLClient {

  protected internal bool FAllowAuthentication;

  protected internal bool FAllowBinaryMode;

  protected internal bool FForceAuthentication;

  protected internal SBSSLCommon.TSBSSLMode FSSLMode;

  protected internal bool FUseSSL;

  protected internal string FPassword;

  protected internal string FUsername;

  /// <summary>
  /// Becomes ssEncrypted once the TLS layer is active after Open or STARTTLS, and ssPlain
  /// otherwise.
  /// </summary>
  protected internal TSBSMTPState FState;

  /// <summary>
  /// Size of each read from the message stream and of each BDAT chunk. SetBinaryChunkSize keeps it
  /// at 1024 or more; the default is 65536.
  /// </summary>
  protected internal int FBinaryChunkSize;

  protected internal string FDomain;

  /// <summary>
  /// Set by DoError on fatal errors and polled by EstablishSSLSession to stop waiting for the
  /// handshake. Open clears it, and so does each STARTTLS attempt.
  /// </summary>
  protected internal bool FErrorOccured;

  protected internal bool FRemoveBCC;

  protected internal bool FExtEHLOSupported;

  protected internal bool FExtChunkingSupported;

  protected internal bool FExtBinarySupported;

  protected internal bool FExtSizeSupported;

  protected internal bool FExtAuthPlainSupported;

  protected internal bool FExtAuthLoginSupported;

  protected internal bool FExtDSNSupported;

  protected internal bool FExtStatusCodesSupported;

  protected internal bool FExtSASLLoginSupported;

  /// <summary>
  /// Mechanism names from the server's AUTH line, limited to the six names ParseEHLO recognizes;
  /// CanUseSASL matches them against FSASLMechanismsList.
  /// </summary>
  protected internal string[] FExtSASLMechanisms;

  protected internal bool FExtStartTLSSupported;

  protected internal TSBSASLSecurityLevel FSASLSecurityLevel;

  /// <summary>
  /// Client-side mechanisms kept as Name=Priority entries, edited through the SASLMechanism indexer
  /// and SASLMechanismPriorities.
  /// </summary>
  protected internal TElStringList FSASLMechanismsList;

  /// <summary>
  /// Limit taken from the EHLO SIZE line; 0 when none was given or the value did not parse.
  /// </summary>
  protected internal int FMaxMessageSize;

  /// <summary>
  /// Bit set of NOTIFY options read by NotifyOptionsToStr: bits 1, 2 and 4, with 0 meaning NEVER.
  /// </summary>
  protected internal short FDSNOptions;

  /// <summary>
  /// 1 selects RET=FULL and 2 selects RET=HDRS; any other value makes RetTypeToStr throw. Defaults
  /// to 2.
  /// </summary>
  protected internal short FDSNReturnType;

  protected internal TSBProgressEvent FOnProgress;
  protected internal TSBSMTPDSNEnvIDGenerateEvent FOnDSNEnvIDGenerate;
  protected internal TSBSMTPDSNOptionsEvent FOnDSNOptions;

  /// <summary>
  /// Outgoing byte cache filled by PutToCache and emptied by FlushCache. Open sizes it to
  /// FSendBufferSize and Close cuts it to zero length.
  /// </summary>
  protected internal byte[] FSendBuffer;

  protected internal int FSendBufferOffset;

  protected internal int FSendBufferSize;

  /// <summary>
  /// Compared with 3338 and 13 in SendCached to decide whether a dot at the front of a buffer
  /// starts a line, and with 3338 in Send to choose the end-marker slice. Send resets it to 0
  /// before each message.
  /// </summary>
  protected internal ushort FSendBufferLastBytes;

  /// <summary>
  /// Returns true when CompareSASLLists yields at least one mechanism from the client list and the
  /// server's advertised names, handing those back in List. With no client mechanisms enabled it
  /// returns false at once and List stays an empty array.
  /// </summary>
  protected internal bool CanUseSASL(out string[] List) {
    List = new string[0];
    TElStringList Available;
    int i;
    bool Result = false;
    if (FSASLMechanismsList.Count == 0) {
      return Result;
    }
    Available = new TElStringList();
    try {
      // A null server array counts as empty, so Available stays empty and the comparison finds
      // nothing.
      for (i = 0; i <= (FExtSASLMechanisms != null ? FExtSASLMechanisms.Length : 0) - 1; i++) {
        Available.Add(FExtSASLMechanisms[i]);
      }
      List = __Global.CompareSASLLists(FSASLMechanismsList, Available);
      Result = (List != null ? List.Length : 0) > 0;
    }
    finally
    {
      try
      {
        Available.Dispose();
      }
      finally
      {
        Available = null;
      }
    }
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0) {
      if (Result) {
        SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "CanUseSASL", "List:");
        if (List != null) { 
          for (i = 0; i != List.Length; i++) {
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "CanUseSASL", List[i]);
          }
        }
      }
      else {
        SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "CanUseSASL", "Result: " + SBUtils.__Global.SBBoolToStr(Result));
      }
    }
    return Result;
  }

  /// <summary>
  /// Runs one SASL exchange. Any initial response goes inline with AUTH, and each 334 reply carries
  /// a base64 challenge that the client answers on its own line until the mechanism reports
  /// completion or a code other than 334 arrives. The user name doubles as the authorization ID and
  /// the password as the access token, so one credential pair feeds every mechanism.
  /// </summary>
  protected internal void LoginSASL(string[] List, string AUserName, string APassword) {
    int i;
    int j;
    TElSASLClient Client;
    byte[] IBuffer = null;
    byte[] OBuffer = null;
    byte[] Str = null;
    if ((List != null ? List.Length : 0) == 0) {
      throw new EElSMTPError(169988, "No SASL mechanisms supported by both the client and the server");
    }
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "LoginSASL", "List:");
      if (List != null) {
        for (i = 0; i < List.Length; i++) {
          SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "LoginSASL", List[i]);
        }
      }
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "LoginSASL", "AUserName: " + AUserName);
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "LoginSASL", "APassword: " + new string('*', (APassword != null) ? APassword.Length : 0));
    }
    Client = SBSASL.__Global.CreateSASLClient(List);
    try {
      Client["UserName"] = AUserName;
      Client["Password"] = APassword;
      Client["AuthID"] = AUserName;
      Client["AccessToken"] = APassword;
      FSASLSecurityLevel = Client.SecurityLevel;
      SBUtils.__Global.SetLength(ref IBuffer, 0);
      SBUtils.__Global.SetLength(ref OBuffer, 0);
      // DIGEST-MD5 is switched out of HTTP mode and given a request URI built from smtp/ and
      // Address.
      if (Client is TElSASLDigestMD5Client) {
        (Client as TElSASLDigestMD5Client).HTTPAuth = false;
        (Client as TElSASLDigestMD5Client).RequestURI = "smtp/" + Address;
      }
      // The first call passes an empty challenge. A non-empty answer means the mechanism speaks
      // first, so the answer is sent as AUTH mechanism base64; otherwise AUTH mechanism goes
      // alone.
      Client.ProcessChallenge(IBuffer, out OBuffer);

      if ((OBuffer != null ? OBuffer.Length : 0) == 0) {
        j = SendCmd("AUTH " + Client.MechanismName, __Global.AuthLoginSASLCodes);
      }
      else {
        i = 0;
        // Two-pass encoding: a call with i at 0 reports the needed length in i, the array is sized
        // to it, and a second call fills it. The final SetLength trims to the length written, and
        // empty output skips the second call.
        SBEncoding.__Global.Base64Encode(OBuffer, ref Str, ref i, false);
        SBUtils.__Global.SetLength(ref Str, i);
        if (i > 0) {
          SBEncoding.__Global.Base64Encode(OBuffer, ref Str, ref i, false);
        }
        SBUtils.__Global.SetLength(ref Str, i);
        SBUtils.__Global.ReleaseArray(ref OBuffer);
        j = SendCmd("AUTH " + Client.MechanismName + " " + SBUtils.__Global.StringOfBytes(Str), __Global.AuthLoginSASLCodes);
        SBUtils.__Global.ReleaseArray(ref Str);
      }
      string Reply = FLastGotString;
      // Continues only while the server answers 334 and the client is not complete. For a reply
      // such as 334 followed by base64 text, everything after the first four characters is decoded
      // into IBuffer. When the reply has no text, or does not start with 334 and a space, IBuffer
      // holds no bytes and an empty challenge is processed.
      while (!Client.Complete && j == 334) {
        if (SBStrUtils.__Global.StringStartsWith(Reply, "334 ")) {
          if ((Reply != null ? Reply.Length : 0) > 4) {
            Str = SBUtils.__Global.BytesOfString(SBStrUtils.__Global.StringSubstring(Reply, 4));
            i = 0;
            SBEncoding.__Global.Base64Decode(Str, ref IBuffer, ref i);
            SBUtils.__Global.SetLength(ref IBuffer, i);
            if (i > 0) {
              SBEncoding.__Global.Base64Decode(Str, ref IBuffer, ref i);
            }
            SBUtils.__Global.SetLength(ref IBuffer, i);
            SBUtils.__Global.ReleaseArray(ref Str);
          }
        }
        Client.ProcessChallenge(IBuffer, out OBuffer);
        SBUtils.__Global.ReleaseArray(ref IBuffer);
        i = 0;
        SBEncoding.__Global.Base64Encode(OBuffer, ref Str, ref i, false);
        SBUtils.__Global.SetLength(ref Str, i);
        if (i > 0) {
          SBEncoding.__Global.Base64Encode(OBuffer, ref Str, ref i, false);
        }
        SBUtils.__Global.SetLength(ref Str, i);
        SBUtils.__Global.ReleaseArray(ref OBuffer);
        j = SendCmd(SBUtils.__Global.StringOfBytes(Str), __Global.AuthLoginSASLCodes);
        SBUtils.__Global.ReleaseArray(ref Str);
        Reply = FLastGotString;
      }
    }
    finally
    {
      try
      {
        Client.Dispose();
      }
      finally
      {
        Client = null;
      }
    }
  }

  /// <summary>
  /// Sets capability flags from a multi-line EHLO reply. The first line is the greeting and is
  /// skipped; each later line loses its first four characters, the reply code and separator, and is
  /// matched without regard to case. For example 250-SIZE 1000 gives FMaxMessageSize 1000, and 250
  /// AUTH LOGIN CRAM-MD5 sets FExtAuthLoginSupported and appends CRAM-MD5 to FExtSASLMechanisms.
  /// </summary>
  protected internal void ParseEHLO(string AReply) {
    TElStringList List;
    int i;
    int j;
    string RecvStr = null;
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "ParseEHLO", "AReply: " + AReply);
    }
    List = new TElStringList();
    try {
      List.Text = AReply;
      for (i = 1; i <= List.Count - 1; i++) {
        RecvStr = SBStrUtils.__Global.StringTrim(SBStrUtils.__Global.StringSubstring(List[i], 4));
        // SIZE needs a value after it, so a bare SIZE line sets nothing. A non-numeric value sets
        // the flag but leaves the limit at 0.
        if (SBStrUtils.__Global.StringStartsWith(RecvStr, "SIZE ", true)) {
          FExtSizeSupported = true;
          FMaxMessageSize = SBStrUtils.__Global.StrToIntDef(SBStrUtils.__Global.StringSubstring(RecvStr, 5), 0);
        }
        else if (SBStrUtils.__Global.StringEquals(RecvStr, "BINARYMIME", true)) {
          FExtBinarySupported = true;
        }
        else if (SBStrUtils.__Global.StringEquals(RecvStr, "CHUNKING", true)) {
          FExtChunkingSupported = true;
        }
        else if (SBStrUtils.__Global.StringEquals(RecvStr, "DSN", true)) {
          FExtDSNSupported = true;
        }
        else if (SBStrUtils.__Global.StringEquals(RecvStr, "STARTTLS", true)) {
          FExtStartTLSSupported = true;
        }
        else if (SBStrUtils.__Global.StringEquals(RecvStr, "ENHANCEDSTATUSCODES", true)) {
          FExtStatusCodesSupported = true;
        }
        else if (SBStrUtils.__Global.StringStartsWith(RecvStr, "AUTH ", true)) {
          var Parts = SBStrUtils.__Global.StringSplit(RecvStr, ' ', true);
          // Starts at index 1 because Parts[0] is the AUTH keyword itself.
          for (j = 1; j <= (Parts != null ? Parts.Length : 0) - 1; j++) {
            RecvStr = Parts[j];
            if (SBStrUtils.__Global.StringEquals(RecvStr, "PLAIN", true)) {
              FExtAuthPlainSupported = true;
            }
            else if (SBStrUtils.__Global.StringEquals(RecvStr, "LOGIN", true)) {
              FExtAuthLoginSupported = true;
            }
            else if (SBStrUtils.__Global.StringEquals(RecvStr, "DIGEST-MD5", true) || SBStrUtils.__Global.StringEquals(RecvStr, "CRAM-MD5", true) || SBStrUtils.__Global.StringEquals(RecvStr, "NTLM", true) || SBStrUtils.__Global.StringEquals(RecvStr, "GSSAPI", true) || SBStrUtils.__Global.StringEquals(RecvStr, "ANONYMOUS", true) || SBStrUtils.__Global.StringEquals(RecvStr, "XOAUTH2", true)) {
              FExtSASLLoginSupported = true;
              SBUtils.__Global.SetLength(ref FExtSASLMechanisms, (FExtSASLMechanisms != null ? FExtSASLMechanisms.Length : 0) + 1);
              FExtSASLMechanisms[(FExtSASLMechanisms != null ? FExtSASLMechanisms.Length : 0) - 1] = RecvStr;
            }
          }
          SBUtils.__Global.ReleaseArray(ref Parts);
        }
      }
    }
    finally
    {
      try
      {
        try {
          List.Dispose();
        }
        finally
        {
          List = null;
        }
      }
      finally
      {
        SBUtils.__Global.ReleaseString(ref RecvStr);
      }
    }
  }

  /// <summary>
  /// Sends one BDAT command with its payload. For a final 4096-byte chunk the header is BDAT 4096
  /// LAST followed by CRLF. Header and data go through the cache without dot-stuffing, because BDAT
  /// carries raw bytes; the cache is then flushed and the server reply is checked.
  /// </summary>
  protected internal void SendChunk(byte[] Data, int Start, int Count, bool Last) {

    byte[] B = null;
    string Header;

    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "Mail", "SBSMTPClient", "TElSMTPClient", "SendChunk", "Data:");
      SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "Mail", "SBSMTPClient", "TElSMTPClient", "SendChunk", Data, 0, (Data != null ? Data.Length : 0));
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "SendChunk", "Start: " + SBStrUtils.__Global.IntToStr(Start));
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "SendChunk", "Count: " + SBStrUtils.__Global.IntToStr(Count));
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "SendChunk", "Last: " + SBUtils.__Global.SBBoolToStr(Last));
    }
    StringBuilder Cmd = new StringBuilder();
    Cmd.Append("BDAT ");
    Cmd.Append(SBStrUtils.__Global.IntToStr(Count));
    if (Last) {
      Cmd.Append(" LAST");
    }
    Cmd.Append("\r\n");
    Header = Cmd.ToString();
    Cmd = null;
    B = SBUtils.__Global.BytesOfString(Header);
    SBUtils.__Global.ReleaseString(ref Header);
    SendCached(B, 0, (B != null ? B.Length : 0), false);
    SBUtils.__Global.ReleaseArray(ref B);
    SendCached(Data, Start, Count, false);
    FlushCache();
    CheckReply(GetReply(), __Global.BDATAccCodes);
  }

  /// <summary>
  /// BDAT counterpart of Send. It sends the envelope without a SIZE parameter, then the optional
  /// Bcc-stripped header and the rest of the stream in chunks of at most FBinaryChunkSize bytes,
  /// marking LAST on the chunk that exhausts the data.
  /// </summary>
  protected internal void SendChunked(string MailFrom, TElStringList RcptTo, Stream Message) {
    int i;
    string RecvStr = null;
    long Amount;
    long Total;
    long TotalWSO;
    bool Cancel;
    bool ExcBcc;
    byte[] TempArray = null;
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "SendChunked", "MailFrom: " + MailFrom);
      if (RcptTo != null) {
        SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "SendChunked", "RcptTo:");
        for (i = 0; i <= RcptTo.Count - 1; i++) {
          SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "SendChunked", RcptTo[i]);
        }
      }
      if (Message != null) {
        SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "Mail", "SBSMTPClient", "TElSMTPClient", "SendChunked", "Message:");
        SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "Mail", "SBSMTPClient", "TElSMTPClient", "SendChunked", Message);
      }
    }
    // Starts with an empty cache, dropping any bytes left from an earlier aborted send.
    FSendBufferOffset = 0;
    try {
      var Cmd = new StringBuilder(50);
      Cmd.Append("MAIL FROM: <");
      Cmd.Append(MailFrom);
      Cmd.Append("> BODY=BINARYMIME");
      if (FExtDSNSupported) {
        Cmd.Append(" RET=");
        Cmd.Append(RetTypeToStr(FDSNReturnType));
        Cmd.Append(" ENVID=");
        Cmd.Append(GenerateEnvid(RcptTo));
      }
      SendCmd(Cmd.ToString(), __Global.FROMAccCodes);
      for (i = 0; i <= RcptTo.Count - 1; i++) {
        Cmd.Length = 0;
        Cmd.Append("RCPT TO: <");
        Cmd.Append(RcptTo[i]);
        Cmd.Append('>');
        if (FExtDSNSupported) {
          Cmd.Append(" NOTIFY=");
          Cmd.Append(NotifyOptionsToStr(RcptTo[i], FDSNOptions, out ExcBcc));
          if (ExcBcc) {
            Cmd.Append(" ORCPT=rfc822;");
            Cmd.Append(__Global.EncodeXtext(RcptTo[i]));
          }
        }
        SendCmd(Cmd.ToString(), __Global.RCPTAccCodes);
      }
      Cmd = null;
      Cancel = false;
      Total = 0;
      // Unlike Send, the progress total here is the whole stream size, not just what remains from
      // the current position.
      TotalWSO = SBStreams.__Global.StreamSize(Message);
      // GetHeaderFromStream leaves Message positioned just after the header, so the body loop
      // below reads only the body. Without RemoveBCC the header goes out as part of the stream.
      if (FRemoveBCC) {
        var HeaderLines = new TElStringList();
        try {
          HeaderLines.Text = SBUtils.__Global.StringOfBytes(GetHeaderFromStream(Message));
          for (i = 0; i < HeaderLines.Count; i++) {
            // Only the first Bcc: field and its continuation lines, those starting with a space or
            // tab, are removed. Each removal lowers the progress total by the line length plus 2;
            // a 30-character Bcc line with one 20-character continuation lowers TotalWSO by 54.
            if (SBStrUtils.__Global.StringStartsWith(HeaderLines[i], "BCC:", true)) {
              TotalWSO -= (HeaderLines[i] != null ? HeaderLines[i].Length : 0) + 2;
              HeaderLines.RemoveAt(i);
              while (i < HeaderLines.Count && (HeaderLines[i] != null ? HeaderLines[i].Length : 0) > 0 && (HeaderLines[i][0] == ' ' || HeaderLines[i][0] == '\t')) {
                TotalWSO -= (HeaderLines[i] != null ? HeaderLines[i].Length : 0) + 2;
                HeaderLines.RemoveAt(i);
              }
              break;
            }
          }
          TempArray = SBUtils.__Global.BytesOfString(HeaderLines.Text);
        }
        finally
        {
          try
          {
            HeaderLines.Dispose();
          }
          finally
          {
            HeaderLines = null;
          }
        }
        DoProgress(TotalWSO, Total, ref Cancel);
        if (Cancel) {
          this.Close(true);
          SBUtils.__Global.ReleaseArray(ref TempArray);
          return;
        }

        while (Total < ((TempArray != null) ? TempArray.Length : 0)) {
        	Amount = SBUtils.__Global.Min(FBinaryChunkSize, ((TempArray != null) ? TempArray.Length : 0) - Total);
        	// The header's final chunk is marked LAST only when nothing follows the header in the
        	// stream; otherwise the body loop sends LAST.
        	this.SendChunk(TempArray, (int)Total, (int)Amount, Total + Amount == ((TempArray != null) ? TempArray.Length : 0) && Message.Position == Message.Length);
        	Total += Amount;
        	DoProgress(TotalWSO, Total, ref Cancel);
        	if (Cancel) {
        		this.Close(true);
        		SBUtils.__Global.ReleaseArray(ref TempArray);
        		return;
        	}
        }
      }

      DoProgress(TotalWSO, Total, ref Cancel);
      if (Cancel) {
        Close(true);
        SBUtils.__Global.ReleaseArray(ref TempArray);
        return;
      }
      // TempArray is resized to one chunk and reused as the read buffer for the body.
      SBUtils.__Global.SetLength(ref TempArray, FBinaryChunkSize);
      while (Message.Position < Message.Length) {
        Amount = Message.Read(TempArray, 0, (TempArray != null ? TempArray.Length : 0));
        // LAST is set when this read reached the end of the stream. A stream already at its end
        // sends no body chunk in this loop.
        SendChunk(TempArray, 0, (int)Amount, SBStreams.__Global.StreamPosition(Message) == SBStreams.__Global.StreamSize(Message));
        Total += Amount;
        DoProgress(TotalWSO, Total, ref Cancel);
        if (Cancel) {
          Close(true);
          SBUtils.__Global.ReleaseArray(ref TempArray);
          return;
        }
      }
      SBUtils.__Global.ReleaseArray(ref TempArray);
    }
    catch (EElSSLCmdClientError) {
      RecvStr = FLastGotString;
      SendCmd("RSET", __Global.RSETAccCodes);
      FLastGotString = RecvStr;
      throw;
    }
  }

  /// <summary>
  /// Fatal errors set FErrorOccured, the flag EstablishSSLSession polls during the handshake,
  /// before the base handler runs.
  /// </summary>
  protected internal override void DoError(object Sender, int ErrorCode, bool Fatal, bool Remote) {
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "DoError", "ErrorCode: " + SBStrUtils.__Global.IntToStr(ErrorCode));
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "DoError", "Fatal: " + SBUtils.__Global.SBBoolToStr(Fatal));
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "DoError", "Remote: " + SBUtils.__Global.SBBoolToStr(Remote));
    }
    if (Fatal) {
      FErrorOccured = true;
    }
    base.DoError(Sender, ErrorCode, Fatal, Remote);
  }

  /// <summary>
  /// Picks one method. SASL is used when the server offered SASL names and CanUseSASL finds a
  /// match. Otherwise AUTH PLAIN is used if offered, or if ForceAuthentication is on and LOGIN was
  /// not offered; failing that, AUTH LOGIN. The PLAIN and LOGIN branches need a non-empty Username,
  /// so with no name and no SASL match nothing is sent. Command errors surface as EElSMTPError with
  /// the text User authentication failed.
  /// </summary>
  protected internal void Authenticate() {
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "Authenticate", "Username: " + Username);
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "Authenticate", "FExtSASLLoginSupported: " + SBUtils.__Global.SBBoolToStr(FExtSASLLoginSupported));
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "Authenticate", "FExtAuthPlainSupported: " + SBUtils.__Global.SBBoolToStr(FExtAuthPlainSupported));
    }
    string[] List = default(string[]);
    int E;
    string Reason;
    int SuppE = 0;
    try {
      try {
        if (FExtSASLLoginSupported && CanUseSASL(out List)) {
          LoginSASL(List, Username, Password);
        }
        else if ((FExtAuthPlainSupported || (FForceAuthentication && !FExtAuthLoginSupported)) && !SBStrUtils.__Global.StringIsEmpty(Username)) {
          try {
            SendCmd("AUTH PLAIN " + EncodeUsername(Username, Password, false), __Global.AuthPlainAccCodes);
          }
          catch (EElSSLCmdClientError V) {
            E = V.ErrorCode;
            if (V.SupplErrorCode == 0) {
              SuppE = E;
            }
            else {
              SuppE = V.SupplErrorCode;
            }
            Reason = V.Message;
            try {
              SendCmd("AUTH PLAIN " + EncodeUsername(Username, Password, true), __Global.AuthPlainAccCodes);
            }
            catch (Exception Ex) {
              if (SBBaseClasses.__Global.DefaultExceptionHandler(Ex)) {
                throw;
              }
              throw new EElSMTPError(169989, SuppE, "User authentication failed: " + Reason);
            }
          }
        }
        else if (FExtAuthLoginSupported && !SBStrUtils.__Global.StringIsEmpty(Username)) {
          // AUTH LOGIN sends the user name and the password as separate base64 lines, each checked
          // against its own list of accepted codes.
          SendCmd("AUTH LOGIN", __Global.AuthLoginAccCodes);
          SendCmd(SBEncoding.__Global.Base64EncodeString(Username, true), __Global.AuthLoginUserAccCodes);
          SendCmd(SBEncoding.__Global.Base64EncodeString(Password, true), __Global.AuthLoginPassAccCodes);
        }
        // Raised when the server offered SASL names but neither PLAIN nor LOGIN, and CanUseSASL
        // found no match.
        if ((FExtSASLLoginSupported && !FExtAuthPlainSupported && !FExtAuthLoginSupported) && (List != null ? List.Length : 0) == 0) {
          throw new EElSMTPError(169988, "No SASL mechanisms supported by both the client and the server");
        }
      }
      finally
      {
        if (List != null && List.Length > 0) {
        	 SBUtils.__Global.ReleaseArray(ref List);
        }
      }
    }
    catch (EElSSLCmdClientError V) {
      E = V.ErrorCode;
      if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0) {
      	SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "Authenticate", V);
      }
      throw new EElSMTPError(E, V.SupplErrorCode, "User authentication failed: " + V.Message);
    }
  }

  /// <summary>
  /// Builds the AUTH PLAIN argument by base64-encoding NUL-separated fields: user, NUL, user, NUL,
  /// password normally, and user, NUL, password with UseWorkaround. For user a and password b the
  /// strings before encoding are a\0a\0b and a\0b. Both the password and the result are masked in
  /// the dump.
  /// </summary>
  protected internal string EncodeUsername(string AUsername, string APassword, bool UseWorkaround) {
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "EncodeUsername", "AUsername: " + AUsername);
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "EncodeUsername", "APassword: " + new string('*', (APassword != null) ? APassword.Length : 0));
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "EncodeUsername", "UseWorkaround: " + SBUtils.__Global.SBBoolToStr(UseWorkaround));
    }
    string Str;
    StringBuilder Buf;
    string Result;
    if (!UseWorkaround) {
      Buf = new StringBuilder(AUsername);
      Buf.Append('\x00');
      Buf.Append(AUsername);
      Buf.Append('\x00');
      Buf.Append(APassword);
      Str = Buf.ToString();

      Result = SBEncoding.__Global.Base64EncodeString(Str, false);
      SBUtils.__Global.ReleaseString(ref Str);
    }
    else {
      Buf = new StringBuilder(AUsername);
      Buf.Append('\x00');
      Buf.Append(APassword);
      Str = Buf.ToString();

      Result = SBEncoding.__Global.Base64EncodeString(Str, false);
      SBUtils.__Global.ReleaseString(ref Str);
    }
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "EncodeUsername", "Result: " + new string('*', (Result != null) ? Result.Length : 0));
    }
    return Result;
  }

  /// <summary>
  /// Forwards to OnProgress. A handler that sets Cancel makes Send or SendChunked close the
  /// connection silently and return without an error.
  /// </summary>
  protected internal void DoProgress(long Total, long Current, ref bool Cancel) {
    if (FOnProgress != null) {
      FOnProgress(this, Total, Current, ref Cancel);
    }
  }

  /// <summary>
  /// Lets the handler replace the generated ENVID through the ref argument.
  /// </summary>
  protected internal void DoDSNEnvIDGenerate(TElStringList RcptTo, ref string EnvID) {
    int i;
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0 && RcptTo != null) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "DoDSNEnvIDGenerate", "RcptTo:");
      for (i = 0; i <= RcptTo.Count - 1; i++) {
        SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "DoDSNEnvIDGenerate", RcptTo[i]);
      }
    }
    if (FOnDSNEnvIDGenerate != null) {
      FOnDSNEnvIDGenerate(this, RcptTo, ref EnvID);
    }
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "DoDSNEnvIDGenerate", "EnvID: " + EnvID);
    }
  }

  /// <summary>
  /// The handler may change the NOTIFY bits for this one recipient; NotifyOptionsToStr passes a
  /// copy, so FDSNOptions itself stays unchanged.
  /// </summary>
  protected internal void DoDSNOptions(string RcptTo, ref short Options) {
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "DoDSNOptions", "RcptTo: " + RcptTo);
    }
    if (FOnDSNOptions != null) {
      FOnDSNOptions(this, RcptTo, ref Options);
    }
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "DoDSNOptions", "Options: " + SBStrUtils.__Global.IntToStr(Options));
    }
  }

  /// <summary>
  /// Entries use Name=Priority form so IndexOfName finds them by name. Enabling an absent name adds
  /// Name=0; enabling a listed name or disabling an absent one does nothing.
  /// </summary>
  protected internal void SetSASLMechanism(string Name, bool Value) {
    int i = FSASLMechanismsList.IndexOfName(Name);
    if (i == -1 && Value) {
      FSASLMechanismsList.Add(Name + "=0");
    }
    if (i >= 0 && ! Value) {
      FSASLMechanismsList.RemoveAt(i);
    }
  }

  /// <summary>
  /// Applies only to enabled names; unknown names are ignored. The entry is removed and re-added,
  /// so it also moves to the end: NTLM with 5 becomes NTLM=5 after all other entries.
  /// </summary>
  protected internal void SetSASLMechanismPriority(string Name, int Value) {
    int i = FSASLMechanismsList.IndexOfName(Name);
    if (i >= 0) {
      FSASLMechanismsList.RemoveAt(i);
      FSASLMechanismsList.Add(Name + "=" + SBStrUtils.__Global.IntToStr(Value));
    }
  }

  /// <summary>
  /// Values under 1024 are ignored without error, keeping the previous size.
  /// </summary>
  protected internal void SetBinaryChunkSize(int Value) {
    if ((FBinaryChunkSize != Value) && Value >= 1024) {
      FBinaryChunkSize = Value;
    }
  }

  /// <summary>
  /// Negative values are ignored. On a live connection the cache is reallocated at once and its
  /// offset reset, so bytes cached but not yet flushed are not sent; otherwise the new size applies
  /// at the next Open.
  /// </summary>
  protected internal void SetSendBufferSize(int Value) {
    if (FSendBufferSize != Value && Value >= 0) {
      FSendBufferSize = Value;
      if (FClient.Active) {
        FSendBufferOffset = 0;
        SBUtils.__Global.SetLength(ref FSendBuffer, FSendBufferSize);
      }
    }
  }

  /// <summary>
  /// Appends each ungrouped address first, then each group's members in group order. A null or
  /// empty address list adds nothing.
  /// </summary>
  protected internal void AddAddresses(TElMailAddressList Addresses, TElStringList List) {
    int i;
    int j;
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0 && Addresses != null) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "AddAddresses", "Addresses Count: " + SBStrUtils.__Global.IntToStr(Addresses.TotalCount));
    }
    if (Addresses == null || Addresses.TotalCount == 0) {
      return;
    }
    if (Addresses.Count != 0) {
      for (i = 0; i <= Addresses.Count - 1; i++) {
        List.Add(Addresses.GetAddress(i).Address);
      }
    }
    if (Addresses.GroupsCount != 0) {
      for (i = 0; i <= Addresses.GroupsCount - 1; i++) {
        var Group = Addresses.GetGroup(i);
        if (Group.AddressesCount != 0) {
          for (j = 0; j <= Group.AddressesCount - 1; j++) {
            List.Add(Group[j].Address);
          }
        }
      }
    }
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0 && List != null) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "AddAddresses", "List:");
      for (i = 0; i <= List.Count - 1; i++) {
        SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "AddAddresses", List[i]);
      }
    }
  }

  /// <summary>
  /// Queues bytes for sending. With CheckDots, each dot (46) that starts a line gets a second dot
  /// in front, as SMTP DATA transparency needs, while the original dot stays in the remaining data.
  /// Example with Offset 0: ab CR LF .c finds the dot at 4, caches ab CR LF, adds one dot, then
  /// caches .c, giving ab CR LF ..c.
  /// </summary>
  protected internal void SendCached(byte[] Buffer, int Offset, int Count, bool CheckDots) {
    int p;
    int i;
    int j;
    byte[] BCopy = null;

    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0) {
      SBUtils.__Global.SetLength(ref BCopy, (Buffer != null ? Buffer.Length : 0));
      SBUtils.__Global.SBMove(Buffer, 0, BCopy, 0, (Buffer != null ? Buffer.Length : 0));
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "SendCached", "Buffer:");
      SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "SendCached", BCopy, 0, (BCopy != null ? BCopy.Length : 0));
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "SendCached", "Offset: " + SBStrUtils.__Global.IntToStr(Offset));
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "SendCached", "Count: " + SBStrUtils.__Global.IntToStr(Count));
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "SendCached", "CheckDots: " + SBUtils.__Global.SBBoolToStr(CheckDots));
    }
    if (!CheckDots) {
      PutToCache(Buffer, Offset, Count);
      return;
    }
    // j counts bytes from Offset not yet cached; Offset moves up to each stuffed dot.
    j = Count;
    i = __Global.ArrayIndexOf(Buffer, 46, Offset, Count);
    while (i >= 0) {
      // A dot starts a line when CR LF comes just before it in this buffer, or when it sits at the
      // front and FSendBufferLastBytes describes what came before.
      if ((i == Offset && FSendBufferLastBytes == 3338) || (i == Offset + 1 && Buffer[Offset] == 10 && FSendBufferLastBytes == 13) || (i > Offset + 1 && Buffer[i - 2] == 13 && Buffer[i - 1] == 10)) {
        p = i - Offset;
        if (p != 0) {
          PutToCache(Buffer, Offset, p);
          Offset = Offset + p;
          j = j - p;
        }
        PutToCache((byte)46);
      }
      // The next search begins just past the dot found.
      i = __Global.ArrayIndexOf(Buffer, 46, i + 1, Count - i - 1);
    }
    if (j != 0) {
      PutToCache(Buffer, Offset, j);
    }
  }

  /// <summary>
  /// Flushes first when the cache is full, so a byte is never written past the end of the buffer.
  /// </summary>
  protected internal void PutToCache(byte B) {
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "PutToCache", "B: " + SBStrUtils.__Global.IntToStr(B));
    }
    if (FSendBufferOffset == ((FSendBuffer != null) ? FSendBuffer.Length : 0)) {
      FlushCache();
    }
    FSendBuffer[FSendBufferOffset] = B;
    FSendBufferOffset++;
  }

  /// <summary>
  /// Sends the filled part of the cache and raises the sent event with exactly those bytes: the
  /// buffer itself when full, otherwise a copy trimmed to FSendBufferOffset. An empty cache does
  /// nothing.
  /// </summary>
  protected internal void FlushCache() {
    byte[] Buf = null;

    if (FSendBufferOffset == 0) {
      return; 
    }
    SendData(FSendBuffer, 0, FSendBufferOffset);
    if (FSendBufferOffset == ((FSendBuffer != null) ? FSendBuffer.Length : 0)) {
      DoSent(FSendBuffer);
    }
    else {
      SBUtils.__Global.SetLength(ref Buf, FSendBufferOffset);
      SBUtils.__Global.SBMove(FSendBuffer, 0, Buf, 0, FSendBufferOffset);
      DoSent(Buf);
      SBUtils.__Global.ReleaseArray(ref Buf);
    }
    FSendBufferOffset = 0;
  }

  /// <summary>
  /// Reads the message header byte by byte, up to and including the blank line that ends it: CR LF
  /// at the very start, or CR LF CR LF anywhere later. For A: b CR LF CR LF body it returns the 8
  /// bytes before body. With no blank line found, Source is rewound to its starting position and an
  /// empty array is returned.
  /// </summary>
  protected internal byte[] GetHeaderFromStream(Stream Source) {
    byte[] Result = SBUtils.__Global.EmptyAnsiString();
    byte[] Old;
    byte[] Chunk;
    int i;
    long Ptr;
    byte[] Buffer = null;
    TElReadCachingStream Stream;
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0 && Source != null) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "Mail", "SBSMTPClient", "TElSMTPClient", "GetHeaderFromStream", "Source:");
      SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "Mail", "SBSMTPClient", "TElSMTPClient", "GetHeaderFromStream", Source);
    }
    i = 0;
    Ptr = Source.Position;
    SBUtils.__Global.SetLength(ref Buffer, 1);
    // Because reads go through this wrapper, Source.Position is later set explicitly to the start
    // point plus the header length rather than left where the wrapper put it.
    Stream = new TElReadCachingStream();
    try {
      Stream.Stream = Source;
      while (Stream.Read(Buffer, 0, 1) == 1) {
        Old = Result;
        Chunk = SBUtils.__Global.AnsiStringOfBytes(Buffer);
        Result = SBStrUtils.__Global.SBConcatAnsiStrings(Result, Chunk);
        SBUtils.__Global.ReleaseArray(ref Old);
        SBUtils.__Global.ReleaseArray(ref Chunk);
        i++;
        if ((i == 2 && Result[0] == 13 && Result[1] == 10) || (i >= 4 && Result[i - 1] == 10 && Result[i - 1 - 1] == 13 && Result[i - 1 - 2] == 10 && Result[i - 1 - 3] == 13)) {
          try {
            Source.Position = Ptr + (Result != null ? Result.Length : 0);
          }
          catch (Exception E) {
            // A stream that refuses repositioning surfaces as an invalid MIME header error, unless
            // DefaultExceptionHandler asks for a rethrow.
            if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) {
              throw;
            }
            throw new EElMIMEError(161795, "Invalid MIME header");
          }
          return Result;
        }
      }
      try {
        Source.Position = Ptr;
        Result = SBUtils.__Global.EmptyAnsiString();
      }
      catch (Exception E) {
        if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) {
          throw;
        }
        throw new EElMIMEError(161795, "Invalid MIME header");
      }
    }
    finally
    {
      try {
        Stream.Dispose();
      }
      finally
      {
        Stream = null;
      }
    }
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "GetHeaderFromStream", "Result: " + SBUtils.__Global.StringOfAnsiString(Result));
    }
    return Result;
  }

  /// <summary>
  /// Turns the DSN bits into a NOTIFY value after the handler may adjust them. 0 gives NEVER; bits
  /// 1, 2 and 4 add SUCCESS, FAILURE and DELAY, and the trailing comma is cut, so 3 gives
  /// SUCCESS,FAILURE. IncludeORCPT is true on every path, so callers always append ORCPT.
  /// </summary>
  protected internal string NotifyOptionsToStr(string RcptTo, short Value, out bool IncludeORCPT) {
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "NotifyOptionsToStr", "RcptTo: " + RcptTo);
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "NotifyOptionsToStr", "Value: " + SBStrUtils.__Global.IntToStr(Value));
    }
    short OptionsCopy;
    string Result = SBStrUtils.__Global.EmptyString;
    IncludeORCPT = true;
    OptionsCopy = Value;
    DoDSNOptions(RcptTo, ref OptionsCopy);
    Value = OptionsCopy;
    if (Value == 0) {
      Result = "NEVER";
      return Result;
    }
    if ((1 & Value) > 0) {
      Result = Result + "SUCCESS" + ",";
    }
    if ((2 & Value) > 0) {
      Result = Result + "FAILURE" + ",";
    }
    if ((4 & Value) > 0) {
      Result = Result + "DELAY" + ",";
    }
    Result = SBStrUtils.__Global.StringRemove(Result, ((Result != null) ? Result.Length : 0) - 1, 1);
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "NotifyOptionsToStr", "IncludeORCPT: " + SBUtils.__Global.SBBoolToStr(IncludeORCPT));
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "NotifyOptionsToStr", "Result: " + Result);
    }
    return Result;
  }

  /// <summary>
  /// Maps 1 to FULL and 2 to HDRS for the RET parameter.
  /// </summary>
  protected internal string RetTypeToStr(short Value) {
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "RetTypeToStr", "Value: " + SBStrUtils.__Global.IntToStr(Value));
    }
    string Result;
    if (Value == 1) {
      Result = "FULL";
    }
    else if (Value == 2) {
      Result = "HDRS";
    }
    else {
      throw new EElSMTPError(169987, "Invalid parameter");
    }
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "RetTypeToStr", "Result: " + Result);
    }
    return Result;
  }

  /// <summary>
  /// Starts from SBRndString(16) and lets OnDSNEnvIDGenerate replace it; it is called once per
  /// message, from the MAIL FROM step.
  /// </summary>
  protected internal string GenerateEnvid(TElStringList RcptTo) {
    string Result;
    int i;
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0 && RcptTo != null) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "GenerateEnvid", "RcptTo:");
      for (i = 0; i <= RcptTo.Count - 1; i++) {
        SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "GenerateEnvid", RcptTo[i]);
      }
    }
    Result = SBRandom.__Global.SBRndString(16);
    DoDSNEnvIDGenerate(RcptTo, ref Result);
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "GenerateEnvid", "Result: " + Result);
    }
    return Result;
  }

  /// <summary>
  /// Clears all capability flags and the size limit, then tries EHLO with Domain or, if that is
  /// empty, the local host name. A 250 reply is parsed for extensions, and 550 or 504 means the
  /// name was refused. Any other code falls back to HELO, after which no extension flag is set and
  /// only 250 is accepted.
  /// </summary>
  protected internal void SendEHLO() {
    int Code;
    string ActualDomain = FDomain;
    if (SBStrUtils.__Global.StringIsEmpty(ActualDomain)) {
      ActualDomain = FSocket.LocalHostName;
    }

    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "SendEHLO", "ActualDomain: " + ActualDomain);
    }
    FExtEHLOSupported = false;
    FExtAuthLoginSupported = false;
    FExtAuthPlainSupported = false;
    FExtBinarySupported = false;
    FExtChunkingSupported = false;
    FExtDSNSupported = false;
    FExtSASLLoginSupported = false;
    FExtSizeSupported = false;
    FExtStartTLSSupported = false;
    FExtStatusCodesSupported = false;
    FMaxMessageSize = 0;
    Code = SendCmd("EHLO " + ActualDomain, __Global.EHLOAccCodes);
    if (Code == 550 || Code == 504) {
      throw new EElSMTPError(169986, Code, "Unaccepted domain name", Code);
    }
    if (Code == 250) {
      FExtEHLOSupported = true;
      ParseEHLO(FLastGotString);
    }
    else {
      Code = SendCmd("HELO " + ActualDomain, __Global.EHLOAccCodes);
      if (Code == 550 || Code == 504) {
        throw new EElSMTPError(169986, Code, "Unaccepted domain name", Code);
      }
      if (Code != 250) {
        throw new EElSSLCmdClientError(169985, Code, "Unaccepted server reply code %d", Code);
      }
    }
  }

  /// <summary>
  /// Defaults: port 25, explicit TLS mode with UseSSL off, Bcc removal on, 64 KiB chunks, a 1 MiB
  /// cache allocated only in Open, RET=HDRS and NOTIFY=NEVER. DIGEST-MD5, CRAM-MD5 and NTLM are
  /// enabled through the indexer at priority 0, so FSASLMechanismsList must be created before those
  /// lines.
  /// </summary>
  public TElSMTPClient() : base() {
    FPort = 25;
    FAllowAuthentication = true;
    FAllowBinaryMode = false;
    FBinaryChunkSize = 65536;
    FForceAuthentication = false;
    FRemoveBCC = true;
    FSSLMode = SBSSLCommon.TSBSSLMode.smExplicit;
    FState = TSBSMTPState.ssPlain;
    FUseSSL = false;
    FPassword = SBStrUtils.__Global.EmptyString;
    FUsername = SBStrUtils.__Global.EmptyString;
    FDomain = SBStrUtils.__Global.EmptyString;
    FExtEHLOSupported = false;
    FExtAuthLoginSupported = false;
    FExtAuthPlainSupported = false;
    FExtBinarySupported = false;
    FExtChunkingSupported = false;
    FExtDSNSupported = false;
    FExtSASLLoginSupported = false;
    FExtSizeSupported = false;
    FExtStartTLSSupported = false;
    FExtStatusCodesSupported = false;
    FMaxMessageSize = 0;
    FSASLMechanismsList = new TElStringList();
    SBUtils.__Global.SetLength(ref FExtSASLMechanisms, 0);
    FSendBufferSize = 1048576;
    FSendBufferOffset = 0;
    SBUtils.__Global.SetLength(ref FSendBuffer, 0);
    this["DIGEST-MD5"] = true;
    this["CRAM-MD5"] = true;
    this["NTLM"] = true;
    FDSNOptions = 0;
    FDSNReturnType = 2;
  }

  public override void Destroy() {
    FSASLMechanismsList.Dispose();
    FSASLMechanismsList = null;
    SBUtils.__Global.ReleaseString(ref FUsername);
    SBUtils.__Global.ReleaseString(ref FPassword);
    SBUtils.__Global.ReleaseString(ref FDomain);
    SBUtils.__Global.ReleaseArray(ref FSendBuffer);
    SBUtils.__Global.ReleaseArray(ref FExtSASLMechanisms);
    base.Destroy();
  }

  /// <summary>
  /// QUIT is sent only when Silent is false. If it fails, the error is swallowed and the close
  /// continues silently, unless DefaultExceptionHandler asks for a rethrow. The cache is emptied so
  /// the next Open reallocates it.
  /// </summary>
  public override void Close(bool Silent = false) {
    try {
      if (!Silent) {
        SendCmd("QUIT", __Global.QUITAccCodes);
      }
    }
    catch (Exception E) {
      if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) {
        throw;
      }
      Silent = true;
    }
    SBUtils.__Global.SetLength(ref FSendBuffer, 0);
    base.Close(Silent);
  }

  /// <summary>
  /// Resets per-connection state, connects, and requires a 220 greeting before EHLO.
  /// </summary>
  public override void Open() {
    int Code;
    SBUtils.__Global.CheckLicenseKey();
    if (SBUtils.__Global.SwSLicenseKeySet() && !SBUtils.__Global.SwSPackageIncluded(19)) {
      throw new SBBaseClasses.EElLicenseError("Your ZalreNo license key doesn't enable the requested functionality. Please check if you have a license for the components that you are trying to use.");
    }
    if (1u - SBUtils.__Global.GetTimeLen() != 0u) {
      __Global.TickCounter();
    }
    FLastGotString = "";
    FState = TSBSMTPState.ssPlain;
    SBUtils.__Global.SetLength(ref FInBuffer, 0);

    FErrorOccured = false;
    FExtEHLOSupported = false;

    // Only implicit mode enables the TLS layer before connecting; explicit mode connects in plain
    // text and upgrades with STARTTLS after EHLO.
    FClient.Enabled = UseSSL && (FSSLMode == SBSSLCommon.TSBSSLMode.smImplicit);
    base.Open();
    if (FClient.Enabled && FClient.Active) {
      FState = TSBSMTPState.ssEncrypted;
    }
    SBUtils.__Global.SetLength(ref FSendBuffer, FSendBufferSize);

    Code = GetReply();
    if (Code != 220) {
      throw new EElSMTPError(165889, Code, "Unaccepted server reply code %d", Code);
    }
    SendEHLO();
    if (FUseSSL && (FSSLMode == SBSSLCommon.TSBSSLMode.smExplicit)) {
      EstablishSSLSession();
    }
  }

  /// <summary>
  /// Upgrades the open connection with STARTTLS. The TLS layer is reopened and DataAvailable is
  /// pumped until the handshake completes, a fatal error arrives through DoError, or SocketTimeout
  /// elapses by tick count. Failures become EElSMTPError; on success EHLO is repeated, so the
  /// capability flags reflect the encrypted session.
  /// </summary>
  public void EstablishSSLSession() {

    uint T;
    try {
      try {
        SendCmd("STARTTLS", __Global.StartTLSAccCodes);
      }
      catch (EElSSLCmdClientError E) {
        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0) {
        	SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "EstablishSSLSession", E);
        }
        // A 500 reply to STARTTLS leaves the session marked plain; the error still propagates and
        // is wrapped by the outer handler.
        if (E.ErrorCode == 500) {
          FState = TSBSMTPState.ssPlain;
        }
        throw;
      }
      FErrorOccured = false;
      FClient.Close(false);
      FClient.Enabled = true;
      FClient.Open();
      T = SBUtils.__Global.GetTickCount();
      while (!FClient.Active && !FErrorOccured) {
        // A timeout is reported as a fatal error, which sets FErrorOccured so the loop ends. With
        // SocketTimeout at 0 or below the wait has no limit.
        if ((SocketTimeout > 0) && (SBUtils.__Global.TickDiff(T, SBUtils.__Global.GetTickCount()) >= SocketTimeout)) {
          DoError(this, 73730, true, false);
        }
        else {
          DataAvailable();
        }
      }
      if (FClient.Active) {
        FState = TSBSMTPState.ssEncrypted;
      }
      else {
        FState = TSBSMTPState.ssPlain;
      }
      if (FErrorOccured) {

        throw new EElSMTPError(75782, FErrorCode, "Server cannot perform SSL negotiation due to error %d", FErrorCode);
      }
    }
    catch (EElSSLCmdClientError E) {
      if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0) {
      	   SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "Mail", "SBSMTPClient", "TElSMTPClient", "EstablishSSLSession", E);
      }
      // An EElSMTPError raised above passes through unchanged; other command errors are wrapped
      // with the same message.
      if (E is EElSMTPError) {
        throw;
      }
      throw new EElSMTPError(75782, E.ErrorCode, "Server cannot perform SSL negotiation due to error %d", E.ErrorCode);
    }
    if (FExtEHLOSupported) {
      SendEHLO();
    }
  }

  /// <summary>
  /// Does nothing when AllowAuthentication is off. Call it after Open so the capability flags are
  /// already set.
  /// </summary>
  public void Login() {
    if (FAllowAuthentication) {
      Authenticate();
    }
  }

  /// <summary>
  /// Sends one message from the stream's current position. When the server offered BINARYMIME and
  /// CHUNKING and AllowBinaryMode is on, SendChunked takes over. Otherwise MAIL FROM (with SIZE
  /// when offered), one RCPT TO per recipient and DATA are followed by the header, the dot-stuffed
  /// body and the end marker, and a 250 reply is required.
  /// </summary>
  public void Send(string MailFrom, TElStringList RcptTo, Stream Message) {
    int i;
    string RecvStr = null;
    long Amount;
    long Total;
    long TotalWSO;
    bool Cancel;
    bool ExcBcc;
    byte[] TempArray = null;
    if (FExtBinarySupported && FExtChunkingSupported && AllowBinaryMode) {
      SendChunked(MailFrom, RcptTo, Message);
      return;
    }
    FSendBufferOffset = 0;
    FSendBufferLastBytes = 0;
    // SIZE and progress count the bytes from the current position to the end, less any removed Bcc
    // lines; stuffed dots are not counted. With 5000 bytes left and a 40-character Bcc line
    // removed, SIZE=4958.
    TotalWSO = SBStreams.__Global.StreamSize(Message) - SBStreams.__Global.StreamPosition(Message);
    // The header is read before MAIL FROM, so the SIZE value already excludes the Bcc lines.
    if (FRemoveBCC) {
      var HeaderLines = new TElStringList();
      try {
        HeaderLines.Text = SBUtils.__Global.StringOfBytes(GetHeaderFromStream(Message));
        for (i = 0; i < HeaderLines.Count; i++) {
          if (SBStrUtils.__Global.StringStartsWith(HeaderLines[i], "BCC:", true)) {
            TotalWSO -= (HeaderLines[i] != null ? HeaderLines[i].Length : 0) + 2;
            HeaderLines.RemoveAt(i);
            while (i < HeaderLines.Count && (HeaderLines[i] != null ? HeaderLines[i].Length : 0) > 0 && (HeaderLines[i][0] == ' ' || HeaderLines[i][0] == '\t')) {
              TotalWSO -= (HeaderLines[i] != null ? HeaderLines[i].Length : 0) + 2;
              HeaderLines.RemoveAt(i);
            }
            break;
          }
        }
        TempArray = SBUtils.__Global.BytesOfString(HeaderLines.Text);
      }
      finally
      {
        try
        {
          HeaderLines.Dispose();
        }
        finally
        {
          HeaderLines = null;
        }
      }
    }
    try {
      var Cmd = new StringBuilder(50);
      Cmd.Append("MAIL FROM: <");
      Cmd.Append(MailFrom);
      Cmd.Append('>');
      if (FExtSizeSupported) {
        Cmd.Append(" SIZE=");
        Cmd.Append(SBStrUtils.__Global.IntToStr(TotalWSO));
      }
      if (FExtDSNSupported) {
        Cmd.Append(" RET=");
        Cmd.Append(RetTypeToStr(FDSNReturnType));
        Cmd.Append(" ENVID=");
        Cmd.Append(GenerateEnvid(RcptTo));
      }
      SendCmd(Cmd.ToString(), __Global.FROMAccCodes);
      for (i = 0; i <= RcptTo.Count - 1; i++) {
        Cmd.Length = 0;
        Cmd.Append("RCPT TO: <");
        Cmd.Append(RcptTo[i]);
        Cmd.Append('>');
        if (FExtDSNSupported) {
          Cmd.Append(" NOTIFY=");
          Cmd.Append(NotifyOptionsToStr(RcptTo[i], FDSNOptions, out ExcBcc));
          if (ExcBcc) {
            Cmd.Append(" ORCPT=rfc822;");
            Cmd.Append(__Global.EncodeXtext(RcptTo[i]));
          }
        }
        SendCmd(Cmd.ToString(), __Global.RCPTAccCodes);
      }
      SendCmd("DATA", __Global.DATAAccCodes);

      Cancel = false;
      Total = 0;
      if (FRemoveBCC) {
        DoProgress(TotalWSO, Total, ref Cancel);
        if (Cancel) {
          Close(true);
          SBUtils.__Global.ReleaseArray(ref TempArray);
          return;
        }
        // The header is cached without dot-stuffing; only the body read below is checked for
        // leading dots.
        SendCached(TempArray, 0, (TempArray != null ? TempArray.Length : 0), false);
        Total += (TempArray != null ? TempArray.Length : 0);
        DoProgress(TotalWSO, Total, ref Cancel);
        if (Cancel) {
          Close(true);
          SBUtils.__Global.ReleaseArray(ref TempArray);
          return;
        }
      }
      DoProgress(TotalWSO, Total, ref Cancel);
      if (Cancel) {
        Close(true);
        SBUtils.__Global.ReleaseArray(ref TempArray);
        return;
      }
      SBUtils.__Global.ReleaseArray(ref TempArray);
      SBUtils.__Global.SetLength(ref TempArray, FBinaryChunkSize);
      while (Message.Position < Message.Length) {
        Amount = Message.Read(TempArray, 0, (TempArray != null ? TempArray.Length : 0));
        SendCached(TempArray, 0, (int)Amount, true);
        Total += Amount;
        DoProgress(TotalWSO, Total, ref Cancel);
        if (Cancel) {
          Close(true);
          SBUtils.__Global.ReleaseArray(ref TempArray);
          return;
        }
      }
      // FSendBufferLastBytes chooses the end marker: five bytes of MessageEnd from the start, or
      // three bytes from offset 2.
      if (FSendBufferLastBytes != 3338) {
        SendCached(__Global.MessageEnd, 0, 5, false);
      }
      else {
        SendCached(__Global.MessageEnd, 2, 3, false);
      }
      FlushCache();
      // Any code other than 250 raises an error, which the handler below turns into RSET followed
      // by a rethrow.
      i = GetReply();
      if (i != 250) {
        throw new EElSSLCmdClientError(169985, i, "Unaccepted server reply code %d", i);
      }
      SBUtils.__Global.ReleaseArray(ref TempArray);
    }
    catch (EElSSLCmdClientError) {
      RecvStr = FLastGotString;
      SendCmd("RSET", __Global.RSETAccCodes);
      FLastGotString = RecvStr;
      throw;
    }
  }

  /// <summary>
  /// Builds the envelope from the message header. The single Sender address, or From when Sender is
  /// absent, becomes MAIL FROM, and every To, Cc and Bcc address becomes a recipient. The stream is
  /// put back where it was before the header was read, so the full message is sent.
  /// </summary>
  public void Send(Stream Message) {
    byte[] Str = null;
    string Sender = null;
    TElStringList RcptTo;

    long pos;
    TElMessageHeader Header;
    pos = SBStreams.__Global.StreamPosition(Message);
    Str = GetHeaderFromStream(Message);
    SBStreams.__Global.SetStreamPosition(Message, pos);
    RcptTo = new TElStringList();
    try {
      Header = new TElMessageHeader();
      try {
        // A Parse result above 1 is treated as failure.
        if (Header.Parse(Str, ref Sender, false) > 1) {
          throw new EElSMTPError(161796, "Failed to parse message header");
        }
        var Originator = Header.GetMailAddressList("Sender", 0) ?? Header.GetMailAddressList("From", 0);
       	if (Originator == null) { throw new EElSMTPError(161793, "No message originator found"); }
        // Exactly one originator is required; zero or several raise different errors.
        if (Originator.TotalCount == 0) {
          throw new EElSMTPError(161793, "No message originator found");
        }
        if (Originator.TotalCount > 1) {
          throw new EElSMTPError(161797, "Multiple message originators found");
        }
        Sender = Originator.GetAddressFromAll(0).Address;
        AddAddresses(Header.GetMailAddressList("To", 0), RcptTo);
        AddAddresses(Header.GetMailAddressList("Cc", 0), RcptTo);
        AddAddresses(Header.GetMailAddressList("Bcc", 0), RcptTo);
        if (RcptTo.Count == 0) {
          throw new EElSMTPError(161793, "No message recipients found");
        }
      }
      finally
      {
        try
        {
          Header.Dispose();
        }
        finally
        {
          Header = null;
        }
      }
      Send(Sender, RcptTo, Message);
    }
    finally
    {
      try
      {
        RcptTo.Dispose();
      }
      finally
      {
        RcptTo = null;
      }
      SBUtils.__Global.ReleaseString(ref Sender);
      SBUtils.__Global.ReleaseString(ref Str);
    }
  }

  /// <summary>
  /// Write-only: true enables a mechanism at priority 0 if it is not yet listed, false removes it.
  /// </summary>
  [System.Runtime.CompilerServices.IndexerName("SASLMechanism")]
  public bool this[string Name] { 
    set {
      SetSASLMechanism(Name, value);
    }
  }

  /// <summary>
  /// SpecialName lets this method act as the setter of an indexed SASLMechanismPriorities property;
  /// it affects only enabled names.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  public void set_SASLMechanismPriorities(string Name, int value) { SetSASLMechanismPriority(Name, value); }

  /// <summary>
  /// The Extension properties report what the last EHLO advertised and are all false after a HELO
  /// fallback.
  /// </summary>
  public bool ExtensionChunkingSupported { 
    get {
      return FExtChunkingSupported;
    }
  }

  public bool ExtensionBinarySupported { 
    get {
      return FExtBinarySupported;
    }
  }

  public bool ExtensionAuthPlainSupported { 
    get {
      return FExtAuthPlainSupported;
    }
  }

  public bool ExtensionAuthLoginSupported { 
    get {
      return FExtAuthLoginSupported;
    }
  }

  public bool ExtensionSASLLoginSupported { 
    get {
      return FExtSASLLoginSupported;
    }
  }

  public bool ExtensionSizeSupported { 
    get {
      return FExtSizeSupported;
    }
  }

  public bool ExtensionDSNSupported { 
    get {
      return FExtDSNSupported;
    }
  }

  public bool ExtensionStatusCodesSupported { 
    get {
      return FExtStatusCodesSupported;
    }
  }

  public bool ExtensionEHLOSupported { 
    get {
      return FExtEHLOSupported;
    }
  }

  /// <summary>
  /// 0 when the server gave no usable SIZE limit.
  /// </summary>
  public int MaxMessageSize { 
    get {
      return FMaxMessageSize;
    }
  }

  public bool AllowAuthentication { 
    set {
      FAllowAuthentication = value;
    }
  }

  public bool AllowBinaryMode { 
    get {
      return FAllowBinaryMode;
    }
    set {
      FAllowBinaryMode = value;
    }
  }

  /// <summary>
  /// Values below 1024 are ignored.
  /// </summary>
  public int BinaryChunkSize { 
    set {
      SetBinaryChunkSize(value);
    }
  }

  /// <summary>
  /// An empty Domain makes EHLO use the local host name.
  /// </summary>
  public string Domain { 
    set {
      FDomain = value;
    }
  }

  /// <summary>
  /// When on, AUTH PLAIN is tried even if not advertised, provided AUTH LOGIN was not offered.
  /// </summary>
  public bool ForceAuthentication { 
    set {
      FForceAuthentication = value;
    }
  }

  public string Password { 
    get {
      return FPassword;
    }
    set {
      FPassword = value;
    }
  }

  /// <summary>
  /// When on, both send paths strip the first Bcc header before sending.
  /// </summary>
  public bool RemoveBCC { 
    set {
      FRemoveBCC = value;
    }
  }

  public int SendBufferSize { 
    set {
      SetSendBufferSize(value);
    }
  }

  /// <summary>
  /// Read in Open; it takes effect only with UseSSL on. smImplicit starts TLS at connect and
  /// smExplicit upgrades with STARTTLS.
  /// </summary>
  public SBSSLCommon.TSBSSLMode SSLMode { 
    set {
      FSSLMode = value;
    }
  }

  public bool UseSSL { 
    get {
      return FUseSSL;
    }
    set {
      FUseSSL = value;
    }
  }

  public string Username { 
    get {
      return FUsername;
    }
    set {
      FUsername = value;
    }
  }

  /// <summary>
  /// Handlers are combined into one multicast delegate that shares the ref Cancel flag, so each
  /// handler sees the value the previous one left.
  /// </summary>
  public event SBTypes.TSBProgressEvent OnProgress {
    add {
      FOnProgress = (SBTypes.TSBProgressEvent)System.Delegate.Combine(FOnProgress, value);
    }
    remove {
      FOnProgress = (SBTypes.TSBProgressEvent)System.Delegate.Remove(FOnProgress, value);
    }
  }
}
}
