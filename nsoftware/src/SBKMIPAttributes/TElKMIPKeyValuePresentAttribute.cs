/*
 * Defines the read-only Key Value Present boolean attribute and limits the object types it reports
 * as supported.
 */
namespace SBKMIPAttributes
{
	using SBStrUtils = SBStrUtils;
	using SBUtils = SBUtils;
	using SBUtils_TBytes = System.Byte[];
	using SBKMIPEncodingCommon;
	using SBKMIPConstants;
	using SBKMIP;

	public class TElKMIPKeyValuePresentAttribute : TElKMIPBooleanAttribute
	{
		
		public TElKMIPKeyValuePresentAttribute()
			: base()
		{
			Clear();
			FName = "Key Value Present";
			FReadOnly = true;
		}

		public override bool IsSupportedObject(int ObjectType)
		{
			// Only object types 2, 4, 5 and 7 return true.
			return ObjectType == 2 || ObjectType == 4 ||
				ObjectType == 5 || ObjectType == 7;
		}
	}
}
