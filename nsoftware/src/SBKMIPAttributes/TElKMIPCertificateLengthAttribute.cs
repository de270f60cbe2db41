/*
 * Defines the read-only Certificate Length integer attribute, which stores any int unchanged.
 * SaveToNode refuses an unset attribute, lets the base write the shared fields, then appends the
 * value node. LoadFromNode checks the tag, clears old state, and lets the base find the value
 * child. It then reads that child and checks again that the attribute is set.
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

	public class TElKMIPCertificateLengthAttribute : TElKMIPIntegerAttribute
	{
		
		protected internal override void SetValue(int Value)
		{
			base.FValue = (int)Value;
		}

		
		public TElKMIPCertificateLengthAttribute()
			: base()
		{
			Clear();
			FName = "Certificate Length";
			FReadOnly = true;
		}

		
		public TElKMIPCertificateLengthAttribute(int Value) : this()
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
			// The value node uses type code 2 and passes a null byte array where other attributes
			// pass an enumeration tag.
			ANode.AddChildNode(new TElKMIPNode(SB_KMIP_TAG_ATTRIBUTE_VALUE, 2, FValue, (SBUtils_TBytes)null));
		}

		public override void LoadFromNode(TElKMIPNode ANode)
		{
			if (!SBUtils.__Global.CompareContent(ANode.TagName, SB_KMIP_TAG_ATTRIBUTE))
			{
				throw new EElKMIPError("Wrong Tag Name");
			}

			Clear();
			// A negative index means the base found no value child, and the load is rejected
			// before any indexing.
			int ValueIndex = LoadFromBaseNode(ANode);
			if (ValueIndex < 0)
			{
				throw new EElKMIPError("Invalid Attribute");
			}

			SetValue(ANode[ValueIndex].ValueAsInteger);

			// Because SetValue accepts every int, this check depends only on how the base IsSet
			// judges the stored value.
			if (!IsSet())
			{
				throw new EElKMIPError("Invalid Attribute");
			}
		}

		public override bool IsSupportedObject(int ObjectType)
		{
			// Only object type 1 is reported as supported.
			return ObjectType == 1;
		}
	}
}
