using SBUtils;
using SBHMAC;
using SBMessageDigest;
using SBConstants;
using SBPasswordedKeyStorage;

namespace SBZipUtils
{
	/// <summary>
	/// A structure required for ZIP encryption.
	/// </summary>
	public struct TSBZIPEncryptionContext
	{
		/// <summary>
		/// This is a value type, so a copy holds its own K0 to K2. Key updates made on a copy never
		/// reach the original.
		/// </summary>
		public uint K0;
		public uint K1;
		public uint K2;
	}
}
