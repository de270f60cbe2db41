/*
 * Stores one KMIP server response: Submit records a content type, marks the response completed and
 * copies the given stream into an owned in-memory buffer, rewound to its start. Callers then read
 * Completed, ContentType and ResponseStream, and Destroy frees the buffer.
 */
using System.Runtime.CompilerServices;

namespace SBKMIPServerTransports
{
	public class TKMIPResponseData : SBBaseClasses.TSBDisposableBase
	{
		internal protected System.IO.MemoryStream FResponseStream;
		internal protected bool FCompleted;
		internal protected string FContentType;

		public TKMIPResponseData()
		{
			FResponseStream = new System.IO.MemoryStream();
			FCompleted = false;
		}

		public override void Destroy()
		{
			object o = FResponseStream;
			// FreeAndNil takes an object reference, so the field goes through a local and is cast
			// back, which leaves it null.
			SBUtils.__Global.FreeAndNil(ref o); FResponseStream = (System.IO.MemoryStream) o;
		}

		public void Submit(string AContentType, System.IO.Stream Response)
		{
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNoDump) && (Response != null))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "KMIPServer", "SBKMIPServerTransports",
					"TKMIPResponseData", "Submit", "Response:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "KMIPServer", "SBKMIPServerTransports",
					"TKMIPResponseData", "Submit", Response);
			}

			FCompleted = true;
			FContentType = AContentType;
			SBStreams.__Global.CopyStream(Response, FResponseStream, 0, Response.Length, true);
			// Rewinds so a reader of ResponseStream starts at the first copied byte.
			FResponseStream.Position = 0;
		}

		public bool Completed { get { return FCompleted; } }
		public string ContentType { get { return FContentType; } }
		public System.IO.MemoryStream ResponseStream { get { return FResponseStream; } }
	}
}
