/*
 * Defines the Process Start Date attribute as a read-only date-time attribute. It also narrows the
 * object types it reports as supported to two.
 */
namespace SBKMIPAttributes
{
	using SBStrUtils = SBStrUtils;
	using SBUtils = SBUtils;
	using SBUtils_TBytes = System.Byte[];
	using SBKMIPEncodingCommon;
	using SBKMIPConstants;
	using SBKMIP;

	public class TElKMIPProcessStartDateAttribute : TElKMIPDateTimeAttribute
	{
		
		public TElKMIPProcessStartDateAttribute() : base()
		{
			FName = "Process Start Date";
			FReadOnly = true;
		}

		
		/// <summary>
		/// Chains to the default constructor so the name and read-only flag are set before the
		/// value.
		/// </summary>
		public TElKMIPProcessStartDateAttribute(System.DateTime Value) : this()
		{
			SetValue(Value);
		}

		public override bool IsSupportedObject (int ObjectType)
		{
			// Only object types 2 and 5 return true.
			return ObjectType == 2 || ObjectType == 5;
		}
	}
}
