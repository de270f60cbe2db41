/*
 * Implements the 8bit MIME transfer encoding, which passes bytes through unchanged in both
 * directions. Read delegates to the base class's length-limited inner read, and WriteEx writes
 * straight to the inner stream. The nested MetaClass reports "8bit" and creates instances; the
 * binary encoding stream derives from this class.
 */
using System;
using System.IO;

using SBMIMEStream;

namespace SBMIMEEnc
{
	public class TEl8BitStream : TElMimeEncodingStream
	{
		public override int Read(byte[] Buffer, int Offset, int Count)
		{
			int result = ReadFromInnerStream(ref Buffer, Offset, Count);
			return result;
		}

		public override int WriteEx(byte[] Buffer, int Offset, int Count)
		{
			int result;
			// Reports the growth of the inner stream's Position as the written count rather than
			// echoing Count.
			result = (int)fStream.Position;
			fStream.Write(Buffer, Offset, Count);
			result = (int)(fStream.Position - result);
			return result;
		}

		public TEl8BitStream(System.IO.Stream Stream, int StreamLen = -1, int SplitOnLen = 0) : base(Stream, StreamLen, SplitOnLen)
		{
		}

		public class MetaClass : TElMimeEncodingStream.MetaClass
		{
			public static readonly MetaClass Instance = new MetaClass();

			protected MetaClass()
			{
			}

			public override string GetEncodingName()
			{
				return EightBitEncodingName(this);
			}

			public override Object @new(Stream Stream, int StreamLen, int SplitOnLen)
			{
				return new TEl8BitStream(Stream, StreamLen, SplitOnLen);
			}

		}

		public static string EightBitEncodingName(TElMimeEncodingStream.MetaClass Meta)
		{
			string result = "8bit";
			return result;
		}

	}
}
