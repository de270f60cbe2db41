/*
 * Defines the Compromise Occurrence Date attribute as a read-only date-time attribute. It has only
 * a default constructor, which sets its name and flag.
 */
namespace SBKMIPAttributes
{
	using SBStrUtils = SBStrUtils;
	using SBUtils = SBUtils;
	using SBUtils_TBytes = System.Byte[];
	using SBKMIPEncodingCommon;
	using SBKMIPConstants;
	using SBKMIP;

	public class TElKMIPCompromiseOccurrenceDateAttribute : TElKMIPDateTimeAttribute
	{
		
		public TElKMIPCompromiseOccurrenceDateAttribute() : base()
		{
			FName = "Compromise Occurrence Date";
			FReadOnly = true;
		}
	}
}
