/*
 * Provides the groundwork of an ASN.1 tag tree in three parts. The first is a base tag class with
 * the header, offset and size state shared by primitive and constructed tags, whose load and save
 * hooks derived tag classes override. The second is a set of global helpers that build INTEGER and
 * BOOLEAN content, decode strings and wrap or unwrap attribute values; they work by parsing into a
 * TElASN1ConstrainedTag and saving its first field. The third is a data-source class that serves
 * tag content from a buffer, a stream, a slice of a root tag's buffer, or a callback.
 */
using System;
using System.IO;
using SBUtils;
using SBASN1;
using SBStrUtils;
using SBBaseClasses;
using static SBUtils.__Global;
using static SBASN1.__Global;
using static SBStrUtils.__Global;

namespace SBASN1Tree
{
	/// <summary>
	/// Base of the tag hierarchy; the virtual members here return neutral defaults (false or 0)
	/// until a derived tag class overrides them.
	/// </summary>
	public class TElASN1CustomTag : TSBDisposableBase 
	{
		/// <summary>
		/// Full identifier byte; its low five bits are the tag number reported by TagNum.
		/// </summary>
		protected internal byte FTagId;
		/// <summary>
		/// Set to true by the constructor.
		/// </summary>
		protected internal bool FWriteHeader;
		protected internal bool FUndefSize;
		protected internal long FTagOffset;
		protected internal long FTagSize;
		protected internal int FTagHeaderSize;
		protected internal long FTagContentSize;
		protected internal short FDepth;
		/// <summary>
		/// Checked by CheckNotReadOnly before any change.
		/// </summary>
		protected internal bool FReadOnly;
		protected internal TElASN1CustomTag FRootTag;

		protected internal virtual bool GetConstrained()
		{
			return false;
		}

		/// <summary>
		/// Masks the identifier to its low five bits, e.g. 0x30 gives 0x10 and 0xA1 gives 0x01.
		/// </summary>
		protected internal byte GetTagNum()
		{
			return (byte)((FTagId & 0x1F));
		}

		protected internal virtual long GetEncodedLen()
		{
			return 0;
		}

		protected internal virtual bool UnknownSize()
		{
			return false;
		}

		/// <summary>
		/// Throws error 525 when the tag was loaded read-only.
		/// </summary>
		protected internal void CheckNotReadOnly()
		{
			if (FReadOnly)
				throw new EElASN1Error(525, "Cannot modify a read-only tag");
		}

		public TElASN1CustomTag() : base()
		{
			FWriteHeader = true;
			FDepth = 0;
			FReadOnly = false;
			FRootTag = null;
		}

		public virtual bool LoadFromBuffer(byte[] Buffer, bool ReadOnly)
		{
			return false;
		}

		/// <summary>
		/// The count is checked before anything is allocated, so a range over G_MaxASN1BufferLength
		/// fails with error 518 without copying. Otherwise the range is copied into a temporary
		/// array and parsed by the two-argument overload; the copy is released in the finally block
		/// even when parsing throws.
		/// </summary>
		public virtual bool LoadFromBuffer(byte[] Buffer, int StartIndex, int Count, bool ReadOnly)
		{
			if (Count > __Global.G_MaxASN1BufferLength)
				throw new EElASN1RestrictionViolationError(518, "Max ASN.1 buffer length exceeded");

			byte[] Buf = null;
			try
			{
				Buf = new byte[Count];
				SBMove(Buffer, StartIndex, Buf, 0, Count);
				return LoadFromBuffer(Buf, ReadOnly);
			}
			finally
			{
				ReleaseArray(ref Buf);
			}
		}

		public bool LoadFromBuffer(byte[] Buffer)
		{
			return LoadFromBuffer(Buffer, false);
		}

		public bool LoadFromBuffer(byte[] Buffer, int StartIndex, int Count)
		{
			return LoadFromBuffer(Buffer, StartIndex, Count, false);
		}

