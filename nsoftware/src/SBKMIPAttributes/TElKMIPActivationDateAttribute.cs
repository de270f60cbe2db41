/*
 * Defines the read-only Activation Date date-time attribute. The value constructor first runs the
 * default one, so the name and read-only flag are in place before SetValue stores the date.
 */
namespace SBKMIPAttributes
{
	using SBStrUtils = SBStrUtils;
	using SBUtils = SBUtils;
	using SBUtils_TBytes = System.Byte[];
	using SBKMIPEncodingCommon;
	using SBKMIPConstants;
	using SBKMIP;

	public class TElKMIPActivationDateAttribute : TElKMIPDateTimeAttribute
	{
		
		public TElKMIPActivationDateAttribute() : base()
		{
			FName = "Activation Date";
			FReadOnly = true;
		}

		
		public TElKMIPActivationDateAttribute(System.DateTime Value) : this()
		{
			// Goes through the base SetValue, so any checks that method makes apply here as well.
			SetValue(Value);
		}
	}
}
