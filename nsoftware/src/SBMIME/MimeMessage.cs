/*
 * Models a MIME mail message whose header fields and body live in one root TElMessagePart. It also
 * has a named group of mail addresses that owns its entries. TElMessage keeps encoding defaults
 * and receipt flags in its own fields, while its header properties read or write fields on
 * fMainPart.Header and give empty or null results when there is no main part. ParseMessage clears
 * the message, reads the header block from a stream, builds the root part through a factory and
 * lets that part parse the rest; AssembleMessage picks a charset and hands the writing to the root
 * part. Init must run after the main part exists, because InitDefaultFields writes MIME-Version,
 * X-Mailer, Date and Message-ID only when one is present.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

using SBTypes;

namespace SBMIME
{
	/// <summary>
	/// A named list of addresses that owns its entries: Clear and Destroy free every stored
	/// address, so an address added here must not be freed elsewhere.
	/// </summary>
	public class TElMailAddressGroup : SBBaseClasses.TSBDisposableBase
	{
		protected internal SBLists.ArrayList fAddresses;
		protected internal string fName;
		/// <summary>
		/// Used by Clone; a null argument is ignored, so no empty slot is stored.
		/// </summary>
		protected internal void AddAddress(TElMailAddress AAddress)
		{
			if (AAddress != null)
				this.fAddresses.Add(AAddress);
		}

		/// <summary>
		/// Creates the address from alias and address, stores it and returns the same instance,
		/// which remains owned by the group.
		/// </summary>
		public TElMailAddress AddAddress(string AAlias, string AAddress)
		{
			var addr = new TElMailAddress(AAlias, AAddress);
			this.fAddresses.Add(addr);
			return addr;
		}

		protected internal int GetAddressesCount()
		{
			int T = this.fAddresses.Count;
			return T;
		}

		/// <summary>
		/// An index out of range and an entry that is not a TElMailAddress both yield null rather
		/// than an exception.
		/// </summary>
		public TElMailAddress GetAddress(int Index)
		{
			if ((Index >= 0) && (Index < this.fAddresses.Count))
				return this.fAddresses[Index] as TElMailAddress;
			else
				return null;
		}

		public TElMailAddressGroup()
		{
			this.fAddresses = new SBLists.ArrayList();
			this.fName = "";
		}

		/// <summary>
		/// Clear runs first so every address is freed before the list that holds them; fName is
		/// released before the base teardown.
		/// </summary>
		public override void Destroy()
		{
			this.Clear();

			// FreeAndNil takes an object by ref, so the field goes through an object temporary and
			// the result is written back into the typed field.
			object __TmpObject = this.fAddresses;
			SBUtils.__Global.FreeAndNil(ref __TmpObject);
			this.fAddresses = (SBLists.ArrayList)(__TmpObject);
			SBUtils.__Global.ReleaseString(ref this.fName);

			base.Destroy();
		}

		public void Clear()
		{
			this.fName = "";
			if (this.fAddresses != null)
			{
				object __TmpObject = null;
				int I = 0;

				// Walks from the end and nulls each slot before freeing its address, then empties
				// the list; the list object itself stays for reuse.
				for (I = this.fAddresses.Count - 1; I >= 0;I--)
				{
					__TmpObject = this.fAddresses[I] as TElMailAddress;
					this.fAddresses[I] = null;

					object __TmpObject_1 = __TmpObject;
					SBUtils.__Global.FreeAndNil(ref __TmpObject_1);
					__TmpObject = (TElMailAddress)(__TmpObject_1);
				}

				this.fAddresses.Clear();
			}
		}

		/// <summary>
		/// Deep copy: each address is cloned, so the copy and the original can be cleared
		/// independently; null entries are dropped, so the copy's count can be smaller.
		/// </summary>
		public TElMailAddressGroup Clone()
		{
			int I;
			TElMailAddress addr;
			var result = new TElMailAddressGroup();
			result.Name = this.Name;
			for (I = 0; I < this.fAddresses.Count;I++)
			{
				addr = this.fAddresses[I] as TElMailAddress;

				if (addr == null)
					continue;

				addr = addr.Clone();
				result.AddAddress(addr);
			}

			return result;
		}

		public string Name
		{
			get { return this.fName; }
			set { this.fName = value; }
		}

		public int AddressesCount
		{
			get { return this.GetAddressesCount(); }
		}

		[IndexerName("Address")]
		public TElMailAddress this[int Index]
		{
			get { return this.GetAddress(Index); }
		}
	}

	[PopulateAsyncMethods(true)]
	public class TElMessage : SBBaseClasses.TSBDisposableBase
	{
		/// <summary>
		/// Root part of the message; its Header carries the message-level fields. The message owns
		/// it, and Destroy, Clear(true), Init(true) and SetMainPart free it.
		/// </summary>
		protected internal TElMessagePart fMainPart;
		/// <summary>
		/// Options passed to the last ParseMessage; Clear resets it to 0.
		/// </summary>
		protected internal short fOptions;
		protected internal TElHeaderEncoding FHeaderEncoding;
		protected internal string FCharset;
		protected internal string FBodyEncoding;
		protected internal string FAttachEncoding;
		/// <summary>
		/// Bit flags read by ParseMessage: bit 2 turns on AllowLongLines and bit 4 turns on
		/// CombineParameters for the parsed header.
		/// </summary>
		protected internal short FExtendedOptions;
		protected internal string FDefaultContentType;
		protected internal string FMIMEPrefix;
		/// <summary>
		/// Receipt requests held here when they could not yet be written into a header;
		/// AssembleMessage replays them before writing.
		/// </summary>
		protected internal bool FRequestDeliveryReceipt;
		protected internal bool FRequestReadReceipt;
		/// <summary>
		/// With bCreateMainPart, any old root part is freed and replaced by an empty text/plain
		/// part before the default fields are written; with false, the existing part (possibly
		/// null) is kept.
		/// </summary>
		protected internal void Init(bool bCreateMainPart = true, string XMailer = "")
		{
			if (bCreateMainPart)
			{
				object __TmpObject = this.fMainPart;
				SBUtils.__Global.FreeAndNil(ref __TmpObject);
				this.fMainPart = (TElMessagePart)(__TmpObject);

				this.fMainPart = new TElMessagePart(this, null);
				this.fMainPart.SetContentType("text", true);
				this.fMainPart.SetContentSubtype("plain", true);
			}

			this.InitDefaultFields(XMailer);
		}

		/// <summary>
		/// Header defaults go in only when a main part exists; the Date and a fresh Message-ID
		/// overwrite earlier values each time this runs.
		/// </summary>
		protected internal virtual void InitDefaultFields(string XMailer = "")
		{
			if (this.fMainPart != null)
			{
				this.fMainPart.Header.SetField("MIME-Version", "1.0", 0, false);

				this.SetMailer(XMailer);

				this.SetDate(SBUtils.__Global.DateTimeNow());
				this.SetMessageID(GenerateMessageID());
			}

			// These defaults are reset even without a main part, so after Clear(true) the charset
			// is iso-8859-1, body encoding is empty, attachments use base64 and both receipt flags
			// are off.
			this.FHeaderEncoding = TElHeaderEncoding.heAutoDetect;
			this.FCharset = "iso-8859-1";
			this.FBodyEncoding = "";
			this.FAttachEncoding = "base64";

			this.FRequestDeliveryReceipt = false;
			this.FRequestReadReceipt = false;
		}

		/// <summary>
		/// Returns the value of the named field of the root header, or an empty string when there
		/// is no main part, no header or no such field.
		/// </summary>
		public string GetHeaderFieldValue(string Name)
		{
			string result = "";
			if (this.fMainPart == null)
				return result;

			var HeaderPart = this.fMainPart.Header;

			if (HeaderPart != null)
			{
				var Field = HeaderPart.GetField(Name);
				if (Field != null)
				{
					result = Field.Value;
				}
			}

			return result;
		}

		/// <summary>
		/// Returns null only when there is no main part or header; otherwise it returns the
		/// header's existing list of that name or a new one.
		/// </summary>
		protected TElMailAddressList GetMailAddressList(string Name)
		{
			TElMailAddressList result = null;
			if (this.fMainPart == null)
				return result;

			TElMessageHeader HeaderPart = this.fMainPart.Header;
			if (HeaderPart == null)
				return result;

			result = HeaderPart.GetMailAddressList(Name);
			if (result == null)
			{
				// A missing list is created and registered, so reading From, To_, CC or the other
				// address properties adds an empty list of that name to the header.
				result = new TElMailAddressList();
				try
				{
					result.FieldName = Name;
					HeaderPart.AddMailAddressList(result);
				}
				catch (Exception)
				{
					// If registering fails, the new list is freed before rethrowing, since nothing
					// else holds it.
					object __TmpObject = result;
					SBUtils.__Global.FreeAndNil(ref __TmpObject);
					result = (TElMailAddressList)(__TmpObject);

					throw;
				}
			}

			return result;
		}

		/// <summary>
		/// A null or empty XMailer writes a fixed default X-Mailer value; without a main part
		/// nothing is written.
		/// </summary>
		protected void SetMailer(string XMailer = "")
		{
			if (this.fMainPart != null)
			{
				if ((XMailer != null ? XMailer.Length : 0) > 0)
				{
					this.fMainPart.Header.SetField("X-Mailer", XMailer, 0, false);
				}
				else
				{
					this.fMainPart.Header.SetField("X-Mailer", "ZalreNo, version: 20.0.7542.0", 0, false);
				}
			}
		}

		/// <summary>
		/// Runs once before the first use of TElMessage, so charset conversion is initialized
		/// before any parse or assemble.
		/// </summary>
		static TElMessage()
		{
			SBChSConvCharsets.__Global.Initialize();
		}

		/// <summary>
		/// Builds digits from the current local time, then "@" and two random numbers: 4-digit
		/// year, 2-digit month, day, hour, minute and second, and milliseconds padded to 4. The
		/// random parts are each Next(10000), so 0 to 9999 padded to 4; for example 42 and 1234
		/// give "00421234" after the "@".
		/// </summary>
		public static string GenerateMessageID()
		{
			ushort Y, M, D, H, MN, S, MS;
			SBStrUtils.__Global.DecodeDateTime(DateTime.Now, out Y, out M, out D, out H, out MN, out S, out MS);
			var msgid =
				(SBStrUtils.__Global.IntToStrPadLeft(Y, 4, '0') ??
				SBStrUtils.__Global.EmptyString) +
				(SBStrUtils.__Global.IntToStrPadLeft(M, 2, '0') ??
				SBStrUtils.__Global.EmptyString) +
				(SBStrUtils.__Global.IntToStrPadLeft(D, 2, '0') ??
				SBStrUtils.__Global.EmptyString) +
				(SBStrUtils.__Global.IntToStrPadLeft(H, 2, '0') ??
				SBStrUtils.__Global.EmptyString) +
				(SBStrUtils.__Global.IntToStrPadLeft(MN, 2, '0') ??
				SBStrUtils.__Global.EmptyString) +
				(SBStrUtils.__Global.IntToStrPadLeft(S, 2, '0') ??
				SBStrUtils.__Global.EmptyString) +
				SBStrUtils.__Global.IntToStrPadLeft(MS, 4, '0') + "@" +
				(SBStrUtils.__Global.IntToStrPadLeft(__Global.Random.Next(10000), 4, '0')) +
				(SBStrUtils.__Global.IntToStrPadLeft(__Global.Random.Next(10000), 4, '0'));
			return msgid;
		}

		/// <summary>
		/// Init runs before FDefaultContentType and FExtendedOptions are assigned. FExtendedOptions
		/// starts as 2 | 4 | 1, which is 7.
		/// </summary>
		public TElMessage(bool bCreateMainPart, string XMailer):base()
		{
			this.Init(bCreateMainPart, XMailer);
			this.FDefaultContentType = "text/plain";
			this.FExtendedOptions = ((2 | 4) | 1);
		}

		public TElMessage(string XMailer):this(true, XMailer)
		{
		}

		/// <summary>
		/// Frees the root part, and with it everything below it that the part owns, then releases
		/// the string fields.
		/// </summary>
		public override void Destroy()
		{
			object __TmpObject = this.fMainPart;
			SBUtils.__Global.FreeAndNil(ref __TmpObject);
			this.fMainPart = (TElMessagePart)(__TmpObject);
			SBUtils.__Global.ReleaseString(ref this.FCharset);
			SBUtils.__Global.ReleaseString(ref this.FBodyEncoding);
			SBUtils.__Global.ReleaseString(ref this.FAttachEncoding);
			SBUtils.__Global.ReleaseString(ref this.FDefaultContentType);
			SBUtils.__Global.ReleaseString(ref this.FMIMEPrefix);

			base.Destroy();
		}

		/// <summary>
		/// Clear(false) keeps the root part, but Init(false) still rewrites its MIME-Version,
		/// default X-Mailer, Date and Message-ID; in both cases fOptions returns to 0 and the
		/// encodings return to their defaults.
		/// </summary>
		public virtual void Clear(bool bClearMainPart = true)
		{
			if (bClearMainPart)
			{
				object __TmpObject = this.fMainPart;
				SBUtils.__Global.FreeAndNil(ref __TmpObject);
				this.fMainPart = (TElMessagePart)(__TmpObject);
			}

			this.fOptions = 0;
			this.Init(false);
		}

		public int ParseMessage(Stream Source, string HeaderCharset, string BodyCharset, short AOptions, bool IgnoreHeaderNativeCharset, bool IgnoreBodyNativeCharset, bool bActivatePartHandlers)
		{
			// Throws a license error when a key is set whose packages do not include package 3;
			// the same check opens AssembleMessage.
			SBUtils.__Global.CheckLicenseKey();
			if (SBUtils.__Global.SwSLicenseKeySet() && !SBUtils.__Global.SwSPackageIncluded(3))
			{
				throw new SBBaseClasses.EElLicenseError("Your ZalreNo license key doesn't enable the requested functionality. Please check if you have a license for the components that you are trying to use.");
			}

			if (1u - SBUtils.__Global.GetTimeLen() != 0u)
			{
				__Global.TickCounter();
			}

			SBRandom.__Global.SBRndSeed(SBUtils.__Global.EmptyArray());
	
			var result = 0;
			// Clear(true) frees any earlier content and resets the charset, so a new parse never
			// mixes with the old message.
			this.Clear(true);
			this.fOptions = AOptions;
			var header = new TElMessageHeader();
			try
			{
				header.AllowLongLines = (this.FExtendedOptions & 2) == 2;
				header.CombineParameters = (this.FExtendedOptions & 4) == 4;

				// Stores the header's start position; fBodyLen then gets the number of bytes
				// GetHeaderFromStream advanced the stream from that start.
				header.fStreamPosBegin = (int)Source.Position;
				byte[] headerBuf = __Global.GetHeaderFromStream(Source);
				string retHeaderCharset;
				try
				{
					header.fBodyLen = (int)(Source.Position - header.fStreamPosBegin);
					retHeaderCharset = HeaderCharset;
					// retHeaderCharset goes in as the caller's charset and may come back changed;
					// only a non-empty result replaces FCharset.
					header.Parse(headerBuf, ref retHeaderCharset, IgnoreHeaderNativeCharset);
				}
				finally
				{
					SBUtils.__Global.ReleaseString(ref headerBuf);
				}

				if ((retHeaderCharset != null ? retHeaderCharset.Length : 0) > 0)
					this.FCharset = retHeaderCharset;

				// The factory picks the part class from the parsed header; the part reads on from
				// where the header ended, using the caller's HeaderCharset rather than
				// retHeaderCharset.
				this.fMainPart = TElMessagePart.MetaClass.Instance.CreatePartForHeader(header, this, null);
				result = this.fMainPart.Parse(header, Source, "", HeaderCharset, BodyCharset, AOptions, IgnoreHeaderNativeCharset, IgnoreBodyNativeCharset, bActivatePartHandlers);
			}
			catch (Exception E)
			{
				// When DefaultExceptionHandler returns true, the exception propagates at once
				// without any cleanup here.
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
				{
					throw;
				}

				// The header is freed here only when a main part exists that does not hold it; a
				// main part that does hold it is freed by the Clear below.
				if ((this.fMainPart != null) && (!ReferenceEquals(this.fMainPart.Header, header)))
				{
					object __TmpObject = header;
					SBUtils.__Global.FreeAndNil(ref __TmpObject);
					header = (TElMessageHeader)(__TmpObject);
				}

				this.Clear(true);

				// Option bit 8 makes parse errors propagate; without it the message is left
				// cleared and 8 is returned.
				if ((8 & AOptions) != 0)
				{
					throw;
				}

				result = 8;
			}

			return result;
		}

		/// <summary>
		/// Replays pending receipt flags, picks the charset and delegates writing to the root part,
		/// returning that part's result.
		/// </summary>
		public virtual int AssembleMessage(Stream Destination, string ACharset, TElHeaderEncoding HeaderEncoding, string BodyEncoding, string AttachEncoding, bool bAssembleSource = false)
		{
			SBUtils.__Global.CheckLicenseKey();
			if (SBUtils.__Global.SwSLicenseKeySet() && !SBUtils.__Global.SwSPackageIncluded(3))
			{
				throw new SBBaseClasses.EElLicenseError("Your ZalreNo license key doesn't enable the requested functionality. Please check if you have a license for the components that you are trying to use.");
			}

			if (1u - SBUtils.__Global.GetTimeLen() != 0u)
			{
				__Global.TickCounter();
			}

			SBRandom.__Global.SBRndSeed(SBUtils.__Global.EmptyArray());

			int result;
			string charset;
			// With no root part there is nothing to write: 3 is returned and Destination is not
			// touched.
			if (this.fMainPart == null)
			{
				result = 3;
			}
			else
			{
				try
				{
					// Replays receipts requested while no main part or sender address was
					// available, so the fields are written from the sender or From address known
					// at this point.
					if (this.FRequestReadReceipt)
						this.SetRequestReadReceipt(true);
					if (this.FRequestDeliveryReceipt)
						this.SetRequestDeliveryReceipt(true);

					// Charset precedence is ACharset, then FCharset, then "us-ascii" when both are
					// empty.
					if (SBStrUtils.__Global.StringIsEmpty(ACharset))
					{
						if (SBStrUtils.__Global.StringIsEmpty(this.FCharset))
						{
							charset = "us-ascii";
						}
						else
						{
							charset = this.FCharset;
						}
					}
					else
					{
						charset = ACharset;
					}

					// When GetTimeLen is not 1, X-Mailer is overwritten before writing with a text
					// that includes GetRemainingDays.
					if ((1u - SBUtils.__Global.GetTimeLen()) != 0u)
					{
						this.SetMailer(String.Format("ZalreNo (TIME-LIMITED version, expires in {0} days)", SBUtils.__Global.GetRemainingDays()));
					}

					result = this.fMainPart.Assemble(Destination, charset, HeaderEncoding, BodyEncoding, AttachEncoding, bAssembleSource);
				}
				catch (Exception)
				{
					// Any failure while writing discards the whole message, including the main
					// part, before rethrowing.
					this.Clear(true);
					throw;
				}
			}

			return result;
		}

		void _SetMessageID(string AMessageID)
		{
			this.SetMessageID(AMessageID);
		}

		/// <summary>
		/// DeleteParentheses is applied to the stored value before returning it, the reverse of the
		/// wrapping done by SetMessageID.
		/// </summary>
		string GetMessageID()
		{
			var messageID = this.GetHeaderFieldValue("Message-ID");
			__Global.DeleteParentheses(ref messageID);
			return messageID;
		}

		public string MessageID
		{
			get { return this.GetMessageID(); }
			set { this._SetMessageID(value); }
		}

		/// <summary>
		/// A value for which IsInParentheses returns true is stored as given; otherwise it is
		/// wrapped, so "abc@host" is stored as "&lt;abc@host&gt;". With no main part or header,
		/// null is returned and nothing is stored.
		/// </summary>
		public TElMessageHeaderField SetMessageID(string AMessageID)
		{
			TElMessageHeaderField result;
			if ((this.fMainPart == null) || (this.fMainPart.Header == null))
			{
				result = null;
			}
			else
			{
				if (__Global.IsInParentheses(AMessageID))
					result = this.fMainPart.Header.SetField("Message-ID", AMessageID, 0, false);
				else
					result = this.fMainPart.Header.SetField("Message-ID", "<" + AMessageID + ">", 0, false);
			}

			return result;
		}

		string GetInReplyTo()
		{
			var result = this.GetHeaderFieldValue("In-Reply-To");
			return result;
		}

		public string InReplyTo
		{
			get { return this.GetInReplyTo(); }
		}

		/// <summary>
		/// Like the other field setters, this returns the field written, or null when there is no
		/// main part or header, in which case the value is dropped.
		/// </summary>
		public TElMessageHeaderField SetInReplyTo(string AInReplyTo)
		{
			TElMessageHeaderField result;
			if ((this.fMainPart == null) || (this.fMainPart.Header == null))
			{
				result = null;
			}
			else
			{
				result = this.fMainPart.Header.SetField("In-Reply-To", AInReplyTo, 0, false);
			}

			return result;
		}

		string GetReferences()
		{
			var result = this.GetHeaderFieldValue("References");
			return result;
		}

		public string References
		{
			get { return this.GetReferences(); }
		}

		public TElMessageHeaderField SetReferences(string AReferences)
		{
			TElMessageHeaderField result;
			if ((this.fMainPart == null) || (this.fMainPart.Header == null))
			{
				result = null;
			}
			else
			{
				result = this.fMainPart.Header.SetField("References", AReferences, 0, false);
			}

			return result;
		}

		string GetKeywords()
		{
			var result = this.GetHeaderFieldValue("Keywords");
			return result;
		}

		public string Keywords
		{
			get { return this.GetKeywords(); }
		}

		public TElMessageHeaderField SetKeywords(string AKeywords)
		{
			TElMessageHeaderField result;
			if ((this.fMainPart == null) || (this.fMainPart.Header == null))
			{
				result = null;
			}
			else
			{
				result = this.fMainPart.Header.SetField("Keywords", AKeywords, 0, false);
			}

			return result;
		}

		string GetSubject()
		{
			var result = this.GetHeaderFieldValue("Subject");
			return result;
		}

		public string Subject
		{
			get { return this.GetSubject(); }
		}

		public TElMessageHeaderField SetSubject(string ASubject)
		{
			TElMessageHeaderField result;
			if ((this.fMainPart == null) || (this.fMainPart.Header == null))
			{
				result = null;
			}
			else
			{
				result = this.fMainPart.Header.SetField("Subject", ASubject, 0, false);
			}

			return result;
		}

		string GetComments()
		{
			var result = this.GetHeaderFieldValue("Comments");
			return result;
		}

		public string Comments
		{
			get { return this.GetComments(); }
		}

		public TElMessageHeaderField SetComments(string AComments)
		{
			TElMessageHeaderField result;
			if ((this.fMainPart == null) || (this.fMainPart.Header == null))
			{
				result = null;
			}
			else
			{
				result = this.fMainPart.Header.SetField("Comments", AComments, 0, false);
			}

			return result;
		}

		/// <summary>
		/// Returns ParseRFC822TimeString's result for the Date field; DateTime is filled only as
		/// that call decides, and a missing field is parsed as an empty string.
		/// </summary>
		public bool GetDate(ref DateTime DateTime)
		{
			var result = SBUtils.__Global.ParseRFC822TimeString(this.GetHeaderFieldValue("Date"), ref DateTime);
			return result;
		}

		/// <summary>
		/// The local time is formatted as an RFC 822 date string before it is stored.
		/// </summary>
		public TElMessageHeaderField SetDate(DateTime ADateTime)
		{
			TElMessageHeaderField result;
			if ((this.fMainPart == null) || (this.fMainPart.Header == null))
			{
				result = null;
			}
			else
			{
				result = this.fMainPart.Header.SetField("Date", SBUtils.__Global.LocalDateTimeToRFC822DateTimeString(ADateTime), 0, false);
			}

			return result;
		}

		string GetReturnPath()
		{
			var result = this.GetHeaderFieldValue("Return-path");
			__Global.DeleteParentheses(ref result);
			return result;
		}

		public string ReturnPath
		{
			get { return this.GetReturnPath(); }
		}

		/// <summary>
		/// Same wrapping rule as SetMessageID, applied to the Return-path field.
		/// </summary>
		public TElMessageHeaderField SetReturnPath(string AReturnPath)
		{
			TElMessageHeaderField result;
			if ((this.fMainPart == null) || (this.fMainPart.Header == null))
			{
				result = null;
			}
			else
			{
				if (__Global.IsInParentheses(AReturnPath))
					result = this.fMainPart.Header.SetField("Return-path", AReturnPath, 0, false);
				else
					result = this.fMainPart.Header.SetField("Return-path", "<" + AReturnPath + ">", 0, false);
			}

			return result;
		}

		TElMailAddressList GetReplyTo()
		{
			var result = this.GetMailAddressList("Reply-To");
			return result;
		}

		public TElMailAddressList ReplyTo
		{
			get { return this.GetReplyTo(); }
		}

		TElMailAddressList GetFrom()
		{
			var result = this.GetMailAddressList("From");
			return result;
		}

		public TElMailAddressList From
		{
			get { return this.GetFrom(); }
		}

		TElMailAddressList GetSender()
		{
			var result = this.GetMailAddressList("Sender");
			return result;
		}

		public TElMailAddressList Sender
		{
			get { return this.GetSender(); }
		}

		TElMailAddressList GetTo()
		{
			var result = this.GetMailAddressList("To");
			return result;
		}

		public TElMailAddressList To_
		{
			get { return this.GetTo(); }
		}

		TElMailAddressList GetCC()
		{
			var result = this.GetMailAddressList("CC");
			return result;
		}

		public TElMailAddressList CC
		{
			get { return this.GetCC(); }
		}

		TElMailAddressList GetBCC()
		{
			var result = this.GetMailAddressList("BCC");
			return result;
		}

		public TElMailAddressList BCC
		{
			get { return this.GetBCC(); }
		}

		public TElMessagePart MainPart
		{
			get { return this.fMainPart; }
		}

		/// <summary>
		/// Replaces the root part and keeps the previous X-Mailer value. A null AMainPart leaves
		/// the message with no root part and returns null.
		/// </summary>
		public TElMessagePart SetMainPart(TElMessagePart AMainPart, bool bMakeCopy)
		{
			var xmailer = SBStrUtils.__Global.EmptyString;
			if (this.fMainPart != null)
			{
				// X-Mailer is read before the old part is freed so Init can write it onto the new
				// part.
				xmailer = this["X-Mailer"];
			}

			object __TmpObject = this.fMainPart;
			SBUtils.__Global.FreeAndNil(ref __TmpObject);
			this.fMainPart = (TElMessagePart)(__TmpObject);

			TElMessagePart result = null;
			if (AMainPart == null)
				return result;

			// Without bMakeCopy the message takes ownership of the given part and frees it later,
			// so the caller must not free it.
			if (bMakeCopy)
			{
				this.fMainPart = AMainPart.Clone();
			}
			else
			{
				this.fMainPart = AMainPart;
			}

			this.fMainPart.fMessage = this;

			// Points every nested part at this message; the root's parent is cleared because it is
			// now the top of the tree.
			if (this.fMainPart.PartsCount > 0)
				ReassignChild(this.fMainPart);
			this.fMainPart.fParent = null;

			// Init(false) rewrites MIME-Version, Date and Message-ID on the new part and also
			// resets the charset, encodings and both receipt flags.
			this.Init(false, xmailer);
			result = this.fMainPart;

			SBUtils.__Global.ReleaseString(ref xmailer);
			return result;
		}

		/// <summary>
		/// True if the pending flag is set, or if the header has a Disposition-Notification-To
		/// address list or plain field.
		/// </summary>
		bool GetRequestReadReceipt()
		{
			bool result;
			if (this.FRequestReadReceipt)
			{
				result = true;
			}
			else if ((this.fMainPart == null) || (this.fMainPart.Header == null))
			{
				result = false;
			}
			else
			{
				result = (this.fMainPart.Header.GetMailAddressList("Disposition-Notification-To") != null) || (this.fMainPart.Header.GetField("Disposition-Notification-To") != null);
			}

			return result;
		}

		/// <summary>
		/// Without a main part only the flag is stored. Otherwise the address comes from the first
		/// Sender entry, falling back to the first From entry.
		/// </summary>
		void SetRequestReadReceipt(bool Value)
		{
			if ((this.fMainPart == null) || (this.fMainPart.Header == null))
			{
				this.FRequestReadReceipt = Value;
				return;
			}

			string addr = SBStrUtils.__Global.EmptyString;
			if (Value)
			{
				// Reading Sender and From goes through GetMailAddressList, which adds empty lists
				// of those names when they are missing.
				if ((this.Sender != null) && (this.Sender.Count != 0))
				{
					addr = this.Sender.GetAddress(0).Address;
				}
				else if ((this.From != null) && (this.From.Count > 0))
				{
					addr = this.From.GetAddress(0).Address;
				}
			}

			var list = this.fMainPart.Header.GetMailAddressList("Disposition-Notification-To");

			// With no usable address, any existing list or field is removed and the flag keeps the
			// request; a true request with no sender is thus replayed by AssembleMessage.
			if (SBStrUtils.__Global.StringIsEmpty(addr))
			{
				if (list != null)
					this.fMainPart.Header.DeleteMailAddressList("Disposition-Notification-To");
				else
					this.fMainPart.Header.DeleteField("Disposition-Notification-To");
				this.FRequestReadReceipt = Value;
			}
			else
			{
				// With an address, the field's list is created if needed and replaced by exactly
				// one entry with an empty alias; the flag is left unchanged.
				if (list == null)
				{
					list = new TElMailAddressList();
					list.FieldName = "Disposition-Notification-To";
					this.fMainPart.Header.AddMailAddressList(list);
				}

				list.Clear();
				list.AddAddress(SBStrUtils.__Global.EmptyString, addr);
			}
		}

		public bool RequestReadReceipt
		{
			get { return this.GetRequestReadReceipt(); }
			set { this.SetRequestReadReceipt(value); }
		}

		bool GetRequestDeliveryReceipt()
		{
			bool result;
			if (this.FRequestDeliveryReceipt)
			{
				result = true;
			}
			else if ((this.fMainPart == null) || (this.fMainPart.Header == null))
			{
				result = false;
			}
			else
			{
				result = (this.fMainPart.Header.GetMailAddressList("Return-Receipt-To") != null) || (this.fMainPart.Header.GetField("Return-Receipt-To") != null);
			}

			return result;
		}

		/// <summary>
		/// Same steps as SetRequestReadReceipt, applied to the Return-Receipt-To field and the
		/// delivery flag.
		/// </summary>
		void SetRequestDeliveryReceipt(bool Value)
		{
			if ((this.fMainPart == null) || (this.fMainPart.Header == null))
			{
				this.FRequestDeliveryReceipt = Value;
				return;
			}

			string addr = SBStrUtils.__Global.EmptyString;
			if (Value)
			{
				if ((this.Sender != null) && (this.Sender.Count != 0))
				{
					addr = this.Sender.GetAddress(0).Address;
				}
				else if ((this.From != null) && (this.From.Count > 0))
				{
					addr = this.From.GetAddress(0).Address;
				}
			}

			var list = this.fMainPart.Header.GetMailAddressList("Return-Receipt-To");

			if (SBStrUtils.__Global.StringIsEmpty(addr))
			{
				if (list != null)
					this.fMainPart.Header.DeleteMailAddressList("Return-Receipt-To");
				else
					this.fMainPart.Header.DeleteField("Return-Receipt-To");
				this.FRequestDeliveryReceipt = Value;
			}
			else
			{
				if (list == null)
				{
					list = new TElMailAddressList();
					list.FieldName = "Return-Receipt-To";
					this.fMainPart.Header.AddMailAddressList(list);
				}

				list.Clear();
				list.AddAddress(SBStrUtils.__Global.EmptyString, addr);
			}
		}

		public bool RequestDeliveryReceipt
		{
			get { return this.GetRequestDeliveryReceipt(); }
			set { this.SetRequestDeliveryReceipt(value); }
		}

		/// <summary>
		/// Only the text before the first space is compared: "2 (High)" gives "2" and mpHigh. A
		/// missing field, "3" or any other value gives mpNormal.
		/// </summary>
		TElMIMEMessagePriority GetPriority()
		{
			int pos;
			TElMessageHeaderField Field;
			string val;

			TElMIMEMessagePriority result = TElMIMEMessagePriority.mpNormal;
			if ((this.fMainPart == null) || (this.fMainPart.Header == null))
			{
				return result;
			}

			Field = this.fMainPart.Header.GetField("X-Priority");
			if (Field == null)
			{
				return result;
			}

			val = Field.Value;
			pos = SBStrUtils.__Global.StringIndexOf(val, ' ');
			if (pos >= 0)
				val = SBStrUtils.__Global.StringSubstring(val, 0, pos - 0);

			if (SBStrUtils.__Global.StringEquals(val, "1"))
			{
				result = TElMIMEMessagePriority.mpHighest;
			}
			else if (SBStrUtils.__Global.StringEquals(val, "2"))
			{
				result = TElMIMEMessagePriority.mpHigh;
			}
			else if (SBStrUtils.__Global.StringEquals(val, "4"))
			{
				result = TElMIMEMessagePriority.mpLow;
			}
			else if (SBStrUtils.__Global.StringEquals(val, "5"))
			{
				result = TElMIMEMessagePriority.mpLowest;
			}

			return result;
		}

		/// <summary>
		/// Writes the digit followed by a label in parentheses, which GetPriority reads back by its
		/// leading digit; with no main part or header nothing is written.
		/// </summary>
		void SetPriority(TElMIMEMessagePriority Value)
		{
			if ((this.fMainPart == null) || (this.fMainPart.Header == null))
				return;

			switch (Value)
			{
				case TElMIMEMessagePriority.mpLowest:
					this.fMainPart.Header.SetField("X-Priority", "5 (Lowest)", 0, false);
					break;

				case TElMIMEMessagePriority.mpLow:
					this.fMainPart.Header.SetField("X-Priority", "4 (Low)", 0, false);
					break;

				case TElMIMEMessagePriority.mpNormal:
					this.fMainPart.Header.SetField("X-Priority", "3 (Normal)", 0, false);
					break;

				case TElMIMEMessagePriority.mpHigh:
					this.fMainPart.Header.SetField("X-Priority", "2 (High)", 0, false);
					break;

				case TElMIMEMessagePriority.mpHighest:
					this.fMainPart.Header.SetField("X-Priority", "1 (Highest)", 0, false);
					break;
			}

			return;
		}

		public TElMIMEMessagePriority Priority
		{
			get { return this.GetPriority(); }
			set { this.SetPriority(value); }
		}

		/// <summary>
		/// Read-only access to a header field's value by name; a missing field gives an empty
		/// string.
		/// </summary>
		[IndexerName("HeaderFieldValues")]
		public string this[string HeaderFieldName]
		{
			get { return this.GetHeaderFieldValue(HeaderFieldName); }
		}

		public string MIMEPrefix
		{
			get { return this.FMIMEPrefix; }
		}

		/// <summary>
		/// Walks the part tree depth-first and sets fMessage on every descendant of mp; mp itself
		/// is not changed.
		/// </summary>
		public void ReassignChild(TElMessagePart mp)
		{
			TElMessagePart p;
			int I;
			for (I = 0; I < mp.PartsCount;I++)
			{
				p = mp.GetPart(I);
				p.fMessage = this;
				if (p.PartsCount > 0)
					ReassignChild(p);
			}
		}
	}
}