		/// <summary>
		/// If Size is larger than the current array, a new array of that size is allocated first. A
		/// Size of zero is passed straight to the virtual overload and the array is left as it is.
		/// With a nonzero size, the array is cut to whatever Size the overload leaves behind.
		/// </summary>
		public bool SaveToBuffer(ref byte[] Buffer, ref int Size)
		{
			if (Size > LengthOf(Buffer))
				Buffer = new byte[(int)Size];

			if (Size == 0)
				return SaveToBuffer(ref Buffer, 0, ref Size);
			else
			{
				bool result = SaveToBuffer(ref Buffer, 0, ref Size);
				SetLength(ref Buffer, Size);
				return result;
			}
		}

		public virtual bool SaveToBuffer(ref byte[] Buffer, int StartIndex, ref int Size)
		{
			return false;
		}

		/// <summary>
		/// Matches only when both the identifier byte and the constructed flag agree, so a
		/// primitive and a constructed tag with the same number are told apart.
		/// </summary>
		public bool CheckType(byte TagId, bool Constrained)
		{
			return (FTagId == TagId) && (Constrained == this.IsConstrained);
		}

		public bool LoadFromStream(Stream Stream, long Count = 0)
		{
			return LoadFromStream(Stream, false, Count);
		}

		public virtual bool LoadFromStream(Stream Stream, bool ReadOnly, long Count = 0)
		{
			return false;
		}

		public virtual void SaveToStream(Stream Stream)
		{
		}

		/// <summary>
		/// A plain cast, so a non-null tag of the other kind raises InvalidCastException, while
		/// null stays null.
		/// </summary>
		public static implicit operator TElASN1SimpleTag(TElASN1CustomTag Value)
		{
			if (Value != null)
				return (TElASN1SimpleTag)Value;
			else if (Value != null && __Global.G_StrictTypeChecksEnabled)
				throw new EElASN1Error("Invalid ASN.1 record: constrained tag expected, simple found");
			else
				return null;
		}

		public static implicit operator TElASN1ConstrainedTag(TElASN1CustomTag Value)
		{
			if (Value != null)
				return (TElASN1ConstrainedTag)Value;
			else if (Value != null && __Global.G_StrictTypeChecksEnabled)
				throw new EElASN1Error("Invalid ASN.1 record: simple tag expected, constrained found");
			else
				return null;
		}

		public byte TagId
		{
			get { return FTagId; }
			set { FTagId = value; }
		}

		public bool UndefSize
		{
			get { return FUndefSize; }
			set { FUndefSize = value; }
		}

		public bool WriteHeader
		{
			get { return FWriteHeader; }
			set { FWriteHeader = value; }
		}

		public bool IsConstrained
		{
			get { return GetConstrained(); }
		}

		public byte TagNum
		{
			get { return GetTagNum(); }
		}

		public long TagOffset
		{
			get { return FTagOffset; }
		}

		public long TagSize
		{
			get { return FTagSize; }
		}

		public long TagContentSize
		{
			get { return FTagContentSize; }
		}

		public bool ReadOnly
		{
			get { return FReadOnly; }
		}
	}

	public class __Global
	{
		public static int G_MaxASN1TreeDepth = 256;    // Maximal tree depth when parsing ASN.1
		/// <summary>
		/// Limit checked against the byte count in the range-taking LoadFromBuffer; 32 MiB by
		/// default.
		/// </summary>
		public static int G_MaxASN1BufferLength = 32 * 1024 * 1024;    // Maximal ASN.1 buffer size

		public static bool G_ASN1CopyBuffers = false;

		public static bool G_StrictTypeChecksEnabled = true;


		/// <summary>
		/// Buffer must hold at least one byte, since its first byte is read. When that byte has its
		/// top bit set, a zero byte is put in front so the INTEGER is not read as negative, e.g. 80
		/// 01 becomes 00 80 01; otherwise the bytes are copied unchanged.
		/// </summary>
		public static void asymWriteInteger(TElASN1SimpleTag Tag, byte[] Buffer)
		{
			byte[] buf = null;
			try
			{
				if (Buffer[0] >= 0x80)
				{
					buf = new byte[(int)(LengthOf(Buffer) + 1)];

					buf[0] = 0;
					SBMove(Buffer, 0, buf, 1, LengthOf(Buffer));
				}
				else
				{
					buf = new byte[(int)(LengthOf(Buffer))];

					SBMove(Buffer, 0, buf, 0, LengthOf(Buffer));
				}

				Tag.TagId = SB_ASN1_INTEGER;
				Tag.Content = buf;
			}
			finally
			{
				// The temporary array is released only after Content has been assigned from it.
				ReleaseArray(ref buf);
			}
		}

