/*
 * Base for signatures stored in the container archive: it holds the calculated bytes, the file
 * name and archive entry they are written to, a validity state, a signature type set by subclass
 * constructors, and a read-only link to the owning manifest. A signature counts as calculated only
 * while its contents are non-null and non-empty.
 */
using SBUtils;
using SBArcZip;
using SBBaseClasses;

namespace SBASiCContainer
{
	public class TElASiCSignature : TSBDisposableBase
	{
		protected internal byte[] FContents;
		protected internal TSBASiCSignatureType FSignatureType;
		protected internal string FFileName;
		protected internal TElZipArchiveDirectoryEntry FFileEntry;
		protected internal TSBASiCSignatureValidity FValidity;
		protected internal TElASiCManifest FManifest;
		protected internal bool GetIsCalculated()
		{
			bool
				Result = (FContents != null) && ((FContents.Length) > 0);
			return Result;
		}
		
		public TElASiCSignature()
		{
			FFileEntry = null;
			FFileName = "";
			FManifest = null;
			FContents = SBUtils.__Global.EmptyArray();
			FValidity = TSBASiCSignatureValidity.asvUnknown;
		}
		
		public override void Destroy()
		{
			SBUtils.__Global.ReleaseArray(ref FContents);
			SBUtils.__Global.ReleaseString(ref FFileName);
			base.Destroy();
		}
		
		public void UpdateSignature()
		{
			// Emptying the contents makes IsCalculated false, and the old archive entry is removed
			// from its parent directory so stale bytes are not left in the archive.
			FContents = SBUtils.__Global.EmptyArray();
			if (FFileEntry != null)
			{
				FFileEntry.Parent.RemoveEntry(FFileEntry);
				FFileEntry = null;
			}
		}
		
		public bool IsCalculated
		{
			get
			{
				TElASiCSignature
					self = this;
				return self.GetIsCalculated();
			}
		}
		
		public byte[] Contents
		{
			get { return FContents; }
			set { FContents = value; }
		}
		
		public TSBASiCSignatureType SignatureType
		{
			get { return FSignatureType; }
		}
		
		public string FileName
		{
			get { return FFileName; }
			set { FFileName = value; }
		}
		
		public TElZipArchiveDirectoryEntry FileEntry
		{
			get { return FFileEntry; }
			set { FFileEntry = value; }
		}
		
		public TSBASiCSignatureValidity Validity
		{
			get { return FValidity; }
			set { FValidity = value; }
		}
		
		public TElASiCManifest Manifest
		{
			get { return FManifest; }
		}
	}
}
