/*
 * Declares events by which a package asks a handler for a data stream for a Path, through a ref
 * parameter, and later passes that stream back on close.
 */
using System;
using System.IO;
using System.Net.Sockets;
using SBUtils;

using SBUtils;
using System.Xml.XPath;
using SBTypes;
using SBConstants;
using System.IO.Compression;
using SBOfficeCommon;

namespace SBOfficePackage
{
	public delegate void TSBOfficeCloseDataStreamEvent(System.Object Sender, System.IO.Stream Stream);
	public delegate void TSBOfficeGetDataStreamEvent(System.Object Sender, string Path, ref System.IO.Stream Stream);
}