		/// <summary>
		/// Zero is handled on its own because the leading-zero scan below would otherwise run past
		/// the end of an all-zero array.
		/// </summary>
		public static void ASN1WriteInteger(TElASN1SimpleTag Tag, int Value)
		{
			byte[] content = null;

			Tag.TagId = SB_ASN1_INTEGER;

			if (Value == 0)
			{
				SetLength(ref content, 1);
				content[0] = 0;
			}
			else
			{
				int MinIdx, i, Start = 0, Len = 4;
				unchecked
					{
						if (Value < 0)
						{
							Len = 5;
							Start = 1;
						}
					}

				SetLength(ref content, Len);

				if (Start == 1)
					content[0] = 0;

				GetBytes32((uint)Value, ref content, Start);

				// Finds the first nonzero byte from Start. If that byte is 0x80 or above, the scan
				// steps back one so a zero sign byte is kept. For content 00 00 01 80 the result
				// is 01 80; for 00 00 80 00 it is 00 80 00.
				MinIdx = Start;
				for (i = MinIdx; i < Len; i++)
				{
					if (content[0 + (i)] != 0)
						break;
				}

				if (content[0 + (i)] >= 0x80)
					i--;

				// The value is re-sliced only when leading bytes were actually dropped.
				if (i > Start)
				{
					byte[] tmp = content;
					content = CloneArray(tmp, i, Len - i);
					ReleaseArray(ref tmp);
				}
			}

			Tag.Content = content;
			ReleaseArray(ref content);
		}

		/// <summary>
		/// Parses Data as a sequence of tags and succeeds only when it holds exactly one primitive
		/// tag. In that case the tag's content and identifier are returned. In every other case (a
		/// parse failure, zero or several tags, or a constructed tag) an empty array comes back and
		/// TagID is 0.
		/// </summary>
		public static byte[] ASN1ReadSimpleValue(byte[] Data, ref int TagID)
		{
			TagID = 0;
			TElASN1ConstrainedTag tmpI = null;
			byte[] Value = (byte[])(EmptyArray());
			tmpI = TElASN1ConstrainedTag.CreateInstance();
			try
			{
				if (tmpI.LoadFromBuffer(Data, false))
				{
					if ((tmpI.Count == 1) && (!tmpI.GetField(0).IsConstrained))
					{
						{
							Value = ((TElASN1SimpleTag)tmpI.GetField(0)).Content;
							TagID = tmpI.GetField(0).TagId;
						}
					}
				}
			}
			finally
			{
				// FreeAndNil takes an object by ref, so the tag is passed through an object
				// variable and read back.
				object tmp = tmpI;
				FreeAndNil(ref tmp);
				tmpI = (TElASN1ConstrainedTag)tmp;
			}
			return Value;
		}

		/// <summary>
		/// True only for content that is exactly one 0xFF byte; 0x00, 0x01, an empty array and
		/// longer content all give false.
		/// </summary>
		public static bool ASN1ReadBoolean(TElASN1SimpleTag Tag)
		{
			byte[] content = Tag.Content;
			bool result = (LengthOf(content) == 1) && (content[0] == 0xff);
			ReleaseArray(ref content);
			return result;
		}

		public static void ASN1WriteBoolean(TElASN1SimpleTag Tag, bool Value)
		{
			Tag.TagId = SB_ASN1_BOOLEAN;

			byte[] b = null;
			if (Value)
				b = GetByteArrayFromByte(0xFF);
			else
				b = GetByteArrayFromByte(0x00);

			Tag.Content = b;
			ReleaseArray(ref b);
		}

