/*
 * Implements the "binary" MIME transfer encoding by reusing the 8bit stream's unchanged
 * pass-through. It differs only in the encoding name and the factory of its nested MetaClass.
 */
using System;
using System.IO;

using SBMIMEStream;

namespace SBMIMEEnc
{
	public class TElBinaryStream : TEl8BitStream
	{

		public TElBinaryStream(System.IO.Stream Stream, int StreamLen = -1, int SplitOnLen = 0) : base(Stream, StreamLen, SplitOnLen)
		{
		}

		public class MetaClass : TEl8BitStream.MetaClass
		{
			public static readonly MetaClass Instance = new MetaClass();

			protected MetaClass()
			{
			}

            public override string GetEncodingName()
			{
				return BinaryEncodingName(this);
			}

            public override Object @new(Stream Stream, int StreamLen, int SplitOnLen)
			{
				return new TElBinaryStream(Stream, StreamLen, SplitOnLen);
			}

		}

		public static string BinaryEncodingName(TElMimeEncodingStream.MetaClass Meta)
		{
			string result = "binary";
			return result;
		}

	}
}
