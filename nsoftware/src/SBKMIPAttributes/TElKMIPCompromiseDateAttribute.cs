namespace SBKMIPAttributes
{
	using SBStrUtils = SBStrUtils;
	using SBUtils = SBUtils;
	using SBUtils_TBytes = System.Byte[];
	using SBKMIPEncodingCommon;
	using SBKMIPConstants;
	using SBKMIP;

	public class TElKMIPCompromiseDateAttribute : TElKMIPDateTimeAttribute
	{
		
		public TElKMIPCompromiseDateAttribute() : base()
		{
			// The name uses the standard single-spaced spelling; matching by name depends on this exact
			// text.
			FName = "Compromise Date";
			FReadOnly = true;
		}
	}
}