		/// <summary>
		/// The NumericString, PrintableString, IA5String and VisibleString types, plus any unlisted
		/// tag, map bytes straight to characters; UTF8String is decoded as UTF-8.
		/// </summary>
		public static string ASN1ReadString(byte[] Data, int TagId)
		{
			var bom = (byte[])(EmptyArray());
			string result;
			switch (TagId)
			{
				case SB_ASN1_NUMERICSTRING:
				case SB_ASN1_PRINTABLESTRING:
				case SB_ASN1_IA5STRING:
				case SB_ASN1_VISIBLESTRING:
					result = StringOfBytes(Data);
					break;
				case SB_ASN1_UTF8STRING:
					result = System.Text.Encoding.UTF8.GetString(Data, 0, LengthOf(Data));
					break;
				// A leading FE FF marks big-endian and FF FE marks little-endian, and either mark
				// is dropped from the text. Without a mark the whole array is decoded as
				// big-endian UTF-16.
				case SB_ASN1_BMPSTRING:
					bom = Data;
					if (((LengthOf(bom) >= 2) && (bom[0] == 0xfe)) && (bom[1] == 0xff))
						result = System.Text.Encoding.BigEndianUnicode.GetString(bom, 2, LengthOf(bom) - 2);
					else if (((LengthOf(bom) >= 2) && (bom[0] == 0xff)) && (bom[1] == 0xfe))
						result = System.Text.Encoding.Unicode.GetString(bom, 2, LengthOf(bom) - 2);
					else
						result = System.Text.Encoding.BigEndianUnicode.GetString(bom, 0, LengthOf(bom));
					break;
				default:
					result = StringOfBytes(Data);
					break;
			}
			
			return result;
		}

		/// <summary>
		/// Builds the full encoding, header included, of a single primitive tag with the given
		/// identifier and content.
		/// </summary>
		public static byte[] FormatAttributeValue(int TagID, byte[] Value)
		{
			TElASN1SimpleTag CurrTag = TElASN1SimpleTag.CreateInstance();
			CurrTag.TagId = (byte)TagID;
			CurrTag.Content = Value;
			int size = 0;
			byte[] buf = null;
			// The first save runs with a zero size and an empty array. The array is then grown to
			// the size that call left behind, and the save is repeated to fill it.
			SetLength(ref buf, (int)size);
			CurrTag.SaveToBuffer(ref buf, ref size);
			SetLength(ref buf, size);
			CurrTag.SaveToBuffer(ref buf, ref size);
			SetLength(ref buf, size);

			return buf;
		}

		/// <summary>
		/// The reverse of FormatAttributeValue: parses Value and returns only the content of its
		/// first tag, along with that tag's identifier. If parsing fails or yields no tags, a copy
		/// of the input is returned unchanged and TagID is 0.
		/// </summary>
		public static byte[] UnformatAttributeValue(byte[] Value, out int TagID)
		{
			TElASN1ConstrainedTag CurrTags = TElASN1ConstrainedTag.CreateInstance();
			int size;
			byte[] buf = null;
			try
			{
				if (CurrTags.LoadFromBuffer(Value, false))
				{
					if (CurrTags.Count > 0)
					{
						size = 0;
						// Turning off the header makes the save emit the content bytes alone.
						CurrTags.GetField(0).WriteHeader = false;
						SetLength(ref buf, (int)size);
						// The same two-pass save as in FormatAttributeValue: size first, then
						// fill.
						CurrTags.GetField(0).SaveToBuffer(ref buf, ref size);
						SetLength(ref buf, size);
						CurrTags.GetField(0).SaveToBuffer(ref buf, ref size);
						SetLength(ref buf, size);
						TagID = CurrTags.GetField(0).TagId;
					}
					else
					{
						buf = CloneArray(Value);
						TagID = 0;
					}
				}
				else
				{
					buf = CloneArray(Value);
					TagID = 0;
				}
			}
			finally
			{
				object tmp = CurrTags;
				FreeAndNil(ref tmp);
				CurrTags = (TElASN1ConstrainedTag)tmp;
			}

			return buf;
		}

