/*
 * Defines the callback slots that the LZMA code calls for reading, writing and progress.
 */
using System;
using SBUtils;

namespace SBLzmaCommon
{
	public class ISeqInStream
	{
		public TRead Read;
	}


	public class ISeqOutStream
	{
		public TWrite Write;
	}


	public class ICompressProgress
	{
		public TProgress Progress;
	}
}
