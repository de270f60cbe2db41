/*
 * Defines the Initial Date attribute as a read-only date-time attribute. Its value constructor
 * chains to the default one, then stores the date through SetValue.
 */
namespace SBKMIPAttributes
{
	using SBStrUtils = SBStrUtils;
	using SBUtils = SBUtils;
	using SBUtils_TBytes = System.Byte[];
	using SBKMIPEncodingCommon;
	using SBKMIPConstants;
	using SBKMIP;

	public class TElKMIPInitialDateAttribute : TElKMIPDateTimeAttribute
	{
		
		public TElKMIPInitialDateAttribute() : base()
		{
			FName = "Initial Date";
			FReadOnly = true;
		}

		
		public TElKMIPInitialDateAttribute(System.DateTime Value) : this()
		{
			SetValue(Value);
		}
	}
}
