/*
 * Defines the Archive Date attribute as a read-only date-time attribute. It only sets its name and
 * read-only flag, and has no value constructor.
 */
namespace SBKMIPAttributes
{
	using SBStrUtils = SBStrUtils;
	using SBUtils = SBUtils;
	using SBUtils_TBytes = System.Byte[];
	using SBKMIPEncodingCommon;
	using SBKMIPConstants;
	using SBKMIP;

	public class TElKMIPArchiveDateAttribute : TElKMIPDateTimeAttribute
	{
		
		public TElKMIPArchiveDateAttribute() : base()
		{
			FName = "Archive Date";
			FReadOnly = true;
		}
	}
}
