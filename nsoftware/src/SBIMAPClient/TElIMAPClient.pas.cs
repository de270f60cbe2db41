/*
 * Implements an IMAP client over a socket that can run TLS: commands go out as text lines and
 * server replies come back through one shared byte buffer. Most commands run through ExecuteQuery,
 * which pauses IDLE, sends a tagged line through SendCommand and calls ReceiveResponse.
 * ReceiveResponse reads lines, splices in {n} literals and hands each line to ParseResponse and
 * ParseSection. Those parsers write into shared targets (the command mailbox state, the current
 * fetch response, the mailbox lists, the append and copy results), which each public operation
 * sets before its command and clears or restores afterwards. The session moves from not
 * authenticated to authenticated to selected through Open, Login and SelectBox, and CheckState
 * guards the commands that need a later state. An optional IDLE mode runs on helper threads and is
 * paused around each command sent through ExecuteQuery or Append.
 */
using System;
using System.IO;

using SBIMAPUtils;
using SBChSConv;
using SBSimpleSSL;
using SBSSLCommon;
using SBTypes;
using SBThreading;
using SBUtils;
using SBSASL;
using SBStrUtils;
using SBStringList;
using SBEncoding;
using SBStreams;
using SBDumper;

namespace SBIMAPClient
{
	/// <summary>
	/// IMAP client component. Response parsing writes into whichever target field the running
	/// command has set: FFetchResponse, FCommandBoxState, FCurrBoxesList or FLiteralStream. Every
	/// command that sets one resets it in a finally block, because otherwise later unsolicited
	/// replies would be written into the caller's object.
	/// </summary>
	[SBTypes.PopulateAsyncMethods(true)]
	public class TElIMAPClient : TElCustomSimpleSSLClient
	{
		
		/// <summary>
		/// Set once any AUTH=&lt;mechanism&gt; capability is seen; Login leaves SASL out entirely
		/// while this is false.
		/// </summary>
		protected internal bool FSASLSupported;
		
		/// <summary>
		/// True when the server lists SASL-IR, which lets LoginSASL put the first client response
		/// on the AUTHENTICATE line instead of waiting for a continuation.
		/// </summary>
		protected internal bool FSASL_IR;
		
		/// <summary>
		/// Mechanism names taken from AUTH= capabilities, in the order the server listed them;
		/// UpdateSASLPriorities ranks them by that position.
		/// </summary>
		protected internal TElStringList FSASLMechanisms;
		
		/// <summary>
		/// Entries of the form Name=Priority, kept in ascending priority order by
		/// SetSASLMechanismPriority; a priority of 0 or less means LoginSASL does not try that
		/// mechanism.
		/// </summary>
		protected internal TElStringList FSASLPriorities;
		
		/// <summary>
		/// Login weights: the method with the larger value is tried first, ties go to SASL, and 0
		/// disables a method. The defaults are 1 for LOGIN and 2 for SASL, so SASL goes first.
		/// </summary>
		protected internal int FPlainLogin;
		protected internal int FSASLLogin;
		/// <summary>
		/// While true, ReceiveResponse returns NO, BAD, BYE and continuation replies as tokens
		/// instead of throwing, so a failed login attempt can fall back to the other method.
		/// </summary>
		protected internal bool FAuthInProgress;
		
		/// <summary>
		/// Set from the LOGINDISABLED capability and exposed through the LoginDisabled property.
		/// </summary>
		protected internal bool FLoginDisabled;
		
		protected internal string FUsername;
		
		protected internal string FPassword;
		
		/// <summary>
		/// Together with FSSLMode this decides whether Login issues STARTTLS, which happens only
		/// when this is true and the mode is explicit.
		/// </summary>
		protected internal bool FUseSSL;
		
		protected internal TSBSSLMode FSSLMode;
		
		/// <summary>
		/// Protocol state. CheckState rejects a current state that sorts below the required one,
		/// and ParseSection, Login, InternalBoxState, CloseBox and Close move it.
		/// </summary>
		protected internal TSBIMAPState FState;
		
		/// <summary>
		/// Receive buffer; the unread bytes are FBuffer[FBufferFirst .. FBufferLast). Its length is
		/// MaxLineLength + 1, which caps the longest reply line and any literal that is read
		/// without FLiteralStream.
		/// </summary>
		protected internal byte[] FBuffer;
		
		/// <summary>
		/// Index of the first unread byte. It is reset to 0 together with FBufferLast whenever the
		/// buffer drains, so the next read starts at the front.
		/// </summary>
		protected internal int FBufferFirst;
		
		protected internal int FBufferLast;
		
		protected internal TElIMAPTimeoutThread FTimeoutThread;
		
		/// <summary>
		/// Held for a whole ReceiveResponse call so that only one thread parses socket replies at a
		/// time.
		/// </summary>
		protected internal TElCriticalSection FReceiveLock;
		
		/// <summary>
		/// When set (by FetchMessage), ProcessLiteral copies literal bytes into this stream instead
		/// of inlining them into the response line.
		/// </summary>
		protected internal Stream FLiteralStream;
		
		/// <summary>
		/// Incremented before each tagged command. Open and Close reset it to 1, so the first tag
		/// after connecting is 0002.
		/// </summary>
		protected internal int FTagCounter;
		
		/// <summary>
		/// Tag of the last tagged command. ParseResponse treats a status reply as final only when
		/// it carries this tag, or when it is untagged while this is still empty.
		/// </summary>
		protected internal string FLastTag;
		
		/// <summary>
		/// Shared tokenizer over the current reply line. It is left positioned after parsing, which
		/// is how LoginSASL reads the challenge that follows a '+' continuation.
		/// </summary>
		protected internal TElIMAPParser FParser;
		
		protected internal TSBIMAPToken FLastToken;
		
		/// <summary>
		/// Text after OK, NO, BAD or BYE in the last such reply; the error messages quote it.
		/// </summary>
		protected internal string FServerResponse;
		
		protected internal TSBIMAPAutoCAPAMode FAutoCAPA;
		
		protected internal TElStringList FCapabilities;
		
		/// <summary>
		/// Convert mailbox names between UTF-16 and the modified UTF-7 used on the wire.
		/// </summary>
		protected internal TPlConverter FFromUTF7;
		protected internal TPlConverter FToUTF7;
		
		/// <summary>
		/// FMailBoxesList collects every LIST or LSUB reply. FCurrBoxesList is the caller's list
		/// during List and null afterwards; at construction it points at FMailBoxesList.
		/// </summary>
		protected internal TElIMAPMailBoxesList FMailBoxesList;
		protected internal TElIMAPMailBoxesList FCurrBoxesList;
		
		protected internal string FMailBox;
		
		/// <summary>
		/// FMailBoxState describes the selected mailbox. FCommandBoxState is where parsed mailbox
		/// data goes: it points at a separate object during STATUS and back at FMailBoxState
		/// afterwards.
		/// </summary>
		protected internal TElIMAPMailBoxState FMailBoxState;
		protected internal TElIMAPMailBoxState FCommandBoxState;
		
		/// <summary>
		/// Target for FETCH, SEARCH and EXPUNGE lines while a fetch, search, store or expunge runs.
		/// It is null otherwise, and then ParseFetch falls back to FIdleUpdate.
		/// </summary>
		protected internal TElIMAPFetchResponse FFetchResponse;
		
		/// <summary>
		/// Filled by the APPENDUID and COPYUID response codes, then copied into the caller's result
		/// objects.
		/// </summary>
		protected internal TElIMAPAppendResult FAppendResult;
		protected internal TElIMAPCopyResult FCopyResult;
		
		/// <summary>
		/// IDLE bookkeeping. FIdleSupported comes from the capabilities, FIdleActive marks a
		/// running IDLE, FIdleLock serializes start and stop, and FIdleUpdate is the update object
		/// ReceiveResponse is currently filling, if any.
		/// </summary>
		protected internal bool FIdleSupported;
		protected internal bool FIdleActive;
		protected internal bool FIdleAuto;
		protected internal int FIdleTimeout;
		protected internal TElIMAPIdleThread FIdleThread;
		protected internal TElCriticalSection FIdleLock;
		protected internal TElIMAPIdleUpdate FIdleUpdate;

		//events //

		protected internal TSBIMAPLogEvent FOnLog;

		protected internal TSBIMAPTextLineEvent FOnCapability;

		protected internal TSBProgressEvent FOnProgress;

		protected internal TSBIMAPIdleEvent FOnIdle;

		
		/// <summary>
		/// Virtual hook; this version asks for logging only when an OnLog handler is attached.
		/// </summary>
		protected internal virtual bool LogNeeded()
		{
			bool result =  FOnLog != null;
			return result;
		}
		
