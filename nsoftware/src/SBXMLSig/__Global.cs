/*
 * Holds a package-level table of HMAC output lengths.
 */
namespace SBXMLSig
{
	#pragma warning disable 1573
	#pragma warning disable 1591

	#region Import

	using SBUtils;
	using SBTypedList;
	using SBXMLDefs;
	using SBEncoding;
	using SBPublicKeyCert;
	using SBCustomCertStorage;
	using SBXMLSec;

	#endregion

	public class __Global
	{
		/// <summary>
		/// The table has seven entries, and 160 appears both second and last.
		/// </summary>
		internal static readonly int[] HMACOutputLengthes = new int[] { 128, 160, 224, 256, 384, 512, 160 };
	}
}
