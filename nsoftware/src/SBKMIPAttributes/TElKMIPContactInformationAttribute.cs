namespace SBKMIPAttributes
{
	using SBStrUtils = SBStrUtils;
	using SBUtils = SBUtils;
	using SBUtils_TBytes = System.Byte[];
	using SBKMIPEncodingCommon;
	using SBKMIPConstants;
	using SBKMIP;

	/// <summary>
	/// Single-valued string attribute for contact details; unlike the other attributes here it is
	/// writable.
	/// </summary>
	public class TElKMIPContactInformationAttribute : TElKMIPStringAttribute
	{
		
		public TElKMIPContactInformationAttribute(string Value = "")
		{
			FValue = Value;
			FName = "Contact Information";
		}

		
		/// <returns>-True, if the attribute is set. False otherwise, or if error occurs.</returns>
		public override bool IsSet()
		{
			return base.IsSet();
		}
	}
}
