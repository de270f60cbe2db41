/*
 * Defines the read-only Lease Time integer attribute, which stores any int unchanged and has no
 * value constructor. Saving and loading follow the same pattern as the other integer attributes:
 * check the attribute is set or check the tag, let the base handle the shared fields, then write
 * or read the value child.
 */
namespace SBKMIPAttributes
{
	using SBStrUtils = SBStrUtils;
	using SBUtils = SBUtils;
	using SBUtils_TBytes = System.Byte[];
	using SBKMIPEncodingCommon;
	using SBKMIPConstants;
	using SBKMIP;
	using static SBKMIPEncodingCommon.__Global;

	public class TElKMIPLeaseTimeAttribute : TElKMIPIntegerAttribute
	{
		
		protected internal override void SetValue(int Value)
		{
			base.FValue = (int)Value;
		}

		
		public TElKMIPLeaseTimeAttribute()
			: base()
		{
			Clear();
			FName = "Lease Time";
			FReadOnly = true;
		}

		public override void SaveToNode(TElKMIPNode ANode, bool SaveIndex = true)
		{
			if (!IsSet())
			{
				throw new EElKMIPError("Invalid Attribute");
			}

			base.SaveToNode(ANode, SaveIndex);
			// Uses type code 10 rather than the 2 used by Certificate Length, with no enumeration
			// tag.
			ANode.AddChildNode(new TElKMIPNode(SB_KMIP_TAG_ATTRIBUTE_VALUE, 10, FValue, (SBUtils_TBytes)null));
		}

		public override void LoadFromNode(TElKMIPNode ANode)
		{
			if (!SBUtils.__Global.CompareContent(ANode.TagName, SB_KMIP_TAG_ATTRIBUTE))
			{
				throw new EElKMIPError("Wrong Tag Name");
			}

			Clear();
			// A negative index means no value child was found, so loading stops with an error.
			int ValueIndex = LoadFromBaseNode(ANode);
			if (ValueIndex < 0)
			{
				throw new EElKMIPError("Invalid Attribute");
			}

			SetValue(ANode[ValueIndex].ValueAsInteger);

			// SetValue accepts every int, so this check relies only on the base IsSet.
			if (!IsSet())
			{
				throw new EElKMIPError("Invalid Attribute");
			}
		}
	}
}