		/// <summary>
		/// Maps a display name to its identifier byte by exact string comparison and returns -1 for
		/// any name not listed. The "cont [ n ]" names for n from 0 to 9 give 0xA0 + n, the
		/// context-specific constructed identifiers.
		/// </summary>
		public static int GetTagByDisplayName(string Name)
		{
			int result;
			if (StringEquals(Name, "BOOLEAN"))
				result = SB_ASN1_BOOLEAN;
			else if (StringEquals(Name, "INTEGER"))
				result = SB_ASN1_INTEGER;
			else if (StringEquals(Name, "BIT STRING"))
				result = SB_ASN1_BIT_STRING;
			else if (StringEquals(Name, "OCTET STRING"))
				result = SB_ASN1_OCTET_STRING;
			else if (StringEquals(Name, "NULL"))
				result = SB_ASN1_NULL;
			else if (StringEquals(Name, "OBJECT"))
				result = SB_ASN1_OBJECT;
			else if (StringEquals(Name, "REAL"))
				result = SB_ASN1_REAL;
			else if (StringEquals(Name, "ENUMERATED"))
				result = SB_ASN1_ENUMERATED;
			else if (StringEquals(Name, "UTF8STRING"))
				result = SB_ASN1_UTF8STRING;
			else if (StringEquals(Name, "NUMERICSTRING"))
				result = SB_ASN1_NUMERICSTRING;
			else if (StringEquals(Name, "PRINTABLESTRING"))
				result = SB_ASN1_PRINTABLESTRING;
			else if (StringEquals(Name, "T61STRING"))
				result = SB_ASN1_T61STRING;
			else if (StringEquals(Name, "VIDEOTEXSTRING"))
				result = SB_ASN1_VIDEOTEXSTRING;
			else if (StringEquals(Name, "IA5STRING"))
				result = SB_ASN1_IA5STRING;
			else if (StringEquals(Name, "UTCTIME"))
				result = SB_ASN1_UTCTIME;
			else if (StringEquals(Name, "GENERALIZEDTIME"))
				result = SB_ASN1_GENERALIZEDTIME;
			else if (StringEquals(Name, "GRAPHICSTRING"))
				result = SB_ASN1_GRAPHICSTRING;
			else if (StringEquals(Name, "VISIBLESTRING"))
				result = SB_ASN1_VISIBLESTRING;
			else if (StringEquals(Name, "GENERALSTRING"))
				result = SB_ASN1_GENERALSTRING;
			else if (StringEquals(Name, "UNIVERSALSTRING"))
				result = SB_ASN1_UNIVERSALSTRING;
			else if (StringEquals(Name, "BMPSTRING"))
				result = SB_ASN1_BMPSTRING;
			else if (StringEquals(Name, "SEQUENCE"))
				result = SB_ASN1_SEQUENCE;
			else if (StringEquals(Name, "SET"))
				result = SB_ASN1_SET;
			else if (StringEquals(Name, "cont [ 0 ]"))
				result = 0xA0;
			else if (StringEquals(Name, "cont [ 1 ]"))
				result = 0xA1;
			else if (StringEquals(Name, "cont [ 2 ]"))
				result = 0xA2;
			else if (StringEquals(Name, "cont [ 3 ]"))
				result = 0xA3;
			else if (StringEquals(Name, "cont [ 4 ]"))
				result = 0xA4;
			else if (StringEquals(Name, "cont [ 5 ]"))
				result = 0xA5;
			else if (StringEquals(Name, "cont [ 6 ]"))
				result = 0xA6;
			else if (StringEquals(Name, "cont [ 7 ]"))
				result = 0xA7;
			else if (StringEquals(Name, "cont [ 8 ]"))
				result = 0xA8;
			else if (StringEquals(Name, "cont [ 9 ]"))
				result = 0xA9;
			else
				result = -1;
			return result;
		}

		/// <summary>
		/// Filled in lazily by ASN1TagInfoFactory.
		/// </summary>
		internal static TElASN1TagInfoFactory G_ASN1TagInfoFactory = null;


		/// <summary>
		/// Double-checked lazy creation: the unlocked null test avoids taking the global lock once
		/// the factory exists. The second test inside the lock stops two threads from both creating
		/// and registering a factory.
		/// </summary>
		public static TElASN1TagInfoFactory ASN1TagInfoFactory()
		{
			if (G_ASN1TagInfoFactory == null)
			{
				AcquireGlobalLock();

				try
				{
					if (G_ASN1TagInfoFactory == null)
					{
						G_ASN1TagInfoFactory = new TElASN1TagInfoFactory();
						RegisterGlobalObject(G_ASN1TagInfoFactory);
					}
				}
				finally
				{
					ReleaseGlobalLock();
				}
			}
			return (TElASN1TagInfoFactory)G_ASN1TagInfoFactory;
		}
	}

	public class TElASN1DataSource : TSBDisposableBase 
	{
		// Generalized: this is source for any ASN.1 content - that can be a memory stream
		// or another tag from external ASN.1 tree itself.

