/*
 * Defines the Protect Stop Date attribute as a read-only date-time attribute. It is supported for
 * the same two object types as Process Start Date.
 */
namespace SBKMIPAttributes
{
	using SBStrUtils = SBStrUtils;
	using SBUtils = SBUtils;
	using SBUtils_TBytes = System.Byte[];
	using SBKMIPEncodingCommon;
	using SBKMIPConstants;
	using SBKMIP;

	public class TElKMIPProtectStopDateAttribute : TElKMIPDateTimeAttribute
	{
		
		public TElKMIPProtectStopDateAttribute() : base()
		{
			FName = "Protect Stop Date";
			FReadOnly = true;
		}

		
		public TElKMIPProtectStopDateAttribute(System.DateTime Value) : this()
		{
			SetValue(Value);
		}

		public override bool IsSupportedObject(int ObjectType)
		{
			// Only object types 2 and 5 return true; every other type is unsupported.
			return ObjectType == 2 || ObjectType == 5;
		}
	}
}
