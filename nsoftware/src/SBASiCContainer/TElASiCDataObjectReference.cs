/*
 * Links a zip archive entry to a hash algorithm code, a hash value and a media type; the hash
 * starts empty and the algorithm at zero until a caller fills them in.
 */
using SBUtils;
using SBStrUtils;
using SBArcZip;
using SBBaseClasses;

namespace SBASiCContainer
{
	public class TElASiCDataObjectReference : TSBDisposableBase
	{
		protected internal int FHashAlgorithm;
		protected internal byte[] FHash;
		protected internal bool FHashValid;
		protected internal TElZipArchiveDirectoryEntry FEntry;
		protected internal string FMediaType;
		public TElASiCDataObjectReference()
		{
			FHashAlgorithm = 0;
			FHash = SBUtils.__Global.EmptyArray();
			FHashValid = false;
			FEntry = null;
			FMediaType = SBStrUtils.__Global.EmptyString;
		}
		
		public override void Destroy()
		{
			TElASiCDataObjectReference
				self = this;
			// The hash bytes and the media type string are released, but the zip entry is only
			// detached and not freed.
			SBUtils.__Global.ReleaseArray(ref FHash);
			SBUtils.__Global.ReleaseString(ref FMediaType);
			self.Entry = null;
			base.Destroy();
		}
		
		public TElZipArchiveDirectoryEntry Entry
		{
			get { return FEntry; }
			set { FEntry = value; }
		}
		
		public int HashAlgorithm
		{
			get { return FHashAlgorithm; }
			set { FHashAlgorithm = value; }
		}
		
		public byte[] Hash
		{
			get { return FHash; }
			set { FHash = value; }
		}
		
		public string MediaType
		{
			get { return FMediaType; }
			set { FMediaType = value; }
		}
	}
}
