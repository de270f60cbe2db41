/*
 * Defines the read-only Certificate Type integer attribute, restricted to values 1 and 2.
 * SaveToNode refuses an unset attribute, writes the base fields, then appends an enumerated value
 * node. LoadFromNode checks the tag, clears, and reads the value child found by the base. That
 * value goes through the same SetValue check, so a stored 3 fails to load.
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

	public class TElKMIPCertificateTypeAttribute : TElKMIPIntegerAttribute
	{
		
		protected internal override void SetValue(int Value)
		{
			// Every path that stores a value passes through this switch, including the value
			// constructor and LoadFromNode. An input of 3 throws "Unknown Certificate Type" and
			// leaves the old value in place.
			switch (Value)
			{
				case 1:
				case 2:
				{
					base.FValue = (int)Value;
					break;
				}

				default:
				{
					throw new EElKMIPError("Unknown Certificate Type");
				}

			}
		}

		
		public TElKMIPCertificateTypeAttribute()
			: base()
		{
			Clear();
			FName = "Certificate Type";
			FReadOnly = true;
		}

		
		public TElKMIPCertificateTypeAttribute(int Value) : this()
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
			// Unlike the plain integer attributes, this node uses type code 5 and carries
			// SB_KMIP_TAG_CERTIFICATE_TYPE as its extra argument.
			ANode.AddChildNode(new TElKMIPNode(SB_KMIP_TAG_ATTRIBUTE_VALUE, 5, FValue, SB_KMIP_TAG_CERTIFICATE_TYPE));
		}

		public override void LoadFromNode(TElKMIPNode ANode)
		{
			if (!SBUtils.__Global.CompareContent(ANode.TagName, SB_KMIP_TAG_ATTRIBUTE))
			{
				throw new EElKMIPError("Wrong Tag Name");
			}

			Clear();
			// A negative index from the base means no value child was found.
			int ValueIndex = LoadFromBaseNode(ANode);
			if (ValueIndex < 0)
			{
				throw new EElKMIPError("Invalid Attribute");
			}

			SetValue(ANode[ValueIndex].ValueAsInteger);

			if (!IsSet())
			{
				throw new EElKMIPError("Invalid Attribute");
			}
		}

		public override bool IsSupportedObject(int ObjectType)
		{
			// As with Certificate Length, only object type 1 is reported as supported.
			return ObjectType == 1;
		}
	}
}
