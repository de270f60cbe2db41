/*
 * Defines the Last Change Date attribute as a read-only date-time attribute. Its value constructor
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

	public class TElKMIPLastChangeDateAttribute : TElKMIPDateTimeAttribute
	{
		
		public TElKMIPLastChangeDateAttribute() : base()
		{
			FName = "Last Change Date";
			FReadOnly = true;
		}

		
		public TElKMIPLastChangeDateAttribute(System.DateTime Value) : this()
		{
			SetValue(Value);
		}
	}
}
