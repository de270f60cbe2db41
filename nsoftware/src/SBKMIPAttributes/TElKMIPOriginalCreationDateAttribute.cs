/*
 * Defines the Original Creation Date attribute as a read-only date-time attribute. Its value
 * constructor runs the default one first, so the name and flag are set before SetValue stores the
 * date.
 */
namespace SBKMIPAttributes
{
	using SBStrUtils = SBStrUtils;
	using SBUtils = SBUtils;
	using SBUtils_TBytes = System.Byte[];
	using SBKMIPEncodingCommon;
	using SBKMIPConstants;
	using SBKMIP;

	public class TElKMIPOriginalCreationDateAttribute : TElKMIPDateTimeAttribute
	{
		
		public TElKMIPOriginalCreationDateAttribute() : base()
		{
			FName = "Original Creation Date";
			FReadOnly = true;
		}

		
		public TElKMIPOriginalCreationDateAttribute(System.DateTime Value) : this()
		{
			SetValue(Value);
		}
	}
}
