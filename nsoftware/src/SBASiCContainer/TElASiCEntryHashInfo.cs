/*
 * Carries a zip entry, a hash algorithm code and the resulting hash; the hashing unit reads the
 * algorithm from it and writes the finished hash back.
 */
using SBArcZip;
using SBBaseClasses;

namespace SBASiCContainer
{
	public class TElASiCEntryHashInfo : TSBDisposableBase
	{
		protected internal TElZipArchiveDirectoryEntry FEntry;
		protected internal byte[] FHash;
		protected internal int FHashAlgorithm;
		public TElZipArchiveDirectoryEntry Entry
		{
			get { return FEntry; }
			set { FEntry = value; }
		}
		
		public byte[] Hash
		{
			get { return FHash; }
			set { FHash = value; }
		}
		
		public int HashAlgorithm
		{
			get { return FHashAlgorithm; }
			set { FHashAlgorithm = value; }
		}
	}
}