		// Source is internal stream object
		protected Stream FContentStream;

		// Start position in the stream
		protected long FContentOffset;

		// Length of raw data in stream
		protected long FContentSize;

		// Source is internal buffer
		protected byte[] FContent;

		// Source is another ASN.1 tag
		protected TElASN1ConstrainedTag FContentRefRootTag;

		// Source is stream with unknown length
		protected bool FUnknownSize;

		// Source type
		protected TSBASN1DataSourceType FSourceType;

		// Source is virtual - our ASN.1 tree is generated (not parsed)
		// and we are to fill buffer through request
		protected TSBASN1VirtualDataNeededEvent FOnVirtualDataNeeded;

		// Internal flag: skip Virtual Buffer event on read
		protected bool FSkipVirtualData;

		/// <summary>
		/// A buffer source reports the live array length; the stream, virtual and reference sources
		/// report the stored FContentSize; any other type reports 0.
		/// </summary>
		protected long GetSize()
		{
			if (FSourceType == TSBASN1DataSourceType.dstBuffer)
			{
				return LengthOf(FContent);
			}
			else if (FSourceType == TSBASN1DataSourceType.dstStream)
			{
				return FContentSize;
			}
			else if (FSourceType == TSBASN1DataSourceType.dstVirtual)
			{
				return FContentSize;
			}
			else if (FSourceType == TSBASN1DataSourceType.dstReference)
			{
				return FContentSize;
			}
			else
				return 0;
		}

		/// <summary>
		/// The stream is only dereferenced, not closed or disposed, so whoever supplied it still
		/// owns it.
		/// </summary>
		public override void Destroy()
		{
			ReleaseArray(ref FContent);
			FContentStream = null;

			base.Destroy();
		}

		public void Init(byte[] Value)
		{
			FUnknownSize = false;
			FSourceType = TSBASN1DataSourceType.dstBuffer;
			// The value is copied, so later changes to the caller's array do not reach this
			// source.
			FContent = CloneArray(Value);
			FSkipVirtualData = false;
		}

		public void Init(Stream Stream, long Offset, long Size)
		{
			FUnknownSize = false;
			FSourceType = TSBASN1DataSourceType.dstStream;
			FContentStream = Stream;
			FContentOffset = Offset;
			// A size of zero means everything from Offset to the end of the stream.
			if (Size == 0)
				Size = Stream.Length - Offset;

			FContentSize = Size;
			FSkipVirtualData = false;
		}

		public void Init(Stream Stream, bool UnknownSize)
		{
			FSourceType = TSBASN1DataSourceType.dstStream;
			FContentStream = Stream;
			FUnknownSize = UnknownSize;
			FSkipVirtualData = false;
			// With a known size the content runs from the stream's current position to its end.
			// With an unknown size, offset and size stay zero, and reads simply continue from
			// wherever the stream is.
			if (!UnknownSize)
			{
				FContentOffset = Stream.Position;
				FContentSize = Stream.Length - FContentOffset;
			}
			else
			{
				FContentOffset = 0;
				FContentSize = 0;
			}
		}

		public void Init(byte[] Buffer, int StartIndex, int Size)
		{
			FUnknownSize = false;
			FSourceType = TSBASN1DataSourceType.dstBuffer;
			SetLength(ref FContent, (int)Size);
			SBMove(Buffer, StartIndex, FContent, 0, LengthOf(FContent));
			FSkipVirtualData = false;
		}

		/// <summary>
		/// The content is the slice of RootTag's internal buffer that starts at Offset and is
		/// Length bytes long; nothing is copied here.
		/// </summary>
		public void Init(TElASN1ConstrainedTag RootTag, long Offset, long Length)
		{
			FSourceType = TSBASN1DataSourceType.dstReference;
			FContentRefRootTag = RootTag;
			FContentOffset = Offset;
			FContentSize = Length;
		}

		/// <summary>
		/// Shares the caller's array, so changes made to it later show through in reads.
		/// </summary>
		public void InitNoCopy(byte[] Value)
		{
			FUnknownSize = false;
			FSourceType = TSBASN1DataSourceType.dstBuffer;
			FContent = Value;
			FSkipVirtualData = false;
		}