		/// <summary>
		/// Writes to the global dumper when it is enabled, then raises OnLog. For commands that
		/// carry secrets, SendCommand passes a masked copy as Info.
		/// </summary>
		protected internal virtual void DoLog(TSBIMAPLogDirection Direction, string Info)
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "DoLog", "Direction: " + SBStrUtils.__Global.IntToStr((int)Direction));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "DoLog", "Info: " + Info);
			}
			if (LogNeeded())
				FOnLog(this, Direction, Info);
		}
		
		/// <summary>
		/// Raises OnProgress. A handler sets Cancel to true to stop a transfer, and the stream
		/// methods then close the connection silently.
		/// </summary>
		protected internal void DoProgress(long Total, long Current, ref bool Cancel)
		{
			if (FOnProgress != null)
				FOnProgress(this, Total, Current, ref Cancel);
		}

		
		/// <summary>
		/// Resizes the receive buffer to NewValue + 1 bytes while keeping unread data. For example,
		/// 10000 gives a 10001-byte buffer, and any value below 999 is rejected. Unread bytes are
		/// moved to the front of the new array, and the call fails when they would not fit. The
		/// checks only run when the size actually changes.
		/// </summary>
		protected internal void SetMaxLineLength(int NewValue)
		{
			int OldValue;
			byte[] TmpBuffer = null;
			OldValue = FBuffer != null ? FBuffer.Length : 0;
			NewValue++;
			if (OldValue != NewValue)
			{
				if (NewValue < 1000)
				{
					throw new EElIMAPError(92168, "Line length cannot be lesst then 1000 octets");
				}
				// Nothing is unread, so a plain resize is enough and both indexes restart at 0.
				if (FBufferFirst == FBufferLast)
				{
					SBUtils.__Global.SetLength( ref FBuffer, NewValue );
					FBufferFirst = 0;
					FBufferLast = 0;
				}
				else
				{
					if (FBufferLast - FBufferFirst > NewValue)
					{
						throw new EElIMAPError(92169, "Buffer of the specified size cannot hold the already received data");
					}
					// Only the unread span is copied to index 0. Both indexes then shift by the
					// same amount, so they still delimit the same bytes.
					SBUtils.__Global.SetLength( ref TmpBuffer, NewValue );
					SBUtils.__Global.SBMove( FBuffer, FBufferFirst, TmpBuffer, 0, FBufferLast - FBufferFirst );
					FBuffer = TmpBuffer;
					TmpBuffer = null;
					FBufferLast = FBufferLast - FBufferFirst;
					FBufferFirst = 0;
				}
			}
		}
		
		/// <summary>
		/// Only allowed while disconnected. When the old mode's usual port is still set, the port
		/// follows the switch: leaving implicit TLS on 993 moves to 143, and leaving explicit TLS
		/// on 143 moves to 993. FClient.Enabled is true only in implicit mode; explicit mode starts
		/// TLS later through EstablishSSLSession.
		/// </summary>
		protected internal void SetSSLMode(TSBSSLMode Value)
		{
			if (Active)
			{
				throw new EElIMAPError(92162, "Cannot perform this operation on open connection");
			}
			if (FSSLMode != Value)
			{
				if (FSSLMode == TSBSSLMode.smImplicit && Port == 993)
				{
					Port = 143;
				}
				else if (FSSLMode == TSBSSLMode.smExplicit && Port == 143)
				{
					Port = 993;
				}
				FSSLMode = Value;
				FClient.Enabled = FSSLMode == TSBSSLMode.smImplicit;
			}
		}
		
		/// <summary>
		/// Throws through RaiseInvalidStateError when the current state sorts below the required
		/// one. It does not check that the connection is open; SendCommand does that.
		/// </summary>
		protected internal void CheckState(TSBIMAPState State)
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "CheckState", "State: " + SBStrUtils.__Global.IntToStr((int)State));
			}
			if (FState < State)
				__Global.RaiseInvalidStateError(FState);
		}
		
		/// <summary>
		/// Encodes a mailbox name to modified UTF-7 and returns the resulting ANSI bytes as a
		/// string.
		/// </summary>
		protected internal string ToUTF7(string Value)
		{
			byte[] lAnsi ;
			string result;
			FToUTF7.ConvertFromUnicode(Value, out lAnsi, 32);
			result = SBUtils.__Global.StringOfAnsiString(lAnsi);
			return result;
		}
		
		/// <summary>
		/// Writes one command line terminated by CRLF. A tagged command gets the next counter value
		/// padded to four digits, so counter 1 becomes tag 0002. That tag is stored so
		/// ParseResponse can match the completion reply. LogCommand is what gets logged, which lets
		/// callers hide passwords and SASL data.
		/// </summary>
		protected internal void SendCommand(string Command, string LogCommand, bool Tagged)
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "SendCommand", "LogCommand: " + LogCommand);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "SendCommand", "Tagged: " + SBUtils.__Global.SBBoolToStr(Tagged));
			}
			if (!Active)
			{
				throw new EElIMAPError(92161, "Cannot perform this operation on closed connection");
			}
			if (Tagged)
			{
				FTagCounter = FTagCounter + 1;
				FLastTag = SBStrUtils.__Global.IntToStrPadLeft(FTagCounter, 4, (char)('0'));
				SendText(FLastTag + " " + Command + "\r\n");
				DoLog(TSBIMAPLogDirection.imapSent, FLastTag + " " + LogCommand);
			}
			else
			{
				SendText(Command + "\r\n");
				DoLog(TSBIMAPLogDirection.imapSent, LogCommand);
			}
		}
		
		/// <summary>
		/// Sends Size bytes from Stream in chunks of at most 64 KiB, reporting progress before the
		/// loop, after every chunk and at the end. A Size of 0 or less sends nothing. If a progress
		/// handler cancels, the loop stops and the connection is closed without LOGOUT, since the
		/// server would still be waiting for the rest of the announced literal.
		/// </summary>
		protected internal void SendStream(Stream Stream, int Size)
		{
			byte[] lBuffer = null;
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				if (Stream != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "Mail", "SBIMAPClient", "TElIMAPClient", "SendStream", "Stream:");
					SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "Mail", "SBIMAPClient", "TElIMAPClient", "SendStream", Stream);
				}
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "SendStream", "Size: " + SBStrUtils.__Global.IntToStr(Size));
			}
			if (Size > 0)
			{
				int ReadSize = 0;
				bool Cancel = false;
				DoProgress(Size, 0, ref Cancel);
				int BufferSize = 65536;
				// The buffer is no larger than the data, so sending 300 bytes allocates 300 bytes
				// rather than 65536.
				if (BufferSize > Size)
				{
					BufferSize = Size;
				}
				SBUtils.__Global.SetLength( ref lBuffer, BufferSize );
				try
				{
					while (ReadSize < Size && !Cancel)
					{
						BufferSize = Stream.Read(lBuffer, 0, lBuffer != null ? lBuffer.Length : 0);
						SendData(lBuffer, 0, BufferSize);
						ReadSize = ReadSize + BufferSize;
						DoProgress(Size, ReadSize, ref Cancel);
					}
				}
				finally
				{
					SBUtils.__Global.ReleaseArray( ref lBuffer );
				}
				DoProgress(Size, Size, ref Cancel);
				if (Cancel)
				{
					Close(true);
				}
			}
		}

		/// <summary>
		/// Blocks until the buffer holds a complete unit at FBufferFirst and returns its length
		/// without consuming it. With BufferSize 0 the unit is a line including its CRLF; otherwise
		/// it is exactly BufferSize bytes. Each pass either returns, compacts the buffer, or reads
		/// more from the socket into the free tail.
		/// </summary>
		protected internal int ReceiveBinary(int BufferSize)
		{
			int result = default(int);
			int Len ;
			// Get enough data
			while (true)
			{
				// Line mode computes the length as the CR position minus FBufferFirst plus 2. So a
				// CR found at 9 with FBufferFirst 5 yields 6 bytes: the line and its CRLF.
				if (BufferSize == 0)
				{
					if (FBufferLast - FBufferFirst >= 2)
					{
						Len = __Global.CRLFPos(FBuffer, FBufferFirst, FBufferLast - FBufferFirst);
						if (Len >= 0)
						{
							result = Len - FBufferFirst + 2;
							return result;
						}
					}
				}
				else if (FBufferLast - FBufferFirst >= BufferSize)
				{
					result = BufferSize;
					return result;
				}

				// The buffer is full and already starts at index 0, so compaction cannot make
				// room. The line, or a fixed-size literal, is longer than the buffer.
				if (FBufferLast >= (FBuffer != null ? FBuffer.Length : 0) && FBufferFirst == 0)
				{
					throw new EElIMAPError(92170, "Server response contains too long line");
				}
				
				// With fewer than 10 free bytes at the tail, the unread bytes are shifted to index
				// 0 so the space already consumed can be reused.
				if (((FBuffer != null ? FBuffer.Length : 0) - FBufferLast) < 10 && FBufferFirst > 0)
				{
					SBUtils.__Global.SBMove( FBuffer, FBufferFirst, FBuffer, 0, FBufferLast - FBufferFirst );
					FBufferLast = FBufferLast - FBufferFirst;
					FBufferFirst = 0;
				}

				// Read whatever the socket delivers into the free tail, then loop to check again
				// for a complete unit.
				Len = (FBuffer != null ? FBuffer.Length : 0) - FBufferLast;
				Len = ReceiveData(FBuffer, FBufferLast, Len, false);
				FBufferLast = FBufferLast + Len;
			}
		}

		/// <summary>
		/// Reads exactly BufferSize bytes, as used for inline literals. The bytes are returned as a
		/// string, logged and consumed.
		/// </summary>
		protected internal string ReceiveBuffer(int BufferSize)
		{
			string result;
			int Len ;
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ReceiveBuffer", "BufferSize: " + SBStrUtils.__Global.IntToStr(BufferSize));
			}
			Len = ReceiveBinary(BufferSize);
			result = SBUtils.__Global.StringOfBytes(FBuffer, FBufferFirst, Len);
			DoLog(TSBIMAPLogDirection.imapReceived, result);
			FBufferFirst = FBufferFirst + Len;
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ReceiveBuffer", "Result: " + result);
			}
			return result;
		}
		
		/// <summary>
		/// Copies Size bytes of a literal into Stream. It first drains bytes already buffered, then
		/// reads from the socket into the buffer, never asking for more than is still owed, so that
		/// bytes after the literal stay buffered for ReceiveLine. Progress goes through DoProgress,
		/// and a cancel closes the connection silently.
		/// </summary>
		protected internal void ReceiveStream(Stream Stream, int Size)
		{
			int DataSize;
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				if (Stream != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "Mail", "SBIMAPClient", "TElIMAPClient", "ReceiveStream", "Stream:");
					SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "Mail", "SBIMAPClient", "TElIMAPClient", "ReceiveStream", Stream);
				}
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ReceiveStream", "Size: " + SBStrUtils.__Global.IntToStr(Size));
			}
			if (Size > 0)
			{
				int AOldSize;
				bool Cancel = false;
				AOldSize = Size;
				DoProgress(AOldSize, 0, ref Cancel);
				while (Size > 0 && !Cancel)
				{
					DataSize = FBufferLast - FBufferFirst;
					if (DataSize > 0)
					{
						if (DataSize > Size)
						{
							DataSize = Size;
						}
						SBStreams.__Global.StreamWrite(Stream, FBuffer, FBufferFirst, DataSize);
						FBufferFirst = FBufferFirst + DataSize;
						// Once the buffer is drained both indexes reset, so the next socket read
						// can use the whole buffer instead of just the tail.
						if (FBufferFirst >= FBufferLast)
						{
							FBufferLast = 0;
							FBufferFirst = 0;
						}
						Size = Size - DataSize;
					}
					if (Size <= 0)
					{
						break;
					}
					// The cap keeps the reply text after the literal out of this copy; with 40
					// bytes still owed, at most 40 bytes are read.
					DataSize = (FBuffer != null ? FBuffer.Length : 0) - FBufferLast;
					if (DataSize > Size)
					{
						DataSize = Size;
					}
					DataSize = ReceiveData(FBuffer, FBufferLast, DataSize, false);
					FBufferLast = FBufferLast + DataSize;
					DoProgress(AOldSize, AOldSize - Size, ref Cancel);
				}
				DoProgress(AOldSize, AOldSize, ref Cancel);
				if (Cancel)
				{
					Close(true);
				}
			}
		}
		
		/// <summary>
		/// Returns the next line without its CRLF and consumes it. The indexes reset when nothing
		/// is left, so the buffer is reused from the front.
		/// </summary>
		protected internal string ReceiveLine()
		{
			string result;
			int Len ;
			Len = ReceiveBinary(0);
			result = SBUtils.__Global.StringOfBytes(FBuffer, FBufferFirst, Len - 2);
			DoLog(TSBIMAPLogDirection.imapReceived, result);
			FBufferFirst = FBufferFirst + Len;
			if (FBufferFirst == FBufferLast)
			{
				FBufferFirst = 0;
				FBufferLast = 0;
			}
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ReceiveLine", "Result: " + result);
			}
			return result;
		}
		
		/// <summary>
		/// Convenience overloads; the four-argument form does the work.
		/// </summary>
		protected internal TSBIMAPToken ReceiveResponse()
		{
			TSBIMAPToken result = ReceiveResponse(null, false);
			return result;
		}
		
		protected internal TSBIMAPToken ReceiveResponse(bool ReturnContinue)
		{
			TSBIMAPToken result = ReceiveResponse(null, ReturnContinue);
			return result;
		}
		
		protected internal TSBIMAPToken ReceiveResponse(TElIMAPIdleUpdate Update)
		{
			TSBIMAPToken result = ReceiveResponse(Update, false);
			return result;
		}
		
		/// <summary>
		/// Reads reply lines until one ends the wait, and returns its token. A tagged OK always
		/// ends it. NO, BAD and BYE end it as tokens during login and otherwise throw. A
		/// continuation ends it during login or when ReturnContinue is set. With Update set,
		/// continuations and FETCH, EXISTS and EXPUNGE lines also end it. Every other line is
		/// parsed for its side effects and skipped.
		/// </summary>
		protected internal TSBIMAPToken ReceiveResponse(TElIMAPIdleUpdate Update, bool ReturnContinue)
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				if (Update != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ReceiveResponse", "Update: NOT NULL");
				}
				else
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ReceiveResponse", "Update: NULL");
				}
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ReceiveResponse", "ReturnContinue: " + SBUtils.__Global.SBBoolToStr(ReturnContinue));
			}
			TElIMAPLiteralContext Literal;
			string Line;
			TSBIMAPToken result = TSBIMAPToken.imapUnknownToken;
			// FIdleUpdate is published under the lock so ParseFetch can route untagged FETCH and
			// EXPUNGE data into it. It is cleared before the lock is released.
			FReceiveLock.Acquire();
			FIdleUpdate = Update;
			try
			{
				while (true)
				{
					Line = ReceiveLine();
					// Every reply line is expected to have a space-separated prefix such as a tag,
					// '*' or '+'. An empty line, or one without that separator, cannot be
					// classified and is rejected.
					if (SBStrUtils.__Global.StringIsEmpty(Line) || SBStrUtils.__Global.StringIndexOf(Line, ' ') <= 0)
					{
						throw new EElIMAPError(92167, "Invalid format of server reply: %s", Line);
					}
					//check for literal
					Literal = null;
					// A line ending in '}' may announce a literal. Line itself is not updated
					// while literals keep coming, so the loop keeps running. Each pass lets
					// ProcessLiteral splice a literal into Literal.Line and then appends the next
					// physical line, until a pass finds no literal and the spliced text becomes
					// Line.
					while (Line[Line.Length - 1] == '}')
					{
						if (Literal == null)
						{
							Literal = new TElIMAPLiteralContext(Line);
						}
						ProcessLiteral(Literal);
						if (Literal.IsLiteral)
						{
							// For a line ending in {5}, five bytes are read, the {5} token is
							// replaced by those bytes as a quoted string, and the following line
							// is appended to continue the same reply.
							Literal.Line = Literal.Line + ReceiveLine();
						}
						else
						{
							Line = Literal.Line;
							object tempVarLiteral = Literal;
							SBUtils.__Global.FreeAndNil( ref tempVarLiteral );
							Literal = (TElIMAPLiteralContext)tempVarLiteral;
							break;
						}
					}
					//end of check for literal
					FParser.Source = Line;
					FLastToken = ParseResponse();
					if (FLastToken == TSBIMAPToken.imapOkFinalToken)
					{
						result = FLastToken;
						break;
					}
					else if (FAuthInProgress && (FLastToken == TSBIMAPToken.imapContinueToken || FLastToken == TSBIMAPToken.imapNoFinalToken || FLastToken == TSBIMAPToken.imapBadFinalToken || FLastToken == TSBIMAPToken.imapByeToken))
					{
						result = FLastToken;
						break;
					}
					else if (Update != null && (FLastToken == TSBIMAPToken.imapContinueToken || FLastToken == TSBIMAPToken.imapFetchToken || FLastToken == TSBIMAPToken.imapExistsToken || FLastToken == TSBIMAPToken.imapExpungeToken))
					{
						result = FLastToken;
						break;
					}
					else if (ReturnContinue && FLastToken == TSBIMAPToken.imapContinueToken)
					{
						result = FLastToken;
						break;
					}
					else if (FLastToken == TSBIMAPToken.imapNoFinalToken)
					{
						// A tagged NO outside login means the command failed; the server's text is
						// in FServerResponse.
						throw new EElIMAPError(92166, "Server has reported operational error: %s", FServerResponse);
					}
					else if (FLastToken == TSBIMAPToken.imapByeToken || FLastToken == TSBIMAPToken.imapBadFinalToken)
					{
						// BYE ends the wait with an exception whether it is tagged or not, and so
						// does a tagged BAD.
						throw new EElIMAPError(92167, "Server has reported the error: %s", FServerResponse);
					}
				}
			}
			finally
			{
				FIdleUpdate = null;
				FReceiveLock.Release();
			}
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ReceiveLine", "ReceiveResponse: " + SBStrUtils.__Global.IntToStr((int)result));
			}
			return result;
		}
		
		/// <summary>
		/// Checks whether the last token of Literal.Line is a {n} literal marker and, if so, reads
		/// n bytes. Without FLiteralStream, the bytes replace the marker as a quoted string, so the
		/// joined line parses like one with an inline string. With FLiteralStream, they are copied
		/// into that stream and the marker stays in the line. IsLiteral tells the caller whether
		/// another line must follow.
		/// </summary>
		protected internal void ProcessLiteral(TElIMAPLiteralContext Literal)
		{
			//the literal is every sequence surrounds with symbols {<number>}
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				if (Literal != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ProcessLiteral", "Literal Line: " + Literal.Line);
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ProcessLiteral", "Literal IsLiteral: " + SBUtils.__Global.SBBoolToStr(Literal.IsLiteral));
				}
				else
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ProcessLiteral", "Literal: NULL");
				}
			}
			string Value;
			TElIMAPParser Parser;
			bool tmpLiteral ;
			int P;
			int DataSize;

			// Parse the Response String! Look for any number followed by Literal.
			Value = Literal.Line;
			Literal.IsLiteral = false;

			Parser = new TElIMAPParser( Value );
			try
			{
				string Token = SBStrUtils.__Global.EmptyString;
				P = 0;
				// Walk to the last token, remembering where it starts so it can be cut out.
				while (Parser.HasMoreTokens())
				{
					P = Parser.CurrentPosition;
					Token = Parser.NextToken();
				}
				if (!SBStrUtils.__Global.StringIsEmpty(Token))
				{
					// A size of 0 or less means the token is not a literal marker, which leaves
					// IsLiteral false.
					DataSize = SBIMAPUtils.__Global.IsLiteralToken(Token);
					if (DataSize > 0)
					{
						Literal.IsLiteral = true;
						tmpLiteral = FLiteralStream == null;

						if (tmpLiteral)
						{
							string tmpBuf = ReceiveBuffer(DataSize);
							Value = SBStrUtils.__Global.StringRemove( Value, P, Token != null ? Token.Length : 0 );
							Value = Value + SBIMAPUtils.__Global.QuoteString( tmpBuf, '\"');
						}
						else
						{
							ReceiveStream(FLiteralStream, DataSize);
						}
					}
				}
				Literal.Line = Value;
			}
			finally
			{
				object tempVarParser = Parser;
				SBUtils.__Global.FreeAndNil( ref tempVarParser );
				Parser = (TElIMAPParser)tempVarParser;
			}
		}
		
		/// <summary>
		/// Classifies one reply line by its first token: '*' for untagged data, '+' for a
		/// continuation, a number for a tagged completion. Untagged '&lt;n&gt; KEYWORD' lines
		/// update message counts or fetch results; other lines go to ParseSection. Status tokens
		/// are upgraded to their Final variants only when the line completes the current command.
		/// </summary>
		protected internal TSBIMAPToken ParseResponse()
		{
			TSBIMAPToken result = TSBIMAPToken.imapUnknownToken;
			string Token ;
			int Number;
			bool tagged = false;
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseResponse", "FParser Source: " + FParser.Source);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseResponse", "FParser CurrentPosition: " + SBStrUtils.__Global.IntToStr(FParser.CurrentPosition));
			}
			Token = FParser.NextToken();
			Number = SBStrUtils.__Global.StrToIntDef(Token, -1);
			if (SBStrUtils.__Global.StringEquals(Token, "*"))
			{
				Token = FParser.NextToken();
				Number = SBStrUtils.__Global.StrToIntDef(Token, -1);
				// '* 172 EXISTS' sets TotalMessages to 172 on FCommandBoxState. '* 12 FETCH (...)'
				// and '* 7 EXPUNGE' go to ParseFetch with the message number.
				if (Number != -1)
				{
					Token = FParser.NextToken();
					if (SBStrUtils.__Global.StringEquals(Token, "RECENT", true))
					{
						result = TSBIMAPToken.imapRecentToken;
						FCommandBoxState.RecentMessages = Number;
					}
					else if (SBStrUtils.__Global.StringEquals(Token, "EXISTS", true))
					{
						result = TSBIMAPToken.imapExistsToken;
						FCommandBoxState.TotalMessages = Number;
					}
					else if (SBStrUtils.__Global.StringEquals(Token, "FETCH", true))
					{
						result = TSBIMAPToken.imapFetchToken;
						ParseFetch(Number, FParser, result);
					}
					else if (SBStrUtils.__Global.StringEquals(Token, "EXPUNGE", true))
					{
						result = TSBIMAPToken.imapExpungeToken;
						ParseFetch(Number, FParser, result);
					}
				}
				else
				{
					result = ParseSection(FParser);
					// An untagged status counts as final only while no tagged command has been
					// sent, that is, while FLastTag is empty.
					tagged = SBStrUtils.__Global.StringIsEmpty(FLastTag);
				}
			}
			else if (SBStrUtils.__Global.StringEquals(Token, "+"))
			{
				result = TSBIMAPToken.imapContinueToken;
			}
			else if (Number != -1)
			{
				// Tags are numeric, so '0002 OK done' parsed to 2 above. The tag string is
				// compared with FLastTag below, and the status word after it goes to ParseSection.
				FParser.NextToken();
				result = ParseSection(FParser);
				tagged = SBStrUtils.__Global.StringEquals(Token, FLastTag);
			}
			// Only the reply to this client's latest tag ends a command. An OK with an older tag
			// stays a plain OK, and ReceiveResponse keeps reading.
			if (tagged)
			{
				if (result == TSBIMAPToken.imapOkToken)
				{
					result = TSBIMAPToken.imapOkFinalToken;
				}
				else if (result == TSBIMAPToken.imapNoToken)
				{
					result = TSBIMAPToken.imapNoFinalToken;
				}
				else if (result == TSBIMAPToken.imapBadToken)
				{
					result = TSBIMAPToken.imapBadFinalToken;
				}
			}
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseResponse", "Result: " + SBStrUtils.__Global.IntToStr((int)result));
			}
			return result;
		}
		
		/// <summary>
		/// Maps the current token of Parser to a token kind and applies its data. Mailbox items
		/// update FCommandBoxState; CAPABILITY, LIST, LSUB, STATUS, SEARCH, APPENDUID and COPYUID
		/// are parsed by helpers; PREAUTH marks the session authenticated. It also runs on the text
		/// of a bracketed response code, so '[UIDVALIDITY 42]' inside an OK sets UIDValidity to 42.
		/// </summary>
		protected internal TSBIMAPToken ParseSection( TElIMAPParser Parser )
		{
			TSBIMAPToken result = TSBIMAPToken.imapUnknownToken;
			TElIMAPParser Tmp;
			string Token ;
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseSection", "Parser Source: " + Parser.Source);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseSection", "Parser CurrentPosition: " + SBStrUtils.__Global.IntToStr(Parser.CurrentPosition));
			}
			Token = Parser.CurrentToken;
			if (SBStrUtils.__Global.StringEquals(Token, "OK", true))
			{
				result = TSBIMAPToken.imapOkToken;
			}
			else if (SBStrUtils.__Global.StringEquals(Token, "NO", true))
			{
				result = TSBIMAPToken.imapNoToken;
			}
			else if (SBStrUtils.__Global.StringEquals(Token, "BAD", true))
			{
				result = TSBIMAPToken.imapBadToken;
			}
			else if (SBStrUtils.__Global.StringEquals(Token, "BYE", true))
			{
				result = TSBIMAPToken.imapByeToken;
			}
			else if (SBStrUtils.__Global.StringEquals(Token, "PREAUTH", true))
			{
				result = TSBIMAPToken.imapPreAuthToken;
				FState = TSBIMAPState.imapAuthenticated;
			}
			else if (SBStrUtils.__Global.StringEquals(Token, "CAPABILITY", true))
			{
				result = TSBIMAPToken.imapCapabilityToken;
				ParseCapabilities(Parser);
			}
			else if (SBStrUtils.__Global.StringEquals(Token, "LIST", true))
			{
				result = TSBIMAPToken.imapListToken;
				ParseListItem(Parser);
			}
			else if (SBStrUtils.__Global.StringEquals(Token, "LSUB", true))
			{
				result = TSBIMAPToken.imapLSubToken;
				ParseListItem(Parser);
			}
			else if (SBStrUtils.__Global.StringEquals(Token, "FLAGS", true))
			{
				result = TSBIMAPToken.imapFlagsToken;
				FCommandBoxState.Flags = ParseFlags(Parser, true);
			}
			else if (SBStrUtils.__Global.StringEquals(Token, "PERMANENTFLAGS", true))
			{
				result = TSBIMAPToken.imapPermanentFlagsToken;
				FCommandBoxState.PermanentFlags = ParseFlags(Parser, true);
			}
			else if (SBStrUtils.__Global.StringEquals(Token, "UIDNEXT", true))
			{
				result = TSBIMAPToken.imapUidNextToken;
				FCommandBoxState.NextUID = ParseNumber(Parser, 0);
			}
			else if (SBStrUtils.__Global.StringEquals(Token, "UIDNOTSTICKY", true))
			{
				result = TSBIMAPToken.imapUidNotSticky;
				FCommandBoxState.UIDNotSticky = true;
			}
			else if (SBStrUtils.__Global.StringEquals(Token, "UIDVALIDITY", true))
			{
				result = TSBIMAPToken.imapUidValidToken;
				FCommandBoxState.UIDValidity = ParseNumber(Parser, 0);
			}
			else if (SBStrUtils.__Global.StringEquals(Token, "UNSEEN", true))
			{
				result = TSBIMAPToken.imapUnseenToken;
				FCommandBoxState.UnseenMessages = ParseNumber(Parser, 0);
			}
			else if (SBStrUtils.__Global.StringEquals(Token, "READ-WRITE", true))
			{
				result = TSBIMAPToken.imapReadWriteToken;
				FCommandBoxState.ReadWrite = true;
			}
			else if (SBStrUtils.__Global.StringEquals(Token, "READ-ONLY", true))
			{
				result = TSBIMAPToken.imapReadOnlyToken;
				FCommandBoxState.ReadWrite = false;
			}
			else if (SBStrUtils.__Global.StringEquals(Token, "STATUS", true))
			{
				result = TSBIMAPToken.imapStatusToken;
				ParseStatus(Parser);
			}
			else if (SBStrUtils.__Global.StringEquals(Token, "SEARCH", true))
			{
				result = TSBIMAPToken.imapSearchToken;
				ParseSearch(Parser);
			}
			else if (SBStrUtils.__Global.StringEquals(Token, "TRYCREATE", true))
			{
				result = TSBIMAPToken.imapTrycreateToken;
			}
			else if (SBStrUtils.__Global.StringEquals(Token, "APPENDUID", true))
			{
				result = TSBIMAPToken.imapAppendUidToken;
				ParseAppendUID(Parser);
			}
			else if (SBStrUtils.__Global.StringEquals(Token, "COPYUID", true))
			{
				result = TSBIMAPToken.imapCopyUidToken;
				ParseCopyUID(Parser);
			}
			else if (SBStrUtils.__Global.StringEquals(Token, "ALERT", true))
			{
				result = TSBIMAPToken.imapAlertToken;
			}
			// For a status reply, a leading bracketed code is parsed recursively first, and the
			// remaining text is then stored in FServerResponse for error messages.
			if (result == TSBIMAPToken.imapOkToken || result == TSBIMAPToken.imapNoToken || result == TSBIMAPToken.imapBadToken || result == TSBIMAPToken.imapByeToken)
			{
				Token = Parser.NextToken();
				if (Parser.IsSection)
				{
					Tmp = new TElIMAPParser( Token );
					try
					{
						Tmp.NextToken();
						// A CAPABILITY code inside the status, as in 'OK [CAPABILITY IMAP4rev1
						// IDLE] ready', refreshes the capability list through the recursive call.
						if (ParseSection(Tmp) == TSBIMAPToken.imapCapabilityToken)
						{
							Token = Parser.GetRemainderString();
						}
					}
					finally
					{
						object tempVarTmp = Tmp;
						SBUtils.__Global.FreeAndNil( ref tempVarTmp );
						Tmp = (TElIMAPParser)tempVarTmp;
						SBUtils.__Global.ReleaseString( ref Token );
					}
				}
				SBUtils.__Global.ReleaseString( ref FServerResponse );
				if (SBStrUtils.__Global.StringIsEmpty(Token))
				{
					FServerResponse = Parser.GetRemainderString();
				}
				else
				{
					FServerResponse = Token + " " + Parser.GetRemainderString();
				}
			}
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseSection", "Result: " + SBStrUtils.__Global.IntToStr((int)result));
			}
			return result;
		}
		
		/// <summary>
		/// Sends CAPABILITY; the untagged reply is applied by ParseCapabilities while
		/// ReceiveResponse runs.
		/// </summary>
		protected internal void InternalGetCapabilities()
		{
			ExecuteQuery("CAPABILITY");
		}
		
		/// <summary>
		/// Empties the capability and mechanism lists before a new CAPABILITY reply is applied.
		/// </summary>
		protected internal void ClearCapabilities()
		{
			FCapabilities.Clear();
			FSASLMechanisms.Clear();
		}
		
		/// <summary>
		/// Records one capability and raises OnCapability for it. 'AUTH=PLAIN' also adds 'PLAIN' to
		/// FSASLMechanisms (the prefix match ignores case) and marks SASL as supported.
		/// </summary>
		protected internal void DoCapability(string Info)
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "DoCapability", "Info: " + Info);
			}
			if (FOnCapability != null)
				FOnCapability(this, Info);
			FCapabilities.Add(Info);
			if (SBStrUtils.__Global.StringStartsWith( Info, "AUTH=", true ))
			{
				FSASLMechanisms.Add(SBStrUtils.__Global.StringSubstring(Info, 5));
				FSASLSupported = true;
			}
		}
		
		/// <summary>
		/// True gives the mechanism priority 1; false gives priority 0, which LoginSASL skips.
		/// </summary>
		protected internal void SetSASLMechanism( string Name, bool Value )
		{
			if (Value)
			{
				SetSASLMechanismPriority(Name, 1);
			}
			else
			{
				SetSASLMechanismPriority(Name, 0);
			}
		}
		
		/// <summary>
		/// Removes any existing entry for Name, then inserts Name=Value before the first entry with
		/// a larger priority, which keeps the list ascending. Example: adding C=2 to A=1, B=3 gives
		/// A=1, C=2, B=3. An entry whose priority equals existing ones goes after them.
		/// </summary>
		protected internal void SetSASLMechanismPriority( string Name, int Value )
		{
			int I;
			int S;
			I = FSASLPriorities.IndexOfName(Name);
			if (I >= 0)
				FSASLPriorities.Remove( (object)FSASLPriorities[I] );
			I = 0;
			while (I < FSASLPriorities.Count)
			{
				S = SBStrUtils.__Global.StrToIntDef(FSASLPriorities.Value(I), 0);
				if (S > Value)
				{
					break;
				}
				I = I + 1;
			}
			FSASLPriorities.Insert(I, Name + "=" + SBStrUtils.__Global.IntToStr(Value));
		}
		
		/// <summary>
		/// Gives each advertised mechanism without a priority one based on its position. With
		/// PLAIN, LOGIN, XOAUTH2 advertised, PLAIN gets 3, LOGIN 2 and XOAUTH2 1, so earlier ones
		/// are tried first. Priorities already present, including those set by the caller, are left
		/// alone.
		/// </summary>
		protected internal void UpdateSASLPriorities()
		{
			int I;
			if (FSASLSupported)
			{
				int stop = FSASLMechanisms.Count - 1;
				I = 0;
				if (stop  >=  I) 
				{
					do 
					{
						if (FSASLPriorities.IndexOfName(FSASLMechanisms[I]) < 0)
						{
							SetSASLMechanismPriority(FSASLMechanisms[I], FSASLMechanisms.Count - I);
						}
						I++;
					} while (I != stop + 1);
				}
			}
		}
		
		/// <summary>
		/// Reads the next token as an integer and returns DefValue when it is not a number.
		/// </summary>
		protected internal int ParseNumber( TElIMAPParser Parser, int DefValue )
		{
			int result = default(int);
			string Token ;
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseNumber", "Parser Source: " + Parser.Source);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseNumber", "Parser CurrentPosition: " + SBStrUtils.__Global.IntToStr(Parser.CurrentPosition));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseNumber", "DefValue: " + SBStrUtils.__Global.IntToStr(DefValue));
			}
			Token = Parser.NextToken();
			result = SBStrUtils.__Global.StrToIntDef(Token, DefValue);
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseNumber", "Result: " + SBStrUtils.__Global.IntToStr(result));
			}
			return result;
		}
		
		/// <summary>
		/// Rebuilds the capability set from the remaining tokens of a CAPABILITY line and derives
		/// the IDLE, LOGINDISABLED and SASL-IR flags. FCapabilities is sorted and case-insensitive,
		/// so 'idle' also matches. SASL priorities are then extended for newly advertised
		/// mechanisms.
		/// </summary>
		protected internal void ParseCapabilities( TElIMAPParser Parser )
		{
			string Token;
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseCapabilities", "Parser Source: " + Parser.Source);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseCapabilities", "Parser CurrentPosition: " + SBStrUtils.__Global.IntToStr(Parser.CurrentPosition));
			}
			ClearCapabilities();
			while (Parser.HasMoreTokens())
			{
				Token = Parser.NextToken();
				DoCapability(Token);
			}
			FIdleSupported = FCapabilities.IndexOf("IDLE") >= 0;
			FLoginDisabled = FCapabilities.IndexOf("LOGINDISABLED") >= 0;
			FSASL_IR = FCapabilities.IndexOf("SASL-IR") >= 0;
			UpdateSASLPriorities();
		}
		
		/// <summary>
		/// Parses a LIST or LSUB line: a parenthesized attribute list, the hierarchy delimiter and
		/// the mailbox name. Attributes become bits: NoSelect 1, NoInferiors 2, Marked 4, UnMarked
		/// 8, HasChildren 16, HasNoChildren 32. So '(\HasNoChildren \Marked)' gives 36, and unknown
		/// attributes are ignored. The delimiter and name are decoded from modified UTF-7.
		/// </summary>
		protected internal void ParseListItem( TElIMAPParser Parser )
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseListItem", "Parser Source: " + Parser.Source);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseListItem", "Parser CurrentPosition: " + SBStrUtils.__Global.IntToStr(Parser.CurrentPosition));
			}
			string Token;
			TElIMAPParser Flags;
			string delimiter;
			string mailbox;
			short fflags = 0;
			Token = Parser.NextToken();
			if (!SBStrUtils.__Global.StringIsEmpty(Token) && Parser.IsParenthesized)
			{
				Flags = new TElIMAPParser( Token );
				try
				{
					while (Flags.HasMoreTokens())
					{
						Token = Flags.NextToken();
						if (SBStrUtils.__Global.StringEquals(Token, "\\NoSelect", true))
						{
							fflags |= (short)(1);
						}
						else if (SBStrUtils.__Global.StringEquals(Token, "\\NoInferiors", true))
						{
							fflags |= (short)(2);
						}
						else if (SBStrUtils.__Global.StringEquals(Token, "\\Marked", true))
						{
							fflags |= (short)(4);
						}
						else if (SBStrUtils.__Global.StringEquals(Token, "\\UnMarked", true))
						{
							fflags |= (short)(8);
						}
						else if (SBStrUtils.__Global.StringEquals(Token, "\\HasChildren", true))
						{
							fflags |= (short)(16);
						}
						else if (SBStrUtils.__Global.StringEquals(Token, "\\HasNoChildren", true))
						{
							fflags |= (short)(32);
						}
					}
				}
				finally
				{
					object tempVarFlags = Flags;
					SBUtils.__Global.FreeAndNil( ref tempVarFlags );
					Flags = (TElIMAPParser)tempVarFlags;
				}
			}
			Token = Parser.NextToken();
			FFromUTF7.ConvertToUnicode(SBUtils.__Global.AnsiStringOfString(Token), out delimiter, 0);
			Token = Parser.NextToken();
			FFromUTF7.ConvertToUnicode(SBUtils.__Global.AnsiStringOfString(Token), out mailbox, 0);
			// During List the entry goes to the caller's list. FMailBoxesList also receives it
			// unless it is that same list, so FMailBoxesList ends up holding every listed mailbox.
			if (FCurrBoxesList != null)
			{
				FCurrBoxesList.Add(new TElIMAPMailBoxInfo(fflags, delimiter, mailbox));
			}
			if ((object)FCurrBoxesList != (object)FMailBoxesList)
			{
				//for compatibility with versions prior to 1.9
				FMailBoxesList.Add(new TElIMAPMailBoxInfo(fflags, delimiter, mailbox));
			}
		}
		
		/// <summary>
		/// Reads the next token as a flag list and converts it with StringToMessageFlags. Returns 0
		/// when the token is empty, or, with Parenthesized false, when it is not parenthesized.
		/// </summary>
		protected internal short ParseFlags( TElIMAPParser Parser, bool Parenthesized )
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseFlags", "Parser Source: " + Parser.Source);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseFlags", "Parser CurrentPosition: " + SBStrUtils.__Global.IntToStr(Parser.CurrentPosition));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseFlags", "Parser IsParenthesized: " + SBUtils.__Global.SBBoolToStr(Parser.IsParenthesized));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseFlags", "Parenthesized: " + SBUtils.__Global.SBBoolToStr(Parenthesized));
			}
			string Token;
			short result = 0;
			Token = Parser.NextToken();
			if (!SBStrUtils.__Global.StringIsEmpty(Token) && (Parenthesized || Parser.IsParenthesized))
			{
				result = StringToMessageFlags(Token);
			}
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseFlags", "Result: " + MessageFlagsToString(result));
			}
			return result;
		}
		
		/// <summary>
		/// Parses '* STATUS &lt;mailbox&gt; (&lt;item&gt; &lt;n&gt; ...)'. The mailbox name is
		/// skipped, and each known item writes its number into FCommandBoxState, which
		/// InternalBoxState points at a fresh object during STATUS. For example, '(MESSAGES 231
		/// UIDNEXT 44)' sets TotalMessages to 231 and NextUID to 44. A missing name or a
		/// non-parenthesized list leaves the state untouched.
		/// </summary>
		protected internal void ParseStatus( TElIMAPParser Parser )
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseStatus", "Parser Source: " + Parser.Source);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseStatus", "Parser CurrentPosition: " + SBStrUtils.__Global.IntToStr(Parser.CurrentPosition));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseStatus", "Parser IsParenthesized: " + SBUtils.__Global.SBBoolToStr(Parser.IsParenthesized));
			}
			string Token;
			TElIMAPParser Tmp;
			Token = Parser.NextToken();
			if (SBStrUtils.__Global.StringIsEmpty(Token))
			{
				return;
			}
			Token = Parser.NextToken();
			if (SBStrUtils.__Global.StringIsEmpty(Token) || !Parser.IsParenthesized)
			{
				return;
			}
			Tmp = new TElIMAPParser( Token );
			try
			{
				while (Tmp.HasMoreTokens())
				{
					Token = Tmp.NextToken();
					if (SBStrUtils.__Global.StringEquals(Token, "MESSAGES", true))
					{
						FCommandBoxState.TotalMessages = ParseNumber(Tmp, 0);
					}
					else if (SBStrUtils.__Global.StringEquals(Token, "UNSEEN", true))
					{
						FCommandBoxState.UnseenMessages = ParseNumber(Tmp, 0);
					}
					else if (SBStrUtils.__Global.StringEquals(Token, "RECENT", true))
					{
						FCommandBoxState.RecentMessages = ParseNumber(Tmp, 0);
					}
					else if (SBStrUtils.__Global.StringEquals(Token, "UIDNEXT", true))
					{
						FCommandBoxState.NextUID = ParseNumber(Tmp, 0);
					}
					else if (SBStrUtils.__Global.StringEquals(Token, "UIDVALIDITY", true))
					{
						FCommandBoxState.UIDValidity = ParseNumber(Tmp, 0);
					}
				}
			}
			finally
			{
				object tempVarTmp = Tmp;
				SBUtils.__Global.FreeAndNil( ref tempVarTmp );
				Tmp = (TElIMAPParser)tempVarTmp;
			}
		}
		
		/// <summary>
		/// Turns '* &lt;n&gt; FETCH (...)' or '* &lt;n&gt; EXPUNGE' into a response line for
		/// message n. The target is FFetchResponse when a command set one, otherwise the changed or
		/// expunged list of the idle update being collected; with neither, the line is dropped.
		/// Items inside the parentheses come as name/value pairs: FLAGS keeps its raw value, others
		/// are unquoted, and a repeated name keeps its first value.
		/// </summary>
		protected internal void ParseFetch(int Number, TElIMAPParser Parser, TSBIMAPToken Token)
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseFetch", "Number: " + SBStrUtils.__Global.IntToStr(Number));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseFetch", "Parser Source: " + Parser.Source);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseFetch", "Parser CurrentPosition: " + SBStrUtils.__Global.IntToStr(Parser.CurrentPosition));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseFetch", "Parser IsParenthesized: " + SBUtils.__Global.SBBoolToStr(Parser.IsParenthesized));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseFetch", "Token: " + SBStrUtils.__Global.IntToStr((int)Token));
			}
			TElIMAPFetchResponse FetchResponse = FFetchResponse;
			if (FetchResponse == null && FIdleUpdate != null)
			{
				if (Token == TSBIMAPToken.imapFetchToken)
				{
					FetchResponse = FIdleUpdate.ChangedMessages;
				}
				else if (Token == TSBIMAPToken.imapExpungeToken)
				{
					FetchResponse = FIdleUpdate.ExpungedMessages;
				}
			}
			if (FetchResponse != null)
			{
				TElIMAPFetchResponseLine Line ;
				Line = new TElIMAPFetchResponseLine( Number );
				string Value;
				string Item;
				Value = Parser.NextToken();
				if (!SBStrUtils.__Global.StringIsEmpty(Value) && Parser.IsParenthesized)
				{
					TElIMAPParser SubParser = new TElIMAPParser( Value );
					try
					{
						while (SubParser.HasMoreTokens())
						{
							Value = SubParser.NextToken();
							if (SBStrUtils.__Global.StringEquals(Value, "FLAGS", true))
							{
								Item = SubParser.NextToken();
							}
							else
							{
								Item = SBIMAPUtils.__Global.UnQuoteString(SubParser.NextToken(), true);
							}
							if (Line.GetByName(Value) == null)
							{
								Line.Add(new TElIMAPFetchResponseItem(Value, Item));
							}
						}
					}
					finally
					{
						object tempVarSubParser = SubParser;
						SBUtils.__Global.FreeAndNil( ref tempVarSubParser );
						SubParser = (TElIMAPParser)tempVarSubParser;
					}
				}
				FetchResponse.Add(Line);
			}
		}
		
		/// <summary>
		/// Adds one response line per numeric token of '* SEARCH ...', so '2 84 882' gives three
		/// lines. This happens only when a search has set FFetchResponse.
		/// </summary>
		protected internal void ParseSearch( TElIMAPParser Parser )
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseSearch", "Parser Source: " + Parser.Source);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseSearch", "Parser CurrentPosition: " + SBStrUtils.__Global.IntToStr(Parser.CurrentPosition));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseSearch", "Parser IsParenthesized: " + SBUtils.__Global.SBBoolToStr(Parser.IsParenthesized));
			}
			string Token;
			int Number;
			while (Parser.HasMoreTokens())
			{
				Token = Parser.NextToken();
				Number = SBStrUtils.__Global.StrToIntDef(Token, -1);
				if (Number != -1 && FFetchResponse != null)
				{
					FFetchResponse.Add(new TElIMAPFetchResponseLine(Number));
				}
			}
		}
		
		/// <summary>
		/// Parses an IMAP sequence set such as '1:3,7' into IDs, stopping at the end or at the
		/// first space. State 0 means inside a number, 1 a comma, 2 a colon, 3 the end. Trace: '1'
		/// then ':' stores Last = 1; '3' then ',' adds 1, 2, 3; '7' then the end adds 7. Values
		/// that are not positive numbers, such as '*', are skipped. The target is cleared and
		/// marked as holding UIDs.
		/// </summary>
		protected internal void ParseMessageSet(string Value, TElIMAPFetchResponse FetchResponse)
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseMessageSet", "Value: " + Value);
			}
			int I;
			int N;
			int State;
			int Last;
			int Num;
			int Start;
			FetchResponse.Clear();
			FetchResponse.FUID = true;
			State = 0;
			Last = 0;
			N = 0;
			Start = N;
			while (State != 3)
			{
				if (N >= (Value != null ? Value.Length : 0) + 0 || Value[N] == ' ')
				{
					State = 3;
				}
				else if (Value[N] == ':')
				{
					State = 2;
				}
				else if (Value[N] == ',')
				{
					State = 1;
				}
				else
				{
					State = 0;
				}
				if (State != 0)
				{
					Num = SBStrUtils.__Global.StrToIntDef(SBStrUtils.__Global.StringSubstring(Value, Start, N - Start), -1);
					if (Num > 0)
					{
						if (State == 2)
						{
							Last = Num;
						}
						else if (Last > 0)
						{
							for (I = Last; I <= Num; I++)
							{
								FetchResponse.AddID(I);
							}
							Last = 0;
						}
						else
						{
							FetchResponse.AddID(Num);
						}
					}
					Start = N + 1;
				}
				N++;
			}
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseMessageSet", "FetchResponse Count: " + SBStrUtils.__Global.IntToStr(FetchResponse.Count));
			}
		}
		
		/// <summary>
		/// Handles the APPENDUID code: a UID validity, which is applied only when positive, then
		/// the UID set of the appended messages.
		/// </summary>
		protected internal void ParseAppendUID( TElIMAPParser Parser )
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseAppendUID", "Parser Source: " + Parser.Source);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseAppendUID", "Parser CurrentPosition: " + SBStrUtils.__Global.IntToStr(Parser.CurrentPosition));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseAppendUID", "Parser IsParenthesized: " + SBUtils.__Global.SBBoolToStr(Parser.IsParenthesized));
			}
			FAppendResult.Clear();
			string Value = Parser.NextToken();
			int Number = SBStrUtils.__Global.StrToIntDef( Value, -1 );
			if (Number > 0)
			{
				FAppendResult.UIDValidity = Number;
			}
			Value = Parser.NextToken();
			ParseMessageSet(Value, FAppendResult.UIDs);
		}
		
		/// <summary>
		/// Handles COPYUID: the UID validity, then the source UID set and the matching destination
		/// UID set, as in '[COPYUID 38505 304,319 3956:3957]'.
		/// </summary>
		protected internal void ParseCopyUID( TElIMAPParser Parser )
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseCopyUID", "Parser Source: " + Parser.Source);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseCopyUID", "Parser CurrentPosition: " + SBStrUtils.__Global.IntToStr(Parser.CurrentPosition));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ParseCopyUID", "Parser IsParenthesized: " + SBUtils.__Global.SBBoolToStr(Parser.IsParenthesized));
			}
			FCopyResult.Clear();
			string Value = Parser.NextToken();
			int Number = SBStrUtils.__Global.StrToIntDef( Value, -1 );
			if (Number > 0)
			{
				FCopyResult.UIDValidity = Number;
			}
			Value = Parser.NextToken();
			ParseMessageSet(Value, FCopyResult.SourceUIDs);
			Value = Parser.NextToken();
			ParseMessageSet(Value, FCopyResult.DestinationUIDs);
		}
		
		/// <summary>
		/// Runs one tagged command and waits for its completion. IDLE is stopped first so the
		/// command is not sent while IDLE runs, and started again after the reply. LogCommand is
		/// logged in place of Command.
		/// </summary>
		protected internal TSBIMAPToken ExecuteQueryLog(string Command, string LogCommand)
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ExecuteQueryLog", "LogCommand: " + LogCommand);
			}
			TSBIMAPToken result ;
			TryIdle(false, true, true);
			SendCommand(Command, LogCommand, true);
			result = ReceiveResponse();
			TryIdle(true, true, true);
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ExecuteQueryLog", "Result: " + SBStrUtils.__Global.IntToStr((int)result));
			}
			return result;
		}
		
		protected internal TSBIMAPToken ExecuteQuery(string Command)
		{
			TSBIMAPToken result = ExecuteQueryLog(Command, Command);
			return result;
		}
		
		/// <summary>
		/// Sends a continuation line without a tag, such as SASL data, always logged as asterisks.
		/// It then waits for the next reply without touching IDLE.
		/// </summary>
		protected internal TSBIMAPToken ExecuteQueryUntagged(string Command)
		{
			TSBIMAPToken result;
			SendCommand(Command, "********", false);
			result = ReceiveResponse();
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "ExecuteQueryUntagged", "Result: " + SBStrUtils.__Global.IntToStr((int)result));
			}
			return result;
		}
		
		/// <summary>
		/// Upgrades a plain connection. STARTTLS must succeed before StartTLS runs the handshake,
		/// and the capabilities are then fetched again over the encrypted channel.
		/// </summary>
		protected internal void EstablishSSLSession()
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "EstablishSSLSession", "Establishing SSL Session");
			}
			CheckState(TSBIMAPState.imapNotAuthenticated);
			ExecuteQuery("STARTTLS");
			StartTLS();
			InternalGetCapabilities();
		}
		
		/// <summary>
		/// Authenticates with the LOGIN command and logs the password as asterisks. FAuthInProgress
		/// makes a NO or BAD come back as a token, so the failure is raised here only when
		/// ReportError is true; otherwise Login can try another method. Success moves the state to
		/// authenticated.
		/// </summary>
		protected internal void LoginPlain( bool ReportError )
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "LoginPlain", "ReportError: " + SBUtils.__Global.SBBoolToStr(ReportError));
			}
			TSBIMAPToken Op ;
			FAuthInProgress = true;
			try
			{
				Op = ExecuteQueryLog("LOGIN " + SBIMAPUtils.__Global.QuoteStringIfNeed(FUsername) + " " + SBIMAPUtils.__Global.QuoteStringIfNeed(FPassword), "LOGIN " + SBIMAPUtils.__Global.QuoteStringIfNeed(FUsername) + " " + "********");
			}
			finally
			{
				FAuthInProgress = false;
			}
			if (Op != TSBIMAPToken.imapOkFinalToken)
			{
				if (ReportError)
				{
					throw new EElIMAPError(92174, "Authorization failed. " + "%sServer says: %s", "", FServerResponse);
				}
			}
			else
			{
				FState = TSBIMAPState.imapAuthenticated;
			}
		}
		
		/// <summary>
		/// Authenticates with SASL. Mechanisms with a positive priority are collected highest
		/// first, CreateSASLClient builds a client from them, and the exchange is driven by
		/// AUTHENTICATE plus base64 continuation lines. Success needs both a completed SASL client
		/// and a tagged OK, and failures throw only when ReportError is true.
		/// </summary>
		protected internal void LoginSASL( bool ReportError )
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "LoginSASL", "ReportError: " + SBUtils.__Global.SBBoolToStr(ReportError));
			}
			string[] SupportedM = null ;
			TSBIMAPToken Op;
			string Tmp;
			string LogTmp;
			string EM;
			bool Moved;
			bool FailedM;
			TElSASLClient SASL;
			int I, CM, MI;
			byte[] Challenge = null;
			byte[] LocalChallenge = null;
			FailedM = false;
			EM = SBStrUtils.__Global.EmptyString;
			SBUtils.__Global.SetLength( ref SupportedM, 0 );
			FAuthInProgress = true;
			try
			{
				// Construct the list and order of mechanisms which we are going to use
				I = FSASLPriorities.Count - 1;
				// FSASLPriorities is ascending, so scanning from the end yields the highest
				// priority first, and the first non-positive value ends the scan. For example,
				// A=0, LOGIN=2, PLAIN=3 gives PLAIN, LOGIN.
				while (I >= 0)
				{
					MI = SBStrUtils.__Global.StrToIntDef(FSASLPriorities.Value(I), 0);
					if (MI > 0)
					{
						CM = SupportedM != null ? SupportedM.Length : 0;
						SBUtils.__Global.SetLength( ref SupportedM, CM + 1 );
						SupportedM[CM] = FSASLPriorities.Name(I);
					}
					else
					{
						break;
					}
					I--;
				}
				// Try mechanisms in turn until one succeds
				if ((SupportedM != null ? SupportedM.Length : 0) > 0)
				{
					SASL = SBSASL.__Global.CreateSASLClient(SupportedM);
					if (SASL != null)
					{
						try
						{
							SASL["UserName"] = Username;
							SASL["Password"] = Password;
							SASL["AuthID"] = Username;
							SASL["AccessToken"] = Password;
							// Initial SASL
							SBUtils.__Global.SetLength( ref Challenge, 0 );
							SBUtils.__Global.SetLength( ref LocalChallenge, 0 );
							// An empty first challenge asks the mechanism for its initial
							// response; Moved records whether it produced one.
							SASL.ProcessChallenge(Challenge, out LocalChallenge);
							Moved = (LocalChallenge != null ? LocalChallenge.Length : 0) > 0;
							Tmp = "AUTHENTICATE " + SASL.MechanismName;
							LogTmp = Tmp;
							// With SASL-IR, the initial response goes on the AUTHENTICATE line,
							// logged masked, and needs no continuation. Otherwise it is sent
							// untagged after the server's '+'.
							if (Moved && FSASL_IR)
							{
								Tmp = Tmp + " " + SBEncoding.__Global.Base64EncodeArray( LocalChallenge, false );
								LogTmp = LogTmp + " ********";
								Moved = false;
							}
							if (Moved)
							{
								Op = ExecuteQueryLog(Tmp, LogTmp);
								if (Op == TSBIMAPToken.imapContinueToken)
								{
									Op = ExecuteQueryUntagged(SBEncoding.__Global.Base64EncodeArray(LocalChallenge, false));
								}
							}
							else
							{
								Op = ExecuteQueryLog(Tmp, LogTmp);
							}
							SBUtils.__Global.ReleaseArray( ref LocalChallenge );
							// SASL Challenge loop
							while (Op == TSBIMAPToken.imapContinueToken)
							{
								// Each '+ <base64>' continuation is decoded from FParser, answered
								// by the mechanism and sent untagged, until a reply that is not a
								// continuation arrives.
								Challenge = SBEncoding.__Global.Base64DecodeArray(FParser.NextToken());
								try
								{
									SASL.ProcessChallenge(Challenge, out LocalChallenge);
									Op = ExecuteQueryUntagged(SBEncoding.__Global.Base64EncodeArray(LocalChallenge, false));
								}
								catch (Exception E)
								{
									if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
									{
										SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "LoginSASL", E);
									}
									// If the mechanism cannot answer, its message is kept for the
									// error text and an empty line is sent in reply. Op stays a
									// continuation, so the attempt counts as failed.
									EM = E.Message;
									ExecuteQueryUntagged(SBStrUtils.__Global.EmptyString);
									break;
								}
							}
							if (SASL.Complete && Op == TSBIMAPToken.imapOkFinalToken)
							{
								FState = TSBIMAPState.imapAuthenticated;
							}
							else if (ReportError)
							{
								if (!SBStrUtils.__Global.StringIsEmpty(EM))
								{
									EM = string.Format( SBUtils.__Global.UnifyFormatString("Protocol %s error: %s. "), SASL.MechanismName, EM );
								}
								throw new EElIMAPError(92174, "Authorization failed. " + "%sServer says: %s", EM, FServerResponse);
							}
						}
						finally
						{
							object tempVarSASL = SASL;
							SBUtils.__Global.FreeAndNil( ref tempVarSASL );
							SASL = (TElSASLClient)tempVarSASL;
						}
					}
					else
					{
						FailedM = true;
					}
				}
				else
				{
					FailedM = true;
				}
				// No usable mechanism list or no client could be created. This is raised only when
				// ReportError says no other method remains.
				if (FailedM && ReportError)
				{
					throw new EElIMAPError(92173, "No SASL mechanisms supported by both the client and the server");
				}
			}
			finally
			{
				FAuthInProgress = false;
			}
		}
		
		/// <summary>
		/// Runs LIST or LSUB with the names encoded to modified UTF-7 and quoted when needed. The
		/// caller's list is cleared and made the current target so ParseListItem fills it. The
		/// target is reset to null afterwards, even on failure.
		/// </summary>
		protected internal void InternalList( string Command, string RefName, string MailBox, TElIMAPMailBoxesList List )
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "InternalList", "Command: " + Command);
			}
			FCurrBoxesList = List;
			try
			{
				FCurrBoxesList.Clear();
				string tempMailBox ;
				string tempRefName = ToUTF7(RefName);
				try
				{
					tempMailBox = ToUTF7(MailBox);
					if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
					{
						SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "InternalList", "RefName: " + tempRefName);
						SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "InternalList", "MailBox: " + tempMailBox);
					}
					try
					{
						ExecuteQuery(Command + " " + SBIMAPUtils.__Global.QuoteStringIfNeed(tempRefName) + " " + SBIMAPUtils.__Global.QuoteStringIfNeed(tempMailBox));
					}
					finally
					{
						SBUtils.__Global.ReleaseString( ref tempMailBox );
					}
				}
				finally
				{
					SBUtils.__Global.ReleaseString( ref tempRefName );
				}
			}
			finally
			{
				FCurrBoxesList = null;
			}
		}
		
		/// <summary>
		/// Runs SELECT, EXAMINE or STATUS. With ChangeSelected, the replies update the shared
		/// FMailBoxState, and success moves the state to selected. Otherwise a fresh state object
		/// collects the replies and is returned, leaving the selected mailbox's data unchanged.
		/// FCommandBoxState is always pointed back at FMailBoxState, so later unsolicited replies
		/// update the selected mailbox.
		/// </summary>
		protected internal TElIMAPMailBoxState InternalBoxState( string Command, bool ChangeSelected, string MailBox, string Arguments )
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "InternalBoxState", "Command: " + Command);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "InternalBoxState", "ChangeSelected: " + SBUtils.__Global.SBBoolToStr(ChangeSelected));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "InternalBoxState", "MailBox: " + ToUTF7(MailBox));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "InternalBoxState", "Arguments: " + Arguments);
			}
			string tempCommand ;
			TElIMAPMailBoxState Result;
			if (ChangeSelected)
			{
				Result = FMailBoxState;
			}
			else
			{
				Result = new TElIMAPMailBoxState();
			}
			try
			{
				FCommandBoxState = Result;
				string tempMailBox ;
				tempMailBox = ToUTF7(MailBox);
				tempCommand = Command + " " + SBIMAPUtils.__Global.QuoteStringIfNeed(tempMailBox);
				SBUtils.__Global.ReleaseString( ref tempMailBox );
				if (!SBStrUtils.__Global.StringIsEmpty(Arguments))
				{
					tempCommand = tempCommand + " " + Arguments;
				}
				ExecuteQuery(tempCommand);
				SBUtils.__Global.ReleaseString( ref tempCommand );
			}
			finally
			{
				FCommandBoxState = FMailBoxState;
			}
			if (ChangeSelected)
			{
				FState = TSBIMAPState.imapSelected;
			}
			return Result;
		}
		
		/// <summary>
		/// Arguments is appended directly after the quoted name, so a non-empty value must start
		/// with a space, as in RenameBox.
		/// </summary>
		protected internal void InternalBoxOperation( string Command, string MailBox, string Arguments )
		{
			ExecuteQuery(Command + " " + SBIMAPUtils.__Global.QuoteStringIfNeed(ToUTF7(MailBox)) + Arguments);
		}
		
		/// <summary>
		/// Runs a FETCH-style command against the selected mailbox and returns the lines collected
		/// in a new response. Command already ends with a space. Item names containing a space are
		/// wrapped in parentheses: 'FETCH 1:* ' with 'FLAGS UID' becomes 'FETCH 1:* (FLAGS UID)',
		/// while 'FLAGS' alone is appended as is.
		/// </summary>
		protected internal TElIMAPFetchResponse InternalFetch( string Command, bool UID, string DataItemNames )
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "InternalFetch", "Command: " + Command);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "InternalFetch", "UID: " + SBUtils.__Global.SBBoolToStr(UID));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "InternalFetch", "DataItemNames: " + DataItemNames);
			}
			CheckState(TSBIMAPState.imapSelected);
			string tempCommand ;
			TElIMAPFetchResponse Result = new TElIMAPFetchResponse(UID);
			FFetchResponse = Result;
			try
			{
				if (SBStrUtils.__Global.StringIndexOf(DataItemNames, ' ') >= 0)
				{
					tempCommand = Command + "(" + DataItemNames + ")";
				}
				else
				{
					tempCommand = Command + DataItemNames;
				}
				ExecuteQuery(tempCommand);
				SBUtils.__Global.ReleaseString( ref tempCommand );
			}
			finally
			{
				FFetchResponse = null;
			}
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore) && (Result != null))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "InternalFetch", "Result Count: " + SBStrUtils.__Global.IntToStr(Result.Count));
			}
			return Result;
		}

		/// <summary>
		/// Command carries the trailing space, so the encoded target name follows it directly.
		/// COPYUID data parsed during the reply is copied into CopyResult when one is given.
		/// </summary>
		protected internal void InternalCopy(string Command, bool UID, string MailBox, TElIMAPCopyResult CopyResult )
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "InternalCopy", "Command: " + Command);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "InternalCopy", "UID: " + SBUtils.__Global.SBBoolToStr(UID));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "InternalCopy", "MailBox: " + ToUTF7(MailBox));
			}
			ExecuteQuery(Command + SBIMAPUtils.__Global.QuoteStringIfNeed(ToUTF7(MailBox)));
			if (CopyResult != null)
				CopyResult.CopyFrom(FCopyResult);
		}
		
		/// <summary>
		/// Builds a STORE command from the given prefix: Store(1, 3, true, add, 8, true, r) yields
		/// 'UID STORE 1:3 +FLAGS.SILENT (\Seen)', and the replace operation uses plain FLAGS.
		/// Response, if given, is cleared and receives the untagged FETCH lines that report the new
		/// flags.
		/// </summary>
		protected internal void InternalStore(string Command, bool UID, TSBIMAPStoreFlagsOperation Operation, short Flags, bool Silent, TElIMAPFetchResponse Response)
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "InternalStore", "Command: " + Command);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "InternalStore", "UID: " + SBUtils.__Global.SBBoolToStr(UID));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "InternalStore", "Operation: " + SBStrUtils.__Global.IntToStr((int)Operation));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "InternalStore", "Flags: " + MessageFlagsToString(Flags));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "InternalStore", "Silent: " + SBUtils.__Global.SBBoolToStr(Silent));
			}
			CheckState(TSBIMAPState.imapSelected);
			if (Response != null)
			{
				Response.Clear();
			}
			FFetchResponse = Response;
			try
			{
				string tempCommand ;
				if (Operation == TSBIMAPStoreFlagsOperation.imapStoreAddFlags)
				{
					tempCommand = Command + "+";
				}
				else if (Operation == TSBIMAPStoreFlagsOperation.imapStoreRemoveFlags)
				{
					tempCommand = Command + "-";
				}
				else
				{
					tempCommand = Command;
				}
				tempCommand = tempCommand + "FLAGS";
				if (Silent)
				{
					tempCommand = tempCommand + ".SILENT";
				}
				tempCommand = tempCommand + " " + MessageFlagsToString(Flags);
				ExecuteQuery(tempCommand);
				SBUtils.__Global.ReleaseString( ref tempCommand );
			}
			finally
			{
				FFetchResponse = null;
			}
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore) && (Response != null))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "InternalStore", "Response Count: " + SBStrUtils.__Global.IntToStr(Response.Count));
			}
		}
		
		/// <summary>
		/// Sends APPEND with the message as a literal holding the stream's bytes from its current
		/// position to its end. The command ends with '{size}' and the server must answer '+'; the
		/// stream and a bare CRLF then finish it, and the tagged reply is read. Any other first
		/// reply means the message body is never sent. IDLE is paused for the whole exchange and
		/// restarted even on failure.
		/// </summary>
		protected internal void InternalAppend( string MailBox, short Flags, string DateTimeStr, Stream Stream, TElIMAPAppendResult AppendResult )
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "InternalAppend", "MailBox: " + ToUTF7(MailBox));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "InternalAppend", "Flags: " + MessageFlagsToString(Flags));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "InternalAppend", "DateTimeStr: " + DateTimeStr);
				if (Stream != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "Mail", "SBIMAPClient", "TElIMAPClient", "InternalAppend", "Stream:");
					SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "Mail", "SBIMAPClient", "TElIMAPClient", "InternalAppend", Stream);
				}
			}
			TryIdle(false, true, true);
			try
			{
				int Size;
				string Command = "APPEND " + SBIMAPUtils.__Global.QuoteStringIfNeed(ToUTF7(MailBox)) + " ";
				string Tmp = MessageFlagsToString(Flags);
				if (!SBStrUtils.__Global.StringIsEmpty(Tmp))
				{
					Command = Command + Tmp + " ";
				}
				SBUtils.__Global.ReleaseString( ref Tmp );
				if (!SBStrUtils.__Global.StringIsEmpty(DateTimeStr))
				{
					Command = Command + "\"" + DateTimeStr + "\" ";
				}
				// A 5000-byte stream positioned at 1000 announces {4000}.
				Size = (int)(SBStreams.__Global.StreamSize(Stream) - SBStreams.__Global.StreamPosition(Stream));
				Command = Command + "{" + SBStrUtils.__Global.IntToStr(Size) + "}";
				SendCommand(Command, Command, true);
				if (ReceiveResponse(true) == TSBIMAPToken.imapContinueToken)
				{
					SendStream(Stream, Size);
					// An empty untagged command sends just CRLF, which ends the APPEND line after
					// the literal.
					Command = SBStrUtils.__Global.EmptyString;
					SendCommand(Command, Command, false);
					SBUtils.__Global.ReleaseString( ref Command );
					ReceiveResponse();
					if (AppendResult != null)
						AppendResult.CopyFrom(FAppendResult);
				}
			}
			finally
			{
				TryIdle(true, true, true);
			}
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore) && (AppendResult != null))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "InternalAppend", "AppendResult UIDValidity: " + SBStrUtils.__Global.IntToStr(AppendResult.UIDValidity));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "InternalAppend", "AppendResult UIDs Count: " + SBStrUtils.__Global.IntToStr(AppendResult.UIDs.Count));
			}
		}
		
		/// <summary>
		/// Builds the command prefix: ('1:*', true, 'FETCH', true) gives 'UID FETCH 1:* '. An empty
		/// sequence adds nothing after the command, which is how SEARCH uses it.
		/// </summary>
		protected internal static string MessagesToString( string Sequence, bool UID, string Command, bool AppendSpace )
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "MessagesToString", "Sequence: " + Sequence);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "MessagesToString", "UID: " + SBUtils.__Global.SBBoolToStr(UID));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "MessagesToString", "Command: " + Command);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "MessagesToString", "AppendSpace: " + SBUtils.__Global.SBBoolToStr(AppendSpace));
			}
			string Prefix ;
			string Result;
			if (UID)
			{
				Prefix = "UID ";
			}
			else
			{
				Prefix = SBStrUtils.__Global.EmptyString;
			}
			Prefix = Prefix + Command;
			if (!SBStrUtils.__Global.StringIsEmpty(Sequence))
			{
				Prefix = Prefix + " " + Sequence;
			}
			if (AppendSpace)
			{
				Prefix = Prefix + " ";
			}
			Result = Prefix;
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "MessagesToString", "Result: " + Result);
			}
			return Result;
		}
		
		/// <summary>
		/// Formats a range: a First of 0 becomes 1, a Last of int.MaxValue becomes '*', and equal
		/// ends collapse. (0, int.MaxValue) gives '1:*', (5, 5) gives '5', and (3, 9) gives '3:9'.
		/// </summary>
		protected internal static string RangeToString( int First, int Last )
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "RangeToString", "First: " + SBStrUtils.__Global.IntToStr(First));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "RangeToString", "Last: " + SBStrUtils.__Global.IntToStr(Last));
			}
			string Result;
			if (First == 0)
			{
				First = 1;
			}
			Result = SBStrUtils.__Global.IntToStr(First);
			if (Last == int.MaxValue)
			{
				Result = Result + ":*";
			}
			else if (First != Last)
			{
				Result = Result + ":" + SBStrUtils.__Global.IntToStr(Last);
			}
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "RangeToString", "Result: " + Result);
			}
			return Result;
		}
		
		protected internal static string MessageRangeToString( int First, int Last, bool UID, string Command, bool AppendSpace )
		{
			string result = MessagesToString(RangeToString(First, Last), UID, Command, AppendSpace);
			return result;
		}
		
		/// <summary>
		/// Compresses the IDs of Sequence into ranges in list order: 1, 2, 3, 7, 9, 10 gives
		/// '1:3,7,9:10'. A run grows only when the next ID is exactly one higher, so unsorted IDs
		/// produce more pieces. A single entry is written as is, and an empty sequence yields the
		/// command without a set.
		/// </summary>
		protected internal static string MessageSetToString( TElIMAPFetchResponse Sequence, bool UID, string Command, bool AppendSpace )
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "MessageSetToString", "Sequence Count: " + SBStrUtils.__Global.IntToStr(Sequence.Count));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "MessageSetToString", "UID: " + SBUtils.__Global.SBBoolToStr(UID));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "MessageSetToString", "Command: " + Command);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "MessageSetToString", "AppendSpace: " + SBUtils.__Global.SBBoolToStr(AppendSpace));
			}
			int I;
			int RangeStart;
			int RangeEnd;
			int Value;
			int stop;
			string Tmp = SBStrUtils.__Global.EmptyString;
			string Delimiter = SBStrUtils.__Global.EmptyString;
			if (Sequence != null && Sequence.Count  !=  0)
			{
				Value = Sequence.Get(0).ID;
				if (Sequence.Count == 1)
				{
					Tmp = SBStrUtils.__Global.IntToStr(Value);
				}
				else
				{
					RangeStart = Value;
					RangeEnd = Value;
					stop = Sequence.Count - 1;
					I = 1;
					if (stop  >=  I) 
					{
						do 
						{
							Value = Sequence.Get(I).ID;
							if (Value == RangeEnd + 1)
							{
								RangeEnd = Value;
							}
							else
							{
								Tmp = Tmp + Delimiter + RangeToString(RangeStart, RangeEnd);
								if (SBStrUtils.__Global.StringIsEmpty(Delimiter))
								{
									Delimiter = ",";
								}
								RangeStart = Value;
								RangeEnd = Value;
							}
							// The final entry always flushes the open range, whether it extended
							// that range or started a new one.
							if (I == Sequence.Count - 1)
							{
								Tmp = Tmp + Delimiter + RangeToString(RangeStart, RangeEnd);
							}

							I++;
						} while (I != stop + 1);
					}
				}
			}
			string Result = MessagesToString(Tmp, UID, Command, AppendSpace);
			SBUtils.__Global.ReleaseString( ref Tmp );
			SBUtils.__Global.ReleaseString( ref Delimiter );
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "MessageSetToString", "Result: " + Result);
			}
			return Result;
		}
		
		/// <summary>
		/// Renders message flag bits as a parenthesized list: Answered 1, Flagged 2, Deleted 4,
		/// Seen 8, Draft 16, \* 32, Recent 64. So 12 gives '(\Deleted \Seen)', and 0 gives an empty
		/// string, which InternalAppend treats as no flag list.
		/// </summary>
		protected internal static string MessageFlagsToString(short Flags)
		{
			string Tmp = SBStrUtils.__Global.EmptyString;
			if ((1 & Flags) != 0)
			{
				Tmp = Tmp + " \\Answered";
			}
			if ((2 & Flags) != 0)
			{
				Tmp = Tmp + " \\Flagged";
			}
			if ((4 & Flags) != 0)
			{
				Tmp = Tmp + " \\Deleted";
			}
			if ((8 & Flags) != 0)
			{
				Tmp = Tmp + " \\Seen";
			}
			if ((16 & Flags) != 0)
			{
				Tmp = Tmp + " \\Draft";
			}
			if ((32 & Flags) != 0)
			{
				Tmp = Tmp + " \\*";
			}
			if ((64 & Flags) != 0)
			{
				Tmp = Tmp + " \\Recent";
			}
			// Each name was added with a leading space, so the first character is dropped before
			// wrapping the list in parentheses.
			if (!SBStrUtils.__Global.StringIsEmpty(Tmp))
			{
				Tmp = SBStrUtils.__Global.StringRemove(Tmp, 0, 1);
				Tmp = "(" + Tmp + ")";
			}
			return Tmp;
		}
		
		/// <summary>
		/// Inverse of MessageFlagsToString: each known system flag in the list sets its bit,
		/// matching ignores case, and other keywords are ignored, so '(\Seen $Label1)' gives 8.
		/// </summary>
		protected internal static short StringToMessageFlags( string Value )
		{
			string Tmp;
			TElIMAPParser Parser = new TElIMAPParser( Value );
			short result = default(short);
			try
			{
				while (Parser.HasMoreTokens())
				{
					Tmp = Parser.NextToken();
					if (SBStrUtils.__Global.StringEquals(Tmp, "\\Deleted", true))
					{
						result |= (short)(4);
					}
					else if (SBStrUtils.__Global.StringEquals(Tmp, "\\Flagged", true))
					{
						result |= (short)(2);
					}
					else if (SBStrUtils.__Global.StringEquals(Tmp, "\\Answered", true))
					{
						result |= (short)(1);
					}
					else if (SBStrUtils.__Global.StringEquals(Tmp, "\\Seen", true))
					{
						result |= (short)(8);
					}
					else if (SBStrUtils.__Global.StringEquals(Tmp, "\\Draft", true))
					{
						result |= (short)(16);
					}
					else if (SBStrUtils.__Global.StringEquals(Tmp, "\\*", true))
					{
						result |= (short)(32);
					}
					else if (SBStrUtils.__Global.StringEquals(Tmp, "\\Recent", true))
					{
						result |= (short)(64);
					}
				}
			}
			finally
			{
				object tempVarParser = Parser;
				SBUtils.__Global.FreeAndNil( ref tempVarParser );
				Parser = (TElIMAPParser)tempVarParser;
			}
			return result;
		}
		
		/// <summary>
		/// Enters IDLE when allowed. Any running IDLE is stopped first. A new one starts only after
		/// login, only when the call is explicit or automatic IDLE is enabled, and only when an
		/// OnIdle handler exists. Under FIdleLock it sends IDLE and starts the idle and timeout
		/// threads.
		/// </summary>
		protected internal void IdleStart( bool Auto, bool RestartTimer )
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "IdleStart", "Auto: " + SBUtils.__Global.SBBoolToStr(Auto));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "IdleStart", "RestartTimer: " + SBUtils.__Global.SBBoolToStr(RestartTimer));
			}
			if (FIdleActive)
			{
				IdleStop(RestartTimer);
			}
			FIdleLock.Acquire();
			try
			{
				if (FState != TSBIMAPState.imapNotAuthenticated && (!Auto || FIdleAuto) && FOnIdle != null)
				{
					SendCommand("IDLE", "IDLE", true);
					FIdleThread.Start();
					FTimeoutThread.Start();
					FIdleActive = true;
				}
				else
				{
					FIdleActive = false;
				}
			}
			finally
			{
				FIdleLock.Release();
			}
		}
		
		/// <summary>
		/// Leaves IDLE by sending DONE, stops the timeout thread when asked, and waits for the idle
		/// thread to finish before clearing FIdleActive, so that thread has ended before the caller
		/// goes on.
		/// </summary>
		protected internal void IdleStop( bool StopTimer )
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "IdleStop", "StopTimer: " + SBUtils.__Global.SBBoolToStr(StopTimer));
			}
			FIdleLock.Acquire();
			try
			{
				if (FIdleActive)
				{
					SendCommand("DONE", "DONE", false);
					if (StopTimer)
					{
						FTimeoutThread.Stop();
					}
					FIdleThread.WaitStop();
					FIdleActive = false;
				}
			}
			finally
			{
				FIdleLock.Release();
			}
		}
		
		/// <summary>
		/// Does nothing when the server lacks IDLE; otherwise it starts or stops IDLE. When
		/// stopping, RestartTimer is passed on as the stop-timer flag.
		/// </summary>
		protected internal void TryIdle( bool Start, bool Auto, bool RestartTimer )
		{
			if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "TryIdle", "Start: " + SBUtils.__Global.SBBoolToStr(Start));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "TryIdle", "Auto: " + SBUtils.__Global.SBBoolToStr(Auto));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "TryIdle", "RestartTimer: " + SBUtils.__Global.SBBoolToStr(RestartTimer));
			}
			if (FIdleSupported)
			{
				if (Start)
				{
					IdleStart(Auto, RestartTimer);
				}
				else
				{
					IdleStop(RestartTimer);
				}
			}
		}
		
		/// <summary>
		/// Raises OnIdle with the collected update; IdleStart requires a handler here before it
		/// enters IDLE at all.
		/// </summary>
		protected internal void DoOnIdle( TElIMAPIdleUpdate Update )
		{
			if (FOnIdle != null)
				FOnIdle(this, Update);
		}
		
		/// <summary>
		/// Applies the setting at once. TryIdle(true, true, ...) stops a running IDLE and restarts
		/// it only if automatic IDLE is now on, so setting false ends an automatic IDLE.
		/// </summary>
		protected internal void SetIdleAuto( bool Value )
		{
			FIdleAuto = Value;
			TryIdle(true, true, true);
		}
		
		/// <summary>
		/// Stores the value and restarts IDLE through TryIdle, in the same way as SetIdleAuto.
		/// </summary>
		protected internal void SetIdleTimeout( int Value )
		{
			FIdleTimeout = Value;
			TryIdle(true, true, true);
		}

		/// <summary>
		/// Defaults: port 143 with explicit TLS, a 10001-byte receive buffer, SASL tried before
		/// LOGIN, capabilities fetched both on connect and on login, and automatic IDLE on.
		/// FCurrBoxesList starts as FMailBoxesList, so LIST replies arriving outside List are
		/// stored once.
		/// </summary>
		public TElIMAPClient()
		{
			FPassword = SBStrUtils.__Global.EmptyString;
			FUsername = SBStrUtils.__Global.EmptyString;
			FPort = 143;
			MaxLineLength = 10000;
			FReceiveLock = new TElCriticalSection();
			FTimeoutThread = new TElIMAPTimeoutThread(this);
			FParser = new TElIMAPParser();
			SSLMode = TSBSSLMode.smExplicit;
			FSASLMechanisms = new TElStringList();
			FSASLPriorities = new TElStringList();
			FPlainLogin = 1;
			FSASLLogin = 2;
			FSASLSupported = false;
			FSASL_IR = false;
			FAuthInProgress = false;
			FLoginDisabled = false;
			FAutoCAPA = TSBIMAPAutoCAPAMode.capaBoth;
			FCapabilities = new TElStringList();
			FCapabilities.CaseSensitive = false;
			FCapabilities.Sorted = true;
			FFromUTF7 = new TPlConverter("imap4-utf-7", "utf-16");
			FToUTF7 = new TPlConverter("utf-16", "imap4-utf-7");
			FMailBoxesList = new TElIMAPMailBoxesList();
			FCurrBoxesList = FMailBoxesList;
			FMailBox = SBStrUtils.__Global.EmptyString;
			FMailBoxState = new TElIMAPMailBoxState();
			FCommandBoxState = FMailBoxState;
			FFetchResponse = null;
			FAppendResult = new TElIMAPAppendResult();
			FCopyResult = new TElIMAPCopyResult();
			FIdleSupported = false;
			FIdleActive = false;
			FIdleAuto = true;
			FIdleTimeout = 1740;
			FIdleUpdate = null;
			FIdleLock = new TElCriticalSection();
			FIdleThread = new TElIMAPIdleThread(this);
		}

		/// <summary>
		/// The threads, which were created with this client, are destroyed before any of the state
		/// they could reach is freed.
		/// </summary>
		public override void Destroy()
		{
			FTimeoutThread.Destroy();
			FTimeoutThread = null;
			FIdleThread.Destroy();
			FIdleThread = null;
			object tempVarFIdleUpdate = FIdleUpdate;
			SBUtils.__Global.FreeAndNil( ref tempVarFIdleUpdate );
			FIdleUpdate = (TElIMAPIdleUpdate)tempVarFIdleUpdate;
			FCommandBoxState = null;
			object tempVarFMailBoxState = FMailBoxState;
			SBUtils.__Global.FreeAndNil( ref tempVarFMailBoxState );
			FMailBoxState = (TElIMAPMailBoxState)tempVarFMailBoxState;
			SBUtils.__Global.ReleaseString( ref FMailBox );
			FMailBoxesList = null;
			object tempVarFAppendResult = FAppendResult;
			SBUtils.__Global.FreeAndNil( ref tempVarFAppendResult );
			FAppendResult = (TElIMAPAppendResult)tempVarFAppendResult;
			object tempVarFCopyResult = FCopyResult;
			SBUtils.__Global.FreeAndNil( ref tempVarFCopyResult );
			FCopyResult = (TElIMAPCopyResult)tempVarFCopyResult;
			object tempVarFIdleLock = FIdleLock;
			SBUtils.__Global.FreeAndNil( ref tempVarFIdleLock );
			FIdleLock = (TElCriticalSection)tempVarFIdleLock;
			object tempVarFReceiveLock = FReceiveLock;
			SBUtils.__Global.FreeAndNil( ref tempVarFReceiveLock );
			FReceiveLock = (TElCriticalSection)tempVarFReceiveLock;
			object tempVarFFromUTF7 = FFromUTF7;
			SBUtils.__Global.FreeAndNil( ref tempVarFFromUTF7 );
			FFromUTF7 = (TPlConverter)tempVarFFromUTF7;
			object tempVarFToUTF7 = FToUTF7;
			SBUtils.__Global.FreeAndNil( ref tempVarFToUTF7 );
			FToUTF7 = (TPlConverter)tempVarFToUTF7;
			object tempVarFParser = FParser;
			SBUtils.__Global.FreeAndNil( ref tempVarFParser );
			FParser = (TElIMAPParser)tempVarFParser;
			object tempVarFSASLMechanisms = FSASLMechanisms;
			SBUtils.__Global.FreeAndNil( ref tempVarFSASLMechanisms );
			FSASLMechanisms = (TElStringList)tempVarFSASLMechanisms;
			object tempVarFSASLPriorities = FSASLPriorities;
			SBUtils.__Global.FreeAndNil( ref tempVarFSASLPriorities );
			FSASLPriorities = (TElStringList)tempVarFSASLPriorities;
			object tempVarFCapabilities = FCapabilities;
			SBUtils.__Global.FreeAndNil( ref tempVarFCapabilities );
			FCapabilities = (TElStringList)tempVarFCapabilities;
			SBUtils.__Global.ReleaseString( ref FServerResponse );
			SBUtils.__Global.ReleaseString( ref FPassword, true );
			SBUtils.__Global.ReleaseString( ref FUsername );
			base.Destroy();
		}
		
		/// <summary>
		/// Checks licensing, requires an address, connects through the base class, and reads the
		/// server greeting as one raw line, which is discarded. Tags restart so the first command
		/// is tagged 0002, and capabilities are queried when AutoCAPA asks for them on connect.
		/// </summary>
		public override void Open()
		{
			SBUtils.__Global.CheckLicenseKey();
			if (SBUtils.__Global.SwSLicenseKeySet() && !SBUtils.__Global.SwSPackageIncluded(19))
				throw new SBBaseClasses.EElLicenseError("Your ZalreNo license key doesn't enable the requested functionality. Please check if you have a license for the components that you are trying to use.");
			if (SBUtils.__Global.GetTimeLen() != 1u)
				__Global.TickCounter();

			if (SBStrUtils.__Global.StringIsEmpty(Address))
			{
				throw new EElIMAPError(92163, "No IMAP server address specified");
			}
			base.Open();
			FState = TSBIMAPState.imapNotAuthenticated;
			string tmpStr = ReceiveLine();
			SBUtils.__Global.ReleaseString( ref tmpStr );
			FTagCounter = 1;
			FLastTag = SBStrUtils.__Global.EmptyString;
			ClearCapabilities();
			if (FAutoCAPA == TSBIMAPAutoCAPAMode.capaOnConnect || FAutoCAPA == TSBIMAPAutoCAPAMode.capaBoth)
			{
				InternalGetCapabilities();
			}
		}
		
		/// <summary>
		/// Authenticates, running STARTTLS first when UseSSL is set in explicit mode. Plain LOGIN
		/// and SASL are tried by weight, larger first and SASL on ties, and SASL is left out
		/// without AUTH= capabilities. Each attempt reports its own error only when the other
		/// method is already out, so the defaults try SASL quietly and then LOGIN with errors.
		/// Capabilities are re-read afterwards when AutoCAPA asks for it.
		/// </summary>
		public void Login()
		{
			CheckState(TSBIMAPState.imapNotAuthenticated);
			if (FUseSSL && FSSLMode == TSBSSLMode.smExplicit)
			{
				EstablishSSLSession();
			}
			int Op1 = FPlainLogin;
			int Op2 = FSASLLogin;
			if (!FSASLSupported)
			{
				Op2 = 0;
			}
			while (Op1 > 0 || Op2 > 0)
			{
				if (Op2 >= Op1)
				{
					try
					{
						LoginSASL(Op1 == 0);
					}
					finally
					{
						// Each method runs at most once; its weight is cleared even if it throws.
						Op2 = 0;
					}
				}
				else if (Op1 > Op2)
				{
					try
					{
						LoginPlain(Op2 == 0);
					}
					finally
					{
						Op1 = 0;
					}
				}
				// Success stops the loop before the remaining method is tried.
				if (FState == TSBIMAPState.imapAuthenticated)
				{
					break;
				}
			}
			if (FState != TSBIMAPState.imapAuthenticated)
			{
				throw new EElIMAPError(92174, "Authorization failed. " + "%sServer says: %s", "", FServerResponse);
			}
			if (FAutoCAPA == TSBIMAPAutoCAPAMode.capaOnLogin || FAutoCAPA == TSBIMAPAutoCAPAMode.capaBoth)
			{
				InternalGetCapabilities();
			}
		}

		/// <summary>
		/// Stops IDLE and marks the session unauthenticated before LOGOUT, so ExecuteQuery's IDLE
		/// restart finds no session and does not start IDLE again. A failed LOGOUT, including the
		/// exception ReceiveResponse raises on any BYE, turns the close silent. Afterwards the
		/// tags, buffer indexes and contents, and the SASL mechanism list are reset.
		/// </summary>
		public override void Close(bool Silent = false)
		{
			TryIdle(false, false, true);
			FState = TSBIMAPState.imapNotAuthenticated;
			if (!Silent)
			{
				try
				{
					ExecuteQuery("LOGOUT");
				}
				catch (Exception E)
				{
					if ((SBDumper.__Global.Dumper != null  &&  SBDumper.__Global.Dumper.Level > SBDumper.TSBDumperDetailLevel.ddlIgnore))
					{
						SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "Mail", "SBIMAPClient", "TElIMAPClient", "Close", E);
					}
					Silent = true;
				}
			}
			base.Close(Silent);
			FTagCounter = 1;
			FLastTag = SBStrUtils.__Global.EmptyString;
			FBufferFirst = 0;
			FBufferLast = 0;
			FState = TSBIMAPState.imapNotAuthenticated;
			Array.Clear(FBuffer, 0, FBuffer.Length);
			FSASLMechanisms.Clear();
		}
		
		public void Noop()
		{
			ExecuteQuery("NOOP");
		}
		
		public void List( string RefName, string MailBox, TElIMAPMailBoxesList List )		
		{
			InternalList("LIST", RefName, MailBox, List);
		}

		public TElIMAPMailBoxState SelectBox( string MailBox )
		{
			TElIMAPMailBoxState result = InternalBoxState("SELECT", true, MailBox, "");
			return result;
		}
		
		public TElIMAPMailBoxState ExamineBox( string MailBox )
		{
			TElIMAPMailBoxState result = InternalBoxState("EXAMINE", true, MailBox, "");
			return result;
		}
		
		/// <summary>
		/// Requests the STATUS items formatted by FormatStatusItems, trimmed and parenthesized. The
		/// result is a new state object, not MailBoxState.
		/// </summary>
		public TElIMAPMailBoxState StatusBox( string MailBox, short Items )
		{
			string tmpFormatStatusItems ;
			TElIMAPMailBoxState result;
			string tempArguments ;
			tmpFormatStatusItems = __Global.FormatStatusItems(Items);
			tempArguments = "(" + SBStrUtils.__Global.StringTrimStart(tmpFormatStatusItems) + ")";
			SBUtils.__Global.ReleaseString( ref tmpFormatStatusItems );
			result = InternalBoxState("STATUS", false, MailBox, tempArguments);
			SBUtils.__Global.ReleaseString( ref tempArguments );
			return result;
		}
		
		/// <summary>
		/// After CLOSE succeeds, the session returns to the authenticated state with no mailbox.
		/// </summary>
		public void CloseBox()
		{
			CheckState(TSBIMAPState.imapSelected);
			ExecuteQuery("CLOSE");
			FMailBox = SBStrUtils.__Global.EmptyString;
			FState = TSBIMAPState.imapAuthenticated;
		}
		
		/// <summary>
		/// Fetches a message range; (1, int.MaxValue, false, 'FLAGS') sends 'FETCH 1:* FLAGS'.
		/// </summary>
		public TElIMAPFetchResponse Fetch( int First, int Last, bool UID, string DataItemNames )
		{
			TElIMAPFetchResponse result ;
			string tempCommand ;
			tempCommand = MessageRangeToString(First, Last, UID, "FETCH", true);
			result = InternalFetch(tempCommand, UID, DataItemNames);
			SBUtils.__Global.ReleaseString( ref tempCommand );
			return result;
		}
		
		/// <summary>
		/// The UID flag of Sequence decides both the command form and the kind of IDs in the
		/// result.
		/// </summary>
		public TElIMAPFetchResponse Fetch( TElIMAPFetchResponse Sequence, string DataItemNames )
		{
			TElIMAPFetchResponse result ;
			string tempCommand ;
			tempCommand = MessageSetToString(Sequence, Sequence.UID, "FETCH", true);
			result = InternalFetch(tempCommand, Sequence.UID, DataItemNames);
			SBUtils.__Global.ReleaseString( ref tempCommand );
			return result;
		}

		public void Store( int First, int Last, bool UID, TSBIMAPStoreFlagsOperation Operation, short Flags, bool Silent, TElIMAPFetchResponse Response )
		{
			string tempCommand ;
			tempCommand = MessageRangeToString(First, Last, UID, "STORE", true);
			InternalStore(tempCommand, UID, Operation, Flags, Silent, Response);
			SBUtils.__Global.ReleaseString( ref tempCommand );
		}

		/// <summary>
		/// The untagged EXPUNGE lines are collected into Response, one line per expunged message
		/// number.
		/// </summary>
		public void Expunge( TElIMAPFetchResponse Response)
		{
			CheckState(TSBIMAPState.imapSelected);
			if (Response != null)
			{
				Response.Clear();
			}
			FFetchResponse = Response;
			try
			{
				ExecuteQuery("EXPUNGE");
			}
			finally
			{
				FFetchResponse = null;
			}
		}
		
		public void Append( string MailBox, short Flags, Stream Stream, TElIMAPAppendResult AppendResult = null )		
		{
			InternalAppend(MailBox, Flags, SBStrUtils.__Global.EmptyString, Stream, AppendResult);
		}
		
		/// <summary>
		/// The date is formatted by LocalDateTimeToRFC822DateTimeString and passed through
		/// ChangeTimeString before InternalAppend quotes it into the command.
		/// </summary>
		public void Append( string MailBox, short Flags, DateTime DateTime, Stream Stream, TElIMAPAppendResult AppendResult = null )		
		{
			string DateTimeStr ;
			string tempDateTimeStr ;
			DateTimeStr = SBUtils.__Global.LocalDateTimeToRFC822DateTimeString(DateTime);
			tempDateTimeStr = __Global.ChangeTimeString(DateTimeStr, ' ', '-');
			InternalAppend(MailBox, Flags, tempDateTimeStr, Stream, AppendResult);
			SBUtils.__Global.ReleaseString( ref tempDateTimeStr );
			SBUtils.__Global.ReleaseString( ref DateTimeStr );
		}

		public void Copy( int First, int Last, bool UID, string MailBox, TElIMAPCopyResult CopyResult = null )		
		{
			string tempCommand ;
			tempCommand = MessageRangeToString(First, Last, UID, "COPY", true);
			InternalCopy(tempCommand, UID, MailBox, CopyResult);
			SBUtils.__Global.ReleaseString( ref tempCommand );
		}

		/// <summary>
		/// Saves the full text of one message to Stream. With FLiteralStream set, ProcessLiteral
		/// copies the literal of the FETCH reply there instead of keeping it in memory. The command
		/// is 'FETCH &lt;id&gt; RFC822' or its UID form.
		/// </summary>
		public void FetchMessage( int ID, bool UID, Stream Stream )
		{
			CheckState(TSBIMAPState.imapSelected);
			FLiteralStream = Stream;
			try
			{
				string tempCommand ;
				tempCommand = MessageRangeToString(ID, ID, UID, "FETCH", false);
				tempCommand = tempCommand + " RFC822";
				ExecuteQuery(tempCommand);
				SBUtils.__Global.ReleaseString( ref tempCommand );
			}
			finally
			{
				FLiteralStream = null;
			}
		}
		
		public void CreateBox( string MailBox )
		{
			InternalBoxOperation("CREATE", MailBox, "");
		}
		
		public void RenameBox( string MailBox, string NewName )
		{
			InternalBoxOperation("RENAME", MailBox, " " + SBIMAPUtils.__Global.QuoteStringIfNeed(ToUTF7(NewName)));
		}
		
		public void DeleteBox( string MailBox )
		{
			InternalBoxOperation("DELETE", MailBox, "");
		}
		
		public void Check()
		{
			CheckState(TSBIMAPState.imapSelected);
			ExecuteQuery("CHECK");
		}
		
		/// <summary>
		/// ASCII criteria are sent as is; other criteria are sent as UTF-8 bytes with CHARSET
		/// utf-8.
		/// </summary>
		public TElIMAPFetchResponse Search( bool UID, string Criteria )
		{
			TElIMAPFetchResponse result ;
			if (__Global.StringIsASCII(Criteria))
			{
				result = Search(UID, Criteria, SBStrUtils.__Global.EmptyString);
			}
			else
			{
				result = Search(UID, SBUtils.__Global.StringOfBytes(SBStrUtils.__Global.StrToUTF8(Criteria)), "utf-8");
			}
			return result;
		}
		
		/// <summary>
		/// Builds 'SEARCH [CHARSET x ]criteria', with UID in front when asked, and returns the
		/// matches that ParseSearch collects.
		/// </summary>
		public TElIMAPFetchResponse Search( bool UID, string Criteria, string Charset )
		{
			CheckState(TSBIMAPState.imapSelected);
			string Tmp;
			TElIMAPFetchResponse Result = new TElIMAPFetchResponse(UID);
			FFetchResponse = Result;
			try
			{
				Tmp = MessagesToString(SBStrUtils.__Global.EmptyString, UID, "SEARCH", true);
				if (!SBStrUtils.__Global.StringIsEmpty(Charset))
				{
					Tmp = Tmp + "CHARSET " + Charset + " ";
				}
				Tmp = Tmp + Criteria;
				ExecuteQuery(Tmp);
				SBUtils.__Global.ReleaseString( ref Tmp );
			}
			finally
			{
				FFetchResponse = null;
			}
			return Result;
		}
		public TElStringList Capabilities { get { return FCapabilities; } }
		public bool LoginDisabled { get { return FLoginDisabled; } }
		/// <summary>
		/// Setting SASLMechanism[name] to true enables that mechanism with priority 1; false gives
		/// it priority 0, so LoginSASL skips it.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("SASLMechanism")]
		public bool this[string Name] { set { SetSASLMechanism(Name, value); } }
		[System.Runtime.CompilerServices.SpecialName]
		public void set_SASLMechanismPriorities(string Name, int value) { SetSASLMechanismPriority(Name, value); }
		public TElIMAPMailBoxState MailBoxState { get { return FMailBoxState; } }
		public bool IdleSupported { get { return FIdleSupported; } }
		public string LastTag { get { return FLastTag; } }
		public override string Address
		{
			get { return (string)FAddress; }
			set { SetAddress(value); }
		}
		/// <summary>
		/// Sets the receive buffer to the value plus one byte, as described for SetMaxLineLength.
		/// </summary>
		public int MaxLineLength { set { SetMaxLineLength(value); } }
		public override int Port
		{
			get { return (int)FPort; }
			set { SetPortValue(value); }
		}
		public TSBSSLMode SSLMode { set { SetSSLMode(value); } }
		public TSBIMAPAutoCAPAMode AutoCAPA { set { FAutoCAPA = value; } }
		public override bool UseIPv6 { 
			get { return GetUseIPv6(); }
			set { SetUseIPv6(value); }
		}
		public bool UseSSL { set { FUseSSL = value; } }
		public string Username { get { return FUsername; } set { FUsername = value; } }
		public string Password { get { return FPassword; } set { FPassword = value; } }
		public bool IdleAuto { set { SetIdleAuto(value); } }
		public int IdleTimeout { set { SetIdleTimeout(value); } }

		public event TSBIMAPLogEvent OnLog { add { FOnLog = (TSBIMAPLogEvent) Delegate.Combine(FOnLog, value); } remove { FOnLog = (TSBIMAPLogEvent) Delegate.Remove(FOnLog, value); } }
		public event SBTypes.TSBProgressEvent OnProgress { add { FOnProgress = (SBTypes.TSBProgressEvent) Delegate.Combine(FOnProgress, value); } remove { FOnProgress = (SBTypes.TSBProgressEvent) Delegate.Remove(FOnProgress, value); } }
	}
}
