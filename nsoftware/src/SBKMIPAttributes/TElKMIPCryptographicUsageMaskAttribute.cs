/*
 * Defines the read-only Cryptographic Usage Mask integer attribute, which stores any int as is.
 * SaveToNode refuses an unset attribute, writes the base fields, then appends the value node.
 * LoadFromNode checks the tag, clears, locates the value child through the base and reads it back
 * as an integer.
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

	public class TElKMIPCryptographicUsageMaskAttribute : TElKMIPIntegerAttribute
	{
		
		protected internal override void SetValue(int Value)
		{
			base.FValue = (int)Value;
		}

		
		public TElKMIPCryptographicUsageMaskAttribute()
			: base()
		{
			Clear();
			FName = "Cryptographic Usage Mask";
			FReadOnly = true;
		}

		
		public TElKMIPCryptographicUsageMaskAttribute(int Value) : this()
		{
			SetValue(Value);
		}

		public override void SaveToNode(TElKMIPNode ANode, bool SaveIndex = true)
		{
			if (!IsSet())
			{
				throw new EElKMIPError("Invalid Attribute");
			}

			base.SaveToNode(ANode, SaveIndex);
			// The node uses type code 2, with the usage-mask tag passed as the extra argument.
			ANode.AddChildNode(new TElKMIPNode(SB_KMIP_TAG_ATTRIBUTE_VALUE, 2, FValue,
				SB_KMIP_TAG_CRYPTOGRAPHIC_USAGE_MASK));
		}

		public override void LoadFromNode(TElKMIPNode ANode)
		{
			if (!SBUtils.__Global.CompareContent(ANode.TagName, SB_KMIP_TAG_ATTRIBUTE))
			{
				throw new EElKMIPError("Wrong Tag Name");
			}

			Clear();
			int ValueIndex = LoadFromBaseNode(ANode);
			if (ValueIndex < 0)
			{
				throw new EElKMIPError("Invalid Attribute");
			}

			SetValue(ANode[ValueIndex].ValueAsInteger);

			// SetValue never rejects a value, so only the base IsSet can fail the load at this
			// point.
			if (!IsSet())
			{
				throw new EElKMIPError("Invalid Attribute");
			}
		}
	}
}