		/// <summary>
		/// No data is stored; Read and ToBuffer ask OnVirtualDataNeeded for bytes.
		/// </summary>
		public void InitVirtual(long Size)
		{
			FUnknownSize = false;
			FSourceType = TSBASN1DataSourceType.dstVirtual;
			FSkipVirtualData = false;
			FContentSize = Size;
		}

		/// <summary>
		/// Offset is relative to the start of the content, and the requested size is clamped to
		/// what remains. For example, a 10-byte buffer read at Offset 6 for 8 bytes copies 4 bytes
		/// and returns 4. The return value is the number of bytes actually delivered.
		/// </summary>
		public int Read(byte[] Buffer, int StartIndex, int Size, long Offset)
		{
			if (FSourceType == TSBASN1DataSourceType.dstBuffer)
			{
				Size = (int)Math.Min((long)(LengthOf(FContent) - Offset), Size);
				SBMove(FContent, (int)Offset, Buffer, StartIndex, Size);
			}
			else if (FSourceType == TSBASN1DataSourceType.dstStream)
			{
				if (!FUnknownSize)
				{
					Size = (int)Math.Min((long)(FContentSize - Offset), Size);
					FContentStream.Position = FContentOffset + Offset;
					// Stream.Read may deliver fewer bytes than asked, so its count becomes the
					// result.
					Size = FContentStream.Read(Buffer, StartIndex, Size);
				}
				else
				{
					// With an unknown size, Offset is ignored and the read continues from the
					// stream's current position.
					Size = FContentStream.Read(Buffer, StartIndex, Size);
				}
			}
			else if (FSourceType == TSBASN1DataSourceType.dstVirtual)
			{
				// Skipping, or having no handler attached, yields zero bytes instead of an error.
				if ((FSkipVirtualData) || (FOnVirtualDataNeeded == null))
					Size = 0;
				else
				{
					int ReadCount = 0;
					FOnVirtualDataNeeded(this, Offset, Buffer, StartIndex, Size, ref ReadCount);
					Size = ReadCount;
				}
			}
			else if (FSourceType == TSBASN1DataSourceType.dstReference)
			{
				// Error 519 is raised when there is no root tag, or when the slice would run past
				// the end of the root tag's buffer.
				if (FContentRefRootTag == null)
					throw new EElASN1Error(519, "Internal error");
				else if (FContentOffset + FContentSize > LengthOf(FContentRefRootTag.FBuffer))
					throw new EElASN1Error(519, "Internal error");

				Size = (int)Math.Min((long)(FContentSize - Offset), Size);
				SBMove(FContentRefRootTag.FBuffer, (int)(FContentOffset + Offset), Buffer, StartIndex, Size);
			}
			else
				Size = 0;

			return Size;
		}

		/// <summary>
		/// A buffer source is deep-copied. Stream and reference sources share the same stream or
		/// root tag object with Dest, and a virtual source passes on its handler.
		/// </summary>
		public void Clone(TElASN1DataSource Dest)
		{
			Dest.FSourceType = FSourceType;
			Dest.FUnknownSize = FUnknownSize;
			Dest.FSkipVirtualData = FSkipVirtualData;
			if (FSourceType == TSBASN1DataSourceType.dstBuffer)
				Dest.FContent = CloneArray(FContent);
			else if (FSourceType == TSBASN1DataSourceType.dstVirtual)
			{
				Dest.FContentSize = FContentSize;
				Dest.FOnVirtualDataNeeded = FOnVirtualDataNeeded;
			}
			else if (FSourceType == TSBASN1DataSourceType.dstStream)
			{
				Dest.FContentStream = FContentStream;
				Dest.FContentOffset = FContentOffset;
				Dest.FContentSize = FContentSize;
			}
			else if (FSourceType == TSBASN1DataSourceType.dstReference)
			{
				Dest.FContentRefRootTag = FContentRefRootTag;
				Dest.FContentOffset = FContentOffset;
				Dest.FContentSize = FContentSize;
			}
		}

