/*
 * Defines the read-only Fresh boolean attribute. The value constructor runs the default one first,
 * which clears state and sets the name, then stores the flag.
 */
namespace SBKMIPAttributes
{
	using SBStrUtils = SBStrUtils;
	using SBUtils = SBUtils;
	using SBUtils_TBytes = System.Byte[];
	using SBKMIPEncodingCommon;
	using SBKMIPConstants;
	using SBKMIP;

	public class TElKMIPFreshAttribute : TElKMIPBooleanAttribute
	{
		
		public TElKMIPFreshAttribute()
			: base()
		{
			Clear();
			FName = "Fresh";
			FReadOnly = true;
		}

		
		public TElKMIPFreshAttribute(bool Value)
			: this()
		{
			// Runs after Clear in the chained constructor, so the stored value is not wiped.
			SetValue(Value);
		}
	}
}
