/*
 * Declares where a seek offset is measured from: the start, the current position or the end;
 * soBeginning is the default.
 */
using System.Net.Sockets;
using SBUtils;

using SBBase64;
using SBMIME;
using SBMIMEStream;
using SBStrUtils;
using SBMIMEEnc;
using SBQueue;
using SBTypes;
using SBMIMEStm;
using SBReadWriteBuffer;

namespace SBMIMEStream
{
	public enum TSeekOrigin
	{
		soBeginning,
		soCurrent,
		soEnd
	}
}