		/// <summary>
		/// Dest becomes virtual with the same size but gets no handler. Until one is attached to
		/// Dest, its reads return zero bytes.
		/// </summary>
		public void CloneVirtual(TElASN1DataSource Dest)
		{
			Dest.FSourceType = TSBASN1DataSourceType.dstVirtual;
			Dest.FUnknownSize = FUnknownSize;
			Dest.FSkipVirtualData = FSkipVirtualData;
			if (FSourceType == TSBASN1DataSourceType.dstBuffer)
				Dest.FContentSize = LengthOf(FContent);
			else if (FSourceType == TSBASN1DataSourceType.dstStream)
				Dest.FContentSize = FContentSize;
			else if (FSourceType == TSBASN1DataSourceType.dstReference)
				Dest.FContentSize = FContentSize;
		}

		/// <summary>
		/// Returns the whole content as a new array in one call, whatever the source type.
		/// </summary>
		public byte[] ToBuffer()
		{
			int ReadCount, CurrLen;
			byte[] TmpBuf = null;
			byte[] result = null;
			if (FSourceType == TSBASN1DataSourceType.dstBuffer)
				result = CloneArray(FContent);
			else if (FSourceType == TSBASN1DataSourceType.dstStream)
			{
				if (!FUnknownSize)
				{
					// A single Read is issued and the result is cut to the count it returned, so a
					// short read gives a shorter array.
					SetLength(ref result, (int)FContentSize);
					FContentStream.Position = FContentOffset;
					ReadCount = FContentStream.Read(result, 0, LengthOf(result));
					SetLength(ref result, ReadCount);
				}
				else
				{
					// With an unknown size, the stream is read in 32 KiB chunks, and result is
					// grown by each chunk, until Read returns 0.
					SetLength(ref result, 0);
					SetLength(ref TmpBuf, 32 * 1024);
					try
					{
						do
						{
							CurrLen = LengthOf(result);
							ReadCount = FContentStream.Read(TmpBuf, 0, 32 * 1024);
							if (ReadCount > 0)
							{
								SetLength(ref result, CurrLen + ReadCount);
								SBMove(TmpBuf, 0, result, CurrLen, ReadCount);
							}
						}
						while (ReadCount != 0);
					}
					finally
					{
						// The chunk buffer is released even if a read throws.
						ReleaseArray(ref TmpBuf);
					}
				}
			}
			else if (FSourceType == TSBASN1DataSourceType.dstVirtual)
			{
				if ((FSkipVirtualData) || (FOnVirtualDataNeeded == null))
					result = CloneArray(EmptyArray());
				else
				{
					SetLength(ref result, (int)FContentSize);
					ReadCount = 0;
					FOnVirtualDataNeeded(this, 0, result, 0, LengthOf(result), ref ReadCount);
					SetLength(ref result, (int)FContentSize);
				}
			}
			else if (FSourceType == TSBASN1DataSourceType.dstReference)
			{
				// The same bounds checks as Read, each raising error 519.
				if (FContentRefRootTag == null)
					throw new EElASN1Error(519, "Internal error");
				else if ((FContentOffset + FContentSize > LengthOf(FContentRefRootTag.FBuffer)))
					throw new EElASN1Error(519, "Internal error");

				SetLength(ref result, (int)FContentSize);
				SBMove(FContentRefRootTag.FBuffer, (int)FContentOffset, result, 0, LengthOf(result));
			}
			else
				result = CloneArray(EmptyArray());
			return result;
		}

		public long Size
		{
			get
			{
				return GetSize();
			}
		}

		public bool UnknownSize
		{
			get { return FUnknownSize; }
		}

		public bool SkipVirtualData
		{
			get { return FSkipVirtualData; }
			set { FSkipVirtualData = value; }
		}

		public TSBASN1DataSourceType SourceType
		{
			get { return FSourceType; }
		}

		/// <summary>
		/// Handlers are chained with Delegate.Combine, so several can be attached. During a virtual
		/// read each is called in turn with the same arguments.
		/// </summary>
		public event TSBASN1VirtualDataNeededEvent OnVirtualDataNeeded
		{
			add
			{
				FOnVirtualDataNeeded = Delegate.Combine(FOnVirtualDataNeeded, value) as TSBASN1VirtualDataNeededEvent;
			}

			remove
			{
				FOnVirtualDataNeeded = Delegate.Remove(FOnVirtualDataNeeded, value) as TSBASN1VirtualDataNeededEvent;
			}
		}
	}
}
