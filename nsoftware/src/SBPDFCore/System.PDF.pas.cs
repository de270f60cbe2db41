/*
 * Reads, repairs and writes PDF files at the level of raw objects and cross-reference data. Load
 * reads the header version and follows the startxref and Prev chain of xref tables or xref streams
 * into FXrefs. When that fails, RebuildXRef scans the whole file instead, and fRoot is then filled
 * with one reference per object. Read1Obj is a tokenizer with a one-byte lookahead that every
 * reader shares, and ReadObjs turns its tokens into arrays and dictionaries by pairing integers
 * with R and obj. Save either appends the objects listed in fTouched with a new xref section, or
 * rewrites every object into a temporary stream with a complete table. Irregularities that can be
 * recovered from set FPromptReassemble instead of failing.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime;

#pragma warning disable 1735
namespace SBPDFCore
{
	using TStream = System.IO.Stream;


	#region TElPDFFile

	public partial class TElPDFFile : SBBaseClasses.TSBDisposableBase
	{
		/// <summary>
		/// Version as major*100 plus minor, e.g. 170 for a "PDF-1.7" header (see
		/// ReadDocumentVersion); 0 when unknown.
		/// </summary>
		protected internal int fVersion;
		protected internal TStream fStream;
		/// <summary>
		/// One TElPDFRef per indirect object. It is created as a TElPDFRefSortedArray, so FindObj
		/// and LoadObjFromObjStream can search it by number and generation.
		/// </summary>
		protected internal TElPDFArray fRoot;
		protected internal TPDFAssembleType fAssembleType;
		/// <summary>
		/// Xref entries of changed objects. An appending Save writes the objects whose entry has a
		/// positive Ofs and lists those with Ofs 0 as free. A reassembling Save skips objects whose
		/// entry has Ofs 0.
		/// </summary>
		protected internal SBLists.ArrayList fTouched;
		protected internal TElPDFDictionary fTrailer;
		protected internal TSBPDFCreateTemporaryStreamEvent fOnCreateTemporaryStream;
		/// <summary>
		/// Cross-reference entries collected by ReadCrossRefs or RebuildXRef; every lookup by
		/// object and generation number goes through it.
		/// </summary>
		protected internal TElPDFXRefs FXrefs;
		/// <summary>
		/// Offset read after the file's last startxref, or -1 when it couldn't be parsed; an
		/// appending Save writes it as the new trailer's Prev.
		/// </summary>
		protected internal int fLastXrefPos;
		/// <summary>
		/// Stream handed out by CreateTemporaryStream; FFreeTempStream tells whether this object
		/// must free it.
		/// </summary>
		protected internal TStream FTempStream;
		protected internal bool FFreeTempStream;
		/// <summary>
		/// Objects whose lifetime this file manages; DestroyOwnedObjects disposes the IDisposable
		/// ones and empties the list.
		/// </summary>
		protected internal SBLists.ArrayList FOwnedObjects;
		/// <summary>
		/// Set whenever reading meets something irregular but recoverable, or when the version
		/// changes; read through PromptReassemble.
		/// </summary>
		protected internal bool FPromptReassemble;
		/// <summary>
		/// Set by RebuildXRef; LoadObjByRef checks it so that a parse failure triggers at most one
		/// rebuild.
		/// </summary>
		protected internal bool FXRefRebuilded;
		/// <summary>
		/// True once an xref stream was met while reading. Save then writes its update as an xref
		/// stream, and a reassembled header with no known version says 1.5.
		/// </summary>
		protected internal bool FXRefStreamsUsed;
		/// <summary>
		/// The xref stream object met while reading, or the one named by the trailer's XRefStm
		/// entry.
		/// </summary>
		protected internal TElPDFObject FXRefStreamObj;
		/// <summary>
		/// Growing output buffer that HandleZlibOutput appends decompressed chunks to.
		/// </summary>
		protected internal byte[] FZlibOutputBuf;
		/// <summary>
		/// Line break text written around objects and xref streams; it defaults to a single LF.
		/// </summary>
		protected internal string FNewLine;
		protected internal bool FContainsObjectStreams;
		/// <summary>
		/// When true, LoadObjByRef returns null for objects stored in object streams instead of
		/// unpacking them.
		/// </summary>
		protected internal bool FSkipObjLoadingFromObjStream;
		protected internal TSBPDFProgressEvent FOnProgress;
		protected internal TSBPDFCallbackFunc FOnDecryptStream;

		/// <summary>
		/// Tokenizer state shared by Read1Obj and its helpers. Current is the one-byte lookahead
		/// already taken from Source, and AtEof is set once no further byte can be read.
		/// </summary>
		private struct ParserState
		{
			public bool AtEof;
			public byte[] Current;
			public TStream Source;
			public TElPDFFile Owner;
		}

		/// <summary>
		/// State of ReadObjs. Mode is 0 for a top-level list, 1 for an array ended by "]" and 2 for
		/// a dictionary ended by "&gt;&gt;". Up to two integers wait in Pending1 and Pending2,
		/// because they may turn out to be the numbers of a following R or obj.
		/// </summary>
		private struct ObjListState
		{
			public int Mode;
			public byte[] KeySpacing;
			public TElPDFArray Target;
			public string Key;
			/// <summary>
			/// In a dictionary, true from a key name until its value is added.
			/// </summary>
			public bool ExpectValue;
			public int PendingCount;
			public TElPDFReal Pending1;
			public TElPDFReal Pending2;
		}

		/// <summary>
		/// Output target and entry list shared by WriteXrefTable and its section writers.
		/// </summary>
		private struct XrefWriteState
		{
			public SBLists.ArrayList Entries;
			public TStream Output;
		}

		/// <summary>
		/// Reads one token or object from the stream's position and returns it with FOrigOffset set
		/// to its first non-space byte, or returns null at the end of the stream. On return the
		/// stream is positioned on the first byte not consumed, so calls can be chained. The
		/// whitespace after an object is kept in After so it can be written back unchanged.
		/// Containers recurse through ReadArray, ReadDictionary and ReadObjs, and the "obj" keyword
		/// reads the whole object body up to endobj.
		/// </summary>
		protected internal TElPDFObject Read1Obj(TStream f)
		{
			ParserState state = default(ParserState);
			long startOffset;
			byte[] token, buffer;
			int bufferLen;
			byte lastByte;
			TElPDFName name;
			TElPDFReal number;
			TElPDFComment comment;
			TElPDFString str;
			TElPDFIndirect indirect;
			TElPDFObject inner, probe;
			long resumePos;
			bool recoverable;
			state.Source = f;
			state.Owner = this;
			token = null;
			buffer = null;
			TElPDFObject result = null;
			state.AtEof = false;
			// With nothing left to read the result is null, which ReadObjs treats as the end of
			// input.
			if (state.Source.Position >= state.Source.Length)
			{
				return result;
			}
			// Current is a one-byte buffer reused for every read and released in the finally
			// block.
			SBUtils.__Global.SetLength(ref state.Current, 1);
			try
			{
				state.Source.Read(state.Current, 0, 1);
				// A leading EF, FE or FF byte must begin one of the sequences SkipByteOrderMark
				// accepts; the file is then flagged for reassembly.
				if (state.Current[0] == 0xEF || state.Current[0] == 0xFE || state.Current[0] == 0xFF)
				{
					SkipByteOrderMark(ref state, state.Current[0]);
					FPromptReassemble = true;
					state.Source.Read(state.Current, 0, 1);
				}
				// Skips bytes for which cndSps holds; if that reaches the end of the stream, null
				// is returned.
				ReadWhile(ref state, __Global.cndSps, false, null);
				if (state.AtEof)
				{
					return result;
				}
				// Current was already read, so the object starts one byte before the position.
				startOffset = state.Source.Position - 1;
				SBUtils.__Global.SetLength(ref buffer, 128);
				bufferLen = 0;
				SBUtils.__Global.SetLength(ref token, 0);
				// Names keep their "/" and run while cndNsps holds.
				if (state.Current[0] == '/')
				{
					__Global.AddB(ref buffer, ref bufferLen, state.Current[0]);
					if (!state.AtEof)
					{
						state.Source.Read(state.Current, 0, 1);
					}
					else
					{
						throw new EElPDFParseError(720911, "Unexpected EOF");
					}
					__Global.AddB(ref buffer, ref bufferLen, CollectWhile(ref state, __Global.cndNsps));
					name = new TElPDFName(this);
					name.After = CollectWhile(ref state, __Global.cndSps);
					name.Data = __Global.NormB(ref buffer, bufferLen);
					result = name;
				}
				else if (state.Current[0] == '%')
				{
					// Comments run to the end of the line, and a CR followed by LF is kept
					// together as one line end.
					__Global.AddB(ref buffer, ref bufferLen, state.Current[0]);
					if (!state.AtEof)
					{
						state.Source.Read(state.Current, 0, 1);
					}
					else
					{
						throw new EElPDFParseError(720911, "Unexpected EOF");
					}
					__Global.AddB(ref buffer, ref bufferLen, CollectWhile(ref state, __Global.cndNeol));
					lastByte = state.Current[0];
					__Global.AddB(ref buffer, ref bufferLen, lastByte);
					if (!state.AtEof)
					{
						state.Source.Read(state.Current, 0, 1);
						if (lastByte == 13 && state.Current[0] == 10)
						{
							__Global.AddB(ref buffer, ref bufferLen, state.Current[0]);
							if (!state.AtEof)
							{
								state.Source.Read(state.Current, 0, 1);
							}
						}
					}
					comment = new TElPDFComment(this);
					comment.After = CollectWhile(ref state, __Global.cndSps);
					comment.Data = __Global.NormB(ref buffer, bufferLen);
					result = comment;
				}
				else
				{
					switch (state.Current[0])
					{
						case (byte)'+':
						case (byte)'-':
						case (byte)'.':
						case (byte)'0':
						case (byte)'1':
						case (byte)'2':
						case (byte)'3':
						case (byte)'4':
						case (byte)'5':
						case (byte)'6':
						case (byte)'7':
						case (byte)'8':
						case (byte)'9':
							// Anything starting with a sign, a dot or a digit becomes a TElPDFReal
							// holding its raw text; TElPDFReal decides whether it is an integer.
							number = new TElPDFReal(this);
							number.Data = CollectWhile(ref state, __Global.cndNsps);
							number.After = CollectWhile(ref state, __Global.cndSps);
							result = number;
							break;
						// ReadLiteralString returns the text with its outer parentheses.
						case (byte)'(':
							str = new TElPDFString(this);
							str.Data = ReadLiteralString(ref state);
							str.After = CollectWhile(ref state, __Global.cndSps);
							result = str;
							break;
						// "<<" opens a dictionary. A single "<" starts a hex string, for which
						// only bytes that fltHex accepts are kept between the "<" and the closing
						// byte.
						case (byte)'<':
							if (!state.AtEof)
							{
								state.Source.Read(state.Current, 0, 1);
							}
							else
							{
								throw new EElPDFParseError(720911, "Unexpected EOF");
							}
							if (state.Current[0] == '<')
							{
								if (!state.AtEof)
								{
									state.Source.Read(state.Current, 0, 1);
								}
								else
								{
									throw new EElPDFParseError(720911, "Unexpected EOF");
								}
								token = CollectWhile(ref state, __Global.cndSps);
								if (!state.AtEof)
								{
									// Steps back one byte so the nested Read1Obj calls in ReadObjs
									// start on the lookahead byte rather than after it.
									state.Source.Position = state.Source.Position - 1;
								}
								result = ReadDictionary(ref state, token);
							}
							else
							{
								__Global.AddB(ref buffer, ref bufferLen, (byte)'<');
								__Global.AddB(ref buffer, ref bufferLen, ReadWhile(ref state, __Global.cndNaBr, true, __Global.fltHex));
								__Global.AddB(ref buffer, ref bufferLen, state.Current[0]);
								SBUtils.__Global.SetLength(ref buffer, bufferLen);
								if (!state.AtEof)
								{
									state.Source.Read(state.Current, 0, 1);
								}
								else
								{
									throw new EElPDFParseError(720911, "Unexpected EOF");
								}
								token = CollectWhile(ref state, __Global.cndSps);
								str = new TElPDFString(this);
								str.Data = buffer;
								str.After = token;
								result = str;
							}
							break;
						case (byte)'[':
							if (!state.AtEof)
							{
								state.Source.Read(state.Current, 0, 1);
							}
							else
							{
								throw new EElPDFParseError(720911, "Unexpected EOF");
							}
							token = CollectWhile(ref state, __Global.cndSps);
							if (!state.AtEof)
							{
								state.Source.Position = state.Source.Position - 1;
							}
							result = ReadArray(ref state, token);
							break;
						// "]" and ">>" return marker objects, which end ReadObjs in array and
						// dictionary mode.
						case (byte)']':
							if (!state.AtEof)
							{
								state.Source.Read(state.Current, 0, 1);
							}
							result = new TPDFEndA(this);
							break;
						case (byte)'>':
							if (!state.AtEof)
							{
								state.Source.Read(state.Current, 0, 1);
							}
							else
							{
								throw new EElPDFParseError(720911, "Unexpected EOF");
							}
							// A lone ">" outside a hex string is rejected.
							if (state.Current[0] != '>')
							{
								throw new EElPDFParseError(720909, "Bad object");
							}
							if (!state.AtEof)
							{
								state.Source.Read(state.Current, 0, 1);
							}
							result = new TPDFEndD(this);
							break;
						default:
							// Other tokens are keywords. The numbers in front of "obj" and "R"
							// were returned by earlier calls, and ReadObjs pairs them with these
							// keywords.
							token = CollectWhile(ref state, __Global.cndNsps);
							SBPDFUtils.__Global.TrimArray(ref token);
							if (__Global.ArrCmp(token, SBUtils.__Global.BytesOfString("obj")))
							{
								buffer = CollectWhile(ref state, __Global.cndSps);
								// The whitespace after "obj" becomes the indirect object's Before.
								// If it doesn't start with CR or LF, it is replaced by FNewLine
								// and the file is flagged.
								if (buffer == null || buffer.Length == 0 || buffer.Length > 0 && buffer[0] != 10 && buffer[0] != 13)
								{
									buffer = SBUtils.__Global.BytesOfString(FNewLine);
									FPromptReassemble = true;
								}
								if (!state.AtEof)
								{
									state.Source.Position = state.Source.Position - 1;
								}
								// The recursive call reads the object's value; the read after it
								// reloads the lookahead byte that the nested call stepped back
								// over.
								inner = Read1Obj(state.Source);
								if (state.Source.Read(state.Current, 0, 1) != 1)
								{
									throw new EElPDFParseError(720911, "Unexpected EOF");
								}
								// Comments between "obj" and the value are skipped.
								while (inner is TElPDFComment)
								{
									buffer = CollectWhile(ref state, __Global.cndSps);
									if (!state.AtEof)
									{
										state.Source.Position = state.Source.Position - 1;
									}
									inner = Read1Obj(state.Source);
									if (state.Source.Read(state.Current, 0, 1) != 1)
									{
										throw new EElPDFParseError(720911, "Unexpected EOF");
									}
								}
								// An empty body such as "5 0 obj endobj" yields the endobj marker.
								// The stream is rewound to that keyword and the value becomes
								// null, so the endobj check below still finds the keyword.
								if (inner is TPDFEndObj)
								{
									state.Source.Position = inner.OrigOffset;
									inner = new TElPDFNull(this);
									if (state.Source.Read(state.Current, 0, 1) != 1)
									{
										throw new EElPDFParseError(720911, "Unexpected EOF");
									}
								}
								// resumePos is just past the lookahead byte; it is used to step
								// back when the expected keyword isn't there.
								resumePos = state.Source.Position;
								token = CollectWhile(ref state, __Global.cndNsps);
								SBPDFUtils.__Global.TrimArray(ref token);
								// A dictionary followed by "stream" is replaced by the
								// TElPDFStream read from the data after it.
								if (__Global.ArrCmp(token, SBUtils.__Global.BytesOfString("stream")))
								{
									if (inner is TElPDFDictionary)
									{
										inner = ReadStream(ref state, (TElPDFDictionary)inner);
									}
									else
									{
										throw new EElPDFParseError(720914, "Illegal stream dictionary");
									}
									resumePos = state.Source.Position;
									token = CollectWhile(ref state, __Global.cndNsps);
								}
								SBPDFUtils.__Global.TrimArray(ref token);
								// A token that only begins with "endobj", such as "endobj12", is
								// cut to six bytes. The stream is moved back so the bytes after
								// "endobj" are read again.
								if (token != null && token.Length > 6 && SBUtils.__Global.CompareMem(token, 0, SBUtils.__Global.BytesOfString("endobj"), 0, 6))
								{
									state.Source.Position = state.Source.Position - token.Length + 5;
									state.Source.Read(state.Current, 0, 1);
									SBUtils.__Global.SetLength(ref token, 6);
								}
								if (!__Global.ArrCmp(token, SBUtils.__Global.BytesOfString("endobj")))
								{
									// The misspelling "enbobj" is accepted but flags the file.
									if (__Global.ArrCmp(token, SBUtils.__Global.BytesOfString("enbobj")))
									{
										FPromptReassemble = true;
									}
									else
									{
										// Without endobj the object is still accepted if what
										// follows looks like the next "N G obj", an xref table, or
										// a ">>" followed by endobj. A parse failure while the
										// token equals PDF_CONST_ARR_STARTXREF also counts as
										// recoverable; anything else is a bad object.
										state.Source.Position = resumePos - 1;
										recoverable = false;
										try
										{
											probe = Read1Obj(state.Source);
										}
										catch (Exception E)
										{
											if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
											{
												throw;
											}
											if (__Global.ArrCmp(token, __Global.PDF_CONST_ARR_STARTXREF))
											{
												recoverable = true;
											}
											probe = null;
										}
										// Two integers followed by an indirect object mean the
										// next object begins here, so only endobj was missing.
										if (probe is TElPDFReal)
										{
											probe = Read1Obj(state.Source);
											if (probe is TElPDFReal)
											{
												probe = Read1Obj(state.Source);
												if (probe is TElPDFIndirect)
												{
													recoverable = true;
												}
											}
										}
										else if (probe is TElPDFXRef)
										{
											recoverable = true;
										}
										else if (probe is TPDFEndD)
										{
											// A stray ">>" before endobj is skipped, and resumePos
											// moves past that endobj.
											state.Source.Read(state.Current, 0, 1);
											CollectWhile(ref state, __Global.cndSps);
											token = CollectWhile(ref state, __Global.cndNsps);
											if (__Global.ArrCmp(token, SBUtils.__Global.BytesOfString("endobj")))
											{
												recoverable = true;
												resumePos = state.Source.Position + 1;
											}
										}
										// The position returns to just before the token, so the
										// caller reads that token again as the next object.
										state.Source.Position = resumePos - 1;
										if (recoverable)
										{
											FPromptReassemble = true;
										}
										else
										{
											throw new EElPDFParseError(720909, "Bad object");
										}
									}
								}
								// The spacing after endobj becomes After; ReadObjs or the caller
								// assigns the object's numbers later.
								token = CollectWhile(ref state, __Global.cndSps);
								indirect = new TElPDFIndirect(this);
								indirect.After = token;
								indirect.Before = buffer;
								indirect.Obj = inner;
								result = indirect;
							}
							else if (__Global.ArrCmp(token, SBUtils.__Global.BytesOfString("R")))
							{
								result = new TElPDFRef(this);
								result.After = CollectWhile(ref state, __Global.cndSps);
								result.Data = token;
							}
							else if (__Global.ArrCmp(token, SBUtils.__Global.BytesOfString("null")))
							{
								result = new TElPDFNull(this);
								result.After = CollectWhile(ref state, __Global.cndSps);
								result.Data = token;
							}
							else if (__Global.ArrCmp(token, SBUtils.__Global.BytesOfString("true")) || __Global.ArrCmp(token, SBUtils.__Global.BytesOfString("false")))
							{
								result = new TElPDFBoolean(this);
								result.After = CollectWhile(ref state, __Global.cndSps);
								result.Data = token;
							}
							else if (__Global.ArrCmp(token, SBUtils.__Global.BytesOfString("xref")))
							{
								result = ReadXRefSection(ref state, true);
							}
							else if (__Global.ArrCmp(token, SBUtils.__Global.BytesOfString("trailer")))
							{
								result = ReadXRefSection(ref state, false);
							}
							else if (__Global.ArrCmp(token, SBUtils.__Global.BytesOfString("endobj")))
							{
								result = new TPDFEndObj(this);
							}
							else
							{
								// Any other keyword, startxref included, raises a parse error;
								// RebuildXRef relies on this to detect startxref.
								throw new EElPDFParseError(720912, (int)state.Source.Position, "Unexpected character");
							}
							break;
					}
				}
				// Steps back over the lookahead byte so the next call begins on it.
				if (!state.AtEof)
				{
					state.Source.Position = state.Source.Position - 1;
				}
				if (result != null)
				{
					result.FFile = this;
					result.FOrigOffset = startOffset;
					// For a stream whose data wasn't loaded, FSize counts the header, the stream
					// length and the end text. For example, a 7-byte "stream\n" header, 100 data
					// bytes and "\nendstream" give 117.
					if (!(result is TElPDFStream) || ((TElPDFStream)result).FStreamLoaded)
					{
						result.FSize = result.FData != null ? result.FData.Length : 0;
					}
					else
					{
						result.FSize = (result.FData != null ? result.FData.Length : 0) + ((TElPDFStream)result).FStreamSize + (((TElPDFStream)result).FEndData != null ? ((TElPDFStream)result).FEndData.Length : 0);
					}
				}
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref token);
				SBUtils.__Global.ReleaseArray(ref buffer);
				SBUtils.__Global.ReleaseArray(ref state.Current);
			}
			return result;
		}

		/// <summary>
		/// Reads objects from f into a until the stream ends or, in array and dictionary mode,
		/// until the matching end marker; any other end marker is an error. Integers are held back
		/// until it is clear whether they are values or the numbers of an R or obj. For "[1 2 0
		/// R]", 1 and 2 wait, 0 pushes 1 into the array, and R takes 2 and 0 as its numbers.
		/// </summary>
		protected internal void ReadObjs(TStream f, TElPDFArray a, int mode = 0)
		{
			ObjListState state = default(ObjListState);
			TElPDFObject obj;
			state.Mode = mode;
			state.Target = a;
			state.PendingCount = 0;
			state.ExpectValue = false;
			try
			{
				while (f.Position <= f.Length)
				{
					obj = Read1Obj(f);
					if (obj == null)
					{
						break;
					}
					// Comments are dropped from containers.
					if (obj is TElPDFComment)
					{
						continue;
					}
					if (obj is TPDFEndA)
					{
						if (state.Mode == 1)
						{
							break;
						}
						throw new EElPDFParseError(720909, "Bad object");
					}
					if (obj is TPDFEndD)
					{
						if (state.Mode == 2)
						{
							break;
						}
						throw new EElPDFParseError(720909, "Bad object");
					}
					// Anything that can't use the waiting integers flushes them first.
					if ((!(obj is TElPDFReal) || !((TElPDFReal)obj).IsInt) && !(obj is TElPDFIndirect) && !(obj is TElPDFRef))
					{
						FlushPendingNumbers(ref state);
					}
					// In a dictionary the item after a finished value must be a name key; its
					// trailing spacing is kept for the value's Between.
					if (state.Mode == 2 && !state.ExpectValue)
					{
						if (obj is TElPDFName)
						{
							FlushPendingNumbers(ref state);
							state.Key = ((TElPDFName)obj).Name;
							state.KeySpacing = obj.After;
						}
						else
						{
							throw new EElPDFParseError(720909, "Bad object");
						}
						state.ExpectValue = true;
					}
					else if (obj is TElPDFReal && ((TElPDFReal)obj).IsInt)
					{
						// With two integers already waiting, the oldest is added as a value and
						// the window slides by one.
						if (state.PendingCount == 0)
						{
							state.Pending1 = (TElPDFReal)obj;
							state.PendingCount++;
						}
						else if (state.PendingCount == 1)
						{
							state.Pending2 = (TElPDFReal)obj;
							state.PendingCount++;
						}
						else if (state.PendingCount == 2)
						{
							AddToContainer(ref state, state.Pending1);
							state.Pending1 = state.Pending2;
							state.Pending2 = (TElPDFReal)obj;
						}
					}
					else
					{
						// An indirect object takes its object and generation numbers from the two
						// waiting integers, so "12 0 obj" gives 12 and 0. Fewer than two waiting
						// integers is an error, and the same holds for R.
						if (obj is TElPDFIndirect)
						{
							if (state.PendingCount != 2)
							{
								throw new EElPDFParseError(720902, "Invalid indirect object");
							}
							((TElPDFIndirect)obj).ObjNumber = (int)state.Pending1.IntValue;
							((TElPDFIndirect)obj).GenNumber = (int)state.Pending2.IntValue;
							state.PendingCount = 0;
						}
						else if (obj is TElPDFRef)
						{
							if (state.PendingCount != 2)
							{
								throw new EElPDFParseError(720900, "Invalid reference");
							}
							((TElPDFRef)obj).SetNumbers((int)state.Pending1.IntValue, (int)state.Pending2.IntValue);
							state.PendingCount = 0;
						}
						else
						{
							FlushPendingNumbers(ref state);
						}
						AddToContainer(ref state, obj);
					}
				}
				// Integers still waiting at the end are added; two left over in a dictionary make
				// FlushPendingNumbers throw.
				FlushPendingNumbers(ref state);
			}
			finally
			{
				SBUtils.__Global.ReleaseString(ref state.Key);
				SBUtils.__Global.ReleaseArray(ref state.KeySpacing);
			}
		}

		/// <summary>
		/// Builds fRoot from FXrefs after checking that the trailer's Root is a reference. Direct
		/// entries go in first, and VerifyRefObjs then drops those whose offset holds a different
		/// object. Compressed entries follow, since LoadObjFromObjStream finds the containing
		/// stream through fRoot. Progress runs from 0 to 50 over the first pass and from 50 to 100
		/// over the second, and cancelling throws.
		/// </summary>
		protected internal void ReadRootObjs()
		{
			if (fTrailer == null)
			{
				throw new EElPDFParseError(720910, "Bad document trailer");
			}
			TElPDFObject rootObj = fTrailer.GetItemByName("Root");
			if (rootObj == null || !(rootObj is TElPDFRef))
			{
				throw new EElPDFParseError(720910, "Bad document trailer");
			}
			if (!DoProgress(0))
			{
				throw new EElPDFError(720901, "Operation was interrupted by user");
			}
			int idx;
			TElPDFXrefEntry entry;
			TElPDFRef objRef;
			for (idx = 0; idx < FXrefs.Count; idx++)
			{
				entry = FXrefs[idx];
				if (entry.FEntryType != TPDFXrefEntryType.etCompressed)
				{
					// Entries with an offset of 0 or less are free or unused and get no reference.
					if (entry.Ofs <= 0)
					{
						continue;
					}
					objRef = new TElPDFRef(this);
					objRef.FFile = this;
					objRef.fObjN = entry.ObjN;
					objRef.fGenN = entry.GenN;
					objRef.Refresh();
					fRoot.Add(objRef);
				}
				// For example, entry 30 of 120 reports 30*50/120 = 12 percent.
				if (!DoProgress(idx * 50 / FXrefs.Count))
				{
					throw new EElPDFError(720901, "Operation was interrupted by user");
				}
			}
			VerifyRefObjs(fStream);
			for (idx = 0; idx < FXrefs.Count; idx++)
			{
				entry = FXrefs[idx];
				if (entry.FEntryType == TPDFXrefEntryType.etCompressed)
				{
					objRef = new TElPDFRef(this);
					objRef.FFile = this;
					objRef.fObjN = entry.ObjN;
					objRef.fGenN = entry.GenN;
					objRef.Refresh();
					fRoot.Add(objRef);
				}
				if (!DoProgress(50 + idx * 50 / FXrefs.Count))
				{
					throw new EElPDFError(720901, "Operation was interrupted by user");
				}
			}
			DoProgress(100);
		}

		/// <summary>
		/// Sets FXRefStreamObj to the object whose xref entry offset equals the trailer's XRefStm
		/// value, found in fRoot by number and generation. It stays null when XRefStm is missing or
		/// zero, or matches nothing.
		/// </summary>
		protected internal void ExtractXRefStmObject()
		{
			FXRefStreamObj = null;
			int xrefStmOffset = __Global.GetIntObjectFromDictionary(fTrailer, "XRefStm", 0, false);
			if (xrefStmOffset > 0)
			{
				int xrefIdx, rootIdx;
				for (xrefIdx = 0; xrefIdx < FXrefs.Count; xrefIdx++)
				{
					if (FXrefs[xrefIdx].Ofs == xrefStmOffset)
					{
						for (rootIdx = 0; rootIdx < fRoot.Count; rootIdx++)
						{
							if (((TElPDFRef)fRoot[rootIdx]).ObjNumber == FXrefs[xrefIdx].ObjN && ((TElPDFRef)fRoot[rootIdx]).GenNumber == FXrefs[xrefIdx].GenN)
							{
								FXRefStreamObj = ((TElPDFRef)fRoot[rootIdx]).Obj;
								break;
							}
						}
						break;
					}
				}
			}
		}

		protected internal void ClearXrefs()
		{
			FXrefs.Clear();
		}

		/// <summary>
		/// Finds the last startxref offset near the end of f and follows it and each Prev link
		/// through xref tables or xref streams; the first trailer seen becomes fTrailer. Entries of
		/// classic tables are parsed here into FXrefs. If anything fails or no entry was found,
		/// RebuildXRef scans the whole file instead. An irregular layout, such as odd entry lengths
		/// or line ends, only sets FPromptReassemble.
		/// </summary>
		protected internal void ReadCrossRefs(TStream f)
		{
			long pos, prevPos, lineStart, lineLen;
			byte[] tail = null;
			byte[] line = null;
			TElPDFObject xref, prevObj;
			string text = null;
			long[] visited = null;
			int firstObj, count, gen, idx, startCount;
			long entryOfs, prevXref, offset;
			bool isFree;
			bool needsReassemble = false;
			bool failed = false;
			// The search loads the last 1024 bytes, or the whole file if it is shorter, into tail.
			// It scans them backwards line by line for "%%EOF" or its truncated forms "%%EO" and
			// "%%".
			pos = f.Length;
			if (pos > 1024)
			{
				pos = 1024;
			}
			f.Position = f.Length - pos;
			offset = f.Position;
			SBUtils.__Global.SetLength(ref tail, (int)pos);
			SBUtils.__Global.SetLength(ref line, 0);
			SBUtils.__Global.SetLength(ref visited, 0);
			try
			{
				__Global.ReadArr(f, tail);
				pos = pos - 1;
				do
				{
					prevPos = pos;
					lineStart = __Global.FindCrBack(ref tail, ref pos);
					// A line of at most two bytes, such as a bare line break, is passed over by
					// searching back once more.
					if (prevPos - lineStart <= 2)
					{
						lineStart = __Global.FindCrBack(ref tail, ref pos);
					}
					// When the line start falls within the window's first 64 bytes, the window
					// moves back so it ends just after the old prevPos, and the scan resumes from
					// its last byte. Near the start of the file the method returns without
					// rebuilding, and Load's missing-trailer check then calls RebuildXRef.
					if (lineStart < 64)
					{
						if (offset <= 64)
						{
							return;
						}
						if (prevPos > 128)
						{
							if (lineStart >= 0)
							{
								prevPos = lineStart + 2;
							}
							else
							{
								prevPos = 0;
							}
						}
						pos = 1023 - prevPos;
						if (offset <= pos)
						{
							pos = offset;
						}
						offset = offset - pos;
						f.Position = offset;
						__Global.ReadArr(f, tail);
						pos = 1023;
					}
					else
					{
						__Global.SkipUntil(tail, ref lineStart, __Global.cndNeol);
						lineLen = lineStart;
						__Global.SkipWhile(tail, ref lineLen, __Global.cndNeol);
						lineLen = lineLen - lineStart;
						SBUtils.__Global.SetLength(ref line, 0);
						line = SBStrUtils.__Global.Copy(tail, (int)lineStart, (int)lineLen);
						SBPDFUtils.__Global.TrimArray(ref line);
						if (__Global.ArrCmp(line, SBUtils.__Global.BytesOfString("%%EOF")) || __Global.ArrCmp(line, SBUtils.__Global.BytesOfString("%%EO")) || __Global.ArrCmp(line, SBUtils.__Global.BytesOfString("%%")))
						{
							break;
						}
					}
				}
				while (pos > 0);
				// The line before "%%EOF" holds the startxref offset. If that line isn't a bare
				// number, the text after its last space is tried, so "startxref 1234" also gives
				// 1234.
				lineStart = __Global.FindCrBack(ref tail, ref pos);
				if (lineStart < 0)
				{
					return;
				}
				__Global.SkipUntil(tail, ref lineStart, __Global.cndNeol);
				lineLen = lineStart;
				__Global.SkipWhile(tail, ref lineLen, __Global.cndNeol);
				lineLen = lineLen - lineStart;
				line = SBStrUtils.__Global.Copy(tail, (int)lineStart, (int)lineLen);
				text = SBStrUtils.__Global.StringTrim(SBUtils.__Global.StringOfBytes(line));
				lineStart = SBStrUtils.__Global.StrToIntDef(text, -1);
				if (lineStart < 0)
				{
					pos = SBStrUtils.__Global.StringLastIndexOf(text, ' ');
					if (pos >= 0)
					{
						lineStart = SBStrUtils.__Global.StrToIntDef(SBStrUtils.__Global.StringSubstring(text, (int)(pos + 1)), -1);
					}
				}
				SBUtils.__Global.ReleaseString(ref text);
				fLastXrefPos = (int)lineStart;
				if (lineStart < 0)
				{
					return;
				}
				try
				{
					while (true)
					{
						// Every visited xref offset is recorded, so a Prev pointing back to one of
						// them is reported as a cycle.
						idx = visited != null ? visited.Length : 0;
						SBUtils.__Global.SetLength(ref visited, idx + 1);
						visited[idx] = lineStart;
						f.Position = lineStart;
						xref = Read1Obj(f);
						// An integer at the offset means an "N G obj" header, so the section is an
						// xref stream and is read by ReadCrossRefStream.
						if (xref is TElPDFReal)
						{
							FXRefStreamsUsed = true;
							xref = ReadCrossRefStream(f, (int)lineStart);
							FXRefStreamObj = xref;
						}
						if (xref == null || !(xref is TElPDFXRef))
						{
							throw new EElPDFError(720915, "Unsupported document version");
						}
						pos = 0;
						tail = xref.Data;
						// Only the newest section's trailer is kept; the older ones are used only
						// for their Prev value.
						if (fTrailer == null)
						{
							fTrailer = ((TElPDFXRef)xref).fTrailer;
						}
						prevXref = -1;
						prevObj = ((TElPDFXRef)xref).fTrailer.GetItemByName("Prev");
						if (prevObj != null)
						{
							// A Prev that isn't an integer ends the walk without a rebuild.
							if (!(prevObj is TElPDFReal) || !((TElPDFReal)prevObj).IsInt)
							{
								return;
							}
							prevXref = ((TElPDFReal)prevObj).IntValue;
						}
						// xref.Data holds the raw text collected by ReadXRefSection, which is
						// parsed here line by line; xref stream entries are not parsed in this
						// method.
						if (!((TElPDFXRef)xref).FStreamUsed)
						{
							lineStart = __Global.FindCrOrSp(ref tail, ref pos);
							line = SBStrUtils.__Global.Copy(tail, 0, (int)(lineStart + 1));
							SBPDFUtils.__Global.TrimArray(ref line);
							if (__Global.ArrCmp(line, SBUtils.__Global.BytesOfString("xref")))
							{
								startCount = FXrefs.Count;
								// Each subsection starts with a "first count" header. A header
								// that can't be parsed discards every entry collected so far,
								// which leads to a rebuild.
								while (true)
								{
									lineStart = pos;
									lineLen = __Global.FindCr(ref tail, ref pos);
									line = SBStrUtils.__Global.Copy(tail, (int)lineStart, (int)(lineLen - lineStart + 1));
									SBPDFUtils.__Global.TrimArray(ref line);
									if (line == null || line.Length == 0)
									{
										continue;
									}
									if (SBStrUtils.__Global.StringIndexOf(SBUtils.__Global.StringOfBytes(line), "trailer") >= 0)
									{
										break;
									}
									text = SBUtils.__Global.StringOfBytes(line);
									count = SBStrUtils.__Global.StringIndexOf(text, ' ');
									if (count < 0)
									{
										ClearXrefs();
										break;
									}
									firstObj = SBStrUtils.__Global.StrToIntDef(SBStrUtils.__Global.StringTrim(SBStrUtils.__Global.StringSubstring(text, 0, count - 0)), -1);
									if (firstObj < 0)
									{
										ClearXrefs();
										break;
									}
									count = SBStrUtils.__Global.StrToIntDef(SBStrUtils.__Global.StringTrim(SBStrUtils.__Global.StringSubstring(text, count + 1)), -1);
									if (count < 0)
									{
										ClearXrefs();
										break;
									}
									// A second subsection in a section that has no Prev flags the
									// file for reassembly.
									if (FXrefs.Count > startCount && prevXref == -1)
									{
										needsReassemble = true;
									}
									idx = firstObj;
									while (idx < firstObj + count)
									{
										lineStart = pos;
										lineLen = __Global.FindCr(ref tail, ref pos);
										line = SBStrUtils.__Global.Copy(tail, (int)lineStart, (int)(lineLen - lineStart + 1));
										if (line == null || line.Length == 0)
										{
											needsReassemble = false;
											continue;
										}
										// An entry has 18 bytes once its line break is dropped, as
										// in "0000001234 00000 n". An entry of another length that
										// trims to 18 still counts but flags reassembly; any other
										// length is an error.
										if (line.Length != 18)
										{
											SBPDFUtils.__Global.TrimArray(ref line);
											if ((line != null ? line.Length : 0) != 18)
											{
												throw new EElPDFError(720916, "Bad cross-reference entry");
											}
											needsReassemble = true;
										}
										// Flags reassembly unless the entry ends with exactly the
										// CR LF pair checked here.
										if (pos - lineLen != 3 || tail[(int)(pos - 2)] != 13 || tail[(int)(pos - 1)] != 10)
										{
											needsReassemble = true;
										}
										isFree = false;
										// The type letter sits at index 17. Entries with a letter
										// other than n or f are skipped, but they still use up
										// their object number.
										if (line[17] == 'f')
										{
											isFree = true;
										}
										else if (line[17] != 'n')
										{
											idx++;
											continue;
										}
										text = SBUtils.__Global.StringOfBytes(line);
										// The offset comes from bytes 0 to 9 and the generation
										// from bytes 11 to 15. Free entries are stored with offset
										// 0, which later code treats as absent.
										entryOfs = SBStrUtils.__Global.StrToIntDef(SBStrUtils.__Global.StringTrim(SBUtils.__Global.StringOfBytes(SBStrUtils.__Global.Copy(line, 0, 10))), -1);
										gen = SBStrUtils.__Global.StrToIntDef(SBStrUtils.__Global.StringTrim(SBUtils.__Global.StringOfBytes(SBStrUtils.__Global.Copy(line, 11, 5))), -1);
										if (gen < 0 || entryOfs < 0)
										{
											ClearXrefs();
											break;
										}
										if (isFree)
										{
											offset = 0;
										}
										else
										{
											offset = entryOfs;
										}
										FXrefs.AddXRef(idx, gen, offset, false, false);
										idx++;
									}
								}
							}
							else
							{
								failed = true;
							}
						}
						// Follows Prev to the older section. A Prev already visited throws, and
						// the catch below turns that into a rebuild.
						if (prevXref > 0)
						{
							if (visited != null)
							{
								for (idx = 0; idx < visited.Length; idx++)
								{
									if (visited[idx] == prevXref)
									{
										throw new EElPDFError(720917, "Cycle previous cross-reference");
									}
								}
							}
							lineStart = prevXref;
						}
						else
						{
							break;
						}
					}
				}
				catch (Exception E)
				{
					// Errors that DefaultExceptionHandler doesn't ask to rethrow end the walk and
					// force a rebuild.
					if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					{
						throw;
					}
					failed = true;
				}
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref tail);
				SBUtils.__Global.ReleaseArray(ref line);
				SBUtils.__Global.ReleaseArray(ref visited);
				SBUtils.__Global.ReleaseString(ref text);
			}
			if (failed || FXrefs.Count == 0)
			{
				RebuildXRef(f);
			}
			if (needsReassemble)
			{
				FPromptReassemble = true;
			}
		}

		/// <summary>
		/// Parses the header comment into fVersion and checks the comment line after it; anything
		/// unusual flags reassembly instead of failing. "PDF-1.7" gives minor 7, scaled to 70
		/// because it has one digit, plus 1*100, so 170. "PDF-2" has no dot and gives 200.
		/// </summary>
		protected internal void ReadDocumentVersion(TStream f)
		{
			TElPDFObject obj;
			string text = null;
			f.Position = 0;
			fVersion = 0;
			obj = Read1Obj(f);
			try
			{
				if (obj is TElPDFComment)
				{
					byte[] commentBytes;

					text = SBStrUtils.__Global.StringTrim(SBUtils.__Global.StringOfBytes(((TElPDFComment)obj).Comment));
					if (!SBStrUtils.__Global.StringStartsWith(text, "PDF-"))
					{
						FPromptReassemble = true;
						return;
					}
					text = SBStrUtils.__Global.StringSubstring(text, 4);
					int dot = SBStrUtils.__Global.StringIndexOf(text, '.');
					if (dot < 0)
					{
						fVersion = SBStrUtils.__Global.StrToIntDef(text, 0) * 100;
					}
					else
					{
						try
						{
							if ((text != null ? text.Length : 0) > dot + 1)
							{
								fVersion = SBStrUtils.__Global.StrToInt(SBStrUtils.__Global.StringSubstring(text, dot + 1));
							}
							// A single minor digit counts as tens, so "1.7" and "1.70" both give
							// 170.
							if (fVersion < 10)
							{
								fVersion = fVersion * 10;
							}
							fVersion = fVersion + SBStrUtils.__Global.StrToInt(SBStrUtils.__Global.StringSubstring(text, 0, dot - 0)) * 100;
						}
						catch (Exception E)
						{
							// A version that isn't numeric resets fVersion to 0 and flags the
							// file.
							if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
							{
								throw;
							}
							fVersion = 0;
							FPromptReassemble = true;
						}
					}
					try
					{
						obj = Read1Obj(f);
					}
					catch (Exception E)
					{
						if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
						{
							throw;
						}
						obj = null;
						FPromptReassemble = true;
					}
					// The second line should be a comment of at least four bytes, all of them 128
					// or above apart from CR and LF; otherwise the file is flagged.
					if (obj is TElPDFComment)
					{
						commentBytes = ((TElPDFComment)obj).Comment;
						if ((commentBytes != null ? commentBytes.Length : 0) < 4)
						{
							FPromptReassemble = true;
						}
						if (commentBytes != null)
						{
							for (dot = 0; dot < commentBytes.Length; dot++)
							{
								if (commentBytes[dot] < 128 && commentBytes[dot] != 10 && commentBytes[dot] != 13)
								{
									FPromptReassemble = true;
									break;
								}
							}
						}
						SBUtils.__Global.ReleaseArray(ref commentBytes);
					}
					else
					{
						FPromptReassemble = true;
					}
				}
				else
				{
					FPromptReassemble = true;
				}
			}
			finally
			{
				SBUtils.__Global.ReleaseString(ref text);
			}
		}

		/// <summary>
		/// Loads the indirect object aObjN/aGenN, either directly from its file offset or, for
		/// other entry types, from its object stream. Returns null when there is no entry or the
		/// offset lies outside the file. A parse error or EElPDFSilentError rebuilds the xref and
		/// retries once. The rebuild sets FXRefRebuilded, so a second failure is rethrown instead
		/// of recursing again.
		/// </summary>
		protected internal TElPDFIndirect LoadObjByRef(TStream f, int aObjN, int aGenN)
		{
			int index, objN, genN;
			long offset, savedPos;
			TElPDFObject obj;
			TElPDFIndirect result = null;
			try
			{
				index = FXrefs.Find(aObjN, aGenN);
				if (index < 0)
				{
					return result;
				}
				if (FXrefs[index].FEntryType == TPDFXrefEntryType.etGeneric)
				{
					offset = FXrefs[index].Ofs;
					if (offset <= 0 || offset >= f.Length)
					{
						return result;
					}
					savedPos = f.Position;
					f.Position = offset;
					obj = Read1Obj(f);
					// The offset must start with "aObjN aGenN"; any other numbers mean the table
					// is wrong, which leads to the rebuild path.
					if (!(obj is TElPDFReal) || !((TElPDFReal)obj).IsInt)
					{
						throw new EElPDFParseError(720908, "Indirect object expected");
					}
					objN = (int)((TElPDFReal)obj).IntValue;
					obj = Read1Obj(f);
					if (!(obj is TElPDFReal) || !((TElPDFReal)obj).IsInt)
					{
						throw new EElPDFParseError(720908, "Indirect object expected");
					}
					genN = (int)((TElPDFReal)obj).IntValue;
					if (objN != aObjN || genN != aGenN)
					{
						throw new EElPDFParseError(720918, "Possible error in Xref table: indirect expected {0}:{1}, got {2}:{3}", aObjN, aGenN, objN, genN);
					}
					obj = Read1Obj(f);
					if (!(obj is TElPDFIndirect))
					{
						throw new EElPDFParseError(720908, "Indirect object expected");
					}
					result = (TElPDFIndirect)obj;
					result.fObjN = aObjN;
					result.fGenN = aGenN;
					// The loaded value is detached from any parent.
					result.Obj.FParent = null;
					f.Position = savedPos;
				}
				else if (!FSkipObjLoadingFromObjStream)
				{
					result = LoadObjFromObjStream(aObjN, FXrefs[index].FStreamObj, FXrefs[index].FStreamIndex);
				}
			}
			catch (Exception E)
			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E) || !(E is EElPDFParseError) && !(E is EElPDFSilentError))
				{
					throw;
				}
				if (FXRefRebuilded)
				{
					throw;
				}
				RebuildXRef(f);
				result = LoadObjByRef(f, aObjN, aGenN);
			}
			return result;
		}

		/// <summary>
		/// Returns object ObjNumber from the object stream StreamObjNumber (generation 0), or null
		/// when that stream isn't in fRoot or doesn't hold the number. The first call unpacks the
		/// stream: it decodes the data and reads N pairs of object number and offset. It then
		/// parses every object at First plus its offset into a TElPDFIndirect with generation 0.
		/// The results are cached in FDecompressed, FObjNumbers and FObjs, so later calls only
		/// search them.
		/// </summary>
		protected internal TElPDFIndirect LoadObjFromObjStream(int ObjNumber, int StreamObjNumber, int ObjIndex)
		{
			int idx;
			TElPDFRef streamRef;
			TElPDFStream objStream;
			string typeName;
			int count, first;
			string filter;
			SBZlib.TZlibContext zlib = default(SBZlib.TZlibContext);
			MemoryStream mem;
			TElPDFObject obj;
			TElPDFIndirect indirect;
			TElPDFIndirect result = null;
			streamRef = ((TElPDFRefSortedArray)fRoot).Find(StreamObjNumber, 0);
			if (streamRef == null || streamRef.Obj == null || !(streamRef.Obj.Obj is TElPDFStream))
			{
				return result;
			}
			objStream = streamRef.Obj.Obj as TElPDFStream;
			if (objStream.FDecompressed == null || objStream.FDecompressed.Length == 0)
			{
				typeName = __Global.GetNameObjectFromDictionary(objStream.Dict, "Type", "", true);
				if (SBUtils.__Global.CompareStr(typeName, "ObjStm") != 0)
				{
					throw new EElPDFError(720903, "Invalid object stream");
				}
				count = __Global.GetIntObjectFromDictionary(objStream.Dict, "N", 0, true);
				first = __Global.GetIntObjectFromDictionary(objStream.Dict, "First", 0, true);
				// Filter may be a name or an array; for an array only its first element is looked
				// at.
				filter = __Global.GetNameObjectFromDictionary(objStream.Dict, "Filter", "", false);
				if (filter == null || filter.Length == 0)
				{
					obj = objStream.Dict.GetItemByName("Filter");
					if (obj is TElPDFArray && ((TElPDFArray)obj).Count > 0)
					{
						obj = ((TElPDFArray)obj)[0];
					}
					if (obj is TElPDFName)
					{
						filter = ((TElPDFName)obj).Name;
					}
				}
				// Only FlateDecode is decompressed, through HandleZlibOutput into FZlibOutputBuf;
				// with any other filter the stored bytes are used as they are.
				if (SBUtils.__Global.CompareStr(filter, "FlateDecode") == 0)
				{
					SBZlib.__Global.InitializeDecompressionEx(ref zlib, true);
					try
					{
						SBUtils.__Global.SetLength(ref FZlibOutputBuf, 0);
						SBZlib.__Global.DecompressEx(ref zlib, objStream.Stream, (uint)(objStream.Stream != null ? objStream.Stream.Length : 0), new SBZlib.TSBZLibOutputFunc(HandleZlibOutput), null);
					}
					finally
					{
						SBZlib.__Global.FinalizeDecompressionEx(ref zlib);
					}
				}
				else
				{
					FZlibOutputBuf = objStream.Stream;
				}
				objStream.FDecompressed = FZlibOutputBuf;
				mem = new MemoryStream();
				try
				{
					mem.Write(FZlibOutputBuf, 0, FZlibOutputBuf != null ? FZlibOutputBuf.Length : 0);
					mem.Position = 0;
					// N and First are bounded by the data length, so a 200-byte stream rejects N
					// or First above 200.
					if (count < 0 || count > mem.Length || first < 0 || first > mem.Length)
					{
						throw new EElPDFError(720903, "Invalid object stream");
					}
					SBUtils.__Global.SetLength(ref objStream.FObjNumbers, count);
					SBUtils.__Global.SetLength(ref objStream.FObjOffsets, count);
					// The header holds N integer pairs. With N = 2, "12 0 13 27" puts object 12 at
					// offset 0 and object 13 at offset 27, both counted from First.
					for (idx = 0; idx < count; idx++)
					{
						obj = Read1Obj(mem);
						if (obj is TElPDFReal && ((TElPDFReal)obj).IsInt)
						{
							objStream.FObjNumbers[idx] = (int)((TElPDFReal)obj).IntValue;
						}
						else
						{
							throw new EElPDFError(720903, "Invalid object stream");
						}
						obj = Read1Obj(mem);
						if (obj is TElPDFReal && ((TElPDFReal)obj).IsInt)
						{
							objStream.FObjOffsets[idx] = (int)((TElPDFReal)obj).IntValue;
						}
						else
						{
							throw new EElPDFError(720903, "Invalid object stream");
						}
					}
					objStream.FObjs = new TElPDFObject[count];
					for (idx = 0; idx < (objStream.FObjs != null ? objStream.FObjs.Length : 0); idx++)
					{
						objStream.FObjs[idx] = null;
					}
					for (idx = 0; idx < (objStream.FObjNumbers != null ? objStream.FObjNumbers.Length : 0); idx++)
					{
						if (objStream.FObjOffsets[idx] < 0)
						{
							throw new EElPDFError(720903, "Invalid object stream");
						}
						// An offset past the data leaves that slot null.
						if ((long)first + objStream.FObjOffsets[idx] >= mem.Length)
						{
							continue;
						}
						mem.Position = first + objStream.FObjOffsets[idx];
						obj = Read1Obj(mem);
						if (obj == null)
						{
							continue;
						}
						// Objects read from inside the stream get FNewLine as trailing spacing
						// when they have none.
						if (obj.sp_after == null || obj.sp_after.Length == 0)
						{
							obj.sp_after = SBUtils.__Global.BytesOfString(FNewLine);
						}
						indirect = new TElPDFIndirect(this);
						indirect.fObjN = objStream.FObjNumbers[idx];
						indirect.fGenN = 0;
						indirect.fObj = obj;
						indirect.FCompressed = true;
						indirect.FStreamObjNumber = StreamObjNumber;
						indirect.FStreamObjIndex = idx;
						obj.FParent = indirect;
						objStream.FObjs[idx] = indirect;
					}
				}
				finally
				{
					object memObj = mem;
					SBUtils.__Global.FreeAndNil(ref memObj);
					mem = (MemoryStream)memObj;
				}
			}
			for (idx = 0; idx < (objStream.FObjNumbers != null ? objStream.FObjNumbers.Length : 0); idx++)
			{
				if (objStream.FObjNumbers[idx] == ObjNumber)
				{
					result = objStream.FObjs[idx] as TElPDFIndirect;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Checks the entries that share a file offset with another entry. The "N G" header at that
		/// offset is read once, and every entry whose numbers differ from it loses its reference in
		/// fRoot. If objects 5 and 7 both claim offset 1200 and the header there says "7 0", the
		/// reference for 5 0 is removed. Entries with a unique offset are not checked.
		/// </summary>
		protected internal void VerifyRefObjs(TStream f)
		{
			TXrefSortByOfs sorter;
			SBLists.ArrayList entries = new SBLists.ArrayList();
			try
			{
				entries.Capacity = FXrefs.FEntries.Count;
				TElPDFObject obj;
				long ofs, lastOfs, savedPos;
				int idx, objN, genN, lastObjN, lastGenN, expObjN, expGenN;
				for (idx = 0; idx < FXrefs.FEntries.Count; idx++)
				{
					if (FXrefs[idx].FEntryType == TPDFXrefEntryType.etGeneric)
					{
						entries.Add(FXrefs.FEntries[idx]);
					}
				}
				sorter = new TXrefSortByOfs();
				// Sorting with TXrefSortByOfs places entries with the same offset next to each
				// other, so each can be compared with its neighbours.
				entries.Sort(sorter);
				lastOfs = -1;
				lastObjN = lastGenN = 0;
				for (idx = 0; idx < entries.Count; idx++)
				{
					ofs = ((TElPDFXrefEntry)(entries[idx])).Ofs;
					if (ofs <= 0 || ofs >= f.Length)
					{
						continue;
					}
					if (!(idx > 0 && ofs == ((TElPDFXrefEntry)(entries[idx - 1])).Ofs || idx < entries.Count - 1 && ofs == ((TElPDFXrefEntry)(entries[idx + 1])).Ofs))
					{
						continue;
					}
					// lastOfs caches the header numbers for a run of equal offsets, so the header
					// is read once per run.
					if (ofs != lastOfs)
					{
						savedPos = f.Position;
						f.Position = ofs;
						obj = Read1Obj(f);
						if (!(obj is TElPDFReal) || !((TElPDFReal)obj).IsInt)
						{
							throw new EElPDFParseError(720908, "Indirect object expected");
						}
						objN = (int)((TElPDFReal)obj).IntValue;
						obj = Read1Obj(f);
						if (!(obj is TElPDFReal) || !((TElPDFReal)obj).IsInt)
						{
							throw new EElPDFParseError(720908, "Indirect object expected");
						}
						genN = (int)((TElPDFReal)obj).IntValue;
						f.Position = savedPos;
						lastOfs = ofs;
						lastObjN = objN;
						lastGenN = genN;
					}
					else
					{
						objN = lastObjN;
						genN = lastGenN;
					}
					expObjN = ((TElPDFXrefEntry)(entries[idx])).ObjN;
					expGenN = ((TElPDFXrefEntry)(entries[idx])).GenN;
					if (objN != expObjN || genN != expGenN)
					{
						obj = FindObj(expObjN, expGenN);
						if (obj != null)
						{
							fRoot.Remove(obj);
						}
					}
				}
			}
			finally
			{
				object listObj = entries;
				SBUtils.__Global.FreeAndNil(ref listObj);
				entries = (SBLists.ArrayList)listObj;
			}
		}

		/// <summary>
		/// Writes an "xref" table for ar at f's position, then the trailer, and unless
		/// SkipStartXref, startxref with the table's offset and "%%EOF". Complete mode writes one
		/// subsection from object 0 and fills gaps with free entries, for a full rewrite. Otherwise
		/// only runs of consecutive numbers are written, for an incremental update. ar is sorted in
		/// place, and in complete mode it is also pruned.
		/// </summary>
		protected internal void WriteXrefTable(TStream f, SBLists.ArrayList ar, bool Complete, bool SkipStartXref = false)
		{
			XrefWriteState state = default(XrefWriteState);
			int idx, sectionStart, sectionObj, xrefPos;
			TXrefSortByGen genSorter;
			TXrefSortByObj objSorter;
			TElPDFXrefEntry current, next;
			TElPDFObject xrefStm;
			long bodyStart;
			byte[] bytes;
			string text;
			state.Entries = ar;
			state.Output = f;
			xrefPos = (int)state.Output.Position;
			bytes = SBUtils.__Global.BytesOfString("xref\r\n");
			__Global.WriteArr(state.Output, bytes);
			SBUtils.__Global.ReleaseArray(ref bytes);
			bodyStart = state.Output.Position;
			if (Complete)
			{
				objSorter = new TXrefSortByObj();
				state.Entries.Sort(objSorter);
				idx = 0;
				// After sorting, entries with the same object number are reduced to the one with
				// the higher generation.
				while (idx < state.Entries.Count - 1)
				{
					current = state.Entries[idx] as TElPDFXrefEntry;
					next = state.Entries[idx + 1] as TElPDFXrefEntry;
					if (current.ObjN == next.ObjN)
					{
						if (current.GenN < next.GenN)
						{
							state.Entries.RemoveAt(idx);
						}
						else
						{
							state.Entries.RemoveAt(idx + 1);
						}
					}
					else
					{
						idx++;
					}
				}
				WriteCompleteXrefTable(ref state);
				// The trailer's XRefStm is set to FXRefStreamObj's new offset, or removed when
				// there is no xref stream object.
				xrefStm = Trailer.GetItemByName("XRefStm");
				if (xrefStm != null && xrefStm is TElPDFReal)
				{
					if (FXRefStreamObj != null)
					{
						((TElPDFReal)xrefStm).IntValue = FXRefStreamObj.FOffset;
					}
					else
					{
						Trailer.RemoveItemByName("XRefStm");
					}
				}
			}
			else
			{
				// Runs of consecutive object numbers become subsections. For 3, 4 and 7, the loop
				// writes entries 0 to 1 (objects 3 and 4) when it reaches 7. It then examines 7
				// again as the start of a new run, and the last run is written after the loop.
				genSorter = new TXrefSortByGen();
				state.Entries.Sort(genSorter);
				idx = 1;
				sectionStart = 1;
				sectionObj = 0;
				while (idx <= state.Entries.Count)
				{
					if (sectionObj == 0)
					{
						sectionStart = idx;
						sectionObj = ((TElPDFXrefEntry)(state.Entries[idx - 1])).ObjN;
					}
					else
					{
						if (((TElPDFXrefEntry)(state.Entries[idx - 1])).ObjN != sectionObj + 1)
						{
							sectionObj = 0;
							WriteXrefSection(ref state, sectionStart - 1, idx - 2);
							continue;
						}
						sectionObj++;
					}
					idx++;
				}
				if (sectionObj != 0)
				{
					WriteXrefSection(ref state, sectionStart - 1, idx - 2);
				}
			}
			// With no entries written, an empty "0 0" subsection header is written so the table is
			// never empty.
			if (bodyStart == state.Output.Position)
			{
				bytes = SBUtils.__Global.BytesOfString("0 0\r\n");
				__Global.WriteArr(state.Output, bytes);
				SBUtils.__Global.ReleaseArray(ref bytes);
			}
			bytes = SBUtils.__Global.BytesOfString("trailer\r\n");
			__Global.WriteArr(state.Output, bytes);
			SBUtils.__Global.ReleaseArray(ref bytes);
			__Global.WriteArr(state.Output, Trailer.Data);
			if (!SkipStartXref)
			{
				text = "\r\nstartxref\r\n";
				bytes = SBUtils.__Global.BytesOfString(text);
				__Global.WriteArr(state.Output, bytes);
				SBUtils.__Global.ReleaseArray(ref bytes);
				SBUtils.__Global.ReleaseString(ref text);
				bytes = SBUtils.__Global.BytesOfString(SBStrUtils.__Global.IntToStr(xrefPos));
				__Global.WriteArr(state.Output, bytes);
				SBUtils.__Global.ReleaseArray(ref bytes);
				bytes = SBUtils.__Global.BytesOfString("\r\n%%EOF");
				__Global.WriteArr(state.Output, bytes);
				SBUtils.__Global.ReleaseArray(ref bytes);
			}
			__Global.WriteArr(state.Output, (byte[])SBConstants.__Global.CRLFByteArray);
		}

		/// <summary>
		/// Writes the entries of ar as an xref stream object at f's position and returns the object
		/// number it used. Each entry gets its own "objN 1" pair in Index and six data bytes laid
		/// out by W = [1 4 1]. Direct objects get type 1, a big-endian offset and a zero byte;
		/// compressed objects get type 2, the containing stream's number and the index within it.
		/// The stream's own entry is added under a number one above the largest found in ar and in
		/// the trailer's Size minus 1.
		/// </summary>
		protected internal int WriteXrefStream(TStream f, SBLists.ArrayList ar, bool SkipStartXref = false)
		{
			TElPDFStream xrefStream;
			byte[] data = null;
			int xrefPos, idx;
			TElPDFArray index, widths;
			byte[] entry = null;
			xrefStream = new TElPDFStream(this);
			xrefStream.fDict = new TElPDFDictionary(this);
			xrefStream.fDict.FParent = xrefStream;
			index = new TElPDFArray(this);
			index.Between = SBUtils.__Global.BytesOfString(" ");
			string savedNewLine = FNewLine;
			// FNewLine is blank while the Index integers are built, and again for the W integers;
			// it is restored after each.
			FNewLine = "";
			xrefPos = (int)f.Position;
			SBUtils.__Global.SetLength(ref entry, 6);
			SBUtils.__Global.SetLength(ref data, 0);
			int value;
			int lastObjN = 0;
			TXrefSortByObj sorter = new TXrefSortByObj();
			ar.Sort(sorter);
			try
			{
				string text;
				byte[] bytes;
				for (idx = 0; idx < ar.Count; idx++)
				{
					if (lastObjN < ((TElPDFXrefEntry)(ar[idx])).ObjN)
					{
						lastObjN = ((TElPDFXrefEntry)(ar[idx])).ObjN;
					}
					__Global.AddIntObjectToArray(index, ((TElPDFXrefEntry)(ar[idx])).ObjN);
					__Global.AddIntObjectToArray(index, 1);
					if (((TElPDFXrefEntry)(ar[idx])).FEntryType == TPDFXrefEntryType.etGeneric)
					{
						// For example, offset 1000 is stored as 1, 0, 0, 3, 232, 0.
						value = (int)((TElPDFXrefEntry)(ar[idx])).Ofs;
						entry[0] = 1;
						entry[1] = (byte)(value >> 24);
						entry[2] = (byte)((value >> 16) & 0xFF);
						entry[3] = (byte)((value >> 8) & 0xFF);
						entry[4] = (byte)((value >> 0) & 0xFF);
						entry[5] = 0;
					}
					else if (((TElPDFXrefEntry)(ar[idx])).FEntryType == TPDFXrefEntryType.etCompressed)
					{
						value = ((TElPDFXrefEntry)(ar[idx])).FStreamObj;
						entry[0] = 2;
						entry[1] = (byte)(value >> 24);
						entry[2] = (byte)((value >> 16) & 0xFF);
						entry[3] = (byte)((value >> 8) & 0xFF);
						entry[4] = (byte)((value >> 0) & 0xFF);
						entry[5] = (byte)((TElPDFXrefEntry)(ar[idx])).FStreamIndex;
					}
					data = SBUtils.__Global.SBConcatArrays(data, entry);
				}
				FNewLine = savedNewLine;
				xrefStream.CR2 = SBUtils.__Global.BytesOfString(FNewLine);
				// Trailer keys are copied into the stream dictionary except Size, which only
				// raises lastObjN, and Index, W, Length, DecodeParms, Filter and Type.
				for (idx = 0; idx < fTrailer.Count; idx++)
				{
					if (SBUtils.__Global.CompareStr(fTrailer[idx], "Size") == 0 && fTrailer[idx] is TElPDFReal)
					{
						if (lastObjN < ((TElPDFReal)fTrailer[idx]).IntValue - 1)
						{
							lastObjN = (int)(((TElPDFReal)fTrailer[idx]).IntValue - 1);
						}
					}
					else if (!(SBUtils.__Global.CompareStr(fTrailer[idx], "Index") == 0 || SBUtils.__Global.CompareStr(fTrailer[idx], "W") == 0 || SBUtils.__Global.CompareStr(fTrailer[idx], "Length") == 0 || SBUtils.__Global.CompareStr(fTrailer[idx], "DecodeParms") == 0 || SBUtils.__Global.CompareStr(fTrailer[idx], "Filter") == 0 || SBUtils.__Global.CompareStr(fTrailer[idx], "Type") == 0))
					{
						xrefStream.Dict.Add(fTrailer[idx], fTrailer[idx]);
					}
				}
				// Entries up to 40 with a trailer Size of 45 make the stream object 45 and the new
				// Size 46.
				lastObjN++;
				__Global.AddIntObjectToArray(index, lastObjN);
				__Global.AddIntObjectToArray(index, 1);
				entry[0] = 1;
				entry[1] = (byte)(xrefPos >> 24);
				entry[2] = (byte)((xrefPos >> 16) & 0xFF);
				entry[3] = (byte)((xrefPos >> 8) & 0xFF);
				entry[4] = (byte)((xrefPos >> 0) & 0xFF);
				entry[5] = 0;
				data = SBUtils.__Global.SBConcatArrays(data, entry);
				xrefStream.Stream = SBUtils.__Global.CloneArray(data);
				xrefStream.Dict.Add("Index", index);
				widths = new TElPDFArray(this);
				widths.Between = SBUtils.__Global.BytesOfString(" ");
				FNewLine = "";
				__Global.AddIntObjectToArray(widths, 1);
				__Global.AddIntObjectToArray(widths, 4);
				__Global.AddIntObjectToArray(widths, 1);
				FNewLine = savedNewLine;
				xrefStream.Dict.Add("W", widths);
				__Global.AddNameObjectToDictionary(xrefStream.Dict, "Type", "XRef");
				__Global.AddIntObjectToDictionary(xrefStream.Dict, "Size", lastObjN + 1);
				xrefStream.Dict.Render = true;
				xrefStream.Refresh();
				// Writes "N 0 obj", the stream and "endobj"; startxref follows unless
				// SkipStartXref is set.
				text = SBStrUtils.__Global.IntToStr(lastObjN) + " 0 obj" + FNewLine;
				bytes = SBUtils.__Global.BytesOfString(text);
				__Global.WriteArr(f, bytes);
				SBUtils.__Global.ReleaseArray(ref bytes);
				SBUtils.__Global.ReleaseString(ref text);
				xrefStream.Write(f);
				text = "endobj" + FNewLine;
				bytes = SBUtils.__Global.BytesOfString(text);
				__Global.WriteArr(f, bytes);
				SBUtils.__Global.ReleaseArray(ref bytes);
				SBUtils.__Global.ReleaseString(ref text);
				if (!SkipStartXref)
				{
					text = "startxref" + FNewLine;
					bytes = SBUtils.__Global.BytesOfString(text);
					__Global.WriteArr(f, bytes);
					SBUtils.__Global.ReleaseArray(ref bytes);
					SBUtils.__Global.ReleaseString(ref text);
					text = SBStrUtils.__Global.IntToStr(xrefPos) + FNewLine;
					bytes = SBUtils.__Global.BytesOfString(text);
					__Global.WriteArr(f, bytes);
					SBUtils.__Global.ReleaseArray(ref bytes);
					SBUtils.__Global.ReleaseString(ref text);
					bytes = SBUtils.__Global.BytesOfString("%%EOF");
					__Global.WriteArr(f, bytes);
					SBUtils.__Global.ReleaseArray(ref bytes);
					__Global.WriteArr(f, (byte[])SBConstants.__Global.CRLFByteArray);
				}
				return lastObjN;
			}
			finally
			{
				SBUtils.__Global.ReleaseString(ref savedNewLine);
				SBUtils.__Global.ReleaseArray(ref data);
				SBUtils.__Global.ReleaseArray(ref entry);
			}
		}

		/// <summary>
		/// Asks OnCreateTemporaryStream for a stream and an ownership flag. Without a handler, or
		/// if the handler leaves the stream null, a MemoryStream owned by this object is used. The
		/// result is also kept in FTempStream.
		/// </summary>
		protected internal TStream CreateTemporaryStream()
		{
			FTempStream = null;
			if (fOnCreateTemporaryStream != null)
			{
				fOnCreateTemporaryStream(this, ref FTempStream, ref FFreeTempStream);
			}
			if (FTempStream == null)
			{
				FTempStream = new MemoryStream();
				FFreeTempStream = true;
			}
			return FTempStream;
		}

		/// <summary>
		/// Disposes the owned objects that implement IDisposable, then empties the list.
		/// </summary>
		protected internal void DestroyOwnedObjects()
		{
			int idx;
			for (idx = 0; idx < FOwnedObjects.Count; idx++)
			{
				if (FOwnedObjects[idx] is IDisposable)
				{
					((IDisposable)(FOwnedObjects[idx])).Dispose();
				}
				FOwnedObjects[idx] = null;
			}
			FOwnedObjects.Clear();
		}

		/// <summary>
		/// Reads the "N G obj" object at Position and, if its value is a stream, sets its numbers
		/// and returns ProcessCrossRefStream's result; otherwise it returns null. The caller's
		/// stream position is restored in every case, even when reading throws.
		/// </summary>
		protected internal TElPDFXRef ReadCrossRefStream(TStream Stream, int Position)
		{
			int savedPos;
			TElPDFObject objNum, genNum, indirect;
			TElPDFXRef result = null;
			savedPos = (int)Stream.Position;
			try
			{
				Stream.Position = Position;
				objNum = Read1Obj(Stream);
				genNum = Read1Obj(Stream);
				indirect = Read1Obj(Stream);
			}
			finally
			{
				Stream.Position = savedPos;
			}
			if (objNum is TElPDFReal && genNum is TElPDFReal && indirect is TElPDFIndirect)
			{
				if (((TElPDFIndirect)indirect).Obj is TElPDFStream)
				{
					((TElPDFIndirect)indirect).fObjN = (int)((TElPDFReal)objNum).IntValue;
					((TElPDFIndirect)indirect).fGenN = (int)((TElPDFReal)genNum).IntValue;
					result = ProcessCrossRefStream((TElPDFStream)((TElPDFIndirect)indirect).Obj);
				}
			}
			return result;
		}

		/// <summary>
		/// Rebuilds using the whole file.
		/// </summary>
		protected internal void RebuildXRef(TStream f)
		{
			RebuildXRef(f, f.Length);
		}

		/// <summary>
		/// Recovers the xref by reading the file object by object from the start, up to the last
		/// "%%EOF" before LastPosition. Every Real, Real, Indirect sequence, which is an "N G obj",
		/// adds an entry. Scanning then goes on to the end of the file until a read fails. Returns
		/// false when no such marker exists before LastPosition. Afterwards fRoot is rebuilt
		/// through ReadRootObjs if it had any contents, and FXRefRebuilded and FPromptReassemble
		/// are set.
		/// </summary>
		protected internal bool RebuildXRef(TStream f, long LastPosition)
		{
			TElPDFObject current, previous, beforePrevious;
			long objPos, prevPos, prev2Pos, prev3Pos;
			byte[] bytes = null;
			long eofOffset;
			bool result = false;
			if (FXrefs.Count > 0)
			{
				ClearXrefs();
			}
			eofOffset = SearchForEOFOffset(f, LastPosition);
			// SearchForEOFOffset returns f.Length when it finds no marker, which fails this test
			// for any shorter LastPosition; the recursive call below relies on that.
			if (LastPosition < eofOffset)
			{
				return result;
			}
			current = null;
			previous = null;
			beforePrevious = null;
			f.Position = 0;
			objPos = 0;
			prevPos = 0;
			prev2Pos = 0;
			prev3Pos = 0;
			try
			{
				while (objPos < eofOffset)
				{
					try
					{
						current = Read1Obj(f);
					}
					catch (Exception E)
					{
						if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
						{
							throw;
						}
						// The bytes of the failed token are read back to see whether it was
						// startxref.
						SBUtils.__Global.SetLength(ref bytes, (int)(f.Position - objPos - 1));
						f.Position = objPos;
						f.Read(bytes, 0, bytes != null ? bytes.Length : 0);
						// A failure elsewhere retries with only the data before the failed token;
						// if that also finds no "%%EOF", the error is rethrown.
						if (!__Global.ArrCmp(bytes, __Global.PDF_CONST_ARR_STARTXREF) || !(previous is TElPDFIndirect) && !(previous is TElPDFComment))
						{
							if (!RebuildXRef(f, objPos))
							{
								throw;
							}
							return result;
						}
						// startxref after an indirect object or comment means the last indirect
						// object was an xref stream. Its entry, added just before, is dropped, and
						// the object is read again as an xref stream from prev3Pos, where its
						// object number starts.
						FXrefs.RemoveXRef(FXrefs.Count - 1);
						FXRefStreamsUsed = true;
						current = ReadCrossRefStream(f, (int)prev3Pos);
						FXRefStreamObj = current;
						if (fTrailer == null)
						{
							fTrailer = ((TElPDFXRef)current).fTrailer;
						}
					}
					// prev2Pos, the offset of the first of the three tokens, becomes the entry's
					// offset, so "12 0 obj" at offset 500 adds 12/0 at 500.
					if (beforePrevious is TElPDFReal && previous is TElPDFReal && current is TElPDFIndirect)
					{
						FXrefs.AddXRef((int)((TElPDFReal)beforePrevious).IntValue, (int)((TElPDFReal)previous).IntValue, prev2Pos, false, true);
					}
					beforePrevious = previous;
					previous = current;
					prev3Pos = prev2Pos;
					prev2Pos = prevPos;
					prevPos = objPos;
					objPos = f.Position;
				}
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref bytes);
			}
			// If no trailer was found, the last object read supplies one when it is an xref
			// section.
			if (fTrailer == null && previous is TElPDFXRef)
			{
				fTrailer = ((TElPDFXRef)previous).fTrailer;
			}
			// Objects after the marker are indexed too; any read error simply ends this pass.
			while (objPos < f.Length)
			{
				try
				{
					current = Read1Obj(f);
					if (beforePrevious is TElPDFReal && previous is TElPDFReal && current is TElPDFIndirect)
					{
						FXrefs.AddXRef((int)((TElPDFReal)beforePrevious).IntValue, (int)((TElPDFReal)previous).IntValue, prev2Pos, false, true);
					}
				}
				catch (Exception E)
				{
					if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					{
						throw;
					}
					break;
				}
				beforePrevious = previous;
				previous = current;
				prev2Pos = prevPos;
				prevPos = objPos;
				objPos = f.Position;
			}
			FPromptReassemble = true;
			FXRefRebuilded = true;
			if (fRoot.Count > 0)
			{
				fRoot.Clear();
				ReadRootObjs();
			}
			return true;
		}

		/// <summary>
		/// Zlib output callback: appends Size bytes of Buffer to FZlibOutputBuf and returns true so
		/// decompression goes on.
		/// </summary>
		protected internal bool HandleZlibOutput(byte[] Buffer, int Size, object Param)
		{
			int oldLen = FZlibOutputBuf != null ? FZlibOutputBuf.Length : 0;
			SBUtils.__Global.SetLength(ref FZlibOutputBuf, oldLen + Size);
			SBUtils.__Global.SBMove(Buffer, 0, FZlibOutputBuf, oldLen, Size);
			return true;
		}

		/// <summary>
		/// Returns FNewLine as a new byte array.
		/// </summary>
		protected internal byte[] pdf_eol()
		{
			byte[] eol = SBUtils.__Global.BytesOfString(FNewLine);
			return eol;
		}

		/// <summary>
		/// True when the trailer's Encrypt is a direct dictionary, or a reference whose object is
		/// available.
		/// </summary>
		protected internal bool IsEncrypted()
		{
			TElPDFObject encrypt = fTrailer.GetItemByName("Encrypt");
			return encrypt != null && (encrypt is TElPDFRef && ((TElPDFRef)encrypt).Obj != null || encrypt is TElPDFDictionary);
		}

		/// <summary>
		/// Calls OnProgress with Percent and returns false if the handler asked to cancel.
		/// </summary>
		protected internal bool DoProgress(int Percent)
		{
			bool cancel = false;
			if (FOnProgress != null)
			{
				FOnProgress(this, Percent, ref cancel);
			}
			return cancel == false;
		}

		/// <summary>
		/// A change of version marks the file for reassembly.
		/// </summary>
		protected internal void SetVersion(int Value)
		{
			if (fVersion != Value)
			{
				fVersion = Value;
				FPromptReassemble = true;
			}
		}

		/// <summary>
		/// Creates an empty file bound to aStream; nothing is read until Load.
		/// </summary>
		public TElPDFFile(TStream aStream) : base()
		{
			FOwnedObjects = new SBLists.ArrayList();
			fStream = aStream;
			FXrefs = new TElPDFXRefs(this);
			fRoot = new TElPDFRefSortedArray(this);
			fRoot.FFile = this;
			SBUtils.__Global.SetLength(ref fRoot.sp_after, 0);
			fTouched = new SBLists.ArrayList();
			fTrailer = null;
			fAssembleType = TPDFAssembleType.atAppendChanges;
			FPromptReassemble = false;
			FXRefRebuilded = false;
			FXRefStreamsUsed = false;
			FXRefStreamObj = null;
			FNewLine = "\n";
			SBUtils.__Global.SetLength(ref FZlibOutputBuf, 0);
			FTempStream = null;
			FFreeTempStream = false;
			FContainsObjectStreams = false;
			FSkipObjLoadingFromObjStream = false;
			fLastXrefPos = 0;
			fVersion = 0;
		}

		/// <summary>
		/// Clears the state, frees fTouched, disposes the owned objects and frees their list, then
		/// drops the main references.
		/// </summary>
		public override void Destroy()
		{
			Clear(false);
			object list = fTouched;
			SBUtils.__Global.FreeAndNil(ref list);
			fTouched = (SBLists.ArrayList)list;
			DestroyOwnedObjects();
			list = FOwnedObjects;
			SBUtils.__Global.FreeAndNil(ref list);
			FOwnedObjects = (SBLists.ArrayList)list;
			FXrefs = null;
			fRoot = null;
			fStream = null;
			base.Destroy();
		}

		/// <summary>
		/// Accepts only indirect objects. A reference carrying the same numbers is created and
		/// added to fRoot; fTouched isn't changed.
		/// </summary>
		public virtual void Add(TElPDFObject v)
		{
			if (!(v is TElPDFIndirect))
			{
				throw new EElPDFTypeError(720908, "Only indirect objects allowed");
			}
			TElPDFRef objRef = new TElPDFRef(this);
			objRef.FFile = this;
			objRef.fObjN = ((TElPDFIndirect)v).ObjNumber;
			objRef.fGenN = ((TElPDFIndirect)v).GenNumber;
			objRef.fObj = (TElPDFIndirect)v;
			objRef.Refresh();
			v.FFile = this;
			fRoot.Add(objRef);
		}

		/// <summary>
		/// Resets all read state and settings; the temporary stream is freed only if this object
		/// owns it. With ADestroyOwnedObjects set, the owned objects are disposed and FXrefs and
		/// fRoot are replaced by new, empty instances.
		/// </summary>
		public virtual void Clear(bool ADestroyOwnedObjects = false)
		{
			fRoot.Clear();
			fTrailer = null;
			fTouched.Clear();
			ClearXrefs();
			fAssembleType = TPDFAssembleType.atAppendChanges;
			FPromptReassemble = false;
			FXRefRebuilded = false;
			FXRefStreamsUsed = false;
			FXRefStreamObj = null;
			FNewLine = "\n";
			SBUtils.__Global.SetLength(ref FZlibOutputBuf, 0);
			if (FFreeTempStream)
			{
				object temp = FTempStream;
				SBUtils.__Global.FreeAndNil(ref temp);
				FTempStream = (TStream)temp;
			}
			else
			{
				FTempStream = null;
			}
			FFreeTempStream = false;
			FContainsObjectStreams = false;
			FSkipObjLoadingFromObjStream = false;
			fLastXrefPos = 0;
			fVersion = 0;
			FOnDecryptStream = null;
			if (ADestroyOwnedObjects)
			{
				DestroyOwnedObjects();
				FXrefs = new TElPDFXRefs(this);
				fRoot = new TElPDFRefSortedArray(this);
				fRoot.FFile = this;
				SBUtils.__Global.SetLength(ref fRoot.sp_after, 0);
			}
		}

		/// <summary>
		/// Loads the structure in a fixed order: header version, xref chain, trailer check, root
		/// references, then the XRefStm object. A missing trailer is logged and answered by
		/// rebuilding the xref from a scan of the file.
		/// </summary>
		public virtual void Load()
		{
			fStream.Position = 0;
			FPromptReassemble = false;
			FXRefStreamsUsed = false;
			FContainsObjectStreams = false;
			FSkipObjLoadingFromObjStream = false;
			ReadDocumentVersion(fStream);
			ReadCrossRefs(fStream);
			try
			{
				if (fTrailer == null)
				{
					throw new EElPDFError(720910, "Bad document trailer");
				}
			}
			catch (Exception E)
			{
				if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dlOff)
				{
					SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "PKI", "SBPDFCore", "TElPDFFile", "Load", E);
				}
				RebuildXRef(fStream);
			}
			fStream.Position = 0;
			ReadRootObjs();
			ExtractXRefStmObject();
		}

		/// <summary>
		/// Writes changes back to fStream. In atAppendChanges mode, the objects in fTouched are
		/// appended after the existing data. A new xref section follows, whose trailer's Prev
		/// points to the previous startxref offset. In atReassemble mode, everything is written to
		/// a temporary stream with a fresh header and a complete xref table, and fStream is then
		/// replaced by its contents. Progress is reported, and cancelling throws.
		/// </summary>
		public virtual void Save()
		{
			SBConstants.TByteArrayConst binaryMarker = (SBConstants.TByteArrayConst)"%âãÏÓ";
			TStream output;
			TElPDFRef objRef;
			SBLists.ArrayList entries;
			TElPDFXrefEntry entry;
			TElPDFReal prev;
			long xrefStmPos, tablePos;
			int idx, touchedIdx;
			byte[] bytes;
			byte[] lastByte = null;
			bool freeTemp, skip;
			object listObj;
			if (!DoProgress(0))
			{
				throw new EElPDFError(720901, "Operation was interrupted by user");
			}
			if (fAssembleType == TPDFAssembleType.atAppendChanges)
			{
				output = fStream;
				SBUtils.__Global.SetLength(ref lastByte, 1);
				output.Position = output.Length - 1;
				output.Read(lastByte, 0, 1);
				// When cndNeol holds for the file's last byte, a CR is written before the appended
				// data.
				if (__Global.cndNeol(lastByte[0]))
				{
					__Global.WriteArr(output, (byte[])SBConstants.__Global.CRByteArray);
				}
				SBUtils.__Global.ReleaseArray(ref lastByte);
				output.Position = output.Length;
				__Global.WriteArr(output, pdf_eol());
				entries = new SBLists.ArrayList();
				try
				{
					for (idx = 0; idx < fTouched.Count; idx++)
					{
						entry = fTouched[idx] as TElPDFXrefEntry;
						objRef = ((TElPDFRefSortedArray)fRoot).Find(entry.ObjN, entry.GenN);
						if (objRef == null || !(objRef is TElPDFRef))
						{
							throw new EElPDFError(720904, "Invalid object or generation number");
						}
						// Entries with a positive Ofs are rewritten at the end of the file, and
						// their Ofs and the object's offset and size are updated. Entries with Ofs
						// 0 are only listed, as free entries.
						if (entry.Ofs > 0)
						{
							objRef.Obj.Refresh();
						}
						entry.ObjN = objRef.Obj.ObjNumber;
						entry.GenN = objRef.Obj.GenNumber;
						if (entry.Ofs > 0)
						{
							entry.Ofs = output.Position;
							objRef.Obj.FOffset = output.Position;
							objRef.Obj.Write(output);
							objRef.Obj.FSize = output.Position - objRef.Obj.FOffset;
							if (objRef.Obj.After != null && objRef.Obj.After.Length > 0)
							{
								__Global.WriteArr(output, objRef.Obj.After);
							}
							else
							{
								__Global.WriteArr(output, pdf_eol());
							}
						}
						entries.Add(entry);
						if (!DoProgress(idx * 100 / fTouched.Count))
						{
							throw new EElPDFError(720901, "Operation was interrupted by user");
						}
					}
					// The new trailer's Prev points to the startxref offset read at load.
					prev = new TElPDFReal(this);
					prev.IntValue = fLastXrefPos;
					prev.Between = SBUtils.__Global.BytesOfString(" ");
					fTrailer.SetItemByName("Prev", prev);
					fTrailer.Refresh();
					if (!FXRefStreamsUsed)
					{
						// A classic file that also references an xref stream gets three parts.
						// First comes an xref stream of the changes, then a table of the changes
						// that lists the stream's own number as free. Last is an empty table whose
						// trailer points XRefStm at that stream and Prev at the table before it,
						// followed by startxref.
						if (FXRefStreamObj != null || Trailer.GetItemByName("XRefStm") is TElPDFReal)
						{
							Trailer.RemoveItemByName("XRefStm");
							xrefStmPos = output.Position;
							idx = WriteXrefStream(output, entries, true);
							// Size becomes one above the xref stream's object number.
							Trailer.AddInt("Size", idx + 1, true);
							tablePos = output.Position;
							entry = new TElPDFXrefEntry(this);
							entry.ObjN = idx;
							entry.GenN = 65535;
							entry.Ofs = 0;
							fTouched.Add(entry);
							entries.Add(entry);
							WriteXrefTable(output, entries, false, true);
							Trailer.AddInt("XRefStm", xrefStmPos, true);
							Trailer.AddInt("Prev", tablePos, true);
							entries.Clear();
							WriteXrefTable(output, entries, false, false);
						}
						else
						{
							WriteXrefTable(output, entries, false, false);
						}
					}
					else
					{
						// Files read with xref streams get their update as an xref stream.
						WriteXrefStream(output, entries, false);
					}
					entries.Clear();
					DoProgress(100);
				}
				finally
				{
					listObj = entries;
					SBUtils.__Global.FreeAndNil(ref listObj);
					entries = (SBLists.ArrayList)listObj;
				}
			}
			else if (fAssembleType == TPDFAssembleType.atReassemble)
			{
				output = CreateTemporaryStream();
				if (output == null)
				{
					return;
				}
				// FTempStream is cleared so Clear won't free output; this method frees output
				// itself when it owns it.
				freeTemp = FFreeTempStream;
				FTempStream = null;
				try
				{
					output.Position = 0;
					// Without a known version the header is "%PDF-1.4", or "%PDF-1.5" with xref
					// streams. Otherwise fVersion is split back: for 170, 170 % 100 = 70 is
					// divided by 10 because 170 % 10 is 0, which gives "%PDF-1.7".
					if (fVersion <= 0)
					{
						if (!FXRefStreamsUsed)
						{
							bytes = SBUtils.__Global.BytesOfString("%PDF-1.4" + FNewLine);
						}
						else
						{
							bytes = SBUtils.__Global.BytesOfString("%PDF-1.5" + FNewLine);
						}
						__Global.WriteArr(output, bytes);
						SBUtils.__Global.ReleaseArray(ref bytes);
					}
					else
					{
						idx = fVersion % 100;
						if (fVersion % 10 == 0)
						{
							idx = idx / 10;
						}
						bytes = SBUtils.__Global.BytesOfString("%PDF-" + SBStrUtils.__Global.IntToStr(fVersion / 100) + "." + SBStrUtils.__Global.IntToStr(idx) + FNewLine);
						__Global.WriteArr(output, bytes);
						SBUtils.__Global.ReleaseArray(ref bytes);
					}
					// Reads every root reference's Obj before writing, and stops early if
					// FXRefRebuilded becomes set meanwhile.
					if (!FXRefRebuilded)
					{
						for (idx = 0; idx < fRoot.Count; idx++)
						{
							TElPDFIndirect loaded = ((TElPDFRef)(fRoot[idx])).Obj;
							if (FXRefRebuilded)
							{
								break;
							}
						}
					}
					// The marker comment line follows the header.
					__Global.WriteArr(output, (byte[])binaryMarker);
					bytes = SBUtils.__Global.BytesOfString(FNewLine);
					__Global.WriteArr(output, bytes);
					SBUtils.__Global.ReleaseArray(ref bytes);
					entries = new SBLists.ArrayList();
					try
					{
						// Every reference with an object is written in fRoot order, except those
						// that fTouched lists with Ofs 0. An item in fRoot that isn't a reference
						// ends Save before fStream is touched.
						for (idx = 0; idx < fRoot.Count; idx++)
						{
							if (!(fRoot[idx] is TElPDFRef))
							{
								return;
							}
							objRef = fRoot[idx] as TElPDFRef;
							if (objRef.Obj == null)
							{
								continue;
							}
							skip = false;
							for (touchedIdx = 0; touchedIdx < fTouched.Count; touchedIdx++)
							{
								entry = fTouched[touchedIdx] as TElPDFXrefEntry;
								if (entry.ObjN == objRef.Obj.ObjNumber && entry.GenN == objRef.Obj.GenNumber)
								{
									if (entry.Ofs == 0)
									{
										skip = true;
									}
									break;
								}
							}
							if (skip)
							{
								continue;
							}
							// Each written object gets a fresh direct entry holding its new
							// offset.
							entry = new TElPDFXrefEntry(fRoot.FFile);
							objRef.Obj.Refresh();
							entry.ObjN = objRef.Obj.ObjNumber;
							entry.GenN = objRef.Obj.GenNumber;
							entry.Ofs = output.Position;
							entry.FEntryType = TPDFXrefEntryType.etGeneric;
							objRef.Obj.FOffset = output.Position;
							objRef.Obj.Write(output);
							objRef.Obj.FSize = output.Position - objRef.Obj.FOffset;
							if (objRef.Obj.After != null && objRef.Obj.After.Length > 0)
							{
								__Global.WriteArr(output, objRef.Obj.After);
							}
							else
							{
								__Global.WriteArr(output, pdf_eol());
							}
							entries.Add(entry);
							if (!DoProgress((int)(idx * 100 / fRoot.Count)))
							{
								throw new EElPDFError(720901, "Operation was interrupted by user");
							}
						}
						WriteXrefTable(output, entries, true, false);
						entries.Clear();
					}
					finally
					{
						listObj = entries;
						SBUtils.__Global.FreeAndNil(ref listObj);
						entries = (SBLists.ArrayList)listObj;
					}
					// The temporary stream is cut to what was written, and fStream is emptied and
					// refilled from it.
					output.SetLength(output.Position);
					output.Position = 0;
					fStream.SetLength(0);
					fStream.Position = 0;
					SBStreams.__Global.CopyStream(output, fStream, 0);
				}
				finally
				{
					if (freeTemp)
					{
						listObj = output;
						SBUtils.__Global.FreeAndNil(ref listObj);
						output = (TStream)listObj;
					}
				}
			}
		}

		/// <summary>
		/// Returns the index in Root whose reference resolves to the same value object as Obj, or
		/// -1. A reference or indirect object passed in is first resolved to its value, and
		/// matching is by object identity.
		/// </summary>
		public int GetRootObjectIndex(TElPDFObject Obj)
		{
			int idx;
			TElPDFObject target;
			int result = -1;
			if (Obj is TElPDFRef && ((TElPDFRef)Obj).Obj != null)
			{
				target = ((TElPDFRef)Obj).Obj.Obj;
			}
			else if (Obj is TElPDFIndirect)
			{
				target = ((TElPDFIndirect)Obj).Obj;
			}
			else
			{
				target = Obj;
			}
			for (idx = 0; idx < Root.Count; idx++)
			{
				if (Root[idx] is TElPDFRef && ((TElPDFRef)Root[idx]).Obj != null && ((TElPDFRef)Root[idx]).Obj.Obj == target)
				{
					result = idx;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Largest object number in FXrefs, or 0 when it is empty.
		/// </summary>
		public int GetLastObjectNum()
		{
			int idx;
			int result = 0;
			for (idx = 0; idx < FXrefs.Count; idx++)
			{
				if (FXrefs[idx].ObjN > result)
				{
					result = FXrefs[idx].ObjN;
				}
			}
			return result;
		}

		/// <summary>
		/// Scans backwards from LastPosition in 1024-byte windows for a "%%EOF" or "%%" line, as
		/// ReadCrossRefs does, and returns the offset just past that line. Returns f.Length when no
		/// such line is found or the scan reaches within 64 bytes of the window start limit.
		/// </summary>
		public long SearchForEOFOffset(TStream f, long LastPosition)
		{
			long pos, prevPos, lineStart, lineLen;
			byte[] tail = null;
			byte[] line = null;
			pos = f.Length;
			if (pos > 1024)
			{
				pos = 1024;
			}
			f.Position = LastPosition - pos;
			long blockStart = f.Position;
			long result = f.Length;
			SBUtils.__Global.SetLength(ref line, 0);
			SBUtils.__Global.SetLength(ref tail, (int)pos);
			try
			{
				__Global.ReadArr(f, tail);
				pos = pos - 1;
				do
				{
					prevPos = pos;
					lineStart = __Global.FindCrBack(ref tail, ref pos);
					if (prevPos - lineStart <= 2)
					{
						lineStart = __Global.FindCrBack(ref tail, ref pos);
					}
					if (lineStart < 64)
					{
						if (blockStart <= 64)
						{
							return result;
						}
						if (prevPos > 128)
						{
							if (lineStart >= 0)
							{
								prevPos = lineStart + 2;
							}
							else
							{
								prevPos = 0;
							}
						}
						pos = 1023 - prevPos;
						if (blockStart <= pos)
						{
							pos = blockStart;
						}
						blockStart = blockStart - pos;
						f.Position = blockStart;
						__Global.ReadArr(f, tail);
						pos = 1023;
					}
					else
					{
						__Global.SkipUntil(tail, ref lineStart, __Global.cndNeol);
						lineLen = lineStart;
						__Global.SkipWhile(tail, ref lineLen, __Global.cndNeol);
						lineLen = lineLen - lineStart;
						SBUtils.__Global.SetLength(ref line, 0);
						line = SBStrUtils.__Global.Copy(tail, (int)lineStart, (int)lineLen);
						SBPDFUtils.__Global.TrimArray(ref line);
						if (__Global.ArrCmp(line, SBUtils.__Global.BytesOfString("%%EOF")) || __Global.ArrCmp(line, SBUtils.__Global.BytesOfString("%%")))
						{
							// For a window starting at 9000 with the line at 1010 and 5 bytes
							// long, the result is 9000 + 1010 + 5 = 10015.
							result = blockStart + lineStart + lineLen;
							break;
						}
					}
				}
				while (pos > 0);
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref tail);
				SBUtils.__Global.ReleaseArray(ref line);
			}
			return result;
		}

		/// <summary>
		/// Looks up the reference by number and generation in fRoot.
		/// </summary>
		public TElPDFRef FindObj(int ObjNumber, int GenNumber)
		{
			TElPDFRef result = ((TElPDFRefSortedArray)fRoot).Find(ObjNumber, GenNumber);
			return result;
		}

		/// <summary>
		/// Returns the FXrefs entry for the numbers, or null.
		/// </summary>
		public TElPDFXrefEntry GetXRefEntry(int ObjNumber, int GenNumber)
		{
			int index;
			TElPDFXrefEntry result = null;
			index = FXrefs.Find(ObjNumber, GenNumber);
			if (index < 0)
			{
				return result;
			}
			result = FXrefs[index];
			return result;
		}

		public TStream Stream
		{
			get
			{
				return fStream;
			}
			set
			{
				fStream = (TStream)value;
			}
		}

		public TElPDFArray Root
		{
			get
			{
				return fRoot;
			}
		}

		public TElPDFDictionary Trailer
		{
			get
			{
				return fTrailer;
			}
		}

		/// <summary>
		/// Setting goes through SetVersion, which flags reassembly on a change.
		/// </summary>
		public int Version
		{
			get
			{
				return fVersion;
			}
			set
			{
				SetVersion((int)value);
			}
		}

		/// <summary>
		/// Chooses between appending changes and full reassembly in Save.
		/// </summary>
		public TPDFAssembleType AssembleType
		{
			get
			{
				return fAssembleType;
			}
			set
			{
				fAssembleType = (TPDFAssembleType)value;
			}
		}

		public bool PromptReassemble
		{
			get
			{
				return FPromptReassemble;
			}
		}

		public bool XRefStreamsUsed
		{
			get
			{
				return FXRefStreamsUsed;
			}
		}

		public bool ContainsObjectStreams
		{
			get
			{
				return FContainsObjectStreams;
			}
		}

		/// <summary>
		/// Write-only; sets FSkipObjLoadingFromObjStream.
		/// </summary>
		public bool SkipObjLoadingFromObjStream
		{
			set
			{
				FSkipObjLoadingFromObjStream = value;
			}
		}

		public bool Encrypted
		{
			get
			{
				return IsEncrypted();
			}
		}

		public string NewLine
		{
			get
			{
				return FNewLine;
			}
			set
			{
				FNewLine = (string)value;
			}
		}

		public event TSBPDFCreateTemporaryStreamEvent OnCreateTemporaryStream
		{
			add
			{
				fOnCreateTemporaryStream = (TSBPDFCreateTemporaryStreamEvent)Delegate.Combine(fOnCreateTemporaryStream, value);
			}
			remove
			{
				fOnCreateTemporaryStream = (TSBPDFCreateTemporaryStreamEvent)Delegate.Remove(fOnCreateTemporaryStream, value);
			}
		}

		public event TSBPDFProgressEvent OnProgress
		{
			add
			{
				FOnProgress = (TSBPDFProgressEvent)Delegate.Combine(FOnProgress, value);
			}
			remove
			{
				FOnProgress = (TSBPDFProgressEvent)Delegate.Remove(FOnProgress, value);
			}
		}

		public event TSBPDFCallbackFunc OnDecryptStream
		{
			add
			{
				FOnDecryptStream = (TSBPDFCallbackFunc)Delegate.Combine(FOnDecryptStream, value);
			}
			remove
			{
				FOnDecryptStream = (TSBPDFCallbackFunc)Delegate.Remove(FOnDecryptStream, value);
			}
		}
		/// <summary>
		/// Advances while cnd holds for the lookahead byte, collecting the byte when collect is set
		/// and filter is null or accepts it. Stops with Current on the first byte for which cnd
		/// fails. Sets AtEof once the source is exhausted, even when that last byte is still in
		/// Current. Returns the collected bytes, which may be empty.
		/// </summary>
		private static byte[] ReadWhile(ref ParserState state, fcnd cnd, bool collect, fcnd filter)
		{
			byte[] collected = null;
			SBUtils.__Global.SetLength(ref collected, 0);
			int len = 0;
			while (!state.AtEof && cnd(state.Current[0]))
			{
				if (collect && (filter == null || filter(state.Current[0])))
				{
					__Global.AddB(ref collected, ref len, state.Current[0]);
				}
				if (state.Source.Position < state.Source.Length)
				{
					state.Source.Read(state.Current, 0, 1);
				}
				else
				{
					state.AtEof = true;
				}
			}
			if (state.Source.Position >= state.Source.Length)
			{
				state.AtEof = true;
			}
			byte[] result = __Global.NormB(ref collected, len);
			SBUtils.__Global.ReleaseArray(ref collected);
			return result;
		}

		/// <summary>
		/// Collects every byte while cnd holds.
		/// </summary>
		private static byte[] CollectWhile(ref ParserState state, fcnd cnd)
		{
			byte[] result = ReadWhile(ref state, cnd, true, null);
			return result;
		}

		/// <summary>
		/// Reads a "(...)" string whose "(" is the lookahead byte and returns it with its
		/// parentheses, tracking nesting and backslash escapes. "(a(b)c)" goes through depths 1, 2,
		/// 1, 0 and ends at the last ")". A second pass runs when the first doesn't close, hits the
		/// end, or takes in "&gt;&gt;" followed by "endobj". That pass ends the string at the first
		/// line break after which an object can be read, adding one ")" per open level. An unclosed
		/// result, or one ending inside an escape, throws.
		/// </summary>
		private static byte[] ReadLiteralString(ref ParserState state)
		{
			long savedPos;
			byte[] result = null;
			SBUtils.__Global.SetLength(ref result, 0);
			TElPDFObject probe;
			int depth, found;
			int len = 0;
			depth = 0;
			savedPos = state.Source.Position;
			bool notEscaped, closed;
			bool retry = false;
			try
			{
				while (true)
				{
					notEscaped = true;
					closed = false;
					while (!state.AtEof && !closed)
					{
						if (notEscaped && state.Current[0] == '\\')
						{
							notEscaped = false;
						}
						else if (notEscaped && state.Current[0] == '(')
						{
							depth++;
						}
						else if (notEscaped && state.Current[0] == ')')
						{
							if (depth > 1)
							{
								depth--;
							}
							else
							{
								depth--;
								closed = true;
							}
						}
						else
						{
							notEscaped = true;
						}
						// Retry pass only: at each CR or LF it tries to read an object after the
						// whitespace, then returns to the line break.
						if (retry && (state.Current[0] == 10 || state.Current[0] == 13))
						{
							savedPos = state.Source.Position;
							CollectWhile(ref state, __Global.cndSps);
							bool invalid = false;
							if (!state.AtEof)
							{
								// G_PDFUnterminatedStringWorkaround decides whether the probe
								// starts one byte earlier.
								if (__Global.G_PDFUnterminatedStringWorkaround)
								{
									state.Source.Position = state.Source.Position - 1;
								}
								try
								{
									probe = state.Owner.Read1Obj(state.Source);
									if (probe == null)
									{
										invalid = true;
									}
								}
								catch (Exception E)
								{
									if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
									{
										throw;
									}
									invalid = true;
								}
							}
							state.Source.Position = savedPos - 1;
							state.Source.Read(state.Current, 0, 1);
							if (!invalid)
							{
								closed = true;
								for (; depth > 0; depth--)
								{
									__Global.AddB(ref result, ref len, (byte)')');
								}
								break;
							}
						}
						__Global.AddB(ref result, ref len, state.Current[0]);
						if (state.Source.Position < state.Source.Length)
						{
							state.Source.Read(state.Current, 0, 1);
						}
						else
						{
							state.AtEof = true;
						}
					}
					if (state.Source.Position >= state.Source.Length)
					{
						state.AtEof = true;
					}
					// After a clean first pass, a ">>" in the text followed later by "endobj"
					// means the string ran past the dictionary's end, so the retry pass runs;
					// "(abc >> endobj ...)" is such a case.
					if (!retry)
					{
						if (!state.AtEof && depth == 0)
						{
							found = SBStrUtils.__Global.SBPos(SBUtils.__Global.BytesOfString(">>"), result, 0);
							if (found < 0 || found >= len)
							{
								break;
							}
							found = SBStrUtils.__Global.SBPos(SBUtils.__Global.BytesOfString("endobj"), result, found);
							if (found < 0 || found >= len - 5)
							{
								break;
							}
						}
					}
					else
					{
						break;
					}
					// Rewinds to the opening "(" and starts the retry pass with an empty result.
					state.Source.Position = savedPos - 1;
					state.AtEof = false;
					state.Source.Read(state.Current, 0, 1);
					SBUtils.__Global.SetLength(ref result, 0);
					len = 0;
					depth = 0;
					retry = true;
				}
				if (!closed || !notEscaped || depth > 0)
				{
					throw new EElPDFParseError(720913, "Illegal string");
				}
				return __Global.NormB(ref result, len);
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref result);
			}
		}

		/// <summary>
		/// Reads array items up to "]" through ReadObjs in mode 1; before is the spacing after "[".
		/// The read afterwards reloads the lookahead byte, so the trailing spacing lands in After.
		/// </summary>
		private static TElPDFArray ReadArray(ref ParserState state, byte[] before)
		{
			TElPDFArray result = new TElPDFArray(state.Owner);
			result.Before = before;
			state.Owner.ReadObjs(state.Source, result, 1);
			if (state.Source.Read(state.Current, 0, 1) == 1)
			{
				result.After = CollectWhile(ref state, __Global.cndSps);
			}
			result.Render = true;
			return result;
		}

		/// <summary>
		/// Same as ReadArray for dictionaries, using mode 2 up to "&gt;&gt;".
		/// </summary>
		private static TElPDFDictionary ReadDictionary(ref ParserState state, byte[] before)
		{
			TElPDFDictionary result = new TElPDFDictionary(state.Owner);
			result.Before = before;
			state.Owner.ReadObjs(state.Source, result, 2);
			if (state.Source.Read(state.Current, 0, 1) == 1)
			{
				result.After = CollectWhile(ref state, __Global.cndSps);
			}
			result.Render = true;
			return result;
		}

		/// <summary>
		/// Searches from Pos + MinSize over at most MaxSize - MinSize bytes for "endstream"
		/// followed, after whitespace, by "endobj". Returns the data length from Pos, without a LF
		/// or CR LF right before "endstream", or -1 when nothing is found. A negative MinSize
		/// becomes 0, and MaxSize is clamped to the end of the source. For "abc\r\nendstream
		/// endobj" at Pos, "endstream" ends 14 bytes in, so the size is 14 - 9 = 5, then 4 without
		/// the LF and 3 without the CR.
		/// </summary>
		private static long FindStreamEnd(ref ParserState state, long Pos, long MinSize, long MaxSize)
		{
			byte[] marker = SBUtils.__Global.BytesOfString("endstream");
			byte[] word = null;
			SBUtils.__Global.SetLength(ref word, 0);
			long afterPos;
			int idx, matched, size;
			long result = -1;
			if (MinSize < 0)
			{
				MinSize = 0;
			}
			if (MaxSize >= 0 && Pos + MaxSize > state.Source.Length || MaxSize < 0)
			{
				MaxSize = state.Source.Length - Pos;
			}
			state.Source.Position = Pos + MinSize;
			matched = 0;
			try
			{
				for (idx = 0; idx <= (int)(MaxSize - MinSize); idx++)
				{
					if (state.Source.Read(state.Current, 0, 1) != 1)
					{
						break;
					}
					// On a mismatch the match restarts, and the same byte is tried again as the
					// marker's first byte.
					if (matched > 0 && state.Current[0] != marker[matched])
					{
						matched = 0;
					}
					if (state.Current[0] == marker[matched])
					{
						matched++;
						if (matched == marker.Length)
						{
							size = (int)(state.Source.Position - Pos - matched);
							afterPos = state.Source.Position;
							state.Source.Position = afterPos - marker.Length - 1;
							if (state.Source.Read(state.Current, 0, 1) == 1 && state.Current[0] == 10)
							{
								size--;
								state.Source.Position = afterPos - marker.Length - 2;
								if (state.Source.Read(state.Current, 0, 1) == 1 && state.Current[0] == 13)
								{
									size--;
								}
							}
							state.Source.Position = afterPos;
							if (state.Source.Read(state.Current, 0, 1) != 1)
							{
								break;
							}
							word = CollectWhile(ref state, __Global.cndSps);
							word = CollectWhile(ref state, __Global.cndNsps);
							if (__Global.ArrCmp(word, SBUtils.__Global.BytesOfString("endobj")))
							{
								result = size;
								return result;
							}
							// A "endstream" not followed by endobj is passed over and the search
							// goes on.
							matched = 0;
						}
					}
				}
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref word);
			}
			return result;
		}

		/// <summary>
		/// Builds a TElPDFStream from dict after the "stream" keyword, with the lookahead on the
		/// first byte after it. The data isn't loaded: only FStreamOffset and FStreamSize are
		/// recorded. FData holds "stream" and its line break, and FEndData holds the line break and
		/// "endstream". The length comes from Length, either directly or through LoadObjByRef,
		/// which needs FXrefs to be read already. If the word found after that many bytes isn't
		/// endstream, FindStreamEnd searches for the real end.
		/// </summary>
		private static TElPDFStream ReadStream(ref ParserState state, TElPDFDictionary dict)
		{
			TElPDFObject lengthObj;
			TElPDFIndirect lengthRef;
			byte[] eol = null;
			byte[] data = null;
			byte[] word = null;
			int len;
			long size;
			bool unknownLength;
			TElPDFStream result = new TElPDFStream(state.Owner);
			if (state.AtEof)
			{
				throw new EElPDFParseError(720911, "Unexpected EOF");
			}
			SBUtils.__Global.SetLength(ref eol, 2);
			len = 0;
			try
			{
				// Spaces after "stream" are skipped; an optional CR and then an optional LF form
				// the line break kept in FData.
				while (!state.AtEof && state.Current[0] == ' ')
				{
					if (state.Source.Position < state.Source.Length)
					{
						state.Source.Read(state.Current, 0, 1);
					}
					else
					{
						state.AtEof = true;
					}
				}
				if (state.AtEof)
				{
					throw new EElPDFParseError(720911, "Unexpected EOF");
				}
				if (state.Current[0] == '\r')
				{
					__Global.AddB(ref eol, ref len, state.Current[0]);
					if (state.Source.Position < state.Source.Length)
					{
						state.Source.Read(state.Current, 0, 1);
					}
					else
					{
						state.AtEof = true;
					}
				}
				if (state.AtEof)
				{
					throw new EElPDFParseError(720911, "Unexpected EOF");
				}
				if (state.Current[0] == '\n')
				{
					__Global.AddB(ref eol, ref len, state.Current[0]);
					if (state.Source.Position < state.Source.Length)
					{
						state.Source.Read(state.Current, 0, 1);
					}
					else
					{
						state.AtEof = true;
					}
				}
				SBUtils.__Global.SetLength(ref eol, len);
				lengthObj = dict.GetItemByName("Length");
				unknownLength = false;
				if (lengthObj is TElPDFRef)
				{
					lengthRef = state.Owner.LoadObjByRef(state.Source, ((TElPDFRef)lengthObj).ObjNumber, ((TElPDFRef)lengthObj).GenNumber);
					if (lengthRef != null)
					{
						lengthObj = lengthRef.Obj;
					}
					else
					{
						unknownLength = true;
					}
				}
				else if (lengthObj == null)
				{
					unknownLength = true;
				}
				// A Length that is present but isn't an integer is an error. A missing Length, or
				// a reference that can't be loaded, leaves the length unknown.
				if (!(lengthObj is TElPDFReal) || !((TElPDFReal)lengthObj).IsInt)
				{
					if (!unknownLength)
					{
						throw new EElPDFParseError(720914, "Illegal stream dictionary");
					}
				}
				SBUtils.__Global.SetLength(ref data, 6 + (eol != null ? eol.Length : 0));
				len = 0;
				__Global.AddB(ref data, ref len, SBUtils.__Global.BytesOfString("stream"));
				__Global.AddB(ref data, ref len, eol);
				result.FData = data;
				result.FStreamLoaded = false;
				if (unknownLength)
				{
					result.FStreamSize = 0;
				}
				else
				{
					result.FStreamSize = ((TElPDFReal)lengthObj).IntValue;
				}
				// Current already holds the first data byte, so the data starts one byte before
				// the position.
				result.FStreamOffset = state.Source.Position - 1;
				// If the stated length stays inside the file, the bytes after the data are read:
				// whitespace first, then the word that should be "endstream".
				if (state.Source.Position + result.FStreamSize < state.Source.Length)
				{
					state.Source.Position = result.FStreamOffset + result.FStreamSize;
					SBUtils.__Global.SetLength(ref data, 0);
					len = 0;
					SBUtils.__Global.SetLength(ref data, 16);
					state.Source.Read(state.Current, 0, 1);
					result.Before = eol;
					eol = CollectWhile(ref state, __Global.cndSps);
					if (eol == null || eol.Length == 0)
					{
						eol = state.Owner.pdf_eol();
					}
					result.CR2 = eol;
					__Global.AddB(ref data, ref len, eol);
					word = CollectWhile(ref state, __Global.cndNsps);
					SBPDFUtils.__Global.TrimArray(ref word);
				}
				else
				{
					SBUtils.__Global.SetLength(ref data, 0);
					len = 0;
					unknownLength = true;
					result.FStreamSize = 0;
				}
				if (!__Global.ArrCmp(word, SBUtils.__Global.BytesOfString("endstream")))
				{
					size = -1;
					// Finding endobj instead means the stated length went past "endstream". The
					// search first covers the 1000 bytes below the stated length, then the whole
					// stated range.
					if (__Global.ArrCmp(word, SBUtils.__Global.BytesOfString("endobj")))
					{
						if (!unknownLength)
						{
							size = FindStreamEnd(ref state, result.FStreamOffset, result.FStreamSize - 1000, result.FStreamSize);
						}
						if (size < 0)
						{
							size = FindStreamEnd(ref state, result.FStreamOffset, 0, result.FStreamSize);
						}
					}
					else
					{
						// For any other word the search tries 1000 bytes on either side of the
						// stated length, then nearly the rest of the file, and fails if both find
						// nothing.
						if (!unknownLength)
						{
							size = FindStreamEnd(ref state, result.FStreamOffset, result.FStreamSize - 1000, result.FStreamSize + 1000);
						}
						if (size < 0)
						{
							size = FindStreamEnd(ref state, result.FStreamOffset, 0, state.Source.Length - result.FStreamOffset - 10);
						}
						if (size < 0)
						{
							throw new EElPDFParseError(720898, "Invalid stream data");
						}
					}
					if (size >= 0)
					{
						result.FStreamSize = size;
						state.Source.Position = result.FStreamOffset + result.FStreamSize;
						SBUtils.__Global.SetLength(ref data, 0);
						len = 0;
						SBUtils.__Global.SetLength(ref data, 16);
						state.Source.Read(state.Current, 0, 1);
						eol = CollectWhile(ref state, __Global.cndSps);
						if (eol == null || eol.Length == 0)
						{
							eol = state.Owner.pdf_eol();
						}
						result.CR2 = eol;
						__Global.AddB(ref data, ref len, eol);
						word = CollectWhile(ref state, __Global.cndNsps);
						SBPDFUtils.__Global.TrimArray(ref word);
						if (!__Global.ArrCmp(word, SBUtils.__Global.BytesOfString("endstream")))
						{
							throw new EElPDFParseError(720898, "Invalid stream data");
						}
					}
					else
					{
						// If endobj followed and no "endstream" was found, the stated length is
						// kept, and a line break plus "endstream" are supplied for FEndData.
						state.Source.Position = result.FStreamOffset + result.FStreamSize;
						SBUtils.__Global.SetLength(ref data, 0);
						len = 0;
						SBUtils.__Global.SetLength(ref data, 16);
						state.Source.Read(state.Current, 0, 1);
						result.Before = state.Owner.pdf_eol();
						result.CR2 = state.Owner.pdf_eol();
						__Global.AddB(ref data, ref len, state.Owner.pdf_eol());
						word = SBUtils.__Global.BytesOfString("endstream");
					}
				}
				__Global.AddB(ref data, ref len, word);
				data = __Global.NormB(ref data, len);
				result.FEndData = data;
				result.After = CollectWhile(ref state, __Global.cndSps);
				result.Dict = dict;
				dict.FParent = result;
				result.svf = state.Source;
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref data);
				SBUtils.__Global.ReleaseArray(ref word);
				SBUtils.__Global.ReleaseArray(ref eol);
			}
			return result;
		}

		/// <summary>
		/// Collects the raw text of a classic xref section into the result's Data and sets its
		/// Trailer. The text runs from "xref", or from "trailer" when HasXref is false, through the
		/// trailer dictionary and the startxref line. Each subsection is "first count" followed by
		/// count entries, each read up to a line end, and the first word that isn't an integer must
		/// be "trailer". ReadCrossRefs parses the entries from this text.
		/// </summary>
		private static TElPDFXRef ReadXRefSection(ref ParserState state, bool HasXref)
		{
			byte[] word = null;
			byte[] data = null;
			int len, count;
			TElPDFObject trailer;
			TElPDFXRef result = null;
			SBUtils.__Global.SetLength(ref data, 128);
			len = 0;
			SBUtils.__Global.SetLength(ref word, 0);
			try
			{
				if (HasXref)
				{
					__Global.AddB(ref data, ref len, SBUtils.__Global.BytesOfString("xref"));
					__Global.AddB(ref data, ref len, CollectWhile(ref state, __Global.cndSps));
					for (; ; )
					{
						word = CollectWhile(ref state, __Global.cndNsps);
						if (SBStrUtils.__Global.StrToIntDef(SBUtils.__Global.StringOfBytes(word), -1) == -1)
						{
							break;
						}
						__Global.AddB(ref data, ref len, word);
						__Global.AddB(ref data, ref len, CollectWhile(ref state, __Global.cndSps));
						word = CollectWhile(ref state, __Global.cndNsps);
						__Global.AddB(ref data, ref len, word);
						__Global.AddB(ref data, ref len, CollectWhile(ref state, __Global.cndSps));
						count = SBStrUtils.__Global.StrToIntDef(SBUtils.__Global.StringOfBytes(word), -1);
						if (count < 0)
						{
							throw new EElPDFParseError(720901, "Invalid reference table");
						}
						while (count > 0)
						{
							__Global.AddB(ref data, ref len, CollectWhile(ref state, __Global.cndNeol));
							__Global.AddB(ref data, ref len, CollectWhile(ref state, __Global.cndSps));
							count--;
						}
					}
					SBPDFUtils.__Global.TrimArray(ref word);
					if (!__Global.ArrCmp(word, SBUtils.__Global.BytesOfString("trailer")))
					{
						throw new EElPDFParseError(720901, "Invalid reference table");
					}
					__Global.AddB(ref data, ref len, word);
				}
				else
				{
					__Global.AddB(ref data, ref len, SBUtils.__Global.BytesOfString("trailer"));
				}
				__Global.AddB(ref data, ref len, CollectWhile(ref state, __Global.cndSps));
				// Steps back so Read1Obj starts on the dictionary's first byte.
				state.Source.Position = state.Source.Position - 1;
				trailer = state.Owner.Read1Obj(state.Source);
				if (trailer == null)
				{
					throw new EElPDFParseError(720901, "Invalid reference table");
				}
				if (!(trailer is TElPDFDictionary))
				{
					throw new EElPDFParseError(720901, "Invalid reference table");
				}
				if (state.Source.Read(state.Current, 0, 1) != 1)
				{
					state.AtEof = true;
				}
				__Global.AddB(ref data, ref len, trailer.Data);
				__Global.AddB(ref data, ref len, trailer.After);
				__Global.AddB(ref data, ref len, CollectWhile(ref state, __Global.cndSps));
				bool done;
				// Skips words until startxref or the end of input, then collects that word and the
				// next two lines with their spacing.
				do
				{
					CollectWhile(ref state, __Global.cndSpsDelims);
					word = CollectWhile(ref state, __Global.cndNsps);
					SBPDFUtils.__Global.TrimArray(ref word);
					done = state.AtEof || __Global.ArrCmp(word, __Global.PDF_CONST_ARR_STARTXREF);
				}
				while (!(done));
				__Global.AddB(ref data, ref len, word);
				__Global.AddB(ref data, ref len, CollectWhile(ref state, __Global.cndSps));
				__Global.AddB(ref data, ref len, CollectWhile(ref state, __Global.cndNeol));
				__Global.AddB(ref data, ref len, CollectWhile(ref state, __Global.cndSps));
				__Global.AddB(ref data, ref len, CollectWhile(ref state, __Global.cndNeol));
				__Global.AddB(ref data, ref len, CollectWhile(ref state, __Global.cndSps));
				result = new TElPDFXRef(state.Owner);
				result.Trailer = trailer as TElPDFDictionary;
				result.Data = __Global.NormB(ref data, len);
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref word);
				SBUtils.__Global.ReleaseArray(ref data);
			}
			return result;
		}

		/// <summary>
		/// Consumes the rest of a byte sequence begun by FirstByte. EF must be followed by BB and
		/// BF, FE by FF, and FF by FE; anything else throws.
		/// </summary>
		private static void SkipByteOrderMark(ref ParserState state, byte FirstByte)
		{
			switch (FirstByte)
			{
				case 0xEF:
					state.Source.Read(state.Current, 0, 1);
					if (state.Current[0] != 0xBB)
					{
						throw new EElPDFParseError(720912, "Unexpected character");
					}
					state.Source.Read(state.Current, 0, 1);
					if (state.Current[0] != 0xBF)
					{
						throw new EElPDFParseError(720912, "Unexpected character");
					}
					break;
				case 0xFE:
					state.Source.Read(state.Current, 0, 1);
					if (state.Current[0] != 0xFF)
					{
						throw new EElPDFParseError(720912, "Unexpected character");
					}
					break;
				case 0xFF:
					state.Source.Read(state.Current, 0, 1);
					if (state.Current[0] != 0xFE)
					{
						throw new EElPDFParseError(720912, "Unexpected character");
					}
					break;
				default:
					throw new EElPDFParseError(720912, "Unexpected character");
			}
		}

		/// <summary>
		/// In a dictionary, adds obj under the current key with the key's trailing spacing as its
		/// Between, and marks the value as done; otherwise appends obj.
		/// </summary>
		private static void AddToContainer(ref ObjListState state, TElPDFObject obj)
		{
			if (state.Mode == 2)
			{
				obj.Between = state.KeySpacing;
				((TElPDFDictionary)state.Target).Add(SBUtils.__Global.BytesOfString(state.Key), obj);
				state.ExpectValue = false;
			}
			else
			{
				state.Target.Add(obj);
			}
		}

		/// <summary>
		/// Adds the waiting integers as plain values. A single integer goes through AddToContainer,
		/// so in a dictionary it becomes the current value. Two integers can't both be one
		/// dictionary value, so that case throws in mode 2.
		/// </summary>
		private static void FlushPendingNumbers(ref ObjListState state)
		{
			if (state.PendingCount == 2)
			{
				if (state.Mode == 2)
				{
					throw new EElPDFParseError(720909, "Bad object");
				}
				state.Target.Add(state.Pending1);
				state.Target.Add(state.Pending2);
			}
			else if (state.PendingCount == 1)
			{
				AddToContainer(ref state, state.Pending1);
			}
			state.PendingCount = 0;
		}

		/// <summary>
		/// Writes entries first..last as one subsection. A run starting at object 1 is widened to
		/// start at 0, with the free head entry written first, so objects 1 to 3 give "0 4",
		/// "0000000000 65535 f" and three entries. Entries with Ofs 0 are written as free with
		/// their generation; the others get a 10-digit offset and a 5-digit generation.
		/// </summary>
		private static void WriteXrefSection(ref XrefWriteState state, int first, int last)
		{
			int idx, firstObj, count;
			TElPDFXrefEntry entry = state.Entries[first] as TElPDFXrefEntry;
			firstObj = entry.ObjN;
			count = last - first + 1;
			if (firstObj == 1)
			{
				firstObj = 0;
				count = count + 1;
			}
			byte[] bytes = SBUtils.__Global.BytesOfString(string.Format("{0} {1}\r\n", firstObj, count));
			__Global.WriteArr(state.Output, bytes);
			SBUtils.__Global.ReleaseArray(ref bytes);
			if (firstObj == 0)
			{
				bytes = SBUtils.__Global.BytesOfString("0000000000 65535 f\r\n");
				__Global.WriteArr(state.Output, bytes);
				SBUtils.__Global.ReleaseArray(ref bytes);
			}
			string line;
			for (idx = first; idx <= last; idx++)
			{
				entry = state.Entries[idx] as TElPDFXrefEntry;
				if (entry.Ofs == 0)
				{
					line = "0000000000 " + __Global.AddZeroesOrCut(SBStrUtils.__Global.IntToStr(entry.GenN), 5) + " f" + "\r\n";
				}
				else
				{
					line = __Global.AddZeroesOrCut(SBStrUtils.__Global.IntToStr(entry.Ofs), 10) + " " + __Global.AddZeroesOrCut(SBStrUtils.__Global.IntToStr(entry.GenN), 5) + " n" + "\r\n";
				}
				bytes = SBUtils.__Global.BytesOfString(line);
				__Global.WriteArr(state.Output, bytes);
				SBUtils.__Global.ReleaseArray(ref bytes);
				SBUtils.__Global.ReleaseString(ref line);
			}
		}

		/// <summary>
		/// Writes one subsection from object 0 that covers every number up to the last entry,
		/// filling each gap with a free entry of generation 65535. The lines go to a memory buffer
		/// first because the count header must precede them. Entries 1, 2 and 5 give "0 6", the
		/// head entry, 1, 2, free entries for 3 and 4, then 5.
		/// </summary>
		private static void WriteCompleteXrefTable(ref XrefWriteState state)
		{
			TElPDFXrefEntry entry;
			int nextObj, idx, firstObj;
			MemoryStream mem;
			int count;
			byte[] buffer = null;
			mem = new MemoryStream();
			try
			{
				idx = 0;
				nextObj = 1;
				firstObj = 0;
				byte[] bytes = SBUtils.__Global.BytesOfString("0000000000 65535 f\r\n");
				__Global.WriteArr(mem, bytes);
				SBUtils.__Global.ReleaseArray(ref bytes);
				count = 1;
				for (; idx < state.Entries.Count; idx++)
				{
					entry = state.Entries[idx] as TElPDFXrefEntry;
					while (nextObj < entry.ObjN)
					{
						bytes = SBUtils.__Global.BytesOfString("0000000000 " + __Global.AddZeroesOrCut(SBStrUtils.__Global.IntToStr(65535), 5) + " f\r\n");
						__Global.WriteArr(mem, bytes);
						SBUtils.__Global.ReleaseArray(ref bytes);
						nextObj++;
						count++;
					}
					bytes = SBUtils.__Global.BytesOfString(__Global.AddZeroesOrCut(SBStrUtils.__Global.IntToStr(entry.Ofs), 10) + " " + __Global.AddZeroesOrCut(SBStrUtils.__Global.IntToStr(entry.GenN), 5) + " n" + "\r\n");
					__Global.WriteArr(mem, bytes);
					SBUtils.__Global.ReleaseArray(ref bytes);
					nextObj++;
					count++;
				}
				bytes = SBUtils.__Global.BytesOfString(string.Format("{0} {1}\r\n", firstObj, count));
				__Global.WriteArr(state.Output, bytes);
				SBUtils.__Global.ReleaseArray(ref bytes);
				mem.Position = 0;
				SBUtils.__Global.SetLength(ref buffer, (int)mem.Length);
				mem.Read(buffer, 0, buffer != null ? buffer.Length : 0);
				state.Output.Write(buffer, 0, buffer != null ? buffer.Length : 0);
			}
			finally
			{
				object memObj = mem;
				SBUtils.__Global.FreeAndNil(ref memObj);
				mem = (MemoryStream)memObj;
				SBUtils.__Global.ReleaseArray(ref buffer);
			}
		}
	}
	#endregion // TElPDFFile

#pragma warning restore 1735
}
