namespace SBKMIPAttributes
{
	using SBStrUtils = SBStrUtils;
	using SBUtils = SBUtils;
	using SBUtils_TBytes = System.Byte[];
	using SBKMIPEncodingCommon;
	using SBKMIPConstants;
	using SBKMIP;

	/// <summary>
	/// String attribute that may occur more than once; Index tells the instances apart.
	/// </summary>
	public class TElKMIPObjectGroupAttribute : TElKMIPStringAttribute
	{
		
		public TElKMIPObjectGroupAttribute(string Value = "", int Index = 0)
		{
			FValue = Value;
			FName = "Object Group";
			// Multiple instances are allowed, so each one carries its own index.
			FMultiple = true;
			FIndex = Index;
		}

		
		/// <returns>-True, if the attribute is set. False otherwise, or if error occurs.</returns>
		public override bool IsSet()
		{
			return base.IsSet();
		}
	}
}
